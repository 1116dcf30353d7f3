using System;
using Interop_LIB;

namespace Network.Settings.CSApi
{
   /// <summary>
   /// Static entry point: it starts and stops the native library, builds the INetworkConfig object
   /// for each type, and makes the Wi-Fi state calls.
   /// </summary>
   public class CsNetLibSettings
   {
      public delegate void CallbackFunc(network_callbacks_t status);
      /// <summary>
      /// The delegate is kept in a static field so it stays alive while native code holds the
      /// callback. A delegate that was only a local could be collected while the callback is still
      /// in use.
      /// </summary>
      static NetworkLibIntrop.networklibCB networklib_cb;
      private static CsNetLibSettings.CallbackFunc mCallbackFunc;

      /// <summary>
      /// Initializes the network library.
      /// This API is used to register a callback used for getting the status of Network(libnet)
      /// </summary>
      /// <param name="cb">callback to be passed</param>
      static public void InitializeNetworkLib(CsNetLibSettings.CallbackFunc cb)
      {
         Common.ENTER("InitializeNetworkLib");

         // The wrapper reads mCallbackFunc when each status arrives, so calling this again
         // redirects later callbacks to the new handler. A null cb throws inside the callback.
         mCallbackFunc = cb;
         networklib_cb = (network_callbacks_t status) =>
         {
            Tizen.Log.Info("CS_NET_SETTINGS", $"***********SUCCESS [{status}] ***********");
            mCallbackFunc(status);
         };
         try
         {
            // Unlike the other calls, a failure here is only logged and not rethrown, so the
            // caller cannot tell whether init succeeded.
            NetworkLibIntrop.Interop_InitializeNetworkLib(networklib_cb);
            Tizen.Log.Info("CS_NET_SETTINGS", "Interop_InitializeNetworkLib returned ");
         }
         catch (Exception e)
         {
            Tizen.Log.Error("CS_NET_SETTINGS", "Exception : " + e);
         }
         Common.EXIT("");
      }

      /// <summary>
      /// Gets configurations of Wi-Fi / Ethernet / Cellular / internet (Case insensitive).
      /// This API is used to get the network configuration.You should call GetIPMode, GetNetworkConfigInfo or GetNetworkConfigInfoCellular
      /// according to NetIndex.
      /// </summary>
      public static INetworkConfig GetNetworkConfigPtr(NetworkType netType)
      {
         Common.ENTER("GetNetworkConfigPtr");
         try
         {
            INetworkConfig _netWorkConfigPtr = null;
            IntPtr networkPtr = NetworkLibIntrop.Interop_GetNetworkConfigPtr(netType);
            // A zero pointer returns null before the switch, so the config classes are never built
            // around a null handle.
            if (networkPtr == IntPtr.Zero)
            {
               Tizen.Log.Info("CS_NET_SETTINGS", "NetworkPtr is NULL");
               return null;
            }

            Tizen.Log.Info("CS_NET_SETTINGS", $"NetworkPtr is [{netType}]");

            switch (netType)
            {
               // NONE and unknown types also return null, so callers must null-check the result
               // for every type.
               case NetworkType.NETWORK_TYPE_NONE:
                  return null;
               case NetworkType.NETWORK_TYPE_WIRED:
                  _netWorkConfigPtr = new WiredNetworkConfig(networkPtr);
                  break;
               case NetworkType.NETWORK_TYPE_WIRELESS:
                  // WiFiNetworkConfig is the IPv4 Wi-Fi type.
                  _netWorkConfigPtr = new WiFiNetworkConfig(networkPtr);
                  break;
               case NetworkType.NETWORK_TYPE_CELLULAR:
                  _netWorkConfigPtr = new CellularNetworkConfig(networkPtr);
                  break;
               case NetworkType.NETWORK_TYPE_WIFIIPV6:
                  _netWorkConfigPtr = new WirelessIPv6NetworkConfig(networkPtr);
                  break;
               case NetworkType.NETWORK_TYPE_WIREDIPV6:
                  _netWorkConfigPtr = new WiredIPv6NetworkConfig(networkPtr);
                  break;
               default:
                  Tizen.Log.Info("CS_NET_SETTINGS", "netType is Invalid");
                  return null;
            }
            Common.EXIT("GetNetworkConfigPtr");
            return _netWorkConfigPtr;
         }
         catch (Exception e)
         {
            Tizen.Log.Info("CS_NET_SETTINGS", "Exception : " + e);
            throw e;
         }
      }

