// FLUX core additions for part 029 (My Contents): the members and types its screens use that the core lacked.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

// 029 builds its own tile preset on the bottom image tile base (its element table) and sets item states.
[assembly: InternalsVisibleTo("Tizen.TV.Service.MyContents")]

namespace Tizen.TV.FLUX
{
    /// <summary>Imported with "using static" by 029's option view; it uses none of its members.</summary>
    public interface IWidget { }

    /// <summary>Imported with "using static" by 029's option view; it uses none of its members.</summary>
    public class MenuList { }

    /// <summary>Imported with "using static" by 029's option view; it uses none of its members.</summary>
    public class FluxWindow { }

    /// <summary>The mouse cursor of a window; disabled, it is neither shown nor moved.</summary>
    public class Cursor
    {
        public bool Enabled { get; private set; } = true;

        public void Enable(bool enable) => Enabled = enable;
    }

    public static partial class TVWindow
    {
        private static readonly Dictionary<Window, Cursor> cursors = new Dictionary<Window, Cursor>();

        /// <summary>The cursor of the window (one per window).</summary>
        public static Cursor GetCursor(Window window)
        {
            if (!cursors.TryGetValue(window, out Cursor cursor))
            {
                cursor = new Cursor();
                cursors[window] = cursor;
            }
            return cursor;
        }
    }

    /// <summary>Drag state of a slider's pan gesture (0 dragging, 1 dropped, 2 tapped).</summary>
    public static class PanGestureState
    {
        public enum DragAndDropMode
        {
            DRAGGING = 0,
            DROPPED = 1,
            TAPPED = 2,
            Dragging = DRAGGING,
            Dropped = DROPPED,
            Tapped = TAPPED,
        }
    }
}

namespace Tizen.TV.FLUX.Component
{
    public abstract partial class Bridge
    {
        /// <summary>Number of groups of the list; the list asks before it lays out.</summary>
        public virtual int GetGroupCount() => 1;

        /// <summary>Number of items of a group.</summary>
        public virtual int GetItemCount(int groupIndex) => 0;

        /// <summary>Size of an item in layout units for a state; null keeps the item view's own size.</summary>
        public virtual UnitSize GetItemSize(int groupIndex, int itemIndex, string state) => null;

        /// <summary>Title shown above a group; null for none.</summary>
        public virtual string GetTitleText(int groupIndex) => null;

        /// <summary>Whether a divider is drawn after the item.</summary>
        public virtual bool IsNeedItemDivider(int groupIndex, int itemIndex) => false;

        /// <summary>Binds the item view to the item at the place (the overload without a data object).</summary>
        public virtual void OnBindItemView(Component itemView, int groupIndex, int itemIndex) { }
    }

    public partial class Tab
    {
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
    }

    public partial class RootLayout
    {
        public class AngleChangeEventArgs : EventArgs
        {
            public UnitSize RotatedUnitSize { get; set; }
            /// <summary>The screen's new rotation in degrees.</summary>
            public int Angle { get; set; }
        }

        public event EventHandler<AngleChangeEventArgs> AngleChangeEventHandler;
    }
}

namespace Tizen.TV.FLUX.Component
{
    /// <summary>A grid of items in rows that scrolls horizontally, fed by a bridge (arrow keys of both axes move focus).</summary>
    public partial class GridH : ListBase
    {
        public GridH(string presetName = "P_GridH_01") : base(presetName, true) { }

        /// <summary>The focused item shows the selected state.</summary>
        public bool StateSelectEnabled { get; set; }
        public bool LongPressMotionEnabled { get; set; } = true;
        public bool ExpandClippingWidthToUIArea { get; set; }
        /// <summary>How many item views outside the visible area are kept.</summary>
        public int CacheSize { get; set; }

        /// <summary>The item view made from the bridge at that place (null when there is none).</summary>
        public new Component GetLoadedItemView(int groupIndex, int itemIndex) => base.GetLoadedItemView(groupIndex, itemIndex) as Component;

        /// <summary>The screen position of the centre of the item: the item view's place on the screen plus half its size.</summary>
        public Vector2 GetItemScreenPosition2D(int groupIndex, int itemIndex)
        {
            View item = base.GetLoadedItemView(groupIndex, itemIndex);
            if (item == null)
            {
                return new Vector2(0, 0);
            }
            return new Vector2(item.ScreenPosition.X + item.SizeWidth / 2, item.ScreenPosition.Y + item.SizeHeight / 2);
        }
    }

    public partial class ListV
    {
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

    public partial class ListOption
    {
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
    }

    /// <summary>A progress bar of stacked values: the current value between MinValue and MaxValue, with texts beside it.</summary>
    public partial class ProgressBarStack : Component
    {
        public ProgressBarStack(string presetName) : base(presetName, null) { }

