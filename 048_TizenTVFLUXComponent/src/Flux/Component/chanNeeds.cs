// FLUX core additions for the channel-list apps (023/002/003): a list fed from a data source (ItemsSource) whose
// item views come from a bridge or a data template, with its list/click events; the option list (ListOption) and
// the popup base (PopupBase); the media area (MediaComponent), the header's property maps, the theme colours a
// generated layout sets (ThemeColor), the text field (InputFieldStack) and short messages (ToastUtil).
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
        public partial class ItemData
        {
            public ItemData() { }

            public string Text { get; set; }
            public string MainText { get => Text; set => Text = value; }
            public bool Disabled { get; set; }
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
            // Names the home parts (004, 006) use: a chosen button, and a cancel (Back) of the popup.
            Pressed = ButtonClicked,
            Button = ButtonClicked,
            Selected = ButtonClicked,
            Canceled = Timeout + 1,
            // Names 029 uses: a button click (by key or pointer), focus moving between buttons, the popup made.
            Clicked = ButtonClicked,
            CLICKED = ButtonClicked,
            Click = ButtonClicked,
            ClickOnHardKey = ButtonClicked,
            FocusChanged = 100,
            PopupCreated = 101,
            // Names the home app (005) uses.
            Focused = FocusChanged,
            ProcessedEvent = 102,
            // Names the settings menu (033) uses: a button chosen, focus moving, no focusable button left, a key grabbed by the popup.
            ButtonSelect = ButtonClicked,
            ButtonSelected = ButtonClicked,
            OnFocus = FocusChanged,
            Unfocusable = 103,
            KeyGrabbed = 104,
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
            elements["Title"] = title;
            elements["Message"] = message;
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

namespace Tizen.TV.FLUX.Component
{
    /// <summary>The area of a layout where video is shown, with an overlay (AdditionalInfo) and a picture shown when there is no video.</summary>
    public partial class MediaComponent : Component
    {
        public static readonly BindableProperty AlternativeResourceURLProperty =
            BindableProperty.Create(nameof(AlternativeResourceURL), typeof(string), typeof(MediaComponent), null,
                propertyChanged: (b, o, n) => ((MediaComponent)b).alternativeResourceURL = (string)n,
                defaultValueCreator: b => ((MediaComponent)b).alternativeResourceURL);

        private string alternativeResourceURL;
        private Layout additionalInfo;

        public MediaComponent(string presetName = "C_Media_01") : base(presetName, "MediaComponent") { }

        public string AlternativeResourceURL
        {
            get => alternativeResourceURL;
            set => SetValue(AlternativeResourceURLProperty, value);
        }

        /// <summary>A layout shown over the video.</summary>
        public Layout AdditionalInfo
        {
            get => additionalInfo;
            set
            {
                if (additionalInfo != null)
                {
                    Remove(additionalInfo);
                }
                additionalInfo = value;
                if (value != null)
                {
                    Add(value);
                }
            }
        }
    }

    public partial class Header
    {
        public Dictionary<string, object> MainTextPropertyMap { get; set; }
        public List<ComponentBase> AdditionalAreaContent { get; set; }
        public List<ComponentBase> FunctionAreaContent { get; set; }
    }

    public enum ThemeColorType
    {
        Chip,
        Preset,
    }

    /// <summary>One theme colour of a property: a colour chip or a colour preset by name.</summary>
    public class KeyValueOfThemeColor
    {
        public string PropertyName { get; set; }
        public ThemeColorType ColorType { get; set; }
        public string ColorValue { get; set; }
    }

    /// <summary>The theme colours set on a component (ThemeColorProperty), applied to it when added.</summary>
    public class ThemeColor : List<KeyValueOfThemeColor>
    {
        internal ComponentBase Owner { get; set; }

        public new void Add(KeyValueOfThemeColor item)
        {
            base.Add(item);
            if (Owner != null && item != null)
            {
                if (item.ColorType == ThemeColorType.Chip)
                {
                    Owner.ThemeColor[item.PropertyName].ColorChip = item.ColorValue;
                }
                else
                {
                    Owner.ThemeColor[item.PropertyName].ColorPreset = item.ColorValue;
                }
            }
        }
    }

    public partial class Component
    {
        public static readonly BindableProperty ThemeColorProperty =
            BindableProperty.Create("ThemeColorList", typeof(ThemeColor), typeof(Component), null,
                defaultValueCreator: b => new ThemeColor { Owner = (Component)b });
    }

    public partial class ImageBox
    {
        public static partial class ScaleTypes
        {
            // Names the channel manager's generated layouts (003) use.
            public const string Best = "Best";
            public const string FitInside = "FitInside";
            public const string FitOutside = "FitOutside";
        }

        public static readonly BindableProperty ResourceUrlProperty =
            BindableProperty.Create(nameof(ResourceUrl), typeof(string), typeof(ImageBox), null,
                propertyChanged: (b, o, n) => ((ImageBox)b).ResourceUrl = (string)n);
    }

    /// <summary>A one-line text entry with the input panel (on-screen keyboard) events.</summary>
    public partial class InputFieldStack : Component
    {
        private readonly TextLabel label = new TextLabel { Name = "Text" };
        private string text = string.Empty;

        public InputFieldStack(string presetName = "C_InputField_01") : base(presetName, "InputFieldStack")
        {
            Add(label);
        }

        /// <summary>A key name typed on the input panel.</summary>
        public event EventHandler<string> InputPanelKey;
        /// <summary>The input panel's area on the screen (empty when hidden).</summary>
        public event EventHandler<Rectangle> InputPanelAreaInfoChanged;
        public event EventHandler<string> TextChanged;

        public string Text
        {
            get => text;
            set
            {
                text = value ?? string.Empty;
                if (MaximumInputtedTextLength > 0 && text.Length > MaximumInputtedTextLength)
                {
                    text = text.Substring(0, MaximumInputtedTextLength);
                }
                label.Text = text;
                TextChanged?.Invoke(this, text);
            }
        }

        public int MaximumInputtedTextLength { get; set; }
        public string HintText { get; set; }
        public bool TextPredictionEnabled { get; set; }
        public bool IsInputPanelShown { get; private set; }
        public string InputPanelData { get; private set; }

        public void SendSpecificDataToInputPanel(string data) => InputPanelData = data;

        public void ShowInputPanel()
        {
            IsInputPanelShown = true;
            InputPanelAreaInfoChanged?.Invoke(this, new Rectangle(0, 700, 1920, 380));
        }

        public void HideInputPanel()
        {
            IsInputPanelShown = false;
            InputPanelAreaInfoChanged?.Invoke(this, new Rectangle(0, 0, 0, 0));
        }

        /// <summary>A key typed on the input panel (e.g. "Select" accepts, "Cancel" cancels).</summary>
        public void OnInputPanelKey(string keyName) => InputPanelKey?.Invoke(this, keyName);
    }

    /// <summary>Short messages shown for a while at the bottom of the screen: a FLUX toast on the window, removed after its time.</summary>
    public static class ToastUtil
    {
        public static void BakeToast(string message, int durationMs)
        {
            var toast = new PopupToast("P_PopupToast_01") { Name = "Toast", MessageText = message, Focusable = false, PositionUsesPivotPoint = true, ParentOrigin = ParentOrigin.BottomCenter, PivotPoint = PivotPoint.BottomCenter };
            Window.Instance.Add(toast);
            var timer = new Timer((uint)durationMs);
            timer.Tick += (s, e) =>
            {
                toast.Unparent();
                toast.Dispose();
                return false;
            };
            timer.Start();
        }
    }
}

namespace Tizen.TV.FLUX.Component
{
    /// <summary>Whether a layout's margin area counts in its size (the names generated layouts set).</summary>
    public static class MarginAreaPolicy
    {
        public const string NoMargin = "NoMargin";
        public const string Total = "Total";
        public const string NoLimited = "NoLimited";
        public const string Default = "Default";
        public const string Include = "Include";
    }

    public partial class FluxLayoutParam
    {
        public string MarginAreaPolicy { get; set; }
    }

    public partial class TextTileBase
    {
        public enum SelectionTypes
        {
            None,
            CheckBox,
            RadioButton,
        }

        private TextLabel mainTextLabel;

        public SelectionTypes SelectionType { get; set; }
        public bool SelectionVisibility { get; set; }
        public int MainTextWeight { get; set; }
        public int MainTextUnitSizeHeight { get; set; }
        public bool ImageBoxVisibility { get; set; } = true;
        public Padding InfoAreaPadding { get; set; }
        public int InfoAreaItemGap { get; set; }
        public Aligns InfoAreaAlignment { get; set; }
        public Dictionary<string, object> MainTextPropertyMap { get; set; }

        /// <summary>The tile's main text (a "MainText" label made when first set).</summary>
        public string MainText
        {
            get => mainTextLabel?.Text;
            set
            {
                if (mainTextLabel == null)
                {
                    mainTextLabel = new TextLabel { Name = "MainText" };
                    Add(mainTextLabel);
                }
                mainTextLabel.Text = value;
            }
        }
    }

    public partial class TextTileSingleLine
    {
        public TextTileSingleLine(bool focusable, string presetName, SelectionTypes selectionType, bool selectionVisibility) : base(presetName, focusable)
        {
            SelectionType = selectionType;
            SelectionVisibility = selectionVisibility;
        }
    }

    public partial class ButtonBasicText
    {
        public ButtonBasicText(string templateStyle, string dataText) : this(templateStyle)
        {
            Name = dataText;
        }

        public Dictionary<string, object> LabelPropertyMap { get; set; }
        public Dictionary<string, object> BackgroundPropertyMap { get; set; }
        public int InfoAreaItemGap { get; set; }
        public Aligns InfoAreaAlignment { get; set; }
    }

    public partial class ListBase
    {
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
    }

    public partial class ListOption
    {
        public string ThemeBackgroundPlaneColorChip { get; set; }
        public Dictionary<string, object> TextTilePropertyMap { get; set; }
        public Dictionary<string, object> InfoTrayPropertyMap { get; set; }
    }
}

namespace Tizen.TV.FLUX
{
    /// <summary>Reads a unit size written "width, height" (as in XAML).</summary>
    public class UnitSizeTypeConverter : Tizen.NUI.Binding.TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            var parts = (value ?? string.Empty).Split(',');
            if (parts.Length != 2 || !int.TryParse(parts[0].Trim(), out int width) || !int.TryParse(parts[1].Trim(), out int height))
            {
                throw new InvalidOperationException($"Cannot convert \"{value}\" into {typeof(UnitSize)}");
            }
            return new UnitSize(width, height);
        }
    }
}

namespace Tizen.TV.FLUX.Component
{
    public partial class ButtonDropDown
    {
        public ButtonDropDown(string presetName = "C_ButtonDropDown_01") : this(presetName, "ButtonDropDown") { }
    }
}
