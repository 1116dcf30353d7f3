// Enumerations of the TV service types, with the member names the parts of this repo use.
// Names that differ only in case or underscores (Air/AIR), and the aliases listed beside a member,
// stand for the same value.
namespace Tizen.TV.Broadcast.TVService.Types
{
    /// <summary>TV service profile (which screen/pipeline a call is for).</summary>
    public enum Profile
    {
        Main = 0,
        ALSignal = 1,
        ASTRA = 2,
        Broadcast = 3,
        CURRENT = 4,
        Classical = 5,
        Default = Main,
        First = Main,
        Full = 6,
        HOME = 7,
        Internal = 8,
        MIDDLE = 9,
        MainFree = 10,
        Major = 11,
        Normal = 12,
        P1_DEFAULT_PROFILE = Main,
        PROFILE_MAIN = Main,
        PROFILE_MAIN_EA = 13,
        Payload = 14,
        ST_MAIN = Main,
        ST_PIP = 15,
        Single = 16,
        System = 17,
        TDTVMedia = 18,
        TV = 19,
        TVPLUS = 20,
        Max = 21,
    }

    /// <summary>Input source.</summary>
    public enum Source
    {
        Undefined = -1,
        Unknown = -2,
        INVALID = -3,
        Invalidsource = -4,
        Tv = 0,
        Atv0 = 1,
        AV1 = 2,
        AV2 = 3,
        AV3 = 4,
        COMP1 = 5,
        COMP2 = 6,
        COMP3 = 7,
        HDMI1 = 8,
        HDMI2 = 9,
        HDMI3 = 10,
        HDMI4 = 11,
        AppMax = 12,
        Component1 = COMP1,
        Component2 = COMP2,
        Component3 = COMP3,
        DISPLAY_PORT_1 = 13,
        DP = 14,
        DVI1 = 15,
        DVI2 = 16,
        DVI3 = 17,
        HDBT = 18,
        HDMI5 = 19,
        HDMI6 = 20,
        HDMI7 = 21,
        HDMI8 = 22,
        Http = 23,
        Miracast = 24,
        Moip = 25,
        PC = 26,
        PC1 = 27,
        PC2 = 28,
        PC3 = 29,
        ReservedAirPlay = 30,
        ReservedPromotionApp = 31,
        ReservedRVU = 32,
        SOURCE_ATV = Atv0,
        SOURCE_DTV = Tv,
        SOURCE_DTV_DATA = 33,
        SOURCE_DTV_RADIO = 34,
        SOURCE_HDMI1 = HDMI1,
        SOURCE_HDMI1_DVI = 35,
        SOURCE_HDMI1_PC = 36,
        SOURCE_HDMI2 = HDMI2,
        SOURCE_HDMI2_DVI = 37,
        SOURCE_HDMI2_PC = 38,
        SOURCE_HDMI3 = HDMI3,
        SOURCE_HDMI4 = HDMI4,
        SOURCE_IPTV = 39,
        SOURCE_RADIO = 40,
        SVideo1 = 41,
        SVideo2 = 42,
        SVideo3 = 43,
        Scart1 = 44,
        Scart2 = 45,
        Scart3 = 46,
        Searching = 47,
        Swing = 48,
        TV = Tv,
        USBC = 49,
        USBC1 = 50,
        USBC2 = 51,
    }

