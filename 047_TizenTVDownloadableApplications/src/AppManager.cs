using System;
using System.Collections.Generic;
using System.ComponentModel;
using Tizen.Applications;
using System.Runtime.InteropServices;
using static Interop;
using Tizen.TV.Application.Utility;

namespace Tizen.TV.DownloadableApplications
{
    /// <summary>
    /// Class for Downloadable applications
    /// </summary>
    public class AppManager
    {
        /// <summary>
        /// Shared by every AppManager instance, because all of them register callbacks in the one
        /// Bridge.Instance; a per-instance lock would not serialise those registrations.
        /// </summary>
        private const string Tag = "DownloadableApplications";
        private static readonly object _locker = new object();
        private Bridge bridge;
        private AppDB appDB;

        /// <summary>
        /// Set once in the constructor. Every public operation checks it first and throws
        /// DownLoadableAppException when it is false, so a non-privileged caller never reaches the
        /// native module.
        /// </summary>
        private bool AllowUse = false;

        /// <summary>
        /// Event handler for Sync
        /// </summary>
        /// <param name="sender">The sender of the Sync Event.</param>
        /// <param name="EventArgs">Object of SyncResultEventArgs class.</param>
        public delegate void SyncEventHandler(object sender, SyncResultEventArgs EventArgs);

        /// <summary>
        /// Represents the event data needed for SyncResultNotify.
        /// </summary>
        /// <since_tizen> 7 </since_tizen>
        public class SyncResultEventArgs : EventArgs
        {
            /// <summary>
            /// Application ID(max 10 chars).
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            public string StoreId;
            /// <summary>
            /// Application installation progress.
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            public int Progress;
            /// <summary>
            /// Application's installation status.
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            public AppManager.SyncResult Result;
            /// <summary>
            /// Error code because of the failure.
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            public AppManager.ErrorCodeEnum ErrorCode;
            /// <summary>
            /// User data which is specified in the AppSync.
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            public IntPtr UserData;

        }

        /// <summary>
        /// Event handler for Sync List
        /// </summary>
        /// <param name="sender">The sender of the Sync list Event.</param>
        /// <param name="EventArgs">Object of MgrListEventArgs class.</param>
        public delegate void SyncListEventHandler(object sender, MgrListEventArgs EventArgs);

        /// <summary>
        /// Event handler for Auto Update
        /// </summary>
        /// <param name="sender">The sender of the Auto Update Event.</param>
        /// <param name="EventArgs">Object of AutoUpdateResultEventArgs class.</param>
        public delegate void AutoUpdateEventHandler(object sender, AutoUpdateResultEventArgs EventArgs);

        /// <summary>
        /// Represents the event data needed for AppAutoUpdateNotify.
        /// </summary>
        /// <since_tizen> 7 </since_tizen>
        public class AutoUpdateResultEventArgs : EventArgs
        {
            /// <summary>
            /// Application ID(max 10 chars).
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            public string StoreId;
            /// <summary>
            /// Application installation progress.
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            public int Progress;
            /// <summary>
            /// Application's auto update installation status.
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            public AppManager.AutoUpdateResult Result;
            /// <summary>
            /// Error code because of the failure status.
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            public AppManager.ErrorCodeEnum ErrorCode;
            /// <summary>
            /// User data which is specified in the AppSyncAutoUpdate.
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            public IntPtr UserData;
        }

        /// <summary>
        /// Event handler for Auto Update List
        /// </summary>
        /// <param name="sender">The sender of the Sync list Event.</param>
        /// <param name="EventArgs">Object of MgrListEventArgs class.</param>
        public delegate void AutoUpdateListEventHandler(object sender, MgrListEventArgs EventArgs);

        /// <summary>
        /// Represents the event data needed for SyncListNotify and AutoUpdateListNotify.
        /// </summary>
        /// <since_tizen> 7 </since_tizen>
        public class MgrListEventArgs: EventArgs
        {
            /// <summary>
            /// User data which is specified in the AppSync.
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            public IntPtr UserData;
            /// <summary>
            /// List of available app of AppMgr managed.
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            public List<MgrAppInfo> AppsList;
            /// <summary>
            /// Count of available app of AppMgr managed.
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            public uint Count;
        }

        /// <summary>
        /// Constructor
        ///</summary>
        public AppManager()
        {
            // The bridge is a shared singleton that receives the native callbacks. Each AppManager
            // only re-raises what the bridge reports, so every instance subscribed here sees every
            // sync and auto-update notification, not just those from its own requests.
            bridge = Bridge.Instance;
            appDB = new AppDB();

            // The privilege is checked once here and cached. A change in privilege after
            // construction is not seen by this instance.
            AllowUse = PrivilegeUtil.IsAllowedStatic("http://developer.quavilor.com/privilege/was.platform");

            // The forwarders are attached in the constructor, before any request can be sent. A
            // native notification that arrives right after AppSync or MonitorAppAutoUpdate
            // therefore already has a path to the public events. If no one has subscribed, the
            // null-conditional invoke drops the event after logging it.
            bridge.SyncResultNotify += (object obj, SyncResultEventArgs eventArgs) =>
                {
                    Log.Info(Tag, string.Format("Result = {0}", eventArgs.Result));

                    SyncResultNotify?.Invoke(obj, eventArgs);
                };

            // Forwards the app list delivered during a sync. Count comes from the bridge and is
            // only logged here, not checked against AppsList.
            bridge.SyncListNotify += (object obj, MgrListEventArgs eventArgs) =>
                {
                    Log.Info(Tag, string.Format("SyncListNotify Count {0}", eventArgs.Count));

                    SyncListNotify?.Invoke(obj, eventArgs);
                };

            // Auto-update results go through a separate event pair from sync results, although
            // both use the same bridge pattern.
            bridge.AutoUpdateResultNotify += (object obj, AutoUpdateResultEventArgs eventArgs) =>
                {
                    Log.Info(Tag, string.Format("Result = {0}", eventArgs.Result));

                    AutoUpdateResultNotify?.Invoke(obj, eventArgs);
                };

            // Forwards the list produced by auto-update monitoring and started by
            // MonitorAppAutoUpdate.
            bridge.AutoUpdateListNotify += (object obj, MgrListEventArgs eventArgs) =>
            {
                Log.Info(Tag, string.Format("AutoUpdateListNotify Count {0}", eventArgs.Count));

                AutoUpdateListNotify?.Invoke(obj, eventArgs);
            };
        }

        /// <summary>
        /// Event to check the status of the Sync.
        /// </summary>
        /// <since_tizen> 7 </since_tizen>
        public event SyncEventHandler SyncResultNotify;
        /// <summary>
        /// Event to report currently available Apps which AppManager has
        /// </summary>
        /// <since_tizen> 7 </since_tizen>
        public event SyncListEventHandler SyncListNotify;
        /// <summary>
        /// Event to check the status of the auto update.
        /// </summary>
        /// <since_tizen> 7 </since_tizen>
        public event AutoUpdateEventHandler AutoUpdateResultNotify;
        /// <summary>
        /// Event to report currently available Apps which AppManager has
        /// </summary>
        /// <since_tizen> 7 </since_tizen>
        public event AutoUpdateListEventHandler AutoUpdateListNotify;

        /// <summary>
        /// Command the application manager to carry out application list sync which is scheduled in application manager.
        /// </summary>
        /// <exception cref="DownLoadableAppException">Thrown when failed to AppSync.</exception>
        /// <remarks>This function only allow to the platform level privileged app.</remarks>
        public void AppSync(IntPtr usedata)
        {
            // The privilege gate comes before any logging or native call.
            if(!AllowUse)
            {
                throw new DownLoadableAppException("Only allowed for platform level privileged app");
            }

            Log.Info(Tag, "Start to AppSync");

            // Both bridge handlers are passed together. The list handler feeds SyncListNotify and
            // the result handler feeds SyncResultNotify. usedata is handed through unchanged and
            // comes back in the event args.
            int result = WASManagerAPI.WASAppSync_0(bridge.synclisthandler, bridge.syncResulthandler, usedata);

            // A failed native start does not throw. A failure event is sent through the same
            // result handler instead, so subscribers to SyncResultNotify see every outcome in one
            // place.
            if (result != 0)
            {
                Log.Error(Tag, string.Format("Call appSync fail, res {0}",result));
                // This fakes a sync-failed callback with an empty store ID, zero progress and
                // ErrSyncReturnFalse, and passes the caller's usedata. Handlers must accept an
                // empty StoreId on this path.
                bridge.syncResulthandler("", CallBackType.WAS_EVENT_APP_SYNC_FAILED, 0, (int)ErrorCodeEnum.ErrSyncReturnFalse, usedata);
            }
            else
            {
                Log.Info(Tag, "Call appSync successfully");
            }
        }

        /// <summary>
        /// Status of the Sync.
        /// </summary>
        /// <since_tizen> 7 </since_tizen>
        public enum ErrorCodeEnum : uint
        {
            /// <summary>
            /// No error
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            ErrNone = 0,
            /// <summary>
            /// Mount failed
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            ErrMount = 10,
            /// <summary>
            /// Unmount failed
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            ErrUMount = 11,
            /// <summary>
            /// Copy failed
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            ErrCopy = 12,
            /// <summary>
            /// Move failed
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            ErrMove = 13,
            /// <summary>
            /// Remove failed
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            ErrRemove = 14,
            /// <summary>
            /// Invalid Input parameter
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            ErrInputParameter = 15,
            /// <summary>
            /// File does not exist
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            ErrFileNotExist = 16,
            /// <summary>
            /// Possible reason is directory authority problem
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            ErrDirNotExist = 17,
            /// <summary>
            /// Creating of directory failed
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            ErrCreateDir = 18,
            /// <summary>
            /// Creating of file failed
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            ErrCreateFile = 19,
            /// <summary>
            /// File unzip failed
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            ErrUnzipFile = 20,
            /// <summary>
            /// File IO failed
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            ErrIO = 21,
            /// <summary>
            /// Device token is empty
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            ErrAtokenEmpty = 23,

	    /// <summary>
            /// Please check if Application ID is right
            /// </summary>
            /// <since_tizen> 8 </since_tizen>
            ErrNotSupport = 27,
            /// <summary>
            /// Http request failed, Reason : timeout, Connection failed, ...
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            ErrOpenAPIRequestAppDLDInfo = 52,
            /// <summary>
            /// open api app request by run title failed
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            ErrOpenAPIReqestAppIDByRuntitle = 53,
            /// <summary>
            /// Icon url is empty, This application is a wrong application. Please check ApplicationID
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            ErrOpenAPIAckIconUrlEmpty = 55,
            /// <summary>
            /// Application file url is empty, This application is a wrong application.
            /// Please check ApplicationID
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            ErrOpenAPIAckAppUrlEmpty = 56,
            /// <summary>
            /// LicenseUrl Empty, This application is a wrong application. Please check ApplicationID
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            ErrOpenAPIAckLicenseEmpty = 57,
            /// <summary>
            /// Checksum Empty, Please check network status and retry.
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            ErrOpenAPIAckChecksumEmpty = 58,
            /// <summary>
            /// Country Not Supported, Please retry after check network status and server
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            ErrOpenAPIAckCountryNotSupport = 59,
            /// <summary>
            /// Receive ACK Format Error, Please retry after check network status and server
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            ErrOPenAPIAckFormat = 60,
            /// <summary>
            /// Icon Format Incorrect, This application is a wrong application.
            /// Please check ApplicationID
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            ErrOPenAPIIconFormat = 61,
            /// <summary>
            /// Request error on RequestAppSupportedInfo
            /// </summary>
            /// <since_tizen> 8 </since_tizen>
            ErrOPenAPIREQRequestAppSupportedInfo = 71,
            /// <summary>
            /// ACK error on RequestAppSupportedInfo
            /// </summary>
            /// <since_tizen> 8 </since_tizen>
            ErrOPenAPIACKRequestAppSupportedInfo = 72,

