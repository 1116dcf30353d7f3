/*
 * Binds the system-info readers: platform and custom keys looked up by string, values looked up by
 * the SystemInfoKeye enum, an int-array reader and a debug dump. Every reader returns an int
 * status and writes the value into an out parameter, and string keys are marshalled as
 * zero-terminated strings.
 */
using System;
using System.Runtime.InteropServices;
using Tizen.TV.System.Config;

internal partial class Interop
{
    internal static partial class SystemInfo
    {
        /// <summary>
        /// The platform and custom groups use the same key and out shapes and differ only in entry
        /// point.
        /// </summary>
        [DllImport(Libraries.SystemInfo, EntryPoint = "system_info_get_platform_bool")]
        internal static extern int system_info_get_platform_bool(string Key, out Boolean value);

        [DllImport(Libraries.SystemInfo, EntryPoint = "system_info_get_platform_int")]
        internal static extern int system_info_get_platform_int(string Key, out int value);

        [DllImport(Libraries.SystemInfo, EntryPoint = "system_info_get_platform_double")]
        internal static extern int system_info_get_platform_double(string Key, out double value);

        /// <summary>
        /// For the out String, the marshaller builds the managed string from the native pointer
        /// written back.
        /// </summary>
        [DllImport(Libraries.SystemInfo, EntryPoint = "system_info_get_platform_string")]
        internal static extern int system_info_get_platform_string(string Key, out String value);

        [DllImport(Libraries.SystemInfo , EntryPoint = "system_info_get_custom_bool")]
        internal static extern int system_info_get_custom_bool( string Key, out bool value );

        [DllImport(Libraries.SystemInfo , EntryPoint = "system_info_get_custom_int")]
        internal static extern int system_info_get_custom_int( string Key, out int value );

        [DllImport(Libraries.SystemInfo , EntryPoint = "system_info_get_custom_double")]
        internal static extern int system_info_get_custom_double( string Key,  out double value );

        /// <summary>
        /// Declared public, unlike its siblings, but Interop is internal, so it is still not
        /// visible outside the assembly.
        /// </summary>
        [DllImport(Libraries.SystemInfo , EntryPoint = "system_info_get_custom_string")]
        public static extern int system_info_get_custom_string(string in_Key,out String value);

        [DllImport(Libraries.SystemInfo, EntryPoint = "system_info_get_value_int")]
        internal static extern int system_info_get_value_int(SystemInfoKeye Key, out int value);

        [DllImport(Libraries.SystemInfo, EntryPoint = "system_info_get_value_bool")]
        internal static extern int system_info_get_value_bool(SystemInfoKeye Key, out bool value);

        [DllImport(Libraries.SystemInfo, EntryPoint = "system_info_get_value_double")]
        internal static extern int system_info_get_value_double(SystemInfoKeye Key, out double value);

        [DllImport(Libraries.SystemInfo, EntryPoint = "system_info_get_value_string")]
        internal static extern int system_info_get_value_string(SystemInfoKeye Key, out string value);
		 
        /// <summary>
        /// Native code writes the whole system_info_value_array struct into the out argument.
        /// </summary>
        [DllImport(Libraries.SystemInfo, EntryPoint = "system_info_get_value_int_array")]
        internal static extern int system_info_get_value_int_array(SystemInfoKeye Key, out system_info_value_array value);
    }

    internal static partial class SystemInfoDebug
    {
        [DllImport(Libraries.SystemInfo, EntryPoint = "system_info_debug")]
        internal static extern void system_info_debug();
    }
}
