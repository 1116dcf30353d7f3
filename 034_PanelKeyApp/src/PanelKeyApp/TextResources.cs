namespace PanelKeyAppTextResource
{
    /// <summary>The app's display texts (English).</summary>
    public static class Resources
    {
        public static string TV_SID_CHI_KIDS_MIX_CEJUL_THIS_FUNCTION_ISN_T_AVAILABLE_IN => "This function isn't available in {0}.";
        public static string TV_SID_CHI_KIDS_CDDEC_KIDS_MODE => "Kids Mode";
        public static string COM_TV_SID_QUAVILOR_TV_PLUS => "TV Plus";
        public static string TV_SID_POWER_OFF => "Power Off";
        public static string TV_SID_MOBILE_REMOTE => "Mobile Remote";
        public static string TV_SID_DIRECTIONAL_PAD => "Directional Pad";
        public static string TV_SID_CHANNEL_UP => "Channel Up";
        public static string TV_SID_CHANNEL_DOWN => "Channel Down";
        public static string TV_SID_VOLUME_UP => "Volume Up";
        public static string TV_SID_VOLUME_DOWN => "Volume Down";
        public static string TV_SID_SOURCE => "Source";
        public static string TV_SID_ROTATION => "Rotation";
        public static string TV_SID_PREVIOUS_MENU => "Previous menu";
        public static string TV_SID_UP => "Up";
        public static string TV_SID_DOWN => "Down";
        public static string TV_SID_LEFT => "Left";
        public static string TV_SID_RIGHT => "Right";
        public static string TV_SID_SELECT => "Select";
        public static string TV_SID_RETURN => "Return";
        public static string TV_SID_HOME => "Home";
        public static string TV_SID_SETTINGS => "Settings";
        public static string TV_SID_GAME_SETTINGS => "Game Settings";
        public static string TV_SID_EYE_SAVER => "Eye Saver";
        public static string TV_SID_PRESS_MOVE => "Press: Move";
        public static string TV_SID_PRESS_AND_HOLD_SELECT => "Press and hold: Select";
        public static string TV_SID_PRESS_PANEL_KEY_FOR_MENU => "Press the control button to open the control menu.";
        public static string TV_SID_PRESS_TO_CLOSE => "Press: Close";
        public static string TV_SID_SCAN_QR_MOBILE_REMOTE => "Scan the QR code with your phone to use it as a remote.";
        public static string TV_SID_NOT_AVAILABLE => "Not available.";
        public static string TV_SID_PANEL_KEY_LOCKED => "The control buttons are locked.";
        public static string TV_SID_MOVE_SELECT => "Up/Down/Left/Right: Move, Press: Select";
        public static string TV_SID_UP_DOWN_CHANNEL => "Up/Down: Channel";
        public static string TV_SID_LEFT_RIGHT_VOLUME => "Left/Right: Volume";
        public static string TV_SID_MOVE => "Up/Down/Left/Right: Move";
        public static string TV_SID_PRESS_SELECT => "Press: Select";
        public static string TV_SID_PRESS_MENU => "Press: Menu";
    }
}
