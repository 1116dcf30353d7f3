/*
 * Keeps one data object in memory and mirrors it in a JSON file under DB.PATH_DATA. The
 * constructor reads that file, and if it parses to a non-null object, stores it and hands it to
 * the notify callback. UpdateCacheAsync runs the build callback on a background thread, then
 * writes the result to the file and notifies. Requests made while that thread runs fold into a
 * single rerun, guarded by autoLock.
 */
using System;
using Tizen.TV.Service.CoBA.Common;
using System.Threading;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
    internal class JsonFileCache<DataType> where DataType : new()
    {
        /// <summary>
        /// Holds default(DataType) until a load or build succeeds, so for a class type Data()
        /// returns null before then.
        /// </summary>
        private DataType data { get; set; } = default(DataType);
        public delegate DataType BuildFunc();
        public delegate void NotifyFunc(DataType data);
        string path = null;

        BuildFunc fn_Build = null;
        NotifyFunc fn_Notify = null;

        private object autoLock = new object();
        private Thread cacheUpdateThread = null;
        /// <summary>
        /// Set when an update is requested during a run; any number of such requests still gives
        /// only one rerun.
        /// </summary>
        private bool retryUpdateCache = false;

        public JsonFileCache(string fileName, BuildFunc build, NotifyFunc notify)
        {
            path = DB.PATH_DATA + fileName;
            fn_Build = build;
            fn_Notify = notify;
            Load();
        }

        /// <summary>
        /// A missing file or bad JSON is logged and leaves data unchanged, and no notify happens in
        /// that case.
        /// </summary>
        private void Load()
        {
            using (new CheckTime("Load [" + path + "]"))
            {
                try
                {
                    string json = null;
                    using (var reader = new FSStreamReader(path))
                        json = reader.ReadToEnd();

                    DataType data = JsonMap.Deserialize<DataType>(json);
                    if (data != null)
                    {
                        this.data = data;
                        fn_Notify?.Invoke(this.data);
                    }
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC("Can't load CacheFile. %s1", e.Message);
                }
            }
        }

        /// <summary>
        /// Overwrites the whole file with the current data; a failure is only logged, so memory and
        /// file can then differ.
        /// </summary>
        private void Save()
        {
            using (new CheckTime("Save [" + path + "]"))
            {
                try
                {
                    using (var writer = new FSStreamWriter(path))
                    {
                        var json = JsonMap.Serialize(data);
                        writer.WriteLine(json);
                    }
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC("Can't save CacheFile. %s1", e.Message);
                }
            }
        }

        /// <summary>
        /// Does nothing without a build callback, and a null build result keeps the old data and
        /// file. Save runs before notify.
        /// </summary>
        private void Sync()
        {
            using (new CheckTime("Sync [" + path + "]"))
            {
                try
                {
                    if (fn_Build == null)
                        return;

                    DataType data = fn_Build();
                    if (data != null)
                    {
                        this.data = data;
                        Save();
                        fn_Notify?.Invoke(this.data);
                    }
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC("Can't save CacheFile. %s1", e.Message);
                }
            }
        }

        private void UpdateCacheFunc()
        {
            FSThread.SetName("FSJsonCache");
            Sync();

            // End CacheFunc.
            lock (autoLock)
            {
                cacheUpdateThread = null;
                if (retryUpdateCache)
                {
                    FSLogger.InfoC("Restart UpdateCacheThread [%s1]", path);

                    // Start UpdateCacheFunc after last end of UpdateCacheFunc.
                    retryUpdateCache = false;
                    cacheUpdateThread = new Thread(UpdateCacheFunc);
                    cacheUpdateThread.IsBackground = true;
                    cacheUpdateThread.Start();
                }
            }
        }

        public void UpdateCacheAsync()
        {
            // Example: calls A, B and C during one run. A starts the thread, B and C set the flag,
            // so the build runs twice in total.
            lock (autoLock)
            {
                // If Thread is NULL, start UpdateCacheFunc.
                if (cacheUpdateThread == null)
                {
                    FSLogger.InfoC("Start UpdateCacheThread [%s1]", path);

                    retryUpdateCache = false;
                    cacheUpdateThread = new Thread(UpdateCacheFunc);
                    cacheUpdateThread.IsBackground = true;
                    cacheUpdateThread.Start();
                }

                // Save Request UpdateCache.
                else
                {
                    FSLogger.InfoC("UpdateCacheThread is currently running.");
                    retryUpdateCache = true;
                }
            }
        }

        /// <summary>
        /// Read without the lock, so it may return the old or the new object while an update runs.
        /// </summary>
        public DataType Data()
        {
            return data;
        }
    }
}