            /// <summary>
            /// Downloading list Icon file failed.
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            ErrDownloadPanelIcon = 100,
            /// <summary>
            /// Downloading list Icon file failed.
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            ErrDownloadFirstscreenIcon = 101,
            /// <summary>
            /// Download app failed.
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            ErrDownloadApp = 102,
            /// <summary>
            /// Download cancel. It happens when user cancels the downloading app or download task object has been removed
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            ErrDownloadCanceled = 103,

            /// <summary>
            /// Application package type is incorrect
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            ErrAppPkgTypeNotSupport = 110,
            /// <summary>
            /// The application package type is not supported in USB Install. Please check package type.
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            ErrAppNotSupportUsbInstall = 111,
            /// <summary>
            /// Does not exist available directory for app install in USB path. Possible reason might be; 1) application folder is not correct, 2) .wgt file are not existed in the folder, 3)directory has no read authority
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            ErrInvalidUsbDir = 112,
            /// <summary>
            /// The package checksum is invalid. When install/update, packages should be authenticated. Please check if origin package has correct checksum
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            ErrInvalidChecksum = 113,
            /// <summary>
            /// The application is installing now; press install, update or uninstall button before install is finished
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            ErrAppIsInstalling = 114,
            /// <summary>
            /// Not enough memory space to install the application
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            ErrDiskSpaceNotEnough = 116,
            /// <summary>
            /// The version of downloaded app version number is same as already installed app version number
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            ErrAppVersionNotChanged = 117,
            /// <summary>
            /// To install has failed
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            ErrInstallAppFailedByPkgmgr = 118,
            /// <summary>
            /// To validate app package has failed
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            ErrInvalidAppPackage = 119,
            /// <summary>
            /// saving app information data failed
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            ErrSaveAppInfo = 120,
            /// <summary>
            /// The application is not removable. The application may have REMOVABLE=false in XML file.
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            ErrAppNotRemovable = 131,
            /// <summary>
            /// The application is not installed
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            ErrAppIsNotInstalled = 132,
            /// <summary>
            /// Network connection failed
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            ErrAppSyncNetworkError = 200,
            /// <summary>
            /// AppSync for one of uninstalled app has failed. The reason for it may be web runtime error. Please relaunching app would help
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            ErrAppSyncSmarthubReset = 201,
            /// <summary>
            /// Running app sync thread has failed
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            ErrAppSyncCreateThreadError = 202,
            /// <summary>
            /// The application is not installed
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            ErrAppSyncAtokenError = 203,
            /// <summary>
            /// Request of multiple app information has failed
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            ErrAppSyncRequestMultiInfoError = 204,
            /// <summary>
            /// The error happens while getting application manage DB status. The reason for it may be context is not correctly ready or not initialized
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            ErrAppSyncGetDBStatusError = 205,
            /// <summary>
            /// The error happens while app sync scheduler is maybe not prepared till previous schedule is not finished. To solve this, please try to schedule app sync again after previous AppSync sequence is done
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            ErrAppSyncEnvrionmentNotReady = 206,
            /// <summary>
            /// Should not happen, App update popup are not showed for the cases of 1) App is currently downloading 2) App update is based on user selecting and has not selected
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            ErrAppSyncAllAppFailedInstall = 207,
            /// <summary>
            /// To carry out Restore of one app, network connection failed
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            ErrRMRestoreNetworkError = 210,
            /// <summary>
            /// To install one app has failed while running restore app sync
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            ErrRMRestoreInstallFailed = 211,
            /// <summary>
            /// Restoring already running. If it's not correct, please retry later
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            ErrRMRestoreAlreadyDoing = 212,
            /// <summary>
            /// Cannot restore by unknown reason
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            ErrRMRestoreOthers = 213,
            /// <summary>
            /// Syncing is not ready status, please retry later
            /// </summary>
            /// <since_tizen> 8 </since_tizen>
            ErrRMRestoreSyncEnvironmentIsNotReady = 214,
            /// <summary>
            /// To generate DRM license request has failed
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            ErrAppDRMGenerateLicenseRequest = 300,
            /// <summary>
            /// To install DRM license file has failed
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            ErrAppDRMInstallLicenseFile = 301,
            /// <summary>
            /// To install DRM license file has failed
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            ErrActiveWebApp = 314,
            /// <summary>
            /// To convert uninstall to install by remove was failed
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            ErrDeactiveWebApp = 315,
            /// <summary>
            /// Initialization of pkgmgr has failed
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            ErrPkgmgrNewClient = 330,
            /// <summary>
            /// A Request to pkgmgr to install on Internal storage has failed
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            ErrPkgmgrRequestInstallInTV = 331,
            /// <summary>
            /// A Reqeust to pkgmgr to install on USB has failed
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            ErrPkgmgrRequestInstallInUSB = 332,
            /// <summary>
            /// A Request to pkgmgr to unintall has failed
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            ErrPkgmgrRequestUninstall = 333,
            /// <summary>
	    /// failed to sync app. Check error message with cmd(cat /var/log/messages | grep AppWebsvc)
            /// </summary>
            /// <since_tizen> 8 </since_tizen>
            ErrSyncReturnFalse = 400
        }

        /// <summary>
        /// Event call back type. Meaning result of internal operation.
        /// </summary>
        /// <since_tizen> 7 </since_tizen>
        public enum CallBackEventType : uint
        {
            /// <summary>
            /// Install start
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            WAS_EVENT_INSTALL_START = 100,
            /// <summary>
            /// In download progress notification
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            WAS_EVENT_DOWNLOAD_PROGRESS = 101,
            /// <summary>
            /// Download success
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            WAS_EVENT_DOWNLOAD_SUCCESS = 102,
            /// <summary>
            /// Download fail
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            WAS_EVENT_DOWNLOAD_FAILED = 103,
            /// <summary>
            /// Download cancel
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            WAS_EVENT_DOWNLOAD_CANCELED = 104,
            /// <summary>
            /// In install progress notification
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            WAS_EVENT_INSTALL_PROGRESS = 109,
            /// <summary>
            /// Install success
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            WAS_EVENT_INSTALL_SUCCESS = 110,
            /// <summary>
            /// Install fail
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            WAS_EVENT_INSTALL_FALIED = 111,
            /// <summary>
            /// Uninstall start
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            WAS_EVENT_UNINSTALL_START = 120,
            /// <summary>
            /// In uninstall progress notification
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            WAS_EVENT_UNINSTALL_PROGRESS = 121,
            /// <summary>
            /// Uninstall success
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            WAS_EVENT_UNINSTALL_SUCCESS = 122,
            /// <summary>
            /// Uninstall success
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            WAS_EVENT_UNINSTALL_FAILED = 123,
            /// <summary>
            /// Cancel Download Success. Only when cancel downloading will be ACK
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            WAS_EVENT_DOWNLOAD_CANCELED_SUCCESS = 130,
            /// <summary>
            /// Cancel Download Fail. Only when cancel downloading will be ACK
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            WAS_EVENT_DOWNLOAD_CANCELED_FAILED = 131,
            /// <summary>
            /// Multiple uninstall start
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            WAS_EVENT_MULTI_UNINSTALL_START = 140,
            /// <summary>
            /// In Multiple uninstall progress notification
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            WAS_EVENT_MULTI_UNINSTALL_PROGRESS = 141,
            /// <summary>
            /// Multiple uninstall canceled
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            WAS_EVENT_MULTI_UNINSTALL_CANCELED = 142,
            /// <summary>
            /// Multiple uninstall completes to operate all requests
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            WAS_EVENT_MULTI_UNINSTALL_COMPLETE = 143,
            /// <summary>
            /// Cancel Multiple Uninstall Success.
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            WAS_EVENT_CANCEL_MULTI_UNINSTALL_COMPLETE = 144,
            /// <summary>
            /// builtin app reset start
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            WAS_EVENT_BUILTIN_APP_SERVICE_RESET_START = 500,
            /// <summary>
            /// builtin app reset processing
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            WAS_EVENT_BUILTIN_APP_SERVICE_RESET_PROGRESS = 501,
            /// <summary>
            /// builtin app reset end
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            WAS_EVENT_BUILTIN_APP_SERVICE_RESET_END = 502,
            // The names 060's package installer uses.
            InstallProgress = WAS_EVENT_INSTALL_PROGRESS,
            InstallCompleted = WAS_EVENT_INSTALL_SUCCESS,
            InstallFailed = WAS_EVENT_INSTALL_FALIED,
            InstallCancel = WAS_EVENT_DOWNLOAD_CANCELED,
            DownloadProgress = WAS_EVENT_DOWNLOAD_PROGRESS,
            // Names of the same events used by the app info viewer (001).
            Type_Install_Start = WAS_EVENT_INSTALL_START,
            Type_Download_Success = WAS_EVENT_DOWNLOAD_SUCCESS,
            Type_Download_Failed = WAS_EVENT_DOWNLOAD_FAILED,
            Type_Install_Success = WAS_EVENT_INSTALL_SUCCESS,
            Type_Install_Failed = WAS_EVENT_INSTALL_FALIED,
            Type_Uninstall_Start = WAS_EVENT_UNINSTALL_START,
            Type_Uninstall_Success = WAS_EVENT_UNINSTALL_SUCCESS
            ,
            // Names 029's installer and install progress use; BLOCKED/ASKUSER/SIZEINFO/PAUSE/DONE are events of their own.
            START = WAS_EVENT_INSTALL_START,
            PROGRESS = WAS_EVENT_INSTALL_PROGRESS,
            FINISHED = WAS_EVENT_INSTALL_SUCCESS,
            INSTALL_ERROR = WAS_EVENT_INSTALL_FALIED,
            CANCEL = WAS_EVENT_DOWNLOAD_CANCELED,
            DOWNLOADING = WAS_EVENT_DOWNLOAD_PROGRESS,
            DOWNLOAD_FAILED = WAS_EVENT_DOWNLOAD_FAILED,
            INSTALLING_FAILED = WAS_EVENT_INSTALL_FALIED,
            INSTALLING_SUCCESS = WAS_EVENT_INSTALL_SUCCESS,
            BLOCKED = 600,
            ASKUSER = 601,
            SIZEINFO = 602,
            PAUSE = 603,
            DONE = 604,
            // Names of the same events used by CoBA Core's app sync (061).
            DaInstallStart = WAS_EVENT_INSTALL_START,
            DaDownloadProgress = WAS_EVENT_DOWNLOAD_PROGRESS,
            DaDownloadSuccess = WAS_EVENT_DOWNLOAD_SUCCESS,
            DaDownloadFail = WAS_EVENT_DOWNLOAD_FAILED,
            DaDownloadCancel = WAS_EVENT_DOWNLOAD_CANCELED,
            DaInstallProgress = WAS_EVENT_INSTALL_PROGRESS,
            DaInstallSuccess = WAS_EVENT_INSTALL_SUCCESS,
            DaInstallFail = WAS_EVENT_INSTALL_FALIED,
            // Names the settings menu (033) uses for the built-in app reset.
            BUILTIN_APP_RESET_START = WAS_EVENT_BUILTIN_APP_SERVICE_RESET_START,
            BUILTIN_APP_SERVICE_RESET_PROGRESS = WAS_EVENT_BUILTIN_APP_SERVICE_RESET_PROGRESS,
            BUILTIN_APP_SERVICE_RESET_SUCCESS = WAS_EVENT_BUILTIN_APP_SERVICE_RESET_END,
        }

