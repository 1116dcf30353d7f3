/*
 * Holds the package ID, the file name of the localized text resource assembly, and the package's
 * install path, which is looked up once and then cached.
 */
using System;
using System.Runtime.Loader;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.HomeUpdateView.ResourceHomeUpdateView
{
    internal static class Globals
    {
        public static readonly string PACKAGE_ID = "com.quavilor.tv.homeupdateview";
        public static readonly string TEXT_RESOURCE_LOCAL_DLL = "TextResourceHomeUpdateView.resources.dll";

        private static string basePath = null;
        public static String BASE_PATH
        {
            get
            {
                // The lookup runs whenever the cache is null, so a null result from Path is
                // retried on the next read.
                if (basePath == null)
                {
                    basePath = PackageManagerAgent.GetInstance().Path(PACKAGE_ID);
                    FSLogger.DebugC("[%s1] Base Path : [%s2]", s1: PACKAGE_ID, s2: basePath);
                }
                return basePath;
            }
        }
    }
}
