// FLUX core (own code, namespace Tizen.TV.FLUX.Component): the basic controls the components are built of
// (image and text boxes, plates, tooltips, selections, spinners, pagination and picker presets, mouse arrows,
// the animation player). Values are kept and shown in the view tree; nothing is drawn, animations end at once.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;

namespace Tizen.TV.FLUX.Component
{
    public enum EventTypes
    {
        None,
        Key,
        Touch,
        Clicked,
        ValueChanged,
        FocusChanged,
    }

    public class InputDeviceChangedEventArgs : EventArgs
    {
        public Tizen.TV.Application.Window.CursorMgrUtilExtension.DevClass LastInputDevice { get; set; }
        public Tizen.TV.Application.Window.CursorMgrUtilExtension.DevClass CurrentInputDevice { get; set; }
    }

    /// <summary>Property values of one indexed part (a spinner, a delimiter) of a composite component.</summary>
    public class KeyValueOfProperty
    {
        public int Index { get; set; }
        public Dictionary<string, object> PropertyMap { get; set; } = new Dictionary<string, object>();
    }

    public enum MotionTypes
    {
        Basic_01,
        Basic_02,
        Scroll_01,
        Focus_01,
        // Kinds of motion the FLUX lists name (combined with | where a jump without bounce is wanted).
        Opacity = 16,
        Jump = 32,
        BounceNone = 64,
    }

    /// <summary>Animates view properties; on this host an animation ends at once with its final values.</summary>
    public partial class FluxAnimationPlayer : IDisposable
    {
        private readonly List<(object target, string property, object value)> steps = new List<(object, string, object)>();

        public FluxAnimationPlayer() { }

        public FluxAnimationPlayer(MotionTypes motionType)
        {
            MotionType = motionType;
        }

        public enum States { Stopped, Playing, Paused }

        public enum EndActions { Cancel, Discard, StopFinal }

        public MotionTypes MotionType { get; }

        public States State { get; private set; } = States.Stopped;

        public event EventHandler Finished;

        public void AnimateTo(object target, string property, object destination) => steps.Add((target, property, destination));

        /// <summary>Animates between the start and end times (ms) along the curve; here the destination is set on Play.</summary>
        public void AnimateTo(object target, string property, object destination, int startTime, int endTime, Vector4 curve) => AnimateTo(target, property, destination);

        public void Clear() => steps.Clear();

        /// <summary>Sets every animated property to its destination and raises Finished.</summary>
        public void Play()
        {
            State = States.Playing;
            foreach (var (target, property, value) in steps.ToArray())
            {
                PropertyInfo info = target?.GetType().GetProperty(property);
                if (info != null && info.CanWrite)
                {
                    info.SetValue(target, Convert.ChangeType(value, info.PropertyType));
                }
            }
            State = States.Stopped;
            Finished?.Invoke(this, EventArgs.Empty);
        }

        public void Stop(EndActions endAction = EndActions.Cancel) => State = States.Stopped;

        public void Reset(EndActions endAction = EndActions.Cancel)
        {
            Stop(endAction);
            Clear();
        }

        public void Dispose()
        {
            Stop();
            Clear();
            Finished = null;
        }
    }

    /// <summary>An image element: the image url is shown by an image view child.</summary>
    public partial class ImageBox : Component
    {
        private readonly ImageView image = new ImageView { Name = "Image" };

        public ImageBox() : base()
        {
            image.WidthResizePolicy = ResizePolicyType.FillToParent;
            image.HeightResizePolicy = ResizePolicyType.FillToParent;
            Add(image);
        }

        public ImageBox(string presetName) : base(presetName, null)
        {
            Add(image);
        }

        public string ResourceUrl
        {
            get => image.ResourceUrl;
            set => image.ResourceUrl = value;
        }

        public bool SynchronousLoading { get; set; }

        public Color OverlayColor { get; set; }

        public override bool SetColorByPropertyInternal(string property, Color color)
        {
            if (property == "OverlayColor")
            {
                OverlayColor = color;
                return true;
            }
            return base.SetColorByPropertyInternal(property, color);
        }

