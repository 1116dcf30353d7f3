/*
 * Collects a new PIN twice in a Pin2Line and saves it when both entries match. Show builds the
 * popup, a hidden message text box and the PIN area, listens to the number_pad_show vconf key,
 * focuses the PIN line and grabs number keys. When the first PIN is complete, CheckValidPin may
 * reject it by country. When both are complete, a one-shot 10 ms timer runs CheckChangePinResult,
 * which stores the PIN, optionally backs it up through BNR and calls the completion handler, or
 * otherwise shows a mismatch message and clears the entry. Hide undoes Show: it releases the keys,
 * detaches handlers, disposes the PIN line and text box, and clears the flags.
 */
using System;
using System.Runtime.CompilerServices;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using UnitSize = Tizen.TV.FLUX.UnitSize;
using Tizen.TV.System;
using Tizen.TV.System.Information;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Service.Bnr;
using Tizen.TV.Application.Utility;

namespace Tizen.TV.App.Menu
{
    internal class ChangePinPopup : SettingBottomPopupBase
    {
        /// <summary>
        /// Number of digits in one PIN; CreatePinArea sets it to 6 in LFD mode and to 4 otherwise,
        /// and PinLine_PinInputEvent compares input counts against it and twice it.
        /// </summary>
        private int pinNum = 4;
        private Pin2Line pinLine;
        private TextBox tb;

        /// <summary>
        /// Record which error message the text box currently shows; setting one clears the other,
        /// so switching messages rebuilds the layout, while a repeat of the same error only clears
        /// the pins.
        /// </summary>
        private bool retryFlag = false;
        private bool invalidFlag = false;

        /// <summary>
        /// Stays false until the vconf key reports 1; while it is false, Back and Home are consumed
        /// without closing the popup.
        /// </summary>
        private bool focusNumberPadCreated = false;

        /// <summary>
        /// Non-null only while a deferred result check is pending; CreateDelayTimer and
        /// StopDelayTimer manage it.
        /// </summary>
        private Timer delayCheckTimer;

        public override void Show()
        {
            FSLogger.InfoC("ChangePinPopup Show");
            base.Show();

            // The popup must exist before CreateRetryTitle and CreatePinArea, because both add
            // their views to its custom area.
            CreatePopup();
            CreateRetryTitle();

            // Register OSD event
            Vconf.NotifyKeyChanged("memory/function-osd/number_pad_show", OnVconfChange, IntPtr.Zero);
            CreatePinArea();

            //Focus setting
            FocusManager.Instance.SetCurrentFocusView(pinLine);

            //Shortcut Grabkey setting
            CurrentState.GrabKey(GrabKeyTypes.Number);
        }

        /// <summary>
        /// Reads the key on each change. Once the value is 1, it sets the flag and stops listening,
        /// so later changes cannot clear it; only Hide resets it. Read failures are logged and
        /// swallowed.
        /// </summary>
        private void OnVconfChange(IntPtr node, IntPtr userData)
        {
            try
            {
                int number_pad_show;
                Vconf.GetInt("memory/function-osd/number_pad_show", out number_pad_show);

                //Wait to ignore OSD event until the HTML create number pad view.
                if (number_pad_show == 1)
                {
                    focusNumberPadCreated = true;
                    Vconf.IgnoreKeyChanged("memory/function-osd/number_pad_show", OnVconfChange);
                }
                FSLogger.InfoC("Vconf.GetInt Quadrate " + number_pad_show);
            }
            catch (Exception e)
            {
                FSLogger.ErrorC(e.Message);
            }
        }

        public override void Hide()
        {
            FSLogger.InfoC("ChangePinPopup Hide");
            //Disable Shortcut Grabkey
            CurrentState.UnGrabKey(GrabKeyTypes.Number);
            // Cleared so that the next Show again blocks Back and Home until the number pad
            // reports itself.
            focusNumberPadCreated = false;

            popup.KeyEvent -= Popup_KeyEvent;
            popup.ButtonEvent -= Popup_ButtonEvent;

            // Detached before disposal so that the disposed Pin2Line no longer calls back into
            // this popup.
            pinLine.PinInputEvent -= PinLine_PinInputEvent;

            EraseUtil.DisposeAndEraseComponent(ref pinLine);
            EraseUtil.DisposeAndEraseComponent(ref tb);

            base.Hide();

            // Cleared after base.Hide so that the next Show starts with no error message state.
            retryFlag = false;
            invalidFlag = false;

            return;
        }

