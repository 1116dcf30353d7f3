// FLUX core additions for the channel-list apps (023/002/003): a list fed from a data source (ItemsSource) whose
// item views come from a bridge or a data template, with its list/click events; the option list (ListOption) and
// the popup base (PopupBase).
using System;
using System.Collections;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>Makes and binds the item views of a list for its data source.</summary>
    public abstract partial class Bridge
    {
        public virtual string GetItemViewType(int groupIndex, int itemIndex) => null;
        public virtual Component OnCreateItemView(string viewType) => null;
        public virtual void OnBindItemView(Component itemView, object data, int groupIndex, int itemIndex) { }
        public virtual void OnDestroyItemView(Component itemView) => itemView?.Dispose();
    }

    public partial class ListBase
    {
        public enum ListEventType
        {
            FocusChanged,
            FocusLeft,
            RequestFocused,
            // Names 029 uses for the focus moving to another item.
            ItemFocused = FocusChanged,
            ListFocused = FocusChanged,
        }

        public class ListEventArgs : EventArgs
        {
            public ListEventType EventType { get; set; }
            /// <summary>[current group, current item, last group, last item, layout index]</summary>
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

        public int ItemCount => sourceViews.Count;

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
                    component.Execute += (s, e) => ItemClickEvent?.Invoke(this, new ItemClickEventArgs
                    {
                        ItemIndex = index,
                        ItemView = component,
                        Type = e.EventType == EventTypes.Touch ? "Click" : "Execute",
                    });
                }
                sourceViews.Add(view);
                AddItem(0, view);
            }
        }

        /// <summary>Focuses the item at this index of the first group.</summary>
        public bool SetFocusTo(int itemIndex) => FocusItem(0, itemIndex);

        private void RaiseFocusChanged(int group, int item)
        {
            var args = new ListEventArgs { EventType = ListEventType.FocusChanged };
            args.param = new[] { group, item, lastGroup, lastItem, 0 };
            args.data = new object[] { GetLoadedItemView(lastGroup, lastItem), GetLoadedItemView(group, item) };
            lastGroup = group;
            lastItem = item;
            listEvent?.Invoke(this, args);
        }

        public override void OnFocusLost()
        {
            base.OnFocusLost();
            listEvent?.Invoke(this, new ListEventArgs { EventType = ListEventType.FocusLeft, data = new object[2] });
        }
    }

    /// <summary>A vertical list of options of which one is selected (the drop-down of a button).</summary>
    public partial class ListOption : ListV
    {
        public class ItemData
        {
            public ItemData() { }

            public ItemData(string text)
            {
                Text = text;
            }

            public string Text { get; set; }
            public string MainText { get => Text; set => Text = value; }
            public string SubText { get; set; }
            public bool IsSelected { get; set; }
            public bool Disabled { get; set; }
        }

        private List<ItemData> dataList = new List<ItemData>();

        public ListOption(string presetName = "P_ListOption_01") : base(presetName)
        {
            ListEvent += (s, e) => SelectItemIndex = FocusedItemIndex;
        }

        public int MaxWrapItemNum { get; set; }

        public int NumOfItem => dataList.Count;

        public int SelectItemIndex { get; set; }

        public List<ItemData> DataList
        {
            get => dataList;
            set
            {
                dataList = value ?? new List<ItemData>();
                var texts = new List<string>();
                foreach (var d in dataList)
                {
                    texts.Add(d.Text);
                }
                ItemsSource = texts;
                int i = 0;
                foreach (var view in SourceViews)
                {
                    if (view is TextTileBase tile)
                    {
                        tile.Name = "ListOptionItem";
                        tile.Add(new TextLabel { Name = "Text", Text = dataList[i].Text });
                    }
                    i++;
                }
            }
        }

        private IEnumerable<View> SourceViews
        {
            get
            {
                for (int i = 0; i < NumOfItem; i++)
                {
                    yield return GetLoadedItemView(0, i);
                }
            }
        }

        public new bool SetFocusTo(int index)
        {
            SelectItemIndex = index;
            return base.SetFocusTo(index);
        }
    }

    /// <summary>A popup with a title, a message and buttons; pressing a button raises ButtonEvent.</summary>
    public partial class PopupBase : Component
    {
        public enum EventTypes
        {
            ButtonClicked,
            ButtonPressed = ButtonClicked,
            Timeout,
            OnButtonClicked = ButtonClicked,
            // Names 029 uses: a button click (by key or pointer), focus moving between buttons, the popup made.
            Clicked = ButtonClicked,
            CLICKED = ButtonClicked,
            Click = ButtonClicked,
            ClickOnHardKey = ButtonClicked,
            FocusChanged = 100,
            PopupCreated = 101,
        }

        public class ButtonEventArgs : EventArgs
        {
            public int ButtonIndex { get; set; }
            public EventTypes EventType { get; set; } = EventTypes.ButtonClicked;
        }

        private readonly TextBox title = new TextBox("C_TextBox_Title") { Name = "Title" };
        private readonly TextBox message = new TextBox("C_TextBox_Message") { Name = "Message" };
        private readonly List<TextBox> buttons = new List<TextBox>();

        public PopupBase(string presetName = "P_Popup_01") : base(presetName, null)
        {
            Add(title);
            Add(message);
        }

        public event EventHandler<ButtonEventArgs> ButtonEvent;

        public string TitleText
        {
            get => title.Text;
            set => title.Text = value;
        }

        public string MessageText
        {
            get => message.Text;
            set => message.Text = value;
        }

        public int ButtonCount { get => buttons.Count; set { for (int i = buttons.Count; i < value; i++) SetButtonText(i, string.Empty); } }

        /// <summary>Sets the text of button index (the button is made when new).</summary>
        public void SetButtonText(int index, string text)
        {
            while (buttons.Count <= index)
            {
                int buttonIndex = buttons.Count;
                var button = new TextBox("C_ButtonBasicText_01") { Name = "PopupButton" + buttonIndex, Focusable = true };
                button.Execute += (s, e) => ButtonEvent?.Invoke(this, new ButtonEventArgs { ButtonIndex = buttonIndex });
                buttons.Add(button);
                Add(button);
            }
            buttons[index].Text = text;
        }

        public int FocusedButtonIndex
        {
            get => buttons.FindIndex(b => b.Focused);
            set
            {
                if (value >= 0 && value < buttons.Count)
                {
                    FocusManager.Instance.SetCurrentFocusView(buttons[value]);
                }
            }
        }
    }
}
