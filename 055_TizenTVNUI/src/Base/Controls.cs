using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.NUI
{
    /// <summary>A tooltip: a text in a box with an arrow, shown for a time or until hidden.</summary>
    public class Tooltip : Control
    {
        /// <summary>Which edge of the box the arrow points from.</summary>
        public enum ArrowImagePosition
        {
            TopCenter,
            BottomCenter,
            LeftCenter,
            RightCenter,
        }

        /// <summary>How a timed tooltip goes away.</summary>
        [Flags]
        public enum DisappearAnimation
        {
            None = 0,
            Fade = 1,
            MoveToBottom = 2,
        }

        public new class Attributes : Control.Attributes
        {
            public Attributes() { }

            public Attributes(Attributes attrs) : base(attrs) { }

            public override Control.Attributes Clone()
            {
                return new Attributes(this);
            }
        }

        private readonly TextLabel label;
        private Timer hideTimer;

        public Tooltip() : base()
        {
            label = new TextLabel { Name = "tooltip text" };
            Add(label);
            Hide();
        }

        public string Text
        {
            get => label.Text;
            set => label.Text = value;
        }

        /// <summary>Whether the box takes the width of its text.</summary>
        public bool IsNaturalWidth { get; set; }

        public ArrowImagePosition ArrowPosition { get; set; } = ArrowImagePosition.BottomCenter;

        /// <summary>Shows the tooltip; with a duration (ms) above 0 it hides itself after that time.</summary>
        public void Show(uint duration = 0, bool withAnimation = false, int disappearAnimation = 0)
        {
            StopTimer();
            RaiseToTop();
            base.Show();
            if (duration > 0)
            {
                hideTimer = new Timer(duration);
                hideTimer.Tick += (s, e) =>
                {
                    Hide(disappearAnimation != 0, null);
                    return false;
                };
                hideTimer.Start();
            }
        }

        public void Hide(bool withAnimation = false, bool? autoDestroy = null)
        {
            StopTimer();
            base.Hide();
            if (autoDestroy == true)
            {
                Unparent();
                Dispose();
            }
        }

        private void StopTimer()
        {
            if (hideTimer != null)
            {
                hideTimer.Stop();
                hideTimer.Dispose();
                hideTimer = null;
            }
        }

        protected override void Dispose(DisposeTypes type)
        {
            if (disposed)
            {
                return;
            }
            StopTimer();
            base.Dispose(type);
        }
    }

    /// <summary>A popup: a title, content added by the caller, and a row of buttons.</summary>
    public class Popup : Control
    {
        public enum EventType
        {
            ButtonClicked,
            PopupButtonClicked = ButtonClicked,
            PopupKeyFocusChanged,
            KeyButtonClicked,
            PopupHided,
            ToastHided,
        }

        public class PopupEventArgs : EventArgs
        {
            public EventType PopupEventType;
            public int ButtonIndex;
        }

        public class FocusChangedEventArgs : EventArgs
        {
            /// <summary>The button that had the focus before.</summary>
            public int FromIndex;
            /// <summary>The button that got the focus, or -1 when the focus left the buttons.</summary>
            public int ToIndex;
        }

        private readonly TextLabel title;
        private readonly View buttonArea;
        private readonly List<Button> buttons = new List<Button>();
        private int focusedButtonIndex;

        public event EventHandler<PopupEventArgs> PopupEvent;

        public event EventHandler<FocusChangedEventArgs> FocusChangedEvent;

        public Popup(string style) : base(style)
        {
            title = new TextLabel { Name = "popup title" };
            Add(title);
            buttonArea = new View { Name = "popup buttons" };
            Add(buttonArea);
        }

        public string TitleText
        {
            get => title.Text;
            set => title.Text = value;
        }

        public int ButtonCount
        {
            get => buttons.Count;
            set
            {
                while (buttons.Count > value)
                {
                    Button last = buttons[buttons.Count - 1];
                    buttons.RemoveAt(buttons.Count - 1);
                    buttonArea.Remove(last);
                    last.Dispose();
                }
                while (buttons.Count < value)
                {
                    int index = buttons.Count;
                    Button button = new Button("C_ButtonBasic_WhiteText") { Name = "popup button " + index, Focusable = true };
                    button.ClickedEvent += (s, e) => PopupEvent?.Invoke(this, new PopupEventArgs { PopupEventType = EventType.ButtonClicked, ButtonIndex = index });
                    button.FocusGained += (s, e) =>
                    {
                        int from = focusedButtonIndex;
                        focusedButtonIndex = index;
                        FocusChangedEvent?.Invoke(this, new FocusChangedEventArgs { FromIndex = from, ToIndex = index });
                    };
                    buttons.Add(button);
                    buttonArea.Add(button);
                }
            }
        }

        /// <summary>The button that has (or will take) the focus.</summary>
        public int FocusedButtonIndex
        {
            get => focusedButtonIndex;
            set
            {
                focusedButtonIndex = value;
                if (value >= 0 && value < buttons.Count && HasFocus())
                {
                    FocusManager.Instance.SetCurrentFocusView(buttons[value]);
                }
            }
        }

        public void SetButtonText(int index, string text)
        {
            if (index >= 0 && index < buttons.Count)
            {
                buttons[index].Text = text;
            }
        }

        public string GetButtonText(int index)
        {
            return index >= 0 && index < buttons.Count ? buttons[index].Text : null;
        }
    }

    /// <summary>A progress bar: a track and the progress (and buffer) drawn over it from MinValue to MaxValue.</summary>
    public class ProgressBar : Control
    {
        public enum Style
        {
            White,
            WhiteBuffering,
            WhiteRecording,
            WhiteTimeShift,
            Black,
            BlackBuffering,
            BlackRecording,
            BlackTimeShift,
        }

        public enum DirectionType
        {
            Horizontal,
            Vertical,
        }

        /// <summary>The moving shine of the buffering styles.</summary>
        public new class AnimationAttributes
        {
            public int? Part1Duration;
            public int? Part2Duration;
            public float? OffsetX;
            public float? OpacityMin;
            public float? OpacityMax;
        }

        public new class Attributes : Control.Attributes
        {
            public DirectionType? Direction;
            public Style? style;
            public Color ProgressColor;
            public Color BufferColor;
            public Color TrackColor;
            public float? DisabledOpacity;
            public string LoadingImageURL;
            public AnimationAttributes AnimationAttrs;

            public Attributes() { }

            public Attributes(Attributes attrs) : base(attrs)
            {
                Direction = attrs.Direction;
                style = attrs.style;
                ProgressColor = attrs.ProgressColor;
                BufferColor = attrs.BufferColor;
                TrackColor = attrs.TrackColor;
                DisabledOpacity = attrs.DisabledOpacity;
                LoadingImageURL = attrs.LoadingImageURL;
                AnimationAttrs = attrs.AnimationAttrs;
            }

            public override Control.Attributes Clone()
            {
                return new Attributes(this);
            }
        }

        private readonly View track;
        private readonly View progress;
        private uint minValue;
        private uint maxValue = 100;
        private uint currentValue;

        public ProgressBar() : base()
        {
            track = new View { Name = "progress track", WidthResizePolicy = ResizePolicyType.FillToParent, HeightResizePolicy = ResizePolicyType.FillToParent };
            progress = new View { Name = "progress", HeightResizePolicy = ResizePolicyType.FillToParent };
            Add(track);
            Add(progress);
        }

        public uint MinValue
        {
            get => minValue;
            set { minValue = value; UpdateProgress(); }
        }

        public uint MaxValue
        {
            get => maxValue;
            set { maxValue = value; UpdateProgress(); }
        }

        public uint CurrentValue
        {
            get => currentValue;
            set { currentValue = value; UpdateProgress(); }
        }

        protected override void OnUpdate(Control.Attributes attrs)
        {
            if (attrs is Attributes barAttrs)
            {
                if (barAttrs.TrackColor != null)
                {
                    track.BackgroundColor = barAttrs.TrackColor;
                }
                if (barAttrs.ProgressColor != null)
                {
                    progress.BackgroundColor = barAttrs.ProgressColor;
                }
            }
        }

        private void UpdateProgress()
        {
            float ratio = maxValue <= minValue ? 0f : (Math.Clamp(currentValue, minValue, maxValue) - minValue) / (float)(maxValue - minValue);
            progress.SizeWidth = SizeWidth * ratio;
        }
    }

    /// <summary>A check box: a Selection whose Return or tap toggles the check.</summary>
    public class CheckBox : Selection
    {
        public new class Attributes : Selection.Attributes
        {
            public Attributes() { }

            public Attributes(Attributes attrs) : base(attrs) { }

            public override Control.Attributes Clone()
            {
                return new Attributes(this);
            }
        }

        public CheckBox() : base() { }

        protected override void OnSelected()
        {
            CheckState = !CheckState;
        }
    }

    /// <summary>Plays a series of images on an image view; here the last image is set when it plays.</summary>
    public class FrameAnimation : Animation
    {
        private ImageView target;

        public string[] ImageArray { get; set; }

        public int FPS { get; set; } = 60;

        public void Attach(ImageView view)
        {
            target = view;
        }

        public void Detach()
        {
            target = null;
        }

        public new void Play()
        {
            if (target != null && ImageArray != null && ImageArray.Length > 0)
            {
                target.ResourceUrl = ImageArray[ImageArray.Length - 1];
            }
            base.Play();
        }
    }

    /// <summary>A group of Selection controls: it hands each newly checked member to SelectionHandler.</summary>
    public class SelectionGroup
    {
        protected List<Selection> itemGroup = new List<Selection>();

        protected void AddSelection(Selection selection)
        {
            if (selection != null && !itemGroup.Contains(selection))
            {
                itemGroup.Add(selection);
                selection.StateChangeEvent += OnSelectionStateChanged;
            }
        }

        protected void RemoveSelection(Selection selection)
        {
            if (selection != null && itemGroup.Remove(selection))
            {
                selection.StateChangeEvent -= OnSelectionStateChanged;
            }
        }

        /// <summary>The index of the member, or -1.</summary>
        public int GetIndex(Selection selection)
        {
            return itemGroup.IndexOf(selection);
        }

        private void OnSelectionStateChanged(object sender, Selection.StateChangeEventArgs e)
        {
            if (e.EventType == Selection.SelectionEventType.CheckChanged && sender is Selection selection && selection.CheckState)
            {
                SelectionHandler(selection);
            }
        }

        protected virtual void SelectionHandler(Selection selection)
        {
        }
    }

    /// <summary>A physics-driven animation (list bounce); it plays like an Animation here.</summary>
    public class PhysicsAnimation : Animation
    {
    }

    /// <summary>A drop-down list: where the list opens.</summary>
    public partial class Dropdown
    {
        public enum ListPosition
        {
            Down,
            Up,
        }
    }
}
