using System;
using System.Collections.Generic;
using System.Linq;

namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>
    /// The install folders of packages, asked of the package manager once per package and kept:
    /// Path(pkgId) is the package's root folder ("" when it is not installed); Remove forgets a
    /// package (after an update or uninstall), Finish forgets all.
    /// </summary>
    public partial class PackageManagerAgent : Singleton<PackageManagerAgent>
    {
        private readonly Dictionary<string, string> paths = new Dictionary<string, string>();

        private PackageManagerAgent()
        {
        }

        public string Path(string packageId)
        {
            lock (paths)
            {
                if (paths.TryGetValue(packageId, out string path))
                {
                    return path;
                }
            }
            string root = "";
            try
            {
                root = Tizen.Applications.PackageManager.GetPackage(packageId)?.RootPath ?? "";
            }
            catch (global::System.ArgumentException e)
            {
                FSLogger.ErrorC("No package %s1: %s2", s1: packageId, s2: e.Message);
            }
            if (string.IsNullOrEmpty(root) == false)
            {
                lock (paths)
                {
                    paths[packageId] = root;
                }
            }
            return root;
        }

        public void Remove(string packageId)
        {
            lock (paths)
            {
                paths.Remove(packageId);
            }
        }

        public void Finish()
        {
            lock (paths)
            {
                paths.Clear();
            }
        }

        private const string PlatformPrivilege = "http://tizen.org/privilege/internal/default/platform";

        /// <summary>The package's root folder; isPlatform tells whether the package is signed at platform level (holds the platform privilege).</summary>
        public string Path(string packageId, ref bool isPlatform)
        {
            string root = Path(packageId);
            try
            {
                isPlatform = Tizen.Applications.PackageManager.GetPackage(packageId).Privileges.Contains(PlatformPrivilege);
            }
            catch (ArgumentException)
            {
                isPlatform = false;
            }
            return root;
        }
    }
}
