/*
 * Wraps each Wi-Fi operation of the native WiFiNetSetInterop layer in a static method, and adds
 * logging and marshalling of strings to managed types. Each method follows the same path. It logs
 * entry through Common.ENTER, makes one native call, logs the result, logs exit through
 * Common.EXIT and returns the native value unchanged. If an exception is thrown, it is logged and
 * rethrown, and in that case EXIT is never logged. The list readers take a native list of strings,
 * convert it with Common.MarshalListToManaged, and free it with
 * NetworkLibIntrop.Interop_ReleaseStringPtrList. The class holds no fields, so nothing here
 * enforces an order between calls.
 */
using System;
using System.Collections.Generic;//to use string names
using Tizen.Messaging.Push;
using Interop_LIB;


namespace Network.Settings.CSApi
{
    /// <summary>
    /// The class has no fields, and every member apart from the constructor and finalizer is
    /// static. Creating an instance only writes the two log lines below, and callers can use every
    /// method without one.
    /// </summary>
    public class CsWifiNetSettings
    {
        /// <summary>
        /// This only logs creation, because no per-instance state exists that could need setting
        /// up.
        /// </summary>
        public CsWifiNetSettings()
        {
            Tizen.Log.Info(Common.LOGTAG, "[+] CSnetworkSettings ");
        }

        /// <summary>
        /// This runs when the garbage collector finalises an instance, so the runtime decides when
        /// the line appears. It can be long after the object was last used.
        /// </summary>
        ~CsWifiNetSettings()
        {
            Tizen.Log.Info(Common.LOGTAG, "[-] CSnetworkSettings");
        }

         /// <summary>
         /// Writes "name returned [value]" at Info level. Since retVal is boxed to object, any type
         /// works and its ToString supplies the text. For example, InitNetworkWifi returning 0 logs
         /// "InitNetworkWifi returned [0]", and a null retVal interpolates as an empty string and
         /// gives "[]".
         /// </summary>
         internal static void ReturnValue(string apiName, object retVal)
        {
            Tizen.Log.Info(Common.LOGTAG, $"{apiName} returned [{retVal}]");
        }

        /// <summary>
        /// Returns the native initialisation code exactly as received. No value is treated here as
        /// success or failure, so the caller must interpret it.
        /// </summary>
        public static int InitNetworkWifi()
        {
            Common.ENTER();
            // A failure in the native call or in logging is logged with its full text and
            // rethrown, so callers still see it. Common.EXIT is skipped on that path, and every
            // later method follows the same pattern.
            try
            {
                int res = WiFiNetSetInterop.Interop_InitNetworkWifi();
                ReturnValue("InitNetworkWifi", res);
                Common.EXIT();
                return res;
            }
            catch (Exception e)
            {
                Tizen.Log.Error(Common.LOGTAG, "InitNetworkWifi Exception : " + e);
                throw e;
            }


        }


        /// <summary>
        /// Starts a scan through the native layer and returns its integer code unchanged. No scan
        /// results are read in this method.
        /// </summary>
        public static int ScanWifi()
        {
            Common.ENTER();
            try
            {
                int res = WiFiNetSetInterop.Interop_ScanWifi();
                Tizen.Log.Info(Common.LOGTAG, $"ScanWifi returned : {res}");
                Common.EXIT();
                return res;
            }
            catch (Exception e)
            {
                Tizen.Log.Error(Common.LOGTAG, "ScanWifi Exception : " + e);
                throw e;
            }


        }

