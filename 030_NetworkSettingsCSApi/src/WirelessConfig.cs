/*
 * Four INetworkConfig subclasses each wrap a native network handle (NetworkPtr, passed to the base
 * constructor) and forward each call to that network type's interop functions.
 * CsNetLibSettings.GetNetworkConfigPtr builds them, choosing the subclass from the NetworkType.
 * Each getter passes the handle to the interop, which fills the out struct and returns a native
 * string list. The list is converted to a List<string>, copied into string fields by fixed
 * position, and then freed with Interop_ReleaseStringPtrList. An operation a type does not support
 * may log an error and return, return false, or throw Exception, depending on the class and
 * method.
 */
using System;
using System.Collections.Generic;
using Interop_LIB;

namespace Network.Settings.CSApi
{
   /// <summary>
   /// Wired handle: reads and writes the six-field address set and the IP mode, and reports no IPv6
   /// support.
   /// </summary>
   public class WiredNetworkConfig : INetworkConfig
   {
      public WiredNetworkConfig(IntPtr networkPtr)
          : base(networkPtr)
      {
      }
      /// <summary>
      /// The interop call assigns ClassPtr and returns the string list. The string fields are then
      /// overwritten from that list, so any text values the interop set in the struct are replaced.
      /// </summary>
      public override void GetNetworkConfigInfo(out NetworkConfigInfo ClassPtr)
      {
         Common.ENTER("GetNetworkConfigInfo_Wired");
         try
         {
            var thisNetworkPtr = ConfigWiredIntrops.Interop_GetNetworkConfigInfoWIRED(NetworkPtr, out ClassPtr);
            // The list must hold at least six entries, in this order: IP, gateway, subnet mask,
            // first DNS, second DNS and MAC. A shorter list makes the indexing throw, and the
            // exception is logged and rethrown.
            List<string> valueList = Common.MarshalListToManaged(thisNetworkPtr);

            ClassPtr.strIP = valueList[0];
            ClassPtr.strGateway = valueList[1];
            ClassPtr.strSubnetMask = valueList[2];
            ClassPtr.strDNS = valueList[3];
            ClassPtr.strDNSSecond = valueList[4];
            ClassPtr.strMacAdd = valueList[5];
            Tizen.Log.Info("CS_NET_SETTINGS", "Releasing String values");

            // The release comes after all six reads, so every value is taken from the list before
            // the native list is freed.
            NetworkLibIntrop.Interop_ReleaseStringPtrList(thisNetworkPtr);
            // Logs the filled struct. Of the getters in this file, only the wired IPv4 one does
            // this.
            Common.PrintNetworkConfigInfo(ClassPtr);
         }
         catch (Exception e)
         {
            Tizen.Log.Info("CS_NET_SETTINGS", "Exception : " + e);
            throw e;
         }
         Common.EXIT("GetNetworkConfigInfo_Wired");
      }

      /// <summary>
      /// The struct is passed by readonly reference to the native setter together with the handle.
      /// It is logged first, so the intended values appear in the log even if the native call
      /// throws.
      /// </summary>
      public override void SetNetworkConfigInfo(in NetworkConfigInfo myCsStruct)
      {
         Common.ENTER("SetNetworkConfigInfo_Wired");
         try
         {
            Common.PrintNetworkConfigInfo(myCsStruct);
            ConfigWiredIntrops.Interop_SetNetworkConfigInfoWIFI(NetworkPtr, in myCsStruct);
         }
         catch (Exception e)
         {
            Tizen.Log.Error("CS_NET_SETTINGS", "Exception : " + e);
            throw e;
         }
         Common.EXIT("SetNetworkConfigInfo_WIFI");
      }

