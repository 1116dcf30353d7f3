/*
 * Keeps a process-wide, string-keyed table of objects that callers set and read back by key. The
 * set and read paths lock the same dictionary, so concurrent calls do not interleave inside it.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.App.Menu
{
    internal class CustomKey
    {
        /// <summary>
        /// 存放系统自定义的blurbackground 的角标类型
        /// </summary>
        private static Dictionary<string, object> hashCustom = new Dictionary<string, object>();

        /// <summary>
        /// Adds the key or overwrites its value, so the latest set for a key always wins.
        /// </summary>
        public static void SetCustomKey(string key, object value)
        {
            // A null value makes this ToString call throw before the table is touched, so null is
            // never stored.
            FSLogger.InfoC("SET CUSTOM KEY:%s1, value:%s2", key, value.ToString());
            lock (hashCustom)
            {
                if (!hashCustom.ContainsKey(key))
                {
                    hashCustom[key] = value;
                }
                else
                {
                    if (hashCustom[key] != value)
                    {
                        hashCustom[key] = value;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the stored object, or null for a null or empty key or for a key that was never
        /// set.
        /// </summary>
        public static object DataCustomKey(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                FSLogger.InfoC("return null");
                return null;
            }
            lock (hashCustom)
            {
                if (hashCustom.ContainsKey(key))
                {
                    FSLogger.InfoC("return %s1", hashCustom[key].ToString());
                    return hashCustom[key];
                }
                else
                {
                    FSLogger.InfoC("return null");
                    return null;
                }
            }
        }
    }
}
