/*
 * Adds a help area above a settings menu list: an optional image plus a text whose height is
 * capped by view type, with a "More" button when the text overflows. Subclasses call
 * UpdateHelpArea after CreateViews to fill it, and that call also rewires Up/Down focus between
 * the More button and the menu list. Activating More swaps listArea for a full-text view in
 * customArea that ends with a Close button; those components are built on first use and reused
 * afterwards. Close, Back or Return returns to the list with focus on More. OnDestroy detaches the
 * handlers and disposes the components.
 */
using System;
using System.Globalization;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;
namespace Tizen.TV.App.Menu
{
    /// <summary>
    /// Base for end-depth menu views; the view type and help image size chosen by a subclass decide
    /// how much help text fits before the More button appears.
    /// </summary>
    internal abstract class EndDepthViewBasic_Base : MenuNListViewBase
    {
        private Layout helpArea;
        private ImageBox helpImage;
        private TextArea helpText;
        private Layout viewAllArea;
        private ImageBox viewAllImage;
        private TextArea viewAllText;
        private Layout viewAllButtonArea;
        private ButtonBasicText CloseButton;
        /// <summary>
        /// Read only through helpAreaMaxHeight, so it should be set before CreateViews (for example
        /// in InitBeforeCreate) for the cap to match.
        /// </summary>
        protected EndDepthViewType endepthViewType;
        private bool supportHelpImage = false;
        /// <summary>
        /// Height cap for the help text: the type's maximum, minus the image height and gap when an
        /// image is shown.
        /// </summary>
        private int helpTextMaxHeight;
        /// <summary>
        /// Time of the last primary press on Close, compared on release to tell a tap from a long
        /// press.
        /// </summary>
        private uint PrimaryTouchDownTime;
        protected UnitSize helpImageSize = new UnitSize(40, 18);
        protected int helpAreaGap = 2;
        protected int helpTextWidth = 55;

        public EndDepthViewBasic_Base(SettingListViewModel vm) : base(vm)
        {
        }

