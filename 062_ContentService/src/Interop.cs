/*
 * Declares the P/Invoke bindings to the native content database library. One call returns preview
 * metadata for a package as a native JSON string pointer, one releases that pointer, and one
 * stores preview metadata from a JSON string.
 */
using System;
using System.Runtime.InteropServices;

internal static class Interop
{
    internal static class Libraries
    {
        public const string ContentDBAPI = "/usr/lib/libcontent-db-api.so.0";
    }

    internal static class ContentDBAPI
    {
        [DllImport(Interop.Libraries.ContentDBAPI, EntryPoint = "get_preview_metadata", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        internal static extern IntPtr GetPreviewMetadata(string packageName);

        /// <summary>
        /// ContentDBAPI.GetPreviewMetadata calls this only after it has copied the JSON bytes out
        /// of the pointer.
        /// </summary>
        [DllImport(Interop.Libraries.ContentDBAPI, EntryPoint = "finalize_json_bytes")]
        internal static extern bool FinalizeNativeJson(IntPtr jsonPtr);

        [DllImport(Interop.Libraries.ContentDBAPI, EntryPoint = "set_preview_metadata", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        internal static extern bool SetPreviewMetadata(string jsonStr, string packageName);
    }
}
