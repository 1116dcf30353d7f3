/*
 * Builds PopupAttributes for toast, bottom, PIN, reset and demo popups, and returns
 * ButtonSelectHandler closures that send view events to close and open popups. In the
 * factory-reset flow, the reset handler shows a progress popup that holds a handler map and then
 * starts the reset. The map's restart entry shows a final toast and starts a shared two-second
 * one-shot timer, whose callback writes a reset item and clears the restored image version.
 */
using System;
using System.Collections.Generic;
using System.Timers;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.App.Menu
{
    internal class PopupGUIUtil
    {
        /// <summary>
        /// Shared by every reset flow: it is created on first use and reused afterwards, so later
        /// restarts only call Start again on the same one-shot timer.
        /// </summary>
        private static Timer delayRebootTimer = null;
        /// <summary>
        /// The toast has no buttons and keeps the default width of 65; autoHideTime defaults to
        /// 3000 ms.
        /// </summary>
        public static PopupAttributes GetMenuCommonToastPopupAttributes(string content, uint autoHideTime = 3000)
        {
            return new PopupAttributes()
            {
                Contents = content,
                type = PopupType.MessageBox,
                autoHideTime = autoHideTime
            };
        }

        public static PopupAttributes GetFullViewCommonToastPopupAttributes(string content, uint autoHideTime = 3000)
        {
            PopupAttributes popupAttributes = GetMenuCommonToastPopupAttributes(content, autoHideTime);
            popupAttributes.Width = 89;
            popupAttributes.fullScreenPopup = true;
            return popupAttributes;
        }

        /// <summary>
        /// No Contents is set here; the popup is identified by menuID and auto-hides after 5000 ms
        /// at the full-view width of 89.
        /// </summary>
        public static PopupAttributes GetHotKeyToastPopupAttributes(string menuID)
        {
            return new HotKeyPopupAttributes()
            {
                menuID = menuID,
                type = PopupType.HotKeyMessageBox,
                autoHideTime = 5000,
                Width = 89,
                fullScreenPopup = true
            };
        }

        /// <summary>
        /// The caller owns the button list and picks the focused button by index, 0 by default;
        /// autoHideTime defaults to 60 * 1000 = 60000 ms.
        /// </summary>
        public static PopupAttributes GetMenuCommonSmallBottomPopupAttributes(string content, List<Button> buttons, int focusButtonIndex = 0, uint autoHideTime = 60 * 1000)
        {
            return new PopupAttributes()
            {
                Contents = content,
                type = PopupType.SmallBottom,
                autoHideTime = autoHideTime,
                ListButtons = buttons,
                FocusButtonIndex = focusButtonIndex
            };
        }

        /// <summary>
        /// Contents is a fixed literal and autoHideTime stays 0; the caller's handler map is passed
        /// straight through beside a single Cancel button.
        /// </summary>
        public static PopupAttributes GetChangePinPopupAttributes(Dictionary<PopupHandlerType, ButtonSelectHandler> handlerPair)
        {
            FSLogger.InfoC("");
            return new PopupAttributes()
            {
                Contents = "Change Pin",
                type = PopupType.ChangePinPopup,
                ListButtons = new List<Button>() { Buttons.CancelButton() },
                ListHandlers = handlerPair
            };
        }

        public static PopupAttributes GetFullViewCommonSmallBottomPopupAttributes(string content, List<Button> buttons, int focusButtonIndex, uint autoHideTime = 60 * 1000)
        {
            PopupAttributes popupAttributes = GetMenuCommonSmallBottomPopupAttributes(content, buttons, focusButtonIndex, autoHideTime);
            popupAttributes.Width = 89;
            popupAttributes.fullScreenPopup = true;
            return popupAttributes;
        }

        /// <summary>
        /// Same fields as the small bottom popup, but typed FactoryResetComplete and left at the
        /// default width.
        /// </summary>
        public static PopupAttributes GetFactoryResetCompletePopupAttributes(string content, List<Button> buttons, int focusButtonIndex, uint autoHideTime = 60 * 1000)
        {
            return new PopupAttributes()
            {
                Contents = content,
                type = PopupType.FactoryResetComplete,
                autoHideTime = autoHideTime,
                ListButtons = buttons,
                FocusButtonIndex = focusButtonIndex
            };
        }

        /// <summary>
        /// When res is true the result is a 3 s toast; when it is false, a 60 s bottom popup with
        /// one Close button focused at index 0.
        /// </summary>
        public static PopupAttributes GetDisablePopupAttributes(bool res, string text)
        {
            if (res == true)
            {
                return GetMenuCommonToastPopupAttributes(text, 3000);
            }
            else
            {
                List<Button> buttons = new List<Button>() { Buttons.CloseButton() };
                return GetMenuCommonSmallBottomPopupAttributes(text, buttons, 0, 60 * 1000);
            }
        }

        /// <summary>
        /// Size depends on the current view: in the tools view the popup is 87 wide and
        /// full-screen, and elsewhere it takes the standard panel width. Text depends on menuId:
        /// the four area and country ids get the settings-deletion warning, and every other id,
        /// including the default empty one, gets the PIN prompt.
        /// </summary>
        public static PopupAttributes GetEnterPinPopupAttributes(Dictionary<PopupHandlerType, ButtonSelectHandler> handlerPair, string menuId = "")
        {
            PopupAttributes popupAttributes = new PopupAttributes
            {
                type = PopupType.EnterPinPopup,
                ListButtons = new List<Button>() { Buttons.CancelButton() },
                ListHandlers = handlerPair,
                Width = CurrentState.CurrentView == AppView.View_Tools ? 87 :  CommonUIData.StandardPanelWidth,
                fullScreenPopup = (CurrentState.CurrentView == AppView.View_Tools) ? true : false
            };
            FSLogger.InfoC("menuId : " + menuId);
            if (menuId == "area" ||
                menuId == "country-entry" ||
                menuId == "country-digital" ||
                menuId == "country-analog")
            {
                popupAttributes.Contents = TextResourceHelper.GetText("SID_PREVIOUS_SETTINGS_WILL_BE_DELETED");
            }
            else
            {
                popupAttributes.Contents = TextResourceHelper.GetText("COM_ENTER_YOUR_PIN_KR_PIN");
            }
            FSLogger.InfoC("Enter Pin Popup Content : " + popupAttributes.Contents);
            return popupAttributes;
        }

        public static PopupAttributes GetResetProgressPopupAttributes(Dictionary<PopupHandlerType, ButtonSelectHandler> handlerPair)
        {
            // The <<A>> placeholder in the message is replaced by the localized text for the
            // product id; the popup hides after 150000 ms, that is 150 s.
            PopupAttributes popupAttributes = new PopupAttributes()
            {
                Contents = TextResourceHelper.GetText(MessageType.WillRestartAutoAfterReset).Replace("<<A>>", TextResourceHelper.GetText(CommonUtil.GetProductSID())),
                type = PopupType.ResetProgress,
                autoHideTime = 150000,
                ListHandlers = handlerPair
            };
            // When projector settings are visible, a projector notice is appended after a single
            // space.
            if (GUIConfig.ProjectorSettingVisible)
            {
                popupAttributes.Contents += " " + TextResourceHelper.GetText("REP.DEVICE.PROJECTOR_SID_LUXO_CDFEB_NOT_TURN_ON_REMOTE");
            }
            return popupAttributes;
        }

        public static PopupAttributes GetPictureDemoPopupAttributes()
        {
            return new PopupAttributes
            {
                type = PopupType.PictureDemoPopup,
                Width = 121,
            };
        }

        /// <summary>
        /// The closure captures popupAttributes, so the popup it shows is the one given when the
        /// handler was made. It always closes the current popup first. The new popup is skipped
        /// only when Contents equals the empty string, so null Contents, as in the hot-key
        /// attributes, is still shown.
        /// </summary>
        public static ButtonSelectHandler GetCloseAndShowNewPopupHandler(PopupAttributes popupAttributes, bool focusToPage, bool fullViewPopup = false)
        {
            return () =>
            {
                Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ClosePopup, focusToPage);
                if (popupAttributes.Contents != string.Empty)
                {
                    Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ShowPopup, popupAttributes, fullViewPopup);
                }
            };
        }

        public static ButtonSelectHandler GetFactoryResetFailedHandler()
        {
            return () =>
            {
                ResetCallBack.Instance.Destroy();
            };
        }

        /// <summary>
        /// Closes the popup without moving focus to the page, then opens the tools sublist at the
        /// given group and item indexes for view.
        /// </summary>
        public static ButtonSelectHandler GetCloseAndShowToolsSublistHandler(int groupIndex, int itemIndex, Component view)
        {
            return () =>
            {
                Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ClosePopup, false);
                Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ShowToolsSublist, groupIndex, itemIndex, view);
            };
        }

        public static ButtonSelectHandler GetFactoryDataPopupResetHandler()
        {
            return () =>
            {
                // The completion message is built when the handler runs, not when it is created,
                // and the restart entry below captures it.
                string content = TextResourceHelper.GetText(MessageType.ResetCompleteTvTurnOffRestart).Replace("<<A>>", TextResourceHelper.GetText(CommonUtil.GetProductSID()));
                if (GUIConfig.ProjectorSettingVisible)
                {
                    content += " " + TextResourceHelper.GetText("REP.DEVICE.PROJECTOR_SID_LUXO_CDFEB_NOT_TURN_ON_REMOTE");
                }

                // Handler map handed to the progress popup. ShowTurnOffRestartPopup finishes the
                // reset and schedules the delayed steps; FactoryResetFailed only tears down
                // ResetCallBack.
                Dictionary<PopupHandlerType, ButtonSelectHandler> handlerPair = new Dictionary<PopupHandlerType, ButtonSelectHandler>()
                {
                    {
                        PopupHandlerType.ShowTurnOffRestartPopup, () =>
                        {
                            ResetCallBack.Instance.Destroy();
                            // Closes the progress popup and shows the completion message as a 3 s
                            // toast, without moving focus to the page.
                            ButtonSelectHandler closeAndShowNewPopupHandler = GetCloseAndShowNewPopupHandler(GetMenuCommonToastPopupAttributes(content), false, false);
                            if (closeAndShowNewPopupHandler != null)
                            {
                                closeAndShowNewPopupHandler();
                            }
                            // AutoReset false makes the timer fire once per Start, so the elapsed
                            // callback runs two seconds after the toast is requested.
                            if (delayRebootTimer == null)
                            {
                                delayRebootTimer = new Timer(2 * 1000);
                                delayRebootTimer.Elapsed += OnDelayRebootTimerElapsed;
                                delayRebootTimer.AutoReset = false;
                            }
                            delayRebootTimer.Start();
                        }
                    },
                    { PopupHandlerType.FactoryResetFailed, GetFactoryResetFailedHandler() }
                };
                // The progress popup carrying the handler map is requested first, and then Init
                // and StartReset are called on ResetCallBack, in that order.
                Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ClosePopup, false);
                Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ShowPopup, GetResetProgressPopupAttributes(handlerPair), false);
                ResetCallBack.Instance.Init();
                ResetCallBack.Instance.StartReset();
            };
        }
        /// <summary>
        /// Runs on a System.Timers.Timer callback thread two seconds after the completion toast. It
        /// sets the self-diagnosis-reset item to "1" and then resets the restored image version.
        /// </summary>
        private static void OnDelayRebootTimerElapsed(object sender, ElapsedEventArgs e)
        {
            FSLogger.InfoC("Reboot");
            Singleton<DataProvider>.GetInstance().SetItemValue("self-diagnosis-reset", "1", false);
            TreeSortUtil.ResetRestoredImageVersion();
        }
        /// <summary>
        /// Returns a handler that, when run, closes the current popup without moving focus to the
        /// page.
        /// </summary>
        public static ButtonSelectHandler GetChangePinPopupHandler()
        {
            return () =>
            {
                List<Button> buttons = new List<Button> { Buttons.CancelButton() };
                string content = TextResourceHelper.GetText(MessageType.ResetCompleteTvTurnOffRestart).Replace("<<A>>", TextResourceHelper.GetText(CommonUtil.GetProductSID()));
                if (GUIConfig.ProjectorSettingVisible)
                {
                    content += " " + TextResourceHelper.GetText("REP.DEVICE.PROJECTOR_SID_LUXO_CDFEB_NOT_TURN_ON_REMOTE");
                }

                PopupGUIUtil.GetFullViewCommonSmallBottomPopupAttributes(content, buttons, 0, 10 * 60 * 1000);
                Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ClosePopup, false);
            };
        }

        public static ButtonSelectHandler GetClosePopupHandler()
        {
            return () =>
            {
                Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ClosePopup);
            };
        }
    }
}
