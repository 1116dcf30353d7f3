/*
 * Singleton that coordinates downloadable-app sync and installs, and exposes per-store-id progress
 * to IAppSync listeners. Registering a listener, or the ready flag turning to 1, calls SyncStart,
 * which creates or restarts a timer on the event manager. OnTimer then creates the AppManager on a
 * parallel task, subscribes to its events and the ready flag, and requests sync only when the flag
 * reads 1. Progress reaches listeners through appSyncDic entries, whose image paths come from
 * ProgressImg. Installs by store id go through AppInstallByStoredId, which is guarded by
 * appInstallState.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA.BPI;
using System.Threading.Tasks;

namespace Tizen.TV.Service.CoBA.Core
{
    public sealed partial class AppSyncManager : Singleton<AppSyncManager>, IConfigStrListener, ITimer, IConfigIntListener
    {
        /// <summary>
        /// Created lazily by the first SyncStart and reused afterwards. Each later call restarts
        /// it, so repeated calls within the delay push the sync back.
        /// </summary>
        private CSTimer timer = null;
        private static readonly uint TIMER_DELAY = 5000;
        private static readonly string LOADING_UI_COMMON_RES_PATH = "/usr/share/resources/image/component/c_progresscircle/circle_progress_black_s/circle_progress_blacks_";
        private static AppDB appDB = new AppDB();
        /// <summary>
        /// Set just before the AppSync request and cleared only if that request throws.
        /// </summary>
        private bool appsyncRequested = false;
        /// <summary>
        /// Keyed by store id; every method in these files that touches it locks on the dictionary
        /// itself.
        /// </summary>
        private Dictionary<string, AppSyncData> appSyncDic = new Dictionary<string, AppSyncData>();
        private AppManager appManager = null;
        /// <summary>
        /// Last ready value acted on; -1 ensures the first report of 1 is treated as a change.
        /// </summary>
        private int prevValue = -1;
        /// <summary>
        /// Latest install callback event per store id; InstallNotify and AppInstallByStoredId lock
        /// on this dictionary.
        /// </summary>
        private Dictionary<string, AppManager.CallBackEventType> appInstallState = new Dictionary<string, AppManager.CallBackEventType>();
        private AppSyncManager()
        {
            // Only the store id key is registered here; the ready flag is registered later, in
            // OnTimer.
            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.APPSYNC_H_MBTAppInstallStoreId, this);
        }

        ~AppSyncManager()
        {
            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.APPSYNC_H_MBTAppInstallStoreId, this);
        }

        /// <summary>
        /// Returns true only when the DB reports Done; any exception is logged and yields false.
        /// </summary>
        public static bool CheckAppsSyncState()
        {
            try
            {
                WASDBSyncState syncState;
                appDB.GetDBSyncStatus(out syncState);
                FSLogger.DebugC("syncState:%s", FSLogger.GetEnumName(syncState));
                if(syncState == WASDBSyncState.Done)
                {
                    return true;
                }
                return false;
            }
            catch(Exception e)
            {
                FSLogger.Error(e);
                return false;
            }
        }

        internal void OnAppInstallChange(FSConfigAdapter.StrKey key, string storeId)
        {
            FSLogger.DebugC("OnAppInstallChange : %s", storeId);
            lock(appSyncDic)
            {
                // Store ids with no entry are ignored. An entry exists only after a listener
                // registered or a sync event arrived.
                if(appSyncDic.ContainsKey(storeId))
                {
                    // Progress -1 marks a sync error recorded earlier, so the entry is undimmed
                    // and listeners are updated before completion is signalled.
                    if(appSyncDic[storeId].progress == -1)
                    {
                        FSLogger.ErrorC("%s is re-installed", storeId);
                        appSyncDic[storeId].dim = false;
                        appSyncDic[storeId].InvokeListener();
                    }
                    appSyncDic[storeId].InvokeInstallcomplete();
                }
            }
        }

        internal void SyncStart()
        {
            // Timer creation and restart are posted to the event manager, so these steps run
            // inside the delegate rather than on the caller's thread.
            FSEventManager.Send(delegate(FSEventManager.Object o)
            {
                if(timer == null)
                {
                    timer = BPIFactory.GetInstance().GetLibrary().GetTimer(TIMER_DELAY);
                    timer.SetHandler(this);
                }
                else
                {
                    // Stopping before Start restarts the countdown instead of leaving a running
                    // timer untouched.
                    timer.Stop(true);
                }

                timer.Start();
            });
        }

        public bool OnTimer()
        {
            // The work runs on a parallel task, so this method returns false before sync setup has
            // run.
            FSParallelThread.Task(delegate(object o)
            {
                try
                {
                    using(new CheckTime("AppSyncManager:Start AppSync", nameof(OnTimer)))
                    {
                        // Runs on the first timer only. It creates the sync AppManager and hooks
                        // its events. It registers for the ready flag so that a later change to 1
                        // calls SyncStart again.
                        if(appManager == null)
                        {
                            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.__PRIVATE_APPSYNC_H_READY, this);
                            appManager = new AppManager();
                            appManager.SyncResultNotify += CbSyncResult;
                            appManager.SyncListNotify += CbSyncList;
                        }

                        int syncState;
                        FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.__PRIVATE_APPSYNC_H_READY, out syncState);
                        FSLogger.ErrorC("SyncState %d", syncState);
                        // When the flag is not yet 1, nothing more happens here; the int config
                        // callback restarts the timer once it becomes 1.
                        if(syncState == 1)
                        {
                            AppSyncStart();
                        }
                    }
                }
                catch(Exception e)
                {
                    FSLogger.Exception(e);
                }
                return null;
            });
            return false;
        }

        private void AppSyncStart()
        {
            // The sync request is sent once per manager lifetime unless an earlier attempt threw.
            if(appsyncRequested == true)
            {
                FSLogger.ErrorC("AppSync already started");
                return;
            }

            using(new CheckTime("AppSyncManager:Start AppSync", nameof(AppSyncStart)))
            {
                try
                {
                    appsyncRequested = true;
                    appManager.AppSync(new IntPtr());
                }
                catch(Exception e)
                {
                    appsyncRequested = false;
                    FSLogger.Exception(e);
                }
            }
        }

        /// <summary>
        /// Negative progress yields an empty path. Values 0 to 99 are zero-padded to two digits, so
        /// 5 becomes the prefix plus "05.png". Values of 100 or more use "100.png".
        /// </summary>
        internal void ProgressImg(int progress, out string progressImg)
        {
            FSLogger.DebugC("progress: %d", progress);
            if(progress < 0)
            {
                FSLogger.ErrorC("Wrong progress value: %d", progress);
                progressImg = "";
                return;
            }

            progressImg = "";
            if(progress < 100)
            {
                progressImg = LOADING_UI_COMMON_RES_PATH + progress.ToString("D2") + ".png";
            }
            else
            {
                progressImg = LOADING_UI_COMMON_RES_PATH + "100.png";
            }

            FSLogger.DebugC("progressImg:%s", progressImg);
        }

        public void RegisterAppSyncListener(string storeId, IAppSync listener)
        {
            FSLogger.DebugC("");
            lock(appSyncDic)
            {
                // A new entry starts undimmed at progress 0 with an empty image path.
                if(appSyncDic.ContainsKey(storeId) == false)
                {
                    FSLogger.DebugC("storeId:%s / listener:%s", storeId, listener);
                    appSyncDic.Add(storeId, new AppSyncData(false, 0, "", appSyncDic));
                }

                // Listeners are held through weak references, so this list does not keep a
                // listener alive.
                appSyncDic[storeId].listListener.Add(new WeakReference<IAppSync>(listener));
            }

            // Each registration restarts the sync timer.
            SyncStart();
        }

        public void UnregisterAppSyncListener(string storeId, IAppSync listener)
        {
            FSLogger.DebugC("");
            lock(appSyncDic)
            {
                if(appSyncDic.ContainsKey(storeId) == false)
                {
                    return;
                }
                FSLogger.DebugC("InstanceID:%s / listener:%s", storeId, listener);
                // Removes both this listener and any listeners that have already been collected.
                appSyncDic[storeId].listListener.RemoveAll((WeakReference<IAppSync> item) => item.Get<IAppSync>() == listener);
                appSyncDic[storeId].listListener.RemoveAll((WeakReference<IAppSync> item) => item.Get<IAppSync>() == null);

                // The entry is dropped when no listeners remain; a later sync event recreates it
                // through m_UpdateAppSync.
                if(appSyncDic[storeId].listListener.Count == 0)
                {
                    appSyncDic.Remove(storeId);
                }
            }
        }

        /// <summary>
        /// State is marked DaInstallStart before Install, so a second request for the same id is
        /// refused until a callback reports a final state. The check and the mark are taken under one
        /// lock.
        /// </summary>
        internal void AppInstallByStoredId(string storedId)
        {
            using(new CheckTime("AppSyncManager:AppInstall", nameof(AppInstallByStoredId)))
            {
                FSLogger.DebugC("AppInstall");
                // CheckTime times only the scheduling of this task, since Task.Run returns without
                // waiting for the install.
                Task.Run(() =>
                {
                    bool available;
                    lock(appInstallState)
                    {
                        available = IsAvailableToInstallByStoredId(storedId);
                        if(available)
                        {
                            SetAppInstallState(storedId, AppManager.CallBackEventType.DaInstallStart);
                        }
                    }
                    if(available)
                    {
                        FSLogger.DebugC("AppInstall! storedId:%s", storedId);
                        AppManager.InstallEventHandler eventHandler = new AppManager.InstallEventHandler(InstallNotify);
                        InstallControl installControl = new InstallControl(storedId);
                        FSLogger.DebugC("=> installControl.Id:%s", installControl.Id);
                        // Each install uses a new AppManager separate from the sync one, and its
                        // callbacks arrive in InstallNotify.
                        AppManager appManager = new AppManager();
                        appManager.Install(installControl, eventHandler);
                    }
                });
            }
        }
    }
}
