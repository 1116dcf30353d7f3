using System.IO;
using Tizen.TV.Application.Utility;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.EPG
{
    /// <summary>
    /// The EPG package's resources: its folder, version, text language and tile images. The resource logic is
    /// part of this component DLL, so the DLL the factory loads is this one.
    /// </summary>
    public static class ResourceEPG
    {
        public static readonly string PACKAGE_ID = "com.quavilor.tv.coba.epg";
        public static readonly string RESOURCE_LOGIC_DLL = "CompEPG.dll";

        /// <summary>The package's shared/res folder, ending in "/".</summary>
        public static string BASE_PATH => PackageManagerAgent.GetInstance().Path(PACKAGE_ID) + "/shared/res/";

        public static string GetAppVersion()
        {
            return Tizen.Applications.PackageManager.GetPackage(PACKAGE_ID)?.Version ?? "";
        }

        /// <summary>The EPG texts follow the menu language.</summary>
        public static void SetLanguage()
        {
            Text.EPG.Resources.Culture = LanguageUtil.ConvertTizenLocaleToCultureInfo(Singleton<MenuLanguageUtil>.GetInstance().MenuLanguage());
        }

        /// <summary>An image of the package (images/&lt;name&gt;).</summary>
        public static string GetResourcePath(ref string image)
        {
            return BASE_PATH + "images/" + image;
        }

        /// <summary>The background image of a genre (images/genre/&lt;genre&gt;.png); "" when the genre has none.</summary>
        public static string GetResourcePathByGenre(ref string genre)
        {
            string path = BASE_PATH + "images/genre/" + genre + ".png";
            return File.Exists(path) ? path : "";
        }
    }

    /// <summary>The launcher tile's images.</summary>
    public static class ImageResourceConst
    {
        public static string EPG_LAUNCHER_BG = "epg_launcher_bg.png";
        public static string EPG_LAUNCHER_ICON = "epg_launcher_icon.png";
    }
}

namespace Tizen.Tv.App.CoBA.Text.EPG
{
    /// <summary>The EPG texts (res/EPGResources.resx), in the culture ResourceEPG.SetLanguage sets.</summary>
    public class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        public static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ??= new global::System.Resources.ResourceManager("Tizen.Tv.App.CoBA.Text.EPG.Resources", typeof(Resources).Assembly);

        public static global::System.Globalization.CultureInfo Culture { get; set; }

        public static string SID_GUIDE_KR_PYUNSUNGPYO => ResourceManager.GetString("SID_GUIDE_KR_PYUNSUNGPYO", Culture);
    }
}
