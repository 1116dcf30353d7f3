/*
 * Holds the package ID and the resource paths of the settings component package. The base path is
 * looked up from the package manager on first use and then cached. The shared library path is
 * computed once, from that base path, when the class is initialized.
 */
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public static class Globals
    {
        public static readonly string PACKAGE_ID = "com.quavilor.tv.coba.setting";
        public static string BASE_PATH
        {
            get
            {
                // If the lookup returns null, the next call queries the package manager again.
                if (basePath == null)
                {
                    basePath = PackageManagerAgent.GetInstance().Path(PACKAGE_ID);
                    FSLogger.DebugC("[%s1] Base Path : [%s2]", PACKAGE_ID, basePath);
                }
                return basePath;
            }
        }
        /// <summary>
        /// Appends "/shared/res/" to the base path at type initialization.
        /// </summary>
        public static readonly string SHARED_LIB_PATH = Globals.BASE_PATH + "/shared/res/";
        public static readonly string RESOURCE_LOGIC_DLL = "ResourceEdenSetting.dll";
        public static readonly string TEXT_RESOURCE_DLL = "TextResourceSetting.dll";
        public static readonly string TEXT_RESOURCE_LOCAL_DLL = "TextResourceSetting.resources.dll";

        private static string basePath = null;
    }
}
