/*
 * Keeps an in-memory and on-disk cache of component records keyed by class id, where each id maps
 * to a list of entries holding an API version, package id, package version and DLL path. Load
 * reads the cache file and replaces dic only after the whole file has parsed. It then copies
 * entries for class ids that the ComponentVersionManager lacks into that manager and records
 * package versions in packages. Set goes the other way: it snapshots the manager's hashs into dic
 * and calls Save, which writes the same line format back. CheckVersion compares the manager
 * against the cache, and the lookup methods answer queries from dic.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    internal class ComponentManagerCache
    {
        /// <summary>
        /// Appended to DB.PATH_DATA; Load and Save both use this same path.
        /// </summary>
        private readonly string FILENAME_CACHE = "components.cache";
        /// <summary>
        /// Written as the file's first line; Load rejects any file whose first line differs,
        /// clearing dic and returning false, so changing this value invalidates every existing
        /// cache file.
        /// </summary>
        private readonly string CACHE_VERSION = "3";

		/// <summary>
		/// Every access except IsEmpty locks on this field; Load and Set refill the dictionary in
		/// place, so the lock always guards the same instance.
		/// </summary>
		public Dictionary<string, List<Object>> dic = new Dictionary<string, List<Object>>();
		/// <summary>
		/// One cached entry, copied field by field from a ComponentAgent in Set and back into a new
		/// ComponentAgent in Load.
		/// </summary>
		public class Object
		{
			public int version;
			public string packageId;
			public string packageVersion;
			public string dllPath;
		}
        /// <summary>
        /// Maps package id to package version and is filled only by Load, which keeps the first
        /// version seen for each package id and ignores later ones; GetPackageVersion reads it
        /// under lock(this) rather than under dic's lock.
        /// </summary>
        internal Dictionary<string, string> packages = new Dictionary<string, string>();

        /// <summary>
        /// Returns only the first entry in the class id's list, and null for a null or empty id, an
        /// unknown id or an empty list.
        /// </summary>
        internal Object Data(string classId)
        {
            if (string.IsNullOrEmpty(classId))
            {
                FSLogger.ErrorC("classId is null");
                return null;
            }
            lock (dic)
            {
                if (dic != null && dic.ContainsKey(classId) && dic[classId].Count > 0)
                {
                    return dic[classId][0];
                }
            }
            return null;
        }

        internal bool Load(ref ComponentVersionManager cvm)
        {
            using (var checktime = new CheckTime("LOAD"))
            {
                var cacheCount = 0;
                var cvmCount = 0;
                var list = new Dictionary<string, List<Object>>();

                try
                {
                    using (var f = new FSStreamReader(DB.PATH_DATA + FILENAME_CACHE))
                    {
                        var version = f.ReadLine();
                        if (version != CACHE_VERSION)
                        {
                            FSLogger.ErrorC("Cache version not match: %s1 vs %s2", version, CACHE_VERSION);
                            lock (dic)
                            {
                                dic.Clear();
                            }
                            return false;
                        }

                        // Each record is a class id line, a count line, then count groups of four
                        // lines: version, package id, package version and DLL path. A repeated
                        // class id makes Dictionary.Add throw and a non-numeric count or version
                        // makes int.Parse throw; both reach the catch, which clears dic.
                        while (!f.EndOfStream())
                        {
                            var name = f.ReadLine();
                            list.Add(name, new List<Object>());
                            var count = int.Parse(f.ReadLine(), NumberStyles.Any, CultureInfo.InvariantCulture);
                            for (int i = 0; i < count; i++)
                            {
                                var obj = new Object();
                                obj.version = int.Parse(f.ReadLine(), NumberStyles.Any, CultureInfo.InvariantCulture);
                                obj.packageId = f.ReadLine();
                                obj.packageVersion = f.ReadLine();
                                obj.dllPath = f.ReadLine();
                                list[name].Add(obj);
                                if (name.Equals("d/media.category"))
                                {
                                    FSLogger.ErrorC("[%s1] path: %s2, ver: %s3]", obj.packageId, obj.dllPath, obj.packageVersion);
                                }
                            }
                        }

                        lock (dic)
                        {
                            // The cache is refilled only after the whole file has
                            // parsed, so a failure partway through never exposes half a cache.
                            dic.Clear();
                            foreach (var item in list)
                            {
                                dic.Add(item.Key, item.Value);
                            }
                            cacheCount = dic.Count;
                        }
                    }

                    checktime.Check();
                    lock (cvm.hashs)
                    {
                        // Only class ids absent from the manager are merged, so entries the
                        // manager already holds take precedence over cached ones; for each merged
                        // id every cached entry is added as a ComponentAgent built with a null
                        // first argument and the cached version.
                        foreach (var item in list)
                        {
                            if (cvm != null && !cvm.hashs.ContainsKey(item.Key))
                            {
                                // Add data from Cache
                                foreach (var obj in item.Value)
                                {
                                    var test = new ComponentAgent(null, obj.version);

                                    test.packageId = obj.packageId;
                                    test.version = obj.version;
                                    test.packageVersion = obj.packageVersion;
                                    test.dllPath = obj.dllPath;

                                    cvm.Add(item.Key, test);
                                    if (!packages.ContainsKey(obj.packageId))
                                    {
                                        packages.Add(obj.packageId, obj.packageVersion);
                                    }
                                }
                            }
                        }
                        // Counts class ids in the manager after the merge, logged next to the
                        // number of ids read from the file.
                        cvmCount = cvm.hashs.Count;
                    }

                    FSLogger.InfoC("ComponentManagerCache Loaded: %d1 / %d2", cacheCount, cvmCount);
                }
                catch (global::System.Exception e)
                {
                    // Any exception, whether in parsing or during the merge, clears dic and
                    // returns false, so IsEmpty then reports true; entries already added to cvm or
                    // packages before the failure stay there.
                    FSLogger.ErrorC(e.Message);
                    lock (dic)
                    {
                        dic.Clear();
                    }
                    return false;
                }
            }
            return true;
        }

        internal void Set(ComponentVersionManager cvm)
        {
            using (var checktime = new CheckTime("Set"))
            {
                // The manager is copied into fresh Object records under its own lock, and dic is
                // then refilled under dic's lock; the two locks are taken one after the other,
                // never held together.
                var tmp = new Dictionary<string, List<Object>>();
                lock (cvm.hashs)
                {
                    foreach (var item in cvm.hashs)
                    {
                        tmp.Add(item.Key, new List<Object>());
                        foreach (var value in item.Value)
                        {
                            var obj = new Object();
                            obj.version = value.version;
                            obj.packageId = value.packageId;
                            obj.dllPath = value.dllPath;
                            obj.packageVersion = value.packageVersion;
                            tmp[item.Key].Add(obj);
                        }
                    }
                }

                lock (dic)
                {
                    dic.Clear();
                    foreach (var item in tmp)
                    {
                        dic.Add(item.Key, item.Value);
                    }
                }
                checktime.Check();
                // Persists the contents just placed in dic.
                Save();
            }
        }

        internal void Save()
        {
            using (var checktime = new CheckTime("SAVE"))
            {
                Dictionary<string, List<Object>> tmp = null;
                lock (dic)
                {
                    // Copies the key-to-list pairs so the write runs without holding dic's lock;
                    // the lists themselves are shared with dic, not copied.
                    tmp = new Dictionary<string, List<Object>>(dic);
                }

                // The file is written inside the delegate given to FSEventManager.Send, and write
                // failures are only logged, so Save never reports them to its caller.
                FSEventManager.Send<FSEventManager.Object>(o =>
                {
                    try
                    {
                        using (var f = new FSStreamWriter(DB.PATH_DATA + FILENAME_CACHE))
                        {
                            // Produces the layout Load expects: the version line, then for each
                            // class id its key, its entry count and four lines per entry in the
                            // same field order.
                            f.WriteLine(CACHE_VERSION);
                            foreach (var item in tmp)
                            {
                                f.WriteLine(item.Key);
                                f.WriteLine(item.Value.Count.ToString());
                                foreach (var value in item.Value)
                                {                                    
                                    f.WriteLine(value.version.ToString());
                                    f.WriteLine(value.packageId);
                                    f.WriteLine(value.packageVersion);
                                    f.WriteLine(value.dllPath);
                                }
                            }
                        }
                    }
                    catch (global::System.Exception e)
                    {
                        FSLogger.ErrorC("Can't write the componentCache, %s1%s2 : %s3", DB.PATH_DATA, FILENAME_CACHE, e.Message);
                    }
                });
            }
        }

        /// <summary>
        /// Returns true only if every class id in the manager is in the cache and its first entry
        /// matches the cached first entry; cached ids missing from the manager are not checked, and
        /// an empty manager always matches.
        /// </summary>
        internal bool CheckVersion(ComponentVersionManager cvm)
        {
            Dictionary<string, List<Object>> cache = null;
            lock (dic)
            {
                cache = new Dictionary<string, List<Object>>(dic);
            }

            lock (cvm.hashs)
            {
                foreach (var item in cvm.hashs)
                {
                    if (cache.ContainsKey(item.Key))
                    {
                        // When both package versions are null or empty, only the API version is
                        // compared, so null and "" count as equal: manager 2/"" against cache
                        // 2/null continues. Otherwise both values must match exactly, so 2/"1.0"
                        // against 2/"" fails.
                        if (string.IsNullOrEmpty(item.Value[0].packageVersion) && string.IsNullOrEmpty(cache[item.Key][0].packageVersion))
                        {
                            if (item.Value[0].version == cache[item.Key][0].version)
                            {
                                continue;
                            }
                            else
                            {
                                FSLogger.ErrorC("VERSION MISMATCH:%s1, New:%d1 (%s2), Cached:%d2 (%s3)", item.Key, item.Value[0].version, item.Value[0].packageVersion, cache[item.Key][0].version, cache[item.Key][0].packageVersion);
                                return false;
                            }
                            
                        }
                        else if (item.Value[0].version == cache[item.Key][0].version && item.Value[0].packageVersion == cache[item.Key][0].packageVersion)
                        {
                            continue;
                        }
                        else
                        {
                            FSLogger.ErrorC("VERSION MISMATCH:%s1, New:%d1 (%s2), Cached:%d2 (%s3)", item.Key, item.Value[0].version, item.Value[0].packageVersion, cache[item.Key][0].version, cache[item.Key][0].packageVersion);
                            return false;
                        }
                    }
                    else
                    {
                        // A class id present in the manager but absent from the cache fails the
                        // check at once.
                        FSLogger.ErrorC("COMP:%s1/%d1 (%s2, %s3) is not founded in Cache", item.Key, item.Value[0].version, item.Value[0].packageId, item.Value[0].packageVersion);
                        return false;
                    }
                }
            }

            FSLogger.DebugC("VERSION MATCH");
            return true;
        }

        internal bool IsEmpty()
        {
            var ret = dic.Count == 0 ? true : false;
            FSLogger.DebugC("IsEmpty:%s1", ret ? "T" : "F");
            return ret;
        }

        internal string GetPackageVersion(string packageId)
        {
            string version = "";
            lock (this)
            {
                // For an unknown package id TryGetValue leaves version null, which the return
                // turns into an empty string.
                bool packageExists = packages.TryGetValue(packageId, out version);
                FSLogger.DebugC("[%d1] PackageID:%s1 Version:%s2", packageExists ? 1 : 0, packageId, version);
            }
            return version ?? "";
        }

        /// <summary>
        /// Returns the package id of the entry with the highest API version, or null for an unknown
        /// class id. The comparison is strict, so among ties the first entry wins, and if no
        /// entry's version is above zero the result is an empty string. Example: versions 1, 3, 3
        /// give the package id of the first entry with 3.
        /// </summary>
        internal string GetPackageId(string ClassId)
        {
            List<Object> packages = new List<Object>();
            int maxApiVersion = 0;
            string packageId = "";
            lock (dic)
            {
                // TryGetValue overwrites the initial list with null when the key is absent, which
                // is what the null check below relies on.
                dic?.TryGetValue(ClassId, out packages);
            }

            if (packages == null)
            {
                FSLogger.ErrorC("Can`t find package by ClassId. %s1", ClassId);
                return null;
            }

            foreach (var package in packages)
            {
                if (maxApiVersion < package.version)
                {
                    maxApiVersion = package.version;
                    packageId = package.packageId;
                }
            }
            FSLogger.DebugC("PackageID:%s1", packageId);
            return packageId;
        }

        /// <summary>
        /// Returns the DLL paths of all entries in list order, empty ones included, or null when
        /// the class id is unknown or no path is non-empty.
        /// </summary>
        internal List<string> GetDllPath(string ClassId)
        {
            List<Object> packages = new List<Object>();
            lock (dic)
            {
                dic?.TryGetValue(ClassId, out packages);
            }

            if (packages == null)
            {
                FSLogger.ErrorC("Can't find dll path. %s1", ClassId);
                FSLogger.Exception(new global::System.Exception("Failed to get package by ClassId"));
                return null;
            }
            var path = packages.ConvertAll<string>(x => x.dllPath);

            // All is true on an empty list, so a class id cached with zero entries also returns
            // null.
            if (path != null && path.All(x => string.IsNullOrEmpty(x)))
            {
                FSLogger.ErrorC("All dll paths are invalid in the package.");
                return null;
            }
            return path;
        }
    }
}
