/*
 * Builds and refreshes category tile JSON. Data maps item data to a tile whose subtitle is the
 * next-depth hint from DataManager and whose icon comes from the first-page icon table or a
 * fallback path. Update either refreshes just that subtitle or rebuilds the whole JSON from the
 * tile's item data.
 */
using NUIMenuData = Tizen.TV.App.Menu.CommonUIData;
using ANCC = global::Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.App.Menu
{
    internal class ResourceCategoryTile
    {
        public static TileUIJsonBase Data(string menuID, MenuItemUIData uiData)
        {
            TileUIJsonBase tileUIJsonBase = new TileUIJsonBase
            {
                Enable = uiData.bEnable,
                Focusable = true,
                Style = ResourceCommon.GetTileType(uiData.strUIStyle),
                SelectStyle = ResourceCommon.GetTileSelectType(uiData.strSelectStyle),
                GroupID = uiData.nGroupId,
                Title = uiData.strDisplayName,
                SubTitle = Singleton<DataManager>.GetInstance().GetNextDepthHint(menuID),
                Value = uiData.strItemValue
            };

            // A menu ID listed in FirstPageItemIcon uses its mapped file under RES_PATH +
            // "menu_icon/"; any other ID falls back to CommonUIData.GetFistDepthIconPath.
            tileUIJsonBase.ImageResourcePath = CommonData.FirstPageItemIcon.ContainsKey(menuID) ? CommonUIData.RES_PATH + "menu_icon/" + CommonData.FirstPageItemIcon[menuID] : CommonUIData.GetFistDepthIconPath(menuID);
            tileUIJsonBase.focusScale = 1.0f;
            tileUIJsonBase.Width = ResourceCommon.GetTileWidth(tileUIJsonBase.Style);
            tileUIJsonBase.Height = ResourceCommon.GetTileHeight(tileUIJsonBase.Style);
            tileUIJsonBase.WrapperWidth = ResourceCommon.GetTileWidth(tileUIJsonBase.Style) + 2;
            tileUIJsonBase.WrapperHeight = ResourceCommon.GetTileHeight(tileUIJsonBase.Style);
            return tileUIJsonBase;
        }

        public static void Update(NSTileViewModel vm, PageEventArgs.ViewModelItemUpdateType type)
        {
            switch (type)
            {
                case PageEventArgs.ViewModelItemUpdateType.UpdateSubText:
                    {
                        // Only the subtitle is refreshed; all other tile properties keep their
                        // values.
                        vm.UIJson.SubTitle = Singleton<DataManager>.GetInstance().GetNextDepthHint(vm.MenuID);
                        break;
                    }
                case PageEventArgs.ViewModelItemUpdateType.UpdateAll:
                    {
                        // Replaces the view model's JSON with a new object built from the tile's
                        // current UIData. Any other update type leaves the JSON unchanged.
                        vm.UIJson = Data(vm.MenuID, vm.Tile.UIData);
                        break;
                    }
            }
        }
    }
}
