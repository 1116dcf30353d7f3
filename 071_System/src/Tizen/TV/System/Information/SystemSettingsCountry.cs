namespace Tizen.TV.System.Information
{
    // The country codes of the system settings (SystemSettingsKey country value), under the names the callers use.
    public enum SystemSettingsCountry
    {
        Unknown = 0,
        Usa,
        NorthAmerica = Usa,
        UnitedStatesOfAmericaWithSpanish,
        Canada,
        KoreaRepublicOf,
        LaKrKorea,
        TaiwanProvinceOfChina,
        ArgentineRepublicOf,
        Bolivia,
        Brazil,
        Paraguay,
        CostaRica,
        DominicanRepublic,
        Ecuador,
        Guatemala,
        GuyanaRepublicOfGuyana,
        Columbia,
        Panama,
        Peru,
        Uruguay,
        Australia,
        NewZealand,
        Indonesia,
        Nigeria,
        Russian,
        EmiratesUnionofTheUnitedArabEmirates,
        // A country value of its own: the menu's PIN check lists it beside NorthAmerica (= Usa) in one switch.
        UnitedStatesOfAmerica,
    }
}
