/*
 * Keeps track of at most one bottom-style settings popup and one message box, creating a fresh
 * popup object on each request and closing whatever occupies the same slot before showing it.
 * ShowPopup builds the popup through GetPopup, files it in the matching slot and updates the
 * shared CurrentState popup count and view. ClosePopup and CloseMessageBox undo those changes, and
 * CloseAllPopup closes both slots. Showing a bottom popup clears both slots, while showing a
 * message box replaces only the message box, so both can be open at once with a count of 2.
 */
using System;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.App.Menu
{
    class PopupManager
    {
        /// <summary>
        /// Slot for the open SettingBottomPopupBase popup; null when none is open.
        /// </summary>
        private WidgetBase currentShowPopup = null;
        /// <summary>
        /// Slot for the open MessageBoxPopup or HotKeyMessageBoxPopup; null when none is open.
        /// </summary>
        private WidgetBase currentMessageBox = null;

        /// <summary>
        /// A popup that matches none of the three class checks is still shown, but it is not stored
        /// or counted. A null popup, from an unknown type, is skipped by the null-conditional
        /// calls.
        /// </summary>
        public void ShowPopup(PopupAttributes popupAttributes, Layout popupParentView)
        {
            FSLogger.Info();
            WidgetBase newPopup = GetPopup(popupAttributes, popupParentView);

            if ((newPopup as SettingBottomPopupBase) != null)
            {
                // Passing false makes ClosePopup put MenuPopup back to Menu without sending a
                // focus event. The switch below then sets it to MenuPopup again for the new popup.
                ClosePopup(false);
                CloseMessageBox();

                // Both slots were emptied first, so the count ends at 1 whatever was open before.
                // For example, with one message box open the count goes 1, then 0, then 1.
                CurrentState.CurrentPopupCount++;
                // Only the Menu and Tools views gain a popup variant. In any other view,
                // CurrentView stays as it is.
                switch (CurrentState.CurrentView)
                {
                    case AppView.View_Menu:
                        CurrentState.CurrentView = AppView.View_MenuPopup;
                        break;
                    case AppView.View_Tools:
                        CurrentState.CurrentView = AppView.View_ToolsPopup;
                        break;
                }
                currentShowPopup = newPopup;

            }
            else if ((newPopup as MessageBoxPopup) != null)
            {
                // Closing a message box leaves any open bottom popup untouched.
                CloseMessageBox();
                CurrentState.CurrentPopupCount++;
                currentMessageBox = newPopup;
            }
            else if ((newPopup as HotKeyMessageBoxPopup) != null)
            {
                CloseMessageBox();
                CurrentState.CurrentPopupCount++;
                currentMessageBox = newPopup;
            }

            newPopup?.Show();
            newPopup?.ReadVoiceGuide();
        }

        /// <summary>
        /// With focusToPage true, focus is sent back to the page or tools menu and CurrentView is
        /// left unchanged here. With false, the view is reset to Menu or Tools without a focus
        /// event.
        /// </summary>
        public void ClosePopup(bool focusToPage = true)
        {
            FSLogger.InfoC("ClosePopup, focusToPage: %s1 +", focusToPage.ToString());

            if (currentShowPopup == null)
            {
                FSLogger.InfoC("currentShowPopup is null, return");
                FSLogger.InfoC("ClosePopup -");
                return;
            }

            FSLogger.InfoC("ClosePopup, Type: %s1", currentShowPopup.GetType().Name);
            // Balances the increment made when this popup was shown. A call with an empty slot
            // returned above without touching the count.
            CurrentState.CurrentPopupCount--;

            currentShowPopup.Hide();
            currentShowPopup = null;

            FSLogger.InfoC($"Focus to Page : {focusToPage} , ToolsMenu Showing : {ToolsMenuView.Instance.bToolsMenuShowing}");
            
            if (focusToPage)
            {
                if (CurrentState.CurrentView == AppView.View_MenuPopup)
                {
                    Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.FocusToPage, null);
                }
                else if (CurrentState.CurrentView == AppView.View_ToolsPopup)
                {
                    Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.FocusToToolsMenu, null);
                }
            }
            else
            {
                if (CurrentState.CurrentView == AppView.View_MenuPopup)
                {
                    CurrentState.CurrentView = AppView.View_Menu;
                }
                else if (CurrentState.CurrentView == AppView.View_ToolsPopup)
                {
                    CurrentState.CurrentView = AppView.View_Tools;
                }
            }
            FSLogger.InfoC("ClosePopup -");
        }

        /// <summary>
        /// Does nothing when no message box is open, so extra calls leave the count unchanged.
        /// </summary>
        public void CloseMessageBox()
        {
            FSLogger.InfoC("CloseMessageBox +");
            if (currentMessageBox == null)
            {
                FSLogger.InfoC("currentMessageBox is null, return");
                FSLogger.InfoC("CloseMessageBox -");
                return;
            }

            CurrentState.CurrentPopupCount--;
            currentMessageBox.Hide();
            currentMessageBox = null;

            FSLogger.InfoC("CloseMessageBox -");
        }

        public void CloseAllPopup()
        {
            FSLogger.Info();

            // The message box is closed first, then the bottom popup, using the default
            // focusToPage of true.
            CloseMessageBox();
            ClosePopup();
        }

        public void Stop()
        {
            CloseAllPopup();
        }

        /// <summary>
        /// Returns a new, unshown popup for the requested type, or null for an unrecognised type.
        /// Attributes are applied before returning because Show reads them.
        /// </summary>
        private WidgetBase GetPopup(PopupAttributes popupAttributes, Layout popupParentView)
        {
            FSLogger.InfoC("GetPopup [%s1] Start", popupAttributes.type.ToString());

            WidgetBase newPopup = null;
            if (popupAttributes.type == PopupType.MessageBox)
            {
                newPopup = new MessageBoxPopup();
            }
            else if (popupAttributes.type == PopupType.SmallBottom)
            {
                newPopup = new SmallBottomPopup();
            }
            else if (popupAttributes.type == PopupType.BasicBottom)
            {
                newPopup = new BasicBottomPopup();
            }
            else if (popupAttributes.type == PopupType.EnterPinPopup)
            {
                newPopup = new EnterPinPopup();
            }
            else if (popupAttributes.type == PopupType.ResetProgress)
            {
                newPopup = new ResetProgressPopup();
            }
            else if (popupAttributes.type == PopupType.ChangePinPopup)
            {
                newPopup = new ChangePinPopup();
            }
            else if (popupAttributes.type == PopupType.FactoryResetComplete)
            {
                newPopup = new FactoryResetCompletePopup();
            }
            else if (popupAttributes.type == PopupType.HotKeyMessageBox)
            {
                newPopup = new HotKeyMessageBoxPopup();
            }
            else if (popupAttributes.type == PopupType.PictureDemoPopup)
            {
                newPopup = new PictureDemoPopup();
            }
            else if (popupAttributes.type == PopupType.PixelRefreshPopup)
            {
                newPopup = new PixelRefreshPopup();
            }
            else
            {
                FSLogger.InfoC("InValid Type");
            }

            newPopup?.SetAttributes(popupAttributes, popupParentView);
            return newPopup;
        }
    }
}
