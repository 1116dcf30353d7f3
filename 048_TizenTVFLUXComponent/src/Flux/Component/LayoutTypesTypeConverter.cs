using System.Collections.Generic;

namespace Tizen.TV.FLUX.Component
{
    public class LayoutTypesTypeConverter : FluxEnumTypeConverter<LayoutTypes>
    {
        protected override Dictionary<string, LayoutTypes> OtherNames { get; } = new Dictionary<string, LayoutTypes>
        {
            { "Horizontal", LayoutTypes.FlexH }, { "Vertical", LayoutTypes.FlexV },
        };
    }
}
