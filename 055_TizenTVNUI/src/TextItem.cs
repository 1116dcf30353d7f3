using System;
using System.Collections.Generic;

using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.NUI
{
    /// <summary>
    /// TextItem class represents a container that includes one TextLabel to display the common text item, or three TextLabels to display the SetMainText, SetSubText and SetDescriptionText.
    /// It can also include icons, progress bar, check button, switch widget or slider widget.
    /// </summary>
    public partial class TextItem : Control
    {
        /// <summary>
        /// The max count of icon if information icon enabled.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        private const int informationIconMaxCount = 4;

        /// <summary>
        /// The state count of check button.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        private const int currentStateCount = 3;

        /// <summary>
        /// The max count of information icon array.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        private const int informationIconArrayMaxCount = 4;

        #region GetInstance
        private static TextItem CreateInstance()
        {
            TNLog.I(
                $"static CreateInstance", nameof(CreateInstance));
            return new TextItem();
        }
        #endregion
        /// <summary>
        /// This runs once, before the first use of TextItem, and only logs.
        /// </summary>
        static TextItem()
        {
            TNLog.I(
                $"static TextItem");
        }

        private TextItem.Attributes textItemAttrs = null;

        /// <summary>
        /// <br />The TextItem's sub component, for display background view.
        private Tizen.NUI.BaseComponents.View rootView = null;

        /// <summary>
        /// <br />The TextItem's sub component, for display background.
        /// <br />It's child of rootView.
        private Tizen.NUI.BaseComponents.ImageView backgroundView = null;

        /// <summary>
        /// <br />The TextItem's sub component, for display main text.
        /// <br />It's child of rootView.
        private Tizen.NUI.BaseComponents.TextLabel mainText = null;

        /// <summary>
        /// <br />The TextItem's sub component, for display subText1.
        /// <br />It's child of rootView.
        private Tizen.NUI.BaseComponents.TextLabel subText1 = null;

        /// <summary>
        /// <br />The TextItem's sub component, for display subText2.
        /// <br />It's child of rootView.
        private Tizen.NUI.BaseComponents.TextLabel subText2 = null;

        /// <summary>
        /// <br />The TextItem's sub component, for display icon text.
        /// <br />It's child of rootView.
        private Tizen.NUI.BaseComponents.TextLabel iconText = null;

        /// <summary>
        /// <br />The TextItem's sub component, for display main icon.
        /// <br />It's child of rootView.
        private Tizen.NUI.BaseComponents.ImageView mainIcon = null;

        /// <summary>
        /// <br />The TextItem's sub component, for display check button.
        /// <br />It's child of rootView.
        private Tizen.NUI.BaseComponents.ImageView checkIcon = null;

        /// <summary>
        /// <br />The TextItem's sub component, for display information icon array.
        /// <br />It's child of rootView.
        private Tizen.NUI.BaseComponents.View informationRootView = null;

        /// <summary>
        /// <br />The TextItem's sub component, for display information icon array.
        /// <br />It's child of informationRootView.
        private Tizen.NUI.BaseComponents.ImageView[] informationIconArray = null;

        /// <summary>
        /// <br />The TextItem's sub component, for display list line under it.
        /// <br />It's child of rootView.
        private Tizen.NUI.BaseComponents.ImageView listLineView = null;

        /// <summary>
        /// <br />The TextItem's sub component, for display progress bar.
        /// <br />It's child of rootView.
        private ProgressBar progressBar = null;

        /// <summary>
        /// <br />The TextItem's sub component, for display switch widget.
        /// <br />It's child of rootView.
        private Switch switchObj = null;

        /// <summary>
        /// <br />The TextItem's sub component, for display slider widget.
        /// <br />It's child of rootView.
        private Slider slider = null;

        /// <summary>
        /// <br />The TextItem's sub component, for display check button.
        /// <br />It's child of rootView.
        private CheckBox checkBox = null;

        /// <summary>
        /// <br />The state that current TextItem instance is focused.
        private bool isFocused = false;

        /// <summary>
        /// <br />The state that current TextItem instance is selected.
        private bool isSelected = false;

        /// <summary>
        /// <br />The state that current TextItem instance is enabled.
        private bool isEnabled = true;

        /// <summary>
        /// <br />The state that current TextItem is checkbox editabled state.
        private bool isEditabled = false;

        /// <summary>
        /// <br />The selected state of TextItem.
        private SelectedStates selectedState = SelectedStates.UnSelected;

        /// <summary>
        /// <br />Main text view focus-in animation player object.
        private AnimationPlayer focusInAni = null;

        /// <summary>
        /// <br />Main text view focus-out animation player object.
        private AnimationPlayer focusOutAni = null;

        /// <summary>
        /// <br />Main text view dim state animation player object.
        private AnimationPlayer dimInAni = null;

        /// <summary>
        /// <br />Main text view non-dim state animation player object.
        private AnimationPlayer dimOutAni = null;

        /// <summary>
        /// <br />Main text view selected animation player object.
        private AnimationPlayer selectedInAni = null;

        /// <summary>
        /// <br />Main text view non-selected animation player object.
        private AnimationPlayer selectedOutAni = null;

        /// <summary>
        /// <br />The state of whether the main icon is shown.
        private bool isMainIconEnabled = false;

        /// <summary>
        /// <br />The path of the main icon.
        private string mainIconURL = null;

        /// <summary>
        /// <br />The size of the main icon.
        private Size2D mainIconSize = null;

        /// <summary>
        /// <br />The content of the main text.
        private string mainTextContent = null;

        /// <summary>
        /// <br />The content of the sub text1.
        private string subText1Content = null;

        /// <summary>
        /// <br />The content of the sub text2.
        private string subText2Content = null;

        /// <summary>
        /// <br />The content of the icon text.
        private string iconTextContent = null;

        /// <summary>
        /// <br />The path of information icon array.
        private string[] informationIconURLArray = null;

        /// <summary>
        /// <br />To record main text scrollview width.
        private float mainTextWidth = 0f;

        /// <summary>
        /// <br />To record main text scrollview position by ns-specification.
        private float mainTextPosX = 0f;

        /// <summary>
        /// <br />To record sub text1 scrollview width.
        private float subText1Width = 0f;

        /// <summary>
        /// <br />To record sub text1 scrollview position by ns-specification.
        private float subText1PosX = 0f;

        /// <summary>
        /// <br />The component type of the current TextItem instance.
        private ComponentTypes componentTypes = ComponentTypes.None;

        /// <summary>
        /// <br />The component width of the current TextItem instance.
        private float? componentWidth = null;

        /// <summary>
        /// The Maximum value of progress bar.
        /// </summary>
        private uint? progressBarMaxValue = null;

        /// <summary>
        /// The Minimum value of progress bar.
        /// </summary>
        private uint? progressBarMinValue = null;

        /// <summary>
        /// The current value of progress bar.
        /// </summary>
        private uint? progressBarCurrentValue = null;

        /// <summary>
        /// The state of whether the list line view is enabled.
        /// </summary>
        private bool isListLineEnabled = false;

        /// <summary>
        /// The status of the switch.
        /// </summary>
        private bool switchState = false;

        /// <summary>
        /// The value of slider min.
        /// </summary>
        private int? sliderMinValue = null;

        /// <summary>
        /// The value of slider max.
        /// </summary>
        private int? sliderMaxValue = null;

        /// <summary>
        /// The value of slider current.
        /// </summary>
        private int? sliderCurrentValue = null;

        /// <summary>
        /// The UIDirection of TextItem.
        /// </summary>
        private UIDirection uiDirection = UIDirection.Rtl;

        /// <summary>
        /// True if textitem is focused by focus-manager focus-in, false if else.
        /// </summary>
        private bool isTriggeredByFosucIn = false;

        /// <summary>
        /// The Main Icon Type of the current TextItem instance.
        /// </summary>
        private MainIconTypes mainIconType = MainIconTypes.Large;

        /// <summary>
        /// The Ratio that the main text occupies in the TextItem.
        /// </summary>
        private float? mainTextOccupyRatio = null;

        /// <summary>
        /// The Selected Type of the current TextItem instance.
        /// </summary>
        private SelectedTypes selectedType = SelectedTypes.Default;

        /// <summary>
        /// The Normal Type of the current TextItem instance.
        /// </summary>
        private NormalTypes normalType = NormalTypes.Default;

        /// <summary>
        /// True if sub text's scroll enabled, false if else.
        /// </summary>
        private bool isSubTextSlidingEnabled = false;

        /// <summary>
        /// <br />enable main text markup option.
        /// </summary>
        private bool isMainTextEnalbeMarkup = false;

        /// <summary>
        /// <br />Default constructor.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        public TextItem()
        {
            // Field initializers run before the base constructor, so textItemAttrs is null at this
            // point unless the base constructor stored a value. Any value stored that way is kept.
            // Otherwise a default set is created so the getters that read textItemAttrs always
            // have an object to check.
            if (textItemAttrs == null)
            {
                textItemAttrs = new TextItem.Attributes();
            }

            // Initialize creates the root, background and information root views and subscribes to
            // direction changes. It must run after textItemAttrs exists.
            Initialize();
        }

        /// <summary>
        /// <br />Constructor with the style.
        public TextItem(string style) : base(style, "TextItem")
        {
            TNLog.I($"Constructor with style = {style}");

            if (textItemAttrs == null)
            {
                textItemAttrs = new TextItem.Attributes();
            }

            Initialize();
        }

        /// <summary>
        /// Constructor with the attributes.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        /// <param name="attrs">attribute</param>
        public TextItem(TextItem.Attributes attrs = null) : base(attrs, "TextItem")
        {
            TNLog.I(
                $"Constructor with attributes");

            if (textItemAttrs == null)
            {
                textItemAttrs = new TextItem.Attributes();
            }

            Initialize();
        }

        #region Properties

        /// <summary>
        /// Sets or gets the main icon URL of TextItem.
        /// </summary>
        public string MainIconURL
        {
            get
            {
                // The order of precedence is: an explicitly set URL, then the URL from the
                // attributes, then an empty string. This getter never returns null.
                if (mainIconURL != null)
                {
                    return mainIconURL;
                }
                else if ((textItemAttrs != null) && (textItemAttrs.MainIconAttrs != null) && (textItemAttrs.MainIconAttrs.ResourceURL != null))
                {
                    return textItemAttrs.MainIconAttrs.ResourceURL;
                }
                else
                {
                    return string.Empty;
                }
            }

            set
            {
                TNLog.I(
                    $"value = {value}", nameof(MainIconURL));

                // Only null hides the main icon. Any other string turns it on.
                if (value != null)
                {
                    isMainIconEnabled = true;
                }
                else
                {
                    isMainIconEnabled = false;
                }

                mainIconURL = value;
                // The icon is applied before the other components are laid out again around its
                // enabled state.
                ApplyMainIcon();
                UpdateComponentsByMainIconEnabled();
            }
        }

        /// <summary>
        /// <br />Sets or gets the main icon size of TextItem.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        public Tizen.NUI.Size MainIconSize
        {
            get
            {
                if (mainIconSize != null)
                {
                    // This returns a new Size built from the stored Size2D, with depth 0, so
                    // changing it does not affect the icon. The attribute branch below returns the
                    // attribute's own Size object instead.
                    return new Tizen.NUI.Size((float)mainIconSize.Width, (float)mainIconSize.Height, 0.0f);
                }
                else if ((textItemAttrs != null) && (textItemAttrs.MainIconAttrs != null) && (textItemAttrs.MainIconAttrs.Size != null))
                {
                    return textItemAttrs.MainIconAttrs.Size;
                }
                else
                {
                    return new Tizen.NUI.Size(0.0f, 0.0f, 0.0f);
                }
            }

            set
            {
                // value is dereferenced directly, so a null Size throws here.
                float width = value.Width;
                float height = value.Height;
                TNLog.I(
                    $"width = {width.ToString()}, height = {height.ToString()}", nameof(MainIconSize));

                // The cast to int truncates and the depth is dropped. For example, 48.9 x 32.5 is
                // stored as 48 x 32.
                mainIconSize = new Size2D((int)width, (int)height);
                ApplyMainIcon();
                UpdateComponentsByMainIconEnabled();
            }
        }

        /// <summary>
        /// <br />Sets or gets the main text of TextItem.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        public string MainText
        {
            get
            {
                return mainTextContent;
            }
            set
            {
                TNLog.I(
                    $"value = {value}", nameof(MainText));

                mainTextContent = value;
                // The text is always stored, so it can still be read back and used even if the
                // label does not exist yet.
                if (mainText != null)
                {
                    mainText.Text = mainTextContent;
                }
                // The scroll state is recalculated on every change of text, even when the label is
                // missing.
                UpdateMainTextScroll();
            }
        }

        /// <summary>
        /// <br />Sets or gets the sub text1 of TextItem.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        public string SubText1
        {
            get
            {
                return subText1Content;
            }
            set
            {
                TNLog.I(
                    $"value = {value}", nameof(SubText1));

                subText1Content = value;
                // Sub text1 is applied through ApplySubText1, not written to the label directly
                // like the other texts.
                ApplySubText1();
            }
        }

        /// <summary>
        /// <br />Sets or gets the sub text2 of TextItem.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        public string SubText2
        {
            get
            {
                return subText2Content;
            }

            set
            {
                TNLog.I(
                    $"value = {value}", nameof(SubText2));

                subText2Content = value;
                if (subText2 != null)
                {
                    subText2.Text = subText2Content;
                }
                // Sub text2 follows the same pattern as MainText: store the value, set the label
                // if it exists, then recalculate scrolling.
                UpdateSubText2Scroll();
            }
        }

        /// <summary>
        /// <br />Sets or gets the icon text of TextItem.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        public string IconText
        {
            get
            {
                return iconTextContent;
            }

            set
            {
                TNLog.I(
                    $"value = {value}", nameof(IconText));

                iconTextContent = value;
                // The icon text has no scroll handling. Only the label text is replaced.
                if (iconText != null)
                {
                    iconText.Text = iconTextContent;
                }
            }
        }

        /// <summary>
        /// <br />Sets or gets the list line view's state of TextItem.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        public bool StateListLineEnabled
        {
            get
            {
                return isListLineEnabled;
            }

            set
            {
                TNLog.I(
                    $"value = {value.ToString()}", nameof(StateListLineEnabled));

                isListLineEnabled = value;
                // The flag is stored first, so ApplyListLineView reads the new value.
                ApplyListLineView();
            }
        }

        /// <summary>
        /// <br />Sets or gets the component type of TextItem.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        public ComponentTypes ComponentType
        {
            get
            {
                return componentTypes;
            }

            set
            {
                TNLog.I($"value = {value.ToString()}", nameof(ComponentType));

                // There is no equality check, so setting the same type again still runs
                // ApplyComponents. ComponentWidth behaves the same way.
                componentTypes = value;
                ApplyComponents();
            }
        }

        /// <summary>
        /// Sets the component width of TextItem.
        /// </summary>
        public float? ComponentWidth
        {
            get
            {
                return componentWidth;
            }

            set
            {
                TNLog.I(
                    $"value = {value.ToString()}", nameof(ComponentWidth));

                componentWidth = value;
                ApplyComponents();
            }
        }

        /// <summary>
        /// <br />Sets or gets the Switch's state of TextItem.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        public bool SwitchState
        {
            get
            {
                return switchState;
            }

            set
            {
                TNLog.I(
                    $"value = {value.ToString()}", nameof(SwitchState));

                switchState = value;
                // The state is stored even if no switch exists. UpdateSwitchState decides what to
                // do with it.
                UpdateSwitchState();
            }
        }

        /// <summary>
        /// Sets or gets the min value of slider.
        /// </summary>
        public int? SliderMinValue
        {
            get
            {
                return sliderMinValue;
            }

            set
            {
                // Slider and progress bar values are stored as given, with no range check between
                // min, current and max here.
                sliderMinValue = value;
                UpdateSliderMinValue();
            }
        }

        /// <summary>
        /// Sets or gets the max value of slider.
        /// </summary>
        public int? SliderMaxValue
        {
            get
            {
                return sliderMaxValue;
            }

            set
            {
                sliderMaxValue = value;
                UpdateSliderMaxValue();
            }
        }

        /// <summary>
        /// Sets or gets the current value of slider.
        /// </summary>
        public int? SliderCurrentValue
        {
            get
            {
                return sliderCurrentValue;
            }

            set
            {
                TNLog.I(
                    $"value = {value.ToString()}", nameof(SliderCurrentValue));

                sliderCurrentValue = value;
                UpdateSliderCurrentValue();
            }
        }

        /// <summary>
        /// <br />Sets or gets the progress bar's max value of TextItem.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        public uint? ProgressMaxValue
        {
            get
            {
                return progressBarMaxValue;
            }
            set
            {
                TNLog.I($"value = {value.ToString()}", nameof(ProgressMaxValue));

                progressBarMaxValue = value;
                UpdateProgressBarMaxValue();
            }
        }

        /// <summary>
        /// <br />Sets or gets the progress bar's min value of TextItem.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        public uint? ProgressMinValue
        {
            get
            {
                return progressBarMinValue;
            }

            set
            {
                TNLog.I($"value = {value.ToString()}", nameof(ProgressMinValue));

                progressBarMinValue = value;
                UpdateProgressBarMinValue();
            }
        }

        /// <summary>
        /// <br />Sets or gets the progress bar's current value of TextItem.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        public uint? ProgressCurrentValue
        {
            get
            {
                return progressBarCurrentValue;
            }

            set
            {
                TNLog.I(
                    $"value = {value.ToString()}", nameof(ProgressCurrentValue));

                progressBarCurrentValue = value;
                UpdateProgressBarCurrentValue();
            }
        }

        /// <summary>
        /// <br />Sets or gets the focus state of TextItem.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        public bool StateFocused
        {
            get
            {
                return isFocused;
            }

            set
            {
                TNLog.I(
                    $"value = {value.ToString()}", nameof(StateFocused));
                // Setting the current value again returns early, so UpdateFocusedState does not
                // run a second time for the same state. StateSelected and StateEnabled follow the
                // same rule.
                if (isFocused == value)
                {
                    return;
                }
                isFocused = value;
                UpdateFocusedState();
            }
        }

        /// <summary>
        /// <br />Sets or gets the selection state of TextItem.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        public bool StateSelected
        {
            get
            {
                return isSelected;
            }

            set
            {
                TNLog.I(
                    $"value = {value.ToString()}", nameof(StateSelected));
                if (isSelected == value)
                {
                    return;
                }
                isSelected = value;
                UpdateSelectedState();
            }
        }

        /// <summary>
        /// <br />Sets or gets the enabled state of TextItem.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        public bool StateEnabled
        {
            get
            {
                return isEnabled;
            }

            set
            {
                TNLog.I(
                    $"value = {value.ToString()}", nameof(StateEnabled));
                if (isEnabled == value)
                {
                    return;
                }
                isEnabled = value;
                UpdateEnabledState();
            }
        }

        /// <summary>
        /// <br />Sets or gets the editabled state of TextItem.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        public bool StateEditabled
        {
            get
            {
                return isEditabled;
            }
            set
            {
                if (isEditabled == value)
                {
                    return;
                }
                // The new flag is stored before either branch, so the check box created or updated
                // below sees it.
                isEditabled = value;
                if (checkBox == null)
                {
                    // If no check box exists yet, one is created with ApplyCheckBox and the two
                    // updates below are skipped.
                    ApplyCheckBox();
                    return;
                }
                UpdateCheckBoxState();
                UpdateCheckBoxShowEnabled();
            }
        }

        /// <summary>
        /// <br />Sets or gets the selected state of TextItem.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        public SelectedStates SelectedState
        {
            get
            {
                return selectedState;
            }
            set
            {
                if (selectedState == value)
                {
                    return;
                }
                selectedState = value;
                // Only the check state is refreshed here. Check box visibility is left as
                // StateEditabled last set it.
                UpdateCheckBoxState();
            }
        }

        /// <summary>
        /// Sets or gets the information icon URL array.
        /// </summary>
        public string[] InformaitionURLArray
        {
            get
            {
                // A copy is returned, so callers cannot change the stored URLs through it. The
                // result is null when no array has been set.
                return (string[])(informationIconURLArray?.Clone());
            }
            set
            {
                TNLog.I(
                    $"call InformationIconURLArray", nameof(InformaitionURLArray));

                // A null value removes each information icon from informationRootView, disposes it
                // and clears the array. The layout is then updated for the icons being gone.
                if (value is null)
                {
                    if (informationIconArray != null)
                    {
                        int length = informationIconArray.Length;
                        TNLog.I(
                            $"iconArrayLength = {length.ToString()}", nameof(InformaitionURLArray));
                        for (int i = 0; i < length; ++i)
                        {
                            // Each icon is removed from informationRootView before it is disposed,
                            // and its slot is set to null.
                            informationRootView.Remove(informationIconArray[i]);
                            informationIconArray[i].Dispose();
                            informationIconArray[i] = null;
                        }
                        informationIconArray = null;
                    }

                    // The layout is updated even when there were no icons to remove.
                    UpdateComponentsByInformationIconEnabled();
                    return;
                }

                int arrLen = value.Length;
                TNLog.I(
                    $"value length = {arrLen.ToString()}", nameof(InformaitionURLArray));
                // Only the first informationIconMaxCount URLs are used. For example, 6 URLs keep
                // indices 0 to 3 and drop the last two. The strings are copied into a new array,
                // so later changes to the caller's array do not reach the icons.
                if (arrLen > informationIconMaxCount)
                {
                    arrLen = informationIconMaxCount;
                }
                informationIconURLArray = new string[arrLen];
                for (int i = 0; i < arrLen; ++i)
                {
                    informationIconURLArray[i] = value[i];

                    TNLog.I(
                        $"i = {i.ToString()}, url = {informationIconURLArray[i]}", nameof(InformaitionURLArray));
                }
                // Order: the icon views are created first, then the URLs are applied to them, and
                // last the other components are laid out for the icons.
                InitializeInformationIcon();
                ApplyInformationIcon();
                UpdateComponentsByInformationIconEnabled();
            }
        }

        /// <summary>
        /// <br />Sets or gets the main icon type of TextItem.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        public MainIconTypes MainIconType
        {
            get => mainIconType;

            set
            {
                if (mainIconType == value)
                {
                    return;
                }
                mainIconType = value;
                TNLog.I(
                    $"mainIconType = {mainIconType.ToString()}", nameof(MainIconType));

                // The icon is applied first, then sizes before positions for the main text and sub
                // text1, then the check icon. The scroll updates run last, after every size and
                // position above has been applied.
                ApplyMainIcon();
                ApplyMainTextSize();
                ApplyMainTextPosition();
                ApplySubText1Size();
                ApplySubText1Position();
                ApplyCheckIconPosition();
                UpdateMainTextScroll();
                UpdateSubText1Scroll();
            }
        }

        /// <summary>
        /// Sets or gets the Ratio that the main text occupies in the TextItem.
        /// </summary>
        public float? MainTextOccupyRatio
        {
            get
            {
                return mainTextOccupyRatio;
            }

            set
            {
                TNLog.I(
                    $"ratio value = {value.ToString()}", nameof(MainTextOccupyRatio));

                // Only ratios strictly between 0 and 1 are kept. For example, 0.6 is stored, while
                // 0 and 1.0 are ignored and the previous ratio stays. A null value compares false
                // on both sides, so it passes this check and clears the ratio.
                if ((value <= 0.0f) || (value >= 1.0f))
                {
                    return;
                }
                mainTextOccupyRatio = value;
                // Size is applied before the scroll update for each text, because the ratio
                // changes how much room the main text and sub text1 get.
                ApplyMainTextSize();
                UpdateMainTextScroll();
                ApplySubText1Size();
                ApplySubText1Position();
                UpdateSubText1Scroll();
            }
        }

        /// <summary>
        /// <br />Sets or gets the selected type of TextItem.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        public SelectedTypes SelectedType
        {
            get => selectedType;

            set
            {
                if (selectedType == value)
                {
                    return;
                }
                // This line logs the value held before the assignment below.
                TNLog.I(
                    $"selectedType = {selectedType.ToString()}", nameof(SelectedType));

                selectedType = value;
                // The background, check icon and main text size are all refreshed, because the
                // selected type affects each of them.
                ApplyBgView();
                UpdateCheckIconBySelectedTypeChange();
                UpdateMainTextSizeBySelectedTypeChange();
                return;
            }
        }

        /// <summary>
        /// <br />Sets or gets the normal type of TextItem.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        public NormalTypes NormalType
        {
            get => normalType;

            set
            {
                if (normalType == value)
                {
                    return;
                }
                TNLog.I(
                    $"normalType = {normalType.ToString()}", nameof(NormalType));

                normalType = value;
                // The normal type changes only the background.
                ApplyBgView();
            }
        }

        /// <summary>
        /// Sets or gets the state of sliding feature for text one.
        /// </summary>
        public bool StateSubTextSlidingEnabled
        {
            get => isSubTextSlidingEnabled;

            set
            {
                if (isSubTextSlidingEnabled == value)
                {
                    return;
                }
                isSubTextSlidingEnabled = value;
                // The single flag controls sliding for both sub texts, so both are refreshed.
                UpdateSubText1Scroll();
                UpdateSubText2Scroll();
            }
        }
        #endregion

        #region SetHoverResource
        /// <summary>
        /// <br />Set the textitem background image source path & color by hover-state input (pressed-state excluded) & textitem slide,
        /// <param name="bgImagePath">The bg image source path by hover-state input</param>
        /// <param name="textsColor">The texts text color array by hover-state input</param>
        /// <param name="isHovered">whether the textitem is in hovered state</param>
        /// <since_tizen> 9 </since_tizen>
        public void SetHoverStateResource(string bgImagePath, string[] textsColor, bool isHovered)
        {
            if (backgroundView != null && bgImagePath != null)
            {
                // The background is resized to the control's current size, with depth 0, before
                // the image is set. A null path leaves the background as it was.
                backgroundView.Size = new Size(this.Size.Width, this.Size.Height, 0.0f);
                backgroundView.SetImage(bgImagePath);
            }

            // When textsColor is null, both the main text scroll and the color change are skipped.
            // Only a warning is logged.
            if(textsColor is null)
            {
                TNLog.W($"textsColor is null!", nameof(SetHoverStateResource));
            }
            else
            {
                /*Scroll Text for External Input*/
                ScrollMainText(isHovered);

                // The colors are applied after the main text scroll has been started or stopped
                // for the hover state.
                ChangeAllTextColorchip(textsColor);
            }
        }
        #endregion

        internal bool EnableMainTextMarkup
        {
            set
            {
                // The flag is stored even if mainText does not exist yet. This property can only
                // be written.
                if (isMainTextEnalbeMarkup == value)
                {
                    return;
                }
                isMainTextEnalbeMarkup = value;
                if (mainText != null)
                {
                    TNLog.I(
                        $"isMainTextEnalbeMarkup = {isMainTextEnalbeMarkup.ToString()}", nameof(EnableMainTextMarkup));

                    mainText.EnableMarkup = value;
                }
            }
        }

        #region Base
        /// <summary>
        /// <em>When a TextItem View is destroyed, the memory allocated to that TextItem should be cleaned up.
        /// </summary>
        /// <param name="type">Different behaviour will be done if disposing type is disposing or finalizing.</param>
        /// <remarks> During the dispose process, dispose UI and security resource which created by <see cref="TextItem"/>
        /// itself. Use "if (disposed) return;" in the override function.
        /// </remarks>
        /// <since_tizen> 9 </since_tizen>
        protected override void Dispose(DisposeTypes type)
        {
            // Guard against a second Dispose call. Every release step below assumes it runs at
            // most once.
            if (disposed)
            {
                return;
            }

            //Release your own unmanaged resources here. You should not access any managed member here except static instance.
            //The static instance should not be released in this call, because it can be still used for the other object.

            if (type == DisposeTypes.Explicit)
            {
                //Release your own managed resources here.
                //You should release all of your own disposable objects here.

                DisposeAni();
                // The order matters: DisposeText and DisposeOtherComp remove their children
                // through rootView, and DisposeView sets rootView to null. If DisposeView ran
                // first, those children would be disposed without being removed from rootView.
                // Animations are stopped first, before any view they act on goes away.
                DisposeText();
                DisposeOtherComp();
                // Managed children are released only on explicit disposal. On the finalizer path
                // only base.Dispose runs.
                DisposeView();

                //remove registered event
                base.UIDirectionChangedEvent -= OnUIDirectionChangedEvent;
            }

            //You must call base.Dispose(type) just before exit.
            base.Dispose(type);
        }

        /// <summary>
        /// <br />Called when attributes are updated to the text item.
        /// <param name="attrs">attribute which should be applied</param>
        /// <since_tizen> 9 </since_tizen>
        protected override void OnUpdate(Control.Attributes attrs)
        {
            TNLog.I(
                $"OnUpdate callback", nameof(OnUpdate));

            // Attributes of any type other than TextItem.Attributes are ignored.
            TextItem.Attributes attrsInput = attrs as TextItem.Attributes;
            if (attrsInput != null)
            {
                // The incoming attributes are merged first, then applied to the components.
                UpdateAttributes(attrsInput);
                ApplyAttributes();
            }
        }
        #endregion

        #region DisposeRegion
        private void DisposeAni()
        {
            if (focusInAni != null)
            {
                // Each player is stopped with Cancel, cleared, disposed and set to null. The null
                // check above then makes a repeated call do nothing.
                focusInAni.Stop(AnimationPlayer.EndActions.Cancel);
                focusInAni.Clear();
                focusInAni.Dispose();
                focusInAni = null;
            }

            if (focusOutAni != null)
            {
                // Only focusOutAni has a Finished handler. It is detached before Stop, so
                // OnFocusOutAniFinished is no longer attached while the player is torn down.
                focusOutAni.Finished -= OnFocusOutAniFinished;
                focusOutAni.Stop(AnimationPlayer.EndActions.Cancel);
                focusOutAni.Clear();
                focusOutAni.Dispose();
                focusOutAni = null;
            }

            if (selectedInAni != null)
            {
                selectedInAni.Stop(AnimationPlayer.EndActions.Cancel);
                selectedInAni.Clear();
                selectedInAni.Dispose();
                selectedInAni = null;
            }

            if (selectedOutAni != null)
            {
                selectedOutAni.Stop(AnimationPlayer.EndActions.Cancel);
                selectedOutAni.Clear();
                selectedOutAni.Dispose();
                selectedOutAni = null;
            }

            if (dimInAni != null)
            {
                dimInAni.Stop(AnimationPlayer.EndActions.Cancel);
                dimInAni.Clear();
                dimInAni.Dispose();
                dimInAni = null;
            }

            if (dimOutAni != null)
            {
                dimOutAni.Stop(AnimationPlayer.EndActions.Cancel);
                dimOutAni.Clear();
                dimOutAni.Dispose();
                dimOutAni = null;
            }
        }

        private void DisposeText()
        {
            if (mainText != null)
            {
                if (rootView != null)
                {
                    rootView.Remove(mainText);
                }
                mainText.Dispose();
                mainText = null;
            }
            if (subText1 != null)
            {
                if (rootView != null)
                {
                    rootView.Remove(subText1);
                }
                subText1.Dispose();
                subText1 = null;
            }
            if (subText2 != null)
            {
                if (rootView != null)
                {
                    rootView.Remove(subText2);
                }
                subText2.Dispose();
                subText2 = null;
            }
            if (iconText != null)
            {
                if (rootView != null)
                {
                    rootView.Remove(iconText);
                }
                iconText.Dispose();
                iconText = null;
            }
        }

        private void DisposeOtherComp()
        {
            if (mainIcon != null)
            {
                if (rootView != null)
                {
                    rootView.Remove(mainIcon);
                }
                mainIcon.Dispose();
                mainIcon = null;
            }
            if (checkIcon != null)
            {
                if (rootView != null)
                {
                    rootView.Remove(checkIcon);
                }
                checkIcon.Dispose();
                checkIcon = null;
            }
            if (listLineView != null)
            {
                if (rootView != null)
                {
                    rootView.Remove(listLineView);
                }
                listLineView.Dispose();
                listLineView = null;
            }
            if (progressBar != null)
            {
                if (rootView != null)
                {
                    rootView.Remove(progressBar);
                }
                progressBar.Dispose();
                progressBar = null;
            }
            if (switchObj != null)
            {
                if (rootView != null)
                {
                    rootView.Remove(switchObj);
                }
                switchObj.Dispose();
                switchObj = null;
            }
            if (slider != null)
            {
                if (rootView != null)
                {
                    rootView.Remove(slider);
                }
                slider.Dispose();
                slider = null;
            }
            if (checkBox != null)
            {
                if (rootView != null)
                {
                    rootView.Remove(checkBox);
                }
                checkBox.Dispose();
                checkBox = null;
            }
            if (informationIconArray != null)
            {
                // Each information icon is removed from rootView if it exists, then disposed, and
                // its slot is set to null.
                for (int i = 0; i < informationIconArray.Length; ++i)
                {
                    if (rootView != null)
                    {
                        rootView.Remove(informationIconArray[i]);
                    }
                    informationIconArray[i].Dispose();
                    informationIconArray[i] = null;
                }
                informationIconArray = null;
            }
        }

        private void DisposeView()
        {
            // informationRootView is removed from rootView, so it is handled here while rootView
            // still exists. rootView is disposed last.
            if (informationRootView != null)
            {
                if (rootView != null)
                {
                    rootView.Remove(informationRootView);
                }
                informationRootView.Dispose();
                informationRootView = null;
            }
            if (backgroundView != null)
            {
                // backgroundView and rootView are removed from the control itself, not from
                // rootView.
                this.Remove(backgroundView);
                backgroundView.Dispose();
                backgroundView = null;
            }
            if (rootView != null)
            {
                this.Remove(rootView);
                rootView.Dispose();
                rootView = null;
            }
        }
        #endregion

        #region Initialize
        private void Initialize()
        {
            TNLog.I(
                $"Create mandatory components", nameof(Initialize));

            // rootView is created before the other mandatory parts. The background and information
            // root are created after it.
            InitializeRootView();

            InitializeBGView();

            InitializeInformationRootView();

            // register ui-direction changed event
            base.UIDirectionChangedEvent += OnUIDirectionChangedEvent;
            // The Rtl field default is replaced by the current system direction. Later changes
            // come through the event subscribed above.
            uiDirection = SystemProperty.Instance.UIDirection;
        }

        private void InitializeRootView()
        {
            TNLog.I($"Create RootView", nameof(InitializeRootView));

            // rootView fills the control on both axes and is centered on it, so it always covers
            // the whole item.
            rootView = new Tizen.NUI.BaseComponents.View()
            {
                WidthResizePolicy = ResizePolicyType.FillToParent,
                HeightResizePolicy = ResizePolicyType.FillToParent,
                PositionUsesPivotPoint = true,
                ParentOrigin = ParentOrigin.Center,
                PivotPoint = PivotPoint.Center,
                Name = $"RootView"
            };
            this.Add(rootView);
        }
        #endregion
    }
}
