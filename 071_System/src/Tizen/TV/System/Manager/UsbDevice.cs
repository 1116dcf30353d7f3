using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Tizen.TV.System.Information;

namespace Tizen.TV.System.Manager
{
    /// <summary>
    /// The USB devices of the set: the list of connected devices of a class, and the connection
    /// events (connected, mounted, unmounted, removed, blocked...) with the device they concern.
    /// </summary>
    public static class UsbDevice
    {
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void ConnectedCallback(IntPtr device, IntPtr action, IntPtr userData);

        private static readonly ConnectedCallback registerCallback = (d, a, u) => Raise(usbRegisterCb, d, a, u);
        private static readonly ConnectedCallback connectedCallback = (d, a, u) => Raise(usbConnected, d, a, u);
        private static EventHandler<UsbDeviceActionEventArgs> usbRegisterCb;
        private static EventHandler<UsbDeviceActionEventArgs> usbConnected;
        private static readonly object sync = new object();

        private static void Raise(EventHandler<UsbDeviceActionEventArgs> handlers, IntPtr device, IntPtr action, IntPtr userData)
        {
            handlers?.Invoke(null, new UsbDeviceActionEventArgs(Marshal.PtrToStringAnsi(action), device == IntPtr.Zero ? null : new UsbDeviceData(device), userData));
        }

        /// <summary>Raised on each connection event of a USB device (registered callback).</summary>
        public static event EventHandler<UsbDeviceActionEventArgs> UsbRegisterCb
        {
            add
            {
                lock (sync)
                {
                    if (usbRegisterCb == null)
                        Interop.UsbDevice.usb_register_connected_cb_0(Marshal.GetFunctionPointerForDelegate(registerCallback), IntPtr.Zero);
                    usbRegisterCb += value;
                }
            }
            remove
            {
                lock (sync)
                {
                    usbRegisterCb -= value;
                    if (usbRegisterCb == null)
                        Interop.UsbDevice.usb_unregister_connected_cb_0(Marshal.GetFunctionPointerForDelegate(registerCallback));
                }
            }
        }

        /// <summary>Raised on each connection event of a USB device (the set callback).</summary>
        public static event EventHandler<UsbDeviceActionEventArgs> UsbConnected
        {
            add
            {
                lock (sync)
                {
                    if (usbConnected == null)
                        Interop.UsbDevice.usb_set_connected_cb_0(Marshal.GetFunctionPointerForDelegate(connectedCallback), IntPtr.Zero);
                    usbConnected += value;
                }
            }
            remove
            {
                lock (sync)
                {
                    usbConnected -= value;
                    if (usbConnected == null)
                        Interop.UsbDevice.usb_unset_connected_cb_0();
                }
            }
        }

        /// <summary>The connected devices of that class; null when the list cannot be had.</summary>
        public static List<UsbDeviceData> GetDeviceList(UsbClassE type)
        {
            IntPtr listStorage = Marshal.AllocHGlobal(IntPtr.Size);
            IntPtr deviceStorage = Marshal.AllocHGlobal(IntPtr.Size);
            try
            {
                if (Interop.UsbDevice.usb_device_get_device_list_0(type, listStorage) != 0)
                    return null;
                IntPtr list = Marshal.ReadIntPtr(listStorage);
                var devices = new List<UsbDeviceData>();
                for (int ret = Interop.UsbDevice.usb_device_list_get_first_0(list, deviceStorage); ret == 0;
                     ret = Interop.UsbDevice.usb_device_list_get_next_0(list, deviceStorage))
                {
                    devices.Add(new UsbDeviceData(Marshal.ReadIntPtr(deviceStorage)));
                }
                Interop.UsbDevice.usb_device_free_device_list_0(list);
                return devices;
            }
            finally
            {
                Marshal.FreeHGlobal(listStorage);
                Marshal.FreeHGlobal(deviceStorage);
            }
        }
    }

    /// <summary>One USB device as it was when read (the device handle's values are copied).</summary>
    public class UsbDeviceData
    {
        private readonly UsbClassE usbClass;
        private readonly string mountPath, devicePath, deviceId, deviceName, model, serial;
        private readonly int address, bus;
        private readonly DiskTypeE diskType;

        internal UsbDeviceData(IntPtr device)
        {
            usbClass = Interop.UsbDevice.usb_device_get_class_0(device);
            mountPath = Marshal.PtrToStringAnsi(Interop.UsbDevice.usb_device_get_mountpath_0(device));
            devicePath = Marshal.PtrToStringAnsi(Interop.UsbDevice.usb_device_get_devpath_0(device));
            deviceId = Marshal.PtrToStringAnsi(Interop.UsbDevice.usb_device_get_device_id_0(device));
            deviceName = Marshal.PtrToStringAnsi(Interop.UsbDevice.usb_device_get_devname_0(device));
            model = Marshal.PtrToStringAnsi(Interop.UsbDevice.usb_device_get_model_0(device));
            serial = Marshal.PtrToStringAnsi(Interop.UsbDevice.usb_device_get_serial_0(device));
            address = Interop.UsbDevice.usb_device_get_address_0(device);
            bus = Interop.UsbDevice.usb_device_get_bus_0(device);
            diskType = Interop.UsbDevice.usb_mass_storage_get_disk_type_0(device);
        }

        public UsbClassE GetUsbClass() => usbClass;
        public string GetMountPath() => mountPath;
        public string GetDevicePath() => devicePath;
        public string GetDeviceId() => deviceId;
        public string GetDeviceName() => deviceName;
        public string GetModel() => model;
        public string GetSerial() => serial;
        public int GetAddress() => address;
        public int GetBus() => bus;
        public DiskTypeE GetDiskType() => diskType;
    }

    /// <summary>A USB device event's device.</summary>
    public class UsbDeviceEventArgs : EventArgs
    {
        public UsbDeviceData UsbDevice { get; }
        public IntPtr UserData { get; }

        public UsbDeviceEventArgs(UsbDeviceData usbDevice, IntPtr userData)
        {
            UsbDevice = usbDevice;
            UserData = userData;
        }
    }

    /// <summary>A USB device event: what happened ("added", "mounted", "unmounted", "removed"...) to which device.</summary>
    public class UsbDeviceActionEventArgs : UsbDeviceEventArgs
    {
        public string Action { get; }

        public UsbDeviceActionEventArgs(string action, UsbDeviceData usbDevice, IntPtr userData) : base(usbDevice, userData)
        {
            Action = action;
        }
    }
}
