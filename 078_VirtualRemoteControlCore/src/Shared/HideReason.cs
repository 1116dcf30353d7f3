namespace VirtualRemoteControl.Core.Shared
{
    /// <summary>
    /// Why a pad was hidden, as recorded for statistics. Upper-case names of the earlier pages are
    /// aliases where they name the same reason.
    /// </summary>
    public enum HideReason
    {
        None = 0,
        PressedBackKey,
        PressedKey,
        Forcelly,
        SmartHub,
        TimeOut,
        Color_Button,
        Done_Button,
        PRESS_OK,
        HIDE_BUTTON,
        HIDE_LAYOUT_CHANGED,

        // Other names of the values above.
        UNKNOWN = None,
        MANUAL_HIDE = PressedBackKey,
        DurationTimeout = TimeOut,
        TIME_OUT = TimeOut,
        HIDE_TIMEOUT = TimeOut,
    }
}
