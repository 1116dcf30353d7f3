namespace Tizen.TV.FLUX.Component.Extension
{
	/// <summary>
	/// Item for NList
	/// </summary>
	internal class NListItem
	{
		/// <summary>
		/// UID
		/// </summary>
		public int uid;

		/// <summary>
		/// Ref to object
		/// </summary>
		public Component comp;

		/// <summary>
		/// Type string of object
		/// </summary>
		public string type;

		/// <summary>
		/// Flag to indicate focused state is unknown
		/// </summary>
		public bool needFocus = false;

		/// <summary>
		/// true if comp is binded
		/// </summary>
		public bool completeBind = false;

		// when divider is set, this value become 1.
		internal int expectedUnitSizeWidth;

		/// <summary>Focus index values: Out (no item focused) and In (the first focusable index).</summary>
		internal enum ItemFocus
		{
			Out = -1,
			In = 0,
		}
	}

	/// <summary>
	/// Item for NList
	/// </summary>
	internal class NListGroupItem
	{
		/// <summary>
		/// Clone group ptr.
		/// Group title and divider are in same item, but they are actually separate object.
		/// </summary>
		internal NListGroupItem clone;

		/// <summary>
		/// group index depends on group header and divider.
		/// clone item has actuall group index inside Spotlight Framework.
		/// </summary>
		internal int groupIndex = -1;

		/// <summary>
		/// UID
		/// </summary>
		public int uid;

		/// <summary>
		/// Ref to group title object
		/// </summary>
		public Component groupTitle;

		/// <summary>
		/// Ref to group divider object
		/// </summary>
		public Divider divider;

		/// <summary>
		/// Type string of group title object
		/// </summary>
		public string groupTitleType;

		/// <summary>
		/// groupIndex starts at -1, which marks a group item whose index has not been assigned.
		/// </summary>
		public NListGroupItem()
		{

		}

		/// <summary>
		/// Copies only the title type and group index; uid, clone, title and divider references
		/// stay at their defaults and must be set separately.
		/// </summary>
		public NListGroupItem(NListGroupItem nListGroupItem)
		{
			groupTitleType = nListGroupItem.groupTitleType;
			groupIndex = nListGroupItem.groupIndex;
		}
	}
}
