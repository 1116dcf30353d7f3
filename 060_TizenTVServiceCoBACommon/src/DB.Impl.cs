/*
 * Holds process-wide paths for an application package: the data, shared-trusted, root and resource
 * folders. Initialize fills them once and creates the data folder if it is missing. It takes the
 * paths from the Tizen directory info when that is available, or from fixed paths under
 * /home/owner/apps_rw otherwise. The data and shared-trusted getters throw until Initialize has
 * set them.
 */
using System;
using System.IO;
using Mono.Data.Sqlite;
using SQLite;
using Tizen.Applications;

namespace Tizen.TV.Service.CoBA.Common
{
    public sealed class DB
    {
        private static string _PATH_DATA = null;
        private static string _PATH_SHARED_TRUSTED = null;
        /// <summary>
        /// The flag is set before any path is resolved, so a second call returns at once even if
        /// the first one failed partway.
        /// </summary>
        private static bool flag = false;

        /// <summary>
        /// Holds a placeholder message until Initialize replaces it with the real package name.
        /// </summary>
        public static string PACKAGE_NAME = "Please invoke the Initialize function";
        public static string PATH_ROOT = null;
        public static string PATH_RES = null;

        public static string PATH_DATA
        {
            get
            {
                if (_PATH_DATA == null)
                {
                    throw new Exception("Please call DB.Initialize" + "  function");
                }
                return _PATH_DATA;
            }
        }

        public static string PATH_SHARED_TRUSTED
        {
            get
            {
                if (_PATH_SHARED_TRUSTED == null)
                {
                    throw new Exception("Please call DB.Initialize" + "  function");
                }
                return _PATH_SHARED_TRUSTED;
            }
        }

        /// <summary>The one-argument form callers use: the running application's folders.</summary>
        public static void Initialize(string packageName)
        {
            // If Application.Current is null, the null info selects the fixed fallback paths.
            Initialize(packageName, Tizen.Applications.Application.Current?.DirectoryInfo);
        }

        public static void Initialize(string packageName, Tizen.Applications.DirectoryInfo info)
        {
            FSPrivilegeUtil.PrivilegeChecker();

            if (flag)
            {
                return;
            }
            flag = true;

            PACKAGE_NAME = packageName;
            FSLogger.DebugC("!!");

            try
            {
                if (info != null)
                {
                    _PATH_DATA = info.Data;
                    _PATH_SHARED_TRUSTED = info.SharedTrusted;
                }
                else
                {
                    _PATH_DATA = "/home/owner/apps_rw/" + packageName + "/data/";
                    _PATH_SHARED_TRUSTED = "/home/owner/apps_rw/" + packageName + "/shared/trusted/";
                }

                // AUL_ROOT_PATH takes precedence, and the package manager is asked only when it is
                // unset or empty. Either way a slash is appended, so a root of "/opt/usr/apps/x"
                // gives PATH_RES "/opt/usr/apps/x/res/".
                PATH_ROOT = Environment.GetEnvironmentVariable("AUL_ROOT_PATH");

                if (string.IsNullOrEmpty(PATH_ROOT))
                {
                    FSLogger.Debug(".");
                    Package package = PackageManager.GetPackage(PACKAGE_NAME);
                    PATH_ROOT = package.RootPath + "/";
                }
                else
                {
                    PATH_ROOT = PATH_ROOT + "/";
                }
                PATH_RES = PATH_ROOT + "res/";
                FSLogger.DebugC("Initialize ROOT: %s1", PATH_ROOT);
                FSLogger.DebugC("Initialize DATA: %s1", PATH_DATA);
                FSLogger.DebugC("Initialize SHARED TRUSTED: %s1", PATH_SHARED_TRUSTED);
                global::System.IO.DirectoryInfo dataDirInfo = new global::System.IO.DirectoryInfo(PATH_DATA);
                if (!dataDirInfo.Exists)
                {
                    dataDirInfo.Create();
                }
            }
            catch (Exception e)
            {
                // Errors are logged, not rethrown, so callers get no signal and any paths set
                // before the failure stay as they are.
                FSLogger.Exception(e);
            }
        }
    }
}
