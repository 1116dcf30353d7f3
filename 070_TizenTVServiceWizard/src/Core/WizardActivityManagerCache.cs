/*
 * Keeps a JSON file under DB.PATH_DATA that maps each activity id to its version and package id,
 * and compares it with the activities held by a WizardActivityVersionManager. Load reads the file
 * and falls back to an empty map when reading or parsing fails. Set rebuilds the map from the
 * manager's hashs under that collection's lock, then writes it through Save. Exist, Version and
 * CheckVersion read the map, so Load or Set must run before them.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Newtonsoft.Json;

namespace Tizen.TV.Service.Wizard.Core
{
    /// <summary>
    /// Cache for WizardActivityManager.
    /// </summary>
    class WizardActivityManagerCache
    {
        private readonly string FILENAME_CACHE = "wa.cache";

        /// <summary>
        /// Cache entry type, serialized as a JSON object with these three public fields.
        /// </summary>
        internal class Object
        {
            public string activityId;
            public int version;
            public string packageId;
        }

        /// <summary>
        /// Stays null until Load or Set runs; Exist, Version and CheckVersion use it without a null
        /// check.
        /// </summary>
        internal Dictionary<string, Object> dic = null;

        internal void Load()
        {
            using (var checkTime = new CheckTime("Load"))
            {
                try
                {
                    using (var fsr = new FSStreamReader(DB.PATH_DATA + FILENAME_CACHE))
                    {
                        string jsonStr = fsr.ReadToEnd();
                        // A file holding the JSON literal null deserializes to null, which the
                        // check below treats like a missing file.
                        dic = JsonConvert.DeserializeObject<Dictionary<string, Object>>(jsonStr);
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Error("Can't read the exteionCache, " + DB.PATH_DATA + FILENAME_CACHE + " : " + e.Message);
                    dic = null;
                }

                // If there is no cached file, create a new dic.
                if (dic == null)
                {
                    dic = new Dictionary<string, Object>();
                }
            }
        }

        internal void Set(WizardActivityVersionManager wvm)
        {
            // Replaces the whole map, so activities no longer in the manager are dropped from the
            // cache.
            dic = new Dictionary<string, Object>();

            lock (wvm.hashs)
            {
                foreach (KeyValuePair<string, WizardActivityAgent> kv in wvm.hashs)
                {
                    Object obj = new Object();
                    obj.activityId = kv.Key;
                    obj.version = kv.Value.version;
                    obj.packageId = kv.Value.packageId;
                    // Keys come from a dictionary, so Add never meets a duplicate here.
                    dic.Add(obj.activityId, obj);
                }
            }

            // Save only logs write failures, so Set returns normally even when the file was not
            // written.
            Save();
        }

        internal void Save()
        {
            try
            {
                using (var fsw = new FSStreamWriter(DB.PATH_DATA + FILENAME_CACHE))
                {
                    string jsonStr = JsonConvert.SerializeObject(dic);
                    fsw.WriteLine(jsonStr);
                }
            }
            catch (Exception e)
            {
                FSLogger.Error("Can't write the exteionCache, " + DB.PATH_DATA + FILENAME_CACHE + " : " + e.Message);
            }
        }

        internal Boolean Exist(String id)
        {
            lock (this)
            {
                if (dic.ContainsKey(id))
                    return true;

                return false;
            }
        }

        internal int Version(String id)
        {
            lock (this)
            {
                if (!dic.ContainsKey(id))
                {
                    // -1 marks an uncached id; for example, Version("x") on an empty map returns
                    // -1.
                    return -1;
                }

                return dic[id].version;
            }
        }

        internal bool CheckVersion(WizardActivityVersionManager wvm)
        {
            // The loop reads this copy, not dic itself.
            Dictionary<string, Object> dicCache = new Dictionary<string, Object>(dic);

            lock (wvm.hashs)
            {
                // Only manager entries are checked, so extra cache entries never cause false. With
                // cache {a:1, b:2}, manager {a:1} returns true and manager {a:2} returns false.
                foreach (KeyValuePair<string, WizardActivityAgent> kv in wvm.hashs)
                {
                    if (dicCache.ContainsKey(kv.Key))
                    {
                        if (kv.Value.version == dicCache[kv.Key].version)
                        {
                            continue;
                        }

                        FSLogger.Error(
                            $"VERSION MISMATCH: Cache:{kv.Key}/{kv.Value.version}, Installed Activity:{kv.Key}/{dicCache[kv.Key].version}");
                    }

                    FSLogger.Error($"ACTIVITY:{kv.Key}/{kv.Value.version} is not founded in Cache");
                    return false;
                }
            }

            FSLogger.Info("VERSION MATCH");
            return true;
        }

        internal bool IsEmpty()
        {
            // A map that was never loaded counts as empty, as does one with no entries.
            bool v = dic == null || dic.Count == 0;
            FSLogger.Info($"IsEmpty:{v}");
            return v;
        }
    }
}
