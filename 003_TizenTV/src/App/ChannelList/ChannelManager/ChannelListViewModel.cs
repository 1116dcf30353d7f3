using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.App.ChannelList.Common;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.App.ChannelList.ChannelManager
{
    /// <summary>An observable list of channels whose change notification can be held back during a bulk update.</summary>
    public class ChannelObservableCollection<T> : ObservableCollection<T>
    {
        public bool NotifyEnabled { get; set; } = true;

        public void AddRange(IEnumerable<T> items, bool notify = true)
        {
            foreach (var item in items)
            {
                Items.Add(item);
            }
            if (notify)
            {
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }

        /// <summary>Exchanges the items at these two places.</summary>
        public void Swap(int first, int second)
        {
            if (first == second)
            {
                return;
            }
            T item = Items[first];
            Items[first] = Items[second];
            Items[second] = item;
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (NotifyEnabled)
            {
                base.OnCollectionChanged(e);
            }
        }
    }

    /// <summary>
    /// The channels of the previewed category in the channel manager: loads them from the category cache, shows them
    /// in the channel list view (one tile per channel: number, name, check mark), keeps the checked ones (OK toggles),
    /// moves the focus and sends the focus and selection events the app and the button handlers act on.
    /// </summary>
    public class ChannelListViewModel
    {
        private ListBase channelListView;
        private readonly ChannelItemBridge bridge;
        private bool eventsMuted;
        private bool dragAndDropMode;
        private bool moveEnabled;
        private int moveFirst, moveLast;
        private bool channelItemVisible = true;
        private bool lastFocusedSelectAll;
        private TextBox selectedCount;

        public ChannelListViewModel(CLViewType viewType)
        {
            bridge = new ChannelItemBridge(this);
        }

        public ChannelObservableCollection<ChannelItemData> ChannelItems { get; } = new ChannelObservableCollection<ChannelItemData>();

        /// <summary>Indices (in ChannelItems) of the checked channels.</summary>
        public SortedSet<int> CheckedItems { get; } = new SortedSet<int>();

        public Category PreviewCategory { get; private set; }

        /// <summary>Channels added to a favourite list by the last add (spoken by the buttons).</summary>
        public int AddedChannelsCount { get; set; }

        public void Dispose()
        {
            MuteEvents();
            channelListView = null;
        }

        public void SetCallbacks(ParentOnOffStringHandler floatingChannelNumber, ParentOnOffHandler selectedIconOnOff, ParentOnOffMainIconShadow mainIconShadow)
        {
        }

        /// <summary>Shows the channels in the main layout's list, and their checked count in its "Selected" text.</summary>
        public void BindLayout(LayoutManager layoutManager)
        {
            selectedCount = layoutManager.MainLayout.RootLayout._componentC_TextBoxSingleLine_01_783B55DF;
            BindList(layoutManager.MainLayout.ChannelList);
        }

        /// <summary>Shows the channels in this list view (the main list, or a popup's).</summary>
        public void BindList(ListBase list)
        {
            MuteEvents();
            channelListView = list;
            channelListView.SetBridge(bridge);
            UnmuteEvents();
            ApplyToView();
        }

        public void MuteEvents()
        {
            if (channelListView != null && !eventsMuted)
            {
                channelListView.ItemClickEvent -= OnItemClicked;
                channelListView.ListEvent -= OnListEvent;
                EventManager.Instance.UnregisterEvent(Event.CHANNEL_LIST_UI_UPDATE, OnUIUpdate, null);
            }
            eventsMuted = true;
        }

        public void UnmuteEvents()
        {
            if (channelListView != null && eventsMuted)
            {
                channelListView.ItemClickEvent += OnItemClicked;
                channelListView.ListEvent += OnListEvent;
                EventManager.Instance.RegisterEvent(Event.CHANNEL_LIST_UI_UPDATE, OnUIUpdate, null);
                eventsMuted = false;
            }
        }

        /// <summary>A channel's shown data changed (e.g. its name): the tiles show it again.</summary>
        private void OnUIUpdate(object eventData, object userData) => bridge.Refresh();

        public void ChannelItemIsVisible(object eventData, object userData) => channelItemVisible = true;

        public void ChannelItemIsNotVisible(object eventData, object userData) => channelItemVisible = false;

        public void StartLoadingChannels()
        {
            lock (ChannelItems)
            {
                if (PreviewCategory == null)
                {
                    PreviewCategory = CategoryCache.CurrentCategory;
                }
            }
        }

        public int ItemCount() => ChannelItems.Count;

        public void Invalidate()
        {
            ChannelCache.Invalidate();
            CategoryCache.Invalidate();
        }

        public void Invalidate(List<ulong> serviceIds)
        {
            ChannelCache.Invalidate(serviceIds);
            CategoryCache.Invalidate();
        }

        /// <summary>Loads the channels of the previewed category; returns their count.</summary>
        public int LoadChannels(bool notifyCollectionChanged = false)
        {
            if (PreviewCategory == null)
            {
                PreviewCategory = CategoryCache.CurrentCategory;
            }
            List<ChannelItemData> channels;
            try
            {
                channels = ChannelCache.GetChannelItemData(CategoryCache.GetServices(PreviewCategory));
            }
            catch (ChannelCache.NoChannelFound e)
            {
                Logger.Error(e.Message);
                channels = new List<ChannelItemData>();
            }
            Fill(channels);
            if (notifyCollectionChanged)
            {
                SendSelectionChanged();
            }
            // The buttons follow the category whose channels are shown (ButtonManager).
            EventManager.Instance.SendEvent(Event.ChannelListReloaded, PreviewCategory);
            return ChannelItems.Count;
        }

        private void Fill(List<ChannelItemData> channels)
        {
            ChannelItems.NotifyEnabled = false;
            ChannelItems.Clear();
            ChannelItems.NotifyEnabled = true;
            ChannelItems.AddRange(channels);
            CheckedItems.Clear();
            foreach (var item in ChannelItems)
            {
                item.IsChecked = false;
            }
            ApplyToView();
            EventManager.Instance.SendEvent(ChannelItems.Count == 0 ? Event.SHOW_NO_CHANNELS : Event.HIDE_NO_CHANNELS, null);
        }

        private void ApplyToView()
        {
            if (channelListView != null)
            {
                channelListView.ItemsSource = ChannelItems.ToList();
            }
            ShowSelectedCount();
        }

        private void ShowSelectedCount()
        {
            if (selectedCount != null)
            {
                selectedCount.Text = $"Selected : {CheckedItems.Count}/{ChannelItems.Count}";
            }
        }

        /// <summary>Shows only these channels (search result); returns the first of them.</summary>
        public ChannelItemData FilterChannelList(List<ChannelItemData> channels)
        {
            Fill(channels ?? new List<ChannelItemData>());
            SendSelectionChanged();
            return ChannelItems.FirstOrDefault();
        }

        /// <summary>The chosen category (Right or OK on a category): its channels are shown and focus moves to them.</summary>
        public void SetCategory(Category category)
        {
            SetPreviewCategory(category, true);
            if (ChannelItems.Count > 0)
            {
                SetFocusOnChannelList();
            }
        }

        public void SetPreviewCategory(Category category, bool reload = true)
        {
            PreviewCategory = category;
            if (reload)
            {
                LoadChannels(true);
            }
        }

        public int GetIndexByServiceId(ulong serviceId)
        {
            for (int i = 0; i < ChannelItems.Count; i++)
            {
                if (ChannelItems[i].ServiceId == serviceId)
                {
                    return i;
                }
            }
            return -1;
        }

        public int GetChannelListFocusedItemIndex()
        {
            if (channelListView == null)
            {
                return -1;
            }
            channelListView.GetFocusedItemIndex(out int group, out int item);
            return group == -1 ? -1 : item;
        }

        /// <summary>Index of the focused channel, else of the current channel, else 0.</summary>
        public int GetSelectedItemIndex()
        {
            int index = GetChannelListFocusedItemIndex();
            if (index < 0)
            {
                index = GetIndexByServiceId(TVSUtil.GetCurrentServiceId());
            }
            return index < 0 ? 0 : index;
        }

        public bool IsLastFocusedSelectAll() => lastFocusedSelectAll;

        public void RemoveFocusedSelectAll() => lastFocusedSelectAll = false;

        public void SetFocusOnSelectAll()
        {
            lastFocusedSelectAll = true;
            SetFocusOnChannelList();
        }

        public void SetFocusOnChannelList()
        {
            int index = GetChannelListFocusedItemIndex();
            SetFocusOnChannelListItemByIndex(index < 0 ? GetSelectedItemIndex() : index);
        }

        public ChannelItemData SetFocusOnChannelListItemByIndex(int index)
        {
            if (index < 0 || index >= ChannelItems.Count)
            {
                return null;
            }
            channelListView?.SetFocusTo(index);
            return ChannelItems[index];
        }

        /// <summary>Focuses the current channel; returns its index, -1 when it is not in the list.</summary>
        public int SetFocusToCurrentChannel()
        {
            int index = GetIndexByServiceId(TVSUtil.GetCurrentServiceId());
            if (index >= 0)
            {
                SetFocusOnChannelListItemByIndex(index);
            }
            else if (ChannelItems.Count > 0)
            {
                SetFocusOnChannelListItemByIndex(0);
            }
            return index;
        }

        /// <summary>Focuses this service; gives the numbers of its neighbours ("" at an end).</summary>
        public ChannelItemData SetFocusToServiceId(ulong serviceId, out string previousNumber, out string nextNumber)
        {
            int index = GetIndexByServiceId(serviceId);
            previousNumber = index > 0 ? ChannelItems[index - 1].ChannelNumber : string.Empty;
            nextNumber = index >= 0 && index + 1 < ChannelItems.Count ? ChannelItems[index + 1].ChannelNumber : string.Empty;
            return SetFocusOnChannelListItemByIndex(index);
        }

        /// <summary>Marks this channel as the current one (selected) and the others as not.</summary>
        public void SetSelected(ChannelItemData channelItemData)
        {
            foreach (var item in ChannelItems)
            {
                item.IsSelected = channelItemData != null && item.ServiceId == channelItemData.ServiceId;
            }
            bridge.Refresh();
        }

        public void UpdateSelected()
        {
            ulong current = TVSUtil.GetCurrentServiceId();
            foreach (var item in ChannelItems)
            {
                item.IsSelected = item.ServiceId == current;
            }
            bridge.Refresh();
        }

        public void SetDragAndDropMode(bool enabled) => dragAndDropMode = enabled;

        /// <summary>Lets the channels from first to last be moved (change number/order mode).</summary>
        public void EnableMoveChannel(int first, int last)
        {
            moveEnabled = true;
            moveFirst = first;
            moveLast = last;
            SetFocusOnChannelListItemByIndex(first);
        }

        public void DisableEditMode()
        {
            moveEnabled = false;
            dragAndDropMode = false;
            ApplyToView();
        }

        /// <summary>Puts the list back as it was before a move and checks the items again.</summary>
        public void RearangeChannelList(SortedSet<int> checkedItems, List<ChannelItemData> channelsBeforeMove)
        {
            ChannelItems.NotifyEnabled = false;
            ChannelItems.Clear();
            ChannelItems.NotifyEnabled = true;
            ChannelItems.AddRange(channelsBeforeMove);
            CheckedItems.Clear();
            foreach (int index in checkedItems)
            {
                if (index < ChannelItems.Count)
                {
                    CheckedItems.Add(index);
                    ChannelItems[index].IsChecked = true;
                }
            }
            ApplyToView();
            SendSelectionChanged();
        }

        /// <summary>In edit mode: the moved channel (the focused one) takes this major number.</summary>
        public void MoveChannelNumber(ushort major)
        {
            int index = GetChannelListFocusedItemIndex();
            if (!moveEnabled || index < moveFirst || index > moveLast)
            {
                return;
            }
            ChannelItems[index].Major = major;
            bridge.Refresh();
            EventManager.Instance.SendEvent(Event.FOCUSED_CHANNEL_CHANGED, ChannelItems[index]);
        }

        private void OnItemClicked(object sender, ListBase.ItemClickEventArgs e)
        {
            int index = e.ItemIndex;
            if (index < 0 || index >= ChannelItems.Count)
            {
                return;
            }
            if (moveEnabled)
            {
                // In change number/order mode OK puts the moved channels at the focused place.
                EventManager.Instance.SendEvent(Event.MoveConfirmed, index);
                return;
            }
            var item = ChannelItems[index];
            if (!CheckedItems.Remove(index))
            {
                CheckedItems.Add(index);
            }
            item.IsChecked = CheckedItems.Contains(index);
            bridge.Refresh();
            if (!channelItemVisible)
            {
                return;
            }
            SendSelectionChanged();
        }

        private void OnListEvent(object sender, ListBase.ListEventArgs e)
        {
            if (e.EventType == ListBase.ListEventType.FocusChanged)
            {
                int index = e.param[3];
                lastFocusedSelectAll = false;
                if (moveEnabled)
                {
                    MoveGroupTo(index);
                }
                if (index >= 0 && index < ChannelItems.Count)
                {
                    EventManager.Instance.SendEvent(Event.FOCUSED_CHANNEL_CHANGED, ChannelItems[index]);
                }
            }
            else if (e.EventType == ListBase.ListEventType.FocusLeft)
            {
                EventManager.Instance.SendEvent(Event.CHANNEL_LIST_LOST_FOCUS, null);
            }
        }

        /// <summary>In change number/order mode the moved channels (their group tile) follow the focus.</summary>
        private void MoveGroupTo(int index)
        {
            int groupIndex = ChannelItems.ToList().FindIndex(item => item is ChannelGroupItem);
            if (groupIndex < 0 || index < 0 || index >= ChannelItems.Count || groupIndex == index)
            {
                return;
            }
            var group = ChannelItems[groupIndex];
            ChannelItems.RemoveAt(groupIndex);
            ChannelItems.Insert(index, group);
            ApplyToView();
            channelListView?.SetFocusTo(index);
        }

        private void SendSelectionChanged()
        {
            ShowSelectedCount();
            EventManager.Instance.SendEvent(Event.CHANNEL_LIST_SELECTION_CHANGED, (CheckedItems, ChannelItems));
        }

        /// <summary>One tile per channel: the number and name, a check mark when checked, a mark on the current channel.</summary>
        private class ChannelItemBridge : Bridge
        {
            private readonly List<(Component view, ChannelItemData item)> views = new List<(Component, ChannelItemData)>();

            public ChannelItemBridge(ChannelListViewModel model)
            {
            }

            public override Component OnCreateItemView(string viewType) => new TextTileSingleLine("C_TextTileSingleLine_01");

            public override void OnBindItemView(Component itemView, object data, int groupIndex, int itemIndex)
            {
                if (data is ChannelItemData item)
                {
                    itemView.Name = "ChannelItem";
                    itemView.Add(new TextLabel { Name = "Text" });
                    itemView.Add(new TextLabel { Name = "Check" });
                    while (views.Count <= itemIndex)
                    {
                        views.Add((null, null));
                    }
                    views[itemIndex] = (itemView, item);
                    Bind(itemView, item);
                }
            }

            public void Refresh()
            {
                foreach (var (view, item) in views)
                {
                    if (view != null)
                    {
                        Bind(view, item);
                    }
                }
            }

            private void Bind(Component view, ChannelItemData item)
            {
                foreach (var child in view.Children)
                {
                    if (child is TextLabel label)
                    {
                        if (label.Name == "Text")
                        {
                            label.Text = $"{item.ChannelNumber} {item.ChannelName}" + (item.IsSelected ? " (current)" : "")
                                + (item.IsLocked ? " (locked)" : "");
                        }
                        else if (label.Name == "Check")
                        {
                            label.Text = item.IsChecked ? "[x]" : "[ ]";
                        }
                    }
                }
            }
        }
    }
}
