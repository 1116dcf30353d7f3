/*
 * Shows one message-box popup at a time on its own window layer, built from a MessageBox
 * description, and removes it when a button is clicked, Back or Exit is pressed, the background is
 * pressed or the orientation changes. Show calls CreatePopup, which builds only the layer, root
 * layout, popup and custom content that are still null, then fills the buttons. Hide and Dispose
 * both run DestroyPopup, which unsubscribes and disposes those objects and nulls them so the next
 * Show rebuilds them. Button handlers are kept by index in selectHandler and run after the popup
 * is hidden. VisibleChangeHandler gets true on Show and false with DimType.WHOLE on each internal
 * close path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Service.ViewPlugin.Page;
using Tizen.TV.UIFW.UIConfig;
using static Tizen.TV.Service.CoBA.BPI.MessageBox;

///@addtogroup  EDENVIEW_GUI
/// @{

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    ///
    /// @brief      Message box View Class
    ///
    public class MessageBoxView
    {
        ///
        /// @brief      event for MessageBox visible status
        ///
        public event WidgetManager.WidgetVisibleChangeHandler VisibleChangeHandler = null;

        /// <summary>
        /// Backing field for the shared instance; it is created on the first read of Instance and
        /// never replaced.
        /// </summary>
        private static MessageBoxView instance;
        public static MessageBoxView Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new MessageBoxView();
                }
                return instance;
            }
        }

        /// <summary>
        /// Handlers of the current buttons, stored at the same index as the popup button they
        /// belong to; SetButton refills this list and OnStateChangeEvent reads it on click.
        /// </summary>
        private List<Button.ButtonSelectHandler> selectHandler = new List<Button.ButtonSelectHandler>();

        /// <summary>
        /// The layer owns popupLayout and popup; customLayout and customText exist only for the
        /// untitled popup with detail text, and DestroyPopup releases all of them.
        /// </summary>
        private Layer layer = null;
        private RootLayout popupLayout = null;
        private PopupBase popup = null;
        private CustomPopup customPopup = null;
        private Layout customLayout = null;
        private TextBox customText = null;

        public bool IsWaitToastPopup { set;  get; } = false;

        /// <summary>
        /// Set only when a click hits an index that has a handler slot; it stays -1 until then and
        /// Hide does not reset it.
        /// </summary>
        internal int SelectedButtonIndex = -1;
        internal int CurrentMsgBoxID = -1;

        /// <summary>
        /// Remembered so OnAngleChanged can tell the add-account guide, which is resized, from
        /// other types, which are closed; Hide resets it to Message.
        /// </summary>
        private MsgType currentType = MsgType.Message;

        ///
        /// @brief      Creates the Popup
        ///
        /// @param[in]  msgBox  The message box
        ///
        public void Show(MessageBox msgBox)
        {
            currentType = msgBox.Type();
            if (currentType == MsgType.CAAddAccountGuideView)
            {
                ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.CloseAddAccountPopup, null);
            }

            FSLogger.DebugC("start: %d1, type=%s1", msgBox.ID, FSLogger.GetEnumName(currentType));
            // Because CreatePopup rebuilds only null pieces, a popup and custom content left from
            // an earlier Show without Hide are reused; only the buttons are set again each time.
            CreatePopup(msgBox);
            CurrentMsgBoxID = msgBox.ID;
            // The popup was created hidden; it is shown only now, after layout and buttons are
            // set, and its layer is raised above the window's other layers.
            popup.Show();
            layer.RaiseToTop();

            popup.UpdateLayout();
            // Listeners learn the popup is visible, with the dim type the message box asks for.
            VisibleChangeHandler?.Invoke(true, msgBox.GetDimType());
            FocusManager.Instance.SetCurrentFocusView(popup);
            // Reads title, custom contents and focused button text aloud; FocusButtonIndex must be
            // a valid index into ListButtons or this indexing throws.
            TtsPlayer.Play(msgBox.Title() + ", " + customPopup.GetContents() + ", " + msgBox.ListButtons()[msgBox.FocusButtonIndex()].Text() + " button");
            FSLogger.DebugC("end");
        }

        ///
        /// @brief      Destroys MessageBox
        ///
        ///
        public void Hide()
        {
            // Hide does not notify VisibleChangeHandler; the internal close paths invoke it
            // themselves with DimType.WHOLE after calling Hide.
            DestroyPopup();
            currentType = MsgType.Message;
        }

        /// <summary>
        /// Tears down in reverse of creation: detach and destroy the custom view, unsubscribe popup
        /// events, remove and dispose the popup with its custom widgets, then the root layout, then
        /// the layer from the window. Each field is nulled so the next CreatePopup builds fresh
        /// objects.
        /// </summary>
        private void DestroyPopup()
        {
            popup?.RemoveFromCustom(customPopup.CustomView);
            customPopup?.DestroyCustom();
            customPopup = null;
            if (popup != null)
            {
                popup.ButtonEvent -= OnStateChangeEvent;
                popup.KeyEvent -= (KeyEventHandler);
                layer?.Remove(popup);
                popup.Dispose();
                popup = null;
                EraseUtil.DisposeAndEraseLayout(ref customLayout);
                EraseUtil.DisposeAndErase(ref customText);
            }

            // The layer and popupLayout are created together in CreatePopup, so they are released
            // together here.
            if (layer != null)
            {
                if (popupLayout != null)
                {
                    popupLayout.PortraitHandler -= OnAngleChanged;
                    popupLayout.LandscapeHandler -= OnAngleChanged;
                    popupLayout.TouchEvent -= (BackgroundTouchEvent);
                    popupLayout.HoverEvent -= (BackgroundHoverEvent);
                    popupLayout.Dispose();
                    popupLayout = null;
                }

                Window.Instance.RemoveLayer(layer);
                layer.Dispose();
                layer = null;
            }
        }

        private void CreatePopup(MessageBox msgBox)
        {
            // First use creates the layer and its RootLayout; orientation changes route to
            // OnAngleChanged, gesture dispatch is off, and touch and hover handlers consume input
            // on the background.
            if (layer == null)
            {
                layer = new Layer();
                Window.Instance.AddLayer(layer);

                popupLayout = new RootLayout(layer);
                popupLayout.PortraitHandler += OnAngleChanged;
                popupLayout.LandscapeHandler += OnAngleChanged;
                popupLayout.DispatchGestureEvents = false;
                popupLayout.TouchEvent += (BackgroundTouchEvent);
                popupLayout.HoverEvent += (BackgroundHoverEvent);
                popupLayout.UpdateLayout();
            }

            if (popup == null)
            {
                if (msgBox.Type() == MsgType.CAAddAccountGuideView)
                {
                    // On 4K output images come from the "4k/" subfolder, otherwise from the
                    // resource root; high contrast picks the "_hc" nine-patch image below.
                    string imageFolder = (FSSystemProperty.Resolution == FSSystemProperty.ImageResolution._4K) ? "4k/" : "";
                    // Unit size is 121x109 in portrait and 161x97 in landscape; OnAngleChanged
                    // reapplies the same values when orientation changes.
                    popup = new PopupBottom("P_PopupLargeBottom_02"
                    )
                    {
                        UnitSize = (CurrentState.PortraitMode) ? new UnitSize(121, 109) : new UnitSize(161, 97),
                        BackgroundImageURL = (SystemProperty.Instance.HighContrast) ?
                        ResourceUtility.GetResourcePath("com.quavilor.tv.csfs", imageFolder + "account_img_nudge_popup_hc.9.webp") :
                        ResourceUtility.GetResourcePath("com.quavilor.tv.csfs", imageFolder + "account_img_nudge_popup.9.webp"),
                    };
                }
                else
                {
                    // Other types choose a layout: no title with detail gives a basic popup
                    // holding Detail in a multi-line text box inside a 109x30 VBox; no title and
                    // no detail gives a small popup; a title gives a basic popup with that title.
                    if (string.IsNullOrWhiteSpace(msgBox.Title()))
                    {

                        if (!string.IsNullOrWhiteSpace(msgBox.Detail()))
                        {
                            popup = new PopupBottom("P_PopupBasicBottom_02"
                            );

                            customLayout = new Layout(LayoutTypes.VBox) { UnitSize = new UnitSize(109, 30) };
                            customLayout.LayoutParam.Padding.Top = 4;
                            customLayout.LayoutParam.Padding.Left = 3;
                            customLayout.LayoutParam.Padding.Right = 3;
                            customLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
                            customLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fill;
                            customLayout.LayoutParam.Align = Aligns.TopLeft;

                            customText = new TextBox
                            (
                                "C_TextBoxMultiLine_01"
                            )
                            {
                                Name = nameof(customText),
                                PointSize = Constant.T20,
                                HorizontalAlign = HorizontalAlignment.Begin,
                                VerticalAlign = VerticalAlignment.Top,
                                UnitSizeWidth = 103,
                                UnitSizeHeight = 26,
                                TextWeight = "QuavilorOneUI_400"
                            };
                            customText.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
                            customText.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fill;
                            customText.Text = msgBox.Detail();
                            customLayout.Add(customText);

                            popup.AddToCustom(customLayout);
                            // The custom area height of 30 matches the unit height of
                            // customLayout.
                            popup.CustomHeight = 30;
                        }
                        else
                        {
                            popup = new PopupBottom("P_PopupSmallBottom_01"
                            );
                        }
                    }
                    else
                    {
                        // edenview_apply_layout
                        popup = new PopupBottom("P_PopupBasicBottom_01"
                        )
                        {
                            TitleText = msgBox.Title(),
                        };
                    }
                    // Every non-guide layout shows Contents as its message text.
                    popup.MessageText = msgBox.Contents();
                }
                popup.Name = "EdenMessage";
                // Positioned by its centre at the centre of its parent.
                popup.PositionUsesPivotPoint = true;
                popup.ParentOrigin = ParentOrigin.Center;
                popup.PivotPoint = PivotPoint.Center;

                layer.Add(popup);
                // Kept hidden until Show has finished layout and buttons.
                popup.Hide();
                popup.ButtonEvent += new EventHandler<PopupBase.ButtonEventArgs>(OnStateChangeEvent);
                popup.KeyEvent += (KeyEventHandler);
            }

            // CustomPopup is built from the message box; when it yields a CustomView, that view is
            // added to the custom area and its height replaces any CustomHeight set above.
            if (customPopup == null)
            {
                customPopup = new CustomPopup();
                customPopup.CreateCustom(msgBox);
            }

            if (customPopup.CustomView != null)
            {
                // set propoerties for use of the CoBA custompopup
                popup.AddToCustom(customPopup.CustomView);
                popup.CustomHeight = customPopup.Height();
                popup.ThemeCustomAreaColorChip = "CC_BG200";
            }
            popup.UpdateLayout();
            // Buttons are set last, after the layout is built.
            SetButton(msgBox.ListButtons(), msgBox.FocusButtonIndex());
        }


        // applies for MessageBox Popup when Dim is On, background touch is disabled.
        private bool BackgroundHoverEvent(object source, View.HoverEventArgs e)
        {
            // Always returns true, so hover never reaches views beneath the popup.
            return true;
        }

        /// <summary>
        /// Every background touch is consumed; only a primary-button press closes the popup.
        /// </summary>
        private bool BackgroundTouchEvent(object source, View.TouchEventArgs e)
        {
            // Only Press State of mouse button goes to BackKey action.
            if (e.Touch.GetMouseButton(0) == MouseButton.Primary &&
                e.Touch.GetState(0) == PointStateType.Down)
            {
                // The close runs inside a callback given to FSEventManager.Send rather than
                // directly in this handler; it hides, then reports invisible with DimType.WHOLE.
                FSEventManager.Send<FSEventManager.Object>((o) => {
                    Hide();
                    VisibleChangeHandler?.Invoke(false, DimType.WHOLE);
                });
            }
            return true;
        }

        // A part of Event Injection and Key handler for Device(Tizen API)
        private bool KeyEventHandler(object source, View.KeyEventArgs e)
        {
            // A missing key is logged and left unconsumed.
            if (e.Key == null)
            {
                FSLogger.ErrorC("key is null");
                return false;
            }

            if (e.Key.State == Key.StateType.Down)
            {
                FSLogger.DebugC("%s1 is pressed", e.Key.KeyPressedName);
                // Back or Exit on key down closes and consumes the key; key up and all other keys
                // return false so they pass on.
                if (e.Key.KeyPressedName == "XF86Back" || e.Key.KeyPressedName == "XF86Exit")
                {
                    Hide();
                    VisibleChangeHandler?.Invoke(false, DimType.WHOLE);
                    return true;
                }
            }
            return false;
        }

        ///
        /// @brief      called on orientation is changed
        ///
        private void OnAngleChanged(object sender, Window.ResizedEventArgs e)
        {
            FSLogger.InfoC("PortraitMode  = %s1, WINDOW WIDTH = %d1 WINDOW HEIGHT = %d2", (CurrentState.PortraitMode) ? "T" : "F", GUIDef.WINDOW_UNIT_WIDTH, GUIDef.WINDOW_UNIT_HEIGHT);

            // The add-account guide is resized in place and its custom content laid out again with
            // its new height; any other type is closed instead.
            if (currentType == MsgType.CAAddAccountGuideView)
            {
                popup.UnitSize = (CurrentState.PortraitMode) ? new UnitSize(121, 109) : new UnitSize(161, 97);
                customPopup.UpdateLayout();
                popup.CustomHeight = customPopup.Height();
            }
            else
            {
                FSEventManager.Send<FSEventManager.Object>((o) => {
                    Hide();
                    VisibleChangeHandler?.Invoke(false, DimType.WHOLE);
                });
            }
        }

        ///
        /// @brief      check popup is visible or not
        ///
        public bool IsVisible()
        {
            // False when no popup exists.
            return popup?.Visibility ?? false;
        }

        ///
        /// @brief      focus to self
        ///
        public void FocusToSelf()
        {
            if (IsVisible())
                popup?.FocusToSelf();
        }

        ///
        /// @brief      called when button is pressed
        ///
        /// @param[in]  sender  The sender
        /// @param[in]  e       event argument
        ///
        private void OnStateChangeEvent(object sender, PopupBase.ButtonEventArgs e)
        {
            // This local shadows the popup field and comes from the sender; it is used only for
            // the spoken button text.
            PopupBase popup = sender as PopupBase;

            FSLogger.InfoC("event=%s1 focusedIndex=%d1", FSLogger.GetEnumName(e.EventType), e.ButtonIndex);
            switch (e.EventType)
            {
                case PopupBase.EventTypes.Clicked:
                    {
                        // The popup is hidden before the handler runs, so a handler may call Show
                        // again; the invisible notification then arrives after that handler's
                        // visible one.
                        Hide();
                        int selectIndex = e.ButtonIndex;
                        // A clicked index with no handler slot runs nothing and leaves
                        // SelectedButtonIndex unchanged, but the popup is still hidden and
                        // listeners notified.
                        if (selectIndex < selectHandler.Count)
                        {
                            SelectedButtonIndex = selectIndex;
                            selectHandler[selectIndex]?.Invoke();
                        }
                        VisibleChangeHandler?.Invoke(false, DimType.WHOLE);
                    }
                    break;
                case PopupBase.EventTypes.Focused:
                    {
                        // Index -1 means no button has focus, so nothing is spoken.
                        if (e.ButtonIndex != -1)
                        {
                            TtsPlayer.Play(popup?.GetButtonText(e.ButtonIndex) + ", button");
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        ///
        /// @brief      Sets the buttons.
        ///
        /// @param[in]  listButtons  The list buttons
        /// @param[in]  focusIndex   The focus index
        ///
        private void SetButton(List<Button> listButtons, int focusIndex)
        {
            FSLogger.DebugC("button_count = %d1", listButtons.Count);
            // The count is logged before this check, so listButtons must be non-null even when
            // there is no popup.
            if (popup == null)
                return;
            // Each button is given its text, enabled, and its handler appended at the same index;
            // with two buttons, a click on index 1 runs the second handler.
            popup.ButtonCount = listButtons.Count;
            popup.FocusedButtonIndex = focusIndex;
            selectHandler.Clear();
            for (int i = 0; i < listButtons.Count; i++)
            {
                FSLogger.DebugC("button_text = %s1", listButtons[i].Text());
                popup.SetButtonText(i, listButtons[i].Text());
                popup.DisableButton(i, false);
                selectHandler.Add(listButtons[i].Handler());
            }
        }

        ///
        /// @brief      DeInitialize MessageBoxView class
        ///
        ///
        public void Dispose()
        {
            // Same teardown as Hide, but currentType keeps its last value.
            DestroyPopup();
        }
    }
    /// @}
}