        /// <summary>
        /// Builds the AP list in two stages. The native side first returns a list of BSSIDs, and
        /// then each BSSID is queried for its details. param goes straight to the first native call
        /// and affects nothing else here. For example, three BSSIDs lead to three
        /// Interop_GetWifiData calls and a three-element list in the same order.
        /// </summary>
        public static List<WIFIData> GetWifiList(bool param)
        {
            Common.ENTER();
            List<WIFIData> WifiList = new List<WIFIData>();
            // Both lists start empty, so when the native list can't be fetched the loop below does
            // nothing and an empty list is returned.
            List<string> bssidList = new List<string>();

            try
            {

                IntPtr bssids = WiFiNetSetInterop.Interop_GetWifiList(param);

                if (bssids != IntPtr.Zero)
                {
                    // The managed list is built by reading through bssids, so this conversion has
                    // to happen before the release below.
                    bssidList =  Common.MarshalListToManaged(bssids);
                    Tizen.Log.Info(Common.LOGTAG, $"Got Bssid List of Length : {bssidList.Count}");
                    // Call to release the manual memory allocation
                    Tizen.Log.Info(Common.LOGTAG, $"Releasing Scan List");
                    // Frees the native BSSID list once. After this point only the managed
                    // bssidList is used.
                    NetworkLibIntrop.Interop_ReleaseStringPtrList(bssids);
                }
                else
                {
                    // This case is only logged and is not raised as an exception. The method
                    // carries on with an empty bssidList and returns an empty list.
                    Tizen.Log.Error(Common.LOGTAG, $"Failed to retrieve the list of strings.");
                }


                foreach (var bssid in bssidList)
                {
                    Tizen.Log.Info(Common.LOGTAG, "Getting element for bssid : " + bssid);
                    // The native call fills ap through out, and it also returns a separate string
                    // list that supplies the fields held as strings in managed code.
                    IntPtr resultptr = WiFiNetSetInterop.Interop_GetWifiData(bssid, out WIFIData ap);
                    List<string> ap_name = Common.MarshalListToManaged(resultptr);
                    // The BSSID comes from the loop key rather than the native strings. The detail
                    // list must hold at least two strings, with index 0 the AP name and index 1
                    // the passphrase. A shorter list throws ArgumentOutOfRangeException, which the
                    // catch logs and rethrows.
                    ap.m_BSSID = bssid;
                    ap.m_APName = ap_name[0];
                    ap.m_PassphraseStr = ap_name[1];
                    Tizen.Log.Info(Common.LOGTAG, "Releasing Strins values");
                    // Released only after both string fields have been set from the list built
                    // from resultptr.
                    NetworkLibIntrop.Interop_ReleaseStringPtrList(resultptr);
                    // Each entry is added after its strings are set, so every entry carries the
                    // BSSID it was queried with.
                    WifiList.Add(ap);
                }


            }
            catch (Exception e)
            {
                Tizen.Log.Error(Common.LOGTAG, "GetWifiList Exception :" + e);
                throw e;
            }

            // Reached only when no exception escaped, so the count equals the number of BSSIDs the
            // first native call returned.
            Tizen.Log.Info(Common.LOGTAG, $"Returning wifi List of Length : {WifiList.Count}");
            Common.EXIT();
            return WifiList;
        }

        /// <summary>
        /// Fetches the manual IP settings for one BSSID as a native string list and spreads them
        /// into classPtr. The list must hold at least four strings, in the order IP, gateway, DNS
        /// and netmask length. Fewer strings throw ArgumentOutOfRangeException, which is logged and
        /// rethrown.
        /// </summary>
        public static void IPManualConfigDetailsWifi(out wifi_configuration classPtr, string bssid)
        {
            Common.ENTER();

            try
            {
                IntPtr resultptr = WiFiNetSetInterop.Interop_IPManualConfigDetailsWifi(bssid);
                List<string> ss = Common.MarshalListToManaged(resultptr);
                classPtr.ip = ss[0];
                classPtr.gateway = ss[1];
                classPtr.dns = ss[2];
                // The netmask length is stored as the received string and is not parsed into a
                // number.
                classPtr.netmask_len = ss[3];
                // name is set to the fixed text "dummy" and is not taken from the native list.
                classPtr.name = "dummy";

                Tizen.Log.Info(Common.LOGTAG, "Releasing String values");
                // The list is freed after all four fields have been read from it.
                NetworkLibIntrop.Interop_ReleaseStringPtrList(resultptr);

                Common.EXIT();

            }
            catch (Exception e)
            {
                Tizen.Log.Error(Common.LOGTAG, "IPManualConfigDetailsWifi exception : " + e);
                throw e;
            }
        }

