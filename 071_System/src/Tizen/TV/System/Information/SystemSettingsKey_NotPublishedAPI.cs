namespace Tizen.TV.System.Information
{
    /// <summary>System settings keys not in the published list, under the numbers of SystemSettingsKey.</summary>
    public enum SystemSettingsKey_NotPublishedAPI
    {
        LocaleLanguage = SystemSettingsKey.LocaleLanguage,
    }
}
