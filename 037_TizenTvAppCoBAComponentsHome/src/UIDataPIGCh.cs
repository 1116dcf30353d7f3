namespace Tizen.Tv.App.CoBA.Components.Home
{
    /// <summary>
    /// The UI data of one PIG (preview) tile: the fields the view reads, written to JSON by ResourcePIGCh; the
    /// preview store's recommended entries are read into the same shape.
    /// </summary>
    public class UIDataPIGCh
    {
        public const string HomeVideoPreview = "HomeVideoPreview";
        public const string HomeVideoRecentPreview = "HomeVideoRecentPreview";
        public const string VirtualScreenView = "VirtualScreenView";

        public class Extension
        {
            public int source_type;
            public bool is_tvplus;
            public bool is_pc144;
            public int mbr_index;
            public string action_play_url;
            public string action_type;
            public string source_name;
            public string source_icon_path;
            public string source_category;
            public string source_icon_url;
            public string icon_type;
            public bool icon_fit;
            public string title_display_mode;
            public string subtitle_display_mode;
            public string portait_focus_icon;
            public string is_progress;
            public string display_from;
            public string display_until;
            public string error_msg;
            public string not_supported_title;
            public string not_supported_focused_icon;
            public string no_signal_title;
            public string no_signal_focused_icon;
            public string audio_only_title;
            public string audio_only_focused_icon;
            public bool rating_lock;
            public bool manual_lock;
            public bool is_lock;
            public bool is_atsc30;
            public string tvplus_antenna_mode;
            public string tvplus_service_mode;
            public string tvplus_text;
            public string app_id;
            public string app_store_id;
            public bool app_lock;
            public bool app_play;
            public object launch_params;
            public bool is_recent;
            public bool is_coldboot;
            public string recent_time;
            public bool info_display = true;
        }

        public string uiJsonType;
        public string title;
        public string subtitle;
        public string channel_name;
        public string channel_number;
        public string focused_icon;
        public string unfocused_icon;
        public string source;
        public string action_type;
        public string action_play_url;
        public int select_loading_time;
        public object content_detail;
        public object additionalDataForLock;
        public string extra_data;
        public Extension extension = new Extension();
    }
}
