/*
 * Builds the JSON description of a network settings preview tile and looks up localized texts for
 * network dialogs. Data takes a connection state, a dim flag and an access point name. It creates
 * a ResourcePreview, whose constructor sets device- and menu-dependent defaults, fills in the
 * title, subtitle and icons for that state, and serializes the whole object graph with Json.NET.
 * Text maps a small enum of dialog and button texts to resource keys. Every string comes from
 * ResourceSettingHelper.Text, which throws when a key yields nothing, so either method can throw
 * instead of returning.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.Tv.App.CoBA.Components.Setting;
using Newtonsoft.Json;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    /// <summary>
    /// Fields shared by preview items. Json.NET writes every public field and property under its
    /// exact name, so renaming one changes the JSON keys the consumer reads. Strings left unset
    /// stay null and are written as null under the default serializer settings.
    /// </summary>
    public class ResourceCommon
    {
        public string title = null;
        public string subtitle = null;
        public string focused_icon = null;
        public string unfocused_icon = null;
        public string focused_bg_icon = null;
        public string unfocused_bg_icon = null;
        public string type = null;
        public bool item_separator = false;
        /// <summary>
        /// Nothing in these files sets deeplink. The Wi-Fi off case of Data marks its link through
        /// actionType instead, so this stays false in the output.
        /// </summary>
        public bool deeplink
        {
            get;
            set;
        } = false;
        public string actionType
        {
            get;
            set;
        } = null;

    }
    public sealed class ResourcePreview : ResourceCommon
    {
        public PreviewExtention extension;

        /// <summary>
        /// extension must exist before its flags are set. On Tizen Lite the focus animation is
        /// switched off, and MultiMenu can only turn multi_menu on, never off. The background icons
        /// come from RESOURCE_PATH, the separate ".res" package, unlike the state icons that Data
        /// picks through GetResourcePath.
        /// </summary>
        public ResourcePreview(bool MultiMenu = false)
        {

            extension = new PreviewExtention();

            if (FSSystemProperty.IsTizenLite)
            {
                extension.animation_support = false;
            }
            if (MultiMenu)
                extension.multi_menu = true;
            // Every preview built here carries this type string, whatever the state.
            type = "SettingPreview";
            focused_bg_icon = ResourceSettingHelper.RESOURCE_PATH + "Resource/settings/eden_funtion_icon_bg_f.png";
            unfocused_bg_icon = ResourceSettingHelper.RESOURCE_PATH + "Resource/settings/icon_circle_bg.png";

        }
        /// <summary>
        /// Serialized as the nested "extension" object. Code here changes only dim,
        /// animation_support, multi_menu and the two second_depth texts; the animation and loading
        /// counts and indices always go out with these defaults.
        /// </summary>
        public sealed class PreviewExtention
        {
            public bool dim = false;
            public bool animation_support = true;
            public int focused_icon_animation_count = 30;
            public int focused_icon_animation_start_index = 1;
            public int focused_icon_animation_end_index = 30;
            public int unfocused_icon_index = 0;
            public bool flag_loading = false;
            public string loading_icon = null;
            public int loading_icon_animation_count = 36;
            public bool multi_menu = false;

            /// <summary>
            /// Data sets second_depth_title for every state, but sets second_depth_description only
            /// for Checking and WiFiOFF; otherwise it stays null.
            /// </summary>
            public string second_depth_title = null;

            public string second_depth_description = null;
        }
    }
    public sealed class ResourceNetwork
    {
        /// <summary>
        /// The first thirteen members hold the values 0 to 12. Each alias below takes the value of
        /// one of those members, so both names reach the same case in Text. Because aliases share
        /// values, a case label for an alias would be a duplicate case and fail to compile, and
        /// ToString on such a value may print either name.
        /// </summary>
        public enum TextType
        {
            NetworkSetting,
            NetworkStatus,

            YesButton,

            NoButton,
            ConnectButton,
            CancelButton,
            NoNetworkTitle,
            NoNetworkContent,
            WiFiTitle,
            WiFiPopupContent,
            FunctionNotAvailable,
            TroubleShoot,
            EURegulationMessage,
            // The names the network component (012) uses for these texts.
            NetworkSettingsSelect = NetworkSetting,
            NETWORK_STATUS = NetworkStatus,
            NetworkPopupYes = YesButton,
            NetworkPopupNo = NoButton,
            NEW_NETWORKS_MESSAGEBOX_CONNECT = ConnectButton,
            CANCEL = CancelButton,
            /// <summary>
            /// CANCEL and NEW_NETWORKS_MESSAGEBOX_CANCEL both equal CancelButton, so they return
            /// the same text.
            /// </summary>
            NEW_NETWORKS_MESSAGEBOX_CANCEL = CancelButton,
            SETUP_NO_NETWORK_TITLE = NoNetworkTitle,
            SETUP_NO_NETWORK_CONTENTS = NoNetworkContent,
            NetworkPopupSetWiFiOff = WiFiTitle,
            NetworkPopupDisableWiFiConfirm = WiFiPopupContent,
            DISABLE_MESSAGE = FunctionNotAvailable,
            TROUBLESHOOT = TroubleShoot,
            NetworkPopupEnergyRegulation = EURegulationMessage,
        };

        /// <summary>
        /// The first eighteen members hold the values 0 to 17, and the aliases reuse them. The
        /// wireless no-access aliases map onto the Disconnected Wi-Fi members, so Data shows those
        /// states with the access point name and a no-access level icon, not as plain disconnected.
        /// </summary>
        public enum UIType
        {
            Checking,
            ConnectedCellular,
            ConnectedCellularNoAccess,
            ConnectedWifiMedium,
            ConnectedWifiStrong,
            ConnectedWifiVeryStrong,
            ConnectedWifiVeryWeak,
            ConnectedWifiWeak,
            ConnectedWire,
            ConnectedNoAccessWire,
            DisconnectedNormal,
            DisconnectedWifiMedium,
            DisconnectedWifiNoSignal,
            DisconnectedWifiStrong,
            DisconnectedWifiVeryStrong,
            DisconnectedWifiVeryWeak,
            DisconnectedWifiWeak,
            WiFiOFF,
            // The names the network component (012) uses for these states; INVALID is its
            // "reconnect pending" state, shown as Checking.
            INVALID = Checking,
            CELLULAR_CONNECTED = ConnectedCellular,
            CELLULAR_CONNECTED_NO_ACCESS = ConnectedCellularNoAccess,
            WIRE_STRONG_CONNECTED = ConnectedWire,
            WIRE_STRONG_CONNECTED_NO_ACCESS = ConnectedNoAccessWire,
            WIRELESS_DISCONNECTED = DisconnectedNormal,
            WIRELESS_NO_SIGNAL = DisconnectedWifiNoSignal,
            WIRELESS_VERY_WEAK_CONNECTED = ConnectedWifiVeryWeak,
            WIRELESS_WEAK_CONNECTED = ConnectedWifiWeak,
            WIRELESS_MEDIUM_CONNECTED = ConnectedWifiMedium,
            WIRELESS_STRONG_CONNECTED = ConnectedWifiStrong,
            WIRELESS_VERY_STRONG_CONNECTED = ConnectedWifiVeryStrong,
            WIRELESS_VERY_WEAK_NO_ACCESS = DisconnectedWifiVeryWeak,
            WIRELESS_WEAK_NO_ACCESS = DisconnectedWifiWeak,
            WIRELESS_MEDIUM_NO_ACCESS = DisconnectedWifiMedium,
            WIRELESS_STRONG_NO_ACCESS = DisconnectedWifiStrong,
            WIRELESS_VERY_STRONG_NO_ACCESS = DisconnectedWifiVeryStrong,
            WIRELESS_OFF = WiFiOFF,
        };

        /// <summary>
        /// Returns the localized string for a TextType. Aliases resolve through their shared value:
        /// for example, NetworkPopupYes equals YesButton and returns the text for "COM_SID_YES".
        /// The default branch, which logs and returns an empty string, is reached only for a value
        /// cast from an int outside 0 to 12. A missing resource throws from
        /// ResourceSettingHelper.Text instead.
        /// </summary>
        public static string Text(TextType type)
        {
            FSLogger.Debug("[CobaNS]jordan type: "+type.ToString());
            switch (type)
            {
                case TextType.NetworkSetting:
                    return ResourceSettingHelper.Text("COM_TV_SID_NETWORK_SETTINGS");
                case TextType.NetworkStatus:
                    return ResourceSettingHelper.Text("COM_TV_SID_NETWORK_STATUS");
                case TextType.YesButton:
                    return ResourceSettingHelper.Text("COM_SID_YES");
                case TextType.NoButton:
                    return ResourceSettingHelper.Text("COM_SID_NO");
                case TextType.ConnectButton:
                    return ResourceSettingHelper.Text("COM_TV_SID_CONNECT");
                case TextType.CancelButton:
                    return ResourceSettingHelper.Text("COM_SID_CANCEL");
                case TextType.NoNetworkTitle:
                    return ResourceSettingHelper.Text("TV_SID_PRINCIPLE_CBJAN_NO_NETWORK_CONNECTION");
                case TextType.NoNetworkContent:
                    return ResourceSettingHelper.Text("TV_SID_NW_NO_NETWORK_CONNECTION_SETTINGS");
                case TextType.WiFiTitle:
                    return ResourceSettingHelper.Text("COM_WI_FI");
                case TextType.WiFiPopupContent:
                    return ResourceSettingHelper.Text("TV_SID_PRINCIPLE_CBJAN_SOME_FEATURE_NOT_AVAIL_TURN_OFF");
                case TextType.FunctionNotAvailable:
                    return ResourceSettingHelper.Text("COM_TV_SID_THIS_FUNCTION_ISNT_AVAILABLE");
                case TextType.TroubleShoot:
                    return ResourceSettingHelper.Text("COM_TV_SID_TROUBLESHOOT");
                case TextType.EURegulationMessage:
                    return ResourceSettingHelper.Text("TV_SID_CHANGING_FEATURE_INCREASE_POWER");
                default:
                    FSLogger.Debug("[CobaNS]Wrong type !!! : " + type.ToString());
                    return "";
            }
        }

        /// <summary>
        /// Returns the preview as a JSON string. flagDim goes to extension.dim unchanged, and
        /// MultiMenu goes to the constructor. strAPName is used only as the subtitle of the Wi-Fi
        /// level states, so other states ignore it, and a null name is written as a null subtitle.
        /// Example: ConnectedWifiStrong with "Home" gives a title from "COM_WI_FI", the subtitle
        /// "Home" and the Level3 icon file for both icons.
        /// </summary>
        public static string Data(UIType type, bool flagDim, string strAPName,bool MultiMenu = false)
        {
            ResourcePreview previewCommon = new ResourcePreview(MultiMenu);
            previewCommon.extension.dim = flagDim;

            // Set before the switch so that every state carries it; WiFiOFF sets it again to the
            // same key.
            previewCommon.extension.second_depth_title = ResourceSettingHelper.Text("COM_SID_NETWORK");
            // Each case gives the focused and unfocused icon the same file.
            // ConnectedCellularNoAccess, DisconnectedNormal and DisconnectedWifiNoSignal all share
            // the disconnected icon and differ only in title and subtitle.
            switch (type)
            {
                case UIType.ConnectedCellular:
                    previewCommon.title = ResourceSettingHelper.Text("COM_SID_CELLULAR");
                    previewCommon.subtitle = ResourceSettingHelper.Text("COM_SID_CONNECTED_FEMALEID");
                    previewCommon.focused_icon = ResourceSettingHelper.GetResourcePath("/42_network_3G Dongle.json");
                    previewCommon.unfocused_icon = ResourceSettingHelper.GetResourcePath("/42_network_3G Dongle.json");
                    break;
                case UIType.ConnectedWifiVeryWeak:
                    previewCommon.title = ResourceSettingHelper.Text("COM_WI_FI");
                    previewCommon.subtitle = strAPName;
                    previewCommon.focused_icon = ResourceSettingHelper.GetResourcePath("/31_network_Connected Level0.json");
                    previewCommon.unfocused_icon = ResourceSettingHelper.GetResourcePath("/31_network_Connected Level0.json");
                    break;

                // Although its name says connected, this state uses the disconnected icon and a
                // no-access subtitle.
                case UIType.ConnectedCellularNoAccess:
                    previewCommon.title = ResourceSettingHelper.Text("COM_SID_CELLULAR");
                    previewCommon.subtitle = ResourceSettingHelper.Text("TV_SID_NO_ACCESS");
                    previewCommon.focused_icon = ResourceSettingHelper.GetResourcePath("/36_network_Disconnected.json");
                    previewCommon.unfocused_icon = ResourceSettingHelper.GetResourcePath("/36_network_Disconnected.json");
                    break;
                case UIType.ConnectedWifiWeak:
                    previewCommon.title = ResourceSettingHelper.Text("COM_WI_FI");
                    previewCommon.subtitle = strAPName;
                    previewCommon.focused_icon = ResourceSettingHelper.GetResourcePath("/32_network_Connected Level1.json");
                    previewCommon.unfocused_icon = ResourceSettingHelper.GetResourcePath("/32_network_Connected Level1.json");
                    break;
                case UIType.ConnectedWifiMedium:
                    previewCommon.title = ResourceSettingHelper.Text("COM_WI_FI");
                    previewCommon.subtitle = strAPName;
                    previewCommon.focused_icon = ResourceSettingHelper.GetResourcePath("/33_network_Connected Level2.json");
                    previewCommon.unfocused_icon = ResourceSettingHelper.GetResourcePath("/33_network_Connected Level2.json");
                    break;
                case UIType.ConnectedWifiStrong:
                    previewCommon.title = ResourceSettingHelper.Text("COM_WI_FI");
                    previewCommon.subtitle = strAPName;
                    previewCommon.focused_icon = ResourceSettingHelper.GetResourcePath("/34_network_Connected Level3.json");
                    previewCommon.unfocused_icon = ResourceSettingHelper.GetResourcePath("/34_network_Connected Level3.json");
                    break;
                case UIType.ConnectedWifiVeryStrong:
                    previewCommon.title = ResourceSettingHelper.Text("COM_WI_FI");
                    previewCommon.subtitle = strAPName;
                    previewCommon.focused_icon = ResourceSettingHelper.GetResourcePath("/35_network_Connected Level4.json");
                    previewCommon.unfocused_icon = ResourceSettingHelper.GetResourcePath("/35_network_Connected Level4.json");
                    break;

                case UIType.ConnectedWire:
                    previewCommon.title = ResourceSettingHelper.Text("TV_SID_NWSETTINGS_CCDEC_LAN");
                    previewCommon.subtitle = ResourceSettingHelper.Text("COM_SID_CONNECTED_FEMALEID");
                    previewCommon.focused_icon = ResourceSettingHelper.GetResourcePath("/43_lan_Connected.json");
                    previewCommon.unfocused_icon = ResourceSettingHelper.GetResourcePath("/43_lan_Connected.json");
                    break;
                case UIType.ConnectedNoAccessWire:
                    previewCommon.title = ResourceSettingHelper.Text("TV_SID_NWSETTINGS_CCDEC_LAN");
                    previewCommon.subtitle = ResourceSettingHelper.Text("TV_SID_NO_ACCESS");
                    previewCommon.focused_icon = ResourceSettingHelper.GetResourcePath("/44_lan_No Access.json");
                    previewCommon.unfocused_icon = ResourceSettingHelper.GetResourcePath("/44_lan_No Access.json");
                    break;
                // Checking is also reached through the INVALID alias. It sets no title, so title
                // is serialized as null, and its subtitle and second-depth description are the
                // same text.
                case UIType.Checking:
                    previewCommon.subtitle = ResourceSettingHelper.Text("TV_SID_CONNECTING_DOT");
                    previewCommon.focused_icon = ResourceSettingHelper.GetResourcePath("/143_wifi_connecting.json");
                    previewCommon.unfocused_icon = ResourceSettingHelper.GetResourcePath("/143_wifi_connecting.json");
                    previewCommon.extension.second_depth_description = ResourceSettingHelper.Text("TV_SID_CONNECTING_DOT");
                    break;
                case UIType.DisconnectedNormal:
                    previewCommon.title = ResourceSettingHelper.Text("COM_SID_NETWORK");
                    previewCommon.subtitle = ResourceSettingHelper.Text("COM_TV_SID_DISCONNECTED");
                    previewCommon.focused_icon = ResourceSettingHelper.GetResourcePath("/36_network_Disconnected.json");
                    previewCommon.unfocused_icon = ResourceSettingHelper.GetResourcePath("/36_network_Disconnected.json");
                    break;
                case UIType.DisconnectedWifiNoSignal:
                    previewCommon.title = ResourceSettingHelper.Text("COM_WI_FI");
                    previewCommon.subtitle = strAPName;
                    previewCommon.focused_icon = ResourceSettingHelper.GetResourcePath("/36_network_Disconnected.json");
                    previewCommon.unfocused_icon = ResourceSettingHelper.GetResourcePath("/36_network_Disconnected.json");
                    break;
                case UIType.DisconnectedWifiVeryWeak:
                    previewCommon.title = ResourceSettingHelper.Text("COM_WI_FI");
                    previewCommon.subtitle = strAPName;
                    previewCommon.focused_icon = ResourceSettingHelper.GetResourcePath("/37_network_NoAccss Level0.json");
                    previewCommon.unfocused_icon = ResourceSettingHelper.GetResourcePath("/37_network_NoAccss Level0.json");
                    break;
                case UIType.DisconnectedWifiWeak:
                    previewCommon.title = ResourceSettingHelper.Text("COM_WI_FI");
                    previewCommon.subtitle = strAPName;
                    previewCommon.focused_icon = ResourceSettingHelper.GetResourcePath("/38_network_NoAccess Level1.json");
                    previewCommon.unfocused_icon = ResourceSettingHelper.GetResourcePath("/38_network_NoAccess Level1.json");
                    break;
                case UIType.DisconnectedWifiMedium:
                    previewCommon.title = ResourceSettingHelper.Text("COM_WI_FI");
                    previewCommon.subtitle = strAPName;
                    previewCommon.focused_icon = ResourceSettingHelper.GetResourcePath("/39_network_NoAccess Level2.json");
                    previewCommon.unfocused_icon = ResourceSettingHelper.GetResourcePath("/39_network_NoAccess Level2.json");
                    break;
                case UIType.DisconnectedWifiStrong:
                    previewCommon.title = ResourceSettingHelper.Text("COM_WI_FI");
                    previewCommon.subtitle = strAPName;
                    previewCommon.focused_icon = ResourceSettingHelper.GetResourcePath("/40_network_NoAccess Level3.json");
                    previewCommon.unfocused_icon = ResourceSettingHelper.GetResourcePath("/40_network_NoAccess Level3.json");
                    break;
                case UIType.DisconnectedWifiVeryStrong:
                    previewCommon.title = ResourceSettingHelper.Text("COM_WI_FI");
                    previewCommon.subtitle = strAPName;
                    previewCommon.focused_icon = ResourceSettingHelper.GetResourcePath("/41_network_NoAccess Level4.json");
                    previewCommon.unfocused_icon = ResourceSettingHelper.GetResourcePath("/41_network_NoAccess Level4.json");
                    break;
                // Apart from Checking, this is the only state with a second-depth description, and
                // it is the only state that sets actionType; deeplink still stays false.
                case UIType.WiFiOFF:
                    previewCommon.title = ResourceSettingHelper.Text("COM_WI_FI");
                    previewCommon.subtitle = ResourceSettingHelper.Text("COM_SID_SECURITY_OFF");
                    previewCommon.focused_icon = ResourceSettingHelper.GetResourcePath("/140_wifi_Off.json");
                    previewCommon.unfocused_icon = ResourceSettingHelper.GetResourcePath("/140_wifi_Off.json");
                    FSLogger.Info("[CobaNS] casey adding deeplink");
                    previewCommon.actionType = "deeplink";
                    previewCommon.extension.second_depth_title = ResourceSettingHelper.Text("COM_SID_NETWORK");
                    previewCommon.extension.second_depth_description = ResourceSettingHelper.Text("COM_SID_QUICK_SETTINGS_CEJUL_TO_BROWSE_AVAILABLE_NETWORKS_TURN_ON_WI_FI");
                    break;
                // Reached only for values outside 0 to 17, since every named state has a case. It
                // returns an empty string rather than JSON, so callers must handle "" as well as a
                // JSON object.
                default:
                    FSLogger.Debug("[CobaNS] Wrong type !!! : " + type.ToString());
                    return "";
            }
            // Logged at error level on every successful build. A null description is concatenated
            // as nothing after the prefix.
            FSLogger.Error("[CobaNS] casey adding second_depth_description"+ previewCommon.extension.second_depth_description);
            // Uses default settings: no indentation, null values included, and the nested
            // extension written as an object under "extension".
            return JsonConvert.SerializeObject(previewCommon);
        }
    };
}