        /// <summary>
        /// Event type determining the Status of Sync.
        /// </summary>
        /// <since_tizen> 7 </since_tizen>
        public enum SyncResult
        {
            /// <summary>
            /// These values are the managed result codes the bridge reports in SyncResultEventArgs.
            /// Their numbers differ from CallBackEventType, so the two enums cannot be cast into
            /// each other.
            /// </summary>
            SyncSuccess = 0,
            SyncInstallStart = 1,
            SyncDownloadProgress = 2,
            SyncDownloadSuccess = 3,
            SyncDownloadFail = 4,
            SyncDownloadCancel = 5,
            SyncInstallProgress = 6,
            SyncInstallSuccess = 7,
            SyncInstallFail = 8,
            SyncUnInstallStart = 9,
            SyncUnInstallProgress = 10,
            SyncUnInstallSuccess = 11,
            SyncUnInstallFail = 12,
            SyncUninstallComplete = 13,
            SyncInstallComplete = 14,
            SyncFail = 15,
            SyncProgress = 16,
            // Names used by the app info viewer (001): SyncDone is the per-app success; the others are
            // results of the service that the bridge does not report.
            SyncDone = SyncSuccess,
            ScanFailed = 17,
            SyncByApp = 18,
            NotSupportByBIU = 19,
            InvalidArgument = 20,
            NotAvailableInProgressByAutoUpdate = 21,
            // Per-app names used by CoBA Core's app sync (061): Stop is the app's install success.
            Start = SyncInstallStart,
            Transfer = SyncDownloadProgress,
            ErrorDownloadFail = SyncDownloadFail,
            ErrorInstallFail = SyncInstallFail,
            Stop = SyncInstallSuccess,
        }

        /// <summary>
        /// Event type determining the Status of Auto Update.
        /// </summary>
        /// <since_tizen> 7 </since_tizen>
        public enum AutoUpdateResult
        {
            /// <summary>
            /// The numbering starts at InstallStart = 0 here, while SyncResult starts at
            /// SyncSuccess = 0. The two are not interchangeable even where the names match.
            /// </summary>
            InstallStart = 0,
            DownloadProgress = 1,
            DownloadSuccess = 2,
            DownloadFailed = 3,
            DownloadCanceled = 4,
            InstallProgress = 5,
            InstallSuccess = 6,
            InstallFailed = 7,
            InstallCompleted = 8,
            Success = 9,
            Fail = 10,
            // Names used by the app info viewer (001): Failed is Fail; the others are results of the
            // service that the bridge does not report.
            Failed = Fail,
            AlreadyUpToDate = 11,
            InvalidArgument = 12
        }

        /// <summary>
        /// application sync status
        /// </summary>
        /// <since_tizen> 7 </since_tizen>
        public enum AutoUpdateStatus
        {
            /// <summary>
            /// The order gives the values 0 to 4. GetAppAutoUpdateStatus casts the native status to
            /// this enum by number, so the order must match the native enum.
            /// </summary>
            Init,
            Start,
            Complete,
            Fail_Other,
            Fail_Memory_Full
        }

        /// <summary>
        /// Installation install event handler
        /// </summary>
        /// <param name="storeId">Application store ID</param>
        /// <param name="type">Event type determining the Status of install.</param>
        /// <param name="progress">Progress denotes percentage done</param>
        /// <param name="errorcode">Error code, it's valid when status is failed, otherwise it's ErrorCode_NONE.</param>
        /// <param name="userData">User data which is specified in the InstallApp</param>
        public delegate void InstallEventHandler(string storeId, CallBackEventType type, int progress, ErrorCodeEnum errorcode, IntPtr userData);

        /// <summary>
        /// Memory need for Operation parameters
        /// </summary>
        /// <since_tizen> 7 </since_tizen>
        public enum NeedMemoryType : uint
        {
            /// <summary>
            /// Application install memory need
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            AppSync = 0,
            /// <summary>
            /// Application auto update memory need
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            AppAutoUpdate = 1,
            /// <summary>
            /// Application manual update memory need
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            AppManualUpdate = 2,
            /// <summary>
            /// Game auto update memory need
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            GameAutoUpdate = 3,
            /// <summary>
            /// Game manual update memory need
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            GameManualUpdate = 4,
        }

        /// <summary>
        /// User Debug information parameters
        /// </summary>
        /// <since_tizen> 7 </since_tizen>
        public class DebugInfo
        {
            /// <summary>
            /// Application detail information table status.
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            public string AppsDBStatus { get; internal set; }
            /// <summary>
            /// Http connection status.It is determined whether http connection(networks) is available or not.
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            public string NetworkStatus { get; internal set; }
            /// <summary>
            /// Time checker infomation table status.It is determined whether time checker infomation table is changed or not.
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            public string HubsiteStatus { get; internal set; }
            /// <summary>
            /// Sync schedule status message
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            public string SyncStatus { get; internal set; }
            /// <summary>
            /// Server type
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            public string ServerType { get; internal set; }
            /// <summary>
            /// Device unaity
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            public string Duid { get; internal set; }
            /// <summary>
            /// Device Location
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            public string Country { get; internal set; }
            /// <summary>
            /// Device model ID
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            public string ModelId { get; internal set; }
            /// <summary>
            /// Device MAC
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            public string Mac { get; internal set; }
            /// <summary>
            /// Device firmware version
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            public string FirmwareVer { get; internal set; }
            /// <summary>
            /// Device SEF version
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            public string SefVer { get; internal set; }
            /// <summary>
            /// Device WP base line
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            public string WPBaseline { get; internal set; }
            /// <summary>
            /// Device Local time
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            public string LocalTime { get; internal set; }
            /// <summary>
            /// Device product type
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            public string ProductType { get; internal set; }
            /// <summary>
            /// Device category type
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            public string CategoryType { get; internal set; }
            /// <summary>
            /// Device Chipset information
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            public string ChipInfo { get; internal set; }
            /// <summary>
            /// Device lineup model
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            public string Lineup { get; internal set; }
            /// <summary>
            /// Device local setting information
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            public string LocalSet { get; internal set; }
            /// <summary>
            /// Web application engine database information
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            public string WebRunTimeDataBase { get; internal set; }
            /// <summary>
            /// Web application execution fail status information
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            public string WebAppLaunchFail { get; internal set; }

            /// <summary>
            /// This constructor is internal and only fed from the native debug struct. It checks
            /// the privilege again itself, so a DebugInfo cannot be built without the platform
            /// privilege even from inside the assembly.
            /// </summary>
            internal DebugInfo(WASManagerAPI.was_debug_info_s tinfo)
            {
                if (!PrivilegeUtil.IsAllowedStatic("http://developer.quavilor.com/privilege/was.platform"))
                {
                    throw new DownLoadableAppException("Only allowed for platform level privileged app");
                }

                // Each field is copied as is from the native struct. No value is parsed or
                // validated here, so an empty or missing field shows up as whatever the marshaller
                // produced.
                AppsDBStatus = tinfo.apps_db_status;
                NetworkStatus = tinfo.networks_status;
                HubsiteStatus = tinfo.hubsite_status;
                SyncStatus = tinfo.sync_status;
                ServerType = tinfo.server_type;
                Duid = tinfo.duid;
                Country = tinfo.country;
                ModelId = tinfo.model_id;
                Mac = tinfo.mac_addr;
                FirmwareVer = tinfo.firmware_version;
                SefVer = tinfo.sef_version;
                WPBaseline = tinfo.wp_baseline;
                LocalTime = tinfo.local_time;
                ProductType = tinfo.product_type;
                CategoryType = tinfo.category_type;
                ChipInfo = tinfo.chip_info;
                Lineup = tinfo.lineup_model;
                LocalSet = tinfo.local_set;
                WebRunTimeDataBase = tinfo.wrt_db;
                WebAppLaunchFail = tinfo.webapp_launchfail;
            }
        }

        /// <summary>
        /// Device Need Memory
        /// </summary>
        /// <since_tizen> 7 </since_tizen>
        public class DeviceNeedMemory
        {
            /// <summary>
            /// The prefix of target device paths to store the application
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            public string DevicePath { get; internal set; }
            /// <summary>
            /// Application size to store in the specified device
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            public string NeedMemory { get; internal set; }

            /// <summary>
            /// This constructor has no privilege check. It is only reached from
            /// GetDeviceNeedMemoryForOperation, which checks AllowUse first.
            /// </summary>
            internal DeviceNeedMemory(WASManagerAPI.was_device_need_memory_s memory)
            {
                // NeedMemory stays a string just as the native struct gives it. It is not
                // converted to a number.
                DevicePath = memory.device_path;
                NeedMemory = memory.need_memory;
            }
        }

        /// <summary>
        /// Check Application Install Status
        /// </summary>
        /// <since_tizen> 7 </since_tizen>
        public enum AppInstallStatusEnum : uint
        {
            /// <summary>
            /// request is being processed
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            AppStatusWillBeInstalled = 0,
            /// <summary>
            /// other reason
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            AppStatusOthers = 1
        }

        /// <summary>
        /// Delegate for willInstallApp notification.
        /// </summary>
        /// <param name="storeId">Application store ID</param>
        /// <param name="status">status of storeId </param>
        /// <param name="userData">User data which is specified in the requestAppInstallStatus.</param>
        /// <since_tizen> 7 </since_tizen>
        public delegate void AppInstallStatusHandler(string storeId, AppInstallStatusEnum status, IntPtr userData);

        /// <summary>
        /// Application package size info
        /// </summary>
        /// <since_tizen> 7 </since_tizen>
        public class AppPackageSizeInfo
        {
            /// <summary>
            /// The app (web application) package size
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            public long AppSize { get; internal set; }
            /// <summary>
            /// The app (web application) data size
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            public long DataSize { get; internal set; }
            /// <summary>
            /// The app (web application) cache size
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            public long CacheSize { get; internal set; }

