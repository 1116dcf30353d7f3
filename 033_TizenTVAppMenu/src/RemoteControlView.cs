/*
 * Builds a remote-control settings page with an info block (image, battery value line,
 * description) above either a menu list or, when both "Remote-Grib-Sensor" and
 * "remote-power-button-option" are invisible, a single Close button that returns to the parent
 * page. UpdateInfoArea fills the info block from the UI JSON and view model and caps the
 * description height. When the text is capped it reveals a More button. More swaps listArea for
 * customArea, which shows the full text and a second Close button, and HideAllText swaps them
 * back. Whether mainPageCloseButton exists decides focus, notification handling and the top focus
 * target.
 */
using System;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX.Component.Extension;
using static Tizen.TV.FLUX.Component.Extension.NList;
using static Tizen.TV.FLUX.Component.ComponentBase;
using Tizen.TV.System;
using Tizen.TV.UIFW.UIConfig;
using Component = Tizen.TV.FLUX.Component.Component;
using Tizen.TV.Network.Bluetooth;

namespace Tizen.TV.App.Menu
{
    internal class RemoteControlView : MenuNListViewBase
    {
        private Layout infoArea = null;
        private ImageBox infoImage;
        SettingTextBox batteryValueText = null;
        private TextArea infoText;
        /// <summary>
        /// Height cap in units for the description: a measured height above 20 is clipped to 20 and
        /// the More button is revealed.
        /// </summary>
        private int infoTextMaxHeight = 20;
        private Layout mainPageCloseButtonArea;
        private ButtonBasicText mainPageCloseButton;

        TextArea viewAllText = null;
        ButtonBasicText morePageCloseButton = null;
        /// <summary>
        /// Time of the last primary touch-down on either Close button; both touch handlers share it
        /// to tell a tap from a long press.
        /// </summary>
        private uint PrimaryTouchDownTime;

        public RemoteControlView(SettingListViewModel vm) : base(vm) { }

        public override void CreateViews(object parent)
        {
            FSLogger.InfoC("RemoteControlView CreateViews Start");

            base.CreateViews(parent);

            supportSubList = true;
            // The info area is added to listArea first, so the close button area that
            // CreateMainPageCloseButton adds later sits after it.
            CreateInfoArea();
            // The standalone Close button is built only when both child items are hidden; if
            // either is visible the list is built instead and mainPageCloseButton stays null,
            // which sends SetFocus and OnNotify to the base class.
            if (!Singleton<DataProvider>.GetInstance().GetItemVisible("Remote-Grib-Sensor") && !Singleton<DataProvider>.GetInstance().GetItemVisible("remote-power-button-option"))
            {
                FSLogger.InfoC("child item invisible");
                CreateMainPageCloseButton();
            }
            else
            {
                FSLogger.InfoC("child item visible");
                CreateMenuItemList();
                menuItemList.ExpandingClippingArea = new ClippingArea
                {
                    ExpandingType = "Fixed",
                    ClippingUnitArea = new Extents((ushort)1, (ushort)1, (ushort)5, (ushort)0)
                };
                menuItemList.ScrollBarEnabled = false;
                menuItemList.UnitPadding = new Extents((ushort)3, (ushort)3, (ushort)1, (ushort)5);
            }

            // Runs after the branch because it picks mainPageCloseButton or menuItemList as
            // TopFocusableView, so whichever one this page uses must already exist.
            UpdateInfoArea();
            contentArea.UpdateLayout();
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
            // Re-reads the image, battery value and description after the base update, then
            // measures the text height again.
            UpdateInfoArea();
        }

