using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using Tizen.TV.FLUX;
using Tizen.TV.UIFW.UIConfig;
using Tizen.NUI.Binding;
using Tizen.TV.Application.Window;

namespace Tizen.TV.FLUX.Component.Extension
{
    ///<summary>
    /// Flux fills each item component of NItemView with Nuibinding's bindable object through the binding of this class. <br />
    ///</summary>
    public class NBindableBridge : NListBridge
    {
        private IList itemsSource;
        private DataTemplate itemTemplate;
        private IList titlesSource;
        private DataTemplate titleTemplate;

        internal DataTemplate ItemTemplate {
            get => itemTemplate;
            set => itemTemplate = value;
        }

        internal IList ItemsSource {
            get => itemsSource;
            set
            {
                // A null assignment is ignored, so the previous source and its subscriptions stay
                // in place.
                if (value != null) {
                    // Unsubscribing uses the grouped flag of the old source, so this must run
                    // before isGroupedData is recomputed below; reversing the order would leave
                    // handlers attached to the old collections.
                    if (isGroupedData) {
                        RemoveCollectionChangeEvent(itemsSource, OnGroupCollectionChanged);
                        for (int i = 0; i < itemsSource.Count; i++)
                        {
                            RemoveCollectionChangeEvent(itemsSource[i], OnItemCollectionChanged);
                        }
                    }
                    else
                    {
                        RemoveCollectionChangeEvent(itemsSource, OnItemCollectionChanged);
                    }

                    itemsSource = value;

                    // Grouping is read from the first generic argument of the list's runtime type,
                    // for example List<ObservableCollection<T>> counts as grouped. A non-generic
                    // list yields null here, IsAssignableFrom(null) is false, and the data is
                    // treated as flat.
                    Type itemType = value.GetType().GetGenericArguments().FirstOrDefault();
                    isGroupedData = typeof(IList).IsAssignableFrom(itemType);

                    if (isGroupedData)
                    {
                        AddCollectionChangeEvent(itemsSource, OnGroupCollectionChanged);
                        for (int i = 0; i < itemsSource.Count; i++)
                        {
                            // Each group gets its own handler subscription so item changes inside
                            // a group are reported; OnItemCollectionChanged finds the group by
                            // looking the sender up in itemsSource.
                            AddCollectionChangeEvent(itemsSource[i], OnItemCollectionChanged);
                        }
                    }
                    else
                    {
                        AddCollectionChangeEvent(itemsSource, OnItemCollectionChanged);
                    }

                    // The whole view is rebuilt because group and item counts may differ
                    // completely from the old source.
                    NotifyDataReset();
                }
            }
        }

        internal DataTemplate TitleTemplate {
            get => titleTemplate;
            set => titleTemplate = value;
        }

        internal IList TitlesSource {
            get => titlesSource;
            set => titlesSource = value;
        }

        internal UnitSize ItemUnitSize { get; set; } = null;

        internal int TitleUnitHeight { get; set; } = 0;

        internal Dictionary<string, object> GroupDividerPropertyMap { get; set; } = null;

        internal Dictionary<string, object> ItemDividerPropertyMap { get; set; } = null;

        /// <summary>
        /// NBindableBridgeadapter does not use the expected_width parameter to determine the width of the item in the list item view.<br />
        /// therefore nBindableBridgeadapter does not support the MinorAlignment.SAME_TO_PEER function.<br />
        /// Use ItemUnitSize.Width to specify the width of the item.<br />
        /// Do not override this function, unless you do something different from the default behavior recommended by nBindableBridgeadapter.<br />
        ///</summary>
        public override int GetExpectedWidth(int groupIndex, int itemIndex)
        {
            return 0;
        }

        /// <summary>
        /// Returns the expected unit size of item in the list item view.<br />
        /// To add item unit size, set data through NItemView.ItemUnitSize.<br />
        /// Do not override unless you need a different mechanism to specify the size of the item.<br />
        ///</summary>
        public override UnitSize ExpectedItemUnitSize(int groupIndex, int itemIndex)
        {
            return ItemUnitSize;
        }

        /// <summary>
        /// Determines the number of groups in the source data.<br />
        /// Do not override unless you need a different mechanism to specify the number of groups.
        ///</summary>
        public override int GetGroupCount()
        {
            // An empty or unset source reports no groups, which makes every group and item index
            // invalid through IsValidGroupIndex and IsValidItemIndex.
            if ((itemsSource == null) || (itemsSource.Count == 0))
            {
                return 0;
            }
            else if (isGroupedData)
            {
                return itemsSource.Count;
            }
            else
            {
                // Flat data is shown as a single group at index 0.
                return 1;
            }
        }

