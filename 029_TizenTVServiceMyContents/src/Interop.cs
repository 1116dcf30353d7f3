/*
 * Binds managed calls to a native library loaded from a fixed absolute path. The calls request
 * metadata and thumbnails, cancel all pending requests of either kind, and initialize the library.
 * Each request takes a Cdecl callback delegate along with user data pointers, and every entry
 * point returns an int.
 */
using Microsoft.Win32.SafeHandles;
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Tizen.TV.Service.MyContents
{
    public static partial class Interop
    {
        internal static class Libraries
        {
            /// <summary>
            /// Because the path is absolute, the library is loaded only from this location and not
            /// through the usual search paths.
            /// </summary>
            public const string Hrs = "/opt/usr/apps/com.quavilor.tv.mycontents/lib/libhrs_api.so";
        }

        internal static partial class Hrs
        {
            const string libhrsapi = Interop.Libraries.Hrs;

            /// <summary>
            /// A delegate passed to a native request must stay referenced from managed code for as
            /// long as the library may call it, or the garbage collector may reclaim it.
            /// </summary>
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            internal delegate void HrsDelegateCallback(Int32 error, Int32 index, String path, String item_id, Int64 duration,
                String album, String artist, String genre, Int32 width, Int32 height, Int32 stitch_type, String date, IntPtr user_data);

            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            internal delegate void HrsThumbnailCallback(Int32 error, String path, Int32 path_len, Int32 height, Int32 width,
                IntPtr data, Int32 data_size, IntPtr app_data, IntPtr user_data);

            [DllImport(libhrsapi, EntryPoint = "hrs_metadata_request", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int GetHrsMetaData(int index, string path, string item_id, HrsDelegateCallback cb, IntPtr userData);

            [DllImport(libhrsapi, EntryPoint = "hrs_thumbnail_request", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int HrsRequestThumbnail(string originPath, int height, int width, int orientation, HrsThumbnailCallback cb, IntPtr app_data, IntPtr user_data);

            [DllImport(libhrsapi, EntryPoint = "hrs_cancel_all_thumbnail_request", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int HrsCancelAllThumbnailRequest();

            [DllImport(libhrsapi, EntryPoint = "hrs_cancel_all_metadata_request", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int HrsCancelMetadataRequest();

            [DllImport(libhrsapi, EntryPoint = "hrs_initialize_sync", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int HrsInitialize(int type);
        }
    }
}
