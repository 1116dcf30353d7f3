using System.Collections.Generic;

namespace Tizen.TV.FLUX.Component.Extension
{
	/// <summary>
	/// Data bundle of render thread
	/// </summary>
	internal class RenderThreadItems
	{
		/// <summary>
		/// UID to indentify thread-safety
		/// </summary>
		public int renderUID = 0;

		/// <summary>
		/// Items which are the candidates of rendering at Next frame
		/// </summary>
		public List<ScrollableItem> Items = new List<ScrollableItem>();

		/// <summary>
		/// GroupItem instance used at render thread
		/// </summary>
		public Dictionary<int, ScrollableGroupItem> GroupItems = new Dictionary<int, ScrollableGroupItem>();

		/// <summary>
		/// GroupTitle instance used at render thread
		/// </summary>
		public AttachedRenderThreadItem ListTitle = null;

		/// <summary>
		/// Item instance being updated by the component factory
		/// If CloneItem is not null, this item is drawn instead of real Item even it is focused.
		/// CloneItem should be added as same position as Real Item exists.
		/// </summary>
		public ScrollableItem CloneItem = new ScrollableItem();
	}

	/// <summary>
	/// Data bundle of main thread
	/// </summary>
	internal class MainThreadItems
	{
		/// <summary>
		/// UID to indentify thread-safety
		/// </summary>
		public int renderUID = 0;

		/// <summary>
		/// Items which are the candidates of rendering at Next frame
		/// </summary>
		public List<NListItem> NItems = new List<NListItem>();

		/// <summary>
		/// GroupItem instance used at render thread
		/// </summary>
		public Dictionary<int, NListGroupItem> GroupItems = new Dictionary<int, NListGroupItem>();

		/// <summary>
		/// Item instance being updated by the component factory
		/// If CloneItem is not null, this item is drawn instead of real Item even it is focused.
		/// CloneItem should be added as same position as Real Item exists.
		/// </summary>
		public NListItem NCloneItem = new NListItem();
	}
}
