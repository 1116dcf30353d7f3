using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>A vertical list of options of which one is selected (the drop-down of a button).</summary>
    public partial class ListOption : ListV
    {
        public partial class ItemData
        {
            public ItemData() { }

            public string Text { get; set; }
            public string MainText { get => Text; set => Text = value; }
            public bool Disabled { get; set; }

            public string MainImageURL { get; set; }
        }

        private List<ItemData> dataList = new List<ItemData>();

        // The selection is the callers' (set on click); each item view shows its text, also when the list rebuilds them.
        public ListOption(string presetName = "P_ListOption_01") : base(presetName)
        {
            SetBridge(new TextBridge());
        }

        private sealed class TextBridge : Bridge
        {
            public override void OnBindItemView(Component itemView, object data, int groupIndex, int itemIndex)
            {
                itemView.Name = "ListOptionItem";
                itemView.Add(new TextLabel { Name = "Text", Text = (string)data });
            }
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
            }
        }

        public string ThemeBackgroundPlaneColorChip { get; set; }
        public Dictionary<string, object> TextTilePropertyMap { get; set; }
        public Dictionary<string, object> InfoTrayPropertyMap { get; set; }

        /// <summary>Replaces the data of the item at index and shows its text.</summary>
        public void UpdateData(int index, ItemData data)
        {
            if (index < 0 || index >= DataList.Count)
            {
                return;
            }
            DataList[index] = data;
            if (GetLoadedItemView(0, index) is TextTileBase tile && tile.FindChildByName("Text") is Tizen.NUI.BaseComponents.TextLabel text)
            {
                text.Text = data.Text;
            }
        }

        public int ItemHeight { get; set; }

        /// <summary>Adds the items after the list's items.</summary>
        public void AddData(List<ItemData> items)
        {
            var all = new List<ItemData>(DataList);
            all.AddRange(items);
            DataList = all;
        }

        /// <summary>Shows the items instead of the list's items.</summary>
        public void ResetData(List<ItemData> items) => DataList = new List<ItemData>(items);

        /// <summary>Disables or enables the item at the index.</summary>
        public void DisableItem(int index, bool disable)
        {
            if (index >= 0 && index < DataList.Count)
            {
                DataList[index].Disabled = disable;
                if (GetLoadedItemView(0, index) is ComponentBase item)
                {
                    item.Disabled = disable;
                }
            }
        }

        private readonly Dictionary<EventHandlerWithReturnType<object, View.KeyEventArgs, bool>, EventHandlerWithReturnType<object, View.KeyEventArgs, bool>> keyHandlers =
            new Dictionary<EventHandlerWithReturnType<object, View.KeyEventArgs, bool>, EventHandlerWithReturnType<object, View.KeyEventArgs, bool>>();

        /// <summary>The keys of an open option list: Up/Down move the focused item first; a key the list
        /// did not use (Back, OK, an arrow at either end) then reaches these handlers.</summary>
        public new event EventHandlerWithReturnType<object, View.KeyEventArgs, bool> KeyEvent
        {
            add
            {
                EventHandlerWithReturnType<object, View.KeyEventArgs, bool> handler = (s, e) =>
                    (e.Key.State == Key.StateType.Down && (e.Key.KeyPressedName == "Up" || e.Key.KeyPressedName == "Down")
                        && MoveFocus(e.Key.KeyPressedName == "Down")) || value(s, e);
                keyHandlers[value] = handler;
                base.KeyEvent += handler;
            }
            remove
            {
                if (keyHandlers.Remove(value, out EventHandlerWithReturnType<object, View.KeyEventArgs, bool> handler))
                {
                    base.KeyEvent -= handler;
                }
            }
        }
    }
}
