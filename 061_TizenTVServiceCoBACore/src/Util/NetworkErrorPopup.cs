/*
 * Shows the network-error popup that fits why the TV is offline and, when the user asks to turn
 * Wi-Fi on, follows that attempt until it ends. ShowPopup classifies the fault through
 * GetConnectionErrorType and opens one of three message boxes. Their first buttons open network
 * settings, switch Wi-Fi on or launch a connection test. Switching Wi-Fi on calls StartProcess,
 * which sets isConnecting, subscribes to connection-type changes and three config keys, and starts
 * a timer; FinishProcess undoes all of these. A connection change, the timer, or a cancelling
 * config change ends the attempt, whichever comes first.
 */
using Tizen.Network.Connection;
using System;
using Tizen.TV.Network.TVConnection;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA.Common;
using Tizen.Network.WiFi;
using Button = Tizen.TV.Service.CoBA.BPI.MessageBox.Button;
using ConnectionManager = Tizen.Network.Connection.ConnectionManager;
using ConnectionType = Tizen.Network.Connection.ConnectionType;

namespace Tizen.TV.Service.CoBA.Core.Util
{
    internal sealed class NetworkErrorPopup : Singleton<NetworkErrorPopup>, ITimer, IConfigStrListener, IConfigIntListener
    {
        public enum ErrorType
        {
            NoSettingInfo = 0,
            WifiOff,
            ErrorCommon,
        }

        /// <summary>
        /// Length handed to GetTimer for the connecting wait; if it fires while isConnecting is
        /// still set, the generic error popup is shown.
        /// </summary>
        private static readonly uint TIMER_CONNECTING = 10000;

        private CSTimer timer = null;
        /// <summary>
        /// Set from StartProcess until FinishProcess; ShowPopup, Cancel and OnTimer act on an
        /// attempt only while it is true.
        /// </summary>
        private bool isConnecting = false;

        /// <summary>
        /// Checks run in a fixed order, and an exception at any step yields ErrorCommon. A default
        /// gateway means a generic error, as does a network type other than wireless. Wireless with
        /// zero saved Wi-Fi configurations gives NoSettingInfo, and saved configurations with Wi-Fi
        /// state 0 give WifiOff; anything else is generic. Example: Wireless, no gateway, 3 saved
        /// configurations and state 0 returns WifiOff.
        /// </summary>
        ErrorType GetConnectionErrorType()
        {
            // check gateway
            try
            {
                bool hasDefaultGateway = false;
                NetworkProfileAPIs.ConnProfileCheckDefaultGateway(ref hasDefaultGateway);
                FSLogger.DebugC("Gateway : {0}", hasDefaultGateway ? "T" : "F");
                if (hasDefaultGateway == true)
                {
                    return ErrorType.ErrorCommon;
                }
            }
            catch
            {
                FSLogger.DebugC("Gateway Exception");
                return ErrorType.ErrorCommon;
            }
            // check wireless
            string curNetworkType = null;
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.NETWORK_TYPE, out curNetworkType);
            FSLogger.DebugC("Network type : {0}", curNetworkType);
            // The static String.Equals compares ordinally and accepts null, so a missing network
            // type counts as not wireless.
            if (!String.Equals(curNetworkType, "Wireless"))
            {
                FSLogger.DebugC("Not wireless");
                return ErrorType.ErrorCommon;
            }

            // get setup info count
            int setupInfoCount = 0;
            try
            {
                setupInfoCount = WiFiManager.GetWiFiConfigurations().ToList().Count;
                FSLogger.DebugC("Setup Info Count : {0}", setupInfoCount);
            }
            catch
            {
                FSLogger.DebugC("Get Setup info Exception");
                return ErrorType.ErrorCommon;
            }

            if (setupInfoCount == 0)
            {
                return ErrorType.NoSettingInfo;
            }

            // check WIFI state
            int wifiState = 0;
            try
            {
                WifiAPIs.GetWifiState(ref wifiState);
                FSLogger.DebugC("WIFI State : {0}", wifiState);
                if (wifiState == 0)
                { // 0 : OFF
                    return ErrorType.WifiOff;
                }
            }
            catch
            {
                FSLogger.DebugC("Get WIFI State Exception");
                return ErrorType.ErrorCommon;
            }

            return ErrorType.ErrorCommon;
        }

