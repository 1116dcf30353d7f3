// Stand-in for the platform's application preference (Tizen.Applications.Preference): key/value pairs
// kept in memory for the life of the process.
using System;
using System.Collections.Generic;

namespace Tizen.Applications
{
    public static class Preference
    {
        private static readonly Dictionary<string, object> store = new Dictionary<string, object>();

        public static bool Contains(string key)
        {
            lock (store)
            {
                return key != null && store.ContainsKey(key);
            }
        }

        /// <summary>Keeps an int, double, bool or string under the key.</summary>
        public static void Set(string key, object value)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }
            if (!(value is int || value is double || value is bool || value is string))
            {
                throw new ArgumentException("Preference values are int, double, bool or string", nameof(value));
            }
            lock (store)
            {
                store[key] = value;
            }
        }

        /// <summary>The value kept under the key; KeyNotFoundException when there is none.</summary>
        public static T Get<T>(string key)
        {
            lock (store)
            {
                if (key == null || !store.TryGetValue(key, out object value))
                {
                    throw new KeyNotFoundException("No preference " + key);
                }
                return (T)value;
            }
        }

        public static void Remove(string key)
        {
            lock (store)
            {
                if (key == null || !store.Remove(key))
                {
                    throw new KeyNotFoundException("No preference " + key);
                }
            }
        }
    }
}
