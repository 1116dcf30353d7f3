/*
 * Wi-Fi network element that builds its menu from the radio state. While Wi-Fi is on, Update
 * rebuilds the menu only when the saved profile names changed or the Wi-Fi list item is missing.
 * That menu holds the list item, a status item, one item per saved profile and a settings item.
 * While Wi-Fi is off, Update always rebuilds a status item and a settings item. IsNewandOldSame
 * refreshes the cached SavedWifiName on a mismatch, so the saved-profile loop reads current names.
 * UpdateElement hands refreshing to the parent CompSettingNetwork, and popup handlers switch Wi-Fi
 * on or off after confirmation.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    internal sealed class WiFiElement : NetworkElement
    {
        private int iAPListCount = 0;

        public WiFiElement(Tizen.TV.Service.CoBA.Core.Component parent, ResourceNetwork.UIType type, bool enable)
            : base(parent, type, enable, true)
        {
        }

        /// <summary>
        /// Order-insensitive name comparison: counts must match and the intersection must hold as
        /// many names as the old list. Old [A,B] against new [B,A] gives 2 == 2, which is true. Old
        /// [A,B] against new [A,C] gives 1, which is false. Intersect yields distinct names, so
        /// [A,A] against [A,A] gives 1 ≠ 2 and returns false.
        /// </summary>
        private bool IsNewandOldSame()
        {
            FSLogger.Debug("[CobaNS] IsNewandOldSame");
            List<string > tNewSavedWifiName = NSNetworkUtil.GetSavedWifiProfileName();

            int oldCount = SavedWifiName.Count();
            int newCount = tNewSavedWifiName.Count();
            if (oldCount == newCount)
            {
                List<string> commonNames = tNewSavedWifiName.Intersect(SavedWifiName).ToList();
                if (commonNames.Count()== oldCount)
                return true;
            }
            FSLogger.Error("[CobaNS]return false");
            // The cache is reloaded only on a mismatch, with a fresh call to
            // GetSavedWifiProfileName.
            SavedWifiName = NSNetworkUtil.GetSavedWifiProfileName();
            return false;
        }

        public override void Update()
        {
            FSLogger.Error("[CobaNS]Update ");
            if (NetworkCommon.IsWiFiON())
            {
                UIJson = ResourceNetwork.Data(uiType, flagDim, NSNetworkUtil.GetConnectedAPName(), true);
                FSLogger.Error("[CobaNS]UIJson = " + UIJson + " ");
                // The menu is rebuilt when the saved list changed or the Wi-Fi list item is missing,
                // so it keeps its old items while the set stays the same.
                if (!IsNewandOldSame() || Menu == null || !Menu.OfType<WifiListMenuItem>().Any())
                {
                    // IsNewandOldSame runs first in the condition, so SavedWifiName is current
                    // here even when Menu is null. Frequencies are paired with names by index, so
                    // the frequency list must be at least as long as SavedWifiName, or ElementAt
                    // throws.
                    List<int > tSavedWifiFrequency = NSNetworkUtil.GetSavedWifiProfileFrequency();
                    Menu = new List<MenuItem >
                {
                    new WifiListMenuItem(this, true),
                    new NetworkStatusMenuItem(this, true),
                };

                    for (int i = 0; i < SavedWifiName.Count(); i++)
                    {
                        Menu.Add(new SavedAPListMenuItem(this, true, SavedWifiName.ElementAt(i), tSavedWifiFrequency.ElementAt(i)));
                    }
                    // Depth 2 in the on branch versus 1 in the off branch below.
                    Menu.Add(new NetworkSettingsMenuItem(this, true, 2));
                }
            }
            else
            {
                // The off branch passes false to ResourceNetwork.Data and rebuilds the two-item
                // menu on every call, with no saved-profile entries.
                UIJson = ResourceNetwork.Data(uiType, flagDim, NSNetworkUtil.GetConnectedAPName(), false);
                Menu = new List<MenuItem>
                {
                   new NetworkStatusMenuItem(this, true),
                   new NetworkSettingsMenuItem(this, true, 1),
                };
            }
        }

        /// <summary>
        /// Reached only from the Yes button of the energy regulation popup.
        /// </summary>
        private void EnableWiFi()
        {
            FSLogger.Debug("[CobaNS] Set WiFi OFF-> ON");
            SetWiFiON(true);
            CompSettingNetwork component = (CompSettingNetwork)Parent;
        }

        private void OnEURegulationYesButtonPressed()
        {
            FSLogger.Debug("[CobaNS] EU Regulation => Yes button pressed, Set Wi-Fi ON");
            EnableWiFi();
        }

        private void OnEURegulationNoButtonPressed()
        {
            FSLogger.Debug("[CobaNS] EU Regulation => No button pressed, No Action");
        }

        /// <summary>
        /// Same flow as ShowWiFiOFFOnPopup: the No button at index 1, an optional assistant app
        /// launch when the config value is 0, then a high-priority event that shows the box.
        /// </summary>
        private void ShowEnergyRegulationPopup()
        {
            List<MessageBox.Button> listButtons = new List<MessageBox.Button>
                {
                    new MessageBox.Button(ResourceNetwork.Text(ResourceNetwork.TextType.NetworkPopupYes),OnEURegulationYesButtonPressed),
                    new MessageBox.Button(ResourceNetwork.Text(ResourceNetwork.TextType.NetworkPopupNo),OnEURegulationNoButtonPressed),
                };

            string contents = ResourceNetwork.Text(ResourceNetwork.TextType.NetworkPopupEnergyRegulation);
            int interfocusbuttonindex = 1;

            int introotactiveassistant;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.ConfigRootAcitveAssistant, out introotactiveassistant);
            if (introotactiveassistant == 0)
            {
                Dictionary<string, string> launchparam = new Dictionary<string, string>();
                launchparam.Add("entry_point", "settings");
                string app_id;
                FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.ConfigAssistantMenuAppPackageName, out app_id);
                AppLauncher.LaunchApp(app_id, launchparam, false);
            }

            FSEventManager.Send<FSEventManager.Object>((FSEventManager.Object o) =>
            {
                MessageBox box = new MessageBox("", contents, listButtons, interfocusbuttonindex, DimType.Show_Dim_NowPlaying);
                box.Show();
            }, null, FSEventManager.Priority.High);
        }

        /// <summary>
        /// Parent must be a CompSettingNetwork, or the cast throws InvalidCastException. Elements
        /// are updated before the item; WifiListMenuItem.OnSelected calls this.
        /// </summary>
        public override void UpdateElement()
        {
            FSLogger.Error("[CobaNS] UpdateElement ");
            Tizen.TV.Service.CoBA.Core.Component component = (Tizen.TV.Service.CoBA.Core.Component)Parent;

            ((CompSettingNetwork)component).UpdateElements();
            ((CompSettingNetwork)component).UpdateItem();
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
            int interfocusbuttonindex = 1;

            NetworkCommon.SendKPIDataToNWDaemon("wifi_on_off_popup_shown_kpi");
            FSLogger.Error("Test---->");

            int introotactiveassistant;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.ConfigRootAcitveAssistant, out introotactiveassistant);
            if (introotactiveassistant == 0)
            {
                Dictionary<string, string> launchparam = new Dictionary<string, string>();
                launchparam.Add("entry_point", "settings");
                string app_id;
                FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.ConfigAssistantMenuAppPackageName, out app_id);
                AppLauncher.LaunchApp(app_id, launchparam, false);
            }

            FSEventManager.Send<FSEventManager.Object>((FSEventManager.Object o) =>
            {
                MessageBox box = new MessageBox("", contents, listButtons, interfocusbuttonindex, DimType.Show_Dim_NowPlaying);
                box.Show();
            }, null, FSEventManager.Priority.High);
        }

        /// <summary>
        /// Sets Wi-Fi off explicitly instead of toggling as CompSettingWifi's Yes handler does, so
        /// a state change while the popup is open cannot turn it back on.
        /// </summary>
        private void OnWiFiPopupYesButtonPressed()
        {
            FSLogger.Debug("[CobaNS] Wi-Fi ON/off popup ,Yes button pressed. Set Wi-Fi OFF");
            SetWiFiON(false);
            NetworkCommon.SendKPIDataToNWDaemon("wifi_on_off_popup_yespressed_kpi");
            CompSettingNetwork component = (CompSettingNetwork)Parent;
        }

        private void OnWiFiPopupNoButtonPressed()
        {
            FSLogger.Debug("[CobaNS] Wi-Fi ON/off popup ,no button pressed. No Action required");
            NetworkCommon.SendKPIDataToNWDaemon("wifi_on_off_popup_nopressed_kpi");
        }

        /// <summary>
        /// Forwards the flag unchanged to NetworkCommon.SetWiFiON.
        /// </summary>
        public void SetWiFiON(bool bOn)
        {
            if (bOn)
            {
                NetworkCommon.SetWiFiON(true);
            }
            else
            {
                NetworkCommon.SetWiFiON(false);
            }
        }
    }
}
