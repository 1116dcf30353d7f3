namespace VirtualRemoteControl.Core.Shared
{
    /// <summary>
    /// Items of the pads. The code names one item under several generations of names (view
    /// models: Numeric_1; key map: Button1; number view: One; number list: Num_1_RED): these are
    /// aliases of one value, so an item the view model builds is the one the views and the key map
    /// look up. Names that stand side by side in one switch or key map keep their own values.
    /// </summary>
    public enum MenuItemId
    {
        kUnknown = 0,

        Numeric_0,
        Numeric_1,
        Numeric_2,
        Numeric_3,
        Numeric_4,
        Numeric_5,
        Numeric_6,
        Numeric_7,
        Numeric_8,
        Numeric_9,
        Numeric_Delete,
        Numeric_Done,
        Numeric_Left,
        Numeric_Right,
        Numeric_SecureInput,
        Dash,
        text_mode,
        NumpadFuncTTXMixButton,

        // Colour pad: the four buttons sit up, left, right and down in the order red, green,
        // yellow, blue.
        Color_Red,
        Color_Green,
        Color_Yellow,
        Color_Blue,

        // Playback pad: OK plays or pauses, left and right rewind and fast-forward, up and down
        // skip.
        Playback_PlayPause,
        Playback_SkipForward,
        Playback_SkipBack,
        Playback_Rewind,
        Playback_FastForward,

        PortraitOptionColorButtonRed,
        PortraitOptionColorButtonGreen,
        PortraitOptionColorButtonYellow,
        PortraitOptionColorButtonBlue,
        PortraitOptionFuncButtonRed,
        PortraitOptionFuncButtonGreen,
        PortraitOptionFuncButtonYellow,
        PortraitOptionFuncButtonBlue,
        PortraitOptionFuncButtonInformation,
        PortraitOptionFuncButtonApps,
        PortraitOptionFuncButtonRecord,
        PortraitOptionFuncButtonPlayback,
        PortraitOptionFuncButtonStop,

        // Other names of the values above.
        empty = kUnknown,
        Button0 = Numeric_0, Zero = Numeric_0, Num_0_TTX = Numeric_0,
        Button1 = Numeric_1, One = Numeric_1, Num_1_RED = Numeric_1,
        Button2 = Numeric_2, Two = Numeric_2, Num_2_YELLOW = Numeric_2,
        Button3 = Numeric_3, Three = Numeric_3, Num_3_BLUE = Numeric_3,
        Button4 = Numeric_4, Four = Numeric_4, Num_4_GREEN = Numeric_4,
        Button5 = Numeric_5, Five = Numeric_5, Num_5_CYAN = Numeric_5,
        Button6 = Numeric_6, Six = Numeric_6, Num_6_MAGENTA = Numeric_6,
        Button7 = Numeric_7, Seven = Numeric_7, Num_7_VOL_UP = Numeric_7,
        Button8 = Numeric_8, Eight = Numeric_8, Num_8_VOL_TEXT = Numeric_8,
        Button9 = Numeric_9, Nine = Numeric_9, Num_9_VOL_DOWN = Numeric_9,
        ButtonBack = Numeric_Delete, Delete = Numeric_Delete, delete = Numeric_Delete,
        ButtonEnter = Numeric_Done, Done = Numeric_Done,
        ButtonRatioLeft = Numeric_Left, LeftArrow = Numeric_Left, left_arrow = Numeric_Left,
        ButtonRatioRight = Numeric_Right, RightArrow = Numeric_Right, right_arrow = Numeric_Right,
        SecureInput = Numeric_SecureInput, secure_input_mode = Numeric_SecureInput,
        ButtonMinus = Dash, Num_STRIP = Dash,
        ColorPadColorButtonRed = Color_Red, ColorPadUp = Color_Red,
        ColorPadColorButtonGreen = Color_Green, ColorPadLeft = Color_Green,
        ColorPadColorButtonYellow = Color_Yellow, ColorPadRight = Color_Yellow,
        ColorPadColorButtonBlue = Color_Blue, ColorPadDown = Color_Blue,
        Info = Playback_PlayPause,
        Up = Playback_SkipForward,
        Down = Playback_SkipBack,
        Left = Playback_Rewind,
        Right = Playback_FastForward,
    }
}
