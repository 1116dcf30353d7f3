/*
 * Builds and runs the balance settings screen: a picture, a description, a slider from -10 to 10
 * and a Reset button, stacked in customArea. The description stays a plain text box unless it
 * wraps to three or more lines; then a text area with a More button replaces it, and More swaps
 * the centre and reset areas for a scrollable full-text panel with a Close button, which
 * HideAllText reverses. Each slider change sends a SetBalanceValue data event. Reset asks for
 * confirmation in a popup, and Yes sends 0 and shows a toast. isFocusOnSliderFlag lets SetFocus
 * return to whichever control last had focus, and playTTS speaks a full summary on its first call.
 */
using System;
using System.Collections.Generic;

using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.App.Menu
{
    /// <summary>
    /// Balance 화면을 나타내는 View
    /// </summary>
    internal class BalanceView : MenuViewBase
    {
        private Layout? descriptionImageArea;
        private ImageBox? descriptionImage;
        private TextArea? descriptionTextArea;
        /// <summary>
        /// After CreateCenterArea exactly one of descriptionTextBox and descriptionTextArea is
        /// non-null, depending on how many lines the description wraps to.
        /// </summary>
        private SettingTextBox? descriptionTextBox;

        /// <summary>
        /// Created lazily by the first ShowAllText and reused through Show and Hide afterwards.
        /// </summary>
        private Layout? viewAllArea;
        private TextArea? viewAllText;

        private Layout? closeButtonArea;
        private ButtonBasicText? closeButton;

        /// <summary>
        /// Time of the last primary-button press on the Close button, compared on release to tell a
        /// tap from a long press.
        /// </summary>
        private uint PrimaryTouchDownTime;

        //central Area
        private Layout? centerArea;
        private Layout? sliderArea;
        private BasicSliderH? sliderH;
        /// <summary>
        /// Only InitializeValue writes this. Slider moves send data events but leave it unchanged
        /// until OnUpdate reloads it from UIJson.
        /// </summary>
        private int sliderValue;
        /// <summary>
        /// Starts true so the first SetFocus lands on the slider. The focus-gained handlers of the
        /// slider and the Reset button flip it.
        /// </summary>
        private bool isFocusOnSliderFlag = true;

        //reset Button Area
        private Layout? resetButtonArea;
        private ButtonBasicText? resetButton;

        private string? moveToButtonVoiceStr;

        /// <summary>
        /// True until the first playTTS call, which speaks the whole screen summary instead of its
        /// argument.
        /// </summary>
        private bool isFirstView = true;
        /// <summary>
        /// Set by the popup's Yes action; the next playTTS call then stays silent and clears it.
        /// </summary>
        private bool isResetComplete = false;

        /// <summary>
        /// BalanceView 생성자
        /// </summary>
        public BalanceView(SettingListViewModel vm) : base(vm)
        {
        }

        /// <summary>
        /// Call order matters: InitializeValue fills sliderValue before the slider reads it, and
        /// CreateCenterArea must run before CreateSliderArea, which nests the slider inside
        /// centerArea and adds centerArea to customArea.
        /// </summary>
        public override void CreateViews(object? parent)
        {
            FSLogger.InfoC("BalanceView CreateViews Start");
            base.CreateViews(parent);

            customArea.LayoutParam.ItemGap = 0;

            InitializeValue();

            CreateImageArea();
            CreateCenterArea();
            CreateSliderArea();
            CreateButtonArea();

            // With the short text box there is no More button, so the slider becomes the top
            // focusable view; otherwise CreateCenterArea already set it to the More button.
            if (descriptionTextArea == null)
            {
                TopFocusableView = sliderH;
            }

            frameLayout.UpdateLayout();
        }

        private void CreateImageArea()
        {
            descriptionImageArea = new Layout(LayoutTypes.Box) { 
                UnitSize = new UnitSize(CommonUIData.StandardPanelWidth, 20), 
                MinimumUnitSize = new UnitSize(CommonUIData.StandardPanelWidth, 20), 
            };
            descriptionImageArea.LayoutParam.Align = Aligns.HorizontalCenter;
            descriptionImageArea.LayoutParam.Padding.Bottom = 2;

            customArea.Add(descriptionImageArea);

            // ResourceUrl stays null when UIJson is not a BalanceUIJson.
            descriptionImage = new ImageBox()
            {
                UnitSize = new UnitSize(39, 18),
                ResourceUrl = (UIJson as BalanceUIJson)?.ResourceUrl
            };

            descriptionImageArea.Add(descriptionImage);
        }

        private void CreateCenterArea()
        {
            centerArea = new Layout(LayoutTypes.Box) { 
                UnitSize = new UnitSize(CommonUIData.StandardPanelWidth, 42),
                MaximumUnitSize = new UnitSize(CommonUIData.StandardPanelWidth, 42),
            };
            centerArea.LayoutParam.Align = Aligns.HorizontalCenter;
            centerArea.LayoutParam.ItemGap = 2;

            // The text box is built first so its wrapped LineCount can decide which widget shows
            // the description.
            descriptionTextBox = new SettingTextBox("C_TextBoxMultiLine_01")
            {
                UnitSizeWidth = 55,
                OverflowOption = 3,
                VerticalAlign = VerticalAlignment.Top,
                HorizontalAlign = HorizontalAlignment.Begin,
                Text = (UIJson as BalanceUIJson)?.descriptionText,
                MaximumUnitSize = new UnitSize(55, 15),
                MinimumUnitSize = new UnitSize(55, 5),
            };

            FontUtil.SetProperty(descriptionTextBox, FontUtil.FontType.DescriptionTextBox1);

            // Example: a description that wraps to four lines at width 55 is dropped here and
            // shown in a fixed 55 by 15 text area with a More button instead.
            if (descriptionTextBox.LineCount >= 3)
            {
                descriptionTextBox.Dispose();
                descriptionTextBox = null;

                descriptionTextArea = new TextArea("C_TextArea_01")
                {
                    Focusable = false,
                    UnitSize = new UnitSize(55, 15),
                    MaximumUnitSize = new UnitSize(55, 15),
                    MinimumUnitSize = new UnitSize(55, 15),
                    Text = (UIJson as BalanceUIJson)?.descriptionText,
                    ButtonIconResourceUrl = DB.PATH_ROOT + "shared/res/i_icon_function_more.svg",
                };

                // The inner text is made unfocusable so focus in this area can only reach the More
                // button.
                var textElement = descriptionTextArea.GetTextElement();
                if (textElement != null)
                {
                    textElement.Focusable = false;
                    textElement.UnitPadding = new Extents(0, 0, 0, 0);
                    FontUtil.SetProperty(textElement, FontUtil.FontType.DescriptionTextBox1);
                }

                descriptionTextArea.ButtonKeyEvent += OnMoreButtonKeyEvent;
                descriptionTextArea.ButtonExecute += OnMoreButtonExecute;

                // The More button is the first focus target and the only way into ShowAllText.
                var moreButton = descriptionTextArea.GetElement("More") as Component;
                if (moreButton != null)
                {
                    moreButton.Focusable = true;
                    TopFocusableView = moreButton;
                }

                centerArea.Add(descriptionTextArea);
            }
            else
            {
                centerArea.Add(descriptionTextBox);
            }
        }

        /// <summary>
        /// Both paths, the button's execute event and a Return key press, open the full-text view.
        /// </summary>
        private void OnMoreButtonExecute(object? sender, Component.ExecuteEventArgs e)
        {
            ShowAllText();
        }

        private void OnMoreButtonKeyEvent(object? sender, View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down && e.Key.KeyPressedName == "Return")
            {
                ShowAllText();
            }
        }

        /// <summary>
        /// Builds each part of the full-text panel on first use and only shows it on later calls.
        /// It then hides the normal content and moves focus to Close. viewAllArea and
        /// closeButtonArea are appended after the reset area, so they sit below it in customArea.
        /// </summary>
        private void ShowAllText()
        {
            if (viewAllArea == null)
            {
                viewAllArea = new Layout(LayoutTypes.Box) { UnitSize = new UnitSize(65, 42), MaximumUnitSize = new UnitSize(65, 42) };
                viewAllArea.LayoutParam.Align = Aligns.HorizontalCenter;
                customArea.Add(viewAllArea);
            } 
            else
            {
                viewAllArea.Show();
            }

            if (viewAllText == null)
            {
                viewAllText = new TextArea("C_TextArea_02")
                {
                    Focusable = false,
                    UnitSize = new UnitSize(55, 42),
                    MaximumUnitSize = new UnitSize(65, 42),
                };

                var textArea = viewAllText.GetElement("Text") as TextBox;
                if (textArea != null)
                {
                    textArea.Focusable = false;
                    textArea.UnitPadding = new Extents(0, 0, 0, 0);
                    FontUtil.SetProperty(textArea, FontUtil.FontType.DescriptionTextTile1);
                }
                viewAllArea.Add(viewAllText);

                // The full text is copied only when the panel is created; later openings reuse the
                // same text.
                viewAllText.Text = descriptionTextArea?.Text;

            }

            if (closeButtonArea == null)
            {
                closeButtonArea = new Layout() { UnitSize = new UnitSize(CommonUIData.StandardPanelWidth, 14) };

                closeButtonArea.LayoutParam.Align = Aligns.HorizontalCenter;
                closeButtonArea.LayoutParam.Padding.Top = 2;
            }
            else
            {
                closeButtonArea.Show();
            }

            if (closeButton == null)
            {
                closeButton = new ButtonBasicText("C_ButtonBasicText_01", null)
                {
                    Focusable = true,
                    UnitSize = new UnitSize(32, 7),
                    MaximumUnitSize = new UnitSize(32, 7),
                    Text = TextResourceHelper.GetText(TextType.Close)
                };
                var btnLabel = closeButton.GetElement("ButtonLabel") as TextBox;
                if (btnLabel is not null)
                {
                    FontUtil.SetProperty(btnLabel, FontUtil.FontType.BottomButtonTextTile);
                }

                closeButton.KeyEvent += OnCloseButtonKeyEvent;
                closeButton.TouchEvent += OnCloseButtonTouchEvent;

                closeButtonArea.Add(closeButton);
                // closeButtonArea joins customArea only together with the first creation of the
                // Close button, so it is never added twice.
                customArea.Add(closeButtonArea);
            }

            // Hiding centerArea removes both the description and the slider from view while the
            // full text is shown.
            centerArea?.Hide();
            resetButtonArea?.Hide();

            customArea.UpdateLayout();
            FocusManager.Instance.SetCurrentFocusView(closeButton);
        }

        /// <summary>
        /// Restores the normal layout and returns focus to the More button, the only control that
        /// opens this panel.
        /// </summary>
        private void HideAllText()
        {
            centerArea?.Show();
            resetButtonArea?.Show();

            viewAllArea?.Hide();
            closeButtonArea?.Hide();

            var moreButton = descriptionTextArea?.GetElement("More") as Component;
            if (moreButton != null)
            {
                FocusManager.Instance.SetCurrentFocusView(moreButton);
            }
        }

        /// <summary>
        /// While the full text is shown, Up scrolls it and consumes the key, and Down scrolls it
        /// but returns false, so the event is left unconsumed. Back or Return closes the panel.
        /// Nothing is handled before the text area exists.
        /// </summary>
        private bool OnCloseButtonKeyEvent(object source, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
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
        /// Closes the panel on a short primary-button tap. The press time is stored on Down and
        /// measured on Up.
        /// </summary>
        private bool OnCloseButtonTouchEvent(object source, Tizen.NUI.BaseComponents.View.TouchEventArgs e)
        {
            if (e.Touch.GetMouseButton(0) == MouseButton.Primary)
            {
                if (e.Touch.GetState(0) == PointStateType.Down)
                {
                    PrimaryTouchDownTime = e.Touch.GetTime();
                }
                else if (e.Touch.GetState(0) == PointStateType.Up)
                {
                    // Example: pressed at 1000 and released at 1200 gives 200; if that is below
                    // longPressedTime, the panel closes, otherwise the release is ignored.
                    if ((e.Touch.GetTime() - PrimaryTouchDownTime) < GUIConfig.longPressedTime)
                    {
                        HideAllText();
                        return true;
                    }
                }
            }
            return false;
        }

        private void CreateSliderArea()
        {
            sliderArea = new Layout(LayoutTypes.Box)
            {
                UnitSize = new UnitSize(57, 14),
                UnitCornerRadius = new Vector4(2f, 2f, 2f, 2f),
                ThemeBackgroundColorChip = "CC_Setting_BG_ListGroup",
            };

            sliderArea.LayoutParam.Align = Aligns.VerticalCenter;

            // Integer range from -10 to 10 in steps of 1, with 0 in the middle, the value the
            // Reset action sends.
            sliderH = new Tizen.TV.FLUX.Component.BasicSliderH("C_BasicSliderH_01")
            {
                UnitSize = new UnitSize(51, 5),
                Focusable = true,
                MinValue = -10,
                MaxValue = 10,
                TitleLeft = (UIJson as BalanceUIJson)?.leftText,
                TitleRight = (UIJson as BalanceUIJson)?.rightText,
                CurrentValue = sliderValue,
                Step = 1,
                RootLayoutItemGap = 0,
                MinusIndicatorVisibility = false,
                PlusIndicatorVisibility = false,
                TooltipPositionType = Tizen.TV.FLUX.Component.SliderPresetBase.TooltipPositionTypes.TOP,
            };

            var sliderBar = sliderH.GetElement("Slider") as Component;
            if (sliderBar != null)
            {
                // The slider is 51 units wide: 31 for the bar plus 10 each for the left and right
                // titles.
                sliderBar.UnitSize = new UnitSize(31, 5); // sliderbar
            }

            var titlePlus = sliderH.GetElement("TitlePlus") as TextBox;
            if (titlePlus != null)
            {
                titlePlus.UnitSize = new UnitSize(10, 5);
                titlePlus.HorizontalAlign = HorizontalAlignment.Center;
                FontUtil.SetProperty(titlePlus, FontUtil.FontType.BalanceSliderTitleTextBox);
            }
            var titleMinus = sliderH.GetElement("TitleMinus") as TextBox;
            if (titleMinus != null)
            {
                titleMinus.UnitSize = new UnitSize(10, 5);
                titleMinus.HorizontalAlign= HorizontalAlignment.Center;
                FontUtil.SetProperty(titleMinus, FontUtil.FontType.BalanceSliderTitleTextBox);
            }

            sliderH.ThemeColor["CurrentBarColorInternal"].ColorChip = "CC_Point3100";

            // The tooltip always shows the number as text, refreshed again on value changes and
            // OnUpdate.
            sliderH.TooltipLabel = sliderH.CurrentValue.ToString();
            if (sliderH.Tooltip != null)
            {
                sliderH.Tooltip.MinimumUnitSize.Width = 15;
                sliderH.Tooltip.MaximumUnitSize.Width = 15;
            }
            sliderH.FocusGained += SliderFocusGained;
            sliderH.ValueChangedEvent += OnSliderHValueChangedEvent;

            // The slider and the Reset button share this hover handler so hovering one clears the
            // focus look of the other.
            sliderH.HoverEvent += killOtherFocusHoverGained;
            sliderH.KeyEvent += sliderKeyEvent;


            sliderArea.Add(sliderH);
            // centerArea enters customArea here, after the image area and before the reset area
            // added by CreateButtonArea.
            centerArea?.Add(sliderArea);

            customArea.Add(centerArea);
            centerArea?.UpdateLayout();
        }

        /// <summary>
        /// On a Left or Right press, reads the slider's CurrentValue and speaks it, and reports the
        /// event as handled. Other keys and key releases are left unhandled.
        /// </summary>
        private bool sliderKeyEvent(object send, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                if(e.Key.KeyPressedName == "Left" || e.Key.KeyPressedName == "Right")
                {
                    BasicSliderH? slider = send as BasicSliderH;
                    if(slider != null)
                    {
                        playTTS((slider.CurrentValue.ToString()));
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// When a hover starts on either control, the other drops its focus state, so only one
        /// control ever looks focused. Only the hover start is reported as handled.
        /// </summary>
        private bool killOtherFocusHoverGained(object sender, Tizen.NUI.BaseComponents.View.HoverEventArgs e)
        {
            if ((e.Hover.GetState(0)) == PointStateType.Started)
            {
                if (sender is BasicSliderH)
                {
                    resetButton?.OnFocusLost();
                }
                else if (sender is ButtonBasicText)
                {
                    sliderH?.OnFocusLost();
                }
                return true;
            }
            return false;
        }

        private void SliderFocusGained(object? sender, EventArgs e)
        {

            isFocusOnSliderFlag = true;
            // Speaks the cached sliderValue, not the slider's live CurrentValue.
            playTTS("Slider," + sliderValue);
        }

        private void CreateButtonArea()
        {
            resetButtonArea = new Layout(LayoutTypes.Box) { UnitSize = new UnitSize(CommonUIData.StandardPanelWidth, 13) };
            resetButtonArea.LayoutParam.Align = Aligns.HorizontalCenter;
            resetButtonArea.LayoutParam.Padding.Top = 2;

            customArea.Add(resetButtonArea);

            resetButton = new ButtonBasicText("C_ButtonBasicText_01", null)
            {
                UnitSize = new UnitSize(32, 7),
                MaximumUnitSize = new UnitSize(32, 7),
                Text = Singleton<DataProvider>.GetInstance().GetTranslationStr("SID_RESET"),
            };
            var btnLabel = resetButton.GetElement("ButtonLabel") as TextBox;
            if (btnLabel is not null)
            {
                FontUtil.SetProperty(btnLabel, FontUtil.FontType.BottomButtonTextTile);
            }

            resetButton.HoverEvent += killOtherFocusHoverGained;
            // Focus on the button records that the slider no longer holds focus and speaks the
            // button announcement.
            resetButton.FocusGained += RestButtonFocusGained;
            resetButton.KeyEvent += BasicTextKeyEvent;
            resetButton.TouchEvent += BasicTextTouchEvent;
            resetButtonArea.Add(resetButton);
        }

        private void RestButtonFocusGained(object? sender, EventArgs e)
        {
            isFocusOnSliderFlag = false;
            playTTS("" + moveToButtonVoiceStr);
        }

        /// <summary>
        /// Any touch release opens the confirmation popup; unlike the Close button, press length is
        /// not checked.
        /// </summary>
        private bool BasicTextTouchEvent(object source, Tizen.NUI.BaseComponents.View.TouchEventArgs e)
        {
            if (PointStateType.Up == e.Touch.GetState(0))
            {
                CreatePopup();
                return true;
            }
            return false;
        }

        private bool BasicTextKeyEvent(object source, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            if (e.Key.KeyPressedName == "Return" && e.Key.State == Key.StateType.Down)
            {
                CreatePopup();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Three cases in order: right after a confirmed reset the call is swallowed once, the
        /// first call speaks the full summary, and later calls speak tts as given.
        /// </summary>
        private void playTTS(String tts)
        {
            if (isResetComplete)
            {
                isResetComplete = false;
                return;
            }

            if (isFirstView)
            {
                // Title, description, both slider titles, the Reset announcement and the current
                // value are joined with commas into one utterance, and tts is ignored.
                TTSWrapper.Instance.Play(
                    (UIJson as BalanceUIJson)?.Title + "," +
                        (UIJson as BalanceUIJson)?.descriptionText + "," +
                        (UIJson as BalanceUIJson)?.leftText + "," +
                        (UIJson as BalanceUIJson)?.rightText + "," +
                        moveToButtonVoiceStr + "," +
                        "slider," + sliderValue);

                isFirstView = false;
            }
            else
            {
                TTSWrapper.Instance.Play(tts);
            }

        }

        /// <summary>
        /// Shows a Yes/No confirmation popup. Only Yes changes anything; No gets no action here.
        /// </summary>
        private void CreatePopup()
        {
            List<Button> buttons = new()
                {
                    Buttons.YesButton(
                        () =>
                        {
                            // Set before the events are sent, so whichever focus handler calls
                            // playTTS next is silenced once.
                            isResetComplete = true;
                            // Resetting sends a balance of 0, the middle of the slider range.
                            Singleton<DataEventHandler>.GetInstance().SendDataEvent(DataEvent.SetBalanceValue, 0);

                            Singleton<ViewEventHandler>.GetInstance()
                                .SendViewEvent(ViewEvent.ClosePopup, true);

                            // After the confirmation popup closes, a toast with the reset-complete
                            // text from UIJson is shown, with 3000u passed to the toast settings.
                            PopupAttributes popupAttributes = PopupGUIUtil.GetMenuCommonToastPopupAttributes(
                                (UIJson as BalanceUIJson)?.resetCompletePopupContent,
                                3000u);

                            Singleton<ViewEventHandler>.GetInstance().SendViewEvent(
                             ViewEvent.ShowPopup,
                                popupAttributes);
                        }),
                    Buttons.NoButton()
                };

            var attributes = PopupGUIUtil.GetMenuCommonSmallBottomPopupAttributes(
                TextResourceHelper.GetText(MessageType.ResetVolumeBalance),
                buttons);

            Singleton<ViewEventHandler>.GetInstance().SendViewEvent(
                ViewEvent.ShowPopup,
                attributes);
        }

        private void InitializeValue()
        {
            // Falls back to 0 when UIJson is not a BalanceUIJson or holds no value.
            sliderValue = (UIJson as BalanceUIJson)?.sliderValue ?? 0;
            // The Reset button's spoken announcement is the translated Reset label, then a comma,
            // then the Button word.
            moveToButtonVoiceStr = Singleton<DataProvider>.GetInstance().GetTranslationStr("SID_RESET") + "," + TextResourceHelper.GetText(TextType.Button);
        }

        /// <summary>
        /// Reloads values from UIJson and pushes them into the slider. CreateViews must already
        /// have run, because sliderH is used without a null check.
        /// </summary>
        public override void OnUpdate()
        {
            base.OnUpdate();
            InitializeValue();

            sliderH.CurrentValue = sliderValue;
            sliderH.TooltipLabel = sliderH.CurrentValue.ToString();
        }

        /// <summary>
        /// Ignores its arguments and always reports success, choosing the slider or the Reset
        /// button from isFocusOnSliderFlag.
        /// </summary>
        public override bool SetFocus(bool defaultFocus, NSTile? curr, bool selectFocusItem)
        {
            if (isFocusOnSliderFlag)
            {
                FocusManager.Instance.SetCurrentFocusView(sliderH);
            }
            else
            {
                FocusManager.Instance.SetCurrentFocusView(resetButton);
            }
            return true;
        }

        /// <summary>
        /// Detaches every handler first, then disposes the child components before their containing
        /// layouts, and calls base.OnDestroy last.
        /// </summary>
        public override void OnDestroy()
        {
            if(sliderH != null)
            {
                sliderH.FocusGained -= SliderFocusGained;
                sliderH.ValueChangedEvent -= OnSliderHValueChangedEvent;

                sliderH.HoverEvent -= killOtherFocusHoverGained;
                sliderH.KeyEvent -= sliderKeyEvent;
            }

            if (closeButton != null)
            {
                closeButton.KeyEvent -= OnCloseButtonKeyEvent;
                closeButton.TouchEvent -= OnCloseButtonTouchEvent;
            }

            if (resetButton != null)
            {
                resetButton.HoverEvent -= killOtherFocusHoverGained;
                resetButton.FocusGained -= RestButtonFocusGained;
                resetButton.KeyEvent -= BasicTextKeyEvent;
                resetButton.TouchEvent -= BasicTextTouchEvent;
            }

            if (descriptionTextArea != null)
            {
                descriptionTextArea.ButtonKeyEvent -= OnMoreButtonKeyEvent;
                descriptionTextArea.ButtonExecute -= OnMoreButtonExecute;
            }

            EraseUtil.DisposeAndEraseComponent(ref resetButton);
            EraseUtil.DisposeAndEraseComponent(ref viewAllText);
            EraseUtil.DisposeAndEraseComponent(ref closeButton);

            EraseUtil.DisposeAndEraseComponent(ref descriptionTextBox);

            EraseUtil.DisposeAndEraseLayout(ref resetButtonArea);
            EraseUtil.DisposeAndEraseLayout(ref closeButtonArea);
            EraseUtil.DisposeAndEraseLayout(ref viewAllArea);

            EraseUtil.DisposeAndEraseComponent(ref sliderH);
            EraseUtil.DisposeAndEraseLayout(ref sliderArea);

            EraseUtil.DisposeAndEraseComponent(ref descriptionImage);
            EraseUtil.DisposeAndEraseLayout(ref descriptionImageArea);
            EraseUtil.DisposeAndEraseLayout(ref centerArea);
            EraseUtil.DisposeAndEraseComponent(ref descriptionTextArea);

            base.OnDestroy();
        }

        /// <summary>
        /// Keeps the tooltip in step with the slider and sends each new value to the data handler.
        /// sliderValue is not updated here.
        /// </summary>
        private void OnSliderHValueChangedEvent(object? sender, BasicSliderH.ValueChangedArgs e)
        {
            if (sliderH != null)
            {
                sliderH.TooltipLabel = e.CurrentValue.ToString();
            }

            Singleton<DataEventHandler>.GetInstance().SendDataEvent(DataEvent.SetBalanceValue, e.CurrentValue);
        }
    }

}
