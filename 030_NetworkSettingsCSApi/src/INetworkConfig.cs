/*
 * Defines an abstract network configuration built around a native network handle, and its Wi-Fi
 * implementation. The handle is given to the constructor and then passed as the first argument of
 * each native Wi-Fi call. Reading the configuration returns a native string array, which is copied
 * into the managed record and then handed back to the native library. Calls with no Wi-Fi meaning
 * either return a fixed value or throw.
 */
using System;
using System.Collections.Generic;
using Interop_LIB;

namespace Network.Settings.CSApi
{
    public abstract class INetworkConfig
    {
        /// <summary>
        /// Set once by the constructor; the class only passes it to native calls and never frees or
        /// replaces it.
        /// </summary>
        protected IntPtr NetworkPtr;
        public INetworkConfig(IntPtr networkPtr)
        {
            NetworkPtr = networkPtr;
        }

        //abstract methods
        public abstract void GetNetworkConfigInfo(out NetworkConfigInfo ClassPtr);
        public abstract void GetNetworkConfigInfoCellular(out CellularNetworkConfigInfo ClassPtr);
        public abstract void SetNetworkConfigInfo(in NetworkConfigInfo ClassPtr);
        public abstract IpMode GetIPMode();
        public abstract void SetParametersWiFi(string bssid, int security, eWlanInterface iface);
        public abstract Boolean IsIPV6Supported();

    } //class INetworkConfig 

    public class WiFiNetworkConfig : INetworkConfig
    {
        public WiFiNetworkConfig(IntPtr networkPtr) : base(networkPtr) { }

        public override void GetNetworkConfigInfo(out NetworkConfigInfo ClassPtr)
        {
            Common.ENTER("GetNetworkConfigInfo_WIFI");
            try
            {
                // The native call fills the numeric fields of the record and returns a separate
                // string array for the text fields.
                IntPtr Ptr = ConfigWifiIntrops.Interop_GetNetworkConfigInfoWIFI(NetworkPtr, out ClassPtr);
                List<string> myList = Common.MarshalListToManaged(Ptr);
                // The strings are taken by position: 0 IP, 1 gateway, 2 subnet mask, 3 first DNS,
                // 4 second DNS, 5 MAC address. The array must hold at least six entries.
                ClassPtr.strIP = myList[0];
                ClassPtr.strGateway = myList[1];
                ClassPtr.strSubnetMask = myList[2];
                ClassPtr.strDNS = myList[3];
                ClassPtr.strDNSSecond = myList[4];
                ClassPtr.strMacAdd = myList[5];
                Tizen.Log.Info(Common.LogTag, "Releasing String values");
                // The managed copies made by the converter are already in the record, so the
                // native array is given back only after all six fields are set.
                NetworkLibIntrop.Interop_ReleaseStringPtrList(Ptr);
            }
            catch (Exception e)
            {
                Tizen.Log.Error(Common.LogTag, "Exception : " + e);
                throw e;
            }
            Common.EXIT("GetNetworkConfigInfo_WIFI");
        }

        public override void SetNetworkConfigInfo(in NetworkConfigInfo myCsStruct)
        {
            Common.ENTER("SetNetworkConfigInfo_WIFI");
            try
            {
                // The outgoing values are logged before the native call.
                Common.PrintNetworkConfigInfo(myCsStruct);
                ConfigWifiIntrops.Interop_SetNetworkConfigInfoWIFI(NetworkPtr, myCsStruct);
            }
            catch (Exception e)
            {
                Tizen.Log.Error(Common.LogTag, "Exception : " + e);
                throw e;
            }
            Common.EXIT("SetNetworkConfigInfo_WIFI");
        }



        public override void SetParametersWiFi(string bssid, int security, eWlanInterface iface)
        {
            Common.ENTER("SetParameters_WiFi");
            try
            {
                // The BSSID, security value and interface are passed straight to native code
                // without being checked here.
                ConfigWifiIntrops.Interop_SetWiFiParametersWIFI(NetworkPtr, bssid, security, iface);
            }
            catch (Exception e)
            {
                Tizen.Log.Info(Common.LogTag, "Exception : " + e);
                throw e;
            }
            Common.EXIT("SetParameters_WiFi");
        }


        public override IpMode GetIPMode()
        {
            Common.ENTER("GetIPMode_WIFI");
            IpMode myCsStruct;
            try
            {
                myCsStruct = ConfigWifiIntrops.Interop_GetIPModeWIFI(NetworkPtr);
            }
            catch (Exception e)
            {
                Tizen.Log.Error(Common.LogTag, "Exception : " + e);
                throw e;
            }
            Common.EXIT("GetIPMode_WIFI");
            return myCsStruct;
        }

        public override Boolean IsIPV6Supported()
        {
            // The Wi-Fi configuration always reports that IPv6 is not supported.
            return false;
        }

        public override void GetNetworkConfigInfoCellular(out CellularNetworkConfigInfo myCsStruct)
        {
            // Cellular details are not available from a Wi-Fi configuration, so this always
            // throws.
            throw new Exception("GetNetworkConfigInfoCellular NOT SUPPORTED FOR Wifi!!!");
        }

    } //class WiFiNetworkConfig : INetworkConfig 

}// namespace Network.Settings.CSApi
