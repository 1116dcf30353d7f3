using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Tizen.TV.FLUX.Component.Extension
{
    /// <summary>
    /// Item Action interface for NList
    /// </summary>
    public abstract class NListBridge
    {
        /// <summary>
        /// The backing delegate for ItemEvent. It is internal so that only the list itself
        /// subscribes to data notifications.
        /// </summary>
        private EventHandler<ItemEventArgs> itemEventHandlers;

        /// <summary>
        /// Called when a item view is attached, or a ListTitleView is created.
        /// </summary>
        /// <param name="viewType">The type of the item to be created.</param>
        /// <returns></returns>
        /// <since_tizen> 9 </since_tizen>
        public abstract Component OnCreateItemView(string viewType);

        /// <summary>
        /// Called when a item view is be shown
        /// </summary>
        /// <param name="itemView">The return value of OnCreateItemView.</param>
        /// <param name="groupIndex">The group index.</param>
        /// <param name="itemIndex">The item index. -1, if groupIndex represents group title.</param>
        /// <since_tizen> 9 </since_tizen>
        public abstract void OnBindItemView(Component itemView, int groupIndex, int itemIndex);

        /// <summary>
        /// Called when a item view is destroyed.
        /// </summary>
        /// <param name="itemView">The return value of OnCreateItemView.</param>
        /// <since_tizen> 9 </since_tizen>
        public abstract void OnDestroyItemView(Component itemView);

        /// <summary>
        /// Gets the total count of group.
        /// </summary>
        /// <returns>The total count of group.</returns>
        /// <since_tizen> 9 </since_tizen>
        public abstract int GetGroupCount();

        /// <summary>
        /// Gets the item count of group.
        /// </summary>
        /// <param name="groupIndex">The group index.</param>
        /// <returns>The item count of group.</returns>
        /// <since_tizen> 9 </since_tizen>
        public abstract int GetItemCount(int groupIndex);

        /// <summary>
        /// Gets an expected item width.
        /// </summary>
        /// <param name="groupIndex">The group index.</param>
        /// <param name="itemIndex">The item index.</param>
        /// <returns>The expected item width.</returns>
        /// <since_tizen> 9 </since_tizen>
        [Obsolete("@Deprecated GetExpectedWidth is deprecated. Please use ExpectedItemUnitSize.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public abstract int GetExpectedWidth(int groupIndex, int itemIndex);

        /// <summary>
        /// Called when a item view gets a notification of data update
        /// </summary>
        /// <param name="itemView">The return value of OnCreateItemView.</param>
        /// <param name="groupIndex">The group index.</param>
        /// <param name="itemIndex">The item index. -1, if groupIndex represents group title.</param>
        /// <since_tizen> 9 </since_tizen>
        public virtual bool OnUpdateItemView(Component itemView, int groupIndex, int itemIndex)
        {
            return false;
        }

        /// <summary>
        /// Gets the dedicated group index for tap.
        /// </summary>
        /// <param name="groupIndex">The group index.</param>
        /// <returns>The dedicated group index for tap.</returns>
        /// <since_tizen> 9 </since_tizen>
        public virtual int GetTabGroupIndex(int groupIndex)
        {
            return -1;
        }

        /// <summary>
        /// Gets an expected title unit height.
        /// </summary>
        /// <param name="groupIndex">The group index.</param>
        /// <returns>The expected title unit height.</returns>
        /// <since_tizen> 9 </since_tizen>
        public virtual int ExpectedTitleUnitHeight(int groupIndex)
        {
            return 0;
        }

        /// <summary>
        /// Called when the last view recycled.
        /// </summary>
        /// <param name="itemViewType">The return value of GetItemViewType.</param>
        /// <param name="itemView">The return value of OnCreateItemView.</param>
        /// <since_tizen> 9 </since_tizen>
        public virtual void OnUnBindItemView(string itemViewType, Component itemView)
        {

        }

        /// <summary>
        /// Determines whether the view is unbindable.
        /// </summary>
        /// <param name="groupIndex">The group index.</param>
        /// <param name="itemIndex">The item index. -1, if groupIndex represents group title.</param>
        /// <returns>true or false</returns>
        /// <since_tizen> 9 </since_tizen>
        [Obsolete("@Deprecated IsItemUnbindable is deprecated. Please use GetItemFlagsAt.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual bool IsItemUnbindable(int groupIndex, int itemIndex)
        {
            return true;
        }

        /// <summary>
        /// Determines whether the view is focusable.
        /// </summary>
        /// <param name="groupIndex">The group index.</param>
        /// <param name="itemIndex">The item index. -1, if groupIndex represents group title.</param>
        /// <returns>true or false</returns>
        /// <since_tizen> 9 </since_tizen>
        public virtual bool IsItemFocusable(int groupIndex, int itemIndex)
        {
            return true;
        }

        internal event EventHandler<ItemEventArgs> ItemEvent
        {
            add { itemEventHandlers += value; }
            remove { itemEventHandlers -= value; }
        }

        /// <summary>
        /// Defines behavior of Item.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        [Flags]
        public enum ItemFlags
        {
            /// <summary>
            /// None
            /// </summary>
            /// <since_tizen> 9 </since_tizen>
            None = 0,
            /// <summary>
            /// The item type is Unbindable
            /// </summary>
            /// <since_tizen> 9 </since_tizen>
            Unbindable = 1 << 0,
            /// <summary>
            /// The item type is Collapsed
            /// </summary>
            /// <since_tizen> 9 </since_tizen>
            [Obsolete("@Deprecated ItemFlags.Collapsed is deprecated since 12.12.0.")]
            Collapsed = 1 << 1,
            /// <summary>
            /// The item type is SuppressRaiseViewOnFocus. 
            /// <code>
            /// public override NListBridge.ItemFlags GetItemFlagAt()
            /// {
            ///     if (groupIndex == X )
            ///     {
            ///         return NListBridge.ItemFlags.SuppressRaiseViewOnFocus;
            ///     }
            ///     return 0;
            /// }
            /// </code>
            /// </summary>
            /// <since_tizen> 9 </since_tizen>
            SuppressRaiseViewOnFocus = 1 << 2,
            /// <summary>
            /// The item type is PreloadItemView
            /// </summary>
            /// <since_tizen> 9 </since_tizen>
            PreloadItemView = 1 << 3,
            /// <summary>
            /// The item type is ConsiderVisibleWhenFullyVisible
            /// </summary>
            /// <since_tizen> 9 </since_tizen>
            ConsiderVisibleWhenFullyVisible = 1 << 4,
            /// <summary>
            /// The item type is ConsiderVisibilityBasedOnAnimationCompletion
            /// </summary>
            /// <since_tizen> 9 </since_tizen>
            ConsiderVisibilityBasedOnAnimationCompletion = 1 << 5,
            // Names the settings menu (033) uses, from another revision of this enum: the same flags where the
            // meaning matches, else flags of their own that the list carries without acting on them.
            NONE = None,
            Hide = Unbindable,
            Preload = PreloadItemView,
            FlagPreload = PreloadItemView,
            Pending = 1 << 6,
            EndEdge = 1 << 7,
            LOCKUP_ITEM = 1 << 8,
        }

        /// <summary>
        /// Determines whether the flags is blocked to compute Unbindable
        /// </summary>
        /// <param name="groupIndex">The group index.</param>
        /// <param name="itemIndex">The item index. -1, if groupIndex represents group title.</param>
        /// <return>flags about item</return>
        public virtual ItemFlags GetItemFlagsAt(int groupIndex, int itemIndex)
        {
            return ItemFlags.None;
        }

        /// <summary>
        /// Set Item start offset/end offset when item visible.
        /// itemStartOffset is 30% and itemEndOffset is 70% in item that have the same height is 100 in the first example below.
        /// The value that is kept in itemStartUnitOffest and itemEndUnitOffest is the size of the item, not the vertex.
        /// <example title="ListTitle example">
        /// y =     0---
        ///         |
        /// y =    30---- itemStartOffset:30  (30tu)
        ///         |
        ///         |     (item)
        ///         |
        /// y =    70---- itemEndOffset:70    (70tu)
        ///         |
        /// y =   100---
        /// </example>
        /// <example title="ListTax example">
        /// y =   0(itemStartOffset:0)  (0dp)
        ///       |
        ///       |    (Item)
        ///       |
        /// y =   0(itemEndOffset:0)    (0dp)
        /// </example>
        /// <code>
        /// public override void GetItemVisibleRectUnitOffset(int groupIndex, int itemIndex, out int itemStartUnitOffest, out int itemEndUnitOffest)
        /// {
        ///     //Handle when this method is called.
        /// }
        /// </code>
        /// </summary>
        /// <param name="groupIndex">The index of group.</param>
        /// <param name="itemIndex">The index of item. -1 is returned when GroupTitle is passed.</param>
        /// <param name="itemStartUnitOffest">A item start offset value when item visible.</param>
        /// <param name="itemEndUnitOffest">A item end offset value when item visible.</param>
        /// <since_tizen> 12 </since_tizen>
        public virtual void GetItemVisibleRectUnitOffset(int groupIndex, int itemIndex, out int itemStartUnitOffset, out int itemEndUnitOffset)
        {
            itemStartUnitOffset = itemEndUnitOffset = 0;
        }

        /// <summary>
        /// Gets an expected item unitsize. The IUnitConverter interface converts unit to pixel.
        /// <example title="ListTitle example">
        /// <code>
        ///    int width = 320, height = 170;
        ///    return new UnitSize(width, height);
        /// </code>
        /// </example>
        /// <example title="ListTax example">
        /// <code>
        ///    int width = 320, height = 184;
        ///    return new UnitSize(width, height);
        /// </code>
        /// </example>
        /// </summary>
        /// <param name="groupIndex">The group index.</param>
        /// <param name="itemIndex">The item index.</param>
        /// <returns>The expected item unit size.</returns>
        /// <remarks>returns unit size based on style of item view</remarks>
        /// <since_tizen> 12 </since_tizen>
        public virtual UnitSize ExpectedItemUnitSize(int groupIndex, int itemIndex)
        {
            return null;
        }

        /// <summary>
        /// Gets the view type that is kept in viewtypemap of ComponentContainer.
        /// </summary>
        /// <param name="groupIndex">The group index.</param>
        /// <param name="itemIndex">The item index.</param>
        /// <returns>The view type</returns>
        /// <remarks>Designate ItemView type according to groupIndex/itemIndex.</remarks>
        /// <since_tizen> 12 </since_tizen>
        public virtual string GetItemViewType(int groupIndex, int itemIndex)
        {
            return "Undefined";
        }

        /// <summary>
        /// Called when a listTitleView is attached.
        /// </summary>
        /// <returns>The listTitle</returns>
        /// <since_tizen> 12 </since_tizen>
        public virtual Component OnCreateListTitleView()
        {
            return null;
        }
        /// <summary>
        /// Called when a listTitle view is destroyed.
        /// </summary>
        /// <param name="listTitle">The return value of OnCreateListTitleView.</param>
        /// <since_tizen> 12 </since_tizen>
        public virtual void OnDestroyListTitleView(ComponentBase listTitle)
        {

        }
        /// <summary>
        /// Called when a listTitle is attached. This method is called only once.
        /// </summary>
        /// <param name="expectedGroupTitleUnitSizeHeight">The groupTitleHeight</param>
        /// <returns>true or false</returns>
        /// <since_tizen> 12 </since_tizen>
        public virtual bool GetExpectedGroupTitleUnitSizeHeight(out int expectedGroupTitleUnitSizeHeight)
        {
            expectedGroupTitleUnitSizeHeight = 0;
            return false;
        }

        /// <summary>
        /// Called when an item is moved.
        /// </summary>
        /// <param name="groupIndex">GroupIndex</param>
        /// <param name="fromIndex">itemIndex</param>
        /// <param name="toIndex">itemIndex</param>
        /// <since_tizen> 8 </since_tizen>
        public virtual void OnItemMoved(int groupIndex, int fromIndex, int toIndex)
        {

        }

        /// <summary>
        /// Called when an item is swapped.
        /// </summary>
        /// <param name="groupIndex">GroupIndex/param>
        /// <param name="itemIndex1">itemIndex/param>
        /// <param name="itemIndex2">itemIndex/param>
        /// <since_tizen> 8 </since_tizen>
        public virtual void OnItemSwapped(int groupIndex, int itemIndex1, int itemIndex2)
        {

        }

        /// <summary>
        /// Notifies that data has been moved.
        /// </summary>
        /// <param name="groupIndex">The group index.</param>
        /// <param name="fromIndex">The index from which data was moved.</param>
        /// <param name="toIndex">The index to which data was moved.</param>
        /// <since_tizen> 9 </since_tizen>
        public void NotifyDataMoved(int groupIndex, int fromIndex, int toIndex)
        {
            ItemEventArgs eventArgs = ItemEventArgs.GetReusableInstance();

            eventArgs.EventType = ItemEventTypes.Move;
            eventArgs.param[0] = groupIndex;
            eventArgs.param[1] = fromIndex;
            eventArgs.param[2] = toIndex;

            OnItemEvent(this, eventArgs);
        }



        /// <summary>
        /// Called when a background view is attached.
        /// </summary>
        /// <returns>The group background view.</returns>
        /// <since_tizen> 9 </since_tizen>
        public virtual Component OnCreateGroupBackground()
        {
            return null;
        }

        /// <summary>
        /// Called when a background view is destroyed.
        /// </summary>
        /// <param name="groupBackground">The return value of OnCreateGroupBackground.</param>
        /// <since_tizen> 9 </since_tizen>
        public virtual void OnDestroyGroupBackground(Component groupBackground)
        {
        }

        /// <summary>
        /// Gets the title view type.
        /// </summary>
        /// <param name="groupIndex">The group index.</param>
        /// <returns>The title view type.</returns>
        /// <since_tizen> 9 </since_tizen>
        public virtual string GetGroupTitleType(int groupIndex)
        {
            return "Default_Title_Type";
        }

        /// <summary>
        /// Called when a group title view is attached.
        /// </summary>
        /// <param name="titleType">The type of the title to be created.</param>
        /// <returns>The group title view.</returns>
        /// <since_tizen> 9 </since_tizen>
        public virtual Component OnCreateGroupTitle(string titleType)
        {
            return null;
        }

        /// <summary>
        /// Called when a group title view is destroyed.
        /// </summary>
        /// <param name="titleView">The return value of OnCreateGroupTitle</param>
        /// <since_tizen> 9 </since_tizen>
        public virtual void OnDestroyGroupTitle(Component titleView)
        {
        }

        /// <summary>
        /// Called when a group title view is bound.
        /// </summary>
        /// <param name="titleView">The return value of OnCreateGroupTitle.</param>
        /// <param name="groupIndex">The group index.</param>
        /// <since_tizen> 9 </since_tizen>
        public virtual void OnBindGroupTitle(Component titleView, int groupIndex)
        {
        }

        /// <summary>
        /// Called when a group title is unbound.
        /// </summary>
        /// <param name="titleView">The return value of OnCreateGroupTitle.</param>
        /// <param name="titleType">The return value of GetGroupTitleType.</param>
        /// <since_tizen> 9 </since_tizen>
        public virtual void OnUnbindGroupTitle(Component titleView, string titleType)
        {
        }

        /// <summary>
        /// Called when adding a divider between Group
        /// </summary>
        /// <param name="groupIndex">The group index</param>
        /// <param name="propertyMap">Contains the style of the divider. Not used in NList now.</param>
        /// <since_tizen> 9 </since_tizen>
        public virtual void GetGroupDividerProperty(int groupIndex, Dictionary<string, object> propertyMap)
        {

        }

        /// <summary>
        /// Called when adding a divider between Item
        /// </summary>
        /// <param name="groupIndex">The group index</param>
        /// <param name="itemIndex">The item index. -1, if groupIndex represents group title</param>
        /// <param name="propertyMap">Contains the style of the divider. Not used in NList now.</param>
        /// <since_tizen> 9 </since_tizen>
        public virtual void GetItemDividerProperty(int groupIndex, int itemIndex, Dictionary<string, object> propertyMap)
        {

        }

        /// <summary>
        /// Gets the total count. 
        /// </summary>
        /// <returns>The total items count</returns>
        /// <since_tizen> 9 </since_tizen>
        public int GetTotalCount()
        {
            // Adds up GetItemCount across all groups. Group titles are not counted. Returns 0 when
            // there are no groups.
            int totalCount = 0;
            int groupCount = GetGroupCount();
            for (int i = 0; i < groupCount; i++)
            {
                totalCount += GetItemCount(i);
            }
            return totalCount;
        }

        
        /// <summary>
        /// Notifies that data has been changed.
        /// </summary>
        /// <param name="groupIndex">The group index.</param>
        /// <param name="count">The total count of the group.</param>
        /// <since_tizen> 9 </since_tizen>
        public void NotifyDataAdded(int groupIndex, int count = 1)
        {
            // Inserts after the last existing item, assuming GetItemCount does not yet include the
            // new items. This notify is always animated. For an empty group the item index becomes
            // -1.
            NotifyDataInserted(groupIndex, GetItemCount(groupIndex) - 1, count, false, true);
        }

        /// <summary>
        /// Notifies that data has been inserted.
        /// </summary>
        /// <param name="groupIndex">The group index.</param>
        /// <param name="itemIndex">The item index. -1, if groupIndex represents group title.</param>
        /// <param name="count">The total count of the group.</param>
        /// <param name="isPrecreation">Whether is precreation.</param>
        /// <param name="motionEnabled">Whether to show the animation.</param>
        /// <since_tizen> 9 </since_tizen>
        public void NotifyDataInserted(int groupIndex, int itemIndex, int count = 1, bool isPrecreation = false, bool motionEnabled = false)
        {
            ItemEventArgs eventArgs = ItemEventArgs.GetReusableInstance();

            eventArgs.EventType = ItemEventTypes.Insert;
            eventArgs.MotionEnabled = motionEnabled;
            eventArgs.param[0] = groupIndex;
            eventArgs.param[1] = itemIndex;
            eventArgs.param[2] = count;
            // Slot 3 carries the precreation flag as 0 or 1.
            eventArgs.param[3] = Convert.ToInt32(isPrecreation);

            OnItemEvent(this, eventArgs);
        }

        /// <summary>
        /// Notifies that data has been removed.
        /// </summary>
        /// <param name="groupIndex">The group index.</param>
        /// <param name="itemIndex">The item index. -1, if groupIndex represents group title.</param>
        /// <param name="count">The total count of the group.</param>
        /// <param name="motionEnabled">Whether to show the animation.</param>
        /// <since_tizen> 9 </since_tizen>
        public void NotifyDataRemoved(int groupIndex, int itemIndex, int count, bool motionEnabled)
        {
            ItemEventArgs eventArgs = ItemEventArgs.GetReusableInstance();

            eventArgs.EventType = ItemEventTypes.Remove;
            eventArgs.MotionEnabled = motionEnabled;
            eventArgs.param[0] = groupIndex;
            eventArgs.param[1] = itemIndex;
            eventArgs.param[2] = count;
            // Slot 3 repeats MotionEnabled as 0 or 1.
            eventArgs.param[3] = Convert.ToInt32(motionEnabled);

            OnItemEvent(this, eventArgs);
        }

        /// <summary>
        /// Notifies that data has been changed.
        /// </summary>
        /// <param name="groupIndex">The group index.</param>
        /// <param name="itemIndex">The item index. -1, if groupIndex represents group title.</param>
        /// <param name="count">The total count of the group.</param>
        /// <since_tizen> 9 </since_tizen>
        public void NotifyDataChanged(int groupIndex, int itemIndex, int count = 1)
        {
            ItemEventArgs eventArgs = ItemEventArgs.GetReusableInstance();

            eventArgs.EventType = ItemEventTypes.Change;
            eventArgs.param[0] = groupIndex;
            eventArgs.param[1] = itemIndex;
            eventArgs.param[2] = count;

            OnItemEvent(this, eventArgs);
        }

        /// <summary>
        /// Notifies that data has been reset.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        public void NotifyDataReset()
        {
            ItemEventArgs eventArgs = ItemEventArgs.GetReusableInstance();

            eventArgs.EventType = ItemEventTypes.Reset;
            // Slot 0 is the recycle flag. This overload always sends 0, so recycling is disabled.
            eventArgs.param[0] = Convert.ToInt32(false);

            OnItemEvent(this, eventArgs);
        }

        /// <summary>
        /// Notifies that data has been reset.
        /// </summary>
        /// <param name="recycleEnabled">Whether recycle is enabled.</param>
        /// <since_tizen> 9 </since_tizen>
        public void NotifyDataReset(bool recycleEnabled)
        {
            ItemEventArgs eventArgs = ItemEventArgs.GetReusableInstance();

            eventArgs.EventType = ItemEventTypes.Reset;
            eventArgs.param[0] = Convert.ToInt32(recycleEnabled);

            OnItemEvent(this, eventArgs);
        }

        /// <summary>
        /// Notifies that data has been reset with target.
        /// </summary>
        /// <param name="groupIndex">The group index.</param>
        /// <param name="itemIndex">The item index. -1, if groupIndex represents group title.</param>
        /// <since_tizen> 9 </since_tizen>
        public void NotifyDataReset(int groupIndex, int itemIndex)
        {
            ItemEventArgs eventArgs = ItemEventArgs.GetReusableInstance();

            eventArgs.EventType = ItemEventTypes.ResetTo;
            eventArgs.param[0] = groupIndex;
            eventArgs.param[1] = itemIndex;

            OnItemEvent(this, eventArgs);
        }

        /// <summary>
        /// Notifies that data has been title changed.
        /// </summary>
        /// <param name="groupIndex">The group index.</param>
        /// <since_tizen> 9 </since_tizen>
        public void NotifyTitleChanged(int groupIndex)
        {
            ItemEventArgs eventArgs = ItemEventArgs.GetReusableInstance();

            eventArgs.EventType = ItemEventTypes.TitleChange;
            eventArgs.param[0] = groupIndex;

            OnItemEvent(this, eventArgs);
        }

        /// <summary>
        /// Notifies that data has been group added at last.
        /// </summary>
        /// <param name="count">The total count of the group.</param>
        /// <since_tizen> 9 </since_tizen>
        public void NotifyGroupAdded(int count = 1)
        {
            ItemEventArgs eventArgs = ItemEventArgs.GetReusableInstance();
            eventArgs.EventType = ItemEventTypes.InsertGroup;
            // Uses the group count that includes the new groups and points at the first added group.
            // With no groups it falls back to index 0.
            int groupIndex = GetGroupCount() - count;
            eventArgs.param[0] = groupIndex > 0 ? groupIndex : 0;
            eventArgs.param[1] = count;
            OnItemEvent(this, eventArgs);
        }

        /// <summary>
        /// Notifies that data has been group created at position.
        /// </summary>
        /// <param name="groupIndex">The group index.</param>
        /// <param name="count">The total count of the group.</param>
        /// <since_tizen> 9 </since_tizen>
        public void NotifyGroupInserted(int groupIndex, int count = 1)
        {
            ItemEventArgs eventArgs = ItemEventArgs.GetReusableInstance();

            eventArgs.EventType = ItemEventTypes.InsertGroup;
            eventArgs.param[0] = groupIndex;
            eventArgs.param[1] = count;
            OnItemEvent(this, eventArgs);
        }

        /// <summary>
        /// Notifies that data has been title list title changed.
        /// </summary>
        /// <since_tizen> 12 </since_tizen>
        public void NotifyListTitleChanged()
        {
            ItemEventArgs eventArgs = ItemEventArgs.GetReusableInstance();

            eventArgs.EventType = ItemEventTypes.ListTitleChange;

            OnItemEvent(this, eventArgs);
        }

        /// <summary>
        /// Notifies that data has been group removed.
        /// </summary>
        /// <param name="groupIndex">The group index.</param>
        /// <param name="count">The total count of the group.</param>
        /// <since_tizen> 9 </since_tizen>
        public void NotifyGroupRemoved(int groupIndex, int count = 1)
        {
            ItemEventArgs eventArgs = ItemEventArgs.GetReusableInstance();

            eventArgs.EventType = ItemEventTypes.RemoveGroup;
            eventArgs.param[0] = groupIndex;
            eventArgs.param[1] = count;

            OnItemEvent(this, eventArgs);
        }

        /// <summary>
        /// Called when the size of an item changes by index.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        public global::System.Action<int, int, int> NotifyItemSizeChangedByIndex = null;

        /// <summary>
        /// Notifies that flags is changed
        /// </summary>
        /// <param name="groupIndex">The group index.</param>
        /// <param name="itemIndex">The item index. -1, if groupIndex represents group title.</param>
        /// <param name="count">The total count of the group.</param>
        /// <since_tizen> 13 </since_tizen>
        internal global::System.Action<int, int, int> ItemFlagsChanged { get; set; }

        /// <summary>
        /// Notifies that flags is changed
        /// </summary>
        /// <param name="groupIndex">The group index.</param>
        /// <since_tizen> 13 </since_tizen>
        public void NotifyItemFlagsChanged(int groupIndex, int itemIndex, int count = 1)
        {
            // Only -1 and non-positive counts are rejected. Other negative or too-large indexes
            // pass through to ItemFlagsChanged.
            if (itemIndex == -1 || groupIndex == -1 || count <= 0)
            {
                throw new ArgumentOutOfRangeException();
            }
            ItemFlagsChanged?.Invoke(groupIndex, itemIndex, count);
        }


        /// <summary>
        /// Notifies that flags is changed
        /// </summary>
        /// <param name="groupIndex">The group index.</param>
        /// <since_tizen> 13 </since_tizen>
        public void NotifyItemFlagsChanged(int groupIndex)
        {
            if (groupIndex == -1)
            {
                throw new ArgumentOutOfRangeException();
            }
            // Covers every item of the group, starting at index 0.
            ItemFlagsChanged?.Invoke(groupIndex, 0, GetItemCount(groupIndex));
        }

        /// <summary>
        /// Called when the item component is changed
        /// </summary>
        /// <since_tizen> 13 </since_tizen>
        public global::System.Action<Component> SizeChanged = null;

        public virtual void TC_API(string type, params int[] param)
        {
        }

        private void OnItemEvent(object sender, ItemEventArgs e)
        {
            itemEventHandlers?.Invoke(sender, e);
        }

        internal enum ItemEventTypes
        {
            Insert,
            Remove,
            Move,
            Change,
            Reset,
            TitleChange,
            InsertGroup,
            RemoveGroup,
            ResetTo,
            ListTitleChange
        }

        internal class ItemEventArgs : EventArgs
        {
            public ItemEventTypes EventType { get; set; }
            internal bool MotionEnabled { get; set; } = false;
            private static ItemEventArgs reusableInstance = new ItemEventArgs();

            public ItemEventArgs() { }

            /// <summary>
            /// Every Notify* call returns this single shared instance with its fields reset.
            /// Handlers must read the data synchronously and must not keep it, and notifications
            /// must not overlap across threads.
            /// </summary>
            internal static ItemEventArgs GetReusableInstance()
            {
                if (reusableInstance == null)
                {
                    reusableInstance = new ItemEventArgs();
                }
                // All four slots are reset so a short event never carries values left over from a
                // previous one.
                reusableInstance.param[0] = reusableInstance.param[1] = reusableInstance.param[2] = reusableInstance.param[3] = 0;
                reusableInstance.EventType = ItemEventTypes.Insert;
                reusableInstance.MotionEnabled = false;
                return reusableInstance;
            }

            public int[] param = new int[4];
        }

        // for internal components seesaw, scroller, nlist, nlisttax.
        // these functions should not be exposed to the public API level.
        /// <summary>
        /// ListInformation
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        public ListInfomation ListInfo { get; } = new();

        internal uint ID = 0;

        internal int createItemCount = 0;
        private int createTitleCount = 0;

        /// <summary>
        /// Counts live title views for the debug log before delegating to the subclass.
        /// </summary>
        internal ComponentBase OnCreateGroupTitleComponent(string titleType)
        {
            createTitleCount++;
            FluxExLogger.DebugP("[%d1]  type:%s1, count%d2", ID, createTitleCount, 9999999, 9999999, 9999999, titleType);
            return OnCreateGroupTitle(titleType);
        }

        internal void OnDestroyGroupTitleComponent(ComponentBase titleView)
        {
            // Only Component instances count. Other ComponentBase types are ignored, so the create
            // and destroy counts can drift.
            Component casted = titleView as Component;
            if (casted is not null)
            {
                createTitleCount--;
                FluxExLogger.DebugP("[%d1] type:%s1, count%d2", ID, createTitleCount, 9999999, 9999999, 9999999, titleView?.GetType()?.Name);
                OnDestroyGroupTitle(casted);
            }
        }

        internal virtual ComponentBase OnCreateItemComponent(string viewType)
        {
            createItemCount++;
            FluxExLogger.DebugP("[%d1]  type:%s1, count%d2", ID, createItemCount, 9999999, 9999999, 9999999, viewType);
            return OnCreateItemView(viewType);
        }

        internal virtual void OnDestroyItemComponent(ComponentBase itemView)
        {
            Component casted = itemView as Component;

            if (casted is not null)
            {
                createItemCount--;
                FluxExLogger.DebugP("[%d1] type:%s1, count%d2", ID, createItemCount, 9999999, 9999999, 9999999, itemView?.GetType()?.Name);
                OnDestroyItemView(casted);
            }
        }

        internal virtual void OnBindItemComponent(ComponentBase itemView, int groupIndex, int itemIndex)
        {
            Component casted = itemView as Component;
            if (casted is not null)
            {
                OnBindItemView(casted, groupIndex, itemIndex);
                // With fixed focus, items that use default pointing are taken out of tap focus.
                if (this.ListInfo.FixedFocus && casted.PointingBehavior == PointingBehaviorMode.DEFAULT)
                {
                    casted.FocusableInTapEnabled = false;
                }
                // Gesture detection is attached on every bind and detached on unbind, so recycled
                // views never keep a stale detector.
                nListTouchGestureDetector.Attach(casted);
            }
            
        }
        
        internal virtual void OnUnBindComponent(string itemViewType, ComponentBase itemView)
        {
            Component casted = itemView as Component;
            if (casted is not null)
            {
                OnUnBindItemView(itemViewType, casted);
                nListTouchGestureDetector.Detach(casted);
                // Hover is cleared so a recycled view does not show hover state when it is bound
                // to another item.
                casted.Hovered = false;
            }
        }

        /// <summary>
        /// A view that is not a Component reports that no update was made.
        /// </summary>
        internal virtual bool OnUpdateItemComponent(ComponentBase itemView, int groupIndex, int itemIndex)
        {
            Component casted = itemView as Component;
            if (casted is not null)
            {
                return OnUpdateItemView(casted, groupIndex, itemIndex);
            }
            return false;
        }

        internal NListTouchGestureDetector nListTouchGestureDetector = new NListTouchGestureDetector();

        /// <summary>
        /// Provides set of information about list and grid.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        public class ListInfomation
        {
            /// <summary>
            /// list move duration time(ms)
            /// </summary>
            public int MoveDurationTime = 1000;
            /// <summary>
            /// NList has fixed focus
            /// </summary>
            public bool FixedFocus = true;
            /// <summary>
            /// Indicates the group index when the NList is initialized first.
            /// </summary>
            public int InitGroupIndex = 0;
            /// <summary>
            /// Indicates the item index when the NList is initialized first.
            /// </summary>
            public int InitItemIndex = 0;
            /// <summary>
            /// Whether is push_back boundary enabled
            /// </summary>
            public bool PushBackEnabled = false;
            /// <summary>
            /// whether use local recycler or not.
            /// if true, NList's recycle pool is initialized as LocalRecycler.
            /// else, NList's recyle pool is initialized as FluxComponentRecycler
            /// default is true.
            /// </summary>
            public bool UseLocalRecycler = true;
            /// <summary>
            /// Specify local recycler's component cache size.
            /// </summary>
            public int LocalRecyclerCacheSize = 5;
            /// <summary>
            /// Whether NList update is needed
            /// </summary>
            public bool NeedUpdate { get; set; } = false;
            /// <summary>
            /// Specify wheter item exception handling is enabled.
            /// If this value is true, the binding process is performed asynchronously,  and when an exception occurs, the entire process is aborted and later handled.
            /// If this value is false, the binding process is performed synchronously, and the entire process is delayed until the exception is processed.
            /// default is False.
            /// </summary>
            [EditorBrowsable(EditorBrowsableState.Never)]
            public bool EnableAsynchronousBinding { get; set; } = false;
        }
    }
}
