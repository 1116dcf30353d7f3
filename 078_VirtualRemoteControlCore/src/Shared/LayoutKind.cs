namespace VirtualRemoteControl.Core.Shared
{
    /// <summary>
    /// Layout of a pad. Each number-pad RTL layout is its LTR layout + 1 (the number-pad page
    /// steps the value by one when the UI direction changes). The launch parser's names
    /// (kNumericPadSoloIP_LTR ...), the view models' names (NumPadSolo_IP ...) and the state
    /// writer's names (IP1 ..., written as "NUM_IP") are aliases of one value where they name the
    /// same layout.
    /// </summary>
    public enum LayoutKind
    {
        kNone = 0,

        NumPadSolo_IP,
        NumPadSolo_IP_RTL,
        NumPadSolo_PIN,
        NumPadSolo_PIN_RTL,
        NumPadSolo_ZIP,
        NumPadSolo_ZIP_RTL,
        NumPadSolo_SpinCtrl,
        NumPadSolo_SpinCtrl_RTL,
        NumPadSolo_Date_Time,
        NumPadSolo_Date_Time_RTL,
        NumPadSolo_BasicPicker,
        NumPadSolo_BasicPicker_RTL,

        Join,
        // The secure pad.
        NumericPad,

        kColorPadSolo,
        kColorPadSoloEU,

        PLAYBACK_EXTERNAL_DEV_DISPLAY_COMMON,
        PlaybackPad_ExternalDevice_STBUSKR,
        PLAYBACK_DATA_SERVICES_DISPLAY_COMMON,
        PLAYBACK_DATA_SERVICES_DISPLAY_VALSALIN,

        // Full number pads of the earlier launch types (NUM_DEFAULT, MBR_NUM_DEFAULT, NUM_WEBAPP ...).
        kNumLive,
        kNumLiveTTX,
        kNumExt,
        kNumLiveNumericOnlyDTVandHDMI,
        kNumLiveNumericWebApp,
        NUM_MAIN_ATV,
        NUM_MAIN_ATV_TTX,
        MBRNUM_MAIN_ATV,
        TTX_NUM_WEBAPP,
        SPIN_PIP,
        SPIN_PIP_1,
        SPIN_POP,
        SPIN_POP_1,
        SPIN_NOSIGNAL,
        ZAPPING_MAIN_TV,
        ZAPPING_MAIN_ANTENNA,
        TTX_MAIN_TV,
        TTX_MAIN_ANTENNA,

        // Other names of the values above.
        kNumericPadSoloIP_LTR = NumPadSolo_IP, kNumericPadSoloIP_RTL = NumPadSolo_IP_RTL,
        kNumericPadSoloPIN_LTR = NumPadSolo_PIN, kNumericPadSoloPIN_RTL = NumPadSolo_PIN_RTL,
        kNumericPadSoloZIP_LTR = NumPadSolo_ZIP, kNumericPadSoloZIP_RTL = NumPadSolo_ZIP_RTL,
        kNumericPadSoloSPINCTRL_LTR = NumPadSolo_SpinCtrl, kNumericPadSoloSPINCTRL_RTL = NumPadSolo_SpinCtrl_RTL,
        kNumericPadSoloDateTime_LTR = NumPadSolo_Date_Time, kNumericPadSoloDateTime_RTL = NumPadSolo_Date_Time_RTL,
        kNumericPadSoloBasicPicker_LTR = NumPadSolo_BasicPicker, kNumericPadSoloBasicPicker_RTL = NumPadSolo_BasicPicker_RTL,
        IP1 = NumPadSolo_IP, IP1_1 = NumPadSolo_IP_RTL,
        PIN = NumPadSolo_PIN, PIN_1 = NumPadSolo_PIN_RTL,
        ZIP = NumPadSolo_ZIP, ZIP_1 = NumPadSolo_ZIP_RTL, Zipcode = NumPadSolo_ZIP,
        SPIN = NumPadSolo_SpinCtrl,
        kSecurePad = NumericPad,
        kPlaybackPad = PLAYBACK_EXTERNAL_DEV_DISPLAY_COMMON,
        kPlaybackPadKRUS = PlaybackPad_ExternalDevice_STBUSKR,
        kPlaybackDataServicePad = PLAYBACK_DATA_SERVICES_DISPLAY_COMMON,
        kPlaybackDataServicePadValsalin = PLAYBACK_DATA_SERVICES_DISPLAY_VALSALIN,
        PLAYBACK_EXTERNAL_DEV_DISPLAY_STBUSKR = PlaybackPad_ExternalDevice_STBUSKR,
        NUM_MAIN_DTV = kNumLive,
        NUM_MAIN_DTV_TTX = kNumLiveTTX,
        MBRNUM_MAIN_DTV = kNumExt,
        NUM_TTX_WEBAPP = kNumLiveNumericWebApp,
    }
}
