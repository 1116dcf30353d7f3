// Stand-in for the TV platform's Tizen.TV.Application.Utility.LanguageUtil: turns a Tizen locale
// ("en_US.UTF-8", "ko_KR") into the .NET culture name ("en-US") and CultureInfo.
using System;
using System.Globalization;

namespace Tizen.TV.Application.Utility
{
    public static class LanguageUtil
    {
        public static string ConvertTizenLocaleToDotnetLocale(string tizenLocale)
        {
            if (string.IsNullOrEmpty(tizenLocale))
            {
                return string.Empty;
            }
            int dot = tizenLocale.IndexOf('.');
            string name = dot >= 0 ? tizenLocale.Substring(0, dot) : tizenLocale;
            return name.Replace('_', '-');
        }

        public static CultureInfo ConvertTizenLocaleToCultureInfo(string tizenLocale)
        {
            try
            {
                return new CultureInfo(ConvertTizenLocaleToDotnetLocale(tizenLocale));
            }
            catch (CultureNotFoundException)
            {
                return CultureInfo.InvariantCulture;
            }
        }
    }
}