        /// <summary>
        /// Reads the connected AP in two parts. The native call fills classPtr through out, and it
        /// also returns a string list in the order name, BSSID, passphrase. This order differs from
        /// GetWifiList, where index 1 is the passphrase.
        /// </summary>
        public static void GetConnectedAPDetailsWifi(out WIFIData classPtr)
        {
            Common.ENTER();

            try
            {
                IntPtr resultptr = WiFiNetSetInterop.Interop_GetConnectedAPDetailsWifi(out classPtr);
                List<string> ap_details = Common.MarshalListToManaged(resultptr);
                classPtr.m_APName = ap_details[0];
                classPtr.m_BSSID = ap_details[1];
                classPtr.m_PassphraseStr = ap_details[2];

                Tizen.Log.Info(Common.LOGTAG, "Releasing String values");
                // Freed after the three string fields are assigned from it. A list with fewer than
                // three strings throws before this point.
                NetworkLibIntrop.Interop_ReleaseStringPtrList(resultptr);

                Common.EXIT();

            }
            catch (Exception e)
            {
                Tizen.Log.Error(Common.LOGTAG, "GetConnectedAPDetailsWifi exception : " + e);
                throw e;
            }
        }

        /// <summary>
        /// Forwards a BSSID and a passphrase to the native layer and returns its integer code
        /// unchanged. Neither argument is validated here.
        /// </summary>
        public static int SetNetworkParametersWifi(string bssid, string pass)
        {
            Common.ENTER();

            try
            {
                int res = WiFiNetSetInterop.Interop_SetNetworkParametersWifi(bssid, pass);
                Tizen.Log.Info(Common.LOGTAG, "SetNetworkParametersWifi returned : " + res);
                Common.EXIT();
                return res;
            }
            catch (Exception e)
            {
                Tizen.Log.Error(Common.LOGTAG, "SetNetworkParametersWifi exception : " + e);
                throw e;
            }

        }



        /// <summary>
        /// Works like SetNetworkParametersWifi but is keyed by SSID, and it forwards authtype as a
        /// raw integer without checking its range. Its log lines use the SetNetworkParametersWifi
        /// label, so in the log its entries look the same as those of that method.
        /// </summary>
        public static int SetNetworkParametersWifiManual(string ssid, string pass, int authtype)
        {
            Common.ENTER("SetNetworkParametersWifi");

            try
            {
                int res = WiFiNetSetInterop.Interop_SetNetworkParametersWifiManual(ssid, pass, authtype);
                Tizen.Log.Info(Common.LOGTAG, "SetNetworkParametersWifi returned : " + res);
                Common.EXIT("SetNetworkParametersWifi");
                return res;
            }
            catch (Exception e)
            {
                Tizen.Log.Error(Common.LOGTAG, "SetNetworkParametersWifi exception : " + e);
                throw e;
            }

        }


        /// <summary>
        /// Takes no arguments and returns the native connect code unchanged.
        /// </summary>
        public static int ConnectWireless()
        {
            Common.ENTER();
            try
            {
                int res = WiFiNetSetInterop.Interop_ConnectWireless();
                Tizen.Log.Info(Common.LOGTAG, "ConnectWireless returned : " + res);
                Common.EXIT();
                return res;
            }
            catch (Exception e)
            {
                Tizen.Log.Error(Common.LOGTAG, "ConnectWireless ex : " + e);
                throw e;
            }
        }

        public static bool IsMultiProfileSupportedWifi()
        {
            Common.ENTER();
            // Assigned only inside try. The catch always rethrows, so the return is reached only
            // after a successful call, which is what makes the variable definitely assigned there.
            bool isMultiProfile;
            try
            {
                isMultiProfile = WiFiNetSetInterop.Interop_IsMultiProfileSupportedWifi();
                Tizen.Log.Info(Common.LOGTAG, "IsMultiProfileSupportedWifi returned : " + isMultiProfile);

            }
            catch (Exception e)
            {
                Tizen.Log.Error(Common.LOGTAG, "IsMultiProfileSupportedWifi ex : " + e);
                throw;
            }
            Common.EXIT();
            return isMultiProfile;
        }


