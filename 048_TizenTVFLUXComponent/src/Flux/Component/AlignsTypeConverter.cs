using System.Collections.Generic;

namespace Tizen.TV.FLUX.Component
{
    public class AlignsTypeConverter : FluxEnumTypeConverter<Aligns>
    {
        protected override Dictionary<string, Aligns> OtherNames { get; } = new Dictionary<string, Aligns>
        {
            { "Bottom", Aligns.BottomCenter }, { "Left", Aligns.CenterLeft }, { "LeftCenter", Aligns.CenterLeft },
            { "Right", Aligns.CenterRight }, { "Middle_Center", Aligns.Center },
        };
    }
}