        /// <summary>
        /// Determines the number of items in a given group. <br />
        /// Do not override unless you need a different mechanism to specify the number of items.
        ///</summary>
        public override int GetItemCount(int groupIndex)
        {
            if (!IsValidGroupIndex(groupIndex))
            {
                return 0;
            }
            else if (isGroupedData)
            {
                // Each group entry is expected to be an IList; an entry that is not one throws
                // InvalidCastException here.
                return ((IList)itemsSource[groupIndex]).Count;
            }
            else
            {
                return itemsSource.Count;
            }
        }

        /// <summary>
        /// Creates a new component to be shown in the list item view. <br />
        /// ItemTemplate, which is a Component, is set as the binding data. <br />
        /// Resets the binding data when the component is released. <br />
        /// Do not override unless you want to use other mechanisms instead of binding to create the component of item.
        ///</summary>
        public override Component OnCreateItemView(string viewType)
        {
            // With a selector, the view type string is passed as the item argument, so the
            // selector chooses by view type rather than by the bound data object.
            if (itemTemplate is DataTemplateSelector dataTemplateSelector)
            {
                var dataTemplate = dataTemplateSelector.SelectTemplate(viewType, null);
                if (dataTemplate == null)
                {
                    throw new InvalidOperationException("DataTemplateSelector.SelectTemplate must not return null");
                }
#pragma warning disable CS0618
                return dataTemplate.CreateContent() as Component;
#pragma warning restore CS0618
            }
            else
            {
#pragma warning disable CS0618
                // Returns null when no template is set or the content is not a Component.
                return itemTemplate?.CreateContent() as Component;
#pragma warning restore CS0618
            }
        }

        /// <summary>
        /// Called when the item style is changed by flux. If you need to release the component to create the component of item, you can override this function.<br />
        /// By default, the binding context of the component is released and disposed.<br />
        /// By overriding this function, custom method of determining the item style type should be added to GetItemViewType()<br />
        ///</summary>
        public override void OnDestroyItemView(Component itemView)
        {
            if (itemView != null)
            {
                // The binding context is cleared before disposal so the disposed view no longer
                // refers to the data object.
                itemView.BindingContext = null;
                itemView.Dispose();
            }
        }

        /// <summary>
        /// Called when the data to be displayed by the component is changed by flux due to scroll operation, etc. <br />
        /// The data of the current item view is changed by setting the BindingContext of Component item component of item view. <br />
        /// You can override and replace it to suit your application's logic.
        ///</summary>
        public override void OnBindItemView(Component itemView, int groupIndex, int itemIndex)
        {
            // Out-of-range indexes leave the view unchanged rather than throwing.
            if ((itemView == null) || !IsValidItemIndex(groupIndex, itemIndex))
            {
                return;
            }

            if (isGroupedData)
            {
                IList childrenSource = (IList)itemsSource[groupIndex];
                itemView.BindingContext = childrenSource[itemIndex];
            }
            else
            {
                itemView.BindingContext = itemsSource[itemIndex];
            }

            // Layout is updated after the new binding context is applied so that SizeChanged
            // listeners see the size produced by the new data.
            itemView.UpdateLayout();
            SizeChanged?.Invoke(itemView);
        }

        public override void OnUnBindItemView(string itemViewType, Component itemView)
        {
            itemView.BindingContext = null;
        }

        public override int ExpectedTitleUnitHeight(int groupIndex)
        {
            return TitleUnitHeight;
        }
        public override Component OnCreateGroupTitle(string titleType)
        {
            if (titleTemplate != null)
            {
#pragma warning disable CS0618
                return titleTemplate?.CreateContent() as Component;
#pragma warning restore CS0618
            } 
            else {
                return null;
            }
        }
        public override void OnBindGroupTitle(Component titleView, int groupIndex)
        {
            // A title is bound only when titlesSource has an entry at this group index; otherwise
            // the title view keeps its previous context.
            if (!((titlesSource != null) && (groupIndex >= 0) && (groupIndex < titlesSource.Count)))
            {
                return;
            }
            titleView.BindingContext = titlesSource[groupIndex];
        }

        public override void GetGroupDividerProperty(int groupIndex, Dictionary<string, object> propertyMap)
        {
            if (GroupDividerPropertyMap != null)
            {
                foreach (KeyValuePair<string, object> pair in GroupDividerPropertyMap)
                {
                    // Dictionary.Add throws if the caller's map already holds one of these keys.
                    propertyMap.Add(pair.Key, pair.Value);
                }
            }
        }

