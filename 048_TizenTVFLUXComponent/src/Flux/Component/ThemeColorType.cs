namespace Tizen.TV.FLUX.Component
{
    public enum ThemeColorType
    {
        Chip,
        Preset,
    }
}
