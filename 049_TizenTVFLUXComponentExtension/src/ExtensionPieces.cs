// Own pieces of 049 (missing from the first commit), written from their callers: ScrollableUtil, NGridUtility,
// NListTouchGestureDetector, Header, ImmersiveBannerItemData, ImmersiveBannerScrollableLayout.
using global::System;
using global::System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component.Extension
{
    /// <summary>Helpers of the scrollable views: view ancestry and the morph types of a focused item.</summary>
    internal static class ScrollableUtil
    {
        internal static class MorphType
        {
            public const string None = "None";
            public const string Revert = "Revert";
            public const string KeepUp = "KeepUp";
            public const string KeepBottom = "KeepBottom";
        }

        /// <summary>True when view is ancestor itself or lies under it.</summary>
        internal static bool IsDescendant(View ancestor, View view)
        {
            for (View v = view; v != null; v = v.GetParent() as View)
            {
                if (v == ancestor)
                {
                    return ancestor != null;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Key navigation of a grid. Items of a group fill lines of spanCount slots (columns of an H grid, rows of a V grid);
    /// "across" moves one line, "along" moves one slot; at a group edge the move goes to the next/previous group.
    /// </summary>
    internal class NGridUtility
    {
        private NListBridge bridge;
        private int span = 1;

        internal void Initialize(ScrollableLayout layout, NListBridge bridge, int spanCount)
        {
            this.bridge = bridge;
            span = Math.Max(1, spanCount);
        }

        private int Count(int group) => bridge == null || group < 0 || group >= bridge.GetGroupCount() ? 0 : bridge.GetItemCount(group);

        /// <summary>Previous slot in the same line (Up in an H grid, Left in a V grid).</summary>
        internal bool FindBestUpForHOrLeftForVView(int group, int item, out int nextGroup, out int nextItem)
        {
            nextGroup = group;
            nextItem = item - 1;
            return item % span != 0 && nextItem >= 0;
        }

        /// <summary>Next slot in the same line (Down in an H grid, Right in a V grid).</summary>
        internal bool FindBestDownForHOrRightForVView(int group, int item, out int nextGroup, out int nextItem)
        {
            nextGroup = group;
            nextItem = item + 1;
            return (item + 1) % span != 0 && nextItem < Count(group);
        }

        /// <summary>Previous line (Left in an H grid, Up in a V grid); from the first line, the last line of the previous group.</summary>
        internal bool FindBestLeftForHOrUpForVView(int group, int item, out int nextGroup, out int nextItem)
        {
            nextGroup = group;
            nextItem = item - span;
            if (nextItem >= 0)
            {
                return true;
            }
            for (nextGroup = group - 1; nextGroup >= 0; nextGroup--)
            {
                int count = Count(nextGroup);
                if (count > 0)
                {
                    int lastLine = (count - 1) / span;
                    nextItem = Math.Min(count - 1, lastLine * span + item % span);
                    return true;
                }
            }
            nextGroup = group;
            nextItem = item;
            return false;
        }

        /// <summary>Next line (Right in an H grid, Down in a V grid): the same slot or the last item of a short line; then the next group.</summary>
        internal bool FindBestRightForHOrDownForVView(int group, int item, out int nextGroup, out int nextItem)
        {
            nextGroup = group;
            int count = Count(group);
            int line = item / span;
            if ((line + 1) * span < count)
            {
                nextItem = Math.Min(count - 1, item + span);
                return true;
            }
            int groupCount = bridge == null ? 0 : bridge.GetGroupCount();
            for (nextGroup = group + 1; nextGroup < groupCount; nextGroup++)
            {
                int next = Count(nextGroup);
                if (next > 0)
                {
                    nextItem = Math.Min(next - 1, item % span);
                    return true;
                }
            }
            nextGroup = group;
            nextItem = item;
            return false;
        }
    }

    /// <summary>Touch gestures on the item views of a list: tap, long press and raw touch, reported with the item.</summary>
    internal class NListTouchGestureDetector
    {
        private readonly HashSet<Component> attached = new HashSet<Component>();

        public event Action<Component, EventArgs> TapDetected;
        public event Action<Component, EventArgs> LongPressDetected;
        public event Func<Component, View.TouchEventArgs, bool> TouchDetected;

        // Item views are bound on the list's worker threads as well as the main loop.
        internal void Attach(Component view)
        {
            lock (attached)
            {
                if (view == null || !attached.Add(view))
                {
                    return;
                }
            }
            view.TouchEvent += OnTouch;
        }

        internal void Detach(Component view)
        {
            bool removed;
            lock (attached)
            {
                removed = view != null && attached.Remove(view);
            }
            if (removed)
            {
                view.TouchEvent -= OnTouch;
            }
        }

        /// <summary>A touch goes to TouchDetected; a finger lifted (Up) is a tap.</summary>
        private bool OnTouch(object source, View.TouchEventArgs e)
        {
            var component = source as Component;
            bool consumed = TouchDetected?.Invoke(component, e) ?? false;
            if (e?.Touch != null && e.Touch.GetState(0) == PointStateType.Up)
            {
                TapDetected?.Invoke(component, EventArgs.Empty);
            }
            return consumed;
        }
    }

    /// <summary>The floating header of a list (preset "C_Header_01" and the like).</summary>
    internal class Header : Component
    {
        public Header(string presetName) : base(presetName, "Header") { }

        /// <summary>Whether the header background stretches to the width of the UI area (else it fits its content).</summary>
        public bool ExpandBgWidthToUIArea { get; set; } = true;
    }

    /// <summary>The data of one immersive banner item.</summary>
    public class ImmersiveBannerItemData
    {
        public string MainResourceURL { get; set; }
        public string SubResourceURL { get; set; }
        public UnitSize SubImageUnitSize { get; set; }
        public string ButtonTextString { get; set; }
        public bool EnablePagination { get; set; }
        public int ItemAreaPaddingLeft { get; set; }
        public int ItemAreaPaddingRight { get; set; }
        public int ItemAreaPaddingTop { get; set; }
        public int ItemAreaPaddingBottom { get; set; }
    }
}

namespace Tizen.TV.FLUX.Component.Extension
{
    /// <summary>The layout of the immersive banner: one banner item at a time along a looping horizontal row.</summary>
    internal class ImmersiveBannerScrollableLayout : LinearScrollableLayoutH
    {
        public ImmersiveBannerScrollableLayout(LayoutOrientation orientation) : base(orientation) { }

        private int bannerItemWidth;
        private int bannerItemHeight;

        /// <summary>The banner's size in pixels: the layers under this layout take it, so the item layer gives it to the items.</summary>
        internal int BannerItemWidth
        {
            get => bannerItemWidth;
            set { bannerItemWidth = value; SizeLayers(); }
        }

        internal int BannerItemHeight
        {
            get => bannerItemHeight;
            set { bannerItemHeight = value; SizeLayers(); }
        }

        private void SizeLayers()
        {
            foreach (Tizen.NUI.BaseComponents.View child in Children)
            {
                if (child is ComponentBase layer)
                {
                    layer.UnitSizeWidth = PixelToUnit(bannerItemWidth);
                    layer.UnitSizeHeight = PixelToUnit(bannerItemHeight);
                }
            }
        }
        internal int CacheSize { get; set; }
        internal int totalItemCount { get; set; }
        internal uint ArrowLayoutID { get; set; }
        internal uint ItemLayerID { get; set; }
        internal int PreFocusItemIndex { get; set; } = -1;
        internal int ItemAreaPositionY { get; private set; }
        internal bool IsDirty { get; private set; }

        /// <summary>The item area sits at this unit position from the top.</summary>
        internal void SetUpPositionY(int unitPositionY) => ItemAreaPositionY = UnitToPixel(unitPositionY);

        internal void SetDirtyState(bool dirty) => IsDirty = dirty;

        /// <summary>Moving on (also from the last item round to the first) animates to the right; back to the left.</summary>
        internal ImmersiveBanner.ItemAnimationDirection GetAnimationDirection(int previous, int current, int total)
        {
            if (total > 1 && previous == total - 1 && current == 0)
            {
                return ImmersiveBanner.ItemAnimationDirection.RIGHT;
            }
            if (total > 1 && previous == 0 && current == total - 1)
            {
                return ImmersiveBanner.ItemAnimationDirection.LEFT;
            }
            return current >= previous ? ImmersiveBanner.ItemAnimationDirection.RIGHT : ImmersiveBanner.ItemAnimationDirection.LEFT;
        }
    }
}