      /// <summary>
      /// The mode comes straight from the interop. EXIT is logged only when the call succeeds,
      /// because an exception skips it.
      /// </summary>
      public override IpMode GetIPMode()
      {
         Common.ENTER("GetIPMode_WIRED");
         try
         {
            IpMode value = ConfigWiredIntrops.Interop_GetIPModeWIRED(NetworkPtr);
            Common.EXIT("GetIPMode_WIRED");
            return value;
         }
         catch (Exception e)
         {
            Tizen.Log.Error("CS_NET_SETTINGS", "Exception : " + e);
            throw e;
         }
      }
      /// <summary>
      /// Wired logs and returns here instead of throwing, so a caller that invokes it on a wired
      /// handle carries on without an error.
      /// </summary>
      public override void SetParametersWiFi(string bssid, int security, eWlanInterface iface)
      {
         Tizen.Log.Error("CS_NET_SETTINGS", "SetParametersWiFi NOT SUPPORTED FOR WIRED!!!");
      }
      /// <summary>
      /// Returns a fixed false without asking the native side. Wired IPv6 details come from
      /// WiredIPv6NetworkConfig instead.
      /// </summary>
      public override bool IsIPV6Supported()
      {
         return false;
      }
      /// <summary>
      /// Throws rather than logging, unlike SetParametersWiFi above.
      /// </summary>
      public override void GetNetworkConfigInfoCellular(out CellularNetworkConfigInfo myCsStruct)
      {
         throw new Exception("GetNetworkConfigInfoCellular NOT SUPPORTED FOR Wired!!!");
      }
   }

   /// <summary>
   /// Cellular handle: only GetNetworkConfigInfoCellular reads data. Every IP-related member either
   /// logs, throws or returns false.
   /// </summary>
   public class CellularNetworkConfig : INetworkConfig
   {
      public CellularNetworkConfig(IntPtr networkPtr)
          : base(networkPtr)
      {
      }
      public override void GetNetworkConfigInfoCellular(out CellularNetworkConfigInfo ClassPtr)
      {
         Common.ENTER("GetNetworkConfigInfo_Cellular");
         try
         {
            var thisNetworkPtr = ConfigCellularIntrops.Interop_GetNetworkConfigInfoCellular(NetworkPtr, out ClassPtr);
            // The list must hold at least six entries: device name, vendor name, network name,
            // cellular network type, roaming status and IMEI, in that order.
            List<string> valueList = Common.MarshalListToManaged(thisNetworkPtr);

            ClassPtr.device_name = valueList[0];
            ClassPtr.vendor_name = valueList[1];
            ClassPtr.network_name = valueList[2];
            ClassPtr.cell_nw_type = valueList[3];
            ClassPtr.roaming_status = valueList[4];
            ClassPtr.imei_number = valueList[5];
            Tizen.Log.Info("CS_NET_SETTINGS", "Releasing String values");

            NetworkLibIntrop.Interop_ReleaseStringPtrList(thisNetworkPtr);
         }
         catch (Exception e)
         {
            Tizen.Log.Error("CS_NET_SETTINGS", "Exception : " + e);
            throw e;
         }
         Common.EXIT("GetNetworkConfigInfo_Cellular");
      }
      /// <summary>
      /// Logs and returns, while GetIPMode, SetParametersWiFi and GetNetworkConfigInfo below throw.
      /// Callers therefore must not rely on an exception to detect an unsupported set.
      /// </summary>
      public override void SetNetworkConfigInfo(in NetworkConfigInfo myCsStruct)
      {
         Tizen.Log.Error("CS_NET_SETTINGS", "SetNetworkConfigInfo NOT SUPPORTED FOR CELLULAR!!!");
      }
      public override IpMode GetIPMode()
      {
         throw new Exception("GetIPMode NOT SUPPORTED FOR CELLULAR!!!");
      }
      public override void SetParametersWiFi(string bssid, int security, eWlanInterface iface)
      {
         throw new Exception("SetParametersWiFi NOT SUPPORTED FOR CELLULAR!!!");
      }
      public override bool IsIPV6Supported()
      {
         return false;
      }
      public override void GetNetworkConfigInfo(out NetworkConfigInfo myCsStruct)
      {
         throw new Exception("GetNetworkConfigInfo NOT SUPPORTED FOR Cellular!!!");
      }
   }

