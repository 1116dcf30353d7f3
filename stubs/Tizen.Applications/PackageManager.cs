// Stand-in for the platform's package manager (Tizen.Applications.PackageManager, Package,
// PackageManagerEventArgs): the installed packages are those of the package list shipped in the repo,
// stubs/Tizen.Applications/packages.txt (package id, root folder relative to the repo, applications,
// privileges, metadata), so that hosts find the plug-in DLLs this build puts under <root>/shared/res/.
// Install and uninstall are printed as one line, change the list in memory and raise the progress events.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace Tizen.Applications
{
    public enum PackageType
    {
        UNKNOWN = 0,
        Tpk,
        Wgt,
    }

    public enum PackageEventState
    {
        Pending = -1,
        Started = 0,
        Processing,
        Completed,
        Failed,
    }

    public enum PackageEventType
    {
        Install = 0,
        Uninstall,
        Update,
        Move,
        ClearData,
    }

    public enum InstallationMode
    {
        Normal = 0,
        Mount,
    }

    public class PackageManagerEventArgs : EventArgs
    {
        internal PackageManagerEventArgs(string packageId, PackageType type, PackageEventState state, int progress)
        {
            PackageId = packageId;
            PackageType = type;
            State = state;
            Progress = progress;
        }

        public string PackageId { get; }
        public PackageType PackageType { get; }
        public PackageEventState State { get; }
        public int Progress { get; }
    }

    public class PackageSizeInformation
    {
        public long DataSize { get; internal set; }
        public long CacheSize { get; internal set; }
        public long AppSize { get; internal set; }
        public long ExternalDataSize { get; internal set; }
        public long ExternalAppSize { get; internal set; }
    }

    public class Package
    {
        internal readonly List<ApplicationInfo> applications = new List<ApplicationInfo>();

        internal Package(string id, string rootPath)
        {
            Id = id;
            RootPath = rootPath;
            // An installed package has its folders, whether or not a build put plug-ins there yet.
            Directory.CreateDirectory(Path.Combine(rootPath, "shared", "res"));
            // A rebuilt package reads as a reinstalled one (as an update does on the device): without a version in
            // the list, the last number of its version is the newest write time of its DLLs (Unix seconds), so the
            // hosts' caches kept by package version (061's component caches) read the new DLLs.
            DateTime newest = Directory.GetFiles(Path.Combine(rootPath, "shared", "res"), "*.dll").Select(File.GetLastWriteTimeUtc).DefaultIfEmpty().Max();
            if (newest != default)
            {
                Version = "1.0.0." + new DateTimeOffset(newest).ToUnixTimeSeconds();
            }
        }

        public string Id { get; }
        public string Version { get; internal set; } = "1.0.0";
        public PackageType PackageType { get; internal set; } = PackageType.Tpk;

        /// <summary>The package's folder (no trailing separator).</summary>
        public string RootPath { get; }

        public IEnumerable<string> Privileges { get; internal set; } = new List<string>();

        public IEnumerable<ApplicationInfo> GetApplications(ApplicationType type)
        {
            return applications.Where(a => type == ApplicationType.All || (type == ApplicationType.Ui) != a.IsService).ToList();
        }

        /// <summary>The sizes of the files under the package's folder: data/, cache/ and the rest.</summary>
        public Task<PackageSizeInformation> GetSizeInformationAsync()
        {
            return Task.Run(() =>
            {
                long Size(string path) => Directory.Exists(path)
                    ? new global::System.IO.DirectoryInfo(path).EnumerateFiles("*", SearchOption.AllDirectories).Sum(f => f.Length)
                    : 0;
                long data = Size(Path.Combine(RootPath, "data"));
                long cache = Size(Path.Combine(RootPath, "cache"));
                return new PackageSizeInformation { DataSize = data, CacheSize = cache, AppSize = Size(RootPath) - data - cache };
            });
        }
    }

    public static class PackageManager
    {
        public static event EventHandler<PackageManagerEventArgs> InstallProgressChanged;
        public static event EventHandler<PackageManagerEventArgs> UninstallProgressChanged;
        public static event EventHandler<PackageManagerEventArgs> UpdateProgressChanged;

        public static Package GetPackage(string packageId)
        {
            Package package = PackageList.Find(packageId);
            if (package == null)
            {
                throw new ArgumentException("No such package: " + packageId, nameof(packageId));
            }
            return package;
        }

        public static IEnumerable<Package> GetPackages() => PackageList.Packages.ToList();

        /// <summary>Printed as one line; the package (named by its file) is reported installed.</summary>
        public static bool Install(string packagePath, PackageType type, InstallationMode installMode)
        {
            Console.WriteLine("install: " + packagePath + " " + type + " " + installMode);
            string id = Path.GetFileNameWithoutExtension(packagePath ?? "");
            RaiseProgress(InstallProgressChanged, id, type);
            return true;
        }

        /// <summary>Printed as one line; the package leaves the list. False when it is not installed.</summary>
        public static bool Uninstall(string packageId)
        {
            Console.WriteLine("uninstall: " + packageId);
            Package package = PackageList.Find(packageId);
            if (package == null)
            {
                return false;
            }
            PackageList.Remove(package);
            RaiseProgress(UninstallProgressChanged, packageId, package.PackageType);
            return true;
        }

        /// <summary>Progress of one install or uninstall request.</summary>
        public delegate void RequestEventCallback(string type, string packageId, PackageEventType eventType, PackageEventState eventState, int progress);

        /// <summary>Uninstall (see Uninstall(string)); the callback hears Started then Completed, or nothing when the package is not installed.</summary>
        public static bool Uninstall(string packageId, RequestEventCallback eventCallback)
        {
            Package package = PackageList.Find(packageId);
            string type = package?.PackageType.ToString().ToLowerInvariant();
            if (!Uninstall(packageId))
            {
                return false;
            }
            HostLoop.Deliver(() =>
            {
                eventCallback?.Invoke(type, packageId, PackageEventType.Uninstall, PackageEventState.Started, 0);
                eventCallback?.Invoke(type, packageId, PackageEventType.Uninstall, PackageEventState.Completed, 100);
            });
            return true;
        }

        private static void RaiseProgress(EventHandler<PackageManagerEventArgs> handler, string packageId, PackageType type)
        {
            HostLoop.Deliver(() =>
            {
                handler?.Invoke(null, new PackageManagerEventArgs(packageId, type, PackageEventState.Started, 0));
                handler?.Invoke(null, new PackageManagerEventArgs(packageId, type, PackageEventState.Completed, 100));
            });
        }
    }

    /// <summary>
    /// The package list file: one package a line, "package-id root-folder key=value ...", root relative to
    /// the repo. Keys: app (an application id; default the package id), exec (the assembly run as that
    /// application), service=true, type (tpk/wgt), version, privilege (repeatable); any other key is
    /// application metadata.
    /// </summary>
    internal static class PackageList
    {
        private static readonly object gate = new object();
        private static List<Package> packages;

        internal static string RepoRoot =>
            typeof(PackageList).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().FirstOrDefault(a => a.Key == "RepoRoot")?.Value
            ?? AppContext.BaseDirectory;

        internal static IReadOnlyList<Package> Packages
        {
            get
            {
                lock (gate)
                {
                    return packages ??= Load(Path.Combine(RepoRoot, "stubs", "Tizen.Applications", "packages.txt"));
                }
            }
        }

        internal static Package Find(string packageId) => Packages.FirstOrDefault(p => p.Id == packageId);

        internal static IEnumerable<ApplicationInfo> Applications => Packages.SelectMany(p => p.applications);

        internal static void Remove(Package package)
        {
            lock (gate)
            {
                packages.Remove(package);
            }
        }

        private static List<Package> Load(string file)
        {
            var list = new List<Package>();
            if (!File.Exists(file))
            {
                return list;
            }
            foreach (string raw in File.ReadAllLines(file))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#", StringComparison.Ordinal))
                {
                    continue;
                }
                string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length < 2)
                {
                    continue;
                }
                string root = Path.GetFullPath(Path.Combine(RepoRoot, words[1])).TrimEnd(Path.DirectorySeparatorChar);
                var package = new Package(words[0], root);
                var privileges = new List<string>();
                var metadata = new Dictionary<string, string>();
                var appIds = new List<string>();
                string exec = null;
                bool service = false;
                foreach (string word in words.Skip(2))
                {
                    int eq = word.IndexOf('=');
                    string key = eq < 0 ? word : word.Substring(0, eq);
                    string value = eq < 0 ? "" : word.Substring(eq + 1);
                    switch (key)
                    {
                        case "app": appIds.Add(value); break;
                        case "exec": exec = value; break;
                        case "service": service = value == "true"; break;
                        case "type": package.PackageType = value == "wgt" ? PackageType.Wgt : PackageType.Tpk; break;
                        case "version": package.Version = value; break;
                        case "privilege": privileges.Add(value); break;
                        default: metadata[key] = value; break;
                    }
                }
                package.Privileges = privileges;
                if (appIds.Count == 0)
                {
                    appIds.Add(package.Id);
                }
                foreach (string appId in appIds)
                {
                    package.applications.Add(new ApplicationInfo(appId, package, exec, service, metadata));
                    exec = null;
                }
                list.Add(package);
            }
            return list;
        }
    }
}