        /// <summary>
        /// Builds the popup once, with a custom area height of 30; the error paths later raise it
        /// to 45 so the message fits. The root layout height is bounded between 30 and 100 at the
        /// standard panel width.
        /// </summary>
        public void CreatePopup()
        {
            if (popup == null)
            {
                popup = new SettingPopupBottom("P_PopupBasicBottom_02")
                {
                    Focusable = false,
                    ThemeCustomAreaColorChip = "CC_BG200",
                    ButtonCount = attributes.ListButtons.Count,
                    CustomHeight = 30,
                };
                for (int i = 0; i < attributes.ListButtons.Count; i++)
                {
                    popup.SetButtonText(i, attributes.ListButtons[i].Text);
                }
                popup.KeyEvent += Popup_KeyEvent;
                popup.ButtonEvent += Popup_ButtonEvent;
                var rootLayout = popup.GetElement("RootLayout") as Layout;
                if (rootLayout != null)
                {
                    FSLogger.InfoC("popup RootLayout");
                    rootLayout.MinimumUnitSize = new UnitSize(CommonUIData.StandardPanelWidth, 30);
                    rootLayout.MaximumUnitSize = new UnitSize(CommonUIData.StandardPanelWidth, 100);
                    rootLayout.UpdateLayout();
                }
                popupLayout.Add(popup);
                widgetLayout.UpdateLayout();
            }
            popup.UpdateLayout();
            popupLayout.UpdateLayout();
            return;
        }

        private bool Popup_KeyEvent(object source, View.KeyEventArgs e)
        {
            if (e.Key == null)
            {
                FSLogger.ErrorC("key is null ");
                return false;
            }
 
            if(e.Key.State == Key.StateType.Down)
            {
                if (e.Key.KeyPressedName == "XF86Back" || e.Key.KeyPressedName == "XF86Home")
                {
                    // Ignore back key until the HTML create number pad view.
                    if (focusNumberPadCreated)
                    {
                        Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ClosePopup);
                    }
                    // Back and Home are always consumed, but they close the popup only after the
                    // number pad has been created.
                    return true;
                }
                else
                {
                    ResetTimeout();
                }
            }
            return false;
        }

        private void Popup_ButtonEvent(object sender, PopupBase.ButtonEventArgs e)
        {
            if (e.EventType == PopupBase.EventTypes.ButtonClicked)
            {
                attributes.ListButtons[e.ButtonIndex].OnClicked();
            }
        }

        /// <summary>
        /// Creates the message box with the mismatch text and hides it at once; the error paths set
        /// the text again before showing it, so the same box serves both the invalid and the
        /// mismatch messages.
        /// </summary>
        private void CreateRetryTitle()
        {
            tb = new TextBox("C_TextBoxMultiLine_01")
            {
                Text = DataProvider.GetInstance().GetTranslationStr("TV_SID_WEBBROWSER_PIN_ENTERED_NOT_MATCH_TRY_KR_17"),
                UnitSize = new UnitSize(CommonUIData.StandardPanelWidth - 10, 15),
                PointSize = Constant.T24,
                HorizontalAlign = HorizontalAlignment.Center,
                VerticalAlign = VerticalAlignment.Center,
                Focusable = false
            };
            popup.AddToCustom(tb);
            tb.UpdateLayout();
            tb.Hide();
        }

        private void CreatePinArea()
        {
            if (pinLine == null)
            {
                FSLogger.Info("Create Pin2Line");
                // LFD mode uses 6-digit PINs, otherwise 4; GetPinBoxText reads pins from index 0
                // up to 2 × pinNum − 1, which is 7 or 11.
                pinNum = CommonFlag.LFDModeFlag ? 6 : 4;
                pinLine = new Pin2Line((uint)pinNum)
                {
                    Focusable = true,
                    UnitSize = new UnitSize(CommonUIData.StandardPanelWidth - 10, 28),
                    EnterMessageText = DataProvider.GetInstance().GetTranslationStr("COM_TV_SID_ENTER_A_NEW_PIN"),
                    ConfirmMessageText = DataProvider.GetInstance().GetTranslationStr("TV_SID_ENTER_PIN_AGAIN_POINT"),
                };
                popup.AddToCustom(pinLine);
                pinLine.PinInputEvent += PinLine_PinInputEvent;
                
                pinLine.UpdateLayout ();
            }
        }

