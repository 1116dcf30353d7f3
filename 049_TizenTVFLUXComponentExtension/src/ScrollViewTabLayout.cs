/*
 * A vertical scroll-view layout with tab pages. Groups whose TabIndex is 0 or more belong to a
 * tab, and only those of the current tab are collected with the common groups, whose TabIndex is
 * negative. A tab switch in SetTabLayoutScrollMotion shifts the tab indices and sets up three
 * motions: a horizontal slide of the tab layout to the negated Pos of the target group, a fade-out
 * of the previous tab's items layout and a fade-in of the current one. UpdateItemsPos advances
 * those motions on every frame after the base has placed the items. The motions read
 * currentTabIndex and previousTabIndex and the layout IDs kept by the base class, so the indices
 * must be updated before the motions run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using Tizen.NUI.BaseComponents;
using Tizen.NUI;
using Tizen;
using Tizen.TV.FLUX;

namespace Tizen.TV.FLUX.Component.Extension
{
    internal class ScrollViewTabLayout : ScrollViewLayoutV
    {
        /// <summary>
        /// Timing and curve for the horizontal slide that layoutPosition follows.
        /// </summary>
        private SRatio layoutScrollRatio;       // to slide layout

        /// <summary>
        /// Separate timings let the outgoing and incoming tabs fade on their own durations and
        /// curves.
        /// </summary>
        private SRatio fadeInRatio, fadeOutRatio; // to fade in/out effect

        // position to slide the layout
        private SPosition layoutPosition;

        // opacity to fade in/out the items
        private SPosition fadeInOpacity, fadeOutOpacity;

        /// <summary>
        /// Reused on every slide frame, so no new Vector3 is made per update.
        /// </summary>
        private readonly Vector3 posVector = new Vector3();

        // constructor
        public ScrollViewTabLayout()
            : base()
        {
            // Turns on the base class's tab-layout handling, which calls the overrides below.
            SupportTabLayout = true;
        }

        /// <summary>
        /// Rebuilds itemSet from scratch, so any items from an earlier call are dropped.
        /// </summary>
        protected override void GetItemsInRange(ScrollableLayout.Range range, ref HashSet<Item> itemSet)
        {
            itemSet.Clear();

            for (int groupIdx = range.StartGroupIndex; groupIdx <= range.EndGroupIndex; groupIdx++)
            {
                var group = groupList.ElementAtOrDefault(groupIdx);
                if (group == null)
                {
                    continue;
                }

                // Groups of other tabs are skipped, while common groups (negative TabIndex) are
                // always kept.
                if (group.TabIndex >= 0 && group.TabIndex != currentTabIndex)
                {
                    continue;
                }

                // Column limits apply only to the first and last group of the range. For groups 2
                // to 4 with start column 3 and end column 1, group 2 takes columns 3 to its last,
                // group 3 takes all of them and group 4 takes 0 to 1.
                var startColumnIdx = groupIdx == range.StartGroupIndex ? range.StartColumnIndex : 0;
                var endColumnIdx = groupIdx == range.EndGroupIndex ? range.EndColumnIndex : group.Columns.Count - 1;

                for (int columnIdx = startColumnIdx; columnIdx <= endColumnIdx; columnIdx++)
                {
                    var column = group.Columns.ElementAtOrDefault(columnIdx);
                    if (column == null)
                    {
                        // A missing column ends the whole collection, including any later groups,
                        // not just this group.
                        return;
                    }

                    for (int itemIdx = column.StartItemIndex; itemIdx <= column.EndItemIndex; itemIdx ++)
                    {
                        var item = group.Items.ElementAtOrDefault(itemIdx);
                        if (item != null)
                        {
                            itemSet.Add(item);
                        }
                    }
                }
            }
        }

        protected override void SetTabLayoutScrollMotion()
        {
            // Tab groups come right after the common groups, so tab N sits at lastCommonGroupIndex
            // + N + 1. With last common index 2 and TabIndex 1 this is group 4.
            int lastCommonGroupIndex = GetLastCommonGroupIndex();

            var tabLayout = groupList.ElementAtOrDefault(lastCommonGroupIndex + TabIndex + 1);
            if (tabLayout == null || tabLayout.TabIndex < 0)
            {
                // invalid tab layout
                return;
            }

            // At this point previousTabIndex still names the tab from the last switch. If its
            // fade-out hasn't finished, its items are hidden at once before the new fade starts. A
            // missing entry gives 0, which counts as having no layout.
            var itemsLayoutID = tabItemsLayoutID.ElementAtOrDefault(previousTabIndex);
            if (itemsLayoutID > 0 && !fadeOutRatio.FlagDone())
            {
                renderCore.UpdateOpacity(itemsLayoutID, Constant.OPACITY_HIDE);
            }

            // The indices are shifted before the motions are set up, because UpdateOutItemsOpacity
            // and UpdateInItemsOpacity read them each frame.
            previousTabIndex = currentTabIndex;
            currentTabIndex = TabIndex;
            isDirty = true;

            // scroll motion
            if (offsetTabIndex < 1000)
            {
                // The slide starts from the current position, so a switch in the middle of a slide
                // carries on from where the layout is rather than jumping.
                layoutPosition.sour = layoutPosition.curr;
                layoutPosition.dest = -tabLayout.Pos;

                layoutScrollRatio.SetDuration(500, CurveType.Basic);
            }
            else
            {
                // jump to target instently.
                layoutPosition.curr = layoutPosition.sour = layoutPosition.dest = -tabLayout.Pos;
                // When offsetTabIndex is 1000 or more, source, current and destination are all set
                // to the target and the 1 ms duration ends the motion at once.
                layoutScrollRatio.SetDuration(1, CurveType.Normal);
            }

            // update fadeout item motion
            fadeOutOpacity.sour = Constant.OPACITY_ORIGINAL;
            // The outgoing tab goes from its full opacity to hidden over 150 ms on a linear curve.
            fadeOutOpacity.dest = Constant.OPACITY_HIDE;

            fadeOutRatio.SetDuration(150, CurveType.Line);

            // update fadein item motion
            fadeInOpacity.sour = Constant.OPACITY_HIDE;
            // The incoming tab goes from hidden to full opacity. Its motion uses
            // SetDelayedDuration instead of SetDuration.
            fadeInOpacity.dest = Constant.OPACITY_ORIGINAL;

            fadeInRatio.SetDelayedDuration(200, 50, CurveType.Line);
        }

        protected override void UpdateItemsPos()
        {
            // Items are placed first, then the tab layout slides, then the two tab item layouts
            // fade.
            base.UpdateItemsPos();

            // update tab layout position
            UpdateLayoutPosition();

            // update removed item's opacity
            UpdateOutItemsOpacity();

            // update added item's opacity
            UpdateInItemsOpacity();
        }

        internal override void OnContainerWidthChanged()
        {
            // After the base has handled the new width, the layout snaps without animation to the
            // current tab group's position, which drops any slide in progress.
            base.OnContainerWidthChanged();

            int lastCommonGroupIndex = GetLastCommonGroupIndex();

            var tabLayout = groupList.ElementAtOrDefault(lastCommonGroupIndex + TabIndex + 1);
            if (tabLayout == null || tabLayout.TabIndex < 0)
            {
                // invalid tab layout
                return;
            }

            // jump to target instently.
            layoutPosition.curr = layoutPosition.sour = layoutPosition.dest = -tabLayout.Pos;
            layoutScrollRatio.SetDuration(1, CurveType.Normal);
        }

        private void UpdateLayoutPosition()
        {
            // Nothing moves when there is no tab layout (ID 0) or the slide has finished.
            if (tabLayoutID == 0 || layoutScrollRatio.FlagDone())
            {
                return;
            }

            if (layoutPosition.curr == layoutPosition.dest)
            {
                // Once the destination is reached the ratio is marked done, but this frame still
                // computes and sends the final position.
                layoutScrollRatio.SetDone();
            }

            // The current progress is mapped through the slide's curve between source and
            // destination; the layout moves only on X.
            float progress = CurveFunction.CurrentProgress(ref layoutScrollRatio);
            float curPos = CurveFunction.CalculateCurrentFloatFixed(layoutPosition.sour, layoutPosition.dest, progress, layoutScrollRatio.curveType);
            layoutPosition.curr = curPos;

            posVector.X = curPos;
            posVector.Y = 0;
            posVector.Z = 1f;

            renderCore.UpdatePosition(tabLayoutID, posVector);
        }

        private void UpdateOutItemsOpacity()
        {
            // Fades the items layout of the tab being left. It stops once the fade is done or when
            // no layout ID exists for that tab.
            var itemsLayoutID = tabItemsLayoutID.ElementAtOrDefault(previousTabIndex);
            if (itemsLayoutID <= 0 || fadeOutRatio.FlagDone())
            {
                return;
            }

            float progress = CurveFunction.CurrentProgress(ref fadeOutRatio);
            float curOpacity = CurveFunction.CalculateCurrentFloatFixed(fadeOutOpacity.sour, fadeOutOpacity.dest, progress, fadeOutRatio.curveType);
            fadeOutOpacity.curr = curOpacity;

            renderCore.UpdateOpacity(itemsLayoutID, curOpacity);
        }

        private void UpdateInItemsOpacity()
        {
            // Fades in the items layout of the tab now shown, in the same way as the fade-out.
            var itemsLayoutID = tabItemsLayoutID.ElementAtOrDefault(currentTabIndex);
            if (itemsLayoutID <= 0 || fadeInRatio.FlagDone())
            {
                return;
            }

            float progress = CurveFunction.CurrentProgress(ref fadeInRatio);
            float curOpacity = CurveFunction.CalculateCurrentFloatFixed(fadeInOpacity.sour, fadeInOpacity.dest, progress, fadeInRatio.curveType);
            fadeInOpacity.curr = curOpacity;

            renderCore.UpdateOpacity(itemsLayoutID, curOpacity);
        }
    }
}