    /// <summary>Signals the TV service sends to subscribers.</summary>
    public enum SignalType
    {
        ChannelChanged = 0,
        ServiceListUpdated = 1,
        SignalChannelChanged = 2,
        SignalSourceStateChanged = 3,
        AND_TVSIN_PRIVATE_SUPER_EVENT_USB_MIC_OFF = 4,
        AND_TVSIN_PRIVATE_SUPER_EVENT_USB_MIC_ON = 5,
        AllSettingChanged = 6,
        BroadcastStarted = 7,
        ChangeCategoryOrder = 8,
        ChangedAtsc3InsecureFlag = 9,
        ChangedPicSize = 10,
        PICTURE_FORMAT_CHANGED = ChangedPicSize,
        ChannelSearchCompleted = 11,
        ContextAware = 12,
        HBBTV_SET_AUDIO_TRACK_SIGNAL = 13,
        Lifetime = 14,
        ParentalLockRatingSet = 15,
        PictureSettingChanged = 16,
        PqHdr = 17,
        RESOURCE_OWNERSHIP_SIGNAL_AUXILIARY_AUDIOS = 18,
        SIGNAL_FE_FREQUENCY_CHANGED = 19,
        SIGNAL_PIP_STATUS_CHANGED = 20,
        SIGNAL_PSI_TABLE_PAT = 21,
        SIG_TV_INPUT_UPDATED = 22,
        SOURCE_CONNECTED = 23,
        SignalExtSourceChangeStart = 24,
        SignalRadioVolumeChanged = 25,
        SignalResolutionChanged = 26,
        SignalSIChanged = 27,
        SignalSiDynamicUpdate = 28,
        SignalSystemTimeUpdated = 29,
        SignalTuneStart = 30,
        SubtitleChanged = 31,
        TVSH_FS_SIGNAL_QUICK_COLOR_TONE = 32,
        TVS_SIGNAL_DPA_VDF_CHANGE = 33,
        Terminating = 34,
        VisibilityChanged = 35,
    }

    /// <summary>ServiceType.</summary>
    public enum ServiceType
    {
        Other = 0,
        TV = 1,
        Radio = 2,
        Data = 3,
        DigitalTv = TV,
        TV_PLUS_VIRTUAL_TV = 4,
    }

    /// <summary>ChannelType.</summary>
    public enum ChannelType
    {
        Unknown = 0,
        ATV = 1,
        DTV = 2,
        CATV = 3,
        CDTV = 4,
        SDTV = 5,
        RC = 6,
        RD = 7,
        ANALOG = ATV,
        All = 8,
        CADTV = 9,
        Cable = 10,
        DAB = 11,
        DIGITAL_DATA = 12,
        DIGITAL_DTV = DTV,
        DataBroadcast = 13,
        NETWORK_TVPLUS = 14,
        RECORDED_DIGITAL_DTV = 15,
        Satellite = 16,
        Terrestrial = 17,
        UNCHECKED = 18,
        UNDEFINE = 19,
        VIRTUAL_MAIN = 20,
        VIRTUAL_SUB = 21,
        WebProgramming = 22,
    }

    /// <summary>AntennaMode.</summary>
    public enum AntennaMode
    {
        Invalid = -1,
        Undefined = 0,
        Air = 1,
        Cable = 2,
        Satellite = 3,
        AIR = Air,
        CABLE = Cable,
        CableMode0 = 4,
        SATELLITE = Satellite,
        TERRESTRIAL = Air,
        Terrestrial = Air,
        Max = 5,
    }