        /// <summary>The names ScaleType takes.</summary>
        public static partial class ScaleTypes
        {
            // Names the channel manager's generated layouts (003) use.
            public const string Best = "Best";
            public const string FitInside = "FitInside";
            public const string FitOutside = "FitOutside";

            public const string FitCenter = "FitCenter";
            public const string CenterCrop = "CenterCrop";

            public const string AspectFitToFrame = "AspectFitToFrame";
            public const string ScaleToSpecificSize = "ScaleToSpecificSize";
        }

        public static readonly BindableProperty ResourceUrlProperty =
            BindableProperty.Create(nameof(ResourceUrl), typeof(string), typeof(ImageBox), null,
                propertyChanged: (b, o, n) => ((ImageBox)b).ResourceUrl = (string)n);

        public bool UseOverlayColor { get; set; }
        public string ThemeOverlayColorChip { get; set; }
        /// <summary>The mask image (its alpha cuts the picture).</summary>
        public string AlphaMaskUrl { get; set; }

        public void ClearBackground() => BackgroundColor = Color.Transparent;

        public enum LoadingStatusTypes { Preparing, Loading, Ready, Failed, Loaded = Ready, LoadingSucceeded = Ready }

        public class ResourceReadyEventArgs : EventArgs { }

        private EventHandler<ResourceReadyEventArgs> resourceReady;
        private bool resourceReadyHooked;

        /// <summary>Raised when the image of the url set last is loaded (or failed to load).</summary>
        public event EventHandler<ResourceReadyEventArgs> ResourceReady
        {
            add
            {
                resourceReady += value;
                if (!resourceReadyHooked)
                {
                    resourceReadyHooked = true;
                    image.ResourceReady += (s, e) => resourceReady?.Invoke(this, new ResourceReadyEventArgs());
                }
            }
            remove { resourceReady -= value; }
        }

        /// <summary>Ready when the url names a remote image or a file that exists, else Failed.</summary>
        public LoadingStatusTypes LoadingStatus
        {
            get
            {
                string url = ResourceUrl;
                if (string.IsNullOrEmpty(url))
                {
                    return LoadingStatusTypes.Preparing;
                }
                return url.StartsWith("http") || global::System.IO.File.Exists(url) ? LoadingStatusTypes.Ready : LoadingStatusTypes.Failed;
            }
        }

        public bool AutoTransparencyEnabled { get; set; }
        public int UnitPadding { get; set; }
        public string ScaleType { get; set; }
        public bool CropToMask { get; set; }

        public bool RoundCornerStrokeEnabled { get; set; }
    }

    /// <summary>A frame animation image (a folder of frames); playing ends at once on the last frame.</summary>
    public partial class FrameImageBox : ImageBox
    {
        private int minFrame;
        private int maxFrame = -1;

        public FrameImageBox() : base() { }

        public event EventHandler<FinishedEventArgs> Finished;

        public string FolderPath { get; set; }

        public int CurrentFrameIndex { get; set; }

        /// <summary>The index of the last frame of the loaded frames.</summary>
        public int LastFrameIndex { get; set; }

        /// <summary>How often the frames play (-1: endlessly).</summary>
        public int LoopCount { get; set; } = 1;

        /// <summary>True when the light animation is off (the completion is not waited for).</summary>
        public bool LiteAnimationOff { get; set; }

        public enum EndActions { Cancel, Discard, StopFinal }

        public void SetMinandMaxFrame(int min, int max)
        {
            minFrame = min;
            maxFrame = max;
        }

        public void SetMinandMaxFrame(int min, int max, bool loop) => SetMinandMaxFrame(min, max);

        public void Play()
        {
            CurrentFrameIndex = maxFrame >= 0 ? maxFrame : CurrentFrameIndex;
            Finished?.Invoke(this, new FinishedEventArgs());
        }

        public void Stop(EndActions endAction = EndActions.Cancel)
        {
            if (endAction == EndActions.Discard)
            {
                CurrentFrameIndex = minFrame;
            }
        }

        public void PlayPressFeedbackAnimation() { }

        public class FinishedEventArgs : EventArgs { }

        public bool IsPaused { get; private set; }

        /// <summary>Holds the animation at its current frame.</summary>
        public void Pause()
        {
            IsPaused = true;
        }

