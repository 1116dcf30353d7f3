using System;
using System.Runtime.InteropServices;
using Network.Settings.CSApi;

/// <summary>
/// Bindings and types of the native network settings library (Wi-Fi, wired, cellular). Int results
/// are 1 for success and 0 for failure (Common.API_SUCCESS / API_FAIL). Every string list comes back
/// as a NULL-terminated array of strings that the caller releases with Interop_ReleaseStringPtrList;
/// the strings of a struct filled through an out parameter come back in that list, not in the struct.
/// </summary>
namespace Interop_LIB
{
    internal static class Libraries
    {
        public const string NetworkSettings = "libcs-network-settings.so";
    }

    /// <summary>Kind of link a configuration handle is for.</summary>
    public enum NetworkType
    {
        NETWORK_TYPE_NONE = 0,
        NETWORK_TYPE_WIRED = 1,
        NETWORK_TYPE_WIRELESS = 2,
        NETWORK_TYPE_CELLULAR = 3,
        NETWORK_TYPE_WIFIIPV6 = 4,
        NETWORK_TYPE_WIREDIPV6 = 5,
    }

    /// <summary>Status the library reports to the callback given at initialization.</summary>
    public enum network_callbacks_t
    {
        NETWORK_LIB_INITIALIZED = 0,
        NETWORK_WIFI_SCAN_DONE = 1,
        NETWORK_WIFI_CONNECTED = 2,
        NETWORK_WIFI_DISCONNECTED = 3,
    }

    /// <summary>How an address (or DNS) is configured.</summary>
    public enum IpMode
    {
        IP_MODE_DHCP = 0,
        IP_MODE_MANUAL = 1,
        IP_MODE_AUTO = 2,
    }

    /// <summary>Wi-Fi interface a connection uses.</summary>
    public enum eWlanInterface
    {
        WLAN_INTERFACE_INTERNAL = 0,
        WLAN_INTERFACE_EXTERNAL = 1,
    }

    /// <summary>Last error of the library.</summary>
    public enum MW_CAPI_ERROR
    {
        E_SUCCESS = 0,
        E_FAIL = 1,
        E_INVALID_PARAM = 2,
        E_INVALID_MAC = 3,
        E_NOT_CONNECTED = 4,
        E_WRONG_PASSWORD = 5,
        E_NOT_FOUND = 6,
    }

    /// <summary>802.11 protocol of the Wi-Fi device.</summary>
    public enum eProtocolType
    {
        A = 0,
        B = 1,
        G = 2,
        N = 3,
        AC = 4,
        AX = 5,
    }

    /// <summary>IP settings of a link (IPv4, or IPv6 with up to four addresses).</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct NetworkConfigInfo
    {
        public IpMode NetworkIPConfigureMode;
        public IpMode NetworkDNSConfigureMode;
        public int IPCount;
        [MarshalAs(UnmanagedType.LPStr)] public string strIP;
        [MarshalAs(UnmanagedType.LPStr)] public string strGateway;
        [MarshalAs(UnmanagedType.LPStr)] public string strSubnetMask;
        [MarshalAs(UnmanagedType.LPStr)] public string strDNS;
        [MarshalAs(UnmanagedType.LPStr)] public string strDNSSecond;
        [MarshalAs(UnmanagedType.LPStr)] public string strMacAdd;
        [MarshalAs(UnmanagedType.LPStr)] public string strIP1;
        [MarshalAs(UnmanagedType.LPStr)] public string strIP2;
        [MarshalAs(UnmanagedType.LPStr)] public string strIP3;
    }

    /// <summary>Cellular link details.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct CellularNetworkConfigInfo
    {
        public int network_strength;
        [MarshalAs(UnmanagedType.LPStr)] public string device_name;
        [MarshalAs(UnmanagedType.LPStr)] public string vendor_name;
        [MarshalAs(UnmanagedType.LPStr)] public string network_name;
        [MarshalAs(UnmanagedType.LPStr)] public string cell_nw_type;
        [MarshalAs(UnmanagedType.LPStr)] public string roaming_status;
        [MarshalAs(UnmanagedType.LPStr)] public string imei_number;
    }

