/*
 * Declares native entry points that set the USB path and read or write the USB preference, each
 * bound to a shared library by the absolute path held in Libraries.
 */
using System.Runtime.InteropServices;
using Tizen.TV.System;

internal static partial class Interop
{
    internal static partial class UsbSwitchAPIs
    {
        [DllImport(Libraries.EP_DEVICE_ALARM_MANAGER_INTERFACE_API_SO)]
        internal static extern int ep_set_usb_path(int nMode);

        /// <summary>
        /// The native function writes the preference into nType by reference and returns an int
        /// status.
        /// </summary>
        [DllImport(Libraries.EP_SYSTEM_MANAGER_INTERFACE_SO)]
        internal static extern int ep_get_usb_preference(ref int nType);

        [DllImport(Libraries.EP_SYSTEM_MANAGER_INTERFACE_SO)]
        internal static extern int ep_set_usb_preference(int nType);
    }

    internal static partial class Libraries
    {
        public const string EP_DEVICE_ALARM_MANAGER_INTERFACE_API_SO = "/usr/lib/libep-device-alarm-manager-interface.so";
        public const string EP_SYSTEM_MANAGER_INTERFACE_SO = "/usr/lib/libep-system-manager-interface.so";
    }
}
