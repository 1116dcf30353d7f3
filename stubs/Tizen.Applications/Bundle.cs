// Stand-in for the platform's bundle (Tizen.Applications.Bundle): a string-keyed set of items (a string,
// a string array or a byte array) kept in memory; Encode/Decode turn it into a text and back.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace Tizen.Applications
{
    public class Bundle : IDisposable
    {
        private readonly Dictionary<string, object> items = new Dictionary<string, object>();

        public Bundle()
        {
        }

        public Bundle(SafeBundleHandle handle)
        {
            if (handle?.Source != null)
            {
                foreach (var item in handle.Source.items)
                {
                    items[item.Key] = item.Value;
                }
            }
        }

        public SafeBundleHandle SafeBundleHandle => new SafeBundleHandle(this);

        public IEnumerable<string> Keys => items.Keys.ToList();

        public void AddItem(string key, string value) => Add(key, value);

        private void Add(string key, object value)
        {
            if (key == null || value == null)
            {
                throw new ArgumentNullException(key == null ? nameof(key) : nameof(value));
            }
            if (items.ContainsKey(key))
            {
                throw new ArgumentException("Key already exists: " + key, nameof(key));
            }
            items[key] = value;
        }

        public object GetItem(string key)
        {
            if (key == null || !items.TryGetValue(key, out object value))
            {
                throw new ArgumentException("Key does not exist: " + key, nameof(key));
            }
            return value;
        }

        public T GetItem<T>(string key)
        {
            object value = GetItem(key);
            if (value is T typed)
            {
                return typed;
            }
            throw new InvalidCastException("Item " + key + " is not a " + typeof(T).Name);
        }

        public bool TryGetItem(string key, out string value)
        {
            bool found = key != null && items.TryGetValue(key, out object v) && v is string;
            value = found ? (string)items[key] : null;
            return found;
        }

        public bool RemoveItem(string key) => key != null && items.Remove(key);

        /// <summary>The bundle as one text (JSON of its items: strings, string arrays, byte arrays as base64).</summary>
        public string Encode()
        {
            var encoded = new Dictionary<string, object>();
            foreach (var item in items)
            {
                encoded[item.Key] = item.Value is byte[] bytes
                    ? new Dictionary<string, string> { ["bytes"] = Convert.ToBase64String(bytes) }
                    : item.Value;
            }
            return JsonSerializer.Serialize(encoded);
        }

        public static Bundle Decode(string bundleRaw)
        {
            if (string.IsNullOrEmpty(bundleRaw))
            {
                throw new ArgumentException("Empty bundle text", nameof(bundleRaw));
            }
            var bundle = new Bundle();
            using (JsonDocument doc = JsonDocument.Parse(bundleRaw))
            {
                foreach (JsonProperty item in doc.RootElement.EnumerateObject())
                {
                    switch (item.Value.ValueKind)
                    {
                        case JsonValueKind.String:
                            bundle.items[item.Name] = item.Value.GetString();
                            break;
                        case JsonValueKind.Array:
                            bundle.items[item.Name] = item.Value.EnumerateArray().Select(e => e.GetString()).ToArray();
                            break;
                        case JsonValueKind.Object:
                            bundle.items[item.Name] = Convert.FromBase64String(item.Value.GetProperty("bytes").GetString());
                            break;
                    }
                }
            }
            return bundle;
        }

        /// <summary>key=value words, as the stand-in prints a message or a request.</summary>
        internal string Describe()
        {
            var text = new StringBuilder();
            foreach (var item in items)
            {
                text.Append(' ').Append(item.Key).Append('=');
                text.Append(item.Value is string[] list ? string.Join(",", list) : item.Value is byte[] bytes ? "<" + bytes.Length + " bytes>" : item.Value);
            }
            return text.ToString();
        }

        internal Bundle Copy() => new Bundle(new SafeBundleHandle(this));

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }

    /// <summary>The handle of a bundle (here: the bundle it was taken from).</summary>
    public class SafeBundleHandle
    {
        internal SafeBundleHandle(Bundle source)
        {
            Source = source;
        }

        internal Bundle Source { get; }
    }
}