            /// <summary>
            /// The privilege is checked again here, as in DebugInfo, before any size is exposed.
            /// </summary>
            internal AppPackageSizeInfo(WASManagerAPI.was_app_package_size_info_s size)
            {
                if (!PrivilegeUtil.IsAllowedStatic("http://developer.quavilor.com/privilege/was.platform"))
                {
                    throw new DownLoadableAppException("Only allowed for platform level privileged app");
                }

                // The sizes are copied directly with no unit conversion. Per the method summary,
                // callers should not treat them as byte counts.
                AppSize = size.app_size;
                DataSize = size.data_size;
                CacheSize = size.cache_size;
            }
        }

        /// <summary>
        /// request of remove app user data
        /// </summary>
        /// <since_tizen> 7 </since_tizen>
        /// <param name="storeId">Application store ID</param>
        /// <param name="result">Whether delete is successful or not (0/-1)</param>
        /// <param name="userData">User data which is specified in the requestRemoveAppUserData</param>
        public delegate void RequestRemoveAppUserDataHandler(string storeId, int result, IntPtr userData);

        /// <summary>
        /// delegate for requestStoreidByRuntitle
        /// </summary>
        /// <param name="storeId">This is the store id requested by requestAppidByRuntitle.</param>
        /// <param name="appStatus">This is the application status of the application with store id specified through app:Appid.
        /// It can have one of the following values,
        /// AppStatus_INSTALLED - Application with the store id given is already installed.
        /// AppStatus_NOT_INSTALLED - Application with store id given is not installed.
        /// AppStatus_NOT_CONFIRMED - There are no records in the Database.
        /// AppStatus_NOT_SUPPORT - Application is not present(Which means it is not supported in the country).
        /// </param>
        /// <param name="eTag">Tag will be passed, ot the input requestuest.Tag is a input string format.
        /// This is a device unique or base unique serial number used to identify the correctness of getAppidByRuntitle. It can be device id.
        /// </param>
        /// <param name="userData">User data which is specified in the requestAppidByRuntitle.</param>
        public delegate void RequestStoreidHandler(string storeId, AppManager.AppStatus appStatus, string eTag, IntPtr userData);

        /// <summary>
        /// Enumeration for the application status.
        /// </summary>
        /// <since_tizen> 7 </since_tizen>
        public enum AppStatus : uint
        {
            /// <summary>
            /// Application with the store id given is already installed.
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            AppInstalled = 0,
            /// <summary>
            /// Application with store id given is not installed.
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            AppNotInstalled = 1,
            /// <summary>
            /// There are no records in the Database.
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            AppNotConfimred = 2,
            /// <summary>
            /// Application is not present(Which means it is not supported in the country).
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            AppNotSupport = 3,
            // 009: the store server could not answer.
            SERVER_ERROR = 4,
        }

        /// <summary>
        /// sync status of app, for sync, register app sync delegate to check response
        /// </summary>
        /// <since_tizen> 7 </since_tizen>
        public enum AppSyncStatus
        {
            /// <summary>
            /// Has not sent request to device or sync is stopped
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            Init,
            /// <summary>
            /// Application sync progress and sync status can be notified with delegate passed in requestAppSync, requestAutoUpdateApp
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            Start,
            /// <summary>
            /// Application sync complete successfully
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            Complete,
            /// <summary>
            /// Application sync cancel by others
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            FailOther,
            /// <summary>
            /// Application sync cancel by tv memory is full
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            FailMemoryFull
        }

        /// <summary>
        /// request of get android info
        /// </summary>
        /// <since_tizen> 7 </since_tizen>
        /// <param name="errorCode">The error code.</param>
        /// <param name="response">Process response acording to query code requested. 
        /// QUERY_CHECK_APP_EXIST_IN_PLAY(0), QUERY_CHECK_APP_INFO_AND_THUMBNAIL(1), QUERY_CHECK_APP_INFO(2)=>
        /// True/False (in json string format) with "SUCCESS", SUCESS/FAIL/false, true or false with "SUCCESS"
        /// QUERY_GET_THUMBNAIL_FILE_PATH(3) => success, thumbnail file path exist with "SUCCESS"
        /// QUERY_GET_TV2PHONE_APP_INFO(4) => packageName, isOpenLink, openlink with "SUCCESS" or fail with "FAIL" or input schema format error "INVALID_SCHEMA_FORMAT"
        /// QUERY_GET_APP_VERSION_COMPATIBILITY(5) => versionCode, maxOSVersion, minOSVersion with "SUCCESS"
        /// QUERY_SET_THUMBNAIL_FOLDER(11) => Success/Fail or input schema format error "INVALID_SCHEMA_FORMAT"
        /// QUERY_APK_INSTALL(12) => INSTALL
        /// </param>
        /// <param name="userData">User data which is specified in the requestAppSync.</param>
        public delegate void RequestAndroidInfoHandler(ErrorCodeEnum errorCode, string response, IntPtr userData);

        /// <summary>
        /// App support information
        /// </summary>
        /// <since_tizen> 7 </since_tizen>
        public enum AppSupport : uint
        {
            /// <summary>
            /// Application is supported in the country.
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            AppSupported = 0,
            /// <summary>
            /// Application is not supported in the country.
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            AppNotSupported = 1,
            /// <summary>
            /// There is no response from app svr
            /// </summary>
            /// <since_tizen> 7 </since_tizen>
            AppNotConfimred = 2
        }

        /// <summary>
        /// Check App Support result information
        /// </summary>
        /// <since_tizen> 7 </since_tizen>
        /// <param name="storeId">Application store ID</param>
        /// <param name="appStatus">status of storeId</param>
        /// <param name="errorCode">The error code</param>
        /// <param name="userData">User data which is specified in the requestAppSync.</param>
        public delegate void CheckAppSupportHandler(string storeId, AppSupport appStatus, string appVersion, ErrorCodeEnum errorCode, IntPtr userData);

        /// <summary>
        /// Downloadable App Interface. Return 0 is mean function execute successfully, and %i(error code) is mean function is failed.
        /// Preload app Interface for install/uninstall application from external storage(USB), and set auto updateF/W Support.
        /// Install application, application information are written in Vendor Country directory, Move it to Applications directory and installing.
        /// The parameter uses appid and app install type.
        /// </summary>
        /// <since_tizen> 7 </since_tizen>
        public void Install(InstallControl installControl, InstallEventHandler InstallEventNotify)
        {
            // nkey stays 0 if callback registration throws below. Zero is then passed to the
            // native call as the callback key.
            int ret = 0;
            UInt32 nkey = 0;

            // Nothing is registered or built before the privilege check, so a refused caller
            // leaves no callback behind in the bridge.
            if (!AllowUse)
            {
                throw new DownLoadableAppException("Only allowed for platform level privileged app");
            }

            WASManagerAPI.was_app_id_s app = new WASManagerAPI.was_app_id_s();

            app.id = installControl.Id;
            // Only TypeId maps to an app ID. Every other TypeEnum value is sent as a run title.
            if(installControl.type == InstallControl.TypeEnum.TypeId)
            {
                app.type = WASManagerAPI.was_app_id_type_e.WAS_APP_ID;
            }
            else
            {
                app.type = WASManagerAPI.was_app_id_type_e.WAS_APP_RUNTITLE;
            }

            // The callback is registered before the native call, so a progress callback that fires
            // at once can already find its handler by key. The shared lock serialises key
            // allocation across all instances.
            lock (_locker)
            {
                try
                {
                    // The returned key is passed to the native side as the user-data pointer. The
                    // bridge's installhandler gets it back and uses it to find InstallEventNotify
                    // and installControl.UserData.
                    nkey = bridge.StoreInstallCallBack(InstallEventNotify, installControl.UserData,
                                Bridge.TypeInstall.TypeInstallUninstall);
                }
                catch (ArgumentException)
                {
                    // An ArgumentException here means the same callback is already stored. The
                    // request still goes ahead with nkey as it was before the call.
                    Log.Info(Tag, string.Format("callback was already registered with same callback"));
                }
            }

            // PkgPath and InstallPath are passed through unchecked. Progress then arrives
            // asynchronously through installhandler, not through the return value.
            ret = WASManagerAPI.WASInstallWebApp_0(app, installControl.PkgPath, installControl.InstallPath, bridge.installhandler, (IntPtr)nkey);

            // A non-zero result only means the request was not accepted. Later failures arrive as
            // InstallEventHandler callbacks with an ErrorCodeEnum value.
            if (ret != 0)
            {
                Log.Error(Tag, string.Format("id = {0}, PkgPath {1}, InstallPath {2} call install api fail, res {3}",
                        app.id, installControl.PkgPath, installControl.InstallPath, ret));

                // The message includes both paths and the native result, so the failing request
                // can be identified from the exception alone.
                throw new DownLoadableAppException("send install " + app.id + " request to webappservice module fail, install path = " + installControl.InstallPath
                                 + ", pkg path = " + installControl.PkgPath + ", res = " + ret);
            }

            Log.Info(Tag, string.Format("id = {0}, PkgPath {1}, InstallPath {2}, call install api OK",
                        app.id, installControl.PkgPath, installControl.InstallPath));
        }

        /// <summary>
        /// Cancel download applications.
        /// It is used when user press stop/cancel button during downloading applications
        /// </summary>
        /// <since_tizen> 7 </since_tizen>
        public void CancelDownload(InstallControl installControl, InstallEventHandler InstallEventNotify)
        {
            // This uses the same registration and key scheme as Install. The cancel outcome is
            // reported through the callback as the DOWNLOAD_CANCELED_SUCCESS or FAILED events.
            int ret = 0;
            UInt32 nkey = 0;
            if (!AllowUse)
            {
                throw new DownLoadableAppException("Only allowed for platform level privileged app");
            }

            WASManagerAPI.was_app_id_s app = new WASManagerAPI.was_app_id_s();

            app.id = installControl.Id;
            // The ID type is mapped the same way as in Install. Anything that is not TypeId is
            // treated as a run title.
            if(installControl.type == InstallControl.TypeEnum.TypeId)
            {
                app.type = WASManagerAPI.was_app_id_type_e.WAS_APP_ID;
            }
            else
            {
                app.type = WASManagerAPI.was_app_id_type_e.WAS_APP_RUNTITLE;
            }

            lock (_locker)
            {
                try
                {
                    // The callback is registered under the install/uninstall type, so cancel
                    // events reach the handler through the same installhandler path as install
                    // events.
                    nkey = bridge.StoreInstallCallBack(InstallEventNotify, installControl.UserData,
                                Bridge.TypeInstall.TypeInstallUninstall);
                }
                catch (ArgumentException)
                {
                    Log.Info(Tag, string.Format("callback was already registered with same callback"));
                }
            }

            // Only a download in progress can be cancelled by this request. The result comes back
            // through installhandler with the key.
            ret = WASManagerAPI.WASCancelInstallWebApp_0(app, bridge.installhandler, (IntPtr)nkey);

            if (ret != 0)
            {
                Log.Error(Tag, string.Format("id = {0} call cancel download api fail, res = {1}",
                        app.id, ret));

                throw new DownLoadableAppException("Send cancel download " + app.id + " request to webappservice module fail, res = " + ret);
            }
            Log.Info(Tag, string.Format("id = {0} call cancel download api ok",
                        app.id));
        }