        /// <summary>
        /// A pending Wi-Fi attempt is cancelled first, turning Wi-Fi back off and removing its
        /// listeners and timer, so none of its callbacks can act after the new popup appears.
        /// </summary>
        internal void ShowPopup()
        {
            if (isConnecting)
            {
                Cancel();
            }
            // Show proper popup
            ErrorType errType = GetConnectionErrorType();

            FSLogger.ErrorC("type : {0}", FSLogger.GetEnumName(errType));
            switch (errType)
            {
                case ErrorType.NoSettingInfo:
                    ShowNoSettingInfo();
                    break;
                case ErrorType.WifiOff:
                    ShowWifiOff();
                    break;
                case ErrorType.ErrorCommon:
                    ShowNetworkErrorCommon();
                    break;
                default:
                    break;
            }
        }

        private void ShowNoSettingInfo()
        {
            // No setting info : Connect, Cancel
            string connectText = ResourceCommon.Text(ResourceCommon.TextType.Connect);
            string cancelText = ResourceCommon.Text(ResourceCommon.TextType.Cancel);
            // Connect opens network settings; Cancel is given a null callback, so no action runs
            // for it.
            List<Button> buttons = new List<Button>()
            {
                new Button(connectText, OnSettingsConnectSelected),
                new Button(cancelText, null), // cancel
            };

            string title = ResourceCommon.Text(ResourceCommon.TextType.NoNetworkConnection); ;
            string body = ResourceCommon.Text(ResourceCommon.TextType.NoNetworkSettings); ;
            MessageBox alert = new MessageBox(title, body, buttons, 0, DimType.FULL);
            alert.Show();
        }

        private void ShowWifiOff()
        {
            // Off : Cancel, Wi-Fi Connect
            string connectText = ResourceCommon.Text(ResourceCommon.TextType.Connect);
            string cancelText = ResourceCommon.Text(ResourceCommon.TextType.Cancel);
            // WifiOff is reached only when saved configurations exist, so Connect here switches
            // the radio on instead of opening settings.
            List<Button> buttons = new List<Button>()
            {
                new Button(connectText, OnWifiConnectSelected),
                new Button(cancelText, null), // cancel
            };

            string title = ResourceCommon.Text(ResourceCommon.TextType.NoWifiConnection); 
            string body = ResourceCommon.Text(ResourceCommon.TextType.ConectWifi);
            MessageBox alert = new MessageBox(title, body, buttons, 0, DimType.FULL);
            alert.Show();
        }

        private void ShowNetworkErrorCommon()
        {
            // Common : Cancel, Troubleshoot
            string troubleShootText = ResourceCommon.Text(ResourceCommon.TextType.TroubleShoot);
            string cancelText = ResourceCommon.Text(ResourceCommon.TextType.Cancel);
            List<Button> buttons = new List<Button>()
            {
                new Button(troubleShootText, OnTroubleShootSelected),
                new Button(cancelText, null),
            };

            string title = ResourceCommon.Text(ResourceCommon.TextType.NetworkError); 
            string body = ResourceCommon.Text(ResourceCommon.TextType.UnableConnectNW);
            MessageBox alert = new MessageBox(title, body, buttons, 0, DimType.FULL);
            alert.Show();
        }

        /// <summary>
        /// Opens the settings app on its NetworkWireless page without starting a connecting wait,
        /// so no timer or listener follows the outcome.
        /// </summary>
        private void OnSettingsConnectSelected()
        {
            Dictionary<string, string> data = new Dictionary<string, string>();
            data.Add("caller_id", DB.PACKAGE_NAME);
            data.Add("__K_RELOCATE_BELOW", DB.PACKAGE_NAME);
            data.Add("start_page", "NetworkWireless");
            AppLauncher.LaunchApp("org.tizen.NetworkSetting-Tizen", data);
        }

        /// <summary>
        /// StartProcess runs before Wi-Fi is switched on, so the connection-type handler is already
        /// subscribed when the change arrives. The connecting toast is shown even when either call
        /// throws, since the exception is only logged.
        /// </summary>
        private void OnWifiConnectSelected()
        {
            try
            {
                StartProcess();
                WifiAPIs.SetWifiState(true);
            }
            catch (Exception exp)
            {
                FSLogger.Error(exp);
            }

            ShowConnectPopup(false);
        }

        private void OnTroubleShootSelected()
        {
            Dictionary<string, string> data = new Dictionary<string, string>();
            data.Add("caller_id", DB.PACKAGE_NAME);
            data.Add("__K_RELOCATE_BELOW", DB.PACKAGE_NAME);
            AppLauncher.LaunchApp("org.tizen.smarthub-connection-test", data);
        }

