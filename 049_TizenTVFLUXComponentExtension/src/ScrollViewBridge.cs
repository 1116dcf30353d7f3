using System;
using Tizen.NUI;
using Tizen.NUI.Components;

namespace Tizen.TV.FLUX.Component.Extension
{
    /// <summary>
    /// Adapter base class: subclasses create, bind and destroy item views; the internal overrides
    /// forward the list's calls to them.
    /// </summary>
    public abstract class ScrollViewBridge : NListBridge
    {
        /// <summary>
        /// Public callback field, not an event; it starts as null and is never raised in this
        /// class.
        /// </summary>
        public Action<ComponentBase> SizeChanged = null;


        /// <summary>
        /// Create ItemView
        /// </summary>
        /// <param name="viewType">itemViewType</param>
        public abstract ComponentBase OnCreateItem(string viewType);

        /// <summary>
        /// Bind ItemView with itemData
        /// </summary>
        /// <param name="itemView">ItemView Object</param>
        /// <param name="groupIndex">groupIndex</param>
        /// <param name="itemIndex">itemIndex</param>
        public abstract void OnBindItem(ComponentBase itemView, int groupIndex, int itemIndex);

        /// <summary>
        /// Destroy ItemView
        /// </summary>
        /// <param name="itemView">ItemView Object</param>
        public abstract void OnDestroyItem(ComponentBase itemView);
        
        /// <summary>
        /// Unbind the itemView.<br />
        /// This is optional, It's okay to just leave it empty.
        /// </summary>
        /// <param name="itemViewType">itemViewType</param>
        /// <param name="itemView">itemView Object</param>
        public virtual void OnUnbindItem(string itemViewType, ComponentBase itemView)
        {
            
        }
        
        /// <summary>
        /// Update or Re-do the binding of the item to refresh with the changed item data.
        /// This does not create new item, it just refresh with the changed item data..<br />
        /// If you just want to update the value to create item with new given size or something, return false. <br />
        /// If item has to be newly created because there are some changes in data, etc. which requires size change, then return true.<br />
        /// </summary>
        /// <param name="itemView">itemView Object</param>
        /// <param name="groupIndex">groupIndex</param>
        /// <param name="itemIndex">itemIndex</param>
        /// <returns>Return true for recreating the item view</returns>
        public virtual bool OnUpdateItem(ComponentBase itemView, int groupIndex, int itemIndex)
        {
            // False by default, so the existing view is rebound in place rather than created
            // again.
            return false;
        }

        /// <summary>
        /// Get the layout type to scroll from the itemView intended by the createIndex.
        /// </summary>
        /// <param name="groupIndex">groupIndex</param>
        /// <param name="itemIndex">itemIndex</param>
        /// <returns>ScrollTypes</returns>
        public virtual ScrollTypes GetScrollType(int groupIndex, int itemIndex)
        {
            // None by default, which posts focus policy 0 for every item unless this is
            // overridden.
            return ScrollTypes.None;
        }
        
        /// <summary>
        /// Returns the focus offset, in units, of the item specified by the groupIndex and itemIndex. Used with ScrollTypes.Offset.
        /// </summary>
        /// <param name="groupIndex">groupIndex</param>
        /// <param name="itemIndex">itemIndex</param>
        /// <returns>offset value</returns>
        public virtual int GetUnitOffset(int groupIndex, int itemIndex)
        {
            return 0;
        }
        
        #region internal methods
        
        internal override ComponentBase OnCreateItemComponent(string viewType)
        {
            // Counts live item views; it must go down by one in OnDestroyItemComponent for each
            // view created here.
            ++createItemCount;
            FluxExLogger.Debug(" type:%s1, count%d1", viewType, createItemCount);
            return OnCreateItem(viewType);
        }

        internal override void OnDestroyItemComponent(ComponentBase itemView)
        {
            // Called even when itemView is null, so the count can drift if a null is destroyed.
            --createItemCount;
            FluxExLogger.Debug("type:%s1, count%d1", itemView?.GetType()?.Name, createItemCount);
            OnDestroyItem(itemView);
        }

        internal override void OnBindItemComponent(ComponentBase itemView, int groupIndex, int itemIndex)
        {
            OnBindItem(itemView, groupIndex, itemIndex);
        }

        internal override void OnUnBindComponent(string itemViewType, ComponentBase itemView)
        {
            OnUnbindItem(itemViewType, itemView);
        }

        internal override bool OnUpdateItemComponent(ComponentBase itemView, int groupIndex, int itemIndex)
        {
            return OnUpdateItem(itemView, groupIndex, itemIndex);
        }

        #endregion

        #region deprecated functions

        /// <summary>
        /// The Component-based API is replaced by the ComponentBase methods above; these overrides
        /// do nothing.
        /// </summary>
        public override Component OnCreateItemView(string viewType) => null;
        public override void OnBindItemView(Component itemView, int groupIndex, int itemIndex)
        {
        }
        public override void OnDestroyItemView(Component itemView)
        {
        }
        [Obsolete]
        public override int GetExpectedWidth(int groupIndex, int itemIndex) => 8;

        #endregion

    }
}
