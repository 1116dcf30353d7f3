/*
 * Serves as the base for grid layouts: it turns column width and row height from unit values into
 * pixels with UnitToPixel. It moves both item coordinates along the push-back motion curve and
 * draws no item dividers. Subclasses supply placement for their orientation.
 */
using Tizen.NUI;

namespace Tizen.TV.FLUX.Component.Extension
{
	internal abstract class GridScrollableLayout : ScrollableLayout
	{
		public GridScrollableLayout(LayoutOrientation orientation) : base(orientation)
		{
		}

		/// <summary>
		/// Width in units; ColWidth is the pixel value derived from it on each read.
		/// </summary>
		public int ColmunUnitWidth { get; set; }
		public int RowUnitHeight { get; set; }

		protected int ColWidth { get => this.UnitToPixel(ColmunUnitWidth); }
		protected int RowHeight { get => this.UnitToPixel(RowUnitHeight); }

		protected override void CalculateItemCurrentPos(ScrollableLayout.Item item, float progress)
		{
			item.ItemRect.curr.X = CurveFunction.CalculateCurrentFloatFixed(item.ItemRect.sour.X, item.ItemRect.dest.X, progress, this.pushBackMotionRatio.curveType);
			item.ItemRect.curr.Y = CurveFunction.CalculateCurrentFloatFixed(item.ItemRect.sour.Y, item.ItemRect.dest.Y, progress, this.pushBackMotionRatio.curveType);
		}

		protected override void GetItemDividerCurrentPos(ScrollableLayout.Item item, ref Vector3 pos)
		{
		}

		protected override void GetItemDividerSize(ScrollableLayout.Item item, ref Vector3 size)
		{
		}
	}
}
