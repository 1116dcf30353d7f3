using System;
using System.Runtime.InteropServices;
using Tizen.Applications;

internal static partial class Interop
{
    /// <summary>The web-app service manager: install, update, uninstall, sync and auto-update of store apps.</summary>
    internal static partial class WASManagerAPI
    {
        internal enum was_app_id_type_e
        {
            WAS_APP_ID = 0,
            WAS_APP_RUNTITLE = 1
        }

        /// <summary>An app named by store id or by run title.</summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct was_app_id_s
        {
            public string id;
            public was_app_id_type_e type;
        }

        /// <summary>Same values as AppManager.AppInstallStatusEnum.</summary>
        internal enum was_app_install_status_e : uint
        {
            WAS_APP_STATUS_WILL_BE_INSTALLED = 0,
            WAS_APP_STATUS_OTHERS = 1
        }

        /// <summary>Same values as AppManager.AppSupport.</summary>
        internal enum was_app_support_e : uint
        {
            WAS_APP_SUPPORTED = 0,
            WAS_APP_NOT_SUPPORTED = 1,
            WAS_APP_NOT_CONFIRMED = 2
        }

        /// <summary>Same values as AppManager.AppStatus.</summary>
        internal enum was_apps_status_e : uint
        {
            WAS_APP_INSTALLED = 0,
            WAS_APP_NOT_INSTALLED = 1,
            WAS_APP_NOT_CONFIRMED = 2,
            WAS_APP_NOT_SUPPORT = 3
        }

        /// <summary>Same order as AppManager.NeedMemoryType.</summary>
        internal enum was_apps_operation_type_e : uint
        {
            WAS_OPERATION_APP_SYNC = 0,
            WAS_OPERATION_APP_AUTO_UPDATE = 1,
            WAS_OPERATION_APP_MANUAL_UPDATE = 2,
            WAS_OPERATION_GAME_AUTO_UPDATE = 3,
            WAS_OPERATION_GAME_MANUAL_UPDATE = 4
        }

        /// <summary>Same order as AppManager.AppSyncStatus.</summary>
        internal enum was_apps_sync_status_e
        {
            WAS_APPS_SYNC_INIT = 0,
            WAS_APPS_SYNC_START = 1,
            WAS_APPS_SYNC_COMPLETE = 2,
            WAS_APPS_SYNC_FAIL_OTHER = 3,
            WAS_APPS_SYNC_FAIL_MEMORY_FULL = 4
        }

        /// <summary>Same order as AppManager.AutoUpdateStatus.</summary>
        internal enum was_auto_update_status_e
        {
            WAS_AUTO_UPDATE_INIT = 0,
            WAS_AUTO_UPDATE_START = 1,
            WAS_AUTO_UPDATE_COMPLETE = 2,
            WAS_AUTO_UPDATE_FAIL_OTHER = 3,
            WAS_AUTO_UPDATE_FAIL_MEMORY_FULL = 4
        }

        [StructLayout(LayoutKind.Sequential)]
        internal struct was_debug_info_s
        {
            public string apps_db_status;
            public string networks_status;
            public string hubsite_status;
            public string sync_status;
            public string server_type;
            public string duid;
            public string country;
            public string model_id;
            public string mac_addr;
            public string firmware_version;
            public string sef_version;
            public string wp_baseline;
            public string local_time;
            public string product_type;
            public string category_type;
            public string chip_info;
            public string lineup_model;
            public string local_set;
            public string wrt_db;
            public string webapp_launchfail;
        }

        [StructLayout(LayoutKind.Sequential)]
        internal struct was_device_need_memory_s
        {
            public string device_path;
            public string need_memory;
        }

        [StructLayout(LayoutKind.Sequential)]
        internal struct was_app_package_size_info_s
        {
            public long app_size;
            public long data_size;
            public long cache_size;
        }

        [StructLayout(LayoutKind.Sequential)]
        internal struct was_installing_app_s
        {
            public string app_id;
            public string app_title;
            public int is_hidden_install;
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void was_app_list_cb(IntPtr userData, int result, IntPtr appsInfo, uint count);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void was_app_id_notify_cb(string storeId, was_apps_status_e status, string eTag, IntPtr userData);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void was_builtin_app_service_reset_cb(CallBackType type, int progress, IntPtr userData);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void was_app_install_status_cb(string storeId, was_app_install_status_e status, IntPtr userData);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void was_remove_app_user_data_cb(string storeId, int result, IntPtr userData);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void was_app_support_notify_cb(string storeId, was_app_support_e state, string appVersion, int result, IntPtr userData);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void was_android_info_cb(int result, string response, IntPtr userData);

