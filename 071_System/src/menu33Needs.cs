// Keys and values of the system layer that the settings menu (033) uses under these names.
namespace Tizen.TV.System.Config
{
    /// <summary>Factory keys of the system information, read through system_info by number (value.N).</summary>
    public enum SystemInfoFactoryKey
    {
        TIZEN_SYSTEM_LOCALE_COUNTRY = 101,
    }
}

namespace Tizen.TV.System.Information
{
    /// <summary>System settings keys not in the published list, under the numbers of SystemSettingsKey.</summary>
    public enum SystemSettingsKey_NotPublishedAPI
    {
        LocaleLanguage = SystemSettingsKey.LocaleLanguage,
    }

    /// <summary>Country codes of the location country setting (ISO 3166 numeric).</summary>
    public enum CountryCode
    {
        CHINA = 156,
        HONGKONG = 344,
    }
}
