/*
 * Carries notifications from a native app-management service to managed handlers. A lazily created
 * singleton keeps one delegate per native callback shape in its fields. Each delegate forwards to
 * a dispatcher that converts native enums, ints and pointers into the managed event-argument
 * types. Broadcast notifications (sync progress, sync lists, auto-update, launch state) are raised
 * as events. Per-request notifications use a static registry: a Store* method records the caller's
 * handler and pointer under a numeric index, and the matching *NotifyCallBack reads that index
 * back from userData, invokes the handler and drops the entry once the request is finished;
 * listener entries stay until a matching Remove* call.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Tizen.TV.DownloadableApplications
{
    /// <summary>
    /// Only one instance is ever built, through Instance, because the constructor is private.
    /// </summary>
    class Bridge
    {
        /// <summary>
        /// Log tag shared by every message this class writes, so all of its output can be filtered
        /// as one stream.
        /// </summary>
        private const string Tag = "DownloadableApplications";
        /// <summary>
        /// Kind of install registration. InstallNotifyCallBack reads it to decide which events end
        /// the registration, and StorCallBackInfo defaults it to TypeInstallUninstall.
        /// </summary>
        internal enum TypeInstall
        {
            TypeInstallUninstall,
            TypeMultiInstallUninstall,
            /// <summary>
            /// TypeMonitor has no case in InstallNotifyCallBack's lifetime switch, so no install
            /// event removes such an entry.
            /// </summary>
            TypeMonitor
        }
        /// <summary>
        /// Raised by AppNotifyCallBack for both terminate outcomes with the raw
        /// NotifyCallBackEventArgs. Being private, it can only be subscribed from inside Bridge.
        /// </summary>
        private event NotifyCallBackEventHandler Terminated;
        private delegate void NotifyCallBackEventHandler(object sender, NotifyCallBackEventArgs e);

        /// <summary>
        /// Plain copy of one native notification's fields. The dispatchers fill it for logging and
        /// for Terminated, while subscribers of the public events receive the AppManager argument
        /// types instead.
        /// </summary>
        internal class NotifyCallBackEventArgs : EventArgs
        {
            public string storeId;
            public Interop.CallBackType type;
            public int progress;
            public int result;
            public IntPtr userData;
        }

        /// <summary>
        /// Highest index GetCallBackIndex hands out before wrapping to 0. It equals int.MaxValue,
        /// so every index survives the (uint)(int) conversion the dispatchers use to read it back
        /// from userData.
        /// </summary>
        private const uint uCallBackMaxIndex = 0x7fFFffFF;//2147483647
        /// <summary>
        /// Guards only the creation of _instance.
        /// </summary>
        private static object _lock = new object();
        private static Bridge _instance = null;
        #region property
        public static Bridge Instance
        {
            get
            {
                // Double-checked creation: the outer test skips the lock once the instance exists,
                // and the inner test stops a thread that waited on the lock from building a second
                // Bridge.
                if (_instance == null)
                {
                    lock (_lock)
                    {
                        if (_instance == null)
                        {
                            _instance = new Bridge();
                        }
                    }
                }
                return _instance;
            }
        }
        #endregion

        /// <summary>
        /// Each field holds a delegate for one native callback signature. Because the static
        /// _instance keeps the singleton reachable, these delegates stay reachable too, so the
        /// garbage collector cannot reclaim one whose function pointer native code may still call.
        /// </summary>
        internal Interop.was_app_notify_cb syncResulthandler;
        internal Interop.WASManagerAPI.was_app_list_cb synclisthandler;
        internal Interop.was_app_notify_cb launchandler;
        internal Interop.WASManagerAPI.was_app_list_cb autoupdate_listhandler;
        internal Interop.was_app_notify_cb autoupdate_resulthandler;
        internal Interop.was_app_notify_cb installhandler;
        internal Interop.WASManagerAPI.was_app_id_notify_cb requeststoreidhandler;
        internal Interop.WASManagerAPI.was_builtin_app_service_reset_cb builtinAppServiceResethandler;
        internal Interop.WASManagerAPI.was_app_install_status_cb wasAppStatushandler;
        internal Interop.WASDBAPI.was_factory_reset_type_changed_cb factoryResetTypeChangehandler;
        internal Interop.WASDBAPI.was_appsync_start_changed_cb appsyncStartChangehandler;
        internal Interop.WASDBAPI.was_smarthub_reset_status_changed_cb smarthubResetChangehandler;
        internal Interop.WASDBAPI.was_installed_appid_changed_cb installedAppIdChangehandler;
        internal Interop.WASManagerAPI.was_remove_app_user_data_cb removeAppUserDataResethandler;
        internal Interop.WASManagerAPI.was_app_support_notify_cb checkAppSupporthandler;
        internal Interop.WASManagerAPI.was_android_info_cb requestAndroidInfoHandler;

        /// <summary>
        /// Binds every handler field exactly once. Instance-method targets are wrapped in anonymous
        /// delegates and static ones are assigned as method groups. Each delegate must match its
        /// Interop signature exactly, so a change to a native callback's parameters has to be
        /// mirrored here.
        /// </summary>
        private Bridge()
        {
            syncResulthandler = delegate (string appId, Interop.CallBackType type, int progress, int result, IntPtr userDat) { SyncNotifyCallBack(appId, type, progress, result, userDat); };
            synclisthandler = delegate (IntPtr userData, int result, IntPtr appsinfo, uint count) { ListNotifyCallBack(userData, result, appsinfo, count); };
            launchandler = LaunchNotifyCallBack;
            autoupdate_listhandler = delegate (IntPtr userData, int result, IntPtr appsinfo, uint count) { AutoUpdateListNotifyCallBack(userData, result, appsinfo, count); };
            autoupdate_resulthandler = delegate (string appId, Interop.CallBackType type, int progress, int result, IntPtr userDat) { AutoUpdateNotifyCallBack(appId, type, progress, result, userDat); };
            installhandler = InstallNotifyCallBack;
            requeststoreidhandler = RequestStoreidNotifyCallBack;
            builtinAppServiceResethandler = delegate (Interop.CallBackType type, int progress, IntPtr userDat) { BuiltinAppServiceResetNotifyCallBack(type, progress, userDat); };
            wasAppStatushandler = delegate (string appId, Interop.WASManagerAPI.was_app_install_status_e status, IntPtr userDat) { AppInstallStatusNotifyCallBack(appId, status, userDat); };
            factoryResetTypeChangehandler = delegate (Interop.WASDBAPI.was_factory_reset_type_e type, IntPtr userDat) { FactoryResetTypeChangeNotifyCallBack(type, userDat); };
            appsyncStartChangehandler = delegate (Interop.WASDBAPI.was_appsync_start_status_e status, IntPtr userDat) { AppsyncStartChangeNotifyCallBack(status, userDat); };
            smarthubResetChangehandler = delegate (Interop.WASDBAPI.was_smarthub_reset_status_e status, IntPtr userDat) { SmarthubResetChangeNotifyCallBack(status, userDat); };
            installedAppIdChangehandler = delegate (string app_id, IntPtr userDat) { InstalledAppIdChangeNotifyCallBack(app_id, userDat); };
            removeAppUserDataResethandler = delegate (string storeId, int result, IntPtr userData) { RemoveAppUserDataNotifyCallBack(storeId, result, userData); };
            checkAppSupporthandler = delegate (string storeId, Interop.WASManagerAPI.was_app_support_e state, string appVersion, int result, IntPtr userData) { AppSupportNotifyCallBack(storeId, state, appVersion, result, userData); };
            requestAndroidInfoHandler = delegate (int result, string response, IntPtr user_data) { AndroidInfoNotifyCallBack(result, response, user_data); };
        }

        /// <summary>
        /// Handlers run synchronously inside the native callback that raises them, so a slow
        /// subscriber delays the dispatcher's return to native code.
        /// </summary>
        public event AppManager.SyncEventHandler SyncResultNotify;
        public event AppManager.SyncListEventHandler SyncListNotify;
        public event AppManager.AutoUpdateEventHandler AutoUpdateResultNotify;
        public event AppManager.AutoUpdateListEventHandler AutoUpdateListNotify;
        /// <summary>
        /// Static, because the static LaunchNotifyCallBack raises it without an instance.
        /// Subscribers stay attached until they unsubscribe.
        /// </summary>
        public static event AppLaunch.LaunchStatusChangedEventHandler LaunchStatusChanged;

        #region NotifyCallbackfunction
        /// <summary>
        /// Maps one native launch notification to a LaunchStatusChanged event. StoreId, UserData
        /// and Errorcode are copied for every type, with result cast straight to LaunchedErrCode,
        /// so the two must share numeric values. userData is passed through unchanged, not used as
        /// a registry index. progress is ignored, and a type outside the six launch cases raises
        /// nothing.
        /// </summary>
        internal static void LaunchNotifyCallBack(string appId, Interop.CallBackType type, int progress, int result, IntPtr userData)
        {
            AppLaunch.LaunchStatusChangedEventArgs launchStatusChangedEventArgs = new AppLaunch.LaunchStatusChangedEventArgs();
            launchStatusChangedEventArgs.StoreId = appId;
            launchStatusChangedEventArgs.UserData = userData;
            launchStatusChangedEventArgs.Errorcode = (AppLaunch.LaunchedErrCode)result;
            Log.Info(Tag, $"LaunchNotifyCallBack in appId {appId} type {type} result {result}");

            // Only State differs between cases. For example, WAS_EVENT_RESUME_FAILED with result 3
            // is raised with State ResumeFail and Errorcode cast from 3.
            switch (type)
            {
                case Interop.CallBackType.WAS_EVENT_LAUNCH_START:
                    launchStatusChangedEventArgs.State = AppLaunch.LanchedState.LaunchStart;
                    Log.Info(Tag, "Interop.CallBackType.WAS_EVENT_LAUNCH_START");
                    LaunchStatusChanged?.Invoke(launchStatusChangedEventArgs);
                    break;
                case Interop.CallBackType.WAS_EVENT_LAUNCHED:
                    launchStatusChangedEventArgs.State = AppLaunch.LanchedState.Launched;
                    Log.Info(Tag, "Interop.CallBackType.WAS_EVENT_LAUNCHED");
                    LaunchStatusChanged?.Invoke(launchStatusChangedEventArgs);
                    break;
                case Interop.CallBackType.WAS_EVENT_SHOWED:
                    launchStatusChangedEventArgs.State = AppLaunch.LanchedState.Showed;
                    Log.Info(Tag, "Interop.CallBackType.WAS_EVENT_SHOWED");
                    LaunchStatusChanged?.Invoke(launchStatusChangedEventArgs);
                    break;
                case Interop.CallBackType.WAS_EVENT_LAUNCH_FAILED:
                    launchStatusChangedEventArgs.State = AppLaunch.LanchedState.Fail;
                    Log.Info(Tag, "Interop.CallBackType.WAS_EVENT_LAUNCH_FAILED");
                    LaunchStatusChanged?.Invoke(launchStatusChangedEventArgs);
                    break;
                case Interop.CallBackType.WAS_EVENT_RESUME:
                    launchStatusChangedEventArgs.State = AppLaunch.LanchedState.Resume;
                    Log.Info(Tag, "WAS_EVENT_RESUME");
                    LaunchStatusChanged?.Invoke(launchStatusChangedEventArgs);
                    break;
                case Interop.CallBackType.WAS_EVENT_RESUME_FAILED:
                    launchStatusChangedEventArgs.State = AppLaunch.LanchedState.ResumeFail;
                    Log.Info(Tag, "WAS_EVENT_RESUME_FAILED");
                    LaunchStatusChanged?.Invoke(launchStatusChangedEventArgs);
                    break;
                default: break;
            }
        }

        /// <summary>
        /// Turns app-sync notifications into SyncResultNotify events. The args object only feeds
        /// the log line. Subscribers get a SyncResultEventArgs whose defaults each case overrides
        /// only where the native value applies to that event.
        /// </summary>
        internal void SyncNotifyCallBack(string appId,Interop.CallBackType type, int progress,int result, IntPtr userData)
        {
            NotifyCallBackEventArgs args = new NotifyCallBackEventArgs();
            args.storeId = appId;
            args.type = type;
            args.progress = progress;
            args.result = result;
            args.userData = userData;
            
            Log.Info(Tag, $"SyncNotifyCallBack in type {type}");
            Log.Info(Tag, $"storeId={args.storeId}, progress={args.progress.ToString()}, result={args.result.ToString()}, type={args.type.ToString()}");
            // These defaults decide what subscribers see when a case leaves a field alone.
            // Sync-wide outcomes keep the empty StoreId, and cases that skip progress report 0: a
            // WAS_EVENT_DOWNLOAD_SUCCESS arriving with progress 100 is still raised with Progress
            // 0.
            AppManager.SyncResultEventArgs e = new AppManager.SyncResultEventArgs();
            e.StoreId = string.Empty;
            e.Progress = 0;
            e.ErrorCode = AppManager.ErrorCodeEnum.ErrNone;
            e.UserData = userData;
            // Progress is copied only for install start, download progress, install progress,
            // uninstall start and progress, and init progress. ErrorCode takes the native result
            // for download success, every failure, download cancel and init progress, and is
            // ErrNone for the rest.
            switch (type)
            {
                case Interop.CallBackType.WAS_EVENT_INSTALL_START:
                    e.Result = AppManager.SyncResult.SyncInstallStart;
                    e.StoreId = appId;
                    e.Progress = progress;
                    e.ErrorCode = AppManager.ErrorCodeEnum.ErrNone;
                    SyncResultNotify?.Invoke(this, e);
                    break;
                case Interop.CallBackType.WAS_EVENT_DOWNLOAD_PROGRESS:
                    e.Result = AppManager.SyncResult.SyncDownloadProgress;
                    e.StoreId = appId;
                    e.Progress = progress;
                    e.ErrorCode = AppManager.ErrorCodeEnum.ErrNone;
                    SyncResultNotify?.Invoke(this, e);
                    break;
                case Interop.CallBackType.WAS_EVENT_DOWNLOAD_SUCCESS:
                    e.Result = AppManager.SyncResult.SyncDownloadSuccess;
                    e.StoreId = appId;
                    e.ErrorCode = (AppManager.ErrorCodeEnum)result;
                    SyncResultNotify?.Invoke(this, e);
                    break;
                case Interop.CallBackType.WAS_EVENT_DOWNLOAD_FAILED:
                    e.Result = AppManager.SyncResult.SyncDownloadFail;
                    e.StoreId = appId;
                    e.ErrorCode = (AppManager.ErrorCodeEnum)result;
                    SyncResultNotify?.Invoke(this, e);
                    break;
                case Interop.CallBackType.WAS_EVENT_DOWNLOAD_CANCELED:
                    e.Result = AppManager.SyncResult.SyncDownloadCancel;
                    e.StoreId = appId;
                    e.ErrorCode = (AppManager.ErrorCodeEnum)result;
                    SyncResultNotify?.Invoke(this, e);
                    break;
                case Interop.CallBackType.WAS_EVENT_INSTALL_PROGRESS:
                    e.Result = AppManager.SyncResult.SyncInstallProgress;
                    e.StoreId = appId;
                    e.Progress = progress;
                    e.ErrorCode = AppManager.ErrorCodeEnum.ErrNone;
                    SyncResultNotify?.Invoke(this, e);
                    break;
                case Interop.CallBackType.WAS_EVENT_INSTALL_SUCCESS:
                    e.Result = AppManager.SyncResult.SyncInstallSuccess;
                    e.StoreId = appId;
                    e.ErrorCode = AppManager.ErrorCodeEnum.ErrNone;
                    SyncResultNotify?.Invoke(this, e);
                    break;
                case Interop.CallBackType.WAS_EVENT_INSTALL_FALIED:
                    e.Result = AppManager.SyncResult.SyncInstallFail;
                    e.StoreId = appId;
                    e.ErrorCode = (AppManager.ErrorCodeEnum)result;
                    SyncResultNotify?.Invoke(this, e);
                    break;
                case Interop.CallBackType.WAS_EVENT_UNINSTALL_START:
                    e.Result = AppManager.SyncResult.SyncUnInstallStart;
                    e.StoreId = appId;
                    e.Progress = progress;
                    e.ErrorCode = AppManager.ErrorCodeEnum.ErrNone;
                    SyncResultNotify?.Invoke(this, e);
                    break;
                case Interop.CallBackType.WAS_EVENT_UNINSTALL_PROGRESS:
                    e.Result = AppManager.SyncResult.SyncUnInstallProgress;
                    e.StoreId = appId;
                    e.Progress = progress;
                    e.ErrorCode = AppManager.ErrorCodeEnum.ErrNone;
                    SyncResultNotify?.Invoke(this, e);
                    break;
                case Interop.CallBackType.WAS_EVENT_UNINSTALL_SUCCESS:
                    e.Result = AppManager.SyncResult.SyncUnInstallSuccess;
                    e.StoreId = appId;
                    e.ErrorCode = AppManager.ErrorCodeEnum.ErrNone;
                    SyncResultNotify?.Invoke(this, e);
                    break;
                case Interop.CallBackType.WAS_EVENT_UNINSTALL_FAILED:
                    e.Result = AppManager.SyncResult.SyncUnInstallFail;
                    e.StoreId = appId;
                    e.ErrorCode = (AppManager.ErrorCodeEnum)result;
                    SyncResultNotify?.Invoke(this, e);
                    break;
                // Sync-wide outcomes concern no single app, so the empty StoreId default is sent.
                case Interop.CallBackType.WAS_EVENT_APP_SYNC_COMPLETED:
                    e.Result = AppManager.SyncResult.SyncSuccess;
                    e.ErrorCode = AppManager.ErrorCodeEnum.ErrNone;
                    SyncResultNotify?.Invoke(this, e);
                    break;
                case Interop.CallBackType.WAS_EVENT_APP_SYNC_UNINSTALL_COMPLETED:
                    e.Result = AppManager.SyncResult.SyncUninstallComplete;
                    e.ErrorCode = AppManager.ErrorCodeEnum.ErrNone;
                    SyncResultNotify?.Invoke(this, e);
                    break;
                case Interop.CallBackType.WAS_EVENT_APP_SYNC_INSTALL_COMPLETED:
                    e.Result = AppManager.SyncResult.SyncInstallComplete;
                    e.ErrorCode = AppManager.ErrorCodeEnum.ErrNone;
                    SyncResultNotify?.Invoke(this, e);
                    break;
                case Interop.CallBackType.WAS_EVENT_APP_SYNC_FAILED:
                    e.Result = AppManager.SyncResult.SyncFail;
                    e.ErrorCode = (AppManager.ErrorCodeEnum)result;
                    SyncResultNotify?.Invoke(this, e);
                    break;
                // Init progress is the only sync case that reports a progress value together with
                // the native result code.
                case Interop.CallBackType.WAS_EVENT_APP_INIT_PROGRESS:
                    e.Result = AppManager.SyncResult.SyncProgress;
                    e.Progress = progress;
                    e.ErrorCode = (AppManager.ErrorCodeEnum)result;
                    SyncResultNotify?.Invoke(this, e);
                    break;
                // Plugin events are consumed without raising anything, as is any type this switch
                // does not list.
                case Interop.CallBackType.WAS_EVENT_INSTALL_PLUGIN:
                    break;
                case Interop.CallBackType.WAS_EVENT_DOWNLOAD_PLUGIN_FAILED:
                    break;
                case Interop.CallBackType.WAS_EVENT_INSTALL_PLUGIN_SUCCESS:
                    break;
                case Interop.CallBackType.WAS_EVENT_INSTALL_PLUGIN_FAILED:
                    break;
            }
        }
        /// <summary>
        /// Handles auto-update completion and terminate notifications. The auto-update event raised
        /// here has a null sender and carries only Result and UserData, so StoreId, Progress and
        /// ErrorCode keep their defaults.
        /// </summary>
        internal void AppNotifyCallBack(string appId, Interop.CallBackType type, int progress, int result, IntPtr userData)
        {
            NotifyCallBackEventArgs args = new NotifyCallBackEventArgs();
            args.storeId = appId;
            args.type = type;
            args.progress = progress;
            args.result = result;
            args.userData = userData;
            Log.Info(Tag, $"AppNotifyCallBack type {type}");
            Log.Info(Tag, $"storeId1={args.storeId}, progress={args.progress.ToString()}, result={args.result.ToString()}, type={args.type.ToString()}");
            switch (type)
            {
                case Interop.CallBackType.WAS_EVENT_RM_RESTORE_SUCCESS:
                    {

                    }
                    break;
                case Interop.CallBackType.WAS_EVENT_RM_RESTORE_FAILED:
                    {

                    }
                    break;
                case Interop.CallBackType.WAS_EVENT_APP_AUTO_UPDATE_COMPLETE:
                    {
                        AppManager.AutoUpdateResultEventArgs e = new AppManager.AutoUpdateResultEventArgs();
                        e.Result = AppManager.AutoUpdateResult.Success;
                        e.UserData = userData;
                        AutoUpdateResultNotify?.Invoke(null, e);
                    }
                    break;
                // Both terminate outcomes raise the same Terminated event. A subscriber tells them
                // apart by args.type, for example WAS_EVENT_TERMINATE_FAILED.
                case Interop.CallBackType.WAS_EVENT_TERMINATE:
                    {
                        Log.Info(Tag, "Interop.CallBackType.WAS_EVENT_TERMINATE");
                        Terminated?.Invoke(null, args);
                    }
                    break;
                case Interop.CallBackType.WAS_EVENT_TERMINATE_FAILED:
                    {
                        Log.Info(Tag, "Interop.CallBackType.WAS_EVENT_TERMINATE_FAILED");
                        Terminated?.Invoke(null, args);
                    }
                    break;
            }
        }
        /// <summary>
        /// Maps auto-update notifications to AutoUpdateResultNotify with this Bridge as sender.
        /// Unlike SyncNotifyCallBack, it copies StoreId and Progress before the switch, so every
        /// raised event carries them: a DOWNLOAD_SUCCESS with progress 100 is reported with
        /// Progress 100.
        /// </summary>
        internal void AutoUpdateNotifyCallBack(string appId, Interop.CallBackType type, int progress, int result, IntPtr userData)
        {
            Log.Info(Tag, $"AutoUpdateNotifyCallBack in type {type}");
            Log.Info(Tag, $"appId={appId}, progress={progress.ToString()}, result={result.ToString()}, type={type.ToString()}");
            AppManager.AutoUpdateResultEventArgs e = new AppManager.AutoUpdateResultEventArgs();
            e.UserData = userData;
            e.StoreId = appId;
            e.Progress = progress;
            // The native result becomes ErrorCode only for download success, download failure,
            // download cancel and install failure. Every other raised case reports ErrNone.
            switch (type)
            {
                case Interop.CallBackType.WAS_EVENT_INSTALL_START:
                    e.Result = AppManager.AutoUpdateResult.InstallStart;
                    e.ErrorCode = AppManager.ErrorCodeEnum.ErrNone;
                    AutoUpdateResultNotify?.Invoke(this, e);
                    break;
                case Interop.CallBackType.WAS_EVENT_DOWNLOAD_PROGRESS:
                    e.Result = AppManager.AutoUpdateResult.DownloadProgress;
                    e.ErrorCode = AppManager.ErrorCodeEnum.ErrNone;
                    AutoUpdateResultNotify?.Invoke(this, e);
                    break;
                case Interop.CallBackType.WAS_EVENT_DOWNLOAD_SUCCESS:
                    e.Result = AppManager.AutoUpdateResult.DownloadSuccess;
                    e.ErrorCode = (AppManager.ErrorCodeEnum)result;
                    AutoUpdateResultNotify?.Invoke(this, e);
                    break;
                case Interop.CallBackType.WAS_EVENT_DOWNLOAD_FAILED:
                    e.Result = AppManager.AutoUpdateResult.DownloadFailed;
                    e.ErrorCode = (AppManager.ErrorCodeEnum)result;
                    AutoUpdateResultNotify?.Invoke(this, e);
                    break;
                case Interop.CallBackType.WAS_EVENT_DOWNLOAD_CANCELED:
                    e.Result = AppManager.AutoUpdateResult.DownloadCanceled;
                    e.ErrorCode = (AppManager.ErrorCodeEnum)result;
                    AutoUpdateResultNotify?.Invoke(this, e);
                    break;
                case Interop.CallBackType.WAS_EVENT_INSTALL_PROGRESS:
                    e.Result = AppManager.AutoUpdateResult.InstallProgress;
                    e.ErrorCode = AppManager.ErrorCodeEnum.ErrNone;
                    AutoUpdateResultNotify?.Invoke(this, e);
                    break;
                case Interop.CallBackType.WAS_EVENT_INSTALL_SUCCESS:
                    e.Result = AppManager.AutoUpdateResult.InstallSuccess;
                    e.ErrorCode = AppManager.ErrorCodeEnum.ErrNone;
                    AutoUpdateResultNotify?.Invoke(this, e);
                    break;
                case Interop.CallBackType.WAS_EVENT_INSTALL_FALIED:
                    e.Result = AppManager.AutoUpdateResult.InstallFailed;
                    e.ErrorCode = (AppManager.ErrorCodeEnum)result;
                    AutoUpdateResultNotify?.Invoke(this, e);
                    break;
                // A sync install-completed event is reported here as InstallCompleted, and the
                // overall auto-update completion as Success.
                case Interop.CallBackType.WAS_EVENT_APP_SYNC_INSTALL_COMPLETED:
                    e.Result = AppManager.AutoUpdateResult.InstallCompleted;
                    e.ErrorCode = AppManager.ErrorCodeEnum.ErrNone;
                    AutoUpdateResultNotify?.Invoke(this, e);
                    break;
                case Interop.CallBackType.WAS_EVENT_APP_AUTO_UPDATE_COMPLETE:
                    e.Result = AppManager.AutoUpdateResult.Success;
                    e.ErrorCode = AppManager.ErrorCodeEnum.ErrNone;
                    AutoUpdateResultNotify?.Invoke(this, e);
                    break;
                // Plugin events and any unlisted type raise nothing.
                case Interop.CallBackType.WAS_EVENT_INSTALL_PLUGIN:
                    break;
                case Interop.CallBackType.WAS_EVENT_DOWNLOAD_PLUGIN_FAILED:
                    break;
                case Interop.CallBackType.WAS_EVENT_INSTALL_PLUGIN_SUCCESS:
                    break;
                case Interop.CallBackType.WAS_EVENT_INSTALL_PLUGIN_FAILED:
                    break;
            }
        }
        /// <summary>
        /// Reads listCount AppSyncListData records laid out back to back in native memory and wraps
        /// each one in MgrAppInfo. The pointer advances by the marshaled struct size on each step,
        /// so Interop.AppSyncListData must match the native layout exactly, or every record after
        /// the first is read at the wrong offset.
        /// </summary>
        internal List<MgrAppInfo> MarshalSyncStructArrayToList(IntPtr app_list, uint listCount)
        {
            List<MgrAppInfo> appsInfoList = new List<MgrAppInfo>();
            // Example: with a struct size of 40 and app_list at 0x1000, three records are read
            // from 0x1000, 0x1028 and 0x1050.
            long structSize = Marshal.SizeOf<Interop.AppSyncListData>();
            Log.Info(Tag, $"MarshalSyncStructArrayToList structSize {structSize}, listCount {listCount}, app_list {app_list}");

            // A count of 0 skips the loop and returns an empty list. The returned list is never
            // null.
            for (int i = 0; i < (long)listCount; i++)
            {
                // A zero pointer on the first pass logs an error and returns an empty list,
                // whatever listCount says.
                if (IntPtr.Zero != app_list)
                {
                    Interop.AppSyncListData sync = Marshal.PtrToStructure<Interop.AppSyncListData>(app_list);
                    appsInfoList.Add(new MgrAppInfo(sync));
                    // The address arithmetic goes through Int64 so the pointer is not truncated on
                    // 64-bit platforms.
                    app_list = new IntPtr(app_list.ToInt64() + (long)structSize);
                    Log.Error(Tag, "app_list" + app_list.ToString() + "list count " + listCount.ToString());
                }
                else
                {
                    Log.Error(Tag, "app_list is NULL,sync list count " + listCount.ToString());
                    break;
                }
            }
            Log.Info(Tag, $"MarshalSyncStructArrayToList out");
            return appsInfoList;
        }
        /// <summary>
        /// Marshals the native sync list, logs each entry and raises SyncListNotify. The native
        /// result code is only logged and is not passed to subscribers.
        /// </summary>
        internal void ListNotifyCallBack(IntPtr userData, int result, IntPtr appsinfo, uint count)
        {
            List<MgrAppInfo> tempResult = MarshalSyncStructArrayToList(appsinfo, count);
            int i = 0;
            Log.Error(Tag, "ListNotifyCallBack count " + count.ToString() + ", result" + result.ToString() + ", appsinfo " + appsinfo.ToString() + ", userData  " + userData.ToString() + ", count out" + tempResult.Count.ToString());
            for (i = 0; i < tempResult.Count; i++)
            {
                Log.Info(Tag, $"StoreId={tempResult[i].StoreId}, State={tempResult[i].State}, Title={tempResult[i].Title}," +
                    $" AppIcon={tempResult[i].AppIcon}, AppPanelIcon={tempResult[i].AppPanelIcon},FirstScreenIcon={tempResult[i].FirstScreenIcon}," +
                    $"Version={tempResult[i].Version}, UpdateDate={tempResult[i].UpdateDate}, Size={tempResult[i].Size}, Featured={tempResult[i].Featured}," +
                    $" IconClorPick={tempResult[i].IconClorPick}, FontClorPick={tempResult[i].FontClorPick}, IsDisplay={tempResult[i].IsDisplay}," +
                    $" FirstScreenIconDir={ tempResult[i].FirstScreenIconDir}, HiddenInstall={tempResult[i].IsHiddenInstall}");
            }
            // Count comes from the list actually built, so it always equals AppsList.Count, even
            // when marshaling stopped at a zero pointer.
            AppManager.MgrListEventArgs e = new AppManager.MgrListEventArgs();
            e.UserData = userData;
            e.AppsList = tempResult;
            e.Count = (uint)tempResult.Count;
            SyncListNotify?.Invoke(this, e);
            Log.Info(Tag, $"ListNotifyCallBack out");
        }
        /// <summary>
        /// Uses the same marshaling and per-entry logging as ListNotifyCallBack but raises
        /// AutoUpdateListNotify. The result parameter is not used.
        /// </summary>
        internal void AutoUpdateListNotifyCallBack(IntPtr userData, int result, IntPtr appsinfo, uint count)
        {
            List<MgrAppInfo> tempResult = MarshalSyncStructArrayToList(appsinfo, count);
            int i = 0;
            Log.Info(Tag, $"AutoUpdateListNotifyCallBack count {count}");
            for (i = 0; i < tempResult.Count; i++)
            {
                Log.Info(Tag, $"StoreId={tempResult[i].StoreId}, State={tempResult[i].State}, Title={tempResult[i].Title}, " +
                    $"AppIcon={tempResult[i].AppIcon}, AppPanelIcon={tempResult[i].AppPanelIcon}, FirstScreenIcon={tempResult[i].FirstScreenIcon} " +
                    $"Version={tempResult[i].Version},UpdateDate={tempResult[i].UpdateDate}, Size={tempResult[i].Size}, Featured={tempResult[i].Featured}, " +
                    $"IconClorPick={tempResult[i].IconClorPick}, FontClorPick={tempResult[i].FontClorPick}, IsDisplay={tempResult[i].IsDisplay}, FirstScreenIconDir={tempResult[i].FirstScreenIconDir}, HiddenInstall={tempResult[i].IsHiddenInstall}");
            }
            AppManager.MgrListEventArgs e = new AppManager.MgrListEventArgs();
            e.UserData = userData;
            e.AppsList = tempResult;
            e.Count = count;
            AutoUpdateListNotify?.Invoke(this, e);
            Log.Info(Tag, $"AutoUpdateListNotifyCallBack out");
        }

        #endregion

        /// <summary>
        /// Next index to hand out. It is static and shared with registerCallbacks, so every
        /// registration from any caller draws from one sequence.
        /// </summary>
        private static uint uIndex = 0;
        /// <summary>
        /// Registry keyed by the index that native code returns as userData. One-shot dispatchers
        /// remove their entry after invoking it. Listener entries persist until the matching
        /// Remove* method finds them by handler.
        /// </summary>
        private static Dictionary<uint, StorCallBackInfo> registerCallbacks = new Dictionary<uint, StorCallBackInfo>();

        #region Singleton

        /// <summary>
        /// One registration. Each Store* method fills one handler property plus UserData, so a
        /// dispatcher reads only the handler slot of its own kind. The other slots stay null, which
        /// the ?.Invoke calls tolerate.
        /// </summary>
        internal class StorCallBackInfo
        {
            public AppManager.InstallEventHandler InstallHandler { get; set; }
            public AppManager.RequestStoreidHandler StoreidHandler { get; set; }
            public AppManager.BuiltinAppServiceResetHandler BuiltinResetHandler { get; set; }
            public AppManager.AppInstallStatusHandler InstallStatusHandler { get; set; }
            public AppManager.RequestRemoveAppUserDataHandler RemoveUserDataHandler { get; set; }
            public AppManager.CheckAppSupportHandler AppSupportHandler { get; set; }
            public AppManager.RequestAndroidInfoHandler AndroidInfoHandler { get; set; }

            public TypeInstall Einstall { get; set; }
            /// <summary>
            /// The caller's own pointer, kept with the handler; the native userData value carries
            /// the registry index instead.
            /// </summary>
            public IntPtr UserData { get; set; }

            public AppDB.FactoryResetTypeChangeHandler FactoryResetTypeHandler { get; set; }
            public AppDB.AppsyncStartChangeHandler AppsyncStartHandler { get; set; }
            public AppDB.SmarthubResetChangeHandler SmarthubResetHandler { get; set; }
            public AppDB.InstalledAppIdChangeHandler InstalledAppIdHandler { get; set; }
            /// <summary>
            /// With these defaults an entry behaves as a single install/uninstall request with no
            /// user pointer, unless the Store* method overrides them.
            /// </summary>
            public StorCallBackInfo()
            {
                Einstall = TypeInstall.TypeInstallUninstall;
                UserData = IntPtr.Zero;
            }
        }
        /// <summary>
        /// Stores storeInfo under the current uIndex, returns that key and then advances. Trace:
        /// uIndex 0 stores at key 0, sets uIndex to 1 and returns 0. At uIndex 2147483647 it stores
        /// at that key, resets uIndex to 0 and returns 2147483647, so numbering restarts at 0.
        /// Assignment through the indexer replaces any entry still held under a reused key rather
        /// than throwing.
        /// </summary>
        internal uint GetCallBackIndex(StorCallBackInfo storeInfo)
        {
            registerCallbacks[uIndex] = storeInfo;

            Log.Info(Tag, $"StoreCallBack {uIndex}, hashcode {uIndex.GetHashCode()}");
            if (uIndex >= uCallBackMaxIndex)
            {
                uint ret = uIndex;
                uIndex = 0;
                return ret;
            }
            else
            {
                uIndex++;
                return uIndex - 1;
            }
        }
        /// <summary>
        /// Registers an install/uninstall handler. eType decides which events end the registration
        /// in InstallNotifyCallBack, and the returned index is the value native code must hand back
        /// as userData.
        /// </summary>
        internal uint StoreInstallCallBack(AppManager.InstallEventHandler eventNotify, IntPtr userData, TypeInstall eType)
        {
            StorCallBackInfo storeInfo = new StorCallBackInfo();
            storeInfo.Einstall = eType;
            storeInfo.UserData = userData;
            storeInfo.InstallHandler = eventNotify;
            return GetCallBackIndex(storeInfo);
        }

        /// <summary>
        /// One-shot: RequestStoreidNotifyCallBack removes the entry after its first notification.
        /// </summary>
        internal uint StoreRequestStoreidCallBack(AppManager.RequestStoreidHandler eventNotify, IntPtr userData)
        {
            StorCallBackInfo storeInfo = new StorCallBackInfo();
            storeInfo.UserData = userData;
            storeInfo.StoreidHandler = eventNotify;
            return GetCallBackIndex(storeInfo);
        }

        /// <summary>
        /// Kept through progress notifications and removed only when
        /// WAS_EVENT_BUILTIN_APP_SERVICE_RESET_END arrives.
        /// </summary>
        internal uint StoreBuiltinServiceResetCallBack(AppManager.BuiltinAppServiceResetHandler eventNotify, IntPtr userData)
        {
            StorCallBackInfo storeInfo = new StorCallBackInfo();
            storeInfo.UserData = userData;
            storeInfo.BuiltinResetHandler = eventNotify;
            return GetCallBackIndex(storeInfo);
        }

        /// <summary>
        /// One-shot: removed after the first install-status notification.
        /// </summary>
        internal uint StoreAppInstallStatusCallBack(AppManager.AppInstallStatusHandler eventNotify, IntPtr userData)
        {
            StorCallBackInfo storeInfo = new StorCallBackInfo();
            storeInfo.UserData = userData;
            storeInfo.InstallStatusHandler = eventNotify;
            return GetCallBackIndex(storeInfo);
        }

        /// <summary>
        /// Listener registration. FactoryResetTypeChangeNotifyCallBack never removes it, so it
        /// lasts until RemoveFactoryResetTypeChangeCallBack is called with an equal handler.
        /// </summary>
        internal uint StoreFactoryResetTypeChangeCallBack(AppDB.FactoryResetTypeChangeHandler eventNotify, IntPtr userData)
        {
            StorCallBackInfo storeInfo = new StorCallBackInfo();
            storeInfo.UserData = userData;
            storeInfo.FactoryResetTypeHandler = eventNotify;
            return GetCallBackIndex(storeInfo);
        }

        /// <summary>
        /// Listener registration that lasts until RemoveAppsyncStartStatusChangeCallBack is called
        /// with an equal handler.
        /// </summary>
        internal uint StoreAppsyncStartChangeCallBack(AppDB.AppsyncStartChangeHandler eventNotify, IntPtr userData)
        {
            StorCallBackInfo storeInfo = new StorCallBackInfo();
            storeInfo.UserData = userData;
            storeInfo.AppsyncStartHandler = eventNotify;
            return GetCallBackIndex(storeInfo);
        }

        /// <summary>
        /// Listener registration that lasts until RemoveSmarthubResetStatusChangeCallBack is called
        /// with an equal handler.
        /// </summary>
        internal uint StoreSmarthubResetChangeCallBack(AppDB.SmarthubResetChangeHandler eventNotify, IntPtr userData)
        {
            StorCallBackInfo storeInfo = new StorCallBackInfo();
            storeInfo.UserData = userData;
            storeInfo.SmarthubResetHandler = eventNotify;
            return GetCallBackIndex(storeInfo);
        }
        /// <summary>
        /// Listener registration that lasts until RemoveInstalledAppIdChangeCallBack is called with
        /// an equal handler.
        /// </summary>
        internal uint StoreInstalledAppIdChangeCallBack(AppDB.InstalledAppIdChangeHandler eventNotify, IntPtr userData)
        {
            StorCallBackInfo storeInfo = new StorCallBackInfo();
            storeInfo.UserData = userData;
            storeInfo.InstalledAppIdHandler = eventNotify;
            return GetCallBackIndex(storeInfo);
        }

        /// <summary>
        /// Scans a snapshot list of the registry, because removing from a Dictionary while
        /// enumerating it directly throws InvalidOperationException. Delegate == compares targets
        /// and methods, so every entry registered with an equal handler is removed, including one
        /// handler registered twice under two indexes.
        /// </summary>
        internal void RemoveFactoryResetTypeChangeCallBack(AppDB.FactoryResetTypeChangeHandler FactoryResetTypeChangeEventNotify)
        {
            foreach (KeyValuePair<uint, StorCallBackInfo> item in new List<KeyValuePair<uint, StorCallBackInfo>>(registerCallbacks))
            {
                StorCallBackInfo callBackInfo = item.Value;
                if (FactoryResetTypeChangeEventNotify == callBackInfo.FactoryResetTypeHandler)
                {
                    Log.Info(Tag, $"jdoe-x-RemoveFactoryResetTypeChangeCallBack index is {item.Key} ");
                    registerCallbacks.Remove(item.Key);
                }
                Log.Info(Tag, "registerCallbacks-item.Key = " + item.Key.ToString() + ", item.Value = " + item.Value);
            }
        }

        /// <summary>
        /// Uses the same snapshot scan as RemoveFactoryResetTypeChangeCallBack, matching on
        /// AppsyncStartHandler.
        /// </summary>
        internal void RemoveAppsyncStartStatusChangeCallBack(AppDB.AppsyncStartChangeHandler AppsyncStartChangeEventNotify)
        {
            foreach (KeyValuePair<uint, StorCallBackInfo> item in new List<KeyValuePair<uint, StorCallBackInfo>>(registerCallbacks))
            {
                StorCallBackInfo callBackInfo = item.Value;
                if (AppsyncStartChangeEventNotify == callBackInfo.AppsyncStartHandler)
                {
                    Log.Info(Tag, $"RemoveAppsyncStartStatusChangeCallBack index is {item.Key} ");
                    registerCallbacks.Remove(item.Key);
                }
                Log.Info(Tag, "registerCallbacks-item.Key = " + item.Key.ToString() + ", item.Value = " + item.Value);
            }
        }
        /// <summary>
        /// Uses the same snapshot scan, matching on SmarthubResetHandler.
        /// </summary>
        internal void RemoveSmarthubResetStatusChangeCallBack(AppDB.SmarthubResetChangeHandler SmarthubResetChangeEventNotify)
        {
            foreach (KeyValuePair<uint, StorCallBackInfo> item in new List<KeyValuePair<uint, StorCallBackInfo>>(registerCallbacks))
            {
                StorCallBackInfo callBackInfo = item.Value;
                if (SmarthubResetChangeEventNotify == callBackInfo.SmarthubResetHandler)
                {
                    Log.Info(Tag, $"RemoveSmarthubResetStatusChangeCallBack index is {item.Key} ");
                    registerCallbacks.Remove(item.Key);
                }
                Log.Info(Tag, "registerCallbacks-item.Key = " + item.Key.ToString() + ", item.Value = " + item.Value);
            }
        }
        /// <summary>
        /// Uses the same snapshot scan, matching on InstalledAppIdHandler.
        /// </summary>
        internal void RemoveInstalledAppIdChangeCallBack(AppDB.InstalledAppIdChangeHandler InstalledAppIdChangeEventNotify)
        {
            foreach (KeyValuePair<uint, StorCallBackInfo> item in new List<KeyValuePair<uint, StorCallBackInfo>>(registerCallbacks))
            {
                StorCallBackInfo callBackInfo = item.Value;
                if (InstalledAppIdChangeEventNotify == callBackInfo.InstalledAppIdHandler)
                {
                    Log.Info(Tag, $"RemoveInstalledAppIdChangeCallBack index is {item.Key} ");
                    registerCallbacks.Remove(item.Key);
                }
                Log.Info(Tag, "registerCallbacks-item.Key = " + item.Key.ToString() + ", item.Value = " + item.Value);
            }
        }
        /// <summary>
        /// One-shot: removed after RemoveAppUserDataNotifyCallBack delivers the result.
        /// </summary>
        internal uint StoreRemoveAppUserDataCallBack(AppManager.RequestRemoveAppUserDataHandler eventNotify, IntPtr userData)
        {
            StorCallBackInfo storeInfo = new StorCallBackInfo();
            storeInfo.UserData = userData;
            storeInfo.RemoveUserDataHandler = eventNotify;
            return GetCallBackIndex(storeInfo);
        }

        /// <summary>
        /// One-shot: removed after the first support-check notification.
        /// </summary>
        internal uint StoreCheckAppSupportCallBack(AppManager.CheckAppSupportHandler eventNotify, IntPtr userData)
        {
            StorCallBackInfo storeInfo = new StorCallBackInfo();
            storeInfo.UserData = userData;
            storeInfo.AppSupportHandler = eventNotify;
            return GetCallBackIndex(storeInfo);
        }

        /// <summary>
        /// One-shot: removed after the first Android info response.
        /// </summary>
        internal uint StoreRequestAndroidInfoCallBack(AppManager.RequestAndroidInfoHandler eventNotify, IntPtr userData)
        {
            StorCallBackInfo storeInfo = new StorCallBackInfo();
            storeInfo.UserData = userData;
            storeInfo.AndroidInfoHandler = eventNotify;
            return GetCallBackIndex(storeInfo);
        }

        /// <summary>
        /// Routes an install/uninstall notification to the handler registered under the index
        /// carried in userData, then uses the entry's Einstall to decide whether the request is
        /// finished. The handler always runs before any removal, so it sees the terminal event
        /// itself. Both enum casts rely on Interop.CallBackType and AppManager.CallBackEventType
        /// sharing numeric values.
        /// </summary>
        internal static void InstallNotifyCallBack(string appId, Interop.CallBackType type, int progress, int result, IntPtr userData)
        {
            // Converting an IntPtr to int throws OverflowException for values outside int's range;
            // indexes from GetCallBackIndex never exceed int.MaxValue. For example, userData 7
            // looks up key 7.
            uint Index = (uint)(int)userData;
            Log.Info(Tag, $"InstallNotifyCallBack in {appId}  type {type}, progress {progress}, result {result}, Index {Index}, callback count {registerCallbacks.Count}");
            if (registerCallbacks.ContainsKey(Index))
            {
                registerCallbacks[Index].InstallHandler?.Invoke(appId, (AppManager.CallBackEventType)type, progress, (AppManager.ErrorCodeEnum)result, registerCallbacks[Index].UserData);
                // TypeMonitor has no case here, so this method never removes a monitor
                // registration.
                switch (registerCallbacks[Index].Einstall)
                {
                    case TypeInstall.TypeInstallUninstall:
                        {
                            //end type
                            switch ((AppManager.CallBackEventType)type)
                            {
                                // A single request ends on a download failure or cancel, an
                                // install or uninstall outcome, or a cancel outcome. Start and
                                // progress events keep the entry.
                                case AppManager.CallBackEventType.WAS_EVENT_DOWNLOAD_FAILED:
                                case AppManager.CallBackEventType.WAS_EVENT_DOWNLOAD_CANCELED:
                                case AppManager.CallBackEventType.WAS_EVENT_INSTALL_SUCCESS:
                                case AppManager.CallBackEventType.WAS_EVENT_INSTALL_FALIED:
                                case AppManager.CallBackEventType.WAS_EVENT_UNINSTALL_SUCCESS:
                                case AppManager.CallBackEventType.WAS_EVENT_UNINSTALL_FAILED:
                                case AppManager.CallBackEventType.WAS_EVENT_DOWNLOAD_CANCELED_SUCCESS:
                                case AppManager.CallBackEventType.WAS_EVENT_DOWNLOAD_CANCELED_FAILED:
                                    {
                                        registerCallbacks.Remove(Index);
                                    }
                                    break;
                            }
                        }
                        break;
                    // A multi-app registration ends only on an install outcome or a download
                    // failure. For example, WAS_EVENT_UNINSTALL_SUCCESS or a download cancel
                    // leaves it registered.
                    case TypeInstall.TypeMultiInstallUninstall:
                        {
                            AppManager.CallBackEventType callbacktype = (AppManager.CallBackEventType)type;
                            switch (callbacktype)
                            {
                                case AppManager.CallBackEventType.WAS_EVENT_INSTALL_SUCCESS:
                                case AppManager.CallBackEventType.WAS_EVENT_INSTALL_FALIED:
                                case AppManager.CallBackEventType.WAS_EVENT_DOWNLOAD_FAILED:
                                    {
                                        registerCallbacks.Remove(Index);
                                    }
                                    break;
                            }
                        }
                        break;
                }
            }
            else
            {
                // An unknown index, such as one already removed after a terminal event, is logged
                // and the notification is dropped.
                Log.Error(Tag, $"no Index key {Index}");
            }
        }

        /// <summary>
        /// Delivers the store-id status to the registered handler once, then removes the entry, so
        /// later notifications with that index reach only the error log. If the handler throws, the
        /// Remove call is skipped and the exception propagates into the native callback.
        /// </summary>
        internal static void RequestStoreidNotifyCallBack(string storeId, Interop.WASManagerAPI.was_apps_status_e status, string eTag, IntPtr userData)
        {
            uint Index = (uint)(int)userData;
            Log.Info(Tag, $"RequestStoreidNotifyCallBack in storeId {storeId}, status {status}, eTag {eTag}, Index {Index}, callback count {registerCallbacks.Count}");
            if (registerCallbacks.ContainsKey(Index))
            {
                registerCallbacks[Index].StoreidHandler?.Invoke(storeId, (AppManager.AppStatus)status, eTag, registerCallbacks[Index].UserData);
                registerCallbacks.Remove(Index);
            }
            else
            {
                Log.Error(Tag, $"no Index key {Index}");
            }
        }

        /// <summary>
        /// Forwards every progress notification with the caller's UserData. The entry is kept until
        /// WAS_EVENT_BUILTIN_APP_SERVICE_RESET_END, which reaches the handler before the entry is
        /// removed.
        /// </summary>
        internal static void BuiltinAppServiceResetNotifyCallBack(Interop.CallBackType type, int progress, IntPtr userData)
        {
            uint Index = (uint)(int)userData;
            Log.Info(Tag, $"BuiltinAppServiceResetNotifyCallBack in type {type}, progress {progress}, Index {Index}, callback count {registerCallbacks.Count}");

            if (registerCallbacks.ContainsKey(Index))
            {
                registerCallbacks[Index].BuiltinResetHandler?.Invoke((AppManager.CallBackEventType)type, progress, registerCallbacks[Index].UserData);

                switch ((AppManager.CallBackEventType)type)
                {
                    case AppManager.CallBackEventType.WAS_EVENT_BUILTIN_APP_SERVICE_RESET_END:
                        {
                            Log.Info(Tag, $"BuiltinAppServiceResetNotifyCallBack remove Index {Index}");
                            registerCallbacks.Remove(Index);
                        }
                        break;
                }
            }
            else
            {
                Log.Error(Tag, $"no Index key {Index}");
            }
        }

        /// <summary>
        /// One-shot: status is cast to AppInstallStatusEnum, so both enums must share numeric
        /// values. The entry is removed after the handler returns.
        /// </summary>
        internal static void AppInstallStatusNotifyCallBack(string storeId, Interop.WASManagerAPI.was_app_install_status_e status, IntPtr userData)
        {
            uint Index = (uint)(int)userData;
            Log.Info(Tag, $"AppInstallStatusNotifyCallBack in store id {storeId}, status {status}, Index {Index}, callback count {registerCallbacks.Count}");
            if (registerCallbacks.ContainsKey(Index))
            {
                registerCallbacks[Index].InstallStatusHandler?.Invoke(storeId, (AppManager.AppInstallStatusEnum)status, registerCallbacks[Index].UserData);
                Log.Info(Tag, $"AppInstallStatusNotifyCallBack remove Index {Index}");
                registerCallbacks.Remove(Index);
            }
            else
            {
                Log.Error(Tag, $"no Index key {Index}");
            }
        }

        /// <summary>
        /// Listener dispatch: invokes the handler but leaves the entry in place, so later
        /// factory-reset type changes keep arriving.
        /// </summary>
        internal static void FactoryResetTypeChangeNotifyCallBack(Interop.WASDBAPI.was_factory_reset_type_e type, IntPtr userData)
        {
            uint Index = (uint)(int)userData;
            Log.Info(Tag, $"FactoryResetTypeChangeNotifyCallBack in Index {Index}, callback count {registerCallbacks.Count}");
            if (registerCallbacks.ContainsKey(Index))
            {
                registerCallbacks[Index].FactoryResetTypeHandler?.Invoke((AppDB.FactoryResetType)type, registerCallbacks[Index].UserData);
            }
            else
            {
                Log.Error(Tag, $"no Index key {Index}");
            }
        }

        /// <summary>
        /// Listener dispatch: the entry stays registered after each app-sync start change.
        /// </summary>
        internal static void AppsyncStartChangeNotifyCallBack(Interop.WASDBAPI.was_appsync_start_status_e status, IntPtr userData)
        {
            uint Index = (uint)(int)userData;
            Log.Info(Tag, $"AppsyncTypeChangeNotifyCallBack in Index {Index}, callback count {registerCallbacks.Count}");
            if (registerCallbacks.ContainsKey(Index))
            {
                registerCallbacks[Index].AppsyncStartHandler?.Invoke((AppDB.AppsyncStartStatus)status, registerCallbacks[Index].UserData);
            }
            else
            {
                Log.Error(Tag, $"no Index key {Index}");
            }
        }

        /// <summary>
        /// Listener dispatch: the entry stays registered after each Smart Hub reset status change.
        /// </summary>
        internal static void SmarthubResetChangeNotifyCallBack(Interop.WASDBAPI.was_smarthub_reset_status_e status, IntPtr userData)
        {
            uint Index = (uint)(int)userData;
            Log.Info(Tag, $"SmarthubResetChangeNotifyCallBack in Index {Index}, callback count {registerCallbacks.Count}");
            if (registerCallbacks.ContainsKey(Index))
            {
                registerCallbacks[Index].SmarthubResetHandler?.Invoke((AppDB.SmarthubResetStatus)status, registerCallbacks[Index].UserData);
            }
            else
            {
                Log.Error(Tag, $"no Index key {Index}");
            }
        }

        /// <summary>
        /// Listener dispatch: the app id is forwarded unchanged and the entry stays registered.
        /// </summary>
        internal static void InstalledAppIdChangeNotifyCallBack(string app_id, IntPtr userData)
        {
            uint Index = (uint)(int)userData;
            Log.Info(Tag, $"InstalledAppIdChangeNotifyCallBack in Index {Index}, callback count {registerCallbacks.Count}");
            if (registerCallbacks.ContainsKey(Index))
            {
                registerCallbacks[Index].InstalledAppIdHandler?.Invoke(app_id, registerCallbacks[Index].UserData);
            }
            else
            {
                Log.Error(Tag, $"no Index key {Index}");
            }
        }

        /// <summary>
        /// One-shot: result is forwarded as a raw int rather than cast to ErrorCodeEnum, and the
        /// entry is removed after the handler returns.
        /// </summary>
        internal static void RemoveAppUserDataNotifyCallBack(string storeId, int result, IntPtr userData)
        {
            uint Index = (uint)(int)userData;
            Log.Info(Tag, $"RemoveAppUserDataNotifyCallBack in store id {storeId}, result {result}, Index {Index}, callback count {registerCallbacks.Count}");
            if (registerCallbacks.ContainsKey(Index))
            {
                registerCallbacks[Index].RemoveUserDataHandler?.Invoke(storeId, result, registerCallbacks[Index].UserData);
                Log.Info(Tag, $"RemoveAppUserDataNotifyCallBack remove Index {Index}");
                registerCallbacks.Remove(Index);
            }
            else
            {
                Log.Error(Tag, $"no Index key {Index}");
            }
        }

        /// <summary>
        /// One-shot: state and result are cast to AppManager.AppSupport and ErrorCodeEnum, which
        /// must share the native numeric values. The entry is removed after the handler returns.
        /// </summary>
        internal static void AppSupportNotifyCallBack(string storeId, Interop.WASManagerAPI.was_app_support_e state, string appVersion, int result, IntPtr userData)
        {
            uint Index = (uint)(int)userData;
            Log.Info(Tag, $"AppSupportNotifyCallBack in store id {storeId}, state{state},  appVersion {appVersion}, result {result}, callback count {registerCallbacks.Count}");
            if (registerCallbacks.ContainsKey(Index))
            {
                registerCallbacks[Index].AppSupportHandler?.Invoke(storeId, (AppManager.AppSupport)state, appVersion, (AppManager.ErrorCodeEnum)result, userData);
                Log.Info(Tag, $"AppSupportNotifyCallBack remove Index {Index}");
                registerCallbacks.Remove(Index);
            }
            else
            {
                Log.Error(Tag, $"no Index key {Index}");
            }
        }

        /// <summary>
        /// One-shot: result is cast to ErrorCodeEnum and the response string is forwarded unchanged
        /// before the entry is removed.
        /// </summary>
        internal static void AndroidInfoNotifyCallBack(int result, string response, IntPtr userData)
        {
            uint Index = (uint)(int)userData;
            Log.Info(Tag, $"AndroidInfoNotifyCallBack in result id {result}, response{response} callback count {registerCallbacks.Count}");
            if (registerCallbacks.ContainsKey(Index))
            {
                registerCallbacks[Index].AndroidInfoHandler?.Invoke((AppManager.ErrorCodeEnum)result, response, userData);
                Log.Info(Tag, $"AndroidInfoNotifyCallBack remove Index {Index}");
                registerCallbacks.Remove(Index);
            }
            else
            {
                Log.Error(Tag, $"no Index key {Index}");
            }
        }
        #endregion
    }
}
