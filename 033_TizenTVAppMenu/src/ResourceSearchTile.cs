/*
 * Builds the search field tile descriptor, logging at start and end, with a slight focus
 * enlargement and a localized hint text.
 */
namespace Tizen.TV.App.Menu {
    class ResourceSearchTile {
        static public TileUIJsonBase Data() {
            Service.CoBA.Common.FSLogger.Info("TileUIJsonBase Start");
            var json = new SearchTileUIJson()
            {
                Style = TileStyle.Search,
                SelectStyle = TileSelectStyle.Search,
                // Scale
                focusScale = 1.04f
            };
            json.Width = ResourceCommon.GetTileWidth(json.Style);
            json.Height = ResourceCommon.GetTileHeight(json.Style);
            // The wrapper is 2 wider and 4 taller than the tile, so a 100 by 50 tile gets a 102 by
            // 54 wrapper.
            json.WrapperWidth = ResourceCommon.GetTileWidth(json.Style) + 2;
            json.WrapperHeight = ResourceCommon.GetTileHeight(json.Style) + 4;
            json.SearchHintText = DefaultData.GetDefaultString("COM_SID_SEARCH");
            Service.CoBA.Common.FSLogger.Info("TileUIJsonBase End");

            return json;
        }
    }
}
