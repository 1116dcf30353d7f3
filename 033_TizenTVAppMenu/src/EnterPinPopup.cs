/*
 * Shows a bottom popup that asks for a PIN of 4 digits, or 6 in LFD mode, and runs a handler from
 * the popup attributes once a valid PIN is entered. Show builds the popup, then a custom area
 * inside it, then a Pin1Line inside that area, so the order of those calls matters. When the last
 * digit arrives, a short timer defers the check. A wrong PIN clears the digits and, on the first
 * failure only, replaces the message. Back and Home are swallowed until a vconf key reports the
 * number pad is shown; after that they close the popup. Hide detaches the handlers and disposes
 * the PIN line and the custom area.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.System;

namespace Tizen.TV.App.Menu
{
    internal class EnterPinPopup : SettingBottomPopupBase
    {
        /// <summary>
        /// Digit count, recomputed in CreatePinArea from LFD mode and compared with the input index
        /// to detect the last digit.
        /// </summary>
        private int pinNum = 4;

        private Layout customLayout;
        private Pin1Line pinLine;

        /// <summary>
        /// Becomes true once the number-pad vconf key reads 1. Until then, Back and Home are
        /// consumed without closing the popup.
        /// </summary>
        private bool focusNumberPadCreated = false;
        /// <summary>
        /// Makes the incorrect-PIN message get set only on the first failed attempt, until Hide
        /// clears the flag.
        /// </summary>
        private bool retryFlag = false;
        /// <summary>
        /// Pending one-shot check scheduled after the last digit; it is null when no check is
        /// pending.
        /// </summary>
        private Timer delayCheckTimer;
        public override void Show()
        {
            FSLogger.InfoC("EnterPinPopup Show");
            base.Show();
            FSLogger.InfoC($"CurrentView {CurrentState.CurrentView}");
            CreatePopup();
            CreateCustomArea();
            // Watches the number-pad key; OnVconfChange stops watching once the key reads 1.
            Vconf.NotifyKeyChanged("memory/function-osd/number_pad_show", OnVconfChange, (global::System.IntPtr)1);
            CreatePinArea();
            FocusManager.Instance.SetCurrentFocusView(pinLine);
            // Number keys stay grabbed while the popup is up and are released in Hide.
            CurrentState.GrabKey(GrabKeyTypes.Number);
        }
        private void OnVconfChange(global::System.IntPtr node, global::System.IntPtr userData)
        {
            try
            {
                // A read failure is caught and logged, leaving the flag and the subscription
                // unchanged.
                Vconf.GetInt("memory/function-osd/number_pad_show", out int value);
                if (value == 1)
                {
                    focusNumberPadCreated = true;
                    Vconf.IgnoreKeyChanged("memory/function-osd/number_pad_show", OnVconfChange);
                }
                FSLogger.InfoC($"Vconf.GetInt Quadrate {value}");
            }
            catch(global::System.Exception ex)
            {
                FSLogger.ErrorC(ex.Message);
            }
        }
        public override void Hide()
        {
            FSLogger.InfoC("EnterPinPopup Hide");
            // Undoes Show: it releases the number keys and detaches the handlers before the pin
            // line and custom area are disposed. It also cancels any pending check and clears both
            // flags, so a later Show starts from the initial state.
            CurrentState.UnGrabKey(GrabKeyTypes.Number);

            focusNumberPadCreated = false;
            popup.KeyEvent -= Popup_KeyEvent;
            popup.ButtonEvent -= Popup_ButtonEvent;
            pinLine.PinInputEvent -= PinLine_PinInputEvent;
            StopDelayTimer();
            retryFlag = false;
            EraseUtil.DisposeAndEraseComponent(ref pinLine);
            EraseUtil.DisposeAndEraseLayout(ref customLayout);
            base.Hide();
        }
        public void CreatePopup()
        {
            // The popup is built only when none exists, with button texts and the button handler
            // taken from attributes. The layout refresh below runs on every call.
            if (popup == null)
            {
                popup = new SettingPopupBottom("P_PopupSmallBottom_01")
                {
                    Focusable = false
                };
                ((PopupBase)popup).ThemeCustomAreaColorChip = "CC_BG200";
                ((PopupBase)popup).ButtonCount = attributes.ListButtons.Count;
                ((PopupToastBase)popup).MessageText = attributes.Contents;

                popup.BackgroundTransparencyEnabled = attributes.fullScreenPopup;

                for (int i = 0; i < attributes.ListButtons.Count; i++)
                {
                    ((PopupBase)popup).SetButtonText(i, attributes.ListButtons[i].Text);
                }

                popup.KeyEvent += Popup_KeyEvent;
                ((PopupBase)popup).ButtonEvent += Popup_ButtonEvent;
                Layout layout = ((Component)popup).GetElement("RootLayout") as Layout;
                if (layout != null)
                {
                    FSLogger.InfoC("popup RootLayout");
                    layout.UnitSizeWidth = attributes.Width;
                    // Height is 45 units, clamped between 39 and 50, while the width follows
                    // attributes.Width.
                    layout.UnitSizeHeight = 45;
                    layout.MinimumUnitSize = new UnitSize(attributes.Width, 39);
                    layout.MaximumUnitSize = new UnitSize(attributes.Width, 50);
                }
                popupLayout.Add(popup);
                widgetLayout.UpdateLayout();
            }
            ((ComponentBase)popup).UpdateLayout();
            ((ComponentBase)popupLayout).UpdateLayout();
        }
        private bool Popup_KeyEvent(object source, View.KeyEventArgs e)
        {
            if (e.Key == null)
            {
                FSLogger.ErrorC("key is null ");
                return false;
            }

            // Only key presses while the pin line exists are handled; key releases fall through.
            if (e.Key.State == Key.StateType.Down && pinLine != null)
            {
                if (e.Key.KeyPressedName == "XF86Back" || e.Key.KeyPressedName == "XF86Home")
                {
                    if (focusNumberPadCreated)
                    {
                        Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ClosePopup);
                    }
                    // Back and Home are consumed even when nothing closes, so they don't reach
                    // other handlers before the pad is shown.
                    return true;
                }
                else
                {
                    // Any other pressed key restarts the auto-hide timeout and is left unhandled.
                    ResetTimeout();
                }
            }

            return false;
        }

        private void Popup_ButtonEvent(object sender, PopupBase.ButtonEventArgs e)
        {
            if (e.EventType == PopupBase.EventTypes.ButtonSelect)
            {
                // ButtonIndex indexes attributes.ListButtons, in the same order the texts were set
                // in CreatePopup.
                attributes.ListButtons[e.ButtonIndex].OnClicked();
            }
        }
        private void CreateCustomArea()
        {
            if (customLayout == null)
            {
                // The area is 10 units narrower than the popup and 7 units high; the pin line
                // reuses the same size.
                customLayout = new Layout(LayoutTypes.Default)
                {
                    UnitSize = new UnitSize(attributes.Width - 10, 7)
                };

                ((PopupBase)popup).CustomHeight = 11;
                ((PopupBase)popup).AddToCustom(customLayout);
            }
        }
        private void CreatePinArea()
        {
            if (pinLine == null)
            {
                FSLogger.Info("Create Pin1Line");
                // Uses 6 digits in LFD mode, else 4. GetPinBoxText reads the same flag to decide
                // how many pins to join.
                pinNum = CommonFlag.LFDModeFlag ? 6 : 4;
                pinLine = new Pin1Line((uint)pinNum)
                {
                    Focusable = true,
                    UnitSize = new UnitSize(attributes.Width - 10, 7)
                };
                customLayout.Add(pinLine);

                pinLine.PinInputEvent += PinLine_PinInputEvent;

                pinLine.UpdateLayout();
            }
        }
        private void PinLine_PinInputEvent(object sender, int inputIndex)
        {
            FSLogger.InfoC($"inputIndex {inputIndex}");

            // An inputIndex equal to pinNum means the final digit was entered, for example the 4th
            // of 4; earlier indexes do nothing.
            if (inputIndex == pinNum)
            {
                CreateDelayTimer();
            }
        }
        private void CreateDelayTimer()
        {
            // Any pending check is cancelled first, so at most one timer exists.
            StopDelayTimer();

            if (delayCheckTimer == null)
            {
                // A 10 ms delay makes the check run on a later tick rather than inside the input
                // event.
                delayCheckTimer = new Timer(10);
                delayCheckTimer.Tick += DelayTimerTick;
                delayCheckTimer.Start();
            }
        }
        private void StopDelayTimer()
        {
            if (delayCheckTimer != null)
            {
                delayCheckTimer.Stop();
                delayCheckTimer.Tick -= DelayTimerTick;
                delayCheckTimer.Dispose();
                delayCheckTimer = null;
            }
        }

        private bool DelayTimerTick(object source, Timer.TickEventArgs e)
        {
            FSLogger.InfoC("DelayTimerTick");
            int[] pins = pinLine.GetInputtedPins();
            CheckPin(pins);
            // Returning false stops the timer after this single tick.
            return false;
        }

        private void CheckPin(int[] pins)
        {
            FSLogger.InfoC("CheckPin");

            string text = "";
            GetPinBoxText(pins, ref text);

            // A valid PIN runs the ShowItemSublist handler if one is registered, otherwise
            // DoSelectAction; if neither is registered, nothing happens.
            if(CommonUtil.CheckPinValid(text))
            {
                if (attributes.ListHandlers.ContainsKey(PopupHandlerType.ShowItemSublist))
                {
                    attributes.ListHandlers[PopupHandlerType.ShowItemSublist]();
                }
                else if (attributes.ListHandlers.ContainsKey(PopupHandlerType.DoSelectAction))
                {
                    attributes.ListHandlers[PopupHandlerType.DoSelectAction]();
                }
            }
            else
            {
                FSLogger.InfoC($"retryFlag : {retryFlag}");

                if (!retryFlag)
                {
                    retryFlag = true;

                    ((PopupToastBase)popup).MessageText = TextResourceHelper.GetText("TV_SID_NAGSAM_PIN_ENTERED_INCORRECT_TRY_AGAIN_KR_PRINCIPLE");
                    ((ComponentBase)popup).UpdateLayout();
                }
                // The digits are cleared after every wrong entry, so the whole PIN must be typed
                // again.
                pinLine.ResetPins();
            }
        }
        
        
        /// <summary>
        /// Joins the digits in order; for example, {1,2,3,4} gives "1234". The array must hold at
        /// least 4 entries, or 6 in LFD mode.
        /// </summary>
        private void GetPinBoxText(int[] pins, ref string pinText)
        {
            if (!CommonFlag.LFDModeFlag)
            {
                pinText = pins[0].ToString() + pins[1].ToString() + pins[2].ToString() + pins[3].ToString();
            }
            else
            {
                pinText = pins[0].ToString() + pins[1].ToString() + pins[2].ToString()
                        + pins[3].ToString() + pins[4].ToString() + pins[5].ToString();
            }
            FSLogger.Info("pinText length " + pinText.Length);
        }
    }
}