   /// <summary>
   /// Wi-Fi IPv6 handle: reads the address set plus up to three extra addresses, along with the IP
   /// mode and IPv6 support.
   /// </summary>
   public class WirelessIPv6NetworkConfig : INetworkConfig
   {
      public WirelessIPv6NetworkConfig(IntPtr networkPtr)
          : base(networkPtr)
      {
      }
      public override void GetNetworkConfigInfo(out NetworkConfigInfo ClassPtr)
      {
         Common.ENTER("GetNetworkConfigInfo_wirelessIPv6");
         try
         {
            var thisNetworkPtr = ConfigWirelessIPv6Introps.Interop_GetNetworkConfigInfoWirelessIPV6(NetworkPtr, out ClassPtr);
            // Positions 0 to 5 match the IPv4 layout. Extra addresses follow from position 6, and
            // how many are read depends on IPCount, which the interop call sets.
            List<string> valueList = Common.MarshalListToManaged(thisNetworkPtr);

            ClassPtr.strIP = valueList[0];
            ClassPtr.strGateway = valueList[1];
            ClassPtr.strSubnetMask = valueList[2];
            ClassPtr.strDNS = valueList[3];
            ClassPtr.strDNSSecond = valueList[4];
            ClassPtr.strMacAdd = valueList[5];
            // Each extra address is read only when IPCount exceeds its rank. For example, with
            // IPCount 3, strIP1 comes from index 6 and strIP2 from index 7, while index 8 is not
            // read and strIP3 keeps whatever the interop set. The list must have at least 6 +
            // min(IPCount - 1, 3) entries.
            if (ClassPtr.IPCount > 1)
            {
               ClassPtr.strIP1 = valueList[6];
               Tizen.Log.Info("CS_NET_SETTINGS", "strIP1[" + ClassPtr.strIP1 + "]");
            }

            if (ClassPtr.IPCount > 2)
            {
               ClassPtr.strIP2 = valueList[7];
               Tizen.Log.Info("CS_NET_SETTINGS", "strIP2[" + ClassPtr.strIP2 + "]");
            }
            if (ClassPtr.IPCount > 3)
            {
               ClassPtr.strIP3 = valueList[8];
               Tizen.Log.Info("CS_NET_SETTINGS", "strIP3[" + ClassPtr.strIP3 + "]");
            }
            Tizen.Log.Info("CS_NET_SETTINGS", "Releasing String values");

            NetworkLibIntrop.Interop_ReleaseStringPtrList(thisNetworkPtr);
         }
         catch (Exception e)
         {
            Tizen.Log.Error("CS_NET_SETTINGS", "Exception : " + e);
            throw e;
         }
         Common.EXIT("GetNetworkConfigInfo_wirelessIPv6");
      }
      public override IpMode GetIPMode()
      {
         Common.ENTER("GetIPMode_WirelessIPv6");
         try
         {
            IpMode value = ConfigWirelessIPv6Introps.Interop_GetIPModeWirelessIPV6(NetworkPtr);
            Common.EXIT("GetIPMode_WirelessIPv6");
            return value;
         }
         catch (Exception e)
         {
            Tizen.Log.Error("CS_NET_SETTINGS", "Exception : " + e);
            throw e;
         }
      }
      /// <summary>
      /// Unlike the wired and cellular classes, this asks the native handle instead of returning a
      /// constant.
      /// </summary>
      public override bool IsIPV6Supported()
      {
         Common.ENTER("IsIPV6Supported");
         try
         {
            bool ret = ConfigWirelessIPv6Introps.Interop_IsIPV6SupportedWirelessIPV6(NetworkPtr);
            Common.EXIT("IsIPV6Supported ret[" + ret + "]");
            return ret;
         }
         catch (Exception e)
         {
            Tizen.Log.Error("CS_NET_SETTINGS", "Exception : " + e);
            throw e;
         }
      }

