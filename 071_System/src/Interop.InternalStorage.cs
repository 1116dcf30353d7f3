/*
 * Binds one internal-storage cleanup call, loaded from the USB-device library path rather than
 * from a separate library.
 */
using System.Runtime.InteropServices;
using Tizen.TV.System.Information;

internal static partial class Interop
{
    internal static partial class InternalStorage
    {
        [DllImport(Libraries.UsbDevice, EntryPoint = "internal_storage_clean_up_unnecessary_files", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int internal_storage_clean_up_unnecessary_files_0();
    }
}
