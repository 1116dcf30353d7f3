/*
 * Lays out a spec's children in one horizontal row. For each child, Layout first sets Y and, for
 * MatchParent or Shared children, height, from the height resize policy and the spec's Align. It
 * then shares the width left after padding and gaps among the children by item weight, clamped to
 * each child's min and max width. Finally it walks the children left to right from a start X
 * chosen by alignment. PolicyManager.Instance.UpdateItemLayout is called for each child once its
 * geometry is final, and PolicyManager.ApplyRTL is called on the parent at the end. Measure does
 * nothing.
 */
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    internal class LinearLayoutPolicy : ILayoutPolicy
    {
        void ILayoutPolicy.Layout(Spec spec)
        {
            LayoutChildren(spec);
        }

        void ILayoutPolicy.Measure(Spec spec)
        {
        }

        private void LayoutChildren(Spec spec)
        {
            // With no children, or a width or height that is not positive, the children are left
            // untouched.
            if( !(spec.children.Count > 0 && spec.W > 0) ||
                    !(spec.H > 0) )
                return;

            int topPadding = spec.GetLayoutTopPadding();
            int bottomPadding = spec.GetLayoutBottomPadding();
            int leftPadding = spec.GetLayoutLeftPadding();
            int rightPadding = spec.GetLayoutRightPadding();

            // Width shared by children, e.g. W=1000, 3 children, ItemGap 20 and paddings 10 and 10
            // gives 1000-40-20=940.
            int availableLayoutWidth = spec.W - (spec.children.Count -1) * spec.ItemGap
                                                                    - leftPadding - rightPadding;
            int totalWeight = 0;
            Aligns align = spec.Align;

            //Calculate Height and Y of children from the spec.
            foreach(Spec child in spec.children)
            {
                int childY = 0;
                // These children fill the height between the paddings whatever the alignment.
                if( (child.HeightResizePolicy == ResizePolicyTypes.MatchParent) ||
                    (child.HeightResizePolicy == ResizePolicyTypes.Shared) )
                {
                    child.H = spec.H - topPadding - bottomPadding;
                    childY = topPadding;
                }
                else
                {
                    // Other children keep their current height and only Y is set; an Align value
                    // matching no branch leaves Y at 0.
                    int childSpecifiedHeight = child.H;
                    if((align == Aligns.none) || (align == Aligns.TopLeft) ||
                            (align == Aligns.TopCenter) || (align == Aligns.TopRight))
                    {
                        childY = topPadding;
                    }
                    else if((align == Aligns.CenterLeft) || (align == Aligns.Center) ||
                            (align == Aligns.CenterRight))
                    {
                        // Centred within the full height without regard to padding, e.g. H=100 and
                        // child height 40 give Y=30.
                        childY = (spec.H - childSpecifiedHeight) / 2;
                    }
                    else if((align == Aligns.BottomLeft) || (align == Aligns.BottomCenter) ||
                            (align == Aligns.BottomRight))
                    {
                        childY = (spec.H - childSpecifiedHeight) - bottomPadding;
                    }
                }

                child.Y = childY;
                // The summed weight is the denominator for every child's share in the next loop.
                totalWeight += child.GetItemWeight();
            }

            //Calculate Width of children from the spec.
            int sumOfChildWidth = 0;
            foreach(Spec child in spec.children)
            {
                int childWeight = child.GetItemWeight();
                // The share is truncated toward zero, e.g. weights 1, 1 and 2 of 940 give 235, 235
                // and 470; rounding leftovers stay unused.
                int childWidth = (int)(((float)childWeight / (float)totalWeight) * availableLayoutWidth);

                int childMinWidth = child.GetMinWidth();
                int childMaxWidth = child.GetMaxWidth();
                // A min or max of 0 or less means no limit; min is applied first, so max wins if
                // min exceeds max.
                if(childMinWidth > 0 && childWidth < childMinWidth)
                {
                    childWidth = childMinWidth;
                }

                if(childMaxWidth > 0 && childWidth > childMaxWidth)
                {
                    childWidth = childMaxWidth;
                }

                child.W = childWidth;
                sumOfChildWidth += childWidth;
            }
            // Adding the gaps makes this the row's full extent, used for centre and right
            // alignment.
            sumOfChildWidth += ((spec.children.Count - 1) * spec.ItemGap);

            //Calculate the X of children from the spec.
            int childX = 0;
            if((align == Aligns.none) || (align == Aligns.TopLeft) ||
                (align == Aligns.CenterLeft) || (align == Aligns.BottomLeft))
            {
                childX = leftPadding;
            }
            else if((align == Aligns.TopCenter) || (align == Aligns.Center) ||
                    (align == Aligns.BottomCenter))
            {
                // Centred on the full width, ignoring left and right padding.
                childX = (spec.W - sumOfChildWidth) / 2;
            }
            else if((align == Aligns.TopRight) || (align == Aligns.CenterRight) ||
                    (align == Aligns.BottomRight))
            {
                childX = (spec.W - rightPadding) - sumOfChildWidth;
            }

            // Children follow list order, each starting one ItemGap after the previous child's
            // right edge.
            foreach(Spec child in spec.children)
            {
                child.X = childX;
                int childWidth = child.W;
                childX = childX + childWidth + spec.ItemGap;
                PolicyManager.Instance.UpdateItemLayout(child);
            }

            // Runs after every child has its final X.
            PolicyManager.ApplyRTL(spec);
        }

    }
}
