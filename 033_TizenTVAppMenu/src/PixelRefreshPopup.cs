/*
 * Shows a bottom settings popup with a message and two text buttons whose labels and actions come
 * from attributes.ListButtons[0] and [1]. Show runs the base Show and then builds the popup,
 * message and buttons. Hide detaches the button handlers and disposes the components before the
 * base Hide. Each button runs its entry's Handler on a Return key press or a short primary touch,
 * while Back or Home sends ClosePopup. Both touch handlers share PrimaryTouchDownTime.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.App.Menu
{
    internal class PixelRefreshPopup : SettingBottomPopupBase
    {
        private TextArea? messageArea;
        private ButtonBasicText? buttonStartNow;
        private ButtonBasicText? buttonStartAfterOff;
        /// <summary>
        /// Written on every primary Down by either button's touch handler, so an Up on one button
        /// is timed against the latest Down on either button.
        /// </summary>
        private uint PrimaryTouchDownTime;

        /// <summary>
        /// The base Show runs before CreatePopup, so the popup is built only after the base class
        /// has done its part.
        /// </summary>
        public override void Show()
        {
            FSLogger.InfoC("PopupSmallBottom Show");
            base.Show();
            CreatePopup();
        }

        /// <summary>
        /// Each field is null-checked, so Hide is harmless before CreatePopup has run. Handlers are
        /// removed before disposal so the disposed buttons no longer hold delegates into this
        /// popup. The fields are passed by ref so the helper receives the fields themselves.
        /// </summary>
        public override void Hide()
        {
            FSLogger.Debug("PopupSmallBottom Hide");
            if (messageArea != null)
            {
                EraseUtil.DisposeAndEraseComponent(ref messageArea);
            }
            if (buttonStartNow != null)
            {
                buttonStartNow.KeyEvent -= buttonStartNow_KeyEvent;
                buttonStartNow.TouchEvent -= buttonStartNow_TouchEvent;
                EraseUtil.DisposeAndEraseComponent(ref buttonStartNow);
            }
            if (buttonStartAfterOff != null)
            {
                buttonStartAfterOff.KeyEvent -= buttonStartAfterOff_KeyEvent;
                buttonStartAfterOff.TouchEvent -= buttonStartAfterOff_TouchEvent;
                EraseUtil.DisposeAndEraseComponent(ref buttonStartAfterOff);
            }
            base.Hide();
        }

        /// <summary>
        /// An existing popup is reused, but the message area and buttons are created again on every
        /// call, so Hide must run between calls.
        /// </summary>
        public void CreatePopup()
        {
            if (popup == null)
            {
                popup = new SettingPopupBottom("P_PopupSmallBottom_01")
                {
                    Focusable = false,
                    UnitSizeWidth = attributes.Width,
                    ThemeCustomAreaColorChip = "CC_BG200",
                    MessageText = attributes.Contents
                };
            }

            // Centers the Custom element's contents, which hold the buttons and any long-message
            // text area.
            Layout? popupCustom = popup.GetElement("Custom") as Layout;
            if (popupCustom != null)
            {
                popupCustom.LayoutParam.Align = Aligns.LineCenter;
                popupCustom.UpdateLayout();
            }
            popup.UpdateLayout();
            popupLayout.Add(popup);
            popupLayout.UpdateLayout();

            CreateMessage();
            CreateButtons();
            // The start-now button gets the initial focus, so a Return press right after opening
            // runs ListButtons[0].Handler.
            FocusManager.Instance.SetCurrentFocusView(buttonStartNow);
        }

        private void CreateMessage()
        {
            TextBox? textBox = popup.GetElement("Message") as TextBox;
            if (textBox != null)
            {
                FSLogger.InfoC("popup message");
                // The message is 12 units narrower than the popup and between 10 and 40 units
                // tall. For example, a width of 100 gives an 88-unit box. LineCount is read only
                // after the width and point size are set.
                textBox.UnitSizeWidth = attributes.Width - 12;
                textBox.MinimumUnitSize = new UnitSize(attributes.Width - 12, 10);
                textBox.MaximumUnitSize = new UnitSize(attributes.Width - 12, 40);
                textBox.PointSize = 24;
                FSLogger.InfoC($"lineCount:{textBox.LineCount}");
                // A message longer than eight lines replaces the plain text box with a text area
                // 40 units tall. The Custom height is raised to 54 to make room for it.
                if (textBox.LineCount > 8)
                {
                    textBox.Hide();
                    messageArea = new TextArea("C_TextArea_02")
                    {
                        Focusable = false,
                        UnitSize = new UnitSize(attributes.Width - 12, 40),
                        Text = attributes.Contents,
                    };
                    TextBox? messageText = messageArea.GetTextElement();
                    if (messageText != null)
                    {
                        messageText.PointSize = 24;
                    }
                    popup.CustomHeight = 54;
                    popup.AddToCustom(messageArea);
                    popup.UpdateLayout();
                }
            }
        }

        private void CreateButtons()
        {
            // Indexes ListButtons[0] and [1], so attributes must hold at least two buttons or this
            // throws. Both buttons are 42 by 7 units with 24-point labels.
            buttonStartNow = new ButtonBasicText("C_ButtonBasicText_01")
            {
                Text = attributes.ListButtons[0].Text,
                UnitSize = new UnitSize(42, 7),
                Focusable = true
            };
            TextBox? buttonStartNowText = buttonStartNow.GetElement("ButtonLabel") as TextBox;
            if (buttonStartNowText != null)
            {
                buttonStartNowText.PointSize = 24;
            }
            buttonStartNow.KeyEvent += buttonStartNow_KeyEvent;
            buttonStartNow.TouchEvent += buttonStartNow_TouchEvent;
            popup.AddToCustom(buttonStartNow);

            buttonStartAfterOff = new ButtonBasicText("C_ButtonBasicText_01")
            {
                Text = attributes.ListButtons[1].Text,
                UnitSize = new UnitSize(42, 7),
                Focusable = true
            };
            TextBox? buttonStartAfterOffText = buttonStartAfterOff.GetElement("ButtonLabel") as TextBox;
            if (buttonStartAfterOffText != null)
            {
                buttonStartAfterOffText.PointSize = 24;
            }
            buttonStartAfterOff.KeyEvent += buttonStartAfterOff_KeyEvent;
            buttonStartAfterOff.TouchEvent += buttonStartAfterOff_TouchEvent;
            popup.AddToCustom(buttonStartAfterOff);

            popup.UpdateLayout();
        }

        /// <summary>
        /// Acts only on key-down. A null Key returns false. Back or Home closes the popup and
        /// consumes the key. Return runs the first button's handler but still returns false, so the
        /// event is not marked as handled. Any other key only calls ResetTimeout with 60000.
        /// </summary>
        private bool buttonStartNow_KeyEvent(object? source, View.KeyEventArgs e)
        {
            if (e.Key == null)
            {
                FSLogger.ErrorC("key is null ");
                return false;
            }

            if (e.Key.State == Key.StateType.Down)
            {
                if (e.Key.KeyPressedName == "XF86Back" || e.Key.KeyPressedName == "XF86Home")
                {
                    Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ClosePopup);
                    return true;
                }
                else if (e.Key.KeyPressedName == "Return")
                {
                    FSLogger.InfoC("KeyPressedName:" + e.Key.KeyPressedName);
                    attributes.ListButtons[0].Handler();
                }
                else
                {
                    ResetTimeout(60000);
                }
            }
            return false;
        }

        /// <summary>
        /// A primary Down stores its time. A matching Up runs the first button's handler and
        /// consumes the event if the gap is under GUIConfig.longPressedTime. For example, a Down at
        /// 1000, an Up at 1300 and a limit of 500 give 300, which triggers the handler. A longer
        /// hold does nothing.
        /// </summary>
        private bool buttonStartNow_TouchEvent(object? source, View.TouchEventArgs e)
        {
            if (e.Touch.GetMouseButton(0) == MouseButton.Primary)
            {
                if (e.Touch.GetState(0) == PointStateType.Down)
                {
                    PrimaryTouchDownTime = e.Touch.GetTime();
                }
                else if (e.Touch.GetState(0) == PointStateType.Up
                    && e.Touch.GetTime() - PrimaryTouchDownTime < GUIConfig.longPressedTime)
                {
                    attributes.ListButtons[0].Handler();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Same key logic as the start-now button, but Return runs ListButtons[1].Handler.
        /// </summary>
        private bool buttonStartAfterOff_KeyEvent(object? source, View.KeyEventArgs e)
        {
            if (e.Key == null)
            {
                FSLogger.ErrorC("key is null ");
                return false;
            }

            if (e.Key.State == Key.StateType.Down)
            {
                if (e.Key.KeyPressedName == "XF86Back" || e.Key.KeyPressedName == "XF86Home")
                {
                    Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ClosePopup);
                    return true;
                }
                else if (e.Key.KeyPressedName == "Return")
                {
                    FSLogger.InfoC("KeyPressedName:" + e.Key.KeyPressedName);
                    attributes.ListButtons[1].Handler();
                }
                else
                {
                    ResetTimeout(60000);
                }
            }
            return false;
        }

        /// <summary>
        /// Same short-tap test as the start-now button, but it runs ListButtons[1].Handler.
        /// </summary>
        private bool buttonStartAfterOff_TouchEvent(object? source, View.TouchEventArgs e)
        {
            if (e.Touch.GetMouseButton(0) == MouseButton.Primary)
            {
                if (e.Touch.GetState(0) == PointStateType.Down)
                {
                    PrimaryTouchDownTime = e.Touch.GetTime();
                }
                else if (e.Touch.GetState(0) == PointStateType.Up
                    && e.Touch.GetTime() - PrimaryTouchDownTime < GUIConfig.longPressedTime)
                {
                    attributes.ListButtons[1].Handler();
                    return true;
                }
            }
            return false;
        }
    }
}
