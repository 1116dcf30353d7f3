namespace Tizen.TV.FLUX.Component
{
    /// <summary>A colour preset whose state chips a subclass fills in (the home app's presets).</summary>
    public class ColorPreset : ColorPresetBase
    {
    }
}
