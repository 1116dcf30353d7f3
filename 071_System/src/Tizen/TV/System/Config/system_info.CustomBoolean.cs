using System;

namespace Tizen.TV.System.Config
{
    public partial class system_info
    {
        /// <summary>The custom key's value, or the given default when the key cannot be read.</summary>
        public static bool GetCustomBoolean(string key, bool defaultValue)
        {
            try
            {
                return GetCustomBoolean(key);
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }
    }
}
