using System;
using System.Runtime.InteropServices;

/// <summary>
/// Native entry points of the web-app service ("WAS") that this part calls: the manager
/// (install, sync, update), the app database and the launcher libraries.
/// </summary>
internal static partial class Interop
{
    internal static partial class Libraries
    {
        public const string WASManager = "/usr/lib/libwas_manager_api.so";
        public const string WASDB = "/usr/lib/libwas_db_api.so";
        public const string WASLauncher = "/usr/lib/libwas_launcher_api.so";
        public const string Libc = "libc.so.6";
    }

    internal static partial class Libc
    {
        /// <summary>Frees memory the service handed back (strings and arrays are malloc'ed).</summary>
        [DllImport(Libraries.Libc, EntryPoint = "free")]
        internal static extern void Free(IntPtr ptr);
    }

    /// <summary>
    /// Event of a service callback. The install, uninstall, multi-uninstall and reset values are the
    /// same numbers as AppManager.CallBackEventType, which the bridge casts them to.
    /// </summary>
    internal enum CallBackType
    {
        WAS_EVENT_INSTALL_START = 100,
        WAS_EVENT_DOWNLOAD_PROGRESS = 101,
        WAS_EVENT_DOWNLOAD_SUCCESS = 102,
        WAS_EVENT_DOWNLOAD_FAILED = 103,
        WAS_EVENT_DOWNLOAD_CANCELED = 104,
        WAS_EVENT_INSTALL_PROGRESS = 109,
        WAS_EVENT_INSTALL_SUCCESS = 110,
        WAS_EVENT_INSTALL_FALIED = 111,
        WAS_EVENT_UNINSTALL_START = 120,
        WAS_EVENT_UNINSTALL_PROGRESS = 121,
        WAS_EVENT_UNINSTALL_SUCCESS = 122,
        WAS_EVENT_UNINSTALL_FAILED = 123,
        WAS_EVENT_DOWNLOAD_CANCELED_SUCCESS = 130,
        WAS_EVENT_DOWNLOAD_CANCELED_FAILED = 131,
        WAS_EVENT_MULTI_UNINSTALL_START = 140,
        WAS_EVENT_MULTI_UNINSTALL_PROGRESS = 141,
        WAS_EVENT_MULTI_UNINSTALL_CANCELED = 142,
        WAS_EVENT_MULTI_UNINSTALL_COMPLETE = 143,
        WAS_EVENT_CANCEL_MULTI_UNINSTALL_COMPLETE = 144,
        WAS_EVENT_APP_SYNC_COMPLETED = 150,
        WAS_EVENT_APP_SYNC_FAILED = 151,
        WAS_EVENT_APP_SYNC_INSTALL_COMPLETED = 152,
        WAS_EVENT_APP_SYNC_UNINSTALL_COMPLETED = 153,
        WAS_EVENT_APP_INIT_PROGRESS = 154,
        WAS_EVENT_APP_AUTO_UPDATE_COMPLETE = 155,
        WAS_EVENT_INSTALL_PLUGIN = 160,
        WAS_EVENT_DOWNLOAD_PLUGIN_FAILED = 161,
        WAS_EVENT_INSTALL_PLUGIN_SUCCESS = 162,
        WAS_EVENT_INSTALL_PLUGIN_FAILED = 163,
        WAS_EVENT_RM_RESTORE_SUCCESS = 170,
        WAS_EVENT_RM_RESTORE_FAILED = 171,
        WAS_EVENT_LAUNCH_START = 200,
        WAS_EVENT_LAUNCHED = 201,
        WAS_EVENT_SHOWED = 202,
        WAS_EVENT_LAUNCH_FAILED = 203,
        WAS_EVENT_RESUME = 204,
        WAS_EVENT_RESUME_FAILED = 205,
        WAS_EVENT_TERMINATE = 206,
        WAS_EVENT_TERMINATE_FAILED = 207,
        WAS_EVENT_BUILTIN_APP_SERVICE_RESET_START = 500,
        WAS_EVENT_BUILTIN_APP_SERVICE_RESET_PROGRESS = 501,
        WAS_EVENT_BUILTIN_APP_SERVICE_RESET_END = 502
    }

    /// <summary>Progress of one app's request, sync or launch: app id, event, percent, error code.</summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal delegate void was_app_notify_cb(string appId, CallBackType type, int progress, int result, IntPtr userData);

    /// <summary>One app of a sync or auto-update list (an element of the array given to was_app_list_cb).</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct AppSyncListData
    {
        public string app_id;
        public int state;
        public string title;
        public string icon;
        public string panel_icon;
        public string firstscreen_icon;
        public string version;
        public string update_date;
        public long size;
        public int featured;
        public string icon_color_pick;
        public string font_color_pick;
        public int is_display;
        public string firstscreen_icon_dir;
        public int is_hidden_install;
    }
}
