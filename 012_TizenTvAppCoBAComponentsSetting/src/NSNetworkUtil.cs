/*
 * Reports the device's network state as an EStatus value and reads the Wi-Fi profiles saved on the
 * device. CurrentNetworkStatus asks ConnectionManager for the active connection type and passes it
 * to EthernetStatus, CellularStatus or WiFiStatus. WiFiStatus further maps the access point's RSSI
 * level through WiFiLevel. The caller's flagOnline chooses between each "Connected" value and its
 * "NoAccess" twin. Saved profile names and frequencies are cached in static lists that reload only
 * while SavedWifiListUpdateRequired is set. The connected AP name is shared in m_strAPName, which
 * WiFiStatus, SetConnectedAPName and ReSetConnectedAPName write.
 */
using System;
using System.Diagnostics;
using System.Net.NetworkInformation;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Tizen.Network.Connection;
using Tizen.Network.WiFi;
using Tizen.Network.Bluetooth;
using Tizen.TV.Service.CoBA.Common;
using System.Linq;



// Terminologies
// CobaNS   -- Coba Network Setting
// AP       -- Access Point

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class NSNetworkUtil
    {
        /// <summary>
        /// Checking is returned only for connection types the switch in CurrentNetworkStatus does
        /// not handle; the Wifi values run from VeryWeak to VeryStrong in the same order as RSSI
        /// Level0 to Level4, once with internet access and once without.
        /// </summary>
        public enum EStatus
        {
            Checking,
            WireConnected,
            WireConnectedNoAccess,
            CellularConnected,
            CellularConnectedNoAccess,
            Disconnected,
            WifiVeryWeakConnected,
            WifiWeakConnected,
            WifiMediumConnected,
            WifiStrongConnected,
            WifiVeryStrongConnected,
            WifiNoSignal,
            WifiVeryWeakNoAccess,
            WifiWeakNoAccess,
            WifiMediumNoAccess,
            WifiStrongNoAccess,
            WifiVeryStrongNoAccess,
        };


        /// <summary>
        /// Returns the SSID of the connected access point; it returns an empty string when no AP is
        /// connected and when any exception is caught, so callers never get null.
        /// </summary>
        public static string GetConnectedAp()
        {
            FSLogger.Debug("[CobaNS]GetApName****");
            // GET AP SSID
            WiFiAP wifiAP = null;
            string apName = "";
            try
            {
                wifiAP = WiFiManager.GetConnectedAP();
                if (wifiAP == null)
                {
                    FSLogger.Debug("[CobaNS]GetConnectedAP can be null, means Disconnected");
                    return apName;
                }
                apName = wifiAP.NetworkInformation.Essid;
                FSLogger.Error("[cobaNS]ConnectionState: " + WiFiManager.ConnectionState + " /level: " + wifiAP.NetworkInformation.Rssi + " /ssid :" + apName);
            }
            catch (global::System.InvalidOperationException iex)
            {
                FSLogger.Debug("[CobaNS]InvalidOperationException means no signal: " + iex.Message);
            }
            catch (global::System.NotSupportedException nex)
            {
                FSLogger.Debug("[CobaNS] System Not Supported: " + nex.Message);
            }
            catch (Exception ex)
            {
                FSLogger.Exception(ex);
            }
            finally
            {
                // The finally block also runs after the early return for a null AP, where the
                // null-conditional makes the Dispose call do nothing.
                wifiAP?.Dispose();
                wifiAP = null;
            }
            FSLogger.Debug("[CobaNS]apName :: " + apName);
            return apName;
        }

        /// <summary>
        /// SavedWifiName and SavedAPFreqList are parallel lists: GetSavedWifiProfileName appends to
        /// both together, so index i in each describes the same saved profile.
        /// </summary>
        private static List<string> SavedWifiName = new List<string>();
        private static List<int> SavedAPFreqList = new List<int>();
        /// <summary>
        /// Starts as true so that the first call to GetSavedWifiProfileName loads the profiles.
        /// </summary>
        private static bool SavedWifiListUpdateRequired = true;
        /// <summary>
        /// Returns the cached frequency list without reloading it; it stays empty until
        /// GetSavedWifiProfileName has run. The same list object is returned each time, so a later
        /// reload clears and refills the instance a caller already holds.
        /// </summary>
        public static List<int> GetSavedWifiProfileFrequency()
        {
            return SavedAPFreqList;
        }

        /// <summary>
        /// Reloads the cached names and frequencies from GetWiFiSaveProfile only when a refresh was
        /// requested; otherwise it returns the cache unchanged.
        /// </summary>
        public static List<string> GetSavedWifiProfileName()
        {
            if (SavedWifiListUpdateRequired)
            {
                IEnumerable<WiFiConfiguration> savedWifiList = null;
                // The flag is cleared before the load, so a failed load is not retried on the next
                // call; only SavedWifiRefreshRequired(true) triggers another attempt.
                SavedWifiListUpdateRequired = false;
                try
                {
                    savedWifiList = GetWiFiSaveProfile();
                    if (savedWifiList != null)
                    {
                        FSLogger.Info($"[CobaNS]Saved Wifi AP Count== {savedWifiList.Count()}");
                    }
                    // Both lists are cleared even when the query returned null, so a failed query
                    // leaves them empty rather than holding old entries.
                    SavedWifiName.Clear();
                    SavedAPFreqList.Clear();
                    if (savedWifiList != null && savedWifiList.Count() > 0)
                    {
                        FSLogger.Info("[CobaNS]**************Saved Wifi AP Start Count**************");
                        for (int i = 0; i < savedWifiList.Count(); i++)
                        {
                            var tempwifiSaveProfile = savedWifiList.ElementAt(i).Name;
                            // Profiles are de-duplicated by name and the first one wins; for
                            // example, saved ("Home", 2412) then ("Home", 5180) give names
                            // ["Home"] and frequencies [2412].
                            bool isEntryContains = SavedWifiName.Contains(tempwifiSaveProfile);
                            if (isEntryContains == false)
                            {
                                SavedWifiName.Add(tempwifiSaveProfile);
                                var tempfrequency = savedWifiList.ElementAt(i).Frequency;
                                SavedAPFreqList.Add(tempfrequency);
                                FSLogger.Error($"[CobaNS] Saved AP Name  : {tempwifiSaveProfile} savbe freq {tempfrequency}");
                            }
                        }
                        FSLogger.Info("[CobaNS]**************Saved Wifi AP End**************");
                    }
                    else
                    {
                        FSLogger.Info("[CobaNS]**************Saved Wifi AP 0 **************");
                    }
                }
                catch (Exception iex)
                {
                    FSLogger.Info("[CobaNS] Exception caught: " + iex.Message);
                }

            }
            // Returns the live cached list, not a copy.
            return SavedWifiName;
        }
        /// <summary>
        /// Pass true after saved profiles change, so the next GetSavedWifiProfileName call reloads
        /// them.
        /// </summary>
        public static void SavedWifiRefreshRequired(bool val)
        {
            SavedWifiListUpdateRequired = val;
        }

        /// <summary>
        /// Returns the Wi-Fi configurations from WiFiManager, or null when any exception is caught.
        /// </summary>
        public static IEnumerable<WiFiConfiguration> GetWiFiSaveProfile()
        {
            IEnumerable<WiFiConfiguration> wifis = null;

            try
            {
                wifis = WiFiManager.GetWiFiConfigurations();
                // If the manager returned null, this Count() call throws. The general catch
                // handles it, and the method returns null.
                FSLogger.Info($"[CobaNS] WiFiConfiguration  : {wifis.Count()}");
                return wifis;
            }
            catch (global::System.InvalidOperationException iex)
            {
                FSLogger.Info("[CobaNS]InvalidOperationException means no signal: " + iex.Message);
            }
            catch (global::System.NotSupportedException nex)
            {
                FSLogger.Info("[CobaNS] System Not Supported: " + nex.Message);
            }
            catch (Exception ex)
            {
                FSLogger.Info("[CobaNS] Exception caught: " + ex.Message);
            }
            return wifis;
        }

        /// <summary>
        /// flagOnline is supplied by the caller; this method does not test internet reachability,
        /// it only uses the flag to choose the Connected or NoAccess variant.
        /// </summary>
        public static EStatus CurrentNetworkStatus(bool flagOnline)
        {
            ConnectionType connectionType = ConnectionType.Disconnected;
            ConnectionState connectionState = ConnectionState.Disconnected;
            try
            {
                ConnectionItem ci = ConnectionManager.CurrentConnection;
                connectionType = ci.Type;
                // The connection state is read only for ethernet and cellular; the Wi-Fi path
                // queries WiFiManager itself. If reading CurrentConnection throws, connectionType
                // stays Disconnected and the result is EStatus.Disconnected.
                if (connectionType == ConnectionType.Ethernet || connectionType == ConnectionType.Cellular)  // ethernet or cellular.
                    connectionState = ci.State;
            }
            catch (Exception ex)
            {
                FSLogger.Exception(ex);
            }
            FSLogger.Error($"[CobaNS] connectionType: {connectionType}, connectionState: {connectionState} , flagOnline: {flagOnline}");

            switch (connectionType)
            {
                case ConnectionType.Ethernet: return EthernetStatus(connectionState, flagOnline);
                case ConnectionType.Cellular: return CellularStatus(connectionState, flagOnline);
                case ConnectionType.WiFi: return WiFiStatus(flagOnline);
                case ConnectionType.Disconnected: return EStatus.Disconnected;
                // Any other connection type reports Checking.
                default: return EStatus.Checking;
            }
        }

        /// <summary>
        /// Name of the connected access point, shared by WiFiStatus and the Set, ReSet and Get AP
        /// name methods; it is empty when no AP is known.
        /// </summary>
        private static string m_strAPName;

        /// <summary>
        /// Returns true only when a current connection exists and its state is Connected; a null
        /// connection, any other state, or any exception gives false.
        /// </summary>
        public static bool FlagNetworkConnected()
        {
            FSLogger.Error("[CobaNS]FlagNetworkConnected");
            try
            {
                ConnectionItem ci = ConnectionManager.CurrentConnection;

                if (ci != null)
                {
                    FSLogger.Error($"[CobaNS] connectionState: {ci.State}");
                    if (ci.State == ConnectionState.Connected)
                    {
                        return true;
                    }
                }
            }
            catch (global::System.InvalidOperationException iex)
            {
                FSLogger.Error("[CobaNS]InvalidOperationException means no signal: " + iex.Message);
                return false;
            }
            catch (global::System.NotSupportedException nex)
            {
                FSLogger.Error("[CobaNS] System Not Supported: " + nex.Message);
                return false;
            }
            catch (Exception ex)
            {
                FSLogger.Exception(ex);
                return false;
            }
            return false;
        }



        /// <summary>
        /// Any ethernet state other than Connected is reported as Disconnected; when Connected,
        /// flagOnline picks WireConnected or WireConnectedNoAccess.
        /// </summary>
        private static EStatus EthernetStatus(ConnectionState connectionState, bool flagOnline)
        {
            if (connectionState == ConnectionState.Connected)   // is cable connected?
            {
                if (flagOnline)
                    return EStatus.WireConnected;
                else
                    return EStatus.WireConnectedNoAccess;
            }
            else
            {
                return EStatus.Disconnected;
            }
        }

        /// <summary>
        /// Mirrors EthernetStatus for cellular: Connected plus flagOnline gives CellularConnected,
        /// Connected alone gives CellularConnectedNoAccess, and any other state gives Disconnected.
        /// </summary>
        private static EStatus CellularStatus(ConnectionState connectionState, bool flagOnline)
        {
            if (connectionState == ConnectionState.Connected)
            {
                if (flagOnline)
                    return EStatus.CellularConnected;
                else
                    return EStatus.CellularConnectedNoAccess;
            }
            else
            {
                return EStatus.Disconnected;
            }
        }

        /// <summary>
        /// m_strAPName is reset first, so it stays empty whenever no AP is found or an exception
        /// occurs. Every failure path, including an exception thrown by WiFiLevel for an unknown
        /// RSSI level, ends in WifiNoSignal.
        /// </summary>
        public static EStatus WiFiStatus(bool flagOnline)
        {
            // GET AP SSID
            WiFiAP wifiAP = null;
            m_strAPName = "";
            try
            {
                wifiAP = WiFiManager.GetConnectedAP();
                if (wifiAP == null)
                {
                    FSLogger.Debug("[CobaNS]GetConnectedAP can be null, means Disconnected");
                    return EStatus.WifiNoSignal;
                }
                m_strAPName = wifiAP.NetworkInformation.Essid;
                FSLogger.Error("[cobaNS]ConnectionState: " + WiFiManager.ConnectionState + " /level: " + wifiAP.NetworkInformation.Rssi);

                // Only an explicit Disconnected state gives WifiNoSignal; every other state,
                // including intermediate ones, is rated by the AP's signal level.
                switch (WiFiManager.ConnectionState)   //is WIFI connected?
                {
                    case WiFiConnectionState.Disconnected: return EStatus.WifiNoSignal;
                    case WiFiConnectionState.Connected: return WiFiLevel(wifiAP.NetworkInformation.RssiLevel, flagOnline);

                    default: return WiFiLevel(wifiAP.NetworkInformation.RssiLevel, flagOnline);
                }
            }
            catch (global::System.InvalidOperationException iex)
            {
                FSLogger.Debug("[CobaNS]InvalidOperationException means no signal: " + iex.Message);
            }
            catch (global::System.NotSupportedException nex)
            {
                FSLogger.Debug("[CobaNS] System Not Supported: " + nex.Message);
            }
            catch (Exception ex)
            {
                FSLogger.Exception(ex);
            }
            finally
            {
                wifiAP?.Dispose();
                wifiAP = null;
            }

            return EStatus.WifiNoSignal;
        }

        /// <summary>
        /// Maps RSSI Level0 to Level4 onto the VeryWeak to VeryStrong values; for example, Level2
        /// with flagOnline false gives WifiMediumNoAccess. Any other level throws.
        /// </summary>
        private static EStatus WiFiLevel(WiFiRssiLevel rssiLevel, bool flagOnline)
        {
            switch (rssiLevel)
            {
                case WiFiRssiLevel.Level0:
                    if (flagOnline)
                        return EStatus.WifiVeryWeakConnected;
                    else
                        return EStatus.WifiVeryWeakNoAccess;
                case WiFiRssiLevel.Level1:
                    if (flagOnline)
                        return EStatus.WifiWeakConnected;
                    else
                        return EStatus.WifiWeakNoAccess;
                case WiFiRssiLevel.Level2:
                    if (flagOnline)
                        return EStatus.WifiMediumConnected;
                    else
                        return EStatus.WifiMediumNoAccess;
                case WiFiRssiLevel.Level3:
                    if (flagOnline)
                        return EStatus.WifiStrongConnected;
                    else
                        return EStatus.WifiStrongNoAccess;
                case WiFiRssiLevel.Level4:
                    if (flagOnline)
                        return EStatus.WifiVeryStrongConnected;
                    else
                        return EStatus.WifiVeryStrongNoAccess;

                default: throw new Exception($"Invalid  RssiLevel: {rssiLevel}");
            }
        }

        /// <summary>
        /// Refreshes the cached AP name from GetConnectedAp without computing a status; it stores
        /// an empty string when no AP is connected.
        /// </summary>
        public static void SetConnectedAPName()
        {
            m_strAPName = NSNetworkUtil.GetConnectedAp();
        }
        /// <summary>
        /// Clears the cached AP name, so GetConnectedAPName returns an empty string until the next
        /// refresh.
        /// </summary>
        public static void ReSetConnectedAPName()
        {
            m_strAPName = "";
        }
        /// <summary>
        /// Returns whatever the last WiFiStatus, SetConnectedAPName or ReSetConnectedAPName call
        /// stored; it does not query the device itself.
        /// </summary>
        public static string GetConnectedAPName()
        {
            return m_strAPName;
        }
        /// <summary>
        /// Reads the current Wi-Fi power state and sets the opposite one.
        /// </summary>
        static public void ToggleWifi()
        {
            NetworkCommon.SetWiFiON(!NetworkCommon.IsWiFiON());
        }

    }

}
