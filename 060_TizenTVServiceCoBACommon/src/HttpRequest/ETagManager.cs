/*
 * Caches HTTP response bodies by a caller-supplied cache key. Each body is stored as a
 * Deflate-compressed file in an ETagCache folder under the app's data directory, and a JSON index
 * maps each key to its eTag and use count. UpdateResponseCache records a response, evicts the
 * least-used other entry once more than 50 are held, writes the file and rewrites the index;
 * GetETag and GetResponseBody read entries back and bump their use counts. On construction,
 * Initialize rebuilds the in-memory list from the index and deletes cache files that no entry
 * refers to. cacheLock guards the dictionary and indexFileLock guards the index file.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using Tizen.Applications;
using Tizen.TV.Network.Curl;

namespace Tizen.TV.Service.CoBA.Common.HttpRequest
{
    internal class ETagManager : Singleton<ETagManager>
    {
        /// <summary>
        /// Per-key record held in memory and serialized into the index. Because the index stores
        /// useCount, it survives restarts and keeps driving eviction.
        /// </summary>
        private class CacheInfo
        {
            /// <summary>
            /// Also used as the cache file's name suffix; when it is empty, the name is derived
            /// from the cache key instead (see GetCacheFileName).
            /// </summary>
            public string eTag { get; set; }
            public int useCount { get; set; } = 0;
        }

        /// <summary>
        /// Static, so it serializes index-file access across any instances. When both locks are
        /// held, it is always taken after cacheLock, as in UpdateIndex called inside
        /// UpdateResponseCache.
        /// </summary>
        private static object indexFileLock = new object();

        private const string FOLDER = "ETagCache/";
        private const string PREFIX = ".ETagCache.";
        private const string INDEX = ".ETagCacheIndex";

        /// <summary>
        /// Every body file path is CACHE_PATH plus a file name, giving
        /// .../ETagCache/.ETagCache.&lt;name&gt;; the index sits beside the folder, not inside it.
        /// </summary>
        private string CACHE_FOLDER_PATH { get { return DATA_PATH + FOLDER; } }
        private string CACHE_PATH { get { return CACHE_FOLDER_PATH + PREFIX; } }
        private string CACHE_INDEX_PATH { get { return DATA_PATH + INDEX; } }

        /// <summary>
        /// Null when there is no current application; string concatenation then treats it as empty,
        /// so all paths become relative to the working directory.
        /// </summary>
        private string DATA_PATH = Tizen.Applications.Application.Current?.DirectoryInfo.Data;

        private Dictionary<string, CacheInfo> cacheList = new Dictionary<string, CacheInfo>();
        // Locks the get/update cache.
        private object cacheLock = new object();
        /// <summary>
        /// Upper bound on entries. An update that pushes the count past it evicts exactly one other
        /// entry, so the list settles at 50.
        /// </summary>
        private const int MAX_CACHE = 50;

        private ETagManager()
        {
            // Rebuilds the list from disk before any other method runs, so lookups after a restart
            // see responses cached earlier.
            Initialize();
        }

        ~ETagManager()
        {

        }

        /**
         * @brief     Get the eTag of the corresponding cache key.
         * @remarks   none.
         * @param[in] cachekey - cache key
         * @param[out] eTag - eTag
         * @return    true on success, otherwise false.
         */
        public bool GetETag(string cachekey, out string eTag)
        {
            eTag = "";
            lock (cacheLock)
            {
                if (cacheList.ContainsKey(cachekey))
                {
                    eTag = cacheList[cachekey].eTag;
                    // An entry with no eTag is reported as a miss here, even if a key-named body
                    // file exists; GetResponseBody can still serve that file.
                    if (string.IsNullOrEmpty(eTag))
                    {
                        FSLogger.InfoC("[%s1] Get eTag fail!", cachekey);
                        return false;
                    }
                    // The name check rejects eTags that would resolve outside the cache folder,
                    // and the existence check catches deleted files, so callers only receive an
                    // eTag whose body file is present.
                    if (IsInCacheFolder(eTag) && File.Exists(CACHE_PATH + eTag))
                    {
                        cacheList[cachekey].useCount++;
                        FSLogger.InfoC("[%s1] Get eTag success --> %s2", cachekey, eTag);
                        return true;
                    }
                    FSLogger.InfoC("[%s1] Cache file not exist! remove cache key", cachekey);
                    // Drops the stale entry from memory only; the index file keeps it until the
                    // next UpdateIndex, and Initialize discards it anyway because its file is
                    // missing.
                    cacheList.Remove(cachekey);
                }
            }
            FSLogger.InfoC("[%s1] Get eTag fail!", cachekey);
            return false;
        }

        /**
         * @brief     Get the response body of the corresponding cache.
         * @remarks   none.
         * @param[in] cachekey - cache key.
         * @param[out] response - response body.
         * @return    true : cache hit, false : cache miss.
         */
        public bool GetResponseBody(string cacheKey, out string response)
        {
            // LoadCache takes cacheLock only for the name lookup, so the file read happens outside
            // the lock. An empty body counts as a miss.
            response = LoadCache(cacheKey);
            if (string.IsNullOrEmpty(response))
            {
                FSLogger.InfoC("[%s1] Get response body fail!", cacheKey);
                return false;
            }
            FSLogger.InfoC("[%s1] Get response body success!", cacheKey);
            lock (cacheLock)
            {
                // TryGetValue is used because LoadCache, or another thread, may have removed the
                // entry between the read and this lock.
                if (cacheList.TryGetValue(cacheKey, out var cacheInfo))
                {
                    cacheInfo.useCount++;
                }
            }
            return true;
        }


        /**
         * @brief     Update the cache list.
         * @remarks   none.
         * @param[in] cachekey - cache key.
         * @param[in] eTag - header eTag.
         * @param[in] responseData - response body.
         * @return    none.
         */
        public void UpdateResponseCache(string cachekey, string eTag, string responseData)
        {
            FSLogger.DebugC("[%s1]", cachekey);
            bool isNewETag = false;
            lock (cacheLock)
            {
                if (!cacheList.ContainsKey(cachekey))
                {
                    isNewETag = true;
                    CacheInfo a_CacheInfo = new CacheInfo();
                    a_CacheInfo.eTag = eTag;
                    cacheList.Add(cachekey, a_CacheInfo);
                }
                else if (cacheList[cachekey].eTag != eTag || string.IsNullOrEmpty(eTag))
                {
                    // An unchanged, non-empty eTag means the stored body is current, so nothing is
                    // written. An empty eTag always counts as new. For example, with stored "x",
                    // an incoming "x" causes no write and no index rewrite, while an incoming ""
                    // rewrites the body under the key-derived name.
                    isNewETag = true;
                    cacheList[cachekey].eTag = eTag;
                }
                // The entry just updated is skipped. Among the rest, the lowest useCount wins,
                // ties go to the first in enumeration order, and the scan stops at the first 0
                // because nothing can be lower. For example, with counts 3, 0, 5 the 0 entry is
                // chosen after two steps.
                if (cacheList.Count > MAX_CACHE)
                {
                    string tempCacheKey = "";
                    int tempCount = -1;
                    foreach (KeyValuePair<string, CacheInfo> pair in cacheList)
                    {
                        if (string.Equals(pair.Key, cachekey))
                        {
                            continue;
                        }
                        if (tempCount == -1 || tempCount > pair.Value.useCount)
                        {
                            tempCacheKey = pair.Key;
                            tempCount = pair.Value.useCount;
                        }
                        if (tempCount == 0)
                        {
                            break;
                        }
                    }
                    // The entry leaves the list only when its file name is valid and File.Delete
                    // did not throw.
                    if (RemoveCacheFile(tempCacheKey))
                    {
                        cacheList.Remove(tempCacheKey);
                    }
                }
                if (isNewETag)
                {
                    FSLogger.InfoC("Update. cachekey: %s1, eTag: %s2", cachekey, eTag);
                    // SaveCacheFile's GetCacheFileName re-enters cacheLock here; C# locks are
                    // reentrant, so this does not deadlock.
                    bool result = SaveCacheFile(cachekey, eTag, responseData);
                    if (!result)
                    {
                        FSLogger.ErrorC("Failed to update. cachekey: %s1, eTag: %s2 ", cachekey, eTag);
                        // After a failed write, the entry is kept only if a file exists under the
                        // name derived from its now-updated eTag; otherwise it is dropped.
                        if (!GetCacheFileName(cachekey, out String fileName) || !File.Exists(CACHE_PATH + fileName))
                        {
                            cacheList.Remove(cachekey);
                        }
                    }
                    // Eviction only happens after a new key was added, which also sets isNewETag,
                    // so every eviction reaches the index here.
                    UpdateIndex();
                }
            }
        }


        /**
         * @brief     Get a string which is cached file name.
         * @remarks   If Eetag is null, returns a string that replaces '/' with '.'.
         * @param[in] cacheKey - cache key.
         * @param[out] fileName - cache file name.
         * @return    true on succes, otherwise false.
         */
        private bool GetCacheFileName(string cacheKey, out string fileName)
        {
            fileName = "";
            lock (cacheLock)
            {
                if (cacheList.ContainsKey(cacheKey))
                {
                    if (cacheList.TryGetValue(cacheKey, out var cacheInfo))
                    {
                        fileName = cacheInfo.eTag;
                        if (string.IsNullOrEmpty(fileName))
                        {
                            // Keys without an eTag get a key-based name. For example, key "a/b/c"
                            // becomes "a.b.c", giving the path CACHE_PATH + "a.b.c".
                            fileName = cacheKey.Replace('/', '.');
                        }
                    }
                }
            }
            // Names that resolve outside the folder, such as an eTag containing '/', are blanked,
            // so the method returns false and no read, write or delete happens.
            if (!string.IsNullOrEmpty(fileName) && !IsInCacheFolder(fileName))
            {
                FSLogger.ErrorC("Invalid cache file name: %s1", fileName);
                fileName = "";
            }
            FSLogger.InfoC("fileName: %s1", fileName);
            return !string.IsNullOrEmpty(fileName);
        }

        /// <summary>
        /// Resolves CACHE_PATH + name to a full path and requires its parent directory to be
        /// exactly the cache folder. For example, "abc" gives .../ETagCache/.ETagCache.abc and is
        /// accepted, while "a/b" has parent .../ETagCache/.ETagCache.a and is rejected. Exceptions
        /// from path resolution count as rejection.
        /// </summary>
        private bool IsInCacheFolder(string fileName)
        {
            try
            {
                // The trailing separator is trimmed because CACHE_FOLDER_PATH ends with '/', while
                // GetDirectoryName returns a path without one.
                string folder = Path.TrimEndingDirectorySeparator(Path.GetFullPath(CACHE_FOLDER_PATH));
                string path = Path.GetFullPath(CACHE_PATH + fileName);
                return string.Equals(Path.GetDirectoryName(path), folder, StringComparison.Ordinal);
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
                return false;
            }
        }

        /**
         * @brief     Delete cache file.
         * @remarks   none.
         * @param[in] cacheKey - cache key.
         * @return    true on success, otherwise false.
         */
        private bool RemoveCacheFile(string cacheKey)
        {
            try
            {
                if (GetCacheFileName(cacheKey, out string fileName))
                {
                    FSLogger.InfoC("Delete %s1%s2", CACHE_PATH, fileName);
                    // File.Delete does not throw when the file is absent, so a missing file still
                    // returns true and lets the entry be evicted.
                    File.Delete(CACHE_PATH + fileName);
                    return true;
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
            return false;
        }

        /**
         * @brief     Save cache file.
         * @remarks   none.
         * @param[in] cacheKey - cache key.
         * @param[in] eTag - header eTag.
         * @param[in] responseData - response body.
         * @return    true on success, otherwise false.
         */
        private bool SaveCacheFile(string cacheKey, string eTag, string responseData)
        {
            FSLogger.DebugC("SaveCacheFile");
            try
            {
                if (GetCacheFileName(cacheKey, out string fileName))
                {
                    FSLogger.InfoC("CacheFile :  %s1%s2", CACHE_PATH, fileName);
                    // FileMode.Create truncates any existing file, and FileShare.None keeps
                    // readers out until the writer closes.
                    using (FileStream fileStream = File.Open(CACHE_PATH + fileName, FileMode.Create, FileAccess.Write, FileShare.None))
                    using (DeflateStream compressStream = new DeflateStream(fileStream, CompressionMode.Compress))
                    using (StreamWriter writer = new StreamWriter(compressStream))
                    {
                        // WriteLine appends a line break, so LoadCache returns the body with a
                        // trailing line break. Disposing the writer flushes and finishes the
                        // Deflate stream.
                        writer.WriteLine(responseData);
                    }

                    return true;
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
            return false;
        }

        /**
         * @brief     Load cache file.
         * @remarks   none.
         * @param[in] cacheKey - cache key.
         * @return    response body on succes, otherwise empty stirng.
         */
        private string LoadCache(string cacheKey)
        {
            FSLogger.DebugC("LoadCache");
            string responseData = "";
            try
            {
                if (GetCacheFileName(cacheKey, out string fileName))
                {
                    FSLogger.InfoC("CacheFile :  %s1%s2", CACHE_PATH, fileName);
                    // Mirrors SaveCacheFile: Deflate-decompresses, then reads the text. A corrupt
                    // file throws into the general catch, and the method returns an empty string.
                    using (FileStream fileStream = File.Open(CACHE_PATH + fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
                    using (DeflateStream decompressStream = new DeflateStream(fileStream, CompressionMode.Decompress))
                    using (StreamReader reader = new StreamReader(decompressStream))
                    {
                        responseData = reader.ReadToEnd().ToString();
                    }
                }
            }
            catch (FileNotFoundException e)
            {
                // A missing file means the entry is stale, so it is dropped from memory and the
                // call reports a miss.
                FSLogger.Error(e);
                lock (cacheLock)
                {
                    cacheList.Remove(cacheKey);
                }
                FSLogger.InfoC("[%s1] Cache file not exist! remove cache key", cacheKey);
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
            return responseData;
        }

        /**
         * @brief     Initialize the cache information.
         * @remarks   Create the cache folder, load the cache product information, and create a cache product information.
         * @return    none.
         */
        private void Initialize()
        {
            FSLogger.DebugC("Initialize");
            string[] deleteList = null;
            try
            {
                lock (cacheLock)
                {
                    // Starts empty so that a failure before the load below leaves no entries.
                    cacheList.Clear();
                }
                if (!Directory.Exists(CACHE_FOLDER_PATH))
                {
                    FSLogger.DebugC("CreateDirectory: %s1", CACHE_FOLDER_PATH);
                    Directory.CreateDirectory(CACHE_FOLDER_PATH);
                }
                // Only files carrying the cache prefix are considered; anything else in the folder
                // is left alone.
                deleteList = Directory.GetFiles(CACHE_FOLDER_PATH, PREFIX + "*");
                // Without any cache files the index is useless, so both index variants are deleted
                // and the list stays empty.
                if (deleteList.Length == 0)
                {
                    lock (indexFileLock)
                    {
                        FSLogger.DebugC("Delete: %s1", CACHE_INDEX_PATH);
                        File.Delete(CACHE_INDEX_PATH + ".1");
                        File.Delete(CACHE_INDEX_PATH + ".2");
                    }
                    return;
                }
                string responseData = "";
                Dictionary<string, CacheInfo> newList = new Dictionary<string, CacheInfo>();
                lock (indexFileLock)
                {
                    using (FSStreamReader reader = new FSStreamReader(CACHE_INDEX_PATH))
                    {
                        responseData = reader.ReadToEnd().ToString();
                        newList = JsonMap.Deserialize<Dictionary<string, CacheInfo>>(responseData);
                    }
                }

                // If the index JSON yields null, no file can be matched to a key, so every cache
                // file found is deleted.
                if (newList == null)
                {
                    FSLogger.DebugC("newList is null");
                    foreach (string deleteItem in deleteList)
                    {
                        File.Delete(deleteItem);
                    }
                    return;
                }

                // Marks each on-disk cache file as unclaimed. Matching relies on the paths from
                // Directory.GetFiles having the same form as CACHE_PATH + name.
                Dictionary<string, bool> checkList = new Dictionary<string, bool>();
                for (int i = 0; i < deleteList.Length; i++)
                {
                    checkList.Add(deleteList[i], false);
                }
                lock (cacheLock)
                {
                    cacheList.Clear();
                    foreach (KeyValuePair<string, CacheInfo> cacheInfo in newList)
                    {
                        // Uses the same naming rule as GetCacheFileName, so each entry maps to the
                        // file it was saved under. Entries whose file is gone are not loaded.
                        string fileName = string.IsNullOrEmpty(cacheInfo.Value.eTag) ? cacheInfo.Key.Replace('/', '.') : cacheInfo.Value.eTag;
                        FSLogger.DebugC("fileName: %s1", fileName);
                        if (checkList.TryGetValue(CACHE_PATH + fileName, out _))
                        {
                            // The stored useCount is kept, so eviction priority carries over
                            // restarts.
                            cacheList.Add(cacheInfo.Key, cacheInfo.Value);
                            checkList[CACHE_PATH + fileName] = true;
                        }
                    }
                }

                // Files that no index entry claimed are deleted, such as a body whose entry never
                // reached the index.
                foreach (KeyValuePair<string, bool> pair in checkList)
                {
                    if (!pair.Value)
                    {
                        FSLogger.DebugC("Delete %s1", pair.Key);
                        File.Delete(pair.Key);
                    }
                }
            }
            catch (FileNotFoundException e)
            {
                // A FileNotFoundException anywhere above discards the whole cache: every prefixed
                // file found earlier is deleted and the list is emptied.
                FSLogger.Error(e);
                if (deleteList != null)
                {
                    foreach (string deleteItem in deleteList)
                    {
                        File.Delete(deleteItem);
                    }
                }
                lock (cacheLock)
                {
                    cacheList.Clear();
                }
            }
            catch (Exception e)
            {
                // Other errors are only logged, and the list keeps whatever was loaded before the
                // failure.
                FSLogger.Error(e);
            }
        }

        /**
         * @brief     Updates cache information
         * @remarks   none.
         * @return    none.
         */
        private void UpdateIndex()
        {
            FSLogger.DebugC("UpdateIndex");
            try
            {
                string responseData = "";
                lock (cacheLock)
                {
                    // Serializes under cacheLock for a consistent snapshot, then writes under
                    // indexFileLock. The index always receives the full list, not a delta.
                    responseData = JsonMap.Serialize(cacheList);
                }
                lock (indexFileLock)
                {
                    using (FSStreamWriter fileWriter = new FSStreamWriter(CACHE_INDEX_PATH))
                    {
                        fileWriter.WriteLine(responseData);
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
        }
    }
}
