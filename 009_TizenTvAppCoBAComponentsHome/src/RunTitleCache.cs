/*
 * Keeps a cache that maps web-app component ids to their run titles, mirrored in a JSON file under
 * the data path. Changes to the app list arrive from app-list callbacks, launcher events and the
 * APP_LIST config string. Each change that matters updates the in-memory list under autolock and
 * restarts a one-minute timer, so a burst of changes leads to a single rebuild. When the timer
 * fires, and the disclaimer is agreed and app sync is done, a new thread rebuilds the map from the
 * current list. It writes the file only when the map differs from the one held. GetRunTitles hands
 * out copies, loading the file on first use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using ITimer = Tizen.TV.Service.CoBA.BPI.Library.ITimer;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;
using System.Threading;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    class RunTitleCache : Singleton<RunTitleCache>, ITimer, ILauncherChange, IChangeApp, IConfigStrListener
    {
        private readonly string runTitleCacheFile = DB.PATH_DATA+"/.runTitleCache";

        /// <summary>
        /// Guards applist and runtilesCache, which are touched from callbacks, the timer and the
        /// save thread.
        /// </summary>
        private readonly object autolock = new object();

        /// <summary>
        /// Null until first loaded from file; once loaded it is never null again, because
        /// LoadRunTitles falls back to an empty map.
        /// </summary>
        private Dictionary<string, string> runtilesCache = null;
        /// <summary>
        /// Stays null until UpdateAppList first runs; while null, ADD, REMOVE and CHANGE launcher
        /// events make no change.
        /// </summary>
        private List<string> applist = null;

        private CSTimer timer = null;
        private AppListManager alm = null;

        private RunTitleCache()
        {
            FSLogger.DebugC("Constructor RuntitleCache");
        }
        /// <summary>
        /// Unregisters the config listener and stops the timer so neither keeps calling into a
        /// collected instance.
        /// </summary>
        ~RunTitleCache()
        {
            FSLogger.DebugC("Destructor RuntitleCache");
            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.APP_LIST, this);
            if (timer != null)
            {
                timer.Stop(true);
                timer = null;
            }
            if (alm != null)
            {
                alm = null;
            }
        }

        /// <summary>
        /// Must be called for the APP_LIST listener to be registered; until then OnChange receives
        /// no APP_LIST changes from the adapter.
        /// </summary>
        public void Start()
        {
            FSLogger.DebugC("Start RuntitleCache");

            alm = new AppListManager(this);
            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.APP_LIST, this);
        }

        public void OnChange(FSConfigAdapter.StrKey key, string changedValue)
        {
            switch (key)
            {
                case FSConfigAdapter.StrKey.APP_LIST:
                    OnAppInstallChange(key, changedValue);
                    break;
                default:
                    break;
            }
        }



        #region IChangeApp - app list changed
        /// <summary>
        /// Compares the new list with the held one as sets, ignoring order, and restarts the timer
        /// only when membership differs. For example, old [a,b] and new [b,a] count as equal, but
        /// new [a,c] triggers an update.
        /// </summary>
        public void UpdateAppList(List<string> newAppList)
        {
            FSLogger.DebugC("");

            lock (autolock)
            {
                // The first call replaces null with an empty list, so even an empty newAppList
                // leaves applist non-null.
                if (applist == null)
                {
                    applist = new List<string>();
                }

                List<string> onlyInOld = applist.Except(newAppList).ToList();
                List<string> onlyInNew = newAppList.Except(applist).ToList();


                if (!onlyInOld.Any() && !onlyInNew.Any())
                {
                    FSLogger.Error("Equal");
                    return;
                }
                else
                {
                    FSLogger.Error("Update");
                }

                applist.Clear();
                // Stores a copy so later edits by the caller don't change the held list.
                applist = new List<string>(newAppList);
            }

            // Called outside the lock; the timer itself is not guarded by autolock.
            StartTimer();
        }

        // Not update
        public void OnAddApp(string id)
        {
        }
        public void OnMoveApp(string id)
        {
        }
        public void OnRemoveApp(string id)
        {
        }

        #endregion

        #region ILauncherChange - Normal App changed
        public void OnLauncherChanged(LauncherChangedEventArgs arg)
        {
            FSLogger.DebugC("%s1, %s2, %s3", arg.id, FSLogger.GetEnumName(arg.type), arg.move? "T":"F");

            string id = arg.id;
            bool needupdate = false;
            switch (arg.type)
            {
                case ChangeType.ADD:
                case ChangeType.MIGRATE:
                    lock (autolock)
                    {
                        // With a null list, "null == false" is false, so nothing is added and the
                        // list stays null.
                        if (applist?.Contains(id) == false)
                        {
                            applist?.Add(id);
                            needupdate = true;
                        }
                    }
                    break;

                case ChangeType.REMOVE:
                    lock (autolock)
                    {
                        // needupdate is true only if the id was present and removed.
                        needupdate = applist?.Remove(id) == true;
                    }
                    break;

                case ChangeType.CHANGE:
                    lock (autolock)
                    {
                        // The old id is dropped and the new id is appended at the end, so the
                        // rename moves the entry to the end of the list.
                        if (applist?.Contains(id) == true)
                        {
                            applist?.Remove(id);
                            applist?.Add(arg.newID);
                            needupdate = true;
                        }
                    }
                    break;

                case ChangeType.PENDING_ADD:
                case ChangeType.PENDING_REPLACE:
                    // Pending changes resync the whole list from AppListManager, with null treated
                    // as empty; UpdateAppList starts the timer itself, so needupdate stays false
                    // here.
                    UpdateAppList(AppListManager.GetInstance().Components() ?? new List<string>());
                    break;
            }



            if (needupdate)
            {
                StartTimer();
            }
        }

        #endregion
        #region FSConfigAdapter.StrKey.APP_LIST
        /// <summary>
        /// changedValue is used as a store id and turned into a "d/webapp" component id. The timer
        /// restarts only when that id is in the list, or when the list is still null.
        /// </summary>
        private void OnAppInstallChange(FSConfigAdapter.StrKey key, string storeId)
        {
            var isAppSyncDone = AppSyncManager.CheckAppsSyncState();
            FSLogger.DebugC("isAppSyncDone:%s1", isAppSyncDone ? "T":"F");

            if (!isAppSyncDone)
            {
                // appsync not done yet.
                return;
            }

            string id = Component.ComponentID("d/webapp", storeId);

            lock (autolock)
            {
                if (applist?.Contains(id) == false)
                {
                    return;
                }
            }

            StartTimer();
        }
        #endregion

        /// <summary>
        /// Leaves an empty map when the file is missing, unreadable or malformed, or when its
        /// contents deserialize to null (for example, an empty file).
        /// </summary>
        private void LoadRunTitles()
        {
            try
            {
                var jsonString = "";
                using (var reader = new FSStreamReader(runTitleCacheFile))
                {
                    jsonString = reader.ReadToEnd();
                }
                runtilesCache = JsonConvert.DeserializeObject<Dictionary<string, string>>(jsonString.Trim('\n'));
            }
            catch (Exception e)
            {
                FSLogger.DebugC("MESSAGE:%s1", e.Message);
            }
            finally
            {
                if (runtilesCache == null) runtilesCache = new Dictionary<string, string>();
            }
        }

        /// <summary>
        /// Returns a copy so callers can't change the shared map. Returns null only if loading or
        /// copying throws.
        /// </summary>
        internal Dictionary<string, string> GetRunTitles()
        {
            Dictionary<string, string> retMap = null;

            lock (autolock)
            {
                try
                {
                    if (runtilesCache == null)
                    {
                        LoadRunTitles();
                    }

                    retMap = new Dictionary<string, string>(runtilesCache);
                }
                catch (Exception e)
                {
                    FSLogger.DebugC("MESSAGE:%s1", e.Message);
                    retMap = null;
                    return retMap;
                }
            }
            return retMap;
        }

        /// <summary>
        /// Stopping before starting resets the countdown, so each change pushes the save one minute
        /// past the latest change.
        /// </summary>
        private void StartTimer()
        {
            if (timer == null)
            {

                timer = BPIFactory.GetInstance().GetLibrary().GetTimer((uint)1 * 60000);
                timer.SetHandler(this);
            }

            timer.Stop(true);
            timer.Start();
        }

        /// <summary>
        /// Returns true only when the disclaimer is agreed and app sync is not done yet; it returns
        /// false when the disclaimer is not agreed or a save thread has been started.
        /// </summary>
        public bool OnTimer()
        {
            if (!Singleton<Disclaimer>.GetInstance().IsDisclaimerAgreeDefault())
            {
                return false;
            }
            if (AppSyncManager.CheckAppsSyncState())
            {
                // Save the RunTitleCache to File.
                new Thread(new ParameterizedThreadStart(unused => m_SaveRunTitleToFile())).Start();
            }
            else
            {
                FSLogger.DebugC("AppSync is not done");
                return true;
            }
            return false;
        }

        /// <summary>
        /// Snapshots the list and the cache under the lock, looks up missing titles outside it,
        /// then compares and writes under the lock again. Only "d/webapp" ids are kept, and ids
        /// that left the list drop out of the map.
        /// </summary>
        private void m_SaveRunTitleToFile()
        {
            FSThread.SetName("SaveRunTitle");
            FSLogger.DebugC("");

            Dictionary<string, string> new_runtilesCache = new Dictionary<string, string>();

            Dictionary<string, string> tempRunTitleCache = null;
            List<string> tempApplist = null;
            lock (autolock)
            {

                if (applist == null)
                {
                    return;
                }
                tempApplist = new List<string>(applist);

                if (runtilesCache == null)
                {
                    LoadRunTitles();
                }

                // Titles already in the cache are reused without an AppDB lookup, so a cached
                // title for an id is not refetched.
                tempRunTitleCache = new Dictionary<string, string>(runtilesCache);
            }

            foreach (var id in tempApplist)
            {
                string comp;
                string storeid;

                Component.SeperateComponentID(id, out comp, out storeid);

                if (!comp.Equals("d/webapp"))
                {
                    continue;
                }

                try
                {
                    string runtitle;
                    // Each id is a cache hit or an AppDB lookup; a failing lookup for one app only
                    // skips that app.
                    if (tempRunTitleCache.TryGetValue(id, out runtitle))
                    {
                        FSLogger.DebugC("[cache] storeId : %s1, runtitle: %s2", storeid, runtitle);
                    }
                    else
                    {
                        // Cache에 runtitle이 없으면, AppDB API를 통해 runtitle값을 가져옴
                        AppDB appdb = new AppDB();
                        DownloadableApp dApp = appdb.GetDownloadableApp(storeid);
                        runtitle = dApp.Runtitle ?? "";

                        FSLogger.DebugC("[AppDB] storeId : %s1, runtitle: %s2", storeid, runtitle);
                    }

                    // Empty titles are not stored. The ContainsKey check keeps duplicate ids in
                    // the list from throwing on Add.
                    if (!string.IsNullOrEmpty(runtitle))
                    {
                        if (!new_runtilesCache.ContainsKey(id))
                            new_runtilesCache.Add(id, runtitle);
                    }
                }
                catch (DownLoadableAppException e)
                {
                    FSLogger.DebugC("MESSAGE:%s1", e.Message);
                    continue;
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                    continue;
                }
            }

            try
            {
                lock (autolock)
                {
                    // Compares against runtilesCache as it is now, after the unlocked lookups, not
                    // against the snapshot.
                    if (!AreDictionariesEqual(runtilesCache, new_runtilesCache))
                    {
                        using (var writer = new FSStreamWriter(runTitleCacheFile))
                        {
                            writer.WriteLine(Newtonsoft.Json.JsonConvert.SerializeObject(new_runtilesCache, Newtonsoft.Json.Formatting.Indented));
                        }

                        runtilesCache = new_runtilesCache;

                        foreach(var pair in runtilesCache)
                        {
                            FSLogger.DebugC("[UPDATED] storeId : %s1, runtitle: %s2", pair.Key, pair.Value);
                        }
                    }
                    else
                    {
                        FSLogger.DebugC("Same");
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
        }

        /// <summary>
        /// Equal when both hold the same number of entries and every key of dict1 maps to an equal
        /// value in dict2. For example, {a:x} and {a:y} differ, and {a:x} and {} differ by count.
        /// </summary>
        private bool AreDictionariesEqual<TKey, TValue>(Dictionary<TKey, TValue> dict1, Dictionary<TKey, TValue> dict2)
        {
            return dict1.Count == dict2.Count && dict1.All(kvp => dict2.TryGetValue(kvp.Key, out var value) && EqualityComparer<TValue>.Default.Equals(kvp.Value, value));
        }


    }
}
