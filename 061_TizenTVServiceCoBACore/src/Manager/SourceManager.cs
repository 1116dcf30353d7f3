/*
 * Keeps one shared view of the TV's input sources, keyed by source ID. The constructor starts two
 * background threads and returns at once. The first loads a saved cache, subscribes to SourceList
 * change notifications and moves readyForUse through Init, Phase1, Phase2 and Done. Read methods
 * block in WaitForReady until their phase is reached, then read previousSourceInfoList under
 * sourceInfoLock. The second thread raises the myContentsPreloadReady and sourceUpdateReady flags
 * after timed delays and stops early on a non-default power state or after Finish. Change
 * listeners are held as weak references in separate sync and async lists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.SourceList;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
    /// <summary>
    /// SourceManager refers to SourceList and FSPower. <para/>
    /// For more detailed information, refer to the private methods
    /// and codes in the namespace 'Manager' to check.<para/>
    /// 'FSLog' macro is extremely useful. (gives frequency, entry etc information)
    /// </summary>
    public sealed partial class SourceManager : FSPowerManager.IListener
    {
        /// <summary>
        /// Singleton instance of the SourceManager
        /// </summary>
        /// <returns> SourceManager singleton instance </returns>
        public static SourceManager GetInstance()         
        {
            // The privilege check runs on every call, not only the first, and IsCreated is set
            // before the shared instance is returned.
            FSPrivilegeUtil.PrivilegeChecker();
            IsCreated = true;
            return instance;
        }
        internal static bool IsCreated { get; private set; } = false;

        #region Events->SourceListChanged
        /// <summary>
        /// Guards previousSourceInfoList; every read in this file either copies it or looks it up
        /// while holding this lock.
        /// </summary>
        private object sourceInfoLock = new object();
        /// <summary>
        /// Snapshot of the known sources keyed by source ID. SaveSourceCache copies it into the
        /// cache and the lookup methods read it.
        /// </summary>
        private Dictionary<string, SourceInfo> previousSourceInfoList = new Dictionary<string, SourceInfo>();
        private List<string> latestAddedList = new List<string>();
        private List<string> latestRemovedList = new List<string>();
        private List<string> latestModifiedList = new List<string>();
        private Dictionary<string, string> latestMbrChangedList = new Dictionary<string, string>();

        private string previousSourceID = null;
        private SourceServiceType previousSourceType;

        /// <summary>
        /// Kept in a field so the same delegate instance that was registered can later be passed to
        /// IgnoreSourceListChanged, and so it stays referenced while subscribed.
        /// </summary>
        private SourceList.SourceListChanged sourceListEventCallback;

        private List<string> notDetectedRemovedList = new List<string>();

        /// <summary>
        /// to Register an SourceListChangedEvent.
        /// </summary>
        /// <param name="eventHandler">The SourceListChangedEvent to be registered.</param>
        /// <param name="sync">[optional] to add event in sync List.</param>
        public void RegisterEventHandler(SourceListChangedEvent eventHandler, bool sync = false)
        {
            FSLogger.Debug();
            // Both handler lists share one lock, so registration, removal and the debug dumps
            // below never see a list while it is being changed.
            lock (lockForSourceListChagnedEvent)
            {
                if (sync)
                {
                    // Duplicates are checked only within the chosen list, so the same handler can
                    // be registered once as sync and once as async.
                    if (sourceListChangedSyncEventHandler.Any(item => item.Get() == eventHandler))
                    {
                        FSLogger.Error("Already Registered Sync EventHandler : [%s1]", eventHandler?.ToString());
                        return;
                    }

                    // Only a weak reference is stored, so registering does not keep the handler's
                    // owner alive. The caller must keep its own reference or the entry goes dead.
                    sourceListChangedSyncEventHandler.Add(new WeakReference<SourceListChangedEvent>(eventHandler));
                }
                else
                {
                    if (sourceListChangedAsyncEventHandler.Any(item => item.Get() == eventHandler))
                    {
                        FSLogger.Error("Already Registered Async EventHandler : [%s1]", eventHandler?.ToString());
                        return;
                    }

                    sourceListChangedAsyncEventHandler.Add(new WeakReference<SourceListChangedEvent>(eventHandler));
                }

                // Logs every live entry in both lists after each registration. Entries whose
                // target is gone print as null.
                foreach (var item in sourceListChangedSyncEventHandler)
                {
                    item.TryGetTarget(out var real);
                    FSLogger.Debug("Sync item-----[%s1]", real != null ? real.ToString() : null);
                }
                foreach (var item in sourceListChangedAsyncEventHandler)
                {
                    item.TryGetTarget(out var real);
                    FSLogger.Debug("Async item-----[%s1]", real != null ? real.ToString() : null);
                }
            }
        }

        /// <summary>
        /// To Unregister an SourceListChangedEvent.
        /// </summary>
        /// <param name="eventHandler">The SourceListChangedEvent to be unregistered</param>
        public void UnregisterEventHandler(SourceListChangedEvent eventHandler)
        {
            FSLogger.Debug();
            // A null handler returns before taking the lock, so nothing is removed, not even dead
            // entries.
            if (eventHandler == null)
            {
                return;
            }

            lock (lockForSourceListChagnedEvent)
            {
                // The handler is removed from both lists, since the caller does not say which list
                // it was registered in.
                sourceListChangedSyncEventHandler.RemoveAll(item => item.Get() == eventHandler);
                // Each removal pass is followed by pruning entries whose weak target has been
                // collected, so unregistering also cleans up dead handlers.
                sourceListChangedSyncEventHandler.RemoveAll(item => item.Get() == null);

                sourceListChangedAsyncEventHandler.RemoveAll(item => item.Get() == eventHandler);
                sourceListChangedAsyncEventHandler.RemoveAll(item => item.Get() == null);
            }
        }
        #endregion

        #region Public APIs
        /// <summary>
        /// Gets the SourceInfo of the given source.
        /// </summary>
        public void GetSourceInfo(string sourceID, out SourceInfo sourceInfo)
        {
            _GetSourceInfo(sourceID, out sourceInfo);
        }

        /// <summary>
        /// Gets the SourceType of the given source.
        /// </summary>
        public SourceType SourceType(string sourceID)
        {
            return _SourceType(sourceID);
        }

        /// <summary>
        /// Gets the data of the latest source list change.
        /// </summary>
        public void GetLatestSourceListChangedData(out SourceListChangedEventArgs sourceListData)
        {
            _GetLatestSourceListChangedData(out sourceListData);
        }

        /// <summary>
        /// Gets the IDs of the current sources.
        /// </summary>
        public void GetCurrentList(out List<string> currentList)
        {
            _GetCurrentList(out currentList);
        }

        /// <summary>
        /// Gets the SourceInfo list of the current sources.
        /// </summary>
        public void GetCurrentSourceInfoList(out Dictionary<string, SourceInfo> currentSourceInfoList)
        {
            _GetCurrenstSourceInfoList(out currentSourceInfoList);
        }

        /// <summary>
        /// Gets the IDs of the latest added sources.
        /// </summary>
        public void GetAddedList(out List<string> addedList)
        {
            _GetAddedList(out addedList);
        }

        /// <summary>
        /// Gets the IDs of the latest removed sources.
        /// </summary>
        public void GetRemovedList(out List<string> removedList)
        {
            _GetRemovedList(out removedList);
        }

        /// <summary>
        /// Gets the IDs of the latest modified sources.
        /// </summary>
        public void GetModifiedList(out List<string> modifiedList)
        {
            _GetModifiedList(out modifiedList);
        }

        /// <summary>
        /// Gets the latest MBR changes.
        /// </summary>
        public void GetMbrChangedList(out Dictionary<string, string> mbrChangedList)
        {
            _GetMbrChangedList(out mbrChangedList);
        }

        /// <summary>
        /// Deprecated.
        /// </summary>
        [Obsolete("CurrentSourceServiceType is deprecated since 11.11.0")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public SourceServiceType CurrentSourceServiceType()
        {
            // Kept only so existing callers still compile. It logs an error and always returns
            // Unknown.
            FSLogger.Error("[ERROR] DEPRECATED !!!");
            return SourceServiceType.Unknown;
        }

        /// <summary>
        /// Checks whether the source service is ready.
        /// </summary>
        public bool IsSourceServiceReady()
        {
            // The cached sourceServiceReady flag short-circuits, so the underlying check runs only
            // until that flag is true.
            return sourceServiceReady || _IsSourceServiceReady();
        }

        /// <summary>
        /// Checks whether MBR is ready.
        /// </summary>
        public bool IsMbrReady()
        {
            // An unsupported MBR always reports not ready, whatever the mbrReady flag holds.
            if (!_IsMbrSupported())
            {
                return false;
            }

            return mbrReady || _IsMbrReady();
        }

        /// <summary>
        /// Gets the SourceCategory of the given source.
        /// </summary>
        public SourceCategory SourceCategory(SourceInfo sourceInfo)
        {
            // While the source service is not ready, the category already stored in the SourceInfo
            // is returned instead of a fresh lookup.
            if (IsSourceServiceReady())
            {
                return _SourceCategory(sourceInfo);
            }

            return sourceInfo.SourceCategory;
        }

        /// <summary>
        /// Checks whether MBR is supported.
        /// </summary>
        public bool IsMbrSupported()
        {
            return _IsMbrSupported();
        }

        /// <summary>
        /// Gets the MBR activity mode of the given source.
        /// </summary>
        public SourceMbrActivityMode MbrActivityMode(SourceInfo sourceInfo)
        {
            // Same fallback as SourceCategory: until MBR is ready, the value already stored in
            // sourceInfo is used.
            if (IsMbrReady())
            {
                return _MbrActivityMode(sourceInfo);
            }

            return sourceInfo.MbrActivityMode;
        }

        /// <summary>
        /// Gets the brand names of the STB on the given source.
        /// </summary>
        public void GetBrandNameForSTB(SourceType sourceType, out List<string> brandName)
        {
            _GetBrandNameForSTB(sourceType, out brandName);
        }

        /// <summary>
        /// Checks whether the given HDMI source is connected.
        /// </summary>
        public bool IsHdmiConnected(SourceType sourceType)
        {
            return _IsHdmiConnected(sourceType);
        }

        /// <summary>
        /// Gets the detection state of the given HDMI source.
        /// </summary>
        public bool GetHdmiDetectionState(SourceType sourceType, out string detectionState)
        {
            return _GetHdmiDetectionState(sourceType, out detectionState);
        }

        /// <summary>
        /// Checks whether the given HDMI source is detected.
        /// </summary>
        public bool IsHdmiDetected(SourceType sourceType)
        {
            return _IsHdmiDetected(sourceType);
        }

        /// <summary>
        /// Gets the receiver connection state of the given source.
        /// </summary>
        public bool GetReceiverConnectionState(SourceType sourceType, out ReceiverConnectionState connectionState)
        {
            return _GetReceiverConnectionState(sourceType, out connectionState);
        }

        /// <summary>
        /// Checks whether the given source is a cable box.
        /// </summary>
        public bool IsCableBox(SourceInfo sourceInfo)
        {
            return _IsCableBox(sourceInfo);
        }

        /// <summary>
        /// Checks whether the given source is a live TV cable box.
        /// </summary>
        public bool IsLiveTVCableBox(SourceInfo sourceInfo)
        {
            return _IsLiveTVCableBox(sourceInfo);
        }

        /// <summary>
        /// Checks whether the given source is a valid HDMI source.
        /// </summary>
        public bool IsValidHdmiSource(SourceType sourceType)
        {
            return _IsValidHdmiSource(sourceType);
        }

        /// <summary>
        /// Checks whether a provider setting exists.
        /// </summary>
        public bool HasProviderSetting()
        {
            return _HasProviderSetting();
        }

        /// <summary>
        /// Gets the SourceType of the provider.
        /// </summary>
        public bool GetProviderSourceType(out SourceType sourceType)
        {
            return _GetProviderSourceType(out sourceType);
        }

        /// <summary>
        /// Applies edit information to the source list.
        /// </summary>
        public bool SetEditInfoToSourceList(Dictionary<string, string> previousEditPayload, string resultJson)
        {
            return _SetEditInfoToSourceList(previousEditPayload, resultJson);
        }

        /// <summary>
        /// Generates the source ID of the given source.
        /// </summary>
        public string GenerateSourceID(SourceInfo sourceInfo)
        {
            return _GenerateSourceID(sourceInfo);
        }

        /// <summary>
        /// Tries to update the current source.
        /// </summary>
        public void TryToUpdateCurrentSource()
        {
            _TryToUpdateCurrentSource();
        }

        /// <summary>
        /// Deprecated.
        /// </summary>
        [Obsolete("ChangeSource is deprecated since 11.11.0")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ChangeSource(string sourceID, Tuple<string, string> resourceInfo = null)
        {
            // Does nothing but log. No source change happens.
            FSLogger.Error("[ERROR] DEPRECATED !!!");
        }

        /// <summary>
        /// Prints the given SourceInfo.
        /// </summary>
        public static void PrintSourceInfo(SourceInfo sourceInfo)
        {
            _PrintSourceInfo(sourceInfo, false);
        }

        /// <summary>
        /// Prints the given SourceInfo list.
        /// </summary>
        public static void PrintSourceInfoList(Dictionary<string, SourceInfo> sourceInfoList)
        {
            _PrintSourceInfoList(sourceInfoList, false);
        }
        #endregion

        private SourceManager()
        {
            // Only the two thread starts are timed. Construction does not wait for initialization,
            // so callers rely on WaitForReady.
            using (new CheckTime())
            {
                readyForUse = ReadyForUse.Init;

                StartThread();
            }
        }

        ~SourceManager()
        {
        }

        internal void Finish()
        {
            FSLogger.Debug("Finish SourceManager");

            // Sets the flag that CheckSourceManagerIsFinished reads, so the flag-setting thread
            // stops at its next one-second check.
            finished = true;

            // The null check makes a second Finish call skip the power listener step.
            // DeinitSourceList has its own null guard.
            if (powerManager != null)
            {
                powerManager.RemoveListener(this);
                powerManager = null;
            }

            DeinitSourceList();
            // Clearing the cache makes any later SaveSourceCache log and return instead of
            // writing.
            sourceCache = null;
        }

        #region Initializing
        /// <summary>
        /// Phases are compared with "&lt;" in WaitForReady, so their order Init, Phase1, Phase2,
        /// Done matters.
        /// </summary>
        private ReadyForUse readyForUse = ReadyForUse.Init;
        private bool mbrReady = false;
        private bool sourceServiceReady = false;

        private bool myContentsPreloadReady = false;
        private bool sourceUpdateReady = false;


        private SourceCache sourceCache = null;
        private FSPowerManager powerManager = null;
        /// <summary>
        /// Source types, as strings, for the MyContents preloading named by the field.
        /// </summary>
        private string[] sourceTypesForMyContentsPreloading = new string[] {
            Manager.SourceType.USB.ToString(),
            Manager.SourceType.PTP.ToString(),
            Manager.SourceType.DLNA.ToString()
        };

        private List<SourceType> allowedUnpluggedSourceTypes = new List<SourceType> {
            Manager.SourceType.STORAGE
        };

        private string previousStringToHash = null;

        /// <summary>
        /// Both threads run in parallel. The flag thread can run its power checks before
        /// InitializingThread has created powerManager, and those checks pass while it is null.
        /// </summary>
        private void StartThread()
        {
            new Thread(InitializingThread).Start();
            new Thread(() => FlagSettingThread(Delay.Delay60Sec, Delay.Delay100Sec)).Start();
        }

        private void InitializingThread()
        {
            FSThread.SetName("SrcMgr.Init");

            using (var tt = new CheckTime())
            {
                // make power manager
                powerManager = new FSPowerManager();
                // Registers this instance as the power listener. Finish removes it again.
                powerManager?.SetListener(this);

                // When that service is ready, it is given ".sourceCache" under key "0" before the
                // cache is loaded.
                if (Singleton<ServiceManager>.GetInstance().IsServiceReady("no_delete_on_smarthub_reset"))
                {
                    Singleton<ServiceManager>.GetInstance().InvokeService("no_delete_on_smarthub_reset", new Dictionary<string, string>() { { "0", ".sourceCache" } }, null);
                }

                // Holding lockForInit covers both the cache load and the SourceList subscription,
                // so this whole startup sequence runs as one unit.
                lock (lockForInit)
                {
                    LoadSourceCache();
                    tt.Check();

                    // The cached list is published as a Cache event only when it is non-empty, and
                    // before the live SourceList subscription, so listeners can get cached data
                    // first.
                    if (sourceCache.SourceInfoList?.Count > 0)
                    {
                        OnSourceChangeEvent(new FSEventManager.Object(this, SourceChangeEventType.Cache, sourceCache.SourceInfoList));
                    }

                    // Phase1 is set only after the cache step, so readers waiting for Phase1 are
                    // not released before the cache has been loaded.
                    readyForUse = ReadyForUse.Phase1;
                    InitSourceList();
                    OnSourceChangeEvent(new FSEventManager.Object(this, SourceChangeEventType.SourceList));
                    readyForUse = ReadyForUse.Phase2;
                }
                // Done is set outside the lock, after Phase2. Code waiting for Done is released
                // only after the whole sequence has finished.
                readyForUse = ReadyForUse.Done;
            }
        }

        private void FlagSettingThread(Delay delay1, Delay delay2)
        {
            FSThread.SetName("SrcMgr.Flag");

            // The two delays become loop counts. Each loop pass below sleeps Delay1SecInMsec
            // milliseconds.
            int i = Convert.ToInt32(delay1);
            int j = Convert.ToInt32(delay2);
            // An inverted pair is logged and then j is raised to i, so remain becomes 0 and
            // sourceUpdateReady follows right after myContentsPreloadReady.
            if (i > j)
            {
                FSLogger.Exception(new Exception($"Invalid Timeout:[{i}|{j}]"));

                j = i;
            }

            int optDelay = Convert.ToInt32(Delay.Delay1SecInMsec);
            int remain = j - i;

            // TryEnter does not wait. A second concurrent run logs "Already working" and returns,
            // leaving the running one in charge.
            if (Monitor.TryEnter(lockForFlagSetting))
            {
                try
                {
                    int tmp;
                    // "tmp-- > 0" runs the body exactly i times. For example, with i = 3 and j = 5
                    // there are three sleeps before myContentsPreloadReady, then remain = 2 more
                    // before sourceUpdateReady.
                    for (tmp = i; tmp-- > 0;)
                    {
                        Thread.Sleep(optDelay);

                        // Throws when the power state is not the default. The catch below then
                        // clears both flags.
                        CheckPowerStateForFlagSetting(nameof(myContentsPreloadReady));

                        // An early return after Finish leaves the flags as they are so far. The
                        // finally block still releases the monitor.
                        if (CheckSourceManagerIsFinished())
                        {
                            FSLogger.Error("Finished => No myContentsPreloadReady");
                            return;
                        }
                    }

                    FSLogger.Info("Ready to preload MyContents! Timeout:[%d1]", i);
                    myContentsPreloadReady = true;

                    for (tmp = remain; tmp-- > 0;)
                    {
                        Thread.Sleep(optDelay);
                        CheckPowerStateForFlagSetting(nameof(sourceUpdateReady));

                        if (CheckSourceManagerIsFinished())
                        {
                            FSLogger.Error("Finished => No sourceUpdateReady");
                            return;
                        }
                    }
                    FSLogger.Info("Ready to update Source! Timeout:[%d1]", j);
                    sourceUpdateReady = true;

                    // The cached mounted list is cleared before the first full source list update,
                    // so that update starts from freshly read data.
                    SourceListHelper.ClearCachedMountedList();
                    _TryToUpdateSourceList(true);
                }
                catch (Exception e)
                {
                    FSLogger.Error(e);
                    myContentsPreloadReady = false;
                    sourceUpdateReady = false;
                }
                finally
                {
                    Monitor.Exit(lockForFlagSetting);
                }
            }
            else
            {
                FSLogger.Error("Already working : Timeout:[%d1|%d2]", i, j);
            }
        }

        private void CheckPowerStateForFlagSetting(string msg)
        {
            // A missing powerManager passes this check. Only a non-default power state aborts the
            // flag setting.
            if (powerManager != null && powerManager.PowerState() != default)
            {
                throw new Exception("wrong power state for " + msg);
            }
        }

        private static bool CheckSourceManagerIsFinished()
        {
            return SourceManager.finished;
        }

        private void WaitForReady(ReadyForUse checkFlag = ReadyForUse.Done)
        {
            var flag = false;
            // Polls every 10 ms with no timeout. A caller blocks until initialization reaches the
            // requested phase.
            while (readyForUse < checkFlag)
            {
                flag = true;
                Thread.Sleep(10);
            }
            // The phase and a stack trace are logged only when the caller actually had to wait, to
            // show who called before the data was ready.
            if (flag)
            {
                FSLogger.Info("End of ..w4r.. : Check Caller -- %s1|%s2", readyForUse, checkFlag);
                FSLogger.Info(FSLogger.StackTrace);
            }
        }

        private void LoadSourceCache()
        {
            // A new SourceCache always replaces any earlier one. An empty or missing list is only
            // logged, and startup continues.
            sourceCache = new SourceCache();

            if (sourceCache.SourceInfoList == null || sourceCache.SourceInfoList.Count <= 0)
            {
                FSLogger.Debug("No Cache Data");
            }
        }

        private void SaveSourceCache(SourceChangeEventType from)
        {
            if (sourceCache == null)
            {
                FSLogger.Debug("sourceCache is not created!!!");
                return;
            }

            // Only a SourceList event writes the cache. Cache and other event types are logged and
            // ignored, so loading the cache does not save it again.
            switch (from)
            {
                case SourceChangeEventType.SourceList:
                    FSLogger.Debug("request from SourceList ---> Process CACHE!!!");
                    lock (sourceInfoLock)
                    {
                        // Stores a copy taken under the lock, so later changes to
                        // previousSourceInfoList do not change the saved cache.
                        sourceCache.SourceInfoList = new Dictionary<string, SourceInfo>(previousSourceInfoList);
                    }
                    break;

                default:
                    FSLogger.Debug("No SourceList event - from [%s1]", from);
                    break;
            }
        }

        private void InitSourceList()
        {
            using (new CheckTime(nameof(InitSourceList)))
            {
                sourceListEventCallback = new SourceList.SourceListChanged(DelegateSourceListChanged);
                // This subscription starts the live change notifications that are handled by
                // DelegateSourceListChanged.
                SourceList.SourceList.NotifySourceListChanged(sourceListEventCallback);
            }
        }

        private void DeinitSourceList()
        {
            // Clearing the field after unsubscribing makes repeated calls do nothing.
            if (sourceListEventCallback != null)
            {
                SourceList.SourceList.IgnoreSourceListChanged(sourceListEventCallback);
                sourceListEventCallback = null;
            }
        }
        #endregion

        #region APIs
        private void _GetSourceInfo(string sourceID, out SourceInfo sourceInfo)
        {
            if (sourceID == null)
            {
                // A null ID throws NullReferenceException, not ArgumentNullException. Callers
                // catching the argument exception will not catch it.
                throw new NullReferenceException(nameof(sourceID) + " is null");
            }

            // Waits only for Phase1, so lookups can run while the SourceList subscription is still
            // being set up.
            WaitForReady(ReadyForUse.Phase1);

            var tmpCurrentSourceInfoList = new Dictionary<string, SourceInfo>();
            lock (sourceInfoLock)
            {
                // The lock is held only while copying. The lookup below runs on the copy, so it
                // does not block writers.
                tmpCurrentSourceInfoList = new Dictionary<string, SourceInfo>(previousSourceInfoList);
            }

            if (tmpCurrentSourceInfoList.ContainsKey(sourceID))
            {
                sourceInfo = tmpCurrentSourceInfoList[sourceID];
            }
            else
            {
                // An unknown ID gives null, not an exception, so callers must check the result.
                sourceInfo = null;
            }
        }

        private SourceType _SourceType(string sourceID)
        {
            if (sourceID == null)
            {
                throw new NullReferenceException(nameof(sourceID) + " is null");
            }

            WaitForReady(ReadyForUse.Phase1);

            SourceType sourceType;
            // Unlike _GetSourceInfo, this looks up directly under the lock, since only the
            // SourceType value is needed.
            lock (sourceInfoLock)
            {
                if (previousSourceInfoList.ContainsKey(sourceID))
                {
                    sourceType = previousSourceInfoList[sourceID].SourceType;
                }
                else
                {
                    // An unknown ID gives Undefined instead of throwing.
                    sourceType = Manager.SourceType.Undefined;
                }
            }
            return sourceType;
        }
        #endregion
    }
}
