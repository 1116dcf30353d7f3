/*
 * Builds the JSON for a tile with an icon on each side of its title. It logs both icon paths,
 * copies enable state, styles, group, title, display value and value from the item data, and sizes
 * the tile from the resolved style.
 */
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.App.Menu
{
    internal class ResourceIconTitleIconTile
    {
        public static TileUIJsonBase Data(MenuItemUIData uiData)
        {
            FSLogger.InfoC("%s1", s1: uiData.strItemFirstIcon);
            FSLogger.InfoC("%s1", s1: uiData.strItemSecondIcon);
            // strItemFirstIcon becomes the main image path and strItemSecondIcon becomes the
            // second icon path.
            IconTitleIconTileUIJson iconTitleIconJsonBase = new IconTitleIconTileUIJson
            {
                Enable = uiData.bEnable,
                Focusable = true,
                Style = ResourceCommon.GetTileType(uiData.strUIStyle),
                SelectStyle = ResourceCommon.GetTileSelectType(uiData.strSelectStyle),
                GroupID = uiData.nGroupId,
                Title = uiData.strDisplayName,
                SubTitle = uiData.strItemDisplayValue,
                Value = uiData.strItemValue,
                ImageResourcePath = uiData.strItemFirstIcon,
                SecondIconResourcePath = uiData.strItemSecondIcon
            };

            iconTitleIconJsonBase.Width = ResourceCommon.GetTileWidth(iconTitleIconJsonBase.Style);
            iconTitleIconJsonBase.Height = ResourceCommon.GetTileHeight(iconTitleIconJsonBase.Style);
            // The wrapper is two units wider than the tile; the heights are equal.
            iconTitleIconJsonBase.WrapperWidth = ResourceCommon.GetTileWidth(iconTitleIconJsonBase.Style) + 2;
            iconTitleIconJsonBase.WrapperHeight = ResourceCommon.GetTileHeight(iconTitleIconJsonBase.Style);
            return iconTitleIconJsonBase;
        }
    }
}
