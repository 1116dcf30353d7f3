#nullable enable
using System;
using System.ComponentModel;
using Tizen.NUI;
using Tizen.NUI.Components;

namespace Tizen.TV.FLUX.Component.Extension
{
    /// <summary>
    /// Represents the Bridge class between Time Table List View and Data.
    /// </summary>
    public class NTimeTableBridge : NListBridge
    {
        /// <summary>
        /// @Deprecated GetExpectedWidth is deprecated. Please use ExpectedItemUnitSize.
        /// </summary>
        /// <param name="groupIndex"></param>
        /// <param name="itemIndex"></param>
        /// <returns></returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("@Deprecated GetExpectedWidth is deprecated. Please use ExpectedItemUnitSize.")]
        public override int GetExpectedWidth(int groupIndex, int itemIndex)
        {
            // Kept only for callers of the obsolete member; it always reports zero and width
            // should come from ExpectedItemUnitSize.
            return 0;
        }

        /// <summary>
        /// Return the group count.
        /// </summary>
        /// <returns></returns>
        public override int GetGroupCount()
        {
            // Zero groups means the grid shows no channel rows until a subclass reports its real
            // count.
            return 0;
        }

        /// <summary>
        /// Returns the item count of a specified group index.
        /// </summary>
        /// <param name="groupIndex"></param>
        /// <returns></returns>
        public override int GetItemCount(int groupIndex)
        {
            // Zero means every group is empty; the grid asks for no item views unless this is
            // overridden together with GetGroupCount.
            return 0;
        }

        /// <summary>
        /// Bind the data object to the view with specified group index and item index.
        /// </summary>
        /// <param name="itemView"></param>
        /// <param name="groupIndex"></param>
        /// <param name="itemIndex"></param>
        public override void OnBindItemView(Component itemView, int groupIndex, int itemIndex)
        {
        }

        /// <summary>
        /// Create item view using the view type.
        /// </summary>
        /// <param name="viewType"></param>
        /// <returns></returns>
        public override Component? OnCreateItemView(string viewType)
        {
            // Null means no view is made for any view type, so a subclass that reports items must
            // also override this.
            return null;
        }

        /// <summary>
        /// Destroys Item.
        /// </summary>
        /// <param name="itemView"></param>
        public override void OnDestroyItemView(Component itemView)
        {
        }

        /// <summary>
        /// Create channel view using the view type.
        /// </summary>
        /// <returns></returns>
        public virtual Component? OnCreateChannelItem()
        {
            // Returning null means no channel header view is created; a subclass must override
            // this to show channel cells.
            return null;
        }

        /// <summary>
        /// Binds the ChannelItem.
        /// </summary>
        /// <param name="itemView"></param>
        /// <param name="groupIndex"></param>
        public virtual void OnBindChannelItem(ComponentBase itemView, int groupIndex)
        {
        }

        /// <summary>
        /// Unbinds the ChannelItem.
        /// </summary>
        /// <param name="itemView"></param>
        public virtual void OnUnbindChannelItem(ComponentBase itemView)
        {
        }

        /// <summary>
        /// Binds the TimeItem.
        /// </summary>
        /// <param name="itemView"></param>
        /// <param name="itemIndex"></param>
        public virtual void OnBindTimeItem(ComponentBase itemView, int itemIndex)
        {
        }

        /// <summary>
        /// Unbinds TimeItem.
        /// </summary>
        /// <param name="itemView"></param>
        public virtual void OnUnbindTimeItem(ComponentBase itemView)
        {
        }
    }
}
