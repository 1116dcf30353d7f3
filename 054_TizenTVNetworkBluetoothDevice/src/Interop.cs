/*
 * Declare the P/Invoke surface over the Bluetooth settings library and the GLib list helpers, used
 * to read, change and watch Bluetooth speaker state, volume, device lists and manufacturer data.
 * Queries that return lists or records fill an out pointer that still refers to native memory, and
 * matching free entry points take that memory back. Change notifications arrive through Cdecl
 * delegates registered with a user-data pointer and removed by parameterless unregister calls.
 * Manufacturer data moves as raw native buffers plus byte lengths, tagged by the link-type and
 * data-type enums declared here.
 */
using System;
using System.Runtime.InteropServices;

namespace Tizen.TV.Network.BluetoothDevice
{
    /// <summary>
    /// Selects which field ReadSpecificManufacturerData and ParseManufacturerData extract. It
    /// crosses to native code as its integer value, so the explicit numbers must stay in step with
    /// the native library.
    /// </summary>
    public enum SpecificManufacuterDataType
    {
        QuavilorDeviceIndex = 0,
        QuavilorIconIndex = 1,
        DeviceId = 2
    }

    /// <summary>
    /// Used as input to WriteManufacturerData and ParseManufacturerData and as an out value of
    /// ReadManufacturerData, so a read result can be passed straight into a parse call.
    /// </summary>
    public enum ManufacturerDataLinkType
    {
        BT = 0,
        BLE = 1
    }

    /// <summary>
    /// Delivered by the connecting-status callback. BLUETOOTH_SPEAKER_CONNECTED shares the value 2
    /// with Done, so the two compare equal, and turning 2 into text may give either name.
    /// </summary>
    public enum ConnectingStatus
    {
        None = 0,
        InProgress = 1,
        Done = 2,
        // The name the quick settings (007) use.
        BLUETOOTH_SPEAKER_CONNECTED = Done,
    }

    internal static class Interop
    {
        internal static class Libraries
        {
            /// <summary>
            /// Absolute paths make loading independent of the library search path. A missing file
            /// surfaces as DllNotFoundException on the first call through an import that uses it.
            /// </summary>
            public const string LibBtSettings = "/usr/lib/libbt-settings-api.so";
            public const string LibGlib = "/usr/lib/libglib-2.0.so.0";
        }

        internal static class LibBluetootDevice
        {
            /// <summary>
            /// Returns an int status and writes a native pointer into speakers. That memory stays
            /// native: read it with Marshal helpers before handing it to
            /// FreeConnectedBtSpeakerInfo.
            /// </summary>
            [DllImport(Libraries.LibBtSettings, EntryPoint = "bt_settings_get_connected_bt_speaker_infos")]
            internal static extern int GetConnectedBtSpeakerInfo(out IntPtr speakers);

            /// <summary>
            /// Two overloads share this name. This one passes an id and a pointer to caller-owned
            /// native memory, and the next one passes a single serialized string. C# chooses
            /// between them by argument count.
            /// </summary>
            [DllImport(Libraries.LibBtSettings, EntryPoint = "bt_settings_set_connected_bt_speaker_info")]
            internal static extern int SetConnectedBtSpeakerInfo(string vsid, IntPtr speakerInfo);

            [DllImport(Libraries.LibBtSettings, EntryPoint = "bt_settings_set_connected_bt_speaker_info_with_serialization")]
            internal static extern int SetConnectedBtSpeakerInfo([MarshalAs(UnmanagedType.LPStr)]string data);

            /// <summary>
            /// The out parameter passes the address of the caller's pointer variable, not the
            /// pointer value, so the native side receives a pointer to the pointer. FreeDeviceList
            /// below takes its list by value instead.
            /// </summary>
            [DllImport(Libraries.LibBtSettings, EntryPoint = "bt_settings_free_connected_bt_spaekr_infos")]
            internal static extern int FreeConnectedBtSpeakerInfo(out IntPtr speakers);

            /// <summary>
            /// Keep the delegate passed here referenced from managed code until the matching
            /// unregister call. Otherwise the garbage collector may reclaim it while native code
            /// still holds its function pointer.
            /// </summary>
            [DllImport(Libraries.LibBtSettings, EntryPoint = "bt_settings_register_bt_spaeker_info_changed_cb")]
            internal static extern int RegisterBluetoothSpeakerInfoChangedCallBack(BlutoothSpeakerInfoChangedCallback callback, global::System.IntPtr userData);

            [DllImport(Libraries.LibBtSettings, EntryPoint = "bt_settings_unregister_bt_spaeker_info_changed_cb")]
            internal static extern int UnregisterBluetoothSpeakerInfoChangedCallBack();

            /// <summary>
            /// Follows the same out-pointer pattern as the connected-speaker query and is paired
            /// with FreeLastBtSpeakerInfo.
            /// </summary>
            [DllImport(Libraries.LibBtSettings, EntryPoint = "bt_settings_get_last_bluetooth_speakers")]
            internal static extern int GetLastBtSpeakerInfo(out IntPtr speakers);


