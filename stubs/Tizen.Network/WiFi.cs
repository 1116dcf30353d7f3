// Stand-in for the platform's Tizen.Network.WiFi (Wi-Fi manager): a Wi-Fi device that is on, a scan list of
// a few access points, saved configurations, and connection-state events raised when a connection changes;
// the device follows the Wi-Fi switch of the settings store (see SettingsStore in Connection.cs).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Tizen.Network.Connection;

namespace Tizen.Network.WiFi
{
    public enum WiFiConnectionState { Failure = -1, Disconnected = 0, Association = 1, Configuration = 2, Connected = 3 }

    public enum WiFiDeviceState { Deactivated = 0, Activated = 1 }

    public enum WiFiRssiLevel { Level0 = 0, Level1 = 1, Level2 = 2, Level3 = 3, Level4 = 4 }

    public class WiFiNetwork
    {
        internal WiFiNetwork(string essid, int rssi, int frequency) { Essid = essid; Rssi = rssi; Frequency = frequency; }
        public string Essid { get; }
        public int Rssi { get; }
        public int Frequency { get; }
        public WiFiRssiLevel RssiLevel =>
            Rssi >= -55 ? WiFiRssiLevel.Level4 : Rssi >= -65 ? WiFiRssiLevel.Level3 : Rssi >= -75 ? WiFiRssiLevel.Level2 :
            Rssi >= -85 ? WiFiRssiLevel.Level1 : WiFiRssiLevel.Level0;
    }

    public class WiFiAP : IDisposable
    {
        internal WiFiAP(WiFiNetwork network) { NetworkInformation = network; }
        public WiFiNetwork NetworkInformation { get; }

        /// <summary>Connects to this access point: the network becomes a Wi-Fi connection to it.</summary>
        public Task ConnectAsync()
        {
            WiFiManager.Connect(this);
            return Task.CompletedTask;
        }

        public void Dispose() { }
    }

    public class WiFiConfiguration
    {
        internal WiFiConfiguration(string name, int frequency) { Name = name; Frequency = frequency; }
        public string Name { get; }
        public int Frequency { get; }
    }

    public class ConnectionStateChangedEventArgs : EventArgs
    {
        internal ConnectionStateChangedEventArgs(WiFiConnectionState state, WiFiAP ap) { State = state; AP = ap; }
        public WiFiConnectionState State { get; }
        public WiFiAP AP { get; }
    }

    public class DeviceStateChangedEventArgs : EventArgs
    {
        internal DeviceStateChangedEventArgs(WiFiDeviceState state) { State = state; }
        public WiFiDeviceState State { get; }
    }

    public class RssiLevelChangedEventArgs : EventArgs
    {
        internal RssiLevelChangedEventArgs(WiFiRssiLevel level) { Level = level; }
        public WiFiRssiLevel Level { get; }
    }

    public static class WiFiManager
    {
        private static readonly WiFiNetwork[] air =
        {
            new WiFiNetwork("Home", -50, 2412),
            new WiFiNetwork("Home_5G", -60, 5180),
            new WiFiNetwork("Office", -72, 2437),
            new WiFiNetwork("Guest", -88, 2462),
        };
        private static readonly List<WiFiConfiguration> saved = new List<WiFiConfiguration> { new WiFiConfiguration("Home", 2412) };
        private static List<WiFiAP> found = new List<WiFiAP>();
        private static List<WiFiAP> foundSpecific = new List<WiFiAP>();
        private static WiFiAP connected =
            ConnectionManager.CurrentConnection.Type == ConnectionType.WiFi ? new WiFiAP(air[0]) : null;

        public static event EventHandler<ConnectionStateChangedEventArgs> ConnectionStateChanged;
        public static event EventHandler<DeviceStateChangedEventArgs> DeviceStateChanged;
        public static event EventHandler<RssiLevelChangedEventArgs> RssiLevelChanged;

        public static WiFiConnectionState ConnectionState =>
            connected != null ? WiFiConnectionState.Connected : WiFiConnectionState.Disconnected;

        public static WiFiAP GetConnectedAP() => connected;

        public static IEnumerable<WiFiConfiguration> GetWiFiConfigurations() => saved.ToList();

        /// <summary>Scans on one frequency (any frequency when it is -1).</summary>
        public static Task StartMultiScan(int frequency)
        {
            found = air.Where(n => frequency <= 0 || n.Frequency == frequency).Select(n => new WiFiAP(n)).ToList();
            return Task.CompletedTask;
        }

        public static IEnumerable<WiFiAP> GetFoundAPs() => found;

        public static Task ScanSpecificAPAsync(string essid)
        {
            foundSpecific = air.Where(n => n.Essid == essid).Select(n => new WiFiAP(n)).ToList();
            return Task.CompletedTask;
        }

        public static IEnumerable<WiFiAP> GetFoundSpecificAPs() => foundSpecific;

        public static void CreateSpecificHandle() { }

        public static void DestroySpecificHandle() { }

        internal static void Connect(WiFiAP ap)
        {
            ConnectionStateChanged?.Invoke(null, new ConnectionStateChangedEventArgs(WiFiConnectionState.Association, ap));
            ConnectionStateChanged?.Invoke(null, new ConnectionStateChangedEventArgs(WiFiConnectionState.Configuration, ap));
            connected = ap;
            if (!saved.Any(c => c.Name == ap.NetworkInformation.Essid))
            {
                saved.Add(new WiFiConfiguration(ap.NetworkInformation.Essid, ap.NetworkInformation.Frequency));
            }
            ConnectionManager.SetConnection(ConnectionType.WiFi);
        }

        /// <summary>The Wi-Fi switch changed: off drops a Wi-Fi connection; on joins a saved access point in range
        /// when the network type is wireless and nothing is connected.</summary>
        internal static void OnSwitch(bool on)
        {
            if (!on && ConnectionManager.CurrentConnection.Type == ConnectionType.WiFi)
            {
                ConnectionManager.SetConnection(ConnectionType.Disconnected);
            }
            DeviceStateChanged?.Invoke(null, new DeviceStateChangedEventArgs(on ? WiFiDeviceState.Activated : WiFiDeviceState.Deactivated));
            WiFiNetwork known = air.FirstOrDefault(n => saved.Any(c => c.Name == n.Essid));
            if (on && known != null && SettingsStore.IsWireless() && ConnectionManager.CurrentConnection.Type == ConnectionType.Disconnected)
            {
                Connect(new WiFiAP(known));
            }
        }

        internal static void OnConnectionChanged(ConnectionType old, ConnectionType now)
        {
            if (now == ConnectionType.WiFi)
            {
                connected = connected ?? new WiFiAP(air[0]);
                ConnectionStateChanged?.Invoke(null, new ConnectionStateChangedEventArgs(WiFiConnectionState.Connected, connected));
                RssiLevelChanged?.Invoke(null, new RssiLevelChangedEventArgs(connected.NetworkInformation.RssiLevel));
            }
            else if (old == ConnectionType.WiFi && connected != null)
            {
                WiFiAP was = connected;
                connected = null;
                ConnectionStateChanged?.Invoke(null, new ConnectionStateChangedEventArgs(WiFiConnectionState.Disconnected, was));
            }
        }
    }
}