        /// <summary>
        /// Uninstall applications regardless of internal or external applications, but under WHITE LIST",
        /// it 's for uninstall applications in the vendor country version",
        /// internal interface is to move directory to temporary directory and uninstall applications.
        /// The parameter uses Appid.
        /// </summary>
        /// <since_tizen> 7 </since_tizen>
        public void Uninstall(InstallControl installControl, InstallEventHandler InstallEventNotify)
        {
            // Registration and ID mapping follow Install. Only the native entry point differs, and
            // it is chosen by IsForced.
            int ret = 0;
            UInt32 nkey = 0;
            if (!AllowUse)
            {
                throw new DownLoadableAppException("Only allowed for platform level privileged app");
            }

            WASManagerAPI.was_app_id_s app = new WASManagerAPI.was_app_id_s();

            app.id = installControl.Id;
            // Any value other than TypeId is sent as a run title.
            if(installControl.type == InstallControl.TypeEnum.TypeId)
            {
                app.type = WASManagerAPI.was_app_id_type_e.WAS_APP_ID;
            }
            else
            {
                app.type = WASManagerAPI.was_app_id_type_e.WAS_APP_RUNTITLE;
            }

            lock (_locker)
            {
                try
                {
                    // The key is registered before either uninstall path, so both paths share the
                    // same callback.
                    nkey = bridge.StoreInstallCallBack(InstallEventNotify, installControl.UserData,
                                Bridge.TypeInstall.TypeInstallUninstall);
                }
                catch (ArgumentException)
                {
                    Log.Info(Tag, string.Format("callback was already registered with same callback"));
                }
            }

            // IsForced selects a separate native entry point. Otherwise both branches report and
            // throw the same way.
            if(installControl.IsForced)
            {
                ret = WASManagerAPI.WASForceUninstallWebApp_0(app, bridge.installhandler, (IntPtr)nkey);
                if (ret != 0)
                {
                    Log.Error(Tag, string.Format("id = {0} call force uninstall api fail, res = {1}",
                            app.id, ret));

                    throw new DownLoadableAppException("Send force uninstall " + app.id + " request to webappservice module fail, res = " + ret);
                }

                Log.Info(Tag, string.Format("id = {0} call force uninstall api ok",
                            app.id));
            }
            else
            {
                // This is the normal uninstall. Refusals such as ErrAppNotRemovable are reported
                // later through the callback, not here.
                ret = WASManagerAPI.WASUninstallWebApp_0(app, bridge.installhandler, (IntPtr)nkey);
                if (ret != 0)
                {
                    Log.Error(Tag, string.Format("id = {0} call uninstall api fail, res = {1}",
                            app.id, ret));

                    throw new DownLoadableAppException("Send uninstall" + app.id + " request to webappservice module fail, res = " + ret);
                }
                Log.Info(Tag, string.Format("id = {0} call uninstall api ok",
                            app.id));
            }
        }

        /// <summary>
        /// Update applications.
        /// Only allow to platform level application.
        /// Update process is same as to install process.
        /// 
        /// </summary>
        /// <since_tizen> 7 </since_tizen>
        public void Update(InstallControl installControl, InstallEventHandler InstallEventNotify)
        {
            // Update takes no package or install path. The native module finds the update source
            // from the app ID alone.
            int ret = 0;
            UInt32 nkey = 0;

            if (!AllowUse)
            {
                throw new DownLoadableAppException("Only allowed for platform level privileged app");
            }

            WASManagerAPI.was_app_id_s app = new WASManagerAPI.was_app_id_s();

            app.id = installControl.Id;
            // The ID type is mapped the same way as in Install.
            if(installControl.type == InstallControl.TypeEnum.TypeId)
            {
                app.type = WASManagerAPI.was_app_id_type_e.WAS_APP_ID;
            }
            else
            {
                app.type = WASManagerAPI.was_app_id_type_e.WAS_APP_RUNTITLE;
            }

            lock (_locker)
            {
                try
                {
                    // The callback is registered as an install/uninstall callback because update
                    // progress uses the same install events.
                    nkey = bridge.StoreInstallCallBack(InstallEventNotify, installControl.UserData,
                                Bridge.TypeInstall.TypeInstallUninstall);
                }
                catch (ArgumentException)
                {
                    Log.Info(Tag, string.Format("callback was already registered with same callback"));
                }
            }

            // The update is accepted asynchronously. Progress and the final result arrive through
            // installhandler.
            ret = WASManagerAPI.WASUpdateWebApp_0(app, bridge.installhandler, (IntPtr)nkey);

            if (ret != 0)
            {
                Log.Error(Tag, string.Format("id = {0} call update api fail, res = {1}",
                        app.id, ret));

                throw new DownLoadableAppException("Send update " + app.id + " request to webappservice module fail, res = " + ret);
            }
            Log.Info(Tag, string.Format("id = {0} call update api ok",
                        app.id));
        }

        /// <summary>
        /// Automatically uninstall
        /// 
        /// 
        /// </summary>
        /// <since_tizen> 7 </since_tizen>
        public void MultiUninstall(string[] storeIds, int count, InstallEventHandler InstallEventNotify, IntPtr UserData)
        {

            // One callback covers the whole batch and is registered under the multi type. Per-app
            // results arrive as the MULTI_UNINSTALL events.
            int ret = 0;
            UInt32 nkey = 0;
            if (!AllowUse)
            {
                throw new DownLoadableAppException("Only allowed for platform level privileged app");
            }
            lock (_locker)
            {
                try
                {
                    // The multi type marks this entry so the bridge can handle batch events
                    // separately from single-app events.
                    nkey = bridge.StoreInstallCallBack(InstallEventNotify, UserData,
                                Bridge.TypeInstall.TypeMultiInstallUninstall);
                }
                catch (ArgumentException)
                {
                    Log.Info(Tag, string.Format("callback was already registered with same callback"));
                }
            }

            // count is passed separately from storeIds.Length. The native side trusts count, so it
            // must not exceed the array length.
            ret = WASManagerAPI.WASMultiUninstallWebApp_0(storeIds, count, bridge.installhandler, (IntPtr)nkey);
            if (ret != 0)
            {
                Log.Error(Tag, string.Format("Call multi uninstall api fail, storeids = {0}, res = {1}",
                        storeIds, ret));

                // storeIds is an array, so concatenating it puts the array type name into the
                // message, not the IDs.
                throw new DownLoadableAppException("Send multi uninstall " + storeIds + " request to webappservice module fail, res = " + ret);
            }

            Log.Info(Tag, string.Format("Call multi uninstall api ok"));
        }

        /// <summary>
        /// Cancel to uninstall the applications.
        /// </summary>
        /// <since_tizen> 7 </since_tizen>
        public void CancelMultiUninstall(InstallEventHandler InstallEventNotify, IntPtr UserData)
        {
            // The cancel gets its own key, so the cancel result goes to this handler and not to
            // the one given to MultiUninstall.
            int ret = 0;
            UInt32 nkey = 0;
            if (!AllowUse)
            {
                throw new DownLoadableAppException("Only allowed for platform level privileged app");
            }
            lock (_locker)
            {
                try
                {
                    nkey = bridge.StoreInstallCallBack(InstallEventNotify, UserData,
                                Bridge.TypeInstall.TypeMultiInstallUninstall);
                }
                catch (ArgumentException)
                {
                    Log.Info(Tag, string.Format("callback was already registered with same callback"));
                }
            }

            // No store IDs are given. The cancel applies to whatever multi-uninstall the native
            // module is running.
            ret = WASManagerAPI.WASCancelMultiUninstallWebApp_0(bridge.installhandler, (IntPtr)nkey);
            if (ret != 0)
            {
                Log.Error(Tag, string.Format("Call cancel multi uninstall api fail, res {0}",
                        ret));

                throw new DownLoadableAppException("Send cancel multi uninstall request to webappservice module fail, res = " + ret);
            }

            Log.Info(Tag, string.Format("Call cancel multi uninstall api ok"));
        }

        /// <summary>
        /// Only monitor result of install
        /// </summary>
        /// <since_tizen> 7 </since_tizen>
        public void MonitorInstall(InstallControl installControl, InstallEventHandler InstallEventNotify)
        {
            // Monitoring only attaches a callback to an install that may already be running.
            // Nothing is started here.
            int ret = 0;
            UInt32 nkey = 0;

            if (!AllowUse)
            {
                throw new DownLoadableAppException("Only allowed for platform level privileged app");
            }

            WASManagerAPI.was_app_id_s app = new WASManagerAPI.was_app_id_s();
            app.id = installControl.Id;
            if (installControl.type == InstallControl.TypeEnum.TypeId)
            {
                app.type = WASManagerAPI.was_app_id_type_e.WAS_APP_ID;
            }
            else
            {
                app.type = WASManagerAPI.was_app_id_type_e.WAS_APP_RUNTITLE;
            }

            lock (_locker)
            {
                try
                {
                    // The monitor type lets the bridge tell this entry apart from callbacks that
                    // own a request.
                    nkey = bridge.StoreInstallCallBack(InstallEventNotify, installControl.UserData,
                                Bridge.TypeInstall.TypeMonitor);
                }
                catch (ArgumentException)
                {
                    Log.Info(Tag, string.Format("callback was already registered with same callback"));
                }
            }

            // Install events for this app are forwarded to installhandler with the monitor key
            // until CancelMonitorInstall.
            ret = WASManagerAPI.WASMonitorWebAppInstallStatus_0(app, bridge.installhandler, (IntPtr)nkey);

            if (ret != 0)
            {
                Log.Error(Tag, string.Format("id {0} call monitor install api fail, res {1}",
                        app.id, ret));

                throw new DownLoadableAppException("Send monitor install " + app.id + " request to webappservice module fail, res = " + ret);
            }

            Log.Info(Tag, string.Format("id {0} call monitor install api ok",
                        app.id));
        }

        /// <summary>
        /// Only cancel monitor result of install
        /// </summary>
        /// <since_tizen> 7 </since_tizen>
        public void CancelMonitorInstall(InstallControl installControl)
        {
            // Unlike MonitorInstall, nothing is registered or removed in the bridge here. Only the
            // native monitoring is stopped.
            if (!AllowUse)
            {
                throw new DownLoadableAppException("Only allowed for platform level privileged app");
            }

            WASManagerAPI.was_app_id_s app = new WASManagerAPI.was_app_id_s();
            int ret = 0;

            app.id = installControl.Id;
            if (installControl.type == InstallControl.TypeEnum.TypeId)
            {
                app.type = WASManagerAPI.was_app_id_type_e.WAS_APP_ID;
            }
            else
            {
                app.type = WASManagerAPI.was_app_id_type_e.WAS_APP_RUNTITLE;
            }

            // The native call only needs the app ID and its type to find the monitor to stop.
            ret = WASManagerAPI.WASUnmonitorWebAppInstallStatus_0(app);

            if (ret != 0)
            {
                Log.Error(Tag, string.Format("id {0} call cancel monitor install api fail, res {1}",
                        app.id, ret));

                throw new DownLoadableAppException("Send cancel monitor install " + app.id + " request to webappservice module fail, res = " + ret);
            }

            Log.Info(Tag, string.Format("id {0} call cancel monitor install api ok",
                        app.id));

        }

