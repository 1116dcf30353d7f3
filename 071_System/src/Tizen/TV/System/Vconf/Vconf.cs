using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Tizen.TV.System
{
    /// <summary>
    /// Result of the vconf calls (0 is success, negative is an error).
    /// </summary>
    public enum VconfError
    {
        ErrorNone = 0,
        Error = -1,
    }

    /// <summary>
    /// The key node that a change notification hands to its callback (native keynode_t):
    /// the key name, the value type and the value, whose fields share one place.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct VconfKeyNode
    {
        [FieldOffset(0)] public IntPtr keyname;
        [FieldOffset(8)] public int type;
        [FieldOffset(16)] public int intValue;
        [FieldOffset(16)] public bool boolValue;
        [FieldOffset(16)] public double dblValue;
        [FieldOffset(16)] public IntPtr strValue;
    }

    /// <summary>
    /// The platform's key-value settings store (vconf): get and set values by key and be told when
    /// a key changes. Every call returns the native result: 0 on success, a negative value on error.
    /// </summary>
    public static class Vconf
    {
        public enum VconfRet
        {
            SUCCESS = 0,
            FAIL = -1,
        }

        public enum VconfResult
        {
            Ok = 0,
            Fail = -1,
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void VconfCallBack(IntPtr node, IntPtr userData);

        public static int GetInt(string key, out int value)
        {
            return Interop.Vconf.vconf_get_int(key, out value);
        }

        public static int GetBool(string key, out bool value)
        {
            return Interop.Vconf.vconf_get_bool(key, out value);
        }

        /// <summary>
        /// The string value of the key, or null when the key has none.
        /// </summary>
        public static string GetString(string key)
        {
            IntPtr ptr = Interop.Vconf.vconf_get_str(key);
            if (ptr == IntPtr.Zero)
            {
                return null;
            }
            string value = Marshal.PtrToStringAnsi(ptr);
            Interop.Libc.Free(ptr);
            return value;
        }

        public static int SetInt(string key, int value)
        {
            return Interop.Vconf.vconf_set_int(key, value);
        }

        public static int SetBool(string key, bool value)
        {
            return Interop.Vconf.vconf_set_bool(key, value);
        }

        public static int SetString(string key, string value)
        {
            return Interop.Vconf.vconf_set_str(key, value);
        }

        /// <summary>
        /// Stores the value without waiting for the store's answer; the response delegate is kept
        /// until the store calls it.
        /// </summary>
        public static int SetStringAsync(string key, string value)
        {
            Interop.Vconf.VconfResponseCb response = null;
            response = (node, userData) => { lock (pending) pending.Remove(response); };
            lock (pending) pending.Add(response);
            return Interop.Vconf.vconf_set_str_async(key, value, response, IntPtr.Zero);
        }

        private static readonly List<Interop.Vconf.VconfResponseCb> pending =
            new List<Interop.Vconf.VconfResponseCb>();

        /// <summary>
        /// Calls the callback whenever the key changes, until IgnoreKeyChanged with the same
        /// key and callback. The registered delegate is kept here so that the native side's pointer
        /// stays valid, and so that a callback made again from the same method finds it.
        /// </summary>
        public static int NotifyKeyChanged(string key, VconfCallBack callback, IntPtr userData)
        {
            lock (registered)
            {
                int ret = Interop.Vconf.vconf_notify_key_changed(key, callback, userData);
                if (ret == 0)
                {
                    registered.Add(new KeyValuePair<string, VconfCallBack>(key, callback));
                }
                return ret;
            }
        }

        public static int NotifyKeyChanged(string key, VconfCallBack callback)
        {
            return NotifyKeyChanged(key, callback, IntPtr.Zero);
        }

        public static int IgnoreKeyChanged(string key, VconfCallBack callback)
        {
            lock (registered)
            {
                int index = registered.FindIndex(r => r.Key == key && r.Value.Equals(callback));
                if (index < 0)
                {
                    return Interop.Vconf.vconf_ignore_key_changed(key, callback);
                }
                VconfCallBack kept = registered[index].Value;
                registered.RemoveAt(index);
                return Interop.Vconf.vconf_ignore_key_changed(key, kept);
            }
        }

        private static readonly List<KeyValuePair<string, VconfCallBack>> registered = new List<KeyValuePair<string, VconfCallBack>>();

        public static string KeynodeGetName(ref VconfKeyNode keyNode)
        {
            return Marshal.PtrToStringAnsi(keyNode.keyname);
        }

        public static int KeynodeGetInt(ref VconfKeyNode keyNode)
        {
            return keyNode.intValue;
        }

        public static string KeynodeGetStr(ref VconfKeyNode keyNode)
        {
            return Marshal.PtrToStringAnsi(keyNode.strValue);
        }
    }
}
