using System.Collections.Generic;

namespace Tizen.TV.FLUX.Component
{
    public class ResizePolicyTypesTypeConverter : FluxEnumTypeConverter<ResizePolicyTypes>
    {
        protected override Dictionary<string, ResizePolicyTypes> OtherNames { get; } = new Dictionary<string, ResizePolicyTypes>
        {
            { "Fill", ResizePolicyTypes.MatchParent }, { "Match", ResizePolicyTypes.MatchParent },
            { "FitToContent", ResizePolicyTypes.Wrap }, { "FitToContentWidthOnly", ResizePolicyTypes.Wrap },
            { "FixedToContent", ResizePolicyTypes.Wrap }, { "UseNaturalSize", ResizePolicyTypes.Wrap },
            { "ResizeToChildren", ResizePolicyTypes.Wrap }, { "AdjustToTextBoxLimitCharConstraintAndText", ResizePolicyTypes.Wrap },
            { "UseNaturalSizeAndExpandToParentSize", ResizePolicyTypes.MatchParent }, { "DependsOnParent", ResizePolicyTypes.MatchParent },
            { "FillParentUpToSibling", ResizePolicyTypes.Shared }, { "Reference", ResizePolicyTypes.Shared },
            { "SameSizeWithOppositeReferencingLength", ResizePolicyTypes.Shared },
            { "SameSizeWithOppositeReferencingLengthToParent", ResizePolicyTypes.Shared },
        };
    }
}
