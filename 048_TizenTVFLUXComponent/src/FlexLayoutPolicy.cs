/*
 * Sizes and positions the children of a Spec for flex layouts: a vertical stack (FlexV), or a
 * horizontal line (FlexH) that either wraps children into rows when Rearrange is On or resizes
 * them to share one line otherwise. Measure forwards to PolicyManager for the spec's own width and
 * height. Layout goes through LayoutChildren, which picks a path by LayoutType; each path first
 * sizes the children (fixed, MatchParent, Shared by weight, or Wrap by recursively measuring and
 * laying out the child), then places them by Align, passes each placed child to UpdateItemLayout,
 * and calls ApplyRTL on the parent. The Calculated flag on specs is shared state: it is set when a
 * size came from a measurement, it gates repeated Wrap work, and it triggers a re-measure of a
 * FlexV parent's height. Children are referred to by their index in spec.children, and are grouped
 * by Priority wherever space is cut or handed out.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// Has no fields, so all layout state lives on the Spec objects passed in and one instance can
    /// serve any number of specs, including nested ones through the recursive calls to
    /// LayoutChildren.
    /// </summary>
    internal class FlexLayoutPolicy : ILayoutPolicy
    {
        /// <summary>
        /// LayoutChildren does nothing unless W and H are already positive, so the spec's own size
        /// has to be set before this runs, for example by Measure.
        /// </summary>
        void ILayoutPolicy.Layout(Spec spec)
        {
            this.LayoutChildren(spec);
        }

        /// <summary>
        /// Only the layout's own width and then height are measured here; children get their sizes
        /// later, during Layout.
        /// </summary>
        void ILayoutPolicy.Measure(Spec spec)
        {
            PolicyManager.Instance.MeasureLayoutWidth(spec);
            PolicyManager.Instance.MeasureLayoutHeight(spec);
        }

        /// <summary>
        /// Also called recursively on Wrap-sized children from the sizing and positioning methods,
        /// so a nested child is laid out by the same rules as its parent.
        /// </summary>
        private void LayoutChildren(Spec spec)
        {
            var layoutWidth = spec.W;
            var layoutHeight = spec.H;
            var childrenCount = spec.children.Count;
            // Empty layouts and layouts with zero or negative width or height are left untouched;
            // children keep whatever size and position they had.
            if (childrenCount <= 0 || layoutWidth <= 0 || layoutHeight <= 0)
            {
                return;
            }

            // A Wrap-height spec that was already calculated is skipped, so a child laid out
            // earlier in the same pass is not laid out a second time by a later recursive call.
            if ((spec.HeightResizePolicy == ResizePolicyTypes.Wrap) && spec.Calculated)
            {
                return;
            }

            // Layout types other than FlexV and FlexH fall through both branches and leave the
            // children unchanged.
            var layoutType = spec.LayoutType;
            if (layoutType == LayoutTypes.FlexV)
            {
                LayoutChildrenInFlexV(spec);
            }
            else if (layoutType == LayoutTypes.FlexH)
            {
                LayoutChildrenInFlexH(spec);
            }
        }

        /// <summary>
        /// Rearrange On wraps children into rows; the true flag allows that path one extra pass
        /// when a row holds a Wrap-height child. Any other Rearrange value keeps a single line and
        /// resizes children to fit it.
        /// </summary>
        private void LayoutChildrenInFlexH(Spec spec)
        {
            var rearrange = spec.Rearrange;
            if (rearrange == RearrangeRules.On)
            {
                LayoutChildrenInFlexHWithRearrangeRule(spec, true);
            }
            else
            {
                LayoutChildrenInFlexHWithResizeRule(spec);
            }
        }

        private void LayoutChildrenInFlexV(Spec spec)
        {
            // Sizes have to be known before positioning, because each child's Y depends on the
            // heights of the children above it.
            UpdateChildrenSizeInFlexV(spec);
            if (spec.Calculated)
            {
                ////fixed W: children calculated,update itself again
                PolicyManager.Instance.MeasureLayoutHeight(spec);
            }

            // Positions are computed after the possible re-measure, so centre and bottom alignment
            // use the layout's updated height.
            UpdateChildrenPositionInFlexV(spec);
            PolicyManager.ApplyRTL(spec);
        }

        /// <summary>
        /// Returns false only for a FlexH child with Rearrange Off; for that kind of child the
        /// width and height measurement is skipped before LayoutChildren is called on it.
        /// </summary>
        private bool NeedMeasure(Spec spec)
        {
            if (spec.Rearrange == RearrangeRules.Off && spec.LayoutType == LayoutTypes.FlexH)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Walks the visible children once, setting each width and then each height. Heights of
        /// non-shared children add up in measuredHeight, and the weights of Shared-height children
        /// add up in weightSum. What is left (inner height minus the gaps between visible children
        /// minus measuredHeight) goes to the Shared children at the end. Example: H 1000, padding
        /// 50/50, three visible children with gap 20 and 300 already measured leaves 1000 - 100 -
        /// 40 - 300 = 560 to share.
        /// </summary>
        private void UpdateChildrenSizeInFlexV(Spec spec)
        {
            int layoutWidth = spec.W;
            int layoutHeight = spec.H;
            bool isRootLayout = spec.IsRootLayout;
            int layoutPaddingTop = spec.Padding.Top;
            int layoutPaddingBottom = spec.Padding.Bottom;

            int weightSum = 0;
            int measuredHeight = 0;

            int visibleChildrenCount = 0;
            for (int i = 0, iMax = spec.children.Count; i < iMax; ++i)
            {
                Spec child = spec.children[i];
                if (!child.Visibility)
                {
                    continue;
                }
                ++visibleChildrenCount;

                //initial item's width
                {
                    ResizePolicyTypes widthAttr = child.WidthResizePolicy;
                    // MatchParent and Shared widths both take the full inner width in a vertical
                    // stack, because each child has the width to itself.
                    if (widthAttr == ResizePolicyTypes.MatchParent || widthAttr == ResizePolicyTypes.Shared)
                    {
                        int possibleChildWidth;
                        if (isRootLayout && child.ExpandWidthToUIArea)
                        {
                            // A root layout child with ExpandWidthToUIArea takes the layout's
                            // whole width, ignoring padding and the root margins.
                            possibleChildWidth = layoutWidth;
                        }
                        else
                        {
                            int tempRootLayoutLeftMargin = isRootLayout ? spec.Margin.LeftMargin : 0;
                            int tempRootLayoutRightMargin = isRootLayout ? spec.Margin.RightMargin : 0;
                            // Example: W 1920, padding 60/60 and root margins 100/100 give 1920 -
                            // 120 - 200 = 1600 before clamping; a non-root layout subtracts only
                            // the padding, giving 1800.
                            possibleChildWidth = (layoutWidth - spec.Padding.Left - spec.Padding.Right - (tempRootLayoutLeftMargin) - (tempRootLayoutRightMargin));
                        }

                        child.W = GetItemValidWidth(child, possibleChildWidth);
                    }
                    else if (widthAttr == ResizePolicyTypes.Wrap)
                    {//wrap case ...
                        // Only a child not yet calculated is measured and laid out, so a Wrap
                        // child keeps a width found earlier in the pass.
                        if (!(child.Calculated))
                        {
                            PolicyManager.Instance.MeasureLayoutWidth(child);
                            PolicyManager.Instance.MeasureLayoutHeight(child);
                            LayoutChildren(child);
                            // Setting the parent's flag makes LayoutChildrenInFlexV re-measure the
                            // parent's height once this loop ends.
                            spec.Calculated = true;
                            child.W = GetItemValidWidth(child, child.W);
                        }
                    }
                    else
                    {
                        child.W = GetItemValidWidth(child, child.W);
                    }
                }//end of initial item width

                //initial item's height
                if (child.MeasureHeightDelegate != null)
                {
                    // A height delegate takes precedence over HeightResizePolicy: it gets the
                    // final width and returns the height, and continue skips the policy branches,
                    // so such a child is never counted as Shared.
                    int measuredChildHeight = child.MeasureHeightDelegate(child.W);
                    child.H = measuredChildHeight;
                    measuredHeight += measuredChildHeight;
                    spec.Calculated = true;
                    continue;
                }

                ResizePolicyTypes heightAttr = child.HeightResizePolicy;
                if (heightAttr == ResizePolicyTypes.Wrap)
                {
                    // The check is on the parent's flag, not the child's: once an earlier child in
                    // this loop has set it, later Wrap-height children are skipped here and add
                    // nothing to measuredHeight.
                    if (!(spec.Calculated))
                    {
                        if (this.NeedMeasure(child))
                        {
                            PolicyManager.Instance.MeasureLayoutWidth(child);
                            PolicyManager.Instance.MeasureLayoutHeight(child);
                        }

                        LayoutChildren(child);
                        spec.Calculated = true;
                        // The child's height is read after LayoutChildren, so its own layout can
                        // change it before it is counted.
                        measuredHeight += child.H;
                    }
                }
                else
                {
                    ResizePolicyTypes itemHeightAttr = child.HeightResizePolicy;
                    if (itemHeightAttr == ResizePolicyTypes.MatchParent)
                    {
                        // Takes the layout's inner height with only the padding removed, not item
                        // gaps or other children, then clamps it to the child's
                        // MinHeight/MaxHeight.
                        int validChildHeight = GetItemValidHeight(child, layoutHeight - layoutPaddingTop - layoutPaddingBottom);
                        child.H = validChildHeight;
                        measuredHeight += validChildHeight;
                    }
                    else if (itemHeightAttr == ResizePolicyTypes.Shared)
                    { //to get exact size later
                        // Shared children get no height yet; their weight (at least 1) is recorded
                        // for UpdateChildrenSharedHeightInFlexV.
                        weightSum += GetItemWeight(child);
                    }
                    else
                    {
                        int realHeight;
                        // GetLayoutRealHeight succeeds only for a FlexH child with Rearrange On
                        // and no Shared row; otherwise the child's current height is kept and
                        // counted as is.
                        if (this.GetLayoutRealHeight(child, out realHeight))
                        {
                            child.H = realHeight;
                            spec.Calculated = true;
                        }
                        measuredHeight += child.H;
                    }
                }//end of initial item height
            }//end of for (children)

            //allocate shared child height size - shared option
            UpdateChildrenSharedHeightInFlexV(spec, layoutHeight - layoutPaddingTop - layoutPaddingBottom - (visibleChildrenCount - 1) * spec.ItemGap - measuredHeight, weightSum);
        }

        /// <summary>
        /// Walks priority groups from the lowest Priority value up and, within a group, in child
        /// index order. Each Shared child gets totalSharedHeight * weight / weightSum, clamped, and
        /// both totals then drop by what it took, so later children share only what remains after
        /// clamping and integer truncation. Returns at once when there is no positive weight.
        /// </summary>
        private void UpdateChildrenSharedHeightInFlexV(Spec spec, int totalSharedHeight, int weightSum)
        {
            if (weightSum <= 0)
            {
                return;
            }

            Dictionary<int, List<int>> childrenGroup = GetChildrenGroupByPriority(spec);
            var itemPriorities = childrenGroup.Keys.OrderBy(p => p);
            foreach (int itemPriority in itemPriorities)
            {
                foreach (int index in childrenGroup[itemPriority])
                {
                    // The grouping covers every child, so hidden and non-Shared children are
                    // filtered out here.
                    if (!(spec.children[index].Visibility))
                    {
                        continue;
                    }

                    if (spec.children[index].HeightResizePolicy == ResizePolicyTypes.Shared)
                    {
                        int itemWeight = GetItemWeight(spec.children[index]);
                        // Example: 560 to share with weights 1 then 3 gives 560 * 1 / 4 = 140 to
                        // the first, then 420 * 3 / 3 = 420 to the second.
                        int validHeight = GetItemValidHeight(spec.children[index], (totalSharedHeight * itemWeight) / weightSum);
                        spec.children[index].H = validHeight;
                        totalSharedHeight -= validHeight;
                        weightSum -= itemWeight;
                    }
                }//end of for
            }
        }

        /// <summary>
        /// Picks the vertical start from the row part of Align (top, centre, bottom), then stacks
        /// visible children downward with ItemGap between them; each child's X comes from the
        /// column part of Align. A value of none counts as top-left.
        /// </summary>
        private void UpdateChildrenPositionInFlexV(Spec spec)
        {
            int layoutWidth = spec.W;
            int layoutHeight = spec.H;
            int layoutLeftPadding = SpecExtensions.GetLayoutLeftPadding(spec);
            int layoutRightPadding = SpecExtensions.GetLayoutRightPadding(spec);
            int layoutTopPadding = SpecExtensions.GetLayoutTopPadding(spec);
            int layoutBottomPadding = SpecExtensions.GetLayoutBottomPadding(spec);
            int itemGap = spec.ItemGap;
            bool isRootLayout = spec.IsRootLayout;

            // Total height of visible children plus the gaps between them, needed for centre and
            // bottom alignment.
            int childrenGroupHeight = GetChildrenGroupHeightInFlexV(spec);

            int tempItemPosY = 0;
            Aligns tempAlign = spec.Align;
            if (tempAlign == Aligns.none || tempAlign == Aligns.TopLeft || tempAlign == Aligns.TopCenter || tempAlign == Aligns.TopRight)
            {
                tempItemPosY = layoutTopPadding;
            }
            else if (tempAlign == Aligns.CenterLeft || tempAlign == Aligns.Center || tempAlign == Aligns.CenterRight)
            {
                // Centring uses the layout's full height without padding. Example: H 1000 with a
                // group of 800 starts at 100.
                tempItemPosY = (layoutHeight - childrenGroupHeight) / 2;
            }
            else if (tempAlign == Aligns.BottomLeft || tempAlign == Aligns.BottomCenter || tempAlign == Aligns.BottomRight)
            {
                // Example: H 1000, bottom padding 40 and a group of 800 start at 160, so the last
                // child ends at the bottom padding.
                tempItemPosY = layoutHeight - layoutBottomPadding - childrenGroupHeight;
            }

            foreach (Spec child in spec.children)
            {
                if (!(child.Visibility))
                {
                    continue;
                }

                int posX = 0;
                int tempRootLayoutLeftMargin = isRootLayout ? SpecExtensions.GetRootLayoutLeftMargin(spec) : 0;
                int tempRootLayoutRightMargin = isRootLayout ? SpecExtensions.GetRootLayoutRightMargin(spec) : 0;
                ResizePolicyTypes tempWidthAttr = child.WidthResizePolicy;
                if (tempWidthAttr == ResizePolicyTypes.MatchParent)
                {
                    // A root child that expands to the UI area starts at the layout's left edge,
                    // matching the full width it got during sizing.
                    if (isRootLayout && child.ExpandWidthToUIArea)
                    {
                        posX = 0;
                    }
                    else
                    {
                        // Other MatchParent children start at the left inset, whatever the
                        // alignment, since they already fill the inner width.
                        posX = layoutLeftPadding + tempRootLayoutLeftMargin;
                    }
                }
                else
                {
                    int itemWidth = child.W;
                    if (tempAlign == Aligns.none || tempAlign == Aligns.TopLeft || tempAlign == Aligns.CenterLeft || tempAlign == Aligns.BottomLeft)
                    {
                        posX = layoutLeftPadding + tempRootLayoutLeftMargin;
                    }
                    else if (tempAlign == Aligns.TopCenter || tempAlign == Aligns.Center || tempAlign == Aligns.BottomCenter)
                    {
                        // Example: W 1000 and a child width of 300 give X 350; padding is not
                        // taken into account here.
                        posX = (layoutWidth - itemWidth) / 2;
                    }
                    else if (tempAlign == Aligns.TopRight || tempAlign == Aligns.CenterRight || tempAlign == Aligns.BottomRight)
                    {
                        // Right alignment puts the child's right edge at the right padding plus,
                        // for a root layout, the right root margin.
                        posX = layoutWidth - layoutRightPadding - tempRootLayoutRightMargin - itemWidth;
                    }
                }

                child.X = posX;
                child.Y = tempItemPosY;

                if (child.HeightResizePolicy == ResizePolicyTypes.Wrap && !(child.Calculated))
                {
                    // A Wrap-height child not laid out yet is laid out here, before its height is
                    // used to move the next child down.
                    LayoutChildren(child);
                    spec.Calculated = true;
                }

                // The next child starts below this child's final height plus ItemGap, so Y depends
                // on the order of spec.children.
                tempItemPosY += child.H + itemGap;

                // Called only after X and Y are both set, so the item is updated with its final
                // position.
                PolicyManager.Instance.UpdateItemLayout(child);
            }
        }

        /// <summary>
        /// Gives a wrapping FlexH child a height of row count times its own H; it returns false
        /// (height left as is) for any other layout type or when a row holds a Shared-height child.
        /// Example: H 100 with three rows gives 300; with no rows it keeps 100.
        /// </summary>
        private bool GetLayoutRealHeight(Spec spec, out int realHeight)
        {
            realHeight = 0;

            if (!(spec.LayoutType == LayoutTypes.FlexH && spec.Rearrange == RearrangeRules.On))
            {
                return false;
            }

            List<List<int>> childInfoList = this.GetLayoutRowInfoList(spec);
            // The flag read here is HasShared; only the row count from childInfoList is used
            // further on.
            bool hasWrap = this.GetLayoutRowHeightList(spec, childInfoList, out List<int> _).HasShared;
            if (hasWrap)
            {
                return false;
            }
            else
            {
                int rowCount = childInfoList.Count;
                int itemHeight = spec.H;
                realHeight = rowCount == 0 ? itemHeight : rowCount * itemHeight;
                return true;
            }
        }


        /// <summary>
        /// Builds rows greedily: each visible child's width (MinWidth if positive, else W) is added
        /// to the current row until the row plus its gaps exceeds the usable width, which is W
        /// minus padding and, for a root layout, its root margins. An overflow is resolved by
        /// dropping Omission-On children or moving children to a new row, chosen by FindSolution.
        /// Each row is a list of child indexes in ascending order.
        /// </summary>
        private List<List<int>> GetLayoutRowInfoList(Spec spec)
        {
            List<List<int>> rowInfoList = new List<List<int>>();
            int itemCount = spec.children.Count;
            if (itemCount == 0)
            {
                return rowInfoList;
            }

            bool isRootLayout = spec.IsRootLayout;
            int rootLayoutMarginLeft = isRootLayout ? spec.GetRootLayoutLeftMargin() : 0;
            int rootLayoutMarginRight = isRootLayout ? spec.GetRootLayoutRightMargin() : 0;
            // Example: W 1200, padding 50/50, root margins 50/50 give 1000 usable pixels per row.
            int usableWidthInRow = spec.W - SpecExtensions.GetLayoutLeftPadding(spec) - SpecExtensions.GetLayoutRightPadding(spec) - rootLayoutMarginLeft - rootLayoutMarginRight;

            int itemGap = spec.ItemGap;
            List<int> row = new List<int>();
            int currentRowWidth = 0;
            int index = 0;

            while (index < itemCount)
            {
                if (spec.children[index].Visibility == false)
                {
                    index++;
                    continue;
                }

                // The minimum width is used for fitting, so a child can end up in a row it fits
                // only after being shrunk.
                int itemWitdh = GetItemMinOrNormalWidth(spec.children[index]);
                if (itemWitdh >= usableWidthInRow)
                {//only one item

                    //make a row that only one component in one row
                    if (spec.children[index].Omission == OmissionRules.Off)
                    {
                        // A child at least as wide as the whole row closes the current row and
                        // gets a row of its own.
                        if (row.Count != 0)
                        {
                            rowInfoList.Add(row.ToList());
                            row.Clear();
                            currentRowWidth = 0;
                        }
                        rowInfoList.Add(new List<int> { index });
                    }
                    // An over-wide child with Omission On gets no row at all; its position is left
                    // as it was.
                    index++;
                    continue;
                }

                currentRowWidth += itemWitdh;
                row.Add(index);

                // Example: usable 1000, gap 20, widths 400, 400, 300 give 1100 + 2 * 20 = 1140,
                // which overflows, so FindSolution picks what to remove.
                int childrenGroupWidth = currentRowWidth + (row.Count - 1) * itemGap;
                if (childrenGroupWidth > usableWidthInRow)
                {//current item doesn't fit in the remainder width ...
                    var omissibleChildrenList = GetOmissibleChildren(spec, row);
                    //if omissibleChildren count is 0
                    if (omissibleChildrenList.Count == 0)
                    {
                        if (FindSolution(spec, row, currentRowWidth, row.Count, out List<int> candidateChildren, out int candidateChildrenWidth))
                        {
                            foreach (int candidateChild in candidateChildren)
                            {
                                // The chosen children leave this row, the rest is stored, and the
                                // chosen ones start the next row with their combined width.
                                row.Remove(candidateChild);
                            }

                            rowInfoList.Add(row.ToList());
                            row.Clear();
                            // Sorting keeps the children of the new row in index order, since
                            // FindSolution collects them in priority order.
                            candidateChildren.Sort();
                            row.AddRange(candidateChildren);
                            currentRowWidth = candidateChildrenWidth;
                        }
                    }
                    else
                    {//if omissibleChildren count is not 0
                        // Omission-On children are tried first; whatever FindSolution selects from
                        // them is dropped even when no fit was found, which means every omissible
                        // child in the row when it fails.
                        bool foundSolution = FindSolution(spec, omissibleChildrenList, currentRowWidth, row.Count, out List<int> candidateChildren, out int candidateChildrenWidth);
                        foreach (int candidateChild in candidateChildren)
                        {
                            row.Remove(candidateChild);
                            // Dropped children are marked with INVALID_VALUE for both X and Y and
                            // belong to no row.
                            spec.children[candidateChild].X = PolicyManager.Instance.INVALID_VALUE;
                            spec.children[candidateChild].Y = PolicyManager.Instance.INVALID_VALUE;
                        }
                        // candidateChildrenWidth sums the dropped children's minimum widths, the
                        // same measure that was added to currentRowWidth.
                        currentRowWidth -= candidateChildrenWidth;
                        if (!foundSolution)
                        {
                            //haven't found a solution yet
                            if (FindSolution(spec, row, currentRowWidth, row.Count, out List<int> omittedChildren, out int omittedChildrenWidth))
                            {
                                foreach (int omittedChild in omittedChildren)
                                {
                                    row.Remove(omittedChild);
                                }

                                rowInfoList.Add(row.ToList());
                                row.Clear();
                                omittedChildren.Sort();
                                row.AddRange(omittedChildren);
                                currentRowWidth = omittedChildrenWidth;
                            }
                        }
                    }//end of omissible
                }
                index++;
            }//end of while (count)

            // The last row is still open when the loop ends and is stored here if it holds
            // anything.
            if (row.Count != 0)
            {
                rowInfoList.Add(row.ToList());
            }

            return rowInfoList;
        }

        /// <summary>
        /// Collects children from itemsToCheck into candidateChildren until the rest of the row
        /// fits: it walks priority groups from the highest Priority value down and, within a group,
        /// from the last listed index back. It returns whether a fit was reached; the candidates
        /// and their summed minimum width are returned in both cases. The fit is checked against W
        /// minus padding only.
        /// </summary>
        private bool FindSolution(Spec spec, List<int> itemsToCheck, int currentRowWidth, int childrenCountInRow, out List<int> candidateChildren, out int candidateChildrenWidth)
        {
            candidateChildren = new List<int>();
            candidateChildrenWidth = 0;
            bool chidrenGroupFitInTheRow = false;
            var childPriorityGroups = GetChildrenGroupByPriority(spec, itemsToCheck);
            int usableLayoutWidth = spec.W - SpecExtensions.GetLayoutLeftPadding(spec) - SpecExtensions.GetLayoutRightPadding(spec);
            int itemGap = spec.ItemGap;
            var itemPriorities = childPriorityGroups.Keys.OrderByDescending(p => p);
            foreach (var itemPriority in itemPriorities)
            {
                // Going from the end means the most recently added children of a priority level
                // are chosen first.
                for (int i = childPriorityGroups[itemPriority].Count - 1; i >= 0; i--)
                {
                    int childIndex = childPriorityGroups[itemPriority][i];
                    candidateChildrenWidth += GetItemMinOrNormalWidth(spec.children[childIndex]);
                    candidateChildren.Add(childIndex);

                    // Example: row width 1100, three children, gap 20; choosing a 300-wide child
                    // leaves 800 + (3 - 1 - 1) * 20 = 820, which fits 1000.
                    int childrenGroupWidth = currentRowWidth - candidateChildrenWidth + ((childrenCountInRow - candidateChildren.Count - 1) * itemGap);
                    if (childrenGroupWidth <= usableLayoutWidth)
                    {
                        chidrenGroupFitInTheRow = true;
                        break;
                    }
                }
                if (chidrenGroupFitInTheRow)
                {
                    break;
                }
            }//end of for(itemPriorities)
            return chidrenGroupFitInTheRow;
        }

        /// <summary>
        /// Example: three visible children of height 100 with gap 20 give 300 + 2 * 20 = 340; with
        /// no children at all the result is 0.
        /// </summary>
        private int GetChildrenGroupHeightInFlexV(Spec spec)
        {
            int totalHeight = 0;
            if (spec.children.Count > 0)
            {
                int visibleChildCount = 0;
                foreach (Spec child in spec.children)
                {
                    if (!(child.Visibility))
                    {
                        continue;
                    }
                    ++visibleChildCount;
                    totalHeight += child.H;
                }
                if (visibleChildCount > 0)
                {
                    totalHeight += (visibleChildCount - 1) * spec.ItemGap;
                }
            }
            return totalHeight;
        }

        /// <summary>
        /// Maps each Priority value to the indexes of all children that have it, visible or not, in
        /// ascending index order. Dictionary key order is unspecified, so every caller sorts the
        /// keys itself.
        /// </summary>
        private Dictionary<int, List<int>> GetChildrenGroupByPriority(Spec spec)
        {
            Dictionary<int, List<int>> childrenGroup = new Dictionary<int, List<int>>();
            for (int i = 0, iMax = spec.children.Count; i < iMax; ++i)
            {
                int itemPriority = spec.children[i].Priority;
                if (!(childrenGroup.ContainsKey(itemPriority)))
                {
                    childrenGroup.Add(itemPriority, new List<int>());
                }
                childrenGroup[itemPriority].Add(i);
            }
            return childrenGroup;
        }

        /// <summary>
        /// Same grouping limited to itemList, keeping the order in which itemList lists the
        /// indexes.
        /// </summary>
        private Dictionary<int, List<int>> GetChildrenGroupByPriority(Spec spec, List<int> itemList)
        {
            Dictionary<int, List<int>> childrenGroup = new Dictionary<int, List<int>>();
            foreach (int index in itemList)
            {
                int itemPriority = spec.children[index].Priority;
                if (!(childrenGroup.ContainsKey(itemPriority)))
                {
                    childrenGroup.Add(itemPriority, new List<int>());
                }
                childrenGroup[itemPriority].Add(index);
            }
            return childrenGroup;
        }

        private List<int> GetOmissibleChildren(Spec spec, List<int> itemList)
        {
            // Keeps the order of itemList.
            return itemList.Where(child => spec.children[child].Omission == OmissionRules.On).ToList();
        }

        private int GetItemMinOrNormalWidth(Spec spec)
        {
            // MinWidth when set to a positive value, otherwise the current width; this is both the
            // width used for fitting rows and the floor when shrinking.
            return spec.MinWidth > 0 ? spec.MinWidth : spec.W;
        }

        private int GetItemMaxOrNormalWidth(Spec spec)
        {
            return spec.MaxWidth > 0 ? spec.MaxWidth : spec.W;
        }

        private int GetItemWidth(Spec spec)
        {
            // Negative widths count as zero in sums and position steps.
            return spec.W > 0 ? spec.W : 0;
        }

        private int GetItemHeight(Spec spec)
        {
            // Negative heights count as zero when aligning within a row or line.
            return spec.H > 0 ? spec.H : 0;
        }

        /// <summary>
        /// Wraps children into rows, finds each row's height, works out the total used height (row
        /// heights plus RearrangeGap between rows), picks a start Y from the vertical part of
        /// Align, and then sizes, adjusts and places each row in turn. For a Wrap-height layout it
        /// then sets the layout's own H from the content. When isFirstCalculate is true and a row
        /// holds a Wrap-height child, the whole method runs once more with false, so there is at
        /// most one repeat.
        /// </summary>
        private void LayoutChildrenInFlexHWithRearrangeRule(Spec spec, bool isFirstCalculate)
        {
            List<List<int>> childInfoList = this.GetLayoutRowInfoList(spec);
            int rowCount = childInfoList.Count;
            if (rowCount == 0)
            {
                return;
            }

            //alignment
            HasPolicy hasPolicy = this.GetLayoutRowHeightList(spec, childInfoList, out List<int> rowHeightList);

            // Inner height of the layout, used as the row height when a single row fills a
            // non-Wrap layout.
            int popupHeight = spec.H - SpecExtensions.GetLayoutTopPadding(spec) - SpecExtensions.GetLayoutBottomPadding(spec);
            // Rows are separated by RearrangeGap, while children inside a row use ItemGap.
            int itemGap = spec.RearrangeGap;

            int usedHeight = 0;     // include item gap
            int startPositionY;

            int index = 0;
            int rowHeight = 0;

            // Holds each row's height in row order, with one extra slot. When
            // GetLayoutRowHeightList returned early, rowHeightList is empty and the entries stay
            // zero until the single-row branch below fills them.
            List<int> rowCumSum = new List<int>(new int[rowCount + 1]);

            foreach (int height in rowHeightList)
            {
                usedHeight += height;
                usedHeight += itemGap;
                rowCumSum[index++] = height;
            }

            // n rows have n - 1 gaps. Example: rows of 100 and 80 with gap 10 use 190.
            usedHeight -= itemGap;

            for (int childInfoIndex = 0; childInfoIndex < childInfoList.Count; ++childInfoIndex)
            {
                List<int> childInfo = childInfoList[childInfoIndex];
                int childCount = childInfo.Count;
                if (childCount == 0)
                {
                    continue;
                }
                rowHeight = 0;
                if (hasPolicy.HasShared == false)
                {
                    rowHeight = rowCumSum[childInfoIndex];
                    if (rowHeight == 0 && childInfoIndex == 0)
                    {
                        rowHeight = popupHeight;
                    }
                }
                else
                {
                    rowHeight = rowHeightList[childInfoIndex];
                }
            }

            //rowCount == 1 and height == wrap
            if (rowCount == 1)
            {
                // With one row, a Wrap-height layout uses the tallest visible child (checked over
                // all children) as row height, used height and popup height; if no height is
                // positive, the values stay as they were.
                if (spec.HeightResizePolicy == ResizePolicyTypes.Wrap)
                {
                    int itemsMaxHeight = 0;
                    for (int i = 0; i < spec.children.Count; ++i)
                    {
                        if (!spec.children[i].Visibility)
                        {
                            continue;
                        }

                        var height = spec.children[i].H;
                        itemsMaxHeight = height > itemsMaxHeight ? height : itemsMaxHeight;
                    }

                    if (itemsMaxHeight > 0)
                    {
                        rowCumSum[rowCount - 1] = popupHeight = usedHeight = itemsMaxHeight;
                    }
                }
                else
                {
                    // A non-Wrap layout with one row gives that row its whole inner height.
                    rowCumSum[rowCount - 1] = usedHeight = popupHeight;
                }
            }

            if (spec.HeightResizePolicy == ResizePolicyTypes.Wrap)
            {
                // For a Wrap-height layout the content plus vertical padding defines the height
                // used for alignment below.
                popupHeight = usedHeight + SpecExtensions.GetLayoutTopPadding(spec) + SpecExtensions.GetLayoutBottomPadding(spec);
            }

            startPositionY = 0;

            Aligns tempAlign = spec.Align;
            if (tempAlign == Aligns.none || tempAlign == Aligns.TopLeft || tempAlign == Aligns.TopCenter || tempAlign == Aligns.TopRight)
            {
                // Top alignment starts right after the top padding.
                startPositionY = SpecExtensions.GetLayoutTopPadding(spec);
            }
            else if (tempAlign == Aligns.CenterLeft || tempAlign == Aligns.Center || tempAlign == Aligns.CenterRight)
            {
                // Example: popup height 500 and used height 300 start the first row at 100.
                startPositionY = (popupHeight - usedHeight) / 2;
            }
            else if (tempAlign == Aligns.BottomLeft || tempAlign == Aligns.BottomCenter || tempAlign == Aligns.BottomRight)
            {
                startPositionY = popupHeight - usedHeight + SpecExtensions.GetLayoutBottomPadding(spec);
            }

            index = 0;
            rowHeight = 0;

            foreach (List<int> childInfo in childInfoList)
            {
                // Each row's height is read in order, then the row is sized, its leftover width is
                // spread, and its children are placed; the next row starts one row height plus
                // RearrangeGap lower.
                rowHeight = rowCumSum[index++];
                int childrenWidthSumInThisRow = InitializeChildrenInRow(spec, childInfo, rowHeight);
                AdjustSpaceInFlexH(spec, childInfo, childrenWidthSumInThisRow);
                UpdateChildrenPositionInFlexH(spec, childInfo, startPositionY, rowHeight);
                startPositionY += (rowHeight + itemGap);
            }

            int popUpHeight = 0;
            if (spec.HeightResizePolicy == ResizePolicyTypes.Wrap)
            {
                // After the loop startPositionY sits one gap past the last row. Example: start 20,
                // rows 100 and 80, gap 10 end at 220, giving 220 - 10 + bottom padding.
                popUpHeight = startPositionY - itemGap + spec.Padding.Bottom;
            }
            else
            {
                popUpHeight = (rowHeight + itemGap) * index - itemGap + spec.Padding.Top + spec.Padding.Top;
            }

            if (spec.HeightResizePolicy == ResizePolicyTypes.Wrap)
            {
                // A zero MaxHeight or MinHeight means no limit on that side.
                if (spec.MaxHeight != 0 && popUpHeight > spec.MaxHeight)
                {
                    popUpHeight = spec.MaxHeight;
                }
                if (spec.MinHeight != 0 && popUpHeight < spec.MinHeight)
                {
                    popUpHeight = spec.MinHeight;
                }

                // Only a Wrap-height layout changes its own height, and marking it calculated
                // keeps LayoutChildren from laying it out again later.
                spec.H = popUpHeight;
                spec.Calculated = true;
            }

            PolicyManager.ApplyRTL(spec);
            if (hasPolicy.HasWrap && isFirstCalculate)
            {
                // The repeat builds rows again with sizes set by the first pass, which can change
                // row heights for Wrap-height children.
                LayoutChildrenInFlexHWithRearrangeRule(spec, false);
            }
        }

        /// <summary>
        /// Sets sizes that depend on the layout or the row: MatchParent width becomes the full
        /// inner width, MatchParent height becomes the row height, and Shared height becomes the
        /// row height clamped to the child's limits. Returns the sum of the row's widths, with
        /// negatives counted as zero.
        /// </summary>
        private int InitializeChildrenInRow(Spec spec, List<int> row, int rowHeight)
        {
            int layoutWidth = spec.W;
            int layoutLeftPadding = SpecExtensions.GetLayoutLeftPadding(spec);
            int layoutRightPadding = SpecExtensions.GetLayoutRightPadding(spec);
            int childrenWidthSumInThisRow = 0;
            bool isRootLayout = spec.IsRootLayout;
            int tempRootLayoutLeftMargin = isRootLayout ? SpecExtensions.GetRootLayoutLeftMargin(spec) : 0;
            int tempRootLayoutRightMargin = isRootLayout ? SpecExtensions.GetRootLayoutRightMargin(spec) : 0;

            foreach (int child in row)
            {

                if (spec.children[child].WidthResizePolicy == ResizePolicyTypes.MatchParent)
                {
                    // Inner width minus padding and, for a root layout, the root margins; the same
                    // value as in the resize path.
                    spec.children[child].W = layoutWidth - layoutLeftPadding - layoutRightPadding - (tempRootLayoutLeftMargin) - (tempRootLayoutRightMargin);
                }
                if (spec.children[child].HeightResizePolicy == ResizePolicyTypes.MatchParent)
                {
                    spec.children[child].H = rowHeight;
                }
                else if (spec.children[child].HeightResizePolicy == ResizePolicyTypes.Shared)
                {
                    spec.children[child].H = GetItemValidHeight(spec.children[child], rowHeight);
                }

                childrenWidthSumInThisRow += GetItemWidth(spec.children[child]);
            }
            return childrenWidthSumInThisRow;
        }

        /// <summary>
        /// Works out how much width a row has left after its children and the gaps between them,
        /// then grows (positive) or shrinks (negative) the row's children by that amount. Example:
        /// inner width 1000 with two 300-wide children and gap 20 leaves 1000 - 620 = 380 to hand
        /// out.
        /// </summary>
        private void AdjustSpaceInFlexH(Spec spec, List<int> childInThisRowList, int childrenWidthSumInThisRow)
        {
            int layoutWidth = spec.W;
            int itemGap = spec.ItemGap;

            int layoutLeftPadding = SpecExtensions.GetLayoutLeftPadding(spec);
            int layoutRightPadding = SpecExtensions.GetLayoutRightPadding(spec);
            bool isRootLayout = spec.IsRootLayout;
            int tempRootLayoutLeftMargin = isRootLayout ? SpecExtensions.GetRootLayoutLeftMargin(spec) : 0;
            int tempRootLayoutRightMargin = isRootLayout ? SpecExtensions.GetRootLayoutRightMargin(spec) : 0;

            //check available space
            int needAdjustSpace = layoutWidth - layoutLeftPadding - layoutRightPadding - (childrenWidthSumInThisRow + (childInThisRowList.Count - 1) * itemGap) - (tempRootLayoutLeftMargin) - (tempRootLayoutRightMargin);
            AdjustSpaceForFixedChildrenInFlexH(spec, childInThisRowList, needAdjustSpace);
        }

        /// <summary>
        /// Places one row: the start X comes from the column part of Align using the row's total
        /// width with gaps, and each child's Y is offset inside the row by the row part of Align.
        /// </summary>
        private void UpdateChildrenPositionInFlexH(Spec spec, List<int> row, int startY, int rowHeight)
        {
            int layoutWidth = spec.W;
            int itemGap = spec.ItemGap;
            int layoutLeftPadding = SpecExtensions.GetLayoutLeftPadding(spec);
            int layoutRightPadding = SpecExtensions.GetLayoutRightPadding(spec);

            int childrenWidthSumInThisRow = 0;

            bool isRootLayout = spec.IsRootLayout;
            int tempRootLayoutLeftMargin = isRootLayout ? SpecExtensions.GetRootLayoutLeftMargin(spec) : 0;
            int tempRootLayoutRightMargin = isRootLayout ? SpecExtensions.GetRootLayoutRightMargin(spec) : 0;
            childrenWidthSumInThisRow = row.Sum(child => GetItemWidth(spec.children[child]));
            // Example: widths 300 and 300 with gap 20 make a row 620 wide.
            childrenWidthSumInThisRow += (row.Count - 1) * itemGap;

            int tempItemPosX = 0;
            Aligns tempAlign = spec.Align;
            if (tempAlign == Aligns.none || tempAlign == Aligns.TopLeft || tempAlign == Aligns.CenterLeft || tempAlign == Aligns.BottomLeft)
            {
                tempItemPosX = layoutLeftPadding + tempRootLayoutLeftMargin;
            }
            else if (tempAlign == Aligns.TopCenter || tempAlign == Aligns.Center || tempAlign == Aligns.BottomCenter)
            {
                // Example: W 1000 and a row of 620 start at 190; padding is not part of the
                // centring here.
                tempItemPosX = (layoutWidth - childrenWidthSumInThisRow) / 2;
            }
            else if (tempAlign == Aligns.TopRight || tempAlign == Aligns.CenterRight || tempAlign == Aligns.BottomRight)
            {
                tempItemPosX = layoutWidth - layoutRightPadding - tempRootLayoutRightMargin - childrenWidthSumInThisRow;
            }

            foreach (int child in row)
            {
                int itemHeight = GetItemHeight(spec.children[child]);

                int tempItemPosY = 0;
                tempAlign = spec.Align;
                if (tempAlign == Aligns.none || tempAlign == Aligns.TopLeft || tempAlign == Aligns.TopCenter || tempAlign == Aligns.TopRight)
                {
                    tempItemPosY = 0;
                }
                else if (tempAlign == Aligns.CenterLeft || tempAlign == Aligns.Center || tempAlign == Aligns.CenterRight)
                {
                    // Example: row height 100 and child height 60 put the child 20 below the row's
                    // top.
                    tempItemPosY = (rowHeight - itemHeight) / 2;
                }
                else if (tempAlign == Aligns.BottomLeft || tempAlign == Aligns.BottomCenter || tempAlign == Aligns.BottomRight)
                {
                    tempItemPosY = rowHeight - itemHeight;
                }

                spec.children[child].Y = startY + tempItemPosY;
                spec.children[child].X = tempItemPosX;

                int itemWidth = GetItemWidth(spec.children[child]);
                // The next child starts after this child's width plus ItemGap, so order within the
                // row is index order.
                tempItemPosX += itemWidth + itemGap;

                PolicyManager.Instance.UpdateItemLayout(spec.children[child]);
            }
        }

        /// <summary>
        /// Resize path for a single horizontal line: sizes first, then positions, then
        /// right-to-left handling on the result.
        /// </summary>
        private void LayoutChildrenInFlexHWithResizeRule(Spec spec)
        {
            this.UpdateChildrenSizeInFlexH(spec);
            this.UpdateChildrenPositionInResizeFlexH(spec);
            PolicyManager.ApplyRTL(spec);
        }

        private void UpdateChildrenSizeInFlexH(Spec spec)
        {
            // The three steps must run in this order: the first measures and sorts children and
            // sums the fixed widths, the second splits the rest among Shared children, and the
            // third hands any remainder to the fixed children.
            this.InitialChildrenInResizeFlexH(spec, out int visibilityChildCount, out int confirmedSpace, out List<int> sharedChildrenList, out List<int> fixedChildrenList);
            this.AssignSpaceToSharedChildrenInFlexH(spec, visibilityChildCount, confirmedSpace, sharedChildrenList, out int remainderSpace);
            this.AssignSpaceToFixedChildrenInFlexH(spec, confirmedSpace, remainderSpace, fixedChildrenList, sharedChildrenList);
        }

        /// <summary>
        /// For each visible child, a Shared width is deferred to the next step; a MatchParent width
        /// becomes the full inner width; a Wrap width is measured, laid out and clamped; any other
        /// width is kept. Every non-Shared width adds to confirmedSpace and puts the child in
        /// fixedChildrenList. Heights are then set from the inner height or by measuring.
        /// </summary>
        private void InitialChildrenInResizeFlexH(Spec spec, out int visibleChildrenCount, out int confirmedSpace, out List<int> sharedChildrenList, out List<int> fixedChildrenList)
        {
            visibleChildrenCount = 0;
            confirmedSpace = 0;
            sharedChildrenList = new List<int>();
            fixedChildrenList = new List<int>();

            int layoutWidth = spec.W;
            int layoutLeftPadding = SpecExtensions.GetLayoutLeftPadding(spec);
            int layoutRightPadding = SpecExtensions.GetLayoutRightPadding(spec);
            int childrenCount = spec.children.Count;
            bool isRootLayout = spec.IsRootLayout;
            int tempRootLayoutLeftMargin = isRootLayout ? SpecExtensions.GetRootLayoutLeftMargin(spec) : 0;
            int tempRootLayoutRightMargin = isRootLayout ? SpecExtensions.GetRootLayoutRightMargin(spec) : 0;

            // Inner height, used for MatchParent and Shared heights in this single line.
            int layoutHeight = spec.H - SpecExtensions.GetLayoutTopPadding(spec) - SpecExtensions.GetLayoutBottomPadding(spec);

            //initailze children size in fluid flex

            for (int i = 0; i < childrenCount; ++i)
            {
                if (!(spec.children[i].Visibility))
                {
                    continue;
                }
                visibleChildrenCount++;

                ResizePolicyTypes widthAttr = spec.children[i].WidthResizePolicy;
                ResizePolicyTypes heightAttr = spec.children[i].HeightResizePolicy;
                //initial item's width
                if (widthAttr == ResizePolicyTypes.Shared)
                { //to get exact size later
                    sharedChildrenList.Add(i);
                }
                else if (widthAttr == ResizePolicyTypes.MatchParent)
                {
                    // A MatchParent child takes the whole inner width, so with any other child
                    // present the line overflows and the later steps shrink children.
                    int possibleLayoutWidth = layoutWidth - layoutLeftPadding - layoutRightPadding - (tempRootLayoutLeftMargin) - (tempRootLayoutRightMargin);
                    spec.children[i].W = possibleLayoutWidth;
                    confirmedSpace += possibleLayoutWidth;
                    fixedChildrenList.Add(i);
                }
                else
                {//wrap case ...
                    if (widthAttr == ResizePolicyTypes.Wrap)
                    {
                        // The Wrap width is measured, the child is laid out, and the width is
                        // clamped to MinWidth/MaxWidth before it counts toward confirmedSpace.
                        PolicyManager.Instance.MeasureLayoutWidth(spec.children[i]);
                        LayoutChildren(spec.children[i]);
                        // When the height is also Wrap, the height branch below sets the flag
                        // anyway.
                        if (heightAttr != ResizePolicyTypes.Wrap)
                        {
                            spec.Calculated = true;
                        }
                        spec.children[i].W = GetItemValidWidth(spec.children[i], spec.children[i].W);
                    }
                    // Negative widths count as zero in confirmedSpace.
                    confirmedSpace += GetItemWidth(spec.children[i]);
                    fixedChildrenList.Add(i);
                }

                //initial item's height
                if (heightAttr == ResizePolicyTypes.MatchParent)
                {
                    spec.children[i].H = layoutHeight;
                }
                else if (heightAttr == ResizePolicyTypes.Shared)
                {
                    // A Shared height has no weight across a single line; it takes the inner
                    // height clamped to the child's limits.
                    spec.children[i].H = GetItemValidHeight(spec.children[i], layoutHeight);
                }
                else if (heightAttr == ResizePolicyTypes.Wrap)
                {
                    // Measured and laid out on every call, without the Calculated check used in
                    // the FlexV path.
                    PolicyManager.Instance.MeasureLayoutHeight(spec.children[i]);
                    LayoutChildren(spec.children[i]);
                    spec.Calculated = true;
                    spec.children[i].H = GetItemValidHeight(spec.children[i], spec.children[i].H);
                }
            }
        }

        /// <summary>
        /// Splits the width not used by fixed children or gaps among Shared-width children by
        /// weight, through CalculateSharedItemWidth. remainderSpace returns what clamping left
        /// over, positive or negative; it stays 0 when there are no Shared children or their stored
        /// weights do not add up to more than 0.
        /// </summary>
        private void AssignSpaceToSharedChildrenInFlexH(Spec spec, int visibilityChildCount, int confirmedSpace, List<int> sharedChildrenList, out int remainderSpace)
        {
            remainderSpace = 0;
            if (sharedChildrenList.Count == 0)
            {
                return;
            }

            int weightSum = GetWeightSum(spec, sharedChildrenList);
            //we cannot guarantee weightSum is bigger than 0
            if (!(weightSum > 0))
            {
                return;
            }

            int layoutWidth = spec.W;
            int layoutLeftPadding = SpecExtensions.GetLayoutLeftPadding(spec);
            int layoutRightPadding = SpecExtensions.GetLayoutRightPadding(spec);
            int itemGap = spec.ItemGap;

            bool isRootLayout = spec.IsRootLayout;
            int tempRootLayoutLeftMargin = isRootLayout ? SpecExtensions.GetRootLayoutLeftMargin(spec) : 0;
            int tempRootLayoutRightMargin = isRootLayout ? SpecExtensions.GetRootLayoutRightMargin(spec) : 0;

            // Gaps are counted for every visible child, shared or fixed. Example: inner width 1000
            // with 400 confirmed and three visible children at gap 20 leaves 1000 - 400 - 40 =
            // 560.
            int totalSharedWidth = layoutWidth - confirmedSpace - layoutLeftPadding - layoutRightPadding - (visibilityChildCount - 1) * itemGap - (tempRootLayoutLeftMargin) - (tempRootLayoutRightMargin);
            int remainderWeightSum = weightSum;
            int remainderTotalSharedWidth = totalSharedWidth;

            var childPriorityGroups = GetChildrenGroupByPriority(spec, sharedChildrenList);
            // Highest Priority value first and, inside a group, the last listed child first, so
            // the last child handled takes whatever the earlier ones left.
            var itemPriorities = childPriorityGroups.Keys.OrderByDescending(p => p);
            foreach (var itemPriority in itemPriorities)
            {
                for (int i = childPriorityGroups[itemPriority].Count - 1; i >= 0; i--)
                {
                    int childIndex = childPriorityGroups[itemPriority][i];
                    CalculateSharedItemWidth(spec.children[childIndex], ref remainderWeightSum, ref remainderTotalSharedWidth);
                }
            }
            // Non-zero when min or max limits stopped the Shared children from taking exactly
            // their share.
            remainderSpace = remainderTotalSharedWidth;
        }

        /// <summary>
        /// Decides how much the fixed children have to grow or shrink, then hands that amount to
        /// AdjustSpaceForFixedChildrenInFlexH. With no fixed children there is nothing to adjust.
        /// </summary>
        private void AssignSpaceToFixedChildrenInFlexH(Spec spec, int confirmedSpace, int remainderSpace, List<int> fixedChildrenList, List<int> sharedChildrenList)
        {
            //children are all shared
            if (fixedChildrenList.Count == 0)
            {
                return;
            }
            int needAdjustSpace = 0;

            //no shared children
            if (sharedChildrenList.Count == 0)
            {
                int layoutWidth = spec.W;
                int itemGap = spec.ItemGap;
                int layoutLeftPadding = SpecExtensions.GetLayoutLeftPadding(spec);
                int layoutRightPadding = SpecExtensions.GetLayoutRightPadding(spec);

                bool isRootLayout = spec.IsRootLayout;
                int tempRootLayoutLeftMargin = isRootLayout ? SpecExtensions.GetRootLayoutLeftMargin(spec) : 0;
                int tempRootLayoutRightMargin = isRootLayout ? SpecExtensions.GetRootLayoutRightMargin(spec) : 0;

                // With no Shared children, example: inner width 1000 with widths 600 and 500 and
                // gap 20 gives 1000 - 1120 = -120, so 120 pixels must be removed.
                int availableLayoutWidth = layoutWidth - layoutLeftPadding - layoutRightPadding - (confirmedSpace + (fixedChildrenList.Count - 1) * itemGap) - (tempRootLayoutLeftMargin) - (tempRootLayoutRightMargin);
                // Only an overflow is corrected when nothing is Shared; spare width stays empty
                // and is handled by alignment.
                if (availableLayoutWidth < 0)
                {
                    needAdjustSpace = availableLayoutWidth;
                }
            }
            else
            {
                // With Shared children, whatever they did not absorb goes to the fixed children,
                // which may grow or shrink.
                needAdjustSpace = remainderSpace;
            }

            AdjustSpaceForFixedChildrenInFlexH(spec, fixedChildrenList, needAdjustSpace);
        }

        /// <summary>
        /// Places visible children left to right on one line: the start X comes from the column
        /// part of Align and the group's total width, and each child's Y comes from the row part of
        /// Align inside the inner height.
        /// </summary>
        private void UpdateChildrenPositionInResizeFlexH(Spec spec)
        {
            int childrenCount = spec.children.Count;
            int layoutWidth = spec.W;
            int layoutHeight = spec.H;
            int layoutLeftPadding = SpecExtensions.GetLayoutLeftPadding(spec);
            int layoutRightPadding = SpecExtensions.GetLayoutRightPadding(spec);
            int layoutTopPadding = SpecExtensions.GetLayoutTopPadding(spec);
            int layoutBottomPadding = SpecExtensions.GetLayoutBottomPadding(spec);

            //If Align is center, need to calculate all child of their width
            int childrenGroupWidth = GetChildrenGroupWidthInFlexH(spec);

            int itemGap = spec.ItemGap;
            Aligns tempAlign = spec.Align;
            bool isRootLayout = spec.IsRootLayout;
            int tempRootLayoutLeftMargin = isRootLayout ? SpecExtensions.GetRootLayoutLeftMargin(spec) : 0;
            int tempRootLayoutRightMargin = isRootLayout ? SpecExtensions.GetRootLayoutRightMargin(spec) : 0;

            int tempItemPosX = 0;
            if (tempAlign == Aligns.none || tempAlign == Aligns.TopLeft || tempAlign == Aligns.CenterLeft || tempAlign == Aligns.BottomLeft)
            {
                tempItemPosX = layoutLeftPadding + (tempRootLayoutLeftMargin);
            }
            else if (tempAlign == Aligns.TopCenter || tempAlign == Aligns.Center || tempAlign == Aligns.BottomCenter)
            {
                // Centring within the padded area. Example: W 1000, padding 50/50 and a group of
                // 600 give (900 - 600) / 2 + 50 = 200.
                tempItemPosX = ((layoutWidth - layoutLeftPadding - layoutRightPadding - childrenGroupWidth) / 2) + layoutLeftPadding;
            }
            else if (tempAlign == Aligns.TopRight || tempAlign == Aligns.CenterRight || tempAlign == Aligns.BottomRight)
            {
                // The group's right edge ends at the right padding plus, for a root layout, the
                // right root margin.
                tempItemPosX = layoutWidth - childrenGroupWidth - layoutRightPadding - (tempRootLayoutRightMargin);
            }

            for (int i = 0; i < childrenCount; ++i)
            {
                if (!(spec.children[i].Visibility))
                {
                    continue;
                }

                spec.children[i].X = tempItemPosX;
                int itemWidth = GetItemWidth(spec.children[i]);
                // X advances before Y is worked out; the next child starts after this width plus
                // ItemGap.
                tempItemPosX += itemWidth + itemGap;

                int tempItemPosY = 0;
                int itemHeight = GetItemHeight(spec.children[i]);
                if (tempAlign == Aligns.none || tempAlign == Aligns.TopLeft || tempAlign == Aligns.TopCenter || tempAlign == Aligns.TopRight)
                {
                    tempItemPosY = layoutTopPadding;
                }
                else if (tempAlign == Aligns.CenterLeft || tempAlign == Aligns.Center || tempAlign == Aligns.CenterRight)
                {
                    // Example: H 500, padding 20/20 and a child of 100 give (460 - 100) / 2 + 20 =
                    // 200.
                    tempItemPosY = ((layoutHeight - layoutTopPadding - layoutBottomPadding - itemHeight) / 2) + layoutTopPadding;
                }
                else if (tempAlign == Aligns.BottomLeft || tempAlign == Aligns.BottomCenter || tempAlign == Aligns.BottomRight)
                {
                    // The child's bottom edge sits on the bottom padding.
                    tempItemPosY = layoutHeight - itemHeight - layoutBottomPadding;
                }
                spec.children[i].Y = tempItemPosY;
                PolicyManager.Instance.UpdateItemLayout(spec.children[i]);
            }
        }

        private int GetChildrenGroupWidthInFlexH(Spec spec)
        {
            int totalWidth = 0;
            int childrenCount = spec.children.Count;
            if (childrenCount > 0)
            {
                int visibilityChildCount = 0;
                for (int i = 0; i < childrenCount; ++i)
                {
                    if (!(spec.children[i].Visibility))
                    {
                        continue;
                    }

                    ++visibilityChildCount;
                    // Uses each visible child's stored width and adds ItemGap between them; this
                    // is the width the alignment above centres or right-aligns.
                    totalWidth += spec.children[i].W;
                }
                int itemGap = spec.ItemGap;
                totalWidth += (visibilityChildCount - 1) * itemGap;
            }

            return totalWidth;
        }

        /// <summary>
        /// Clamps to MinWidth/MaxWidth, where only positive limits count. The minimum is checked
        /// first, so if MinWidth is above MaxWidth the minimum wins. Example: limits 100..300 turn
        /// 50 into 100, 400 into 300 and leave 200.
        /// </summary>
        private int GetItemValidWidth(Spec spec, int possibleWidth)
        {
            int itemValidWidth = possibleWidth;
            if (spec.MinWidth > 0 && spec.MinWidth > itemValidWidth)
            {
                itemValidWidth = spec.MinWidth;
            }
            else if (spec.MaxWidth > 0 && spec.MaxWidth < itemValidWidth)
            {
                itemValidWidth = spec.MaxWidth;
            }
            return itemValidWidth;
        }

        /// <summary>
        /// Same clamping for height with MinHeight/MaxHeight; a non-positive limit is ignored.
        /// </summary>
        private int GetItemValidHeight(Spec spec, int possibleHeight)
        {
            int itemValidHeight = possibleHeight;
            if (spec.MinHeight > 0 && spec.MinHeight > itemValidHeight)
            {
                itemValidHeight = spec.MinHeight;
            }
            else if (spec.MaxHeight > 0 && spec.MaxHeight < itemValidHeight)
            {
                itemValidHeight = spec.MaxHeight;
            }

            return itemValidHeight;
        }

        private int GetItemWeight(Spec spec)
        {
            // Weights below 1, including 0 and negatives, count as 1. Example: 0 becomes 1, 3
            // stays 3.
            return spec.Weight > 1 ? spec.Weight : 1;
        }

        private int GetWeightSum(Spec spec, List<int> sharedChildrenList)
        {
            // Adds up the Weight of the listed children as stored.
            return sharedChildrenList.Sum(child => spec.children[child].Weight);
        }

        /// <summary>
        /// Grows (positive need) or shrinks (negative need) children in rounds until the need
        /// reaches zero or a round changes no child. Each round walks priority groups from the
        /// highest Priority value down and, inside a group, from the last listed child back, moving
        /// each child by at most BASE_OFFSET, so the change is spread in small steps rather than
        /// given to one child. Growth stops at MaxWidth and shrinking at the minimum width, so a
        /// rest may stay unresolved.
        /// </summary>
        private void AdjustSpaceForFixedChildrenInFlexH(Spec spec, List<int> childList, int needAdjustSpace)
        {
            // No need, no work; this also keeps the loop below from running at all.
            if (needAdjustSpace == 0)
            {
                return;
            }

            var childPriorityGroups = GetChildrenGroupByPriority(spec, childList);
            var itemPriorities = childPriorityGroups.Keys.OrderByDescending(p => p);

            //adjust space
            while (needAdjustSpace != 0)
            {
                // Stays false when every child is already at its limit, which ends the method and
                // stops the outer loop from running forever.
                bool checkAnyItemsAdjusted = false;
                foreach (var itemPriority in itemPriorities)
                {
                    for (int i = childPriorityGroups[itemPriority].Count - 1; i >= 0; i--)
                    {
                        int childIndex = childPriorityGroups[itemPriority][i];
                        int itemWidth = GetItemWidth(spec.children[childIndex]);

                        if (needAdjustSpace > 0)
                        {//distribute surplus space
                            // A Wrap-width child is not stepped: if not yet calculated it is
                            // measured and laid out, and its whole new width counts against the
                            // spare space.
                            if (spec.children[childIndex].WidthResizePolicy == ResizePolicyTypes.Wrap)
                            {
                                if (!(spec.children[childIndex].Calculated))
                                {
                                    PolicyManager.Instance.MeasureLayoutWidth(spec.children[childIndex]);
                                    LayoutChildren(spec.children[childIndex]);
                                    spec.Calculated = true;
                                    needAdjustSpace -= spec.children[childIndex].W;
                                }
                            }
                            else
                            {
                                int itemMaxWidth = spec.children[childIndex].MaxWidth;
                                // A child grows only when its MaxWidth is above its current width,
                                // so a MaxWidth of 0 means it does not grow.
                                if (itemWidth < itemMaxWidth)
                                {
                                    // Full steps while the need is at least one step; otherwise
                                    // the child takes the remaining need if it has room for it.
                                    if (needAdjustSpace >= PolicyManager.Instance.BASE_OFFSET)
                                    {
                                        if (itemMaxWidth - itemWidth >= PolicyManager.Instance.BASE_OFFSET)
                                        {
                                            spec.children[childIndex].W = itemWidth + PolicyManager.Instance.BASE_OFFSET;
                                            needAdjustSpace -= PolicyManager.Instance.BASE_OFFSET;
                                        }
                                        else
                                        {
                                            spec.children[childIndex].W = itemMaxWidth;
                                            needAdjustSpace -= (itemMaxWidth - itemWidth);
                                        }
                                    }
                                    else
                                    {
                                        // Example: a need of 5, below the step size, goes entirely
                                        // to the first child with at least 5 pixels of room below
                                        // its MaxWidth.
                                        if (itemMaxWidth - itemWidth >= needAdjustSpace)
                                        {
                                            spec.children[childIndex].W = itemWidth + needAdjustSpace;
                                            needAdjustSpace = 0;
                                        }
                                        else
                                        {
                                            spec.children[childIndex].W = itemMaxWidth;
                                            needAdjustSpace -= (itemMaxWidth - itemWidth);
                                        }
                                    }
                                    checkAnyItemsAdjusted = true;
                                }
                            }

                        }
                        else if (needAdjustSpace < 0)
                        {//adjust shortage space
                            // The floor is MinWidth if positive, else the current width, so a
                            // child without MinWidth never shrinks.
                            int itemMinWidth = GetItemMinOrNormalWidth(spec.children[childIndex]);
                            if (itemWidth > itemMinWidth)
                            {
                                if (-needAdjustSpace >= PolicyManager.Instance.BASE_OFFSET)
                                {
                                    if (itemWidth - itemMinWidth >= PolicyManager.Instance.BASE_OFFSET)
                                    {
                                        spec.children[childIndex].W = itemWidth - PolicyManager.Instance.BASE_OFFSET;
                                        needAdjustSpace += PolicyManager.Instance.BASE_OFFSET;
                                    }
                                    else
                                    {
                                        spec.children[childIndex].W = itemMinWidth;
                                        needAdjustSpace += (itemWidth - itemMinWidth);
                                    }
                                }
                                else
                                {
                                    if (itemWidth - itemMinWidth >= -needAdjustSpace)
                                    {
                                        // needAdjustSpace is negative here, so adding it shrinks
                                        // the child by exactly the remaining need.
                                        spec.children[childIndex].W = itemWidth + needAdjustSpace;
                                        needAdjustSpace = 0;
                                    }
                                    else
                                    {
                                        spec.children[childIndex].W = itemMinWidth;
                                        needAdjustSpace += (itemWidth - itemMinWidth);
                                    }
                                }
                                checkAnyItemsAdjusted = true;
                            }
                        }
                        else if (needAdjustSpace == 0)
                        {
                            break;
                        }
                    }

                    if (needAdjustSpace == 0)
                    {
                        break;
                    }
                }//end of for(list)

                // Reaching here with need left means no child could move further; the rest of the
                // overflow or spare width stays.
                if (!(checkAnyItemsAdjusted))
                {
                    return;
                }
            }//end of while
        }

        /// <summary>
        /// Gives a Shared child its part of the width still to share: weight divided by the
        /// remaining weight, times the remaining width, truncated; the result is clamped and then
        /// taken off both running totals. Example: 560 left with weights 3 then 1 gives 3 / 4 * 560
        /// = 420, then 140 to the last.
        /// </summary>
        private void CalculateSharedItemWidth(Spec spec, ref int remainderWeightSum, ref int remainderTotalSharedWidth)
        {
            int itemWidth;
            int itemWeight = GetItemWeight(spec);
            // When this child's weight equals the remaining weight sum, it takes all the remaining
            // width, so truncation losses are not left unassigned.
            if (itemWeight != remainderWeightSum)
            {
                //proportion share
                itemWidth = (int)(((float)itemWeight / remainderWeightSum) * remainderTotalSharedWidth);
            }
            else
            {
                itemWidth = remainderTotalSharedWidth;
            }

            int itemMinWidth = spec.MinWidth;
            int itemMaxWidth = spec.MaxWidth;
            // A MaxWidth of 0 means no cap, replaced by MAX_SIZE.
            itemMaxWidth = itemMaxWidth == 0 ? PolicyManager.Instance.MAX_SIZE : itemMaxWidth;

            //check item width
            if (itemWidth > itemMaxWidth)
            {
                itemWidth = itemMaxWidth;
            }
            else if (itemWidth < itemMinWidth)
            {
                itemWidth = itemMinWidth;
            }

            spec.W = itemWidth;

            // Both totals shrink by what this child actually took after clamping, so later
            // children share whatever clamping freed or used up.
            remainderWeightSum -= itemWeight;
            remainderTotalSharedWidth -= itemWidth;
        }

        /// <summary>
        /// Flags returned by GetLayoutRowHeightList; that method sets only HasShared and HasWrap,
        /// and the callers here read only those two.
        /// </summary>
        internal struct HasPolicy
        {
            public bool HasFixed;

            public bool HasReserved;

            public bool HasShared;

            public bool HasWrap;

            public bool MatchParent;
        }

        /// <summary>
        /// Finds the height of each row. Rows with a Shared-height child get a weight (the largest
        /// Weight in the row) and split the height left over by the other rows; the other rows take
        /// their tallest child. With at most one row holding a Wrap-height child it returns at once
        /// with HasWrap set and an empty list. Example: H 600 with rows fixed 100, weight 1, weight
        /// 2 gives 100, 500 / 3 = 166 and 334.
        /// </summary>
        private HasPolicy GetLayoutRowHeightList(Spec spec, List<List<int>> rowInfoList, out List<int> rowHeightList)
        {
            rowHeightList = new List<int>();
            HasPolicy returnPolicy = default;

            //all_children whose MINVALUE is -1 may exit in one row
            //even though row count is one
            //(and layout(HeightResizePolicy) is wrap)
            //if that row is not calculated
            //there is no way to update layout's height
            //forcely calculate row height
            if (rowInfoList.Count() <= 1)
            {
                // Only reached with zero or one row, so this checks the children of that single
                // row.
                foreach (var rowInfo in rowInfoList)
                {
                    foreach (var child in rowInfo)
                    {
                        if (spec.children[child].HeightResizePolicy == ResizePolicyTypes.Wrap)
                        {
                            returnPolicy.HasWrap = true;
                        }
                    }
                }

                if (returnPolicy.HasWrap)
                {
                    return returnPolicy;
                }
            }

            int layoutHeight = spec.H;

            List<int> rowWeightList = new List<int>();
            List<int> rowHeightListInWrap = new List<int>();

            int rowWeightSum = 0;// per layout
            int remainHeight = 0;
            // need height to calculate
            //   -  Wrap
            //      fixed
            //      match_parent

            //share remain width
            int index = 0;
            foreach (List<int> rowInfo in rowInfoList)
            {
                int rowHeight = 0;
                int rowWeight = 0;
                index++;
                foreach (int child in rowInfo)
                {
                    if (spec.children[child].HeightResizePolicy == ResizePolicyTypes.Shared)
                    {
                        //check weight
                        int childrenWeight = spec.children[child].Weight;
                        // The row weight is the largest Weight among its Shared children, not
                        // their sum.
                        rowWeight = Math.Max(rowWeight, childrenWeight);
                        returnPolicy.HasShared = true;
                    }
                    else if (spec.children[child].HeightResizePolicy == ResizePolicyTypes.MatchParent)
                    {
                        // A MatchParent child is given the layout's full height and the row height
                        // becomes that or its MaxHeight, whichever is larger.
                        int validChildHeight = spec.children[child].H = layoutHeight;
                        rowHeight = Math.Max(spec.children[child].MaxHeight, validChildHeight);
                    }
                    else
                    {
                        if (spec.children[child].HeightResizePolicy == ResizePolicyTypes.Wrap)
                        {
                            returnPolicy.HasWrap = true;
                        }
                        // Fixed and Wrap children both count by their current height; the row
                        // keeps the tallest.
                        int childrenHeight = spec.children[child].H;
                        rowHeight = Math.Max(rowHeight, childrenHeight);
                    }
                }//end of in row

                // HasShared is not reset per row, so once a row with a Shared child has been seen,
                // later rows add their weight to rowWeightSum instead of their height to
                // remainHeight.
                if (!(returnPolicy.HasShared))
                {
                    remainHeight += rowHeight;
                }
                else
                {
                    rowWeightSum += rowWeight;
                }
                rowWeightList.Add(rowWeight);
                rowHeightListInWrap.Add(rowHeight);
            }//end of childrenInfoList
            // Height available to weighted rows: the layout's full height minus the heights
            // counted for unweighted rows.
            int remainWeightHeight = layoutHeight - remainHeight;

            //check calculate height policy
            for (int row = 0; row < rowInfoList.Count; row++)
            {
                int weightOfTheRow = rowWeightList[row];
                int heightOfTheRow = rowHeightListInWrap[row];
                if (weightOfTheRow > 0)
                {
                    // Any but the last weighted row takes its proportional part, truncated, and
                    // both the height pool and the weight sum drop by what it took.
                    if (rowWeightSum > weightOfTheRow)
                    {
                        float rowHeightRatio = (float)weightOfTheRow / (float)rowWeightSum;
                        int eachRowHeight = (int)(remainWeightHeight * rowHeightRatio);
                        remainWeightHeight -= eachRowHeight;
                        rowWeightSum -= weightOfTheRow;

                        rowHeightList.Add(eachRowHeight);
                    }
                    else
                    {
                        // The last weighted row takes all remaining height, so truncation losses
                        // go to it.
                        rowWeightSum = 0;
                        rowHeightList.Add(remainWeightHeight);
                    }
                }
                else
                {
                    rowHeightList.Add(heightOfTheRow);
                }
            }

            return returnPolicy;
        }
    }
}
