using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.NUI
{
    /// <summary>
    /// The data side of a ListView: a list of data objects that the app changes through Add, Insert,
    /// Remove, Clear and AddAll, and the row view the app makes for each of them.
    /// </summary>
    public abstract class ListBridge
    {
        protected List<object> DataList;

        /// <summary>Raised after every change of the data, so the list view shows it.</summary>
        public event EventHandler DataChanged;

        protected ListBridge(List<object> dataList)
        {
            DataList = dataList ?? new List<object>();
        }

        public int GetCount() => DataList.Count;

        public object GetData(int index) => index >= 0 && index < DataList.Count ? DataList[index] : null;

        public void Add(object data)
        {
            DataList.Add(data);
            DataChanged?.Invoke(this, EventArgs.Empty);
        }

        public void Insert(int index, object data)
        {
            DataList.Insert(Math.Clamp(index, 0, DataList.Count), data);
            DataChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Removes count items from index; a range outside the list removes nothing.</summary>
        public void Remove(int index, int count)
        {
            if (index < 0 || count <= 0 || index >= DataList.Count)
            {
                return;
            }
            DataList.RemoveRange(index, Math.Min(count, DataList.Count - index));
            DataChanged?.Invoke(this, EventArgs.Empty);
        }

        public void Clear()
        {
            DataList.Clear();
            DataChanged?.Invoke(this, EventArgs.Empty);
        }

        public void AddAll(List<object> dataList)
        {
            DataList.AddRange(dataList);
            DataChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>A new row view for the item.</summary>
        public abstract View GetItemView(int index);

        /// <summary>Fills the row view with the item's data.</summary>
        public virtual void UpdateItem(int index, View view) { }

        /// <summary>The row got (or lost) the list's focus.</summary>
        public virtual void FocusChange(int index, View view, bool focused) { }
    }

    /// <summary>
    /// A vertical list: shows the rows of its bridge that fit in its height, keeps one focused row,
    /// moves it with MoveFocus and by pages, and scrolls so that the focused row stays shown.
    /// </summary>
    public class ListView : Control
    {
        public new class Attributes : Control.Attributes
        {
            public int PreloadFrontItemSize;
            public int PreloadBackItemSize;
            public Vector4 Margin;
            public float FocusInScaleFactor = 1.0f;
            public AnimationAttributes FocusInScaleAnimationAttrs;
            public AnimationAttributes FocusOutScaleAnimationAttrs;
            public AnimationAttributes ScrollAnimationAttrs;

            public Attributes() { }

            public Attributes(Attributes attrs) : base(attrs)
            {
                PreloadFrontItemSize = attrs.PreloadFrontItemSize;
                PreloadBackItemSize = attrs.PreloadBackItemSize;
                Margin = attrs.Margin;
                FocusInScaleFactor = attrs.FocusInScaleFactor;
                FocusInScaleAnimationAttrs = attrs.FocusInScaleAnimationAttrs;
                FocusOutScaleAnimationAttrs = attrs.FocusOutScaleAnimationAttrs;
                ScrollAnimationAttrs = attrs.ScrollAnimationAttrs;
            }

            public override Control.Attributes Clone() => new Attributes(this);
        }

        private const float DefaultItemHeight = 40f;
        private readonly List<View> rows = new List<View>();
        private ListBridge bridge;
        private ScrollBar scrollBar;
        private int focusItemIndex;
        private int firstShownIndex;

        public ListView(Attributes attrs) : base(attrs, "ListView")
        {
        }

        /// <summary>The space between two rows.</summary>
        public float ItemSpace { get; set; }

        /// <summary>The focused row (0 when the list is empty).</summary>
        public int FocusItemIndex => focusItemIndex;

        public void SetBridge(ListBridge listBridge)
        {
            if (bridge != null)
            {
                bridge.DataChanged -= OnDataChanged;
            }
            bridge = listBridge;
            if (bridge != null)
            {
                bridge.DataChanged += OnDataChanged;
            }
            focusItemIndex = 0;
            firstShownIndex = 0;
            ShowRows();
        }

        public ListBridge GetBridge() => bridge;

        public void AttachScrollBar(ScrollBar bar)
        {
            scrollBar = bar;
            Add(bar);
            ShowRows();
        }

        /// <summary>Fills the shown row of the item again from its data.</summary>
        public void UpdateItem(int index)
        {
            int row = index - firstShownIndex;
            if (bridge != null && row >= 0 && row < rows.Count)
            {
                bridge.UpdateItem(index, rows[row]);
            }
        }

        public void MoveFocus(Direction direction)
        {
            if (direction == Direction.Up || direction == Direction.Left)
            {
                SetFocusItem(focusItemIndex - 1);
            }
            else if (direction == Direction.Down || direction == Direction.Right)
            {
                SetFocusItem(focusItemIndex + 1);
            }
        }

        public void PageUp() => SetFocusItem(focusItemIndex - PageSize);

        public void PageDown() => SetFocusItem(focusItemIndex + PageSize);

        private int Count => bridge?.GetCount() ?? 0;

        private int PageSize
        {
            get
            {
                float itemHeight = rows.Count > 0 && rows[0].SizeHeight > 0 ? rows[0].SizeHeight : DefaultItemHeight;
                return Math.Max(1, (int)((SizeHeight + ItemSpace) / (itemHeight + ItemSpace)));
            }
        }

        private void SetFocusItem(int index)
        {
            focusItemIndex = Math.Clamp(index, 0, Math.Max(0, Count - 1));
            ShowRows();
        }

        private void OnDataChanged(object sender, EventArgs e)
        {
            focusItemIndex = Math.Clamp(focusItemIndex, 0, Math.Max(0, Count - 1));
            ShowRows();
        }

        /// <summary>Makes the rows from the first shown one down to the list's height, the focused row among them.</summary>
        private void ShowRows()
        {
            foreach (View row in rows)
            {
                Remove(row);
                row.Dispose();
            }
            rows.Clear();
            if (bridge == null)
            {
                return;
            }
            int page = PageSize;
            if (focusItemIndex < firstShownIndex)
            {
                firstShownIndex = focusItemIndex;
            }
            else if (focusItemIndex >= firstShownIndex + page)
            {
                firstShownIndex = focusItemIndex - page + 1;
            }
            firstShownIndex = Math.Clamp(firstShownIndex, 0, Math.Max(0, Count - 1));
            float y = 0f;
            for (int index = firstShownIndex; index < Count; index++)
            {
                View row = bridge.GetItemView(index);
                bridge.UpdateItem(index, row);
                float height = row.SizeHeight > 0 ? row.SizeHeight : DefaultItemHeight;
                if (y + height > SizeHeight && rows.Count > 0)
                {
                    row.Dispose();
                    break;
                }
                row.Name = "item " + index;
                row.PositionY = y;
                Add(row);
                rows.Add(row);
                bridge.FocusChange(index, row, index == focusItemIndex);
                y += height + ItemSpace;
            }
            scrollBar?.SetRange(firstShownIndex, rows.Count, Count);
        }
    }
}