        /// <summary>
        /// inputIndex counts the digits entered across both lines. With pinNum 4, a count of 4
        /// means the first PIN is complete and is validated now; a count of 8 means the
        /// confirmation is complete and is compared after the timer fires.
        /// </summary>
        void PinLine_PinInputEvent(object sender, int inputIndex)
        {
            int[] pins = pinLine.GetInputtedPins();
            FSLogger.InfoC("inputIndex : " + inputIndex);

            /***dalays checking new PIN to compare with confirm PIN, becasue input index increased first before RegComb check**/
            if (inputIndex == pinNum)
            {
                CheckValidPin(pins);
            }
            else if (inputIndex == (2 * pinNum))
            {
                CreateDelayTimer();
            }
        }

        /// <summary>
        /// Only the five listed countries reject a first PIN of "0000"; every other country accepts
        /// it here. The comparison is with a four-character string, so a six-digit LFD entry never
        /// matches it.
        /// </summary>
        private void CheckValidPin(int[] pins)
        {
            int nCountryId = -1;
            SystemSettings.GetValueInt(SystemSettingsKey.LocaleCountry, out nCountryId);
            FSLogger.InfoC("countryId " + (SystemSettingsCountry)nCountryId);

            switch (nCountryId)
            {
                case (int)SystemSettingsCountry.Brazil:
                case (int)SystemSettingsCountry.Canada:
                case (int)SystemSettingsCountry.UnitedStatesOfAmerica:
                case (int)SystemSettingsCountry.UnitedStatesOfAmericaWithSpanish:
                case (int)SystemSettingsCountry.NorthAmerica:
                {
                    string firstPin = "";
                    string secondPin = "";

                    GetPinBoxText(pins, ref firstPin, ref secondPin);

                    if (firstPin == "0000") //Disable Zero PIN
                    {
                        FSLogger.InfoC("invalidFlag : " + invalidFlag);
                        if (invalidFlag == false)
                        {
                            invalidFlag = true;
                            retryFlag = false;
                            popup.CustomHeight = 45;
                            tb.Show();
                            tb.Text = DataProvider.GetInstance().GetTranslationStr("SID_INVALID_PIN_PLEASE_ENTER_AGAIN");
                            tb.UpdateLayout();
                            popup.UpdateLayout();
                        }

                        // The pins are cleared on every rejected all-zero entry, even when the
                        // message is already showing.
                        pinLine.ResetPins();
                    }
                }
                break;

                default:
                    break;
            }

        }