        protected bool SupportHelpImage
        {
            get
            {
                return supportHelpImage;
            }
            set
            {
                // Returning early also skips recomputing helpTextMaxHeight, so the cap changes
                // here only when the flag flips.
                if (supportHelpImage == value)
                {
                    return;
                }

                if (value)
                {
                    helpImage?.Show();
                }
                else
                {
                    helpImage?.Hide();
                }
                supportHelpImage = value;
                // For TypeA with an image: 35 - 18 - 2 = 15 units of text; without an image the
                // full 35.
                helpTextMaxHeight = supportHelpImage ? helpAreaMaxHeight - helpImageSize.Height - helpAreaGap : helpAreaMaxHeight;
                FSLogger.InfoC("[%s1] Set SupportHelpImage -> [%s2], HelpAreaMaxHeight -> %d1", helpTextMaxHeight, viewModel.GetRoot().MenuID, supportHelpImage.ToString(CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// Unit height for the whole help area per view type; any other type falls back to 35, the
        /// same as TypeA.
        /// </summary>
        protected int helpAreaMaxHeight
        {
            get
            {
                switch (endepthViewType)
                {
                    case EndDepthViewType.TypeA:
                        return 35;
                    case EndDepthViewType.TypeB:
                        return 55;
                    case EndDepthViewType.TypeC:
                        return 45;
                    default:
                        return 35;
                }
            }
        }
        /// <summary>
        /// Runs first in CreateViews, before the text cap is computed and before the base views
        /// exist.
        /// </summary>
        protected virtual void InitBeforeCreate()
        {

        }
        public override void CreateViews(object parent)
        {
            InitBeforeCreate();
            // Computed here because the SupportHelpImage setter only recomputes on a change; with
            // the default false this is the full type height.
            helpTextMaxHeight = SupportHelpImage ? helpAreaMaxHeight - helpImageSize.Height - helpAreaGap : helpAreaMaxHeight;
            // The steps after this use pageLayout, listArea and frameLayout, so they follow the
            // base call.
            base.CreateViews(parent);
            pageLayout.LayoutParam.Align = Aligns.Top;
            pageLayout.LayoutParam.ItemGap = 0;
            // The help area is added to listArea before CreateMenuItemList runs.
            CreateHelpArea();
            CreateMenuItemList();
            frameLayout.UpdateLayout();
        }

        public override void OnDestroy()
        {
            FSLogger.Info("OnDestroy");
            // Handlers are removed before disposal; the Close button exists only if StartViewAll
            // ever ran.
            if (helpText != null)
            {
                helpText.ButtonKeyEvent -= OnMoreButtonKeyEvent;
                helpText.ButtonExecute -= OnMoreButtonExecute;
            }
            if (CloseButton != null)
            {
                CloseButton.KeyEvent -= OnCloseButtonKeyEvent;
                CloseButton.TouchEvent -= OnCloseButtonTouchEvent;
                CloseButton.FocusGained -= OnCloseButtonFocusGained;
            }
            // Children are disposed before the layouts that hold them.
            EraseUtil.DisposeAndEraseComponent(ref helpText);
            EraseUtil.DisposeAndEraseComponent(ref helpImage);
            EraseUtil.DisposeAndEraseLayout(ref helpArea);
            EraseUtil.DisposeAndEraseComponent(ref viewAllImage);
            EraseUtil.DisposeAndEraseComponent(ref viewAllText);
            EraseUtil.DisposeAndEraseComponent(ref CloseButton);
            EraseUtil.DisposeAndEraseLayout(ref viewAllButtonArea);
            EraseUtil.DisposeAndEraseLayout(ref viewAllArea);
            base.OnDestroy();
        }

        /// <summary>
        /// The area's height follows its children, so a hidden image or a shorter text shrinks it.
        /// </summary>
        private void CreateHelpArea()
        {
            helpArea = new Layout(LayoutTypes.Page)
            {
                UnitSizeWidth = CommonUIData.StandardPanelWidth
            };
            helpArea.LayoutParam.ItemGap = helpAreaGap;
            helpArea.LayoutParam.Align = Aligns.Top;
            helpArea.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;
            listArea.Add(helpArea);
            helpImage = new ImageBox()
            {
                UnitSize = helpImageSize,
            };
            helpArea.Add(helpImage);
            // The image is created even when unsupported so that later UpdateHelpArea calls can
            // show it.
            if (!SupportHelpImage)
            {
                helpImage.Hide();
            }
            helpText = new TextArea("C_TextArea_01")
            {
                Focusable = false,
                UnitSizeWidth = helpTextWidth,
                ButtonIconResourceUrl = DB.PATH_ROOT + "shared/res/i_icon_function_more.svg"
            };
            TextBox textBox = helpText.GetElement("Text") as TextBox;
            if (textBox != null)
            {
                textBox.Focusable = false;
                textBox.UnitPadding = new Extents((ushort)0, (ushort)0, (ushort)0, (ushort)0);
                FontUtil.SetProperty(textBox, FontUtil.FontType.DescriptionTextTile1, "EndDepthViewBasic_01", true);
            }
            // More stays hidden until UpdateHelpArea finds the text taller than the cap.
            Component moreButton = helpText.GetElement("More") as Component;
            if (moreButton != null)
            {
                moreButton.Hide();
            }

            // More button activations arrive through the text area's button events, not through
            // the button itself.
            helpText.ButtonKeyEvent += OnMoreButtonKeyEvent;
            helpText.ButtonExecute += OnMoreButtonExecute;
            helpArea.Add(helpText);
        }

        /// <summary>
        /// Must be called after CreateViews, since it uses helpImage, helpText and menuItemList. A
        /// null or empty image hides the image and raises the cap; a null or empty text hides the
        /// whole help area and gives top focus to the list.
        /// </summary>
        protected void UpdateHelpArea(string helpImageResource, string helpTextResource)
        {
            FSLogger.InfoC("[%s1] UpdateHelpAreaInfo", viewModel.GetRoot().MenuID, helpImageResource, helpTextResource);
            FSLogger.InfoC("[%s1] helpImageResource: %s2", viewModel.GetRoot().MenuID, helpImageResource);
            FSLogger.InfoC("[%s1] helpTextResource: %s2", viewModel.GetRoot().MenuID, helpTextResource);
            if (!string.IsNullOrEmpty(helpImageResource))
            {
                // Set before measuring so that helpTextMaxHeight already reflects the image.
                SupportHelpImage = true;
                helpImage.ResourceUrl = helpImageResource;
            }
            else
            {
                SupportHelpImage = false;
            }

            if (!string.IsNullOrEmpty(helpTextResource))
            {
                // Measured at a fixed width of 55, independent of helpTextWidth.
                int textHeight = FontUtil.GetTextBoxHeight(helpTextResource, 55, FontUtil.FontType.DescriptionTextTile1);
                FluxExternal.UpdateText(helpText, helpTextResource);
                // Example, TypeB with image: cap 55 - 18 - 2 = 35; a text measuring 40 is clipped
                // to 35 with More shown, one measuring 20 gets height 20 and no More.
                if (textHeight > helpTextMaxHeight)
                {
                    helpText.UnitSizeHeight = helpTextMaxHeight;
                    Component moreButton = helpText.GetElement("More") as Component;
                    if (moreButton != null)
                    {
                        moreButton.Show();
                        // More becomes the view's top focus target; Up from the list reaches it
                        // and Down from it returns to the list.
                        TopFocusableView = moreButton;
                        menuItemList.UpFocusableView = moreButton;
                        moreButton.DownFocusableView = menuItemList;
                    }
                }
                else
                {
                    helpText.UnitSizeHeight = textHeight;
                    Component moreButton = helpText.GetElement("More") as Component;
                    if (moreButton != null)
                    {
                        moreButton.Hide();
                    }
                    // Clears the Up link so focus cannot move to the hidden More button.
                    menuItemList.UpFocusableView = null;
                    TopFocusableView = menuItemList;
                }
                menuItemList.UpdateLayout();
                helpArea.Show();
            }
            else
            {
                TopFocusableView = menuItemList;
                helpArea.Hide();
            }
            listArea.UpdateLayout();
        }

        /// <summary>
        /// Only the press of Return counts; its release is ignored.
        /// </summary>
        private void OnMoreButtonKeyEvent(object sender, View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down && e.Key.KeyPressedName == "Return")
            {
                StartViewAll();
            }
        }

        private void OnMoreButtonExecute(object sender, Component.ExecuteEventArgs e)
        {
            StartViewAll();
        }

        /// <summary>
        /// Voice guide head reads the help text first, then the base text; it needs helpText, so it
        /// is valid only after CreateViews.
        /// </summary>
        public override string GetViewFirstVoiceGuideHeadStr()
        {
            return helpText.Text + ", " + base.GetViewFirstVoiceGuideHeadStr() + ", ";
        }

        /// <summary>
        /// Components are built only while their field is null, so repeated calls reuse them. The
        /// image is created only once an image is supported, which can happen on a later call.
        /// </summary>
        private void StartViewAll()
        {
            if (viewAllArea == null)
            {
                viewAllArea = new Layout(LayoutTypes.Page)
                {
                    UnitSize = new UnitSize(65, 62)
                };
                viewAllArea.LayoutParam.Align = Aligns.Top;
                viewAllArea.LayoutParam.ItemGap = helpAreaGap;
                // customArea holds the full-text view and is shown only while listArea is hidden.
                customArea.Add(viewAllArea);
            }
            if (SupportHelpImage && viewAllImage == null)
            {
                viewAllImage = new ImageBox()
                {
                    UnitSize = helpImageSize,
                };
                viewAllArea.Add(viewAllImage);
            }
            if (viewAllText == null)
            {
                viewAllText = new TextArea("C_TextArea_02")
                {
                    Focusable = false,
                    UnitSizeWidth = 55,
                    TextPropertyMap = FontUtil.GetFontPropertyMap(FontUtil.FontType.DescriptionTextTile1)
                };
                TextBox textBox = viewAllText.GetElement("Text") as TextBox;
                if (textBox != null)
                {
                    textBox.Focusable = false;
                    textBox.UnitPadding = new Extents((ushort)0, (ushort)0, (ushort)0, (ushort)0);
                }
                viewAllArea.Add(viewAllText);
            }
            if (viewAllButtonArea == null)
            {
                viewAllButtonArea = new Layout(LayoutTypes.Page)
                {
                    UnitSize = new UnitSize(65, 14)
                };
                viewAllButtonArea.LayoutParam.Padding.Bottom = 4;
                viewAllButtonArea.LayoutParam.Align = Aligns.Bottom;
                customArea.Add(viewAllButtonArea);
            }
            if (CloseButton == null)
            {
                CloseButton = new ButtonBasicText("C_ButtonBasicText_01", null)
                {
                    Focusable = true,
                    UnitSize = new UnitSize(30, 7),
                    MaximumUnitSize = new UnitSize(30, 7),
                    MinimumUnitSize = new UnitSize(30, 7),
                    Text = TextResourceHelper.GetText(TextType.Close),
                };
                TextBox buttonLabel = CloseButton.GetElement("ButtonLabel") as TextBox;
                if (buttonLabel != null)
                {
                    FontUtil.SetProperty(buttonLabel, FontUtil.FontType.BottomButtonTextTile, "EndDepthViewBasic_01", true);
                }
                viewAllButtonArea.Add(CloseButton);
                CloseButton.KeyEvent += OnCloseButtonKeyEvent;
                CloseButton.TouchEvent += OnCloseButtonTouchEvent;
                CloseButton.FocusGained += OnCloseButtonFocusGained;
            }
            // Heights fill the 62-unit area: 18 image + 2 gap + 42 text = 62, or 62 of text alone.
            if (SupportHelpImage)
            {
                viewAllImage.ResourceUrl = helpImage.ResourceUrl;
                viewAllImage.Show();
                viewAllText.UnitSizeHeight = 42;
            }
            else
            {
                // An image left from an earlier call with image support is hidden, not disposed.
                viewAllImage?.Hide();
                viewAllText.UnitSizeHeight = 62;
            }
            // Copies the current help text, which the help area shows clipped.
            viewAllText.Text = helpText.Text;
            listArea.Hide();
            customArea.Show();
            viewAllImage?.UpdateLayout();
            viewAllText.UpdateLayout();
            viewAllArea.UpdateLayout();
            CloseButton.UpdateLayout();
            viewAllButtonArea.UpdateLayout();
            customArea.UpdateLayout();
            // Focus on Close sends Up/Down scrolling and Back/Return to OnCloseButtonKeyEvent.
            FocusManager.Instance.SetCurrentFocusView(CloseButton);
        }

        /// <summary>
        /// Restores the list and puts focus back on More, the control that opened the full-text
        /// view.
        /// </summary>
        private void StopViewAll()
        {
            listArea.Show();
            customArea.Hide();
            Component moreButton = helpText.GetElement("More") as Component;
            if (moreButton != null)
            {
                FocusManager.Instance.SetCurrentFocusView(moreButton);
            }
        }

        /// <summary>
        /// With TTS on, reads the view guide followed by "Close" and "Button", joined by commas.
        /// </summary>
        private void OnCloseButtonFocusGained(object sender, EventArgs e)
        {
            if (TTSWrapper.TTSOn)
            {
                string voiceGuideText = GetViewVoiceGuide();
                voiceGuideText += ", ";
                voiceGuideText += TextResourceHelper.GetText(TextType.Close);
                voiceGuideText += ", ";
                voiceGuideText += TextResourceHelper.GetText(TextType.Button);
                Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ReadVoiceGuide, voiceGuideText);
            }
        }

        /// <summary>
        /// Up scrolls and consumes the key; Down scrolls but returns false, so the event stays
        /// unconsumed; Back or Return leaves the full-text view.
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

                if (e.Key.KeyPressedName == "Down")
                {
                    viewAllText.ScrollText("Down");
                    return false;
                }

                if (e.Key.KeyPressedName == "XF86Back" || e.Key.KeyPressedName == "Return")
                {
                    StopViewAll();
                    return true;
                }
            }
            return false;
        }

        private bool OnCloseButtonTouchEvent(object source, View.TouchEventArgs e)
        {
            if (e.Touch.GetMouseButton(0) == MouseButton.Primary)
            {
                switch (e.Touch.GetState(0))
                {
                    case PointStateType.Down:
                        PrimaryTouchDownTime = e.Touch.GetTime();
                        break;
                    case PointStateType.Up:
                        // A tap closes the view: pressed at time 1000 and released at 1200, it
                        // closes if longPressedTime exceeds 200; a longer hold does nothing.
                        if ((e.Touch.GetTime() - PrimaryTouchDownTime) < GUIConfig.longPressedTime)
                        {
                            StopViewAll();
                            return true;
                        }
                        break;
                    default:
                        break;
                }
            }
            return false;
        }
    }
}
