using System;

namespace Tizen.TV.App.ChannelList.Common {
  /// <summary>
  /// Key names are matched as exact strings, so case and the XF86 prefix matter; Minus is lower
  /// case while the others are not.
  /// </summary>
  public static class Keys {
    public const string Back = "XF86Back";
    public const string Cancel = "Cancel";
    public const string Return = "Return";
    public const string Select = "Select";
    public const string Exit = "XF86Exit";
    public const string ChannelUp = "XF86RaiseChannel";
    public const string ChannelDown = "XF86LowerChannel";
    public const string Right = "Right";
    public const string Left = "Left";
    public const string Minus = "minus";
    public const string ChannelList = "XF86ChannelList";
    public const string Record = "XF86AudioRecord";
    public const string Up = "Up";
    public const string Down = "Down";
  }

  /// <summary>
  /// Unknown is 0, so an unset or default SortMode reads as Unknown rather than as a real order.
  /// </summary>
  public enum SortMode {
  Unknown = 0, ByNumber = 1, ByName = 2
}

  /// <summary>
  /// Child is 0, so a default LockMode value means Child.
  /// </summary>
  public enum LockMode {
    Child = 0,
    Time = 1,
    TimedChildLock = Time
  }

  /// <summary>
  /// Insecure is a third state beside Unlocked and Locked, so a bool cannot replace this enum
  /// without losing it.
  /// </summary>
  public enum LockVariant {
  Unlocked = 0,
  Locked = 1,
  Insecure = 2,
  // names the layouts use
  NoLock = Unlocked,
  LockNone = Unlocked,
  ChannelLock = Locked,
  ChannelAndProgramLock = 3
}

  /// <summary>
  /// Unknown is -1, so default(IconInfoType) is IconInfo11 (0), not Unknown. Unset values must be
  /// given Unknown explicitly.
  /// </summary>
  public enum IconInfoType {
    /// <summary>
    /// Each member has an explicit number, so new icons can be added at the end without shifting
    /// existing values.
    /// </summary>
    Unknown = -1,
    IconInfo11 = 0,
    IconInfo43 = 1,
    IconInfo169 = 2,
    IconInfo288i = 3,
    IconInfo288p = 4,
    IconInfo480i = 5,
    IconInfo480p = 6,
    IconInfo576i = 7,
    IconInfo576p = 8,
    IconInfo720p = 9,
    IconInfo1080i = 10,
    IconInfo1080p = 11,
    IconInfo2160i = 12,
    IconInfo2160p = 13,
    IconInfoSD = 14,
    IconInfoHD = 15,
    IconInfoUHD = 16,
    IconInfoDolbyDD = 17,
    IconInfoDolbyDDPlus = 18,
    IconInfoDac4 = 19,
    IconInfoHdr = 20,
    IconInfoSimulcast = 21,
    IconSignLanguage = 22,
    IconAD = 23,
    IconSPS = 24,
    IconDE = 25,
    IconTTX = 26,
    IconSBT = 27,
    IconCC = 28,
    IconSBTKR = 29,
    IconDynamicAdd = 30,
    IconGuidance = 31,
    IconSeries = 32,
    IconHardOfHearing = 33,
  }

  /// <summary>
  /// Unknown is 0, so a default MoveMode reads as Unknown and not as a real move.
  /// </summary>
  public enum MoveMode{
  Unknown = 0,
  Digital = 1,
  Analog = 2,
  Astra = 3,
  Swap = 4,
  Favorites = 5,
  Invalid = -1
}

  /// <summary>
  /// state carries the on or off switch for the given view type and parent component.
  /// </summary>
  public delegate void ParentOnOffHandler(CLViewType viewType, Tizen.TV.FLUX.Component.ComponentBase parent, bool state);
  /// <summary>
  /// Same as ParentOnOffHandler, plus the channel number as a string for the part being switched.
  /// </summary>
  public delegate void ParentOnOffStringHandler(CLViewType viewType, Tizen.TV.FLUX.Component.ComponentBase parent, bool state, string channelNumber);
  /// <summary>
  /// circle is passed beside state, so callers choose the shadow shape and its on or off state in
  /// one call.
  /// </summary>
  public delegate void ParentOnOffMainIconShadow(CLViewType viewType, Tizen.TV.FLUX.Component.ComponentBase parent, bool circle, bool state);

  public enum ListOptionVariant {
  Antenna = 0, Sort = 1, ChannelType = 2, Genre = 3, Search = 4, TimeLock = 5,
  // option lists of the layouts
  SingleLineal, SingleLineFavorite, DoubleLine, DoubleLineCategory, ChannelAdd, ChannelDelete, ChannelEdit, ChannelMore
}

  /// <summary>
  /// Unknown is 0 and is kept apart from NotRecording, so a default value does not claim that
  /// recording is stopped.
  /// </summary>
  public enum RecordingMode {
  Unknown = 0, NotRecording = 1, Recording = 2, Timeshifting = 3
}