        /// <summary>
        /// Event handlers are detached before their components are disposed, and the static grip
        /// sensor subscription made in CreateInfoArea is removed here, one removal per creation.
        /// </summary>
        public override void OnDestroy()
        {
            FSLogger.Info("OnDestroy");
            if (infoText != null)
            {
                infoText.ButtonKeyEvent -= OnMoreButtonKeyEvent;
                infoText.ButtonExecute -= OnMoreButtonExecute;
            }

            if (mainPageCloseButton != null)
            {
                mainPageCloseButton.KeyEvent -= OnMainPageCloseButtonKeyEvent;
                mainPageCloseButton.TouchEvent -= OnMainPageCloseButtonTouchEvent;
                mainPageCloseButton.FocusGained -= CloseButtonFocusGained;
            }

            if (morePageCloseButton != null)
            {
                morePageCloseButton.KeyEvent -= OnMorePageCloseButtonKeyEvent;
                morePageCloseButton.TouchEvent -= OnMorePageCloseButtonTouchEvent;
                morePageCloseButton.FocusGained -= CloseButtonFocusGained;
            }

            // The More-page parts are disposed first, then the info area's children before their
            // layout, then the close button before its area.
            EraseUtil.DisposeAndEraseComponent(ref viewAllText);
            EraseUtil.DisposeAndEraseComponent(ref morePageCloseButton);

            EraseUtil.DisposeAndEraseComponent(ref infoImage);
            EraseUtil.DisposeAndEraseComponent(ref batteryValueText);
            EraseUtil.DisposeAndEraseComponent(ref infoText);
            EraseUtil.DisposeAndEraseLayout(ref infoArea);

            EraseUtil.DisposeAndEraseComponent(ref mainPageCloseButton);
            EraseUtil.DisposeAndEraseLayout(ref mainPageCloseButtonArea);

            FSLogger.InfoC("unregistered event handler for grip sensor state change callback.");
            BluetoothProductHid.BtHidSmartRcGripSensorStateChanged -= OnBtHidSmartRcGripSensorStateChangedCb;

            base.OnDestroy();
        }

        /// <summary>
        /// Builds the info block as a linear layout that fits its children in height and fills the
        /// parent width. It holds a 40x18 image, a one-line battery text 5 units high, and a
        /// 58-wide description area with a More icon button.
        /// </summary>
        private void CreateInfoArea()
        {
            infoArea = new Layout(LayoutTypes.LinearLayout);
            infoArea.LayoutParam.Align = Aligns.Top;
            infoArea.LayoutParam.ItemGap = 1;
            infoArea.LayoutParam.Padding.Bottom = 1;
            infoArea.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;
            infoArea.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParentConsiderMargin;
            listArea.Add(infoArea);

            infoImage = new ImageBox()
            {
                UnitSize = new UnitSize(40, 18)
            };
            infoArea.Add(infoImage);

            batteryValueText = new SettingTextBox("C_TextBoxSingleLine_01")
            {
                UnitSizeHeight = 5,
                OverflowOption = TextBoxData.OverflowOptions.TextEllipsizeAtEnd,
                VerticalAlign = VerticalAlignment.Center,
                HorizontalAlign = HorizontalAlignment.Center
            };
            batteryValueText.SetProperty(FontUtil.FontType.PointTextTile, "RemoteControlView BatteryValueText", true);
            infoArea.Add(batteryValueText);

            infoText = new TextArea("C_TextArea_01")
            {
                Focusable = false,
                UnitSizeWidth = 58,
                ButtonIconResourceUrl = DB.PATH_ROOT + "shared/res/i_icon_function_more.svg"
            };

            // The inner Text element is styled and centered only if it is a TextBox; the padding
            // is cleared so the measurement in UpdateInfoArea is not offset.
            TextBox infoTextElement = infoText.GetElement("Text") as TextBox;
            if (infoTextElement != null)
            {
                infoTextElement.Focusable = false;
                infoTextElement.UnitPadding = new Extents();
                infoTextElement.SetProperty(FontUtil.FontType.DescriptionTextTile3, "RemoteControlView InfoText", true);
                infoTextElement.HorizontalAlign = HorizontalAlignment.Center;
            }
            Component infoMore = infoText.GetElement("More") as Component;
            if (infoMore != null)
            {
                // More starts hidden; only UpdateInfoArea shows it, when the text exceeds
                // infoTextMaxHeight.
                infoMore.Hide();
            }
            infoText.ButtonKeyEvent += OnMoreButtonKeyEvent;
            infoText.ButtonExecute += OnMoreButtonExecute;


            FSLogger.InfoC("registered event handler for grip sensor state change callback.");
            BluetoothProductHid.BtHidSmartRcGripSensorStateChanged += OnBtHidSmartRcGripSensorStateChangedCb;

            infoArea.Add(infoText);
        }

