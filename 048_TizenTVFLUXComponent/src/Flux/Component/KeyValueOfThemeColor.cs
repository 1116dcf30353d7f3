namespace Tizen.TV.FLUX.Component
{
    /// <summary>One theme colour of a property: a colour chip or a colour preset by name.</summary>
    public class KeyValueOfThemeColor
    {
        public string PropertyName { get; set; }
        public ThemeColorType ColorType { get; set; }
        public string ColorValue { get; set; }
    }
}
