using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using System;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// BoxLayoutPolicy places the child Spec with set coordinates and size without measuring the size of the child Spec.
    /// BoxLayoutPolicy is set when LayoutType.Box.
    /// </summary>
    internal class BoxLayoutPolicy : ILayoutPolicy
    {
        void ILayoutPolicy.Layout(Spec spec)
        {
            LayoutChildren(spec);
        }

        void ILayoutPolicy.Measure(Spec spec)
        {
            //Do Nothing. Box don't measure the size of item.
        }

        /// <summary>
        /// Given the size and coordinates of each child Spec, the child Spec is arranged appropriately with the given values.
        /// </summary>
        /// <param name="spec">Specification Object</param>
        private void LayoutChildren(Spec spec)
        {

            // A box with no size or no children is skipped entirely. Its children are then neither
            // laid out nor mirrored.
            if (spec.W <= 0 || spec.H <= 0 || spec.children.Count <= 0) return;

            int leftPadding = spec.GetLayoutLeftPadding();
            int rightPadding = spec.GetLayoutRightPadding();
            int topPadding = spec.GetLayoutTopPadding();
            int bottomPadding = spec.GetLayoutBottomPadding();

            foreach (Spec child in spec.children)
            {
                Aligns align = child.ItemAlign;

                int x = 0;
                // Aligns.none is treated as TopLeft. Every alignment not listed here goes to the
                // right edge.
                if (align == Aligns.none
                    || align == Aligns.TopLeft
                    || align == Aligns.CenterLeft
                    || align == Aligns.BottomLeft)
                {
                    x = leftPadding;
                }
                else if (align == Aligns.TopCenter
                    || align == Aligns.Center
                    || align == Aligns.BottomCenter)
                {
                    // Centered in the padded area, with integer division. Example: width 300,
                    // padding 10/10 and child 100 give (280-100)/2 + 10 = 100. A child wider than
                    // the area gets a smaller or negative X.
                    x = (spec.W - leftPadding - rightPadding - child.W) / 2 + leftPadding;
                }
                else
                {
                    x = spec.W - rightPadding - child.W;
                }

                int y = 0;
                if (align == Aligns.none
                    || align == Aligns.TopLeft
                    || align == Aligns.TopCenter
                    || align == Aligns.TopRight)
                {
                    y = topPadding;
                }
                else if (align == Aligns.CenterLeft
                         || align == Aligns.Center
                         || align == Aligns.CenterRight)
                {
                    y = (spec.H - topPadding - bottomPadding - child.H) / 2 + topPadding;
                }
                else
                {
                    y = spec.H - bottomPadding - child.H;
                }

                child.X = x;
                child.Y = y;

                // Each child's own layout runs before this box mirrors its children for RTL.
                PolicyManager.Instance.UpdateItemLayout(child);
            }

            // Runs after all children are placed, so in RTL a right-aligned child ends up on the
            // left.
            PolicyManager.ApplyRTL(spec);
        }
    }
}
