/*
 * Defines the data that Wi-Fi access points exchange with native code, and shared helpers used by
 * the settings wrappers. WIFIData mirrors a native record field by field, and its two query
 * methods pass the access point's BSSID to native calls. Common holds the log tags, a static
 * native handle and a converter that copies a native, null-terminated array of ANSI strings into a
 * managed list. The Print methods log each field of a configuration, cellular, Wi-Fi or SIM lock
 * record between bracket lines, with the Wi-Fi passphrase masked. ENTER and EXIT write matching
 * "[+name]" and "[-name]" trace lines around wrapper calls.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Interop_LIB;

namespace Network.Settings.CSApi
{
    /// <summary>
    /// Sequential layout makes the field order the native memory order, so fields must keep this
    /// order and type to match the native record they are exchanged with.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct WIFIData
    {
        /// <summary>
        /// Each bool is marshalled as a single byte rather than the default four-byte value.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public bool m_bFavorite;       //!< true if wifi is a favorite wifi, else false.
        [MarshalAs(UnmanagedType.U1)]
        public bool m_isConnected;     //!< The state of the AP whether it is connected.
        [MarshalAs(UnmanagedType.U1)]
        public bool m_bIs5Ghz;
        [MarshalAs(UnmanagedType.U1)]
        public bool m_bInRange;

        public int m_SecureType;
        public int m_iSignalStrength; //!< Strength of the AP signal
        public int m_iPriority;
        public int m_iChannelFreq;

        /// <summary>
        /// The strings cross the boundary as ANSI char pointers.
        /// </summary>
        [MarshalAs(UnmanagedType.LPStr)]
        public string m_APName;           //!< AP name.
        [MarshalAs(UnmanagedType.LPStr)]
        public string m_BSSID;            //!< BSSID of the AP.
        [MarshalAs(UnmanagedType.LPStr)]
        public string m_PassphraseStr;

        //methods
        public bool IsPasswdRequired()
        {
            // This check sits outside the try block, so a missing BSSID reaches the caller as an
            // exception instead of a false result.
            if (m_BSSID == null)
            {
                throw new Exception("Bssid is null");
            }

            Boolean ret = false;
            // If the native call throws, the exception is only logged and false is returned, so
            // false can mean either "no password needed" or "the query failed".
            try
            {
                ret = Interop_LIB.WiFiNetSetInterop.Interop_GetIsPasswdRequired(m_BSSID);
                Tizen.Log.Error(Common.LogTag, String.Format("IsPassReq: {0}", ret));
            }
            catch (Exception e)
            {
                Tizen.Log.Error(Common.LogTag, "GetIsPasswdRequired exception : " + e);
            }
            return ret;
        }

        public bool IsSecureAP()
        {
            // Same rules as IsPasswdRequired: a null BSSID throws, and a failed native query is
            // logged and yields false.
            if (m_BSSID == null)
            {
                throw new Exception("Bssid is null");
            }

            Boolean ret = false;
            try
            {
                ret = Interop_LIB.WiFiNetSetInterop.Interop_GetIsSecureAP(m_BSSID);
                Tizen.Log.Error(Common.LogTag, String.Format("IsPassReq: {0}", ret));
            }
            catch (Exception e)
            {
                Tizen.Log.Error(Common.LogTag, "GetIsSecureAP exception : " + e);
            }
            return ret;
        }
    };

    public class Common
    {
        /// <summary>
        /// Starts as a zero handle.
        /// </summary>
        public static IntPtr NetworkPtr = new IntPtr(0x00);
        public const string LogTag = "CS_NET_SETTINGS";
        /// <summary>Same as LogTag (the name the Wi-Fi wrappers use).</summary>
        public const string LOGTAG = LogTag;
        public const string TestLTag = "CS_NETSET_TEST";
        public const int API_SUCCESS = 1;
        public const int API_FAIL = 0;

        // Method to marshal list of string
        internal static List<string> MarshalListToManaged(IntPtr listPtr)
        {
            List<string> result = new List<string>();
            // A null list pointer yields an empty list rather than an exception.
            if (listPtr == IntPtr.Zero)
            {
                Tizen.Log.Info(LogTag, "Null data in marshal string");
                return result;
            }
            IntPtr p = listPtr;
            // The native array is a run of string pointers ended by a null pointer. For example,
            // with [p0, p1, null] the loop adds two strings and stops at the third slot.
            while (Marshal.ReadIntPtr(p) != IntPtr.Zero)
            {
                result.Add(Marshal.PtrToStringAnsi(Marshal.ReadIntPtr(p)));
                // Moves forward one pointer width: 8 bytes in a 64-bit process or 4 in a 32-bit
                // one.
                p += IntPtr.Size; // next string
            }
            return result;
        }

        //Common Print Methods
        public static void PrintNetworkConfigInfo(NetworkConfigInfo ptr) //Wifi
        {
            Tizen.Log.Info(LogTag, "[");
            Tizen.Log.Info(LogTag, "\t strIP[" + ptr.strIP + "]");
            Tizen.Log.Info(LogTag, "\t strGateway[" + ptr.strGateway + "]");
            Tizen.Log.Info(LogTag, "\t strSubnetMask[" + ptr.strSubnetMask + "]");
            Tizen.Log.Info(LogTag, "\t strDNS[" + ptr.strDNS + "]");
            Tizen.Log.Info(LogTag, "\t strDNSSecond[" + ptr.strDNSSecond + "]");
            Tizen.Log.Info(LogTag, "\t strMacAdd[" + ptr.strMacAdd + "]");
            Tizen.Log.Info(LogTag, String.Format("\t NetworkIPConfigureMode[{0}] ", ptr.NetworkIPConfigureMode));
            Tizen.Log.Info(LogTag, String.Format("\t NetworkDNSConfigureMode[{0}]", ptr.NetworkDNSConfigureMode));
            Tizen.Log.Info(LogTag, String.Format("\t IPCount[{0}]", ptr.IPCount));
            Tizen.Log.Info(LogTag, "]");
        }

        public static void PrintCellularNetworkConfigInfo(CellularNetworkConfigInfo ptr)
        {
            Tizen.Log.Info(LogTag, "[");
            Tizen.Log.Info(LogTag, "\t device_name[" + ptr.device_name + "]");
            Tizen.Log.Info(LogTag, "\t vendor_name[" + ptr.vendor_name + "]");
            Tizen.Log.Info(LogTag, "\t network_name[" + ptr.network_name + "]");
            Tizen.Log.Info(LogTag, "\t cell_nw_type[" + ptr.cell_nw_type + "]");
            Tizen.Log.Info(LogTag, "\t roaming_status[" + ptr.roaming_status + "]");
            Tizen.Log.Info(LogTag, "\t imei_number[" + ptr.imei_number + "]");
            Tizen.Log.Info(LogTag, String.Format("\t network_strength[{0}] ", ptr.network_strength));
            Tizen.Log.Info(LogTag, "]");
        }

        public static void PrintWifiValues(WIFIData obj, Boolean callMethod = false)
        {
            Tizen.Log.Info(LogTag, "\n\n");
            Tizen.Log.Info(LogTag, "{");
            Tizen.Log.Info(LogTag, "\t" + obj.m_APName + " [" + obj.m_BSSID + "]");
            Tizen.Log.Info(LogTag, String.Format("\tisConnected[{0}], Is5Ghz[{1}], InRange[{2}]", obj.m_isConnected, obj.m_bIs5Ghz, obj.m_bInRange));
            Tizen.Log.Info(LogTag, String.Format("\tSecureType[{0}], iSignalStrength[{1}], iPriority[{2}]", obj.m_SecureType, obj.m_iSignalStrength, obj.m_iPriority));
            Tizen.Log.Info(LogTag, String.Format("\tm_iChannelFreq[{0}]", obj.m_iChannelFreq));
            // The passphrase itself is never logged: an empty or null value prints as empty
            // brackets, and any other value prints as "****".
            Tizen.Log.Info(LogTag, "\tPassphraseStr[" + (String.IsNullOrEmpty(obj.m_PassphraseStr) ? "" : "****") + "]");
            // When set, the two native queries run for this access point and log their results. A
            // null BSSID makes them throw out of this method.
            if (callMethod == true)
            {
                obj.IsPasswdRequired();
                obj.IsSecureAP();
            }
            Tizen.Log.Info(LogTag, "}\n\n");
        }

        public static void PrintWifiDataList(List<WIFIData> wifiList, int count, Boolean callMethod = false)
        {
            Tizen.Log.Info(LogTag, String.Format("Printing first {0} Found Wifi Values", count));
            // Stops once count entries have been printed. With count 3 and a five-entry list,
            // three are printed; with count 10, the loop ends after all five.
            foreach (WIFIData obj in wifiList)
            {
                PrintWifiValues(obj, callMethod);
                count--;
                if (count == 0)
                {
                    break;
                }
            }
        }

        public static void PrintWifiConfiguration(wifi_configuration obj)
        {
            Tizen.Log.Info(LogTag, "{");
            Tizen.Log.Info(LogTag, "\tip[" + obj.ip + "], gateway[" + obj.gateway + "], dns[" + obj.dns + "]");
            Tizen.Log.Info(LogTag, "\tetmask_len[" + obj.netmask_len + "], name[" + obj.name + "]");
            Tizen.Log.Info(LogTag, "}");
        }

        public static void printSIMLockInfo(SIMLockInfo obj)
        {
            Tizen.Log.Info(LogTag, "{");
            Tizen.Log.Info(LogTag, String.Format("\tm_retryCount[{0}]", obj.m_retryCount));
            Tizen.Log.Info(LogTag, String.Format("\tm_lockType[{0}]", obj.m_lockType));
            Tizen.Log.Info(LogTag, String.Format("\tm_lockStatus[{0}]", obj.m_lockStatus));
            Tizen.Log.Info(LogTag, String.Format("\tm_Attempt[{0}]", obj.m_Attempt));
            Tizen.Log.Info(LogTag, "}");
        }

        //common dataLog methods
        public static void ENTER(Object fun)
        {
            // Entry lines look like "[+ConnectCellular]"; EXIT writes the matching
            // "[-ConnectCellular]".
            Tizen.Log.Info(LogTag, String.Format("[+{0}]", fun));
        }

        public static void EXIT(Object f)
        {
            Tizen.Log.Info(LogTag, String.Format("[-{0}]", f));
        }

        /// <summary>ENTER/EXIT without a name log the calling method's name.</summary>
        public static void ENTER([CallerMemberName] string fun = "") => ENTER((Object)fun);
        /// <summary>
        /// The cast to Object binds these calls to the Object overloads above. Without it, the
        /// string argument would select this same overload and the method would call itself without
        /// end.
        /// </summary>
        public static void EXIT([CallerMemberName] string f = "") => EXIT((Object)f);
    }; //class Common
} //namespace Network.Settings.CSApi
