using System;
using System.Runtime.InteropServices;
using Tizen.Applications;

internal static partial class Interop
{
    /// <summary>The web-app service's app database: installed apps, their ids and the database state.</summary>
    internal static partial class WASDBAPI
    {
        /// <summary>Same values as AppDB.FactoryResetType.</summary>
        internal enum was_factory_reset_type_e
        {
        }

        /// <summary>Same values as AppDB.AppsyncStartStatus.</summary>
        internal enum was_appsync_start_status_e
        {
        }

        /// <summary>Same values as AppDB.SmarthubResetStatus.</summary>
        internal enum was_smarthub_reset_status_e
        {
        }

        /// <summary>Same values as WASDBSyncState.</summary>
        internal enum was_db_sync_state_e
        {
            WAS_DB_SYNC_NOT_READY = 0,
            WAS_DB_SYNC_DONE = 1
        }

        /// <summary>One installed app (strings malloc'ed; a missing value is null).</summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct was_app_info_s
        {
            public string store_id;
            public string app_id;
            public string package_name;
            public string title;
            public string runtitle;
            public string version;
            public string type;
            public int apps_type;
            public string native_id;
            public string firstscreen_icon_dir;
            public string firstscreen_icon_path;
            public int is_need_update;
            public int is_need_uninstall;
            public int is_usb_app;
            public int is_locked;
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void was_factory_reset_type_changed_cb(was_factory_reset_type_e type, IntPtr userData);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void was_appsync_start_changed_cb(was_appsync_start_status_e status, IntPtr userData);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void was_smarthub_reset_status_changed_cb(was_smarthub_reset_status_e status, IntPtr userData);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void was_installed_appid_changed_cb(string appId, IntPtr userData);

        /// <summary>id: a store id, app id or package name. 0; -1 when no installed app has it; -2 while the database is not ready.</summary>
        [DllImport(Libraries.WASDB, EntryPoint = "was_db_get_app_info")]
        internal static extern int WASDBGetAppInfo(string id, out was_app_info_s info);
        /// <summary>apps: a malloc'ed array of count was_app_info_s.</summary>
        [DllImport(Libraries.WASDB, EntryPoint = "was_db_get_app_list")]
        internal static extern int WASDBGetAppList(int feature, int viewMode, out IntPtr apps, out int count);
        [DllImport(Libraries.WASDB, EntryPoint = "was_db_get_sync_state")]
        internal static extern int WASDBGetSyncState(out was_db_sync_state_e state);
        /// <summary>appId: a malloc'ed string.</summary>
        [DllImport(Libraries.WASDB, EntryPoint = "was_db_get_app_id")]
        internal static extern int WASDBGetAppId(string storeId, out IntPtr appId);
        /// <summary>json: a malloc'ed string; the request's extra data filters the list.</summary>
        [DllImport(Libraries.WASDB, EntryPoint = "was_db_get_app_list_json")]
        internal static extern int WASDBGetAppListJson(SafeAppControlHandle request, out IntPtr json);
        [DllImport(Libraries.WASDB, EntryPoint = "was_db_check_app_is_installing")]
        internal static extern int WASDBCheckAppIsInstalling(string storeId, out int installing);
    }
}