        /// <summary>
        /// Static, so it touches no instance state. It refreshes the "Remote-Grib-Sensor" item of
        /// "remote-control" in memory, asks the stacked page to redraw that item, and queues a page
        /// data update.
        /// </summary>
        private static void OnBtHidSmartRcGripSensorStateChangedCb(object sender, BtHidSmartRcGripSensorStateChangedCbEventArgs e)
        {
            FSLogger.InfoC($"EventHandlerConnectionStateChangedCb, current grip_sensor_state = {e.grip_sensor_state}");
            Singleton<DataManager>.GetInstance().UpdateItemInMemory("Remote-Grib-Sensor", "remote-control", UpdateItemType.UpdateValue);
            Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.UpdateItemInStackPage, new object[] { "Remote-Grib-Sensor", "remote-control" });
            LazyDataCommandTask.InsertDataUpdateCommand(new DataCommandArgs(DataCommand.UpdatePageData, "remote-control"));
        }

        /// <summary>
        /// Measures the description at width 55 in DescriptionTextTile3. A measured height of 26
        /// exceeds 20, so the area is set to 20, More is shown and becomes TopFocusableView. A
        /// height of 12 sets the area to 12, hides More and hands TopFocusableView to the close
        /// button or the list.
        /// </summary>
        private void UpdateInfoArea()
        {
            FSLogger.InfoC("UpdateInfoArea");

            // The image and description come from RemoteControlUIJson, and the battery text comes
            // from the root item's display value; any missing link in these chains yields null.
            FluxExternal.UpdateResourceURL(infoImage, (UIJson as RemoteControlUIJson)?.ResourceUrl);
            FluxExternal.UpdateText(batteryValueText, viewModel?.GetRoot()?.UIData?.strItemDisplayValue);
            FluxExternal.UpdateText(infoText, (UIJson as RemoteControlUIJson)?.descriptionText);

            int infoTextHeight = FontUtil.GetTextBoxHeight(infoText.Text, 55, FontUtil.FontType.DescriptionTextTile3);
            if (infoTextHeight > infoTextMaxHeight)
            {
                infoText.UnitSizeHeight = infoTextMaxHeight;
                Component infoMore = infoText.GetElement("More") as Component;
                if (infoMore != null)
                {
                    infoMore.Show();
                    // When the text is clipped, the More button rather than the close button or
                    // the list becomes the top focus target.
                    TopFocusableView = infoMore;
                }
            }
            else
            {
                infoText.UnitSizeHeight = infoTextHeight;
                infoText.GetElement("More")?.Hide();

                // The close button exists only in the mode where no menu list was built, so this
                // check selects the correct top focus target.
                if (mainPageCloseButton != null)
                {
                    TopFocusableView = mainPageCloseButton;
                    mainPageCloseButton.UpdateLayout();
                }
                else
                {
                    TopFocusableView = menuItemList;
                    menuItemList.UpdateLayout();
                }
            }
            // listArea is relaid out after the description height changes, so the items below it
            // move.
            listArea.UpdateLayout();
        }

        /// <summary>
        /// Creates the area and button only once; later calls just show the area and add it to
        /// listArea again. The button is fixed at 32x7 (its minimum and maximum sizes equal its
        /// size), so the label text cannot resize it.
        /// </summary>
        private void CreateMainPageCloseButton()
        {
            if (mainPageCloseButtonArea == null)
            {
                // The area is a full panel width and 20 units high, with the button centered
                // horizontally.
                mainPageCloseButtonArea = new Layout()
                {
                    UnitSize = new UnitSize(CommonUIData.StandardPanelWidth, 20),
                };
                mainPageCloseButtonArea.LayoutParam.Align = Aligns.CenterHorizontal;
                mainPageCloseButtonArea.LayoutParam.Padding.Bottom = 2;
            }
            mainPageCloseButtonArea.Show();

            if (mainPageCloseButton == null)
            {
                mainPageCloseButton = new ButtonBasicText("C_ButtonBasicText_01", null)
                {
                    Focusable = true,
                    UnitSize = new UnitSize(32, 7),
                    MaximumUnitSize = new UnitSize(32, 7),
                    MinimumUnitSize = new UnitSize(32, 7),
                    Text = TextResourceHelper.GetText(TextType.Close),
                    Name = "mainPageCloseButton"
                };
                if (mainPageCloseButton.GetElement("ButtonLabel") is TextBox mainPageCloseButtonLabel)
                {
                    mainPageCloseButtonLabel.SetProperty(FontUtil.FontType.BottomButtonTextTile, "RemoteControlView viewAll mainPageCloseButton", true);
                }
                // Back or Return on the button, or a short tap, leaves to the parent page; gaining
                // focus reads a TTS guide.
                mainPageCloseButton.KeyEvent += OnMainPageCloseButtonKeyEvent;
                mainPageCloseButton.TouchEvent += OnMainPageCloseButtonTouchEvent;
                mainPageCloseButton.FocusGained += CloseButtonFocusGained; ;
                mainPageCloseButtonArea.Add(mainPageCloseButton);
                mainPageCloseButtonArea.UpdateLayout();
            }
            listArea.Add(mainPageCloseButtonArea);
            listArea.UpdateLayout();
        }

