namespace Tizen.TV.FLUX.Component.Extension
{
	/// <summary>
	/// Item for ScrollableList
	/// </summary>
	internal class AttachedRenderThreadItem
	{
		/// <summary>
		/// Motion of title
		/// </summary>
		public SRatio Motion;

		/// <summary>
		/// UID of attached component
		/// </summary>
		public int UID { get; set; }

		/// <summary>
		/// Basically, this class has 3 box which has listitem position and size information.
		/// NListItemRect is used when it is required by creating new component.
		/// It is not allowed when this value is not null.
		/// </summary>
		public NListItemRect ItemRect { get; } = new NListItemRect();

		/// <summary>
		/// Component ID of attached component
		/// </summary>
		public uint ComponentID { get; set; }

		/// <summary>
		/// Whether component is bound to renderCache.cs
		/// This is set to true when first come to the screen.
		/// </summary>
		public bool requestBindComponent = false;

		/// <summary>
		/// Set scalability of the item
		/// </summary>
		public bool IsScalable
		{
			// Scalability lives only in ItemRect, so the item and its box can never disagree.
			get => ItemRect.IsScalable;
			set => ItemRect.IsScalable = value;
		}

		/// <summary>
		/// needUpdate is used for irregular sized list bugfix
		/// </summary>
		public bool needUpdate = false;

		/// <summary>
		/// A zero duration means the title motion starts with no animation unless a duration is set
		/// later.
		/// </summary>
		public AttachedRenderThreadItem()
		{
			Motion.SetDuration(0, CurveType.Normal);
		}
		public void DoScaleFactorChanged()
		{

		}
	}
}
