namespace Tizen.TV.FLUX.Component
{
    /// <summary>The preset of a slider (where its value tooltip stands).</summary>
    public class SliderPresetBase : PresetBase
    {
        public enum TooltipPositionTypes { TOP, BOTTOM, LEFT, RIGHT }
    }
}