        /// <summary>
        /// Left empty so that the base class's handling of empty initial data does nothing for this
        /// page.
        /// </summary>
        protected override void ProcessEmptyInitialData() { }

        /// <summary>
        /// In close-button mode, focus always goes straight to the button and true is returned,
        /// whatever the arguments; otherwise the base class decides.
        /// </summary>
        public override bool SetFocus(bool defaultFocus, NSTile curr, bool selectFocusItem)
        {
            if (mainPageCloseButton != null)
            {
                FocusManager.Instance.SetCurrentFocusView(mainPageCloseButton);
                return true;
            }
            return base.SetFocus(defaultFocus, curr, selectFocusItem);
        }

        /// <summary>
        /// Notifications are dropped in close-button mode, because the menu list that the base
        /// class would update is never created there.
        /// </summary>
        public override void OnNotify(PageViewModelEventArgs args)
        {
            if (mainPageCloseButton != null)
            {
                return;
            }
            base.OnNotify(args);
        }

        /// <summary>
        /// Only a key-down of Return opens the full text; the button's Execute event opens it too.
        /// </summary>
        private void OnMoreButtonKeyEvent(object sender, View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                if (e.Key.KeyPressedName == "Return")
                {
                    ShowAllText();
                }
            }
        }

        private void OnMoreButtonExecute(object sender, ExecuteEventArgs e)
        {
            ShowAllText();
        }

        /// <summary>
        /// Switches to a full-text view inside customArea. viewAllText and morePageCloseButton are
        /// created on the first call only, so viewAllText copies infoText's text at that first
        /// call. Later calls reuse both controls, set morePageCloseButton as TopFocusableView
        /// again, swap the areas and move focus to that button.
        /// </summary>
        private void ShowAllText()
        {
            customArea.LayoutParam.ItemGap = 3;
            customArea.LayoutParam.Align = Aligns.Top;
            if (viewAllText == null)
            {
                viewAllText = new TextArea("C_TextArea_02")
                {
                    Focusable = false,
                    UnitSize = new UnitSize(55, CommonUIData.StandardPanelHeight - 30),
                    Text = infoText.Text
                };
                if (viewAllText.GetElement("Text") is TextBox viewAllTextElement)
                {
                    viewAllTextElement.Focusable = false;
                    viewAllTextElement.UnitPadding = new Extents();
                    viewAllTextElement.SetProperty(FontUtil.FontType.DescriptionTextTile1, "RemoteControlView viewAllText", true);
                }
                customArea.Add(viewAllText);
            }

            if (morePageCloseButton == null)
            {
                morePageCloseButton = new ButtonBasicText("C_ButtonBasicText_01", null)
                {
                    Focusable = true,
                    UnitSize = new UnitSize(32, 7),
                    MaximumUnitSize = new UnitSize(32, 7),
                    MinimumUnitSize = new UnitSize(32, 7),
                    Text = TextResourceHelper.GetText(TextType.Close)
                };
                if (morePageCloseButton.GetElement("ButtonLabel") is TextBox morePageCloseButtonLabel)
                {
                    morePageCloseButtonLabel.SetProperty(FontUtil.FontType.BottomButtonTextTile, "RemoteControlView viewAll morePageCloseButton", true);
                }
                morePageCloseButton.KeyEvent += OnMorePageCloseButtonKeyEvent;
                morePageCloseButton.TouchEvent += OnMorePageCloseButtonTouchEvent;
                morePageCloseButton.FocusGained += CloseButtonFocusGained; ;
                customArea.Add(morePageCloseButton);
            }
            TopFocusableView = morePageCloseButton;

            // listArea and customArea are swapped rather than rebuilt, so the list keeps its state
            // while hidden.
            listArea.Hide();
            customArea.Show();
            viewAllText.UpdateLayout();
            customArea.UpdateLayout();

            // Focus goes to the close button because its key handler also scrolls viewAllText with
            // Up and Down.
            FocusManager.Instance.SetCurrentFocusView(morePageCloseButton);
        }

        /// <summary>
        /// Reverses ShowAllText and puts focus back on the More button that opened the full view;
        /// the full-view controls stay alive for reuse.
        /// </summary>
        private void HideAllText()
        {
            listArea.Show();
            customArea.Hide();

            Component infoMore = infoText.GetElement("More") as Component;
            if (infoMore != null)
            {
                FocusManager.Instance.SetCurrentFocusView(infoMore);
            }
        }

        /// <summary>
        /// A key-down of Back or Return switches to the parent page, and returning true marks the
        /// key as handled; every other key returns false.
        /// </summary>
        private bool OnMainPageCloseButtonKeyEvent(object source, View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                if (e.Key.KeyPressedName == "XF86Back" || e.Key.KeyPressedName == "Return")
                {
                    Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.SwitchToParentPage);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A primary press records its down time; the release counts as a tap only if it comes
        /// within GUIConfig.longPressedTime. For example, with a down at 1000 and an up at 1300
        /// against a limit of 500, the gap of 300 is under 500, so the view switches to the parent
        /// page.
        /// </summary>
        private bool OnMainPageCloseButtonTouchEvent(object source, View.TouchEventArgs e)
        {
            Touch touchData = e.Touch;
            if (touchData.GetMouseButton(0) == MouseButton.Primary)
            {
                if (touchData.GetState(0) == PointStateType.Down)
                {
                    PrimaryTouchDownTime = touchData.GetTime();
                }
                else if (touchData.GetState(0) == PointStateType.Up && (touchData.GetTime() - PrimaryTouchDownTime) < GUIConfig.longPressedTime)
                {
                    Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.SwitchToParentPage);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Reads "view guide, Close, button" through TTS, but only when TTS is on; the parts are
        /// joined with ", ".
        /// </summary>
        private void CloseButtonFocusGained(object sender, EventArgs e)
        {
            FSLogger.Info("CloseButtonFocusGained");
            if (TTSWrapper.TTSOn)
            {
                string voice = GetViewVoiceGuide();
                voice += ", ";
                voice += TextResourceHelper.GetText(TextType.Close);
                voice += ", ";
                voice += Singleton<DataProvider>.GetInstance().GetTranslationStr("TV_SID_BUTTON");
                Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ReadVoiceGuide, new object[] { voice });
            }
        }

        /// <summary>
        /// Up when the scroll bar is at 0 returns false, so the key is left unhandled; otherwise Up
        /// scrolls up. Down always scrolls down. Back or Return closes the full view. Each handled
        /// key returns true.
        /// </summary>
        private bool OnMorePageCloseButtonKeyEvent(object source, View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                if (e.Key.KeyPressedName == "Up")
                {
                    ScrollBar scrollBar = viewAllText?.GetElement("ScrollBar") as ScrollBar;
                    if (scrollBar != null && scrollBar.CurrentValue == 0)
                    {
                        FSLogger.InfoC("ScrollBar is on the top.");
                        return false;
                    }
                    viewAllText?.ScrollText("Up");

                    return true;
                }
                else if (e.Key.KeyPressedName == "Down")
                {
                    viewAllText?.ScrollText("Down");

                    return true;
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
        /// Uses the same tap test as the main-page button, but a tap closes the full view instead
        /// of leaving the page.
        /// </summary>
        private bool OnMorePageCloseButtonTouchEvent(object source, View.TouchEventArgs e)
        {
            Touch touchData = e.Touch;
            if (touchData.GetMouseButton(0) == MouseButton.Primary)
            {
                if (touchData.GetState(0) == PointStateType.Down)
                {
                    PrimaryTouchDownTime = touchData.GetTime();
                }
                else if (touchData.GetState(0) == PointStateType.Up && (touchData.GetTime() - PrimaryTouchDownTime) < GUIConfig.longPressedTime)
                {
                    HideAllText();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Joins the battery value, the description and the base head, each followed by ", "; a
        /// null part adds nothing, so only its separator appears.
        /// </summary>
        public override string GetViewFirstVoiceGuideHeadStr()
        {
            string str = viewModel?.GetRoot()?.UIData?.strItemDisplayValue;
            str += ", ";
            str += (UIJson as RemoteControlUIJson)?.descriptionText;
            str += ", ";
            str += base.GetViewFirstVoiceGuideHeadStr();
            str += ", ";
            FSLogger.Info($"tts : {str}");
            return str;
        }
    }
}
