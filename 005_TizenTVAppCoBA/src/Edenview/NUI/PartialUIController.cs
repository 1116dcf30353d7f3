/*
 * Hosts one PageView for a partial UI inside a full-size layout added to the parent background
 * layout, and forwards lifecycle, focus, move-mode and accessibility calls to that page whenever
 * it exists. CreateController must run first: it sets parentVM, bgLayout and partialUILayout, and
 * subscribes to the view model's partial UI changes and to GAME_ID config changes, which OnDestroy
 * removes again. OnShow loads or reuses the page, pauses the quick launch app and watches that
 * app's state until OnHide. A Suspended quick launch state, a non-blank GAME_ID, or the Home and
 * Exit keys all go through HidePartialUI, which acts only in GAME mode while shown. An angle
 * change that arrives before the page exists is remembered and applied at the next LoadPage.
 */
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Application;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Service.ViewPlugin.Page;
using Tizen.TV.System;
using Tizen.TV.UIFW.UIConfig;
using Tizen.Tv.App.CoBA.Edenview.ResourceGUI;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    class PartialUIController : PageControllerBase, IConfigStrListener
    {
        /// <summary>
        /// Only read in HidePartialUI, where its ID goes out with QUICKLAUNCH_CONTROL; it is set
        /// from outside through FocusedTile.
        /// </summary>
        private Tile focusedTile = null;
        private FullViewModel parentVM = null;
        private PageView page = null;
        private Layout bgLayout = null;
        /// <summary>
        /// True from the first OnShow until the next OnHide, so repeated OnShow calls pause the app
        /// and add the appStateChanged handler only once per show cycle.
        /// </summary>
        private bool isShown = false;
        /// <summary>
        /// Remembers that the current show is of type "multiview_key", so the popup check is queued
        /// only on entering that type and not on every OnShow.
        /// </summary>
        private bool isMultiview = false;
        private Layout partialUILayout = null;
        /// <summary>
        /// Set when OnAngleChanged runs with no page, and cleared by LoadPage once the new page has
        /// received MENU_UNIT_SIZE.
        /// </summary>
        private bool skipAngleChanged = false;

        /// <summary>
        /// Raised by HidePartialUI in place of the view events when it is called with SetFocus
        /// false, as OnChange does.
        /// </summary>
        internal event global::System.Action HidePartialUIEvent = null;
        public Tile FocusedTile { get => focusedTile; set => focusedTile = value; }

        public PartialUIController()
        {

        }

        // view를 생성하는 곳
        internal override void CreateController(ListViewModel vm, object parent, object secendParent)
        {
            //Parameter는 각 Controller클래스마다 다른다.
            // 생성하는 클래스에서 변경해서 넣어줘야한다.
            parentVM = vm as FullViewModel; // parameter
            bgLayout = parent as Layout; // Parameter
            // If either cast fails, the method returns before any layout is built or any handler
            // is subscribed.
            if (parentVM == null || bgLayout == null)
            {
                FSLogger.Exception(new global::System.Exception("parentVM == null || bgLayout == null !!!!"));
                return;
            }

            partialUILayout = new Layout(LayoutTypes.FULLALIGNED)
            {
                Name = "partialUILayout",
                UnitSize = new UnitSize(GUIDef.WINDOW_UNIT_WIDTH, GUIDef.WINDOW_UNIT_HEIGHT)
            };
            // No gap, fills the parent in both directions and mirrors for right-to-left languages.
            partialUILayout.LayoutParam.ItemGap = 0;
            partialUILayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILLTOPARENT;
            partialUILayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILLTOPARENT;
            partialUILayout.LayoutParam.EnableRTL = true;
            partialUILayout.KeyEvent += OnKeyEvent;
            // Registers this object so OnChange is called on GAME_ID changes; OnDestroy
            // unregisters it.
            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.GAME_ID, this);
            parentVM.PartialUIChangedEventHandler += PartialUIChangedEventHandler;

            bgLayout.Add(partialUILayout);
            bgLayout.UpdateLayout();
        }

        /// <summary>
        /// Added is ignored; Changed only passes the new tile to an existing page and never creates
        /// one; Deleted tears the page down.
        /// </summary>
        void PartialUIChangedEventHandler(object sender, FullViewModel.SpecialTVMChangedEventArgs e)
        {
            switch (e.EventType)
            {
                case FullViewModel.ChangedEventType.Added:
                    break;

                case FullViewModel.ChangedEventType.Changed:
                    page?.Update(parentVM.GetPartialUITVM()?.Tile);
                    break;

                case FullViewModel.ChangedEventType.Deleted:
                    DestroyAllPage();
                    break;
            }
        }

        /// <summary>
        /// Hides, stops and destroys in that order, then nulls the field so the next LoadPage
        /// builds a fresh page; unlike OnDestroy it keeps the layout and all subscriptions.
        /// </summary>
        internal void DestroyAllPage()
        {
            if (page != null)
            {
                page.OnHide(false);
                page.Stop(false);
                page.DestroyView();
                page = null;
            }
        }

        /// <summary>
        /// Only key-down events are handled, and returning true consumes the key.
        /// </summary>
        private bool OnKeyEvent(object sender, View.KeyEventArgs e)
        {
            if (e.Key.State == Tizen.NUI.Key.StateType.Down)
            {
                FSLogger.InfoC(string.Format("OnKeyEvent.partialLauncherLayout Key : {0}", e.Key.KeyPressedName));

                switch (e.Key.KeyPressedName)
                {
                    case "XF86Home":
                    case "XF86Exit":
                        // Home and Exit act only when shown with focus on LIB or TILEPLUGIN;
                        // otherwise they fall through and return false.
                        if (CurrentState.Shown &&
                           (CurrentState.IsFocused(FocusType.LIB) || CurrentState.IsFocused(FocusType.TILEPLUGIN)))
                        {
                            // In SELECTED_SOURCE_WITH_MLED mode, Home keeps the UI and sends the
                            // selected page tile ID plus an MLED state of true instead; Exit in
                            // that mode still hides.
                            if (CurrentState.CurrentMode == ShowMode.SELECTED_SOURCE_WITH_MLED && e.Key.KeyPressedName == "XF86Home")
                            {
                                ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.UPDATE_SELECTED_SOURCE_WITH_MLED, CurrentStateManager.SelectedPageTile?.ID);
                                ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.UPDATE_MLED_STATE, true);
                                return true;
                            }
                            else
                            {
                                // Passes on HidePartialUI's result, so outside GAME mode the key
                                // is left unconsumed.
                                return HidePartialUI();
                            }
                        }
                        break;

                    case "XF86Back":
                        if (CurrentState.Shown)
                        {
                            // Set before either branch, so the next GetFocusedTile resolves the
                            // settings tile.
                            CurrentState.PARTIAL_UI_TYPE = "quick_setting";
                            // When the app control arguments name the quick launch app as
                            // SELECTED_BY, the UI hides and that app is launched; otherwise
                            // MULTIVIEW_CONTROL is sent with false and the multiview layer tile.
                            if (GUIDef.ArgsAppControl?.control != null &&
                                GUIDef.ArgsAppControl.control.ContainsKey("SELECTED_BY") &&
                                (GUIDef.ArgsAppControl.control["SELECTED_BY"] == "com.quavilor.tv.quicklaunch"))
                            {
                                FSLogger.InfoC("Selected by : quicklaunch");
                                HidePartialUI();
                                AppLauncher.LaunchApp("com.quavilor.tv.quicklaunch");
                            }
                            else
                            {
                                FSLogger.InfoC("Selected by : csfs");
                                Tile multiviewTile = NewPageModel.GetInstance().GetTile("s/setting.layer.multiview", "s/setting.layer", GUIDef.SYSTEM_TILE_ID, 3);
                                if (multiviewTile != null)
                                {
                                    ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.MULTIVIEW_CONTROL, new ViewEventArgs(false, multiviewTile));
                                }
                            }
                            // Back is consumed whenever shown, even when no multiview tile was
                            // found.
                            return true;
                        }
                        break;

                    // These are consumed with no check of isShown or focus.
                    case "Right":
                    case "Left":
                    case "Up":
                    case "Down":
                        // Discard key input when Partial UI displayed.
                        // There is no requirement to support key event when partail UI is only displayed. 
                        return true;
                }
            }

            return false;
        }

        internal void LoadPage(Tile rootTile)
        {
            if (rootTile == null)
            {
                FSLogger.ErrorC("PartialUI's root is null");
                return;
            }

            // An existing page is reused; a new one is made only when none exists, and on a failed
            // CreateView it is dropped so the null-conditional calls below do nothing.
            if (page == null)
            {
                page = new PageView();
                if (!page.CreateView(partialUILayout, rootTile))
                {
                    FSLogger.ErrorC("Fail to create PartialUI page");
                    page = null;
                }
            }
            page?.Start();
            page?.OnShow(true);
            // The focus target comes from PARTIAL_UI_TYPE and is null for an unknown type.
            page?.CurrentFocusTile(GetFocusedTile());
            // Applies an angle change that OnAngleChanged had to defer because no page existed
            // then.
            if (skipAngleChanged)
            {
                page?.OnAngleChanged(GUIDef.MENU_UNIT_SIZE);
                skipAngleChanged = false;
            }
        }

        private Tile GetFocusedTile()
        {
            FSLogger.InfoC(string.Format("PARTIAL_UI_TYPE : {0}", CurrentState.PARTIAL_UI_TYPE ?? "NULL"));
            // Each known type maps to one tile under PARTIAL_UI_LAUNCHER_ID, for example
            // "quick_source" gives SOURCE_TILE_ID; anything else, including null, is logged and
            // yields null.
            switch (CurrentState.PARTIAL_UI_TYPE)
            {
                case "quick_setting":
                    return NewPageModel.GetInstance().GetTile(GUIDef.SETTING_TILE_ID, GUIDef.PARTIAL_UI_LAUNCHER_ID);
                case "quick_source":
                    return NewPageModel.GetInstance().GetTile(GUIDef.SOURCE_TILE_ID, GUIDef.PARTIAL_UI_LAUNCHER_ID);
                case "multiview_key":
                    return NewPageModel.GetInstance().GetTile(GUIDef.MULTIVIEW_TILE_ID, GUIDef.PARTIAL_UI_LAUNCHER_ID);
                default:
                    FSLogger.ErrorC(string.Format("Invalid Partial UI Type, {0}", CurrentState.PARTIAL_UI_TYPE));
                    return null;
            }
        }

        private Tile DefaultFocusTile(Tile tile)
        {
            // Returns the second child: with three children it gives children[1], and with zero or
            // one child it gives null.
            var children = NewPageModel.GetInstance().GetChildren(tile);
            if (children.Count > 1)
            {
                FSLogger.DebugC(children[1].ID);
                return children[1];
            }

            return null;
        }

        internal bool FocusTo(bool defaultFocus, Tile tile)
        {
            // Page state is reset only when a specific tile is passed; with no page the result is
            // false.
            if (tile != null)
            {
                InitState();
            }

            return page?.SetFocus(defaultFocus, tile, true) ?? false;
        }

        internal bool HasSystemPage()
        {
            // Reports the shown flag, not whether a page object exists.
            return this.isShown;
        }

        internal override bool AutoFocus(Tile focusLayer = null, bool withAni = true)
        {
            if (page != null && isShown)
            {
                // Default focus is requested only while voice has focus.
                return page.SetFocus(CurrentState.IsFocused(FocusType.VOICE), focusLayer, false);
            }

            return false;
        }

        internal void InitState()
        {
            page?.InitState(false, true);
        }

        internal override void OnFocusTransition(FocusState oldFocus, FocusState newFocus, bool animate)
        {
            page?.OnFocusTransition(oldFocus, newFocus, animate);
        }

        internal override void OnShow(bool withAni = true, bool init = false)
        {
            FSLogger.InfoC(string.Format("withAni:{0}, init:{1}", withAni ? "T" : "F", init ? "T" : "F"));

            // With no partial UI tile, LoadPage logs and returns, so an existing page stays as it
            // was.
            LoadPage(parentVM.GetPartialUITVM()?.Tile);
            // Raised on every OnShow, not only the first.
            bgLayout.RaiseToTop();
            if (!isShown)
            {
                AppManagerExtension.PauseApp(GUIDef.QUICK_LAUNCH_APPID);
                AppManagerExtension.appStateChanged += OnAppStateChanged;
                this.isShown = true;
            }

            if (!isMultiview && CurrentState.PARTIAL_UI_TYPE == "multiview_key")
            {
                isMultiview = true;
                // The MLED popup check is queued through FSEventManager rather than run inline.
                FSEventManager.Send<FSEventManager.Object>((o) =>
                {
                    HandlePopUpCase();
                });
            }
            else if (isMultiview && CurrentState.PARTIAL_UI_TYPE != "multiview_key")
            {
                isMultiview = false;
            }
        }

        private void OnAppStateChanged(object sender, AppStateChangeEventArgs e)
        {
            // Events after OnHide are ignored, which covers the time before the queued
            // unsubscription runs.
            if (e == null || !isShown)
            {
                return;
            }

            // Only a Suspended state of the quick launch app hides the UI; any exception from the
            // app ID lookup or from hiding is discarded.
            try
            {
                if (ApplicationManager.GetAppId(e.Pid) == GUIDef.QUICK_LAUNCH_APPID)
                {
                    FSLogger.InfoC(string.Format("AppStateChanged {0}", (long)e.State));
                    switch ((AppStateExtension)e.State)
                    {
                        case AppStateExtension.Suspended:
                            HidePartialUI();
                            break;
                    }
                }
            }
            catch { }
        }


        public bool HandlePopUpCase()
        {
            // The popup appears only on MLED models while the FTE value is 0.
            if (GUIDef.IsMLEDModel == false)
            {
                FSLogger.InfoC("Not MLED model");
                return false;
            }

            if (IsFTEStatus() == false)
            {
                FSLogger.InfoC("Not FTE Status");
                return false;
            }

            FSLogger.InfoC("Show Toast popup.");

            MessageBox msgbox = new MessageBox(ResourceTts.Text(ResourceTts.TextType.IDS_BR_BUTTON_NOW), ResourceTts.Text(ResourceTts.TextType.IDS_HOME_BODY_PRESS_THE_MOTION_AND_VOICE_CONTROL_BUTTON_YE29), new List<MessageBox.Button> {
                new MessageBox.Button(ResourceTts.Text(ResourceTts.TextType.IDS_TVSETTINGS_BUTTON_CLOSE_M_HELP_ABB), () =>
                {
                    FSLogger.InfoC("Close is selected. Set FTE Status to 1");

                    WidgetManager widgetmanager = Singleton.Resolve<WidgetManager>();
                    widgetmanager.HideWidget();

                    // Written after the widget is hidden; from then on IsFTEStatus returns false,
                    // so later multiview shows skip the popup.
                    Vconf.SetInt(GUIDef.FTE_KEY, 1);
                })
            }, type: DimType.TV);
            msgbox.SetImage(ResourceUtility.GetResourcePath("com.quavilor.tv.csfs", "popup_img.png"));
            Singleton.Resolve<WidgetManager>().ShowMessageBox(msgbox);

            return true;
        }

        private bool IsFTEStatus()
        {
            Vconf.GetInt(GUIDef.FTE_KEY, out int value);
            // 0 means the popup may be shown and 1 means it has already been closed.
            return (value == 0); //if 0 -> show / if 1 -> don't show
        }

        internal override void OnHide()
        {
            page?.OnHide(false);
            page?.OnPartialChanged(false);
            // isShown is cleared at once while the handler removal is queued, so OnAppStateChanged
            // already returns early in between.
            if (isShown)
            {
                this.isShown = false;
                FSEventManager.Send<FSEventManager.Object>((o) =>
                {
                    AppManagerExtension.appStateChanged -= OnAppStateChanged;
                });
            }
            // Reset so the next "multiview_key" show queues the popup check again.
            this.isMultiview = false;
            WidgetManager widgetmanager = Singleton.Resolve<WidgetManager>();
            widgetmanager.HideWidget();
        }

        internal override void OnHighContrastChanged()
        {
            // Forwarded only while shown.
            if (isShown)
                page?.OnHighContrastChanged();
        }

        internal override void OnEnlargeChanged()
        {
            // Forwarded only while shown.
            if (isShown)
                page?.OnEnlargeChanged();
        }

        // 외부에서 window의 크기가 변경되면 불림
        internal override void OnAngleChanged()
        {
            // The layout is resized every time; the page is told now, or at the next LoadPage
            // through skipAngleChanged.
            this.partialUILayout.UnitSize = GUIDef.MENU_UNIT_SIZE;
            if (page != null)
            {
                page.OnAngleChanged(GUIDef.MENU_UNIT_SIZE);
            }
            else
            {
                skipAngleChanged = true;
            }
        }

        internal override void OnDestroy()
        {
            // Same teardown order as DestroyAllPage, followed by disposing the layout and undoing
            // both subscriptions from CreateController.
            if (page != null)
            {
                page.OnHide(false);
                page.Stop(false);
                page.DestroyView();
                page = null;
            }
            EraseUtil.DisposeAndEraseLayout(ref partialUILayout);
            if (parentVM != null)
                parentVM.PartialUIChangedEventHandler -= PartialUIChangedEventHandler;

            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.GAME_ID, this);
        }

        internal override void LowMemory(bool lowMemory)
        {
            page?.LowMemory(lowMemory);
        }

        internal override void OnMoveModeChanged(bool start)
        {
            page?.OnMoveModeChanged(start);
        }

        internal override bool RequestMove(Tile focusTile = null, bool timeout = false)
        {
            // Without a page, no move is done and false is returned.
            if (page != null)
            {
                return page.RequestMove(focusTile, timeout);
            }
            else
            {
                return false;
            }
        }

        internal override bool RequestMenu(Tile tile)
        {
            // Without a page, no menu is opened and false is returned.
            if (page != null)
            {
                return page.RequestMenu(tile);
            }
            else
            {
                return false;
            }
        }

        internal override bool CancelMoveMode()
        {
            // Returns false when there is no page.
            return page?.CancelMoveMode() ?? false;
        }

        internal override void OnDimStateChanged(bool isDim)
        {
            page?.OnDimStateChanged(isDim);
        }

        public void OnChange(FSConfigAdapter.StrKey key, string changedValue)
        {
            if (key == FSConfigAdapter.StrKey.GAME_ID)
            {
                FSLogger.InfoC(string.Format("PartialscreenAppId:{0}", changedValue));
                // Blank or whitespace values are ignored; any other game ID hides with SetFocus
                // false, so HidePartialUIEvent is raised instead of view events.
                if (!string.IsNullOrWhiteSpace(changedValue))
                {
                    HidePartialUI(false);
                }
            }
        }

        private bool HidePartialUI(bool SetFocus = true)
        {
            FSLogger.InfoC("");

            // Acts only when this controller is shown, the mode is GAME and the overall view is
            // shown; otherwise nothing happens and false is returned.
            if (isShown && CurrentState.CurrentMode == ShowMode.GAME &&
                CurrentState.Shown)
            {
                if (SetFocus)
                {
                    // With the sidebar hidden, the page leaves partial mode, recent-app display is
                    // reset and QUICKLAUNCH_CONTROL is sent with the focused tile ID; with the
                    // sidebar visible only UPDATE_MLED_STATE false is sent.
                    if (CurrentState.SidedbarState == SidebarState.INVISIBLE)
                    {
                        page?.OnPartialChanged(false);
                        CurrentState.ShownWithRecentApp = RecentAppSupportType.NONE;
                        ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.QUICKLAUNCH_CONTROL, new ViewEventArgs(FocusedTile?.ID, true));
                    }
                    else
                    {
                        ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.UPDATE_MLED_STATE, false);
                    }
                }
                else
                {
                    HidePartialUIEvent?.Invoke();
                }
                // isShown is not cleared here; that happens in OnHide.
                return true;
            }
            return false;
        }
    }
}
