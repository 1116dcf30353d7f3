using System.Globalization;

namespace Tizen.TV.App.ChannelList.ChannelManagerTextResources
{
    public static class TextResources
    {
    /// <summary>
    /// The shown texts of the channel manager by string id (English; the string tables of other languages are not
    /// in the repo). Culture is the language asked for.
    /// </summary>
    public class Resources
    {
        public static CultureInfo Culture { get; set; }

        public static string COM_CHANGE_NUMBER_ABBR_13 => "Change Number";
        public static string COM_IDS_CALENDAR_LAST => "Last";
        public static string COM_MIX_ENTER_NEW_NAME_MAX_LEN_MSG => "Enter a new name for {0} (up to {1} characters).";
        public static string COM_REMOVED_SUCCESSFULLY => "Removed successfully.";
        public static string COM_SID_PRINCIPLE_MIX_CDJUN_PIN_ENTERED_DELETED_PIN_MUST_DIGITS_LENGTH => "PIN deleted. The PIN must be {0} digits long.";
        public static string COM_SID_RESTORE_KR_CHANNEL => "Restore";
        public static string COM_TV_RENAME_FAVORITES => "Rename Favourites";
        public static string COM_TV_SID_ENTER_PIN_LOCK_SELECTED_ITEM => "Enter your PIN to lock the selected item.";
        public static string COM_TV_SID_ENTER_PIN_UNLOCK_SELECTED_ITEM => "Enter your PIN to unlock the selected item.";
        public static string COM_TV_SID_MIX_CHANNELS => "{0} channels";
        public static string SID_CANCEL => "Cancel";
        public static string SID_DELETE => "Delete";
        public static string SID_LOCK => "Lock";
        public static string SID_OK => "OK";
        public static string SID_SEARCH => "Search";
        public static string SID_UNLOCK => "Unlock";
        public static string TV_RENAME_CHANNEL => "Rename Channel";
        public static string TV_SID_BIXBY_CLIENT_MIX_PIN_MUST_BE_DIGITS_IN_LENGTH => "The PIN must be {0} digits long.";
        public static string TV_SID_BROADCAST_MIX_CH_BEEN_ADDED => "{0} channels have been added.";
        public static string TV_SID_BUTTON => "Button";
        public static string TV_SID_CANNOT_DELETE_CHANNEL => "This channel cannot be deleted.";
        public static string TV_SID_CHANGE_ORDER_ABBR_12 => "Change Order";
        public static string TV_SID_CH_ADD_CHANNELS => "Add Channels";
        public static string TV_SID_CH_FIRST => "First";
        public static string TV_SID_CH_SAVE_AND_EXIT => "Save and Exit";
        public static string TV_SID_CMS_DELETED => "Deleted";
        public static string TV_SID_COPY_CHANNEL => "Copy Channel";
        public static string TV_SID_DELETED_SUCCESSFULLY_KR_ED => "Deleted successfully.";
        public static string TV_SID_DELETE_SELECTED_CHANNELS => "Delete the selected channels?";
        public static string TV_SID_DELETE_SELECTED_LOCKED_CHANNELS => "The selection holds locked channels. Delete them?";
        public static string TV_SID_LOCK_UNLOCK => "Lock/Unlock";
        public static string TV_SID_MIX_CHANGED_TO => "Changed to {0}";
        public static string TV_SID_MIX_ENTER_NEW_NAME_CH_MAX_MSG => "Enter a new name for channel {0} (up to {1} characters).";
        public static string TV_SID_NAGSAM_PIN_ENTERED_INCORRECT_TRY_AGAIN_KR_PRINCIPLE => "The PIN you entered is incorrect. Try again.";
        public static string TV_SID_NO_CHANNELS => "No channels";
        public static string TV_SID_NO_CHANNEL_SELECTED => "No channel selected.";
        public static string TV_SID_PRINCIPLE_MIX_CEJUL_STARS_ENTERED => "{0} stars entered";
        public static string TV_SID_PRINCIPLE_MIX_CEJUL_STAR_ENTERED => "{0} star entered";
        public static string TV_SID_QUAVILOR_TV_PLUS_CH_BEEN_RESTORED => "TV Plus channels have been restored.";
        public static string TV_SID_REMOVE_SELECTED_CHANNELS_FAVORITES => "Remove the selected channels from Favourites?";
        public static string TV_SID_RESOTRE_QUAVILOR_TV_PLUS => "Restore TV Plus";
        public static string TV_SID_TO_DELETE_LOCKED_CHANNEL_ENTER_PIN_MSG => "To delete a locked channel, enter your PIN.";
        public static string TV_SID_VG_MIX_BETWEEN_A_AND_B => "between {0} and {1}";
        public static string TV_SID_VG_RESTORED_SUCCESSFULLY => "Restored successfully.";
        public static string UID_REMOVE => "Remove";
    }
    }
}
