namespace Tizen.TV.Service.CoBA.Core.Manager
{
    /// <summary>Source kinds as Core keeps them; the numbers are the source list service's source-type
    /// numbers (SourceItem.sourceType is cast to it). HDMI1..8 are consecutive (callers add an offset to HDMI1).</summary>
    public enum SourceType
    {
        // Each value's names stand together, in value order, with the main name (the one given the number: the name
        // source IDs and resource keys carry, TV, HDMI2 ...) placed where ToString of the value finds it; with alias
        // names ToString may give any name of the value. SourceEnumNameTests checks it. The aliases are the names
        // callers use (013 source components, 010 live TV, 028 home components).
        SOURCE_TYPE_UNKNOWN = Undefined,
        NONE = Undefined,
        None = Undefined,
        Invalid = Undefined,
        UNDEFINED = Undefined,
        Unchecked = Undefined,
        SOURCE_EXTERNAL = Undefined,
        Undefined = -1,
        SOURCE_DTV = TV,
        TV = 0,
        Tv = TV,
        SOURCE_TV = TV,
        AIR = TV,
        Tuner = TV,
        TUNER = TV,
        HDMI_1 = HDMI1,
        HdmiSource1 = HDMI1,
        SOURCE_HDMI_1 = HDMI1,
        HDMI1 = 1,
        HDMI_2 = HDMI2,
        HdmiSource2 = HDMI2,
        SOURCE_HDMI_2 = HDMI2,
        HDMI2 = 2,
        HDMI_3 = HDMI3,
        HdmiSource3 = HDMI3,
        HDMI3 = HDMI2 + 1,
        SOURCE_HDMI_3 = HDMI3,
        HDMI4,
        HDMI_4 = HDMI4,
        HdmiSource4 = HDMI4,
        SOURCE_HDMI_4 = HDMI4,
        HDMI_5 = HDMI5,
        HdmiSource5 = HDMI5,
        HDMI5 = HDMI4 + 1,
        SOURCE_HDMI_5 = HDMI5,
        HDMI_6 = HDMI6,
        HDMI6 = HDMI5 + 1,
        HdmiSource6 = HDMI6,
        SOURCE_HDMI_6 = HDMI6,
        HDMI_7 = HDMI7,
        HDMI7 = HDMI6 + 1,
        HdmiSource7 = HDMI7,
        HDMI_8 = HDMI8,
        HDMI8 = HDMI7 + 1,
        HdmiSource8 = HDMI8,
        HDMIPBP,
        USB,
        Usb = USB,
        AV1,
        AV = AV1,
        AV2,
        AV3,
        COMPONENT = COMP1,
        COMP1 = AV3 + 1,
        COMPONENT_YPBPR1 = COMP1,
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
        USB_CAM = USBCAM,
        UsbCam = USBCAM,
        STORAGE,
        DLNA,
        WIDI,
        PTP,
        RVU,
        REMOTEWORKSPACE,
        MultiView_IPTV,
        HDMI1_PC,
        HDMI2_PC,
        HDMI1_STB,
        HDMI2_STB,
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
        E_SOURCE_LIVETV,
        APP_VIEW,
        CATV,
        CADTVROOT,
        MAX = SOURCE_TYPE_MAX,
        Max = MAX,
        SOURCE_TYPE_MAX = CADTVROOT + 1,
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
        // The aliases stand in this order so that ToString of each value gives its main name (callers key on it);
        // SourceEnumNameTests checks it.
        SRCCAT_EXTERNAL_INPUT = ExternalInput,
        GC = GAME_CONSOLE,
        TV = TvSource,
        SRCCAT_HDMI = HDMI,
        NONE = None,
        SRCCAT_SLIM_CEC = Type_C + 1,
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