        /// <summary>The animation file (frames described in JSON).</summary>
        public string JsonFilePath { get; set; }
    }

    /// <summary>A text element: the text is shown by a text label child.</summary>
    public partial class TextBox : Component
    {
        private readonly TextLabel label = new TextLabel { Name = "Text" };
        private bool isTextEnlarge;

        public TextBox() : base()
        {
            Add(label);
        }

        public TextBox(string presetName) : base(presetName, null)
        {
            Add(label);
        }

        /// <summary>Raised when the large-text setting changes the text size.</summary>
        public event EventHandler EnlargeChangedEvent;

        public string Text
        {
            get => label.Text;
            set
            {
                label.Text = value;
                FitHeightToText();
            }
        }

        public float PointSize
        {
            get => label.PointSize;
            set
            {
                label.PointSize = value;
                FitHeightToText();
            }
        }

        public bool MultiLine
        {
            get => label.MultiLine;
            set => label.MultiLine = value;
        }

        /// <summary>Lines of the text: one per line break (zero for no text).</summary>
        public int LineCount => string.IsNullOrEmpty(Text) ? 0 : Text.Split('\n').Length;

        public Extents UnitPadding { get; set; } = new Extents();

        public int OverflowOption { get; set; }

        public HorizontalAlignment HorizontalAlign
        {
            get => label.HorizontalAlignment;
            set => label.HorizontalAlignment = value;
        }

        public VerticalAlignment VerticalAlign
        {
            get => label.VerticalAlignment;
            set => label.VerticalAlignment = value;
        }

        /// <summary>The font weight (a font style name such as "..._500").</summary>
        public string TextWeight { get; set; }

        /// <summary>Whether the text plays the default select motion when executed.</summary>
        public bool DefaultSelectMotionEnabled { get; set; } = true;