    /// <summary>ServiceMode.</summary>
    public enum ServiceMode
    {
        Invalid = -1,
        Unknown = 0,
        ATSC = 1,
        DVB = 2,
        ISDB = 3,
        Analog = 4,
        ALMA_SAT = 5,
        AL_HILWAH = 6,
        ANALOG = Analog,
        ASTRA_DIGITAL_RADIO = 7,
        AccessTv = 8,
        Airtel = 9,
        All = 10,
        Astra = 11,
        Astra192e = 12,
        AstraDigital = 13,
        AtscCableFullChannel = 14,
        AtscFullChannel = 15,
        BBTV = 16,
        Basic = 17,
        Bulgaria_A1 = 18,
        CANAL_DIGITAAL = 19,
        CDTVVTelesat = 20,
        CHINA_SATELLITE = 21,
        CIOP1 = 22,
        CIOP2 = 23,
        CLEAR_CUBE_HD = 24,
        CLEAR_CUBE_SD = 25,
        CSAT_3A = 26,
        CYFRA_PLUS = 27,
        CanalDigitalSat = 28,
        DIGI = 29,
        DIGITURK = 30,
        DIGI_Slovakia = 31,
        DSmart = 32,
        DVBNT = 33,
        D_SMART = DSmart,
        Digital = 34,
        DigitalPlus = 35,
        Digiturk = DIGITURK,
        DishTV = 36,
        Diveo = 37,
        DvbC = 38,
        DvbS = 39,
        FOXSAT_HD = 40,
        FRANSAT = 41,
        FREESAT = 42,
        FREETOUR = 43,
        Fm = 44,
        Focussat = 45,
        Fransat = FRANSAT,
        Freesat = FREESAT,
        Freesat_M7 = 46,
        FreeviewnzSat = 47,
        GALAXY_SATELLITE = 48,
        GLOBAL_SATELLITE = 49,
        GLOBECAST = 50,
        GTPL = 51,
        HAIYAN = 52,
        HD_PLUS = 53,
        HYPSAT_TV = 54,
        HdAustria = 55,
        Idtv2b = 56,
        Idtv2c = 57,
        Internet = 58,
        IsdbCableFullChannel = 59,
        IsdbFullChannel = 60,
        Japan_BS = 61,
        Japan_CS = 62,
        KA_SAT = 63,
        KCCL = 64,
        M7 = 65,
        MAGYARORSZAG = 66,
        MI_SAT = 67,
        MTSSat = 68,
        NCPlus = 69,
        NC_PLUS = NCPlus,
        NILESAT = 70,
        NNK = 71,
        NOOS = 72,
        NTVPlus = 73,
        NagSamOp1 = 74,
        NagSamOp2 = 75,
        NagSamOp3 = 76,
        NagSamOp4 = 77,
        ORANGE_TV = 78,
        OTAU = 79,
        OTV = 80,
        Osterreichliste = 81,
        POLSAT = 82,
        Polsat = POLSAT,
        RADOST_TV = 83,
        RAYCOM_GEN = 84,
        RCS = 85,
        SKY = 86,
        SKYBOX = 87,
        SKYLINK = 88,
        SKYNETWORK = 89,
        SMART_HD = 90,
        STRIPE_TV = 91,
        SUNNIWA = 92,
        SimpliTV = 93,
        Skylink = SKYLINK,
        Slovak_Telekom = 94,
        Sundirect = 95,
        TELECENTER = 96,
        TELEKOM = 97,
        TELESAT = 98,
        TIANTONG_SATELLITE = 99,
        TIVUSAT = 100,
        TKGS = 101,
        TURKSAT = 102,
        TV_TUR = 103,
        TV_TUR_FTA = 104,
        TV_VLAANDEREN = 105,
        T_Mobile_CZ = 106,
        Telekarta = 107,
        Telly_CZ = 108,
        Tricolor = 109,
        TvPlus = 110,
        UPCDirect = 111,
        VcIes = 112,
        VcNico2 = 113,
        WENWEI = 114,
        XPLORE = 115,
    }

    /// <summary>CountryCode.</summary>
    public enum CountryCode
    {
        Korea = 0,
        Undefined = 1,
    }

    /// <summary>NavigationMode.</summary>
    public enum NavigationMode
    {
        All = 0,
        Antenna = 1,
        Favorite = 2,
        Position = 3,
        Satellite = 4,
        SourceID = 5,
        TUNED_ONLY = 6,
        TVPLUS_BROADCAST = 7,
        Tv = 8,
    }

    /// <summary>SBTType.</summary>
    public enum SBTType
    {
        TTX_SBT = 0,
    }

    /// <summary>AudioType.</summary>
    public enum AudioType
    {
        AUDIO_VISUALLY_IMPAIRED = 0,
    }

