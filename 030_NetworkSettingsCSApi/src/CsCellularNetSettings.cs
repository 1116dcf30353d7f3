/*
 * Static wrappers around the native cellular calls: connect, disconnect, network and internet
 * status checks, last error and SIM lock info. Each wrapper logs an ENTER line, makes one native
 * call and logs EXIT. Any exception is logged under the shared tag and rethrown, so the EXIT line
 * appears only after a successful call.
 */
using System;
using Interop_LIB;

namespace Network.Settings.CSApi
{
    public class CsCellularNetSettings
    {
        //methods
        public static void ConnectCellular()
        {
            Common.ENTER("ConnectCellular");
            try
            {
                CellularNetSetInterop.Interop_ConnectCellular();
            }
            catch (Exception e)
            {
                Tizen.Log.Error(Common.LogTag, "ConnectCellular Exception : " + e);
                // The exception is passed on after logging, so the EXIT line below is skipped on
                // failure.
                throw e;
            }
            Common.EXIT("ConnectCellular");
        }

        public static void CheckNetworkStatusCellular()
        {
            Common.ENTER("CheckNetworkStatusCellular");
            try
            {
                CellularNetSetInterop.Interop_CheckNetworkStatusCellular();
            }
            catch (Exception e)
            {
                Tizen.Log.Error(Common.LogTag, "CheckNetworkStatusCellular Exception : " + e);
                throw e;
            }
            Common.EXIT("CheckNetworkStatusCellular");
        }

        public static void CheckInternetStatusCellular()
        {
            Common.ENTER("CheckInternetStatusCellular");
            try
            {
                CellularNetSetInterop.Interop_CheckInternetStatusCellular();
            }
            catch (Exception e)
            {
                Tizen.Log.Error(Common.LogTag, "CheckInternetStatusCellular Exception : " + e);
                throw e;
            }
            Common.EXIT("CheckInternetStatusCellular");
        }

        public static void DisconnectCellular()
        {
            Common.ENTER("DisconnectCellular");
            try
            {
                CellularNetSetInterop.Interop_DisconnectCellular();
            }
            catch (Exception e)
            {
                Tizen.Log.Error(Common.LogTag, "DisconnectCellular Exception : " + e);
                throw e;
            }
            Common.EXIT("DisconnectCellular");
        }

        public static MW_CAPI_ERROR GetLastErrorCellular()
        {
            Common.ENTER("GetLastErrorCellular");
            try
            {
                // EXIT is logged inside the try block because the method returns from there.
                MW_CAPI_ERROR ret = CellularNetSetInterop.Interop_GetLastErrorCellular();
                Tizen.Log.Info(Common.LogTag, "GetLastErrorCellular returned : " + ret);
                Common.EXIT("GetLastErrorCellular");
                return ret;
            }
            catch (Exception e)
            {
                Tizen.Log.Error(Common.LogTag, "GetLastErrorCellular Exception : " + e);
                throw e;

            }
        }

        public static void GetSimLockInfoCellular(out SIMLockInfo ClassPtr)
        {
            Common.ENTER("GetSimLockInfoCellular");
            try
            {
                // The native call fills the caller's out record, which is then logged field by
                // field before returning.
                CellularNetSetInterop.Interop_GetSimLockInfoCellular(out ClassPtr);
                Common.printSIMLockInfo(ClassPtr);
                Tizen.Log.Info(Common.LogTag, "GetSimLockInfoCellular returned");
            }
            catch (Exception e)
            {
                Tizen.Log.Error(Common.LogTag, "GetSimLockInfoCellular Exception : " + e);
                throw e;
            }
            Common.EXIT("GetSimLockInfoCellular");
        }
    };

}//namespace Network.Settings.CSApi