      /// <summary>
      /// Gets State of Wi-Fi Connection
      /// </summary>
      /// <return>
      /// Returns enum of WIFI_CONNECTION_STATE
      /// </return>
      /// <exception>
      /// Throws exception as an error string.
      /// </exception>
      public static int GetWifiConnectionState()
      {
         // -1 is only the starting value; on failure the method throws, so the caller never
         // receives it.
         int state = -1;
         try
         {
            state = NetworkLibIntrop.Interop_GetWifiConnectionState();
         }
         catch (Exception e)
         {
            Tizen.Log.Error("CS_NET_SETTINGS", "GetWifiConnectionState Exception : " + e);
            throw e;
         }
         return state;
      }

      /// <summary>
      /// This API gets whether the device is capable of supporting Wi-Fi.
      /// </summary>

      public static bool IsWifiMacValid()
      {
         bool ret = false;
         try
         {
            ret = NetworkLibIntrop.Interop_IsWifiMacValid();
         }
         catch (Exception e)
         {
            Tizen.Log.Error("CS_NET_SETTINGS", "IsWifiMacValid Exception : " + e);
            throw e;
         }
         return ret;
      }

      /// <summary>
      /// Freq is passed to the native check unchanged; this method does no range check.
      /// </summary>
      public static bool IsWiFi6EFreq(int Freq)
      {
         bool ret = false;
         try
         {
            ret = NetworkLibIntrop.Interop_IsWiFi6EFreq(Freq);
         }
         catch (Exception e)
         {
            Tizen.Log.Error("CS_NET_SETTINGS", "IsWiFi6EFreq Exception : " + e);
            throw e;
         }
         return ret;
      }

      /// <summary>
      /// Deinitializes the network library.
      /// This API is used to deinit the network lib and release the resources.
      /// </summary>
      public static void DeinitializeNetworkLib()
      {
         Common.ENTER("DeinitializeNetworkLib");
         try
         {
            NetworkLibIntrop.Interop_DeinitializeNetworkLib();
         }
         catch (Exception e)
         {
            Tizen.Log.Error("CS_NET_SETTINGS", "DeinitializeNetworkLib Exception : " + e);
            throw e;
         }
         Common.EXIT("DeinitializeNetworkLib");
      }

      /// <summary>
      /// Gets status of Wi-Fi from the Setting Data Base.
      /// </summary>
      /// <return>
      /// Return 1 on success and 0 on failure
      /// </return>

      public static int GetWiFiEnabled()
      {
         int ret = 0;
         Common.ENTER("GetWiFiEnabled");
         try
         {
            // The value comes from the native call as is; see the return notes above for its
            // meaning.
            ret = NetworkLibIntrop.Interop_GetWiFiEnabled();
         }
         catch (Exception e)
         {
            Tizen.Log.Error("CS_NET_SETTINGS", "GetWiFiEnabled Exception : " + e);
            throw e;
         }
         Common.EXIT("GetWiFiEnabled");
         return ret;
      }

      ///<summary>
      /// Set WiFi status in setting DB. This is only to update the db, it should not trigger actual action
      ///</summary>
      /// <param name="val">
      /// Value to be set in database.1 for enabled and 0 for disabled
      /// </param>
      /// <return>
      /// None
      /// </return>
      public static void SetWifiEnabled(int val)
      {
         Common.ENTER("SetWifiEnabled");
         try
         {
            // val is passed unchecked; 1 means enabled and 0 means disabled.
            NetworkLibIntrop.Interop_SetWiFiEnabled(val);
         }
         catch (Exception e)
         {
            Tizen.Log.Error("CS_NET_SETTINGS", "SetWifiEnabled Exception : " + e);
            throw e;
         }
         Common.EXIT("SetWifiEnabled");
      }

      /// <summary>
      /// This API gets protocol type of Wi-Fi device.
      /// </summary>

      public static eProtocolType GetWiFiProtocol()
      {
         Common.ENTER("GetWiFiProtocol");
         // N is only the starting value; on failure the method throws, so the caller never
         // receives it.
         eProtocolType protoType = eProtocolType.N;
         try
         {
            protoType = NetworkLibIntrop.Interop_GetWiFiProtocol();
         }
         catch (Exception e)
         {
            Tizen.Log.Error("CS_NET_SETTINGS", "GetWiFiProtocol Exception : " + e);
            throw e;
         }
         return protoType;
      }
   }
}
