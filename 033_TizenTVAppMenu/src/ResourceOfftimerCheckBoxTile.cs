/*
 * Builds the checkbox tile JSON. Styles, group, title and value come from the item. The checkbox
 * entries are read from the "offtimer1-weekcheckbox" page data in DataList, one tuple per menu
 * item across all sections.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.App.Menu
{
    internal class ResourceOfftimerCheckBoxTile
    {
        public static TileUIJsonBase Data(MenuItemUIData uiData)
        {
            CheckBoxTileUIJson tileUIJsonBase = new CheckBoxTileUIJson
            {
                Style = ResourceCommon.GetTileType(uiData.strUIStyle),
                SelectStyle = ResourceCommon.GetTileSelectType(uiData.strSelectStyle),
                GroupID = uiData.nGroupId,
                Title = uiData.strDisplayName,
                Value = uiData.strItemValue
            };

            tileUIJsonBase.Width = ResourceCommon.GetTileWidth(tileUIJsonBase.Style);
            tileUIJsonBase.Height = ResourceCommon.GetTileHeight(tileUIJsonBase.Style);
            tileUIJsonBase.WrapperWidth = ResourceCommon.GetTileWidth(tileUIJsonBase.Style) + 2;
            tileUIJsonBase.WrapperHeight = ResourceCommon.GetTileHeight(tileUIJsonBase.Style);
            // A new list is created on each call, so entries from an earlier build are never
            // carried over.
            tileUIJsonBase.itemList = new List<(string, string, string, bool, bool)>();
            var pageData = Singleton<DataList>.GetInstance().GetPageData("offtimer1-weekcheckbox", false, false, false);
            foreach (SectionData sectionData in pageData.SectionDataList)
            {
                foreach (MenuItemData item in sectionData.MenuItemDataList)
                {
                    tileUIJsonBase.itemList.Add((item.strMenuID, item.UIData.strDisplayName, item.UIData.strItemValue, item.UIData.bSelect, item.UIData.bEnable));
                    // These values are overwritten for every entry, so the tile's enable and focus
                    // state end up equal to the last entry's bEnable. With no entries, they keep
                    // their initial values.
                    tileUIJsonBase.Enable = item.UIData.bEnable;
                    tileUIJsonBase.Focusable = item.UIData.bEnable;
                }
            }
            return tileUIJsonBase;
        }
    }
}
