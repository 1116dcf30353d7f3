using System;
using System.Runtime.InteropServices;
using Manager = Tizen.TV.Connectivity.WocConManager.WocConnMgr;

namespace Interop_LIB
{
    /// <summary>
    /// Calls into the WOC connection manager's library. Lists and the status come back as native
    /// arrays/structs (WocMarshaled, WocStatusMarshaled) that the caller releases with Free.
    /// </summary>
    internal static class WocConnMgr
    {
        private const string Library = "/usr/lib/libwoc-conn-mgr.so";

        [DllImport(Library, EntryPoint = "woc_register_connected_cb")]
        internal static extern void RegisterWocConnectedNotification(Manager.OnConnectionChangedMarshalled callback);

        [DllImport(Library, EntryPoint = "woc_register_conn_state_changed_cb")]
        internal static extern void RegisterConnectionStateChangedCb(Manager.OnConnStateChangedCwrapper callback, IntPtr userData);

        [DllImport(Library, EntryPoint = "woc_register_led_status_cb")]
        internal static extern void RegisterWocLedStatusNotification(Manager.OnLedPowerChanged callback);

        [DllImport(Library, EntryPoint = "woc_start_scan")]
        internal static extern void StartScan(uint sec);

        [DllImport(Library, EntryPoint = "woc_stop_scan")]
        internal static extern void StopScan();

        [DllImport(Library, EntryPoint = "woc_get_discovered_wocs")]
        internal static extern IntPtr GetDiscoveredWocs(out int count);

        [DllImport(Library, EntryPoint = "woc_get_paired_wocs")]
        internal static extern IntPtr GetPairedWocs(out int count);

        [DllImport(Library, EntryPoint = "woc_get_connected_wocs")]
        internal static extern IntPtr GetConnectedWocs(out int count);

        [DllImport(Library, EntryPoint = "woc_get_status")]
        internal static extern IntPtr GetWocStatus();

        [DllImport(Library, EntryPoint = "woc_get_conn_status")]
        internal static extern int GetConnStatus();

        [DllImport(Library, EntryPoint = "woc_connect")]
        internal static extern void ConnectWoc(string id);

        [DllImport(Library, EntryPoint = "woc_disconnect")]
        internal static extern void DisconnectWoc(string id);

        [DllImport(Library, EntryPoint = "woc_remove")]
        internal static extern void RemoveWoc(string id);

        [DllImport(Library, EntryPoint = "woc_control_led")]
        internal static extern void ControlLed(string id, bool on);

        [DllImport(Library, EntryPoint = "woc_free")]
        internal static extern void Free(IntPtr data);
    }
}
