/*
 * Handles the callbacks that drive app sync and single-app installs for AppSyncManager. A change
 * to the install store id config is forwarded to OnAppInstallChange. The first time the ready flag
 * changes to 1, the listener unregisters itself and calls SyncStart. Sync result and sync list
 * events from AppManager update the per-store-id AppSyncData entries through m_UpdateAppSync, then
 * notify listeners or signal install completion. Install callbacks record each store id's latest
 * event in appInstallState, which IsAvailableToInstallByStoredId reads to decide whether a new
 * install may begin.
 */
using Tizen.TV.DownloadableApplications;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    public sealed partial class AppSyncManager
    {
        void IConfigStrListener.OnChange(FSConfigAdapter.StrKey key, string changedValue)
        {
            // Only the install store id key is acted on, and the changed value is treated as the
            // store id; other string keys are ignored.
            switch(key)
            {
                case FSConfigAdapter.StrKey.APPSYNC_H_MBTAppInstallStoreId:
                {
                    OnAppInstallChange(key, changedValue);
                    break;
                }
            }
        }

        void IConfigIntListener.OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            switch(key)
            {
                case FSConfigAdapter.IntKey.__PRIVATE_APPSYNC_H_READY:
                {
                    // prevValue starts at -1, so the first report of 1 passes this check.
                    // Unregistering right after means SyncStart runs once per registration, and
                    // later reports of 1 are ignored.
                    if(prevValue != changedValue && changedValue == 1)
                    {
                        prevValue = changedValue;
                        FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.__PRIVATE_APPSYNC_H_READY, this);
                        SyncStart();
                    }
                    break;
                }
            }
        }

        private void CbSyncResult(object sender, AppManager.SyncResultEventArgs eventArgs)
        {
            // Start, the two error cases and list entries mark the entry dimmed, while Transfer
            // and Stop clear the dim. The error cases store progress -1, which ProgressImg turns
            // into an empty image path; OnAppInstallChange later treats -1 as a failed entry to
            // undim.
            switch(eventArgs.Result)
            {
                case AppManager.SyncResult.Start:
                    m_UpdateAppSync(eventArgs.StoreId, true, eventArgs.Progress).InvokeListener();
                    break;
                case AppManager.SyncResult.Transfer:
                    m_UpdateAppSync(eventArgs.StoreId, false, eventArgs.Progress).InvokeListener();;
                    break;
                case AppManager.SyncResult.ErrorInstallFail:
                case AppManager.SyncResult.ErrorDownloadFail:
                    FSLogger.ErrorC("AppSync Fail: %s", eventArgs.StoreId);
                    m_UpdateAppSync(eventArgs.StoreId, true, -1).InvokeListener();
                    break;
                case AppManager.SyncResult.Stop :
                    // Stop is the only result that signals install completion instead of a plain
                    // listener update.
                    m_UpdateAppSync(eventArgs.StoreId, false, eventArgs.Progress).InvokeInstallcomplete();
                    break;
            }
        }

        private void CbSyncList(object sender, AppManager.MgrListEventArgs eventArgs)
        {
            // Each listed app gets a dimmed entry at progress 0. The entry is created even if no
            // listener has registered for that store id yet.
            foreach(MgrAppInfo entry in eventArgs.AppsList)
            {
                FSLogger.DebugC("StoreId%s / Title:%s", entry.StoreId, entry.Title);
                m_UpdateAppSync(entry.StoreId, true, 0).InvokeListener();
            }
        }

        /// <summary>
        /// Creates or overwrites the entry for storeId under the appSyncDic lock and returns it, so
        /// callers run its notify method after the lock is released. For example, progress 7 yields
        /// an image path ending "_07.png", and progress 120 yields "100.png". New entries also
        /// receive the dictionary itself.
        /// </summary>
        private AppSyncData m_UpdateAppSync(string storeId, bool dim = false, int progress = 0)
        {
            lock(appSyncDic)
            {
                if(appSyncDic.ContainsKey(storeId) == false)
                {
                    string progress_img;
                    ProgressImg(progress, out progress_img);
                    appSyncDic.Add(storeId, new AppSyncData(dim, progress, progress_img, appSyncDic));
                }
                else
                {
                    appSyncDic[storeId].dim = dim;
                    appSyncDic[storeId].progress = progress;
                    ProgressImg(progress, out appSyncDic[storeId].progress_img);
                }

                return appSyncDic[storeId];
            }
        }

        /// <summary>
        /// Returns false when the app already exists. For a store id seen before, returns true only
        /// when its last recorded state is final. Returns true for a store id never seen. The
        /// caller holds the appInstallState lock around this check.
        /// </summary>
        private bool IsAvailableToInstallByStoredId(string storedId)
        {
            if(FSWebApp.CheckExistApp(storedId))
            {
                return false;
            }
            else if(appInstallState.ContainsKey(storedId))
            {
                FSLogger.DebugC("appInstallState[storedId]:%s", FSLogger.GetEnumName(appInstallState[storedId]));
                return IsFailStatus(appInstallState[storedId]);
            }
            return true;
        }

        private bool IsFailStatus(AppManager.CallBackEventType callBackEventType)
        {
            // Install success counts as final, so once the app no longer exists a new install of
            // the same id is allowed again. Start and progress states keep an install in flight.
            switch(callBackEventType)
            {
                case AppManager.CallBackEventType.DaDownloadFail:
                case AppManager.CallBackEventType.DaDownloadCancel:
                case AppManager.CallBackEventType.DaInstallSuccess:
                case AppManager.CallBackEventType.DaInstallFail:
                {
                    return true;
                }
            }
            return false;
        }

        private void SetAppInstallState(string storedID, AppManager.CallBackEventType eventType)
        {
            // Upsert: the latest event always replaces any earlier one for the id.
            if(appInstallState.ContainsKey(storedID))
            {
                appInstallState[storedID] = eventType;
            }
            else
            {
                appInstallState.Add(storedID, eventType);
            }
        }

        private void InstallNotify(string storeId, AppManager.CallBackEventType type, int progress, AppManager.ErrorCodeEnum errorcode, global::System.IntPtr userData)
        {
            string storedId = storeId;
            string appType = "Install";
            // The state is recorded for every event type, including ones that fall to default,
            // under the same lock the install check uses. This lets a final event unblock the next
            // request.
            lock(appInstallState) SetAppInstallState(storedId, type);
            switch(type)
            {
                case AppManager.CallBackEventType.DaInstallStart:
                {
                    FSLogger.DebugC("Case [%s]: %s install start", appType, storedId);
                    break;
                }
                case AppManager.CallBackEventType.DaDownloadProgress:
                {
                    FSLogger.DebugC("Case [%s]: %s download progress = %d", appType, storedId, progress);
                    break;
                }
                case AppManager.CallBackEventType.DaDownloadSuccess:
                {
                    FSLogger.DebugC("Case [%s]: %s download success", appType, storedId);
                    break;
                }
                case AppManager.CallBackEventType.DaDownloadFail:
                {
                    FSLogger.DebugC("Case [%s]: %s download failed, errorcode %s", appType, storedId, FSLogger.GetEnumName(errorcode));
                    break;
                }
                case AppManager.CallBackEventType.DaDownloadCancel:
                {
                    FSLogger.DebugC("Case [%s]: %s download canceled", appType, storedId);
                    break;
                }
                case AppManager.CallBackEventType.DaInstallProgress:
                {
                    FSLogger.DebugC("Case [%s]: %s install progress = %d", appType, storedId, progress);
                    break;
                }
                case AppManager.CallBackEventType.DaInstallSuccess:
                {
                    FSLogger.DebugC("Case [%s]: %s install success", appType, storedId);
                    break;
                }
                case AppManager.CallBackEventType.DaInstallFail:
                {
                    FSLogger.DebugC("Case [%s]: %s install failed, errorcode %s", appType, storedId, FSLogger.GetEnumName(errorcode));
                    break;
                }
                default:
                {
                    break;
                }
            }
        }
    }
}
