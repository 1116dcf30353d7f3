/*
 * Keeps one shared resource folder path. SetPath builds it from an installed package's path, and
 * Path reads it back.
 */
using System;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    internal class ResourceManager : Singleton<ResourceManager>
    {
        static private string BASE_PATH = "";
        private const string RES_PKG_FILENAME = ".resourcePackageName";

        private ResourceManager() { }

        public void SetPath(string packageName)
        {
            using (CheckTime time = new CheckTime("SetResourePkgPath " + packageName))
            {
                string path = null;
                try
                {
                    bool outFlag = false;
                    // For a package path P this gives "P/shared/res/"; outFlag is passed by ref
                    // but not read afterward.
                    path = PackageManagerAgent.GetInstance().Path(packageName, ref outFlag) + "/shared/res/";
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC("[Resource] %s1 isn NOT installed. : %s2", packageName, e.Message);
                }

                // Runs even when the lookup threw, so a failed SetPath replaces any earlier path
                // with null.
                BASE_PATH = path;
            }
        }

        public string Path()
        {
            using (CheckTime time = new CheckTime("GetResourcePkgPath " + BASE_PATH))
            {
                // The error is only logged: callers still receive an empty string before SetPath,
                // or null after a failed one.
                if (string.IsNullOrEmpty(BASE_PATH))
                {
                    FSLogger.ErrorC("Resource path is not set");
                }
                return BASE_PATH;
            }
        }
    }
}