  /// <summary>
  /// Each recording or timeshifting state has a separate Favorites member, so a new popup case
  /// needs both variants.
  /// </summary>
  public enum RecordingPopupState {
  Recording = 0, RecordingOnFavorites = 1, Timeshifting = 2, TimeshiftingOnFavorites = 3,
  RecordingOnChannels = Recording, TimeshiftingOnChannels = Timeshifting
}
}

namespace Tizen.TV.App.ChannelList.Common.TVS2025NameSpace {
  public static class consts {
    public const string VCONF_KEY_PIP_ONOFF = "db/menu/picture/pip/onoff";
    public const string VCONF_KEY_MLS_FOCUS = "db/mls/mls_focus";
    public const string VCONF_KEY_MLS_STATUS = "memory/mls/state";
    public const string VCONF_KEY_ADULT_GENRE_ENABLE = "db/menu/broadcasting/adult_genre_enable";
    public const string VCONF_KEY_IP_SOURCE = "db/mvpd_list/ip_source"; //Ipsource key.
    public const string VCONF_KEY_IS_IPCONTROL = "db/mvpd_list/is_ipcontrol"; //Whether support ip controller.
    public const string VCONF_KEY_VIRTUALSERVICES_COUNT = "db/mw/number_of_virtualservices"; //The number of the virtualservice.
    public const string VCONF_KEY_EDEN_CURRENT_SOURCE = "memory/eden/source/current_source";
    public const string VCONF_KEY_SATELLITE_CONNECT_TYPE = "db/menu/Broadcast/setting/SatelliteSystem/SatelliteAntConnectionType";
    public const string VCONF_KEY_SETSERVICE_CALLER = "memory/applications/setservice_caller";
    public const string VCONF_KEY_ATSC3_ENABLE = "db/menu/broadcasting/atsc3_enable";
    public const string VCONF_KEY_PARENTAL_LOCK = "db/menu/security/parental-lock";
    public const string VCONFKEY_TV_CHANNEL_LOCK = "db/menu/broadcasting/channel_lock";
    public const string VCONF_KEY_LANGUAGE = "db/menu_widget/language";

    /// <summary>
    /// Feature keys are full dotted paths and are compared as exact strings.
    /// </summary>
    public const string PVRSupportFMSKey = "com.quavilor/featureconf/pvr.pvr_support";
    public const string AppChannelList = "com.quavilor.channel-list";
    public const string AppTVViewer = "org.tizen.tv-viewer";
    public const string AppTVViewerSub = "org.tizen.tv-viewer-sub";

    public const string AppKeyTuneChannel = "tune_channel";

    public const string AppKeyTuneChannelMain = "tune_channel_main";

    public const string TaiwanTunnerlessFMSKey = "com.quavilor/featureconf/broadcast.removable_rf_tuner_support";

    public const string B2BFMSKey = "com.quavilor/featureconf/product.b2b_option_support";
  }

