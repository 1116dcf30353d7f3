/*
 * Builds the setting component that switches Wi-Fi from its single element. Selecting the element
 * while Wi-Fi is off turns it on with no prompt. Before toggling, it sets the network component's
 * connecting state and then refreshes. While Wi-Fi is on, selecting the element opens a Yes/No
 * confirmation popup instead. A Yes toggles Wi-Fi and refreshes the network component's elements,
 * and every path through the popup reports a KPI tag to the network daemon.
 */
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Nodes;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Util;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public class CompSettingWifi : Component
    {
        /// <summary>
        /// Identifier handed to the base Component; CompSettingWifiLayerCache returns it as the
        /// only item of the Wi-Fi layer.
        /// </summary>
        public static readonly string CLASS_ID = "s/setting.layer.wifi";

        public CompSettingWifi(Component parent, string instanceId)
            : base(parent, CLASS_ID, instanceId)
        {
            // The component holds exactly one element, and CurrentElement is pointed at it so
            // selection starts there.
            this.Elements = new Element[] { new WifiElement(this, null) };
            this.CurrentElement = this.Elements[0];
        }

        /// <summary>
        /// Factory with the same (parent, instanceId) shape as CompSettingWifiLayer.Alloc.
        /// </summary>
        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompSettingWifi(parent, instanceId);
        }

        public override void OnSelected(Element element)
        {
            FSLogger.Error("[CobaNS] Toggle Wifi Now");
            base.OnSelected(element);

            // The off-to-on path needs no confirmation. The on-to-off path goes through
            // ShowWiFiOFFOnPopup, and the toggle then happens only in the Yes handler.
            if (NetworkCommon.IsWiFiON() == false)
            {
                // The connecting state is set before ToggleWifi so it is already in place when
                // UpdateAll runs.
                CompSettingNetwork.GetInstance().SetConnectingUIState(true);
                NSNetworkUtil.ToggleWifi();
                UpdateAll();
            }
            else
            {
                ShowWiFiOFFOnPopup();
            }
            FSLogger.Error("[CobaNS] 1");
        }

        /// <summary>
        /// The popup is only opened while Wi-Fi is on, so this toggle flips the state that was on
        /// when the popup appeared.
        /// </summary>
        private void OnWiFiPopupYesButtonPressed()
        {
            FSLogger.Debug("[CobaNS] Wi-Fi ON/off popup ,Yes button pressed. Set Wi-Fi OFF");
            NSNetworkUtil.ToggleWifi();
            CompSettingNetwork.GetInstance().RefreshElements();
            NetworkCommon.SendKPIDataToNWDaemon("wifi_on_off_popup_yespressed_kpi");
        }

        private void OnWiFiPopupNoButtonPressed()
        {
            FSLogger.Debug("[CobaNS] Wi-Fi ON/off popup ,no button pressed. No Action required");
            NetworkCommon.SendKPIDataToNWDaemon("wifi_on_off_popup_nopressed_kpi");
        }

        private void ShowWiFiOFFOnPopup()
        {
            List<MessageBox.Button> listButtons = new List<MessageBox.Button>
            {
                new MessageBox.Button(ResourceNetwork.Text(ResourceNetwork.TextType.NetworkPopupYes),OnWiFiPopupYesButtonPressed),
                new MessageBox.Button(ResourceNetwork.Text(ResourceNetwork.TextType.NetworkPopupNo),OnWiFiPopupNoButtonPressed),
            };

            string title = ResourceNetwork.Text(ResourceNetwork.TextType.NetworkPopupSetWiFiOff);
            string contents = ResourceNetwork.Text(ResourceNetwork.TextType.NetworkPopupDisableWiFiConfirm);
            // Index 1 is the No button, the second entry of listButtons.
            int interfocusbuttonindex = 1;

            NetworkCommon.SendKPIDataToNWDaemon("wifi_on_off_popup_shown_kpi");
            FSLogger.Error("Test---->");

            int introotactiveassistant;
            // When this config value is 0, the assistant menu app named in config is launched with
            // entry_point=settings before the popup is queued.
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.ConfigRootAcitveAssistant, out introotactiveassistant);
            if (introotactiveassistant == 0)
            {
                Dictionary<string, string> launchparam = new Dictionary<string, string>();
                launchparam.Add("entry_point", "settings");
                string app_id;
                FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.ConfigAssistantMenuAppPackageName, out app_id);
                AppLauncher.LaunchApp(app_id, launchparam, false);
            }

            // The message box is created and shown inside a high-priority FSEventManager event
            // rather than on this call stack; the lambda captures contents, listButtons and the
            // focus index.
            FSEventManager.Send<FSEventManager.Object>((FSEventManager.Object o) =>
            {
                MessageBox box = new MessageBox("", contents, listButtons, interfocusbuttonindex, DimType.Show_Dim_NowPlaying);
                box.Show();
            }, null, FSEventManager.Priority.High);
        }
    }
}
