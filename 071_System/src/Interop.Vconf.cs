/*
 * Binds the vconf key store: change notification per key, synchronous typed getters and setters,
 * and asynchronous setters that report through VconfResponseCb.
 */
using System;
using System.Runtime.InteropServices;

internal static partial class Interop
{
    internal static partial class Vconf
    {
        /// <summary>
        /// Uses Cdecl so native code can call it; it receives a node pointer and the data pointer
        /// given with the async set. The delegate must stay referenced until it has been called.
        /// </summary>
        [UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
        public delegate void VconfResponseCb(IntPtr node, IntPtr userData);

        /// <summary>
        /// Uses the delegate type declared in Tizen.TV.System.Vconf. The same instance must be
        /// passed to vconf_ignore_key_changed so that the marshalled pointer matches.
        /// </summary>
        [DllImport(Libraries.Vconf, EntryPoint = "vconf_notify_key_changed")]
        internal static extern int vconf_notify_key_changed(string key, Tizen.TV.System.Vconf.VconfCallBack callback, IntPtr userData);

        [DllImport(Libraries.Vconf, EntryPoint = "vconf_ignore_key_changed")]
        internal static extern int vconf_ignore_key_changed(string key, Tizen.TV.System.Vconf.VconfCallBack callback);

        [DllImport(Libraries.Vconf, EntryPoint = "vconf_set_int")]
        internal static extern int vconf_set_int(string key, int intval);

        /// <summary>
        /// The bool uses the default four-byte marshalling.
        /// </summary>
        [DllImport(Libraries.Vconf, EntryPoint = "vconf_set_bool")]
        internal static extern int vconf_set_bool(string key, bool boolval);

        [DllImport(Libraries.Vconf, EntryPoint = "vconf_set_dbl")]
        internal static extern int vconf_set_dbl(string key, double dblval);

        [DllImport(Libraries.Vconf, EntryPoint = "vconf_set_str")]
        internal static extern int vconf_set_str(string key, string strval);

        [DllImport(Libraries.Vconf, EntryPoint = "vconf_get_int")]
        internal static extern int vconf_get_int(string key, out int intval);

        [DllImport(Libraries.Vconf, EntryPoint = "vconf_get_bool")]
        internal static extern int vconf_get_bool(string key, out bool boolval);

        [DllImport(Libraries.Vconf, EntryPoint = "vconf_get_dbl")]
        internal static extern int vconf_get_dbl(string key, out double dblval);

        /// <summary>
        /// CharSet applies only to the key argument; the value comes back as an IntPtr with no
        /// conversion, so the caller turns it into a string.
        /// </summary>
        [DllImport(Libraries.Vconf, CharSet = CharSet.Ansi, EntryPoint = "vconf_get_str")]
        internal static extern IntPtr vconf_get_str(string key);

        /// <summary>
        /// Returns an int status for the request itself; cb and userData follow the value.
        /// </summary>
        [DllImport(Libraries.Vconf, EntryPoint = "vconf_set_int_async")]
        internal static extern int vconf_set_int_async(string key, int intval, VconfResponseCb cb, IntPtr userData);

        [DllImport(Libraries.Vconf, EntryPoint = "vconf_set_bool_async")]
        internal static extern int vconf_set_bool_async(string key, bool boolval, VconfResponseCb cb, IntPtr userData);

        [DllImport(Libraries.Vconf, EntryPoint = "vconf_set_dbl_async")]
        internal static extern int vconf_set_dbl_async(string key, double dblval, VconfResponseCb cb, IntPtr userData);

        [DllImport(Libraries.Vconf, EntryPoint = "vconf_set_str_async")]
        internal static extern int vconf_set_str_async(string key, string strval, VconfResponseCb cb, IntPtr userData);
    }
}
