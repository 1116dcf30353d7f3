/*
 * Declares P/Invoke bindings into the native storage event library, each loaded from the same
 * absolute path. A caller subscribes with a StorageCallBackDelegate and keeps the returned handle
 * for unsubscribing. Native event, list and USB objects stay opaque IntPtr handles passed from one
 * call to the next. String results also come back as raw pointers, so conversion and any release
 * are left to the caller. Handles go to the unsubscribe and destroy calls by reference.
 */
using Tizen.TV.Service.Magicinfo.EpEventManagerInterface;
using System;
using System.Runtime.InteropServices;

internal static partial class Interop
{
    internal static partial class EPStorageAPI
    {
        [DllImport("/usr/lib/libep-event-manager-interface.so", EntryPoint = "ep_storage_api_support")]
        internal static extern int ep_storage_api_support();

        /// <summary>
        /// The marshaler turns callback into a native function pointer that stays valid only while
        /// the delegate object is alive. The caller must hold a reference to that delegate for as
        /// long as the subscription lasts, or the garbage collector may reclaim it while native
        /// code still calls it. The returned IntPtr is the handle later given to
        /// ep_storage_unsubscribe_event.
        /// </summary>
        [DllImport("/usr/lib/libep-event-manager-interface.so", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ep_storage_subscribe_event")]
        internal static extern IntPtr ep_storage_subscribe_event(StorageCallBackDelegate callback, IntPtr userdata);

        /// <summary>
        /// Passed by reference, so native code receives the address of the caller's handle variable
        /// and can overwrite it.
        /// </summary>
        [DllImport("/usr/lib/libep-event-manager-interface.so", EntryPoint = "ep_storage_unsubscribe_event")]
        internal static extern void ep_storage_unsubscribe_event(ref IntPtr handle);

        [DllImport("/usr/lib/libep-event-manager-interface.so", EntryPoint = "ep_storage_is_usb_ready")]
        internal static extern int ep_storage_is_usb_ready();

        [DllImport("/usr/lib/libep-event-manager-interface.so", EntryPoint = "ep_storage_get_usb_count")]
        internal static extern uint ep_storage_get_usb_count();

        /// <summary>
        /// The path goes in as a null-terminated narrow C string. The result is a raw USB handle of
        /// the kind the ep_storage_get_usb_* accessors take.
        /// </summary>
        [DllImport("/usr/lib/libep-event-manager-interface.so", EntryPoint = "ep_storage_get_usb_by_path")]
        internal static extern IntPtr ep_storage_get_usb_by_path([MarshalAs(UnmanagedType.LPStr)] string path);

        /// <summary>
        /// String results are declared as IntPtr, so the marshaler neither copies nor frees them.
        /// The caller reads them, for example with Marshal.PtrToStringAnsi, and decides whether to
        /// release them with Interop.Libc.Free; the same holds for the other IntPtr string results
        /// below.
        /// </summary>
        [DllImport("/usr/lib/libep-event-manager-interface.so", EntryPoint = "ep_storage_get_path_by_usb_id", CharSet = CharSet.Ansi)]
        internal static extern IntPtr ep_storage_get_path_by_usb_id([MarshalAs(UnmanagedType.LPStr)] string usbId);

        [DllImport("/usr/lib/libep-event-manager-interface.so", EntryPoint = "ep_storage_get_usb_id_by_path", CharSet = CharSet.Ansi)]
        internal static extern IntPtr ep_storage_get_usb_id_by_path([MarshalAs(UnmanagedType.LPStr)] string path);

        [DllImport("/usr/lib/libep-event-manager-interface.so", EntryPoint = "ep_storage_umount_by_usb_id")]
        internal static extern void ep_storage_umount_by_usb_id([MarshalAs(UnmanagedType.LPStr)] string usbId);

        [DllImport("/usr/lib/libep-event-manager-interface.so", EntryPoint = "ep_storage_get_selected_usb")]
        internal static extern IntPtr ep_storage_get_selected_usb();

        // UsbList
        [DllImport("/usr/lib/libep-event-manager-interface.so", EntryPoint = "ep_storage_get_usb_list")]
        internal static extern IntPtr ep_storage_get_usb_list();

        [DllImport("/usr/lib/libep-event-manager-interface.so", EntryPoint = "ep_storage_replace_path_to_usb_id", CharSet = CharSet.Ansi)]
        internal static extern IntPtr ep_storage_replace_path_to_usb_id([MarshalAs(UnmanagedType.LPStr)] string path);

        [DllImport("/usr/lib/libep-event-manager-interface.so", EntryPoint = "ep_storage_replace_usb_id_to_path", CharSet = CharSet.Ansi)]
        internal static extern IntPtr ep_storage_replace_usb_id_to_path([MarshalAs(UnmanagedType.LPStr)] string IDpath);

        [DllImport("/usr/lib/libep-event-manager-interface.so", EntryPoint = "ep_storage_is_same_usb_device")]
        internal static extern int ep_storage_is_same_usb_device(IntPtr l, IntPtr r);

        [DllImport("/usr/lib/libep-event-manager-interface.so", EntryPoint = "ep_storage_is_usb_id_path")]
        internal static extern int ep_storage_is_usb_id_path([MarshalAs(UnmanagedType.LPStr)] string path);

        [DllImport("/usr/lib/libep-event-manager-interface.so", EntryPoint = "ep_storage_is_usb_device_path")]
        internal static extern int ep_storage_is_usb_device_path([MarshalAs(UnmanagedType.LPStr)] string path);

        [DllImport("/usr/lib/libep-event-manager-interface.so", EntryPoint = "ep_storage_get_usb_path", CharSet = CharSet.Ansi)]
        internal static extern IntPtr ep_storage_get_usb_path(IntPtr usb);

        [DllImport("/usr/lib/libep-event-manager-interface.so", EntryPoint = "ep_storage_get_usb_id", CharSet = CharSet.Ansi)]
        internal static extern IntPtr ep_storage_get_usb_id(IntPtr usb);

        [DllImport("/usr/lib/libep-event-manager-interface.so", EntryPoint = "ep_storage_get_usb_name", CharSet = CharSet.Ansi)]
        internal static extern IntPtr ep_storage_get_usb_name(IntPtr usb);

        /// <summary>
        /// The partition id comes back as a plain int, the same type as UsbInfo.partitionIndex.
        /// </summary>
        [DllImport("/usr/lib/libep-event-manager-interface.so", EntryPoint = "ep_storage_get_usb_partition_id")]
        internal static extern int ep_storage_get_usb_partition_id(IntPtr usb);

        /// <summary>
        /// By-reference handle, like the other destroy and unsubscribe calls, so native code can
        /// write to the caller's variable.
        /// </summary>
        [DllImport("/usr/lib/libep-event-manager-interface.so", EntryPoint = "ep_storage_destroy_usb")]
        internal static extern void ep_storage_destroy_usb(ref IntPtr usb);

        /// <summary>
        /// Both take the list handle, the same IntPtr type ep_storage_get_usb_list returns, and
        /// hand back a USB handle pointer.
        /// </summary>
        [DllImport("/usr/lib/libep-event-manager-interface.so", EntryPoint = "ep_storage_get_usb_info_first")]
        internal static extern IntPtr ep_storage_get_usb_info_first(IntPtr usbList);

        [DllImport("/usr/lib/libep-event-manager-interface.so", EntryPoint = "ep_storage_get_usb_info_next")]
        internal static extern IntPtr ep_storage_get_usb_info_next(IntPtr usbList);

        [DllImport("/usr/lib/libep-event-manager-interface.so", EntryPoint = "ep_storage_destroy_usb_list")]
        internal static extern void ep_storage_destroy_usb_list(ref IntPtr usbList);

        /// <summary>
        /// Accepts a raw event pointer such as the event_data a StorageCallBackDelegate receives.
        /// </summary>
        [DllImport("/usr/lib/libep-event-manager-interface.so", EntryPoint = "ep_storage_get_event_usb")]
        internal static extern IntPtr ep_storage_get_event_usb(IntPtr nativeEvent);

        /// <summary>
        /// The native int is read straight into man_ep_storage_event_e. A number with no declared
        /// member still converts without error, so switches on the result need a default branch.
        /// </summary>
        [DllImport("/usr/lib/libep-event-manager-interface.so", EntryPoint = "ep_storage_get_event_type")]
        internal static extern man_ep_storage_event_e ep_storage_get_event_type(IntPtr nativeEvent);

    }
}
