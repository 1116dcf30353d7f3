using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.NUI
{
    /// <summary>
    /// ProgressCircle offers applications a way to indicate the percentage or proportion completed in a task.
    /// The ProgressCircle runs a circular animation with a number and images according to the current value.<br/>
    /// ProgressCircle provides several types of pre-made circular animations. The flow of the circular animation is
    /// different depending on the animation type. This class is for the animation type "Circle".<br/>
    /// Each animation is delivered in a black and white image form from the UX team. Some types of animations do not need
    /// a black and white image. In this case, it can be used by specifying the image of the same color.
    /// </summary>
    /// <since_tizen> 8 </since_tizen>
    /// <example>
    /// <code>
    /// using Tizen.NUI;
    /// using Tizen.NUI.BaseComponents;
    /// using Tizen.TV.NUI;
    /// using System;
    /// using System.Collections.Generic;
    ///
    /// // A simple example using all attributes.
    /// public void ProgressCircleExample()
    /// {
    ///     ProgressCircle.Attributes attrs = new ProgressCircle.Attributes();
    ///     UIConfig styles = ThemeManager.Config; // You can get the current styles from the UIConfig.
    ///     TextAttributes textAttrs = styles.GetComponentStyle("ProgressCircle_StateTextAttributes") as TextAttributes; // You can get the styles from the UIConfig.
    ///     List&lt;string&gt; urls = new List&lt;string&gt;();
    ///     urls.Add("image URL1");
    ///     urls.Add("image URL2");
    ///     urls.Add("image URL3");
    ///
    ///     attrs.MaxValue = 25;
    ///     attrs.CurrentValue = 18;
    ///     attrs.StateTextEnable = true;
    ///     attrs.TextAttrs = textAttrs;
    ///     attrs.ImageList = urls;
    ///     attrs.ThemeChangeSensitive = true;
    ///     attrs.HeightSpecification = 500;
    ///     attrs.WidthSpecification = 500;
    ///     var progressCircle = new ProgressCircle(attrs);
    /// }
    /// </code>
    /// </example>
    public class ProgressCircle : Control
    {
        #region Public
        /// <summary>
        /// Create an instance of ProgressCircle.
        /// </summary>
        /// <since_tizen> 8 </since_tizen>
        public ProgressCircle()
        {
            // progressCircleAttrs is always null here, so every instance starts from a fresh
            // Attributes with an empty image list and no max or current value set.
            if (progressCircleAttrs == null)
            {
                progressCircleAttrs = new Attributes();
            }

            // Initialize adds the image view before the text label, so the percentage text is
            // drawn above the frame image.
            Initialize();
        }

        /// <summary>
        /// Create an instance of ProgressCircle with a style.
        /// </summary>
        /// <param name="style">The style name.</param>
        /// <since_tizen> 8 </since_tizen>
        public ProgressCircle(string style) : base(style, "ProgressCircle")
        {
            TNLog.I("style = " + style + ";");

            // The style name is only passed to the base; the local attributes start empty until
            // OnUpdate copies values into them.
            if (progressCircleAttrs == null)
            {
                progressCircleAttrs = new Attributes();
            }

            Initialize();
        }

        /// <summary>
        /// Create an instance of ProgressCircle that has also attributes.<br/>
        /// The attributes override the look and feel settings from the style files.<br/>
        /// <seealso cref="Attributes"/>
        /// </summary>
        /// <param name="attrs">The attributes of ProgressCircle.</param>
        /// <since_tizen> 8 </since_tizen>
        public ProgressCircle(Attributes attrs = null) : base(attrs, "ProgressCircle")
        {
            TNLog.I("ProgressCircle(attrs)");

            // The attrs argument is not stored here; its values reach progressCircleAttrs only
            // through OnUpdate, which copies them field by field.
            if (progressCircleAttrs == null)
            {
                progressCircleAttrs = new Attributes();
            }

            Initialize();
        }

        /// <summary>
        /// Set whether to show or hide the circular progress bar rate value text.<br/>
        /// By `default`, it is false.<br/>
        /// This value can be changed at this theme style `ProgressCircle_StateText_Enable`.<br/>
        /// Once you call this, this value is applied regardless of the current theme style.<br/>
        /// </summary>
        /// <since_tizen> 8 </since_tizen>
        /// <remarks>
        /// The getter will return true if the progress circle bar rate value text is shown.<br/>
        /// The getter will return false if the progress circle bar rate value text is hidden.<br/>
        /// </remarks>
        public bool StateTextEnable
        {
            get
            {
                // A value set through this property takes precedence over the attribute value,
                // which is what makes it stick across later theme updates.
                if (isTextEnabled != null)
                    return (bool)isTextEnabled;
                else
                {
                    // Both sources unset means hidden text.
                    if (progressCircleAttrs.StateTextEnable == null)
                        return false;
                    
                    return (bool)progressCircleAttrs.StateTextEnable;
                }
            }
            set
            {
                TNLog.I("value = " + value);
                isTextEnabled = value;

                ValueChanged();
            }
        }

        /// <summary>
        /// Gets or sets the maximum value of the current progress circle bar.<br/>
        /// The minimum default value is 0.<br/>
        /// The maximum value cannot be set to 0.<br/>
        /// If a negative number or 0 is specified, an error can occur during the internal operation.
        /// </summary>
        /// <since_tizen> 8 </since_tizen>
        public uint MaxValue
        {
            get
            {
                // When neither the property nor the attributes have a max value, which is the
                // case for a freshly constructed instance, the default of 0 is returned.
                if (maxValue != null)
                    return (uint)maxValue;
                else
                    return progressCircleAttrs.MaxValue ?? 0;
            }
            set
            {
                // A zero max would make ValueChanged skip the update and would leave no valid
                // range, so it is rejected before anything is stored.
                if (value == 0)
                {
                    TNLog.E("The max value is 0.");
                    throw new ArgumentOutOfRangeException("Wrong max value. It should be greater than 0!");
                }

                TNLog.I("value = " + value);
                maxValue = value;
                ValueChanged();
            }
        }

        /// <summary>
        /// Gets or sets the current value of the current progress circle bar.<br/>
        /// The minimum default value is 0.<br/>
        /// The current value has effect on the number of bar rate value text and images.
        /// </summary>
        /// <since_tizen> 8 </since_tizen>
        public uint CurrentValue
        {
            get
            {
                // The default of 0 is returned while neither source holds a current value.
                if (currentValue != null)
                    return (uint)currentValue;
                else
                    return progressCircleAttrs.CurrentValue ?? 0;
            }
            set
            {
                // The check uses the effective max, so lowering MaxValue later can leave
                // CurrentValue above it; ValueChanged then skips drawing until the values agree
                // again. When no max is set at all, the nullable comparison is false and any value
                // is accepted.
                if ((uint)value > (maxValue ?? progressCircleAttrs.MaxValue))
                {
                    TNLog.E("Current value is greater than the Max value. value = " + value + ";");
                    throw new ArgumentOutOfRangeException("Wrong Current value. It shoud be less than the Max value!");
                }

                TNLog.I("value = " + value);
                currentValue = value;
                ValueChanged();
            }
        }
        #endregion Public

        #region Protected
        /// <summary>
        /// Dispose ProgressCircle. Please do not use!
        /// </summary>
        /// <since_tizen> 8 </since_tizen>
        protected override void Dispose(DisposeTypes type)
        {
            if (disposed)
            {
                return;
            }

            // Child views are released only on explicit disposal; on the finalizer path they are
            // left to the base.
            if (type == DisposeTypes.Explicit)
            {
                if (imageView != null)
                {
                    Remove(imageView);
                    imageView.Dispose();
                    imageView = null;
                }

                if (textLabel != null)
                {
                    Remove(textLabel);
                    textLabel.Dispose();
                    textLabel = null;
                }
            }

            base.Dispose(type);
        }

        /// <summary>
        /// ProgressCircle attributes update feature.
        /// </summary>
        /// <param name="attrs">The attributes.</param>
        /// <since_tizen> 8 </since_tizen>
        protected override void OnUpdate(Control.Attributes attrs)
        {
            TNLog.I("update ProgressCircle");
            var tmpAttrs = attrs as Attributes;

            if (tmpAttrs != null)
            {
                UpdateAttributes(tmpAttrs);
                // Text attributes are applied before ValueChanged so the label already has its
                // font, size and color when it is shown.
                ApplyTextAttributes();
                // This redraw picks up new images or values that arrived with the attributes.
                ValueChanged();
            }
        }
        #endregion Protected

        #region//Attribute
        /// <summary>
        /// ProgressCircle attributes class.
        /// </summary>
        /// <since_tizen> 8 </since_tizen>
        public class Attributes : Control.Attributes
        {
            #region//Attribute
            /// <summary>
            /// Whether show or hide the circular progress bar rate value in theme style `ProgressCircle_StateText_Enable`.
            /// </summary>
            /// <since_tizen> 8 </since_tizen>
            public bool? StateTextEnable = null;

            /// <summary>
            /// Max value. Gets or sets the maximum value of the current progress circle bar.
            /// </summary>
            /// <since_tizen> 8 </since_tizen>
            public uint? MaxValue = null;

            /// <summary>
            /// Current value. Gets or sets the current value of the current progress circle bar.
            /// </summary>
            /// <since_tizen> 8 </since_tizen>
            public uint? CurrentValue = null;

            /// <summary>
            /// Image url list for replacing the image file in each theme style.
            /// </summary>
            /// <since_tizen> 8 </since_tizen>
            public List<string> ImageList = null;

            /// <summary>
            /// Font family, font type and size for changing the default text attributes in theme style `ProgressCircle_StateText`.
            /// </summary>
            /// <since_tizen> 8 </since_tizen>
            public TextAttributes TextAttrs = null;
            #endregion

            #region //Constructor
            /// <summary>
            /// Create an instance of Attributes.
            /// </summary>
            /// <since_tizen> 8 </since_tizen>
            public Attributes() : base()
            {
                TNLog.I("Attributes()");
                // Both members are created here so UpdateAttributes and ApplyTextAttributes can
                // write into them without null checks on the instance's own attributes.
                ImageList = new List<string>();
                TextAttrs = new TextAttributes();
            }

            /// <summary>
            /// Create an instance of Attributes from a given Attributes.
            /// </summary>
            /// <param name="attrs">The attributes to be used.</param>
            /// <since_tizen> 8 </since_tizen>
            public Attributes(Attributes attrs) : base(attrs)
            {
                TNLog.I("Attributes(attrs)");

                if (attrs == null)
                {
                    return;
                }
                
                MaxValue = attrs.MaxValue;
                CurrentValue = attrs.CurrentValue;
                StateTextEnable = attrs.StateTextEnable;

                // An empty or null source list keeps whatever list this copy already holds, so an
                // empty ImageList never clears the frames.
                if (attrs.ImageList != null)
                {
                    int count = attrs.ImageList.Count;
                    TNLog.I("count = " + count);

                    if (count > 0)
                    {
                        if (ImageList != null)
                        {
                            ImageList.Clear();
                        }
                        else
                        {
                            ImageList = new List<string>();
                        }

                        for (int i = 0; i < count; i++)
                        {
                            ImageList.Add(attrs.ImageList[i]);
                        }
                    }
                }

                if (attrs.TextAttrs != null)
                {
                    if (TextAttrs == null)
                    {
                        TextAttrs = new TextAttributes();
                    }
                    // The newly created instance above is replaced straight away by the clone, so
                    // the copy does not share TextAttrs with the source.
                    TextAttrs = attrs.TextAttrs.Clone() as TextAttributes;
                }
            }
            #endregion

            #region//Public API
            /// <summary>
            /// Get a clone of the attributes.
            /// </summary>
            /// <returns>The cloned attributes.</returns>
            /// <since_tizen> 8 </since_tizen>
            public override Control.Attributes Clone()
            {
                TNLog.I("Clone Attributes");
                // You must create a new instance here.
                return new Attributes(this);
            }
            #endregion
        }// Attributes
        #endregion//Attribute

        #region //Private
        private Attributes progressCircleAttrs = null;

        private ImageView imageView = null;
        private TextLabel textLabel = null;

        // If these properties are null, use the ProgressCircleAtts properties.
        private bool? isTextEnabled = null;
        private uint? maxValue = null;
        private uint? currentValue = null;

        /// <summary>
        /// Static factory that builds the parameterless form.
        /// </summary>
        private static ProgressCircle CreateInstance()
        {
            TNLog.I("static CreateInstance()");
            return new ProgressCircle();
        }

        static ProgressCircle()
        {
            TNLog.I("static ProgressCircle()");
        }//ProgressCircle

        private void Initialize()
        {
            TNLog.I("initialize components");
            // Image view
            imageView = new ImageView()
            {
                WidthResizePolicy = ResizePolicyType.FillToParent,
                HeightResizePolicy = ResizePolicyType.FillToParent,
                PositionUsesPivotPoint = true,
                ParentOrigin = Tizen.NUI.ParentOrigin.Center,
                PivotPoint = Tizen.NUI.PivotPoint.Center
            };

            Add(imageView);

            // Text label
            textLabel = new TextLabel()
            {
                WidthResizePolicy = ResizePolicyType.FitToChildren,
                HeightResizePolicy = ResizePolicyType.FitToChildren,
                PositionUsesPivotPoint = true,
                ParentOrigin = Tizen.NUI.ParentOrigin.Center,
                PivotPoint = Tizen.NUI.PivotPoint.Center,
                MatchSystemLanguageDirection = true
            };

            Add(textLabel);
        }

        private void ValueChanged()
        {
            TNLog.I("value changed");

            // Any missing input just leaves the current image and text untouched, so setting
            // values in any order is allowed.
            if (imageView == null || progressCircleAttrs.ImageList == null ||
                (progressCircleAttrs.CurrentValue == null && currentValue == null) ||
                (progressCircleAttrs.MaxValue == null && maxValue == null))
            {
                return;
            }

            int curVal = -1;
            if (currentValue != null)
                curVal = (int)currentValue;
            else
            {
                if (progressCircleAttrs.CurrentValue != null)
                    curVal = (int)progressCircleAttrs.CurrentValue;
            }
            TNLog.I("curVal = " + curVal);

            // curVal stays -1 only if both sources are null, which the guard above already
            // excludes; the check is a second guard.
            if (curVal < 0)
                return;

            int maxVal = -1;
            if (maxValue != null)
                maxVal = (int)maxValue;
            else
            {
                if (progressCircleAttrs.MaxValue != null)
                    maxVal = (int)progressCircleAttrs.MaxValue;
            }
            TNLog.I("maxVal = " + maxVal);

            // A max of 0 would divide by zero in the rate calculation below.
            if (maxVal <= 0)
                return;

            // A current value above max would give an image index past the end of the list.
            if (curVal > maxVal)
                return;

            int imageCount = progressCircleAttrs.ImageList.Count;
            TNLog.I("imageCount = " + imageCount);

            if (imageCount <= 0)
                return;

            int rateIndex = 0;
            int imageIndex = 0;
            // The ends are handled apart so 0 always shows the first frame and max always shows
            // the last, whatever rounding does in between.
            if (curVal == 0)
            {
                rateIndex = 0;
                imageIndex = 0;
            }
            else if (curVal == maxVal)
            {
                rateIndex = 100;
                imageIndex = imageCount - 1;
            }
            else
            {
                // The percentage is rounded half up: 18 of 25 gives 72.0 + 0.5, which becomes 72;
                // 1 of 3 gives 33.33 + 0.5, which becomes 33.
                rateIndex = (int)((float)curVal / (float)maxVal * 100.0f + 0.5f);

                if (imageCount == 1)
                {
                    imageIndex = 0;
                }
                else
                {
                    // The range is split into imageCount - 1 steps. With max 25 and 3 images,
                    // rateUnit is 12.5, so 18 gives index 1, and only max itself reaches index 2,
                    // which the branch above handles. The index stays at or below imageCount - 1
                    // because curVal < maxVal here.
                    float rateUnit = (float)maxVal / (imageCount - 1);

                    imageIndex = (int)(curVal / rateUnit);
                }
            }
            TNLog.I("imageIndex = " + imageIndex + ", image URL = " + (progressCircleAttrs.ImageList[imageIndex]));

            // Update the image according to the rate.
            imageView.SetImage(progressCircleAttrs.ImageList[imageIndex]);

            // Update the text of the rate if you need.
            if (textLabel != null)
            {
                bool textEnabled = false;

                if (isTextEnabled != null)
                    textEnabled = (bool)isTextEnabled;
                else
                {
                    if (progressCircleAttrs.StateTextEnable != null)
                        textEnabled = (bool)progressCircleAttrs.StateTextEnable;
                }
                TNLog.I("textEnabled = " + textEnabled + ", rateIndex = " + rateIndex);

                // The label is hidden rather than cleared, so the last percentage stays in Text.
                if (textEnabled)
                {
                    textLabel.Text = rateIndex.ToString();
                    textLabel.Show();
                }
                else
                {
                    textLabel.Hide();
                }
            }
        }

        /// <summary>
        /// Only non-null fields overwrite the stored attributes, so a partial Attributes object
        /// changes just what it sets and keeps earlier values.
        /// </summary>
        private void UpdateAttributes(Attributes attrs)
        {
            TNLog.I("update attributes");

            if (attrs == null)
            {
                return;
            }

            if (attrs.MaxValue != null)
                progressCircleAttrs.MaxValue = (uint)attrs.MaxValue;

            if (attrs.CurrentValue != null)
                progressCircleAttrs.CurrentValue = (uint)attrs.CurrentValue;

            if (attrs.ImageList != null)
            {
                int count = attrs.ImageList.Count;
                TNLog.I("attrs.ImageList.Count = " + (attrs.ImageList.Count));

                // An empty list does not wipe the existing frames; a non-empty one replaces them
                // completely.
                if (count > 0)
                {
                    progressCircleAttrs.ImageList.Clear();

                    for (int i = 0; i < count; i++)
                    {
                        progressCircleAttrs.ImageList.Add(attrs.ImageList[i]);
                    }
                }
            }

            if (attrs.StateTextEnable != null)
                progressCircleAttrs.StateTextEnable = attrs.StateTextEnable;

            // Only font family, size and color are merged; other text attributes in attrs are
            // ignored here.
            if (attrs.TextAttrs != null)
            {
                if (attrs.TextAttrs.FontFamily != null)
                    progressCircleAttrs.TextAttrs.FontFamily = attrs.TextAttrs.FontFamily;

                if (attrs.TextAttrs.PointSize != null)
                    progressCircleAttrs.TextAttrs.PointSize = attrs.TextAttrs.PointSize;

                if (attrs.TextAttrs.TextColor != null)
                    progressCircleAttrs.TextAttrs.TextColor = attrs.TextAttrs.TextColor;
            }
        }

        private void ApplyTextAttributes()
        {
            TNLog.I("apply attributes");

            // Unset entries leave the label's current font settings as they are.
            if (progressCircleAttrs.TextAttrs.FontFamily != null)
            {
                textLabel.FontFamily = progressCircleAttrs.TextAttrs.FontFamily;
            }

            if (progressCircleAttrs.TextAttrs.PointSize != null)
            {
                textLabel.PointSize = (float)progressCircleAttrs.TextAttrs.PointSize;
            }

            if (progressCircleAttrs.TextAttrs.TextColor != null)
            {
                textLabel.TextColor = progressCircleAttrs.TextAttrs.TextColor;
            }
        }
        #endregion// Private
    }// ProgressCircle class
}
