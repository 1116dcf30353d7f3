/*
 * Callback signatures, all cdecl, that RscCenter turns into function pointers when it registers
 * for native audio focus, best-quality zone and maximum resolution notifications.
 */
using System;
using System.Runtime.InteropServices;

internal static partial class Interop
{
    internal static partial class RscCenter
    {
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal delegate void RscAudioFocusChangedCb(int zone_id, IntPtr userData);


        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal delegate void RscBestQualityZoneSwitchedCb(int prev_zone_id, int cur_zone_id, int result, IntPtr userData);

        
        /// <summary>
        /// This one carries no user-data pointer, and the app id arrives as a managed string.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal delegate void RscMaxResolutionChangedCb(string AppId, int Width, int Height, int Framerate);

    }
}
