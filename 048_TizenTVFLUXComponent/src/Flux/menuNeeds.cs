// FLUX core (own code, namespace Tizen.TV.FLUX.Component): the components the settings menu (033) builds its
// pages of: text areas with a more button, complex text tiles, horizontal/vertical/level sliders, image tiles,
// progress bar, input field, frame animation, horizontal spinner, two-line PIN, card, blur view, bar, right popup.
// Values are kept and shown in the view tree; keys step values the way the toolkit does; nothing is drawn.
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public static partial class Constant
    {
        public const int T16 = 16;
        public const int T18 = 18;
        public const int T22 = 22;
        // T32: mycontNeeds.cs.
        public const int T40 = 40;
        public const int T44 = 44;
        public const int T56 = 56;
    }

    public partial class Component
    {
        /// <summary>Registers an element under its name (found by GetElement) and adds it to the parent (the component itself by default).</summary>
        internal T AddElement<T>(string name, T element, View parent = null) where T : ComponentBase
        {
            element.Name = name;
            elements[name] = element;
            (parent ?? this).Add(element);
            return element;
        }

        /// <summary>Called when the high-contrast setting changes; components re-read their contrast-dependent looks.</summary>
        protected virtual void OnHighContrastChanged(object sender, EventArgs e) { }
    }

    public partial class RootLayout
    {
        public enum UpdateLayoutFinishedTypes
        {
            RootLayoutSizeChange,
            ChildLayoutChange,
        }

        public class UpdateLayoutFinishedEventArgs : EventArgs
        {
            public UpdateLayoutFinishedTypes Types { get; set; }
        }

        /// <summary>Raised after the root layout laid out its children.</summary>
        public event EventHandler<UpdateLayoutFinishedEventArgs> UpdateLayoutFinished;

        public override void UpdateLayout()
        {
            base.UpdateLayout();
            UpdateLayoutFinished?.Invoke(this, new UpdateLayoutFinishedEventArgs { Types = UpdateLayoutFinishedTypes.RootLayoutSizeChange });
        }
    }

    /// <summary>The text area's "More" button (its key and execute events are the area's button events) and scroll bar.</summary>
    public partial class TextArea
    {
        private readonly Component more = new Component { Name = "More", Focusable = true };
        private readonly ScrollBar scrollBar = new ScrollBar("C_ScrollBarV_01") { Name = "ScrollBar" };
        private int scrollLine;

        /// <summary>Registers the text, the more button and the scroll bar as the elements "Text", "More", "ScrollBar".</summary>
        internal override void InitializeComponent(PresetBase preset)
        {
            base.InitializeComponent(preset);
            preset.elements["Text"] = text;
            preset.elements["More"] = more;
            preset.elements["ScrollBar"] = scrollBar;
            Add(more);
            Add(scrollBar);
            more.KeyEvent += (s, e) =>
            {
                ButtonKeyEvent?.Invoke(this, e);
                return false;
            };
            more.Execute += (s, e) => ButtonExecute?.Invoke(this, e);
        }

        public event EventHandler<View.KeyEventArgs> ButtonKeyEvent;

        public event EventHandler<ExecuteEventArgs> ButtonExecute;

        public string ButtonIconResourceUrl { get; set; }

        public Dictionary<string, object> TextPropertyMap
        {
            set => text.SetProperty(value);
        }

        /// <summary>Scrolls the text one line "Up" or "Down"; false when it cannot move further.</summary>
        public bool ScrollText(string direction)
        {
            int next = scrollLine + (direction == "Down" ? 1 : direction == "Up" ? -1 : 0);
            if (next < 0 || next >= Math.Max(1, text.LineCount))
            {
                return false;
            }
            scrollLine = next;
            return true;
        }
    }

    /// <summary>A tile of a main/sub text, main image, check box, slider and a free component area.</summary>
    public partial class TextTileComplex : TextTileBase
    {
        private readonly TextBox mainText;
        private readonly TextBox subText;
        private readonly ImageBox mainImage;
        private readonly CheckBox selection;
        private readonly BasicSliderH slider;
        private readonly Component componentArea;
        private readonly Layout infoArea;
        private View componentAreaContent;

        public TextTileComplex(string presetName, bool focusable) : base(presetName, focusable)
        {
            infoArea = AddElement("InfoArea", new Layout(LayoutTypes.FlexV));
            mainImage = AddElement("MainImage", new ImageBox());
            mainText = AddElement("MainText", new TextBox("C_TextBoxSingleLine_01"), infoArea);
            subText = AddElement("SubText", new TextBox("C_TextBoxSingleLine_01"), infoArea);
            slider = AddElement("Slider", new BasicSliderH("C_BasicSliderH_01"), infoArea);
            selection = AddElement("Selection", new CheckBox("C_CheckBox_01", false));
            componentArea = AddElement("ComponentArea", new Component());
            mainImage.Hide();
            slider.Hide();
            selection.Hide();
        }

        public string MainText
        {
            get => mainText.Text;
            set => mainText.Text = value;
        }

        public string SubText
        {
            get => subText.Text;
            set => subText.Text = value;
        }

        public Dictionary<string, object> MainTextPropertyMap
        {
            set => mainText.SetProperty(value);
        }

        public int MainTextUnitSizeHeight
        {
            get => mainText.UnitSizeHeight;
            set => mainText.UnitSizeHeight = value;
        }

        public int SubTextUnitSizeHeight
        {
            get => subText.UnitSizeHeight;
            set => subText.UnitSizeHeight = value;
        }

        public string MainImageResourceURL
        {
            get => mainImage.ResourceUrl;
            set => mainImage.ResourceUrl = value;
        }

        public bool ImageBoxVisibility
        {
            get => mainImage.Visibility;
            set => SetShown(mainImage, value);
        }

        public new bool CheckBoxVisibility
        {
            get => selection.Visibility;
            set => SetShown(selection, value);
        }

        public bool Checked
        {
            get => selection.IsSelected;
            set => selection.IsSelected = value;
        }

        public bool SliderVisibility
        {
            get => slider.Visibility;
            set => SetShown(slider, value);
        }

        public int SliderMinValue
        {
            get => slider.MinValue;
            set => slider.MinValue = value;
        }

        public int SliderMaxValue
        {
            get => slider.MaxValue;
            set => slider.MaxValue = value;
        }

        public int SliderStep
        {
            get => slider.Step;
            set => slider.Step = value;
        }

        public int SliderCurrentValue
        {
            get => slider.CurrentValue;
            set => slider.CurrentValue = value;
        }

        public int InfoAreaItemGap
        {
            get => infoArea.LayoutParam.ItemGap;
            set => infoArea.LayoutParam.ItemGap = value;
        }

        public UnitSize ComponentAreaUnitSize
        {
            get => componentArea.UnitSize;
            set => componentArea.UnitSize = value;
        }

        /// <summary>The view shown in the component area (replacing the previous one).</summary>
        public View ComponentAreaContent
        {
            get => componentAreaContent;
            set
            {
                if (componentAreaContent != null && componentAreaContent.GetParent() == componentArea)
                {
                    componentArea.Remove(componentAreaContent);
                }
                componentAreaContent = value;
                if (value != null)
                {
                    componentArea.Add(value);
                }
            }
        }

        private static void SetShown(View view, bool shown)
        {
            if (shown)
            {
                view.Show();
            }
            else
            {
                view.Hide();
            }
        }
    }

    /// <summary>The preset of a slider (where its value tooltip stands).</summary>
    public class SliderPresetBase : PresetBase
    {
        public enum TooltipPositionTypes { TOP, BOTTOM, LEFT, RIGHT }
    }

    /// <summary>A slider between MinValue and MaxValue moved by Step: the arrow keys of its direction step it.</summary>
    public class SliderBase : Component
    {
        private int currentValue;
        private readonly string increaseKey;
        private readonly string decreaseKey;

        protected SliderBase(string presetName, string type, string increaseKey, string decreaseKey) : base(presetName, type)
        {
            this.increaseKey = increaseKey;
            this.decreaseKey = decreaseKey;
            Focusable = true;
            AddElement("TitleMinus", new TextBox("C_TextBoxSingleLine_01"));
            AddElement("Slider", new Component());
            AddElement("TitlePlus", new TextBox("C_TextBoxSingleLine_01"));
            Tooltip = AddElement("Tooltip", new Tooltip("C_TooltipSingleLine_01") { MinimumUnitSize = new UnitSize(0, 0), MaximumUnitSize = new UnitSize(0, 0) });
        }

        public event EventHandler<ValueChangedArgs> ValueChangedEvent;

        public int MinValue { get; set; }

        public int MaxValue { get; set; } = 100;

        public int Step { get; set; } = 1;

        public int CurrentValue
        {
            get => currentValue;
            set
            {
                if (value != currentValue)
                {
                    int previous = currentValue;
                    currentValue = value;
                    ValueChangedEvent?.Invoke(this, new ValueChangedArgs { PreviousValue = previous, CurrentValue = value });
                }
            }
        }

        public int RootLayoutItemGap { get; set; }

        public bool MinusIndicatorVisibility { get; set; } = true;

        public bool PlusIndicatorVisibility { get; set; } = true;

        public SliderPresetBase.TooltipPositionTypes TooltipPositionType { get; set; }

        public Tooltip Tooltip { get; }

        public string TooltipText { get; set; }

        public string TooltipLabel
        {
            get => Tooltip.Text;
            set => Tooltip.Text = value;
        }

        /// <summary>Steps the value for the slider's arrow keys, kept within MinValue..MaxValue.</summary>
        internal bool StepByKey(Key key)
        {
            if (key.State != Key.StateType.Down || Disabled)
            {
                return false;
            }
            int direction = key.KeyPressedName == increaseKey ? 1 : key.KeyPressedName == decreaseKey ? -1 : 0;
            if (direction == 0)
            {
                return false;
            }
            CurrentValue = Math.Max(MinValue, Math.Min(MaxValue, currentValue + direction * Step));
            return true;
        }

        public class ValueChangedArgs : EventArgs
        {
            public int PreviousValue { get; set; }
            public int CurrentValue { get; set; }
        }
    }

    /// <summary>A horizontal slider: Right raises, Left lowers the value (before the caller's own key handlers see the key).</summary>
    public partial class BasicSliderH : SliderBase
    {
        public BasicSliderH(string presetName) : base(presetName, "BasicSliderH", "Right", "Left")
        {
            KeyEvent += (s, e) => StepByKey(e.Key);
        }

        public string TitleLeft
        {
            get => (GetElement("TitleMinus") as TextBox).Text;
            set => (GetElement("TitleMinus") as TextBox).Text = value;
        }

        public string TitleRight
        {
            get => (GetElement("TitlePlus") as TextBox).Text;
            set => (GetElement("TitlePlus") as TextBox).Text = value;
        }
    }

    /// <summary>A vertical slider: Up raises, Down lowers the value.</summary>
    public class BasicSliderV : SliderBase
    {
        public BasicSliderV(string presetName) : base(presetName, "BasicSliderV", "Up", "Down") { }

        public string TitleTop
        {
            get => (GetElement("TitlePlus") as TextBox).Text;
            set => (GetElement("TitlePlus") as TextBox).Text = value;
        }

        public string TitleBottom
        {
            get => (GetElement("TitleMinus") as TextBox).Text;
            set => (GetElement("TitleMinus") as TextBox).Text = value;
        }

        public override bool OnKey(Key key) => StepByKey(key) || base.OnKey(key);
    }

    /// <summary>A slider of DotCount dots: Left/Right move the current dot, Return selects it.</summary>
    public class LevelSliderH : Component
    {
        private int currentDotIndex;
        private int selectedDotIndex;

        public LevelSliderH(string presetName) : base(presetName, "LevelSliderH")
        {
            Focusable = true;
            AddElement("TextLeft", new TextBox("C_TextBoxSingleLine_01"));
            var slider = AddElement("Slider", new Component());
            slider.Add(new ImageBox { ResourceUrl = "i_img_levelslider_bg.svg" });
            AddElement("TextRight", new TextBox("C_TextBoxSingleLine_01"));
            KeyEvent += OnLevelKey;
        }

        public event EventHandler<ValueChangedArgs> ValueChangedEvent;

        public event EventHandler<SelectedDotChangedArgs> SelectedDotChangedEvent;

        public int DotCount { get; set; } = 3;

        public bool GradientBarEnabled { get; set; } = true;

        public string TextLeft
        {
            get => (GetElement("TextLeft") as TextBox).Text;
            set => (GetElement("TextLeft") as TextBox).Text = value;
        }

        public string TextRight
        {
            get => (GetElement("TextRight") as TextBox).Text;
            set => (GetElement("TextRight") as TextBox).Text = value;
        }

        public int CurrentDotIndex
        {
            get => currentDotIndex;
            set => currentDotIndex = value;
        }

        public int SelectedDotIndex
        {
            get => selectedDotIndex;
            set
            {
                if (value != selectedDotIndex)
                {
                    int previous = selectedDotIndex;
                    selectedDotIndex = value;
                    SelectedDotChangedEvent?.Invoke(this, new SelectedDotChangedArgs { PreviousSelectedDotIndex = previous, NewSelectedDotIndex = value });
                }
            }
        }

        private bool OnLevelKey(object sender, KeyEventArgs e)
        {
            if (e.Key.State != Key.StateType.Down || Disabled)
            {
                return false;
            }
            switch (e.Key.KeyPressedName)
            {
                case "Left":
                case "Right":
                    int next = currentDotIndex + (e.Key.KeyPressedName == "Right" ? 1 : -1);
                    if (next < 0 || next >= DotCount)
                    {
                        return false;
                    }
                    int current = currentDotIndex;
                    currentDotIndex = next;
                    ValueChangedEvent?.Invoke(this, new ValueChangedArgs { CurrentDotIndex = current, NextDotIndex = next });
                    return true;
                case "Return":
                    SelectedDotIndex = currentDotIndex;
                    return true;
            }
            return false;
        }

        public class ValueChangedArgs : EventArgs
        {
            public int CurrentDotIndex { get; set; }
            public int NextDotIndex { get; set; }
        }

        public class SelectedDotChangedArgs : EventArgs
        {
            public int PreviousSelectedDotIndex { get; set; }
            public int NewSelectedDotIndex { get; set; }
        }
    }

    /// <summary>An image tile: a main image on a background, Return executes it.</summary>
    public class ImageTileBasic : Component
    {
        private readonly ImageBox mainImage;

        public ImageTileBasic(string presetName) : base(presetName, "ImageTileBasic")
        {
            Focusable = true;
            mainImage = AddElement("MainImage", new ImageBox());
        }

        public string MainImageResourceURL
        {
            get => mainImage.ResourceUrl;
            set => mainImage.ResourceUrl = value;
        }

        public bool StrokeEnabled { get; set; } = true;
    }

    /// <summary>A wide progress bar of CurrentValue within MinValue..MaxValue, with a total value text.</summary>
    public partial class ProgressBarWide : Component
    {
        private readonly TextBox totalValue;

        public ProgressBarWide(string presetName) : base(presetName, "ProgressBarWide")
        {
            AddElement("Bar", new Component());
            totalValue = AddElement("TotalValue", new TextBox("C_TextBoxSingleLine_01"));
        }

        public int MinValue { get; set; }

        public int MaxValue { get; set; } = 100;

        public int CurrentValue { get; set; }

        public string TotalValueText
        {
            get => totalValue.Text;
            set => totalValue.Text = value;
        }
    }

    /// <summary>A one-line text input field with a hint text and an icon.</summary>
    public partial class InputFieldWide : Component
    {
        private readonly TextBox text;
        private readonly TextBox hint;
        private readonly ImageBox icon;

        public InputFieldWide(string presetName) : base(presetName, "InputFieldWide")
        {
            Focusable = true;
            icon = AddElement("Icon", new ImageBox());
            hint = AddElement("HintText", new TextBox("C_TextBoxSingleLine_01"));
            text = AddElement("Text", new TextBox("C_TextBoxSingleLine_01"));
        }

        // The new text goes with the event (the home source widget, 004, reads it).
        public event EventHandler<string> TextChanged;

        public string Text
        {
            get => text.Text;
            set
            {
                if (text.Text != value)
                {
                    text.Text = value;
                    if (string.IsNullOrEmpty(value))
                    {
                        hint.Show();
                    }
                    else
                    {
                        hint.Hide();
                    }
                    TextChanged?.Invoke(this, value);
                }
            }
        }

        public string HintText
        {
            get => hint.Text;
            set => hint.Text = value;
        }

        public string IconResourceURL
        {
            get => icon.ResourceUrl;
            set => icon.ResourceUrl = value;
        }
    }

    /// <summary>Plays a series of images on an attached image view; here playing shows the last image at once.</summary>
    public class FrameAnimation : Animation
    {
        private ImageView target;

        public string[] ImageArray { get; set; }

        public int FPS { get; set; } = 60;

        public States AnimationState => State;

        public void Attach(ImageView view) => target = view;

        public void Detach() => target = null;

        public new void Play()
        {
            if (target != null && ImageArray != null && ImageArray.Length > 0)
            {
                target.ResourceUrl = ImageArray[ImageArray.Length - 1];
            }
            base.Play();
        }
    }

    /// <summary>A horizontal spinner of texts: Left/Right step through TextStringList.</summary>
    public class SpinControlH : SpinControlBase
    {
        private readonly TextBox text;
        private List<string> textStringList = new List<string>();

        public SpinControlH(string presetName) : base(presetName)
        {
            Focusable = true;
            AddElement("IndicatorL", new FrameImageBox());
            text = AddElement("Text", new TextBox("C_TextBoxSingleLine_01"));
            AddElement("IndicatorR", new FrameImageBox());
        }

        public List<string> TextStringList
        {
            get => textStringList;
            set
            {
                textStringList = value ?? new List<string>();
                text.Text = textStringList.Count > 0 ? textStringList[0] : string.Empty;
            }
        }
    }

    /// <summary>A two-row PIN field: the PIN is entered in the first row and confirmed in the second.</summary>
    public class Pin2Line : PinBase
    {
        public Pin2Line(uint pinBoxCount = 4) : base("C_PIN1Line_01", 2, pinBoxCount)
        {
            if (PresetManager.GetPreset(presetName) is CPin1Line preset)
            {
                elements = preset.elements;
                elementName = preset.ElementName;
                for (int num = 0; num < pinBoxCount * 2; num++)
                {
                    preset.CreatePinBox(num + 1, pinBoxSize, pinNumSize);
                }
                AddActionToUIPlate();
                CreateTree();
                RegisterPinBoxFinishedEvent();
            }
            AddElement("ConfirmMessage", new TextBox("C_TextBoxSingleLine_01"));
        }

        public string EnterMessageText
        {
            get => (GetElement("Message") as TextBox)?.Text;
            set
            {
                if (GetElement("Message") is TextBox message)
                {
                    message.Text = value;
                }
            }
        }

        public string ConfirmMessageText
        {
            get => (GetElement("ConfirmMessage") as TextBox)?.Text;
            set => (GetElement("ConfirmMessage") as TextBox).Text = value;
        }
    }

    /// <summary>A card: a focusable panel with an optional stroke.</summary>
    public class Card : Component
    {
        public Card(string presetName) : base(presetName, "Card") { }

        public bool StrokeEnabled { get; set; }
    }

    /// <summary>A blurred, dimmed panel behind the menu.</summary>
    public partial class BlurView : Component
    {
        public enum BlurViewType { Low, Medium, High }

        public enum BlurViewStyle { BackgroundColor, BackgroundImage }

        public BlurView(BlurViewType type, BlurViewStyle style) : base()
        {
            Type = type;
            Style = style;
        }

        public BlurViewType Type { get; }

        public BlurViewStyle Style { get; }

        public float DimmingLevel { get; set; }
    }

    /// <summary>A horizontal bar (track) whose body is a view of the given type.</summary>
    public class BarHBase : Component
    {
        public BarHBase() : base() { }

        public View Body { get; private set; }

        /// <summary>The colour preset of the bar body.</summary>
        public string ThemeColorPreset { get; set; }

        public void CreateBarH(Type bodyType)
        {
            Body = (View)Activator.CreateInstance(bodyType);
            Body.Name = "BarBody";
            Add(Body);
        }
    }
}

namespace Tizen.TV.FLUX.Component
{
    public abstract partial class Bridge
    {
        /// <summary>Lets the bridge set properties of a group's title text.</summary>
        public virtual void GetTitleTextProperty(int groupIndex, Dictionary<string, object> propertyMap) { }

        /// <summary>Whether a divider is drawn after the group.</summary>
        public virtual bool IsNeedGroupDivider(int groupIndex) => false;

        /// <summary>The view of a group title of the type; null for none.</summary>
        public virtual Component OnCreateGroupTitle(string titleType) => null;
    }
}
