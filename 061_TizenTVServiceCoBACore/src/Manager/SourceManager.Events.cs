/*
 * Sends source-list change notifications for the singleton source manager and decides when to
 * preload a contents app in the background. Subscribers are held as weak references in a sync list
 * and an async list, both guarded by one lock. A send copies the live handlers under that lock,
 * posts the async ones through the event manager, then calls the sync ones directly. Each dispatch
 * step first checks that the manager has not finished and that power is on. A preload starts on
 * its own thread only when a source-list update adds a source whose type is in a configured set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Text.Json;

using Tizen.TV.Logger;

using FSCheckDeadlock = Tizen.TV.Service.CoBA.Common.CheckDeadlock;
using FSCommon = Tizen.TV.Service.CoBA.Common;
using FSCommonApp = Tizen.TV.Service.CoBA.Common.CommonApp;
using FSConfigAdapter = Tizen.TV.Service.CoBA.Common.FSConfigAdapter;
using FSEventManager = Tizen.TV.Service.CoBA.Common.FSEventManager;
using FSFSPowerManager = Tizen.TV.Service.CoBA.Common.FSPowerManager;
using FSLogger = Tizen.TV.Service.CoBA.Common.FSLogger;

using FSSourceManager = Tizen.TV.Service.CoBA.Core.Manager.SourceManager;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
    public sealed partial class SourceManager : FSFSPowerManager.IListener
    {
        #region INTERNAL CONSTANT
        /// <summary>
        /// Member values mix units: the first is 1000 and is named in milliseconds, while the rest
        /// are named as second counts.
        /// </summary>
        private enum Delay
        {
            Delay1SecInMsec = 1000,
            Delay60Sec = 60,
            Delay5Sec = 5,
            Delay120Sec = 120,
            Delay100Sec = 100
        }

        private enum CurrentSourceEventType
        {
            Init,
            Vconf,
            User
        }

        private enum ReadyForUse
        {
            Init,
            Phase1,
            /// <summary>
            /// COMPILING_SOURCE is an alias with the same value as Phase1, so the two names compare
            /// equal and Phase2 and Done take the values 2 and 3.
            /// </summary>
            COMPILING_SOURCE = Phase1,
            Phase2,
            Done
        }

        private enum SourceChangeEventType
        {
            Cache,
            SourceList,
            USBTest
        }

        //MyContents Preloading Judgement Logic
        private void TryToPreloadMyContents(SourceChangeEventType from, Dictionary<string, SourceInfo> sourceInfoList)
        {
            // The readiness flag is checked before anything else, so until it is set no event can
            // start a preload.
            if (!myContentsPreloadReady)
            {
                FSLogger.InfoC("Not ready to preload MyContents.");
                return;
            }

            FSLogger.DebugC("TryToPreloadMyContents - from:[%s1]", (FSLogger.GetEnumName(from)));

            if (sourceInfoList == null)
            {
                FSLogger.DebugC("sourceInfoList is null");
                return;
            }

            // Only source-list updates can start a preload; Cache and USBTest events stop here
            // after the log line.
            if (from == SourceChangeEventType.SourceList)
            {
                try
                {
                    // Matches by the enum's string name. Any stops at the first match, so a
                    // missing ID can only throw KeyNotFoundException before a match is found; the
                    // catch logs it and no thread starts.
                    if (latestAddedList.Any(id => sourceTypesForMyContentsPreloading.Any(source => source == sourceInfoList[id].SourceType.ToString())))
                    {
                        FSLogger.DebugC("Start OnPreloadMyContents");
                        // Runs on a separate thread so the config lookup and app launch do not
                        // block the caller.
                        new global::System.Threading.Thread(OnPreloadMyContents).Start();
                    }
                }
                catch (global::System.Exception excp)
                {
                    FSLogger.DebugC("Exception: %s1", excp.Message);
                }
            }
        }

        private static void OnPreloadMyContents()
        {
            FSCommon.FSThread.SetName("PreloadMyContents");
            FSLogger.DebugC("OnPreloadMyContents Thread");
            int ddrMemorySize;
            // The int config value is cast to the DDR enum, so the check below relies on that
            // enum's numeric order; devices below DDR_512M skip preloading.
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.SYSTEM_SPEC_DDR_SIZE, out ddrMemorySize);
            Tizen.TV.System.Config.SystemInfoDdrE ddrMemory = (Tizen.TV.System.Config.SystemInfoDdrE)ddrMemorySize;
            if (ddrMemory < Tizen.TV.System.Config.SystemInfoDdrE.DDR_512M)
            {
                FSLogger.DebugC("Do not preload ddrMemorySize: %d1|%s1", ddrMemorySize, (FSLogger.GetEnumName(ddrMemory)));
                return;
            }

            // Launches only when the app is not already running, with extra data that marks the
            // launch as a preload.
            bool isAppRunning = FSCommonApp.IsRunning("com.quavilor.tv.mycontents");
            if (!isAppRunning)
            {
                FSLogger.DebugC("Preloading...");
                Dictionary<string, string> extraData = new Dictionary<string, string> { { "preloading", "true" } };
                Util.AppLauncher.LaunchApp("com.quavilor.tv.mycontents", extraData, false);
            }
        }

        private void SendSourceListChangedEvent(SourceListChangedEventArgs e, FSEventManager.Priority priority)
        {
            // These two guards are repeated before each handler, and the finished check again
            // inside each posted callback, because shutdown or power-off can happen while earlier
            // handlers run or posted work waits.
            if (CheckSourceManagerIsFinished())
            {
                FSLogger.ErrorC("Finished ==> DO NOT SEND Update Event!!!");
                return;
            }

            if (!GetInstance().IsPowerOn())
            {
                FSLogger.ErrorC("POWER OFF ==> DO NOT SEND Update Event!!!");
                return;
            }

            using (var check = new FSCheckDeadlock("SendSourceListChangedEvent"))
            {
                List<SourceListChangedEvent> listHandlerForSyncMainThread = new List<SourceListChangedEvent>();
                List<SourceListChangedEvent> listHandlerForForceAsync = new List<SourceListChangedEvent>();
                // Handlers are copied out under the lock and invoked after it is released, so the
                // lists can change during delivery without breaking the loops below.
                lock (lockForSourceListChagnedEvent)
                {
                    foreach (WeakReference<SourceListChangedEvent> iter in sourceListChangedSyncEventHandler)
                    {
                        SourceListChangedEvent handler;
                        // A collected subscriber yields a null target and is skipped; its dead
                        // entry stays in the list.
                        iter.TryGetTarget(out handler);
                        if (handler != null)
                        {
                            // Sync handlers run inline only on the main thread. From any other
                            // thread they are moved to the async path, so they run through the
                            // event manager queue instead of on the caller's thread.
                            if (global::System.Threading.Thread.CurrentThread.ManagedThreadId == BPI.BPIFactory.GetInstance().MainThreadID())
                            {
                                listHandlerForSyncMainThread.Add(handler);
                            }
                            else
                            {
                                FSLogger.ErrorC("SYNC --> MAIN");
                                listHandlerForForceAsync.Add(handler);
                            }
                        }
                    }
                    foreach (WeakReference<SourceListChangedEvent> iter in sourceListChangedAsyncEventHandler)
                    {
                        SourceListChangedEvent handler;
                        iter.TryGetTarget(out handler);
                        if (handler != null)
                        {
                            listHandlerForForceAsync.Add(handler);
                        }
                    }
                }

                foreach (var item in listHandlerForForceAsync)
                {
                    if (CheckSourceManagerIsFinished())
                    {
                        FSLogger.ErrorC("Finished ==> DO NOT SEND Update Event!!!");
                        // Returning here also drops the remaining async and all sync handlers for
                        // this event.
                        return;
                    }

                    if (!GetInstance().IsPowerOn())
                    {
                        FSLogger.ErrorC("POWER OFF ==> DO NOT SEND Update Event!!!");
                        return;
                    }

                    // The Object packs this as userdata, the handler as param[0] and the args as
                    // param[1], which is the layout the lambda reads back as sender, callback and
                    // event args.
                    FSEventManager.Send<FSEventManager.Object>((FSEventManager.Object context) =>
                    {
                        if (CheckSourceManagerIsFinished())
                        {
                            FSLogger.ErrorC("Finished ==> DO NOT SEND Update Event!!!");
                            return;
                        }

                        SourceListChangedEvent callback = context.param[0] as SourceListChangedEvent;
                        if (callback != null)
                        {
                            callback(context.userdata, context.param[1] as SourceListChangedEventArgs); // Sender, EventArgs
                        }
                    }, new FSEventManager.Object(this, item, e), priority);
                }

                // Async handlers are queued first; the sync handlers are then called in order on
                // this thread, timed as one block.
                using (new FSCommon.CheckTime("Sync:SendSourceListChangedEvent"))
                {
                    foreach (var item in listHandlerForSyncMainThread)
                    {
                        if (CheckSourceManagerIsFinished())
                        {
                            FSLogger.ErrorC("Finished ==> DO NOT SEND Update Event!!!");
                            return;
                        }

                        if (!GetInstance().IsPowerOn())
                        {
                            FSLogger.ErrorC("POWER OFF ==> DO NOT SEND Update Event!!!");
                            return;
                        }

                        // fully sync without delay.
                        item(this, e); // send Event
                    }
                }
            }
        }

        private void NotifyNonDetectedRemovedSource(string sourceID)
        {
            // Null, empty and already recorded IDs are ignored, so each missing source triggers at
            // most one list update from here.
            if (!string.IsNullOrEmpty(sourceID) && !notDetectedRemovedList.Contains(sourceID))
            {
                FSLogger.ErrorC("Add [%s1] to notDetectedRemovedList", sourceID);
                notDetectedRemovedList.Add(sourceID);
                _TryToUpdateSourceList(false);
            }
        }
        #endregion

        public delegate void SourceListChangedEvent(object sender, SourceListChangedEventArgs e);
        static readonly object lockForSourceListChagnedEvent = new object();
        /// <summary>
        /// Weak references let subscribers be collected without unsubscribing; both lists are
        /// guarded by lockForSourceListChagnedEvent.
        /// </summary>
        static readonly List<WeakReference<SourceListChangedEvent>> sourceListChangedSyncEventHandler = new List<WeakReference<SourceListChangedEvent>>();
        static readonly List<WeakReference<SourceListChangedEvent>> sourceListChangedAsyncEventHandler = new List<WeakReference<SourceListChangedEvent>>();

        #region Variables
        static readonly object lockForInit = new object();

        static readonly object lockForFlagSetting = new object();
        /// <summary>
        /// Created eagerly in the static initializer and shared by every caller.
        /// </summary>
        static readonly SourceManager instance = new SourceManager();

        static bool finished = false;

        /* For onSourceChangeEvent. */
        static object lockForOnSourceChangeEvent = new object();
        /// <summary>
        /// Volatile so a write from one thread is seen by readers on other threads without taking a
        /// lock.
        /// </summary>
        static volatile bool retryOnSourceChangeEvent = false;
        #endregion Variables
    }
}
