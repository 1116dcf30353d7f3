/*
 * Keeps a registry of launcher config keys grouped by category name, plus CategoryInfo records
 * keyed by an add-type string. It tells weakly held listeners when a watched key's value changes.
 * SetCategoryInfo stores a record, points its category's watch at the record's LauncherVconf key
 * through SetLauncherVconf, and restarts a timer; the timer's callback serializes every record to
 * JSON and writes it to the Settings config string. FSConfigAdapter change callbacks arrive in
 * OnChange, which updates the cached value and fans it out through FSEventManager. The three
 * dictionaries are only touched under autolock, and the listener list is guarded by locking on
 * itself.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using Tizen.Applications;
using Tizen.Applications.Exceptions;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    /// <summary>
    /// OnChange comes from IAdditionalConfigStrListener and OnTimer from ITimer.
    /// </summary>
    public class LauncherVconfManager : Singleton<LauncherVconfManager>, IAdditionalConfigStrListener, ITimer
    {
        /// <summary>
        /// OnLauncherVconfChanged gets a key with its current value, or an empty value when the
        /// key's category is removed; OnEosCategory is raised by NotifyCategoryRemoved.
        /// </summary>
        public interface ILauncherVconfChanged
        {
            void OnLauncherVconfChanged(string key, string value);
            void OnEosCategory(string category, string value);
        }

        /// <summary>
        /// Selects which CategoryInfo property UpdateCategoryInfo overwrites.
        /// </summary>
        public enum CategoryInfoField
        {
            CategoryName,
            ProcessName,
            MenuSID,
            LauncherVconf
        }

        /// <summary>
        /// Its four public get/set properties are what System.Text.Json writes, by name, into the
        /// saved settings string.
        /// </summary>
        public class CategoryInfo
        {
            public string CategoryName { get; set; } = "";
            public string ProcessName { get; set; } = "";
            public string MenuSID { get; set; } = "";
            public string LauncherVconf { get; set; } = "";

            public CategoryInfo(string name, string process, string sid, string vconf)
            {
                this.CategoryName = name;
                this.ProcessName = process;
                this.MenuSID = sid;
                this.LauncherVconf = vconf;
            }
        }
        /// <summary>
        /// Category name mapped to the config keys watched for it; SetLauncherVconf rebuilds a
        /// category's list as a whole.
        /// </summary>
        private Dictionary<string, List<string>> categoryVconf;
        /// <summary>
        /// Last known value per watched key; OnChange forwards only keys present here, so dropping
        /// a key here also silences its callbacks.
        /// </summary>
        private Dictionary<string, string> vconfValue;
        /// <summary>
        /// Add-type string mapped to its record; this whole map is what gets serialized to the
        /// Settings key.
        /// </summary>
        private Dictionary<string, CategoryInfo> categoryInfos;
        /// <summary>
        /// Weak references keep registration from holding a listener alive; collected targets are
        /// skipped on notify and pruned during a matching unregister.
        /// </summary>
        private List<WeakReference<ILauncherVconfChanged>> listListener;
        private object autolock = null;
        private object cloudbackuplock = null;

        /// <summary>
        /// Each StartCategoryInfoTimer call restarts the timer with this delay, so a burst of
        /// updates leads to one save after the last of them.
        /// </summary>
        private static readonly uint TimerDelay = 500;
        /// <summary>
        /// Created on the first StartCategoryInfoTimer call and reused after that.
        /// </summary>
        private CSTimer timer = null;

        /// <summary>
        /// Replaces a category's whole key set: the old keys are unregistered and dropped from the
        /// cache, then each new key is registered, read, cached and announced.
        /// </summary>
        public void SetLauncherVconf(string category, List<string> keys)
        {
            FSLogger.ErrorC($"category : {category}");
            lock (autolock)
            {
                if (categoryVconf.ContainsKey(category)) //키가 있으면, 이전 category제거후 사용.
                {
                    foreach (string key in categoryVconf[category])
                    {
                        FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(key, this);
                        vconfValue.Remove(key);
                    }

                    categoryVconf[category] = null;
                    categoryVconf.Remove(category);
                }

                // The category is always present afterwards, even when keys is empty, in which
                // case it watches nothing.
                categoryVconf.Add(category, new List<string>()); // 키추가
                // If any call throws, keys handled before it stay registered and cached, the rest
                // are skipped, and the exception is only logged.
                try
                {
                    foreach (string v in keys)
                    {
                        FSConfigAdapter.GetInstance().RegisterConfigStrChanged(v, this);
                        categoryVconf[category].Add(v); // vconf key 추가

                        string vconfstr;
                        FSConfigAdapter.GetInstance().GetConfigStr(v, out vconfstr);

                        if (vconfValue.ContainsKey(v))
                        {
                            vconfValue[v] = vconfstr; //vconf key의 value초기화.
                        }
                        else
                        {
                            vconfValue.Add(v, vconfstr);
                        }

                        // Every newly watched key is announced with its current value, not only
                        // later changes.
                        NotifyVconfChanged(v, vconfstr);
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Error(e);
                }
            }
        }

        /// <summary>
        /// Stores the record for an add-type, sets its category's watch to its LauncherVconf key,
        /// then schedules a save.
        /// </summary>
        public void SetCategoryInfo(string addTypes, CategoryInfo info)
        {
            FSLogger.ErrorC($"type : {addTypes}, category: {info.CategoryName}");
            lock (autolock)
            {
                if (!categoryInfos.ContainsKey(addTypes))
                {
                    categoryInfos.Add(addTypes, info);
                }
                else
                {
                    // CategoryInfo defines no equality, so this compares references: the same
                    // object passed again is kept, while a different object with equal fields
                    // still replaces it.
                    if (categoryInfos[addTypes] != info) // 다른 컨텐츠가 들어온 경우에만 저장.
                    {
                        FSLogger.InfoC($"[{info.CategoryName}] CategoryInfo Update");
                        categoryInfos.Remove(addTypes);
                        categoryInfos.Add(addTypes, info);
                    }
                }

                // The category's key list becomes exactly this one key, replacing any keys set
                // earlier under the same CategoryName.
                List<string> vconfkeys = new List<string>() {info.LauncherVconf};
                // Calling SetLauncherVconf while holding autolock works because a C# lock is
                // re-entrant on the same thread.
                SetLauncherVconf(info.CategoryName, vconfkeys); // 기본 감시키 설정
            }
            // The timer is restarted only after the lock is released and the record is stored.
            StartCategoryInfoTimer();
        }

        /// <summary>
        /// Edits one field of an existing record in place; an unknown add-type edits nothing but
        /// still restarts the save timer.
        /// </summary>
        public void UpdateCategoryInfo(string addTypes, CategoryInfoField key, string value)
        {
            FSLogger.InfoC($"Update CategoryInfo : [{addTypes}] {key.ToString()} : {value}");
            lock (autolock)
            {
                if (categoryInfos.ContainsKey(addTypes))
                {
                    switch (key)
                    {
                        case CategoryInfoField.CategoryName:
                            categoryInfos[addTypes].CategoryName = value;
                            break;
                        case CategoryInfoField.ProcessName:
                            categoryInfos[addTypes].ProcessName = value;
                            break;
                        case CategoryInfoField.MenuSID:
                            categoryInfos[addTypes].MenuSID = value;
                            break;
                        // Only the record changes here; the keys watched in categoryVconf stay as
                        // they were, and so does the category name used there.
                        case CategoryInfoField.LauncherVconf:
                            categoryInfos[addTypes].LauncherVconf = value;
                            break;
                    }
                }
            }
            StartCategoryInfoTimer();
        }

        /// <summary>
        /// If getting the timer throws, timer stays null and the next call tries again; the error
        /// is only logged and no save is scheduled.
        /// </summary>
        public void StartCategoryInfoTimer()
        {
            try
            {
                if( timer == null)
                {
                    timer = BPIFactory.GetInstance().GetLibrary().GetTimer(TimerDelay);
                    timer.SetHandler(this);
                }
                else
                {
                    // Stopping first makes the delay count from this call rather than from an
                    // earlier one.
                    timer.Stop(true);
                }
                timer.Start();
            }
            catch (Exception e)
            {
                FSLogger.ErrorC($"Can't create timer {e.Message}");
            }
        }

        /// <summary>
        /// Runs the deferred save; the false result is handed back to CSTimer.
        /// </summary>
        public bool OnTimer()
        {
            UpdateCategoryInfoVconf();
            return false;
        }

        /// <summary>
        /// With one record under add-type A, the written string has the form
        /// {"category_infos":{"A":{"CategoryName":…,"ProcessName":…,"MenuSID":…,"LauncherVconf":…}}}.
        /// </summary>
        private void UpdateCategoryInfoVconf()
        {
            Dictionary<string,object> vconfdata = new Dictionary<string, object>();

            string vconfstr;
            lock(autolock)
            {
                // The dictionary is serialized under the lock, so it cannot run at the same time
                // as an update to categoryInfos.
                vconfdata.Add("category_infos", categoryInfos);
                vconfstr = JsonSerializer.Serialize(vconfdata);
            }
            // The write to the config store happens after the lock is released, so a slow write
            // does not hold up updates.
            FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.Settings, vconfstr);
        }

        /// <summary>
        /// Stops watching every key of a category; an unknown category is ignored.
        /// </summary>
        internal void RemoveLauncherVconf(string category)
        {
            FSLogger.ErrorC($"category : {category}");
            lock (autolock)
            {
                if (categoryVconf.ContainsKey(category)) //키가 있으면, 이전 category제거후 사용.
                {
                    foreach (string key in categoryVconf[category])
                    {
                        FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(key, this);
                        NotifyVconfChanged(key, ""); // value를 비워주어 변경감지 호출함.
                        // The cache entry goes after the notify, so any later OnChange for this
                        // key is dropped.
                        vconfValue.Remove(key);
                    }

                    categoryVconf[category] = null;
                    categoryVconf.Remove(category);
                }
            }
        }

        /// <summary>
        /// The early return fires only for an empty list.
        /// </summary>
        public void CategoryServiceEnd(List<string> categories)
        {
            if(categories.Count == 0)
            {
                return;
            }
            // Matching is by substring on the add-type key, and each category name picks at most
            // one key not already chosen: with categories ["tv","tv"] and keys "tv_a" and "tv_b",
            // one pass picks tv_a and the other tv_b.
            List<string> removeTypes = new List<string>();
            lock (autolock)
            {
                foreach (var category in categories)
                {
                    FSLogger.DebugC(category);
                    foreach (var info in categoryInfos)
                    {
                        if (info.Key.Contains(category))
                        {
                            if (!removeTypes.Contains(info.Key))
                            {
                                removeTypes.Add(info.Key);
                                break; // 동일 카테고리 이름이 존재할수 있기 때문에 리스트에 하나씩만 추가.
                            }
                        }
                    }
                }

                // Removal waits until the enumeration of categoryInfos has finished, since
                // changing a Dictionary inside its foreach throws.
                foreach (var type in removeTypes)
                {
                    categoryInfos.Remove(type);
                }

                if (removeTypes.Count > 0) //변경이 있을때만 VCONF저장.
                {
                    // This save is written at once while holding the lock, without the timer; a
                    // pending timer save is not stopped, and the keys watched in categoryVconf are
                    // left alone.
                    Dictionary<string, object> vconfdata = new Dictionary<string, object>();
                    vconfdata.Add("category_infos", categoryInfos);
                    string vconfstr = JsonSerializer.Serialize(vconfdata);
                    FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.Settings, vconfstr);
                }
            }
        }

        /// <summary>
        /// Nothing checks for duplicates, so registering the same listener twice means two
        /// notifications per change.
        /// </summary>
        public void RegisterListener(ILauncherVconfChanged listener)
        {
            lock (listListener)
            {
                listListener.Add(new WeakReference<ILauncherVconfChanged>(listener));
            }
        }

        /// <summary>
        /// Removes every entry pointing at the listener and, only when one was found, also prunes
        /// entries whose target has been collected.
        /// </summary>
        public void UnregisterListener(ILauncherVconfChanged listener)
        {
            lock (listListener)
            {
                if (listListener.Exists(item => item.TryGetTarget(out ILauncherVconfChanged lsner) && lsner == listener))
                {
                    listListener.RemoveAll(item => item.TryGetTarget(out ILauncherVconfChanged lsner) && lsner == listener);
                    listListener.RemoveAll(item => !item.TryGetTarget(out ILauncherVconfChanged lsner) || lsner == null);
                }
            }
        }

        /// <summary>
        /// Flattens all categories' keys into a new list, so a key set under two categories appears
        /// twice; the internal lists are never handed out.
        /// </summary>
        public List<string> GetLauncherVconf()
        {
            lock (autolock)
            {
                List<string> vconflist = new List<string>();
                foreach (var configStrKeys in categoryVconf.Values)
                {
                    vconflist.AddRange(configStrKeys);
                }
                return vconflist;
            }
        }

        /// <summary>
        /// Returns a copy of one category's keys, or an empty list for an unknown category.
        /// </summary>
        public List<string> GetLauncherVconf(string category)
        {
            lock (autolock)
            {
                List<string> vconflist = new List<string>();
                if(categoryVconf.ContainsKey(category))
                {
                    foreach(var vconf in categoryVconf[category])
                    {
                        vconflist.Add(vconf);
                    }
                }
                return vconflist;
            }
        }

        /// <summary>
        /// Keys missing from vconfValue, including those removed by RemoveLauncherVconf, are
        /// dropped; a known key is forwarded even if its value is unchanged.
        /// </summary>
        public void OnChange(string key, string changedValue)
        {
            FSLogger.DebugC($"vonf : {key}");
            lock (autolock)
            {
                if (vconfValue.ContainsKey(key))
                {
                    vconfValue[key] = changedValue;
                    NotifyVconfChanged(key, changedValue);
                }
            }
        }

        /// <summary>
        /// Every caller holds autolock, so the lock order is autolock then listListener; each live
        /// listener gets its call through FSEventManager at high priority.
        /// </summary>
        private void NotifyVconfChanged(string key, string value)
        {
            lock (listListener)
            {
                foreach (var item in listListener)
                {
                    item.TryGetTarget(out ILauncherVconfChanged listener);
                    if (listener != null)
                        FSEventManager.Send(o => listener.OnLauncherVconfChanged(key, value), null, FSEventManager.Priority.HIGH);
                }
            }
        }

        /// <summary>
        /// Same dispatch as NotifyVconfChanged, but calls OnEosCategory with the given pair.
        /// </summary>
        private void NotifyCategoryRemoved(string key, string value)
        {
            lock (listListener)
            {
                foreach (var item in listListener)
                {
                    item.TryGetTarget(out ILauncherVconfChanged listener);
                    if (listener != null)
                        FSEventManager.Send(o => listener.OnEosCategory(key, value), null, FSEventManager.Priority.HIGH);
                }
            }
        }

        /// <summary>
        /// Runs on an FSParallelThread task; cloudbackuplock serializes overlapping backups, each
        /// doing Init, then AddApp per web app id, then Backup.
        /// </summary>
        private void CloudBackup(List<string> appList)
        {
            FSParallelThread.Task((o) =>
            {
                try
                {
                    using (new CheckTime("CloudBackup"))
                    {
                        lock (cloudbackuplock)
                        {
                            Singleton<CloudAppList>.GetInstance().Init();
                            // A null list still runs Init and Backup, with no apps added.
                            if (appList != null)
                            {
                                foreach (var vconfkey in appList)
                                {
                                    string componentType;
                                    string componentId;
                                    // Each entry is split into a component type and id; only the
                                    // two web app types are added.
                                    Component.SeperateComponentID(vconfkey, out componentType, out componentId);

                                    if (componentType == "d/webapp" || componentType == "d/webapp.row")
                                    {
                                        Singleton<CloudAppList>.GetInstance().AddApp(componentId);
                                    }
                                }
                            }

                            Singleton<CloudAppList>.GetInstance().Backup();
                        }
                    }
                }
                catch (Exception e)
                {
                    // Failures are only logged, and the task returns null either way.
                    FSLogger.Exception(e);
                }

                return null;
            }, null, false, 5000);
        }

        /// <summary>
        /// Wraps the pair in a one-entry map, serializes it with JsonMap and sends it under the
        /// extra-data key "vconfReg".
        /// </summary>
        private void NotifyRegisterVconf(string category, List<string> keys)
        {
            Dictionary<string, List<string>> cateKeys = new Dictionary<string, List<string>>()
            {
                { category, keys }
            };

            string value = JsonMap.Serialize(cateKeys);

            FSLogger.DebugC($"{category}, {value}");

            LaunchMedia("vconfReg", value);
        }

        /// <summary>
        /// Sends one launch request to the media app carrying a single extra-data pair, trying at
        /// most twice.
        /// </summary>
        private void LaunchMedia(string key, string value)
        {
            FSLogger.DebugC($"{key}, {value}");
            AppControl appControl = new AppControl()
            {
                ApplicationId = "com.quavilor.tv.home.media",
            };
            appControl.ExtraData.Add(key, value);

            // Trace: retry goes 2 to 1 before the first try; a rejection, timeout or missing-app
            // error continues, retry goes to 0 for the second try, and a second such failure ends
            // the loop.
            int retry = 2;

            while (retry > 0)
            {
                --retry;
                try
                {
                    FSLogger.DebugC($"{retry}");
                    AppControl.SendLaunchRequest(appControl);
                }
                catch (LaunchRejectedException)
                {
                    FSLogger.ErrorC($"Launch Media rejected");
                    continue;
                }
                catch (System.TimeoutException e)
                {
                    FSLogger.InfoC($"AppControl TimeoutException: {e.Message}");
                    continue;
                }
                catch (AppNotFoundException e)
                {
                    FSLogger.ErrorC($"AppNotFoundExcpetion : {e.Message}");
                    continue;
                }
                catch (Exception e)
                {
                    // Any other exception zeroes retry, so the loop ends without a second try.
                    FSLogger.Exception(e);
                    retry = 0;
                    continue;
                }

                // Reached only when SendLaunchRequest returns without throwing.
                break;
            }
        }
    }
}
