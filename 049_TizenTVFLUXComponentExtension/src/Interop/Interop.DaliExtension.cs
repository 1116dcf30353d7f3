/*
 * Declares P/Invoke bindings to two clock functions in the native TV DALi extension library,
 * returning nanosecond and millisecond counts as unsigned integers with the Cdecl calling
 * convention.
 */
using System;
using System.Runtime.InteropServices;

namespace Tizen.TV.FLUX.Component.Extension.Interop
{
    internal class DaliExtensionTV
    {
        private const string Library = "libdali-extension-tv.so.0";

        [DllImport(Library, EntryPoint = "CSharp_DaliExt_GetNanoseconds", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt64 GetNanoseconds();

        [DllImport(Library, EntryPoint = "CSharp_DaliExt_GetMilliseconds", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 GetMilliseconds();
    }
}
