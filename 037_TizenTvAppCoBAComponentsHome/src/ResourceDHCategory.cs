/*
 * Groups path constants and string lookups for the home package. Globals caches the package
 * install path on first read and derives the shared library path from it. ResourceDHCategory maps
 * its enum to localized strings through ResourceHelper.Text, and CommonResourceService picks TV
 * Plus launcher icons by screen resolution.
 */
using System.IO;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public static class Globals
    {
        private static string basePath = null;
        public static string BASE_PATH
        {
            get
            {
                // The package path is queried on first read and cached; if the query returned null
                // it would be tried again on the next read.
                if (basePath == null)
                {
                    basePath = PackageManagerAgent.GetInstance().Path(ResourceHelper.PACKAGE_ID);
                    FSLogger.DebugC("[%s1] Base Path : [%s2]", ResourceHelper.PACKAGE_ID, basePath);
                }
                return basePath;
            }
        }
        /// <summary>
        /// This static initializer reads BASE_PATH, so the package manager is queried when Globals
        /// is initialized, before the other constants are used.
        /// </summary>
        public static readonly string SHARED_LIB_PATH = Globals.BASE_PATH + "/shared/res/";
        public static readonly string RESOURCE_LOGIC_DLL = "ResourceHome.dll";
        public static readonly string TEXT_RESOURCE_DLL = "TextResourceHome.dll";
        public static readonly string TEXT_RESOURCE_LOCAL_DLL = "TextResourceHome.resources.dll";
    }

    public static class ResourceDHCategory
    {
        private static string basePath;
        public static void Prepare()
        {
            // Prepare only logs, but reading Globals.BASE_PATH forces the path lookup and caches
            // it.
            FSLogger.DebugC("ResourceDHCategory : %s1", Globals.BASE_PATH);
        }

        public enum TextType
        {
            TV_SID_EDEN_MOVE_TO_TOP,
            TV_SID_EDEN_CADEC_INCORRECT_SOURCE,
            OK,
            Users_Content_kws,
        }

        public static string Text(TextType type)
        {
            switch (type)
            {
                case TextType.TV_SID_EDEN_MOVE_TO_TOP:
                    return ResourceHelper.Text("TV_SID_EDEN_MOVE_TO_TOP");
                case TextType.TV_SID_EDEN_CADEC_INCORRECT_SOURCE:
                    return ResourceHelper.Text("TV_SID_EDEN_CADEC_INCORRECT_SOURCE");

                case TextType.OK:
                    return ResourceHelper.Text("COM_SID_OK");
                case TextType.Users_Content_kws:
                    return ResourceHelper.Text("Users_Content_kws");
            }
            // Unmatched values return an empty string without logging, unlike ResourceApps.Text.
            return "";
        }
    }

    public static class CommonResourceService
    {
        public static string TVPLUS_LAUNCHER_FOCUSED_ICON
        {
            get
            {
                // Only 4K resolution gets the _4K asset; every other resolution falls back to _2K.
                if (FSSystemProperty.Resolution == FSSystemProperty.ImageResolution.K4)
                {
                    return "/icons/Eden/eden_i_icon_tvplus_f_4K.png";
                }
                else
                {
                    return "/icons/Eden/eden_i_icon_tvplus_f_2K.png";
                }
            }
        }

        public static string TVPLUS_LAUNCHER_UNFOCUSED_ICON
        {
            get
            {
                if (FSSystemProperty.Resolution == FSSystemProperty.ImageResolution.K4)
                {
                    return "/icons/Eden/eden_i_icon_tvplus_n_4K.png";
                }
                else
                {
                    return "/icons/Eden/eden_i_icon_tvplus_n_2K.png";
                }
            }
        }

        public const string TVPLUS_SOURCE_ICON = "/icons/Source/source_icon_device_quavilortvplus.png";
        public const string SERVICETAG_TVPLUS = "TVPlus";
    }

}