    /// <summary>Manual IP settings kept for an AP.</summary>
    public struct wifi_configuration
    {
        public string ip;
        public string gateway;
        public string dns;
        public string netmask_len;
        public string name;
    }

    /// <summary>SIM lock state.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct SIMLockInfo
    {
        public int m_retryCount;
        public int m_lockType;
        public int m_lockStatus;
        public int m_Attempt;
    }

    internal static class NetworkLibIntrop
    {
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void networklibCB(network_callbacks_t status);

        [DllImport(Libraries.NetworkSettings)] internal static extern void Interop_InitializeNetworkLib(networklibCB cb);
        [DllImport(Libraries.NetworkSettings)] internal static extern void Interop_DeinitializeNetworkLib();
        [DllImport(Libraries.NetworkSettings)] internal static extern IntPtr Interop_GetNetworkConfigPtr(NetworkType netType);
        [DllImport(Libraries.NetworkSettings)] internal static extern int Interop_GetWifiConnectionState();
        [DllImport(Libraries.NetworkSettings)] [return: MarshalAs(UnmanagedType.U1)] internal static extern bool Interop_IsWifiMacValid();
        [DllImport(Libraries.NetworkSettings)] [return: MarshalAs(UnmanagedType.U1)] internal static extern bool Interop_IsWiFi6EFreq(int freq);
        [DllImport(Libraries.NetworkSettings)] internal static extern int Interop_GetWiFiEnabled();
        [DllImport(Libraries.NetworkSettings)] internal static extern void Interop_SetWiFiEnabled(int val);
        [DllImport(Libraries.NetworkSettings)] internal static extern eProtocolType Interop_GetWiFiProtocol();
        [DllImport(Libraries.NetworkSettings)] internal static extern void Interop_ReleaseStringPtrList(IntPtr list);
    }