        /// <summary>
        /// Uses the same two-stage pattern as GetWifiList, but over saved profiles. The native call
        /// lists the saved entries, and then Interop_GetSavedAPData returns the details of each
        /// one.
        /// </summary>
        public static List<WIFIData> GetSavedWiFiProfileWifi()
        {
            List<string> bssidList = new List<string>();
            List<WIFIData> WifiList = new List<WIFIData>();
            Common.ENTER();

            try
            {

                IntPtr bssids = WiFiNetSetInterop.Interop_GetSavedWiFiProfileWifi();

                // A zero pointer leaves bssidList empty, so the method returns an empty list
                // instead of throwing.
                if (bssids != IntPtr.Zero)
                {
                    bssidList = Common.MarshalListToManaged(bssids);
                    Tizen.Log.Info(Common.LOGTAG, $"Got Bssid List (saved profiles) of Length : {bssidList.Count}");
                    // Call to release the manual memory allocation
                    Tizen.Log.Info(Common.LOGTAG, $"Releasing Scan List");
                    NetworkLibIntrop.Interop_ReleaseStringPtrList(bssids);
                }
                else
                {
                    Tizen.Log.Error(Common.LOGTAG, $"Failed to retrieve the list of strings.");
                }

                foreach (var bssid in bssidList)
                {
                    Tizen.Log.Info(Common.LOGTAG, "Getting element for bssid : " + bssid);
                    // ap is filled through out, and the returned pointer holds that profile's
                    // string fields.
                    IntPtr resultptr = WiFiNetSetInterop.Interop_GetSavedAPData(bssid, out WIFIData ap);
                    List<string> ap_name = Common.MarshalListToManaged(resultptr);
                    ap.m_APName = ap_name[0];
                    // This detail list needs three strings. The stored BSSID is index 1 of the
                    // list, not the loop key used for the query. For example, a key "k" whose list
                    // is [n, b, p] gives an entry with m_APName n, m_BSSID b and m_PassphraseStr
                    // p.
                    ap.m_BSSID = ap_name[1];
                    ap.m_PassphraseStr = ap_name[2];
                    Tizen.Log.Info(Common.LOGTAG, "Releasing String values");
                    // Freed after all three fields are read from it.
                    NetworkLibIntrop.Interop_ReleaseStringPtrList(resultptr);
                    WifiList.Add(ap);
                }
            }
            catch (Exception e)
            {
                Tizen.Log.Error(Common.LOGTAG, "GetWifiList Exception :" + e);
                throw e;
            }
            // The count matches the number of saved entries the first native call listed, because
            // each one adds exactly one element.
            Tizen.Log.Info(Common.LOGTAG, $"Returning wifi List of Length : {WifiList.Count}");
            Common.EXIT();
            return WifiList;
        }



        /// <summary>
        /// Collects each entry's m_BSSID, in list order, into a string array and passes it with
        /// wifiList.Count. The count always equals the array length, since one string is added per
        /// entry. An empty list sends a zero-length array and a count of 0. A null list throws
        /// NullReferenceException at the foreach, which is logged and rethrown.
        /// </summary>
        public static void DeleteWifiProfilesWifi(List<WIFIData> wifiList)
        {
            Common.ENTER();

            try
            {
                List<String> strList = new List<string>();
                foreach (WIFIData ap in wifiList)
                {
                    Tizen.Log.Info(Common.LOGTAG, "Adding " + ap.m_BSSID);
                    strList.Add(ap.m_BSSID);
                }
                String[] stringsArray = strList.ToArray();

                Tizen.Log.Info(Common.LOGTAG, $"stringsArray size : [{stringsArray.Length}],  wifiList.Count [{wifiList.Count}]");

                // No native result comes back, so success can only be inferred from no exception
                // being thrown.
                WiFiNetSetInterop.Interop_DeleteWifiProfilesWifi(stringsArray, wifiList.Count);

                Tizen.Log.Info(Common.LOGTAG, "DeleteWifiProfilesWifi returned");
            }

            catch (Exception e)
            {

                Tizen.Log.Error(Common.LOGTAG, "DeleteWifiProfilesWifi ex : " + e);
                throw e;
            }

            Common.EXIT();
        }

        /// <summary>
        /// Returns the native signal-strength value unchanged. Its unit and range come from the
        /// native layer and are not checked here.
        /// </summary>
        public static int GetSignalStrengthOfConnectedAPWifi()
        {
            Common.ENTER();
            try
            {
                int res = WiFiNetSetInterop.Interop_GetSignalStrengthOfConnectedAPWifi();
                Tizen.Log.Info(Common.LOGTAG, "GetSignalStrengthOfConnectedAPWifi returned : " + res);
                Common.EXIT();
                return res;
            }
            catch (Exception e)
            {
                Tizen.Log.Error(Common.LOGTAG, "GetSignalStrengthOfConnectedAPWifi ex : " + e);
                throw e;
            }


        }

