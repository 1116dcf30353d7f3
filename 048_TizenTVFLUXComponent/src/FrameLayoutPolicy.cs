using System.Diagnostics.CodeAnalysis;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// Frame layout: every child takes the parent's full height at Y 0, so children are stacked
    /// over one another rather than placed side by side.
    /// </summary>
    internal class FrameLayoutPolicy : ILayoutPolicy
    {
        void ILayoutPolicy.Layout(Spec spec)
        {
            LayoutChildren(spec);
        }

        void ILayoutPolicy.Measure(Spec spec)
        {
            PolicyManager.Instance.MeasureLayoutWidth(spec);
            PolicyManager.Instance.MeasureLayoutHeight(spec);
        }

        private void LayoutChildren(Spec spec)
        {
            // A zero width or height still passes this check and yields zero-sized children. Only
            // a negative size or an empty child list skips layout.
            if( !( (spec.W >= 0) && (spec.H >= 0) ) ||
                    !(spec.children.Count > 0) )
                return;

            // Side margins apply only to the root layout. Nested frames use 0, so their children
            // span the full width.
            int childrenLayoutLeftMargin = spec.IsRootLayout ?
                                        spec.GetRootLayoutLeftMargin() : 0;
            int childrenLayoutRightMargin = spec.IsRootLayout ?
                                        spec.GetRootLayoutRightMargin() : 0;

            foreach(Spec child in spec.children)
            {
                if(child.ExpandWidthToUIArea)
                {
                    //Even if this item is out of UI area (outside of the left
                    //or right border), it still occupies the width of
                    //parent layout.
                    child.W = spec.W;
                    child.X = 0;
                }
                else
                {
                    //This item has no extra space beyond root layout.
                    child.W = spec.W - childrenLayoutLeftMargin - childrenLayoutRightMargin;
                    // With W 1920 and margins of 100 and 100, the child is 1720 wide and starts at
                    // X 100.
                    child.X = childrenLayoutLeftMargin;
                }

                child.H = spec.H;
                child.Y = 0;
                PolicyManager.Instance.UpdateItemLayout(child);
            }
        }
    }
}
