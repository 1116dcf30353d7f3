/*
 * Shows a bottom popup whose title, message, width and buttons come from the inherited attributes,
 * with one button for each ListButtons entry. Show runs base.Show and then CreatePopup, which
 * builds the popup and wires its key and button handlers only while popup is null, but re-applies
 * the root layout width and height bounds on every call. A Back or Home key press asks the view
 * event handler to close the popup, and any other key press resets the timeout. A button click
 * resets the timeout and runs that entry's OnClicked. Hide detaches both handlers before
 * base.Hide.
 */
using System;
using System.Runtime.CompilerServices;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using UnitSize = Tizen.TV.FLUX.UnitSize;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.App.Menu
{
    internal class BasicBottomPopup : SettingBottomPopupBase
    {
        public override void Show()
        {
            FSLogger.InfoC("PopupBasicBottom Show");
            base.Show();
            CreatePopup();
            // Set after CreatePopup because the popup must exist first; the index comes from the
            // attributes, so the caller chooses which button starts focused.
            popup.FocusedButtonIndex = attributes.FocusButtonIndex;
            
            return;
        }

        public override void Hide()
        {
            FSLogger.Debug("PopupBasicBottom Hide");
            // The handlers are detached here, and CreatePopup attaches them only when it builds a
            // new popup.
            popup.KeyEvent -= Popup_KeyEvent;
            popup.ButtonEvent -= Popup_ButtonEvent;
            base.Hide();
            return;
        }

        public void CreatePopup()
        {
            if (popup == null)
            {
                popup = new SettingPopupBottom("P_PopupBasicBottom_01")
                {
                    Focusable = false,
                    UnitSizeWidth = attributes.Width,
                    TitleText = attributes.Title,
                    MessageText = attributes.Contents,
                    ThemeCustomAreaColorChip = "CC_BG200",
                    ButtonCount = attributes.ListButtons.Count,
                };
                // Button i gets the text of ListButtons[i], so the ButtonIndex reported in
                // Popup_ButtonEvent maps straight back to the same list entry.
                for (int i = 0; i < attributes.ListButtons.Count; i++)
                {
                    popup.SetButtonText(i, attributes.ListButtons[i].Text);
                }
                popup.KeyEvent += Popup_KeyEvent;
                popup.ButtonEvent += Popup_ButtonEvent;
                popupLayout.Add(popup);
            }
            // Runs even when the popup is reused, so the width follows the current
            // attributes.Width while the height is held between 33 and 77 units.
            var rootLayout = popup.GetElement("RootLayout") as Layout;
            if (rootLayout != null)
            {
                rootLayout.UnitSizeWidth = attributes.Width;
                rootLayout.MinimumUnitSize = new UnitSize(attributes.Width, 33);
                rootLayout.MaximumUnitSize = new UnitSize(attributes.Width, 77);
            }
            popup.UpdateLayout();
            popupLayout.UpdateLayout();
            return;
        }

        /// <summary>
        /// Returning true consumes the key, so only Back and Home on key-down are swallowed; every
        /// other key passes on with false.
        /// </summary>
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
                    Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ClosePopup);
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
            // Uses an explicit value here, unlike the key handler, which calls ResetTimeout with
            // no argument.
            ResetTimeout(60000);
            if (e.EventType == PopupBase.EventTypes.ButtonClicked)
            {
                // ButtonIndex indexes ListButtons directly, relying on the button order set up in
                // CreatePopup.
                attributes.ListButtons[e.ButtonIndex].OnClicked();
            }
        }

    }
}
