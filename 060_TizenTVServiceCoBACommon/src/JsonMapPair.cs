using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;

namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>
    /// Builds one JSON object from key/value pairs (also as a collection initializer) and writes it
    /// with ToJsonString. A value may be text, a number, a bool, null, another JsonMapPair or a list.
    /// </summary>
    public class JsonMapPair : IEnumerable<KeyValuePair<string, object>>, IDisposable
    {
        private List<KeyValuePair<string, object>> pairs = new List<KeyValuePair<string, object>>();

        public void Add(string key, object value)
        {
            pairs.RemoveAll(p => p.Key == key);
            pairs.Add(new KeyValuePair<string, object>(key, value));
        }

        public string ToJsonString()
        {
            using (var ms = new MemoryStream())
            {
                using (var w = new Utf8JsonWriter(ms))
                {
                    Write(w, this);
                }
                return Encoding.UTF8.GetString(ms.ToArray());
            }
        }

        public override string ToString() => ToJsonString();

        private static void Write(Utf8JsonWriter w, object value)
        {
            switch (value)
            {
                case null: w.WriteNullValue(); break;
                case string s: w.WriteStringValue(s); break;
                case bool b: w.WriteBooleanValue(b); break;
                case int or long or short or byte or uint or ulong or ushort or sbyte: w.WriteNumberValue(Convert.ToInt64(value)); break;
                case float or double or decimal: w.WriteNumberValue(Convert.ToDouble(value)); break;
                case Enum e: w.WriteStringValue(e.ToString()); break;
                case JsonMapPair m:
                    w.WriteStartObject();
                    foreach (var p in m.pairs)
                    {
                        w.WritePropertyName(p.Key);
                        Write(w, p.Value);
                    }
                    w.WriteEndObject();
                    break;
                case IDictionary d:
                    w.WriteStartObject();
                    foreach (DictionaryEntry p in d)
                    {
                        w.WritePropertyName(p.Key.ToString());
                        Write(w, p.Value);
                    }
                    w.WriteEndObject();
                    break;
                case IEnumerable list:
                    w.WriteStartArray();
                    foreach (var item in list) Write(w, item);
                    w.WriteEndArray();
                    break;
                default: w.WriteStringValue(value.ToString()); break;
            }
        }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => pairs.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => pairs.GetEnumerator();

        public void Dispose()
        {
            pairs.Clear();
        }
    }
}