        public static bool IsOpenConnectedAPWifi()
        {
            Common.ENTER();
            // The initial false is replaced by the native result on success. On failure the catch
            // rethrows, so the initial value never reaches the caller.
            bool res = false;
            try
            {
                res = WiFiNetSetInterop.Interop_IsOpenConnectedAPWifi();
                Tizen.Log.Info(Common.LOGTAG, "IsOpenConnectedAPWifi returned : " + res);
            }
            catch (Exception e)
            {
                Tizen.Log.Error(Common.LOGTAG, "IsOpenConnectedAPWifi ex : " + e);
                throw e;
            }
            Common.EXIT();
            return (res);
        }

        public static void ConnectInternalWifi()
        {
            Common.ENTER();
            try
            {
                // The native call has no result, so finishing without an exception is the only
                // sign of success. The three void connect and gateway wrappers that follow work
                // the same way.
                WiFiNetSetInterop.Interop_ConnectInternalWifi();
                Tizen.Log.Info(Common.LOGTAG, "ConnectInternalWifi returned : ");

            }
            catch (Exception e)
            {
                Tizen.Log.Error(Common.LOGTAG, "ConnectInternalWifi ex : " + e);
                throw e;
            }
            Common.EXIT();
        }

        public static void ConnectEAPWifi()
        {
            Common.ENTER();
            try
            {
                WiFiNetSetInterop.Interop_ConnectEAPWifi();
                Tizen.Log.Info(Common.LOGTAG, "ConnectEAPWifi returned : ");

            }
            catch (Exception e)
            {
                Tizen.Log.Error(Common.LOGTAG, "ConnectEAPWifi ex : " + e);
                throw e;
            }
            Common.EXIT();
        }


        public static void CheckGatewayWifi()
        {
            Common.ENTER();
            try
            {
                WiFiNetSetInterop.Interop_CheckGatewayWifi();
                Tizen.Log.Info(Common.LOGTAG, "CheckGatewayWifi returned : ");

            }
            catch (Exception e)
            {
                Tizen.Log.Error(Common.LOGTAG, "CheckGatewayWifi ex : " + e);
                throw e;
            }
            Common.EXIT();
        }

        public static void ConnectManualWifi()
        {
            Common.ENTER();
            try
            {
                WiFiNetSetInterop.Interop_ConnectManualWifi();
                Tizen.Log.Info(Common.LOGTAG, "ConnectManualWifi returned");
                // Here EXIT is logged inside try before the method ends, which gives the same log
                // sequence as placing it after the try.
                Common.EXIT();
            }
            catch (Exception e)
            {
                Tizen.Log.Error(Common.LOGTAG, "ConnectManualWifi ex : " + e);
                throw e;
            }
        }

        public static int CheckInternetStatusWifi()
        {
            Common.ENTER();
            // Assigned only on a successful call, because the catch rethrows. This catch logs at
            // Info level rather than Error.
            int res;
            try
            {
                res = WiFiNetSetInterop.Interop_CheckInternetStatusWifi();
                Tizen.Log.Info(Common.LOGTAG, "CheckInternetStatusWifi returned : " + res);
            }
            catch (Exception e)
            {
                Tizen.Log.Info(Common.LOGTAG, "CheckInternetStatusWifi ex : " + e);
                throw e;
            }
            Common.EXIT();
            return res;
        }

        public static void DisconnectWifi(string bssid)
        {
            Common.ENTER();
            try
            {
                // Forwards bssid to the native disconnect. Disconnect_Wifi below names no AP.
                WiFiNetSetInterop.Interop_DisconnectWifi(bssid);
                Tizen.Log.Info(Common.LOGTAG, "DisconnectWifi returned");
            }
            catch (Exception e)
            {
                Tizen.Log.Info(Common.LOGTAG, "DisconnectWifi ex : " + e);
                throw e;
            }
            Common.EXIT("");
        }

        //<summary>
        /// Disconnects the WiFi device from the currently connected apllication
        /// </summary> 
        public static void Disconnect_Wifi()
        {
            Common.ENTER();
            try
            {
                // Takes no arguments. The native call has no result, so only an exception signals
                // a problem.
                WiFiNetSetInterop.Interop_Disconnect_Wifi();
                Tizen.Log.Info(Common.LOGTAG, "Disconnect_Wifi returned");
            }
            catch (Exception e)
            {
                Tizen.Log.Info(Common.LOGTAG, "Disconnect_Wifi ex : " + e);
                throw e;
            }
            Common.EXIT("");
        }


