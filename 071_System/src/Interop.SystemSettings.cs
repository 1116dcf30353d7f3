/*
 * Binds the system-settings library: int, bool and string values read and written by
 * SystemSettingsKey, plus per-key change callbacks. All calls use Cdecl and return an int status.
 */
using System;
using System.Runtime.InteropServices;
using Tizen.TV.System.Information;

internal static partial class Interop
{
    internal static partial class SystemSettings
    {
        [DllImport(Libraries.SystemSettings, EntryPoint = "system_settings_set_value_int", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int system_settings_set_value_int(SystemSettingsKey key, int value);

        [DllImport(Libraries.SystemSettings, EntryPoint = "system_settings_get_value_int", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int system_settings_get_value_int(SystemSettingsKey key, out int value);

        /// <summary>
        /// The bool uses the default four-byte marshalling on both set and get.
        /// </summary>
        [DllImport(Libraries.SystemSettings, EntryPoint = "system_settings_set_value_bool", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int system_settings_set_value_bool(SystemSettingsKey key, bool value);

        [DllImport(Libraries.SystemSettings, EntryPoint = "system_settings_get_value_bool", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int system_settings_get_value_bool(SystemSettingsKey key, out bool value);

        /// <summary>
        /// The string is sent as zero-terminated text; the getter's out string is built from the
        /// returned native pointer.
        /// </summary>
        [DllImport(Libraries.SystemSettings, EntryPoint = "system_settings_set_value_string", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int system_settings_set_value_string(SystemSettingsKey key, string value);

        [DllImport(Libraries.SystemSettings, EntryPoint = "system_settings_get_value_string", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int system_settings_get_value_string(SystemSettingsKey key, out string value);

        /// <summary>
        /// callback is a raw function pointer from a delegate the caller keeps referenced. The
        /// unset identifies the registration by key alone, so each key maps to one registration
        /// from this side.
        /// </summary>
        [DllImport(Libraries.SystemSettings, EntryPoint = "system_settings_set_changed_cb", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int system_settings_set_changed_cb(SystemSettingsKey key, IntPtr callback, IntPtr userData);

        [DllImport(Libraries.SystemSettings, EntryPoint = "system_settings_unset_changed_cb", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int system_settings_unset_changed_cb(SystemSettingsKey key);
    }
}