        public int MinValue { get; set; }
        public int MaxValue { get; set; } = 100;
        public int CurrentValue { get; set; }
        public string CurrentValue1Text { get; set; }
        public string TotalValue1Text { get; set; }
        public string CurrentValue2Text { get; set; }
        public string TotalValue2Text { get; set; }
        public HorizontalAlignmentType CellHorizontalAlignment { get; set; }
        public VerticalAlignmentType CellVerticalAlignment { get; set; }
    }

    /// <summary>A circular progress indicator.</summary>
    public partial class ProgressCircle : Component
    {
        public ProgressCircle(string presetName) : base(presetName, null) { }

        public int CurrentValue { get; set; }

        /// <summary>Shows the current value (nothing is drawn here).</summary>
        public void Update() { }
    }

    /// <summary>A button that opens a drop-down option list under it.</summary>
    public partial class ButtonDropDown : ButtonBase
    {
        private readonly TextLabel label = new TextLabel { Name = "Text" };
        private readonly ListOption listOption = new ListOption { Name = "ListOption" };

        /// <summary>The drop-down's label and its indicator icon (element "Icon", which callers may hide).</summary>
        public ButtonDropDown(string presetName, string componentType) : base(presetName, componentType)
        {
            Focusable = true;
            Add(label);
            var icon = new ImageBox { Name = "Icon" };
            elements["Icon"] = icon;
            Add(icon);
        }

        public enum ListOptionTypes
        {
            NONE,
            ADD_SCROLL_BUTTON,
            ADD_CLIP_SCROLL_BUTTON,
        }

        public enum IndicatorDirectionType
        {
            ABOVE,
            BELOW,
        }

        public string Text
        {
            get => label.Text;
            set => label.Text = value;
        }

        public ListOptionTypes ListOptionType { get; set; }
        public IndicatorDirectionType IndicatorDirection { get; set; }
        public int ListOptionMaxWrapItemNum { get => listOption.MaxWrapItemNum; set => listOption.MaxWrapItemNum = value; }
        public int ListOptionItemHeight { get => listOption.ItemHeight; set => listOption.ItemHeight = value; }
        public int ListOptionFocusedItemIndex { get => listOption.SelectItemIndex; set => listOption.SelectItemIndex = value; }

        public ListOption GetListOption() => listOption;

        /// <summary>Opens the option list under the button; the focused item takes focus.</summary>
        public void ShowListOption()
        {
            if (listOption.GetParent() == null)
            {
                Add(listOption);
            }
            listOption.Show();
            listOption.SetFocusTo(listOption.SelectItemIndex);
        }

        public void HideListOption()
        {
            listOption.Hide();
            if (listOption.GetParent() != null)
            {
                Remove(listOption);
            }
        }
    }

    /// <summary>The header of a screen: its title text and an area for extra components.</summary>
    public partial class Header : Component
    {
        private readonly TextLabel title = new TextLabel { Name = "Title" };

        public Header(string presetName) : base(presetName, null)
        {
            Add(title);
            ComponentArea = new Layout(LayoutTypes.FlexH) { Name = "ComponentArea" };
            Add(ComponentArea);
        }

        public string Text
        {
            get => title.Text;
            set => title.Text = value;
        }

        public Component ComponentArea { get; }
    }

    /// <summary>A multi-line text area; long text scrolls.</summary>
    public partial class TextArea : Component
    {
        private readonly TextBox text = new TextBox("C_TextBox_TextArea") { Name = "Text" };

        public TextArea(string presetName) : base(presetName, null)
        {
            Add(text);
        }

        public enum ScrollTypes
        {
            None,
            Scroll,
            Ticker,
        }

        public ScrollTypes ScrollType { get; set; }

        public string Text
        {
            get => text.Text;
            set => text.Text = value;
        }

        public TextBox GetTextElement() => text;
    }

    /// <summary>The seek bar of a player: a value between a minimum and a maximum moved by Left/Right or a drag.</summary>
    public partial class PlaybackSlider : Component
    {
        private readonly TextLabel currentTime = new TextLabel { Name = "CurrentTime" };
        private readonly TextLabel totalTime = new TextLabel { Name = "TotalTime" };

        public PlaybackSlider(string presetName) : base(presetName, null)
        {
            Focusable = true;
            Add(currentTime);
            Add(totalTime);
        }

        public class ValueChangedArgs : EventArgs
        {
            public int CurrentValue { get; set; }
            public PanGestureState.DragAndDropMode DragAndDropMode { get; set; }
        }

        public event EventHandler<ValueChangedArgs> ValueChangedEvent;

