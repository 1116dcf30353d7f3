namespace VirtualRemoteControl.TextResources
{
    /// <summary>
    /// Text of the remote's pads (English), by string id. Texts with {0} are format strings.
    /// </summary>
    public static class Resources
    {
        public static string COM_SID_CONTROLUI_MIX_CCOCT_BUTTON => "{0} button";
        public static string COM_SID_CONTROLUI_CCOCT_ON_SCREEN_COLOR_PAD_GUIDE => "On-screen colour pad. Press a direction button to select a colour.";
        public static string SID_RED => "Red";
        public static string SID_GREEN => "Green";
        public static string SID_YELLOW => "Yellow";
        public static string SID_BLUE => "Blue";

        public static string TV_SID_VG_ON_SCRREN_NUMBER_PAD_KR_CONTROL => "On-screen number pad";
        public static string TV_SID_SECURE_INPUT => "Secure input";
        public static string COM_SID_DONE => "Done";
        public static string COM_SID_DELETE => "Delete";
        public static string TV_SID_DASH => "Dash";
        public static string TV_SID_MOVE_FOCUS_LEFT => "Move focus left";
        public static string TV_SID_MOVE_FOCUS_RIGHT => "Move focus right";
        public static string TV_SID_TTS_ZERO => "Zero";
        public static string TV_SID_POPUP_INDEX_ONE => "One";
        public static string TV_SID_POPUP_INDEX_TWO => "Two";
        public static string TV_SID_POPUP_INDEX_THREE => "Three";
        public static string TV_SID_POPUP_INDEX_FOUR => "Four";
        public static string TV_SID_POPUP_INDEX_FIVE => "Five";
        public static string COM_MAPP_SID_REMOTE_SIX => "Six";
        public static string COM_MAPP_SID_REMOTE_SEVEN => "Seven";
        public static string COM_MAPP_SID_REMOTE_EIGHT => "Eight";
        public static string COM_MAPP_SID_REMOTE_NINE => "Nine";

        public static string SID_PLAY => "Play";
        public static string SID_PAUSE => "Pause";
        public static string TV_SID_ONSCREEN_REMOTE_SKIP_FORWARD => "Skip forward";
        public static string TV_SID_ONSCREENREMOTE_SKIP_BACK => "Skip back";
        public static string TV_VOICE_REWIND => "Rewind";
        public static string TV_VOICE_FAST_FORWARD => "Fast forward";
        public static string TV_SID_ONSCREENREMOTE_PLAY_BACK_SELECT_MSG_17_NEW => "On-screen playback control. Use the directional buttons to control playback.";
        public static string TV_SID_ONSCREENREMOTE_PLAY_BACK_SELECT_MSG_17_NEW_2 => "On-screen playback control. Use the directional buttons to control playback. Press and hold the Return button to exit the current screen.";
        public static string TV_SID_TEHSERO_MIX_PRESS_HOLD_EXIT_CURRENT_SCREEN => "Press and hold {0} to exit the current screen.";
    }
}
