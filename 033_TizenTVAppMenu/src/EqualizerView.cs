/*
 * Builds the equalizer detail page: a row of vertical band sliders fed by an EqualizerBridge over
 * values read from the view model's UI data, a reset icon button with a tooltip, and Bass and
 * Treble captions underneath. CreateViews must run first. It loads sliderValue, builds the center
 * and bottom areas, then links horizontal focus between the slider list and the reset button
 * according to text direction. Up and Down keys reach the focused slider through the list's key
 * handler, and list focus changes update onFocusIndex, which SetFocus and the speech output share.
 * Confirming the reset popup sends one data event per band, and OnUpdate reloads the values into
 * the bridge.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX.Component.Extension;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Service.Settings;
using Tizen.TV.UIFW.UIConfig;
using System.Linq;

namespace Tizen.TV.App.Menu
{
    /// <summary>
    /// This class is equalizer detail view class.
    /// </summary>
    class EqualizerView : MenuViewBase
    {
        /// <summary>
        /// Number of bands drawn, labelled and reset. GetSliderVTextByIndex also handles an
        /// eight-band layout, but with 7 bands the indices 0 to 6 map straight to the 100 Hz
        /// through 10 kHz labels.
        /// </summary>
        private int sliderCount = 7;

        protected NList sliderList;
        protected EqualizerBridge equalizerBridge;

        /// <summary>
        /// Current band values taken from the UI data. The bridge, UpdateSliderList and the opening
        /// speech summary all index this list by band position.
        /// </summary>
        private List<int> sliderValue;

        private Layout centerArea;
        private Layout slidersArea;
        private Layout sliderListArea;
        private Layout sliderTitleArea;
        private SettingTextBox[] sliderTitles;
        private Layout IconArea;

        private ButtonBasicIcon resetButton;
        private SettingTooltip tooltip;
        private Layout bottomArea;
        private SettingTextBox bassText;
        private SettingTextBox trebleText;

        /// <summary>
        /// One-shot flag set when a reset is confirmed. playTTS clears it while dropping exactly
        /// one speech request.
        /// </summary>
        private bool isResetView = false;
        /// <summary>
        /// Index of the focused band, or 8 while the reset button has focus. SetFocus uses it to
        /// send focus back to the same control.
        /// </summary>
        private int onFocusIndex = 0;
        /// <summary>
        /// Stays true until the first full speech summary has been played.
        /// </summary>
        private bool isFirstView = true;

        /// <summary>
        /// The constructor of EqualizerView.
        /// </summary>
        /// <param name="vm">SettingListViewModel</param>
        public EqualizerView(SettingListViewModel vm) : base(vm)
	{
	}

        /// <summary>
        /// Create views.
        /// </summary>
        /// <param name="parent">The parent View to create views.</param>
        public override void CreateViews(object parent)
        {
            FSLogger.InfoC($"{nameof(EqualizerView)} {nameof(CreateViews)} Start");

            base.CreateViews(parent);

            // sliderValue must be loaded before CreateCenterArea, because CreateSlidersArea hands
            // it to the new EqualizerBridge.
            InitializeValue();

            CreateCenterArea();

            CreateBottomArea();

            // The focus links need sliderList and resetButton, so they are set only after both
            // areas are built. In right-to-left layouts the reset button sits on the other side of
            // the list, so every left and right link is mirrored.
            if (CurrentState.CurrentUIDirection == UIDirection.Rtl)
            {
                RightFocusableView = sliderList;
                sliderList.LeftFocusableView = resetButton;
                resetButton.RightFocusableView = sliderList;
            }
            else
            {
                LeftFocusableView = sliderList;
                sliderList.RightFocusableView = resetButton;
                resetButton.LeftFocusableView = sliderList;
            }
            customArea.UpdateLayout();
            frameLayout.UpdateLayout();

            FSLogger.InfoC($"{nameof(EqualizerView)} {nameof(CreateViews)} End");
        }

        /// <summary>
        /// Calculates the view size of a Page.
        /// </summary>
        protected override void CalculatePageViewSize()
        {
            pageViewSize = new UnitSize(CommonUIData.LargePanelWidth, CommonUIData.StandardPanelHeight);
        }

        private void CreateCenterArea()
        {
            // Horizontal row that holds the sliders panel and the reset icon column. Its 62-unit
            // height is reused as the icon column's height.
            centerArea = new Layout(LayoutTypes.Horizontal)
            {
                UnitSize = new UnitSize(CommonUIData.LargePanelWidth, 62),
            };
            centerArea.LayoutParam.Align = Aligns.Bottom;
            centerArea.LayoutParam.ItemGap = 0;
            centerArea.LayoutParam.Padding.Top = 1;
            centerArea.LayoutParam.Padding.Left = 4;
            customArea.Add(centerArea);

            // The sliders are added before the reset column, so the horizontal layout places the
            // button after the list. CreateResetButtonArea reads centerArea's height, so
            // centerArea must already exist.
            CreateSlidersArea();

            CreateResetButtonArea();

            centerArea.UpdateLayout();
        }

        void CreateResetButtonArea()
        {
            // Focusable column 15 units wide. Together with the 74-unit sliders panel and the
            // 4-unit left padding, the row uses 93 units.
            IconArea = new Layout(LayoutTypes.Horizontal)
            {
                UnitSize = new UnitSize(15, centerArea.UnitSize.Height),
                Focusable = true,
            };
            IconArea.LayoutParam.Align = Aligns.RightBottom;

            centerArea.Add(IconArea);

            resetButton = new ButtonBasicIcon("C_ButtonBasicIcon_01", null)
            {
                Name = "C_ButtonBasicIcon_01",
                IconResourceURL = ResourceUtility.GetCommonResourcePath("i_icon_info_update"),
                UnitSize = new UnitSize(9, 9),
                MinimumUnitSize = new UnitSize(4, 4),
                IconSize = new UnitSize(5, 5),
                UseOverlayColor = true,
                TimerTime = 60000,
                Focusable = true,
            };
            // Hover start and focus both show the tooltip. A Return key press and a touch release
            // both open the reset confirmation popup.
            resetButton.HoverEvent += resetButtonHoverGained;
            resetButton.FocusGained += resetButtonFocusGained;
            resetButton.KeyEvent += ResetSliderValueKeyEvent;
            resetButton.TouchEvent += ResetbuttonTouchEvent;

            IconArea.Add(resetButton);
        }

        private void CreateResetButtonTooltip()
        {
            // The tooltip is built and attached only once. Later hover or focus events leave the
            // existing one in place.
            if (tooltip == null)
            {
                FSLogger.Info("CreateTooltip for button begin");
                tooltip = new SettingTooltip("C_TooltipSingleLine_01", TextResourceHelper.GetText(TextType.Reset))
                {
                    ArrowPosition = Tooltip.ArrowImagePosition.BottomRight,
                    PositionUsesPivotPoint = true,
                    UnitPosition = new UnitPosition(0, -1),
                };
                FontUtil.SetProperty(tooltip, FontUtil.FontType.MainTextBox);
                resetButton.AttachTooltip(tooltip, Tooltip.ArrowImagePosition.BottomRight);
                tooltip.ShowWithAppearAnimation();
                tooltip.UpdateLayout();
                FSLogger.Info("CreateTooltip for button end");
            }
        }

        private bool resetButtonHoverGained(object sender, View.HoverEventArgs e)
        {
            FSLogger.Info($"state {e.Hover.GetState(0)} type {e.GetType()}");
            // Only the start of a hover creates the tooltip. Returning false leaves the hover
            // event unconsumed.
            if (e.Hover.GetState(0) == PointStateType.Started)
            {
                CreateResetButtonTooltip();
            }
            return false;
        }

        private void resetButtonFocusGained(object sender, EventArgs e)
        {
            FSLogger.Info("resetButtonFocusGained");
            // 8 marks the reset button as the focused control, so SetFocus returns focus here.
            // OnListEvent overwrites the value when a band regains focus.
            onFocusIndex = 8;
            CreateResetButtonTooltip();
            if (CommonFlag.TTSOn == true)
            {
                playTTS(TextResourceHelper.GetText(TextType.Reset) + "," + TextResourceHelper.GetText(TextType.Button));
            }
        }

        private bool ResetSliderValueKeyEvent(object source, View.KeyEventArgs e)
        {
            // Opens the popup only on the key-down of Return, so releasing the key does not open a
            // second one. Returning false leaves the key unconsumed.
            if (e.Key.KeyPressedName == "Return" && e.Key.State == Key.StateType.Down)
            {
                CreatePopup();
            }
            return false;
        }

        private bool ResetbuttonTouchEvent(object source, View.TouchEventArgs e)
        {
            // Touch opens the popup only when the finger lifts, and consumes that event. Other
            // touch states return false.
            if (PointStateType.Up == e.Touch.GetState(0))
            {
                CreatePopup();
                return true;
            }
            return false;
        }

        private void CreatePopup()
        {
            List<Button> buttons = new List<Button>()
            {
                Buttons.YesButton(() =>
                {
                    // isResetView is set first, so the next playTTS request after the confirmation
                    // is dropped rather than spoken. The popup then closes and a 3000 ms toast
                    // shows the UI data's resetRestContent, or null content when UIJson is not an
                    // EqualizerUIJson.
                    isResetView = true;
                    ResetSliderValue();
                    Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ClosePopup,true);
                    PopupAttributes toastAttr = PopupGUIUtil.GetMenuCommonToastPopupAttributes((UIJson as EqualizerUIJson)?.resetRestContent, 3000);
                    Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ShowPopup, toastAttr);
                }),
                Buttons.NoButton()
            };
            // Asks for confirmation before any value changes. Only the Yes callback above resets
            // the bands.
            PopupAttributes bottomMenuAttr = PopupGUIUtil.GetMenuCommonSmallBottomPopupAttributes(TextResourceHelper.GetText(MessageType.WantToResetEqualizerSettings), buttons, 1, 60000);
            Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ShowPopup, bottomMenuAttr);
        }

        private void ResetSliderValue()
        {
            // Sends one data event per band index, 0 to 6. Each event carries the UI data's
            // resetValue, or 0 when UIJson is not an EqualizerUIJson or resetValue is null. This
            // method does not touch the slider views; UpdateSliderList is what writes values into
            // the bridge.
            for (int i = 0; i < sliderCount; i++)
            {
                Singleton<DataEventHandler>.GetInstance().SendDataEvent(DataEvent.SetSoundEqualizerValue, i, (UIJson as EqualizerUIJson)?.resetValue ?? 0);
            }
        }

        private void CreateSlidersArea()
        {
            // One caption per band, kept in an array so OnDestroy can dispose each of them.
            sliderTitles = new SettingTextBox[sliderCount];
            // Rounded panel with the slider list above a caption row. The 51-unit list and 4-unit
            // captions plus 2 units of top and bottom padding take 59 of its 61 units.
            slidersArea = new Layout(LayoutTypes.Vertical)
            {
                UnitSize = new UnitSize(74, 61),
                ThemeBackgroundColorChip = "CC_Setting_BG_ListGroup",
                UnitCornerRadius = new Vector4(2, 2, 2, 2),
            };
            slidersArea.LayoutParam.ItemGap = 0;
            slidersArea.LayoutParam.Padding.Top = 2;
            slidersArea.LayoutParam.Padding.Bottom = 2;
            slidersArea.LayoutParam.Padding.Left = 2;
            slidersArea.LayoutParam.Align = Aligns.Bottom;

            centerArea.Add(slidersArea);

            sliderListArea = new Layout(LayoutTypes.Horizontal)
            {
                UnitSize = new UnitSize(70, 51),
            };
            sliderListArea.LayoutParam.ItemGap = 1;

            slidersArea.Add(sliderListArea);

            sliderTitleArea = new Layout(LayoutTypes.Horizontal)
            {
                UnitSize = new UnitSize(70, 4),
            };
            sliderTitleArea.LayoutParam.ItemGap = 1;
            slidersArea.Add(sliderTitleArea);


            // Each caption is 9 units wide with a 1-unit gap, so seven captions take 7×9 + 6×1 =
            // 69 of the row's 70 units. This matches the slider list, which also uses a 1-unit
            // column gap.
            for (int i = 0; i < sliderCount; i++)
            {
                sliderTitles[i] = new SettingTextBox("C_TextTileMultiLine_01")
                {
                    UnitSize = new UnitSize(9, 4),
                    HorizontalAlign = HorizontalAlignment.Center,
                    Text = GetSliderVTextByIndex(i),
                };
                FontUtil.SetProperty(sliderTitles[i], FontUtil.FontType.EqualizerSliderButtomTitleTextBox);
                sliderTitles[i].LayoutParam.ItemAlign = Aligns.RightBottom;
                sliderTitleArea.Add(sliderTitles[i]);
            }

            // The bridge is built from sliderValue as just loaded by InitializeValue, so the
            // sliders start at those values.
            equalizerBridge = new EqualizerBridge(sliderValue);
            equalizerBridge.ListInfo.FixedFocus = false;

            // The list fills sliderListArea exactly. Wheel scrolling, fast scroll and the default
            // focus motion are off, and the focus scale of 1 leaves the focused slider at its
            // normal size.
            sliderList = new NList("P_NListH_01", null)
            {
                EnableWheelScroll = false,
                Focusable = true,
                Name = "SliderList",
                UnitSize = sliderListArea.UnitSize,
                ItemFocusScaleValue = 1f,
                IsItemForFastScroll = false,
                GroupUnitGap = 0,
                DefaultFocusMotionEnabled = false,
                ColumnUnitGap = 1,
                TitleUnitGap = 0,
            };
            // The key handler passes Up and Down to the focused slider. The list event handler
            // tracks which band has focus.
            sliderList.KeyEvent += NListOnKeyEvent;
            sliderList.ListEvent += OnListEvent;
            sliderList.SetBridge(equalizerBridge);

            sliderList.UpdateLayout();

            sliderListArea.Add(sliderList);
            sliderListArea.UpdateLayout();

            slidersArea.UpdateLayout();
        }

        private void OnListEvent(object sender, NList.ListEventArgs e)
        {
            // Only focus changes are handled. e.param[3] is used as the item index in group 0,
            // both to find the slider and to store it in onFocusIndex.
            if (e.EventType == NList.ListEventType.FocusChange)
            {
                // The navigation sound plays only while the list itself holds focus.
                if(sliderList.HasFocus())
                {
                    AudioFeedbackUtil.PlaySoundForNavigation();
                }
                BasicSliderV slider = sliderList.GetLoadedItemView(0, e.param[3]) as BasicSliderV;
                if (slider != null)
                {
                    // The tooltip label falls back to the slider's current value only when no
                    // tooltip text is set.
                    if (string.IsNullOrEmpty(slider.TooltipText) == true)
                    {
                        slider.TooltipLabel = slider.CurrentValue.ToString();
                    }

                    if (CommonFlag.TTSOn == true)
                    {
                        playTTS(GetSliderVTextByIndex(e.param[3]) + "," + slider.CurrentValue + "," + "Slider");
                    }
                }
                // Stored even when no slider view is loaded at that index, so Up, Down and
                // SetFocus follow the latest focused band.
                onFocusIndex = e.param[3];
            }
        }

        private bool NListOnKeyEvent(object source, View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                // Up and Down change the focused band's value instead of moving through the list,
                // so they go to the slider at onFocusIndex. That slider's return value decides
                // whether the key is consumed. Other keys and key-up events return false and are
                // left to other handling.
                if (e.Key.KeyPressedName == "Down" || e.Key.KeyPressedName == "Up")
                {
                    BasicSliderV slider = sliderList.GetLoadedItemView(0, onFocusIndex) as BasicSliderV;
                    if (slider != null)
                    {
                        OQCTestUtil.OqcAutoTest("equalizer", OQCTestUtil.OQC_TEST_TYPE.OQC_OPERATION);
                        bool retVal = slider.OnKey(e.Key);

                        if (CommonFlag.TTSOn == true)
                        {
                            playTTS("" + slider.CurrentValue);
                        }

                        return retVal;
                    }
                }
            }
            return false;
        }

        private string GetSliderVTextByIndex(int index)
        {
            // With eight bands, index 0 is the Woofer and every later index shifts down by one.
            // For example, index 3 becomes 2 and reads as 500 Hz.
            if (sliderCount == 8)
            {
                if (index == 0)
                {
                    return "Woofer";
                }
                else
                {
                    index = index - 1;
                }
            }

            switch (index)
            {
                case 0: return TextResourceHelper.GetText(TextType.Hz100);

                case 1: return TextResourceHelper.GetText(TextType.Hz200);

                case 2: return TextResourceHelper.GetText(TextType.Hz500);

                case 3: return TextResourceHelper.GetText(TextType.Hz1K);

                case 4: return TextResourceHelper.GetText(TextType.Hz2K);

                case 5: return TextResourceHelper.GetText(TextType.Hz5K);

                case 6: return TextResourceHelper.GetText(TextType.Hz10K);
            }
            // Any index outside the band range, including the reset button's 8, returns an empty
            // string.
            return string.Empty;
        }

        /// <summary>
        /// Function that creates the bottomArea.
        /// </summary>
        public void CreateBottomArea()
        {
            // Bass sits on the left and Treble is right-aligned, and the two 35-unit boxes plus 6
            // units of padding fit the 93-unit row. customArea's item gap is also set to 0, so no
            // gap separates this row from the center row.
            bottomArea = new Layout(LayoutTypes.Horizontal)
            {
                UnitSize = new UnitSize(93, 12),
            };
            bottomArea.LayoutParam.Align = Aligns.Bottom;
            bottomArea.LayoutParam.Padding.Left = 6;
            bottomArea.LayoutParam.Padding.Top = 2;
            bottomArea.LayoutParam.ItemGap = 0;
            customArea.LayoutParam.ItemGap = 0;
            customArea.Add(bottomArea);

            bassText = new SettingTextBox("C_TextBoxSingleLine_01")
            {
                Text = TextResourceHelper.GetText(TextType.Bass),
                UnitSize = new UnitSize(35, 6),
                VerticalAlign = VerticalAlignment.Top,
            };
            FontUtil.SetProperty(bassText, FontUtil.FontType.MainTextBox);
            bassText.LayoutParam.ItemAlign = Aligns.Bottom;
            bassText.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToParent;

            trebleText = new SettingTextBox("C_TextBoxSingleLine_01")
            {
                Text = TextResourceHelper.GetText(TextType.Treble),
                UnitSize = new UnitSize(35, 6),
                VerticalAlign = VerticalAlignment.Top,
                HorizontalAlign = HorizontalAlignment.End,
            };
            FontUtil.SetProperty(trebleText, FontUtil.FontType.MainTextBox);
            trebleText.LayoutParam.ItemAlign = Aligns.Right;
            trebleText.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToParent;

            bottomArea.Add(bassText);
            bottomArea.Add(trebleText);

            bottomArea.UpdateLayout();
        }

        /// <summary>
        /// Speech gate with two one-shot flags, checked in this order. After a confirmed reset,
        /// isResetView swallows exactly one request and is then cleared. The first slider request
        /// after that (or at startup) is replaced by a full screen summary, and isFirstView is cleared.
        /// Every later call speaks the given text as is.
        /// </summary>
        private void playTTS(string tts)
        {
            if (isResetView == true)
            {
                isResetView = false;
                return;
            }
            // The opening summary reads sliderValue at onFocusIndex, so it expects sliderValue to
            // hold at least onFocusIndex + 1 entries. If the first speech comes from the reset
            // button, onFocusIndex is 8, which is past the seven bands, so the summary waits.
            if (isFirstView == true && onFocusIndex < sliderCount)
            {
                TTSWrapper tts2 = TTSWrapper.Instance;
                tts2.Play(
                        ((UIJson as EqualizerUIJson)?.Title ?? string.Empty)
                        + "," + GetSliderVTextByIndex(onFocusIndex)  // Hz
                        + "," + TextResourceHelper.GetText(TextType.Up)
                        + "," + TextResourceHelper.GetText(TextType.Down)
                        + "," + sliderValue[onFocusIndex]
                        + "," + "slider"
                        + "," + TextResourceHelper.GetText(TextType.Bass)
                        + "," + TextResourceHelper.GetText(TextType.Treble)
                        + "," + TextResourceHelper.GetText(TextType.Reset)
                        + "," + TextResourceHelper.GetText(TextType.Button)
                );
                isFirstView = false;
                return;
            }
            TTSWrapper.Instance.Play(tts);
        }

        /// <summary>
        /// Initialize value for the Create or Update view. 
        /// </summary>
        private void InitializeValue()
        {

            // Copies the Value of each entry in the UI data's sliderValue into a new list, or sets
            // null when UIJson is not an EqualizerUIJson. UpdateSliderList and the opening summary
            // expect at least sliderCount entries.
            sliderValue = (UIJson as EqualizerUIJson)?.sliderValue.Select(x => x.Value).ToList();
        }

        /// <summary>
        /// Updates the UI.
        /// </summary>
        public override void OnUpdate()
        {
            // Values are reloaded before being pushed, so the bridge built in CreateViews is
            // reused with fresh data.
            base.OnUpdate();

            InitializeValue();

            UpdateSliderList();
        }

        private void UpdateSliderList()
        {
            for (int i = 0; i < sliderCount; i++)
            {
                // Writes each band value into item i of group 0 of the bridge.
                equalizerBridge.UpdateItem(0, i, sliderValue[i]);
            }
        }

        /// <summary>
        /// Destroys the EqualizerView.
        /// </summary>
        public override void OnDestroy()
        {
            FSLogger.Info(nameof(OnDestroy));

            // Handlers are detached first, while the controls still exist. The null checks cover a
            // view destroyed before CreateViews ran.
            if (resetButton != null)
            {
                resetButton.KeyEvent -= ResetSliderValueKeyEvent;
                resetButton.TouchEvent -= ResetbuttonTouchEvent;
                resetButton.HoverEvent -= resetButtonHoverGained;
                resetButton.FocusGained -= resetButtonFocusGained;
            }

            if (sliderList != null)
            {
                sliderList.KeyEvent -= NListOnKeyEvent;
                sliderList.ListEvent -= OnListEvent;
            }

            if (sliderTitles != null)
            {
                // Each caption is disposed through the lambda's own parameter.
                Array.ForEach(sliderTitles, x=>
                {
                    EraseUtil.DisposeAndEraseComponent(ref x);
                });
            }

            // Children are disposed before the layouts that hold them: the captions and list
            // before their rows, the tooltip and button before the icon column, and both text
            // boxes before the bottom row.
            EraseUtil.DisposeAndEraseLayout(ref sliderTitleArea);
            EraseUtil.DisposeAndEraseComponent(ref sliderList);
            EraseUtil.DisposeAndEraseLayout(ref sliderListArea);
            EraseUtil.DisposeAndEraseLayout(ref slidersArea);
            EraseUtil.DisposeAndEraseComponent(ref tooltip);
            EraseUtil.DisposeAndEraseComponent(ref resetButton);
            EraseUtil.DisposeAndEraseLayout(ref IconArea);
            EraseUtil.DisposeAndEraseLayout(ref centerArea);
            EraseUtil.DisposeAndEraseComponent(ref bassText);
            EraseUtil.DisposeAndEraseComponent(ref trebleText);
            EraseUtil.DisposeAndEraseLayout(ref bottomArea);

            // The base cleanup runs last, after every control owned here has been released.
            base.OnDestroy();
        }

        /// <summary>
        /// Set focus to the default item.
        /// </summary>
        public override bool SetFocus(bool defaultFocus, NSTile curr = null, bool selectFocusItem = false)
        {
            // 8 means the reset button had focus last, so focus returns there. Any other value,
            // including the initial 0, sends focus to the slider list. The parameters are not
            // used, and the method always returns true.
            if (onFocusIndex == 8)
            {
                FocusManager.Instance.SetCurrentFocusView(resetButton);
            }
            else
            {
                FocusManager.Instance.SetCurrentFocusView(sliderList);
            }

            return true;
        }
    }
}