            [DllImport(Libraries.LibBtSettings, EntryPoint = "bt_settings_free_last_bluetooth_speakers")]
            internal static extern int FreeLastBtSpeakerInfo(out IntPtr speakers);

            [DllImport(Libraries.LibBtSettings, EntryPoint = "bt_settings_set_last_bluetooth_speakers_changed_cb")]
            internal static extern int RegisterLastBluetoothSpeakerInfoChangedCallBack(LastBlutoothSpeakerInfoChangedCallback callback, global::System.IntPtr userData);

            [DllImport(Libraries.LibBtSettings, EntryPoint = "bt_settings_unset_last_bluetooth_speakers_changed_cb")]
            internal static extern int UnregisterLastBluetoothSpeakerInfoChangedCallBack();

            /// <summary>
            /// showConnectingUi is a C# bool and is marshalled by default as a four-byte value.
            /// </summary>
            [DllImport(Libraries.LibBtSettings, EntryPoint = "bt_settings_connect_to_last_bluetooth_speakers")]
            internal static extern int ConnectLastBluetoothSpeaker(bool showConnectingUi);

            [DllImport(Libraries.LibBtSettings, EntryPoint = "bt_settings_disconnect_to_last_bluetooth_speakers")]
            internal static extern int DisconnectLastBluetoothSpeaker();

            [DllImport(Libraries.LibBtSettings, EntryPoint = "bt_settings_set_last_bluetooth_speakers_connecting_status_changed_cb")]
            internal static extern int RegisterLastBluetoothSpeakerConnectingStatusChangedCallBack(LastBlutoothSpeakerConnectingStatusChangedCallback callback, global::System.IntPtr userData);

            [DllImport(Libraries.LibBtSettings, EntryPoint = "bt_settings_unset_last_bluetooth_speakers_connecting_status_changed_cb")]
            internal static extern int UnregisterLastBluetoothSpeakerConnectingStatusChangedCallBack();

            /// <summary>
            /// The address goes out as a char pointer. The volume comes back only through the out
            /// parameter, while the int return carries the status.
            /// </summary>
            [DllImport(Libraries.LibBtSettings, EntryPoint = "bt_settings_api_get_volume")]
            internal static extern int GetVolume([MarshalAs(UnmanagedType.LPStr)] string address, out Int32 volume);

            [DllImport(Libraries.LibBtSettings, EntryPoint = "bt_settings_api_set_volume")]
            internal static extern int SetVolume([MarshalAs(UnmanagedType.LPStr)] string address, Int32 volume);

            /// <summary>
            /// By default marshalling, the out bool is read back from a four-byte native value.
            /// </summary>
            [DllImport(Libraries.LibBtSettings, EntryPoint = "bt_settings_api_get_volume_controlable")]
            internal static extern int IsVolumeControllable([MarshalAs(UnmanagedType.LPStr)] string address, out bool controllable);

            [DllImport(Libraries.LibBtSettings, EntryPoint = "bt_settings_api_set_volume_changed_callback")]
            internal static extern int RegisterVolumeChangedCallback(VolumeChangedCallback callback, global::System.IntPtr userData);

            [DllImport(Libraries.LibBtSettings, EntryPoint = "bt_settings_api_unset_volume_changed_callback")]
            internal static extern int UnregisterVolumeChangedCallback();

            /// <summary>
            /// This import and the next two return bool rather than an int status. Default
            /// marshalling reads that result as a four-byte native value, so any nonzero value
            /// becomes true.
            /// </summary>
            [DllImport(Libraries.LibBtSettings, EntryPoint = "bt_settings_set_use_dontuse_status")]
            internal static extern bool SetDontUseDevice([MarshalAs(UnmanagedType.LPStr)] string name, [MarshalAs(UnmanagedType.LPStr)] string address, bool use);

            [DllImport(Libraries.LibBtSettings, EntryPoint = "bt_settings_get_dontuse_device_list")]
            internal static extern bool GetDontUseDevices(out IntPtr list);

            [DllImport(Libraries.LibBtSettings, EntryPoint = "bt_settings_remove_use_dontuse_status")]
            internal static extern bool RemoveUseDontUseStatus([MarshalAs(UnmanagedType.LPStr)] string address);

            /// <summary>
            /// Hands the list back through an out pointer. It is released with FreeDeviceList,
            /// which takes the pointer itself rather than its address.
            /// </summary>
            [DllImport(Libraries.LibBtSettings, EntryPoint = "bt_settings_get_paired_dev_info_list")]
            internal static extern int GetBtSettingsDevices(out IntPtr list);

            [DllImport(Libraries.LibBtSettings, EntryPoint = "bt_settings_free_paired_dev_info_list")]
            internal static extern int FreeDeviceList(IntPtr deviceList);

            /// <summary>
            /// Passes the delegate as a Cdecl function pointer, so keep it referenced at least
            /// until this call returns.
            /// </summary>
            [DllImport(Libraries.LibBtSettings, EntryPoint = "bt_settings_foreach_blocked_devices")]
            internal static extern int ForeachPairingBlockedDevices(BlockedDevicesCallback callback, IntPtr userData);

