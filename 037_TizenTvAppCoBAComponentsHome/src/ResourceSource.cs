/*
 * Turns source descriptions into the JSON strings for the home screen's source tiles, launcher
 * tiles and layer headers, and supplies localized menu and dialog texts. Most lookups go through
 * resourceTable, keyed by a (ComponentType, source name) pair. ResourceHelper.Text translates its
 * text IDs, and ResourcePath turns its icon names into file paths. The public builders fill a
 * UIJsonData or UIJsonDataWithAnimation object, let non-null values in SourceCommonData override
 * the table defaults, and serialize the result with JsonMap. Device traits such as signage, 720p,
 * HDMI port count and micro-HDMI ports are read once while the static tables are built; feature
 * flags are read lazily and cached once a read succeeds. Most builders catch and log lookup
 * failures and still return the partly filled JSON, while SystemLayer returns null instead.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.System.Config;
using Tizen.TV.UIFW.UIConfig;


namespace Tizen.Tv.App.CoBA.Components.Home
{
    public static partial class ResourceSource
    {
        /// <summary>
        /// Each value indexes menuItemList, whose text ID MenuTitle translates; every declared
        /// member has an entry there.
        /// </summary>
        public enum MenuItem
        {
            AddToHome,
            AnynetPlus,
            Edit,
            UniversalRemote,
            ViewInformation,
            SetUpTV,
            SetUpUsbInputPort
        }

        /// <summary>
        /// Chooses both the type string written into the JSON (through componentTypeList) and the
        /// first half of every resourceTable key. The uppercase and short names at the end are
        /// aliases that share numeric values with SourcePreview or SourceLauncher, so a dictionary
        /// lookup with, for example, ComponentType.TV hits exactly the SourceLauncher entries.
        /// </summary>
        public enum ComponentType
        {
            System,
            SourcePreviewLayer,
            SourcePreview,
            SourceLauncher,
            SourceLauncherMovable,
            SourceLauncherText,
            SourceLauncherIcon,
            SourceLauncherPreviewLayer,
            SourceLauncherPreview,
            BrandLogo,
            FeaturedPreviewLayer,
            SourcePreviewWithAnimation,
            // The names the source components (013) use: a source's own resources, and its launcher tile.
            SOURCE = SourcePreview,
            Source = SourcePreview,
            USB_C = SourcePreview,
            Launcher = SourceLauncher,
            TV = SourceLauncher,
            SideMenu = SourceLauncher,
        }

        /// <summary>
        /// Selects a localized string in GetText. The aliases at the end share numeric values with
        /// earlier members, so GetText handles TextType.OK through the Ok case and MULTIVIEW
        /// through the TV_SID_MULTI_VIEW_NAME_KR_REMOTE case.
        /// </summary>
        public enum TextType
        {
            Information,
            Ok,
            UpdateingTryAgain,
            Cancel,
            InformationAENNAE,
            TVplusDisabledStatus,
            TV_SID_MVIEW_MIX_CANOV_CURRENT_FUNCTION_UNAVAIL_APP_INSTEAD,
            TV_SID_CHI_HOME_MIX_CCJJUL_CURRENT_FUNCTION_UNAVAIL_INSTEAD,
            TV_SID_MULTIVIEW_CAOCT_LAUNCH,
            TV_SID_MULTI_VIEW_NAME_KR_REMOTE,
            TV_SID_ACC_MIX_CAOCT_FUNCTION_NOT_AVAIL_USING_KR_MULTIVIEW,
            TV_SID_SETTINGS_CCJUL_MAGNIFICATION,
            // Texts the source components (013) name.
            TVPLUS_DISABLED_TITLE,
            TV_TIME_OUT_FORMAT,
            GLOBAL_RETRY,
            OK = Ok,
            GLOBAL_CANCEL = Cancel,
            TVPLUS_DISABLED_CONTENT = TVplusDisabledStatus,
            LAUNCH = TV_SID_MULTIVIEW_CAOCT_LAUNCH,
            MULTIVIEW = TV_SID_MULTI_VIEW_NAME_KR_REMOTE,
            MV_SUPPORTED_DEVICE_FORMAT = TV_SID_CHI_HOME_MIX_CCJJUL_CURRENT_FUNCTION_UNAVAIL_INSTEAD,
            MV_NOT_SUPPORTED_FORMAT = TV_SID_MVIEW_MIX_CANOV_CURRENT_FUNCTION_UNAVAIL_APP_INSTEAD,
        }

        /// <summary>
        /// Input that callers fill for one source before calling SourcePreview, SourceLauncher,
        /// SourceLauncherMovable or SourceRawTitle. Non-null title, focused_icon and unfocused_icon
        /// values override the table defaults, and the flags decide which extension fields are set
        /// and whether the tile is dimmed.
        /// </summary>
        public class SourceCommonData
        {
            /// <summary>
            /// Second half of the resourceTable key, such as "HDMI2" or "SDI3"; a name with no
            /// entry makes the builders' first lookup throw KeyNotFoundException, which they log.
            /// </summary>
            public string source { get; set; } = null;
            public string title { get; set; } = null;
            public string subtitle { get; set; } = null;
            public string focused_icon { get; set; } = null;
            public string unfocused_icon { get; set; } = null;
            public string focused_bg_icon { get; set; } = null;
            public string unfocused_bg_icon { get; set; } = null;
            /// <summary>
            /// In SourcePreview this picks the loading time and priority and is also copied into
            /// the extension.
            /// </summary>
            public bool current_source { get; set; } = false;
            /// <summary>
            /// Integer form of a power state; SourcePreview compares it with
            /// Convert.ToInt32(SourcePowerState.OFF).
            /// </summary>
            public int power_state { get; set; } = 0;
            /// <summary>
            /// Read only by SourceLauncherMovable, where it forces an extension and adds the
            /// instruction text.
            /// </summary>
            public bool from_hotplug { get; set; } = false;
            /// <summary>
            /// icon_downscale and icon_fit are copied into the extension by SourcePreview and
            /// SourceLauncherMovable, and in the latter either one also forces an extension to
            /// exist; SourceLauncher does not read them.
            /// </summary>
            public bool icon_downscale { get; set; } = false;
            public bool icon_fit { get; set; } = false;
            /// <summary>
            /// A flag here; SourcePreview turns true into the fixed MLED badge path in the
            /// extension's string field of the same name.
            /// </summary>
            public bool bottom_badge_icon { get; set; } = false;
            /// <summary>
            /// Consulted only when FSSystemProperty.IsUnpluggedSourceDisplayed is set; false then
            /// dims the tile and forces power_state to 0.
            /// </summary>
            public bool connection_state { get; set; } = false;
            public string bg_colorchip { get; set; } = null;
            /// <summary>
            /// Makes the builders add default icon paths to the extension, creating the extension
            /// first if it does not exist.
            /// </summary>
            public bool need_icon_check { get; set; } = false;
            /// <summary>
            /// Copied unchanged into the JSON by SourceLauncher and BuildCommonSourcePreview.
            /// </summary>
            public string parent_id { get; set; } = null;
        }

        /// <summary>
        /// Extension block attached to UIJsonData. Each new instance resolves the check and
        /// power-off icon paths through ResourcePath while it is constructed, and the builders then
        /// overwrite single fields; SourceLauncherMovable, for one, clears both icons again.
        /// </summary>
        private class SourceCommonExtension
        {
            public bool icon_downscale { get; set; } = false;
            public bool current_source { get; set; } = false;
            public int power_state { get; set; } = 0;
            public string check_icon { get; set; } = ResourceSource.ResourcePath(ResourceSource.PRINCIPLE_PATH + "i_icon_info_check.svg");
            public string power_off_icon { get; set; } = ResourceSource.ResourcePath(ResourceSource.SOURCE_PATH + "icon_power_off.svg");
            public string bottom_badge_icon { get; set; } = null;
            public string text { get; set; } = null;
            public bool dim { get; set; } = false;
            public bool icon_fit { get; set; } = false;
            public string dummy_background_colorpreset { get; set; } = "CP_Plane200";
            /// <summary>
            /// The 28 by 28 item size is sent as is, because no builder in these files changes it.
            /// </summary>
            public int item_height { get; set; } = 28;
            public int item_width { get; set; } = 28;
            public string bg_colorchip { get; set; } = null;
            public bool need_icon_check { get; set; } = false;
            /// <summary>
            /// Filled only when need_icon_check is set, from the TVPlus service icon or the table
            /// entries and never from the caller's own icons.
            /// </summary>
            public string default_focused_icon { get; set; } = null;
            public string default_unfocused_icon { get; set; } = null;
        }

        /// <summary>
        /// Extension for UIJsonDataWithAnimation: the same display defaults as
        /// SourceCommonExtension plus animation settings, here focus frames 1 to 60 out of a count
        /// of 60 and index 0 when unfocused.
        /// </summary>
        private class SourceAnimationExtension
        {
            public bool animation_support { get; set; } = true;
            public int focused_icon_animation_count { get; set; } = 60;
            public int focused_icon_animation_start_index { get; set; } = 1;
            public int focused_icon_animation_end_index { get; set; } = 60;
            public int unfocused_icon_index { get; set; } = 0;
            public bool icon_downscale { get; set; } = false;
            public bool current_source { get; set; } = false;
            public int power_state { get; set; } = 0;
            public string check_icon { get; set; } = ResourceSource.ResourcePath(ResourceSource.PRINCIPLE_PATH + "i_icon_info_check.svg");
            public string power_off_icon { get; set; } = ResourceSource.ResourcePath(ResourceSource.SOURCE_PATH + "icon_power_off.svg");
            public string bottom_badge_icon { get; set; } = null;
            public string text { get; set; } = null;
            public bool dim { get; set; } = false;
            public bool icon_fit { get; set; } = false;
            public string dummy_background_colorpreset { get; set; } = "CP_Plane200";
            public int item_height { get; set; } = 28;
            public int item_width { get; set; } = 28;
            public string bg_colorchip { get; set; } = null;
        }

        /// <summary>
        /// Serializable form of one tile or layer. The constructor sets the type string and
        /// optionally creates the extension, the builders fill fields, and ToJson hands the whole
        /// object, default-valued fields included, to JsonMap.Serialize.
        /// </summary>
        private class UIJsonData
        {
            public string title { get; set; } = null;
            public string subtitle { get; set; } = null;
            public string focused_icon { get; set; } = null;
            public string unfocused_icon { get; set; } = null;
            public string focused_bg_icon { get; set; } = null;
            public string unfocused_bg_icon { get; set; } = null;
            /// <summary>
            /// Set by the constructor; SourceLauncher may overwrite it with the type it selects
            /// from the resolved title and icon.
            /// </summary>
            public string type { get; set; } = null;
            /// <summary>
            /// Set to true only by SourceLauncherPreviewLayer; the other two layer builders set
            /// false explicitly.
            /// </summary>
            public bool item_separator { get; set; } = false;
            public bool default_focus { get; set; } = false;
            /// <summary>
            /// These stay 0 unless a builder sets them: SourcePreview uses priority 10 and loading
            /// time 0 for the current source, and 0 and 20 otherwise.
            /// </summary>
            public int priority { get; set; } = 0;
            public int select_loading_time { get; set; } = 0;
            public string parent_id { get; set; } = null;
            /// <summary>
            /// Null unless the constructor was asked for one or a later step creates it with ??=.
            /// </summary>
            public ResourceSource.SourceCommonExtension extension { get; set; } = null;

            /// <summary>
            /// componentTypeList has an entry for every named ComponentType, and the aliases share
            /// those values, so this lookup finds a string for any declared member. With
            /// withExtension false the extension stays null, and builders must create it before
            /// writing to it.
            /// </summary>
            public UIJsonData(ComponentType componentType, bool withExtension = false)
            {
                this.type = ResourceSource.componentTypeList[componentType];
                if (withExtension)
                {
                    this.extension = new SourceCommonExtension();
                }
            }

            public string ToJson()
            {
                return JsonMap.Serialize(this);
            }
        }

        /// <summary>
        /// Same layout as UIJsonData without parent_id, carrying a SourceAnimationExtension;
        /// SourcePreviewWithAnimation builds it.
        /// </summary>
        private class UIJsonDataWithAnimation
        {
            public string title { get; set; } = null;
            public string subtitle { get; set; } = null;
            public string focused_icon { get; set; } = null;
            public string unfocused_icon { get; set; } = null;
            public string focused_bg_icon { get; set; } = null;
            public string unfocused_bg_icon { get; set; } = null;
            public string type { get; set; } = null;
            public bool item_separator { get; set; } = false;
            public bool default_focus { get; set; } = false;
            public int priority { get; set; } = 0;
            public int select_loading_time { get; set; } = 0;
            public SourceAnimationExtension extension { get; set; } = null;

            public UIJsonDataWithAnimation(ComponentType componentType, bool withExtension = false)
            {
                this.type = ResourceSource.componentTypeList[componentType];
                if (withExtension)
                {
                    this.extension = new SourceAnimationExtension();
                }
            }

            public string ToJson()
            {
                return JsonMap.Serialize(this);
            }
        }

        /// <summary>
        /// Prefixes for icon names in the tables. ResourcePath treats names starting with
        /// PRINCIPLE_PATH as common resources and strips that prefix; it resolves names with any
        /// other prefix inside this package.
        /// </summary>
        private static readonly string HOME_PATH = "HOME/";
        private static readonly string EDEN_HOME_PATH = "EDEN_HOME/";
        private static readonly string PRINCIPLE_PATH = "PRINCIPLE/FLUX/";
        private static readonly string SOURCE_PATH = "SOURCE/";
        private static readonly string SOURCE_BD_PATH = "SOURCE/bd/";
        private static readonly string SOURCE_MLED_PATH = "MLED/Source/";
        private static string basePath = null;
        /// <summary>
        /// Resolved on first read as the package's install path plus "/shared/res/", logged once
        /// and then kept in basePath for later reads.
        /// </summary>
        private static string BASE_PATH
        {
            get
            {
                if (basePath == null)
                {
                    basePath = PackageManagerAgent.GetInstance().Path(ResourceHelper.PACKAGE_ID) + "/shared/res/";
                    FSLogger.DebugC("[%s1] Resource Base Path : [%s2]", ResourceHelper.PACKAGE_ID, basePath);
                }
                
                return basePath;
            }
        }
        /// <summary>
        /// Its initializer reads BASE_PATH, so the package path lookup already runs while the class
        /// is being initialized, not on the first BasePath call.
        /// </summary>
        private static readonly string SHARED_BASE_PATH = BASE_PATH;

        /// <summary>
        /// Text IDs for the context menu entries, translated by MenuTitle.
        /// </summary>
        private static readonly Dictionary<MenuItem , string> menuItemList = new Dictionary<MenuItem , string>()
        {
            {MenuItem.AddToHome, "COM_SID_SHOME_MIX_CCOCT_ADD_TO_CATEGORY_NOUN_SINGULAR"},
            {MenuItem.AnynetPlus, "SID_ANYNETPLUS_HDMI_CEC"},
            {MenuItem.Edit, "COM_SID_EDIT"},
            {MenuItem.UniversalRemote, "TV_SID_UNIVERSAL_REMOTE"},
            {MenuItem.ViewInformation, "SID_INFORMATION"},
            {MenuItem.SetUpTV, "TV_SID_SET_UP_TV"},
            {MenuItem.SetUpUsbInputPort, "COM_SID_SMNT_CCDEC_USB_INPUT_PORT_SETUP"}
        };

        /// <summary>
        /// Type string written into each JSON object. Some types share a string: SourceLauncher and
        /// SourceLauncherText both give "IconTitleLauncher", and the three layer types all give
        /// "Layer". The alias members of ComponentType need no entries, because they share numeric
        /// values with listed ones.
        /// </summary>
        private static readonly Dictionary<ComponentType, string> componentTypeList = new Dictionary<ComponentType, string>()
        {
            {ComponentType.System, "SystemTileView"},
            {ComponentType.SourcePreviewLayer, "Layer"},
            {ComponentType.SourcePreview, "SourcePreview"},
            {ComponentType.SourcePreviewWithAnimation, "RoundRectIconView"},
            {ComponentType.SourceLauncher, "IconTitleLauncher"},
            {ComponentType.SourceLauncherMovable, "SourceLauncherMovable"},
            {ComponentType.SourceLauncherText, "IconTitleLauncher"},
            {ComponentType.SourceLauncherIcon, "SourceLauncherIcon"},
            {ComponentType.SourceLauncherPreviewLayer, "Layer"},
            {ComponentType.SourceLauncherPreview, "SourceLauncherPreview"},
            {ComponentType.BrandLogo, "Content"},
            {ComponentType.FeaturedPreviewLayer, "Layer"}
        };

        public const string SOURCE_PREVIEW_BG = "CC_Home_Device";

        /// <summary>
        /// Fallback icon set for launcher tiles that have no icon of their own. Only Item1 is set,
        /// so ResourcePath of Item2 gives null wherever it is used.
        /// </summary>
        private static readonly Tuple<string, string, string, string> commonSourceLauncherIcons =
            new Tuple<string, string, string, string>(PRINCIPLE_PATH + "i_icon_device_m_hdmi.svg", null, null, null);

        /// <summary>
        /// Maps a (component type, source name) pair to five strings: a text ID, a focused icon, an
        /// unfocused icon and two more icon slots that are null in every entry. Tuple keys compare
        /// by value, so a freshly built pair finds its entry. The initializer runs once, when the
        /// class is initialized, so the signage, 720p, single-HDMI and micro-HDMI checks inside it
        /// hold for the life of the process. For example, with one HDMI port every HDMI entry gets
        /// "COM_SID_HDMI" and the plain HDMI icon, unless that port is micro-HDMI.
        /// </summary>
        private static readonly Dictionary<Tuple<ComponentType, string>, Tuple<string, string, string, string, string>> resourceTable =
            new Dictionary<   Tuple<ComponentType, string>, Tuple<string, string, string, string, string>>()
            {
                {
                    new Tuple<ComponentType, string> (ComponentType.System, null),
                    new Tuple<string, string, string, string, string>
                        (FSSystemProperty.IsSignage ? "COM_TV_SID_EDEN_SOURCES_KR_SHORCUT" : "TV_SID_HOME_CBSEP_CONNECTED_DEVICES",
                        FSSystemProperty.IsSignage ? HOME_PATH + "ic_tab_source_sel.svg" : FSSystemProperty.Is720pModel ? "home_i_icon_system_connected.webp" : HOME_PATH + "home_i_icon_system_connected.svg",
                        FSSystemProperty.IsSignage ? HOME_PATH + "ic_tab_source.svg" : null,
                        null,
                        null)
                },
                {
                    new Tuple<ComponentType, string> (ComponentType.SourcePreviewLayer, null),
                    new Tuple<string, string, string, string, string>
                        ("TV_SID_EDEN_SOURCES", null, null, null,null)
                },
                {
                    new Tuple<ComponentType, string> (ComponentType.FeaturedPreviewLayer, null),
                    new Tuple<string, string, string, string, string>
                        ("COM_FEATURED_KR_RECO", null, null, null,null)
                },
                {
                    new Tuple<ComponentType, string> (ComponentType.SourcePreview, "TV"),
                    new Tuple<string, string, string, string, string>
                        ("COM_SID_TV", PRINCIPLE_PATH + "i_icon_device_m_tv.svg", PRINCIPLE_PATH + "i_icon_device_m_tv.svg", null, null)
                },
                {
                    new Tuple<ComponentType, string> (ComponentType.SourcePreview, "TVPlus"),
                    new Tuple<string, string, string, string, string>
                        ("COM_SID_TV", SOURCE_PATH + "source_icon_device_quavilortvplus.svg", SOURCE_PATH + "source_icon_device_quavilortvplus.svg", null, null)
                },
                {
                    new Tuple<ComponentType, string> (ComponentType.SourcePreview, "TVPlusOnly"),
                    new Tuple<string, string, string, string, string>
                        ("TV_SID_QUAVILOR_TV_PLUS", SOURCE_PATH + "source_icon_device_quavilortvplus.svg", SOURCE_PATH + "source_icon_device_quavilortvplus.svg", null, null)
                },
                {
                    new Tuple<ComponentType, string> (ComponentType.SourcePreview, "AV1"),
                    new Tuple<string, string, string, string, string>
                        ("UID_SOURCE_AV", PRINCIPLE_PATH + "i_icon_device_m_av.svg", null, null,null)
                },
                {
                    new Tuple<ComponentType, string> (ComponentType.SourcePreview, "AV2"),
                    new Tuple<string, string, string, string, string>
                        ("UID_SOURCE_AV", PRINCIPLE_PATH + "i_icon_device_m_av.svg", null, null,null)
                },
                {
                    new Tuple<ComponentType, string> (ComponentType.SourcePreview, "AV3"),
                    new Tuple<string, string, string, string, string>
                        ("UID_SOURCE_AV", PRINCIPLE_PATH + "i_icon_device_m_av.svg", null, null,null)
                },
                {
                    new Tuple<ComponentType, string> (ComponentType.SourcePreview, "COMP1"),
                    new Tuple<string, string, string, string, string>
                        ("UID_SOURCE_COMPONENT", PRINCIPLE_PATH + "i_icon_device_m_component.svg", null, null, null)
                },
                {
                    new Tuple<ComponentType, string> (ComponentType.SourcePreview, "COMP2"),
                    new Tuple<string, string, string, string, string>
                        ("UID_SOURCE_COMPONENT", PRINCIPLE_PATH + "i_icon_device_m_component.svg", null, null,null)
                },
                {
                    new Tuple<ComponentType, string> (ComponentType.SourcePreview, "COMP3"),
                    new Tuple<string, string, string, string, string>
                        ("UID_SOURCE_COMPONENT", PRINCIPLE_PATH + "i_icon_device_m_component.svg", null, null,null)
                },
                {
                    new Tuple<ComponentType, string> (ComponentType.SourcePreview, "HDMI1"),
                    new Tuple<string, string, string, string, string>
                        (IsOneHdmiPort ? "COM_SID_HDMI" : "COM_SID_HDMI1",
                        PRINCIPLE_PATH + (SourceTypeConverter.CheckReplacedWithMicroHdmi(SourceType.HDMI1) ? "i_icon_device_m_microhdmi.svg" : IsOneHdmiPort ? "i_icon_device_m_hdmi.svg" : "i_icon_device_m_hdmi1.svg"),
                        null, null, null)
                },
                {
                    new Tuple<ComponentType, string> (ComponentType.SourcePreview, "HDMI2"),
                    new Tuple<string, string, string, string, string>
                        (IsOneHdmiPort ? "COM_SID_HDMI" : "COM_SID_HDMI2",
                        PRINCIPLE_PATH + (SourceTypeConverter.CheckReplacedWithMicroHdmi(SourceType.HDMI2) ? "i_icon_device_m_microhdmi.svg" : IsOneHdmiPort ? "i_icon_device_m_hdmi.svg" : "i_icon_device_m_hdmi2.svg"),
                        null, null, null)
                },
                {
                    new Tuple<ComponentType, string> (ComponentType.SourcePreview, "HDMI3"),
                    new Tuple<string, string, string, string, string>
                        (IsOneHdmiPort ? "COM_SID_HDMI" : "COM_SID_HDMI3",
                        PRINCIPLE_PATH + (SourceTypeConverter.CheckReplacedWithMicroHdmi(SourceType.HDMI3) ? "i_icon_device_m_microhdmi.svg" : IsOneHdmiPort ? "i_icon_device_m_hdmi.svg" : "i_icon_device_m_hdmi3.svg"),
                        null, null, null)
                },
                {
                    new Tuple<ComponentType, string> (ComponentType.SourcePreview, "HDMI4"),
                    new Tuple<string, string, string, string, string>
                        (IsOneHdmiPort ? "COM_SID_HDMI" : "COM_SID_HDMI4",
                        PRINCIPLE_PATH + (SourceTypeConverter.CheckReplacedWithMicroHdmi(SourceType.HDMI4) ? "i_icon_device_m_microhdmi.svg" : IsOneHdmiPort ? "i_icon_device_m_hdmi.svg" : "i_icon_device_m_hdmi4.svg"),
                        null, null, null)
                },
                {
                    new Tuple<ComponentType, string> (ComponentType.SourcePreview, "HDMI5"),
                    new Tuple<string, string, string, string, string>
                        (IsOneHdmiPort ? "COM_SID_HDMI" : "COM_SID_HDMI5",
                        PRINCIPLE_PATH + (SourceTypeConverter.CheckReplacedWithMicroHdmi(SourceType.HDMI5) ? "i_icon_device_m_microhdmi.svg" : IsOneHdmiPort ? "i_icon_device_m_hdmi.svg" : "i_icon_device_m_hdmi5.svg"),
                        null, null, null)
                },
                {
                    new Tuple<ComponentType, string> (ComponentType.SourcePreview, "HDMI6"),
                    new Tuple<string, string, string, string, string>
                        (IsOneHdmiPort ? "COM_SID_HDMI" : "COM_SID_HDMI6",
                        PRINCIPLE_PATH + (SourceTypeConverter.CheckReplacedWithMicroHdmi(SourceType.HDMI6) ? "i_icon_device_m_microhdmi.svg" : IsOneHdmiPort ? "i_icon_device_m_hdmi.svg" : "i_icon_device_m_hdmi6.svg"),
                        null, null, null)
                },
                {
                    new Tuple<ComponentType, string> (ComponentType.SourcePreview, "HDMI7"),
                    new Tuple<string, string, string, string, string>
                        (IsOneHdmiPort ? "COM_SID_HDMI" : "COM_SID_HDMI7",
                        PRINCIPLE_PATH + (SourceTypeConverter.CheckReplacedWithMicroHdmi(SourceType.HDMI7) ? "i_icon_device_m_microhdmi.svg" : IsOneHdmiPort ? "i_icon_device_m_hdmi.svg" : "i_icon_device_m_hdmi7.svg"),
                        null, null, null)
                },
                {
                    new Tuple<ComponentType, string> (ComponentType.SourcePreview, "HDMI8"),
                    new Tuple<string, string, string, string, string>
                        (IsOneHdmiPort ? "COM_SID_HDMI" : "COM_SID_HDMI8",
                        PRINCIPLE_PATH + (SourceTypeConverter.CheckReplacedWithMicroHdmi(SourceType.HDMI8) ? "i_icon_device_m_microhdmi.svg" : IsOneHdmiPort ? "i_icon_device_m_hdmi.svg" : "i_icon_device_m_hdmi8.svg"),
                        null, null, null)
                },
                {
                    new Tuple<ComponentType, string> (ComponentType.SourcePreview, "USB"),
                    new Tuple<string, string, string, string, string>
                        ("UID_SOURCE_USB", PRINCIPLE_PATH + "i_icon_device_m_usb.svg", null, null, null)
                },
                {
                    new Tuple<ComponentType, string> (ComponentType.SourcePreview, "PTP"),
                    new Tuple<string, string, string, string, string>
                        ("COM_SID_PTP", PRINCIPLE_PATH + "i_icon_device_m_camera.svg", null, null, null )
                },
                {
                    new Tuple<ComponentType, string> (ComponentType.SourcePreview, "DLNA"),
                    new Tuple<string, string, string, string, string>
                        ("UID_SOURCE_NETWORK", PRINCIPLE_PATH + "i_icon_convergence_l_accessory.svg", null, null, null)
                },
                {
                    new Tuple<ComponentType, string> (ComponentType.SourcePreview, "RVU"),
                    new Tuple<string, string, string, string, string>
                        ("UID_SOURCE_RVU", null, null, null, null)
                },
                {
                    new Tuple<ComponentType, string> (ComponentType.SourcePreview, "WIDI"),
                    new Tuple<string, string, string, string, string>
                        ("UID_SOURCE_SCREEN_MIRRORING", PRINCIPLE_PATH + "i_icon_device_m_screenmirroring.svg", null, null, null)
                },
                {
                    new Tuple<ComponentType, string> (ComponentType.SourcePreviewWithAnimation, "CONNECTION_GUIDE"),
                    new Tuple<string, string, string, string, string>
                        ("COM_CONNECTION_GUIDE_ABBR_EDEN", SOURCE_PATH + "source_icon_home_connectionguide.json",null, null, null)
                },
                {
                    new Tuple<ComponentType, string> (ComponentType.SourcePreviewWithAnimation, "UNIVERSAL_REMOTE"),
                    new Tuple<string, string, string, string, string>
                        ("COM_UNIVERSAL_REMOTE_SETUP", SOURCE_PATH + "source_icon_home_universalremote.json",null, null, null)
                },
                {
                    new Tuple<ComponentType, string> (ComponentType.SourcePreview, "HDBT"),
                    new Tuple<string, string, string, string, string>
                        ("COM_LFD_SID_NON_HDBT", PRINCIPLE_PATH + "i_icon_device_m_hdbt.svg", null, null, null)
                },
                {
                    new Tuple<ComponentType, string> (ComponentType.SourcePreview, "USBCAM"),
                    new Tuple<string, string, string, string, string>
                        ("TV_SID_CE_CCOCT_CAMERA_EXPERIENCE", PRINCIPLE_PATH + "i_icon_device_m_Logicam.svg", null, null, null)
                },
                {
                    new Tuple<ComponentType, string> (ComponentType.SourcePreview, "DISPLAYPORT"),
                    new Tuple<string, string, string, string, string>
                        ("COM_IDS_TXT_DISPLAY_PORT_ABBR_EN", PRINCIPLE_PATH + "i_icon_device_m_dpport.svg", null, null, null)
                },
                {
                    new Tuple<ComponentType, string> (ComponentType.SourcePreview, "USB_C"),
                    new Tuple<string, string, string, string, string>
                        ("COM_SID_SMNT_CASEP_USB_C", PRINCIPLE_PATH + "i_icon_device_m_usbc.svg", null, null, null)
                },
                {
                    new Tuple<ComponentType, string> (ComponentType.SourcePreview, "SDI1"),
                    new Tuple<string, string, string, string, string>
                        ("COM_SID_SIGNAGE_HOME_SDI", PRINCIPLE_PATH + "i_icon_device_m_sdi.svg", null, null, null)
                },
                {
                    new Tuple<ComponentType, string> (ComponentType.SourcePreview, "SDI2"),
                    new Tuple<string, string, string, string, string>
                        ("COM_SID_SIGNAGE_HOME_SDI", PRINCIPLE_PATH + "i_icon_device_m_sdi.svg", null, null, null)
                },
                {
                    new Tuple<ComponentType, string> (ComponentType.SourcePreview, "SDI3"),
                    new Tuple<string, string, string, string, string>
                        ("COM_SID_SIGNAGE_HOME_SDI", PRINCIPLE_PATH + "i_icon_device_m_sdi.svg", null, null, null)
                },
                {
                    new Tuple<ComponentType, string> (ComponentType.SourcePreview, "SDI4"),
                    new Tuple<string, string, string, string, string>
                        ("COM_SID_SIGNAGE_HOME_SDI", PRINCIPLE_PATH + "i_icon_device_m_sdi.svg", null, null, null)
                },
                {
                    new Tuple<ComponentType, string> (ComponentType.SourcePreview, "DVI1"),
                    new Tuple<string, string, string, string, string>
                        ("COM_SID_DVI", PRINCIPLE_PATH + "i_icon_device_m_dvi.svg", null, null, null)
                },
                {
                    new Tuple<ComponentType, string> (ComponentType.SourcePreview, "DVI2"),
                    new Tuple<string, string, string, string, string>
                        ("COM_SID_DVI", PRINCIPLE_PATH + "i_icon_device_m_dvi.svg", null, null, null)
                },
                {
                    new Tuple<ComponentType, string> (ComponentType.SourcePreview, "DVI3"),
                    new Tuple<string, string, string, string, string>
                        ("COM_SID_DVI", PRINCIPLE_PATH + "i_icon_device_m_dvi.svg", null, null, null)
                },
                {
                    new Tuple<ComponentType, string> (ComponentType.SourcePreview, "OPS"),
                    new Tuple<string, string, string, string, string>
                        ("COM_TV_OPS", PRINCIPLE_PATH + "i_icon_device_m_ops.svg", null, null, null)
                },
                {
                    new Tuple<ComponentType, string> (ComponentType.SourceLauncher, "TV"),
                    new Tuple<string, string, string, string, string>
                        (null, null, null, null,null)
                },
                {
                    new Tuple<ComponentType, string> (ComponentType.SourceLauncher, "TVPlus"),
                    new Tuple<string, string, string, string, string>
                        (null, null, null, null,null)
                },
                {
                    new Tuple<ComponentType, string> (ComponentType.SourceLauncher, "TVPlusOnly"),
                    new Tuple<string, string, string, string, string>
                        (null, null, null, null,null)
                },
                {
                    new Tuple<ComponentType, string> (ComponentType.SourceLauncher, "AV1"),
                    new Tuple<string, string, string, string, string>
                        ("UID_SOURCE_AV", PRINCIPLE_PATH + "i_icon_device_m_av.svg", null, null, null)
                },
                {
                    new Tuple<ComponentType, string> (ComponentType.SourceLauncher, "AV2"),
                    new Tuple<string, string, string, string, string>
                        ("UID_SOURCE_AV", PRINCIPLE_PATH + "i_icon_device_m_av.svg", null, null, null)
                },
                {
                    new Tuple<ComponentType, string> (ComponentType.SourceLauncher, "AV3"),
                    new Tuple<string, string, string, string, string>
                        ("UID_SOURCE_AV", PRINCIPLE_PATH + "i_icon_device_m_av.svg", null, null, null)
                },
                {
                    new Tuple<ComponentType, string> (ComponentType.SourceLauncher, "COMP1"),
                    new Tuple<string, string, string, string, string>
                        ("UID_SOURCE_COMPONENT", PRINCIPLE_PATH + "i_icon_device_m_component.svg", null, null, null)
                },
                {
                    new Tuple<ComponentType, string> (ComponentType.SourceLauncher, "COMP2"),
                    new Tuple<string, string, string, string, string>
                        ("UID_SOURCE_COMPONENT", PRINCIPLE_PATH + "i_icon_device_m_component.svg", null, null, null)
                },
                {
                    new Tuple<ComponentType, string> (ComponentType.SourceLauncher, "COMP3"),
                    new Tuple<string, string, string, string, string>
                        ("UID_SOURCE_COMPONENT", PRINCIPLE_PATH + "i_icon_device_m_component.svg", null, null, null)
                },
                {
                    new Tuple<ComponentType, string> (ComponentType.SourceLauncher, "HDMI1"),
                    new Tuple<string, string, string, string, string>
                        (IsOneHdmiPort ? "COM_SID_HDMI" : "COM_SID_HDMI1",
                        PRINCIPLE_PATH + (SourceTypeConverter.CheckReplacedWithMicroHdmi(SourceType.HDMI1) ? "i_icon_device_m_microhdmi.svg" : IsOneHdmiPort ? "i_icon_device_m_hdmi.svg" : "i_icon_device_m_hdmi1.svg"),
                        null, null, null)
                },
                {
                    new Tuple<ComponentType, string> (ComponentType.SourceLauncher, "HDMI2"),
                    new Tuple<string, string, string, string, string>
                        (IsOneHdmiPort ? "COM_SID_HDMI" : "COM_SID_HDMI2",
                        PRINCIPLE_PATH + (SourceTypeConverter.CheckReplacedWithMicroHdmi(SourceType.HDMI2) ? "i_icon_device_m_microhdmi.svg" : IsOneHdmiPort ? "i_icon_device_m_hdmi.svg" : "i_icon_device_m_hdmi2.svg"),
                        null, null, null)
                },
                {
                    new Tuple<ComponentType, string> (ComponentType.SourceLauncher, "HDMI3"),
                    new Tuple<string, string, string, string, string>
                        (IsOneHdmiPort ? "COM_SID_HDMI" : "COM_SID_HDMI3",
                        PRINCIPLE_PATH + (SourceTypeConverter.CheckReplacedWithMicroHdmi(SourceType.HDMI3) ? "i_icon_device_m_microhdmi.svg" : IsOneHdmiPort ? "i_icon_device_m_hdmi.svg" : "i_icon_device_m_hdmi3.svg"),
                        null, null, null)
                },
                {
                    new Tuple<ComponentType, string> (ComponentType.SourceLauncher, "HDMI4"),
                    new Tuple<string, string, string, string, string>
                        (IsOneHdmiPort ? "COM_SID_HDMI" : "COM_SID_HDMI4",
                        PRINCIPLE_PATH + (SourceTypeConverter.CheckReplacedWithMicroHdmi(SourceType.HDMI4) ? "i_icon_device_m_microhdmi.svg" : IsOneHdmiPort ? "i_icon_device_m_hdmi.svg" : "i_icon_device_m_hdmi4.svg"),
                        null, null, null)
                },
                {
                    new Tuple<ComponentType, string> (ComponentType.SourceLauncher, "HDMI5"),
                    new Tuple<string, string, string, string, string>
                        (IsOneHdmiPort ? "COM_SID_HDMI" : "COM_SID_HDMI5",
                        PRINCIPLE_PATH + (SourceTypeConverter.CheckReplacedWithMicroHdmi(SourceType.HDMI5) ? "i_icon_device_m_microhdmi.svg" : IsOneHdmiPort ? "i_icon_device_m_hdmi.svg" : "i_icon_device_m_hdmi5.svg"),
                        null, null, null)
                },
                {
                    new Tuple<ComponentType, string> (ComponentType.SourceLauncher, "HDMI6"),
                    new Tuple<string, string, string, string, string>
                        (IsOneHdmiPort ? "COM_SID_HDMI" : "COM_SID_HDMI6",
                        PRINCIPLE_PATH + (SourceTypeConverter.CheckReplacedWithMicroHdmi(SourceType.HDMI6) ? "i_icon_device_m_microhdmi.svg" : IsOneHdmiPort ? "i_icon_device_m_hdmi.svg" : "i_icon_device_m_hdmi6.svg"),
                        null, null, null)
                },
                {
                    new Tuple<ComponentType, string> (ComponentType.SourceLauncher, "HDMI7"),
                    new Tuple<string, string, string, string, string>
                        (IsOneHdmiPort ? "COM_SID_HDMI" : "COM_SID_HDMI7",
                        PRINCIPLE_PATH + (SourceTypeConverter.CheckReplacedWithMicroHdmi(SourceType.HDMI7) ? "i_icon_device_m_microhdmi.svg" : IsOneHdmiPort ? "i_icon_device_m_hdmi.svg" : "i_icon_device_m_hdmi7.svg"),
                        null, null, null)
                },
                {
                    new Tuple<ComponentType, string> (ComponentType.SourceLauncher, "HDMI8"),
                    new Tuple<string, string, string, string, string>
                        (IsOneHdmiPort ? "COM_SID_HDMI" : "COM_SID_HDMI8",
                        PRINCIPLE_PATH + (SourceTypeConverter.CheckReplacedWithMicroHdmi(SourceType.HDMI8) ? "i_icon_device_m_microhdmi.svg" : IsOneHdmiPort ? "i_icon_device_m_hdmi.svg" : "i_icon_device_m_hdmi8.svg"),
                        null, null, null)
                },
                {
                    new Tuple<ComponentType, string> (ComponentType.SourceLauncher, "USB"),
                    new Tuple<string, string, string, string, string>
                        ("UID_SOURCE_USB", PRINCIPLE_PATH + "i_icon_device_m_usb.svg", null, null, null)
                },
                {
                    new Tuple<ComponentType, string> (ComponentType.SourceLauncher, "PTP"),
                    new Tuple<string, string, string, string, string>
                        ("COM_SID_PTP", PRINCIPLE_PATH + "i_icon_device_m_camera.svg", null, null, null )
                },
                {
                    new Tuple<ComponentType, string> (ComponentType.SourceLauncher, "DLNA"),
                    new Tuple<string, string, string, string, string>
                        ("UID_SOURCE_NETWORK", PRINCIPLE_PATH + "i_icon_convergence_l_accessory.svg", null, null, null)
                },
                {
                    new Tuple<ComponentType, string> (ComponentType.SourceLauncher, "RVU"),
                    new Tuple<string, string, string, string, string>
                        ("UID_SOURCE_RVU", null, null, null, null)
                },
                {
                    new Tuple<ComponentType, string> (ComponentType.SourceLauncher, "WIDI"),
                    new Tuple<string, string, string, string, string>
                        ("UID_SOURCE_SCREEN_MIRRORING", null, null, null, null)
                },
                {
                    new Tuple<ComponentType, string> (ComponentType.SourceLauncher, "HDBT"),
                    new Tuple<string, string, string, string, string>
                        ("COM_LFD_SID_NON_HDBT", PRINCIPLE_PATH + "i_icon_device_m_hdbt.svg" , null, null, null)
                },
                {
                    new Tuple<ComponentType, string> (ComponentType.SourceLauncher, "USBCAM"),
                    new Tuple<string, string, string, string, string>
                        ("TV_SID_CE_CCOCT_CAMERA_EXPERIENCE", PRINCIPLE_PATH + "i_icon_device_m_Logicam.svg" , null, null, null)
                },
                {
                    new Tuple<ComponentType, string> (ComponentType.SourceLauncher, "DISPLAYPORT"),
                    new Tuple<string, string, string, string, string>
                        ("COM_IDS_TXT_DISPLAY_PORT_ABBR_EN", PRINCIPLE_PATH + "i_icon_device_m_dpport.svg" , null, null, null)
                },
                {
                    new Tuple<ComponentType, string> (ComponentType.SourceLauncher, "USB_C"),
                    new Tuple<string, string, string, string, string>
                        ("COM_SID_SMNT_CASEP_USB_C", PRINCIPLE_PATH + "i_icon_device_m_usbc.svg" , null, null, null)
                },
                {
                    new Tuple<ComponentType, string> (ComponentType.SourceLauncher, "SDI1"),
                    new Tuple<string, string, string, string, string>
                        ("COM_SID_SIGNAGE_HOME_SDI", PRINCIPLE_PATH + "i_icon_device_m_sdi.svg" , null, null, null)
                },
                {
                    new Tuple<ComponentType, string> (ComponentType.SourceLauncher, "SDI2"),
                    new Tuple<string, string, string, string, string>
                        ("COM_SID_SIGNAGE_HOME_SDI", PRINCIPLE_PATH + "i_icon_device_m_sdi.svg" , null, null, null)
                },
                {
                    new Tuple<ComponentType, string> (ComponentType.SourceLauncher, "SDI3"),
                    new Tuple<string, string, string, string, string>
                        ("COM_SID_SIGNAGE_HOME_SDI", PRINCIPLE_PATH + "i_icon_device_m_sdi.svg" , null, null, null)
                },
                {
                    new Tuple<ComponentType, string> (ComponentType.SourceLauncher, "SDI4"),
                    new Tuple<string, string, string, string, string>
                        ("COM_SID_SIGNAGE_HOME_SDI", PRINCIPLE_PATH + "i_icon_device_m_sdi.svg" , null, null, null)
                },
                {
                    new Tuple<ComponentType, string> (ComponentType.SourceLauncher, "DVI1"),
                    new Tuple<string, string, string, string, string>
                        ("COM_SID_DVI", PRINCIPLE_PATH + "i_icon_device_m_dvi.svg" , null, null, null)
                },
                {
                    new Tuple<ComponentType, string> (ComponentType.SourceLauncher, "DVI2"),
                    new Tuple<string, string, string, string, string>
                        ("COM_SID_DVI", PRINCIPLE_PATH + "i_icon_device_m_dvi.svg" , null, null, null)
                },
                {
                    new Tuple<ComponentType, string> (ComponentType.SourceLauncher, "DVI3"),
                    new Tuple<string, string, string, string, string>
                        ("COM_SID_DVI", PRINCIPLE_PATH + "i_icon_device_m_dvi.svg" , null, null, null)
                },
                {
                    new Tuple<ComponentType, string> (ComponentType.SourceLauncher, "OPS"),
                    new Tuple<string, string, string, string, string>
                        ("COM_TV_OPS", PRINCIPLE_PATH + "i_icon_device_m_ops.svg" , null, null, null)
                }

            };

        /// <summary>
        /// Feature key read by IsNoHdmiIdent through system_info.GetCustomBoolean.
        /// </summary>
        private static readonly string FMS_NO_HDMI_IDENT = "com.quavilor/featureconf/hdmi_cable_ident_dont_support";
        /// <summary>
        /// Null means not read yet; a failed read leaves it null, so the next access tries again.
        /// </summary>
        private static bool? noHdmiIdent = null;

        /// <summary>
        /// Reads the feature once and caches the answer. On an exception it logs and returns false
        /// for that call without caching, so a later call repeats the read. SourcePreview uses it
        /// to dim a source whose reported power state is OFF when unplugged sources are not
        /// displayed.
        /// </summary>
        private static bool IsNoHdmiIdent
        {
            get
            {
                if (noHdmiIdent == null)
                {
                    try
                    {
                        noHdmiIdent = Tizen.TV.System.Config.system_info.GetCustomBoolean(FMS_NO_HDMI_IDENT);
                        FSLogger.DebugC("[%s1|%s2]", FMS_NO_HDMI_IDENT, noHdmiIdent.Value ? "T" : "F");
                    }
                    catch (Exception e)
                    {
                        FSLogger.ErrorC("Exception:[%s1] - %s2", FMS_NO_HDMI_IDENT, e.Message);
                        return false;
                    }
                }
                return noHdmiIdent.Value;
            }
        }

        /// <summary>
        /// Null until a read succeeds, and then holds the cached answer.
        /// </summary>
        private static bool? isBDPlayerReplacedWithExternalDevice = null;
        /// <summary>
        /// Uses the same lazy read and cache as IsNoHdmiIdent. The edit menu tables call it from
        /// their static initializers, so the value returned then fixes the disc player label and
        /// icons for the process.
        /// </summary>
        public static bool IsBDPlayerReplacedWithExternalDevice
        {
            get
            {
                if (isBDPlayerReplacedWithExternalDevice == null)
                {
                    try
                    {
                        isBDPlayerReplacedWithExternalDevice = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/sourceservice.editname_bdplayer_to_externaldevice");
                        FSLogger.DebugC("[editname_bdplayer_to_externaldevice => %s1]", isBDPlayerReplacedWithExternalDevice.Value ? "T" : "F");
                    }
                    catch (Exception e)
                    {
                        FSLogger.ErrorC("Exception:[IsBDPlayerReplacedWithExternalDevice] - %s1", e.Message);
                        //default value if Exception, we don't know the info
                        return false;
                    }
                }
                return isBDPlayerReplacedWithExternalDevice.Value;
            }
        }

        /// <summary>
        /// Labels for the USB detail JSON; UsbDetailInfoResource looks up DeviceType, Name, Space
        /// and OK in usbDetailInfoResourceTable.
        /// </summary>
        public enum DetailInfoItem
        {
            Title,
            DeviceType,
            Name,
            PictureMode,
            Space,
            OK
        }

        /// <summary>
        /// Text IDs for those labels, translated when UsbDetailInfoResource runs.
        /// </summary>
        private static readonly Dictionary<DetailInfoItem, string> usbDetailInfoResourceTable =
            new Dictionary<DetailInfoItem, string>()
            {
                { DetailInfoItem.DeviceType, "SID_DEVICE_TYPE" },
                { DetailInfoItem.Name, "SID_NAME" },
                { DetailInfoItem.PictureMode, "SID_PICTURE_MODE" },
                { DetailInfoItem.Space, "TV_SID_USED_SPACE" },
                { DetailInfoItem.OK, "COM_SID_OK" }
            };

        /// <summary>
        /// Every MenuItem member has an entry; a value cast from an out-of-range integer throws
        /// KeyNotFoundException to the caller, because nothing here catches it.
        /// </summary>
        public static string MenuTitle(MenuItem type)
        {
            return ResourceHelper.Text(menuItemList[type]);
        }

        /// <summary>
        /// Builds the system tile from a plain dictionary rather than UIJsonData, so only the keys
        /// added here appear in the JSON. The title and focused icon come from the (System, null)
        /// entry.
        /// </summary>
        public static string SystemLayer(int highContrast)
        {
            try
            {
                var key = new Tuple<ComponentType, string>(ComponentType.System, null);
                var source = new Dictionary<string, object>()
                {
                    {"type", componentTypeList[ComponentType.System]},
                    {"title", ResourceHelper.Text(resourceTable[key].Item1)},
                    {"focused_icon", ResourcePath(resourceTable[key].Item2)}
                };

                // Only signage models have an unfocused icon in this entry; on other models it is
                // null and the key is left out of the JSON.
                string unfocusedIconPath = resourceTable[key].Item3;
                if (!string.IsNullOrEmpty(unfocusedIconPath))
                {
                    source.Add("unfocused_icon", ResourcePath(unfocusedIconPath));
                }

                // Constant extension values, the same on every call.
                var extension = new Dictionary<string, object>()
                {
                    {"layer_type","systemlist" },
                    {"layer_style", "systemlist01" },
                    {"composition_item", true }
                };

                source.Add("extension", extension);

                return JsonMap.Serialize(source);
            }
            catch (KeyNotFoundException e)
            {
                FSLogger.InfoC("KeyNotFoundException : %s1", e.Message);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }

            // Reached only after an exception has been logged.
            return null;
        }

        /// <summary>
        /// Builds the header of the sources layer with a default SourceCommonExtension.
        /// </summary>
        public static string SourcePreviewLayer()
        {
            var uiJsonObj = new UIJsonData(ComponentType.SourcePreviewLayer, true);
            try
            {
                // When IsTheWall, IsMLED, IsSmartMonitor or IsProjector is set, a fixed text ID
                // replaces the one in resourceTable.
                if (FSSystemProperty.IsTheWall || FSSystemProperty.IsMLED || FSSystemProperty.IsSmartMonitor || FSSystemProperty.IsProjector )
                {
                    uiJsonObj.title = ResourceHelper.Text("TV_SID_EDEN_SOURCES_KR_SHORCUT");
                }
                else
                {
                    var key = new Tuple<ComponentType, string>(ComponentType.SourcePreviewLayer, null);
                    uiJsonObj.title = ResourceHelper.Text(resourceTable[key].Item1);
                }
                uiJsonObj.item_separator = false;
            }
            catch (KeyNotFoundException e)
            {
                FSLogger.Exception(e);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }

            // Always returns JSON; if a lookup failed, the title stays null while the type and the
            // extension defaults remain.
            return uiJsonObj.ToJson();
        }

        /// <summary>
        /// Same pattern for the featured layer header, with its title ID from the
        /// (FeaturedPreviewLayer, null) entry.
        /// </summary>
        public static string FeaturedPreviewLayer()
        {
            var uiJsonObj = new UIJsonData(ComponentType.FeaturedPreviewLayer, true);
            try
            {
                var key = new Tuple<ComponentType, string>(ComponentType.FeaturedPreviewLayer, null);
                uiJsonObj.title = ResourceHelper.Text(resourceTable[key].Item1);
                uiJsonObj.item_separator = false;
            }
            catch (KeyNotFoundException e)
            {
                FSLogger.Exception(e);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }

            return uiJsonObj.ToJson();
        }

        /// <summary>
        /// Builds a source preview tile. BuildCommonSourcePreview fills the titles and icons, then
        /// the current-source flag and the power or connection state decide the loading time,
        /// priority and dimming. For an unknown source the first table lookup throws before any
        /// field is written, so after logging, the JSON carries only the type and the extension
        /// defaults.
        /// </summary>
        public static string SourcePreview(SourceCommonData previewData)
        {
            // Built with withExtension true and outside the try, so the extension exists before
            // any lookup can fail.
            var uiJsonObj = new UIJsonData(ComponentType.SourcePreview, true);
            try
            {
                BuildCommonSourcePreview(previewData, ref uiJsonObj);
                // The current source gets select_loading_time 0 and priority 10; any other source
                // gets 20 and 0.
                uiJsonObj.select_loading_time = previewData.current_source ? 0 : 20;
                uiJsonObj.priority = previewData.current_source ? 10 : 0;
                // The remaining flags are copied as given; bg_colorchip may be null.
                uiJsonObj.extension.current_source = previewData.current_source;
                uiJsonObj.extension.icon_downscale = previewData.icon_downscale;
                uiJsonObj.extension.icon_fit = previewData.icon_fit;
                uiJsonObj.extension.bg_colorchip = previewData.bg_colorchip;

                // The badge is a fixed MLED icon, and the boolean flag only decides whether it is
                // attached.
                if (previewData.bottom_badge_icon)
                {
                    uiJsonObj.extension.bottom_badge_icon = ResourcePath(SOURCE_MLED_PATH + "i_mled_thewall+_badge.svg");
                }

                // Three cases decide dimming. When unplugged sources are displayed, the connection
                // state decides: a connected source keeps its reported power state, a disconnected
                // one is dimmed and reports 0. Otherwise an OFF state is dimmed only when
                // IsNoHdmiIdent holds. Example: IsUnpluggedSourceDisplayed false, IsNoHdmiIdent
                // true and power_state equal to OFF give dim true, power_off_icon null and
                // power_state 0.
                if (FSSystemProperty.IsUnpluggedSourceDisplayed)
                {
                    if (previewData.connection_state)
                    {
                        uiJsonObj.extension.power_state = previewData.power_state;
                    }
                    else
                    {
                        uiJsonObj.extension.dim = true;
                        // power off icon is defined for removing the latency while changing status, Power On -> Power Off
                        uiJsonObj.extension.power_off_icon = null;
                        uiJsonObj.extension.power_state = 0;
                    }
                }
                else if (IsNoHdmiIdent && previewData.power_state == Convert.ToInt32(SourcePowerState.OFF))
                {
                    uiJsonObj.extension.dim = true;
                    // power off icon is defined for removing the latency while changing status, Power On -> Power Off
                    uiJsonObj.extension.power_off_icon = null;
                    uiJsonObj.extension.power_state = 0;
                }
                else
                {
                    // Covers every source when IsNoHdmiIdent is false, and every state other than
                    // OFF when it is true.
                    uiJsonObj.extension.power_state = previewData.power_state;
                }

            }
            catch (KeyNotFoundException e)
            {
                FSLogger.InfoC("KeyNotFoundException : %s1", e.Message);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }

            return uiJsonObj.ToJson();
        }
        /// <summary>
        /// Builds an animated tile for "CONNECTION_GUIDE" or "UNIVERSAL_REMOTE", the two
        /// SourcePreviewWithAnimation keys in resourceTable.
        /// </summary>
        public static string SourcePreviewWithAnimation(string key)
        {
            // The type string comes from ComponentType.SourcePreview, so the JSON type reads
            // "SourcePreview", while the table lookup below uses the SourcePreviewWithAnimation
            // key.
            var uiJsonObj = new UIJsonDataWithAnimation(ComponentType.SourcePreview, true);
            try
            {
                var previewKey = new Tuple<ComponentType, string>(ComponentType.SourcePreviewWithAnimation, key);
                uiJsonObj.select_loading_time = 20;
                uiJsonObj.title = ResourceHelper.Text(resourceTable[previewKey].Item1);
                // Both icon slots get the same .json file, which is resolved inside this package
                // because its name does not start with PRINCIPLE_PATH.
                uiJsonObj.focused_icon = ResourcePath(resourceTable[previewKey].Item2);
                uiJsonObj.unfocused_icon = ResourcePath(resourceTable[previewKey].Item2);
            }
            catch (KeyNotFoundException e)
            {
                FSLogger.InfoC("KeyNotFoundException : %s1", e.Message);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }

            return uiJsonObj.ToJson();
        }

        /// <summary>
        /// Builds a launcher tile in three steps. The switch picks the title and icon by source
        /// group, the tile type is then chosen from which of the two ended up set, and finally the
        /// icon check and unplugged dimming add an extension where needed. A source with no case,
        /// such as "TVPlusOnly", leaves both title and focused icon null.
        /// </summary>
        public static string SourceLauncher(SourceCommonData launcherData, ComponentType componentType = ComponentType.SourceLauncher)
        {
            // No extension at construction; the later steps create one with ??= only when they
            // need it.
            var uiJsonObj = new UIJsonData(ComponentType.SourceLauncher);
            try
            {
                // Built before the switch so that the need_icon_check step can reuse it
                // afterwards.
                var key = new Tuple<ComponentType, string>(ComponentType.SourceLauncher, launcherData.source);
                switch (launcherData.source)
                {
                    case "TV":
                    case "TVPlus":
                        // The TV and TVPlus launcher entries hold only nulls, so ResourcePath
                        // returns a null focused icon here, and caller overrides are not used for
                        // these two sources.
                        uiJsonObj.title = ResourceHelper.Text(resourceTable[key].Item1);
                        uiJsonObj.focused_icon = ResourcePath(resourceTable[key].Item2);
                        break;
                    case "AV1":
                    case "AV2":
                    case "AV3":
                    case "COMP1":
                    case "COMP2":
                    case "COMP3":
                    case "DISPLAYPORT":
                    case "OPS":
                        // Caller values win and table values are the fallback. Both arguments are
                        // evaluated before the call, so the table lookup runs even when the
                        // caller's value is used.
                        uiJsonObj.title = NullCoalescingOperator(launcherData.title, ResourceHelper.Text(resourceTable[key].Item1));
                        uiJsonObj.focused_icon = NullCoalescingOperator(launcherData.focused_icon, ResourcePath(resourceTable[key].Item2));
                        break;
                    case "SDI1":
                    case "SDI2":
                    case "SDI3":
                    case "SDI4":
                    case "DVI1":
                    case "DVI2":
                    case "DVI3":
                        // Numbered SDI and DVI titles append everything after the three-letter
                        // prefix: for "SDI2", Substring(3) is "2", so the title becomes the
                        // translated SDI text followed by "2".
                        uiJsonObj.title = NullCoalescingOperator(launcherData.title, ResourceHelper.Text(resourceTable[key].Item1) + launcherData.source.Substring(3));
                        uiJsonObj.focused_icon = NullCoalescingOperator(launcherData.focused_icon, ResourcePath(resourceTable[key].Item2));
                        break;
                    case "HDMI1":
                    case "HDMI2":
                    case "HDMI3":
                    case "HDMI4":
                    case "HDMI5":
                    case "HDMI6":
                    case "HDMI7":
                    case "HDMI8":
                    case "HDBT":
                    case "USB_C":
                        uiJsonObj.title = NullCoalescingOperator(launcherData.title, ResourceHelper.Text(resourceTable[key].Item1));
                        // A caller title suppresses the table icon. Example: source "HDMI2", title
                        // "Console" and focused_icon null give title "Console" and a null icon,
                        // which later selects SourceLauncherText, whose string is the same
                        // "IconTitleLauncher".
                        uiJsonObj.focused_icon = NullCoalescingOperator(launcherData.focused_icon, launcherData.title == null ? ResourcePath(resourceTable[key].Item2) : null);
                        break;
                    case "USB":
                        uiJsonObj.title = NullCoalescingOperator(launcherData.title, ResourceHelper.Text(resourceTable[key].Item1));
                        // USB always uses the table icon; a caller's focused_icon is ignored.
                        uiJsonObj.focused_icon = ResourcePath(resourceTable[key].Item2);
                        break;
                    case "PTP":
                    case "DLNA":
                    case "RVU":
                    case "WIDI":
                    case "USBCAM":
                        uiJsonObj.title = NullCoalescingOperator(launcherData.title, ResourceHelper.Text(resourceTable[key].Item1));
                        // The common HDMI icon is used only when the table has no icon: the RVU
                        // and WIDI launcher entries have null icons, ResourcePath returns null for
                        // them, and ?? moves on. A caller's focused_icon is not consulted for
                        // these sources. If ResourcePath fails, it returns an empty string, which
                        // is not null, so no fallback happens.
                        uiJsonObj.focused_icon = NullCoalescingOperator(ResourcePath(resourceTable[key].Item2), ResourcePath(commonSourceLauncherIcons.Item1));
                        break;
                }
                // Copied for every source, including sources that matched no case.
                uiJsonObj.parent_id = launcherData.parent_id;
                uiJsonObj.unfocused_icon = launcherData.unfocused_icon;
                // Always 20 here; unlike SourcePreview, there is no special case for the current
                // source.
                uiJsonObj.select_loading_time = 20;

                // null check. if the icon is null, apply the text focused UI type
                if (componentType == ComponentType.BrandLogo)
                {
                    FSLogger.DebugC("BrandLogo Source!!!");
                    uiJsonObj.type = componentTypeList[ComponentType.BrandLogo];
                }
                else if (launcherData.title != null && uiJsonObj.focused_icon == null)
                {
                    FSLogger.DebugC("Text Only Launcher Source!!!");
                    uiJsonObj.type = componentTypeList[ComponentType.SourceLauncherText];
                }
                else if (launcherData.title == null && uiJsonObj.focused_bg_icon == null)
                {
                    FSLogger.DebugC("Icon Only Launcher Source!!!");
                    // This method never sets focused_bg_icon, so every launcher that is not a
                    // brand logo and has a null caller title takes this branch, whatever icon it
                    // resolved.
                    uiJsonObj.type = componentTypeList[ComponentType.SourceLauncherIcon];
                }
                else
                {
                    // Reached when a caller title and an icon are both present, so the
                    // componentType argument decides the type, for example SourceLauncherMovable.
                    uiJsonObj.type = componentTypeList[componentType];
                }

                // The default icons come straight from the launcher entry, not from caller
                // overrides. Item3 is null in every launcher entry, so default_unfocused_icon ends
                // up null.
                if (launcherData.need_icon_check)
                {
                    uiJsonObj.extension ??= new SourceCommonExtension();
                    uiJsonObj.extension.need_icon_check = true;
                    uiJsonObj.extension.default_focused_icon = ResourcePath(resourceTable[key].Item2);
                    uiJsonObj.extension.default_unfocused_icon = ResourcePath(resourceTable[key].Item3);
                }

                // Only the disconnected case touches the extension here; a connected launcher gets
                // no power state at all, unlike in SourcePreview.
                if (FSSystemProperty.IsUnpluggedSourceDisplayed)
                {
                    if (!launcherData.connection_state)
                    {
                        uiJsonObj.extension ??= new SourceCommonExtension();
                        uiJsonObj.extension.dim = true;
                        // power off icon is defined for removing the latency while changing status, Power On -> Power Off
                        uiJsonObj.extension.power_off_icon = null;
                        uiJsonObj.extension.power_state = 0;
                    }
                }
            }
            catch (KeyNotFoundException e)
            {
                FSLogger.InfoC("KeyNotFoundException : %s1", e.Message);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }

            return uiJsonObj.ToJson();
        }

        /// <summary>
        /// Returns left unless it is null; an empty string counts as a value and is returned.
        /// </summary>
        private static string NullCoalescingOperator(string left, string right)
        {
            return left ?? right;
        }

        /// <summary>
        /// Returns the untranslated text ID for a source, or the caller's title when one is set.
        /// The TV group always uses the table ID. Unknown sources and failed lookups give null.
        /// </summary>
        public static string SourceRawTitle(SourceCommonData commonData, ComponentType componentType = ComponentType.SourceLauncher)
        {
            string rawTitle = null;
            try
            {
                // Unlike SourceLauncher, the key takes the componentType argument. With the
                // default SourceLauncher, the TV, TVPlus and TVPlusOnly entries hold null, while
                // ComponentType.SourcePreview gives "COM_SID_TV" for "TV".
                var key = new Tuple<ComponentType, string>(componentType, commonData.source);
                switch (commonData.source)
                {
                    case "TV":
                    case "TVPlus":
                    case "TVPlusOnly":
                        rawTitle = resourceTable[key].Item1;
                        break;
                    case "AV1":
                    case "AV2":
                    case "AV3":
                    case "COMP1":
                    case "COMP2":
                    case "COMP3":
                    case "HDMI1":
                    case "HDMI2":
                    case "HDMI3":
                    case "HDMI4":
                    case "HDMI5":
                    case "HDMI6":
                    case "HDMI7":
                    case "HDMI8":
                    case "HDBT":
                    case "USBCAM":
                    case "USB":
                    case "USB_C":
                    case "SDI1":
                    case "SDI2":
                    case "SDI3":
                    case "SDI4":
                    case "DVI1":
                    case "DVI2":
                    case "DVI3":
                    case "OPS":
                    case "PTP":
                    case "DLNA":
                    case "RVU":
                    case "WIDI":
                    case "DISPLAYPORT":
                        // As in SourceLauncher, the table lookup runs even when the caller's title
                        // is used.
                        rawTitle = NullCoalescingOperator(commonData.title, resourceTable[key].Item1);
                        break;
                }
            }
            catch (KeyNotFoundException e)
            {
                FSLogger.InfoC("KeyNotFoundException : %s1", e.Message);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
            return rawTitle;
        }

        /// <summary>
        /// Builds a SourceLauncherMovable tile with the same title and icon rules as SourcePreview.
        /// An extension exists only when from_hotplug, icon_downscale, icon_fit or need_icon_check
        /// is set.
        /// </summary>
        public static string SourceLauncherMovable(SourceCommonData previewData)
        {
            bool withExtension = previewData.from_hotplug || previewData.icon_downscale || previewData.icon_fit || previewData.need_icon_check ? true : false;
            var uiJsonObj = new UIJsonData(ComponentType.SourceLauncherMovable, withExtension);
            try
            {
                // Runs after the constructor, so when need_icon_check is set the extension already
                // exists and BuildCommonSourcePreview's ??= keeps it.
                BuildCommonSourcePreview(previewData, ref uiJsonObj);

                if (withExtension)
                {
                    // Clears the check and power-off icons that the extension defaults would
                    // otherwise send.
                    uiJsonObj.extension.check_icon = null;
                    uiJsonObj.extension.power_off_icon = null;
                    uiJsonObj.extension.icon_downscale = previewData.icon_downscale;
                    uiJsonObj.extension.icon_fit = previewData.icon_fit;
                    uiJsonObj.extension.need_icon_check = previewData.need_icon_check;
                }

                if (previewData.from_hotplug)
                {
                    // from_hotplug alone makes withExtension true, so the extension is set by this
                    // point.
                    uiJsonObj.extension.text = ResourceHelper.Text("TV_SID_MOVE_TILE_LOCATION_PRESS_SELECT_BUTTON");
                }
            }
            catch (KeyNotFoundException e)
            {
                FSLogger.InfoC("KeyNotFoundException : %s1", e.Message);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }

            return uiJsonObj.ToJson();
        }

        /// <summary>
        /// Shared title and icon resolution for preview-style tiles. For each icon the order is the
        /// caller's value, then the TVPlus service icon, then the table entry; the unfocused icon
        /// falls back further to the resolved focused icon.
        /// </summary>
        private static void BuildCommonSourcePreview(SourceCommonData previewData, ref UIJsonData uiJsonObj)
        {
            // A null or unknown source gives a pair the table lacks, so the next line throws
            // KeyNotFoundException before any field is written, and the caller's catch logs it.
            var key = new Tuple<ComponentType, string>(ComponentType.SourcePreview, previewData.source);
            uiJsonObj.title = NullCoalescingOperator(previewData.title, ResourceHelper.Text(resourceTable[key].Item1));
            uiJsonObj.parent_id = previewData.parent_id;

            // Numbered SDI and DVI sources get their digit appended, as in SourceLauncher: "DVI3"
            // yields the DVI text followed by "3".
            if (previewData.source.Contains("SDI") || previewData.source.Contains("DVI"))
            {
                uiJsonObj.title = NullCoalescingOperator(previewData.title, ResourceHelper.Text(resourceTable[key].Item1) + previewData.source.Substring(3));
            }
            else
            {
                uiJsonObj.title = NullCoalescingOperator(previewData.title, ResourceHelper.Text(resourceTable[key].Item1));
            }
            // Has no table default and is copied as given.
            uiJsonObj.subtitle = previewData.subtitle;
            uiJsonObj.focused_icon = NullCoalescingOperator(previewData.focused_icon, NullCoalescingOperator(CheckServiceCommonResourcePath(key), ResourcePath(resourceTable[key].Item2)));
            // Example: for "HDMI1" with no caller icons, Item3 is null, ResourcePath returns null,
            // and the unfocused icon becomes the same path as the focused one; for "TV" the table
            // supplies the same icon in both slots.
            uiJsonObj.unfocused_icon = NullCoalescingOperator(NullCoalescingOperator(previewData.unfocused_icon, NullCoalescingOperator(CheckServiceCommonResourcePath(key), ResourcePath(resourceTable[key].Item3))), uiJsonObj.focused_icon);

            // The default icons ignore the caller's values and use only the service icon or the
            // table entries.
            if (previewData.need_icon_check)
            {
                uiJsonObj.extension ??= new SourceCommonExtension();
                uiJsonObj.extension.need_icon_check = true;
                uiJsonObj.extension.default_focused_icon = NullCoalescingOperator(CheckServiceCommonResourcePath(key), ResourcePath(resourceTable[key].Item2));
                uiJsonObj.extension.default_unfocused_icon = NullCoalescingOperator(CheckServiceCommonResourcePath(key), ResourcePath(resourceTable[key].Item3));
            }
        }

        /// <summary>
        /// Only SourcePreview keys whose source name contains "TVPlus", that is "TVPlus" and
        /// "TVPlusOnly", go to the shared service icon. An empty path, which
        /// CommonServiceResourcePath returns when it fails, becomes null so that the ?? chains in
        /// BuildCommonSourcePreview fall through to the table.
        /// </summary>
        private static string CheckServiceCommonResourcePath(Tuple<ComponentType, string> resourceKey)
        {
            string resourcePath = null;

            if (resourceKey.Item2 != null && resourceKey.Item1 == ComponentType.SourcePreview && resourceKey.Item2.Contains(CommonResourceService.SERVICETAG_TVPLUS))
            {
                resourcePath = CommonServiceResourcePath(CommonResourceService.SERVICETAG_TVPLUS, CommonResourceService.TVPLUS_SOURCE_ICON);
            }

            return string.IsNullOrEmpty(resourcePath) ? null : resourcePath;
        }

        /// <summary>
        /// Builds a layer header with item_separator true from the (SourceLauncherPreviewLayer,
        /// key) entry. If that lookup throws, it is logged at info level and the JSON is still
        /// returned, with a null title and item_separator false.
        /// </summary>
        public static string SourceLauncherPreviewLayer(string key)
        {
            var uiJsonObj = new UIJsonData(ComponentType.SourceLauncherPreviewLayer);
            try
            {
                var previewKey = new Tuple<ComponentType, string>(ComponentType.SourceLauncherPreviewLayer, key);
                uiJsonObj.title = ResourceHelper.Text(resourceTable[previewKey].Item1);
                uiJsonObj.item_separator = true;
            }
            catch (KeyNotFoundException e)
            {
                FSLogger.InfoC("KeyNotFoundException : %s1", e.Message);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
            return uiJsonObj.ToJson();
        }
				
        /// <summary>
        /// Same pattern for a preview tile: the title ID and focused icon come from the
        /// (SourceLauncherPreview, key) entry, and there is no extension.
        /// </summary>
        public static string SourceLauncherPreview(string key)
        {
            var uiJsonObj = new UIJsonData(ComponentType.SourceLauncherPreview);
            try
            {
                var previewKey = new Tuple<ComponentType, string>(ComponentType.SourceLauncherPreview, key);
                uiJsonObj.title = ResourceHelper.Text(resourceTable[previewKey].Item1);
                uiJsonObj.focused_icon = ResourcePath(resourceTable[previewKey].Item2);
            }
            catch (KeyNotFoundException e)
            {
                FSLogger.InfoC("KeyNotFoundException : %s1", e.Message);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
            return uiJsonObj.ToJson();
        }

        /// <summary>
        /// Returns an entry with its text translated and all four icon slots turned into full
        /// paths; null slots stay null because ResourcePath returns null for them.
        /// </summary>
        public static void GetResourceInfoWithFullPath(ComponentType type, string key, out Tuple<string, string, string, string, string> info)
        {
            var getKey = new Tuple<ComponentType, string>(type, key);
            // A pair the table lacks makes the indexer throw KeyNotFoundException, which is not
            // caught here; GetEditMenuResource catches it around its own call.
            var findResource = resourceTable[getKey];
            if(findResource != null)
                info = new Tuple<string, string, string, string, string>(ResourceHelper.Text(findResource.Item1),
                                                                         ResourcePath(findResource.Item2),
                                                                         ResourcePath(findResource.Item3),
                                                                         ResourcePath(findResource.Item4),
                                                                         ResourcePath(findResource.Item5));
            else
                info = null;
        }

        public static string SharedBasePath()
        {
            return "";
        }

        /// <summary>
        /// Logs and returns the lazily resolved package resource path.
        /// </summary>
        public static string BasePath()
        {
            FSLogger.DebugC("%s1", BASE_PATH);
            return BASE_PATH;
        }

        /// <summary>
        /// Not tied to any table; translates a fixed multiview text ID.
        /// </summary>
        public static string GetMSSourceLayerTitle()
        {
            return ResourceHelper.Text("TV_SID_MVIEW_CADEC_ADD_VIEW");
        }

        /// <summary>
        /// Maps each text type to its text ID and translates it. Every declared member, aliases
        /// included, reaches a case. The default case handles only integers cast to TextType
        /// outside the declared values, and it returns a diagnostic string instead of throwing.
        /// </summary>
        public static string GetText(TextType type)
        {
            switch (type)
            {
                case TextType.Information:
                    return ResourceHelper.Text("TV_SID_EDEN_INFORMATION_SINGULAR");
                case TextType.Ok:
                    return ResourceHelper.Text("COM_SID_OK");
                case TextType.UpdateingTryAgain:
                    return ResourceHelper.Text("COM_TV_SID_SMART_HUB_UPDATED_TRY_AGAIN_LATER_KR_SMARTHUB");
                case TextType.Cancel:
                    return ResourceHelper.Text("COM_SID_CANCEL");
                case TextType.InformationAENNAE:
                    return ResourceHelper.Text("COM_SID_INFORMATION_KR_AENNAE");
                case TextType.TVplusDisabledStatus:
                    return ResourceHelper.Text("TV_SID_SOURCE_CDNOV_YOU_HAVE_DISABLED_QUAVILOR_TV_PLUS_THE_FREE_STREAMING_TV_SERVICE_YOU_CAN_RESTORE_IT_BY_GOING_TO_T");
                case TextType.TV_SID_MULTI_VIEW_NAME_KR_REMOTE:
                    return ResourceHelper.Text("TV_SID_MULTI_VIEW_NAME_KR_REMOTE");
                case TextType.TV_SID_MULTIVIEW_CAOCT_LAUNCH:
                    return ResourceHelper.Text("TV_SID_MULTIVIEW_CAOCT_LAUNCH");
                case TextType.TV_SID_MVIEW_MIX_CANOV_CURRENT_FUNCTION_UNAVAIL_APP_INSTEAD:
                    return ResourceHelper.Text("TV_SID_MVIEW_MIX_CANOV_CURRENT_FUNCTION_UNAVAIL_APP_INSTEAD");
                case TextType.TV_SID_CHI_HOME_MIX_CCJJUL_CURRENT_FUNCTION_UNAVAIL_INSTEAD:
                    return ResourceHelper.Text("TV_SID_CHI_HOME_MIX_CCJJUL_CURRENT_FUNCTION_UNAVAIL_INSTEAD");
                case TextType.TV_SID_ACC_MIX_CAOCT_FUNCTION_NOT_AVAIL_USING_KR_MULTIVIEW:
                    return ResourceHelper.Text("TV_SID_ACC_MIX_CAOCT_FUNCTION_NOT_AVAIL_USING_KR_MULTIVIEW");
                case TextType.TV_SID_SETTINGS_CCJUL_MAGNIFICATION:
                    return ResourceHelper.Text("TV_SID_SETTINGS_CCJUL_MAGNIFICATION");
                case TextType.TVPLUS_DISABLED_TITLE:
                    return ResourceHelper.Text("TV_SID_QUAVILOR_TV_PLUS");
                case TextType.TV_TIME_OUT_FORMAT:
                    return ResourceHelper.Text("TV_SID_MIX_TIME_OUT_TRY_AGAIN");
                case TextType.GLOBAL_RETRY:
                    return ResourceHelper.Text("COM_SID_RETRY");
                default:
                    return "Wrong Type:" + type.ToString();
            }
        }
    }
}
