/*
 * Wraps one shared PreviewManagerDBST backend that all PreviewManager objects use, with a static
 * reference count guarded by autolock. The first constructor call creates the backend and calls
 * Create on it, and the finalizer calls Destroy when the count falls back to zero. Instance
 * methods forward straight to that backend, and the static methods switch content DB sync on or
 * off. A separate list of media child IDs, locked on itself, is filled through UpdateMediaList and
 * read by CheckInMedia.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    public sealed partial class PreviewManager
    {
        /// <summary>
        /// Shared backend; non-null from the first construction until the count returns to zero.
        /// </summary>
        private static PreviewManagerDBST singleton = null;
        /// <summary>
        /// Counts constructed PreviewManager objects not yet finalized, including the one cached in
        /// instance.
        /// </summary>
        private static int referenceCount = 0;

        /* Auto Lock */
        private static readonly object autolock = new object();
        /// <summary>
        /// Holds IDs in the composed form that CheckInMedia builds; it is locked on itself rather
        /// than on autolock.
        /// </summary>
        private static List<string> mediaChildList = new List<string>();

        public static bool UseCache = true;
        private static PreviewManager instance = null;

        public PreviewManager()
        {
            lock (autolock)
            {
                referenceCount++;
                if (referenceCount == 1)
                {
                    singleton = new PreviewManagerDBST();
                    singleton.Create();
                    // GetInstance constructs a second PreviewManager here when none is cached. The
                    // lock is re-entrant on the same thread, so this nested call does not
                    // deadlock. It raises the count to 2, and the static field keeps that object
                    // reachable.
                    GetInstance();
                }

                FSLogger.DebugC("PreviewManager Constructor Ref:%d1", referenceCount);
            }
        }
        ~PreviewManager()
        {
            // Runs on the finalizer thread, so the decrement and any teardown share the
            // constructor's lock.
            lock (autolock)
            {
                referenceCount--;
                FSLogger.DebugC("PreviewManager Destructor Ref:%d1", referenceCount);
                if (referenceCount == 0)
                {
                    singleton.Destroy();
                    singleton = null;
                }
            }
        }

        #region PreviewManager API

        /// <summary>
        /// Without a cached instance this constructs one, which also creates the backend if the
        /// count was zero.
        /// </summary>
        public static PreviewManager GetInstance()
        {
            if (instance == null)
            {
                instance = new PreviewManager();
            }

            return instance;
        }

        public static void Clear()
        {
            FSLogger.DebugC("Clear");
            // The null-conditional call makes Clear do nothing when no backend exists.
            singleton?.Clear();
        }

        public static void EnableSync()
        {
            FSLogger.DebugC("EnableSync");
            // The static flag is set even without a backend, while StartListen runs only if one
            // exists.
            PreviewManagerDBST.ContentDBSync = true;
            singleton?.StartListen();
        }

        public static void DisableSync()
        {
            FSLogger.DebugC("DisableSync");
            // Listening stops before the flag is cleared, the reverse of EnableSync's order.
            singleton?.StopListen();
            PreviewManagerDBST.ContentDBSync = false;
        }

        public  void Set(string id, string values, bool save)
        {
            FSLogger.DebugC("id:%s1, values:%s2", id, values);

            // Instance methods use singleton without a null check, so they need a live backend,
            // meaning a count above zero.
            singleton.Set(id, values, save);
        }

        public void Set(string id, string key, string value, bool save)
        {
            FSLogger.DebugC("id:%s1, key:%s2, value:%s3", id, key, value);

            singleton.Set(id, key, value, save);
        }

        /// <summary>Sets one field without saving; a later Set with save true saves it.</summary>
        public void Set(string id, string key, string value)
        {
            Set(id, key, value, false);
        }

        public bool SetChilds(string id, List<string> childs, bool save)
        {
            FSLogger.DebugC("SetChlids:%s1", id);

            return singleton.SetChilds(id, childs, save);
        }

        public bool Get(string id, string key, ref string value)
        {
            return singleton.Get(id, key, ref value);
        }

        public List<string> GetIDsMatchWithKey(string key, string value)
        {
            return singleton.GetIDsMatchWithKey(key, value);
        }

        public List<string> GetIDsContainsKey(string key, string value)
        {
            return singleton.GetIDsContainsKey(key, value);
        }

        public string Data(string id)
        {
            return singleton.Data(id);
        }

        public string DataWithPreloading(string id)
        {
            FSLogger.DebugC("DataWithPreloading:%s1", id);

            // Calls the same backend Data as Data does and differs only by the log line.
            return singleton.Data(id);
        }

        public string[] Childs(string id)
        {
            FSLogger.DebugC("Childs:%s1", id);
            return singleton.Childs(id);
        }

        public void Save()
        {
            FSLogger.DebugC("Save");
            
            // Save always calls SaveForce, independent of any save flags passed to Set or Remove.
            singleton.SaveForce();
        }

        public void Remove(string id, bool save)
        {
            singleton.Remove(id, save);
        }

        public void Update(string id)
        {
            FSLogger.DebugC("API Update%s1", id);

            singleton.Update(id);
        }

        public void RegisterContentStatusListener(IContentStatusListener handler, string monitor)
        {
            singleton.RegisterContentStatusListener(handler, monitor);
        }

        public void UnregisterContentStatusListener(IContentStatusListener handler, string monitor)
        {
            singleton.UnregisterContentStatusListener(handler, monitor);
        }

        public void Notify(string id)
        {
            singleton.Notify(id);
        }

        public void PrintTree()
        {
            singleton.PrintTree();
        }

        public List<string> Keys()
        {
            return singleton.Keys();
        }

        public void Finish()
        {
            singleton.Finish();
        }

        public void ClearMemory()
        {
            singleton.ClearMemory();
        }

        public void RemoveFromMemroy(string id)
        {
            singleton.RemoveFromMemory(id);
        }

        #endregion PreviewManager

        internal static void UpdateMediaList(string id, bool add)
        {
            FSLogger.DebugC("%s1, %s2", id, add ? "T" : "F");
            lock (mediaChildList)
            {
                if (add)
                {
                    // Add does not check for duplicates. List.Remove drops only the first match,
                    // so an ID added twice needs two removals to disappear.
                    mediaChildList.Add(id);
                }
                else
                {
                    mediaChildList.Remove(id);
                }
            }
        }

        internal static bool CheckInMedia(string storeId)
        {
            // The lookup key is built from storeId through Component.ComponentID, so callers pass
            // the bare store ID, not the composed one.
            string key = Component.ComponentID("d/webapp.row", storeId);
            FSLogger.DebugC(key);
            lock (mediaChildList)
            {
                if (mediaChildList.Contains(key))
                {
                    FSLogger.DebugC("%s1 is in media", storeId);
                    return true;
                }
                else
                {
                    FSLogger.DebugC("%s1 is not in media", storeId);
                    return false;
                }
            }
        }
    }
}