    /// <summary>AudioEncodeType.</summary>
    public enum AudioEncodeType
    {
        AUD_AAC = 0,
        AUD_AAC_HE = 1,
        AUD_AAC_LC = 2,
        AUD_ADPCM = 3,
        AUD_AMBE = 4,
        AUD_AMR = 5,
        AUD_ATSCAC3 = 6,
        AUD_DOLBY_AC4 = 7,
        AUD_DOLBY_ATMOS = 8,
        AUD_DOLBY_D_PLUS_JOC = 9,
        AUD_DTS = 10,
        AUD_DTS_HD = 11,
        AUD_DVBAC3 = 12,
        AUD_EAC3 = 13,
        AUD_G711 = 14,
        AUD_G722 = 15,
        AUD_G723 = 16,
        AUD_G726 = 17,
        AUD_G729 = 18,
        AUD_MPEG = 19,
        AUD_MPEG_H = 20,
        AUD_MS12 = 21,
        AUD_NONE = 22,
        AUD_OPUS = 23,
        AUD_PCM = 24,
        AUD_RA = 25,
        AUD_WMA = 26,
        AUD_WMAPROHD = 27,
        Unknown = 28,
    }

    /// <summary>CaptionDataMode.</summary>
    public enum CaptionDataMode
    {
        Invalid = -1,
        SERVICE_BASED = 0,
    }

    /// <summary>BroadCaster.</summary>
    public enum BroadCaster
    {
        BROADCASTER_VALSALIN = 0,
        Unknown = 1,
    }

    /// <summary>Resolution.</summary>
    public enum Resolution
    {
        Min = 0,
    }

    /// <summary>PictureSizeType.</summary>
    public enum PictureSizeType
    {
        ORIGINAL = 0,
        P16x9 = 1,
    }

    /// <summary>ServiceListType.</summary>
    public enum ServiceListType
    {
        Combined = 0,
        Displayable = 1,
        Normal = 2,
    }

    /// <summary>AVStatus.</summary>
    public enum AVStatus
    {
        NotAvailableService = 0,
    }

    /// <summary>SourceState.</summary>
    public enum SourceState
    {
        None = 0,
    }

    /// <summary>ServiceOperatorSpecTag.</summary>
    public enum ServiceOperatorSpecTag
    {
        CountryCode = 0,
        SOSPEC_TAG_EDIT_CHANNEL_NUMBER = 1,
        SOSPEC_TAG_SUPPORT_TIMED_CHILD_LOCK = 2,
    }

    /// <summary>ServiceOperatorSpecAnalogTag.</summary>
    public enum ServiceOperatorSpecAnalogTag
    {
        AnalogOneMap = 0,
    }

    /// <summary>ServiceChangeDirection.</summary>
    public enum ServiceChangeDirection
    {
        None = 0,
    }

    /// <summary>LockedMode.</summary>
    public enum LockedMode
    {
        InvalidMode = -1,
        Unlocked = 0,
        ManuallyLocked = 1,
        TimeLocked = 2,
        ManuallyLocked_Periodically = 3,
        None = Unlocked,
    }

    /// <summary>NavigationSortMode.</summary>
    public enum NavigationSortMode
    {
        LOGICAL_NUMBER_ORDER = 0,
        OrderByCCN = 1,
        VirtualchMajor = 2,
    }

