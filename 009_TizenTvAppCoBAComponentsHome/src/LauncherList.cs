/*
 * Keeps the ordered list of launcher component ids in memory and mirrors each successful change to
 * whichever LauncherCache is current, with caches held by path. The constructor registers and
 * loads the first cache. Replace finishes the current cache, moves curCachePath to another one and
 * copies that cache's stored ids into the list through SetLauncher. Every edit that changes the
 * list ends in Save, which hands the current cache a copy of the list, so later edits do not alter
 * what the cache holds. RemoveCache marks a cache removed so its queued saves write nothing, then
 * deletes its files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    /// <summary>
    /// Manage Launcher list
    /// </summary>
    partial class LauncherList : Singleton<LauncherList>
    {
        /// <summary>
        /// Ids in display order; Components returns a copy, so callers cannot change this list.
        /// </summary>
        private List<string> launcherList = new List<string>();
        private string curCachePath = null;
        /// <summary>
        /// Every cache path seen so far, mapped to its LauncherCache; entries stay until
        /// RemoveCache, so switching back to a path reuses the object in memory instead of
        /// rereading its file.
        /// </summary>
        private Dictionary<string, LauncherCache> launcherCahceFiles = null;

        /// <summary>
        /// Constructor of NHLauncherList
        /// </summary>
        public LauncherList(string cachePath)
        {
            curCachePath = cachePath;
            launcherCahceFiles = new Dictionary<string, LauncherCache> { { cachePath, new LauncherCache(cachePath) } };
            // The cache contents are loaded here, but launcherList stays empty until
            // LoadLauncherList, SetLauncher or Replace fills it.
            _ = launcherCahceFiles[curCachePath].LoadCache();
        }

        /// <summary>
        /// Destructor of NHLauncherList
        /// </summary>
        ~LauncherList()
        {
            // Finish on each cache writes any cache still flagged dirty before the references are
            // dropped.
            if (launcherCahceFiles != null)
            {
                foreach (LauncherCache val in launcherCahceFiles.Values)
                {
                    val.Finish();
                }
            }
            launcherCahceFiles?.Clear();
            launcherCahceFiles = null;

            launcherList?.Clear();
            launcherList = null;
            curCachePath = null;
        }

        internal void LoadLauncherList()
        {
            FSLogger.DebugC("LoadLauncherList");
            // Cleared first, so if the read below throws, the list ends up empty rather than
            // keeping old ids; nothing is saved here.
            launcherList.Clear();
            try
            {
                launcherList = GetCurrentListFromLauncherVconf();
            }
            catch (Exception e)
            {
                _ = FSLogger.ErrorC(e.Message);
            }

            FSLogger.DebugC("COUNT: %d1", launcherList.Count);
        }

        internal bool isCacheExist(string cachePath)
        {
            // An unknown path is registered and loaded as a side effect, so a later Replace to it
            // finds it already present; existence is checked on the ".1" and ".2" files, not the
            // bare path.
            if (launcherCahceFiles.ContainsKey(cachePath))
            {
                FSLogger.DebugC("Exist %s1", cachePath);
                return launcherCahceFiles[cachePath].Exists();
            }
            else
            {
                launcherCahceFiles.Add(cachePath, new LauncherCache(cachePath));
                _ = launcherCahceFiles[cachePath].LoadCache();
                return launcherCahceFiles[cachePath].Exists();
            }
        }

        internal bool Replace(string cachePath)
        {
            // Switching to the current path returns false without finishing or reloading anything.
            if (curCachePath == cachePath)
            {
                _ = FSLogger.ErrorC("cache path is same, s1: ", cachePath);
                return false;
            }
            else
            {
                // The old cache is finished before curCachePath moves, so its pending changes go
                // to its own file.
                FinishCurrentCache();
                LoadLauncherCache(cachePath);
                return true;
            }
        }

        internal void RemoveCache(string cachePath)
        {
            try
            {
                _ = FSLogger.ErrorC("Delete %s1", cachePath);
                // Flagged before it leaves the dictionary, because save events already queued
                // still hold this object and check its removed flag.
                if (launcherCahceFiles.TryGetValue(cachePath, out LauncherCache removedCache))
                {
                    removedCache?.Remove();
                }
                _ = launcherCahceFiles.Remove(cachePath);

                // A path ending in ".1" or ".2" names one file; any other path has both its ".1"
                // and ".2" files deleted.
                if (cachePath.EndsWith(".1") || cachePath.EndsWith(".2"))
                {
                    File.Delete(cachePath);
                }
                else
                {
                    File.Delete(cachePath + ".1");
                    File.Delete(cachePath + ".2");
                }
            }
            catch (Exception e)
            {
                _ = FSLogger.Error(e.Message);
            }
        }

        internal List<string> Components()
        {
            return new List<string>(launcherList);
        }

        internal void SetLauncher(string[] components)
        {
            FSLogger.DebugC("SetLauncher");

            launcherList.Clear();
            // Null input leaves the list empty and still saves, so the current cache is
            // overwritten with an empty list.
            if (components == null)
            {
                _ = FSLogger.ErrorC("input data is null");
            }
            else
            {
                List<string> list = new List<string>();
                foreach (string id in components)
                {
                    list.Add(id);
                    FSLogger.DebugC("comp: %s1", id);
                }

                launcherList = list;
            }
            Save();
            FSLogger.DebugC("SetLauncher Size:%d1", launcherList.Count);
        }

        internal void Add(string id)
        {
            FSLogger.DebugC("AddComponent : %s1", id);
            // Duplicates are rejected by throwing; Insert and Rename make no such check.
            if (launcherList.Contains(id))
            {
                throw new Exception("ID(" + id + ") is already existed in AppList");
            }

            launcherList.Add(id);
            Save();
        }

        internal void Insert(int index, string id)
        {
            // List.Insert throws for an index outside 0 to Count.
            launcherList.Insert(index, id);
            Save();
        }

        internal bool Remove(string id)
        {
            FSLogger.DebugC("RemoveComponent %s1", id);
            bool removed = launcherList.Remove(id);
            if (removed)
            {
                Save();
            }
            return removed;
        }

        internal void Rename(string oldname, string newname)
        {
            // Only the first match is renamed.
            int index = launcherList.FindIndex(n => n == oldname);
            if (index < 0)
            {
                FSLogger.DebugC("Can't find %s1", oldname);
                return;
            }

            launcherList[index] = newname;
            Save();
        }

        internal string Move(int from, int to)
        {
            if (launcherList.Count == 0)
            {
                throw new Exception("No component");
            }
            string id = null;
            try
            {
                // Example: [a,b,c] with Move(0,2) removes a to give [b,c], then inserts it at 2 to
                // give [b,c,a]; "to" indexes the list after removal. A "from" at or past Count
                // returns null with no change, and a negative one throws in the indexer, is
                // caught, and also returns null.
                if (from < launcherList.Count)
                {
                    if (to < 0 || to >= launcherList.Count)
                    {
                        _ = FSLogger.ErrorC("Invalid move target index");
                        return null;
                    }
                    id = launcherList[from];
                    FSLogger.DebugC("MoveComponent from:%d1, to:%d2, id:%s1", from, to, id);
                    launcherList.RemoveAt(from);
                    launcherList.Insert(to, id);
                    Save();
                }
            }
            catch (Exception ex)
            {
                FSLogger.Exception(ex);
            }
            return id;
        }

        internal void Clear()
        {
            launcherList.Clear();
            Save();
        }

        internal void Save()
        {
            // If the current path was dropped by RemoveCache, the change stays in memory only; a
            // copy is passed because LauncherCache keeps the given list as its contents.
            if (launcherCahceFiles.TryGetValue(curCachePath, out LauncherCache cacheFile))
            {
                cacheFile.Save(new List<string>(launcherList));
            }
            else
            {
                _ = FSLogger.ErrorC("Failed to get enabled LauncherCache. %s1", curCachePath);
            }
        }

        internal void Print()
        {
            foreach (string id in launcherList)
            {
                FSLogger.DebugC("Print applist id:%s1", id);
            }
        }

        private void FinishCurrentCache()
        {
            // TryGetValue covers a current path that RemoveCache has already dropped.
            if (launcherCahceFiles.TryGetValue(curCachePath, out LauncherCache cacheFile)
                && cacheFile != null)
            {
                _ = FSLogger.ErrorC("Prev Cache %s1", curCachePath);
                cacheFile.Finish();
            }
        }

        private void LoadLauncherCache(string cachePath)
        {
            LauncherCache cacheFile = null;
            if (!launcherCahceFiles.ContainsKey(cachePath))
            {
                FSLogger.InfoC("Create new cache %s1", cachePath);
                cacheFile = new LauncherCache(cachePath);
                _ = cacheFile.LoadCache();
                launcherCahceFiles.Add(cachePath, cacheFile);
            }
            else
            {
                // An existing cache is reused as it is in memory, without rereading its file.
                cacheFile = launcherCahceFiles[cachePath];
                _ = FSLogger.ErrorC("Already exist cache %s1", cachePath);
            }

            curCachePath = cachePath;
            // SetLauncher copies the cache's ids into the list and saves them straight back to the
            // same cache.
            SetLauncher(cacheFile.GetCache()?.ToArray());
        }
    }
}
