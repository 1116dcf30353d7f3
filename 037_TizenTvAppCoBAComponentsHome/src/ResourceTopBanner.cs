using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    /// <summary>
    /// Images and texts of the home top banner tiles (009's setup, default, business and immersive banners);
    /// unknown enum values are logged and return an empty string.
    /// </summary>
    public class ResourceTopBanner
    {
        public enum ImageType
        {
            SetupStep8,
            Default,
            Immersive,
        }

        public enum TextType
        {
            ImmersiveOSD,
            StartSetup,
        }

        public static string Image(ImageType type)
        {
            switch (type)
            {
                case ImageType.SetupStep8: return ResourceHelper.GetPath("home_topbanner_setup_step8.webp");
                case ImageType.Default: return ResourceHelper.GetPath("home_topbanner_default.webp");
                case ImageType.Immersive: return ResourceHelper.GetPath("home_topbanner_immersive.webp");
                default:
                    FSLogger.DebugC("Wrong type !!! : %s1", FSLogger.GetEnumName(type));
                    return "";
            }
        }

        public static string Text(TextType type)
        {
            switch (type)
            {
                case TextType.ImmersiveOSD: return ResourceHelper.Text("TV_SID_HOME_SEE_WHATS_NEW");
                case TextType.StartSetup: return ResourceHelper.Text("TV_SID_HOME_START_SETUP");
                default:
                    FSLogger.DebugC("Wrong type !!! : %s1", FSLogger.GetEnumName(type));
                    return "";
            }
        }
    }
}
