/*
 * Maps each image kind to a resource file path in one fixed package, picking file variants by
 * device properties. Image chooses a file name, such as a webp or svg extension from the Lite or
 * 720p flag, or a projector-specific color table, then passes it to GetPath. GetPath resolves the
 * name through ResourceUtility. Kinds without a case, and lookups that throw, both yield an empty
 * string.
 */
using System;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public class ResourceComponent {
        /// <summary>
        /// Only the first eight values have a case in Image; the remaining values reach the default
        /// branch.
        /// </summary>
        public enum ImageType {
            SIDEBAR_MEDIA_ICON,
            SIDEBAR_MEDIA_SELECTED_ICON,
            MEDIA_COLOR_TABLE,
            MEDIA_LIGHTING_PORTRAIT,
            MEDIA_LIGHTING,
            LOADING_ICON,
            SIDEBAR_MENU_ICON,
            BG_ARROW_ICON,
            SETTINGS_PAD_GUIDE_BG,
            SETTINGS_PAD_GUIDE_REMOTE,
            SETTINGS_REMOTE_KEY_GUIDE_BG,
            SETTINGS_REMOTE_KEY_GUIDE_ICON_BLACK,
            SETTINGS_REMOTE_KEY_GUIDE_ICON_BLACK_ENTRY,
            SETTINGS_REMOTE_KEY_GUIDE_ICON_METAL,
            SETTINGS_REMOTE_KEY_GUIDE_ICON_WHITE,
            SETTINGS_REMOTE_KEY_GUIDE_ICON_WHITE_COMPACT,
            DUMBTV_BG,
            BG_SIDEBAR_CLOSED,
            UNFOCUSED_BG_ICON,
            TAB_ICON,
            TIZEN_LOGO
        };

        public static string Image(ImageType type) {
            switch (type) {
                case ImageType.SIDEBAR_MEDIA_ICON:
                    // Example: on a Tizen Lite device this resolves
                    // "home_i_icon_mode_home_normal.webp"; on other devices it resolves the .svg
                    // file.
                    return GetPath("home_i_icon_mode_home_normal." + (FSSystemProperty.IsTizenLite ? "webp" : "svg"));
                case ImageType.SIDEBAR_MEDIA_SELECTED_ICON:
                    return GetPath("home_i_icon_mode_home_selected." + (FSSystemProperty.IsTizenLite ? "webp" : "svg"));
                case ImageType.MEDIA_COLOR_TABLE:
                    return GetPath(FSSystemProperty.IsProjector ? "HomeCustom_ColorTable_Freestyle.json" : "HomeCustom_ColorTable.json");
                case ImageType.MEDIA_LIGHTING_PORTRAIT:
                    return GetPath("home_i_modelighting_media_vertical.svg");
                case ImageType.MEDIA_LIGHTING:
                    return GetPath("home_i_modelighting_media.svg");
                case ImageType.LOADING_ICON:
                    return GetPath("loading_media.json");
                case ImageType.SIDEBAR_MENU_ICON:
                    // This case chooses the extension by the 720p flag, while the other icon cases
                    // use the Lite flag.
                    return GetPath("home_i_icon_system_settings." + (FSSystemProperty.Is720pModel ? "webp" : "svg"));
                case ImageType.BG_ARROW_ICON:
                    return GetPath("home_i_icon_system_bg_arrow." + (FSSystemProperty.IsTizenLite ? "webp" : "svg"));
                default:
                    // Unmapped kinds are logged and return an empty string instead of throwing.
                    FSLogger.DebugC("Wrong type !!! : %s1", FSLogger.GetEnumName(type));
                    return "";
            }
        }

        /// <summary>
        /// Resolves a file name within the fixed package id passed to ResourceUtility.
        /// </summary>
        public static string GetPath(string filename)
        {
            try
            {
                return ResourceUtility.GetResourcePath("com.quavilor.tv.coba.newhome", filename);
            }
            catch (Exception)
            {
                return "";
            }
        }
    }
}
