// Stand-in for the platform's configured paths (Tizen.System.PlatformConfig): an environment variable of
// that name when set, else a folder named after it beside the program.
using System;
using System.IO;

namespace Tizen.System
{
    public static class PlatformConfig
    {
        public static string GetEnv(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                throw new ArgumentException("No key", nameof(key));
            }
            string value = Environment.GetEnvironmentVariable(key);
            return string.IsNullOrEmpty(value) ? Path.Combine(AppContext.BaseDirectory, "platform", key.ToLowerInvariant()) : value;
        }
    }
}
