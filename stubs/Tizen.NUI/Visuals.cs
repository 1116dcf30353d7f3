// Stand-in for the toolkit's visual objects (Tizen.NUI.Visuals): a visual added to a view keeps its
// owner, its resource url and its size policies. Nothing is drawn.
using Tizen.NUI.BaseComponents;

namespace Tizen.NUI.Visuals
{
    public class VisualBase : BaseHandle
    {
        internal View Owner { get; set; }

        public VisualTransformPolicyType WidthPolicy { get; set; }
        public VisualTransformPolicyType HeightPolicy { get; set; }

        public View GetOwner() => Owner;
    }

    public class ImageVisual : VisualBase
    {
        public string ResourceUrl { get; set; }
    }
}
