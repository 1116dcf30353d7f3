using System.Runtime.CompilerServices;
using System.Text.Json.Nodes;
using Tizen.Applications;

namespace Tizen.TV.Service.SAFSdk
{
    /// <summary>
    /// Version of the plug-in host, logged by the factories.
    /// </summary>
    public static class SAFSdkVersion
    {
        public const string VERSION = "Y21-20210830.1";
    }

    /// <summary>
    /// Base class of a UI plug-in: the class named in the module info derives from it.
    /// </summary>
    public abstract class UIPlugIn
    {
    }

    /// <summary>
    /// A loaded utility plug-in, called by API name.
    /// </summary>
    public interface IUtilityPlugInBase
    {
        void Init();

        object CallAPI(string APIName, object[] param);
    }

    /// <summary>
    /// Where a plug-in comes from: its package, its DLL and the class to create.
    /// </summary>
    public class ExternalDLLInfo
    {
        public string appID;
        public string libPath;
        public string dlltype;
        public string moduleName;
        public string libName;
        public string className;
    }

    /// <summary>
    /// Finds a module's info in the installed packages: a package that ships a plug-in has
    /// shared/res/&lt;moduleName&gt;.json with {"libName", "className"[, "dlltype"]}; the library lies
    /// beside it, and the package is the module's appID.
    /// </summary>
    public class DLLInfoLoader
    {
        private static readonly DLLInfoLoader instance = new DLLInfoLoader();

        public static DLLInfoLoader Instance => instance;

        private DLLInfoLoader()
        {
        }

        public ExternalDLLInfo GetDllInfo(string moduleName)
        {
            if (string.IsNullOrEmpty(moduleName) || moduleName.IndexOfAny(new[] { '/', '\\' }) >= 0)
            {
                return null;
            }

            foreach (var package in PackageManager.GetPackages())
            {
                string resDir = Path.Combine(package.RootPath, "shared", "res");
                string infoFile = Path.Combine(resDir, moduleName + ".json");
                if (!File.Exists(infoFile))
                {
                    continue;
                }

                try
                {
                    var info = JsonNode.Parse(File.ReadAllText(infoFile)).AsObject();
                    string libName = info["libName"]?.ToString();
                    return new ExternalDLLInfo
                    {
                        appID = package.Id,
                        libPath = libName == null ? null : Path.Combine(resDir, libName),
                        dlltype = info["dlltype"]?.ToString(),
                        moduleName = moduleName,
                        libName = libName,
                        className = info["className"]?.ToString(),
                    };
                }
                catch (Exception e)
                {
                    SAFLogger.E("module info " + infoFile + " unreadable: " + e.Message);
                    return null;
                }
            }

            SAFLogger.E("no package has module " + moduleName);
            return null;
        }
    }

    /// <summary>
    /// The checks a plug-in passes before it is loaded.
    /// </summary>
    public static class CommonFunctions
    {
        public static void PrintDllInfo(ExternalDLLInfo info)
        {
            if (info == null)
            {
                SAFLogger.Log("dll info is null");
                return;
            }

            SAFLogger.Log($"appID = {info.appID}, libPath = {info.libPath}, dlltype = {info.dlltype}, moduleName = {info.moduleName}, libName = {info.libName}, className = {info.className}");
        }

        /// <summary>
        /// The package must be installed.
        /// </summary>
        public static bool CheckPackageValid(string appID)
        {
            if (string.IsNullOrEmpty(appID))
            {
                return false;
            }

            try
            {
                return PackageManager.GetPackage(appID) != null;
            }
            catch (Exception e)
            {
                SAFLogger.E("package " + appID + " is not installed: " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// The library must be an existing .dll inside the folder of an installed package.
        /// </summary>
        public static bool CheckLibValid(string libPath)
        {
            if (string.IsNullOrEmpty(libPath) || !libPath.EndsWith(".dll", StringComparison.OrdinalIgnoreCase) || !File.Exists(libPath))
            {
                return false;
            }

            string fullPath = Path.GetFullPath(libPath);
            foreach (var package in PackageManager.GetPackages())
            {
                string root = Path.GetFullPath(package.RootPath) + Path.DirectorySeparatorChar;
                if (fullPath.StartsWith(root, StringComparison.Ordinal))
                {
                    return true;
                }
            }

            SAFLogger.E(libPath + " is not in an installed package");
            return false;
        }
    }
}

namespace Tizen.TV.Service.SAFSdk
{
    /// <summary>
    /// Log of the plug-in host (tag "SAFSDK"), with the caller's file, function and line.
    /// </summary>
    public static class SAFLogger
    {
        private const string Tag = "SAFSDK";

        public static void Log(string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
            => Tizen.Log.Info(Tag, message, file, func, line);

        public static void E(string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
            => Tizen.Log.Error(Tag, message, file, func, line);
    }
}