        /// <summary>
        /// installing app information
        /// </summary>
        /// <since_tizen> 7 </since_tizen>
        public List<InstallingApp> GetInstallingApps()
        {
            // The list is created before the privilege check, but it is only returned after a
            // successful native call.
            List<InstallingApp> appsInfoList = new List<InstallingApp>();

            if (!AllowUse)
            {
                throw new DownLoadableAppException("Only allowed for platform level privileged app");
            }

            int out_Size = 0;
            IntPtr outInfo = IntPtr.Zero;
            // This is the stride used to walk the native array. It must equal the native element
            // size. For example, with a size of 24, entries are read at base, base+24 and base+48.
            long structSize = Marshal.SizeOf<WASManagerAPI.was_installing_app_s>();
            int ret = 0;

            // The native side allocates the array and passes ownership to this method, which frees
            // it below with libc free.
            ret = WASManagerAPI.WASGetInstallingApps_0(out outInfo, out out_Size);

            if (ret != 0)
            {
                // Reset before throwing. The caller never sees this value because the exception is
                // thrown.
                out_Size = 0;
                Log.Error(Tag, string.Format("Call get installing api fail, res {0}", ret));

                throw new DownLoadableAppException("Send get installing app request to webappservice module fail, res = " + ret);
            }

            Log.Info(Tag, string.Format("Call get installing api ok, struct size {0}, installing app count {1}",
                        structSize, out_Size));

            // The start of the block is kept because outInfo moves forward while reading. Only the
            // original address may be passed to free.
            IntPtr buffer = outInfo;

            for (int i = 0; i < out_Size; i++)
            {
                // A null array with a positive count stops the loop. The apps read so far are
                // still returned and the count mismatch is logged.
                if (IntPtr.Zero != outInfo)
                {
                    // PtrToStructure copies the fields, strings included, into managed values.
                    // This is what makes it possible to free the native block after the loop.
                    WASManagerAPI.was_installing_app_s installinfo = Marshal.PtrToStructure<WASManagerAPI.was_installing_app_s>(outInfo);

                    InstallingApp appInfo = new InstallingApp();

                    appInfo.Id = installinfo.app_id;
                    appInfo.Title = installinfo.app_title;
                    // A non-zero native flag means true, and zero means false.
                    appInfo.IsHiddenInstall = Convert.ToBoolean(installinfo.is_hidden_install);

                    appsInfoList.Add(appInfo);
                    // Moves to the next element by the struct stride, using 64-bit arithmetic so
                    // the address is not truncated.
                    outInfo = new IntPtr(outInfo.ToInt64() + structSize);
                }
                else
                {
                    Log.Error(Tag, "installing applist is NULL, count " + out_Size);
                    break;
                }
            }

            // Freed only when the native side returned memory. An empty result with a null pointer
            // skips the free.
            if (buffer != IntPtr.Zero)
            {
                Interop.Libc.Free(buffer);
            }

            Log.Info(Tag, string.Format("Call get installing api out, out count from was module {0}, installing apps list count {1}",
                        out_Size, appsInfoList.Count));
            return appsInfoList;
        }

        /// <summary>
        /// Get need Memory for each operation.
        /// </summary>
        /// <since_tizen> 7 </since_tizen>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("GetDeviceNeedMemoryForOperation is deprecated, Please use GetDeviceNeedMemoryForOperation(NeedMemoryType type, out List<DeviceNeedMemory> memoryList, out int deviceCount) instead.")]
        public void GetDeviceNeedMemoryForOperation(NeedMemoryType type, out int size)
        {
            // This overload keeps only the count output of the native call and drops the
            // per-device list. The value put into size is the number of devices, not a memory
            // amount.
            if (!AllowUse)
            {
                throw new DownLoadableAppException("Only allowed for platform level privileged app");
            }

            // The cast is by number, so NeedMemoryType values 0 to 4 must match the native
            // operation enum.
            WASManagerAPI.was_apps_operation_type_e types = (WASManagerAPI.was_apps_operation_type_e)type;

            IntPtr outInfo = new IntPtr();

            Log.Info(Tag, string.Format("GetDeviceNeedMemoryForOperation in"));

            int ret = WASManagerAPI.WASGetDeviceNeedMemoryForOperation_0(types, out outInfo, out size);

            if (ret != 0)
            {
                Log.Error(Tag, string.Format("Call get device need memory api fail, type {0}, res {1}",
                        types, ret));

                throw new DownLoadableAppException("Send get device need memory request to webappservice module fail, type = " + types + " res = " + ret);
            }

            Log.Info(Tag, string.Format("Call get device need memory api ok"));

            Log.Info(Tag, string.Format("NeedMemory {0}", size));
        }

        /// <summary>
        /// Get need Memory for each operation.
        /// </summary>
        /// <since_tizen> 7 </since_tizen>
        public void GetDeviceNeedMemoryForOperation(NeedMemoryType type, out List<DeviceNeedMemory> memoryList, out int deviceCount)
        {
            // This overload decodes the per-device array that the older overload drops.
            if (!AllowUse)
            {
                throw new DownLoadableAppException("Only allowed for platform level privileged app");
            }

            // NeedMemoryType is cast by number to the native operation type, so the two orders
            // must stay the same.
            WASManagerAPI.was_apps_operation_type_e types = (WASManagerAPI.was_apps_operation_type_e)type;

            IntPtr outInfo = new IntPtr();

            Log.Info(Tag, string.Format("GetDeviceNeedMemoryForOperation in"));

            int ret = WASManagerAPI.WASGetDeviceNeedMemoryForOperation_0(types, out outInfo, out deviceCount);

            if (ret != 0)
            {
                // Zeroed before the throw, in the same way as the installing-apps count.
                deviceCount = 0;
                Log.Error(Tag, string.Format("Call get device need memory api fail, type {0}, res {1}",
                        types, ret));

                throw new DownLoadableAppException("Send get device need memory request to webappservice module fail, type = " + types + " res = " + ret);
            }

            Log.Info(Tag, string.Format("Call get device need memory api ok"));
            memoryList = new List<DeviceNeedMemory>();

            // This is the stride for walking the device array. Element i is read at outInfo + i ×
            // structSize.
            long structSize = Marshal.SizeOf<WASManagerAPI.was_device_need_memory_s>();
            Log.Info(Tag, string.Format("structSize {0} deviceCount {1}", structSize, deviceCount));

            for (int i = 0; i < deviceCount; i++)
            {
                // A null array with a positive count ends the loop and leaves a shorter list.
                // memoryList can then hold fewer than deviceCount entries.
                if (IntPtr.Zero != outInfo)
                {
                    WASManagerAPI.was_device_need_memory_s memory = Marshal.PtrToStructure<WASManagerAPI.was_device_need_memory_s>(outInfo);
                    // DeviceNeedMemory copies the marshalled strings, so the list does not point
                    // into native memory.
                    memoryList.Add(new DeviceNeedMemory(memory));
                    outInfo = new IntPtr(outInfo.ToInt64() + structSize);
                }
                else
                {
                    Log.Error(Tag, "device_need_memory_list is NULL, device count " + deviceCount);
                    break;
                }
            }
            Log.Info(Tag, string.Format("GetDeviceNeedMemoryForOperation end"));
        }

        /// <summary>
        /// Get the web application auto update status
        /// </summary>
        /// <since_tizen> 7 </since_tizen>
        public void GetAppAutoUpdateStatus(out AutoUpdateStatus Status)
        {
            if (!AllowUse)
            {
                throw new DownLoadableAppException("Only allowed for platform level privileged app");
            }

            Log.Info(Tag, string.Format("GetAppAutoUpdateStatus in"));

            WASManagerAPI.was_auto_update_status_e status;

            int ret = 0;

            // The status comes back directly as an out value, so there is no buffer to free.
            ret = WASManagerAPI.WASGetAppAutoUpdateStatus_0(out status);

            if (ret != 0)
            {
                Log.Error(Tag, string.Format("Call get update status  api fail, res = {0}",
                        ret));

                throw new DownLoadableAppException("Send get update status request to webappservice module fail, res = " + ret);
            }

            Log.Info(Tag, string.Format("Call get update status api ok"));

            // This numeric cast needs the native status enum to use the same order as
            // AutoUpdateStatus, from Init to Fail_Memory_Full.
            Status = (AutoUpdateStatus)status;
            Log.Info(Tag, string.Format("Update status {0}", Status));
        }

        /// <summary>
        /// Monitor application auto update,
        /// </summary>
        /// <remarks>
        /// <para>only allow to platform level application</para>
        /// </remarks>
        /// <since_tizen> 7 </since_tizen>
        public void MonitorAppAutoUpdate(IntPtr usedata)
        {
            if (!AllowUse)
            {
                throw new DownLoadableAppException("Only allowed for platform level privileged app");
            }
            Log.Info(Tag, "MonitorAppAutoUpdate in");

            int ret = 0;

            // This registers the auto-update list and result handlers. Their events reach
            // AutoUpdateListNotify and AutoUpdateResultNotify through the constructor forwarders,
            // together with usedata.
            ret = WASManagerAPI.WASMonitorAppAutoUpdate_0(bridge.autoupdate_listhandler, bridge.autoupdate_resulthandler, usedata);

            if (ret != 0)
            {
                Log.Error(Tag, string.Format("Call monitor auto update api fail, res = {0}",
                        ret));

                throw new DownLoadableAppException("Send monitor auto update rquest to Webappservice module fail, res = " + ret);
            }

            Log.Info(Tag, string.Format("Call monitor auto update api ok"));
        }

        /// <summary>
        /// Command the application manager to update applications which are managed by application manager.
        /// </summary>
        /// <remarks>
        /// <para>only allow to platform level application</para>
        /// </remarks>
        /// <exception cref="DownLoadableAppException">Thrown when failed to AppSync.</exception>
        /// <since_tizen> 7 </since_tizen>
        public void AppAutoUpdate()
        {
            if (!AllowUse)
            {
                throw new DownLoadableAppException("Only allowed for platform level privileged app");
            }

            Log.Info(Tag, "AppAutoUpdate in");

            int ret = 0;

            // This only triggers the update. Progress is seen only if MonitorAppAutoUpdate has
            // attached the handlers.
            ret = WASManagerAPI.WASAppAutoUpdate_0();

            if (ret != 0)
            {
                Log.Error(Tag, string.Format("Call auto update api fail, res = {0}",
                        ret));

                throw new DownLoadableAppException("Send auto update rquest to Webappservice module fail, res = " + ret);
            }

            Log.Info(Tag, string.Format("Call auto update api ok"));
        }

