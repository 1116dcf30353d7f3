using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>
    /// The page classes registered at the last load (class id → version, package), kept in DB.PATH_DATA "vpp.cache"
    /// as JSON, so a load can tell that installed page versions changed.
    /// </summary>
    internal class ViewPluginPageManagerCache
    {
        private const string FILENAME_CACHE = "vpp.cache";

        internal class Object
        {
            public string classId { get; set; }
            public int version { get; set; }
            public string packageId { get; set; }
        }

        internal Dictionary<string, Object> dic = null;

        internal void Load()
        {
            try
            {
                using (var reader = new FSStreamReader(DB.PATH_DATA + FILENAME_CACHE))
                {
                    dic = global::System.Text.Json.JsonSerializer.Deserialize<Dictionary<string, Object>>(reader.ReadToEnd());
                }
            }
            catch (global::System.Exception e)
            {
                FSLogger.Error("Can't read the page cache, {0}{1} : {2}", DB.PATH_DATA, FILENAME_CACHE, e.Message);
                dic = null;
            }

            if (dic == null)
            {
                dic = new Dictionary<string, Object>();
            }
        }

        internal void Set(ViewPluginPageVersionManager vvm)
        {
            var cache = new Dictionary<string, Object>();
            lock (vvm.hashs)
            {
                foreach (var e in vvm.hashs)
                {
                    cache.Add(e.Key, new Object { classId = e.Key, version = e.Value.version, packageId = e.Value.packageId });
                }
            }
            dic = cache;
            Save();
        }

        private void Save()
        {
            try
            {
                using (var writer = new FSStreamWriter(DB.PATH_DATA + FILENAME_CACHE))
                {
                    writer.WriteLine(global::System.Text.Json.JsonSerializer.Serialize(dic));
                }
            }
            catch (global::System.Exception e)
            {
                FSLogger.Error("Can't write the page cache, {0}{1} : {2}", DB.PATH_DATA, FILENAME_CACHE, e.Message);
            }
        }

        /// <summary>True when every registered class is in the cache with the same version.</summary>
        internal bool CheckVersion(ViewPluginPageVersionManager vvm)
        {
            var cache = new Dictionary<string, Object>(dic);
            lock (vvm.hashs)
            {
                foreach (var e in vvm.hashs)
                {
                    if (!cache.TryGetValue(e.Key, out var cached) || cached.version != e.Value.version)
                    {
                        FSLogger.Error("VERSION MISMATCH: page {0}/{1}, cache {2}", e.Key, e.Value.version, cached?.version ?? -1);
                        return false;
                    }
                }
            }
            return true;
        }

        internal bool IsEmpty()
        {
            return dic == null || dic.Count == 0;
        }
    }
}
