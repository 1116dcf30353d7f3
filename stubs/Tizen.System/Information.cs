// Stand-in for the platform's system information (Tizen.System.Information): feature and system keys read
// from stubs/Tizen.System/information.txt ("key=value" lines, read once); a key not listed is not
// supported (TryGetValue answers false).
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Tizen.System
{
    public static class Information
    {
        private static Dictionary<string, string> values;

        private static Dictionary<string, string> Values
        {
            get
            {
                lock (typeof(Information))
                {
                    return values ??= Load();
                }
            }
        }

        private static Dictionary<string, string> Load()
        {
            string root = typeof(Information).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().FirstOrDefault(a => a.Key == "RepoRoot")?.Value ?? "";
            string file = Path.Combine(root, "stubs", "Tizen.System", "information.txt");
            var loaded = new Dictionary<string, string>();
            if (File.Exists(file))
            {
                foreach (string raw in File.ReadAllLines(file))
                {
                    string line = raw.Trim();
                    int eq = line.IndexOf('=');
                    if (line.Length > 0 && !line.StartsWith("#") && eq > 0)
                    {
                        loaded[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
                    }
                }
            }
            return loaded;
        }

        /// <summary>The value of the key as a T (string, bool, int, double); false when the key is not listed or not a T.</summary>
        public static bool TryGetValue<T>(string key, out T value)
        {
            value = default(T);
            if (key == null || !Values.TryGetValue(key, out string text))
            {
                return false;
            }
            object parsed = null;
            if (typeof(T) == typeof(string))
            {
                parsed = text;
            }
            else if (typeof(T) == typeof(bool) && bool.TryParse(text, out bool b))
            {
                parsed = b;
            }
            else if (typeof(T) == typeof(int) && int.TryParse(text, out int i))
            {
                parsed = i;
            }
            else if (typeof(T) == typeof(double) && double.TryParse(text, global::System.Globalization.NumberStyles.Float, global::System.Globalization.CultureInfo.InvariantCulture, out double d))
            {
                parsed = d;
            }
            if (parsed == null)
            {
                return false;
            }
            value = (T)parsed;
            return true;
        }
    }
}
