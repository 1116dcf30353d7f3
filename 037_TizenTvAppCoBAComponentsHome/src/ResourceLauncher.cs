/*
 * Maps enum keys for the launcher's edit and sign-in tiles to localized strings and image paths
 * through ResourceHelper, and declares two data shapes for launcher and source items. Text and
 * Image switch on the first-declared enum names; the alias members share those values and so reach
 * the same cases, while unmatched values are logged and return an empty string.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public class ResourceLauncher
    {
        public enum ImageType
        {
            LAUNCHER_EDIT_ICON,
            LOGIN,
            LOGIN_RTL,
            // 009: the names the edit and sign-in tiles use.
            FocusedEdit = LAUNCHER_EDIT_ICON,
            IDLE_LAYER_LOGIN = LOGIN,
            /// <summary>
            /// FocusIcon_Arrow_Right shares the value of LOGIN_RTL, so Image returns the RTL tile
            /// image for it.
            /// </summary>
            FocusIcon_Arrow_Right = LOGIN_RTL,
        }

        public enum TextType
        {
            EDIT_TOOLTIP,
            EDIT_GUIDE_MSG,
            LOGIN_TITLE,
            AppAvailMsg,
            // 009: the names the edit and sign-in tiles use.
            EditTooltip = EDIT_TOOLTIP,
            HomeLauncher_ToastEdit = EDIT_GUIDE_MSG,
            Login = LOGIN_TITLE,
            /// <summary>
            /// Info shares the value of AppAvailMsg, so Text returns the country or region
            /// availability message for it.
            /// </summary>
            Info = AppAvailMsg,
        }

        public static string Text(TextType type)
        {
            switch (type)
            {
                case TextType.EDIT_TOOLTIP:
                    return ResourceHelper.Text("TV_SID_HOME_CBAUG_LIST_EIDT");
                case TextType.EDIT_GUIDE_MSG:
                    return ResourceHelper.Text("TV_SID_HOME_CEFEB_CHOOSE_AN_ITEM_TO_EDIT");
                case TextType.LOGIN_TITLE:
                    return ResourceHelper.Text("TV_SID_HOME_CDMAR_SIGN_IN_FIND_FAVORITE_APPS");
                case TextType.AppAvailMsg:
                    return ResourceHelper.Text("TV_SID_ACCOUNT_CDAPR_APP_AVAIL_CHANGE_DEPENDING_ON_COUNTRY_REGION_MSG");
                default:
                    FSLogger.DebugC("Wrong type !!! : %s1", FSLogger.GetEnumName(type));
                    return "";
            }
        }

        public static string Image(ImageType type)
        {
            switch (type)
            {
                // Only the edit icon switches format by platform, webp on Lite and svg otherwise;
                // both sign-in images are webp on every platform.
                case ImageType.LAUNCHER_EDIT_ICON: return ResourceHelper.GetPath("home_i_icon_app_edit." + (FSSystemProperty.IsTizenLite ? "webp" : "svg"));
                case ImageType.LOGIN: return ResourceHelper.GetPath("home_i_icon_dumbtv_tile.webp");
                case ImageType.LOGIN_RTL: return ResourceHelper.GetPath("home_i_icon_dumbtv_tile_RTL.webp");
                default:
                    FSLogger.DebugC("Wrong type !!! : %s1", FSLogger.GetEnumName(type));
                    return "";
            }
        }
    }

    public class UIDataLauncher
    {
        /// <summary>
        /// Public fields start as null or false, so an item stays non-movable until is_moveable is
        /// set.
        /// </summary>
        public bool is_moveable = false;
        public string title = null;
        public string subtitle = null;
        public string source = null;
        public string focused_icon = null;
        public string source_category = null;
    }

    /// <summary>
    /// Auto-properties default to false, zero and null until set.
    /// </summary>
    class SourceExtension
    {
        public bool icon_downscale { get; set; }
        public bool current_source { get; set; }
        public int power_state { get; set; }
        public string check_icon { get; set; }
        public string power_off_icon { get; set; }
    }
}
