using System;
using System.Runtime.InteropServices;

internal static partial class Interop
{
    /// <summary>
    /// The multi-brand remote service (MBR): the activities set up on the TV's inputs (which device
    /// of which brand plays on which source), the current activity, and keys sent to those devices.
    /// </summary>
    internal static class Mbr
    {
        private const string Library = "/usr/lib/libmbr-api.so.0";

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void EventCallback(int modifyType, IntPtr source, IntPtr oldSource, IntPtr userData);

        /// <summary>One activity as the service gives it; the key maps are bit sets (bit n = key n supported).</summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        internal struct ActivityUnit
        {
            internal int videoSource;
            internal int activityIndex;
            internal int activityMode;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)] internal string activityName;
            internal int firstDeviceType;
            internal int secondDeviceType;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)] internal string firstBrand;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)] internal string secondBrand;
            internal ulong keyMapFirst;
            internal ulong keyMapSecond;
        }

        [DllImport(Library, EntryPoint = "mbr_is_supported", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int IsSupported();

        [DllImport(Library, EntryPoint = "mbr_get_activity_index", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int GetActivityIndex();

        [DllImport(Library, EntryPoint = "mbr_set_activity_index", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int SetActivityIndex(int index);

        [DllImport(Library, EntryPoint = "mbr_powersync", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int Powersync(int sourceType);

        [DllImport(Library, EntryPoint = "mbr_get_activity_count", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int GetActivityCount();

        [DllImport(Library, EntryPoint = "mbr_get_activity_unit", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int GetActivityUnit(int position, out ActivityUnit unit);

        [DllImport(Library, EntryPoint = "mbr_send_key_index", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int SendKeyIndex(int keyIndex, int deviceType, bool longPress);

        [DllImport(Library, EntryPoint = "mbr_send_channel_number", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int SendChannelNumber(int major, int minor, int sourceType);

        [DllImport(Library, EntryPoint = "mbr_register_event_cb", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int RegisterEventCallback(EventCallback callback, IntPtr userData, int receiveType);

        [DllImport(Library, EntryPoint = "mbr_unregister_event_cb", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int UnregisterEventCallback(EventCallback callback, IntPtr userData);
    }
}
