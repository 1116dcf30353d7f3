/*
 * Maps the device's current network connection to a display Status, and answers whether the
 * network is connected. CurrentNetworkStatus reads the connection type and state, from the
 * FSNetwork singleton cache when CACHE_NETWORK is 1 or from ConnectionManager otherwise, then
 * sends the result to the Ethernet, cellular or Wi-Fi helper. The Wi-Fi path also asks WiFiManager
 * for the connected access point and grades it by RSSI level. FlagNetworkConnected(true) bypasses
 * the cache, queries ConnectionManager and writes the fresh type and state back into the FSNetwork
 * cache.
 */
using System;
using Tizen.Applications;
using Tizen.Network.WiFi;
using Tizen.Network.Connection;

namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>
    /// Network Utility.
    ///
    /// Common utility for network status.
    /// </summary>
    public sealed class FSNetworkUtil
    {
        /// <summary>
        /// Status for display.
        /// </summary>
        public enum Status
        {
            /// <summary>
            /// The Wi-Fi values run from weakest to strongest, and each NoAccess value is its
            /// Connected counterpart plus 6, for example WifiMediumConnected 7 and
            /// WifiMediumNoAccess 13.
            /// </summary>
            Checking = 0,
            WireConnected = 1,
            WireConnectedNoAccess = 2,
            CellularConnected = 3,
            Disconnected = 4,
            WifiVeryWeakConnected = 5,
            WifiWeakConnected = 6,
            WifiMediumConnected = 7,
            WifiStrongConnected = 8,
            WifiVeryStrongConnected = 9,
            WifiNoSignal = 10,
            WifiVeryWeakNoAccess = 11,
            WifiWeakNoAccess = 12,
            WifiMediumNoAccess = 13,
            WifiStrongNoAccess = 14,
            WifiVeryStrongNoAccess = 15,
        }
        /// <summary>
        /// Network Status
        /// </summary>
        /// <param name="flagOnline">
        /// flag for isOnline
        /// </param>
        /// <returns>
        /// Status network status for appropriate expression.
        /// </returns>
        public static Status CurrentNetworkStatus(bool flagOnline)
        {
            // These defaults remain if both reads fail, so a failed lookup falls through to
            // Status.Disconnected rather than Checking.
            ConnectionType connectionType = ConnectionType.Disconnected;
            ConnectionState connectionState = ConnectionState.Disconnected;

            try
            {
                // CACHE_NETWORK is a readonly 1, so this branch reads the FSNetwork cache, and the
                // direct ConnectionManager query below is not reached.
                if (CACHE_NETWORK == 1)
                {
                    connectionType = Singleton<FSNetwork>.GetInstance().Type();
                    connectionState = Singleton<FSNetwork>.GetInstance().State();
                }
                else
                {
                    try
                    {
                        ConnectionItem item = ConnectionManager.CurrentConnection;
                        connectionType = item.Type;
                        connectionState = item.State;
                    }
                    catch (Exception e)
                    {
                        FSLogger.Error(e);
                    }
                }

                FSLogger.DebugC("CnrrentNetworkStatus flagOnline:%s1, connectionType: %s2, connectionState: %s3",
                        flagOnline ? "T" : "F",
                        FSLogger.GetEnumName(connectionType), FSLogger.GetEnumName(connectionState));
            }
            catch (Exception e)
            {
                // An exception here, including one from the cache read, is only logged, and the
                // switch still runs on whatever values were assigned before it.
                FSLogger.Exception(e);
            }

            // flagOnline only separates connected from connected-without-access; the connection
            // type alone picks the branch.
            switch (connectionType)
            {
                case ConnectionType.Ethernet:
                    return EthernetStatus(connectionState, flagOnline);
                case ConnectionType.Cellular:
                    return CellularStatus(connectionState, flagOnline);
                case ConnectionType.WiFi:
                    return WiFiStatus(flagOnline);
                case ConnectionType.Disconnected:
                    return Status.Disconnected;
                default:
                    // Connection types other than the four handled above are reported as Checking.
                    return Status.Checking;
            }
        }

        /// <summary>
        /// Check network connected status.
        /// </summary>
        /// <returns>true if network connected</returns>
        public static bool FlagNetworkConnected()
        {
            return FlagNetworkConnected(false);
        }

        //
        //  Common Private
        //
        internal static bool FlagNetworkConnected(bool force)
        {
            // Without force the cached state is trusted, so callers that need a live answer must
            // pass true.
            if ((CACHE_NETWORK == 1) && !force)
            {
                return (Singleton<FSNetwork>.GetInstance().State() == ConnectionState.Connected) ? true : false;
            }

            try
            {
                // An exception from this query or the cache update is caught below and yields
                // false.
                ConnectionItem state = ConnectionManager.CurrentConnection;

                FSLogger.ErrorC("connectionState: State:%s1, Type:%s2",
                        FSLogger.GetEnumName(state.State),
                        FSLogger.GetEnumName(state.Type));

                // The cache is refreshed before the check below, so even a disconnected result
                // updates what later cached reads return.
                Singleton<FSNetwork>.GetInstance().UpdateConnectionInfo(state.State, state.Type);

                if (state.State == ConnectionState.Connected)
                    return true;
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }

            return false;
        }

        //
        //  Private
        //
        private static Status EthernetStatus(ConnectionState connectionState,
                                              bool flagOnline)
        {
            // Any state other than Connected, such as a connection still in progress, counts as
            // Disconnected.
            if (connectionState == ConnectionState.Connected)
            {
                if (flagOnline)
                {
                    return Status.WireConnected;
                }
                else
                {
                    return Status.WireConnectedNoAccess;
                }
            }

            return Status.Disconnected;
        }

        private static Status CellularStatus(ConnectionState connectionState,
                                              bool flagOnline)
        {
            if (connectionState == ConnectionState.Connected)
            {
                if (flagOnline)
                {
                    return Status.CellularConnected;
                }
                else
                {
                    return Status.WireConnectedNoAccess;
                }
            }
            return Status.Disconnected;
        }

        /// <summary>
        ///
        ///     WifiVeryWeakConnected,
        ///     WifiWeakConnected,
        ///     WifiMediumConnected,
        ///     WifiStrongConnected,
        ///     WifiVeryStrongConnected,
        /// </summary>
        private static Status WiFiStatus(bool flagOnline)
        {
            try
            {
                // The using block disposes the access point handle on every return path, including
                // the early returns inside it.
                using (WiFiAP ap = WiFiManager.GetConnectedAP())
                {
                    // A null access point is treated the same as no signal rather than as an
                    // error.
                    if (ap == null)
                    {
                        FSLogger.DebugC("GetConnectedAP can be null, means Disconnected");
                        return Status.WifiNoSignal;
                    }

                    FSLogger.DebugC("ConnectionState: %s1 /level: %d1",
                        ap.NetworkInformation.Rssi, FSLogger.GetEnumName(WiFiManager.ConnectionState) );
                    // Only an explicit Disconnected state returns no signal; every other Wi-Fi
                    // state, including ones still connecting, is graded by signal level.
                    switch(WiFiManager.ConnectionState)
                    {
                        case WiFiConnectionState.Disconnected:
                            return Status.WifiNoSignal;
                        default:
                            return WiFiLevel(ap.NetworkInformation.RssiLevel, flagOnline);
                    }
                }
            }
            catch (InvalidOperationException e)
            {
                FSLogger.DebugC("InvalidOperationException means no signal: %s1", e.Message);
                return Status.WifiNoSignal;
            }
            catch (NotSupportedException e)
            {
                FSLogger.DebugC("System Not Supported: %s1", e.Message);
                return Status.WifiNoSignal;
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
                return Status.WifiNoSignal;
            }
        }

        /// <summary>
        /// Turns the five RSSI levels into the five strength grades, with flagOnline choosing the
        /// Connected or NoAccess form; for example Level2 with flagOnline false gives
        /// WifiMediumNoAccess.
        /// </summary>
        private static Status WiFiLevel(WiFiRssiLevel rssiLevel, bool flagOnline)
        {
            FSLogger.DebugC("WiFiRssiLevel: %s1 ,/FlagOnline: %s2",
                FSLogger.GetEnumName(rssiLevel), flagOnline ? "T" : "F");
            switch (rssiLevel)
            {
                case WiFiRssiLevel.Level0:
                    if (flagOnline == true)
                        return Status.WifiVeryWeakConnected;
                    else
                        return Status.WifiVeryWeakNoAccess;
                case WiFiRssiLevel.Level1:
                    if (flagOnline == true)
                        return Status.WifiWeakConnected;
                    else
                        return Status.WifiWeakNoAccess;
                case WiFiRssiLevel.Level2:
                    if (flagOnline == true)
                        return Status.WifiMediumConnected;
                    else
                        return Status.WifiMediumNoAccess;
                case WiFiRssiLevel.Level3:
                    if (flagOnline == true)
                        return Status.WifiStrongConnected;
                    else
                        return Status.WifiStrongNoAccess;
                case WiFiRssiLevel.Level4:
                    if (flagOnline == true)
                        return Status.WifiVeryStrongConnected;
                    else
                        return Status.WifiVeryStrongNoAccess;
                default:
                    // This exception is caught by the general handler in WiFiStatus, which returns
                    // WifiNoSignal.
                    throw new Exception("Invalid  RssiLevel: " + rssiLevel);
            }
        }

        /// <summary>
        /// Because this is readonly and set to 1, both public entry points read the FSNetwork cache
        /// unless FlagNetworkConnected is called with force set to true.
        /// </summary>
        internal static readonly int CACHE_NETWORK = 1;
    }
}
