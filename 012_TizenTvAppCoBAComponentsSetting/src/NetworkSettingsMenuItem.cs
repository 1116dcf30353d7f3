/*
 * Defines the menu entry that opens the network settings screen. Update sets a localized title and
 * a JSON TitleImage carrying the state and depth. Selecting the entry does nothing beyond logging
 * while NetworkCommon reports a connecting access point. Otherwise it runs the base handling,
 * sends a menu-select KPI and launches network settings.
 */
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class NetworkSettingsMenuItem : CommonMenuItem
    {
        private static readonly uint TIMER_DELAY = 23;
        private Element parent;

        /// <summary>
        /// Depth written into TitleImage; WiFiElement passes 2 when Wi-Fi is on and 1 when it is
        /// off.
        /// </summary>
        int mMenuDepth = 1;

        public NetworkSettingsMenuItem(Element parent, bool enable, int pWifiDepth)
        {
            this.parent = parent;
            ID = "NetworkSetting";
            Enable = enable;
            mMenuDepth = pWifiDepth;
        }

        public override void Update()
        {
            Title = ResourceSettingnetworksettings.ResourceNetwork.Text(ResourceSettingnetworksettings.ResourceNetwork.TextType.NetworkSettingsSelect);
            JObject focusImage = new JObject();
            focusImage.Add("focused_icon", null);
            focusImage.Add("menu_state", "Disconnected");
            focusImage.Add("select_loading_time", 30);
            focusImage.Add("menu_depth", mMenuDepth);
            focusImage.Add("launch_next_depth", false);
            // focused_icon is written as JSON null; launch_next_depth is false here, while
            // WifiListMenuItem sets it to true.
            TitleImage = focusImage.ToString();
        }

        public string VoiceMenuCommandSid()
        {
            return "COM_TV_SID_NETWORK_SETTINGS";
        }

        public override void OnSelected()
        {
            string app_id = NetworkCommon.GetConnectingAP();
            // Any non-empty access point name skips base.OnSelected, the KPI and the launch; only
            // an empty string lets selection proceed.
            if (app_id != "")
            {
                FSLogger.Error("[CobaNS]OnSelected Item:: " + ID + ", connectingAP " + app_id);
            }
            else
            {
                FSLogger.Error("[CobaNS]OnSelected");
                base.OnSelected();
                KPIManager.SendMenuSelect(this, this.parent);
                NetworkCommon.LaunchNetworkSetting();
            }
        }

        public override void OnHide()
        {
        }
    }
}