        /// <summary>
        /// Get the guide message which should be shown when SCT diagnose is executed.
        /// </summary>
        /// <exception cref="DownLoadableAppException">Thrown when failed to GetSCTGuideMessage.</exception>
        /// <remarks>
        /// <para>only allow to platform level application</para>
        /// </remarks>
        /// <since_tizen> 7 </since_tizen>
        public void GetSCTGuideMessage(out string message)
        {
            int ret = 0;
            IntPtr outMessage = new IntPtr();

            if (!AllowUse)
            {
                throw new DownLoadableAppException("Only allowed for platform level privileged app");
            }

            Log.Info(Tag, "GetSCTGuideMessage in");

            // On success the native side returns a string it allocated, and this method frees it.
            ret = WASManagerAPI.WASSCTGuideMessageString_0(out outMessage);
            if (ret != 0)
            {
                Log.Error(Tag, string.Format("Call get sct guide message api fail, res {0} ", ret));
                throw new DownLoadableAppException("Send sct guide message rquest to Webappservice module fail, res = " + ret);
            }

            // The managed string is copied from the pointer before the free below, so message
            // stays valid afterwards.
            message = Marshal.PtrToStringAuto(outMessage);
            Log.Info(Tag, string.Format("Call get sct guide message api ok message {0}", message));

            // Freed only when the native side returned a string.
            if (outMessage != IntPtr.Zero)
            {
                Interop.Libc.Free(outMessage);
            }
        }

        /// <summary>
        /// Get the device status for SCT diagnose of application manager.
        /// </summary>
        /// <exception cref="DownLoadableAppException">Thrown when failed to GetSCTDiagnoseMessage.</exception>
        /// <remarks>
        /// <para>only allow to platform level application</para>
        /// </remarks>
        /// <since_tizen> 7 </since_tizen>
        public void GetSCTDiagnoseMessage(out string message, out int result)
        {
            int ret = 0;
            IntPtr outMessage = new IntPtr();

            if (!AllowUse)
            {
                throw new DownLoadableAppException("Only allowed for platform level privileged app");
            }

            Log.Info(Tag, "GetSCTDiagnoseMessage in");

            // result is written by the native call and passed to the caller unchanged. It is
            // separate from ret, which only reports whether the call succeeded.
            ret = WASManagerAPI.WASSCTDiagnoseString_0(out outMessage, out result);
            if (ret != 0)
            {
                Log.Error(Tag, string.Format("Call get sct diagnose message api fail, res = {0} ", ret));
                throw new DownLoadableAppException("Send sct diagnose message rquest to Webappservice module fail, res = " + ret);
            }

            // The string is copied before the native buffer is released.
            message = Marshal.PtrToStringAuto(outMessage);
            Log.Info(Tag, string.Format("Call get sct diagnose message api ok message {0} result {1}", message, result));

            if (outMessage != IntPtr.Zero)
            {
                Interop.Libc.Free(outMessage);
            }
        }

        /// <summary>
        /// Get the debug information of application manager.
        /// </summary>
        /// <exception cref="DownLoadableAppException">Thrown when failed to GetDebugInfo.</exception>
        /// <remarks>
        /// <para>only allow to platform level application</para>
        /// </remarks>
        /// <since_tizen> 7 </since_tizen>
        public DebugInfo GetDebugInfo()
        {
            if (!AllowUse)
            {
                throw new DownLoadableAppException("Only allowed for platform level privileged app");
            }

            Log.Info(Tag, "WASGetDebugInfo_0 in");

            WASManagerAPI.was_debug_info_s debuginfo;

            int ret = 0;

            // The debug struct is filled by value, so nothing needs to be freed here.
            ret = WASManagerAPI.WASGetDebugInfo_0(out debuginfo);

            if (ret != 0)
            {
                Log.Error(Tag, string.Format("Call get debug info api fail, res {0}",
                        ret));

                throw new DownLoadableAppException("Send debug info rquest to Webappservice module fail, res = " + ret);
            }

            Log.Info(Tag, string.Format("Call get debug info api ok "));

            // The DebugInfo constructor checks the privilege a second time before copying the
            // fields.
            return new DebugInfo(debuginfo);
        }

        /// <summary>
        /// Request Store Id By Runtitle
        /// </summary>
        /// <exception cref="DownLoadableAppException">Thrown when failed to RequestStoreidByRuntitle.</exception>
        /// <remarks>
        ///<para>This function only allow to platform level privileged app.</para>
        /// </remarks>
        /// <since_tizen> 7 </since_tizen>
        public bool RequestStoreidByRuntitle(string runTitle, string eTag, RequestStoreidHandler storeIdEventNotify, IntPtr userData)
        {
            // Unlike most methods here, a failed native call returns false instead of throwing.
            // Only the privilege check throws.
            int ret = 0;
            UInt32 ukey = 0;

            if (!AllowUse)
            {
                throw new DownLoadableAppException("Only allowed for platform level privileged app");
            }

            lock (_locker)
            {
                try
                {
                    // The key lets the bridge's requeststoreidhandler find storeIdEventNotify and
                    // userData when the asynchronous answer arrives.
                    ukey = bridge.StoreRequestStoreidCallBack(storeIdEventNotify, userData);
                }
                catch (ArgumentException)
                {
                    Log.Info(Tag, string.Format("callback was already registered with same callback"));
                }
            }

            // eTag is passed through and returned in the callback, so the caller can match the
            // answer to its request.
            ret = WASManagerAPI.WASRequestappidByRuntitle_0(runTitle, eTag, bridge.requeststoreidhandler, (IntPtr)ukey);

            if (ret != 0)
            {
                Log.Error(Tag, string.Format("runTitle = {0}, eTag {1}, call request storeid by runtitle api fail, res {2}",
                        runTitle, eTag, ret));

                // No callback is expected when the request was not accepted. The registered entry
                // stays in the bridge.
                return false;
            }

            Log.Info(Tag, string.Format("runTitle = {0}, eTag {1} call install api OK",
                        runTitle, eTag));
            return true;
        }

        /// <summary>
        /// Delegate for builtin app service reset notification.
        /// </summary>
        /// <since_tizen> 7 </since_tizen>
        /// <param name="type">Event type of builtin app service reset.</param>
        /// <param name="progress">Builtin app service reset progress.</param>
        /// <param name="userData">User data which is specified in the requestBuiltinAppServiceReset.</param>
        public delegate void BuiltinAppServiceResetHandler(CallBackEventType type, int progress, IntPtr userData);

        /// <summary>
        /// Builtin App Service reset
        /// </summary>
        /// <exception cref="DownLoadableAppException">Thrown when failed to BuiltinAppServiceReset.</exception>
        /// <remarks>
        /// <para>only allow to platform level application</para>
        /// </remarks>
        /// <since_tizen> 7 </since_tizen>
        public void BuiltinAppServiceReset(BuiltinAppServiceResetHandler BuiltinResetEventNotify, IntPtr userData)
        {

            if (!AllowUse)
            {
                throw new DownLoadableAppException("Only allowed for platform level privileged app");
            }

            Log.Info(Tag, "BuiltinAppServiceReset");

            // This uses the same key scheme as the install methods, but with the builtin-reset
            // handler type.
            UInt32 ukey = 0;
            lock (_locker)
            {
                try
                {
                    ukey = bridge.StoreBuiltinServiceResetCallBack(BuiltinResetEventNotify, userData);
                }
                catch (ArgumentException)
                {
                    Log.Info(Tag, string.Format("callback was already registered with same callback"));
                }
            }

            // The reset progresses asynchronously through the BUILTIN_APP_SERVICE_RESET START,
            // PROGRESS and END events.
            int ret = WASManagerAPI.WASBuiltinAppServiceReset_0(bridge.builtinAppServiceResethandler, (IntPtr)ukey);
            Log.Info(Tag, ret+"");
            if (ret != 0)
            {
                Log.Error(Tag, string.Format("Call builtin app service reset api fail, res {0}",
                        ret));

                throw new DownLoadableAppException("Send builtin app service reset to Webappservice module fail, res = " + ret);
            }

            Log.Info(Tag, string.Format("Call builtin app service reset api ok "));
        }

        /// <summary>
        /// Install application
        /// </summary>
        /// <exception cref="DownLoadableAppException">Thrown when failed to InstallApp.</exception>
        /// <remarks>
        /// <para>only allow to platform level application</para>
        /// </remarks>
        /// <since_tizen> 7 </since_tizen>
        public void InstallApp(AppControl installRequest, InstallEventHandler InstallEventNotify, IntPtr userData)
        {
            if (!AllowUse)
            {
                throw new DownLoadableAppException("Only allowed for platform level privileged app");
            }

            Log.Info(Tag, "InstallApp");

            // The callback is registered under the install/uninstall type, so it gets the same
            // InstallEventHandler events as Install.
            UInt32 ukey = 0;
            lock (_locker)
            {
                try
                {
                    ukey = bridge.StoreInstallCallBack(InstallEventNotify, userData,
                                Bridge.TypeInstall.TypeInstallUninstall);
                }
                catch (ArgumentException)
                {
                    Log.Info(Tag, string.Format("callback was already registered with same callback"));
                }
            }

            // The request is described by the AppControl handle, not by an ID and paths.
            // ApplicationId is used only in the log and exception text.
            int ret = WASManagerAPI.WASInstallApp_0(installRequest.SafeAppControlHandle, bridge.installhandler, (IntPtr)ukey);
            Log.Info(Tag, ret+"");
            if (ret != 0)
            {
                Log.Error(Tag, string.Format("StoreId = {0} call install app fail, res = {1}",
                        installRequest.ApplicationId, ret));

                throw new DownLoadableAppException("Send install " + installRequest.ApplicationId + " request to webappservice module fail, res = " + ret);
            }

            Log.Info(Tag, string.Format("StoreId = {0} call install ok",
                    installRequest.ApplicationId));
        }

        /// <summary>
        /// Set the web application update popup shown flag
        /// </summary>
        /// <remarks>
        /// <para>only allow to platform level application</para>
        /// </remarks>
        /// <since_tizen> 7 </since_tizen>
        public bool SkipUpdatePopup(string id)
        {
            // Returns false on native failure instead of throwing. Only the privilege check
            // throws.
            if (!AllowUse)
            {
                throw new DownLoadableAppException("Only allowed for platform level privileged app");
            }

            bool ret = true;
            // The ID is passed as is, with no type flag, unlike the InstallControl-based methods.
            int result = WASManagerAPI.WASSkipUpdatePopup_0(id);

            if (result != 0)
            {
                ret = false;
                Log.Error(Tag, string.Format("Id = {0} set skip update popup fail, res = {1}",
                        id, result));
            }
            else
            {
                Log.Info(Tag, string.Format("Id = {0} set skip update popup ok",
                        id));
            }
            return ret;
        }

