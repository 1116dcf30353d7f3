// Stand-in for the platform's Tizen.Network.Connection (connection manager): the current connection of an
// in-memory network, with the events the platform raises when it changes.
using System;

namespace Tizen.Network.Connection
{
    public enum ConnectionType { Disconnected = 0, WiFi = 1, Cellular = 2, Ethernet = 3, Bluetooth = 4, Net_Proxy = 5 }

    public enum ConnectionState { Deactivated = 0, Disconnected = 1, Connected = 2 }

    public enum EthernetCableState { Detached = 0, Attached = 1 }

    public class ConnectionItem
    {
        internal ConnectionItem(ConnectionType type, ConnectionState state) { Type = type; State = state; }
        public ConnectionType Type { get; }
        public ConnectionState State { get; }
    }

    public class ConnectionTypeEventArgs : EventArgs
    {
        internal ConnectionTypeEventArgs(ConnectionType type) { ConnectionType = type; }
        public ConnectionType ConnectionType { get; }
    }

    public class EthernetCableStateEventArgs : EventArgs
    {
        internal EthernetCableStateEventArgs(EthernetCableState state) { State = state; }
        public EthernetCableState State { get; }
    }

    public class AddressEventArgs : EventArgs
    {
        internal AddressEventArgs(string ipv4, string ipv6) { IPv4Address = ipv4; IPv6Address = ipv6; }
        public string IPv4Address { get; }
        public string IPv6Address { get; }
    }

    /// <summary>The current connection. Its state is the in-memory network's: set it with SetConnection.</summary>
    public static class ConnectionManager
    {
        private static ConnectionType type = Initial();

        public static event EventHandler<ConnectionTypeEventArgs> ConnectionTypeChanged;
        public static event EventHandler<EthernetCableStateEventArgs> EthernetCableStateChanged;
        public static event EventHandler<AddressEventArgs> IPAddressChanged;
        public static event EventHandler<AddressEventArgs> ProxyAddressChanged;

        public static ConnectionItem CurrentConnection =>
            new ConnectionItem(type, type == ConnectionType.Disconnected ? ConnectionState.Disconnected : ConnectionState.Connected);

        /// <summary>Changes the network (Disconnected for no network) and raises the events the platform raises.</summary>
        public static void SetConnection(ConnectionType newType)
        {
            ConnectionType old = type;
            if (old == newType)
            {
                return;
            }
            type = newType;
            if (old == ConnectionType.Ethernet || newType == ConnectionType.Ethernet)
            {
                EthernetCableStateChanged?.Invoke(null, new EthernetCableStateEventArgs(
                    newType == ConnectionType.Ethernet ? EthernetCableState.Attached : EthernetCableState.Detached));
            }
            Tizen.Network.WiFi.WiFiManager.OnConnectionChanged(old, newType);
            ConnectionTypeChanged?.Invoke(null, new ConnectionTypeEventArgs(newType));
            string ip = newType == ConnectionType.Disconnected ? "" : "127.0.0.1";
            IPAddressChanged?.Invoke(null, new AddressEventArgs(ip, ""));
            ProxyAddressChanged?.Invoke(null, new AddressEventArgs("", ""));
        }

        private static ConnectionType Initial()
        {
            switch ((Environment.GetEnvironmentVariable("TV_NETWORK") ?? "ethernet").ToLowerInvariant())
            {
                case "none":
                case "offline":
                case "disconnected":
                    return ConnectionType.Disconnected;
                case "wifi":
                    return ConnectionType.WiFi;
                default:
                    return ConnectionType.Ethernet;
            }
        }
    }
}
