/*
 * Supplies the package identifier, its install path resolved once on first use, the shared
 * resource folder under that path and two library file names.
 */
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.HomeUpdateView
{
    internal static class Globals
    {
        public static readonly string PACKAGE_ID = "com.quavilor.tv.homeupdateview";

        private static string basePath = null;

        //full base path
        public static string BASE_PATH
        {
            get
            {
                // The SHARED_LIB_PATH initializer makes the first read, and PACKAGE_ID is declared
                // above it, so it is already set.
                if (null == basePath)
                {
                    basePath = PackageManagerAgent.GetInstance().Path(PACKAGE_ID);
                    FSLogger.DebugC("[%s1] Base Path : [%s2]", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, PACKAGE_ID, basePath);
                }
                return basePath;
            }
        }

        public static readonly string SHARED_LIB_PATH = Globals.BASE_PATH + "/shared/res/";
        public static readonly string RESOURCE_LOGIC_DLL = "ResourceHomeUpdateView.dll";
        public static readonly string TEXT_RESOURCE_DLL = "TextResourceHomeUpdateView.dll";
    }
}
