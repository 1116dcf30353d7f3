// FLUX core (own code, namespace Tizen.TV.FLUX.Component): lists and tabs. A list keeps its item views by
// group and index in a row (ListH) or column (ListV); the arrow keys of its direction move the focused item.
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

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
            }
            return base.OnKey(key);
        }

        public class ItemFocusedEventArgs : EventArgs
        {
            public int GroupIndex { get; set; }
            public int ItemIndex { get; set; }
        }
    }

    public class ListH : ListBase
    {
        public ListH(string presetName = "P_ListH_01") : base(presetName, true) { }
    }

    public partial class ListV : ListBase
    {
        public ListV(string presetName = "P_ListV_01") : base(presetName, false) { }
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
    }
}
