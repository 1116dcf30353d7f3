using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>A grid of items in rows that scrolls horizontally, fed by a bridge (arrow keys of both axes move focus).</summary>
    public partial class GridH : ListBase
    {
        public GridH(string presetName = "P_GridH_01") : base(presetName, true) { }

        /// <summary>The focused item shows the selected state.</summary>
        public bool StateSelectEnabled { get; set; }
        public bool LongPressMotionEnabled { get; set; } = true;
        public bool ExpandClippingWidthToUIArea { get; set; }
        /// <summary>How many item views outside the visible area are kept.</summary>
        public int CacheSize { get; set; }

        /// <summary>The item view made from the bridge at that place (null when there is none).</summary>
        public new Component GetLoadedItemView(int groupIndex, int itemIndex) => base.GetLoadedItemView(groupIndex, itemIndex) as Component;

        /// <summary>The screen position of the centre of the item: the item view's place on the screen plus half its size.</summary>
        public Vector2 GetItemScreenPosition2D(int groupIndex, int itemIndex)
        {
            View item = base.GetLoadedItemView(groupIndex, itemIndex);
            if (item == null)
            {
                return new Vector2(0, 0);
            }
            return new Vector2(item.ScreenPosition.X + item.SizeWidth / 2, item.ScreenPosition.Y + item.SizeHeight / 2);
        }
    }
}