      /// <summary>
      /// Throws, while the wired class only logs for the same call.
      /// </summary>
      public override void SetParametersWiFi(string bssid, int security, eWlanInterface iface)
      {
         throw new Exception("SetParametersWiFi NOT SUPPORTED FOR WirelessIPv6!!!");
      }
      /// <summary>
      /// Logs and returns without changing anything on the native side.
      /// </summary>
      public override void SetNetworkConfigInfo(in NetworkConfigInfo myCsStruct)
      {
         Tizen.Log.Error("CS_NET_SETTINGS", "SetNetworkConfigInfo NOT SUPPORTED FOR WirelessIPv6!!!");
      }
      public override void GetNetworkConfigInfoCellular(out CellularNetworkConfigInfo myCsStruct)
      {
         throw new Exception("GetNetworkConfigInfoCellular NOT SUPPORTED FOR WirelessIPv4!!!");
      }
   }
   /// <summary>
   /// Wired IPv6 handle: the same six-field read as wired IPv4, but with no extra addresses and no
   /// struct logging. It adds native IP mode and IPv6 support queries.
   /// </summary>
   public class WiredIPv6NetworkConfig : INetworkConfig
   {
      public WiredIPv6NetworkConfig(IntPtr networkPtr)
          : base(networkPtr)
      {
      }
      public override void GetNetworkConfigInfo(out NetworkConfigInfo ClassPtr)
      {
         Common.ENTER("GetNetworkConfigInfo_wiredIPv6");
         try
         {
            var thisNetworkPtr = ConfigWiredIPv6Introps.Interop_GetNetworkConfigInfoWiredIPV6(NetworkPtr, out ClassPtr);
            List<string> valueList = Common.MarshalListToManaged(thisNetworkPtr);

            // The fields keep the same index order as the IPv4 list.
            ClassPtr.strIP = valueList[0];
            ClassPtr.strGateway = valueList[1];
            ClassPtr.strSubnetMask = valueList[2];
            ClassPtr.strDNS = valueList[3];
            ClassPtr.strDNSSecond = valueList[4];
            ClassPtr.strMacAdd = valueList[5];
            Tizen.Log.Info("CS_NET_SETTINGS", "Releasing String values");

            // The list is freed only after the six values have been read.
            NetworkLibIntrop.Interop_ReleaseStringPtrList(thisNetworkPtr);
         }
         catch (Exception e)
         {
            Tizen.Log.Info("CS_NET_SETTINGS", "Exception : " + e);
            throw e;
         }
         Common.EXIT("GetNetworkConfigInfo_wiredIPv6");
      }

      public override IpMode GetIPMode()
      {
         Common.ENTER("GetIPMode_WiredIPv6");
         try
         {
            IpMode value = ConfigWiredIPv6Introps.Interop_GetIPModeWiredIPV6(NetworkPtr);
            // The mode is included in the EXIT log, so the returned value can be traced.
            Common.EXIT(string.Format("GetIPMode_WiredIPv6 [{0}]", value));
            return value;
         }
         catch (Exception e)
         {
            Tizen.Log.Info("CS_NET_SETTINGS", "Exception : " + e);
            throw e;
         }
      }
      public override bool IsIPV6Supported()
      {
         Common.ENTER("IsIPV6Supported");
         try
         {
            // Support comes from the native handle, so the result can differ per device or
            // connection.
            bool ret = ConfigWiredIPv6Introps.Interop_IsIPV6SupportedWiredIPV6(NetworkPtr);
            Common.EXIT(string.Format("IsIPV6Supported ret[{0}]", ret));
            return ret;
         }
         catch (Exception e)
         {
            Tizen.Log.Error("CS_NET_SETTINGS", "Exception : " + e);
            throw e;
         }
      }
      /// <summary>
      /// Throws, unlike WiredNetworkConfig, which logs for the same call.
      /// </summary>
      public override void SetParametersWiFi(string bssid, int security, eWlanInterface iface)
      {
         throw new Exception("SetParametersWiFi NOT SUPPORTED FOR WiredIPv6!!!");
      }
      public override void SetNetworkConfigInfo(in NetworkConfigInfo myCsStruct)
      {
         Tizen.Log.Error("CS_NET_SETTINGS", "SetNetworkConfigInfo NOT SUPPORTED FOR WiredIPv6!!!");
      }

      /// <summary>
      /// Throws, so this handle cannot be used for cellular details.
      /// </summary>
      public override void GetNetworkConfigInfoCellular(out CellularNetworkConfigInfo myCsStruct)
      {
         throw new Exception("GetNetworkConfigInfoCellular NOT SUPPORTED FOR WiredIPv4!!!");
      }
   }
}
