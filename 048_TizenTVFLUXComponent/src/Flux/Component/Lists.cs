// FLUX core (own code, namespace Tizen.TV.FLUX.Component): lists and tabs. A list keeps its item views by
// group and index in a row (ListH) or column (ListV); the arrow keys of its direction move the focused item.
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using System.Collections;
using Tizen.NUI.Binding;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>A list of item views in groups; arrow keys move the focus between items.</summary>
    public partial class ListBase : Component
    {
        private readonly List<List<View>> groups = new List<List<View>>();
        private readonly bool horizontal;

        public ListBase(string presetName, bool horizontal) : base(presetName, null)
        {
            this.horizontal = horizontal;
        }

        public event EventHandler<ItemFocusedEventArgs> ItemFocused;

        public int FocusedGroupIndex { get; private set; }
        public int FocusedItemIndex { get; private set; }

        /// <summary>Adds an item view to a group (the group is created when new).</summary>
        public void AddItem(int groupIndex, View item)
        {
            while (groups.Count <= groupIndex)
            {
                groups.Add(new List<View>());
            }
            groups[groupIndex].Add(item);
            item.Focusable = true;
            Add(item);
        }

        public View GetLoadedItemView(int groupIndex, int itemIndex)
        {
            return groupIndex >= 0 && groupIndex < groups.Count && itemIndex >= 0 && itemIndex < groups[groupIndex].Count ? groups[groupIndex][itemIndex] : null;
        }

        /// <summary>Focuses the item; false when there is none at that place.</summary>
        public bool FocusItem(int groupIndex, int itemIndex)
        {
            View item = GetLoadedItemView(groupIndex, itemIndex);
            if (item == null || !FocusManager.Instance.SetCurrentFocusView(item))
            {
                return false;
            }
            FocusedGroupIndex = groupIndex;
            FocusedItemIndex = itemIndex;
            ItemFocused?.Invoke(this, new ItemFocusedEventArgs { GroupIndex = groupIndex, ItemIndex = itemIndex });
            return true;
        }

        /// <summary>Next/previous key of the list's direction: the neighbour item takes focus, across groups.</summary>
        internal bool MoveFocus(bool forward)
        {
            int group = FocusedGroupIndex, index = FocusedItemIndex + (forward ? 1 : -1);
            if (index < 0 && group > 0)
            {
                group--;
                index = groups[group].Count - 1;
            }
            else if (group < groups.Count && index >= groups[group].Count && group + 1 < groups.Count)
            {
                group++;
                index = 0;
            }
            return FocusItem(group, index);
        }

        public override bool OnKey(Key key)
        {
            if (key.State == Key.StateType.Down)
            {
                string next = horizontal ? (UIDirection == UIDirection.RTL ? "Left" : "Right") : "Down";
                string prev = horizontal ? (UIDirection == UIDirection.RTL ? "Right" : "Left") : "Up";
                if (key.KeyPressedName == next)
                {
                    return MoveFocus(true);
                }
                if (key.KeyPressedName == prev)
                {
                    return MoveFocus(false);
                }
                if ((key.KeyPressedName == "Return" || key.KeyPressedName == "KP_Enter") && ItemClickEvent != null)
                {
                    // OK on an item made from the bridge (the items of ItemsSource raise their own click).
                    View focused = FocusManager.Instance.GetCurrentFocusView();
                    Item item = bridgeItems.Find(i => i.ItemView == focused && !sourceItems.Contains(i));
                    if (item != null)
                    {
                        RaiseItemClick(item.ItemView, item.GroupIndex, item.ItemIndex, new ExecuteEventArgs { EventType = EventTypes.Key });
                        return true;
                    }
                }
            }
            return base.OnKey(key);
        }

        public class ItemFocusedEventArgs : EventArgs
        {
            public int GroupIndex { get; set; }
            public int ItemIndex { get; set; }
        }

        public enum ListEventType
        {
            FocusChanged,
            FocusLeft,
            RequestFocused,
            // The name the source widget (004) uses.
            ItemFocusChanged = FocusChanged,
            // Names 029 uses for the focus moving to another item.
            ItemFocused = FocusChanged,
            ListFocused = FocusChanged,
            // Names the home app (005) uses.
            FOCUS_TRANSITION = FocusChanged,
            FOCUS_INITIALIZED = RequestFocused,
            FOCUS_FAILED = FocusLeft,
            // Names the settings menu (033) uses: the focus events, and an item selected / unselected in a list.
            GetFocusEvent = FocusChanged,
            UpdateFocusInfo = FocusChanged,
            ItemSelected = 50,
            ItemUnSelected = 51,
        }

        public class ListEventArgs : EventArgs
        {
            public ListEventType EventType { get; set; }
            /// <summary>[last group, last item, current group, current item, layout index]</summary>
            public int[] param = new int[5];
            /// <summary>object[] { view focus came from, view focus went to }</summary>
            public object data;
        }

        public class ItemClickEventArgs : EventArgs
        {
            public int ItemIndex { get; set; }
            public int GroupIndex { get; set; }
            /// <summary>"Execute" (key) or "Click" (touch).</summary>
            public string Type { get; set; }
            /// <summary>The item's view.</summary>
            public Component ItemView { get; set; }
        }

        private Bridge bridge;
        private IList itemsSource;
        private readonly List<View> sourceViews = new List<View>();
        private readonly List<Item> sourceItems = new List<Item>();
        private bool listEventsHooked;
        private int lastGroup = -1, lastItem = -1;
        private EventHandler<ListEventArgs> listEvent;

        public event EventHandler<ItemClickEventArgs> ItemClickEvent;

        public event EventHandler<ListEventArgs> ListEvent
        {
            add
            {
                listEvent += value;
                if (!listEventsHooked)
                {
                    listEventsHooked = true;
                    ItemFocused += (s, e) => RaiseFocusChanged(e.GroupIndex, e.ItemIndex);
                }
            }
            remove { listEvent -= value; }
        }

        /// <summary>Template of the item views when there is no bridge.</summary>
        public DataTemplate ItemTemplate { get; set; }

        public void SetBridge(Bridge bridge)
        {
            this.bridge = bridge;
        }

        /// <summary>The data of the items; setting it rebuilds the item views.</summary>
        public IList ItemsSource
        {
            get => itemsSource;
            set
            {
                itemsSource = value;
                UpdateLayout();
            }
        }

        /// <summary>Rebuilds the item views from the data source.</summary>
        public void UpdateLayout()
        {
            if (itemsSource == null)
            {
                return;
            }
            foreach (var old in sourceViews)
            {
                Remove(old);
                if (bridge != null && old is Component c)
                {
                    bridge.OnDestroyItemView(c);
                }
            }
            sourceViews.Clear();
            bridgeItems.RemoveAll(item => item.GroupIndex == 0 && sourceItems.Contains(item));
            sourceItems.Clear();
            groups.Clear();
            for (int i = 0; i < itemsSource.Count; i++)
            {
                object data = itemsSource[i];
                View view = null;
                if (bridge != null)
                {
                    view = bridge.OnCreateItemView(bridge.GetItemViewType(0, i));
                }
                if (view == null && ItemTemplate != null)
                {
                    view = ItemTemplate.CreateContent(data, this) as View;
                }
                if (view == null)
                {
                    view = new TextTileBase("C_TextTileSingleLine_01", true);
                }
                view.BindingContext = data;
                if (view is Component component)
                {
                    bridge?.OnBindItemView(component, data, 0, i);
                    int index = i;
                    // Focus that reaches an item from outside the list (arrow key from another view) is the list's focus too.
                    component.FocusGained += (s, e) => OnItemViewFocusGained(0, index);
                    component.FocusLost += (s, e) => { if (reportedView == s) reportedView = null; };
                    component.Execute += (s, e) => ItemClickEvent?.Invoke(this, new ItemClickEventArgs
                    {
                        ItemIndex = index,
                        ItemView = component,
                        Type = e.EventType == EventTypes.Touch ? "Click" : "Execute",
                    });
                }
                sourceViews.Add(view);
                if (view is Component itemComponent)
                {
                    // Kept with the bridge's items so that GetFocusedItemIndex finds the focused item view.
                    var item = new Item { GroupIndex = 0, ItemIndex = i, ItemView = itemComponent };
                    sourceItems.Add(item);
                    bridgeItems.Add(item);
                }
                AddItem(0, view);
            }
        }

        /// <summary>Focuses the item at this index of the first group.</summary>
        public bool SetFocusTo(int itemIndex) => FocusItem(0, itemIndex);

        /// <summary>The item view whose focus the list last reported (null once it lost focus).</summary>
        private View reportedView;

        private void OnItemViewFocusGained(int group, int item)
        {
            if (reportedView != null && reportedView == GetLoadedItemView(group, item))
            {
                return;
            }
            FocusedGroupIndex = group;
            FocusedItemIndex = item;
            ItemFocused?.Invoke(this, new ItemFocusedEventArgs { GroupIndex = group, ItemIndex = item });
        }

        private void RaiseFocusChanged(int group, int item)
        {
            View focusedView = GetLoadedItemView(group, item);
            if (focusedView != null && focusedView == reportedView)
            {
                return; // reported already (the focus arrived by the item's focus event first)
            }
            reportedView = focusedView;
            var args = new ListEventArgs { EventType = ListEventType.FocusChanged };
            args.param = new[] { lastGroup, lastItem, group, item, 0 };
            args.data = new object[] { GetLoadedItemView(lastGroup, lastItem), GetLoadedItemView(group, item) };
            lastGroup = group;
            lastItem = item;
            listEvent?.Invoke(this, args);
            // Then the item that lost the focus (when it is another one) and the item that took it.
            object[] views = (object[])args.data;
            if (views[0] != null && views[0] != views[1])
            {
                listEvent?.Invoke(this, new ListEventArgs { EventType = ListEventType.ItemUnSelected, param = args.param, data = views });
            }
            listEvent?.Invoke(this, new ListEventArgs { EventType = ListEventType.ItemSelected, param = args.param, data = views });
        }

        public override void OnFocusLost()
        {
            base.OnFocusLost();
            listEvent?.Invoke(this, new ListEventArgs { EventType = ListEventType.FocusLeft, data = new object[2] });
        }

        /// <summary>How far the list draws its items beyond its own area.</summary>
        public class ClippingArea
        {
            public string ExpandingType { get; set; }
            public Extents ClippingUnitArea { get; set; }
        }

        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IList), typeof(ListBase), null,
                propertyChanged: (b, o, n) => ((ListBase)b).ItemsSource = (IList)n);

        public bool ScrollShadowEnabled { get; set; }
        public bool ItemDividerEnabled { get; set; }
        public int EditModeFocusedItemGap { get; set; }
        public bool BounceBackWithFocusMovementEnabled { get; set; }
        public Dictionary<string, object> UpEditArrowPropertyMap { get; set; }
        public Dictionary<string, object> DownEditArrowPropertyMap { get; set; }
        public Dictionary<string, object> GroupDividerPropertyMap { get; set; }
        public ClippingArea ExpandingClippingArea { get; set; }

        /// <summary>Item views are recycled page by page while scrolling (kept; every item has its view here).</summary>
        public bool PageScrollRecycleEnabled { get; set; }

        /// <summary>An item the list made from its bridge is executed (OK) or clicked (touch): ItemClickEvent.</summary>
        protected void RaiseItemClick(Component itemView, int groupIndex, int itemIndex, ExecuteEventArgs e)
        {
            ItemClickEvent?.Invoke(this, new ItemClickEventArgs
            {
                GroupIndex = groupIndex,
                ItemIndex = itemIndex,
                ItemView = itemView,
                Type = e.EventType == EventTypes.Touch ? "Click" : "Execute",
            });
        }

        /// <summary>An item view the list has made from its bridge.</summary>
        public class Item
        {
            public int GroupIndex { get; internal set; }
            public int ItemIndex { get; internal set; }
            public Component ItemView { get; internal set; }
        }

        private readonly List<Item> bridgeItems = new List<Item>();

        public bool AutoFocusEnabled { get; set; }
        public bool ScrollBarEnable { get; set; }
        public int ColumnGap { get; set; }
        public int RowGap { get; set; }
        public int GroupGap { get; set; }
        public int TitleGap { get; set; }
        public bool BounceBackEnabled { get; set; }
        public bool PushedBackEnabled { get; set; }
        public bool PressFeedbackEnabled { get; set; }
        public bool RemindEnabled { get; set; }

        public Bridge GetBridge() => bridge;

        /// <summary>The item views made from the bridge (made at the first call after SetBridge).</summary>
        public List<Item> GetLoadedItems()
        {
            EnsureBridgeItems();
            return new List<Item>(bridgeItems);
        }

        /// <summary>Focuses the item of the bridge's data at that place.</summary>
        public bool SetFocusTo(int groupIndex, int itemIndex)
        {
            EnsureBridgeItems();
            return FocusItem(groupIndex, itemIndex);
        }

        /// <summary>The place of the focused item, or -1, -1 when no item of this list has the focus.</summary>
        public void GetFocusedItemIndex(out int groupIndex, out int itemIndex)
        {
            View focused = FocusManager.Instance.GetCurrentFocusView();
            Item item = bridgeItems.Find(i => i.ItemView == focused);
            groupIndex = item?.GroupIndex ?? -1;
            itemIndex = item?.ItemIndex ?? -1;
        }

        /// <summary>All items are shown at once here, so there is nothing to scroll.</summary>
        public void ScrollTo(int groupIndex, int itemIndex) { }

        private void EnsureBridgeItems()
        {
            if (bridge != null && bridge.List != this)
            {
                ReloadFromBridge();
            }
        }

        /// <summary>Makes the item views again from the bridge's groups; the focused place is kept.</summary>
        internal void ReloadFromBridge()
        {
            if (bridge == null)
            {
                return;
            }
            bridge.List = this;
            GetFocusedItemIndex(out int focusedGroup, out int focusedItem);
            foreach (Item old in bridgeItems)
            {
                Remove(old.ItemView);
                bridge.OnDestroyItemView(old.ItemView);
            }
            bridgeItems.Clear();
            groups.Clear();
            for (int g = 0; g < bridge.GetGroupCount(); g++)
            {
                for (int i = 0; i < bridge.GetItemCount(g); i++)
                {
                    Component view = bridge.OnCreateItemView(bridge.GetItemViewType(g, i));
                    if (view == null)
                    {
                        continue;
                    }
                    AddItem(g, view);
                    bridge.OnBindItemView(view, g, i);
                    bridgeItems.Add(new Item { GroupIndex = g, ItemIndex = i, ItemView = view });
                }
            }
            if (focusedGroup >= 0)
            {
                int count = focusedGroup < groups.Count ? groups[focusedGroup].Count : 0;
                if (count > 0)
                {
                    FocusItem(focusedGroup, Math.Min(focusedItem, count - 1));
                }
            }
        }
    }

    public class ListH : ListBase
    {
        public ListH(string presetName = "P_ListH_01") : base(presetName, true) { }
    }

    public partial class ListV : ListBase
    {
        public ListV(string presetName = "P_ListV_01") : base(presetName, false) { }

        /// <summary>The gap between the list and its scroll bar.</summary>
        public int ScrollbarGap { get; set; }

        /// <summary>The item view made from the bridge at that place (null when there is none).</summary>
        public new Component GetLoadedItemView(int groupIndex, int itemIndex) => base.GetLoadedItemView(groupIndex, itemIndex) as Component;

        /// <summary>All items are shown at once here: the first whole visible item is the list's first item.</summary>
        public void GetFirstCompleteVisibleItem(out int groupIndex, out int itemIndex, out Component itemView)
        {
            List<Item> items = GetLoadedItems();
            Item first = items.Count > 0 ? items[0] : null;
            groupIndex = first?.GroupIndex ?? -1;
            itemIndex = first?.ItemIndex ?? -1;
            itemView = first?.ItemView;
        }

        /// <summary>All items are shown at once here: the last whole visible item is the list's last item.</summary>
        public void GetLastCompleteVisibleItem(out int groupIndex, out int itemIndex, out Component itemView)
        {
            List<Item> items = GetLoadedItems();
            Item last = items.Count > 0 ? items[items.Count - 1] : null;
            groupIndex = last?.GroupIndex ?? -1;
            itemIndex = last?.ItemIndex ?? -1;
            itemView = last?.ItemView;
        }
    }

    /// <summary>A tab bar: a horizontal list (element "List") of which one item is selected.</summary>
    public partial class Tab : Component
    {
        private int selectedIndex;

        public Tab(string presetName = "P_TabH_01") : base(presetName, null)
        {
            var list = new ListH(null) { Name = "List" };
            elements["List"] = list;
            Add(list);
            list.ItemFocused += (s, e) => selectedIndex = e.ItemIndex;
        }

        public int GetSelectedItemIndex() => selectedIndex;

        public void SetSelectedItemIndex(int index) => selectedIndex = index;

        public enum EventTypes
        {
            OnFocused,
            OnSelected,
        }

        /// <summary>A tab item took focus: data is object[] { item view focus came from, item view focus went to }.</summary>
        public class TabEventArgs : EventArgs
        {
            public EventTypes EventType { get; set; }
            public object data;
        }

        public event EventHandler<TabEventArgs> TabEvent;

        /// <summary>A tab item: its text, sub text and the preset of its tile.</summary>
        public class TabItemData
        {
            public TabItemData(string text, string subText, string presetName)
            {
                Text = text;
                SubText = subText;
                PresetName = presetName;
            }

            public string Text { get; }
            public string SubText { get; }
            public string PresetName { get; }
        }

        private readonly List<TextTileSingleLine> tabItems = new List<TextTileSingleLine>();

        public void AddTabItem(TabItemData data)
        {
            var item = new TextTileSingleLine(data.PresetName) { Name = "TabItem" + tabItems.Count, MainText = data.Text, SubText1 = data.SubText };
            tabItems.Add(item);
            Add(item);
        }

        /// <summary>The tab item at the index takes focus and is selected.</summary>
        public bool SetFocusTo(int index)
        {
            if (index < 0 || index >= tabItems.Count)
            {
                return false;
            }
            SetSelectedItemIndex(index);
            return tabItems[index].SetFocus();
        }
    }
}