            [DllImport(Libraries.LibBtSettings, EntryPoint = "bt_settings_remove_pairing_blocked_devices")]
            internal static extern int RemoveParingBlockedDevice([MarshalAs(UnmanagedType.LPStr)] string address);

            [DllImport(Libraries.LibBtSettings, EntryPoint = "bt_settings_api_replace_current_speaker")]
            internal static extern int ReplaceCurrentSpeaker([MarshalAs(UnmanagedType.LPStr)] string address);

            [DllImport(Libraries.LibBtSettings, EntryPoint = "bt_settings_get_info_sync_devices")]
            internal static extern int GetInfosyncDevices(out IntPtr list);

            [DllImport(Libraries.LibBtSettings, EntryPoint = "bt_settings_free_info_sync_devices")]
            internal static extern int FreeInfosyncDevices(out IntPtr list);

            [DllImport(Libraries.LibBtSettings, EntryPoint = "bt_settings_remove_info_sync_device")]
            internal static extern int RemoveInfoSyncDevice([MarshalAs(UnmanagedType.LPStr)] string address);

            /// <summary>
            /// manufacturerData must point to at least length bytes of native memory that the
            /// caller allocates and releases. A managed byte array must be copied or pinned first.
            /// </summary>
            [DllImport(Libraries.LibBtSettings, EntryPoint = "bt_settings_write_manufacturer_data")]
            internal static extern int WriteManufacturerData([MarshalAs(UnmanagedType.LPStr)]string address, ManufacturerDataLinkType linkType, IntPtr manufacturerData, int length);

            /// <summary>
            /// Outputs a link type, a native buffer pointer and that buffer's length in bytes. Copy
            /// length bytes out, for example with Marshal.Copy, before the buffer is released.
            /// </summary>
            [DllImport(Libraries.LibBtSettings, EntryPoint = "bt_settings_read_manufacturer_data")]
            internal static extern int ReadManufacturerData([MarshalAs(UnmanagedType.LPStr)]string address, out ManufacturerDataLinkType linkType, out IntPtr manufacturerData, out int length);

            [DllImport(Libraries.LibBtSettings, EntryPoint = "bt_settings_read_specific_manufacturer_data")]
            internal static extern int ReadSpecificManufacturerData([MarshalAs(UnmanagedType.LPStr)]string address, SpecificManufacuterDataType  type, out IntPtr manufacturerData, out int length);

            /// <summary>
            /// Takes raw data and its link type, as returned by ReadManufacturerData, plus the data
            /// type to extract. It writes a second native buffer pointer and its length into the
            /// two out parameters.
            /// </summary>
            [DllImport(Libraries.LibBtSettings, EntryPoint = "bt_settings_parse_manufacturer_data")]
            internal static extern int ParseManufacturerData(ManufacturerDataLinkType linkType, IntPtr manufacturerData, int length, SpecificManufacuterDataType type, out IntPtr parsedManufacturerData, out int parsedLength);
            
            /// <summary>
            /// Every callback delegate here is Cdecl so that its calling convention matches a C
            /// function pointer. userData carries an opaque pointer from the native side.
            /// </summary>
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            internal delegate void BlutoothSpeakerInfoChangedCallback(global::System.IntPtr speaker, global::System.IntPtr userData);

            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            internal delegate void LastBlutoothSpeakerInfoChangedCallback(global::System.IntPtr speakers, global::System.IntPtr userData);

            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            internal delegate void LastBlutoothSpeakerConnectingStatusChangedCallback(ConnectingStatus status, global::System.IntPtr userData);

            /// <summary>
            /// The marshaller converts the address from a char pointer to a managed string before
            /// the handler runs.
            /// </summary>
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            internal delegate void VolumeChangedCallback([MarshalAs(UnmanagedType.LPStr)] string address, Int32 volume, global::System.IntPtr userData);

            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            internal delegate void VolumeControllableChangedCallback([MarshalAs(UnmanagedType.LPStr)] string address, bool controllable, global::System.IntPtr userData);

            /// <summary>
            /// The bool this handler returns is passed back to native code as a four-byte value by
            /// default marshalling.
            /// </summary>
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            internal delegate bool BlockedDevicesCallback([MarshalAs(UnmanagedType.LPStr)] string address, [MarshalAs(UnmanagedType.LPStr)] string name, IntPtr userData);
        }

        internal static class LibGlib
        {
            /// <summary>
            /// Wrappers over GLib singly linked list helpers. g_slist_length walks the whole list
            /// on each call. g_slist_nth_data takes a zero-based index and returns IntPtr.Zero once
            /// the index is past the end.
            /// </summary>
            [DllImport(Libraries.LibGlib, EntryPoint = "g_slist_length")]
            internal static extern int GetLength(IntPtr list);

            [DllImport(Libraries.LibGlib, EntryPoint = "g_slist_nth_data")]
            internal static extern IntPtr GetDataByIndex(IntPtr list, int index);

            /// <summary>
            /// g_free accepts a null pointer and does nothing with it.
            /// </summary>
            [DllImport(Libraries.LibGlib, EntryPoint = "g_free")]
            internal static extern void FreeIntPtr(IntPtr ptr);
        }
    }
}