        /// <summary>
        /// Only shows a toast: Connected when true, the connecting notice when false; no state
        /// changes.
        /// </summary>
        private void ShowConnectPopup(bool connected)
        {
            if (connected)
            {
                BPIFactory.GetInstance().ShowToastPopup(new ToastPopup(ResourceCommon.Text(ResourceCommon.TextType.Connected)));
            }
            else
            {
                BPIFactory.GetInstance().ShowToastPopup(new ToastPopup(ResourceCommon.Text(ResourceCommon.TextType.WIFIConnecting)));
            }
        }

        /// <summary>
        /// Acts only while an attempt is open; it then switches Wi-Fi back off before removing the
        /// listeners and timer, so an abandoned attempt does not leave the radio on.
        /// </summary>
        private void Cancel()
        {
            if (isConnecting)
            {
                WifiAPIs.SetWifiState(false);
                FinishProcess();
            }
        }

        /// <summary>
        /// Any type other than Disconnected shows the Connected toast. FinishProcess runs for every
        /// type, so even a Disconnected event closes the attempt without the timeout popup and
        /// without turning Wi-Fi off.
        /// </summary>
        public void OnConnectionTypeChanged(object sender, ConnectionTypeEventArgs e)
        {
            FSLogger.DebugC("{0}", FSLogger.GetEnumName(e.ConnectionType));
            if (e.ConnectionType != ConnectionType.Disconnected)
            {
                ShowConnectPopup(true);
            }
            FinishProcess();
        }

        /// <summary>
        /// Besides connection changes, it watches network status, current category and the screen
        /// saver key, whose changes can cancel the attempt. A timer left from an earlier attempt is
        /// stopped before being replaced, so only the newest one can reach OnTimer.
        /// </summary>
        private void StartProcess()
        {
            isConnecting = true;
            ConnectionManager.ConnectionTypeChanged += OnConnectionTypeChanged;
            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.NETWORK_STATUS, this);
            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.CURRENT_CATEGORY, this);
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.SCREEN_RESAVER, this);

            if (timer != null)
            {
                timer.Stop(true);
            }
            timer = BPIFactory.GetInstance().GetLibrary().GetTimer(TIMER_CONNECTING);
            timer.SetHandler(this);
            timer.Start();
        }

        /// <summary>
        /// Clearing isConnecting makes later OnTimer and Cancel calls do nothing until the next
        /// StartProcess. Dropping the timer reference keeps StartProcess from stopping it a second
        /// time.
        /// </summary>
        private void FinishProcess()
        {
            isConnecting = false;
            if (timer != null)
            {
                timer.Stop(true);
            }
            timer = null;
            ConnectionManager.ConnectionTypeChanged -= OnConnectionTypeChanged;
            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.NETWORK_STATUS, this);
            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.CURRENT_CATEGORY, this);
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.SCREEN_RESAVER, this);
        }

        /// <summary>
        /// Still connecting at timeout means no connection change arrived, so the generic error
        /// popup is shown and the attempt closed; Wi-Fi is left in whatever state it reached.
        /// Returns false whether or not an attempt was open.
        /// </summary>
        public bool OnTimer()
        {
            if (isConnecting)
            {
                ShowNetworkErrorCommon();
                FinishProcess();
            }
            return false;
        }

        /// <summary>
        /// Cancels when network status is anything but "full" or the current category is anything
        /// but "d/media.category"; other keys are ignored. Cancel checks isConnecting itself, so a
        /// notice that arrives after FinishProcess does nothing.
        /// </summary>
        void IConfigStrListener.OnChange(FSConfigAdapter.StrKey key, string changedValue)
        {
            FSLogger.DebugC("VConf Changed: [{0}] => [{1}]", FSLogger.GetEnumName(key), changedValue);
            switch (key)
            {
                case FSConfigAdapter.StrKey.NETWORK_STATUS:
                    if (changedValue != "full")
                    {
                        Cancel();
                    }
                    break;
                case FSConfigAdapter.StrKey.CURRENT_CATEGORY:
                    if (changedValue != "d/media.category")
                    {
                        Cancel();
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Only a screen saver value of 0 cancels; every other value is just logged.
        /// </summary>
        void IConfigIntListener.OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            FSLogger.DebugC("VConf Changed: [{0}] => [{1}]", FSLogger.GetEnumName(key), changedValue);
            if (key == FSConfigAdapter.IntKey.SCREEN_RESAVER && changedValue == 0)
            {
                Cancel();
            }
        }
    }
}
