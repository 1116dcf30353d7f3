namespace AppInfoViewer
{
    /// <summary>
    /// Fixed names of the viewer: its app id, the preference keys of the cached built-in app list,
    /// the app folders and the marker files it watches.
    /// </summary>
    internal static class ComDef
    {
        public const string APPLICATION_ID = "com.quavilor.tv.appinfoviewer";
        /// <summary>Both the reply header that carries the tag and the preference key it is kept under.</summary>
        public const string ETagKey = "ETag";
        public const string AppListResponseKey = "AppListResponse";
        public const string RW_APP_PATH = "/opt/usr/apps";
        public const string RO_APP_PATH = "/usr/apps";
        public const string DATE_TIME_FORMAT = "yyyy-MM-dd HH:mm:ss";
        /// <summary>Present while the web-app service updates all built-in downloadable apps.</summary>
        public const string WAS_UPDATE_APP = "/opt/usr/apps/webappservice/was_update_app";
        /// <summary>Name prefix of the marker files written into the RW app folder by background installs.</summary>
        public const string BACKGROUND_INSTALL_PREFIX = "bg_install_";
    }

    /// <summary>
    /// Screen areas of the viewer (1920x1080): title row, list area and the info/help row width.
    /// </summary>
    internal static class ComData
    {
        public const int TITLEAREA_W = 1920;
        public const int TITLEAREA_H = 50;
        public const int LISTAREA_W = 1920;
        public const int LISTAREA_H = 800;
        public const int INFOAREA_W = 1920;
    }

    /// <summary>
    /// Values of the web-app service's boot status (vconf memory/was/boot_status).
    /// </summary>
    public enum BootingStatus
    {
        E_NONE = 0,
        E_WAS_LAUNCH_DONE,
        E_AUTO_UPDATE,
        E_DONE
    }
}
