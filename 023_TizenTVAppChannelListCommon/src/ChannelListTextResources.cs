using System.Globalization;

namespace Tizen.TV.App.ChannelList.ChannelListTextResources
{
    public static class TextResources
    {
    /// <summary>
    /// The shown texts of the channel list by string id (English; the string tables of other languages are not in
    /// the repo). Culture is the language asked for.
    /// </summary>
    public class Resources
    {
        public static CultureInfo Culture { get; set; }

        public static string COM_SID_ALL_CHANNELS_ABBRVIATION => "All";
        public static string COM_SID_FREE_KR_TRICOLOR => "Free";
        public static string COM_SID_NOT_AVAILABLE_KR_CHANNEL => "Not available on this channel.";
        public static string COM_SID_OPTION_NOT_AVAILABLE_WHILE_RECORDING => "This option is not available while recording.";
        public static string COM_SID_STOP_RECORDING_KR_STOP => "Stop Recording";
        public static string SID_ANALOG => "Analogue";
        public static string SID_DATA_OTHER => "Data/Other";
        public static string SID_NOT_AVAILABLE_WHILE_TIMESHIFT => "Not available while Timeshift is running.";
        public static string SID_OK => "OK";
        public static string SID_RADIO => "Radio";
        public static string SID_SCRAMBLED => "Scrambled";
        public static string SID_STOP_TIMESHIFT_KR_17 => "Stop Timeshift";
        public static string SID_TV => "TV";
        public static string TV_SID_BUTTON => "Button";
        public static string TV_SID_CHANNEL_LIST_RECORDING_STOP_EDIT_CH_CONTINUE => "Recording will stop to edit channels. Continue?";
        public static string TV_SID_CHANNEL_LIST_RECORDING_STOP_EDIT_FAVORITE_CONTINUE => "Recording will stop to edit favourites. Continue?";
        public static string TV_SID_CHANNEL_LIST_TIMESHIFT_STOP_EDIT_CH_CONTINUE => "Timeshift will stop to edit channels. Continue?";
        public static string TV_SID_CHANNEL_LIST_TIMESHIFT_STOP_EDIT_FAVORITES_CONTINUE => "Timeshift will stop to edit favourites. Continue?";
        public static string TV_SID_CH_TRY_PERFORMING_CHANNEL_SCAN_CHANGING_LEFT => "No channels found. Try performing a channel scan.";
        public static string TV_SID_MIX_ITEMS => "{0} items";
        public static string TV_SID_QUAVILOR_TV_PLUS => "TV Plus";
        public static string TV_SID_SCAN_NOW => "Scan Now";
        public static string UID_CANCEL => "Cancel";
    }
    }
}
