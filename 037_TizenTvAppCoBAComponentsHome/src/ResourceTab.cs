using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    /// <summary>
    /// Texts and images of the home tabs and side-bar categories (009's tab, category and top-menu components,
    /// 013's source category name); unknown enum values are logged and return an empty string.
    /// </summary>
    public class ResourceTab
    {
        public enum ImageType
        {
            Media,
            SelectedMedia,
            ColorTable,
            SideBarFoldedBg,
            LightingPortrait,
            Lighting,
            LoadingIcon,
            BgBottomResource,
            Reverse,
            Live,
            TizenLogo,
            Token,
            MENU_ICON,
            MENU_ARROW,
            SIDEBAR_COLOR_TABLE,
        }

        public enum TextType
        {
            Discover,
            Live,
            Media,
            MEDIA,
            MENU,
            Source,
            WOC_ADAPTER,
        }

        public static string Text(TextType type)
        {
            switch (type)
            {
                case TextType.Discover: return ResourceHelper.Text("TV_SID_HOME_DISCOVER");
                case TextType.Live: return ResourceHelper.Text("TV_SID_HOME_LIVE");
                case TextType.Media:
                case TextType.MEDIA: return ResourceHelper.Text("TV_SID_HOME_MEDIA");
                case TextType.MENU: return ResourceHelper.Text("TV_SID_HOME_MENU");
                case TextType.Source: return ResourceHelper.Text("TV_SID_EDEN_SOURCES");
                case TextType.WOC_ADAPTER: return ResourceHelper.Text("TV_SID_HOME_WOC_ADAPTER_CONNECTED");
                default:
                    FSLogger.DebugC("Wrong type !!! : %s1", FSLogger.GetEnumName(type));
                    return "";
            }
        }

        public static string Image(ImageType type)
        {
            string ext = FSSystemProperty.IsTizenLite ? "webp" : "svg";
            switch (type)
            {
                case ImageType.Media: return ResourceHelper.GetPath("home_i_icon_mode_home_normal." + ext);
                case ImageType.SelectedMedia: return ResourceHelper.GetPath("home_i_icon_mode_home_selected." + ext);
                case ImageType.ColorTable:
                case ImageType.SIDEBAR_COLOR_TABLE: return ResourceHelper.GetPath(FSSystemProperty.IsProjector ? "HomeCustom_ColorTable_Freestyle.json" : "HomeCustom_ColorTable.json");
                case ImageType.SideBarFoldedBg: return ResourceHelper.GetPath("home_i_sidebar_fold_bg.webp");
                case ImageType.LightingPortrait: return ResourceHelper.GetPath("home_i_modelighting_media_vertical.svg");
                case ImageType.Lighting: return ResourceHelper.GetPath("home_i_modelighting_media.svg");
                case ImageType.LoadingIcon: return ResourceHelper.GetPath("loading_media.json");
                case ImageType.BgBottomResource: return ResourceHelper.GetPath("home_i_bg_bottom.webp");
                case ImageType.Reverse: return ResourceHelper.GetPath("home_i_icon_tab_reverse." + ext);
                case ImageType.Live: return ResourceHelper.GetPath("home_i_icon_tab_live." + ext);
                case ImageType.TizenLogo: return ResourceHelper.GetPath("home_i_icon_tizenos_logo.svg");
                case ImageType.Token: return ResourceHelper.GetPath("home_i_icon_token." + ext);
                case ImageType.MENU_ICON: return ResourceHelper.GetPath("home_i_icon_system_settings." + ext);
                case ImageType.MENU_ARROW: return ResourceHelper.GetPath("home_i_icon_system_bg_arrow." + ext);
                default:
                    FSLogger.DebugC("Wrong type !!! : %s1", FSLogger.GetEnumName(type));
                    return "";
            }
        }
    }
}
