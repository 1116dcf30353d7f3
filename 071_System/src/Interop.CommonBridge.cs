/*
 * Binds one native call that releases a native data block passed to it by pointer.
 */
using System;
using System.Runtime.InteropServices;
using Tizen.TV.System.Config;

internal static partial class Interop
{
    internal static partial class CommonBridge
    {
        [DllImport(Interop.Libraries.CommonBridge)]
        internal static extern void free_native_data(IntPtr data);
    }
}
