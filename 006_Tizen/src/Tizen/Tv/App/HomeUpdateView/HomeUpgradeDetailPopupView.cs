/*
 * Shows a bottom popup that asks the user when to install a home update, with three buttons:
 * update now, later, and do not update. The first Show builds a private NUI layer with a root
 * layout and the popup. Later calls reuse whatever still exists and only reset the buttons. A
 * button press, Back or Exit, or any orientation change calls Hide, which unsubscribes the
 * handlers and disposes the popup, layouts and layer, so the next Show builds everything again.
 * Button 0 passes control to the Program given to Show. The other buttons write a decision string
 * to the priority_biu_status vconf key.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.FLUX;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.System;
using Constant = Tizen.TV.FLUX.Component.Constant;
using Layout = Tizen.TV.FLUX.Component.Layout;
using LayoutTypes = Tizen.TV.FLUX.Component.LayoutTypes;
using NuiView = Tizen.NUI.BaseComponents.View;
using PopupBase = Tizen.TV.FLUX.Component.PopupBase;
using ResizePolicyTypes = Tizen.TV.FLUX.Component.ResizePolicyTypes;
using RootLayout = Tizen.TV.FLUX.Component.RootLayout;
using TextBox = Tizen.TV.FLUX.Component.TextBox;

namespace Tizen.Tv.App.HomeUpdateView
{
    internal class HomeUpgradeDetailPopupView
    {
        /// <summary>
        /// Set by Show and read when button 0 is pressed, so Show must run before any button event.
        /// </summary>
        private Program homeUpdateView = null;
        /// <summary>
        /// Owned by this view: CreateView adds it to the window, and DestroyPopup removes and
        /// disposes it.
        /// </summary>
        private Tizen.NUI.Layer layer = null;
        private RootLayout popupLayout = null;
        private PopupBase popup = null;
        private Layout customLayout = null;
        private TextBox customText = null;

        /// <summary>
        /// Each index is the ButtonIndex seen in OnButtonClickEvent: 0 starts the update, 1 defers
        /// it, 2 declines it.
        /// </summary>
        private List<string> buttonText = new List<string>() { "Update Now", "Later", "Do Not Update" };

        public HomeUpgradeDetailPopupView()
        {
        }

        /// <summary>
        /// Focus is set after the layer is raised so that key presses go to the popup and reach
        /// KeyEventHandler.
        /// </summary>
        public void Show(Program program)
        {
            homeUpdateView = program;
            CreateView();
            layer.RaiseToTop();
            (Tizen.NUI.FocusManager.Instance as Tizen.NUI.FocusManager).SetCurrentFocusView(popup);
        }

        /// <summary>
        /// Each part is built only when its field is null, so calling this again keeps the existing
        /// layer and popup but still resets the buttons. The root layout is created only together
        /// with a new layer.
        /// </summary>
        public void CreateView()
        {
            if (layer == null)
            {
                layer = new Tizen.NUI.Layer();
                Tizen.NUI.Window.Instance.AddLayer(layer);
                Tizen.NUI.Window.Instance.BackgroundColor = Tizen.NUI.Color.Transparent;

                if (popupLayout == null)
                {
                    popupLayout = new RootLayout(layer);
                    // Both orientations use the same handler, so any rotation closes the popup.
                    popupLayout.PortraitHandler += OnAngleChanged;
                    popupLayout.LandscapeHandler += OnAngleChanged;
                    popupLayout.DispatchGestureEvents = false;
                    popupLayout.UpdateLayout();
                }
            }

            if (popup == null)
            {
                popup = new Tizen.TV.FLUX.Component.PopupBottom("P_PopupLargeBottom_01");
                popup.TitleText = "Software Update";
                popup.MessageText = "A New Home Update is available. Please Select when you want to update.";
                popup.PositionUsesPivotPoint = true;
                popup.ParentOrigin = Tizen.NUI.ParentOrigin.Center;
                popup.PivotPoint = Tizen.NUI.PivotPoint.Center;

                // Its unit size matches the text box it holds, 120 by 39.
                customLayout = new Tizen.TV.FLUX.Component.Layout(LayoutTypes.NONE)
                {
                    UnitSize = new UnitSize(120, 39),
                };
                customLayout.LayoutParam.Padding.Top = 2;
                customLayout.LayoutParam.Padding.Left = 2;
                customLayout.LayoutParam.Padding.Right = 2;
                customLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.UseNaturalSize;
                customLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.UseNaturalSize;

                // customText
                // 120 * 39
                customText = new TextBox("C_TextBoxMultiLine_01")
                {
                    Name = "customText",
                    PointSize = Constant.T24,
                    HorizontalAlign = Tizen.NUI.HorizontalAlignment.Begin,
                    VerticalAlign = Tizen.NUI.VerticalAlignment.Top,
                    UnitSizeWidth = 120,
                    UnitSizeHeight = 39,
                    ThemeTextColorChip = "CC_Basic1100",
                    TextWeight = "QuavilorOneUI_700",
                    Text = "Detail Detail",
                };
                customText.LayoutParam.WidthResizePolicy = ResizePolicyTypes.UseNaturalSize;
                customText.LayoutParam.HeightResizePolicy = ResizePolicyTypes.UseNaturalSize;

                // customLayout
                customLayout.Add(customText);

                // Set
                popup.CustomHeight = 50;
                popup.AddToCustom(customLayout);

                // DestroyPopup removes both handlers before it disposes the popup.
                popup.ButtonEvent += OnButtonClickEvent;
                popup.KeyEvent += KeyEventHandler;

                // add
                layer.Add(popup);
            }

            // Runs on every call, so focus always returns to the first button and all three
            // buttons are enabled again.
            SetButton(0);
            popup.UpdateLayout();
        }

        private void UpdateView()
        {
        }

        /// <summary>
        /// focusIndex should be 0 to 2 to point at one of the three buttons set up here.
        /// </summary>
        private void SetButton(int focusIndex)
        {
            FSLogger.DebugC("button_count = %d1", buttonText.Count);
            if (popup == null)
            {
                return;
            }

            popup.ButtonCount = 3;
            popup.FocusedButtonIndex = focusIndex;

            // The bound is fixed at 3, so buttonText must hold at least three entries.
            for (int i = 0; i < 3; i++)
            {
                FSLogger.DebugC("button_text = %s1", buttonText[i]);
                popup.SetButtonText(i, buttonText[i]);
                popup.DisableButton(i, false);
            }
        }

        /// <summary>
        /// Only Pressed events do anything; other event types are just logged.
        /// </summary>
        private void OnButtonClickEvent(object? sender, PopupBase.ButtonEventArgs e)
        {
            PopupBase popup = sender as PopupBase;
            string msg = "event=%s1 focusedIndex=%d1";
            string type = FSLogger.GetEnumName(e.EventType);
            FSLogger.InfoC(msg, e.ButtonIndex, type);

            switch (e.EventType)
            {
                case PopupBase.EventTypes.Pressed:
                    {
                        // The popup is destroyed before the chosen action runs, so the loading
                        // view opens without this popup on screen.
                        Hide();
                        switch (e.ButtonIndex)
                        {
                            case 0:
                                {
                                    homeUpdateView.ShowUpgradeLoadingView();
                                    break;
                                }

                            case 1:
                                {
                                    Vconf.SetString("memory/was/priority_biu_status", "install_later");
                                    break;
                                }

                            // Button 2, or any index other than 0 and 1, records a refusal.
                            default:
                                {
                                    Vconf.SetString("memory/was/priority_biu_status", "deny_install");
                                    break;
                                }
                        }

                        break;
                    }
            }
        }

        private void OnAngleChanged(object? sender, Tizen.NUI.Window.ResizedEventArgs e)
        {
            this.Hide();
        }

        /// <summary>
        /// Returns true, consuming the key, only for a key-down of Back or Exit, which closes the
        /// popup. All other keys, and a null key, return false so they are not consumed.
        /// </summary>
        private bool KeyEventHandler(object source, NuiView.KeyEventArgs e)
        {
            if (e.Key == null)
            {
                FSLogger.ErrorC("key is null");
                return false;
            }

            if (e.Key.State == Tizen.NUI.Key.StateType.Down)
            {
                FSLogger.DebugC("%s1 is pressed", e.Key.KeyPressedName);
                if (e.Key.KeyPressedName == "XF86Back" || e.Key.KeyPressedName == "XF86Exit")
                {
                    Hide();
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// This is a full teardown and not just a visibility change; the next Show rebuilds the
        /// view.
        /// </summary>
        public void Hide()
        {
            DestroyPopup();
        }

        /// <summary>
        /// The popup is unsubscribed, detached and disposed before its child layout and text box.
        /// The root layout goes before its layer. The null checks make a second call do nothing.
        /// </summary>
        private void DestroyPopup()
        {
            if (popup != null)
            {
                popup.ButtonEvent -= OnButtonClickEvent;
                popup.KeyEvent -= KeyEventHandler;

                layer?.Remove(popup);
                popup.Dispose();
                popup = null;

                EraseUtil.DisposeAndEraseLayout(ref customLayout);
                EraseUtil.DisposeAndErase(ref customText);
            }

            if (layer != null)
            {
                if (popupLayout != null)
                {
                    popupLayout.PortraitHandler -= OnAngleChanged;
                    popupLayout.LandscapeHandler -= OnAngleChanged;
                    popupLayout.Dispose();
                    popupLayout = null;
                }

                Tizen.NUI.Window.Instance.RemoveLayer(layer);
                layer.Dispose();
                layer = null;
            }
        }
    }
}