        [DllImport(Libraries.WASManager, EntryPoint = "was_app_sync")]
        internal static extern int WASAppSync_0(was_app_list_cb listCb, was_app_notify_cb resultCb, IntPtr userData);
        [DllImport(Libraries.WASManager, EntryPoint = "was_install_webapp")]
        internal static extern int WASInstallWebApp_0(was_app_id_s app, string pkgPath, string installPath, was_app_notify_cb cb, IntPtr userData);
        [DllImport(Libraries.WASManager, EntryPoint = "was_cancel_install_webapp")]
        internal static extern int WASCancelInstallWebApp_0(was_app_id_s app, was_app_notify_cb cb, IntPtr userData);
        [DllImport(Libraries.WASManager, EntryPoint = "was_uninstall_webapp")]
        internal static extern int WASUninstallWebApp_0(was_app_id_s app, was_app_notify_cb cb, IntPtr userData);
        [DllImport(Libraries.WASManager, EntryPoint = "was_force_uninstall_webapp")]
        internal static extern int WASForceUninstallWebApp_0(was_app_id_s app, was_app_notify_cb cb, IntPtr userData);
        [DllImport(Libraries.WASManager, EntryPoint = "was_update_webapp")]
        internal static extern int WASUpdateWebApp_0(was_app_id_s app, was_app_notify_cb cb, IntPtr userData);
        [DllImport(Libraries.WASManager, EntryPoint = "was_multi_uninstall_webapp")]
        internal static extern int WASMultiUninstallWebApp_0(string[] storeIds, int count, was_app_notify_cb cb, IntPtr userData);
        [DllImport(Libraries.WASManager, EntryPoint = "was_cancel_multi_uninstall_webapp")]
        internal static extern int WASCancelMultiUninstallWebApp_0(was_app_notify_cb cb, IntPtr userData);
        [DllImport(Libraries.WASManager, EntryPoint = "was_monitor_webapp_install_status")]
        internal static extern int WASMonitorWebAppInstallStatus_0(was_app_id_s app, was_app_notify_cb cb, IntPtr userData);
        [DllImport(Libraries.WASManager, EntryPoint = "was_unmonitor_webapp_install_status")]
        internal static extern int WASUnmonitorWebAppInstallStatus_0(was_app_id_s app);
        /// <summary>apps: a malloc'ed array of count was_installing_app_s.</summary>
        [DllImport(Libraries.WASManager, EntryPoint = "was_get_installing_apps")]
        internal static extern int WASGetInstallingApps_0(out IntPtr apps, out int count);
        /// <summary>list: a malloc'ed array of count was_device_need_memory_s.</summary>
        [DllImport(Libraries.WASManager, EntryPoint = "was_get_device_need_memory_for_operation")]
        internal static extern int WASGetDeviceNeedMemoryForOperation_0(was_apps_operation_type_e type, out IntPtr list, out int count);
        [DllImport(Libraries.WASManager, EntryPoint = "was_get_app_auto_update_status")]
        internal static extern int WASGetAppAutoUpdateStatus_0(out was_auto_update_status_e status);
        [DllImport(Libraries.WASManager, EntryPoint = "was_monitor_app_auto_update")]
        internal static extern int WASMonitorAppAutoUpdate_0(was_app_list_cb listCb, was_app_notify_cb resultCb, IntPtr userData);
        [DllImport(Libraries.WASManager, EntryPoint = "was_app_auto_update")]
        internal static extern int WASAppAutoUpdate_0();
        [DllImport(Libraries.WASManager, EntryPoint = "was_sct_guide_message_string")]
        internal static extern int WASSCTGuideMessageString_0(out IntPtr message);
        [DllImport(Libraries.WASManager, EntryPoint = "was_sct_diagnose_string")]
        internal static extern int WASSCTDiagnoseString_0(out IntPtr message, out int result);
        [DllImport(Libraries.WASManager, EntryPoint = "was_get_debug_info")]
        internal static extern int WASGetDebugInfo_0(out was_debug_info_s info);
        [DllImport(Libraries.WASManager, EntryPoint = "was_request_appid_by_runtitle")]
        internal static extern int WASRequestappidByRuntitle_0(string runTitle, string eTag, was_app_id_notify_cb cb, IntPtr userData);
        [DllImport(Libraries.WASManager, EntryPoint = "was_builtin_app_service_reset")]
        internal static extern int WASBuiltinAppServiceReset_0(was_builtin_app_service_reset_cb cb, IntPtr userData);
        [DllImport(Libraries.WASManager, EntryPoint = "was_install_app")]
        internal static extern int WASInstallApp_0(SafeAppControlHandle request, was_app_notify_cb cb, IntPtr userData);
        [DllImport(Libraries.WASManager, EntryPoint = "was_uninstall_app")]
        internal static extern int WASUninstallApp_0(SafeAppControlHandle request, was_app_notify_cb cb, IntPtr userData);
        [DllImport(Libraries.WASManager, EntryPoint = "was_skip_update_popup")]
        internal static extern int WASSkipUpdatePopup_0(string storeId);
        [DllImport(Libraries.WASManager, EntryPoint = "was_get_apps_sync_status")]
        internal static extern int WASGetAppsSyncStatus_0(out was_apps_sync_status_e status);
        [DllImport(Libraries.WASManager, EntryPoint = "was_request_app_install_status")]
        internal static extern int WASRequestAppInstallStatus_0(string storeId, was_app_install_status_cb cb, IntPtr userData);
        [DllImport(Libraries.WASManager, EntryPoint = "was_check_app_install_status")]
        internal static extern int WASCheckAppInstallStatus_0(string storeId, out was_app_install_status_e status);
        [DllImport(Libraries.WASManager, EntryPoint = "was_get_app_package_size_info")]
        internal static extern int WASGetAppPackageSizeInfo_0(string storeId, out was_app_package_size_info_s size);
        [DllImport(Libraries.WASManager, EntryPoint = "was_request_remove_app_user_data")]
        internal static extern int WASRequestRemoveAppUserData_0(string storeId, was_remove_app_user_data_cb cb, IntPtr userData);
        [DllImport(Libraries.WASManager, EntryPoint = "was_check_app_support")]
        internal static extern int WASCheckAppSupport_0(string storeId, was_app_support_notify_cb cb, IntPtr userData);
        [DllImport(Libraries.WASManager, EntryPoint = "was_request_android_info")]
        internal static extern int WASRequestAndroidInfo_0(int queryCode, string queryParam, was_android_info_cb cb, IntPtr userData);
    }
}
