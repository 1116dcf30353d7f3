/*
 * Maps one menu item's UI data to a generic tile descriptor: enabled state, title and background
 * image are copied, the style and select style strings go through the common lookups, and focus
 * never enlarges the tile.
 */
namespace Tizen.TV.App.Menu {
    class ResourceSuggestionItem {
        static public TileUIJsonBase Data(MenuItemUIData uiData) {
            var json = new TileUIJsonBase()
            {
                Enable = uiData.bEnable,
                Focusable = true,
                Style = ResourceCommon.GetTileType(uiData.strUIStyle),
                SelectStyle = ResourceCommon.GetTileSelectType(uiData.strSelectStyle),
                Title = uiData.strDisplayName,
                ImageResourcePath = uiData.strBackgroundImageResource,
                // Scale
                focusScale = 1f
            };
            // The wrapper matches the tile size exactly.
            json.Width = ResourceCommon.GetTileWidth(json.Style);
            json.Height = ResourceCommon.GetTileHeight(json.Style);
            json.WrapperWidth = ResourceCommon.GetTileWidth(json.Style);
            json.WrapperHeight = ResourceCommon.GetTileHeight(json.Style);
            return json;
        }
    }
}
