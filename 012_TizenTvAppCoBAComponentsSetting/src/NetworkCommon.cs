/*
 * Static helpers for a TV settings component's network menu. They read the network type and Wi-Fi
 * state from vconf, launch the network settings, network status and connection-test apps with a
 * relocation hint, and choose which setting layers to show. One static flag gates the launch
 * methods: when it is false they show a toast and return without launching. Turning Wi-Fi off
 * first asks a connected smart remote to disconnect over Bluetooth HID, and the chip reset then
 * runs either at once or from the HID state-changed callback. Other static fields hold AP-list
 * click state, the AP name being connected, a cached Wi-Fi support value and the HID profile whose
 * disconnect event is still awaited.
 */
using System;
using System.Collections.Generic;
using Tizen.Network.WiFi;
using Tizen.TV.Service.Settings;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.Network.Connection;
using Tizen.Network.Bluetooth;
using Tizen.TV.System;
namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class NetworkCommon
    {
        /// <summary>
        /// Read by IsNetworkItemInMenuEnable and written only through
        /// SetNetworkMenuItemEnableStatus. It starts true, so launches work until something
        /// disables them.
        /// </summary>
        private static bool bEnableNetworkMenuItem = true;

        /// <summary>
        /// Returns true after showing the disable toast when the network item is disabled, and
        /// callers treat true as a signal to abort their launch. When the item is enabled it
        /// returns false and shows nothing.
        /// </summary>
        public static bool ShowDisableInfomation()
        {
            bool bRet = IsNetworkItemInMenuEnable();
            if(bRet == true) return false;
            ShowDisableMessage();
            return true;
        }

        public static bool IsEURegulationEnabled()
        {
            // The custom system-info boolean is logged and returned unchanged.
            bool bRet = Config.system_info.GetCustomBoolean("com.quavilor/featureconf/setting.eu_energy_regulation");
	        FSLogger.Error("[CobaNS] {bRet}");
            return bRet;
        }

        public static void LaunchNetworkSetting()
        {
            if(ShowDisableInfomation() == true) return;

	        Dictionary<string, string> appControlData = new Dictionary<string, string>();
	        // The sidebar package is replaced by com.quavilor.tv.csfs as the app to relocate
	        // below; every other package relocates below itself.
	        if(DB.PACKAGE_NAME == "com.quavilor.tv.home.sidebar")
	        {
		        appControlData.Add("__K_RELOCATE_BELOW", "com.quavilor.tv.csfs");
	        }
	        else
	        {
		        appControlData.Add("__K_RELOCATE_BELOW", DB.PACKAGE_NAME);
	        }
	        // The type entry tells the menu app which screen to open, here the network settings
	        // screen.
	        appControlData.Add("type", "networksettings");
	        AppLauncher.LaunchApp("org.tizen.menu", appControlData, false);
	        
        }

        /// <summary>
        /// Opens the network setting app directly and passes the caller's package as caller_id. A
        /// start_page of NetworkWireless is added only when the stored network type is Wireless, so
        /// wired or unknown types open the default page.
        /// </summary>
        public static void LaunchNetworkSettingSpecificPage()
        {
            if(ShowDisableInfomation() == true) return;

	        Dictionary<string, string> appControlData = new Dictionary<string, string>();
	        appControlData.Add("caller_id", DB.PACKAGE_NAME);
	        if(IsWirelessNetwork() == true)
	        {
		        appControlData.Add("start_page", "NetworkWireless");
	        }
	        // Same relocation rule as LaunchNetworkSetting: the sidebar package is swapped for the
	        // csfs app, and any other package relocates below itself.
	        if(DB.PACKAGE_NAME == "com.quavilor.tv.home.sidebar")
	        {
		        appControlData.Add("__K_RELOCATE_BELOW", "com.quavilor.tv.csfs");
	        }
	        else
	        {
		        appControlData.Add("__K_RELOCATE_BELOW", DB.PACKAGE_NAME);
	        }
	        AppLauncher.LaunchApp("org.tizen.NetworkSetting-Tizen", appControlData, false);
        }

        /// <summary>
        /// Same flow as LaunchNetworkSetting, but it asks the menu app for the networkstatus
        /// screen.
        /// </summary>
        public static void LaunchNetworkStatus()
        {
             if(ShowDisableInfomation() == true) return;

	        Dictionary<string, string> appControlData = new Dictionary<string, string>();
	        appControlData.Add("type", "networkstatus");
	        if(DB.PACKAGE_NAME == "com.quavilor.tv.home.sidebar")
	        {
		        appControlData.Add("__K_RELOCATE_BELOW", "com.quavilor.tv.csfs");
	        }
	        else
	        {
		        appControlData.Add("__K_RELOCATE_BELOW", DB.PACKAGE_NAME);
	        }
	         AppLauncher.LaunchApp("org.tizen.menu", appControlData, false);
	        
        }

        /// <summary>
        /// The comparison is exact and case-sensitive, so "wired" yields false. IsWiredNetwork and
        /// IsWirelessNetwork read the same key, so at most one of them is true. Any other value
        /// makes both false, and GetLayerDetails then returns no layers.
        /// </summary>
        public static bool IsWiredNetwork()
        {
            bool bIsWiredNetwork = false;
	        string strNetType = Vconf.GetString("db/menu/network/network_type");
	        if(strNetType.Equals("Wired") == true)
		        {
			        bIsWiredNetwork = true;
		        }
	        else
		        {
			        bIsWiredNetwork = false;
		        }
	        FSLogger.Debug($"[CobaNS]IsWiredNetwork : {bIsWiredNetwork}");
	        
            return bIsWiredNetwork;
        }

        /// <summary>
        /// Mirror of IsWiredNetwork; only the exact string "Wireless" counts.
        /// </summary>
        public static bool IsWirelessNetwork()
        {
            bool bIsWireLessNetwork = false;
	        string strNetType = Vconf.GetString("db/menu/network/network_type");
	        if(strNetType.Equals("Wireless") == true)
		        {
			        bIsWireLessNetwork = true;
		        }
	        else
		        {
			        bIsWireLessNetwork = false;
		        }
	        FSLogger.Debug($"[CobaNS]IsWirelessNetwork : {bIsWireLessNetwork}");
            return bIsWireLessNetwork;
        }

        /// <summary>
        /// Only a stored value of 1 counts as on; 0 or any other integer reads as off.
        /// </summary>
        public static bool IsWiFiON()
        {
            int iStatus = 0;
	        Vconf.GetInt("db/wifi/enabled", out iStatus);
	        return (iStatus == 1) ? true : false;
        }

        public static void ResetWiFiBTChip()
        {
            FSLogger.Error("[CobaNS] Wifi Reset Request--->2");
            // The reset is requested only by writing to a memory vconf key. Nothing here waits for
            // or checks the outcome.
            Vconf.SetInt("memory/wifimonitor/reset_request", 2);
        }

        /// <summary>
        /// Turning Wi-Fi on only writes 1 to the enabled key. Turning it off calls
        /// DisconnectSmartRC before writing 0, so the remote disconnect request is sent while Wi-Fi
        /// is still marked enabled.
        /// </summary>
        public static void SetWiFiON(bool bON)
        {
            if(bON == true)
            {
                FSLogger.Error("[CobaNS] Wifi state changed OFF-->ON");
                Vconf.SetInt("db/wifi/enabled", 1);
            }
            else
            {
                FSLogger.Error("[CobaNS] Wifi state changed ON--->OFF");
                bool bDisconnected = DisconnectSmartRC();                  

                Vconf.SetInt("db/wifi/enabled", 0);

                // When DisconnectSmartRC returned true, SmartRCConnectionStateChangedCallback
                // handles the reset once the remote reports the disconnect. A false result means
                // no remote, MAC, bonded device or HID profile was found, so the reset is
                // requested here instead.
                if(bDisconnected == false)
                {
                    FSLogger.Error("[CobaNS] SmartRC not connected, reset wifibt chip");
                    ResetWiFiBTChip();                    
                }
            }
        }

        /// <summary>
        /// Set only by a successful DisconnectSmartRC and cleared by the state callback or
        /// DeInitializeOnExit. While it is non-null, a disconnect started by SetWiFiON is pending.
        /// </summary>
        private static BluetoothHid m_ConnectedSmartRC = null;
        /// <summary>
        /// Unsubscribes and clears both stored references on the first event it receives, so it
        /// reacts once per disconnect request. It waits 500 ms and requests the chip reset only
        /// when the event reports not connected; if the remote stays connected, no reset follows.
        /// </summary>
        private static void SmartRCConnectionStateChangedCallback(object sender, HidConnectionStateChangedEventArgs e)
        {
            FSLogger.Error($"[CobaNS]SmartRCConnectionStateChangedCallback: {e.Result}, {e.IsConnected}");

            if(m_ConnectedSmartRC != null)
            {
                m_ConnectedSmartRC.HidConnectionStateChanged -= SmartRCConnectionStateChangedCallback;
                m_ConnectedSmartRC = null;

                m_devBluetoothDevice = null;

                if(e.IsConnected == false)
                {
                    // Blocks the thread that delivers the event for half a second before the reset
                    // request.
                    global::System.Threading.Thread.Sleep(500);
                    ResetWiFiBTChip();                    
                }
            }
            else
            {
                // Reached when an event arrives after the references were already cleared, for
                // example after DeInitializeOnExit.
                FSLogger.Error("{CobaNS} SmartRC object null");
            }
        }

        /// <summary>
        /// Keeps the bonded device next to its HID profile and is cleared every time the profile
        /// is.
        /// </summary>
        private static BluetoothDevice m_devBluetoothDevice = null;
        /// <summary>
        /// Returns true only when a disconnect was actually requested. It checks the runtime
        /// connected flag, reads the last remote's MAC, finds that MAC among bonded devices and
        /// takes its HID profile. Any step that fails returns false, and SetWiFiON then resets the
        /// chip itself.
        /// </summary>
        public static bool DisconnectSmartRC()
        {
            bool bLastConnected = true;
            Vconf.GetBool("memory/bluetooth/bt_smart_rc_connected", out bLastConnected);
            if(bLastConnected == false)
            {
                FSLogger.Error("[CobaNS] ResetBluetooth failed=> SmartRC not connected");
                return false;
            }

            //if smartRC connected"
            var strMac = Vconf.GetString("file/bluetooth/bt_last_connected_smart_rc");
            if (strMac == null)
            {
                FSLogger.Error("[CobaNS] ResetBluetooth failed=> SmartRC mac address null");
                return false;
            }

            BluetoothDevice devBluetoothDevice = BluetoothAdapter.GetBondedDevice(strMac);
            if(devBluetoothDevice == null)
            {
                FSLogger.Error("[CobaNS] ResetBluetooth failed=>GetBondedDevice return null");
                return false;
            }

            var ConnectedSmartRC = devBluetoothDevice.GetProfile<BluetoothHid>();
            if (ConnectedSmartRC == null)
            {
                FSLogger.Error("[CobaNS] ResetBluetooth failed=>GetProfile return null");
                return false;
            }
            m_devBluetoothDevice = devBluetoothDevice;
            m_ConnectedSmartRC = ConnectedSmartRC;
            // Removing the handler before adding it keeps one subscription even if this method
            // runs again before the callback fires.
            m_ConnectedSmartRC.HidConnectionStateChanged -= SmartRCConnectionStateChangedCallback;
            m_ConnectedSmartRC.HidConnectionStateChanged += SmartRCConnectionStateChangedCallback;
            FSLogger.Error("[CobaNS] ResetBluetooth pass=>SmartRC disconnect requested : " + strMac);
            // Disconnect is requested only after the handler is attached, so the resulting state
            // event reaches SmartRCConnectionStateChangedCallback.
            ConnectedSmartRC.Disconnect();
            return true;
        }

        /// <summary>
        /// Returns true when the settings service is not yet ready, so items default to enabled.
        /// Returns false when the path lookup itself fails, and otherwise returns the lookup's
        /// enable value.
        /// </summary>
        public static bool IsItemEnable(string menuId)
        {
            bool isEnable = false;
			if(Settings.FlagServiceReady() == false)
			{
				FSLogger.Error("[CobaNS] Settings.FlagServiceReady is false,return true");
				return true;
			}
			else if(Settings.GetItemPathEnable(menuId, out isEnable) == false)
			{
				FSLogger.Error("[CobaNS]Settings.GetItemPathEnable return false");
				return false;
			}
			return isEnable;	        
        }

        /// <summary>
        /// Returns true only when the caller is org.tizen.menu and the app-control JSON has a type
        /// entry equal to checkType. For example, data {"type":"networkstatus"} with checkType
        /// "networkstatus" gives true, while another caller, empty data or a missing key gives
        /// false.
        /// </summary>
        public static bool CheckMenuReturnType(string checkType)
        {
            string callerAppId = Singleton<Vdb>.GetInstance().Data(Vdb.StringKey.CALLER_APP_ID);
            FSLogger.Debug("CallerAppId: " + callerAppId + ", checkType: " + checkType);
            if (callerAppId != "org.tizen.menu")
            {
                return false;
            }

            string appControlData = Singleton<Vdb>.GetInstance().Data(Vdb.StringKey.APP_CONTROL_DATA);
            FSLogger.Debug("AppControlData: " + appControlData);
            if (string.IsNullOrEmpty(appControlData))
            {
                return false;
            }

            // The JSON literal null deserializes to null, which the next check handles.
            var appControlDataDict = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(appControlData);

            if (appControlDataDict == null)
            {
                FSLogger.Info("DeserializeObject: failed " + appControlData);
                return false;
            }

            if (appControlDataDict.ContainsKey("type") && appControlDataDict["type"] == checkType)
            {
                return true;
            }

            return false;
        }

        public static void ShowDisableMessage()
        {
            BPIFactory.GetInstance().ShowToastPopup(new ToastPopup(ResourceNetwork.Text(ResourceNetwork.TextType.DISABLE_MESSAGE)));
        }

        /// <summary>
        /// Uses the same relocation rule as the other launches but skips the menu-item flag check.
        /// </summary>
        static void LaunchSmarthubConnectionTest()
        {
            Dictionary<string, string> appControlData = new Dictionary<string, string>();
            if(DB.PACKAGE_NAME == "com.quavilor.tv.home.sidebar")
            {
                appControlData.Add("__K_RELOCATE_BELOW", "com.quavilor.tv.csfs");
            }
            else
            {
                appControlData.Add("__K_RELOCATE_BELOW", DB.PACKAGE_NAME);
            }

            AppLauncher.LaunchApp("org.tizen.smarthub-connection-test", appControlData, false);
        }

        /// <summary>
        /// Callback for the error popup's troubleshoot button; it opens the connection-test app.
        /// </summary>
        static void NetworkErrorPopupTroubleshootPressed()
        {
            FSLogger.Debug("[CobaNS]NetworkErrorPopupTroubleshootPressed , Launch TroubleShoot ");
            LaunchSmarthubConnectionTest();
        }

        /// <summary>
        /// Callback for the cancel button; it only logs.
        /// </summary>
        static void NetworkErrorPopupCancelPressed()
        {
            FSLogger.Debug("[CobaNS] NetworkErrorPopupCancelPressed  pressed, Ignore Cancel button");
        }

        /// <summary>
        /// Builds the troubleshoot and cancel buttons, in that order, and loads the popup strings.
        /// When FS_SUPPORT_SOLUTION reads 0, it first launches the configured package with
        /// entry_point set to settings. The message box is then handed to FSEventManager instead of
        /// being shown directly.
        /// </summary>
        public static void ShowNetworkErrorPopup()
        {
            FSLogger.Error("[CobaNS] ShowNetworkErrorPopup");
            List<Tizen.TV.Service.CoBA.BPI.MessageBox.Button> listButtons = new List<Tizen.TV.Service.CoBA.BPI.MessageBox.Button>();
            listButtons.Add(new Tizen.TV.Service.CoBA.BPI.MessageBox.Button(ResourceNetwork.Text(ResourceNetwork.TextType.TROUBLESHOOT),
                NetworkErrorPopupTroubleshootPressed));
            listButtons.Add(new Tizen.TV.Service.CoBA.BPI.MessageBox.Button(ResourceNetwork.Text(ResourceNetwork.TextType.CANCEL), 
                NetworkErrorPopupCancelPressed));//Just to fill so will not be used
            string title = ResourceSettingHelper.Text("TV_SID_FRAMETV_NETWORK_ERROR");
            string contents = ResourceSettingHelper.Text("TV_SID_CBJAN_UNABLE_CONNECT_NW_TROUBLESHOOT_CONNECTION");
            int fsupportsolution;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.FS_SUPPORT_SOLUTION, out fsupportsolution);
            if(fsupportsolution == 0)
            {
                Dictionary<string,string> dict = new Dictionary<string, string>();
                dict.Add("entry_point", "settings");
                string packageName;
                FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.FSCONFIG_SI_PACKAGE_NAME, out packageName);
                AppLauncher.LaunchApp(packageName, dict, false);
            }
            // The box is created and shown inside this callback, so when it appears depends on
            // when FSEventManager runs it at normal priority.
            FSEventManager.Send<FSEventManager.Object>((o) =>
            {
                Tizen.TV.Service.CoBA.BPI.MessageBox msgbox = new Tizen.TV.Service.CoBA.BPI.MessageBox("", contents, listButtons, 0, DimType.TRANSPARENT);
                msgbox.Show();
            }, null, FSEventManager.Priority.NORMAL);
        }

        public static bool IsNetworkItemInMenuEnable()
        {
            return bEnableNetworkMenuItem;
        }

        public static void SetNetworkMenuItemEnableStatus(bool bStatus)
        {
            bEnableNetworkMenuItem = bStatus;
        }

        /// <summary>
        /// A plain flag behind a getter and setter; nothing in this class reads it.
        /// </summary>
        private static bool bAPListClicked = false;
        public static bool IsAPListClicked()
        {
            return bAPListClicked;
        }

        public static void SetAPListClicked(bool bVal)
        {
            bAPListClicked = bVal;
        }

        /// <summary>
        /// Public and also wrapped by the accessors, so callers can write it either way. It starts
        /// empty.
        /// </summary>
        public static string s_ConnectingAP = "";
        public static void SetConnectingAP(string sAPName)
        {
            s_ConnectingAP = sAPName;
        }

        public static string GetConnectingAP()
        {
            return s_ConnectingAP;
        }

        /// <summary>
        /// A value of -1 means the feature value has not been read yet. After the first call it
        /// holds 0 or 1, so the system-info lookup runs at most once per process.
        /// </summary>
        private static int iWiFiOFFONSupported = -1; //ini Values: SetWiFiON_NOTSUPPORTED			= (-1), 	SetWiFiON_NOSUPPORTED		= ( 0), 	SetWiFiON_SUPPORTED			= ( 1)
        public static bool IsWiFiONSupported()
        {
            if(iWiFiOFFONSupported == -1)
            {
                var wifiSupported = Config.system_info.GetCustomBoolean("com.quavilor/featureconf/network.menuitem.wifi_support");
                if(wifiSupported == false)
                {
                    iWiFiOFFONSupported = 0;
                }
                else
                {
                    iWiFiOFFONSupported = 1;
                }
            }
            FSLogger.Error("[CobaNS] {bRet}");
            return (iWiFiOFFONSupported == 1);
        }
        /// <summary>
        /// Detaches the HID handler and drops both references if a disconnect is still pending, so
        /// a late state event after exit triggers no chip reset.
        /// </summary>
        public static void DeInitializeOnExit()
        {
            if(m_ConnectedSmartRC != null)
            {
                FSLogger.Error("Exit");
                m_ConnectedSmartRC.HidConnectionStateChanged -= SmartRCConnectionStateChangedCallback;
                m_ConnectedSmartRC = null;
                m_devBluetoothDevice = null;
            }
        }
        /// <summary>
        /// Hands the KPI string to the network daemon by writing it to a memory vconf command key;
        /// no reply is read.
        /// </summary>
        public static void SendKPIDataToNWDaemon(string strKPIData)
        {
            FSLogger.Error("[CobaNS]kpi=>{strKPIData}");
            Vconf.SetString("memory/menu/network/nw_daemon_command", strKPIData);
        }

        /// <summary>
        /// Returns true only when the status is Disconnected and no saved Wi-Fi profile exists. Any
        /// other status returns false without reading profiles.
        /// </summary>
        static bool IsNoSavedAP()
        {
            NSNetworkUtil.EStatus NETWORK_MODE_TYPE = NSNetworkUtil.CurrentNetworkStatus(false);
            FSLogger.Error("[CobaNS]Network Mode: " + NETWORK_MODE_TYPE.ToString());
            if (NETWORK_MODE_TYPE == NSNetworkUtil.EStatus.Disconnected)
            {
                List<string> savedAPList = NSNetworkUtil.GetSavedWifiProfileName();
                if (savedAPList.Count > 0) return false;
                else return true;
            }
            else return false;
        }

        /// <summary>
        /// Chooses layer class ids by network type. Wired gives setting and status layers, and
        /// Wireless with Wi-Fi off gives setting and Wi-Fi layers. Wireless, disconnected with no
        /// saved AP gives an empty list, and other Wireless states add the saved-AP layer. Any
        /// other type gives an empty list. Every branch returns true, so callers must check the
        /// array length.
        /// </summary>
        public static bool GetLayerDetails(out string[] items)
        {
            if(IsWiredNetwork()==true)
            {
                items = new string[]{CompSettingNetworkSettingLayer.CLASS_ID, CompSettingNetworkStatusLayer.CLASS_ID};
                return true;
            }
            else if(IsWirelessNetwork()==true)
            {
                bool bWiFiON = IsWiFiON();
                if(bWiFiON == false)
                {
                    FSLogger.Error("[CobaNS]IsDisconnected false");
                    items = new string[]{CompSettingNetworkSettingLayer.CLASS_ID, CompSettingWifiLayer.CLASS_ID};
                    return true;
                }
                if(IsNoSavedAP() == true)
                {
                    items  = new string[0];
                    return true;
                }
                else
                {
                    items = new string[]{CompSettingNetworkSettingLayer.CLASS_ID, CompSettingWifiLayer.CLASS_ID, CompSettingSavedAPLayer.CLASS_ID};
                    return true;
                }
            }
            else
            {
                items = new string[0];
                return true;
            }
        }
    }
}
