namespace Tizen.TV.DownloadableApplications
{
    /// <summary>
    /// An installed downloadable app as the web-app service's database holds it.
    /// </summary>
    public class DownloadableApp
    {
        /// <summary>
        /// Kind of app behind a store entry.
        /// </summary>
        public enum AppsType
        {
            None = 0,
            WebApp = 1,
            NativeApp = 2,
            TizenWebApp = 3
        }

        public string StoreId { get; internal set; }
        public string AppId { get; internal set; }
        public string PackageName { get; internal set; }
        public string Title { get; internal set; }
        public string Runtitle { get; internal set; }
        public string Version { get; internal set; }
        /// <summary>The app's type name as the service gives it.</summary>
        public string Type { get; internal set; }
        public AppsType AppType { get; internal set; }
        /// <summary>Id of the native app of a hybrid web app; null for a plain web app.</summary>
        public string NativeID { get; internal set; }
        /// <summary>Directory of the first-screen icons, ending with a path separator.</summary>
        public string FirstscreenIconDir { get; internal set; }
        public string FirstscreenIconPath { get; internal set; }
        public bool IsNeedUpdate { get; internal set; }
        public bool IsNeedUninstall { get; internal set; }
        public bool IsUSBApp { get; internal set; }
        public bool IsLocked { get; internal set; }

        internal DownloadableApp(Interop.WASDBAPI.was_app_info_s info)
        {
            StoreId = info.store_id;
            AppId = info.app_id;
            PackageName = info.package_name;
            Title = info.title;
            Runtitle = info.runtitle;
            Version = info.version;
            Type = info.type;
            AppType = (AppsType)info.apps_type;
            NativeID = info.native_id;
            FirstscreenIconDir = info.firstscreen_icon_dir;
            FirstscreenIconPath = info.firstscreen_icon_path;
            IsNeedUpdate = info.is_need_update != 0;
            IsNeedUninstall = info.is_need_uninstall != 0;
            IsUSBApp = info.is_usb_app != 0;
            IsLocked = info.is_locked != 0;
        }
    }
}
