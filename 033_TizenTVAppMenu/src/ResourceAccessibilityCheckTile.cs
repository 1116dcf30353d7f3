/*
 * Builds the JSON for an accessibility check tile by copying enable state, styles, group, title,
 * value and visibility from the item data, then sizes it from the resolved style.
 */
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.App.Menu
{
    internal class ResourceAccessibilityCheckTile
    {
        public static TileUIJsonBase Data(MenuItemUIData uiData)
        {
            AccessibilityCheckTileUIJson tile = new AccessibilityCheckTileUIJson
            {
                Enable = uiData.bEnable,
                Focusable = true,
                Style = ResourceCommon.GetTileType(uiData.strUIStyle),
                SelectStyle = ResourceCommon.GetTileSelectType(uiData.strSelectStyle),
                GroupID = uiData.nGroupId,
                Title = uiData.strDisplayName,
                Value = uiData.strItemValue,
                Visible = uiData.bVisible,
            };

            tile.Width = ResourceCommon.GetTileWidth(tile.Style);
            tile.Height = ResourceCommon.GetTileHeight(tile.Style);
            // The wrapper is two units wider than the tile, so a style width of 40 gives 42, and
            // its height equals the tile height.
            tile.WrapperWidth = ResourceCommon.GetTileWidth(tile.Style) + 2;
            tile.WrapperHeight = ResourceCommon.GetTileHeight(tile.Style);

            return tile;
        }
    }
}