        //<summary>
        /// Stops scanning the prbe requests
        /// </summary>
        public static bool StopScanWifi()
        {
            Common.ENTER();
            // Never reassigned, so the method returns false on every path that returns. The
            // outcome of the native stop call shows only in whether it throws.
            bool connectState = false;
            try
            {
                WiFiNetSetInterop.Interop_StopScanWifi();
                Tizen.Log.Info(Common.LOGTAG, "StopScanWifi returned :" + connectState);
            }
            catch (Exception e)
            {
                Tizen.Log.Error(Common.LOGTAG, "StopScanWifi ex : " + e);
                throw e;
            }
            Common.EXIT();

            return connectState;
        }

        /// <summary>
        /// Set specified scan frequency
        /// </summary>
        public static void SetScanChannelFreqWifi(Int32 freq)
        {
            Common.ENTER();
            try
            {
                // freq is forwarded as a raw Int32 with no range check here.
                WiFiNetSetInterop.Interop_SetScanChannelFreqWifi(freq);
                Tizen.Log.Info(Common.LOGTAG, "SetScanChannelFreqWifi returned");
            }
            catch (Exception e)
            {
                Tizen.Log.Error(Common.LOGTAG, "SetScanChannelFreqWifi ex : " + e);
                throw e;
            }
            Common.EXIT();
        }


        //<summary>
        //  Provides the last error of the MW library wifi
        //</summary>
        public static MW_CAPI_ERROR GetLastErrorWifi()
        {
            Common.ENTER("GetLastInfoWifi");
            // The initial value is overwritten on success. On failure the catch rethrows, so it
            // never reaches the caller.
            MW_CAPI_ERROR lastError = MW_CAPI_ERROR.E_INVALID_MAC;
            try
            {
                lastError = WiFiNetSetInterop.Interop_GetLastErrorWifi();
                Tizen.Log.Info(Common.LOGTAG, "GetLastErrorWifi returned :" + lastError);
            }
            catch (Exception e)
            {
                Tizen.Log.Error(Common.LOGTAG, "GetLastErrorWifi ex : " + e);
                throw e;
            }

            Common.EXIT("GetLastInfoWifi");

            return lastError;
        }


        /// Check if the security key(PSK) for WiFi APs are of valid length
        /// @return "true" if PSK is valid length, "false" otherwise
        /// </summary>
        public static bool IsValidSecurityKeyWifi()
        {
            Common.ENTER();
            bool IsValid = false;
            try
            {
                // Takes no key from the caller and returns the native answer unchanged.
                IsValid = WiFiNetSetInterop.Interop_IsValidSecurityKeyWifi();
                Tizen.Log.Info(Common.LOGTAG, "IsValidSecurityKeyWifi returned :" + IsValid);
            }
            catch (Exception e)
            {
                Tizen.Log.Error(Common.LOGTAG, "IsValidSecurityKeyWifi ex : " + e);
                throw e;
            }

            Common.EXIT();
            return IsValid;
        }

        ////<summary>
        ///Connects to AP using WPS
        ///</summary>
        public static void ConnectWPSWifi()
        {
            Common.ENTER();
            try
            {
                // The native call has no result, so success is inferred from the absence of an
                // exception. The push-button and cancel wrappers below behave the same way.
                WiFiNetSetInterop.Interop_ConnectWPSWifi();
                Tizen.Log.Info(Common.LOGTAG, "ConnectWPSWifi returned");
            }
            catch (Exception e)
            {
                Tizen.Log.Error(Common.LOGTAG, "ConnectWPSWifi ex : " + e);
                throw e;
            }
            Common.EXIT();
        }

        ////<summary>
        ///Connects to AP using WPS : PushButton
        ///</summary>   
        public static void PushWPSButtonWifi()
        {
            Common.ENTER();
            try
            {
                WiFiNetSetInterop.Interop_PushWPSButtonWifi();
                Tizen.Log.Info(Common.LOGTAG, "PushWPSButtonWifi returned");
            }
            catch (Exception e)
            {
                Tizen.Log.Error(Common.LOGTAG, "PushWPSButtonWifi ex : " + e);
                throw e;
            }
            Common.EXIT();
        }

