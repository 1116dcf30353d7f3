/*
 * Wraps the native Bluetooth settings library through P/Invoke: one call flips a device's
 * use/don't-use status, and three calls read paired-device records. The list reads get a GLib
 * singly linked list from the library and walk it with g_slist_length and g_slist_nth_data. They
 * turn each element into the BluetoothSettingsDevice struct with Marshal.PtrToStructure and then
 * hand the list back to the library's free function. The single-device read follows the same
 * read-then-free order for one record. Native failures surface as exceptions rather than return
 * values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Tizen;

namespace PairedDeviceManager
{
    static class BtSettingsApiWrapper
    {
        internal static void SetDontUseDevice(string name, string address, bool set)
        {
            // The native flag means use, so it is inverted: set true marks the device as don't-use
            // and passes false.
            bool ret = Interop.SetDontUseDevice(name, address, !set);
            if (ret == false)
            {
                throw new InvalidOperationException("Fail SetDontUseDevice ");
            }
        }

        internal static List<DontUseDevice> GetDontUseDevices()
        {
            Tizen.Log.Info(BtMain.LOG_TAG, "GetDontUseDevices");
            IntPtr deviceList = IntPtr.Zero;

            // On success deviceList points to a native list owned by the library until
            // FreeDeviceList is called below.
            bool ret = Interop.GetDontUseDevices(out deviceList);
            if (ret == false)
            {
                throw new InvalidOperationException("Fail to get Don't use Device list");
            }

            List <DontUseDevice> dontUselist = new List<DontUseDevice>();
            // The length is read again on each pass; an empty list gives zero passes and an empty
            // result.
            for (var i = 0; i < Interop.GetLength(deviceList); i++)
            {
                var data = Interop.GetDataByIndex(deviceList, i);
                if (IntPtr.Zero == data) continue;

                var native = (BluetoothSettingsDevice)Marshal.PtrToStructure(data, typeof(BluetoothSettingsDevice));

                // Only records flagged as don't-use are kept; Provider is left unset.
                if (Convert.ToBoolean(native.UseDonUseStatus) == false) continue;

                var device = new DontUseDevice()
                {
                    Address = native.Address,
                    Name = native.Name
                };
                Tizen.Log.Info(BtMain.LOG_TAG, device.Name + "(" + device.Address + ")");
                dontUselist.Add(device);
            }

            // Released only after every record has been read.
            Interop.FreeDeviceList(deviceList);

            return dontUselist;
        }

        internal static List<BluetoothSettingsDevice> GetBtSettingsDevices()
        {
            Tizen.Log.Info(BtMain.LOG_TAG, "GetBtSettingsDevices");
            IntPtr deviceList = IntPtr.Zero;

            int ret = Interop.GetBtSettingsDevices(out deviceList);

            // Only negative codes are errors; zero and positive values are treated as success.
            if (ret < 0)
            {
                throw new InvalidOperationException($"Fail to get GetBtSettingsDevices returned [{ret}]");
            }

            List<BluetoothSettingsDevice> btSettingsList = new List<BluetoothSettingsDevice>();
            for (var i = 0; i < Interop.GetLength(deviceList); i++)
            {
                var data = Interop.GetDataByIndex(deviceList, i);
                if (IntPtr.Zero == data) continue;

                var native = (BluetoothSettingsDevice)Marshal.PtrToStructure(data, typeof(BluetoothSettingsDevice));
                var device = $"{native.UseDonUseStatus}, {native.Connect}, {native.Profile}, {native.DeviceType}, {native.Vid}, {native.Pid}, {native.Address}, {native.Name}, {native.ServiceName}, {native.ProviderName}";
                Log.Info(BtMain.LOG_TAG, device);
                // Unlike GetDontUseDevices, this returns every non-null record whatever its
                // status.
                btSettingsList.Add(native);
            }

            Interop.FreeDeviceList(deviceList);

            return btSettingsList;
        }

        internal static void GetSettingsDeviceInfo(string address, ref string providerName)
        {
            var ret = Interop.GetBtSettingsDevice(address, out IntPtr deviceInfo);
            // Both a nonzero code and a null record pointer count as failure.
            if ((ret != 0) || (deviceInfo == IntPtr.Zero))
            {
                throw new Exception($"GetBtSettingsDevice Api failed, ret[{ret}]");
            }

            var device = (BluetoothSettingsDevice)Marshal.PtrToStructure(deviceInfo, typeof(BluetoothSettingsDevice));

            var strDevice = $"{device.UseDonUseStatus}, {device.Connect}, {device.Profile}, {device.DeviceType}, {device.Vid}, {device.Pid}, {device.Address}, {device.Name}, {device.ServiceName}, {device.ProviderName}";
            Log.Info(BtMain.LOG_TAG, strDevice);

            // The native record is released here; only ProviderName reaches the caller, through
            // the ref parameter.
            Interop.FreeBtSettingsDevice(deviceInfo);
            providerName = device.ProviderName;
        }

        /// <summary>
        /// Mirrors the native device record field by field: with sequential layout the declaration
        /// order, the one-byte booleans and the ANSI string pointers must match the native layout,
        /// or every field after a mismatch reads wrong data.
        /// </summary>
        [Description("@So:libbt-settings-api.so@Function:get_size_of_bt_settings_device_info_s")]
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        internal struct BluetoothSettingsDevice
        {
            [MarshalAs(UnmanagedType.LPStr)]
            internal string Address;
            [MarshalAs(UnmanagedType.LPStr)]
            internal string Name;
            [MarshalAs(UnmanagedType.U1)]
            internal Boolean UseDonUseStatus;
            [MarshalAs(UnmanagedType.U1)]
            internal Boolean Connect;
            internal int Profile;
            internal int DeviceType;
            [MarshalAs(UnmanagedType.LPStr)]
            internal string ServiceName;
            [MarshalAs(UnmanagedType.LPStr)]
            internal string ProviderName;
            internal int Vid;
            internal int Pid;
        }

        /// <summary>
        /// Native entry points: two GLib list accessors and the settings library's calls, loaded
        /// from absolute library paths.
        /// </summary>
        internal static class Interop
        {
            internal static class Libs
            {
                public const string LibBtSettings = "/usr/lib/libbt-settings-api.so";
                public const string LibGlib = "/usr/lib/libglib-2.0.so.0";
            }

            [DllImport(Libs.LibGlib, EntryPoint = "g_slist_length")]
            internal static extern int GetLength(IntPtr list);

            [DllImport(Libs.LibGlib, EntryPoint = "g_slist_nth_data")]
            internal static extern IntPtr GetDataByIndex(IntPtr list, int index);
            

            [DllImport(Libs.LibBtSettings, CharSet = CharSet.Ansi, EntryPoint = "bt_settings_set_use_dontuse_status")]
            internal static extern bool SetDontUseDevice([MarshalAs(UnmanagedType.LPStr)] String name, [MarshalAs(UnmanagedType.LPStr)] string address, bool use);

            [DllImport(Libs.LibBtSettings, CharSet = CharSet.Ansi, EntryPoint = "bt_settings_get_dontuse_device_list")]
            internal static extern bool GetDontUseDevices(out IntPtr list);

            /// <summary>
            /// Returns a status code, unlike the don't-use list call, which returns a bool.
            /// </summary>
            [DllImport(Libs.LibBtSettings, CharSet = CharSet.Ansi, EntryPoint = "bt_settings_get_paired_dev_info_list")]
            internal static extern int GetBtSettingsDevices(out IntPtr list);

            [DllImport(Libs.LibBtSettings, CharSet = CharSet.Ansi, EntryPoint = "bt_settings_free_paired_dev_info_list")]
            internal static extern int FreeDeviceList(IntPtr deviceList);

            [DllImport(Libs.LibBtSettings, CharSet = CharSet.Ansi, EntryPoint = "bt_settings_get_paired_dev_info")]
            internal static extern int GetBtSettingsDevice([MarshalAs(UnmanagedType.LPStr)] String address, out IntPtr device);

            [DllImport(Libs.LibBtSettings, CharSet = CharSet.Ansi, EntryPoint = "bt_settings_free_paired_dev_info")]
            internal static extern int FreeBtSettingsDevice(IntPtr device);
        }

        /// <summary>
        /// Managed result of GetDontUseDevices, holding the address and name of a device marked
        /// don't-use.
        /// </summary>
        internal class DontUseDevice
        {
            public string Address { get; set; }
            public string Name { get; set; }
            public string Provider { get; set; }
        }
    }
}
