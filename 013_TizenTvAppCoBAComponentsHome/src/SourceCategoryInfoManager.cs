/*
 * Keeps the home screen's source category table, keyed by string, and can notify registered
 * listeners. Initialize subscribes this singleton to the HOME_SOURCE_CATEGORY_INFO config string
 * and loads the table once with a null value. Later values arrive through OnChange and go to
 * UpdateCategoryInfos. Listeners are held twice, weakly in callbackList and strongly in
 * callbackRoots, and both lists are guarded by locking callbackList. Notify snapshots the live
 * listeners and dispatches them from a background task, and the four getters read the static table
 * with fixed fallbacks.
 */
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.SourceList;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    internal partial class SourceCategoryInfoManager : Singleton<SourceCategoryInfoManager>, IConfigStrListener, IDisposable
    {
        public delegate void SourceCategoryInfoChangedCallback();

        /// <summary>
        /// Static, so it is shared by every caller; the getters test ContainsKey before indexing,
        /// so a missing key yields a default instead of KeyNotFoundException.
        /// </summary>
        public static Dictionary<string, LauncherVconfManager.CategoryInfo> sourceCategoryInfos = new Dictionary<string, LauncherVconfManager.CategoryInfo>();

        public static List<string> LauncherVconfKey = new List<string>();

        /// <summary>
        /// Weak references; the registered delegates are held by callbackRoots until they are
        /// unregistered, and dead entries are pruned on unregister.
        /// </summary>
        private static List<WeakReference<SourceCategoryInfoChangedCallback>> callbackList = new List<WeakReference<SourceCategoryInfoChangedCallback>>();

        /// <summary>
        /// Strong references that keep the weakly referenced delegates in callbackList alive until
        /// UnregisterCallback removes them.
        /// </summary>
        private static List<SourceCategoryInfoChangedCallback> callbackRoots = new List<SourceCategoryInfoChangedCallback>();

        readonly object cacheLock = new object();

        static object infosLock = new object();

        private SourceCategoryInfoManager()
        {
        }

        ~SourceCategoryInfoManager()
        {
        }

        internal void Initialize()
        {
            // Registering first and then loading with null reads the current table once; after
            // that, each new value comes in through OnChange.
            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.HOME_SOURCE_CATEGORY_INFO, this);
            UpdateCategoryInfos(null);
        }

        public void Dispose()
        {
            // Only drops the config subscription; registered callbacks and the static table are
            // left as they are.
            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.HOME_SOURCE_CATEGORY_INFO, this);
        }

        public void RegisterCallback(SourceCategoryInfoChangedCallback callback)
        {
            if (callback == null)
            {
                FSLogger.ErrorC("callback is null!");
                return;
            }
            lock (callbackList)
            {
                // Duplicates are found by delegate equality against live targets, so the same
                // method on the same target registered twice is stored once.
                foreach (var item in callbackList)
                {
                    if (item.TryGetTarget(out SourceCategoryInfoChangedCallback target) && target == callback)
                    {
                        FSLogger.Debug("Already Added");
                        return;
                    }
                }

                callbackList.Add(new WeakReference<SourceCategoryInfoChangedCallback>(callback));
                callbackRoots.Add(callback);
                FSLogger.DebugC("RegisterChangedCallback %s1 Total : %d1", callbackList.Count, 9999999L, 9999999L, 9999999L, 9999999L, callback.ToString());
            }
        }

        public void UnregisterCallback(SourceCategoryInfoChangedCallback callback)
        {
            lock (callbackList)
            {
                callbackRoots.Remove(callback);
                // Besides removing the given callback, this prunes entries whose target has
                // already been collected.
                callbackList.RemoveAll((item) =>
                {
                    item.TryGetTarget(out SourceCategoryInfoChangedCallback target);
                    return target == null || target == callback;
                });
            }
            FSLogger.DebugC("UnregisterChangedCallback %s1 Total : %d1", callbackList.Count, 9999999L, 9999999L, 9999999L, 9999999L, callback.ToString());
        }

        public void OnChange(FSConfigAdapter.StrKey key, string changedValue)
        {
            // Other keys are ignored, since Initialize registers only this one.
            if (key == FSConfigAdapter.StrKey.HOME_SOURCE_CATEGORY_INFO)
            {
                UpdateCategoryInfos(changedValue);
            }
        }

        void Notify()
        {
            List<SourceCategoryInfoChangedCallback> registeredCallbacks = new List<SourceCategoryInfoChangedCallback>();

            lock (callbackList)
            {
                if (callbackList.Count == 0)
                {
                    FSLogger.Debug("registered callback is 0");
                    return;
                }
                else
                {
                    // Live targets are copied under the lock so the task below iterates its own
                    // list, which later register or unregister calls cannot change mid-dispatch.
                    foreach (var item in callbackList)
                    {
                        item.TryGetTarget(out SourceCategoryInfoChangedCallback callback);
                        if (callback != null)
                        {
                            registeredCallbacks.Add(callback);
                        }
                    }
                    // The task is started while the lock is still held, and each callback is
                    // posted separately to the event manager at NORMAL priority rather than being
                    // run on the notifying thread.
                    FSParallelThread.Task(o =>
                    {
                        if (callbackList == null)
                        {
                            return null;
                        }
                        foreach (var callback in registeredCallbacks)
                        {
                            FSEventManager.Send(obj =>
                            {
                                callback();
                            }, new FSEventManager.Object(null), FSEventManager.Priority.NORMAL);
                        }
                        return null;
                    }, null, false, 5000);
                }
            }
        }

        internal string GetCategoryID(string key)
        {
            // A known key returns its stored field, while a null, empty or unknown key returns the
            // fixed default; for example, GetCategoryID("") gives the literal below.
            return !string.IsNullOrEmpty(key) && sourceCategoryInfos.ContainsKey(key) ? sourceCategoryInfos[key].CategoryName : "d/media.category";
        }

        internal string GetProcessName(string key)
        {
            return !string.IsNullOrEmpty(key) && sourceCategoryInfos.ContainsKey(key) ? sourceCategoryInfos[key].ProcessName : "com.quavilor.tv.home.media";
        }

        internal string GetMenuSID(string key)
        {
            // Unlike the other getters, this fallback comes from ResourceTab for the Source text
            // type rather than from a literal.
            return !string.IsNullOrEmpty(key) && sourceCategoryInfos.ContainsKey(key) ? sourceCategoryInfos[key].MenuSID : ResourceTab.Text(ResourceTab.TextType.Source);
        }

        internal string GetLauncherVconfKey(string key)
        {
            return !string.IsNullOrEmpty(key) && sourceCategoryInfos.ContainsKey(key) ? sourceCategoryInfos[key].LauncherVconf : "db/eden/launcher/list";
        }
    }
}