        /// <summary>
        /// Get the web application apps sync status
        /// If application does not call RequestAppSync or RequestAutoUpdateApp,
        /// It can be checked that application is syncing completed or not.
        /// </summary>
        /// <since_tizen> 7 </since_tizen>
        public void GetAppSyncStatus(out AppSyncStatus Status)
        {
            if (!AllowUse)
            {
                throw new DownLoadableAppException("Only allowed for platform level privileged app");
            }

            Log.Info(Tag, string.Format("GetAppSyncStatus in"));

            WASManagerAPI.was_apps_sync_status_e status;

            // This polls the sync state without registering any callback, so it works even when
            // this instance never started a sync.
            int ret = WASManagerAPI.WASGetAppsSyncStatus_0(out status);

            if (ret != 0)
            {
                Log.Error(Tag, string.Format("Call get app sync status api fail, res = {0}",
                        ret));

                throw new DownLoadableAppException("Send get app sync status request to webappservice module fail, res = " + ret);
            }

            Log.Info(Tag, string.Format("Call get app sync status api ok"));

            // Cast by number, so the native sync status order must match AppSyncStatus from Init
            // to FailMemoryFull.
            Status = (AppSyncStatus)status;
            Log.Info(Tag, string.Format("App sync status {0}", Status));
        }

        /// <summary>
        /// Willinstallapp notify - This API notifies that the application with provided store id will be installed from native application
        /// </summary>
        /// <exception cref="DownLoadableAppException">Thrown when failed to RequestAppInstallStatus.</exception>
        /// <remarks>
        ///<para>This function only allow to platform level privileged app.</para>
        /// </remarks>
        /// <since_tizen> 7 </since_tizen>
        public void RequestAppInstallStatus(string storeId, AppInstallStatusHandler statusNotify, IntPtr userData)
        {
            if (!AllowUse)
            {
                throw new DownLoadableAppException("Only allowed for platform level privileged app");
            }

            Log.Info(Tag, "RequestAppInstallStatus");

            UInt32 ukey = 0;
            lock (_locker)
            {
                try
                {
                    // The answer arrives asynchronously through wasAppStatushandler and is matched
                    // back by this key.
                    ukey = bridge.StoreAppInstallStatusCallBack(statusNotify, userData);
                }
                catch (ArgumentException)
                {
                    Log.Info(Tag, string.Format("callback was already registered with same callback"));
                }
            }

            // Asynchronous variant. The status is delivered to statusNotify, not returned.
            int ret = WASManagerAPI.WASRequestAppInstallStatus_0(storeId, bridge.wasAppStatushandler, (IntPtr)ukey);
            Log.Info(Tag, ret+"");
            if (ret != 0)
            {
                Log.Error(Tag, string.Format("StoreId = {0} call install status fail, res = {1}",
                        storeId, ret));

                throw new DownLoadableAppException("Send request install status of " + storeId + " request to webappservice module fail, res = " + ret);
            }

            Log.Info(Tag, string.Format("StoreId = {0} call api ok",
                    storeId));
        }

        /// <summary>
        /// check App Prsence status - This API checks whether the app with store id is present in the device or not. <br/>
        /// Though application is not installed, but if metadata is already present, then status will be considered as present.
        /// </summary>
        /// <exception cref="DownLoadableAppException">Thrown when failed to checkAppInstallStatus.</exception>
        /// <remarks>
        ///<para>This function only allow to platform level privileged app.</para>
        /// </remarks>
        /// <since_tizen> 7 </since_tizen>
        public void CheckAppInstallStatus(string storeId, out AppInstallStatusEnum status)
        {
            if (!AllowUse)
            {
                throw new DownLoadableAppException("Only allowed for platform level privileged app");
            }

            Log.Info(Tag, "CheckAppInstallStatus");

            WASManagerAPI.was_app_install_status_e appstatus;

            // Synchronous variant of RequestAppInstallStatus. The status is returned directly.
            int ret = WASManagerAPI.WASCheckAppInstallStatus_0(storeId, out appstatus);
            Log.Info(Tag, ret+"");
            if (ret != 0)
            {
                Log.Error(Tag, string.Format("StoreId = {0} call install status fail, res = {1}",
                        storeId, ret));

                throw new DownLoadableAppException("Send get install status of " + storeId + " request to webappservice module fail, res = " + ret);
            }
            // Cast by number. A native value other than 0 or 1 gives an AppInstallStatusEnum with
            // no name.
            status = (AppInstallStatusEnum)appstatus;
            Log.Info(Tag, string.Format("StoreId = {0} status = {1}",
                    storeId, status));
        }

        /// <summary>
        /// The function is reserved and does not return bytes
        /// </summary>
        /// <since_tizen> 7 </since_tizen>
        public AppPackageSizeInfo GetAppPackageSizeInfo(string storeId)
        {
            if (!AllowUse)
            {
                throw new DownLoadableAppException("Only allowed for platform level privileged app");
            }

            WASManagerAPI.was_app_package_size_info_s size;
            int ret = 0;

            // The size struct is returned by value. No native memory is owned here.
            ret = WASManagerAPI.WASGetAppPackageSizeInfo_0(storeId, out size);
            if (ret != 0)
            {
                Log.Error(Tag, string.Format("Get app package size info failure, res {0}", ret));
                throw new DownLoadableAppException("Get app package size info failure, res is " + ret);
            }
            // The AppPackageSizeInfo constructor checks the privilege again.
            AppPackageSizeInfo Size = new AppPackageSizeInfo(size);
            Log.Info(Tag, $"{storeId} AppSize:{Size.AppSize}, DataSize:{Size.DataSize}, CacheSize:{Size.CacheSize}");
            return Size;
        }

        /// <summary>
        /// API to send request (to delete all app data like cookies,cache,local storage)- async API
        /// It can be used to delete user personal information.
        /// </summary>
        /// <since_tizen> 7 </since_tizen>
        public void RequestRemoveAppUserData(string storeId, RequestRemoveAppUserDataHandler handler, IntPtr userData)
        {
            if (!AllowUse)
            {
                throw new DownLoadableAppException("Only allowed for platform level privileged app");
            }

            UInt32 ukey = 0;
            lock (_locker)
            {
                try
                {
                    // The deletion result, 0 or -1, arrives later through
                    // removeAppUserDataResethandler with this key.
                    ukey = bridge.StoreRemoveAppUserDataCallBack(handler, userData);
                }
                catch (ArgumentException)
                {
                    Log.Info(Tag, string.Format("callback was already registered with same callback"));
                }
            }

            int ret = WASManagerAPI.WASRequestRemoveAppUserData_0(storeId, bridge.removeAppUserDataResethandler, (IntPtr)ukey);
            Log.Info(Tag, ret+"");
            if (ret != 0)
            {
                Log.Error(Tag, string.Format("Call request remove app user data api fail, res {0}",
                        ret));

                throw new DownLoadableAppException("Send request remove app user data to Webappservice module fail, res = " + ret);
            }

            Log.Info(Tag, string.Format("Call request remove app user data api ok "));
        }

        /// <summary>
        /// Uninstall applications
        /// </summary>
        /// <since_tizen> 7 </since_tizen>
        public void UninstallApp(AppControl installRequest, InstallEventHandler InstallEventNotify, IntPtr userData)
        {
            if (!AllowUse)
            {
                throw new DownLoadableAppException("Only allowed for platform level privileged app");
            }

            Log.Info(Tag, "UninstallApp");

            UInt32 ukey = 0;
            lock (_locker)
            {
                try
                {
                    // Uninstall progress uses the same install event handler type as InstallApp.
                    ukey = bridge.StoreInstallCallBack(InstallEventNotify, userData,
                                Bridge.TypeInstall.TypeInstallUninstall);
                }
                catch (ArgumentException)
                {
                    Log.Info(Tag, string.Format("callback was already registered with same callback"));
                }
            }

            // The target is taken from the AppControl handle. ApplicationId is only used for
            // logging.
            int ret = WASManagerAPI.WASUninstallApp_0(installRequest.SafeAppControlHandle, bridge.installhandler, (IntPtr)ukey);
            Log.Info(Tag, ret+"");
            if (ret != 0)
            {
                Log.Error(Tag, string.Format("StoreId = {0} call uninstall app fail, res = {1}",
                        installRequest.ApplicationId, ret));

                throw new DownLoadableAppException("Send uninstall " + installRequest.ApplicationId + " request to webappservice module fail, res = " + ret);
            }

            Log.Info(Tag, string.Format("StoreId = {0} call uninstall ok",
                    installRequest.ApplicationId));
        }

        /// <summary>
        /// Check Support App - This API checks whether the app with store id is supported in current country or not.
        /// </summary>
        /// <exception cref="DownLoadableAppException">Thrown when failed to CheckAppSupport.</exception>
        /// <remarks>
        ///<para>This function only allow to platform level privileged app.</para>
        /// </remarks>
        /// <since_tizen> 7 </since_tizen>
        public void CheckAppSupport(string storeId, CheckAppSupportHandler resultNotify, IntPtr userData)
        {
            if (!AllowUse)
            {
                throw new DownLoadableAppException("Only allowed for platform level privileged app");
            }

            UInt32 ukey = 0;
            lock (_locker)
            {
                try
                {
                    // The result arrives asynchronously. The handler gets support status, app
                    // version and error code for storeId.
                    ukey = bridge.StoreCheckAppSupportCallBack(resultNotify, userData);
                }
                catch (ArgumentException)
                {
                    Log.Info(Tag, string.Format("callback was already registered with same callback"));
                }
            }

            int ret = WASManagerAPI.WASCheckAppSupport_0(storeId, bridge.checkAppSupporthandler, (IntPtr)ukey);
            Log.Info(Tag, ret+"");
            if (ret != 0)
            {
                Log.Error(Tag, string.Format("Call check app support api fail, res {0}",
                        ret));

                throw new DownLoadableAppException("Send check app support to Webappservice module fail, res = " + ret);
            }

            Log.Info(Tag, string.Format("Call check app support api ok "));
        }

        /// <summary>
        /// Request an application information by calling of converter functions according to query code with query parameters.
        ///</summary>
        /// <since_tizen> 7 </since_tizen>
        /// <exception cref="DownLoadableAppException">Thrown when failed to RequestAndroidInfo.</exception>
        /// <remarks> This function only allow to platform level privileged app.</remarks>
        public void RequestAndroidInfo(int queryCode, string queryParam, RequestAndroidInfoHandler resultNotify, IntPtr userData)
        {
            if (!AllowUse)
            {
                throw new DownLoadableAppException("Only allowed for platform level privileged app");
            }

            UInt32 ukey = 0;
            lock (_locker)
            {
                try
                {
                    ukey = bridge.StoreRequestAndroidInfoCallBack(resultNotify, userData);
                }
                catch (ArgumentException)
                {
                    Log.Info(Tag, string.Format("callback was already registered with same callback"));
                }
            }

            // queryCode and queryParam are passed through unchecked. The meaning of the response
            // string depends on queryCode, as listed on RequestAndroidInfoHandler.
            int ret = WASManagerAPI.WASRequestAndroidInfo_0(queryCode, queryParam, bridge.requestAndroidInfoHandler, (IntPtr)ukey);
            Log.Info(Tag, ret+"");
            if (ret != 0)
            {
                Log.Error(Tag, string.Format("Call request android info api fail, res {0}",
                        ret));

                throw new DownLoadableAppException("Send request android info event to Webappservice module fail, res = " + ret);
            }

            Log.Info(Tag, string.Format("Call request android info api ok "));
        }
    }
}
