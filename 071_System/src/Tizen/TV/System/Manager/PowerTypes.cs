namespace Tizen.TV.System.Manager
{
    /// <summary>
    /// The device's power states, under each name callers use.
    /// </summary>
    public enum PowerState
    {
        Normal = 1,
        Active = Normal,
        Off = 2,
        PowerOff = Off,
        PowerStateShutDown = Off,
        Standby = 3,
        STANDBY = Standby,
        Suspend = 4,
        S3 = Suspend,
        Suspend_to_Ram = Suspend,
        PowerStateSuspending = Suspend,
        Hibernation = 5,
        Suspend_to_Disk = Hibernation,
        Hibernation2MemRw = 6,
        Suspend_Hybrid = Hibernation2MemRw,
        PowerStateAmbient = 7,
    }

    public enum AmbientMode
    {
        INVALID = -1,
        Off = 0,
        ACTIVE = Off,
        On = 1,
        AMBIENT_MODE_ON = On,
        AmbientModeEnabled = On,
        Analog = 2,
    }

    public enum AmbientModeType
    {
        None = 0,
        Image = 1,
    }

    public enum PowerWakeupReason
    {
        WAKEUP_REASON_UNKNOWN = 0,
        WAKEUP_REASON_KEY_BTAMBIENT = 1,
        WAKEUP_REASON_SERDES_ERROR = 2,
    }

    public enum PowerWakeupState { }

    public enum PowerOffType { }

    public enum PowerOffReason { }

    public enum PowerBootMode { }

    public enum QDDisplayError
    {
        None = 0,
    }

    public enum QDDisplayELSensingMode
    {
        QD_DISPLAY_EL_SENSING_IMMEDIATE = 0,
        QD_DISPLAY_EL_SENSING_AFTER_POWER_OFF = 1,
    }

    public enum FeedbackPattern
    {
        Back = 0,
        Noti = 1,
    }

    public enum FeedbackType { }
}
