using System.Collections.Generic;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>Makes and binds the item views of a list for its data source.</summary>
    public abstract partial class Bridge
    {
        public virtual string GetItemViewType(int groupIndex, int itemIndex) => null;
        public virtual Component OnCreateItemView(string viewType) => null;
        public virtual void OnBindItemView(Component itemView, object data, int groupIndex, int itemIndex) { }
        public virtual void OnDestroyItemView(Component itemView) => itemView?.Dispose();

        /// <summary>Items were added at the end of the group; the list shows the data again.</summary>
        public void NotifyDataAdded(int groupIndex, int count) => List?.ReloadFromBridge();

        /// <summary>One item was inserted (motionEnabled: with the insert motion); the list shows the data again.</summary>
        public void NotifyDataInserted(int groupIndex, int itemIndex, bool motionEnabled) => NotifyDataInserted(groupIndex, itemIndex, 1);

        /// <summary>Lets the bridge set properties of a group's title text.</summary>
        public virtual void GetTitleTextProperty(int groupIndex, Dictionary<string, object> propertyMap) { }

        /// <summary>Whether a divider is drawn after the group.</summary>
        public virtual bool IsNeedGroupDivider(int groupIndex) => false;

        /// <summary>The view of a group title of the type; null for none.</summary>
        public virtual Component OnCreateGroupTitle(string titleType) => null;

        /// <summary>Number of groups of the list; the list asks before it lays out.</summary>
        public virtual int GetGroupCount() => 1;

        /// <summary>Number of items of a group.</summary>
        public virtual int GetItemCount(int groupIndex) => 0;

        /// <summary>Size of an item in layout units for a state; null keeps the item view's own size.</summary>
        public virtual UnitSize GetItemSize(int groupIndex, int itemIndex, string state) => null;

        /// <summary>Title shown above a group; null for none.</summary>
        public virtual string GetTitleText(int groupIndex) => null;

        /// <summary>Whether a divider is drawn after the item.</summary>
        public virtual bool IsNeedItemDivider(int groupIndex, int itemIndex) => false;

        /// <summary>Binds the item view to the item at the place (the overload without a data object).</summary>
        public virtual void OnBindItemView(Component itemView, int groupIndex, int itemIndex) { }

        /// <summary>The list shows the bridge's data again; keepFocus keeps the focused place (always kept here).</summary>
        public void NotifyDataReset(bool keepFocus) => NotifyDataReset();

        internal ListBase List { get; set; }


        /// <summary>The list shows the bridge's data again after a change.</summary>
        public void NotifyDataInserted(int groupIndex, int itemIndex, int count) => List?.ReloadFromBridge();
        public void NotifyDataRemoved(int groupIndex, int itemIndex, int count) => List?.ReloadFromBridge();
        public void NotifyDataChanged(int groupIndex, int itemIndex, int count) => List?.ReloadFromBridge();
        public void NotifyDataReset() => List?.ReloadFromBridge();
    }
}
