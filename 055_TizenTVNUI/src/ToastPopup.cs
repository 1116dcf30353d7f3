/*
 * Provides a toast message popup: a background image that fills the control, with a text label
 * centred on top of it, shown for a set time and then hidden by a one-shot timer. Attributes reach
 * the control through OnUpdate, which settles the popup size, applies text and background, then
 * lays out either at a fixed width (clamped to MinSize2D, with the text inset by the margins) or
 * at a width derived from the text's natural width. The size setters record the caller's size in
 * originalSize so it can be restored when natural width is turned off. Show starts the show
 * animation and the timer, and TimerTick hides the popup and can destroy it.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.NUI
{
    /// <summary>
    /// Provides ToastPopup component.
    /// </summary>
    public class ToastPopup : Control
    {
        private TextLabel textContent = null;
        private ImageView backgroundImage = null;
        private Timer timer = null;
        private Attributes toastPopupAttrs = null;
        /// <summary>
        /// Set true only at the end of a full OnUpdate pass; until then the Text setter changes
        /// only the label and does no layout.
        /// </summary>
        private bool isUpdated = false;
        private bool isAutoDestroy = false;

        private UIDirection uiDirection = UIDirection.LTR;
        private bool isNaturalWidth = false;
        /// <summary>
        /// Last size the caller asked for through Size, Size2D, SizeWidth or SizeHeight. It is kept
        /// even when natural width stops it from being applied, so IsNaturalWidth = false can
        /// restore it.
        /// </summary>
        private Size originalSize = new Size(0, 0, 0);

        /// <summary>
        /// Attributes present the ToastPopup's attributes.
        /// </summary>
        public class Attributes : Control.Attributes
        {
            /// <summary>
            /// Set size attributes.
            /// </summary>
            public Size Size = null;
            /// <summary>
            /// Set background image attributes.
            /// </summary>
            public ImageAttributes BackgroundAttrs = null;
            /// <summary>
            /// Set text attributes.
            /// </summary>
            public TextAttributes TextAttrs = null;
            /// <summary>
            /// Set left margin.
            /// </summary>
            public float LeftMargin = 44f;
            /// <summary>
            /// Set right margin.
            /// </summary>
            public float RightMargin = 44f;
            /// <summary>
            /// Set minimum size.
            /// </summary>
            public Size2D MinSize2D = new Size2D(326, 130);

            /// <summary>
            /// Construct an empty Attributes.
            /// </summary>
            public Attributes() : base() {}

            /// <summary>
            /// Construct Attributes by another Attributes.
            /// </summary>
            /// <param name="attrs">Another Attribute.</param>
            public Attributes(Attributes attrs) : base(attrs)
            {
                // A null source leaves the base-initialised defaults: 44 for each margin and a
                // minimum size of 326 by 130.
                if (null == attrs)
                {
                    return;
                }
                if (null != attrs.Size)
                {
                    // Only width and height are copied; the depth is always 0.
                    Size = new Size(attrs.Size.Width, attrs.Size.Height, 0.0f);
                }
                if (attrs.BackgroundAttrs != null)
                {
                    BackgroundAttrs = attrs.BackgroundAttrs.Clone() as ImageAttributes;
                }
                if (attrs.TextAttrs != null)
                {
                    TextAttrs = attrs.TextAttrs.Clone() as TextAttributes;
                }
                LeftMargin = attrs.LeftMargin;
                RightMargin = attrs.RightMargin;
                if (null != attrs.MinSize2D)
                {
                    MinSize2D = new Size2D(attrs.MinSize2D.Width, attrs.MinSize2D.Height);
                }
            }

            /// <summary>
            /// Create a cloned ToastPopup Attributes.
            /// </summary>
            /// <returns>A cloned ToastPopup Attributes.</returns>
            public override Control.Attributes Clone()
            {
                return new Attributes(this);
            }
        }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public ToastPopup()
        {
            TNLog.I("Initalize ToastPopup by null! ");
            Initialize();
        }

        /// <summary>
        /// Constructor with attributes.
        /// </summary>
        /// <param name="attrs">Attributes of ToastPopup, default value is null.</param>
        public ToastPopup(Attributes attrs = null) : base(attrs)
        {
            TNLog.D("Initalize ToastPopup by Attributes! ");
            Initialize();
        }

        /// <summary>
        /// Constructor with style file path.
        /// </summary>
        public ToastPopup(string style) : base(style)
        {
            TNLog.D("Initalize ToastPopup by style! ");
            Initialize();
        }

        /// <summary>
        /// Builds a popup through the parameterless constructor.
        /// </summary>
        private static ToastPopup CreateInstance()
        {
            return new ToastPopup();
        }

        /// <summary>
        /// Used for getting or Setting ToastPopup's text.
        /// </summary>
        public string Text
        {
            get
            {
                return textContent.Text;
            }
            set
            {
                TNLog.I("Text string is called! ");
                // The label holds the current text. OnUpdate copies it into TextAttrs before
                // applying them, so text set here is not overwritten by older attribute text.
                textContent.Text = value;
                if (isUpdated && toastPopupAttrs?.TextAttrs != null)
                {
                    toastPopupAttrs.TextAttrs.Text = value;

                    // New text can change the natural width or the line count, so the popup width
                    // or the text alignment is recalculated.
                    if (isNaturalWidth) NaturalWidth();
                    else UpdateTextAlignment();
                }
            }
        }

        /// <summary>
        /// Used for getting or Setting Size2D.
        /// </summary>
        public new Size2D Size2D
        {
            get
            {
                return base.Size2D;
            }
            set
            {
                Size2D value2d = (value as Size2D);
                // The requested size is recorded before the check, so a zero size or one set while
                // natural width is on is kept but not applied.
                originalSize = new Size(value2d.Width, value2d.Height, 0.0f);
                if (!isNaturalWidth && !originalSize.EqualTo(new Size(0, 0, 0)))
                {
                    base.Size2D = value;
                }
            }
        }

        /// <summary>
        /// Used to getting or Setting size.
        /// </summary>
        public new Size Size
        {
            get
            {
                return base.Size;
            }
            set
            {
                originalSize = value;
                if (!isNaturalWidth && !originalSize.EqualTo(new Size(0, 0, 0)))
                {
                    base.Size = value;
                }
            }
        }

        /// <summary>
        /// The width of size.
        /// </summary>
        public new float SizeWidth
        {
            get
            {
                return base.SizeWidth;
            }
            set
            {
                // Unlike Size and Size2D, a zero width is applied here when natural width is off.
                originalSize.Width = value;
                if (!isNaturalWidth)
                {
                    base.SizeWidth = value;
                }
            }
        }

        /// <summary>
        /// The height of size.
        /// </summary>
        public new float SizeHeight
        {
            get
            {
                return base.SizeHeight;
            }
            set
            {
                originalSize.Height = value;
                if (!isNaturalWidth)
                {
                    base.SizeHeight = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the value that natural width is used.
        /// If this value is set true, the width of ToastPopup is make wrap_content of the text by generating.
        /// If not, the width is set by XML or Size property.
        /// </summary>
        public bool IsNaturalWidth
        {
            get
            {
                return isNaturalWidth;
            }
            set
            {
                isNaturalWidth = value;
                if (!isNaturalWidth)
                {
                    // Turning natural width off restores the last caller size, even a zero one,
                    // going through base so originalSize is not changed.
                    base.Size = new Size(originalSize.Width, originalSize.Height, 0);
                }

                if (isNaturalWidth) NaturalWidth();
                else if (toastPopupAttrs?.Size != null) UpdateTextAlignment();
            }
        }

        /// <summary>
        /// This method shows ToastPopup during a setting time.
        /// </summary>
        /// <param name="millisecond">Toast popup showing time.</param>
        /// <param name="autoDestroy">Toast popup hiding and destroying option, default is false.</param>
        public void Show(uint millisecond, bool autoDestroy = false)
        {
            isAutoDestroy = autoDestroy;
            // The countdown starts as soon as the show animation is requested, so the given
            // duration includes the animation time.
            ShowWithAnimation("Basic", 0, 700, 0.5f, 1.0f, "Elastic", 0, 700, 0.97f, 1.0f);
            CreateTimer(millisecond);
        }

        /// <inheritdoc/>
        protected override void Dispose(DisposeTypes type)
        {
            if (disposed)
            {
                return;
            }

            // Child views and the timer are released only on explicit disposal. Stopping the timer
            // first keeps TimerTick from running on a disposed popup.
            if (type == DisposeTypes.Explicit)
            {
                if (timer != null)
                {
                    timer.Stop();
                    timer.Dispose();
                    timer = null;
                }

                if (backgroundImage != null)
                {
                    this.Remove(backgroundImage);
                    backgroundImage.Dispose();
                    backgroundImage = null;
                }

                if (textContent != null)
                {
                    this.Remove(textContent);
                    textContent.Dispose();
                    textContent = null;
                }

                UIDirectionChangedEvent -= OnUIDirectionChangedEvent;
            }
            base.Dispose(type);
        }

        /// <inheritdoc/>
        protected override void OnUpdate(Control.Attributes attrs)
        {
            TNLog.I("OnUpdate is called! ");
            // Attributes of any other type are ignored, and isUpdated stays false.
            toastPopupAttrs = attrs as ToastPopup.Attributes;
            if (toastPopupAttrs == null)
            {
                TNLog.I("toastPopupAttrs is null! ");
                return;
            }

            // With no size on either the control or the attributes there is nothing to lay out, so
            // the update ends here and isUpdated stays false.
            if (null == Size && null == toastPopupAttrs.Size) return;

            if (null != Size && null == toastPopupAttrs.Size)
            {
                toastPopupAttrs.Size = new Size(Size.Width, Size.Height, 0);
            }
            else if (null != Size && 0 != Size.Height && 0 != Size.Width)
            {
                // A caller size that differs from the current one wins over the attribute size.
                // For example, with originalSize 600x150 and the control at 400x130, the attribute
                // size becomes 600x150.
                if (!isNaturalWidth && !Size.EqualTo(originalSize) && !originalSize.EqualTo(new Size(0, 0, 0)))
                {
                    toastPopupAttrs.Size = new Size(originalSize.Width, originalSize.Height, 0);
                }
            }

            if (null != textContent.Text && null != toastPopupAttrs.TextAttrs)
            {
                toastPopupAttrs.TextAttrs.Text = textContent.Text;
            }

            // The text is applied before sizing because NaturalWidth and UpdateTextAlignment read
            // the label's natural size and line count.
            UpdateText(toastPopupAttrs.TextAttrs);
            UpdateBackgroundImage(toastPopupAttrs.BackgroundAttrs);

            if (isNaturalWidth) NaturalWidth();
            else
            {
                UpdateSize();
                UpdateTextAlignment();
            }

            isUpdated = true;
        }

        private void Initialize()
        {
            CreateBackgroundImage();
            CreateTextContent();

            UIDirectionChangedEvent += OnUIDirectionChangedEvent;
            // The starting direction lets the handler skip events that do not change it.
            uiDirection = SystemProperty.Instance.UIDirection;
        }

        private void OnUIDirectionChangedEvent(object sender, ControlBase.DirectionChangedEventArgs e)
        {
            // The handler only records the new direction; it does no layout.
            if (uiDirection == e.ParentUIDirection)
            {
                return;
            }
            uiDirection = e.ParentUIDirection;
            TNLog.I("UIDirection callback, uiDirection = " + uiDirection.ToString());
        }

        private void CreateBackgroundImage()
        {
            // The image fills the parent, so it follows every size change made by UpdateSize or
            // NaturalWidth without being resized itself.
            backgroundImage = new ImageView
            {
                Name = "MyBackgroundImageView",
                ParentOrigin = ParentOrigin.Center,
                PivotPoint = PivotPoint.Center,
                WidthResizePolicy = ResizePolicyType.FillToParent,
                HeightResizePolicy = ResizePolicyType.FillToParent,
                PositionUsesPivotPoint = true,
            };

            this.Add(backgroundImage);
        }

        private void CreateTextContent()
        {
            // The label gets no size here; UpdateTextAlignment or NaturalWidth sets it.
            textContent = new TextLabel
            {
                ParentOrigin = ParentOrigin.Center,
                PivotPoint = PivotPoint.Center,
                PositionUsesPivotPoint = true,
                MatchSystemLanguageDirection = true
            };

            this.Add(textContent);
        }

        private void CreateTimer(uint millisecond = 3000)
        {
            // Calling Show again replaces the earlier timer, which restarts the countdown.
            if (timer != null)
            {
                timer.Dispose();
                timer = null;
            }
            TNLog.I("CreateTimer! ");
            timer = new Timer(millisecond);
            timer.Tick += TimerTick;
            timer.Start();
        }

        private bool TimerTick(object source, EventArgs e)
        {
            TNLog.I("Time out callback, dispose ToastPopup itself! ");
            // The timer is cleared here, so a later Dispose finds it null and skips it.
            timer.Stop();
            timer.Tick -= TimerTick;
            timer.Dispose();
            timer = null;

            // The autoDestroy flag from Show is passed on, so the hide either keeps or destroys
            // the popup.
            HideWithAnimation("Basic", 0, 200, 1.0f, 0.5f, "Out", 0, 200, 1.0f, 0.95f, isAutoDestroy);
            // Returning false tells the timer not to fire again.
            return false;
        }

        private void UpdateBackgroundImage(ImageAttributes attr)
        {
            if (attr == null) return;

            if (attr.Border != null)
            {
                backgroundImage.Border = attr.Border;
            }
            // The URL is assigned only when it changes, which avoids reloading the same image.
            if (null != attr.ResourceURL && attr.ResourceURL != backgroundImage.ResourceUrl)
            {
                backgroundImage.ResourceUrl = toastPopupAttrs.BackgroundAttrs.ResourceURL;
            }
        }

        private void UpdateText(TextAttributes attr)
        {
            if (attr == null) return;

            ApplyAttributes(textContent, attr);
        }

        private void UpdateTextAlignment()
        {
            // The text area is the popup width minus both margins; for example 600 - 44 - 44 =
            // 512. toastPopupAttrs.Size must be set before this runs.
            float width = toastPopupAttrs.Size.Width - toastPopupAttrs.LeftMargin - toastPopupAttrs.RightMargin;
            textContent.Size = new Size(width, toastPopupAttrs.Size.Height, 0.0f);
            // The line count is read after the resize, so it reflects wrapping at the new width.
            // Single lines are centred, and multiple lines start at the beginning edge.
            if (1 == textContent.LineCount)
            {
                textContent.HorizontalAlignment = HorizontalAlignment.Center;
                textContent.VerticalAlignment = VerticalAlignment.Center;
            }
            else
            {
                textContent.HorizontalAlignment = HorizontalAlignment.Begin;
                textContent.VerticalAlignment = VerticalAlignment.Center;
            }
        }

        private void UpdateSize()
        {
            TNLog.I("UpdateSize");
            // The size is clamped up to MinSize2D in place; for example 200x100 becomes 326x130
            // with the default minimum.
            toastPopupAttrs.Size.Width = (toastPopupAttrs.Size.Width < toastPopupAttrs.MinSize2D.Width) ? toastPopupAttrs.MinSize2D.Width : toastPopupAttrs.Size.Width;
            toastPopupAttrs.Size.Height = (toastPopupAttrs.Size.Height < toastPopupAttrs.MinSize2D.Height) ? toastPopupAttrs.MinSize2D.Height : toastPopupAttrs.Size.Height;

            Size newSize = new Size(toastPopupAttrs.Size.Width, toastPopupAttrs.Size.Height, 0.0f);
            if (!Size.EqualTo(newSize))
            {
                // Going through base leaves originalSize as it is, so the caller's own size is not
                // overwritten by the clamped one.
                base.Size = newSize;
            }
        }

        private void NaturalWidth()
        {
            if (toastPopupAttrs == null)
            {
                TNLog.I("toastPopupAttrs = null");
                // Without attributes there are no margins or minimum size, so the popup is
                // collapsed to zero size.
                base.Size2D = new Size2D(0, 0);
                return;
            }

            // For example, a natural text width of 300 with default margins gives 388, while 200
            // gives 288, which UpdateSize then raises to 326.
            float width = textContent.NaturalSize.Width + toastPopupAttrs.LeftMargin + toastPopupAttrs.RightMargin;
            // Nothing changes when the width is already current, or when the text width and both
            // margins add up to zero.
            if (0 != width && toastPopupAttrs.Size.Width != width)
            {
                toastPopupAttrs.Size.Width = width;
                UpdateSize();

                // The label is as wide as its text and as tall as the popup, centred, so the
                // margins sit evenly on both sides.
                textContent.Size = new Size(textContent.NaturalSize.Width, toastPopupAttrs.Size.Height, 0.0f);
                textContent.HorizontalAlignment = HorizontalAlignment.Center;
                textContent.VerticalAlignment = VerticalAlignment.Center;
            }
        }
    }
}
