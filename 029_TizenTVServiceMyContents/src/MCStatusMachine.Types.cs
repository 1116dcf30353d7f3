/*
 * Declares value structs that bundle request settings, thumbnail and folder thumbnail request
 * parameters, and play info and shuffle or repeat settings, along with the status and action enums
 * of a status machine. Structs are copied on assignment and when passed by value, so a callee that
 * changes a field does not change the caller's copy. The status values are set explicitly and
 * grouped by browser, music player and DMR music state.
 */
using Tizen.Multimedia;
using Tizen.Multimedia.Remoting;

namespace Tizen.TV.Service.MyContents
{
    /// <summary>
    /// The default value leaves every string null, every bool false and every int 0, so callers
    /// must set each field a request needs.
    /// </summary>
    public struct MCRequestOption
    {
        public string param_source_name;
        public string param_scan_path;
        public string param_content_type;
        public string param_sort_category;
        public string param_prepare_data;
        public bool param_is_uhd;
        public string param_folder_id;
        public bool param_selected;
        public string param_type;
        public bool in_folder;
        public string thumbnailBase;
        public int param_event;
        public int param_agent;
        public string param_model_name;
        public int param_bus_value;
        public int param_device_value;
        public string param_playlist_name;
        public bool param_is_only_playlist;
        public bool param_is_partial;

        public bool partialUpdate;
        public bool param_is_refresh;
    }

    public struct RequestThumbParam
    {
        public string param_origin_path;
        public string param_save_path;
        public int param_media_type;
        public int param_source_type;
        public int param_thumb_width;
        public int param_thumb_height;
        public int param_orientation;
        public int param_used_cache;
        public int param_video_frame_count;
        public int param_thumb_user_data;
        public int param_thumb_type;
        public string param_mount_type;
    }

    public struct RequestFolderThumbParam
    {
        public string param_folder_thumb_path;
        public string param_folder_thumb_content_type;
        public int param_folder_thumb_request_num;
        public int param_folder_thumb_target_width;
        public int param_folder_thumb_target_height;
        public int param_folder_thumb_user_data;
    }

    public struct VconfPlayInfoParam
    {
        public string app_name;
        public string media_id;
        public bool need_update;
    }

    public struct VconfParam
    {
        public string shuffleMode;
        public string repeatMode;
    }



    public enum StatusMachine_Status : int
    {
        /// <summary>
        /// Statuses carry explicit numbers 0 to 13, and then MYCONTENT_END jumps to 100, so code
        /// converting from int must not assume a contiguous range.
        /// </summary>
        INITIAL = 0,

        BROWSER_ACITVE = 1,
        BROWSER_DEACITVE = 2,

        // MUSICPLAYER
        CONTENT_MUSICPLAYER_ACITVE = 3,
        CONTENT_MUSICPLAYER_DEACITVE = 4,

        // DMR MUSIC ACTIVE
        DMR_MUSIC_ACTIVE_WITHOUT_BROWSER = 5,
        DMR_MUSIC_ACTIVE_WITH_ACTIVE_BROWSER = 6,
        DMR_MUSIC_ACTIVE_WITH_DEACTIVE_BROWSER = 7,

        // MUSICPLAYER SCENE
        MUSICPLAYER_WITHOUT_BROWSER_ACTIVE = 8,
        MUSICPLAYER_WITHOUT_BROWSER_DEACTIVE = 9,
        MUSICPLAYER_WITH_ACTIVE_BROWSER_ACTIVE = 10,
        MUSICPLAYER_WITH_ACTIVE_BROWSER_DEACTIVE = 11,
        MUSICPLAYER_WITH_DEACTIVE_BROWSER_ACTIVE = 12,
        MUSICPLAYER_WITH_DEACTIVE_BROWSER_DEACTIVE = 13,

        MYCONTENT_END = 100,
    }

    public enum StatusMachine_Action : int
    {
        /// <summary>
        /// Actions take implicit consecutive values starting at 0, so inserting a member in the
        /// middle renumbers every later action.
        /// </summary>
        NONO = 0,
        LAUNCH_BROWSER,
        PAUSE,
        RESUME,
        BROWSER_SELECT_MUSIC,
        RETURN_KEY,
        STOP_KEY,
        MUSIC_PLAY_FINISH,
        DISCONNECT_CURRENT_BROWSER_DEVICE,
        DMR_REQUEST_LAUNCH,
        DMR_REQUEST_STOP,
        DMR_REQUEST_PLAY_NEXT,
        USB_LAUNCHER_PLAY_MUSIC,
        DISCONNECT_CURRENT_PLAY_DEVICE,
    }


}
