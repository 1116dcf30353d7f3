/*
 * Builds a settings screen with a preview image and one or two dot sliders, one for menu size and
 * one for menu transparency, and writes the chosen values to the vconf keys db/uifw/uisize and
 * db/uifw/ui_transparency. CreateViews reads the stored values and resets unknown ones to
 * defaults. It then checks which accessibility settings block each slider and builds the help area
 * and the sliders. Slider events update shared focus indexes, which drive the preview image and
 * the spoken guidance, while selecting a dot saves the value. A more button swaps the main view
 * for a full-text panel in customArea, and OnDestroy unhooks every handler before disposing the
 * parts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.Settings;
using Tizen.TV.System;
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.Application.Utility;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Application.Window;

namespace Tizen.TV.App.Menu
{
    /// <summary>
    /// Keeps the panel category, chosen from the screen size, along with the stored size and
    /// transparency and the dot focused on each slider. Focus and selection are tracked apart, so
    /// the preview can follow the focused dot while the stored values change only when a dot is
    /// selected or an invalid value is reset.
    /// </summary>
    internal class MenuStyleView : MenuViewBase
    {
        /// <summary>
        /// Main vertical layout placed in contentArea. ShowAllText hides it while the full-text
        /// panel is shown and HideAllText shows it again.
        /// </summary>
        private Layout viewArea = null;
        private Layout helpArea = null;
        private ImageBox helpImage = null;
        private TextArea helpText = null;

        /// <summary>
        /// Parts of the full-text panel. ShowAllText creates them in customArea the first time it
        /// runs and reuses them on later calls, so they stay null until the more button is used.
        /// </summary>
        private Layout viewAllArea = null;
        private ImageBox viewAllImage = null;
        private TextArea viewAllText = null;

        private Layout viewAllButtonArea = null;
        /// <summary>
        /// Exists only after ShowAllText has run once, which is why OnDestroy checks it for null
        /// before unhooking its handlers.
        /// </summary>
        private ButtonBasicText CloseButton = null;

        private Layout sliderArea = null;
        private Layout sliderGroupBG = null;
        private SettingTextBox sizeTitle = null;
        private LevelSliderH sizeSlider = null;
        private Layout dividerArea = null;
        private Divider divider = null;
        private SettingTextBox transparencyTitle = null;
        private LevelSliderH transparencySlider = null;
        /// <summary>
        /// The visible sliders in display order. GetItemTTS speaks a slider's index plus one as its
        /// position, and GetViewFirstVoiceGuideHeadStr speaks Count as the total.
        /// </summary>
        private List<LevelSliderH> sliders = new List<LevelSliderH>();

        private readonly string resourcePath = CommonUIData.RES_PATH + "General and Privacy Resource/MenuStyle Resource/";
        /// <summary>
        /// The last of the size slider, the transparency slider or previewIcon to take focus.
        /// SetFocus sends focus back to it when the view is re-entered.
        /// </summary>
        private Component currentFocusComponent = null;
        /// <summary>
        /// Set in OnSliderFocusGained. The TTS code reads its Name to decide whether to speak the
        /// size value or the transparency value.
        /// </summary>
        private LevelSliderH currentFocusSlider = null;

        private string currentSize = null;
        private int currentTransparency;
        /// <summary>
        /// Index of the dot under focus on each slider, which can differ from the selected dot.
        /// UpdateHelpImage reads these, so the preview shows an option before it is saved.
        /// </summary>
        private int currentSizeFocusIndex = 0;
        private int currentTransparencyFocusIndex = 0;

        /// <summary>
        /// Time of the last primary touch-down on the Close button. On release it is subtracted
        /// from the release time to tell a tap from a long press.
        /// </summary>
        private uint PrimaryTouchDownTime = 0;

        private enum TVPanelType
        {
            Small, Medium, Large, ExLarge
        }
        /// <summary>
        /// Starts as Large. GetTVPanelType changes it only for the panel sizes it recognises, so
        /// any other size keeps Large.
        /// </summary>
        private TVPanelType PanelType = TVPanelType.Large;

        private string currentSizeTTS = string.Empty;
        private string currentTransparencyTTS = string.Empty;

        /// <summary>
        /// Size options in dot order, so a dot index maps straight to a stored string. Small panels
        /// get one option and no slider, and Medium panels get two dots. A new list is built on
        /// every access.
        /// </summary>
        private List<string> SizeValues
        {
            get
            {
                if (PanelType == TVPanelType.Small)
                {
                    return new List<string>() { "normal" };
                }
                else if (PanelType == TVPanelType.Medium)
                {
                    return new List<string>() { "small", "normal" };
                }
                else
                {
                    return new List<string>() { "exSmall", "small", "normal" };
                }
            }
        }

        /// <summary>
        /// Dot index 0, 1 and 2 map to 70, 85 and 100. CreateViews resets any stored transparency
        /// outside this list.
        /// </summary>
        private List<int> TransparencyValues
        {
            get
            {
                return new List<int>() { 70, 85, 100 };
            }
        }

        /// <summary>
        /// Fallback size used when the stored size is not in SizeValues or when size is blocked.
        /// Every panel type gets a value that SizeValues contains, so IndexOf on it never returns
        /// -1; for example, ExLarge gets "small", which is at index 1 of the three-option list.
        /// </summary>
        private string defaultSize
        {
            get
            {
                switch (PanelType)
                {
                    case TVPanelType.Small:
                        return "normal";
                    case TVPanelType.Medium:
                        return "normal";
                    case TVPanelType.ExLarge:
                        return "small";
                    case TVPanelType.Large:
                    default:
                        return "normal";
                }
            }
        }

        private int defaultTransparency
        {
            get
            {
                return 100;
            }
        }
        /// <summary>
        /// Set by InitEnableState before the sliders are built. When false, the title is drawn at
        /// 0.4 opacity, the slider is disabled, and touching it or pressing keys on it shows a
        /// toast.
        /// </summary>
        private bool sizeEnable = false;
        private bool transparencyEnable = false;

        private readonly string sizeSliderName = "Size Slider";
        private readonly string transparencySliderName = "Transparency Slider";

        /// <summary>
        /// False only on Small panels. In that case sizeTitle, sizeSlider, dividerArea and divider
        /// are never created, so the code that touches them checks this flag or uses the ?.
        /// operator.
        /// </summary>
        private bool SizeSliderVisible
        {
            get
            {
                return PanelType != TVPanelType.Small;
            }
        }

        /// <summary>
        /// Display names of the settings that block each slider. They replace &lt;&lt;A&gt;&gt; in
        /// the toast text shown when a blocked slider is used.
        /// </summary>
        private string sizeDisableItem = string.Empty;
        private string transparencyDisableItem = string.Empty;

        public MenuStyleView(SettingListViewModel vm) : base(vm)
        {
        }
        /// <summary>
        /// The order of steps matters. The panel type must be known before SizeValues or
        /// defaultSize is read. Stored values are checked before InitEnableState, which may
        /// override them. CreateSliderArea sets the dot indexes that UpdateHelpArea then uses to
        /// pick the preview image.
        /// </summary>
        public override void CreateViews(object parent)
        {
            base.CreateViews(parent);
            GetTVPanelType();
            viewArea = new Layout(LayoutTypes.LinearVertical) { 
                Name = "MenuStyleView_viewArea"
            };
            // Fills contentArea, the container the help area and the slider group are stacked in.
            viewArea.LayoutParam.Align = Aligns.CenterVertical;
            viewArea.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            viewArea.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            contentArea.Add(viewArea);


            // Stored values as found. An invalid one is replaced below so that later IndexOf calls
            // give a valid dot.
            currentSize = Vconf.GetString("db/uifw/uisize");
            Vconf.GetInt("db/uifw/ui_transparency", out currentTransparency);

            // For example, on a Medium panel a stored "exSmall" is not in { small, normal }, so it
            // becomes "normal" and is written back to vconf.
            if (!SizeValues.Contains(currentSize))
            {
                FSLogger.InfoC($"size before: {currentSize}");
                currentSize = defaultSize;
                FSLogger.InfoC($"size after: {currentSize}");
                Vconf.SetString("db/uifw/uisize", currentSize);
            }
            // For example, a stored 50 is not 70, 85 or 100, so it becomes 100 and is written
            // back.
            if (!TransparencyValues.Contains(currentTransparency))
            {
                FSLogger.InfoC($"transparency before: {currentTransparency}");
                currentTransparency = defaultTransparency;
                FSLogger.InfoC($"transparency after: {currentTransparency}");
                Vconf.SetInt("db/uifw/ui_transparency", currentTransparency);
            }
            // InitEnableState may replace currentSize or currentTransparency with the default only
            // in memory, without writing vconf, so a blocked slider shows the default dot.
            InitEnableState();
            CreateHelpArea();
            CreateSliderArea();
            UpdateHelpArea();

            // Records which slider or preview holds focus. OnDestroy removes this handler.
            FocusManager.Instance.FocusChanged += MenuStyleViewFocusChanged;
        }

        /// <summary>
        /// Returns focus to the last remembered component. If none has had focus yet, it goes to
        /// the first visible slider, which is the size slider unless the panel is Small. Always
        /// reports that focus was handled.
        /// </summary>
        public override bool SetFocus(bool defaultFocus, NSTile curr, bool click)
        {
            if (currentFocusComponent != null)
            {
                FSLogger.InfoC($"Current Component : {currentFocusComponent.Name}");
                FocusManager.Instance.SetCurrentFocusView(currentFocusComponent);
            }
            else
            {
                // sizeSlider is null on Small panels, so the transparency slider is the only
                // choice there.
                FocusManager.Instance.SetCurrentFocusView(SizeSliderVisible ? sizeSlider : transparencySlider);
            }
            return true;
        }

        public override void OnHide()
        {
            base.OnHide();
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
        }

        /// <summary>
        /// Each part is unsubscribed before it is disposed. The Close button exists only if the
        /// full-text panel was opened, and the size-slider parts only when SizeSliderVisible is
        /// true.
        /// </summary>
        public override void OnDestroy()
        {
            FSLogger.Info($"OnDestroy");
            currentFocusComponent = null;
            FocusManager.Instance.FocusChanged -= MenuStyleViewFocusChanged;
            // helpText is always created in CreateViews, so its handlers are removed without a
            // null check.
            helpText.ButtonKeyEvent -= OnMoreButtonKeyEvent;
            helpText.ButtonExecute -= OnMoreButtonExecute;


            if (CloseButton != null)
            {
                CloseButton.KeyEvent -= OnCloseButtonKeyEvent;
                CloseButton.TouchEvent -= OnCloseButtonTouchEvent;
            }

            // The more-panel parts may still be null if the panel was never opened. EraseUtil is
            // passed each field by ref.
            EraseUtil.DisposeAndEraseComponent<TextArea>(ref helpText);
            EraseUtil.DisposeAndEraseComponent<ImageBox>(ref helpImage);
            EraseUtil.DisposeAndEraseLayout<Layout>(ref helpArea);
            EraseUtil.DisposeAndEraseComponent<ImageBox>(ref viewAllImage);
            EraseUtil.DisposeAndEraseComponent<TextArea>(ref viewAllText);
            EraseUtil.DisposeAndEraseComponent<ButtonBasicText>(ref CloseButton);
            EraseUtil.DisposeAndEraseLayout<Layout>(ref viewAllButtonArea);
            EraseUtil.DisposeAndEraseLayout<Layout>(ref viewAllArea);

            // Mirrors the size-slider setup in CreateSliderArea, including the per-child touch
            // handlers added on the inner "Slider" element.
            if (SizeSliderVisible)
            {
                var sliderComponent = sizeSlider.GetElement("Slider") as Component;
                if (sliderComponent != null)
                {
                    foreach (var child in sliderComponent.Children)
                    {
                        if (child is Component)
                        {
                            FSLogger.InfoC($"Name: {child.Name}");
                            child.TouchEvent -= OnSliderChildrenTouchEvent;
                        }
                    }
                }
                sizeSlider.KeyEvent -= OnSliderKeyEvent;
                sizeSlider.FocusGained -= OnSliderFocusGained;
                sizeSlider.ValueChangedEvent -= OnSliderValueChangedEvent;
                sizeSlider.SelectedDotChangedEvent -= OnSliderSelectedDotChangedEvent;
                sizeSlider.TouchEvent -= OnSliderTouchEvent;
                EraseUtil.DisposeAndEraseComponent<SettingTextBox>(ref sizeTitle);
                EraseUtil.DisposeAndEraseComponent<LevelSliderH>(ref sizeSlider);
            }

            EraseUtil.DisposeAndEraseComponent<Divider>(ref divider);
            EraseUtil.DisposeAndEraseLayout<Layout>(ref dividerArea);

            // The transparency slider is built on every panel, so it is torn down without a
            // visibility check.
            var sliderComponent2 = transparencySlider.GetElement("Slider") as Component;
            if (sliderComponent2 != null)
            {
                foreach (var child in sliderComponent2.Children)
                {
                    if (child is Component)
                    {
                        FSLogger.InfoC($"Name: {child.Name}");
                        child.TouchEvent -= OnSliderChildrenTouchEvent;
                    }
                }
            }
            transparencySlider.KeyEvent -= OnSliderKeyEvent;
            transparencySlider.FocusGained -= OnSliderFocusGained;
            transparencySlider.ValueChangedEvent -= OnSliderValueChangedEvent;
            transparencySlider.SelectedDotChangedEvent -= OnSliderSelectedDotChangedEvent;
            transparencySlider.TouchEvent -= OnSliderTouchEvent;
            EraseUtil.DisposeAndEraseComponent<SettingTextBox>(ref transparencyTitle);
            EraseUtil.DisposeAndEraseComponent<LevelSliderH>(ref transparencySlider);

            EraseUtil.DisposeAndEraseLayout<Layout>(ref sliderArea);

            EraseUtil.DisposeAndEraseLayout<Layout>(ref viewArea);
            // The base cleanup runs last, after this view's own parts in contentArea and
            // customArea are released.
            base.OnDestroy();
        }

        /// <summary>
        /// Tracks only the two sliders and previewIcon. When focus moves elsewhere, such as to the
        /// more button, the previous value is kept, so SetFocus can still return to the last slider
        /// or the preview.
        /// </summary>
        private void MenuStyleViewFocusChanged(object sender, FocusManager.FocusChangedEventArgs e)
        {
            FSLogger.Info($"Previous: [{e.Previous?.ID}]{e.Previous?.Name} {e.Previous?.GetType()} Current: [{e.Current?.ID}]{e.Current?.Name} {e.Current?.GetType()}");
            if (e.Current == sizeSlider
                || e.Current == transparencySlider
                || e.Current == previewIcon)
            {
                currentFocusComponent = e.Current as Component;
            }
        }

        /// <summary>
        /// Stacks the preview image above the description text, with the text area's own more
        /// button hidden until UpdateHelpText finds the text too tall.
        /// </summary>
        private void CreateHelpArea()
        {
            helpArea = new Layout(LayoutTypes.LinearVertical)
            {
                UnitSizeWidth = CommonUIData.StandardPanelWidth,
                UnitCornerRadius = 4.0f,
            };
            helpArea.LayoutParam.ItemGap = 2;
            helpArea.LayoutParam.Align = Aligns.CenterVertical;
            helpArea.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToWidth;
            viewArea.Add(helpArea);

            helpImage = new ImageBox()
            {
                UnitSize = new UnitSize(32, 18),
            };
            helpArea.Add(helpImage);

            // Neither the text area nor its inner text box takes focus, so within the help area
            // only the more button can be focused.
            helpText = new TextArea("C_TextArea_01")
            {
                Focusable = false,
                UnitSizeWidth = 57,
                ButtonIconResourceUrl = DB.PATH_ROOT + "shared/res/i_icon_function_more.svg"
            };
            var helpTextBox = helpText.GetElement("Text") as TextBox;
            if (helpTextBox != null)
            {
                helpTextBox.Focusable = false;
                helpTextBox.UnitPadding = new Extents(0, 0, 0, 0);
                FontUtil.SetProperty(helpTextBox, FontUtil.FontType.DescriptionTextTile1, "EndDepthViewBasic_01");
            }

            var moreButton = helpText.GetElement("More") as Component;
            if (moreButton != null)
            {
                // Hidden at creation. UpdateHelpText shows it only when the text needs more than
                // 10 units of height.
                moreButton.Hide();
            }
            helpText.ButtonKeyEvent += OnMoreButtonKeyEvent;
            helpText.ButtonExecute += OnMoreButtonExecute;
            helpArea.Add(helpText);
        }

        /// <summary>
        /// Called at creation, on slider focus and on every slider value change, so the preview
        /// image and the TTS strings follow the focused dots.
        /// </summary>
        private void UpdateHelpArea()
        {
            UpdateHelpImage();

            // The description text is the same every time. Only the image changes between calls.
            string helpTextStr = TextResourceHelper.GetText(MessageType.AdjustValueAndCheckingThePreview);
            UpdateHelpText(helpTextStr);

            helpArea.UpdateLayout();
        }

        /// <summary>
        /// Builds the preview file name from the focused transparency and size, and stores the
        /// spoken strings that the TTS handlers use. For example, focused "small" and transparency
        /// index 1 give i_core_setting_ris_menu_style_85_75.svg.
        /// </summary>
        private void UpdateHelpImage()
        {
            string size = "100";
            string transparency = "100";

            // Small panels have no size slider, so the size part of the name stays "100" and no
            // size is spoken.
            if (SizeSliderVisible)
            {
                // currentSizeFocusIndex comes from a dot index, which stays within SizeValues
                // because DotCount matches the list length.
                switch (SizeValues[currentSizeFocusIndex])
                {
                    case "exSmall":
                        size = "62";
                        currentSizeTTS = CommonUtil.GetTranslation(@"TV_SID_ACCESS_CAAPR_EXTRA_SMALL");
                        break;
                    case "small":
                        size = "75";
                        currentSizeTTS = CommonUtil.GetTranslation(@"COM_SID_SMALL");
                        break;
                    case "normal":
                        size = "100";
                        currentSizeTTS = CommonUtil.GetTranslation(@"SID_NORMAL");
                        break;
                    default:
                        break;
                }
            }
            else
            {
                currentSizeTTS = string.Empty;
            }

            // An index outside 0 to 2 keeps "100" for the image and leaves the previous
            // transparency TTS string unchanged.
            switch (currentTransparencyFocusIndex)
            {
                case 0:
                    transparency = "70";
                    currentTransparencyTTS = "70";
                    break;
                case 1:
                    transparency = "85";
                    currentTransparencyTTS = "85";
                    break;
                case 2:
                    transparency = "100";
                    currentTransparencyTTS = "100";
                    break;
                default:
                    break;
            }

            // Both parts are plain numbers, so every focus state maps to one of a fixed set of
            // file names in resourcePath.
            string imageUrl = resourcePath + "i_core_setting_ris_menu_style_" + transparency + "_" + size + ".svg";
            FSLogger.InfoC($"ImagePath: {imageUrl}");
            helpImage.ResourceUrl = imageUrl;
        }

        /// <summary>
        /// An empty or null text returns before any layout change. Otherwise the text height is
        /// measured at width 55. Above 10 units, the area is clamped to 10 and the more button
        /// becomes the top focus target; at 10 or less, the area fits the text and the first
        /// visible slider is the top target.
        /// </summary>
        private void UpdateHelpText(string text)
        {
            FSLogger.InfoC($"helpText: {text}");
            if (String.IsNullOrEmpty(text))
            {
                return;
            }

            // The measuring width 55 is the same width as viewAllText, though helpText itself is
            // 57 wide.
            var textboxHeight = FontUtil.GetTextBoxHeight(text, 55, FontUtil.FontType.DescriptionTextTile1);
            FluxExternal.UpdateText(helpText, text);
            if (textboxHeight > 10)
            {
                helpText.UnitSizeHeight = 10;
                var moreButton = helpText.GetElement("More") as Component;
                if (moreButton != null)
                {
                    moreButton.Show();
                    this.TopFocusableView = moreButton;
                }
            }
            else
            {
                helpText.UnitSizeHeight = textboxHeight;
                var moreButton = helpText.GetElement("More") as Component;
                if (moreButton != null)
                {
                    moreButton.Hide();
                }
                // Keeps the top focus target on the slider that is actually built, since
                // sizeSlider is null on Small panels.
                this.TopFocusableView = SizeSliderVisible ? sizeSlider : transparencySlider;
            }

            viewArea.UpdateLayout();
        }

        /// <summary>
        /// Opening the full-text panel is reached either through Execute or through a Return
        /// key-down on the more button.
        /// </summary>
        private void OnMoreButtonExecute(object sender, Component.ExecuteEventArgs e)
        {
            ShowAllText();
        }

        private void OnMoreButtonKeyEvent(object sender, View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down && e.Key.KeyPressedName == "Return")
            {
                ShowAllText();
            }
        }

        /// <summary>
        /// Creates the full-text panel parts once and reuses them later. Each call copies the
        /// current preview image and help text into them, hides viewArea, shows customArea and
        /// moves focus to Close. The Close handlers are attached only when the button is created,
        /// so they are never added twice.
        /// </summary>
        private void ShowAllText()
        {
            if (viewAllArea == null)
            {
                viewAllArea = new Layout(LayoutTypes.LinearVertical)
                {
                    UnitSize = new UnitSize(CommonUIData.StandardPanelWidth, 62),
                };
                viewAllArea.LayoutParam.Align = Aligns.CenterVertical;
                viewAllArea.LayoutParam.ItemGap = 2;
                // customArea holds both the text panel and the separate button row below it.
                customArea.Add(viewAllArea);
            }

            if (viewAllImage == null)
            {
                viewAllImage = new ImageBox()
                {
                    UnitSize = new UnitSize(32, 18),
                };
                viewAllArea.Add(viewAllImage);
            }

            if (viewAllText == null)
            {
                viewAllText = new TextArea("C_TextArea_02")
                {
                    Focusable = false,
                    UnitSize = new UnitSize(55, 42)
                };
                var viewAllTextBox = viewAllText.GetElement("Text") as TextBox;
                if (viewAllTextBox != null)
                {
                    viewAllTextBox.Focusable = false;
                    viewAllTextBox.UnitPadding = new Extents(0, 0, 0, 0);
                    FontUtil.SetProperty(viewAllTextBox, FontUtil.FontType.DescriptionTextTile1, "EndDepthViewBasic_01");
                }
                viewAllArea.Add(viewAllText);
            }

            if (viewAllButtonArea == null)
            {
                viewAllButtonArea = new Layout(LayoutTypes.LinearVertical)
                {
                    UnitSize = new UnitSize(65, 14),
                };
                // The button row is aligned to the bottom of customArea, under the text panel.
                viewAllButtonArea.LayoutParam.Padding.Bottom = 4;
                viewAllButtonArea.LayoutParam.Align = Aligns.BottomCenter;
                customArea.Add(viewAllButtonArea);
            }

            if (CloseButton == null)
            {
                CloseButton = new ButtonBasicText("C_ButtonBasicText_01", null)
                {
                    Focusable = true,
                    UnitSize = new UnitSize(32, 7),
                    MaximumUnitSize = new UnitSize(32, 7),
                    MinimumUnitSize = new UnitSize(32, 7),
                    Text = TextResourceHelper.GetText(TextType.Close),
                };
                var CloseButtonLabel = CloseButton.GetElement("ButtonLabel") as TextBox;
                if (CloseButtonLabel != null)
                {
                    FontUtil.SetProperty(CloseButtonLabel, FontUtil.FontType.BottomButtonTextTile, "EndDepthViewBasic_01");
                }
                viewAllButtonArea.Add(CloseButton);

                CloseButton.KeyEvent += OnCloseButtonKeyEvent;
                CloseButton.TouchEvent += OnCloseButtonTouchEvent;
            }
            // Copied on every call rather than only at creation, so reopening after a slider
            // change shows the current preview and text.
            viewAllImage.ResourceUrl = helpImage.ResourceUrl;
            viewAllImage.Show();
            viewAllText.Text = helpText.Text;
            viewArea.Hide();
            customArea.Show();
            viewAllText.UpdateLayout();
            viewAllArea.UpdateLayout();
            viewAllButtonArea.UpdateLayout();
            customArea.UpdateLayout();

            FocusManager.Instance.SetCurrentFocusView(CloseButton);
        }

        /// <summary>
        /// Reverses ShowAllText. Focus returns to the more button that opened the panel. The panel
        /// parts stay alive for reuse.
        /// </summary>
        private void HideAllText()
        {
            viewArea.Show();
            customArea.Hide();
            var moreButton = helpText.GetElement("More") as Component;
            if (moreButton != null)
            {
                FocusManager.Instance.SetCurrentFocusView(moreButton);
            }
        }

        /// <summary>
        /// Handles keys while the full-text panel is open. Up scrolls and is consumed. Down scrolls
        /// but returns false, so it is reported as not handled. Back or Return closes the panel.
        /// Returns false if the panel was never built or the key is not a key-down.
        /// </summary>
        private bool OnCloseButtonKeyEvent(object source, View.KeyEventArgs e)
        {
            if (viewAllText == null)
            {
                return false;
            }
            if (e.Key.State == Key.StateType.Down)
            {
                if (e.Key.KeyPressedName == "Up")
                {
                    viewAllText.ScrollText("Up");
                    return true;
                }
                else if (e.Key.KeyPressedName == "Down")
                {
                    viewAllText.ScrollText("Down");
                    return false;
                }
                else if (e.Key.KeyPressedName == "XF86Back" || e.Key.KeyPressedName == "Return")
                {
                    HideAllText();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Only the primary button counts. A release sooner than GUIConfig.longPressedTime after
        /// the down closes the panel. For example, a down at 1000 and an up at 1200 give 200, which
        /// closes it when the threshold is above 200, while a longer press does nothing.
        /// </summary>
        private bool OnCloseButtonTouchEvent(object source, View.TouchEventArgs e)
        {
            if (e.Touch.GetMouseButton(0) == MouseButton.Primary)
            {
                if (e.Touch.GetState(0) == PointStateType.Down)
                {
                    PrimaryTouchDownTime = e.Touch.GetTime();
                }
                else if (e.Touch.GetState(0) == PointStateType.Up)
                {
                    if (e.Touch.GetTime() - PrimaryTouchDownTime < GUIConfig.longPressedTime)
                    {
                        HideAllText();
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Group heights are 46 and 41 with the size slider, or 25 and 20 without it. Both sliders
        /// share the same handlers, which tell them apart by Name. Dot indexes come from IndexOf on
        /// values that CreateViews and InitEnableState keep inside the option lists.
        /// </summary>
        private void CreateSliderArea()
        {
            sliderArea = new Layout(LayoutTypes.LinearVertical)
            {
                UnitSize = new UnitSize(57, SizeSliderVisible ? 46 : 25),
            };
            sliderArea.LayoutParam.Padding.Top = 2;
            sliderArea.LayoutParam.Padding.Bottom = 3;
            viewArea.Add(sliderArea);

            // Rounded corners are used only when GUIConfig.ROUND_CORNER_SUPPORT is on; otherwise
            // the radius is 0.
            sliderGroupBG = new Layout(LayoutTypes.LinearVertical)
            {
                UnitSize = new UnitSize(57, SizeSliderVisible ? 41 : 20),
                UnitCornerRadius = GUIConfig.ROUND_CORNER_SUPPORT ? 2 : 0,
                ThemeBackgroundColorChip = "CC_Setting_BG_ListGroup",
            };
            sliderGroupBG.LayoutParam.ItemGap = 0;
            sliderGroupBG.LayoutParam.Align = Aligns.TopCenter;
            sliderArea.Add(sliderGroupBG);

            if (SizeSliderVisible)
            {
                // The title is dimmed to 0.4 opacity when size is blocked, and the slider below is
                // disabled with it.
                sizeTitle = new SettingTextBox("C_TextBoxSingleLine_01")
                {
                    UnitSize = new UnitSize(49, 6),
                    Text = TextResourceHelper.GetText(TextType.Size),
                    VerticalAlign = VerticalAlignment.Center,
                    HorizontalAlign = HorizontalAlignment.Begin,
                    Opacity = sizeEnable ? 1.0f : 0.4f,
                };
                FontUtil.SetProperty(sizeTitle, FontUtil.FontType.MainTextBox, "Size Title");
                sliderGroupBG.Add(sizeTitle);

                // This block runs only on Medium, Large and ExLarge panels. DotCount is 2 on
                // Medium and 3 otherwise, matching the length of SizeValues.
                sizeSlider = new LevelSliderH("C_LevelSliderH_01")
                {
                    Name = sizeSliderName,
                    UnitSize = new UnitSize(49, 10),
                    Focusable = true,
                    DotCount = PanelType == TVPanelType.Medium ? 2 : 3,
                    TextLeft = "-",
                    TextRight = "+",
                    Disabled = !sizeEnable,
                    GradientBarEnabled = false,
                };

                // The "-" and "+" end labels get a fixed size and style through
                // UpdateSliderTitleBox.
                var textLeft = sizeSlider.GetElement("TextLeft") as TextBox;
                if (textLeft != null)
                {
                    UpdateSliderTitleBox(textLeft);
                }
                var textRight = sizeSlider.GetElement("TextRight") as TextBox;
                if (textRight != null)
                {
                    UpdateSliderTitleBox(textRight);
                }

                // Each component child of the inner "Slider" element gets a handler that returns
                // false, so its touches are not consumed.
                var sliderComponent = sizeSlider.GetElement("Slider") as Component;
                if (sliderComponent != null)
                {
                    foreach (var child in sliderComponent.Children)
                    {
                        if (child is Component)
                        {
                            FSLogger.InfoC($"Name: {child.Name}");
                            child.TouchEvent += OnSliderChildrenTouchEvent;
                        }
                    }
                }
                // CurrentDotIndex is the focused dot and SelectedDotIndex is the saved one. Both
                // start at the stored value.
                sizeSlider.CurrentDotIndex = SizeValues.IndexOf(currentSize);
                sizeSlider.SelectedDotIndex = SizeValues.IndexOf(currentSize);
                sizeSlider.KeyEvent += OnSliderKeyEvent;
                sizeSlider.FocusGained += OnSliderFocusGained;
                sizeSlider.ValueChangedEvent += OnSliderValueChangedEvent;
                sizeSlider.SelectedDotChangedEvent += OnSliderSelectedDotChangedEvent;
                sizeSlider.TouchEvent += OnSliderTouchEvent;
                sliderGroupBG.Add(sizeSlider);
                // Added first, so the size slider is position 1 in the spoken order when it
                // exists.
                sliders.Add(sizeSlider);

                // The divider between the two slider rows is built only when both rows exist.
                dividerArea = new Layout(LayoutTypes.LinearVertical);
                dividerArea.LayoutParam.Padding.Top = 2;
                dividerArea.LayoutParam.Padding.Bottom = 2;
                dividerArea.LayoutParam.Align = Aligns.CenterVertical;
                dividerArea.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                dividerArea.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToWidth;
                sliderGroupBG.Add(dividerArea);
                divider = new Divider("DividerH")
                {
                    UnitSize = new UnitSize(55, 1),
                    CellHorizontalAlignment = HorizontalAlignmentType.Center,
                    CellVerticalAlignment = VerticalAlignmentType.Center,
                };
                dividerArea.Add(divider);
            }

            // Always built. On Small panels this is the only row in the group.
            transparencyTitle = new SettingTextBox("C_TextBoxSingleLine_01")
            {
                UnitSize = new UnitSize(49, 6),
                Text = TextResourceHelper.GetText(TextType.Transparency),
                VerticalAlign = VerticalAlignment.Center,
                HorizontalAlign = HorizontalAlignment.Begin,
                Opacity = transparencyEnable ? 1.0f : 0.4f,
            };
            FontUtil.SetProperty(transparencyTitle, FontUtil.FontType.MainTextBox, "Transparency Title");
            sliderGroupBG.Add(transparencyTitle);

            transparencySlider = new LevelSliderH("C_LevelSliderH_01")
            {
                Name = transparencySliderName,
                UnitSize = new UnitSize(49, 10),
                Focusable = true,
                DotCount = 3,
                TextLeft = "-",
                TextRight = "+",
                Disabled = !transparencyEnable,
            };
            // The background image of the transparency bar is turned 180 degrees around the Z axis
            // when the slider provides one; the size slider instead has its gradient bar turned
            // off.
            if (FluxExternal.GetLevelSliderHBGImageBox(transparencySlider) != null)
            {
                FluxExternal.GetLevelSliderHBGImageBox(transparencySlider).Orientation = new Rotation(new Radian(new Degree(180)), Vector3.ZAxis);
            }

            var textLeft2 = transparencySlider.GetElement("TextLeft") as TextBox;
            if (textLeft2 != null)
            {
                UpdateSliderTitleBox(textLeft2);
            }
            var textRight2 = transparencySlider.GetElement("TextRight") as TextBox;
            if (textRight2 != null)
            {
                UpdateSliderTitleBox(textRight2);
            }

            var sliderComponent2 = transparencySlider.GetElement("Slider") as Component;
            if (sliderComponent2 != null)
            {
                foreach (var child in sliderComponent2.Children)
                {
                    if (child is Component)
                    {
                        FSLogger.InfoC($"Name: {child.Name}");
                        child.TouchEvent += OnSliderChildrenTouchEvent;
                    }
                }
            }
            // Validated earlier, so IndexOf finds 70, 85 or 100 at index 0, 1 or 2.
            transparencySlider.CurrentDotIndex = TransparencyValues.IndexOf(currentTransparency);
            transparencySlider.SelectedDotIndex = TransparencyValues.IndexOf(currentTransparency);
            transparencySlider.KeyEvent += OnSliderKeyEvent;
            transparencySlider.FocusGained += OnSliderFocusGained;
            transparencySlider.ValueChangedEvent += OnSliderValueChangedEvent;
            transparencySlider.SelectedDotChangedEvent += OnSliderSelectedDotChangedEvent;
            transparencySlider.TouchEvent += OnSliderTouchEvent;
            sliderGroupBG.Add(transparencySlider);
            sliders.Add(transparencySlider);

            // The focus indexes start equal to the stored values, so the first preview matches the
            // current setting. On a Small panel IndexOf("normal") is 0, but it goes unused there.
            currentSizeFocusIndex = SizeValues.IndexOf(currentSize);
            currentTransparencyFocusIndex = TransparencyValues.IndexOf(currentTransparency);

            // sizeSlider and divider are null on Small panels, which is why ?. is used here.
            sizeSlider?.UpdateLayout();
            divider?.UpdateLayout();
            transparencySlider.UpdateLayout();
            sliderArea.UpdateLayout();
        }

        /// <summary>
        /// Returns false so touches on the slider's inner parts continue to the slider's normal
        /// handling.
        /// </summary>
        private bool OnSliderChildrenTouchEvent(object source, View.TouchEventArgs e)
        {
            return false;
        }

        /// <summary>
        /// On touch-down on a blocked slider, shows a 3000 toast naming the blocking setting and
        /// consumes the touch. All other touches return false, leaving the slider to handle them.
        /// </summary>
        private bool OnSliderTouchEvent(object source, View.TouchEventArgs e)
        {
            if (e.Touch.GetState(0) == PointStateType.Down)
            {
                var _source = source as Component;
                if (_source != null)
                {
                    if (_source.Name == sizeSliderName)
                    {
                        if (!sizeEnable)
                        {
                            FSLogger.InfoC($"Size Disable!");
                            ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.ShowPopup, PopupGUIUtil.GetMenuCommonToastPopupAttributes(
                                TextResourceHelper.GetText(MessageType.FeatureNotWorkWhileUsingThisFeature).Replace("<<A>>", sizeDisableItem), 3000));
                            return true;
                        }
                    }
                    else if (_source.Name == transparencySliderName)
                    {
                        if (!transparencyEnable)
                        {
                            FSLogger.InfoC($"Size Disable!");
                            ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.ShowPopup, PopupGUIUtil.GetMenuCommonToastPopupAttributes(
                                TextResourceHelper.GetText(MessageType.FeatureNotWorkWhileUsingThisFeature).Replace("<<A>>", transparencyDisableItem), 3000));
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Return is always consumed, with a toast first when the slider is blocked. Left or Right
        /// on a blocked slider also shows the toast: the size slider consumes the key and the
        /// transparency slider returns false. Other keys, and Left or Right on an enabled slider,
        /// return false, so the slider moves its focus dot itself.
        /// </summary>
        private bool OnSliderKeyEvent(object source, View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                if (e.Key.KeyPressedName == "Return")
                {
                    var _source = source as Component;
                    if (_source != null)
                    {
                        if (_source.Name == sizeSliderName)
                        {
                            if (!sizeEnable)
                            {
                                FSLogger.InfoC($"Size Disable!");
                                ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.ShowPopup, PopupGUIUtil.GetMenuCommonToastPopupAttributes(
                                    TextResourceHelper.GetText(MessageType.FeatureNotWorkWhileUsingThisFeature).Replace("<<A>>", sizeDisableItem), 3000));
                                return true;
                            }
                        }
                        else if (_source.Name == transparencySliderName)
                        {
                            if (!transparencyEnable)
                            {
                                FSLogger.InfoC($"Size Disable!");
                                ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.ShowPopup, PopupGUIUtil.GetMenuCommonToastPopupAttributes(
                                    TextResourceHelper.GetText(MessageType.FeatureNotWorkWhileUsingThisFeature).Replace("<<A>>", transparencyDisableItem), 3000));
                                return true;
                            }
                        }
                    }
                    return true;
                }
                else if (e.Key.KeyPressedName == "Left" || e.Key.KeyPressedName == "Right")
                {
                    var _source = source as Component;
                    if (_source != null)
                    {
                        if (_source.Name == sizeSliderName)
                        {
                            if (!sizeEnable)
                            {
                                FSLogger.InfoC($"Size Disable!");
                                ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.ShowPopup, PopupGUIUtil.GetMenuCommonToastPopupAttributes(
                                    TextResourceHelper.GetText(MessageType.FeatureNotWorkWhileUsingThisFeature).Replace("<<A>>", sizeDisableItem), 3000));
                                return true;
                            }
                        }
                        else if (_source.Name == transparencySliderName)
                        {
                            if (!transparencyEnable)
                            {
                                FSLogger.InfoC($"Size Disable!");
                                ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.ShowPopup, PopupGUIUtil.GetMenuCommonToastPopupAttributes(
                                    TextResourceHelper.GetText(MessageType.FeatureNotWorkWhileUsingThisFeature).Replace("<<A>>", transparencyDisableItem), 3000));
                                return false;
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Records which slider has focus and refreshes the preview, which also updates the TTS
        /// strings. With TTS on, it speaks the view guide followed by the item's position, title
        /// and value.
        /// </summary>
        private void OnSliderFocusGained(object sender, EventArgs e)
        {
            var _sender = sender as Component;
            if (_sender != null)
            {
                FSLogger.InfoC($"OnSliderFocusGained {_sender.Name}");

                if (_sender.Name == sizeSliderName)
                {
                    currentFocusSlider = sizeSlider;
                }
                else if (_sender.Name == transparencySliderName)
                {
                    currentFocusSlider = transparencySlider;
                }

                UpdateHelpArea();

                if (CommonFlag.TTSOn)
                {
                    // GetItemTTS depends on currentFocusSlider, which was set just above.
                    string tts = GetViewVoiceGuide();
                    tts += GetItemTTS();
                    FSLogger.Info($"ReadFocusedItemAgain {TTSWrapper.ReadFocusedItemAgain}  tts {tts}");
                    ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.ReadVoiceGuide, tts);
                }
            }
        }

        /// <summary>
        /// Fires when focus moves to another dot. NextDotIndex is stored so the preview follows it.
        /// When the last input device was a FloatRFKeypad, the focused dot is also made the
        /// selected one.
        /// </summary>
        private void OnSliderValueChangedEvent(object sender, LevelSliderH.ValueChangedArgs e)
        {
            var _sender = sender as Component;
            if (_sender != null)
            {
                FSLogger.InfoC($"OnSliderValueChangedEvent {_sender.Name} {e.CurrentDotIndex} -> {e.NextDotIndex}");
                var devClass = CursorMgrUtilExtension.Instance.CursorManagerGetLastInputDevice();
                if (_sender.Name == sizeSliderName)
                {
                    currentSizeFocusIndex = e.NextDotIndex;
                    if (devClass == CursorMgrUtilExtension.DevClass.FloatRFKeypad)
                    {
                        sizeSlider.SelectedDotIndex = currentSizeFocusIndex;
                    }
                }
                else if (_sender.Name == transparencySliderName)
                {
                    currentTransparencyFocusIndex = e.NextDotIndex;
                    if (devClass == CursorMgrUtilExtension.DevClass.FloatRFKeypad)
                    {
                        transparencySlider.SelectedDotIndex = currentTransparencyFocusIndex;
                    }
                }
                // Must run before the TTS block, because UpdateHelpImage refreshes currentSizeTTS
                // and currentTransparencyTTS for the new dot.
                UpdateHelpArea();

                if (CommonFlag.TTSOn)
                {
                    // The value is spoken only for the slider recorded as focused, which may be
                    // neither slider if focus has not yet reached one.
                    if (currentFocusSlider?.Name == sizeSliderName)
                    {
                        var tts = currentSizeTTS;
                        FSLogger.Info(@"tts " + tts);
                        TTSWrapper.Instance.Play(tts);
                    }
                    else if (currentFocusSlider?.Name == transparencySliderName)
                    {
                        var tts = currentTransparencyTTS;
                        FSLogger.Info(@"tts " + tts);
                        TTSWrapper.Instance.Play(tts);
                    }
                }

            }
        }

        /// <summary>
        /// Saves a selected dot. A blocked slider returns before writing or speaking. For example,
        /// choosing transparency dot 1 stores 85 in db/uifw/ui_transparency, and choosing size dot
        /// 0 on a Large panel stores "exSmall".
        /// </summary>
        private void OnSliderSelectedDotChangedEvent(object sender, LevelSliderH.SelectedDotChangedArgs e)
        {
            var _sender = sender as Component;
            if (_sender != null)
            {
                if (_sender.Name == sizeSliderName)
                {
                    if (!sizeEnable)
                    {
                        return;
                    }
                    FSLogger.InfoC($"size before: {currentSize}");
                    currentSize = SizeValues[e.NewSelectedDotIndex];
                    FSLogger.InfoC($"size after: {currentSize}");
                    Vconf.SetString("db/uifw/uisize", currentSize);
                    sizeSlider?.UpdateLayout();
                }
                else if (_sender.Name == transparencySliderName)
                {
                    if (!transparencyEnable)
                    {
                        return;
                    }
                    FSLogger.InfoC($"transparency before: {currentTransparency}");
                    currentTransparency = TransparencyValues[e.NewSelectedDotIndex];
                    FSLogger.InfoC($"transparency after: {currentTransparency}");
                    Vconf.SetInt("db/uifw/ui_transparency", currentTransparency);
                }
                // Runs after either slider saves its value and confirms the selection by voice.
                this.ReadVoiceGuideForStyleSet();

            }
        }

        /// <summary>
        /// Puts the focused value's spoken text into the translated template at &lt;&lt;A&gt;&gt;.
        /// The value comes from the last UpdateHelpImage call, so it names the focused dot.
        /// </summary>
        private void ReadVoiceGuideForStyleSet()
        {

            if (CommonFlag.TTSOn)
            {
                if (currentFocusSlider?.Name == sizeSliderName)
                {
                    var tts = CommonUtil.GetTranslation(@"COM_SID_POPUP_WIDGET_SELECT_GUIDE");
                    tts = tts.Replace(@"<<A>>", currentSizeTTS);
                    TTSWrapper.Instance.Play(tts);
                }
                else if (currentFocusSlider?.Name == transparencySliderName)
                {
                    var tts = CommonUtil.GetTranslation(@"COM_SID_POPUP_WIDGET_SELECT_GUIDE");
                    tts = tts.Replace(@"<<A>>", currentTransparencyTTS);
                    TTSWrapper.Instance.Play(tts);
                }
            }
        }
        /// <summary>
        /// Opening announcement: the help text, then the total from sliders.Count, which is 2 on
        /// panels with a size slider and 1 on Small panels.
        /// </summary>
        public override string GetViewFirstVoiceGuideHeadStr()
        {
            return helpText.Text + @", " + CommonUtil.GetTotalNumberStr(sliders.Count) + @", ";
        }

        /// <summary>
        /// Builds "position, title, value, " for the focused slider, with a 1-based position. A
        /// slider not found in the list is treated as position 1. For example, the transparency
        /// slider on a Large panel is index 1 and is spoken as "2, ".
        /// </summary>
        private string GetItemTTS()
        {

            int focusSliderIndex = sliders.IndexOf(currentFocusSlider);
            FSLogger.InfoC($"focusSliderIndex: {focusSliderIndex}");
            if (focusSliderIndex < 0)
            {
                focusSliderIndex = 0;
            }
            var tts = (focusSliderIndex + 1).ToString();
            tts += @", ";
            // Compared by Name. sizeSlider?.Name is null on Small panels, so that branch cannot
            // match there.
            if (currentFocusSlider.Name == sizeSlider?.Name)
            {
                tts += GetSizeItemTTS();
            }
            else if (currentFocusSlider.Name == transparencySlider.Name)
            {
                tts += GetTransparencyItemTTS();
            }
            tts += @", ";
            return tts;
        }

        /// <summary>
        /// Title and current size text, with the translated "disabled" word added when size is
        /// blocked.
        /// </summary>
        private string GetSizeItemTTS()
        {
            var tts = string.Empty;
            tts += sizeTitle?.Text;
            tts += @", ";
            tts += currentSizeTTS;
            tts += @", ";
            if (!sizeEnable)
            {
                tts += CommonUtil.GetTranslation(@"TV_SID_DISABLED");
            }
            return tts;
        }

        /// <summary>
        /// Same layout as GetSizeItemTTS, using the transparency title, value and blocked state.
        /// </summary>
        private string GetTransparencyItemTTS()
        {
            var tts = string.Empty;
            tts += transparencyTitle?.Text;
            tts += @", ";
            tts += currentTransparencyTTS;
            tts += @", ";
            if (!transparencyEnable)
            {
                tts += CommonUtil.GetTranslation(@"TV_SID_DISABLED");
            }
            return tts;
        }

        /// <summary>
        /// A value of 0 from DataProvider for a setting means it is off. If "enlarge" is not 0,
        /// size is blocked, the in-memory size falls back to the default, and the setting's display
        /// name is kept for the toast. Transparency is blocked by the first listed setting whose
        /// value is not 0.
        /// </summary>
        private void InitEnableState()
        {
            var devName = string.Empty;
            var devValue = string.Empty;

            Singleton<DataProvider>.GetInstance().GetItemValue("enlarge", ref devName, ref devValue);
            // Parsed with the current culture. Any nonzero number counts as blocking.
            sizeEnable = int.Parse(devValue, CurrentState.CurrentCultureInfo) == 0;
            if (!sizeEnable)
            {
                currentSize = defaultSize;
                Singleton<DataProvider>.GetInstance().GetItemDisplayName("enlarge", ref sizeDisableItem);
            }
            FSLogger.InfoC($"ZoomMenuAndText Value: {devValue}, Size Enable: {sizeEnable}");

            var transparencyParentalItem = new List<string>() { "highcontrast", "relumino-mode", "color-inversion", "seecolors-mode", "grayscale" };
            transparencyEnable = true;
            // Takes items from the front until one blocks transparency or the list runs out. For
            // example, with "highcontrast" at 0 and "relumino-mode" at 1, the loop stops after the
            // second item, the later items are never read, and "relumino-mode" supplies the toast
            // name.
            while (transparencyEnable && transparencyParentalItem.Count > 0)
            {
                var item = transparencyParentalItem[0];
                if (!String.IsNullOrEmpty(item))
                {
                    Singleton<DataProvider>.GetInstance().GetItemValue(item, ref devName, ref devValue);
                    transparencyEnable = int.Parse(devValue, CurrentState.CurrentCultureInfo) == 0;
                    if (!transparencyEnable)
                    {
                        // Only the in-memory value changes, so the slider shows the 100 dot while
                        // vconf keeps whatever it held.
                        currentTransparency = defaultTransparency;
                        Singleton<DataProvider>.GetInstance().GetItemDisplayName(item, ref transparencyDisableItem);
                    }
                    FSLogger.InfoC($"{item} Value: {devValue}, Size Enable: {transparencyEnable}");
                }
                transparencyParentalItem.RemoveAt(0);
            }
        }

        /// <summary>
        /// Maps the panel size from system info to a category: 32 is Small, 40 to 43 is Medium, 55
        /// to 85 is Large and 98 is ExLarge. Any other value, such as 50, leaves PanelType
        /// unchanged, which is Large on first use. For example, 65 gives Large, with three size
        /// options.
        /// </summary>
        private void GetTVPanelType()
        {
            var panelSize = Config.system_info.GetInt(Config.SystemInfoKeye.PanelSize);
            FSLogger.InfoC($"PanelSize: {panelSize}");
            if (panelSize == 32)
            {
                PanelType = TVPanelType.Small;
            }
            else if (40 <= panelSize && panelSize <= 43)
            {
                PanelType = TVPanelType.Medium;
            }
            else if (55 <= panelSize && panelSize <= 85)
            {
                PanelType = TVPanelType.Large;
            }
            else if (panelSize == 98)
            {
                PanelType = TVPanelType.ExLarge;
            }
        }

        /// <summary>
        /// Gives a slider's "-" or "+" end label a fixed 24 by 8 size, font size, weight and theme
        /// text color, and turns off matching the system language direction. Called for both end
        /// labels of each slider.
        /// </summary>
        private void UpdateSliderTitleBox(TextBox title)
        {
            title.UnitSize = new UnitSize(24, 8);
            title.MatchSystemLanguageDirection = false;
            title.PointSize = Constant.T44;
            title.TextWeight = "QuavilorOneUI_400";
            title.ThemeColor["TextColor"].ColorChip = "CC_Basic170";
        }
    }
}