        public int MinValue { get; set; }
        public int MaxValue { get; set; } = 100;
        public int CurrentValue { get; set; }
        /// <summary>How far Left/Right move the value (0: the keys do not move it).</summary>
        public int Step { get; set; }
        /// <summary>The play/pause icon on the handle.</summary>
        public string StateIconURL { get; set; }

        public string CurrentTime
        {
            get => currentTime.Text;
            set => currentTime.Text = value;
        }

        public string TotalTime
        {
            get => totalTime.Text;
            set => totalTime.Text = value;
        }

        /// <summary>Left/Right move the value by Step and raise ValueChangedEvent as a drop.</summary>
        public override bool OnKey(Key key)
        {
            if (key.State == Key.StateType.Down && Step > 0 && (key.KeyPressedName == "Left" || key.KeyPressedName == "Right"))
            {
                int value = CurrentValue + (key.KeyPressedName == "Right" ? Step : -Step);
                CurrentValue = Math.Max(MinValue, Math.Min(MaxValue, value));
                ValueChangedEvent?.Invoke(this, new ValueChangedArgs { CurrentValue = CurrentValue, DragAndDropMode = PanGestureState.DragAndDropMode.DROPPED });
                return true;
            }
            return base.OnKey(key);
        }
    }

    /// <summary>A popup at the right side of the screen.</summary>
    public partial class PopupRight : PopupToastBase
    {
        public PopupRight(string presetName) : base(presetName) { }
    }

    /// <summary>A toast popup: the message only, no buttons.</summary>
    public partial class PopupToastBase : PopupBase
    {
        public PopupToastBase(string presetName) : base(presetName) { }
    }

    public partial class PopupBase
    {
        private readonly Layout customArea = new Layout(LayoutTypes.Frame) { Name = "CustomArea" };

        public float CustomHeight { get; set; }
        public string ThemeCustomAreaColorChip { get; set; }

        /// <summary>The text of button index; null when there is no such button.</summary>
        public string GetButtonText(int index) => index >= 0 && index < buttons.Count ? buttons[index].Text : null;

        /// <summary>Adds the view to the popup's custom area (between the message and the buttons).</summary>
        public void AddToCustom(View view)
        {
            if (customArea.GetParent() == null)
            {
                Add(customArea);
            }
            customArea.Add(view);
        }

        public void DisableButton(int index, bool disable)
        {
            if (index >= 0 && index < buttons.Count)
            {
                buttons[index].Disabled = disable;
                buttons[index].Focusable = !disable;
            }
        }
    }

    public partial class ImageBox
    {
        public bool UseOverlayColor { get; set; }
        public string ThemeOverlayColorChip { get; set; }
        /// <summary>The mask image (its alpha cuts the picture).</summary>
        public string AlphaMaskUrl { get; set; }

        public void ClearBackground() => BackgroundColor = Color.Transparent;
    }

    public partial class FrameImageBox
    {
        /// <summary>The animation file (frames described in JSON).</summary>
        public string JsonFilePath { get; set; }
    }

    public partial class Loading
    {
        public void HideWithDisappearAnimation() => Hide();
    }

    public partial class ImageTileBottom
    {
        /// <summary>The picture of the preset's MainImage.</summary>
        public string MainImageResourceURL
        {
            get => (GetElement("MainImage") as ImageBox)?.ResourceUrl;
            set { if (GetElement("MainImage") is ImageBox image) image.ResourceUrl = value; }
        }
        /// <summary>The icons of the info tray over the picture.</summary>
        public List<string> InfoTrayResourceURLList { get; set; }
        public bool CheckBoxVisibility { get; set; }

        /// <summary>The check box state (shown as the Selected state).</summary>
        public bool Checked
        {
            get => Selected;
            set => Selected = value;
        }
    }

    public partial class TextTileBase
    {
        public string MainImageResourceURL { get; set; }
        public string SubText1 { get; set; }
        public UnitSize ComponentAreaUnitSize { get; set; }
    }

    public partial class ButtonBasicIcon
    {
        public ButtonBasicIcon(string presetName) : this(presetName, null) { }
    }

    public partial class Layout
    {
        /// <summary>Lays the children out again.</summary>
        public void Update() => UpdateLayout();
    }

    public partial class Tab
    {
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

    public partial class Bridge
    {
        /// <summary>The list shows the bridge's data again; keepFocus keeps the focused place (always kept here).</summary>
        public void NotifyDataReset(bool keepFocus) => NotifyDataReset();
    }
}

namespace Tizen.TV.FLUX.Component
{
    public static partial class Constant
    {
        /// <summary>Text size 32 (points).</summary>
        public const int T32 = 32;
    }
}
