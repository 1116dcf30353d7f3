namespace Tizen.TV.System.Information
{
    /// <summary>Country codes of the location country setting (ISO 3166 numeric).</summary>
    public enum CountryCode
    {
        CHINA = 156,
        HONGKONG = 344,
    }
}
