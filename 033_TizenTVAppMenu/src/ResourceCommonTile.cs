/*
 * Builds a plain tile JSON by copying enable state, styles, group, title, display value and value
 * from the item data. It is then sized from the resolved style, with a wrapper two units wider.
 */
using NUIMenuData = Tizen.TV.App.Menu.CommonUIData;

namespace Tizen.TV.App.Menu
{
    internal class ResourceCommonTile
    {
        public static TileUIJsonBase Data(string menuID, MenuItemUIData uiData)
        {
            // Focusable reads as (style is not "search.title" and menu ID is "offtimer1-timer") ?
            // bEnable : true. So only that timer tile takes its focusability from bEnable, and
            // every other tile is focusable.
            TileUIJsonBase tileUIJsonBase = new TileUIJsonBase
            {
                Enable = uiData.bEnable,
                Focusable = uiData.strUIStyle != "search.title" && menuID == "offtimer1-timer" ? uiData.bEnable : true,
                Style = ResourceCommon.GetTileType(uiData.strUIStyle),
                SelectStyle = ResourceCommon.GetTileSelectType(uiData.strSelectStyle),
                GroupID = uiData.nGroupId,
                Title = uiData.strDisplayName,
                SubTitle = uiData.strItemDisplayValue,
                Value = uiData.strItemValue
            };
            tileUIJsonBase.Width = ResourceCommon.GetTileWidth(tileUIJsonBase.Style);
            tileUIJsonBase.Height = ResourceCommon.GetTileHeight(tileUIJsonBase.Style);
            tileUIJsonBase.WrapperWidth = ResourceCommon.GetTileWidth(tileUIJsonBase.Style) + 2;
            tileUIJsonBase.WrapperHeight = ResourceCommon.GetTileHeight(tileUIJsonBase.Style);
            return tileUIJsonBase;
        }
    }
}
