namespace Tizen.TV.Service.CoBA.Core.Manager
{
    /// <summary>Source kinds as Core keeps them; the numbers are the source list service's source-type
    /// numbers (SourceItem.sourceType is cast to it). HDMI1..8 are consecutive (callers add an offset to HDMI1).</summary>
    public enum SourceType
    {
        Undefined = -1,
        TV = 0,
        HDMI1 = 1,
        HDMI2 = 2,
        HDMI3,
        HDMI4,
        HDMI5,
        HDMI6,
        HDMI7,
        HDMI8,
        HDMIPBP,
        USB,
        AV1,
        AV2,
        AV3,
        COMP1,
        COMP2,
        COMP3,
        DVI1,
        DVI2,
        DVI3,
        DISPLAYPORT,
        SDI1,
        SDI2,
        SDI3,
        SDI4,
        HDBT,
        HDBT1,
        HDBT2,
        OPS,
        Optical,
        USB_C,
        USBCAM,
        STORAGE,
        DLNA,
        WIDI,
        PTP,
        RVU,
        REMOTEWORKSPACE,
        MultiView_IPTV,
        // Names and sources the home components (028) use.
        HDMI1_PC,
        HDMI2_PC,
        HDMI1_STB,
        HDMI2_STB,
        // Sources the source components (013) name that Core has no name for.
        DTV,
        ATV,
        ANALOG,
        TUNER_STB_1,
        TUNER_STB_2,
        TUNER_STB_3,
        TUNER_STB_4,
        HDMI,
        HDMI1_DVI,
        HDMI2_DVI,
        HDMI1_DVI_PC,
        HDMI2_DVI_PC,
        HDMI3_DVI_PC,
        HDMI4_DVI_PC,
        HDMI5_DVI_PC,
        USB1,
        USB2,
        USB3,
        USB4,
        PCMODE,
        AUTOMATIC_SWITCH,
        HOME,
        GOOGLECAST,
        VENDOR_APP,
        MEDIA,
        ANDROID_LAUNCHER,
        // 009: sources the home launcher names that Core has no name for; MAX ends the list.
        E_SOURCE_LIVETV,
        APP_VIEW,
        CATV,
        CADTVROOT,
        SOURCE_TYPE_MAX,
        SOURCE_TYPE_UNKNOWN = Undefined,
        NONE = Undefined,
        // The names the source components (013) use for Core's sources.
        SOURCE_DTV = TV,
        HDMI_1 = HDMI1,
        HDMI_2 = HDMI2,
        HDMI_3 = HDMI3,
        HDMI_4 = HDMI4,
        HDMI_5 = HDMI5,
        HDMI_6 = HDMI6,
        HDMI_7 = HDMI7,
        HDMI_8 = HDMI8,
        USB_CAM = USBCAM,
        UsbCam = USBCAM,
        Usb = USB,
        // 010: the names the live TV components use (MAX: past the last source, "no source yet").
        MAX = SOURCE_TYPE_MAX,
        Max = MAX,
        None = Undefined,
        Invalid = Undefined,
        UNDEFINED = Undefined,
        Unchecked = Undefined,
        SOURCE_EXTERNAL = Undefined,
        Tv = TV,
        SOURCE_TV = TV,
        AIR = TV,
        Tuner = TV,
        TUNER = TV,
        AV = AV1,
        COMPONENT = COMP1,
        COMPONENT_YPBPR1 = COMP1,
        HdmiSource1 = HDMI1,
        HdmiSource2 = HDMI2,
        HdmiSource3 = HDMI3,
        HdmiSource4 = HDMI4,
        HdmiSource5 = HDMI5,
        HdmiSource6 = HDMI6,
        HdmiSource7 = HDMI7,
        HdmiSource8 = HDMI8,
        SOURCE_HDMI_1 = HDMI1,
        SOURCE_HDMI_2 = HDMI2,
        SOURCE_HDMI_3 = HDMI3,
        SOURCE_HDMI_4 = HDMI4,
        SOURCE_HDMI_5 = HDMI5,
        SOURCE_HDMI_6 = HDMI6,
    }

