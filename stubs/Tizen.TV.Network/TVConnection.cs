// Stand-in for the TV's connection manager (Tizen.TV.Network.TVConnection): the current connection (from this
// machine's network interfaces), the online check, the default-gateway check and the Wi-Fi switch. The online check
// answers each new subscriber at once; nothing here watches the network. The Wi-Fi switch is kept in memory, on at
// start; a state set is the state later read.
using System;
using System.Linq;
using System.Net.NetworkInformation;

namespace Tizen.TV.Network.TVConnection
{
    public enum ConnectionType { Disconnected = 0, WiFi = 1, Cellular = 2, Ethernet = 3 }

    public class ConnectionItem
    {
        public ConnectionType Type { get; internal set; }
        public string Name { get; internal set; }
    }

    public class IsOnlineAsyncStateChangedEventArgs : EventArgs
    {
        public IsOnlineAsyncStateChangedEventArgs(int result) { Result = result; }
        /// <summary>0 when online.</summary>
        public int Result { get; }
    }

    public static class ConnectionManager
    {
        /// <summary>The first interface that is up and not loopback.</summary>
        public static ConnectionItem CurrentConnection
        {
            get
            {
                NetworkInterface nic = NetworkInterface.GetAllNetworkInterfaces().FirstOrDefault(n =>
                    n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback);
                if (nic == null)
                {
                    return new ConnectionItem { Type = ConnectionType.Disconnected, Name = "" };
                }
                ConnectionType type = nic.NetworkInterfaceType == NetworkInterfaceType.Wireless80211 ? ConnectionType.WiFi : ConnectionType.Ethernet;
                return new ConnectionItem { Type = type, Name = nic.Name };
            }
        }
    }

    public static class NetworkAPIs
    {
        private static EventHandler<IsOnlineAsyncStateChangedEventArgs> onlineHandlers;

        /// <summary>A new subscriber gets the online result at once: 0 when this machine has a connection.</summary>
        public static event EventHandler<IsOnlineAsyncStateChangedEventArgs> IsOnlineAsyncStateEventArgs
        {
            add
            {
                onlineHandlers += value;
                int result = ConnectionManager.CurrentConnection.Type == ConnectionType.Disconnected ? -1 : 0;
                value?.Invoke(null, new IsOnlineAsyncStateChangedEventArgs(result));
            }
            remove => onlineHandlers -= value;
        }
    }

    public static class NetworkProfileAPIs
    {
        /// <summary>True when this machine has a default gateway.</summary>
        public static int ConnProfileCheckDefaultGateway(ref bool hasDefaultGateway)
        {
            hasDefaultGateway = NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.OperationalStatus == OperationalStatus.Up)
                .Any(n => n.GetIPProperties().GatewayAddresses.Count > 0);
            return 0;
        }
    }

    public static class WifiAPIs
    {
        private static int wifiState = 1;

        /// <summary>1 when Wi-Fi is on, 0 when off.</summary>
        public static int GetWifiState(ref int state)
        {
            state = wifiState;
            return 0;
        }

        public static int SetWifiState(bool on)
        {
            wifiState = on ? 1 : 0;
            return 0;
        }
    }
}
