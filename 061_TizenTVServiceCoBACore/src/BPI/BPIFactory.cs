using System;
using System.IO;
using System.Reflection;
using Tizen.TV.Dotnet;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.BPI
{
    /// <summary>
    /// Holds the active presentation: set directly (SetInstance) or loaded from the presentation
    /// DLL (AllocInstance). A presentation that also implements BPIExtension is the extension.
    /// </summary>
    public static class BPIFactory
    {
        private static BPIBase instance = null;
        private static string packageName = null;

        public static BPIBase GetInstance()
        {
            return instance;
        }

        public static BPIExtension GetExtInstance()
        {
            return instance as BPIExtension;
        }

        public static void SetInstance(BPIBase bpi)
        {
            instance = bpi;
        }

        public static void SetPackageName(string name)
        {
            packageName = name;
        }

        /// <summary>
        /// Returns the presentation already set, else loads it from dllName (a full path, or a file
        /// in this program's folder or in the package's bin/ or lib/ folder) through the platform's
        /// BPI loader. Null when it cannot be had.
        /// </summary>
        public static BPIBase AllocInstance(string dllName, string package)
        {
            if (instance != null)
            {
                return instance;
            }
            string path = FindDll(dllName, package ?? packageName);
            if (path == null)
            {
                FSLogger.ErrorC("Presentation dll not found: %s1 (%s2)", dllName, package ?? packageName);
                return null;
            }
            try
            {
                instance = ReflectionEliminator.BPILoader.Invoke(typeof(BPIBase).GetTypeInfo(), path) as BPIBase;
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
            return instance;
        }

        private static string FindDll(string dllName, string package)
        {
            if (string.IsNullOrEmpty(dllName))
            {
                return null;
            }
            if (Path.IsPathRooted(dllName))
            {
                return File.Exists(dllName) ? dllName : null;
            }
            string candidate = Path.Combine(AppContext.BaseDirectory, dllName);
            if (File.Exists(candidate))
            {
                return candidate;
            }
            string root = null;
            try
            {
                root = string.IsNullOrEmpty(package) ? null : Tizen.Applications.PackageManager.GetPackage(package)?.RootPath;
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
            foreach (string dir in new[] { "bin", "lib" })
            {
                if (root != null && File.Exists(candidate = Path.Combine(root, dir, dllName)))
                {
                    return candidate;
                }
            }
            return null;
        }
    }
}