        ////<summary>
        ///Cancels connecting to AP using WPS : PushButton
        ///</summary>   
        public static void CancelWPSButtonWifi()
        {
            Common.ENTER();
            try
            {
                WiFiNetSetInterop.Interop_CancelWPSButtonWifi();
                Tizen.Log.Info(Common.LOGTAG, "CancelWPSButtonWifi returned");
            }
            catch (Exception e)
            {
                Tizen.Log.Error(Common.LOGTAG, "CancelWPSButtonWifi ex : " + e);
                throw e;
            }
            Common.EXIT();
        }


        public static void ConnectWPSPinWifi(string WPSpin)
        {
            Common.ENTER();
            try
            {
                // The PIN is forwarded exactly as given, and its length and characters are not
                // checked here.
                WiFiNetSetInterop.Interop_ConnectWPSPinWifi(WPSpin);
                Tizen.Log.Info(Common.LOGTAG, "ConnectWPSPinWifi returned");
            }
            catch (Exception e)
            {
                Tizen.Log.Error(Common.LOGTAG, "ConnectWPSPinWifi ex : " + e);
                throw e;
            }
            Common.EXIT();
        }

        //<summary>
        /// Check the availability of the similar 5GHz APs
        /// </summary>  
        public static MW_CAPI_ERROR Is5GhzSimilarAPExist()
        {
            Common.ENTER();
            MW_CAPI_ERROR res;
            try
            {
                // Returns an MW_CAPI_ERROR value rather than a bool, so callers have to compare it
                // against the enum members themselves.
                res = WiFiNetSetInterop.Interop_Is5GhzSimilarAPExistWifi();
                Tizen.Log.Info(Common.LOGTAG,
                       "Is5GhzSimilarAPExist returned :" + res);
            }
            catch (Exception e)
            {
                Tizen.Log.Info(Common.LOGTAG, "Is5GhzSimilarAPExist ex : " + e);
                throw e;
            }
            Common.EXIT("");
            return res;
        }

        //<summary>
        // To check the connection was established by Easy Setup instead of WPS
        // </summary> 
        public static bool IsEasySetupConnectionWifi()
        {
            Common.ENTER();
            bool isEasySetupConn = false;
            try
            {
                // The native boolean is returned unchanged, and the initial false is never
                // returned because the catch rethrows.
                isEasySetupConn = WiFiNetSetInterop.Interop_IsEasySetupConnectionWifi();

                Tizen.Log.Info(Common.LOGTAG,
                       "IsEasySetupConnectionWifi returned :" + isEasySetupConn);

            }
            catch (Exception e)
            {
                Tizen.Log.Error(Common.LOGTAG, "IsEasySetupConnectionWifi ex : " + e);
                throw e;
            }

            Common.EXIT();
            return isEasySetupConn;
        }


        //<summary>
        /// Report if scan was done
        /// </summary> 
        public static bool IsScanResultAvailableWifi()
        {
            Common.ENTER();
            bool is_scan_not_done = false;
            try
            {
                // Holds the native result directly, and it is returned without any change.
                is_scan_not_done = WiFiNetSetInterop.Interop_IsScanResultAvailableWifi();
                Tizen.Log.Info(Common.LOGTAG,
                       "IsScanResultAvailableWifi returned :" + is_scan_not_done);
            }
            catch (Exception e)
            {
                Tizen.Log.Error(Common.LOGTAG, "IsScanResultAvailableWifi ex : " + e);
                throw e;
            }

            Common.EXIT();
            return is_scan_not_done;
        }

        //<summary>
        /// Is scan in progress
        /// </summary> 
        public static bool IsScanInProgressWifi()
        {
            Common.ENTER();
            bool is_scan_inprog = false;
            try
            {
                // Returns the native in-progress flag unchanged.
                is_scan_inprog = WiFiNetSetInterop.Interop_IsScanInProgressWifi();
                Tizen.Log.Info(Common.LOGTAG,
                       "IsScanInProgressWifi returned :" + is_scan_inprog);
            }
            catch (Exception e)
            {
                Tizen.Log.Error(Common.LOGTAG, "IsScanInProgressWifi ex : " + e);
                throw e;
            }

            Common.EXIT();
            return is_scan_inprog;
        }

