// The app's string table (the resx designer class TextResources.TextResources.Resources is missing): the keys
// the screens use, in English, in the plainest working form. Culture is kept as set; every culture reads these texts.
using System.Globalization;

namespace TextResources
{
    public class TextResources
    {
        /// <summary>Order of the SmartView tabs (photos, videos, music), the index SetFocusTo takes.</summary>
        public enum SmartViewTabType
        {
            PHOTO = 0,
            VIDEO = 1,
            MUSIC = 2,
        }

        public class Resources
        {
            public static CultureInfo Culture { get; set; }

            public static string COM_BDP_SID_HTS_SPKR_SIZE_TEXT => "Size";
            public static string COM_BDP_SID_SUCCESSFULLY_SENT => "Successfully sent.";
            public static string COM_BDP_SID_TOOL_CDDA_PLAY_SELECTED_TEXT => "Play Selected";
            public static string COM_CANNOT_FIND_THE_FILE_YOURE_LOOKING_FOR => "Cannot find the file you're looking for.";
            public static string COM_ITEM => "Item";
            public static string COM_MAPP_SID_FRAMETV_ART_MODE => "Art Mode";
            public static string COM_MAPP_SID_INSTALLATION => "Installation";
            public static string COM_MAPP_SID_MY_PHOTOS => "My Photos";
            public static string COM_MIS_BUTTON_CONTINUE_P => "Continue";
            public static string COM_RECORDED_KR_CONTENT => "Recorded";
            public static string COM_SID_1_HOUR => "1 hour";
            public static string COM_SID_1_MINUTE_KR_BLANK => "1 minute";
            public static string COM_SID_1_SECOND => "1 second";
            public static string COM_SID_AIR => "Air";
            public static string COM_SID_ALBUM => "Album";
            public static string COM_SID_ALLOW => "Allow";
            public static string COM_SID_APP_CEAUG_OFFICE_VIEWER => "Office Viewer";
            public static string COM_SID_ARTIST => "Artist";
            public static string COM_SID_CABLE => "Cable";
            public static string COM_SID_CANCEL => "Cancel";
            public static string COM_SID_CHANNEL => "Channel";
            public static string COM_SID_CHANNEL_KR_SPACE => "Channel";
            public static string COM_SID_CHOOSE_WHERE_SEND_THIS_FILE => "Choose where to send this file.";
            public static string COM_SID_CLOSE => "Close";
            public static string COM_SID_COLON => ":";
            public static string COM_SID_DATE => "Date";
            public static string COM_SID_DELETE => "Delete";
            public static string COM_SID_DELETE_FAILED => "Delete failed.";
            public static string COM_SID_DELETING_KR_PANEL => "Deleting...";
            public static string COM_SID_DESELECT_ALL => "Deselect All";
            public static string COM_SID_DTV => "DTV";
            public static string COM_SID_DURATION => "Duration";
            public static string COM_SID_EXIT => "Exit";
            public static string COM_SID_FILTER_BY => "Filter By";
            public static string COM_SID_FORMAT => "Format";
            public static string COM_SID_GENRE => "Genre";
            public static string COM_SID_INSTALL => "Install";
            public static string COM_SID_INSTALLING => "Installing";
            public static string COM_SID_MIX_MINUTES => "{0} minutes";
            public static string COM_SID_MIX_NOT_INSTALLED_INSTALL_NOW => "{0} is not installed. Install it now?";
            public static string COM_SID_MIX_SELECTED_ITEMS_KR_ACTIVNESS => "{0} items selected";
            public static string COM_SID_NEXT => "Next";
            public static string COM_SID_NOT_AVAILABLE => "Not available";
            public static string COM_SID_OK => "OK";
            public static string COM_SID_OPTIONS => "Options";
            public static string COM_SID_PAUSE => "Pause";
            public static string COM_SID_PHOTOS => "Photos";
            public static string COM_SID_PICTURE_OFF => "Picture Off";
            public static string COM_SID_PLAY => "Play";
            public static string COM_SID_PLEASE_WAIT_UPPER => "Please wait.";
            public static string COM_SID_POPUP_WIDGET_SELECT_GUIDE => "{0}";
            public static string COM_SID_PREVIOUS => "Previous";
            public static string COM_SID_REMOTE_MOUSE_NOT_SUPPORTED_REMOTE_CONTORL_KEYBOARD => "The mouse is not supported here. Use the remote control or a keyboard.";
            public static string COM_SID_REPEAT => "Repeat";
            public static string COM_SID_RESOLUTION => "Resolution";
            public static string COM_SID_SELECT_ALL => "Select All";
            public static string COM_SID_SEND => "Send";
            public static string COM_SID_SKIP => "Skip";
            public static string COM_SID_SMNT_CAJUL_SMART_MNT => "Smart Monitor";
            public static string COM_SID_SORT => "Sort";
            public static string COM_SID_STOP => "Stop";
            public static string COM_SID_THIS_FILE_FORMAT_NOT_SUPPORTED => "This file format is not supported.";
            public static string COM_SID_TITLE => "Title";
            public static string COM_SID_TV => "TV";
            public static string COM_SID_UNKNOWN => "Unknown";
            public static string COM_SID_USED => "Used";
            public static string COM_SID_VIDEOS => "Videos";
            public static string COM_TEXT_INFORMATION_P => "Information";
            public static string COM_TV_PLEASE_CHECK_NETWORK_CONNECTION => "Please check the network connection.";
            public static string COM_TV_SENDING_DOT => "Sending...";
            public static string COM_TV_SID_AVAILABLE_UPPER => "Available";
            public static string COM_TV_SID_CH_CAPITAL => "CH";
            public static string COM_TV_SID_COTROL_BAR => "Control bar";
            public static string COM_TV_SID_DO_YOU_WANT_TO_EXIT => "Do you want to exit?";
            public static string COM_TV_SID_INSTALLING_DOT => "Installing...";
            public static string COM_TV_SID_ITEMS => "Items";
            public static string COM_TV_SID_MIX_HOURS_KR_BLANK => "{0} hours";
            public static string COM_TV_SID_MIX_OF => "{0} of {1}";
            public static string COM_TV_SID_MIX_PERCENT => "{0}%";
            public static string COM_TV_SID_MIX_SECONDS => "{0} seconds";
            public static string COM_TV_SID_MUSIC => "Music";
            public static string COM_TV_SID_REFRESH => "Refresh";
            public static string COM_TV_SID_SELECTED_ITEMS => "Selected items";
            public static string COM_TV_SID_TOTAL => "Total";
            public static string COM_TV_SID_TROUBLESHOOT => "Troubleshoot";
            public static string SID_ALL_ABBR_FULLTRANSALTION => "All";
            public static string SID_DETAILS_KR_VIEW => "Details";
            public static string SID_LOCATION_GUIDE => "Location";
            public static string SID_PLAYLIST => "Playlist";
            public static string SID_SHUFFLE => "Shuffle";
            public static string SID_UPPER_FOLDER => "Upper Folder";
            public static string TV_COPY_FAILED => "Copy failed.";
            public static string TV_SID_AMBIENT_MY_ALBUM => "My Album";
            public static string TV_SID_APPS_CANOV_GIGABYTE => "GB";
            public static string TV_SID_APPS_KILOBYTE => "KB";
            public static string TV_SID_APPS_MEGABYTE => "MB";
            public static string TV_SID_BUTTON => "button";
            public static string TV_SID_CBJAN_UNABLE_CONNECT_NW_TROUBLESHOOT_CONNECTION => "Unable to connect to the network. Troubleshoot the connection.";
            public static string TV_SID_CHECKBOX_ACC => "checkbox";
            public static string TV_SID_CHECKED => "checked";
            public static string TV_SID_CHI_HLSMIX__CDDEC_NOT_BEEN_INSTALLED_TRY_AGAIN => "{0} has not been installed. Try again.";
            public static string TV_SID_CHI_HLS_CDDEC_ART_GALLERY => "Art Gallery";
            public static string TV_SID_CHI_HLS_CEFEB_UPLOAD_A_MAXIMUM_OF_30_IMAGES_AT_A_TIME => "Upload a maximum of 30 images at a time.";
            public static string TV_SID_CHI_HLS_SEND_TO_ART_GALLERY => "Send to Art Gallery";
            public static string TV_SID_CHI_HOME_CCJUL_CANT_OPEN_TYPE_FILE_INSTALL_APP_STORE => "Can't open this type of file. Install {0} from the app store.";
            public static string TV_SID_CHI_HOME_CCJUL_CANT_OPEN_TYPE_FILE_OOBE_SETTING => "Can't open this type of file. Check the setup settings.";
            public static string TV_SID_CHI_HOME_CCJUL_DISALBE => "Disable";
            public static string TV_SID_CHI_HOME_CCJUL_DOCUMENT => "Documents";
            public static string TV_SID_CHI_HOME_CCJUL_GO_TO_INSTALL => "Go to Install";
            public static string TV_SID_CHI_HOME_CCJUL_GO_TO_OOBE => "Go to Setup";
            public static string TV_SID_CHI_HOME_CCJUL_INSTALLAITON_SUCCEEDED => "Installation succeeded.";
            public static string TV_SID_CHI_HOME_CCJUL_INSTALLATION_FAILED => "Installation failed.";
            public static string TV_SID_CHI_HOME_CCJUL_INSTALLING_APP_PLZ_WAIT => "Installing the app. Please wait.";
            public static string TV_SID_CHI_HOME_CCMAY_PROMIT_POPUP_QUAVILOR_NOT_GUARANTEE_ALLOW => "The safety of this app is not guaranteed. Allow the installation?";
            public static string TV_SID_CHI_HOME_CCSEP_APP_NOT_INSTALLED_UNEXCEPTED_PROBLEM => "The app was not installed on {0} because of an unexpected problem.";
            public static string TV_SID_CHI_HOME_CCSEP_EXISTS_APP_STORE_INSTALL_IT => "This app exists in the app store. Install it from there.";
            public static string TV_SID_CHI_HOME_CCSEP_INSTALL_ERR_PLZ_AGAIN => "Installation error. Please try again.";
            public static string TV_SID_CHI_SEARCH_CDMAY_AUTHENTICATION_FAILED_FUNCTION_UNAVAIL => "Authentication failed. This function is unavailable.";
            public static string TV_SID_CONTENT_CANNOT_SELECTED => "This content cannot be selected.";
            public static string TV_SID_CONTENT_CBNOV_MOVE_ANOTHER_FOLDER_CANCEL_FIRST => "To move to another folder, cancel first.";
            public static string TV_SID_CREATED => "Created";
            public static string TV_SID_DELETED_SUCCESSFULLY => "Deleted successfully.";
            public static string TV_SID_DELETE_SELECTED_ITEMS_QUES => "Delete the selected items?";
            public static string TV_SID_DISABLED => "disabled";
            public static string TV_SID_FEATURE_NOT_AVAILABLE_WITHOUT_CONTENT => "This feature is not available without content.";
            public static string TV_SID_FILE_NOT_SUPPORTE_UHD_2014_2016 => "This file is not supported.";
            public static string TV_SID_FORMAT_COLON => "Format:";
            public static string TV_SID_FRAMETV_MIX_RESOLUTION_ITEM_NOT_SUPPORTED_NEWLINE => "Resolution {0} x {1} is not supported.";
            public static string TV_SID_FRAME_INSUFFICIENT_SPACE => "Insufficient space.";
            public static string TV_SID_INSUFFICIENT_STORAGE_AVAIL => "Insufficient storage available.";
            public static string TV_SID_LAST_SAVED_NOT => "Not saved";
            public static string TV_SID_MYCONTENT_CBNOV_ARTEMODE_STORAGE_REACHED_NOT_SELECT_FILES => "Art mode storage is full. No more files can be selected.";
            public static string TV_SID_MYCONTENT_CBSEP_GO_TO_MY_PHOTOS => "Go to My Photos";
            public static string TV_SID_MYCONTENT_CBSEP_INSUFFICIENT_STORAGE_SPACE_AVAIL_PATH => "Insufficient storage space in {0}.";
            public static string TV_SID_MYCONTENT_CBSEP_NO_FILE_SUPPROTED_ART_MODE => "No file is supported in Art Mode.";
            public static string TV_SID_MYCONTENT_CBSEP_ONLY_PHOTO_CAN_SENT_ART_MODE_FILTER => "Only photos can be sent to Art Mode. Filter by Photos.";
            public static string TV_SID_MYCONTENT_CBSEP_SEND_TO_ART_MODE => "Send to Art Mode";
            public static string TV_SID_MYCONTENT_MIX_CBSEP_MAX_AVAIL_RESOLUTION_CURRENT => "The maximum available resolution is exceeded (current width {0}).";
            public static string TV_SID_MYCONTENT_MIX_CBSEP_SUCCESS_SENT_BROWSE_PHOTOS_PTH => "Sent successfully. Browse the photos in {0}.";
            public static string TV_SID_MY_CONTENT_NOT_SENT_CONTETN_TV_USB_FILTER_BY_OPTION => "This content cannot be sent to the USB drive. Use the Filter By option.";
            public static string TV_SID_NAGSAM_INSTALLATION_FAILED_TRY_AGAIN => "Installation failed. Try again.";
            public static string TV_SID_NO_CONTENT_FOUND => "No content found.";
            public static string TV_SID_NO_CONTENT_SELECT_DIFFERENT_FILTER => "No content. Select a different filter.";
            public static string TV_SID_NO_STORAGE_DEVICES_FOUND => "No storage devices found.";
            public static string TV_SID_ONLY_DELETE_RECORED_CONTINUE_DELETE => "Only recorded content will be deleted. Continue?";
            public static string TV_SID_PERCENT => "percent";
            public static string TV_SID_PRESS_RETURN_PREVIOUS_SCREEN => "Press Return to go to the previous screen.";
            public static string TV_SID_QUALITY => "Quality";
            public static string TV_SID_RECORDING_IMCOMPLETE_INSUFFICIENT_MEMORY => "Recording incomplete: insufficient memory.";
            public static string TV_SID_RECORDING_IMCOMPLETE_SCRAMBLED_CHANNELS => "Recording incomplete: scrambled channel.";
            public static string TV_SID_RECORDING_IMCOMPLETE_WEAK_NO_SIGNAL => "Recording incomplete: weak or no signal.";
            public static string TV_SID_REPEAT_ALL => "Repeat All";
            public static string TV_SID_REPEAT_OFF => "Repeat Off";
            public static string TV_SID_REPEAT_ONE => "Repeat One";
            public static string TV_SID_SEND_TO_USB_DRIVE => "Send to USB Drive";
            public static string TV_SID_SIZE_COLON => "Size:";
            public static string TV_SID_SORT_BY => "Sort By";
            public static string TV_SID_SORT_BY_CH_NAME_FILTER_CAHNGE_FILTER_ => "Sorting by channel name needs the Recorded filter. Change the filter.";
            public static string TV_SID_THIS_FIRST_FILE => "This is the first file.";
            public static string TV_SID_THIS_LAST_FILE => "This is the last file.";
            public static string TV_SID_TOGETER_NOT_REMOVE_STORAGE_WHILE_USE => "Do not remove the storage device while it is in use.";
            public static string TV_SID_TOTAL_SIZE => "Total size";
            public static string TV_SID_TWO_USB_STORAGE_FEATURE_CONNECT_DIRVE => "This feature needs two USB storage devices. Connect another drive.";
            public static string TV_SID_UNABLE_TO_PLAY_THIS_TRACK => "Unable to play this track.";
            public static string TV_SID_UNCHECKED => "unchecked";
            public static string TV_SID_VOICEGUIDE_SUFFLE_TURNED_OFF => "Shuffle turned off";
            public static string TV_SID_VOICEGUIDE_SUFFLE_TURNED_ON => "Shuffle turned on";
            public static string TV_SID_VOICEGUIDE_TIME_OF_TOTALTIME => "{0} of {1}";
            public static string UID_FILTER => "Filter";
        }
    }

    /// <summary>The same table under the name files importing the TextResources namespace use ("Resources.X").</summary>
    public class Resources : TextResources.Resources
    {
    }
}