        /// <summary>
        /// StopDelayTimer runs first, so the null check always passes and at most one timer exists;
        /// a new trigger replaces any pending check.
        /// </summary>
        private void CreateDelayTimer()
        {
            StopDelayTimer();

            if (delayCheckTimer == null)
            {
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

        /// <summary>
        /// Reads the pins when the timer fires, not when it was scheduled. Returning false stops
        /// the NUI timer, so the check runs once.
        /// </summary>
        private bool DelayTimerTick(object source, Timer.TickEventArgs e)
        {
            FSLogger.InfoC("DelayTimerTick");
            int[] pins = pinLine.GetInputtedPins();
            CheckChangePinResult(pins);
            return false;
        }

        /// <summary>
        /// Example: with pins {1,2,3,4,1,2,3,4}, both strings are "1234", so the PIN is written to
        /// vconf and the completion handler runs. With {1,2,3,4,1,2,4,3}, the mismatch message is
        /// shown and both lines are cleared for another try.
        /// </summary>
        private void CheckChangePinResult(int[] pins)
        {
            string firstPin = "";
            string secondPin = "";

            GetPinBoxText(pins, ref firstPin, ref secondPin);

            if (firstPin == secondPin)
            {
                // Both strings are equal here, so this stores the same value that the BNR backup
                // below receives as secondPin.
                Vconf.SetString("db/menu/system/change_pin", firstPin);
                
                //BNR
                if (ProductUtil.FlagBNRSupport())
                {
                    // Builds a one-field JSON object whose pincode value is the confirmed digit
                    // string.
                    string bnrJsonSchema = "{\"pincode\": \"" + secondPin + "\"}";
                    FSLogger.InfoC("sJsonSchema : pincode");
                    // A null file path is passed, and the result is only logged inside BNRBackup.
                    BNRBackup(bnrJsonSchema, null);
                }

                // The handler runs only if the caller registered it, so a missing entry is skipped
                // without error.
                if (attributes.ListHandlers.ContainsKey(PopupHandlerType.ShowChangePinCompleteToast))
                {
                    attributes.ListHandlers[PopupHandlerType.ShowChangePinCompleteToast]();
                }
            }
            else
            {
                FSLogger.InfoC("retryFlag : " + retryFlag);
                if (retryFlag == false)
                {
                    retryFlag = true;
                    invalidFlag = false;
                    popup.CustomHeight = 45;
                    tb.Text = DataProvider.GetInstance().GetTranslationStr("TV_SID_WEBBROWSER_PIN_ENTERED_NOT_MATCH_TRY_KR_17");
                    tb.UpdateLayout();
                    tb.Show();
                    popup.UpdateLayout();
                }

                pinLine.ResetPins();
            }
        }

        /// <summary>
        /// Joins each digit's ToString into two strings: the first pinNum entries form firstPin and
        /// the next pinNum entries form secondPin.
        /// </summary>
        private void GetPinBoxText(int[] pins, ref string firstPin, ref string secondPin)
        {
            if (!CommonFlag.LFDModeFlag)
            {
                firstPin = pins[0].ToString() + pins[1].ToString() + pins[2].ToString() + pins[3].ToString();
                secondPin = pins[4].ToString() + pins[5].ToString() + pins[6].ToString() + pins[7].ToString();
            }
            else
            {
                firstPin = pins[0].ToString() + pins[1].ToString() + pins[2].ToString() + pins[3].ToString() + pins[4].ToString() + pins[5].ToString();
                secondPin = pins[6].ToString() + pins[7].ToString() + pins[8].ToString() + pins[9].ToString() + pins[10].ToString() + pins[11].ToString();
            }

            FSLogger.Info("firstPin length " + firstPin.Length);
            FSLogger.Info("secondPin length " + secondPin.Length);

        }

        /// <summary>
        /// Runs Initialize, then Backup, then Finalize with the same client id. An initialize
        /// failure returns false without a backup or finalize. A backup failure still finalizes. A
        /// finalize failure returns false; otherwise the backup result is returned. It also returns
        /// false when BNR is not supported.
        /// </summary>
        private bool BNRBackup(string sJsonSchema, string sFilePath)
        {
            if (!ProductUtil.FlagBNRSupport())
            {
                FSLogger.Info("START");
                return false;
            }
            
            Bnr.ErrorCode eRet = Bnr.ErrorCode.Unknown;

            eRet = Bnr.Initialize(CommonData.BNR_CID, CommonData.BNR_APP_NAME);
            if (eRet != Bnr.ErrorCode.None)
            {
                FSLogger.Info("BNR init failed " + eRet.ToString());
                return false;
            }
            else
            {
                FSLogger.Info("BNR init succeeded");
            }

            eRet = Bnr.ErrorCode.Unknown;
            bool bRet = true;

            eRet = Bnr.Backup(CommonData.BNR_CID, sJsonSchema, sFilePath);
            if (eRet != Bnr.ErrorCode.None)
            {
                bRet = false;
                FSLogger.Info("BNR backup failed" + eRet.ToString());
            }
            else
                FSLogger.Info("BNR backup succeeded");

            eRet = Bnr.ErrorCode.Unknown;
            /* Step 5 : BNR Client deInit */
            eRet = Bnr.Finalize(CommonData.BNR_CID);
            if (eRet != Bnr.ErrorCode.None)
            {
                FSLogger.Info("BNR deinit failed" + eRet.ToString());
                return false;
            }
            else
                FSLogger.Info("BNR deinit succeeded");

            return bRet;
        }

    }
}
