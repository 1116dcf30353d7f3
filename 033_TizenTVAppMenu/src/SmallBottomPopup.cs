/*
 * Builds and drives a small bottom settings popup whose message, width and buttons come from the
 * attributes inherited from SettingBottomPopupBase. Show creates the widget once and then focuses
 * the configured button; Hide unsubscribes the handlers and disposes the extra text area. Messages
 * longer than eight lines are moved into a fixed-height, scrollable text area. Key and button
 * handlers close the popup through a view event, scroll that text area, run button callbacks,
 * restart the 60000 timeout and speak text when TTS is on.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.ViewPlugin.Common;


namespace Tizen.TV.App.Menu
{
    class SmallBottomPopup : SettingBottomPopupBase
    {
        /// <summary>
        /// Created only for messages over eight lines; null otherwise, which is what the Up/Down
        /// handlers test.
        /// </summary>
        private Tizen.TV.FLUX.Component.TextArea viewAllText;

        public override void Show()
        {
            FSLogger.InfoC("PopupSmallBottom Show");
            base.Show();

            CreatePopup();
            // Must run after CreatePopup, because the popup object does not exist before that.
            popup.FocusedButtonIndex = attributes.FocusButtonIndex;
        }

        /// <summary>
        /// Expects Show to have run first, since it dereferences popup.
        /// </summary>
        public override void Hide()
        {
            FSLogger.Debug("PopupSmallBottom Hide");
            popup.KeyEvent -= Popup_KeyEvent;
            popup.ButtonEvent -= Popup_ButtonEvent;

            EraseUtil.DisposeAndEraseComponent<Tizen.TV.FLUX.Component.TextArea>(ref viewAllText);

            base.Hide();
        }

        public void CreatePopup()
        {
            // The popup is built only once; a later Show reuses it and only refreshes the layout.
            if (popup == null)
            {
                popup = new SettingPopupBottom("P_PopupSmallBottom_01")
                {
                    Focusable = false,
                    UnitSizeWidth = attributes.Width,
                    MessageText = attributes.Contents,
                    ThemeCustomAreaColorChip = "CC_BG200",
                    ButtonCount = attributes.ListButtons.Count
                };

                for (int i = 0; i < attributes.ListButtons.Count; i++)
                {
                    popup.SetButtonText(i, attributes.ListButtons[i].Text);
                }

                popup.KeyEvent += Popup_KeyEvent;
                popup.ButtonEvent += Popup_ButtonEvent;

                var popupMessage = popup.GetElement("Message") as Tizen.TV.FLUX.Component.TextBox;
                if (popupMessage != null)
                {
                    FSLogger.InfoC("popup message");
                    // The message is 12 units narrower than the popup. For example, a Width of 100
                    // gives a message width of 88, with heights between 10 and 78.
                    popupMessage.UnitSizeWidth = attributes.Width - 12;
                    popupMessage.MinimumUnitSize = new UnitSize(attributes.Width - 12, 10); // To avoid wrap base on "UnitSize" in "TextBoxElement"

                    popupMessage.MaximumUnitSize = new UnitSize(attributes.Width - 12, 78);
                    popupMessage.PointSize = 24;

                    FSLogger.InfoC($"lineCount:{popupMessage.LineCount}");
                    // Over eight lines, the plain message is hidden and the same text is shown in
                    // a text area 54 units high, which the Up/Down keys scroll.
                    if (popupMessage.LineCount > 8)
                    {
                        popupMessage.Hide();
                        viewAllText = new Tizen.TV.FLUX.Component.TextArea("C_TextArea_02")
                        {
                            Focusable = false,
                            UnitSize = new UnitSize(attributes.Width - 12, 54),
                            MaximumUnitSize = new UnitSize(attributes.Width - 12, 54),
                            Text = attributes.Contents
                        };
                        var viewAllTextBox = viewAllText.GetTextElement();
                        if (viewAllTextBox != null)
                        {
                            viewAllTextBox.PointSize = 24;
                        }
                        popup.AddToCustom(viewAllText);
                        popup.CustomHeight = 54;
                    }
                }

                var popupRootLayout = popup.GetElement("RootLayout") as Tizen.TV.FLUX.Component.Layout;
                if (popupRootLayout != null)
                {
                    FSLogger.InfoC("popup RootLayout");
                    popupRootLayout.UnitSizeWidth = attributes.Width;
                    // The popup's overall height is kept between 39 and 87 units.
                    popupRootLayout.MinimumUnitSize = new UnitSize(attributes.Width, 39);
                    popupRootLayout.MaximumUnitSize = new UnitSize(attributes.Width, 87);
                }

                popupLayout.Add(popup);
            }
            popup.UpdateLayout();
            popupLayout.UpdateLayout();
        }

        /// <summary>
        /// Only key-down events are handled. Key-up events and null keys return false.
        /// </summary>
        protected virtual bool Popup_KeyEvent(object source, View.KeyEventArgs e)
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
                    Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ClosePopup, null);
                    return true;
                }
                else if (e.Key.KeyPressedName == "Up")
                {
                    FSLogger.InfoC("KeyPressedName:" + e.Key.KeyPressedName);
                    if (viewAllText != null)
                    {
                        viewAllText.ScrollText("Up");
                    }
                    // Up is consumed even when there is no text area to scroll.
                    return true;
                }
                else if (e.Key.KeyPressedName == "Down")
                {
                    FSLogger.InfoC("KeyPressedName:" + e.Key.KeyPressedName);
                    if (viewAllText != null)
                    {
                        viewAllText.ScrollText("Down");
                    }
                    // Down scrolls the text area but returns false, so the key is still reported
                    // as unhandled.
                    return false;
                }
                else
                {
                    // Only keys other than Back, Home, Up and Down restart the timeout here.
                    ResetTimeout(60000);
                }
            }
            return false;
        }
        /// <summary>
        /// Any button event restarts the timeout. A click runs the callback of the button at the
        /// event's index.
        /// </summary>
        protected virtual void Popup_ButtonEvent(object sender, PopupBase.ButtonEventArgs e)
        {
            ResetTimeout(60000);
            if (e.EventType == PopupBase.EventTypes.Clicked)
            {
                attributes.ListButtons[e.ButtonIndex].OnClicked();
            }
            else if (e.EventType == PopupBase.EventTypes.KeyGrabbed)
            {
                if (CommonFlag.TTSSupportFlag && TTSWrapper.TTSOn)
                {
                    // The first grabbed key reads the message together with the initially focused
                    // button. Later ones read only the button named by the event.
                    if (isFirstView)
                    {
                        TTSWrapper.Instance.Play(popup.MessageText + "," + attributes.ListButtons[attributes.FocusButtonIndex].Text + "," + TextResourceHelper.GetText(TextType.Button), 150, null, null);
                        isFirstView = false;
                    }
                    else
                    {
                        TTSWrapper.Instance.Play(attributes.ListButtons[e.ButtonIndex].Text + "," + TextResourceHelper.GetText(TextType.Button), 150, null, null);
                    }
                }
            }
        }

        /// <summary>
        /// Starts true for each instance; PopupManager creates a new popup for every show, so the
        /// full message is read once per showing.
        /// </summary>
        private bool isFirstView = true;
    }
}
