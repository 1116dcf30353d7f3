using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Tizen.TV.System.Information
{
    /// <summary>
    /// The platform's system settings (language, country, accessibility, first-boot state...):
    /// read and write by key, and be told when one changes. Each call returns the native result,
    /// 0 on success.
    /// </summary>
    public static class SystemSettings
    {
        public static int GetValueInt(SystemSettingsKey key, out int value)
        {
            return Interop.SystemSettings.system_settings_get_value_int(key, out value);
        }

        public static int SetValueInt(SystemSettingsKey key, int value)
        {
            return Interop.SystemSettings.system_settings_set_value_int(key, value);
        }

        public static int GetValueBool(SystemSettingsKey key, out bool value)
        {
            return Interop.SystemSettings.system_settings_get_value_bool(key, out value);
        }

        public static int GetValueString(SystemSettingsKey key, out string value)
        {
            return Interop.SystemSettings.system_settings_get_value_string(key, out value);
        }

        public static int SetValueString(SystemSettingsKey key, string value)
        {
            return Interop.SystemSettings.system_settings_set_value_string(key, value);
        }

        /// <summary>
        /// One callback per key; it is kept here while set, since the native side holds its pointer.
        /// </summary>
        public static int SetChangedCb(SystemSettingsKey key, system_settings_changed_cb callback, IntPtr userData)
        {
            lock (callbacks)
            {
                int ret = Interop.SystemSettings.system_settings_set_changed_cb(key, Marshal.GetFunctionPointerForDelegate(callback), userData);
                if (ret == 0)
                {
                    callbacks[key] = callback;
                }
                return ret;
            }
        }

        public static int UnsetChangedCb(SystemSettingsKey key)
        {
            lock (callbacks)
            {
                int ret = Interop.SystemSettings.system_settings_unset_changed_cb(key);
                callbacks.Remove(key);
                return ret;
            }
        }

        private static readonly Dictionary<SystemSettingsKey, system_settings_changed_cb> callbacks = new Dictionary<SystemSettingsKey, system_settings_changed_cb>();
    }
}