        public bool IsTextEnlarge
        {
            get => isTextEnlarge;
            set
            {
                if (isTextEnlarge != value)
                {
                    isTextEnlarge = value;
                    EnlargeChangedEvent?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public string ThemeTextColorPreset
        {
            get => ThemeColor["TextColor"].ColorPreset;
            set => ThemeColor["TextColor"].ColorPreset = value;
        }

        public string ThemeTextColorChip
        {
            get => ThemeColor["TextColor"].ColorChip;
            set => ThemeColor["TextColor"].ColorChip = value;
        }

        public Color TextColor
        {
            get => label.TextColor;
            set => label.TextColor = value;
        }

        private static readonly string[] ChangeableKeys = { "Text", "PointSize", "TextColor", "MultiLine" };

        /// <summary>Whether SetProperty may change the property of this name.</summary>
        public bool CanBeChanged(string key) => ChangeableKeys.Contains(key);

        /// <summary>Sets the named properties.</summary>
        public void SetProperty(Dictionary<string, object> propertyMap)
        {
            ComponentProperties.Set(this, propertyMap);
        }

        public override bool SetColorByPropertyInternal(string property, Color color)
        {
            if (property == "TextColor")
            {
                TextColor = color;
                return true;
            }
            return base.SetColorByPropertyInternal(property, color);
        }

        /// <summary>The OverflowOption value names the home app's toasts use.</summary>
        public static class OverflowOptionType
        {
            public const int Shrink = 3;
        }

        /// <summary>The colour theme of the text (a colour chip name), as the text colour chip.</summary>
        public string ColorTheme
        {
            get => ThemeTextColorChip;
            set => ThemeTextColorChip = value;
        }

        /// <summary>Whether the large-text setting may enlarge this text.</summary>
        public bool TextEnlargeEnabled { get; set; } = true;

        public bool MatchSystemLanguageDirection
        {
            get => label.MatchSystemLanguageDirection;
            set => label.MatchSystemLanguageDirection = value;
        }

        public float LineGap { get; set; }

        public Vector2 ShadowOffset { get; set; }

        public Vector2 OutStrokeOffset { get; set; }

        public float OutStrokeWidth { get; set; }

        /// <summary>Whether the text is cut out of its background.</summary>
        public bool Cutout { get; set; }

        /// <summary>Lays the text out again after its properties changed.</summary>
        public void Update() => label.Text = Text;

        /// <summary>OverflowOption values by the names callers use.</summary>
        public static class Overflow
        {
            public const int CLIP_TO_BOX = Constant.TextOverflowType.None;
        }

        public static class OverflowOptions
        {
            public const int ELLIPSIS_END = Constant.TextOverflowType.Ellipsis;
            public const int WRAP = TextBoxOverflowOption.MultiLine;
        }

        public static class OverflowType
        {
            public const int MarqueeSet1Second = Constant.TextOverflowType.Marquee;
            public const int ShrinkToFit = TextBoxOverflowOption.ShrinkToFit;
        }

        public bool EnableMarkup { get; set; }

        /// <summary>
        /// A wrapping (multi-line) text box given no height takes the height of its text: one line per line break,
        /// each the point size in pixels (72 points, 96 pixels an inch) plus the line gap. Nothing is measured or drawn.
        /// </summary>
        private void FitHeightToText()
        {
            if (OverflowOption != TextBoxOverflowOption.MultiLine || UnitSizeHeight != 0)
            {
                return;
            }
            SizeHeight = LineCount * (PointSize * 96f / 72f + LineGap);
        }
    }

    internal static class ComponentProperties
    {
        /// <summary>Sets public properties by name; values are converted to the property's type.</summary>
        internal static void Set(object target, Dictionary<string, object> propertyMap)
        {
            if (propertyMap == null)
            {
                return;
            }
            foreach (var pair in propertyMap)
            {
                PropertyInfo info = target.GetType().GetProperty(pair.Key);
                if (info != null && info.CanWrite)
                {
                    object value = pair.Value;
                    if (value != null && !info.PropertyType.IsInstanceOfType(value))
                    {
                        value = Convert.ChangeType(value, info.PropertyType);
                    }
                    info.SetValue(target, value);
                }
            }
        }
    }

    /// <summary>A plate (background panel) whose look follows its state.</summary>
    public partial class UIPlate : Component
    {
        private readonly Dictionary<string, Dictionary<string, object>> stateProperties = new Dictionary<string, Dictionary<string, object>>();

        public UIPlate() : base() { }

        public UIPlate(string presetName, bool shadowEnable) : base(presetName, null)
        {
            ShadowEnable = shadowEnable;
        }

        public bool ShadowEnable { get; set; } = true;

        /// <summary>Sets a property value used in a state.</summary>
        public void UpdateStateProperty(string state, string property, object value)
        {
            if (!stateProperties.TryGetValue(state, out var properties))
            {
                properties = new Dictionary<string, object>();
                stateProperties[state] = properties;
            }
            properties[property] = value;
            if (State.CurrentState == state)
            {
                ApplyComponentStateSpec(state);
            }
        }

        internal object GetStateProperty(string state, string property)
        {
            return stateProperties.TryGetValue(state, out var properties) && properties.TryGetValue(property, out object value) ? value : null;
        }

        internal override void ApplyComponentStateSpec(string currentState, FluxAnimationPlayer animator = null)
        {
            if (GetStateProperty(currentState, "BackgroundPlaneColor") is Color color)
            {
                BackgroundColor = color;
            }
        }

        /// <summary>The plate's shape ("Rect", "RoundRect", "Round").</summary>
        public string PlateType { get; set; }

        public string PlaneImageResourceURL { get; set; }

        /// <summary>Whether the plate draws its stroke colour.</summary>
        public bool BackgroundStrokeColorVisible { get; set; } = true;
    }

    /// <summary>The shape of a plate (rect, round rect, round) and its plane and stroke.</summary>
    public class PlateShape : UIPlate
    {
        public PlateShape(string plateType) : base()
        {
            PlateType = plateType;
        }

        public string PlateType { get; }

        public double UnitRadius { get; set; }

        public string BackgroundResourceURL { get; set; }

        public Color PlaneColor { get; set; }

        public Color StrokeColor { get; set; }

        public double StrokeWidth { get; set; }

        public float BorderlineOffset { get; set; }

        internal virtual void DrawRound() { }
        internal virtual void DrawRoundRect() { }
        internal virtual void DrawRect() { }
        internal virtual void DrawBackground() { }
        internal virtual void DrawStrokeColor() { }
        internal virtual void UpdateStrokeWidth() { }
    }

    /// <summary>A tooltip bubble with a text.</summary>
    public partial class Tooltip : Component
    {
        public Tooltip() : base() { }

        public Tooltip(string presetName) : base(presetName, null) { }

        public string Text { get; set; }

        public void SetColorMode(ColorMode mode) => ColorMode = mode;

        public void ShowWithAppearAnimation() => Show();

        public void HideWithDisappearAnimation() => Hide();

        public float PointSize { get; set; }

        /// <summary>The side of the tooltip its arrow points from.</summary>
        public enum ArrowImagePosition { Top, Bottom, Left, Right, Up = Top, BOTTOM_CENTER = Bottom, BOTTOM_LEFT = Bottom, BOTTOM_RIGHT = Bottom, BottomRight = Bottom, TopLeft = Top, TopRight = Top }

        public Tooltip(string presetName, string text) : this(presetName)
        {
            Label = text;
        }

        public string Label
        {
            get => Text;
            set => Text = value;
        }

        public ArrowImagePosition ArrowPosition { get; set; }

        public int MultiLineMaxWidth { get; set; }
    }

    /// <summary>A tray of small info icons on a tile.</summary>
    public class InfoTray : Component
    {
        public InfoTray() : base() { }

        public InfoTray(string presetName) : base(presetName, null) { }
    }

    /// <summary>A selectable control (check box, radio button, switch): Return toggles it.</summary>
    public class Selection : Component
    {
        private bool isSelected;

        public Selection(string presetName, string type) : base(presetName, type)
        {
            Focusable = true;
        }

        public event EventHandler<SelectedChangedEventArgs> SelectedChanged;

        public bool IsSelected
        {
            get => isSelected;
            set
            {
                if (isSelected != value)
                {
                    isSelected = value;
                    Selected = value;
                    SelectedChanged?.Invoke(this, new SelectedChangedEventArgs { IsSelected = value });
                }
            }
        }

        public override bool OnKey(Key key)
        {
            if (key.State == Key.StateType.Down && (key.KeyPressedName == "Return" || key.KeyPressedName == "KP_Enter") && !Disabled)
            {
                IsSelected = !IsSelected;
                RaiseExecute(new ExecuteEventArgs { EventType = EventTypes.Key });
                return true;
            }
            return base.OnKey(key);
        }

        public class SelectedChangedEventArgs : EventArgs
        {
            public bool IsSelected { get; set; }
        }
    }

    public class CheckBox : Selection
    {
        public CheckBox(string presetName, bool focusable) : base(presetName, "CheckBox")
        {
            Focusable = focusable;
        }
    }

    /// <summary>A text tile (one, two or three lines) with an optional check box.</summary>
    public partial class TextTileBase : Component
    {
        public TextTileBase(string presetName, bool focusable) : base(presetName, null)
        {
            Focusable = focusable;
        }

        public bool CheckBoxVisibility { get; set; } = true;

        internal bool enableCommonStrokeView = true;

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

        public string MainImageResourceURL { get; set; }
        public string SubText1 { get; set; }
        public UnitSize ComponentAreaUnitSize { get; set; }
    }

    public partial class TextTileSingleLine : TextTileBase
    {
        public TextTileSingleLine(string presetName = "C_TextTileSingleLine_01", bool focusable = true) : base(presetName, focusable) { }

        public TextTileSingleLine(bool focusable, string presetName, SelectionTypes selectionType, bool selectionVisibility) : base(presetName, focusable)
        {
            SelectionType = selectionType;
            SelectionVisibility = selectionVisibility;
        }

        public HorizontalAlignment MainTextHorizontalAlignment { get; set; }

        /// <summary>A tile whose text may be shortened (ellipsis) when it does not fit.</summary>
        public TextTileSingleLine(string presetName, bool isShortenText, bool focusable = true) : this(presetName, focusable)
        {
            IsShortenText = isShortenText;
        }

        /// <summary>Whether the text is shortened (ellipsis) when it does not fit.</summary>
        public bool IsShortenText { get; }

        private readonly TextLabel mainLabel = new TextLabel { Name = "MainText" };
        private bool mainLabelAdded;

        /// <summary>The text of the tile.</summary>
        public string MainText
        {
            get => mainLabel.Text;
            set
            {
                if (!mainLabelAdded)
                {
                    mainLabelAdded = true;
                    Add(mainLabel);
                }
                mainLabel.Text = value;
            }
        }

        /// <summary>The check box state (shown as the Selected state).</summary>
        public bool Checked
        {
            get => Selected;
            set => Selected = value;
        }
    }

    public partial class TextTileDoubleLine : TextTileBase
    {
        public TextTileDoubleLine(string presetName = "C_TextTileDoubleLine_01", bool focusable = true) : base(presetName, focusable)
        {
            // The free area beside the texts (e.g. the menu's account picture).
            AddElement("ComponentArea", new Component());
        }

        public Dictionary<string, object> SubText1PropertyMap { get; set; }

        public float SubTextUnitSizeHeight { get; set; }
    }

    public class TextTileTripleLine : TextTileBase
    {
        public TextTileTripleLine(string presetName = "C_TextTileTripleLine_01", bool focusable = true) : base(presetName, focusable) { }
    }

    /// <summary>A spinner of values.</summary>
    public class SpinControlBase : Component
    {
        public SpinControlBase() : base() { }

        public SpinControlBase(string presetName) : base(presetName, null) { }

        public event EventHandler<ValueChangedArgs> ValueChangedEvent;

        internal void RaiseValueChanged(ValueChangedArgs args) => ValueChangedEvent?.Invoke(this, args);

        public class ValueChangedArgs : EventArgs
        {
            public int PreviousValue { get; set; }
            public int CurrentValue { get; set; }
        }
    }

    /// <summary>A vertical number spinner between MinValue and MaxValue; Up/Down step it, digits type it.</summary>
    public partial class SpinControlV : SpinControlBase
    {
        private int currentValue;
        private string typed = "";

        public SpinControlV() : base()
        {
            Focusable = true;
        }

        public SpinControlV(string presetName) : base(presetName)
        {
            Focusable = true;
        }

        public int MinValue { get; set; }
        public int MaxValue { get; set; } = 99;
        public bool Loop { get; set; } = true;
        public bool AutoLaunchNumberKeyPadEnabled { get; set; }
        public bool AutoProcessNumberKeyEnabled { get; set; }
        public Dictionary<string, object> CurrentValuePropertyMap { get; set; }

        public int CurrentValue
        {
            get => currentValue;
            set
            {
                int clamped = Math.Max(MinValue, Math.Min(MaxValue, value));
                if (clamped != currentValue)
                {
                    int old = currentValue;
                    currentValue = clamped;
                    RaiseValueChanged(new ValueChangedArgs { PreviousValue = old, CurrentValue = clamped });
                }
            }
        }

        private static readonly string[] ChangeableKeys = { "MinValue", "MaxValue", "CurrentValue", "Loop" };

        public bool CanBeChanged(string key) => ChangeableKeys.Contains(key);

        public void SetProperty(Dictionary<string, object> propertyMap) => ComponentProperties.Set(this, propertyMap);

        /// <summary>One step: down the values (true) or up (false, the picker's Up key), wrapping round when Loop is on.</summary>
        public void PlayAnimation(bool isDown)
        {
            int next = currentValue + (isDown ? -1 : 1);
            if (next > MaxValue)
            {
                next = Loop ? MinValue : MaxValue;
            }
            else if (next < MinValue)
            {
                next = Loop ? MaxValue : MinValue;
            }
            CurrentValue = next;
        }

        /// <summary>A digit key: digits typed in a row form the value while it stays within MaxValue.</summary>
        public void UpdateCurrentValueByPressedNumberKey(string keyPressedName)
        {
            string digit = keyPressedName.Substring(keyPressedName.Length - 1);
            string candidate = typed + digit;
            if (!int.TryParse(candidate, out int value) || value > MaxValue)
            {
                candidate = digit;
                int.TryParse(candidate, out value);
            }
            typed = candidate.Length >= MaxValue.ToString().Length ? "" : candidate;
            CurrentValue = value;
        }

        /// <summary>Texts shown instead of the numbers (index = value - MinValue).</summary>
        public List<string> TextStringList { get; set; }

        /// <summary>Whether stepping past an end wraps to the other end.</summary>
        public bool LoopingEnabled { get; set; }

        /// <summary>The number format of the shown values (e.g. "D2").</summary>
        public string TextFormat { get; set; }
    }

    /// <summary>A step indicator or pagination: TotalStep dots, the one at CurrentStep marked.</summary>
    public class PaginationBase : Component
    {
        private int totalStep;
        private int currentStep;
        internal int previousStep = -1;

        public PaginationBase(string presetName) : base(presetName, null) { }

        public UnitSize DotSize { get; set; }

        public int TotalStep
        {
            get => totalStep;
            set
            {
                totalStep = Math.Max(0, value);
                UpdatePageImages();
                UpdateStep();
            }
        }

        public int CurrentStep
        {
            get => currentStep;
            set
            {
                currentStep = value;
                UpdateStep();
            }
        }

        internal bool CheckStepValue(int step) => step >= 0 && step < totalStep;

        internal virtual void UpdatePageImages() { }

        internal virtual void UpdateStep() { }
    }

    /// <summary>The preset of a pagination: a row of step images.</summary>
    public class PaginationPresetBase : PresetBase
    {
        public PaginationPresetBase()
        {
            StepLayout = new Layout(LayoutTypes.FlexH) { Name = "Steps" };
            AddToElementTree("1", StepLayout, "RootLayout");
        }

        internal Layout StepLayout { get; }

        public List<ComponentBase> Steps { get; } = new List<ComponentBase>();

        /// <summary>Adds one step image to the row.</summary>
        public virtual ComponentBase CreateStep()
        {
            var step = new FrameImageBox { Name = "Step" + (Steps.Count + 1), UnitSizeWidth = 2, UnitSizeHeight = 2 };
            Steps.Add(step);
            StepLayout.Add(step);
            return step;
        }

        public virtual void SetFocused(ComponentBase step) => SetStepState(step, selected: true, disabled: false);

        public virtual void SetNormal(ComponentBase step) => SetStepState(step, selected: false, disabled: false);

        public virtual void SetChecked(ComponentBase step) => SetStepState(step, selected: true, disabled: false);

        public virtual void SetDisabled(ComponentBase step) => SetStepState(step, selected: false, disabled: true);

        private static void SetStepState(ComponentBase step, bool selected, bool disabled)
        {
            if (step != null)
            {
                step.Selected = selected;
                step.Disabled = disabled;
            }
        }
    }

    /// <summary>The preset of a picker: spinners with delimiters between them.</summary>
    public class PickerPresetBase : PresetBase
    {
        public SpinControlV[] SpinArray { get; private set; } = new SpinControlV[0];

        public TextBox[] DelimiterArray { get; private set; } = new TextBox[0];

        /// <summary>Creates spinCount spinners and spinCount-1 delimiters in a row.</summary>
        public virtual void CreatePicker(int spinCount, string delimiter)
        {
            var root = new Layout(LayoutTypes.FlexH) { Name = "RootLayout" };
            AddToElementTree("1", root, "RootLayout");
            SpinArray = new SpinControlV[spinCount];
            DelimiterArray = new TextBox[Math.Max(0, spinCount - 1)];
            for (int i = 0; i < spinCount; i++)
            {
                SpinArray[i] = new SpinControlV { Name = "Spin" + (i + 1), UnitSizeWidth = Constant.PickerWidth[0], UnitSizeHeight = Constant.PickerHeight };
                root.Add(SpinArray[i]);
                AddToElementTree("1-" + (2 * i + 1), SpinArray[i], SpinArray[i].Name);
                if (i < spinCount - 1)
                {
                    DelimiterArray[i] = new TextBox { Name = "Delimiter" + (i + 1), Text = delimiter, UnitSizeWidth = 2, UnitSizeHeight = Constant.PickerHeight };
                    root.Add(DelimiterArray[i]);
                    AddToElementTree("1-" + (2 * i + 2), DelimiterArray[i], DelimiterArray[i].Name);
                }
            }
        }
    }

    public enum MouseArrowItemDirection
    {
        LEFT,
        RIGHT,
        UP,
        DOWN,
    }

    public enum MouseArrowItemType
    {
        LEFT,
        RIGHT,
        UP,
        DOWN,
        // Names the FLUX lists use for the same arrows.
        NormalLeftArrow = LEFT,
        NormalRightArrow = RIGHT,
        Up = UP,
        Down = DOWN,
    }

    public enum MouseArrowEventType
    {
        Started,
        ExecutedDuringMouseDown,
        ContinuouslyExecuted,
        MouseUp,
        // Names the vertical list uses for the three events that turn a page.
        Previous = Started,
        Next = ExecutedDuringMouseDown,
        AliasBlock = ContinuouslyExecuted,
    }

    public enum MouseArrowType
    {
        Horizontal,
        Vertical,
        // Names the lists use: arrows on both sides (left/right) of a horizontal list, up/down of a vertical one.
        ArrowBothSide = Horizontal,
        ScrollableBase = Vertical,
    }

    public class MouseArrowExecuteEventArgs : EventArgs
    {
        public MouseArrowItemType MouseArrowItemType { get; set; }
        public MouseArrowEventType MouseArrowEventType { get; set; }
    }

    /// <summary>One paging arrow (previous or next) shown while a pointer is used; a tap executes it.</summary>
    public class MouseArrowItem : Component
    {
        private bool hovered;

        public MouseArrowItem(MouseArrowItemDirection direction) : base()
        {
            UpdateArrowProperty(direction);
        }

        public event EventHandler<MouseArrowExecuteEventArgs> ArrowItemExecute;

        public event Action<MouseArrowItem, View.TouchEventArgs> ArrowItemTouch;

        public MouseArrowItemType MouseArrowItemType { get; private set; }

        public bool IsArrowImageDisabled { get; private set; }

        public void UpdateArrowProperty(MouseArrowItemDirection direction)
        {
            MouseArrowItemType = (MouseArrowItemType)(int)direction;
        }

        public void UpdateArrowPropertyForUIChanged(MouseArrowItemDirection direction) => UpdateArrowProperty(direction);

        public void SetArrowImageDisabled(bool disabled) => IsArrowImageDisabled = disabled;

        public void UpdatePosition(float offsetX, float offsetY)
        {
            PositionX = offsetX;
            PositionY = offsetY;
        }

        public void ShowWithAnimation() => Show();

        public void HideWithAnimation() => Hide();

        public bool IsHovered() => hovered;

        public override bool OnHover(Hover hover)
        {
            PointStateType state = hover.GetState(0);
            hovered = state == PointStateType.Down || state == PointStateType.Motion || state == PointStateType.Started;
            return base.OnHover(hover);
        }

        public override bool OnTouch(Touch touch)
        {
            ArrowItemTouch?.Invoke(this, new View.TouchEventArgs { Touch = touch });
            PointStateType state = touch.GetState(0);
            if (state == PointStateType.Down)
            {
                ArrowItemExecute?.Invoke(this, new MouseArrowExecuteEventArgs { MouseArrowItemType = MouseArrowItemType, MouseArrowEventType = MouseArrowEventType.Started });
            }
            else if (state == PointStateType.Up)
            {
                ArrowItemExecute?.Invoke(this, new MouseArrowExecuteEventArgs { MouseArrowItemType = MouseArrowItemType, MouseArrowEventType = MouseArrowEventType.MouseUp });
            }
            return true;
        }
    }

    /// <summary>One page item of a timeline pagination.</summary>
    public class TimelinePageItem : Component
    {
        public TimelinePageItem() : base() { }

        public uint Index { get; set; }

        public bool Activated { get; private set; }

        public event EventHandler<uint> TimelineProgressMotionFinished;

        public void PlayActivateMotion(int destinationPositionX, uint exposureDuration = 0)
        {
            Activated = true;
            PositionX = destinationPositionX;
        }

        public void PlayDeactivateMotion(int destinationPositionX)
        {
            Activated = false;
            PositionX = destinationPositionX;
        }

        public void PlayCurrentPageTimelineProgressMotion(uint exposureDuration = 0) => TimelineProgressMotionFinished?.Invoke(this, Index);

        public void ResetProgressView() { }
    }
}