    /// <summary>What kind of device is behind a source (parsed from device-type names too).</summary>
    public enum SourceCategory
    {
        None,
        Unknown,
        Invalid,
        GENERAL,
        Builtin,
        TvSource,
        HDMI,
        ExtHdmi,
        DISPLAY_PORT,
        ExternalInput,
        ExternalInput_Wake_Up,
        Usb,
        Mbr,
        OTT,
        PC,
        ID,
        CABLE_BOX,
        DISC_PLAYER,
        GAME_CONSOLE,
        HOME_THEATER,
        // Names 068 uses (the USB type-C source, and GC for the game console).
        Type_C,
        GC = GAME_CONSOLE,
        SRCCAT_EXTERNAL_INPUT = ExternalInput,
        SRCCAT_HDMI = HDMI,
        SRCCAT_SLIM_CEC = Type_C + 1,
        NONE = None,
        TV = TvSource,
    }

    /// <summary>The remote-control activity slot of a source (the MBR activity index numbers).</summary>
    public enum SourceMbrActivityIndex
    {
        Invalid = -1,
        SOURCE_MBR_ACTIVITY_INDEX_INVALID = Invalid,
        LIVE_TV = 0,
    }

    /// <summary>How the remote drives the device behind a source.</summary>
    public enum SourceMbrActivityMode
    {
        UNKNOWN = -1,
        None = 0,
        STBHTS = 1,
    }

    public enum SourceServiceType
    {
        Unknown,
        AIService,
    }

    public enum ReceiverConnectionState
    {
        Unknown,
        Receiver,
        Detected2nd,
        // The names the home components (028) use: a TV alone, a receiver, a sound bar (second depth).
        TVONLY = Unknown,
        NOTCONNECTED = Receiver,
        SOUNDBAR = Detected2nd,
    }

    public enum SourceSettingMethod
    {
        None,
        AutoDetection,
        Manual,
        SOURCE_SETTING_PARTIAL,
        EC_APP,
        SETTABLE_NOT_REMOVABLE,
    }

    public enum SourcePowerState
    {
        Unknown,
        POWER_ON,
        POWERED_OFF,
        SIGNAL_OFF,
        // The name the home resources (037) use.
        OFF = POWERED_OFF,
    }

    /// <summary>Conditions of a source, as flags.</summary>
    [global::System.Flags]
    public enum SourceCondition
    {
        None = 0,
        ADDED = 1 << 0,
        CONNECT = 1 << 1,
        FOCUSED = 1 << 2,
        Edited = 1 << 3,
        MBR = 1 << 4,
        Mbr = MBR,
        MbrChanged = 1 << 5,
        HDBT = 1 << 6,
        UltraHD = 1 << 7,
        ValidSignal = 1 << 8,
        InstaMode = 1 << 9,
        BRAND_LOGO = 1 << 10,
        BrandLogo = BRAND_LOGO,
        BRAND_LOGO_ICON = 1 << 11,
        EXTERNAL_DEVICE = 1 << 12,
        ADDITIONAL_INFO = 1 << 13,
        IsSourceNameReplaced = 1 << 14,
    }
}

namespace Tizen.TV.Service.CoBA.Core.Manager
{
    /// <summary>Which TV source a service query is for: the broadcast tuner (RF) or the internet channels (TV Plus).</summary>
    public enum TVSourceType
    {
        RF = 0,
        TVSOURCE_TYPE_ANALOG = RF,
        TVPlus = 1,
    }

    /// <summary>What happened to the multi-brand remote's devices (MbrManager, MbrStateChangedEventArgs).</summary>
    public enum MbrStateEvent
    {
        UNDEFINED = 0,
        ADD,
        DELETE,
        MODIFY,
        OPTICAL_ADD,
        OPTICAL_DELETE,
        UPDATED_CODESET,
        Disconnected,
        NotPaired,
    }
}

namespace Tizen.TV.Service.CoBA.Core.Manager
{
    /// <summary>The kind of device on a source, as the source list service numbers it (SourceList.GetSourceDeviceType).</summary>
    public enum DeviceType
    {
        Undefined = 0,
        STB,
        CableSTB,
        SatiSTB,
        PVRSTB,
        PC,
        Game,
        DVIPC,
        VCR,
        DVD,
        BluRay,
        HDDVD,
        BDDVR,
        HTS,
        OTT,
        AVRCV,
        Cam,
        DVI,
        DVIDevices,
        TV,
        IPTV,
    }
}
