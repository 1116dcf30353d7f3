using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.NUI
{
    /// <summary>
    /// Base view of the TV NUI controls: the UI direction that it follows and its change event.
    /// </summary>
    public class ControlBase : View
    {
        public class DirectionChangedEventArgs : EventArgs
        {
            public UIDirection ParentUIDirection { get; set; }
            public UIDirection OwnUIDirection { get; set; }
        }

        public event EventHandler<DirectionChangedEventArgs> UIDirectionChangedEvent;

        public ControlBase() : base()
        {
            SystemProperty.Instance.UIDirectionChanged += OnSystemUIDirectionChanged;
        }

        private void OnSystemUIDirectionChanged(object sender, EventArgs e)
        {
            UIDirectionChangedEvent?.Invoke(this, new DirectionChangedEventArgs { ParentUIDirection = SystemProperty.Instance.UIDirection, OwnUIDirection = SystemProperty.Instance.UIDirection });
        }

        protected override void Dispose(DisposeTypes type)
        {
            if (disposed)
            {
                return;
            }
            SystemProperty.Instance.UIDirectionChanged -= OnSystemUIDirectionChanged;
            base.Dispose(type);
        }
    }

    /// <summary>
    /// Base of the TV NUI controls: attributes given directly or looked up by style name, and the
    /// virtuals that the controls override.
    /// </summary>
    public class Control : ControlBase
    {
        /// <summary>Attributes common to every control.</summary>
        public class Attributes
        {
            public Attributes() { }

            public Attributes(Attributes attrs)
            {
            }

            public virtual Attributes Clone()
            {
                return new Attributes(this);
            }
        }

        /// <summary>The current attributes of the control.</summary>
        protected Attributes attrs;

        /// <summary>Where a voice command finds this control (its list and index).</summary>
        public class VoiceIndexInfo
        {
            public Control TargetControl { get; set; }
            public int IndexOfXAxis { get; set; }
            public int IndexOfYAxis { get; set; }
        }

        /// <summary>The texts a voice command may name this control by.</summary>
        public string[] VoiceTexts { get; set; }

        public VoiceIndexInfo VoiceIndex { get; } = new VoiceIndexInfo();

        /// <summary>Whether the voice and touch state of the control is given to the accessibility layer.</summary>
        public bool StateVoiceTouchEnable { get; set; }

        /// <summary>Whether the control has the key focus.</summary>
        public bool IsFocused => HasFocus();

        public Control() : this((Attributes)null, null) { }

        public Control(Attributes attrs, string name = null)
        {
            if (name != null)
            {
                Name = name;
            }
            ControlName = name;
            this.attrs = attrs;
            AccessibilityManager.Instance.EnlargeChanged += OnEnlargeChanged;
            if (attrs != null)
            {
                OnUpdate(attrs);
            }
        }

        public Control(string style, string name = null) : this(StyleSet.GetAttribute(style, null), name)
        {
            StyleName = style;
        }

        /// <summary>The class name given by the control (e.g. "Button").</summary>
        public string ControlName { get; }

        /// <summary>The style name the control was created with.</summary>
        public string StyleName { get; set; }

        public EnlargeType EnlargeType { get; set; } = EnlargeType.None;

        /// <summary>Whether the control grows with the enlarged screen.</summary>
        public bool EnlargeEnable { get; set; } = true;

        /// <summary>The state of the view: focused while it has the key focus.</summary>
        public States State => HasFocus() ? States.Focused : States.Normal;

        /// <summary>Applies new attributes to the control.</summary>
        public void Update(Attributes attrs)
        {
            this.attrs = attrs;
            OnUpdate(attrs);
        }

        /// <summary>Applies view attributes (position, size, opacity; image url and border; text and font) to a child view.</summary>
        protected static void ApplyAttributes(View view, ViewAttributes viewAttrs)
        {
            if (view == null || viewAttrs == null)
            {
                return;
            }
            if (viewAttrs.Position != null)
            {
                view.Position = viewAttrs.Position;
            }
            if (viewAttrs.Size != null)
            {
                view.Size = viewAttrs.Size;
            }
            if (viewAttrs.Opacity.HasValue)
            {
                view.Opacity = viewAttrs.Opacity.Value;
            }
            if (view is ImageView image && viewAttrs is ImageAttributes imageAttrs)
            {
                if (imageAttrs.ResourceURL != null)
                {
                    image.ResourceUrl = imageAttrs.ResourceURL;
                }
                if (imageAttrs.Border != null)
                {
                    image.Border = imageAttrs.Border;
                }
            }
            if (view is TextLabel label && viewAttrs is TextAttributes textAttrs)
            {
                if (textAttrs.Text != null)
                {
                    label.Text = textAttrs.Text;
                }
                if (textAttrs.TextColor != null)
                {
                    label.TextColor = textAttrs.TextColor;
                }
                if (textAttrs.BackgroundColor != null)
                {
                    label.BackgroundColor = textAttrs.BackgroundColor;
                }
                if (textAttrs.PointSize.HasValue)
                {
                    label.PointSize = textAttrs.PointSize.Value;
                }
                if (textAttrs.FontFamily != null)
                {
                    label.FontFamily = textAttrs.FontFamily;
                }
                if (textAttrs.HorizontalAlignment.HasValue)
                {
                    label.HorizontalAlignment = textAttrs.HorizontalAlignment.Value;
                }
                if (textAttrs.VerticalAlignment.HasValue)
                {
                    label.VerticalAlignment = textAttrs.VerticalAlignment.Value;
                }
                if (textAttrs.EnableAutoScroll.HasValue)
                {
                    label.EnableAutoScroll = textAttrs.EnableAutoScroll.Value;
                }
            }
        }

        protected virtual void OnUpdate(Attributes attrs)
        {
        }

        protected virtual void OnEnlargeChanged(object sender, EventArgs e)
        {
        }

        public virtual void ShowWithAnimation(string opacityMotionCurve = "SinInOut70", int opacityStartTime = 0, int opacityDuration = 1000, float opacityStart = 0.0f, float opacityEnd = 1.0f,
                string scaleMotionCurve = "SinInOut70", int scaleStartTime = 0, int scaleDuration = 1000, float scaleStart = 0.96f, float scaleEnd = 1.0f)
        {
            Opacity = opacityEnd;
            Show();
        }

        public virtual void HideWithAnimation(string opacityMotionCurve = "Basic", int opacityStartTime = 0, int opacityDuration = 1000, float opacityStart = 1.0f, float opacityEnd = 0.0f,
                string scaleMotionCurve = "Out", int scaleStartTime = 0, int scaleDuration = 1000, float scaleStart = 1.0f, float scaleEnd = 0.96f, bool autoDestroy = false)
        {
            Opacity = opacityEnd;
            Hide();
            if (autoDestroy)
            {
                Unparent();
                Dispose();
            }
        }

        protected override void Dispose(DisposeTypes type)
        {
            if (disposed)
            {
                return;
            }
            AccessibilityManager.Instance.EnlargeChanged -= OnEnlargeChanged;
            base.Dispose(type);
        }
    }

    /// <summary>Which parts of a control grow when the screen is enlarged.</summary>
    public enum EnlargeType
    {
        None,
        All,
        TextOnly,
    }

    /// <summary>A focus move direction.</summary>
    /// <summary>A focus move direction; Start/End/Top/Bottom also index padding and sprite-size arrays.</summary>
    public enum Direction
    {
        Start = 0,
        End = 1,
        Top = 2,
        Bottom = 3,
        Left,
        Right,
        Up,
        Down,
    }

    /// <summary>How a click was made.</summary>
    public enum ClickType
    {
        Key,
        Touch,
    }

    /// <summary>The layout direction of the UI; the several spellings callers use name the same two values.</summary>
    public enum UIDirection
    {
        LTR = 0,
        RTL = 1,
        Ltr = LTR,
        Rtl = RTL,
        Lrt = LTR,
        LeftToRight = LTR,
        RightToLeft = RTL,
        UIDirectionLTR = LTR,
        UIDirectionRTL = RTL,
        Right = RTL,
        ArabicAndHebrew = RTL,
    }

    /// <summary>System properties that the controls follow: UI direction, high contrast, enlarge.</summary>
    public class SystemProperty
    {
        private static SystemProperty instance;
        private UIDirection uiDirection = UIDirection.LTR;

        public static SystemProperty Instance => instance ?? (instance = new SystemProperty());

        public event EventHandler UIDirectionChanged;

        public UIDirection UIDirection
        {
            get => uiDirection;
            set
            {
                if (uiDirection != value)
                {
                    uiDirection = value;
                    UIDirectionChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public bool HighContrast => AccessibilityManager.Instance.HighContrast;

        public bool Enlarge => AccessibilityManager.Instance.Enlarge;
    }

    /// <summary>A rectangle of floats (x, y, width, height).</summary>
    public class Rect
    {
        public Rect(float x, float y, float width, float height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public float X { get; set; }
        public float Y { get; set; }
        public float Width { get; set; }
        public float Height { get; set; }
        public float W { get => Width; set => Width = value; }
        public float H { get => Height; set => Height = value; }
    }

    /// <summary>Marks a control class for the UI builder tool.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class UIBuilderAttribute : Attribute
    {
        public UIBuilderAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
