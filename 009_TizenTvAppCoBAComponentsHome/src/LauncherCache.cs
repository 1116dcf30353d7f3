using System;
using System.Collections.Generic;
using System.IO;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    /// <summary>
    /// function class to make NHLauncher cache for next boot
    /// </summary>
    class LauncherCache : Cache
    {
        private const int CONFIG_IMPROVE_SAVE_PERFORMANCE = 1;
        private const string VCONF_SMARTHUB_RESET_STATE = "memory/volt/smarthub_reset_state";
        private const int SMARTHUB_RESET_IN_PROGRESS = 0;
        private readonly string cachePath = null;
        private readonly string cacheFileName = null;
        private List<string> cache = new List<string>();
        /// <summary>
        /// True while a save is queued but not yet written; Save then only swaps the list, and the
        /// queued write picks up the latest one.
        /// </summary>
        private bool dirty = false;
        /// <summary>
        /// Set once the cache is removed; the save events still queued then write nothing.
        /// </summary>
        private bool removed = false;

        /// <summary>
        /// constructor of NHLauncherCache. create cachefile object with filepath
        /// </summary>
        public LauncherCache(string cachePath)
        {
            // cacheFileName is the last segment of the path and is used only as a tag in log
            // lines.
            this.cachePath = cachePath;
            FileInfo file = new FileInfo(cachePath);
            cacheFileName = file.Name;
            _ = FSLogger.ErrorC("%s1 => %s2", cacheFileName, cachePath);
        }

        /// <summary>
        /// destructor
        /// </summary>
        ~LauncherCache()
        {
        }

        /// <summary>
        /// finish LauncherCache
        /// </summary>
        internal void Finish()
        {
            // Writes queued changes now, so they are not lost if the queued save events have not
            // run yet.
            FSLogger.DebugC("[%s1] Finish. dirty: %s2", cacheFileName, dirty ? "T" : "F");
            if (dirty)
            {
                SaveLater();
            }
        }

        /// <summary>
        /// Drops the queued changes of a removed cache, so its file is not written again.
        /// </summary>
        internal void Remove()
        {
            removed = true;
        }

        /// <summary>
        /// True if either numbered file ".1" or ".2" exists; the bare path itself is not checked.
        /// </summary>
        internal bool Exists()
        {
            return (global::System.IO.File.Exists(cachePath + ".1")
                 || global::System.IO.File.Exists(cachePath + ".2"));
        }

        /// <summary>
        /// Returns a copy, so callers cannot change the list that SaveLater writes.
        /// </summary>
        internal List<string> GetCache()
        {
            return new List<string>(cache);
        }

        /// <summary>
        /// create list from cachefile
        /// </summary>
        /// <returns>cachefile data as list</returns>
        internal List<string> LoadCache()
        {
            FSLogger.DebugC("[%s1] LoadCache", cacheFileName);
            // Cleared first, so a failed read keeps only the lines read before the error. The
            // error is logged and not rethrown, so a missing file gives an empty list.
            cache.Clear();
            try
            {
                using (FSStreamReader reader = new FSStreamReader(cachePath))
                {
                    while (!reader.EndOfStream())
                    {
                        string id = reader.ReadLine();
                        cache.Add(id);
                    }
                }
            }
            catch (Exception ex)
            {
                _ = FSLogger.ErrorC(ex.Message);
            }
            return cache;
        }

        /// <summary>
        /// write cachefile based on data
        /// </summary>
        /// <param name="launcherList"></param>
        internal void Save(List<string> launcherList)
        {
            // The list is kept as given, not copied; LauncherList passes a fresh copy each time.
            cache = launcherList;
            _ = FSConfigAdapter.GetInstance().GetConfigInt(VCONF_SMARTHUB_RESET_STATE, out int rebootingValue);
            if(rebootingValue != SMARTHUB_RESET_IN_PROGRESS) //run while Smart Hub doesn't restart  
            {
                FSLogger.DebugC("[%s1] Dirty flag:%s2", cacheFileName, dirty ? "T" : "F");
                if (!dirty)
                {
                    dirty = true;
                    // Two events are queued, one normal and one low priority. Whichever runs first
                    // writes and clears dirty; the other writes the same list again.
                    FSEventManager.Send(OnSaveOnMainThread, new FSEventManager.Object(this));

                    // need to be called in the case that there is no event call
                    FSEventManager.Send(OnSaveOnMainThread, new FSEventManager.Object(this), priority: FSEventManager.Priority.LOW);
                }
            }
            else
            {               
                FSLogger.InfoC("[%s1] smarthub_reset_state %d1, config perf %d2", cacheFileName, rebootingValue, CONFIG_IMPROVE_SAVE_PERFORMANCE);
                SaveLater(); //LowMemory Scenario - save cache file immediately when Smart Hub is being reset
            }
        }

        /// <summary>
        /// Static event handler; userdata must be the LauncherCache that queued the event.
        /// </summary>
        private static void OnSaveOnMainThread(FSEventManager.Object obj)
        {
            LauncherCache launcherCache = (LauncherCache)obj.userdata;
            if (launcherCache.removed)
            {
                return;
            }
            launcherCache.SaveLater();
        }

        /// <summary>
        /// write cachefile based on data
        /// </summary>
        private void SaveLater()
        {
            // Cleared before writing, so a Save that arrives during or after the write queues a
            // new one. A failed write is only logged.
            dirty = false;
            FSLogger.DebugC("[%s1] Save", cacheFileName);
            try
            {
                using (FSStreamWriter writer = new FSStreamWriter(cachePath))
                {
                    FSLogger.DebugC("[%s1] UpdateAppList --- BEGIN", cacheFileName);
                    foreach (string value in cache)
                    {
                        FSLogger.DebugC("APP       : %s1", value);
                        writer.WriteLine(value);
                    }

                    FSLogger.DebugC("[%s1] UpdateAppList --- END", cacheFileName);
                }
            }
            catch (Exception ex)
            {
                _ = FSLogger.Error(ex);
            }
        }
    }
}
