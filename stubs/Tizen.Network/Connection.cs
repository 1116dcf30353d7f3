// Stand-in for the platform's Tizen.Network.Connection (connection manager): the current connection of an
// in-memory network, with the events the platform raises when it changes. Like the TV's network daemon it
// keeps the settings store's network keys in step (db/menu/network/network_type Wired/Wireless,
// db/wifi/enabled: the Wi-Fi switch, which the Wi-Fi device follows).
using System;
using System.Runtime.InteropServices;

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

        static ConnectionManager()
        {
            SettingsStore.Publish(type);
            SettingsStore.WatchWifiSwitch();
        }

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
            SettingsStore.Publish(newType);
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

    /// <summary>The network keys of the settings store (the vconf library), as the network daemon writes them.</summary>
    internal static class SettingsStore
    {
        internal const string NetworkTypeKey = "db/menu/network/network_type";
        internal const string WifiEnabledKey = "db/wifi/enabled";
        private static VconfCallback s_wifiSwitch;

        /// <summary>The network type follows the connection (a lost connection keeps the type); the Wi-Fi switch starts on.</summary>
        internal static void Publish(ConnectionType type)
        {
            if (type == ConnectionType.Ethernet || type == ConnectionType.WiFi)
            {
                vconf_set_str(NetworkTypeKey, type == ConnectionType.WiFi ? "Wireless" : "Wired");
            }
            if (vconf_get_int(WifiEnabledKey, out _) != 0)
            {
                vconf_set_int(WifiEnabledKey, 1);
            }
        }

        internal static bool IsWireless()
        {
            IntPtr value = vconf_get_str(NetworkTypeKey);
            string type = Marshal.PtrToStringAnsi(value);
            Marshal.FreeHGlobal(value);
            return type == "Wireless";
        }

        /// <summary>Switching Wi-Fi off or on turns the Wi-Fi device off or on.</summary>
        internal static void WatchWifiSwitch()
        {
            s_wifiSwitch = (node, data) => Tizen.Network.WiFi.WiFiManager.OnSwitch(vconf_get_int(WifiEnabledKey, out int on) == 0 && on == 1);
            vconf_notify_key_changed(WifiEnabledKey, s_wifiSwitch, IntPtr.Zero);
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void VconfCallback(IntPtr node, IntPtr userData);

        [DllImport("libvconf.so.0")]
        private static extern int vconf_set_str(string key, string value);

        [DllImport("libvconf.so.0")]
        private static extern IntPtr vconf_get_str(string key);

        [DllImport("libvconf.so.0")]
        private static extern int vconf_set_int(string key, int value);

        [DllImport("libvconf.so.0")]
        private static extern int vconf_get_int(string key, out int value);

        [DllImport("libvconf.so.0")]
        private static extern int vconf_notify_key_changed(string key, VconfCallback callback, IntPtr userData);
    }
}
