/*
 * Singleton that picks the resource builder producing each page or tile JSON. GetPageUIJson checks
 * fixed menu IDs first and then the tile's select style, while GetTileUIJson switches on the
 * item's UI style. UpdateTileUIJson forwards in-place updates for category tiles only. Every
 * branch returns a newly built object, and unmatched cases get a generic page or common tile.
 */
using System.Runtime.CompilerServices;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.App.Menu
{
    internal class ResourceManager : Singleton<ResourceManager>
    {
        /// <summary>
        /// The checks run top to bottom, so a menu ID match wins over any select style. For
        /// example, a "mainmenu" tile always gets the first-depth page whatever its strSelectStyle
        /// is.
        /// </summary>
        public PageUIJsonBase GetPageUIJson(NSTile tile)
        {
            FSLogger.InfoC("GetPageUIJson Start");
            if (tile.MenuID == "mainmenu")
            {
                return ResourceFirstDepthPage.Data(tile.title);
            }
            else if (tile.MenuID == "searchpage")
            {
                return ResourceSearchPage.Data(tile.title);
            }
            else if (tile.MenuID == "recentpage" || tile.MenuID == "suggestionpage" || tile.MenuID == "mainmenuitempage")
            {
                return ResourceScrollViewItemPage.Data(tile.UIData);
            }
            else if (tile.UIData.strSelectStyle == "window.calibration")
            {
                return ResourceCalibrationPage.Data();
            }
            else if (tile.UIData.strSelectStyle == "page.balance")
            {
                return ResourceBalancePage.Data(tile.title);
            }
            else if (tile.UIData.strSelectStyle == "page.remotecontrol")
            {
                return ResourceRemoteControlPage.Data(tile.title);
            }
            else if (tile.UIData.strSelectStyle == "page.equalizer")
            {
                return ResourceEqualizerPage.Data(tile.title);
            }else if (tile.UIData.strSelectStyle == "page.zoomposition")
            {
               // The menu ID is passed along so the zoom and position page can choose which set of
               // values to read.
               return ResourceZoomAndPositionPage.Data(tile.title, tile.MenuID);
            }
            else
            {
                // Any other select style, including an empty one, gets a generic page with a back
                // icon.
                return ResourceCommonPage.Data(tile.title);
            }
        }

        /// <summary>
        /// Returns sized tile JSON for one menu item. The three scroll-view menu IDs are handled
        /// first. For any other ID, a null uiData yields an unstyled default TileUIJsonBase.
        /// </summary>
        public TileUIJsonBase GetTileUIJson(string menuID, MenuItemUIData uiData)
        {
            // uiData may still be null here, hence the null-conditional access.
            FSLogger.InfoC("menuID: %s1, UIStyle: %s2", s1: menuID, s2: uiData?.strUIStyle);
            TileUIJsonBase aTileUIJsonBase;
            if (menuID == "recentpage" || menuID == "suggestionpage" || menuID == "mainmenuitempage")
            {
                return ResourceScrollViewItemTile.Data(uiData);
            }
            if (uiData == null)
            {
                return new TileUIJsonBase();
            }

            switch (uiData.strUIStyle)
            {
                // The account tile takes its title and image from SSOWrapper instead of from
                // uiData.
                case "account":
                    aTileUIJsonBase = ResourceAccountTile.Data(SSOWrapper.GetNickName(), SSOWrapper.GetUsrIcon());
                    break;
                case "search":
                    aTileUIJsonBase = ResourceSearchTile.Data();
                    break;
                case "search.icon":
                    aTileUIJsonBase = ResourceSearchIconTile.Data();
                    break;
                case "category":
                    aTileUIJsonBase = ResourceCategoryTile.Data(menuID, uiData);
                    break;
                // These three styles share the common tile builder, which is also the default for
                // any style not listed.
                case "title":
                case "search.title":
                case "accessibility.title.value":
                    aTileUIJsonBase = ResourceCommonTile.Data(menuID, uiData);
                    break;
                case "icon.title.icon":
                    aTileUIJsonBase = ResourceIconTitleIconTile.Data(uiData);
                    break;
                case "title.icon":
                    aTileUIJsonBase = ResourceTitleIconTile.Data(menuID, uiData);
                    break;
                case "title.slider.value":
                    aTileUIJsonBase = ResourceTitleSliderTile.Data(uiData);
                    break;
                case "option":
                    aTileUIJsonBase = ResourceOptionTile.Data(uiData);
                    break;
                // Every "checkbox" tile goes through the off-timer builder, which fills its
                // entries from the "offtimer1-weekcheckbox" page data.
                case "checkbox":
                    aTileUIJsonBase = ResourceOfftimerCheckBoxTile.Data(uiData);
                    break;
                case "icon.title":
                case "icon.title.value":
                    aTileUIJsonBase = ResourceIconTitleValueTile.Data(uiData);
                    break;
                case "recent.item":
                    aTileUIJsonBase = ResourceRecentItemTile.Data(uiData);
                    break;
                case "recent.deleteall":
                    aTileUIJsonBase = ResourceRecentIconTile.Data();
                    break;
                case "accessibility.check.value":
                    aTileUIJsonBase = ResourceAccessibilityCheckTile.Data(uiData);
                    break;
                case "suggestion.item":
                    aTileUIJsonBase = ResourceSuggestionItem.Data(uiData);
                    break;

                default:
                    aTileUIJsonBase = ResourceCommonTile.Data(menuID, uiData);
                    break;
            }
            // Logs the final sizes of every tile produced by the switch; the early returns above
            // skip this log.
            FSLogger.InfoC("[%s1] [%d1] [%d2] [%d3] [%d4]", aTileUIJsonBase.Width, aTileUIJsonBase.Height,
                aTileUIJsonBase.WrapperWidth, aTileUIJsonBase.WrapperHeight, s1: menuID);
            return aTileUIJsonBase;
        }

        /// <summary>
        /// Only tiles whose current style is Category are updated; for all other tiles the call
        /// does nothing.
        /// </summary>
        public void UpdateTileUIJson(NSTileViewModel vm, PageEventArgs.ViewModelItemUpdateType type)
        {
            FSLogger.InfoC("menuID: %s1, type: %s2", s1: vm.MenuID, s2: type.ToString());
            if (vm.UIJson.Style == TileStyle.Category)
            {
                ResourceCategoryTile.Update(vm, type);
            }
        }
    }
}
