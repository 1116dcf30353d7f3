namespace Tizen.TV.DownloadableApplications
{
    /// <summary>
    /// One app of a sync or auto-update list.
    /// </summary>
    public class MgrAppInfo
    {
        public string StoreId { get; internal set; }
        public int State { get; internal set; }
        public string Title { get; internal set; }
        public string AppIcon { get; internal set; }
        public string AppPanelIcon { get; internal set; }
        public string FirstScreenIcon { get; internal set; }
        public string Version { get; internal set; }
        public string UpdateDate { get; internal set; }
        public long Size { get; internal set; }
        public int Featured { get; internal set; }
        public string IconClorPick { get; internal set; }
        public string FontClorPick { get; internal set; }
        public bool IsDisplay { get; internal set; }
        public string FirstScreenIconDir { get; internal set; }
        public bool IsHiddenInstall { get; internal set; }

        internal MgrAppInfo(Interop.AppSyncListData data)
        {
            StoreId = data.app_id;
            State = data.state;
            Title = data.title;
            AppIcon = data.icon;
            AppPanelIcon = data.panel_icon;
            FirstScreenIcon = data.firstscreen_icon;
            Version = data.version;
            UpdateDate = data.update_date;
            Size = data.size;
            Featured = data.featured;
            IconClorPick = data.icon_color_pick;
            FontClorPick = data.font_color_pick;
            IsDisplay = data.is_display != 0;
            FirstScreenIconDir = data.firstscreen_icon_dir;
            IsHiddenInstall = data.is_hidden_install != 0;
        }
    }
}
