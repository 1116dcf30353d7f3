/*
 * Keeps an on-disk cache index that maps each key to a cached file path and to the tick time it
 * was last added or read, and persists both maps as binary files in the cache directory. The
 * constructor loads the maps on a background task, and Add, Get and Remove then keep the maps, the
 * running size total and the persisted files in step. Before each Add, the least recently visited
 * entries are evicted until the total is below MaxSize, a percentage of cached size plus free
 * space on /opt. Separate helpers report free space for the system area and for the art app
 * folder, so callers can check before copying a file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Tizen.TV.Service.MyContents
{
    public class MCDiskCache<TKey>
    {
        /// <summary>
        /// Both locks are static, so they are shared by every instance built with the same TKey.
        /// thinLock serialises the writes of the map files, and memLock guards the maps during
        /// restore, Add and Get.
        /// </summary>
        private static object thinLock = new object();
        private static object memLock = new object();
        // This callback will notify when any image will be remove from disk cache
        public CacheRemoveCallback FileRemoveEvent;
        private string fileMapPath;
        /// <summary>
        /// Maps each key to its cached file path. It stays null until restoreData has run, and
        /// every reader checks for that.
        /// </summary>
        private IDictionary<TKey, string> _filesMap;
        /// <summary>
        /// Holds the same keys as _filesMap, each with the DateTime ticks of its last Add or Get.
        /// Eviction picks the smallest value here.
        /// </summary>
        private IDictionary<TKey, long> _freqMap;
        private string frequencyMapPath;
        private string cacheDirPath;

        /// <summary>
        /// The eviction threshold in the same units as totalFileSize. It is recomputed by
        /// updateMaxSize in the constructor and after every Add.
        /// </summary>
        private ulong MaxSize = 0;
        private ulong MaxSizeLimit = 20480; // 20M
        /// <summary>
        /// The sum of GetFileLenth over the cached files. Add and Remove change it, restoreData
        /// rebuilds it, and Clear sets it to zero.
        /// </summary>
        private ulong totalFileSize = 0;
        private ulong percent = 0; // using percent to calculate the Max Size
        DriveInfo drive;
        ulong AvailableMemory = 0;
        /// <summary>
        /// Counts Get calls, so the maps are persisted periodically instead of on every read.
        /// </summary>
        private ulong storecount = 0;

        const long systemPreservedSize = 200 * 1024 * 1024; // 200M
        readonly long MegaByte = 1024 * 1024;

        ulong totalArtFileSize = 0;
        string RWPath = "/opt/usr";

        public MCDiskCache(string cachePath, ulong percent)
        {
            cacheDirPath = cachePath;
            fileMapPath = cacheDirPath + "/files.map";
            frequencyMapPath = cacheDirPath + "/frequency.map";
            totalFileSize = 0;
            drive = new DriveInfo("/opt");
            ulong freeMemory = 0;
            freeMemory = (ulong)(drive.AvailableFreeSpace);
            // Free space on /opt, divided by 1024 for the log. It is stored only here;
            // updateMaxSize reads the drive again each time it runs.
            this.AvailableMemory = freeMemory / 1024;
            MCLogger.E($"DiskCache AvailableMemory: [{AvailableMemory}] KB");

            // The maps are loaded off the constructor thread, so the object is usable before they
            // exist. restoreData runs under memLock, so Add and Get wait until it has finished.
            Task.Run(() =>
            {
                try
                {
                    lock (memLock)
                    {
                        restoreData();
                    }
                }
                catch (Exception e)
                {
                    MCLogger.E("exception:  " + e.Message);
                }
            });
            // updateMaxSize can run before the background restore has summed totalFileSize, so the
            // first MaxSize may rest on cached size 0. The next Add recomputes it.
            this.percent = percent;
            updateMaxSize();
        }

        public long GetAvailableSystemMemory()
        {
            // Reports free space on /opt/usr in bytes, not KB, and gives 0 if DriveInfo throws.
            long availableMemory = 0;
            try
            {
                DriveInfo drive = new DriveInfo(RWPath);
                availableMemory = drive.AvailableFreeSpace;//Byte
            }
            catch (Exception ex)
            {
                MCLogger.E(ex.Message);
            }

            MCLogger.I($"path : {RWPath}, available free space : {availableMemory} B");
            return availableMemory;
        }

        // check system folder in /opt/usr/ if is free space more than 200M
        public bool IsSystemAvailable()
        {
            bool ret = false;
            try
            {
                long availableMemory = GetAvailableSystemMemory();//Byte
                MCLogger.I($"availableSystemMemory = {availableMemory} B; systemPreservedSize : {systemPreservedSize} B");
                // Needs strictly more than 200 MB in bytes. A failed drive query yields 0, so the
                // result is false.
                ret = availableMemory > systemPreservedSize;
                MCLogger.E($"system more than 200M. ret = {ret}]");
            }
            catch (Exception e)
            {
                MCLogger.E("[check availabel memory error : " + e.Message + "]");
            }

            return ret;
        }

        // before start download file, check memory and disk availabel
        public bool IsAvailableMemory(ulong size)
        {
            try
            {
                ulong availabelMemory = GetArtAvailableMemory();
                // The size comes in bytes and is turned into KB to match GetArtAvailableMemory.
                // For example, 5,000,000 bytes gives 4882 KB, which passes only if more than 4882
                // KB are free.
                ulong fileSize = size / 1024;
                MCLogger.I($"availableMemory : {availabelMemory} KB, fileSize : {fileSize} KB");

                if (availabelMemory > fileSize)
                {
                    MCLogger.E("memory and storage is availabel for copy to tv");
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                MCLogger.E("[check availabel memory error : " + e.Message + "]");
                // Any exception while checking counts as enough space, so the download goes ahead.
                return true;
            }
        }

        public ulong GetArtAvailableMemory()
        {
            ulong availableMem = 0;
            try
            {
                ulong storageMemory = MCUtility.GetInstance().GetArtAppAvailabelStorage();
                ulong usedMemory = GetArtAppUsedSpace();
                MCLogger.I($"storageMemory : {storageMemory} KB, usedMemory : {usedMemory} KB");

                // The KB values are unsigned, so when used space exceeds the quota the result is
                // clamped to 0 instead of subtracting.
                if (usedMemory > storageMemory)
                {
                    return 0;
                }

                availableMem = storageMemory - usedMemory;
            }
            catch (Exception e)
            {
                MCLogger.E(e.Message);
            }

            MCLogger.I($"availableMem : {availableMem} KB");
            return availableMem;
        }

        public ulong GetArtAppUsedSpace()
        {
            MCLogger.E($" totalArtFileSize: [{totalArtFileSize}] KB");
            // The total is reset on every call and summed again from the disk. The path depends on
            // which send-to-art flag is set; if neither is set it stays empty, and
            // Directory.Exists then returns false.
            totalArtFileSize = 0;
            string path = "";
            if (MCUtility.GetInstance().IsGlobalSendToArt)
            {
                path = MCCommonDefine.ART_APP_PATH;
            }
            else if (MCUtility.GetInstance().IsAOTSendToArt)
            {
                path = MCCommonDefine.CNART_GALLERY_PATH;
            }
            MCLogger.E("app Path: [" + path + "]");

            try
            {
                if (Directory.Exists(path))
                {
                    MCLogger.E("art app Path: [" + path + "] exist");
                    try
                    {
                        // Counts the files directly in the root folder first; the loop below adds
                        // the files found in its subfolders.
                        var files = Directory.GetFiles(path);
                        foreach (string f in files)
                        {
                            ulong fileSize = (ulong)MCFileHelper.GetFileLenth(f);
                            totalArtFileSize += fileSize;
                        }
                    }
                    catch (Exception e)
                    {
                        MCLogger.E("DeletePath delete files  exception e: [" + e.Message + "]");
                    }

                    try
                    {
                        MCLogger.E(" to get folder path");
                        string[] dirs = Directory.GetDirectories(path);
                        List<string> folders = new List<string>();
                        foreach (string d in dirs)
                        {
                            folders.Add(d);
                        }
                        MCLogger.E($"folders.Count =  [{folders.Count}]");
                        // Walks the folder tree breadth first, using the list as a queue. It takes
                        // the head, adds up its files, removes it, then appends its child folders.
                        // An exception anywhere stops the walk, but the sizes counted so far are
                        // kept.
                        while (folders.Count > 0)
                        {
                            string oldPath = folders[0];
                            string[] subf = Directory.GetFiles(oldPath, "*");
                            foreach (var f in subf)
                            {
                                ulong fileSize = (ulong)MCFileHelper.GetFileLenth(f);
                                totalArtFileSize += fileSize;
                            }

                            folders.RemoveAt(0);
                            string[] _dirs = Directory.GetDirectories(oldPath);
                            MCLogger.E($"..........   _dirs.Length   =  [{_dirs.Length}]");
                            if (_dirs.Length > 0)
                            {
                                foreach (string s in _dirs)
                                {
                                    folders.Add(s);
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        MCLogger.E("DeletePath delete directory exception e: [" + e.Message + "]");
                    }
                }
                else
                {
                    MCLogger.E("art Path: [" + path + "] not exist");
                }
            }
            catch (Exception e)
            {
                MCLogger.E("exception: [" + e.ToString() + "]");
            }
            return totalArtFileSize;
        }
        // After Success will clear all data
        public bool Clear()
        {
            // Empties both maps and deletes the two persisted map files; the cached files
            // themselves stay on disk. It takes no memLock. It returns true when the maps end up
            // empty, and also when they were never loaded, because ContainsAny gives false for
            // null maps.
            MCLogger.E("");
            try
            {
                if (_filesMap != null)
                {
                    var keys = _filesMap.Keys.ToArray();
                    foreach (TKey key in keys)
                    {
                        MCLogger.E($"remove key[{key}]");
                        _filesMap.Remove(key);
                        _freqMap.Remove(key);
                    }
                }
                totalFileSize = 0;
                MCFileHelper.DeleteFile(fileMapPath);
                MCFileHelper.DeleteFile(frequencyMapPath);
            }
            catch (Exception e)
            {
                MCLogger.E("Clear cache file error : " + e.Message);
            }
            return !ContainsAny();
        }

        public bool ClearPtpCache()
        {
            int index = 0;
            string tempPath = "";
            string ptpFilePath = "";
            ulong fileLen = 0;
            try
            {
                // Drops in-memory entries whose file sits directly in one fixed temporary Photo
                // folder and subtracts their sizes. It neither deletes those files nor persists
                // the maps. If _filesMap is still null, the exception is caught and the call
                // returns true.
                var keys = _filesMap.Keys.ToArray();
                foreach (TKey key in keys)
                {
                    bool success = _filesMap.TryGetValue(key, out tempPath);
                    MCLogger.E("...... tempPath = [" + tempPath + "]");
                    index = tempPath.LastIndexOf('/');
                    MCLogger.E($"...... index = [{index}]");
                    // Keeps the directory part including the trailing slash. A path with no slash
                    // gives index -1, so the result is an empty string and the entry is skipped.
                    ptpFilePath = tempPath.Substring(0, index + 1);
                    MCLogger.E("...... ptpFilePath = [" + ptpFilePath + "]");
                    if (!string.IsNullOrEmpty(ptpFilePath) && ptpFilePath.Equals("/opt/usr/home/owner/share/mycontents_temp/app/nonecache/Photo/"))
                    {
                        MCLogger.E($"...... remove key = [{key}]");
                        MCLogger.E($" current totalFileSize = [{totalFileSize}]");
                        fileLen = (ulong)MCFileHelper.GetFileLenth(tempPath);
                        MCLogger.E($" fileLen = [{fileLen}]");
                        _filesMap.Remove(key);
                        _freqMap.Remove(key);
                        totalFileSize -= fileLen;
                        MCLogger.E($"...... after remove, totalFileSize = [{totalFileSize}]");
                    }
                }
            }
            catch (Exception e)
            {
                MCLogger.E("Clear cache file error : [" + e.Message + "]");
            }
            return !ContainsAny();
        }

        public bool IsExist(TKey key)
        {
            return Contains(key);
        }

        public ulong GetMyContentsAvailableSpace()
        {
            ulong freeMemory = 0;
            // The same base that updateMaxSize uses before applying the percentage: the current
            // cached size plus free KB on /opt.
            freeMemory = (ulong)(drive.AvailableFreeSpace);
            ulong AvailableMemory = freeMemory / 1024;
            return totalFileSize + AvailableMemory;
        }

        public bool Add(TKey key, string filePath)
        {
            lock (memLock)
            {
                ulong fileSize = 0;

                // Eviction happens before the null check and before the duplicate check. So adding
                // a key that is already cached, or adding while the maps are unloaded, can still
                // evict old entries.
                HandleIfFull();
                if (_filesMap == null || _freqMap == null)
                {
                    return false;
                }

                if (Contains(key))
                {
                    // A key that is already cached keeps its old path and visit time; the new
                    // filePath is ignored.
                    return true;
                }

                fileSize = (ulong)MCFileHelper.GetFileLenth(filePath);

                _filesMap.Add(key, filePath);
                DateTime now = global::System.DateTime.Now;
                _freqMap.Add(key, now.Ticks);

                totalFileSize += fileSize;
                MCLogger.E($"Add totalFileSize: [{totalFileSize}] KB");
                // If persisting fails, the in-memory add is undone so the maps match the files on
                // disk. The method then returns false through Contains.
                if (!storeCache())
                {
                    _filesMap.Remove(key);
                    _freqMap.Remove(key);
                    totalFileSize -= fileSize;
                }
                updateMaxSize();
            }
            return Contains(key);
        }

        public string Get(TKey key)
        {
            string path;
            lock (memLock)
            {
                MCLogger.E("Get  key: [" + key.ToString() + "]");

                if (!Contains(key))
                {
                    MCLogger.E("Get  key:" + key.ToString() + " is not exist");
                    // An unknown key, or maps that are not loaded yet, gives an empty string
                    // instead of null.
                    return "";
                }
                path = _filesMap[key];
                DateTime now = global::System.DateTime.Now;
                MCLogger.E($"Get visit time is : [{now.Ticks}]");
                // Refreshing the visit time is what makes eviction least recently used rather than
                // first in, first out.
                _freqMap[key] = now.Ticks;

                // The counter is checked before it is incremented. The first save happens on the
                // 12th Get, then on every 11th call after that. Visit times from reads in between
                // are lost if the process ends first.
                if (storecount > 10)
                {
                    storecount = 0;
                    storeCache();
                }
                storecount++;
            }

            MCLogger.E("file path : [" + path + "]");
            return path;
        }

        private bool Contains(TKey key)
        {
            if (_filesMap == null || _freqMap == null)
            {
                return false;
            }

            // Requires the key in both maps, so an entry left in only one of them counts as
            // absent.
            return _filesMap.ContainsKey(key) && _freqMap.ContainsKey(key);

        }

        public int Count
        {
            get { return _filesMap.Count; }
        }

        private void updateMaxSize()
        {
            ulong freeMemory = 0;
            freeMemory = (ulong)(drive.AvailableFreeSpace);
            ulong storageMemory = freeMemory / 1024;
            MCLogger.E($"updateMaxSize AvailableMemory: [{storageMemory}] KB");
            ulong usedStorageMemory = totalFileSize + storageMemory;
            // For example, 1,000 cached plus 9,000 free with percent 10 gives (1,000 + 9,000) * 10
            // / 100 = 1,000. Cached files count toward the base, so evicting them does not shrink
            // the limit.
            MaxSize = ((usedStorageMemory) * percent) / 100;
            MCLogger.E($" updateMaxSize MaxSize: [{MaxSize}] KB");
        }

        public bool Remove(TKey key)
        {
            MCLogger.E("Remove : [" + key.ToString() + "]");

            if (_filesMap == null || _freqMap == null)
            {
                MCLogger.E("Remove key  _filesMap == null || _freqMap == null");
                return false;
            }
            else
            {
                // A key found only in the frequency map is dropped from it. HandleIfFull relies on
                // this: each of its passes shrinks _freqMap, so the loop ends.
                if (!_filesMap.ContainsKey(key))
                {
                    MCLogger.E($"Remove key [{key}] is not exist ");
                    if (_freqMap.ContainsKey(key))
                    {
                        _freqMap.Remove(key);
                    }
                    return false;
                }
                string fileStr = _filesMap[key];

                _filesMap.Remove(key);
                _freqMap.Remove(key);

                // The file length is read before the file is deleted, because it can no longer be
                // measured afterwards.
                totalFileSize -= (ulong)MCFileHelper.GetFileLenth(fileStr);

                if (FileRemoveEvent != null)
                {
                    FileRemoveEvent(key.ToString());
                }
                MCLogger.E("Remove File : [" + fileStr + "]");
                MCFileHelper.DeleteFile(fileStr);

                // This is evaluated after the key has been removed, so it is false whenever the
                // key is gone, including after a successful removal.
                return Contains(key);
            }
        }

        private KeyValuePair<TKey, long> GetOldVisitItem()
        {
            // Finds the entry with the smallest ticks, which is the least recently added or read.
            // On an empty map FirstOrDefault yields a default pair, so callers check Count first.
            return _freqMap.OrderBy(x => x.Value).FirstOrDefault();
        }

        private KeyValuePair<TKey, long> GetNewVisitItem()
        {
            return _freqMap.OrderByDescending(x => x.Value).FirstOrDefault();
        }

        /// <summary>
        /// Nothing in this method takes memLock. When called from Get, Add, HandleIfFull or the
        /// restore path the caller already holds memLock, but RemoveOldItems calls it without
        /// that lock.
        /// </summary>
        private bool storeCache()
        {
            try
            {
                MCLogger.E("WriteBinaryFile cacheMapFilePath/frequencyMapFilePath start");
                {
                    // Both map files are written under one lock so that concurrent saves do not
                    // interleave them. Any exception returns false, which Add uses to roll back.
                    lock (thinLock)
                    {
                        MCSerializationHelper.WriteBinaryFile<IDictionary<TKey, string>>(fileMapPath, _filesMap, false);
                        MCSerializationHelper.WriteBinaryFile<IDictionary<TKey, long>>(frequencyMapPath, _freqMap, false);

                    }
                }
                MCLogger.E("WriteBinaryFile cacheMapFilePath/frequencyMapFilePath end");
            }
            catch (Exception e)
            {
                MCLogger.E("storeCache exception: [" + e.Message + "]");
                return false;
            }
            return true;
        }

        private void restoreData()
        {
            bool update = false;
            MCLogger.E("RestoreData start task");
            if (MCFileHelper.FileExists(fileMapPath) && MCFileHelper.FileExists(frequencyMapPath))
            {
                // An empty map file is treated as corrupt. Both files are deleted and the cache
                // starts empty; only the map files are removed, not the cache folder.
                if (MCFileHelper.GetFileLenth(fileMapPath) == 0 || MCFileHelper.GetFileLenth(frequencyMapPath) == 0)
                {
                    MCLogger.E("ReadBinaryFile cacheMapFilePath/frequencyMapFilePath is 0kb");
                    MCFileHelper.DeleteFile(fileMapPath);
                    MCFileHelper.DeleteFile(frequencyMapPath);
                    _filesMap = new Dictionary<TKey, string>();
                    _freqMap = new Dictionary<TKey, long>();
                    return;
                }
                try
                {
                    MCLogger.E("ReadBinaryFile cacheMapFilePath/frequencyMapFilePath start");
                    _filesMap = MCSerializationHelper.ReadBinaryFile<Dictionary<TKey, string>>(fileMapPath);
                    _freqMap = MCSerializationHelper.ReadBinaryFile<Dictionary<TKey, long>>(frequencyMapPath);
                    MCLogger.E("ReadBinaryFile cacheMapFilePath/frequencyMapFilePath end");
                }
                catch (Exception e)
                {
                    MCLogger.E("ReadBinaryFile cacheMapFilePath/frequencyMapFilePath exception: [" + e.Message + "]");
                    MCLogger.E("ReadBinaryFile cacheMapFilePath/frequencyMapFilePath exception delete files");
                    // A map file that cannot be deserialized wipes the whole cache directory,
                    // cached files included, and starts with empty maps. The pruning loop below
                    // then has nothing to do.
                    MCFileHelper.DeletePath(cacheDirPath);
                    _filesMap = new Dictionary<TKey, string>();
                    _freqMap = new Dictionary<TKey, long>();
                }

                TKey[] keys = _filesMap.Keys.ToArray();
                foreach (TKey key in keys)
                {
                    string file = _filesMap[key];
                    // Entries whose files have vanished are pruned, and the total is rebuilt only
                    // from the files that still exist. The maps are rewritten only if something
                    // was pruned.
                    if (!MCFileHelper.FileExists(file))
                    {
                        MCLogger.E("File not exist: [" + file + "]");
                        update = true;
                        _filesMap.Remove(key);
                        _freqMap.Remove(key);
                        continue;
                    }
                    totalFileSize += (ulong)MCFileHelper.GetFileLenth(file);
                }

                MCLogger.E($"RestoreData totalFileSize: [{totalFileSize}]");
                if (update)
                {
                    storeCache();
                }
            }
            else
            {
                MCLogger.E("RestoreData  files.map is not exist");
                // If either map file is missing, the whole directory is deleted, because the files
                // left in it can no longer be matched to keys.
                MCFileHelper.DeletePath(cacheDirPath);
                _filesMap = new Dictionary<TKey, string>();
                _freqMap = new Dictionary<TKey, long>();
            }
        }

        private bool ContainsAny()
        {
            if (_filesMap == null || _freqMap == null)
            {
                MCLogger.E("ContainsAny _filesMap == null || _freqMap == null");
                return false;
            }

            return _filesMap.Any() && _freqMap.Any();

        }
        private void HandleIfFull()
        {
            MCLogger.E("HandleIfFull");
            bool updateCache = false;
            // Evicts oldest-first until the total is below MaxSize. The comparison is >=, so with
            // MaxSize 0 every entry is evicted before an add. The maps are saved once at the end,
            // not once per removal.
            while (totalFileSize >= this.MaxSize)
            {
                if (_freqMap != null && _freqMap.Count > 0)
                {
                    var item = GetOldVisitItem();
                    Remove(item.Key);
                    updateCache = true;
                }
                else
                {
                    break;
                }
            }

            if (updateCache)
            {
                MCLogger.E("HandleIfFull file removed");
                storeCache();
            }
            else
            {
                MCLogger.E("HandleIfFull not full");
            }
        }

        public void RemoveOldItems(ulong maxsizelimit)
        {
            MCLogger.E("RemoveOld");
            // Works like HandleIfFull, but uses a limit passed in by the caller instead of
            // MaxSize. It takes no memLock and does not persist the maps afterwards; each removal
            // still deletes its file and raises FileRemoveEvent.
            while (this.totalFileSize >= maxsizelimit)
            {
                MCLogger.E("totalFileSize is: " + this.totalFileSize);
                MCLogger.E("maxsizelimit is: " + maxsizelimit);
                if (_freqMap != null && _freqMap.Count > 0)
                {
                    var item = GetOldVisitItem();
                    this.Remove(item.Key);
                }
                else
                {
                    return;
                }
            }
        }
    }

}
