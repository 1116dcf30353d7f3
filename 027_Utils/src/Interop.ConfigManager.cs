/*
 * Binds the multiview app queries. The list pointer and count come back through ref, the list
 * pointer is the value au_free_multiview_app_info takes, and au_multiview_app_info_s fixes the
 * layout of one record.
 */
using System;
using System.Runtime.InteropServices;

internal static partial class Interop
{
    internal static class ConfigManager
    {
        [DllImport(Libraries.ConfigManager, EntryPoint = "au_get_android_multiview_support_apps")]
        internal static extern int au_get_android_multiview_support_apps(ref IntPtr list, ref Int32 count);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_is_multiview_support_android_app")]
        internal static extern unsafe int au_is_multiview_support_android_app(char* appid);

        [DllImport(Libraries.ConfigManager, EntryPoint = "au_free_multiview_app_info")]
        internal static extern int au_free_multiview_app_info(IntPtr list);

        [StructLayoutAttribute(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        internal struct au_multiview_app_info_s
        {
            /// <summary>
            /// This is an inline 128-byte ANSI buffer, so Marshal.SizeOf gives 128. If records are
            /// packed one after another, record i starts at list + i * 128; for example, record 2
            /// starts at offset 256.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string package_name;
        }
    }
}
