/*
 * Binds the USB-device library: init and teardown, connection callbacks, mass-storage mount,
 * unmount, format and filesystem checks, per-device property getters, device lists by class, port
 * status and control, and a filesystem-type change subscription. Devices and lists are opaque
 * pointers, and string properties come back as raw pointers for the caller to convert. Callbacks
 * are raw function pointers whose delegates must stay referenced until they are unset or
 * unregistered. The async mount and format calls take their own callback and data pointer.
 */
using System;
using System.Runtime.InteropServices;
using Tizen.TV.System.Information;
using Tizen.TV.System.Manager;

internal static partial class Interop
{
    internal static partial class UsbDevice
    {
        /// <summary>
        /// Returns nothing, so release cannot report failure.
        /// </summary>
        [DllImport(Libraries.UsbDevice, EntryPoint = "free_usb_device_h", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void free_usb_device_h_0(IntPtr usb_device);

        /// <summary>
        /// Returns an int status, while usb_device_fini returns nothing.
        /// </summary>
        [DllImport(Libraries.UsbDevice, EntryPoint = "usb_device_init", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int usb_device_init_0();

        /// <summary>
        /// Returns nothing, so teardown cannot report failure.
        /// </summary>
        [DllImport(Libraries.UsbDevice, EntryPoint = "usb_device_fini", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void usb_device_fini_0();

        /// <summary>
        /// The source delegate must stay referenced until usb_unset_connected_cb is called.
        /// </summary>
        [DllImport(Libraries.UsbDevice, EntryPoint = "usb_set_connected_cb", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void usb_set_connected_cb_0(IntPtr callback, IntPtr user_data);

        /// <summary>
        /// Takes no pointer, so it does not name the callback it removes.
        /// </summary>
        [DllImport(Libraries.UsbDevice, EntryPoint = "usb_unset_connected_cb", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void usb_unset_connected_cb_0();

        /// <summary>
        /// Unlike the set/unset pair, this form passes the pointer again on unregister.
        /// </summary>
        [DllImport(Libraries.UsbDevice, EntryPoint = "usb_register_connected_cb", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void usb_register_connected_cb_0(IntPtr callback, IntPtr user_data);

        /// <summary>
        /// Pass the same pointer that was registered.
        /// </summary>
        [DllImport(Libraries.UsbDevice, EntryPoint = "usb_unregister_connected_cb", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void usb_unregister_connected_cb_0(IntPtr callback);

        /// <summary>
        /// foreach_cb is a raw function pointer that must stay valid for the whole call.
        /// </summary>
        [DllImport(Libraries.UsbDevice, EntryPoint = "usb_mass_storage_foreach", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int usb_mass_storage_foreach_0(IntPtr foreach_cb, IntPtr user_data);

        /// <summary>
        /// Returns the filesystem enum directly, with no status code.
        /// </summary>
        [DllImport(Libraries.UsbDevice, EntryPoint = "usb_mass_storage_get_filesystem_type", CallingConvention = CallingConvention.Cdecl)]
        internal static extern FsTypeE usb_mass_storage_get_filesystem_type_0(IntPtr usb_device);

        /// <summary>
        /// Returns the disk type enum directly.
        /// </summary>
        [DllImport(Libraries.UsbDevice, EntryPoint = "usb_mass_storage_get_disk_type", CallingConvention = CallingConvention.Cdecl)]
        internal static extern DiskTypeE usb_mass_storage_get_disk_type_0(IntPtr usb_device);

        /// <summary>
        /// Returns the state enum directly.
        /// </summary>
        [DllImport(Libraries.UsbDevice, EntryPoint = "usb_mass_storage_state", CallingConvention = CallingConvention.Cdecl)]
        internal static extern UsbMassStorageStateE usb_mass_storage_state_0(IntPtr usb_device);

        /// <summary>
        /// Takes only the device handle and returns an int status.
        /// </summary>
        [DllImport(Libraries.UsbDevice, EntryPoint = "usb_mass_storage_unmount", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int usb_mass_storage_unmount_0(IntPtr usb_device);

        /// <summary>
        /// The synchronous counterpart of usb_mass_storage_mount_async.
        /// </summary>
        [DllImport(Libraries.UsbDevice, EntryPoint = "usb_mass_storage_mount", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int usb_mass_storage_mount_0(IntPtr usb_device);

        /// <summary>
        /// mount_cb must stay valid after this call returns, because it is passed as a raw pointer
        /// alongside user_data.
        /// </summary>
        [DllImport(Libraries.UsbDevice, EntryPoint = "usb_mass_storage_mount_async", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int usb_mass_storage_mount_async_0(IntPtr usb_device, IntPtr mount_cb, IntPtr user_data);

        /// <summary>
        /// Takes the target filesystem type, plus a callback pointer with the same lifetime rule as
        /// the async mount.
        /// </summary>
        [DllImport(Libraries.UsbDevice, EntryPoint = "usb_mass_storage_format_async", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int usb_mass_storage_format_async_0(IntPtr usb_device, FsTypeE fstype, IntPtr format_cb, IntPtr user_data);

        /// <summary>
        /// Takes only the device handle and returns an int status.
        /// </summary>
        [DllImport(Libraries.UsbDevice, EntryPoint = "usb_mass_storage_check_filesystem", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int usb_mass_storage_check_filesystem_0(IntPtr usb_device);

        /// <summary>
        /// Returns the class enum directly; the other numeric properties below come back as plain
        /// ints.
        /// </summary>
        [DllImport(Libraries.UsbDevice, EntryPoint = "usb_device_get_class", CallingConvention = CallingConvention.Cdecl)]
        internal static extern UsbClassE usb_device_get_class_0(IntPtr usb_device);

        /// <summary>
        /// Plain int, with no status code.
        /// </summary>
        [DllImport(Libraries.UsbDevice, EntryPoint = "usb_device_get_sub_class", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int usb_device_get_sub_class_0(IntPtr usb_device);

        /// <summary>
        /// Plain int, with no status code.
        /// </summary>
        [DllImport(Libraries.UsbDevice, EntryPoint = "usb_device_get_protocol", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int usb_device_get_protocol_0(IntPtr usb_device);

        /// <summary>
        /// The vendor id comes back as a plain int.
        /// </summary>
        [DllImport(Libraries.UsbDevice, EntryPoint = "usb_device_get_vendor_id", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int usb_device_get_vendor_id_0(IntPtr usb_device);

        /// <summary>
        /// The product id comes back as a plain int.
        /// </summary>
        [DllImport(Libraries.UsbDevice, EntryPoint = "usb_device_get_product_id", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int usb_device_get_product_id_0(IntPtr usb_device);

        /// <summary>
        /// The bus comes back as a plain int.
        /// </summary>
        [DllImport(Libraries.UsbDevice, EntryPoint = "usb_device_get_bus", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int usb_device_get_bus_0(IntPtr usb_device);

        /// <summary>
        /// The address comes back as a plain int.
        /// </summary>
        [DllImport(Libraries.UsbDevice, EntryPoint = "usb_device_get_address", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int usb_device_get_address_0(IntPtr usb_device);

        /// <summary>
        /// The number comes back as a plain int.
        /// </summary>
        [DllImport(Libraries.UsbDevice, EntryPoint = "usb_device_get_number", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int usb_device_get_number_0(IntPtr usb_device);

        /// <summary>
        /// String properties come back as raw IntPtr values with no conversion, so the caller turns
        /// them into strings.
        /// </summary>
        [DllImport(Libraries.UsbDevice, EntryPoint = "usb_device_get_manufacturer", CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr usb_device_get_manufacturer_0(IntPtr usb_device);

        /// <summary>
        /// Raw pointer, like the manufacturer getter.
        /// </summary>
        [DllImport(Libraries.UsbDevice, EntryPoint = "usb_device_get_product", CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr usb_device_get_product_0(IntPtr usb_device);

        /// <summary>
        /// Raw pointer, like the manufacturer getter.
        /// </summary>
        [DllImport(Libraries.UsbDevice, EntryPoint = "usb_device_get_devname", CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr usb_device_get_devname_0(IntPtr usb_device);

        /// <summary>
        /// Raw pointer, like the manufacturer getter.
        /// </summary>
        [DllImport(Libraries.UsbDevice, EntryPoint = "usb_device_get_devpath", CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr usb_device_get_devpath_0(IntPtr usb_device);

        /// <summary>
        /// Raw pointer, like the manufacturer getter.
        /// </summary>
        [DllImport(Libraries.UsbDevice, EntryPoint = "usb_device_get_mountpath", CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr usb_device_get_mountpath_0(IntPtr usb_device);

        /// <summary>
        /// Raw pointer, like the manufacturer getter.
        /// </summary>
        [DllImport(Libraries.UsbDevice, EntryPoint = "usb_device_get_serial", CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr usb_device_get_serial_0(IntPtr usb_device);

        /// <summary>
        /// Raw pointer, like the manufacturer getter.
        /// </summary>
        [DllImport(Libraries.UsbDevice, EntryPoint = "usb_device_get_partlabel", CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr usb_device_get_partlabel_0(IntPtr usb_device);

        /// <summary>
        /// Raw pointer, like the manufacturer getter.
        /// </summary>
        [DllImport(Libraries.UsbDevice, EntryPoint = "usb_device_get_model", CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr usb_device_get_model_0(IntPtr usb_device);

        /// <summary>
        /// Raw pointer, like the manufacturer getter.
        /// </summary>
        [DllImport(Libraries.UsbDevice, EntryPoint = "usb_device_get_device_id", CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr usb_device_get_device_id_0(IntPtr usb_device);

        /// <summary>
        /// Counts devices of one class and returns the number as an int.
        /// </summary>
        [DllImport(Libraries.UsbDevice, EntryPoint = "usb_get_connected_device_number", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int usb_get_connected_device_number_0(UsbClassE type);

        /// <summary>
        /// list is passed by value, so the list can only come back through the memory the pointer
        /// refers to.
        /// </summary>
        [DllImport(Libraries.UsbDevice, EntryPoint = "usb_device_get_device_list", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int usb_device_get_device_list_0(UsbClassE type, IntPtr list);

        /// <summary>
        /// Releases a list obtained from usb_device_get_device_list_0 and returns nothing.
        /// </summary>
        [DllImport(Libraries.UsbDevice, EntryPoint = "usb_device_free_device_list", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void usb_device_free_device_list_0(IntPtr list);

        /// <summary>
        /// Like the other list walkers, it takes the list and a device pointer; the element can
        /// only come back through the memory behind device.
        /// </summary>
        [DllImport(Libraries.UsbDevice, EntryPoint = "usb_device_list_get_next", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int usb_device_list_get_next_0(IntPtr list, IntPtr device);

        /// <summary>
        /// Same shape as the next-element walker.
        /// </summary>
        [DllImport(Libraries.UsbDevice, EntryPoint = "usb_device_list_get_prev", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int usb_device_list_get_prev_0(IntPtr list, IntPtr device);

        /// <summary>
        /// Same shape; starts at the first element.
        /// </summary>
        [DllImport(Libraries.UsbDevice, EntryPoint = "usb_device_list_get_first", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int usb_device_list_get_first_0(IntPtr list, IntPtr device);

        /// <summary>
        /// Same shape; starts at the last element.
        /// </summary>
        [DllImport(Libraries.UsbDevice, EntryPoint = "usb_device_list_get_last", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int usb_device_list_get_last_0(IntPtr list, IntPtr device);

        /// <summary>
        /// Returns the element count as a plain int.
        /// </summary>
        [DllImport(Libraries.UsbDevice, EntryPoint = "usb_device_list_get_count", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int usb_device_list_get_count_0(IntPtr list);

        /// <summary>
        /// The port comes back as a plain int.
        /// </summary>
        [DllImport(Libraries.UsbDevice, EntryPoint = "usb_device_get_port", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int usb_device_get_port_0(IntPtr usb_device);

        /// <summary>
        /// Returns a raw pointer rather than a managed value.
        /// </summary>
        [DllImport(Libraries.UsbDevice, EntryPoint = "usb_device_get_ports_all", CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr usb_device_get_ports_all_0(IntPtr usb_device);

        /// <summary>
        /// Takes no arguments and returns an int status; usb_enable_0 is its counterpart.
        /// </summary>
        [DllImport(Libraries.UsbDevice, EntryPoint = "usb_disable", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int usb_disable_0();

        /// <summary>
        /// Returns the status directly as an int.
        /// </summary>
        [DllImport(Libraries.UsbDevice, EntryPoint = "usb_ports_get_status", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int usb_ports_get_status_0();

        /// <summary>
        /// The source delegate must stay referenced until the same pointer is unregistered.
        /// </summary>
        [DllImport(Libraries.UsbDevice, EntryPoint = "usb_ports_status_register_connected_cb", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void usb_ports_status_register_connected_cb_0(IntPtr callback, IntPtr user_data);

        /// <summary>
        /// Pass the same pointer that was registered.
        /// </summary>
        [DllImport(Libraries.UsbDevice, EntryPoint = "usb_ports_status_unregister_connected_cb", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void usb_ports_status_unregister_connected_cb_0(IntPtr callback);

        /// <summary>
        /// The counterpart of usb_disable_0.
        /// </summary>
        [DllImport(Libraries.UsbDevice, EntryPoint = "usb_enable", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int usb_enable_0();

        /// <summary>
        /// signal_id is a pointer, so any id can only come back through the memory it refers to;
        /// callback follows the usual lifetime rule.
        /// </summary>
        [DllImport(Libraries.UsbDevice, EntryPoint = "storage_subscribe_fstype_changed", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int storage_subscribe_fstype_changed_0(IntPtr callback, IntPtr user_data, IntPtr signal_id);

        /// <summary>
        /// Takes the upstream-port enum by value.
        /// </summary>
        [DllImport(Libraries.UsbDevice, EntryPoint = "usb_device_set_usb_source", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int usb_device_set_usb_source_0(UsbPortUpstream value);
    }
}
