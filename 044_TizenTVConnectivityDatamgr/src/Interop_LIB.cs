using System;
using System.Runtime.InteropServices;
using Tizen.TV.Connectivity.Datamgr;

namespace Interop_LIB
{
    /// <summary>
    /// Calls into the connectivity data manager's library: a typed key/value store that notifies
    /// per-key listeners when a value is set. Getters and setters return 0 on success.
    /// </summary>
    internal static class CDatamgr
    {
        internal const string Library = "/usr/lib/libvd-connectivity-data-mgr.so";

        /// <summary>
        /// Called with the changed key's node; the node is valid only during the call.
        /// </summary>
        internal delegate void key_callback(ref DataNode node, IntPtr user_data);

        [DllImport(Library, EntryPoint = "datamgr_get_bool")]
        internal static extern int getBool(string key, IntPtr val);

        [DllImport(Library, EntryPoint = "datamgr_get_int")]
        internal static extern int getInt(string key, IntPtr val);

        /// <summary>
        /// Returns null when the key holds no string.
        /// </summary>
        [DllImport(Library, EntryPoint = "datamgr_get_string")]
        internal static extern string getString(string key);

        [DllImport(Library, EntryPoint = "datamgr_set_bool")]
        internal static extern int setBool(string key, bool val);

        [DllImport(Library, EntryPoint = "datamgr_set_int")]
        internal static extern int setInt(string key, int val);

        [DllImport(Library, EntryPoint = "datamgr_set_string")]
        internal static extern int setString(string key, string val, int len);

        [DllImport(Library, EntryPoint = "datamgr_set_key_status_changed_cb")]
        internal static extern int setKeyStatusChangedCallback(string key, key_callback callback, IntPtr user_data);

        [DllImport(Library, EntryPoint = "datamgr_unset_key_status_changed_cb")]
        internal static extern int unsetKeyStatusChangedCallback(string key, key_callback callback);
    }

    /// <summary>
    /// Calls into the same library for the BLE remote extras. These return nonzero on success.
    /// </summary>
    internal static class CBleExtended
    {
        [DllImport(CDatamgr.Library, EntryPoint = "ble_extended_get_remoteless_qr_url")]
        internal static extern int getRemotelessQrUrl(out string url);

        [DllImport(CDatamgr.Library, EntryPoint = "ble_extended_get_shared_key")]
        internal static extern int getSharedKey(out string key);
    }
}
