using System;

namespace Tizen.TV.FLUX.Component.Extension
{
	/// <summary>
	/// Item for ScrollableList
	/// </summary>
	internal class ScrollableGroupItem
	{
		private NListItemRect titleRect = null;
		private NListItemRect dividerRect = null;
		private bool isScalable = false;

		/// <summary>
		/// GroupTitleComponent's ID
		/// </summary>
		public uint GroupNameComponentID;

		/// <summary>
		/// Animation data of group title item.
		/// It is used when index should be changed with animation.
		/// </summary>
		public SRatio GroupNameMotion;

		/// <summary>
		/// Animation data of group title item.
		/// It is used when focused group title item has to be scaled out.
		/// </summary>
		public SRatio GroupNameScaleMotion;

		/// <summary>
		/// Animation data of group title item.
		/// It is used when initially focused group title item has to be scaled in.
		/// </summary>
		public SRatio GroupTitleOpacityMotion;

		/// <summary>
		/// identify group divider ID
		/// </summary>
		public uint groupDividerID = 0;

		/// <summary>
		/// set group divider resource width.
		/// </summary>
		public int groupDividerWidth = 0;

		/// <summary>
		/// set group divider resource height.
		/// </summary>
		public int groupDividerHeight = 0;

		/// <summary>
		/// set group divider resource width.
		/// </summary>
		public int groupDividerWidthUnitOriginal = 0;

		/// <summary>
		/// set group divider resource height.
		/// </summary>
		public int groupDividerHeightUnitOriginal = 0;

		/// <summary>
		/// group index
		/// </summary>
		public int GroupIndex = 0;

		/// <summary>
		/// FirstItemLinearIndex the head of group.
		/// </summary>
		public int FirstItemLinearIndex = 0;

		/// <summary>
		/// LastItemLinearIndex of this group.
		/// </summary>
		public int LastItemLinearIndex = 0;

		/// <summary>
		/// Basically, this class has 4 box which has listitem position and size information.
		/// Below TitleRect and DividerRect is used when it is required by creating new title/divider.
		/// It is not allowed when this value is not null.
		/// </summary>
		public NListItemRect TitleRect
		{
			get
			{
				if (titleRect == null)
				{
					titleRect = new NListItemRect();
				}
				return titleRect;
			}
		}

		/// <summary>
		/// Basically, this class has 4 box which has listitem position and size information.
		/// Below TitleRect and DividerRect is used when it is required by creating new title/divider.
		/// It is not allowed when this value is not null.
		/// </summary>
		public NListItemRect DividerRect
		{
			get
			{
				if (dividerRect == null)
				{
					dividerRect = new NListItemRect();
				}
				return dividerRect;
			}
		}

		internal bool requestBindComponent = false;
		internal bool isTitlePositionXFreezed = false;
		internal VisibilityState visibilityState = VisibilityState.NotVisible;

		public ScrollableGroupItem()
		{
		}

		/// <summary>
		/// Recomputes pixel sizes from the stored unit sizes, so the unit values must be set before
		/// a scale change for the result to be right. Pixel fields are overwritten every call;
		/// writing pixels directly is lost on the next scale change.
		/// </summary>
		public void DoScaleFactorChanged()
		{
			// Reads the field, not TitleRect, so a scale change never creates a title box that was
			// not already in use.
			if (titleRect != null)
			{
				titleRect.Width = UnitToPixel(titleRect.UnitWidth);
				titleRect.Height = UnitToPixel(titleRect.UnitHeight);
			}

			// Divider sizes come from the original unit values, not from the current pixel ones,
			// so repeated scale changes do not compound. With an original of zero the pixel size
			// stays zero.
			groupDividerWidth = UnitToPixel(groupDividerWidthUnitOriginal);
			groupDividerHeight = UnitToPixel(groupDividerHeightUnitOriginal);
		}

		private int UnitToPixel(int unit)
		{
			return DisplayMetrics.Instance.UnitToPixel(unit, isScalable);
		}

		public bool IsScalable
		{
			get => isScalable;
			// Setting this creates both the title and divider boxes if they are missing, so both
			// always follow the item's scalability afterwards.
			set
			{
				isScalable = value;
				TitleRect.IsScalable = isScalable;
				DividerRect.IsScalable = isScalable;
			}
		}

		/// <summary>
		/// Debug string
		/// </summary>
		/// <returns>Debug string</returns>
		public override string ToString()
		{
			// Reading TitleRect here creates the title box if it did not exist yet.
			return $"Index:{GroupIndex} Title:{TitleRect} Range:({FirstItemLinearIndex}~{LastItemLinearIndex})";
		}

		/// <summary>
		/// Resets only the binding flag, the component ID and the baked title values; motions and
		/// other fields of the clone are kept. A zero ID makes HasCloneTitle false.
		/// </summary>
		internal void ClearCloneGroupTitle()
		{
			CloneGroupTitleItem.requestBindComponent = false;
			CloneGroupTitleItem.GroupNameComponentID = 0;
			CloneGroupTitleItem.TitleRect.InitBakedValues();
		}

		/// <summary>
		/// Writing the same opacity to source, current and destination, then marking the motion
		/// done, makes the title jump to the value with no fade left to run.
		/// </summary>
		internal void SetOpacitiy(float opacity)
		{
			TitleRect.dest.Opacity = TitleRect.curr.Opacity = TitleRect.sour.Opacity = opacity;
			GroupTitleOpacityMotion.SetDone();
		}

		private ScrollableGroupItem _cloneGroupTitleItem = null;
		/// <summary>
		/// Title clone item
		/// </summary>
		public ScrollableGroupItem CloneGroupTitleItem
		{
			get
			{
				if (_cloneGroupTitleItem == null)
				{
					_cloneGroupTitleItem = new ScrollableGroupItem();
				}
				return _cloneGroupTitleItem;
			}
		}

		/// <summary>
		/// Indicates cloned title exists
		/// </summary>
		public bool HasCloneTitle { get => CloneGroupTitleItem.GroupNameComponentID != 0; }
	}
}