    internal static class WiFiNetSetInterop
    {
        [DllImport(Libraries.NetworkSettings)] [return: MarshalAs(UnmanagedType.U1)] internal static extern bool Interop_GetIsPasswdRequired(string bssid);
        [DllImport(Libraries.NetworkSettings)] [return: MarshalAs(UnmanagedType.U1)] internal static extern bool Interop_GetIsSecureAP(string bssid);
        [DllImport(Libraries.NetworkSettings)] internal static extern int Interop_InitNetworkWifi();
        [DllImport(Libraries.NetworkSettings)] internal static extern int Interop_ScanWifi();
        [DllImport(Libraries.NetworkSettings)] internal static extern IntPtr Interop_GetWifiList([MarshalAs(UnmanagedType.U1)] bool param);
        [DllImport(Libraries.NetworkSettings)] internal static extern IntPtr Interop_GetWifiData(string bssid, out WIFIData ap);
        [DllImport(Libraries.NetworkSettings)] internal static extern IntPtr Interop_IPManualConfigDetailsWifi(string bssid);
        [DllImport(Libraries.NetworkSettings)] internal static extern IntPtr Interop_GetConnectedAPDetailsWifi(out WIFIData ap);
        [DllImport(Libraries.NetworkSettings)] internal static extern int Interop_SetNetworkParametersWifi(string bssid, string pass);
        [DllImport(Libraries.NetworkSettings)] internal static extern int Interop_SetNetworkParametersWifiManual(string ssid, string pass, int authtype);
        [DllImport(Libraries.NetworkSettings)] internal static extern int Interop_ConnectWireless();
        [DllImport(Libraries.NetworkSettings)] [return: MarshalAs(UnmanagedType.U1)] internal static extern bool Interop_IsMultiProfileSupportedWifi();
        [DllImport(Libraries.NetworkSettings)] internal static extern IntPtr Interop_GetSavedWiFiProfileWifi();
        [DllImport(Libraries.NetworkSettings)] internal static extern IntPtr Interop_GetSavedAPData(string bssid, out WIFIData ap);
        [DllImport(Libraries.NetworkSettings)] internal static extern void Interop_DeleteWifiProfilesWifi(string[] bssids, int count);
        [DllImport(Libraries.NetworkSettings)] internal static extern int Interop_GetSignalStrengthOfConnectedAPWifi();
        [DllImport(Libraries.NetworkSettings)] [return: MarshalAs(UnmanagedType.U1)] internal static extern bool Interop_IsOpenConnectedAPWifi();
        [DllImport(Libraries.NetworkSettings)] internal static extern void Interop_ConnectInternalWifi();
        [DllImport(Libraries.NetworkSettings)] internal static extern void Interop_ConnectEAPWifi();
        [DllImport(Libraries.NetworkSettings)] internal static extern void Interop_CheckGatewayWifi();
        [DllImport(Libraries.NetworkSettings)] internal static extern void Interop_ConnectManualWifi();
        [DllImport(Libraries.NetworkSettings)] internal static extern int Interop_CheckInternetStatusWifi();
        [DllImport(Libraries.NetworkSettings)] internal static extern void Interop_DisconnectWifi(string bssid);
        [DllImport(Libraries.NetworkSettings)] internal static extern void Interop_Disconnect_Wifi();
        [DllImport(Libraries.NetworkSettings)] internal static extern void Interop_StopScanWifi();
        [DllImport(Libraries.NetworkSettings)] internal static extern void Interop_SetScanChannelFreqWifi(int freq);
        [DllImport(Libraries.NetworkSettings)] internal static extern MW_CAPI_ERROR Interop_GetLastErrorWifi();
        [DllImport(Libraries.NetworkSettings)] [return: MarshalAs(UnmanagedType.U1)] internal static extern bool Interop_IsValidSecurityKeyWifi();
        [DllImport(Libraries.NetworkSettings)] internal static extern void Interop_ConnectWPSWifi();
        [DllImport(Libraries.NetworkSettings)] internal static extern void Interop_PushWPSButtonWifi();
        [DllImport(Libraries.NetworkSettings)] internal static extern void Interop_CancelWPSButtonWifi();
        [DllImport(Libraries.NetworkSettings)] internal static extern void Interop_ConnectWPSPinWifi(string pin);
        [DllImport(Libraries.NetworkSettings)] internal static extern MW_CAPI_ERROR Interop_Is5GhzSimilarAPExistWifi();
        [DllImport(Libraries.NetworkSettings)] [return: MarshalAs(UnmanagedType.U1)] internal static extern bool Interop_IsEasySetupConnectionWifi();
        [DllImport(Libraries.NetworkSettings)] [return: MarshalAs(UnmanagedType.U1)] internal static extern bool Interop_IsScanResultAvailableWifi();
        [DllImport(Libraries.NetworkSettings)] [return: MarshalAs(UnmanagedType.U1)] internal static extern bool Interop_IsScanInProgressWifi();
        [DllImport(Libraries.NetworkSettings)] [return: MarshalAs(UnmanagedType.U1)] internal static extern bool Interop_IsApConnectedWifi(string bssid, int security, [MarshalAs(UnmanagedType.U1)] in bool is_wep_case, int freq);
        [DllImport(Libraries.NetworkSettings)] [return: MarshalAs(UnmanagedType.U1)] internal static extern bool Interop_IsAnyFavoriteApWifi();
        [DllImport(Libraries.NetworkSettings)] [return: MarshalAs(UnmanagedType.U1)] internal static extern bool Interop_IsConnectedWifiApWifi();
        [DllImport(Libraries.NetworkSettings)] internal static extern void Interop_SetOptimizationsWifi([MarshalAs(UnmanagedType.U1)] bool on);
        [DllImport(Libraries.NetworkSettings)] internal static extern void Interop_SetConnectionStateCallbackWifi();
        [DllImport(Libraries.NetworkSettings)] internal static extern void Interop_UnSetConnectionStateCallbackWifi();
    }

