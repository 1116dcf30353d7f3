/*
 * Keeps the state behind the source list: USB ordering, a service-provider flag read from a config
 * string, and a map from key to (type string, flag) that persists as JSON in a cache file. A lazy
 * singleton owns everything. The map is read from the file on first Load or GetSourceCache and
 * then kept in memory. SetSourceCache and ReplaceSourceCacheItem change it and write it back on a
 * background task. UpdateCurrentUSBList must run before SortSourceItemList so USB entries take
 * their order from the current USB list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Threading.Tasks;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Manager;


namespace Tizen.Tv.App.CoBA.Components.Home
{
    // Core's source types (StrKey, imported below, has a member of that name); FSConstants was imported but
    // never declared or used.
    using SourceType = Tizen.TV.Service.CoBA.Core.Manager.SourceType;
    using static FSConfigAdapter;
    using static FSConfigAdapter.StrKey;

    /// <summary>
    /// Implements IConfigStrListener so that OnChange receives updates to the UISettingProvider
    /// config string.
    /// </summary>
    public class SourceData : IConfigStrListener
    {
        static SourceData instance = null;

        /// <summary>
        /// The first call runs the private constructor, which registers for provider changes and
        /// reads the current setting, so the flag is valid as soon as the instance exists.
        /// </summary>
        internal static SourceData GetInstance()
        {
            if (instance == null)
            {
                instance = new SourceData();
            }
            return instance;
        }
        /// <summary>
        /// Holds USB component IDs in the order UpdateCurrentUSBList produces, with test USBs last;
        /// SortSourceItemList sorts by each key's index in this list.
        /// </summary>
        internal global::System.Collections.Generic.List<string> CurrentUSBList { get; set; } = new global::System.Collections.Generic.List<string>();
        internal global::System.Collections.Generic.List<string> LuxoDeviceList { get; set; } = new global::System.Collections.Generic.List<string>();
        /// <summary>
        /// Stays true unless the provider config carries int_item_enable equal to 0.
        /// </summary>
        internal bool IsServiceProviderOn { get; set; } = true;
        internal bool IsSelectedMSLayer { get; set; } = false;
        internal string LaunchData { get; set; } = null;

        /// <summary>
        /// Null means the file has not been read yet; a loaded but empty file gives an empty,
        /// non-null map, so the two cases stay distinct.
        /// </summary>
        private Dictionary<string, Tuple<string, bool>> sourceCache = null;
        /// <summary>
        /// When both locks are needed, Load and GetSourceCache take this one first and fileLock
        /// inside it; no fileLock block takes this lock, so the order never reverses.
        /// </summary>
        private object sourceCacheLock = new object();
        private object fileLock = new object();

        private SourceData()
        {
            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.UISettingProvider, this);
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.UISettingProvider, out string serviceProviderInfo);
            UpdateServiceProvider(serviceProviderInfo);
        }

        ~SourceData()
        {
            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.UISettingProvider, this);
        }

        /// <summary>
        /// Only the first successful call reads the file; even an empty result is stored, so a
        /// missing file is not reread.
        /// </summary>
        internal void Load()
        {
            lock(sourceCacheLock)
            {
                if (sourceCache == null)
                {
                    FSLogger.DebugC("Load");
                    sourceCache = LoadSourceCacheFile();
                }
            }
        }

        internal Dictionary<string, Tuple<string, bool>> GetSourceCache()
        {
            Dictionary<string, Tuple<string, bool>> items = new Dictionary<string, Tuple<string, bool>>();
            lock (sourceCacheLock)
            { 
                if (sourceCache == null)
                {
                    FSLogger.DebugC("sourceCache is null, Start LoadSourceCache");
                    sourceCache = LoadSourceCacheFile();
                }
                // Callers get a shallow copy and can change it without touching the cache.
                items = sourceCache.ToDictionary(x => x.Key, x => x.Value);
            }
            PrintItemList(items);
            return items;
        }

        internal void SetSourceCache(Dictionary<string, Tuple<string, bool>> itemList)
        {
            // Equal content skips both the copy and the file write.
            if (CompareCache(itemList))
            {
                FSLogger.DebugC("Same");
                return;
            }
            PrintItemList(itemList);
            lock (sourceCacheLock)
            {
                // Copies the caller's map so its later edits don't leak into the cache.
                sourceCache = itemList.ToDictionary(x => x.Key, x => x.Value);
            }
            // The background save takes its own snapshot of the cache when it runs, not this one.
            SaveSourceCacheFile();
        }

        private bool CompareCache(Dictionary<string, Tuple<string, bool>> newItemList)
        {
            Dictionary<string, Tuple<string, bool>> oldItemList = null;
            lock (sourceCacheLock)
            {
                // An unloaded cache or a different count counts as changed; for example, 3 cached
                // entries against 4 new ones returns false at once.
                if (sourceCache == null || sourceCache.Count != newItemList.Count)
                {
                    FSLogger.DebugC("No need to compare more");
                    return false;
                }
                oldItemList = new Dictionary<string, Tuple<string, bool>>(sourceCache);
            }
            if (oldItemList == null)
            {
                return false;
            }
            foreach (var cache in oldItemList)
            {
                // With no match, FirstOrDefault yields a default pair whose Value is null. Counts
                // are equal and keys are unique, so every old entry matching by key and both
                // values means the maps are equal.
                if (newItemList.Where(item => (item.Key == cache.Key) && (item.Value.Item1 == cache.Value.Item1) && (item.Value.Item2 == cache.Value.Item2)).FirstOrDefault().Value == null )
                {
                    FSLogger.DebugC(" [Can not find]  {0} | {1} | {2}", cache.Key, cache.Value.Item1, cache.Value.Item2 ? "T" : "F");
                    return false;
                }
            }
            return true;
        }

        private Dictionary<string, Tuple<string, bool>> LoadSourceCacheFile()
        {
            FSLogger.DebugC("LoadSourceCacheFile");
            Dictionary<string, Tuple<string, bool>> items = new Dictionary<string, Tuple<string, bool>>();
            try
            {
                string data = null;
                lock (fileLock)
                {
                    using (new CheckTime("CP-B-FILEIO CompSourceLayerCache.LoadSourceCacheFile"))
                    {
                        var sourceInfo = new global::System.IO.FileInfo(SORTED_ITEM_LIST_CACHE_PATH);
                        using (var sr = new global::System.IO.StreamReader(sourceInfo.Open(global::System.IO.FileMode.Open)))
                        {
                            data = sr.ReadToEnd();
                        }
                    }
                }
                // A null or empty file gives an empty map.
                if (data?.Length > 0)
                {
                    FSLogger.InfoC("Cache Data : {0}", data);
                    // A null deserialization result leaves the empty map in place.
                    var loadedItems = JsonMap.Deserialize<Dictionary<string, Tuple<string, bool>>>(data);
                    if (loadedItems != null)
                    {
                        items = loadedItems;
                    }
                }
            }
            catch (global::System.Security.SecurityException e)
            {
                FSLogger.Exception(e);
                // Access errors delete the cache file; the caller still gets an empty map.
                TryToDelete(SORTED_ITEM_LIST_CACHE_PATH);
            }
            catch (global::System.UnauthorizedAccessException e)
            {
                FSLogger.Exception(e);
                TryToDelete(SORTED_ITEM_LIST_CACHE_PATH);
            }
            catch (global::System.IO.FileNotFoundException e)
            {
                // A missing file is logged at info level only and yields an empty map.
                FSLogger.InfoC("MESSAGE:{0}", e.Message);
            }
            catch (global::System.Exception e)
            {
                // Any other exception is logged and yields an empty map, with the file left as it
                // is.
                FSLogger.Error(e);
            }
            return items;
        }

        private void SaveSourceCacheFile()
        {
            // The write runs on a background task, so SetSourceCache and ReplaceSourceCacheItem
            // return before the file is written.
            FSParallelThread.Task((object o) =>
            {
                FSLogger.DebugC("SaveSourceCacheFile");
                try
                {
                    Dictionary<string, Tuple<string, bool>> itemList = null;
                    lock (sourceCacheLock)
                    {
                        // If the cache was never loaded, there is nothing to write and the
                        // existing file stays untouched.
                        if (sourceCache != null)
                        {
                            // Snapshots under the cache lock, so serialization and file I/O run
                            // without holding it.
                            itemList = new Dictionary<string, Tuple<string, bool>>(sourceCache);
                        }
                    }
                    if (itemList == null)
                    {
                        return null;
                    }

                    var sourceInfo = new global::System.IO.FileInfo(SORTED_ITEM_LIST_CACHE_PATH);
                    lock (fileLock)
                    {
                        // FileMode.Create truncates an existing file before writing.
                        using (var sw = new global::System.IO.StreamWriter(sourceInfo.Open(global::System.IO.FileMode.Create)))
                        {
                            sw.Write(JsonMap.Serialize(itemList));
                        }
                    }
                }
                catch (global::System.Exception e)
                {
                    FSLogger.Error(e);
                    // After a failed write the file is deleted, so the next load returns an empty
                    // map.
                    TryToDelete(SORTED_ITEM_LIST_CACHE_PATH);
                }
                return null;
            }, null, false, 5000
            );
        }

        /// <summary>
        /// Keeps only USB sources, as component IDs, with test USBs moved to the end. Example: ids
        /// a (USB), b (test USB), c (non-USB), d (USB) give [a, d, b] in generated-ID form.
        /// </summary>
        internal void UpdateCurrentUSBList(global::System.Collections.Generic.List<string> currentList)
        {
            CurrentUSBList.Clear();
            global::System.Collections.Generic.List<string> testUsbList = new global::System.Collections.Generic.List<string>();

            foreach (string id in currentList)
            {
                if (SourceManager.GetInstance().SourceType(id) == SourceType.Usb)
                {
                    SourceManager.GetInstance().GetSourceInfo(id, out SourceInfo info);
                    // A test USB is one whose volume name equals LOG_TEST_USB exactly.
                    if (info?.UsbVolumeName == LOG_TEST_USB)
                    {
                        testUsbList.Add(CompSourceCommon.GenerateComponentID(SourceType.Usb, id));
                        FSLogger.InfoC("{0} is test USB ({1})", info?.UsbDeviceName, id);
                    }
                    else
                    {
                        CurrentUSBList.Add(CompSourceCommon.GenerateComponentID(SourceType.Usb, id));
                    }
                }
            }
            CurrentUSBList.AddRange(testUsbList);
        }

        /// <summary>
        /// Replaces the caller's map, through ref, with a new map in sorted enumeration order.
        /// </summary>
        internal void SortSourceItemList(ref Dictionary<string, Tuple<string, bool>> itemList)
        {
            FSLogger.DebugC("SortSourceItemList");
            foreach (var id in itemList)
            {
                FSLogger.InfoC("[B] => {0} | {1} | {2}", id.Key, id.Value.Item1, id.Value.Item2 ? "T" : "F");
            }
            Dictionary<string, Tuple<string, bool>> SortedItemList = new Dictionary<string, Tuple<string, bool>>();
            try
            {
                // IndexOf returns -1 for keys not in CurrentUSBList, so non-USB items come first,
                // then USB items in list order. OrderBy is stable, so this order survives ties in
                // the next sort.
                itemList = itemList.OrderBy(id => CurrentUSBList.IndexOf(id.Key)).ToDictionary(x => x.Key, x => x.Value);
                // Items with Item2 true come first, then items ordered by the position of Item1 in
                // orderingRefTable. A type missing from the table gets -1 and sorts ahead of
                // listed types in its group. Example: true/HDMI, false/USB, true/TV sort as
                // true/TV, true/HDMI, false/USB if TV precedes HDMI in the table.
                SortedItemList = itemList.OrderByDescending(id => id.Value.Item2).ThenBy(id => Globals.orderingRefTable.IndexOf(id.Value.Item1)).ToDictionary(x => x.Key, x => x.Value);
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("Exception: {0}", e.Message);
                // On failure the result is whatever itemList holds by then: the USB-ordered map if
                // only the second sort threw, otherwise the input.
                SortedItemList = itemList;
            }
            foreach (var id in SortedItemList)
            {
                FSLogger.InfoC("[A] => {0} | {1} | {2}", id.Key, id.Value.Item1, id.Value.Item2 ? "T" : "F");
            }
            itemList = SortedItemList;
        }

        /// <summary>
        /// CallerMemberName fills in the calling method's name for the log line.
        /// </summary>
        private void PrintItemList(Dictionary<string, Tuple<string, bool>> list, [CallerMemberName] string memberName = "")
        {
            FSLogger.InfoC("Caller : {0}", memberName);
            foreach (var id in list)
            {
                FSLogger.InfoC("  [{0}] [{1}|{2}]", id.Key, id.Value.Item1, id.Value.Item2 ? "T" : "F");
            }
        }

        private void TryToDelete(string filepath)
        {
            try
            {
                FSLogger.InfoC("Try to Delete : [{0}]", filepath);
                var deleteTarget = new global::System.IO.FileInfo(filepath);

                // Takes fileLock so the delete cannot overlap a load or save of the same file.
                lock (fileLock)
                {
                    deleteTarget.Delete();
                }
            }
            catch (global::System.Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// The cache must already be loaded by Load or GetSourceCache. If the new key already
        /// exists, its old value is kept rather than replaced.
        /// </summary>
        internal void ReplaceSourceCacheItem(string oldKey, KeyValuePair<string, Tuple<string, bool>> keyValuePair)
        {
            lock (sourceCacheLock)
            {
                if (sourceCache.ContainsKey(oldKey))
                {
                    sourceCache.Remove(oldKey);
                }

                if (!sourceCache.ContainsKey(keyValuePair.Key))
                {
                    sourceCache.Add(keyValuePair.Key, keyValuePair.Value);
                }
                // Re-sorts using the current CurrentUSBList and swaps in the sorted map while
                // still holding the lock.
                SortSourceItemList(ref sourceCache);
            }
            SaveSourceCacheFile();
        }
        public void OnChange(FSConfigAdapter.StrKey key, string changedValue)
        {
            switch (key)
            {
                case FSConfigAdapter.StrKey.UISettingProvider:
                    UpdateServiceProvider(changedValue);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Resets the flag to true on every update; only a parsed int_item_enable of 0 turns it
        /// off, and empty input or a parse exception leaves it true.
        /// </summary>
        private void UpdateServiceProvider(string serviceProviderInfo)
        {
            IsServiceProviderOn = true;

            if (!string.IsNullOrEmpty(serviceProviderInfo))
            {
                try
                {
                    using (JsonMap treeProvider = new JsonMap())
                    {
                        treeProvider.Parse(serviceProviderInfo);
                        JsonMapNode nodeForInt24 = (JsonMapNode)treeProvider.GetNode("int_item_enable");
                        if (treeProvider.GetValueInt(nodeForInt24) == 0)
                        {
                            IsServiceProviderOn = false;
                        }
                    }
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC("parse error - {0}", e.Message);
                }
            }
        }

        private static readonly string DB_ROOT_PATH = DB.PATH_DATA;
        /// <summary>
        /// The file name is appended directly to the data path string.
        /// </summary>
        private static readonly string SORTED_ITEM_LIST_CACHE_PATH = DB_ROOT_PATH + ".sourceSortedItemListCache";
        /// <summary>
        /// Compared exactly against each USB source's UsbVolumeName.
        /// </summary>
        private static readonly string LOG_TEST_USB = "$USB4$VLOG$";
    }
}
