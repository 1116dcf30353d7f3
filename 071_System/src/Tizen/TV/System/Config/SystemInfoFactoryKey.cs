namespace Tizen.TV.System.Config
{
    /// <summary>Factory keys of the system information, read through system_info by number (value.N).</summary>
    public enum SystemInfoFactoryKey
    {
        TIZEN_SYSTEM_LOCALE_COUNTRY = 101,
    }
}
