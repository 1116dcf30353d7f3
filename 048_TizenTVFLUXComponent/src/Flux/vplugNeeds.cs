// FLUX members the view-plugin parts (018, 069, 077) use (branch vplug).
namespace Tizen.TV.FLUX
{
    // FluxView.UnitSizeWidth / UnitSizeHeight: in the core (FluxView.cs).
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
    // UnitCornerRadiusSizeTypes: in the core (Component/ComponentMembers.cs).

    public partial class ImageBox
    {
        public static partial class ScaleTypes
        {
            public const string AspectFitToFrame = "AspectFitToFrame";
            public const string ScaleToSpecificSize = "ScaleToSpecificSize";
        }

        public bool RoundCornerStrokeEnabled { get; set; }
    }
}

namespace Tizen.TV.FLUX
{
    public partial class VideoCanvasView
    {
        private bool geometryUpdating;

        /// <summary>The video plane starts following this view's geometry.</summary>
        public void StartGeometryUpdate() => geometryUpdating = true;

        /// <summary>The video plane stops following this view's geometry.</summary>
        public void StopGeometryUpdate() => geometryUpdating = false;
    }
}

namespace Tizen.TV.FLUX.Component
{
    /// <summary>A view that scrolls its items (the page framework (069) keeps its scroll type).</summary>
    public class ScrollView : FluxView
    {
        /// <summary>The item layout of a scroll view.</summary>
        public class ScrollItemLayout : FluxView
        {
            /// <summary>How the view scrolls: following the focus.</summary>
            public enum ScrollTypes
            {
                Focus,
            }
        }
    }
}