        /// <summary>
        /// ItemDividerPropertyMap is not applied here, so item dividers receive no properties from
        /// this class.
        /// </summary>
        public override void GetItemDividerProperty(int groupIndex, int itemIndex, Dictionary<string, object> propertyMap)
        {
            return;
        }
        protected object GetItemSourceAt(int groupIndex, int itemIndex)
        {
            if (!IsValidItemIndex(groupIndex, itemIndex))
            {
                return null;
            }
            else if (isGroupedData)
            {
                IList childrenSource = (IList)itemsSource[groupIndex];
                return childrenSource[itemIndex];
            }
            else
            {
                return itemsSource[itemIndex];
            }
        }
        private bool IsValidGroupIndex(int groupIndex)
        {
            // The group count is recomputed on every check, so validity always follows the current
            // state of itemsSource.
            if ((groupIndex >= 0) && (groupIndex < GetGroupCount()))
            {
                return true;
            }
            return false;
        }
        private bool IsValidItemIndex(int groupIndex, int itemIndex)
        {
            if ((itemIndex >= 0) && (itemIndex < GetItemCount(groupIndex)))
            {
                return true;
            }
            return false;
        }
        private bool isGroupedData = false;
        private void AddCollectionChangeEvent(object collection, NotifyCollectionChangedEventHandler eventHandler)
        {
            // Collections that do not raise change notifications are silently skipped, and the
            // list then only refreshes on a full reset.
            if (collection is INotifyCollectionChanged NotifyCollectionChange)
            {
                NotifyCollectionChange.CollectionChanged += eventHandler;
            }
        }

        private void RemoveCollectionChangeEvent(object collection, NotifyCollectionChangedEventHandler eventHandler)
        {
            if (collection is INotifyCollectionChanged NotifyCollectionChange)
            {
                NotifyCollectionChange.CollectionChanged -= eventHandler;
            }
        }

        private void OnGroupCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            FluxLogger.InfoP("Action: %s1 OldStartingIndex: %d1 e.OldItems.Count:%d2 NewStartingIndex: %d3 e.NewItems.Count:%d4",
                e.OldStartingIndex, e.OldItems?.Count ?? 0, e.NewStartingIndex, e.NewItems?.Count ?? 0, 9999999, FluxLogger.EnumToString(e.Action));
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // Each added group is subscribed so later changes to its items are reported.
                    if (e.NewItems != null)
                    {
                        for (int i = 0; i < e.NewItems.Count; i++)
                        {
                            AddCollectionChangeEvent(e.NewItems[i], OnItemCollectionChanged);
                        }
                        // Only the count is passed, not e.NewStartingIndex.
                        NotifyGroupAdded(e.NewItems.Count);
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    if (e.OldItems != null)
                    {
                        for (int i = 0; i < e.OldItems.Count; i++)
                        {
                            // Removed groups are unsubscribed so their later changes are no longer
                            // forwarded.
                            RemoveCollectionChangeEvent(e.OldItems[i], OnItemCollectionChanged);
                        }
                        NotifyGroupRemoved(e.OldStartingIndex, e.OldItems.Count);
                    }
                    break;
                case NotifyCollectionChangedAction.Replace:
                    // Replace is handled as a full reset after the replaced groups' subscriptions
                    // are updated. Move is not handled here, so group moves produce no notification.
                    if (e.OldItems != null)
                    {
                        for (int i = 0; i < e.OldItems.Count; i++)
                        {
                            RemoveCollectionChangeEvent(e.OldItems[i], OnItemCollectionChanged);
                        }
                    }
                    if (e.NewItems != null)
                    {
                        for (int i = 0; i < e.NewItems.Count; i++)
                        {
                            AddCollectionChangeEvent(e.NewItems[i], OnItemCollectionChanged);
                        }
                    }
                    NotifyDataReset();
                    break;
                case NotifyCollectionChangedAction.Reset:
                    NotifyDataReset();
                    break;
            }
        }

        private void OnItemCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            int groupIndex;
            if (isGroupedData)
            {
                // IndexOf uses the list's equality comparison, so if two groups compare equal, the
                // first match's index is used. A sender that is not found gives -1.
                groupIndex = itemsSource.IndexOf(sender);
            } else
            {
                groupIndex = 0;
            }

            FluxLogger.InfoP("groupIndex: %d1 Action: %s1  OldStartingIndex: %d2 e.OldItems.Count:%d3 NewStartingIndex: %d4 e.NewItems.Count:%d5",
                groupIndex, e.OldStartingIndex, e.OldItems?.Count ?? 0, e.NewStartingIndex, e.NewItems?.Count ?? 0, FluxLogger.EnumToString(e.Action));
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // The final two false flags passed to NotifyDataInserted and the false passed
                    // to NotifyDataRemoved below keep whatever defaults those methods define.
                    NotifyDataInserted(groupIndex, e.NewStartingIndex, e.NewItems?.Count ?? 0, false, false);
                    break;
                case NotifyCollectionChangedAction.Move:
                    // Only the indexes are passed, so a move is reported as a single item even if
                    // the event carried several items.
                    NotifyDataMoved(groupIndex, e.OldStartingIndex, e.NewStartingIndex);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    NotifyDataRemoved(groupIndex, e.OldStartingIndex, e.OldItems?.Count ?? 0, false);
                    break;
                case NotifyCollectionChangedAction.Replace:
                    NotifyDataChanged(groupIndex, e.NewStartingIndex, e.NewItems?.Count ?? 0);
                    break;
                case NotifyCollectionChangedAction.Reset:
                    NotifyDataReset();
                    break;
            }
        }
    }
}
