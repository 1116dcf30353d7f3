/*
 * Builds a title-and-icon tile descriptor from one menu item's UI data, copying its texts, value,
 * group and enabled state. Each of the normal, focused and dimmed icon paths comes from the UI
 * data when present. Otherwise it is looked up by menu id and item value through the shared
 * DataProvider instance, and a relative result is prefixed with the common resource path. Paths
 * are logged before and after resolution, and the wrapper is 2 wider than the tile.
 */
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.App.Menu
{
    class ResourceTitleIconTile
    {
        /// <summary>
        /// MenuId only selects which menu the fallback icon lookups search.
        /// </summary>
        static public TileUIJsonBase Data(string MenuId, MenuItemUIData uiData)
        {
            // Logs the incoming icon paths with the private format marker; the resolved values are
            // logged again after lookup.
            FSLogger.Info("uiData.strListItemIconNormal  %{private}s",uiData.strListItemIconNormal);
            FSLogger.Info("uiData.strListItemIconFocused %{private}s", uiData.strListItemIconFocused);
            FSLogger.Info("uiData.strListItemIconDimmed  %{private}s", uiData.strListItemIconDimmed);

            var json = new TitleIconTileUIJson()
            {
                Enable = uiData.bEnable,
                Focusable = true,
                Style = ResourceCommon.GetTileType(uiData.strUIStyle),
                SelectStyle = ResourceCommon.GetTileSelectType(uiData.strSelectStyle),
                GroupID = uiData.nGroupId,
                Title = uiData.strDisplayName,
                SubTitle = uiData.strItemDisplayValue,
                Value = uiData.strItemValue
            };
            if (string.IsNullOrEmpty(uiData.strListItemIconNormal))
            {
                // If the lookup leaves this unchanged, the empty string passes through as the icon
                // path.
                string getIconPath = "";
                Service.CoBA.Common.Singleton<DataProvider>.GetInstance().FindListItemIconNormalByValue(MenuId, uiData.strItemValue, ref getIconPath);
                // Empty results and paths already inside the theme resource package are used as
                // they are. Any other result is treated as relative and gets RES_PATH prepended,
                // so "a.png" becomes RES_PATH + "a.png".
                if (getIconPath == "" || getIconPath.Contains("/usr/apps/com.quavilor.tv.theme-resource/shared/res/"))
                    json.strListItemIconNormal = getIconPath;
                else
                    json.strListItemIconNormal = CommonUIData.RES_PATH + getIconPath;
            }
            else
                json.strListItemIconNormal = uiData.strListItemIconNormal;

            // Same fallback rules as the normal icon, using the focused-icon lookup.
            if (string.IsNullOrEmpty(uiData.strListItemIconFocused))
            {
                string getIconPath = "";
                Service.CoBA.Common.Singleton<DataProvider>.GetInstance().FindListItemIconFocusedByValue(MenuId, uiData.strItemValue, ref getIconPath);
                if (getIconPath == "" || getIconPath.Contains("/usr/apps/com.quavilor.tv.theme-resource/shared/res/"))
                    json.strListItemIconFocused = getIconPath;
                else
                    json.strListItemIconFocused = CommonUIData.RES_PATH + getIconPath;
            }
            else
                json.strListItemIconFocused = uiData.strListItemIconFocused;

            // Same again for the dimmed icon.
            if (string.IsNullOrEmpty(uiData.strListItemIconDimmed))
            {
                string getIconPath = "";
                Service.CoBA.Common.Singleton<DataProvider>.GetInstance().FindListItemIconDimmedByValue(MenuId, uiData.strItemValue, ref getIconPath);
                if (getIconPath == "" || getIconPath.Contains("/usr/apps/com.quavilor.tv.theme-resource/shared/res/"))
                    json.strListItemIconDimmed = getIconPath;
                else
                    json.strListItemIconDimmed = CommonUIData.RES_PATH + getIconPath;
            }
            else
                json.strListItemIconDimmed = uiData.strListItemIconDimmed;

            FSLogger.Info("json.strListItemIconNormal  %{private}s", json.strListItemIconNormal);
            FSLogger.Info("json.strListItemIconFocused %{private}s", json.strListItemIconFocused);
            FSLogger.Info("json.strListItemIconDimmed  %{private}s", json.strListItemIconDimmed);

            json.Width = ResourceCommon.GetTileWidth(json.Style);
            json.Height = ResourceCommon.GetTileHeight(json.Style);
            json.WrapperWidth = ResourceCommon.GetTileWidth(json.Style) + 2;
            json.WrapperHeight = ResourceCommon.GetTileHeight(json.Style);
            return json;
        }
    }
}
