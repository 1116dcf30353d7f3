/*
 * Stores the class ID, version and package ID of registered view plugins as JSON in a file under
 * the data path, and compares that record with a ViewPluginVersionManager. Load fills the
 * dictionary from the file, Set rebuilds it from the manager's registrations and writes it back,
 * and CheckVersion tells whether every registered class has a cached entry with the same version.
 * Load or Set must run before Exist or Version, since the dictionary starts out null.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// ViewPlugin Extsion Cache Information
    /// This class provides cache infomation including versions.
    /// If there are any component missing, the component to be missed will
    /// be re-loaded again.
    /// Component will save the cache when the new component was instantiated.
    ///
    /// @ingroup CAPI_TV_VIEWPLUGIN_MODULE
    /// </summary>
    internal class ViewPluginManagerCache
    {
        /// <summary>
        /// Appended directly to DB.PATH_DATA, so that path must end with its own separator.
        /// </summary>
        private readonly string FILENAME_CACHE = "vp.cache";
        internal class Object
        {
            public string classId            { get; set; }
            public int    version            { get; set; }
            public string packageId          { get; set; }
        }
        /// <summary>
        /// Keyed by class ID, the same key used in ViewPluginVersionManager.hashs.
        /// </summary>
        internal Dictionary<string, Object> dic = null;

        /// <summary>
        /// Load the cached information from the storage
        /// </summary>
        ///
        internal void Load()
        {
            using (var timer = new CheckTime("Load"))
            {
                try
                {
                    using (var reader = new FSStreamReader(DB.PATH_DATA + FILENAME_CACHE))
                    {
                        string content = reader.ReadToEnd();
                        // JSON content of "null" deserializes to null, which the check below also
                        // turns into an empty dictionary.
                        dic = global::System.Text.Json.JsonSerializer.Deserialize<Dictionary<string, Object>>(content);
                    }
                }
#pragma warning disable CA1031
                catch (global::System.Exception e)
                {
                    // A missing file or malformed JSON is only logged, so callers always see an
                    // empty cache instead of an exception.
                    FSLogger.Error("Can't read the exteionCache, {0}{1} : {2}",
                                              DB.PATH_DATA, FILENAME_CACHE, e.Message);
                    dic = null;
                }
#pragma warning restore CA1031
                if (dic == null)
                    dic = new Dictionary<string, Object>();
            }
        }

        internal void Set(ViewPluginVersionManager vvm)
        {
            dic = new Dictionary<string, Object>();
            // Locks the same dictionary that the manager's Add, Remove and Clear lock, so the
            // snapshot is consistent; keys are already unique, so Add below cannot hit a
            // duplicate.
            lock (vvm.hashs)
            {
                foreach (var e in vvm.hashs)
                {
                    var entry = new Object();
                    entry.classId = e.Key;
                    entry.version = e.Value.version;
                    entry.packageId = e.Value.packageId;
                    dic.Add(entry.classId, entry);
                }
            }
            Save();
        }

        internal void Save()
        {
            try
            {
                using (var writer = new FSStreamWriter(DB.PATH_DATA + FILENAME_CACHE))
                {
                    string content = global::System.Text.Json.JsonSerializer.Serialize<Dictionary<string, Object>>(dic);
                    // The whole dictionary is written as one line, which Load reads back with
                    // ReadToEnd.
                    writer.WriteLine(content);
                }
            }
#pragma warning disable CA1031
            catch (global::System.Exception e)
            {
                FSLogger.Error("Can't write the exteionCache, {0}{1} : {2}",
                                                        DB.PATH_DATA, FILENAME_CACHE, e.Message);
            }
#pragma warning restore CA1031
        }

        internal bool Exist(string id)
        {
            lock (this)
            {
                return dic.ContainsKey(id);
            }
        }
        internal int Version(string id)
        {
            lock (this)
            {
                // Returns -1 for an unknown ID.
                if (!dic.ContainsKey(id))
                    return -1;
                return dic[id].version;
            }
        }

        internal bool CheckVersion(ViewPluginVersionManager vvm)
        {
            // Entries cached for classes that are no longer registered are ignored.
            var cache = new Dictionary<string, Object>(dic);
            lock (vvm.hashs)
            {
                foreach (var e in vvm.hashs)
                {
                    if (cache.ContainsKey(e.Key))
                    {
                        if (e.Value.version == cache[e.Key].version)
                            continue;
                        // A mismatch falls through to the not-found log as well, then returns
                        // false; for example, cache A:2 against registered A:3 gives false.
                        FSLogger.Error("VERSION MISMATCH: Cache:{0}/{1}, Installed Component:{2}/{3}", e.Key, cache[e.Key].version, e.Key, e.Value.version);
                    }
                    FSLogger.Error("COMP:{0}/{1} is not founded in Cache", e.Key, e.Value.version);
                    return false;
                }
            }
            FSLogger.Debug("VERSION MATCH");
            // Also reached when the manager has no registrations.
            return true;
        }

        internal bool IsEmpty()
        {
            var result = (dic == null || dic.Count == 0) ? true : false;
            FSLogger.Debug("IsEmpty:{0}", result ? "TRUE" : "FALSE");
            return result;
        }
    }
}
