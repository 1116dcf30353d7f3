using System;
using System.Collections.Generic;
using System.Text.Json;
using Tizen.TV.Service.CoBA.Common;

// comps10: the live TV components' (010) resources and tile data, which 010 reads from ResourceHome.dll like the
// other home component DLLs read theirs (ResourceLauncher, ResourceSource ...).
namespace Tizen.Tv.App.CoBA.Components.Home
{
    /// <summary>
    /// Texts and images of the live TV tiles. A text is looked up by its TextType name as string id (an id the
    /// text table lacks gives null, as ResourceHelper.Text does).
    /// </summary>
    public static class ResourceLiveTV
    {
        public enum TextType
        {
            AIR,
            AudioOnly,
            CABLE,
            CABLE_SUBTITLE,
            CANAL_DIGITAAL,
            CHINA_SATELLITE,
            CYFRA_PLUS,
            DIGITAL,
            DIGITURK,
            D_SMART,
            FOXSAT_HD,
            FRANSAT,
            FREESAT,
            FREETOUR,
            GALAXY_SATELLITE,
            GLOBAL_SATELLITE,
            GO_TO_TV,
            HAIYAN,
            HD_PLUS,
            HYPSAT_TV,
            KA_SAT,
            M7,
            NC_PLUS,
            NoSignal,
            ORANGE_TV,
            POLSAT,
            RAYCOM_GEN,
            SATELLITE,
            SKYBOX,
            SKYLINK,
            SKYNETWORK,
            SKY_DE,
            SKY_IRELAND,
            SKY_UK,
            SMART_HD,
            STRIPE_TV,
            SUNNIWA,
            StrNoTvPlusChannel,
            StrTvPlusIsNotInstalled,
            TELECENTER,
            TELEKOM,
            TELESAT,
            TIANTONG_SATELLITE,
            TIVUSAT,
            TURKSAT,
            TV_TUR,
            TV_TUR_FTA,
            TV_VLAANDEREN,
            UNPLUGGED,
            WENWEI,
            XPLORE,
            txt_channel_change_not_available,
            txt_notification,
            txt_ok,
            txt_rec,
            txt_smart_remote,
            txt_uses_mbr_remote_msg,
        }

        /// <summary>The package folder the live TV images are read from (ends with '/').</summary>
        public static string RESOURCE_BASE_PATH => ResourceHelper.BASE_PATH;

        /// <summary>Forces the package path lookup (Globals) and logs it.</summary>
        public static void Prepare()
        {
            FSLogger.DebugC("ResourceLiveTV : %s1", RESOURCE_BASE_PATH);
        }

        public static string Text(TextType type)
        {
            return ResourceHelper.Text(type.ToString());
        }

        /// <summary>Name and icon of the TV (broadcast) source, passed to the TV viewer on a source change.</summary>
        public static Tuple<string, string> GetLiveTVSourceResource()
        {
            return new Tuple<string, string>("TV", ResourceHelper.GetResourcePathLiveTV("home_i_icon_livetv", "HOME/"));
        }

        /// <summary>Name and icon of the free-channel (TV Plus) source.</summary>
        public static Tuple<string, string> GetTVPlusSourceResource()
        {
            return new Tuple<string, string>(CommonResourceService.SERVICETAG_TVPLUS, CommonResourceService.TVPLUS_SOURCE_ICON);
        }

        /// <summary>The UI JSON of a live TV launcher tile.</summary>
        public static string GenerateLauncherIcon(UIDataLauncher launcherData)
        {
            return JsonMap.Serialize(launcherData, ResourcePIGCh.FieldOptions);
        }
    }

    public static partial class ResourceHelper
    {
        /// <summary>A live TV image right in the package's resource folder (no sub-folder).</summary>
        public static string GetResourcePathLiveTV(string fileName)
        {
            return GetResourcePathLiveTV(fileName, "");
        }
    }

    /// <summary>Texts of the On Now (live TV) row.</summary>
    public static class ResourcePIGLayer
    {
        public enum TextType
        {
            LIVETV,
        }

        public static string Text(TextType type)
        {
            return ResourceHelper.Text(type.ToString());
        }
    }

    /// <summary>The UI JSON of a PIG (preview) tile.</summary>
    public static class ResourcePIGCh
    {
        /// <summary>Tile data are plain fields: these options write (and read) them.</summary>
        public static readonly JsonSerializerOptions FieldOptions = new JsonSerializerOptions { IncludeFields = true };

        public static string GeneratePIGCh(UIDataPIGCh uiData)
        {
            return JsonMap.Serialize(uiData, FieldOptions);
        }
    }

    /// <summary>The UI JSON of the live TV setup prompt (service provider setup).</summary>
    public static class ResourceSetupPreview
    {
        public static string GenerateServiceProviderSetupPreview()
        {
            Dictionary<string, object> info = new Dictionary<string, object>()
            {
                { "title", ResourceHelper.Text("SETUP_SERVICE_PROVIDER") },
                { "focused_icon", ResourceHelper.GetResourcePathLiveTV("home_i_icon_setup_preview", "HOME/") },
            };
            return JsonMap.Serialize(info);
        }
    }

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
