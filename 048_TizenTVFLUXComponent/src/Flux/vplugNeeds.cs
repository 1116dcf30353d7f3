// FLUX members the view-plugin parts (018, 069, 077) use (branch vplug).
namespace Tizen.TV.FLUX
{
    public partial class FluxView
    {
        /// <summary>The width of UnitSize in layout units (0 while no unit size is set).</summary>
        public float UnitSizeWidth => UnitSize?.Width ?? 0;

        /// <summary>The height of UnitSize in layout units (0 while no unit size is set).</summary>
        public float UnitSizeHeight => UnitSize?.Height ?? 0;
    }
}

namespace Tizen.TV.FLUX.Component
{
    /// <summary>The preset of a card (a rounded tile): an element tree like any preset.</summary>
    public class CardPresetBase : PresetBase
    {
    }

    /// <summary>A card with rounded corners built from a card preset; its elements lie over one plate.</summary>
    public class RoundedCard : Component
    {
        /// <param name="isUIPlateSharing">whether the card's elements share one plate (drawing only)</param>
        public RoundedCard(string presetName, bool isUIPlateSharing = true) : base(presetName, "RoundedCard")
        {
            IsUIPlateSharing = isUIPlateSharing;
        }

        public bool IsUIPlateSharing { get; }
    }
}

namespace Tizen.TV.FLUX.Component
{
    /// <summary>Corner radius sizes of the design system.</summary>
    public enum UnitCornerRadiusSizeTypes
    {
        NONE,
        SMALL,
        MEDIUM,
        LARGE,
    }

    public partial class ImageBox
    {
        public static partial class ScaleTypes
        {
            public const string AspectFitToFrame = "AspectFitToFrame";
            public const string ScaleToSpecificSize = "ScaleToSpecificSize";
        }

        public bool RoundCornerStrokeEnabled { get; set; }

        public UnitCornerRadiusSizeTypes UnitCornerRadiusSizeType { get; set; }
    }
}
