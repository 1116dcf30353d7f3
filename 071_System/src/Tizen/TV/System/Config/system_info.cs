/*
 * Static getters that read platform, custom and key-enumerated system information from native
 * code, each passing the key and an out variable and then returning that variable. Failure is
 * detected only by the return codes -1 and -22; any other code, including other negative ones,
 * returns whatever the variable holds after the call. The string-keyed getters reject a null key
 * with ArgumentNullException before any native call, while the SystemInfoKeye overloads make no
 * such check.
 */
using System;

namespace Tizen.TV.System.Config
{
    public partial class system_info
    {
        /// <summary>
        /// Either failure code raises the same ArgumentException, so callers cannot tell the two
        /// apart; every string-keyed getter follows this order: null check, native read, code
        /// check.
        /// </summary>
        public static bool GetPlatformBoolean(string key)
        {
            bool value = false;
            if (key == null)
            {
                throw new ArgumentNullException();
            }

            int ret = Interop.SystemInfo.system_info_get_platform_bool(key, out value);
            if (ret == -1 || ret == -22)
            {
                throw new ArgumentException();
            }
            return value;
        }

        public static int GetPlatformInt(string key)
        {
            int value = 0;
            if (key == null)
            {
                throw new ArgumentNullException();
            }

            int ret = Interop.SystemInfo.system_info_get_platform_int(key, out value);
            if (ret == -1 || ret == -22)
            {
                throw new ArgumentException();
            }
            return value;
        }

        /// <summary>
        /// A null value left by the native call is returned as is, because only the return code
        /// decides failure.
        /// </summary>
        public static string GetPlatformString(string key)
        {
            string value = null;
            if (key == null)
            {
                throw new ArgumentNullException();
            }

            int ret = Interop.SystemInfo.system_info_get_platform_string(key, out value);
            if (ret == -1 || ret == -22)
            {
                throw new ArgumentException();
            }
            return value;
        }

        public static bool GetCustomBoolean(string key)
        {
            bool value = false;
            if (key == null)
            {
                throw new ArgumentNullException();
            }

            int ret = Interop.SystemInfo.system_info_get_custom_bool(key, out value);
            if (ret == -1 || ret == -22)
            {
                throw new ArgumentException();
            }
            return value;
        }

        public static int GetCustomInt(string key)
        {
            int value = 0;
            if (key == null)
            {
                throw new ArgumentNullException();
            }

            int ret = Interop.SystemInfo.system_info_get_custom_int(key, out value);
            if (ret == -1 || ret == -22)
            {
                throw new ArgumentException();
            }
            return value;
        }

        public static string GetCustomString(string key)
        {
            string value = null;
            if (key == null)
            {
                throw new ArgumentNullException();
            }

            int ret = Interop.SystemInfo.system_info_get_custom_string(key, out value);
            if (ret == -1 || ret == -22)
            {
                throw new ArgumentException();
            }
            return value;
        }

        /// <summary>
        /// Uses the same code check as the string-keyed getters, without a null test on the key.
        /// </summary>
        public static int GetInt(SystemInfoKeye key)
        {
            int value = 0;
            int ret = Interop.SystemInfo.system_info_get_value_int(key, out value);
            if (ret == -1 || ret == -22)
            {
                throw new ArgumentException();
            }
            return value;
        }

        public static bool GetBoolean(SystemInfoKeye key)
        {
            bool value = false;
            int ret = Interop.SystemInfo.system_info_get_value_bool(key, out value);
            if (ret == -1 || ret == -22)
            {
                throw new ArgumentException();
            }
            return value;
        }

        public static string GetString(SystemInfoKeye key)
        {
            string value = null;
            int ret = Interop.SystemInfo.system_info_get_value_string(key, out value);
            if (ret == -1 || ret == -22)
            {
                throw new ArgumentException();
            }
            return value;
        }

        /// <summary>
        /// The starting array points at a local on this method's stack with a count of 0, and the
        /// out argument is replaced by whatever pointer and count the native code writes. Here the
        /// two failure codes raise ArgumentNullException, not the ArgumentException the other
        /// getters throw.
        /// </summary>
        public static unsafe system_info_value_array GetIntArray(SystemInfoKeye key)
        {
            int value = 0;
            // The constructor keeps only the pointer, and the count starts at 0 whatever value is
            // passed.
            system_info_value_array array = new system_info_value_array(0, &value);
            int ret = Interop.SystemInfo.system_info_get_value_int_array(key, out array);
            if (ret == -1 || ret == -22)
            {
                throw new ArgumentNullException();
            }
            return array;
        }
    }
}