    /// <summary>LanguageCode.</summary>
    public enum LanguageCode
    {
        Undefined = -1,
        Unknown = -2,
        AD = 0,
        AFR = 1,
        AKA = 2,
        ALB = 3,
        AMH = 4,
        ARA = 5,
        ASM = 6,
        BEN = 7,
        BOS = 8,
        BUL = 9,
        CAT = 10,
        CHI = 11,
        CHS = 12,
        CMN = 13,
        CNR = 14,
        CYM = 15,
        CZE = 16,
        DAG = 17,
        DAN = 18,
        DEU = 19,
        DUT = 20,
        ENG = 21,
        EST = 22,
        EUS = 23,
        EWE = 24,
        FIN = 25,
        FRA = 26,
        FRE = 27,
        GAA = 28,
        GDH = 29,
        GER = 30,
        GLG = 31,
        GOS = 32,
        GRE = 33,
        GUJ = 34,
        HAU = 35,
        HEB = 36,
        HIN = 37,
        HRV = 38,
        HUN = 39,
        IGB = 40,
        IND = 41,
        IRI = 42,
        ITA = 43,
        JPN = 44,
        KAN = 45,
        KAZ = 46,
        KOK = 47,
        KOR = 48,
        LANGUAGECODE_NOT_USED = 49,
        LANG_888 = 50,
        LAN_NONE = 51,
        LAV = 52,
        LIT = 53,
        MAL = 54,
        MAO = 55,
        MAR = 56,
        MAY = 57,
        MKD = 58,
        MSA = 59,
        MUL = 60,
        NBL = 61,
        NOR = 62,
        NSO = 63,
        NZI = 64,
        ORI = 65,
        PAN = 66,
        PER = 67,
        POL = 68,
        POR = 69,
        QAA = 70,
        QAB = 71,
        QAC = 72,
        RUM = 73,
        RUS = 74,
        SCA = 75,
        SCR = 76,
        SLK = 77,
        SLV = 78,
        SMI = 79,
        SMO = 80,
        SOT = 81,
        SPA = 82,
        SRP = 83,
        SSW = 84,
        SWE = 85,
        SWH = 86,
        TAM = 87,
        TEL = 88,
        THA = 89,
        TSN = 90,
        TSO = 91,
        TUR = 92,
        TWI = 93,
        UKR = 94,
        VAL = 95,
        VEN = 96,
        VIE = 97,
        XHO = 98,
        XSM = 99,
        YOR = 100,
        YUE = 101,
        YYY = 102,
        ZHO = 103,
        ZUL = 104,
    }

    /// <summary>ServiceProfile.</summary>
    public enum ServiceProfile
    {
        ALMA_SAT = 0,
        ATSC = 1,
        Airtel = 2,
        Astra192e = 3,
        BulgariaA1 = 4,
        CDTVVTelesat = 5,
        CIOP1 = 6,
        CIOP2 = 7,
        CanalDigitalSat = 8,
        DIGI = 9,
        DIGISlovakia = 10,
        DSmart = 11,
        DVB = 12,
        DVBNT = 13,
        DigitalPlus = 14,
        Digiturk = 15,
        DishTV = 16,
        Diveo = 17,
        FocusSat = 18,
        Fransat = 19,
        FreeSatM7 = 20,
        Freesat = 21,
        FreeviewnzSat = 22,
        GTPL = 23,
        HdAustria = 24,
        ISDB = 25,
        JapanBS = 26,
        JapanCS = 27,
        KCCL = 28,
        MAGYARORSZAG = 29,
        MTSSat = 30,
        NCPlus = 31,
        NNK = 32,
        NTVPlus = 33,
        NagSamOp1 = 34,
        NagSamOp2 = 35,
        NagSamOp3 = 36,
        NagSamOp4 = 37,
        OTAU = 38,
        Osterreichliste = 39,
        POLSAT = 40,
        SimpliTV = 41,
        Skylink = 42,
        SlovakTelekom = 43,
        SunDirect = 44,
        TKGS = 45,
        TMobileCZ = 46,
        Telekarta = 47,
        TellyCZ = 48,
        Tivusat = 49,
        Tricolor = 50,
        UPCDirect = 51,
        Unknown = 52,
    }

    /// <summary>SatelliteId.</summary>
    public enum SatelliteId
    {
        SatelliteNotDefined = 0,
    }

    /// <summary>SearchRetFormatField.</summary>
    public enum SearchRetFormatField
    {
        SERVICE_COUNT = 0,
    }

    /// <summary>CriteriaBit.</summary>
    public enum CriteriaBit
    {
        NUMBER = 0,
    }

    /// <summary>SourceStatus.</summary>
    public enum SourceStatus
    {

    }

    /// <summary>MuteMode.</summary>
    public enum MuteMode
    {

    }

    /// <summary>FocusType.</summary>
    public enum FocusType
    {

    }

    /// <summary>Rotation.</summary>
    public enum Rotation
    {

    }

    /// <summary>AntennaConnectionStatus.</summary>
    public enum AntennaConnectionStatus
    {

    }

}
