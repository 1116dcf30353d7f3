/*
 * Declares the managed entry points into a native player library through platform invoke, so the
 * rest of the extension calls these static methods instead of calling native code directly. Most
 * declarations fix the C calling convention and marshal strings as ANSI. The group for NUI
 * rendering and main-thread updates relies on the attribute defaults instead. The native side
 * hands out objects and buffers as integer IDs, which later calls take back.
 */
using System;
using System.Runtime.InteropServices;

namespace Tizen.TV.FLUX.Extension
{
    internal static class Interop
    {
        internal static class Player
        {
            /// <summary>
            /// One constant names the library for every declaration. The runtime loads it on the
            /// first call, so a missing library shows up as an exception at that call rather than
            /// at startup.
            /// </summary>
            private const string libName = "liblcc-player-tv.so";

            [DllImport(libName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
            public static extern void lcc_player_version(out int major, out int minor, out int release);

            /// <summary>
            /// The returned pointer is not converted to a string here; callers read it themselves
            /// through Marshal.
            /// </summary>
            [DllImport(libName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
            public static extern IntPtr lcc_player_request(string msg, string data);

            [DllImport(libName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
            public static extern void lcc_player_initialize_with_json_data(string data);

            [DllImport(libName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
            public static extern void lcc_player_start_pending_dispatch_queue();
            [DllImport(libName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
            public static extern void lcc_player_finalize();

            [DllImport(libName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
            public static extern void lcc_player_set_remote_function(string funcName, IntPtr func);
            [DllImport(libName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
            public static extern void lcc_player_render();

            // for nui
            [DllImport(libName)]
            public static extern void lcc_player_render_with_swapbuffer(int eglDisplay, int eglSurface);

            /// <summary>
            /// From here through the pre-finalize entry, no calling convention or character set is
            /// given, so the DllImport defaults apply.
            /// </summary>
            [DllImport(libName)]
            public static extern void lcc_player_enable_command_listener();

            [DllImport(libName)]
            public static extern void lcc_player_main_thread_update();

            [DllImport(libName)]
            public static extern void lcc_player_main_thread_update_finalize();
            [DllImport(libName)]
            public static extern void lcc_player_main_thread_update_pre_finalize();

            // Spc Object 생성 파괴
            [DllImport(libName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
            public static extern int lcc_player_create_obj(int parentID, string objType, string objPropJsonData);

            /// <summary>
            /// objID is the integer returned by lcc_player_create_obj.
            /// </summary>
            [DllImport(libName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
            public static extern void lcc_player_destroy_obj(int objID);

            [DllImport(libName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
            public static extern void lcc_player_run_obj_lua_script(int objID, string script);

            [DllImport(libName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
            public static extern void lcc_player_run_obj_lua_script_with_name(string objName, string script);

            ///// create load buffer ///////////////////////////////////////////////////////////////////////
            [DllImport(libName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
            public static extern int lcc_player_create_buffer(IntPtr buffer, int width, int height, int channel);
            /// <summary>
            /// With no MarshalAs, the default interop marshalling reads the bool result as a
            /// four-byte native value.
            /// </summary>
            [DllImport(libName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
            public static extern bool lcc_player_release_buffer(int bufferID);
        }
    }
}