  /// <summary>
  /// Members have no explicit numbers, so each value is its position. Inserting or reordering
  /// members shifts every later value, and stored or exchanged numbers stop matching.
  /// </summary>
  public enum FacRegionKind
  {
    FAC_REGION_KIND_UNKNOWN, /**< @brief FAC REGION KIND_ for VIDEO_DISPLAY_OSD_LANG. */
    FAC_REGION_KIND_KOR, /**< @brief Korea */
    FAC_REGION_KIND_USA, /**< @brief USA */
    FAC_REGION_KIND_BRA, /**< @brief Brazil */
    FAC_REGION_KIND_PANEURO, /**< @brief Europe */
    FAC_REGION_KIND_CHI, /**< @brief China*/
    FAC_REGION_KIND_HKG, /**< @brief HongKong */
    FAC_REGION_KIND_PANNORDIG, /**< @brief PanNordig */
    FAC_REGION_KIND_ASIA_ATV, /**< @brief Asia with ATV(Asia TV) */
    FAC_REGION_KIND_ASIA_DTV, /**< @brief Asia with DTV(DVB-T) */
    FAC_REGION_KIND_TAIWAN, /**< @brief Taiwan */
    FAC_REGION_KIND_NORTHAFRICA, /**< @brief North Africa */
    FAC_REGION_KIND_PHI, /**< @brief Phillipine */
    FAC_REGION_KIND_COLOMBIA, /**< @brief Columbia */
    FAC_REGION_KIND_CHILE, /**< @brief Chile */
    FAC_REGION_KIND_PERU, /**< @brief Peru */
    FAC_REGION_KIND_JAPAN, /**< @brief Japan */
    FAC_REGION_KIND_SA_ATV, /**< @brief Southern Asia with ATV(Asia TV) */
    FAC_REGION_KIND_ARG_DTV, /**< @brief Argentina with DTV */
    FAC_REGION_KIND_ED_DTV, /**< @brief Oceania with DTV */
    FAC_REGION_KIND_URUGUAY, /**< @brief Uruguay */
    FAC_REGION_KIND_PARAGUAY, /**< @brief Paraguay */
    FAC_REGION_KIND_SOUTHAFRICA, /**< @brief South Africa */
    FAC_REGION_KIND_INDIA_ATV, /**< @brief India with ATV */
    FAC_REGION_KIND_CHI_ATV, /**< @brief China with ATV */
    FAC_REGION_KIND_SELA_ATV, /**< @brief South EAST Asia with ATV */
    FAC_REGION_KIND_SELA_DVB, /**< @brief South EAST Asia DVB */
    FAC_REGION_KIND_SELA_ISDB, /**< @brief South EAST Asia ISDB */
    FAC_REGION_KIND_PANAMA, /**< @brief Panama */
    FAC_REGION_KIND_EQUADOR, /**< @brief Equador*/
    FAC_REGION_KIND_PHI_DTV, /**< @brief Philli with DTV */
    FAC_REGION_KIND_AFRICA_ATV, /**< @brief Africa with ATV */
    FAC_REGION_KIND_AFRICA_DTV, /**< @brief Africa with DTV */
    FAC_REGION_KIND_INDIA_DTV, /**< @brief India with DTV */
    FAC_REGION_KIND_SW_ASIA_ATV, /**< @brief South-West Asia with ATV*/
    FAC_REGION_KIND_CUBA, /**< @brief Cuba */
    FAC_REGION_KIND_SELA_ATSC,
    FAC_REGION_KIND_BRA_DVB, /**< @brief Brazil DVB */
    FAC_REGION_KIND_PERU_DVB, /**< @brief Peru DVB */
    FAC_REGION_KIND_PHI_DTV_DVB, /**< @brief Philli DVB */
    FAC_REGION_KIND_CHILE_DVB, /**< @brief Chile DVB */
    FAC_REGION_KIND_URUGUAY_DVB, /**< @brief Uruguay DVB */
    FAC_REGION_KIND_PARAGUAY_DVB, /**< @brief Paraguay DVB */
    FAC_REGION_KIND_ARG_DTV_DVB, /**< @brief Argentina with DTV DVB */
    FAC_REGION_KIND_EQUADOR_DVB, /**< @brief Equador DVB */
    /// <summary>
    /// MAX equals the count of real regions before it (45) and is not a region itself; ALL follows
    /// it as 46.
    /// </summary>
    FAC_REGION_KIND_MAX,
    FAC_REGION_KIND_ALL,
  }

  /// <summary>
  /// Both flags default to false in a default-constructed AudioTrack.
  /// </summary>
  internal struct AudioTrack {

    /** @brief Indicates whether this AudioTrack is for SAP (Second Audio Program). */
    public bool SPS;
    /** @brief Indicates whether this AudioTrack is for DE (Dialog Enhancement). */
    public bool DE;
  }

  /// <summary>
  /// NotSupport is 0, so a default ChangeNumberMode means number changes are not supported.
  /// </summary>
  public enum ChangeNumberMode{
    NotSupport = 0,
    Swap = 1,
    InsertForAnalog = 2,
    InsertForDigital = 3,
    InsertForAstra = 4,
  }

  /// <summary>
  /// Min and Max are the bounds 1 and 99 for predefined channel numbers.
  /// </summary>
  internal enum PreDefinedRange{
    Min = 1,
    Max = 99
  } ;

  /// <summary>
  /// AlwaysSupport is 0, so a default EditChannelNumberCondition allows editing.
  /// </summary>
  internal enum EditChannelNumberCondition {
    AlwaysSupport = 0,
    DecideOnUser = 1,
    NotSupport = 2
  } ;

  /// <summary>
  /// Invalid is -1, so default(BroadcastTVStandard) is ATSC (0), not Invalid. Callers must set
  /// Invalid explicitly when the standard is unknown.
  /// </summary>
  public enum BroadcastTVStandard
  {
    Invalid = -1,
    /**
     * @brief Value for ATSC standard
     * @since_tizen TV_4.3.0.0
     */
    ATSC = 0,
    /**
     * @brief Value for ISDB standard
     * @since_tizen TV_4.3.0.0
     */
    ISDB = 1,
    /**
     * @brief Value for DVB standard
     * @since_tizen TV_4.3.0.0
     */
    DVB = 2,
  }
}

namespace Microsoft.CodeAnalysis
{
    [global::System.Runtime.CompilerServices.CompilerGenerated]
    [global::System.AttributeUsage(global::System.AttributeTargets.Assembly | global::System.AttributeTargets.Module | global::System.AttributeTargets.Class | global::System.AttributeTargets.Struct | global::System.AttributeTargets.Enum | global::System.AttributeTargets.Constructor | global::System.AttributeTargets.Method | global::System.AttributeTargets.Property | global::System.AttributeTargets.Field | global::System.AttributeTargets.Event | global::System.AttributeTargets.Interface | global::System.AttributeTargets.Delegate)]
    internal sealed class EmbeddedAttribute : global::System.Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EmbeddedAttribute"/> class.
        /// </summary>
        public EmbeddedAttribute()
        {
        }
    }
}