        //<summary>
        /// TO check whether the existing AP is connected
        /// </summary> 
        public static bool IsApConnectedWifi(String bssid, Int32 security, in bool is_wep_case, Int32 iAPFreq)
        {
            Common.ENTER("IsAnyFavoriteAp");
            try
            {
                // is_wep_case is an in parameter, which is passed by read-only reference, so
                // callers may leave out the in keyword. It is forwarded to the native check
                // unchanged together with bssid, security and iAPFreq.
                bool isConnected = WiFiNetSetInterop.Interop_IsApConnectedWifi(bssid, security, is_wep_case, iAPFreq);
                Tizen.Log.Info(Common.LOGTAG,
                       "IsApConnectedWifi returned :" + isConnected);
                Common.EXIT();
                return isConnected;
            }

            catch (Exception e)
            {
                Tizen.Log.Error(Common.LOGTAG, "IsAnyFavoriteAp ex : " + e);
                throw e;
            }

        }

        public static bool IsAnyFavoriteApWifi()
        {
            Common.ENTER();
            bool IsFavAP = false;
            try
            {
                // Returns the native flag unchanged. The initial false is never returned because
                // the catch rethrows.
                IsFavAP = WiFiNetSetInterop.Interop_IsAnyFavoriteApWifi();
                Tizen.Log.Info(Common.LOGTAG,
                       "IsAnyFavoriteApWifi returned :" + IsFavAP);

            }
            catch (Exception e)
            {
                Tizen.Log.Error(Common.LOGTAG, "IsAnyFavoriteApWifi ex : " + e);
                throw e;
            }

            Common.EXIT();
            return IsFavAP;
        }

        //<summary>
        // TO get the connection status whether the application is connected to AP
        // </summary> 
        public static bool IsConnectedWifiApWifi()
        {
            Common.ENTER();
            bool IsConnectedAP = false;
            try
            {
                // Returns the native connection flag unchanged, and this method takes no AP
                // argument.
                IsConnectedAP = WiFiNetSetInterop.Interop_IsConnectedWifiApWifi();
                Tizen.Log.Info(Common.LOGTAG,
                       "IsConnectedWifiApWifi returned :" + IsConnectedAP);
            }
            catch (Exception e)
            {
                Tizen.Log.Error(Common.LOGTAG, "IsConnectedWifiApWifi ex : " + e);
                throw e;
            }

            Common.EXIT();
            return IsConnectedAP;
        }


        //<summary>
        /// TO Set the wfd_optimizations parameters valid flag
        /// </summary> 
        /// @param [in] bOptimization Optimization's on/off
        public static void SetOptimizationsWifi(bool bOptimization)
        {
            Common.ENTER();
            try
            {
                // bOptimization is forwarded as given, and no result comes back.
                WiFiNetSetInterop.Interop_SetOptimizationsWifi(bOptimization);
                Tizen.Log.Info(Common.LOGTAG,
                       "SetOptimizationsWifi returned :");
            }
            catch (Exception e)
            {
                Tizen.Log.Error(Common.LOGTAG, "SetOptimizationsWifi ex : " + e);
                throw e;
            }

            Common.EXIT();

        }

        //<summary>
        /// Function to Unset the connection calback function
        /// </summary> 
        public static void UnSetConnectionStateCallbackWifi()
        {
            Common.ENTER();
            try
            {
                // No callback delegate is created or stored in this class; the method only
                // forwards to the native unset call.
                WiFiNetSetInterop.Interop_UnSetConnectionStateCallbackWifi();
                Tizen.Log.Info(Common.LOGTAG,
                       "UnSetConnectionStateCallbackWifi returned :");
            }
            catch (Exception e)
            {
                Tizen.Log.Error(Common.LOGTAG, "UnSetConnectionStateCallbackWifi ex : " + e);
                throw e;
            }

            Common.EXIT();

        }

        public static void SetConnectionStateCallbackWifi()
        {
            Common.ENTER();
            try
            {
                // Like the unset method, this only forwards to the native call and keeps no
                // delegate or other state here.
                WiFiNetSetInterop.Interop_SetConnectionStateCallbackWifi();
                Tizen.Log.Info(Common.LOGTAG,
                       "SetConnectionStateCallbackWifi returned :");
            }
            catch (Exception e)
            {
                Tizen.Log.Error(Common.LOGTAG, "SetConnectionStateCallbackWifi ex : " + e);
                throw e;
            }

            Common.EXIT();

        }



    }
}