    internal static class CellularNetSetInterop
    {
        [DllImport(Libraries.NetworkSettings)] internal static extern void Interop_ConnectCellular();
        [DllImport(Libraries.NetworkSettings)] internal static extern void Interop_CheckNetworkStatusCellular();
        [DllImport(Libraries.NetworkSettings)] internal static extern void Interop_CheckInternetStatusCellular();
        [DllImport(Libraries.NetworkSettings)] internal static extern void Interop_DisconnectCellular();
        [DllImport(Libraries.NetworkSettings)] internal static extern MW_CAPI_ERROR Interop_GetLastErrorCellular();
        [DllImport(Libraries.NetworkSettings)] internal static extern void Interop_GetSimLockInfoCellular(out SIMLockInfo info);
    }

    internal static class ConfigWifiIntrops
    {
        [DllImport(Libraries.NetworkSettings)] internal static extern IntPtr Interop_GetNetworkConfigInfoWIFI(IntPtr handle, out NetworkConfigInfo info);
        [DllImport(Libraries.NetworkSettings)] internal static extern void Interop_SetNetworkConfigInfoWIFI(IntPtr handle, in NetworkConfigInfo info);
        [DllImport(Libraries.NetworkSettings)] internal static extern IpMode Interop_GetIPModeWIFI(IntPtr handle);
        [DllImport(Libraries.NetworkSettings)] internal static extern void Interop_SetWiFiParametersWIFI(IntPtr handle, string bssid, int security, eWlanInterface iface);
    }

    internal static class ConfigWiredIntrops
    {
        [DllImport(Libraries.NetworkSettings)] internal static extern IntPtr Interop_GetNetworkConfigInfoWIRED(IntPtr handle, out NetworkConfigInfo info);
        /// <summary>The same native setter as Wi-Fi: the handle says which link it is for.</summary>
        [DllImport(Libraries.NetworkSettings)] internal static extern void Interop_SetNetworkConfigInfoWIFI(IntPtr handle, in NetworkConfigInfo info);
        [DllImport(Libraries.NetworkSettings)] internal static extern IpMode Interop_GetIPModeWIRED(IntPtr handle);
    }

    internal static class ConfigWiredIPv6Introps
    {
        [DllImport(Libraries.NetworkSettings)] internal static extern IntPtr Interop_GetNetworkConfigInfoWiredIPV6(IntPtr handle, out NetworkConfigInfo info);
        [DllImport(Libraries.NetworkSettings)] internal static extern IpMode Interop_GetIPModeWiredIPV6(IntPtr handle);
        [DllImport(Libraries.NetworkSettings)] [return: MarshalAs(UnmanagedType.U1)] internal static extern bool Interop_IsIPV6SupportedWiredIPV6(IntPtr handle);
    }

    internal static class ConfigWirelessIPv6Introps
    {
        [DllImport(Libraries.NetworkSettings)] internal static extern IntPtr Interop_GetNetworkConfigInfoWirelessIPV6(IntPtr handle, out NetworkConfigInfo info);
        [DllImport(Libraries.NetworkSettings)] internal static extern IpMode Interop_GetIPModeWirelessIPV6(IntPtr handle);
        [DllImport(Libraries.NetworkSettings)] [return: MarshalAs(UnmanagedType.U1)] internal static extern bool Interop_IsIPV6SupportedWirelessIPV6(IntPtr handle);
    }

    internal static class ConfigCellularIntrops
    {
        [DllImport(Libraries.NetworkSettings)] internal static extern IntPtr Interop_GetNetworkConfigInfoCellular(IntPtr handle, out CellularNetworkConfigInfo info);
    }
}
