/*
 * Binds the C library free so managed code can release native allocations; free of a null pointer
 * does nothing.
 */
using System;
using System.Runtime.InteropServices;

internal static partial class Interop
{
    internal static partial class Libc
    {
        [DllImport("libc.so.6", EntryPoint = "free")]
        public static extern void Free(IntPtr ptr);
    }
}
