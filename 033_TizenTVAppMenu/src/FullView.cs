/*
 * Builds and drives a full-screen settings menu: a layout tree on the default window holding a
 * scalable, blur-backed panel whose clipped area hosts a stack of plugin pages, plus loading, dim
 * and RIS views that are created on demand. Callers must run CreateWindowViews, then
 * CreateMenuViews and InitPageAnimation, before pages are shown or switched; Destroy releases
 * animations and timers before it disposes views. pageStack lists open pages from the root to the
 * deepest, and ShowPage, SwitchPage and SwitchToParentPage trim it, reuse an entry or push a new
 * one through CreatePage, while currentPage tracks the page on screen. Page switches resize the
 * panel through UpdatePanelWidth, and when animated they leave hiding and destroying the old page
 * to OnPageSwitchAnimationFinished. Page work goes to the SettingViewPluginPageManager singleton,
 * and shared state such as the current menu ID, the hidden flag and the dim state lives in
 * CurrentState.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;

using Window = Tizen.NUI.Window;
using Layout = Tizen.TV.FLUX.Component.Layout;
using System.Runtime.InteropServices;

namespace Tizen.TV.App.Menu
{
    /// <summary>
    /// This is main View class of Setting.<br/>
    /// It represents the contents of a full screen menu.
    /// </summary>
    internal class FullView
    {
        /// <summary>
        /// Pause event of Setting.
        /// </summary>
        public void OnPause()
        {
            FSLogger.InfoC("PAUSE");
            // isPause starts as true, so a pause before any resume does nothing, and the guard
            // makes repeated pauses harmless.
            if (isPause == false)
            {
                isPause = true;

                // Clearing the voice-guide page IDs makes the next GetCurrPageVoiceGuide call
                // treat the current page as new and read its title again.
                currPageMenuIDForVoiceGuide = string.Empty;
                prePageMenuIDForVoiceGuide = string.Empty;
                prePageMenuIDForVoiceGuideBackup = string.Empty;
                blurView?.Deactivate();
                // Drops any menu dim without touching focus (changeFocus false), so
                // focusViewPreviousDim keeps whatever was saved.
                SetMenuDimEnable(false, false);
            }
        }

        /// <summary>
        /// Resume event of Setting.
        /// </summary>
        public void OnResume()
        {
            FSLogger.InfoC("RESUME");
            // Acts only after a pause. Because isPause starts true, the first resume is the call
            // that first activates the blur view.
            if (isPause == true)
            {
                isPause = false;
                blurView?.EnableBlurAliveMode();
                blurView?.Activate();
            }
        }

        /// <summary>
        /// Hide Full View.
        /// </summary>
        public void Hide()
        {
            FSLogger.InfoC("Hide");
            // risLayout exists only after CreateRIS has run once, which risManagerInitFlag
            // records.
            if (risManagerInitFlag == true)
            {
                risLayout.Hide();
            }
            // Loading is hidden without moving focus back to the page (HideLoading(false)). The
            // create flag is also checked because loadingLayout is built lazily.
            if(loadingViewShowFlag == true && loadingViewCreateFlag == true)
            {
                HideLoading(false);
                loadingLayout.Hide();
            }
            // Running page-switch and width animations are stopped first, so their finished
            // handling (hiding or destroying the old page) is done before the view is hidden.
            StopAllPlayingAnimation();
            fullViewLayout?.Hide();
        }

        /// <summary>
        /// Show Full View.
        /// </summary>
        public void Show()
        {
            FSLogger.InfoC("Show");
            if (risManagerInitFlag == true)
            {
                risLayout.Show();
                // Make sure the scale of the preview IS is correct, before showing animation.
                enlargeLayout.UpdateLayout();
            }
            // loadingLayout is shown whenever it exists; the Loading control inside keeps its own
            // shown or hidden state from ShowLoading and HideLoading.
            if(loadingViewCreateFlag == true)
            {
                loadingLayout.Show();
            }
            fullViewLayout?.Show();
            // Relayout goes from inner to outer: menu frame, then its wrapper, then the root.
            menuFrameLayout?.UpdateLayout();
            menuFrameLayoutWrapper?.UpdateLayout();
            rootLayout.UpdateLayout();
        }

        /// <summary>
        /// Destroy All Full View.
        /// </summary>
        public void Destroy()
        {
            FSLogger.Info("Destroy START");

            // OnPageSwitchAnimationFinished and OnHideLoadingTimerElapsed both touch pages and
            // views, so their sources are released before any view is disposed.
            DestroyPageAnimation();
            DistroyHideLoadingTimer();
            ALPHAFUNCTION_FLUX_BASIC?.Dispose();
            ALPHAFUNCTION_FLUX_BASIC = null;
            EraseUtil.DisposeAndEraseAni(ref UpdatePanelWidthAnimation);
            risManager?.Destroy();
            risManager = null;
            // Every stacked page is destroyed through the page manager with true as the second
            // argument. pageStack is then null, so ShowPage, SwitchPage, CreatePage and the stack
            // update methods cannot be used on this instance afterwards.
            pageStack.ForEach((SettingViewPluginPageBase x) =>
            {
                Singleton<SettingViewPluginPageManager>.GetInstance().Destroy(x, true);
            });
            pageStack = null;
            // Loading, RIS and dim views, which are children of menuClipLayout or enlargeLayout,
            // are disposed before the menu tree, and the window-level layouts go last.
            DestroyLoadingView();
            DestroyRIS();
            DestroyMenuDimView();
            DestroyMenuViews();
            DestroyWindowViews();
            pageSwitchAniInfo = null;
           
            FSLogger.Info("Destroy END");
        }

        /// <summary>
        /// Stop all playing animations.
        /// </summary>
        public void StopAllPlayingAnimation()
        {
            FSLogger.InfoC("StopAllPlayingAnimation");
            // A switch that is cut short still runs the finish handler, flagged isForceStop. The
            // old page is hidden and destroyed if marked, but the new view's
            // OnPageShowAnimationFinished is skipped.
            if (pageSwitchAnimation?.State == Animation.States.Playing)
            {
                pageSwitchAnimation.Stop();
                pageSwitchAnimation.Clear();
                OnPageSwitchAnimationFinished(pageSwitchAnimation, new SettingAnimationEventArgs{isForceStop = true});
            }

            // After the width animation is stopped, enlargeLayout is laid out again so its
            // children are arranged for the sizes the stop left in place.
            if (UpdatePanelWidthAnimation?.State == Animation.States.Playing)
            {
                UpdatePanelWidthAnimation.Stop();
                UpdatePanelWidthAnimation.Clear();
                enlargeLayout.UpdateLayout();
            }

            // risManager exists only once CreateRIS has set risManagerInitFlag.
            if (risManagerInitFlag == true)
            {
                risManager.StopAllAnimation();
            }
        }

        /// <summary>
        /// Creates the views bound to the window.
        /// </summary>
        public void CreateWindowViews()
        {
            FSLogger.InfoC("[MENU PERF] FullView CreateWindowViews Start");

            // The window is made transparent so only the menu's own views paint over what lies
            // beneath it.
            Window.Default.SetTransparency(true);
            Window.Default.BackgroundColor = Color.Transparent;

            // OnUIDirectionChanged uses enlargeLayout and menuClipLayout, which only exist after
            // CreateMenuViews, so CreateMenuViews must run before any direction change is raised.
            CurrentState.UIDirectionChanged += OnUIDirectionChanged;

            // The root layout wraps the window's default layer; its UpdateLayoutFinished handler
            // lays out the menu frame again when the root size changes.
            rootLayout = new RootLayout(Window.Default.GetDefaultLayer());
            rootLayout.IsScalable = true;
            rootLayout.Name = "SettingRootView";
            rootLayout.UpdateLayoutFinished += OnRootLayoutUpdateLayoutFinished;

            // fullViewFrameLayout fills the root and expands to the UI area. It is the parent of
            // the menu tree and of the calibration and tools menu views.
            fullViewFrameLayout = new Layout(LayoutTypes.Frame);
            fullViewFrameLayout.Name = "SettingFullView";
            fullViewFrameLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
            fullViewFrameLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fill;
            fullViewFrameLayout.LayoutParam.ExpandWidthToUIArea = true;
            rootLayout.Add(fullViewFrameLayout);

            rootLayout.UpdateLayout();

            FSLogger.InfoC("[MENU PERF] FullView CreateWindowViews End");
        }

        private void OnRootLayoutUpdateLayoutFinished(object sender, RootLayout.UpdateLayoutFinishedEventArgs e)
        {
            // Only a root size change triggers a menu frame relayout, and other finish types are
            // ignored. menuFrameLayout is null until CreateMenuViews runs, hence the
            // null-conditional call.
            if (e.Types == RootLayout.UpdateLayoutFinishedTypes.RootLayoutSizeChange)
            {
                menuFrameLayout?.UpdateLayout();
            }
        }

        private void DestroyWindowViews()
        {
            // The handler is removed before rootLayout is disposed, so the event no longer refers
            // back to this instance.
            rootLayout.UpdateLayoutFinished -= OnRootLayoutUpdateLayoutFinished;
            EraseUtil.DisposeAndEraseLayout(ref rootLayout);
            EraseUtil.DisposeAndEraseLayout(ref fullViewFrameLayout);
        }

        /// <summary>
        /// Creates the views bound to the menu.
        /// </summary>
        public void CreateMenuViews()
        {
            FSLogger.InfoC("[MENU PERF] FullView CreateMenuViews Start");

            // Tree built here: fullViewLayout (relative, fills the frame) > enlargeLayout (linear,
            // scaled) > menuFrameLayoutWrapper > menuFrameLayout > blurWrapper and menuClipLayout,
            // whose children are pageStackLayout and UGLayout. Later, loadingLayout and
            // menuDimView are added under menuClipLayout, and risLayout under enlargeLayout.
            fullViewLayout = new Layout(LayoutTypes.Relative)
            {
                Name = "MenuFullView",
            };
            fullViewLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
            fullViewLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fill;
            // UpdateMenuPosition returns early while fullViewLayout is null, so it has to run
            // after the assignment above. It sets alignment and padding from the window
            // orientation.
            UpdateMenuPosition();
            fullViewFrameLayout.Add(fullViewLayout);

            // The scale is (EnlargeScale, EnlargeScale, 1) under FocusZoomFlag and unscaled
            // otherwise. The pivot is the bottom corner on the reading-start side, so for LTR the
            // bottom-left corner stays fixed while the panel grows up and to the right.
            // UpdateViewScale, ResizeScreenView and OnUIDirectionChanged keep both values current.
            enlargeLayout = new Layout(LayoutTypes.Linear)
            {
                Name = "MenuEnlargeView",
                UnitSizeHeight = CommonUIData.StandardPanelHeight,
                Scale = CommonFlag.FocusZoomFlag ? new Vector3(CommonUIData.EnlargeScale, CommonUIData.EnlargeScale, 1) : new Vector3(1, 1, 1),
                PivotPoint = (CurrentState.CurrentUIDirection == UIDirection.LTR) ? ParentOrigin.BottomLeft : ParentOrigin.BottomRight,
            };
            // Fit width lets enlargeLayout follow the menu wrapper plus, once it is created, the
            // RIS layout, with an item gap of 1 between them.
            enlargeLayout.LayoutParam.ItemGap = 1;
            enlargeLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fit;
            fullViewLayout.Add(enlargeLayout);

            // The wrapper is the starting point for GetMenuScreenPosition, which sums positions
            // from here up the parent chain.
            menuFrameLayoutWrapper = new ComponentBase()
            {
                Name = "MenuFrameViewWP",
                UnitSize = new UnitSize(CommonUIData.StandardPanelWidth, CommonUIData.StandardPanelHeight)
            };
            enlargeLayout.Add(menuFrameLayoutWrapper);

            menuFrameLayout = new Layout(LayoutTypes.Frame)
            {
                Name = "MenuFrameView",
                UnitSize = new UnitSize(CommonUIData.StandardPanelWidth, CommonUIData.StandardPanelHeight),
                UnitCornerRadius = 4,
                BackgroundColor = Color.Transparent,
            };
            menuFrameLayoutWrapper.Add(menuFrameLayout);

            // CreateBlurView needs menuFrameLayout to exist and adds blurWrapper to it ahead of
            // menuClipLayout.
            CreateBlurView();

            // menuClipLayout starts with ClipChildren, matching menuClippedEnable's initial true,
            // and SetMenuClippedEnable toggles it. Its origin and pivot follow the UI direction,
            // so a width change extends away from the reading-start edge.
            menuClipLayout = new Layout(LayoutTypes.Frame)
            {
                Name = "MenuClipView",
                UnitSize = new UnitSize(CommonUIData.StandardPanelWidth, CommonUIData.StandardPanelHeight),
                UnitCornerRadius = 4,
                BackgroundColor = Color.Transparent,
                ClippingMode = ClippingModeType.ClipChildren,
                PositionUsesPivotPoint = true,
                ParentOrigin = (CurrentState.CurrentUIDirection == UIDirection.LTR) ? ParentOrigin.TopLeft : ParentOrigin.TopRight,
                PivotPoint = (CurrentState.CurrentUIDirection == UIDirection.LTR) ? Tizen.NUI.ParentOrigin.TopLeft : Tizen.NUI.ParentOrigin.TopRight,
            };
            menuFrameLayout.Add(menuClipLayout);

            pageStackLayout = new Layout(LayoutTypes.Frame)
            {
                Name = "PageStackView",
                UnitSize = new UnitSize(CommonUIData.StandardPanelWidth, CommonUIData.StandardPanelHeight),
                UnitCornerRadius = 4,
            };
            menuClipLayout.Add(pageStackLayout);

            CurrentState.SetMenuTouchDummyLayout(pageStackLayout);

            // UGLayout shares menuClipLayout with the page stack and fills it. PrepareUGView
            // launches popup and page UG content into it.
            UGLayout = new Layout(LayoutTypes.Frame)
            {
                Name = "UGLayout",
            };
            UGLayout.LayoutParam.Align = Aligns.CenterVertical;
            UGLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fill;
            UGLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
            menuClipLayout.Add(UGLayout);

            // The tree is laid out from the inside out once every part exists.
            menuFrameLayout.UpdateLayout();
            menuFrameLayoutWrapper.UpdateLayout();
            rootLayout.UpdateLayout();

            // These delegates let other code reach SetMenuClippedEnable and GetMenuScreenPosition
            // through CurrentState. This class also calls back through
            // CurrentState.SetMenuClippedEnable.
            CurrentState.SetMenuClippedEnable = SetMenuClippedEnable;
            CurrentState.GetMenuScreenPosition = GetMenuScreenPosition;

            FSLogger.InfoC("[MENU PERF] FullView CreateMenuViews End");
        }

        private void DestroyMenuViews()
        {
            // Children are disposed before their parents: the blur views, then the clip content,
            // the frame, the wrapper, enlargeLayout and finally fullViewLayout.
            DestroyBlurView();
            EraseUtil.DisposeAndEraseLayout(ref pageStackLayout);
            EraseUtil.DisposeAndEraseLayout(ref UGLayout);
            EraseUtil.DisposeAndEraseLayout(ref menuClipLayout);
            EraseUtil.DisposeAndEraseLayout(ref menuFrameLayout);
            EraseUtil.DisposeAndErase(ref menuFrameLayoutWrapper);
            if (enlargeLayout != null)
            {
                EraseUtil.DisposeAndEraseLayout(ref enlargeLayout);
            }
            EraseUtil.DisposeAndEraseLayout(ref fullViewLayout);
        }

        private void CreateBlurView()
        {
            FSLogger.InfoC("[MENU PERF] CreateBlurView Start");

            blurWrapper = new Layout(LayoutTypes.Relative)
            {
                Name = "BlurWrapper",
                UnitSize = new UnitSize(CommonUIData.StandardPanelWidth, CommonUIData.StandardPanelHeight),
                UnitCornerRadius = GUIConfig.ROUND_CORNER_SUPPORT ? 4 : 0,
            };
            blurWrapper.RaiseToTop();
            menuFrameLayout.Add(blurWrapper);

            // blurInnerLineParent defaults to the wrapper and becomes the BlurView when one is
            // created, so the inner line goes inside whichever blur container exists.
            FluxView blurInnerLineParent = blurWrapper;

            // On Tizen Lite no BlurView is made and blurView stays null, which UpdatePanelWidth,
            // OnPause and OnResume handle with null checks.
            if (!GUIConfig.IsTizenLite)
            {
                blurView = new BlurView(BlurView.BlurViewType.Low, BlurView.BlurViewStyle.BackgroundColor)
                {
                    Name = "BlurView",
                    UnitSize = new UnitSize(CommonUIData.StandardPanelWidth, CommonUIData.StandardPanelHeight),
                    DimmingLevel = 1.0f,
                    UnitCornerRadius = GUIConfig.ROUND_CORNER_SUPPORT ? 4f : 0f,
                    BorderlineWidth = 2,
                    BorderlineOffset = -1,
                };
                blurWrapper.Add(blurView);

                blurInnerLineParent = blurView;
            }
            
            blurInnerLine = new BlurInnerLine()
            {
                Name = "BlurInnerLine",
                UnitSize = new UnitSize(CommonUIData.StandardPanelWidth, CommonUIData.StandardPanelHeight),
                UnitCornerRadius = GUIConfig.ROUND_CORNER_SUPPORT ? 4f : 0f,
            };
            // The inner line's plane color chip and auto transparency differ between builds with a
            // blur view and Tizen Lite builds.
            blurInnerLine.ThemeColor["PlaneColorInternal"].ColorChip = !GUIConfig.IsTizenLite ? "CC_Setting_BG_Blur" : "CC_Setting_BG_TizenLite";
            blurInnerLine.AutoTransparencyEnabled = GUIConfig.IsTizenLite ? true : false;
            blurInnerLineParent.Add(blurInnerLine);

            FSLogger.InfoC("[MENU PERF] CreateBlurView End");
        }

        private void DestroyBlurView()
        {
            // The inner line goes first because it may be a child of blurView; blurWrapper, the
            // outer container, goes last.
            EraseUtil.DisposeAndErase(ref blurInnerLine);
            EraseUtil.DisposeAndErase(ref blurView);
            EraseUtil.DisposeAndEraseLayout(ref blurWrapper);
        }

        /// <summary>
        /// Gets the Popup parent component of Setting.
        /// </summary>
        public Layout GetPopupLayout()
        {
            // Popups placed here sit inside menuClipLayout, so they are clipped with the page
            // content unless clipping is turned off.
            return menuClipLayout;
        }

        /// <summary>
        /// Gets the top parent window component of Setting.
        /// </summary>
        public Layout GetWindowLayout()
        {
            return fullViewFrameLayout;
        }

        /// <summary>
        /// Show menu View.
        /// </summary>
        public void ShowFullView()
        {
            // Unlike Show and Hide, this leaves the own visibility of risLayout and loadingLayout
            // unchanged.
            fullViewLayout?.Show();
            rootLayout?.UpdateLayout();
        }

        /// <summary>
        /// Hide menu View.
        /// </summary>
        public void HideFullView()
        {
            fullViewLayout?.Hide();
        }

        /// <summary>
        /// Show Page associated to menuID.
        /// </summary>
        /// <param name="menuID">menu id from which the tile comes.</param>
        /// <param name="focusMenuID">menu id of the focus item on page.</param>
        /// <param name="selectFocusItem">whether to execute focus item.</param>
        public void ShowPage(string menuID, string focusMenuID, bool selectFocusItem)
        {
            FSLogger.InfoC("Show Page Start");

            // Any open UG content is removed before another page is shown.
            if (CurrentState.CurrentUGCount > 0)
            {
                UGManager.Instance.RemoveAll(false);
            }
            // The current page is hidden first, which also turns menu clipping back on and marks
            // the page hidden in CurrentState.
            if (!CurrentState.CurrentPageHidden)
            {
                HidePage(true);
            }

            // The data for menuID is prepared before the stack is searched or a page is created.
            Singleton<DataProvider>.GetInstance().PreparePage(menuID);

            NSTile focusTile = Singleton<DataManager>.GetInstance().GetTile(focusMenuID);

            FSLogger.InfoC("Before Page In Stack:");
            foreach (var page in pageStack)
                FSLogger.InfoC($"    {page.RootTile.MenuID}");

            // Entries are matched by their root tile's menu ID, and FindIndex gives -1 when menuID
            // is not stacked.
            int indexStack = pageStack.FindIndex((SettingViewPluginPageBase x) => { return x.RootTile.MenuID == menuID; });
            if (indexStack >= 0)
            { // target page in stack

                // the same menu id, update it
                if (menuID == CommonData.RootMenuID && StateMachine.UIStatus.RecentChanged)
                {
                    // The recent flag is cleared before the root page's UI JSON is refreshed and
                    // the recent page's children are notified, so each change triggers one
                    // refresh.
                    StateMachine.UIStatus.RecentChanged = false;
                    UpdatePageUIJsonInStack(CommonData.RootMenuID);
                    UpdateChildrenPage("recentpage", PageEventArgs.PageEventType.ModelDataChanged);
                }

                // destroy all pages behind it in stack.
                if (indexStack < pageStack.Count - 1)
                {
                    // Example: with stack [root, a, b, c] and menuID a (index 1), b and c are
                    // removed and destroyed, leaving a on top.
                    RemoveBackInStack(indexStack + 1, true);
                }

                currentPage = pageStack[indexStack];
                Singleton<SettingViewPluginPageManager>.GetInstance().Show(currentPage);
                MenuViewBase viewBase = currentPage.MainView as MenuViewBase;
                if (viewBase != null)
                {
                    // Both animation layouts are forced fully opaque, since this path shows the
                    // page without a switch animation.
                    viewBase.GetAnimationOpacityLayout().Opacity = 1;
                    viewBase.GetAnimationPositionLayout().Opacity = 1;
                }

                // During the first render, or when the root page opens on first launch, focus and
                // the page data update are skipped here and left to later calls.
                if (StateMachine.UIStatus.FirstRenderForFirstPageLaunch)
                {
                    FSLogger.Info("Wait for UI, Wait for performance");
                }
                else if (StateMachine.UIStatus.FirstPageLaunched && menuID == CommonData.RootMenuID)
                {
                    FSLogger.Info("Wait for UI, Wait for performance, for FirstPageLaunched");
                }
                else
                {
                    FSLogger.Info("UpdatePageData");
                    Singleton<SettingViewPluginPageManager>.GetInstance().SetFocus(currentPage, focusTile, VPFocusedObj.OnFocused, true, selectFocusItem);
                    LazyDataCommandTask.InsertDataUpdateCommand(new DataCommandArgs(DataCommand.UpdatePageData, menuID));
                }
            }
            else
            { // target page not in stack

                // if there is the ancestor of target page in stack and it is not the top page, destroy all pages behind it.
                int ancestorIndex = FindAncestorInStack(menuID);
                // With an ancestor at index i, pages after i are destroyed and the new page is
                // pushed at i+1. Without one, the whole stack is destroyed and the new page is
                // pushed onto an empty stack. Unlike SwitchPage, no page is kept back for an
                // animation.
                if (ancestorIndex >= 0)
                {
                    RemoveBackInStack(ancestorIndex + 1, true);
                    CreatePage(menuID, focusTile, selectFocusItem);
                }
                else
                {
                    RemoveBackInStack(0, true);
                    CreatePage(menuID, focusTile, selectFocusItem);
                }
            }

            FSLogger.InfoC("After Page In Stack:");
            foreach (var page in pageStack)
                FSLogger.InfoC($"    {page.RootTile.MenuID}");

            HideRIS(true);

            // The panel width changes to the page's width without animation, and UpdatePanelWidth
            // ignores an unchanged width.
            MenuViewBase currentView = currentPage.MainView as MenuViewBase;
            if (currentView != null) UpdatePanelWidth(currentView.GetPageViewSize().Width, false);

            CurrentState.CurrentPageMenuID = menuID;

            MenuViewBase shownView = currentPage.MainView as MenuViewBase;
            if (shownView != null)
            {
                // OnPageShowAnimationFinished is called directly because ShowPage runs no switch
                // animation.
                shownView.OnPageShowAnimationFinished();
            }

            // Pages in DisableMenuClippedPageList turn clipping off once shown; HidePage and
            // SwitchPage turn it back on.
            if (CommonData.DisableMenuClippedPageList.Contains(currentPage?.RootTile?.MenuID))
            {
                CurrentState.SetMenuClippedEnable(false);
            }

            // The auto-hide time is set unless the launch type is ParamTypeInit and the launch
            // data is also "background"; if either differs, it is set.
            if (Singleton<MenuControl>.GetInstance().GetLaunchType() != LaunchType.ParamTypeInit ||
                 Singleton<MenuControl>.GetInstance().GetLaunchData() != "background")
            {
                CurrentState.SetAutoHideTime(TimerUtil.GetItemTimeOut(menuID));
            }

            CurrentState.CurrentView = AppView.View_Menu;
            CurrentState.CurrentPageHidden = false;

            FSLogger.InfoC("Show Page End");
        }

        /// <summary>
        /// Hide page.
        /// </summary>
        /// <param name="animation">Go with animation.</param>
        public void HidePage(bool animation = true)
        {
            FSLogger.InfoC("Hide Page Start");

            // Hides currentPage, turns clipping back on and records the hidden state that ShowPage
            // and ShowCurrentPage check.
            Singleton<SettingViewPluginPageManager>.GetInstance().Hide(currentPage);
            CurrentState.SetMenuClippedEnable(true);
            CurrentState.CurrentPageHidden = true;

            FSLogger.InfoC("Hide Page End");
        }

        /// <summary>
        /// Switch to Page associated to menuID.
        /// </summary>
        /// <param name="menuID">the menu ID on which the child tile comes.</param>
        /// <param name="focusTile">Focus item on page.</param>
        /// <param name="switchFromMenuPage">whether switch is called in a page, or called in screensaver state</param>
        /// <param name="animation">with animation switch or not.</param>
        public void SwitchPage(string menuID, NSTile focusTile, bool switchFromMenuPage = true, bool animation = true)
        {
            FSLogger.InfoC("SwitchPage Start" );

            // Switching from inside the menu to the page already on screen only moves focus. From
            // elsewhere (switchFromMenuPage false), the page goes through the full switch below.
            if (menuID == currentPage?.RootTile?.MenuID)
            {
                if (switchFromMenuPage)
                {
                    FSLogger.InfoC("Only set focus, the target page is the current page!");
                    Singleton<SettingViewPluginPageManager>.GetInstance().SetFocus(currentPage, focusTile, VPFocusedObj.OnFocused, true);
                    return;
                }
            }
            // Clipping is turned back on for the switch. Pages in DisableMenuClippedPageList turn
            // it off again when their switch completes.
            CurrentState.SetMenuClippedEnable(true);
            Singleton<DataProvider>.GetInstance().PreparePage(menuID);

            // pageSwitchAnimation is read here and below with no null check, so InitPageAnimation
            // must have run before the first SwitchPage.
            FSLogger.InfoC("%s1", FSLogger.GetEnumName(pageSwitchAnimation.State));

            CommonFlag.LaunchedNoActionFlag = false;

            // A switch still in progress is finished first with isForceStop, which hides and
            // possibly destroys its old page before pageSwitchAniInfo is refilled for this switch.
            if (pageSwitchAnimation.State == Animation.States.Playing)
            { // force stop and call finish callback
                FSLogger.InfoC("Animation state is Playing, force stop and invoke fininsh callback!");
                pageSwitchAnimation.Stop();
                pageSwitchAnimation.Clear();
                OnPageSwitchAnimationFinished(pageSwitchAnimation, new SettingAnimationEventArgs{isForceStop = true});
            }
            // Only a switch made from a menu page has an old page to hide or animate out;
            // otherwise SwitchAniOldPage is null.
            if (switchFromMenuPage)
            {
                FSLogger.InfoC("SwitchPage from [%s1] to [%s2]", currentPage?.RootTile?.MenuID, menuID);
                SwitchAniOldPage = currentPage;
            }
            else
            {
                FSLogger.InfoC("SwitchPage from other page to [%s1]", menuID);
                SwitchAniOldPage = null;
            }
            // searchpage should remove when press left, not change value
            bool destroyOld = false;
            // Leaving the search page for mainmenu marks the search page for destruction after the
            // switch. Branches below may set or clear destroyOld again.
            if ((currentPage?.RootTile?.MenuID == "searchpage") && (menuID == "mainmenu"))
            {
                destroyOld = true;
            }

            FSLogger.InfoC("Before Page In Stack:");
            foreach (var page in pageStack)
                FSLogger.InfoC($"    {page.RootTile.MenuID}");

            int indexStack = pageStack.FindIndex((SettingViewPluginPageBase x) => { return x.RootTile.MenuID == menuID; });
            FSLogger.InfoC($"indexInStack {indexStack}");
            if (indexStack >= 0)
            { // target page in stack

                // the same menu id, update it
                if (menuID == CommonData.RootMenuID && StateMachine.UIStatus.RecentChanged)
                {
                    StateMachine.UIStatus.RecentChanged = false;
                    UpdatePageUIJsonInStack(CommonData.RootMenuID);
                    UpdateChildrenPage("recentpage", PageEventArgs.PageEventType.ModelDataChanged);
                }

                // destroy all pages behind it in stack.
                if (indexStack < pageStack.Count - 1)
                {
                    // The top page is only unlinked, not destroyed, so it can still be animated
                    // out as the old page, while the pages between it and the target are
                    // destroyed. destroyOld then lets the switch destroy it at the end. Example:
                    // going from [root, a, b, c] to a unlinks c, destroys b and leaves [root, a].
                    RemoveBackInStack(pageStack.Count - 1, false);
                    RemoveBackInStack(indexStack + 1, true);
                }

                currentPage = pageStack[indexStack];
                Singleton<SettingViewPluginPageManager>.GetInstance().Show(currentPage);
                Singleton<SettingViewPluginPageManager>.GetInstance().SetFocus(currentPage, focusTile, VPFocusedObj.OnFocused, true);

                destroyOld = true;
                // A stacked search page is refreshed through a view event; any other reused page
                // gets a queued data update.
                if (menuID == "searchpage")
                {
                    Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.UpdateEnableForSearchResultPage);
                }
                else
                {
                    LazyDataCommandTask.InsertDataUpdateCommand(new DataCommandArgs(DataCommand.UpdatePageData, menuID));
                }
            }
            else
            { // target page not in stack

                // if there is the ancestor of target page in stack and it is not the top page, destroy all pages behind it.
                int ancestorIndex = FindAncestorInStack(menuID);
                FSLogger.InfoC($"ancestorIndex {ancestorIndex}");
                if (ancestorIndex >= 0)
                {
                    // When the ancestor is already on top, the new page is pushed over it and the
                    // old page is kept (destroyOld false), as when stepping one level deeper.
                    if (ancestorIndex == pageStack.Count - 1)
                    {
                        CreatePage(menuID, focusTile, false);
                        destroyOld = false;
                    }
                    else
                    {
                        // When leaving the search page, the stack is kept as it is and the new
                        // page is pushed on top. This is what lets SwitchToParentPage find
                        // searchpage just below the top.
                        if (currentPage?.RootTile?.MenuID != "searchpage")
                        {
                            RemoveBackInStack(pageStack.Count - 1, false);
                            RemoveBackInStack(ancestorIndex + 1, true);
                            destroyOld = true;
                        }
                        CreatePage(menuID, focusTile, false);
                    }
                }
                else
                {
                    if (currentPage?.RootTile?.MenuID != "searchpage")
                    {
                        RemoveBackInStack(pageStack.Count - 1, false);
                        RemoveBackInStack(0, true);
                        destroyOld = true;
                    }
                    CreatePage(menuID, focusTile, false);
                }
            }

            FSLogger.InfoC("After Page In Stack:");
            foreach (var page in pageStack)
                FSLogger.InfoC($"    {page.RootTile.MenuID}");

            // currentPage can still be null here if CreatePage returned early on a missing tile
            // before any page had been set.
            if (currentPage == null)
            {
                FSLogger.ErrorC($"Current Page is Null");
                return;
            }
            SwitchAniNewPage = currentPage;

            // The panel width follows the new page's view width, animated when this switch is
            // animated.
            if (SwitchAniNewPage != null)
            {
                MenuViewBase viewBase = SwitchAniNewPage.MainView as MenuViewBase;
                if (viewBase != null)
                {
                    int viewWidth = viewBase.GetPageViewSize().Width;
                    if (currentPanelWidth != viewWidth)
                    {
                        FSLogger.InfoC($"{currentPanelWidth}, {viewWidth}");
                        UpdatePanelWidth(viewWidth, animation);
                    } else {
                        FSLogger.InfoC($"{currentPanelWidth}, {viewWidth}");
                    }
                }
            }

            // The old view is told its hide is starting in every branch, before any animation or
            // direct hide.
            MenuViewBase oldView = SwitchAniOldPage?.MainView as MenuViewBase;
            if (oldView != null)
            {
                oldView.OnPageHideAnimationStarted();
            }

            // There are three paths. In an animated switch, hiding and destroying the old page
            // wait for OnPageSwitchAnimationFinished. With animation supported but not requested,
            // they happen at once and the new view is made opaque. Without animation support, they
            // also happen at once, and show-finished and clipping are handled here.
            if (GUIConfig.SupportAnimation && (animation == true))
            {
                if (SwitchAniOldPage == null)
                {
                    //There is no old page, the old page will not show.
                    pageSwitchAniInfo.currentDepth = 99;
                    pageSwitchAniInfo.nextDepth = currentPage.RootTile.depth;
                    pageSwitchAniInfo.destroyOldPage = false;
                    pageSwitchAniInfo.oldPage = SwitchAniOldPage;
                    pageSwitchAniInfo.newPage = SwitchAniNewPage;
                    pageSwitchAnimation.setInfo(pageSwitchAniInfo);
                }
                else
                {
                    // The depths of the old and new root tiles go to the animation, and an old
                    // tile with no depth counts as 0. pageSwitchAniInfo is one shared object
                    // refilled on each switch.
                    pageSwitchAniInfo.currentDepth = SwitchAniOldPage.RootTile?.depth ?? 0;
                    pageSwitchAniInfo.nextDepth = currentPage.RootTile.depth;
                    pageSwitchAniInfo.destroyOldPage = destroyOld;
                    pageSwitchAniInfo.oldPage = SwitchAniOldPage;
                    pageSwitchAniInfo.newPage = SwitchAniNewPage;
                    pageSwitchAnimation.setInfo(pageSwitchAniInfo);
                }
                Layout oldOpacityLayout = null;
                Layout newOpacityLayout = null;
                Layout newPositionLayout = null;
                // When leaving the depth-1 mainmenu page, the new page's opacity layout serves as
                // both the opacity and the position target. Otherwise the position target is its
                // position layout.
                if ((SwitchAniOldPage?.RootTile?.depth == 1) && (SwitchAniOldPage?.RootTile?.MenuID == "mainmenu"))
                {
                    newOpacityLayout = (SwitchAniNewPage.MainView as MenuViewBase)?.GetAnimationOpacityLayout();
                    newPositionLayout = (SwitchAniNewPage.MainView as MenuViewBase)?.GetAnimationOpacityLayout();
                }
                else
                {
                    newOpacityLayout = (SwitchAniNewPage.MainView as MenuViewBase)?.GetAnimationOpacityLayout();
                    newPositionLayout = (SwitchAniNewPage.MainView as MenuViewBase)?.GetAnimationPositionLayout();
                }
                if (SwitchAniOldPage != null)
                {
                    oldOpacityLayout = (SwitchAniOldPage.MainView as MenuViewBase)?.GetAnimationOpacityLayout();
                }
                // oldOpacityLayout stays null when there is no old page.
                pageSwitchAnimation.StartAnimation(oldOpacityLayout, newOpacityLayout, newPositionLayout);
            }
            else if (GUIConfig.SupportAnimation && (animation == false))
            {
                // The old page is hidden only for a switch made from a menu page, and it is
                // destroyed only when destroyOld is set and an old page exists.
                if (switchFromMenuPage)
                {
                    Singleton<SettingViewPluginPageManager>.GetInstance().Hide(SwitchAniOldPage);
                }
                if (destroyOld && SwitchAniOldPage != null)
                {
                    Singleton<SettingViewPluginPageManager>.GetInstance().Destroy(SwitchAniOldPage);
                }
                MenuViewBase newView = SwitchAniNewPage.MainView as MenuViewBase;
                if (newView != null)
                {
                    newView.GetAnimationOpacityLayout().Opacity = 1;
                }
            }
            else
            {
                if (switchFromMenuPage)
                {
                    Singleton<SettingViewPluginPageManager>.GetInstance().Hide(SwitchAniOldPage);
                }
                if (destroyOld)
                {
                    Singleton<SettingViewPluginPageManager>.GetInstance().Destroy(SwitchAniOldPage);

                }
                MenuViewBase newView = SwitchAniNewPage.MainView as MenuViewBase;
                if (newView != null)
                {
                    newView.OnPageShowAnimationFinished();
                }
                if (CommonData.DisableMenuClippedPageList.Contains(currentPage?.RootTile?.MenuID))
                {
                    CurrentState.SetMenuClippedEnable(false);
                }
            }

            CurrentState.CurrentPageMenuID = menuID;

            // The page IDs are sent to LazyDataCommandTask in stack order, root first.
            List<string> pageids = new List<string>();
            foreach (var page in pageStack)
            {
                pageids.Add(page.RootTile.MenuID);
            }
            LazyDataCommandTask.UpdatePageIDList(pageids);

            CurrentState.SetAutoHideTime(TimerUtil.GetItemTimeOut(menuID));

            FSLogger.InfoC("SwitchPageWithAnimation End");
        }

        /// <summary>
        /// Switch to Page parent from the current View.
        /// </summary>
        /// <param name="switchFromMenuPage">If animation is true, then switch to page just in menu page.</param>
        /// <param name="animation">With animation switch.</param>
        public void SwitchToParentPage(bool switchFromMenuPage = true, bool animation = true)
        {
            FSLogger.InfoC("Switch To Parent Page Start");

            // A return with switchFromMenuPage false is accepted only when the current menu ID is
            // the one UGManager reports for its UG.
            if (!switchFromMenuPage && CurrentState.CurrentPageMenuID != UGManager.Instance.CheckUGMenuID())
            {
                FSLogger.ErrorC("UG return but Not UG Item");
                return;
            }

            // If the page just below the top is the search page and the current page is not the
            // search page, the return re-enters search mode instead of switching pages.
            if ((CurrentState.CurrentPageMenuID != "searchpage") && (pageStack.Count > 1) && (pageStack[(pageStack.Count - 2)].RootTile.MenuID == "searchpage"))
            {
                Singleton<SearchController>.GetInstance().EnterSearchMode();
                return;
            }
            
            // By default the parent comes from the current page's root tile, and that tile becomes
            // the focus tile on the parent page.
            string parentMenuId = Singleton<DataManager>.GetInstance().GetParent(currentPage.RootTile)?.MenuID;
            NSTile tile = currentPage.RootTile;

            // For a UG item, CurrentPageMenuID names the item rather than the page, so the parent
            // and the focus tile come from it. With UG content open, the switch is treated as not
            // made from a menu page, so SwitchPage sets no old page to hide.
            if (CommonUtil.CheckUGIem(CurrentState.CurrentPageMenuID))
            {
                parentMenuId = Singleton<DataManager>.GetInstance().GetParent(CurrentState.CurrentPageMenuID)?.MenuID;
                tile = Singleton<DataManager>.GetInstance().GetTile(CurrentState.CurrentPageMenuID);
                if (CurrentState.CurrentUGCount > 0)
                {
                    switchFromMenuPage = false;
                }

                UGManager.Instance.RemoveAll(false);

                // The first return from a UG deep-link launch with no prior action hides the
                // window and stops. Setting CurrentUGDeeplinkReturn lets later returns go on to
                // the parent.
                if (CommonFlag.LaunchedNoActionFlag && !CurrentState.CurrentUGDeeplinkReturn)
                {
                    FSLogger.InfoC("UG deeplink launch");
                    CurrentState.CurrentUGDeeplinkReturn = true;
                    CurrentState.SetWindowVisible(false, true);
                    return;
                }
            }

            // A root tile with no parent, or a parent without an ID, leaves the current page in
            // place.
            if (!string.IsNullOrEmpty(parentMenuId))
            {
                SwitchPage(parentMenuId, tile, switchFromMenuPage, animation);
            }
            else
            {
                FSLogger.ErrorC("SwitchToParentPage Failed!");
            }

            FSLogger.InfoC("Switch To Parent Page End");
        }

        /// <summary>
        /// Show current Page with animation.
        /// </summary>
        public void ShowCurrentPage()
        {
            if (!CurrentState.CurrentPageHidden)
            {
                FSLogger.InfoC("Current page is showing, return.");
                return;
            }
            Singleton<SettingViewPluginPageManager>.GetInstance().Show(currentPage);
            // When a UG item was current, focus goes back to its tile on the page and
            // CurrentPageMenuID is set back to the page's own ID.
            if (CommonUtil.CheckUGIem(CurrentState.CurrentPageMenuID))
            {
                NSTile focusTile = Singleton<DataManager>.GetInstance().GetTile(CurrentState.CurrentPageMenuID);
                Singleton<SettingViewPluginPageManager>.GetInstance().SetFocus(currentPage, focusTile, VPFocusedObj.OnFocused, true);
                CurrentState.CurrentPageMenuID = currentPage.RootTile.MenuID;
            }

            CurrentState.CurrentPageHidden = false;
        }

        /// <summary>
        /// Set focus menu item to Home Page for first launch.
        /// </summary>
        public void InitHomePageFocus()
        {
            // The root page is looked up by ID rather than taken from currentPage; PreloadMenuHome
            // pushes it onto the stack in hidden state.
            var page = pageStack.Find((SettingViewPluginPageBase x) => { return x.RootTile.MenuID == CommonData.RootMenuID; });
            Singleton<SettingViewPluginPageManager>.GetInstance().InitViewFocus(page);
        }

        /// <summary>
        /// Preload Home Page.
        /// </summary>
        public void PreloadMenuHome()
        {
            // Creates the root page hidden and without focus. CreatePage still pushes it, sets
            // CurrentPageMenuID and queues a data update unless a first-render state is active.
            CreatePage(CommonData.RootMenuID, null, false, false);
        }

        private void CreatePage(string menuID, NSTile focusTile, bool selectFocusItem = false, bool showPage = true)
        {
            FSLogger.InfoC("[MENU PERF] CreatePage Start " + menuID);
            NSTile tile = Singleton<DataManager>.GetInstance().GetTile(menuID);
            // A missing tile returns before anything changes, leaving pageStack and currentPage as
            // they were.
            if (tile == null)
            {
                FSLogger.ErrorC("tile == null");
                return;
            }

            // Saved sub-list data for menuID is dropped before its page is built.
            Singleton<DataManager>.GetInstance().TryRemoveSubListDataSaveInMemory(menuID);

            // The page is created under pageStackLayout from the tile's parent ID and the tile
            // itself, and it becomes currentPage before Start, Show or Hide.
            SettingViewPluginPageBase page = Singleton<SettingViewPluginPageManager>.GetInstance().Create(tile.ParentMenuID, pageStackLayout, tile);
            currentPage = page;
            Singleton<SettingViewPluginPageManager>.GetInstance().Start(page);
            if (showPage)
            {
                Singleton<SettingViewPluginPageManager>.GetInstance().Show(page);
            }
            else
            {
                FSLogger.InfoC("[%s1] page not show, so hide.", menuID);
                Singleton<SettingViewPluginPageManager>.GetInstance().Hide(page);
            }

            // Focus is skipped during the first render, when the root page opens on first launch,
            // and for preloaded pages. Otherwise focusTile is focused, with selectFocusItem passed
            // on.
            if (StateMachine.UIStatus.FirstRenderForFirstPageLaunch)
            {
                FSLogger.Info("Wait for performance");
            }
            else if (StateMachine.UIStatus.FirstPageLaunched && menuID == CommonData.RootMenuID)
            {
                FSLogger.Info("Wait for UI, Wait for performance, for FirstPageLaunched");
            }
            else if (!showPage)
            {
                FSLogger.Info("Preload, no need to set focus");
            }
            else
            {
                FSLogger.Info("set focus");
                Singleton<SettingViewPluginPageManager>.GetInstance().SetFocus(page, focusTile, VPFocusedObj.OnFocused, true, selectFocusItem);
            }
            pageStack.Add(page);
            CurrentState.CurrentPageMenuID = menuID;

            // A data update is queued except in the first-render states and for the search page,
            // which SwitchPage refreshes by a view event when it is reused.
            if (StateMachine.UIStatus.FirstRenderForFirstPageLaunch)
            {
                FSLogger.Info("Wait for performance");
            }
            else if (StateMachine.UIStatus.FirstPageLaunched && menuID == CommonData.RootMenuID)
            {
                FSLogger.Info("Wait for UI, Wait for performance, for FirstPageLaunched");
            }
            else if (menuID != "searchpage")
            {
                FSLogger.Info("UpdatePageData");
                LazyDataCommandTask.InsertDataUpdateCommand(new DataCommandArgs(DataCommand.UpdatePageData, menuID));
            }

            FSLogger.InfoC("[MENU PERF] CreatePage End");
        }

        /// <summary>
        /// Update all items in menuID.
        /// </summary>
        /// <param name="menuID">the menu ID on which the child tile comes.</param>
        public void UpdatePageInStack(string menuID)
        {  // Update Page in Stack
            // Pages are matched here by their view model's root menu ID, not by RootTile as
            // ShowPage and SwitchPage do. An unmatched ID does nothing.
            var page = pageStack.Find((SettingViewPluginPageBase x) => { return x.ViewModel.GetRoot().MenuID == menuID; });
            if (page != null)
            {
                page.OnNotify(new PageModelEventArgs(PageEventArgs.PageEventType.ModelDataChanged, null, null, null, null, Singleton<DataManager>.GetInstance().GetTile(page.ViewModel.GetRoot().MenuID)));
            }
        }

        /// <summary>
        /// Update all pages in stack.
        /// </summary>
        public void UpdateAllInStack()
        {  // Update Page in Stack
            // Every stacked page, root first, gets a ModelDataChanged notification with its
            // current root tile.
            pageStack.ForEach(x => { x.OnNotify(new PageModelEventArgs(PageEventArgs.PageEventType.ModelDataChanged, null, null, null, null, Singleton<DataManager>.GetInstance().GetTile(x.ViewModel.GetRoot().MenuID))); });

        }

        /// <summary>
        /// Update  one page UIJson.
        /// </summary>
        /// <param name="menuID">the menu ID on which the child tile comes.</param>
        public void UpdatePageUIJsonInStack(string menuID)
        {  // Update Page in Stack
            var page = pageStack.Find((SettingViewPluginPageBase x) => { return x.ViewModel.GetRoot().MenuID == menuID; });
            if (page != null)
            {
                // Same lookup as UpdatePageInStack, but it raises ViewModelUIJsonChange, which
                // ShowPage and SwitchPage use to refresh the root page after recent items change.
                page.OnNotify(new PageModelEventArgs(PageEventArgs.PageEventType.ViewModelUIJsonChange, null, null, null, null, Singleton<DataManager>.GetInstance().GetTile(page.ViewModel.GetRoot().MenuID)));
            }
        }

        /// <summary>
        /// Update the child page recursively not only seek, and this can be only used for top page;
        /// </summary>
        /// <param name="menuID">the menu ID on which the child tile comes.</param>
        public void UpdateChildrenPage(string menuID, PageEventArgs.PageEventType eventType = PageEventArgs.PageEventType.ModelDataChanged)
        {
            Singleton<SettingViewPluginPageManager>.GetInstance().UpdateChildrenPage(menuID, eventType);
        }

        /// <summary>
        /// Update one item in page.
        /// </summary>
        /// <param name="menuID">the menu ID on which the child tile comes.</param>
        public void UpdateItemInStackPage(string menuID, string pageID)
        {  // Update Item in Page in Stack
            // Nothing happens when menuID has no tile. Otherwise the page whose root ID is pageID
            // gets the item update, and the lookup reads each entry's root tile with
            // null-conditional access.
            if (Singleton<DataManager>.GetInstance().GetTile(menuID) != null) {
                Singleton<SettingViewPluginPageManager>.GetInstance().UpdateItem(pageStack.Find((SettingViewPluginPageBase x) => { return x?.RootTile?.MenuID == pageID; }), Singleton<DataManager>.GetInstance().GetTile(menuID));
            }
        }

        /// <summary>
        /// Update all item in page.
        /// </summary>
        /// <param name="pageMenuID">the page menu ID which on the  child tile comes.</param>
        public void UpdateAllItemInPage(string pageMenuID, PageEventArgs.ViewModelItemUpdateType itemUpdateType = PageEventArgs.ViewModelItemUpdateType.UpdateAll, bool notifyUpdate = true)
        {  // Update Page in Stack
            // A page that is not in the stack is still updated by ID through the page manager's
            // other overload.
            var page = pageStack.Find((SettingViewPluginPageBase x) => { return x?.RootTile?.MenuID == pageMenuID; });
            if (page != null)
            {
                FSLogger.InfoC("Update Page In Stack");
                Singleton<SettingViewPluginPageManager>.GetInstance().UpdateAllItem(page, itemUpdateType, notifyUpdate);
            }
            else
            {
                FSLogger.InfoC("Update Page In ViewPluginPageManager");
                Singleton<SettingViewPluginPageManager>.GetInstance().UpdateAllItem(pageMenuID, itemUpdateType, notifyUpdate);
            }
        }

        /// <summary>
        /// Update the height of the main menu item page once.
        /// </summary>
        public void UpdateMenuItemPageHeight()
        {
            // heightUpdated makes the update run only once. During the first render it returns
            // without setting the flag, so a later call still does the work.
            if (heightUpdated)
            {
                return;
            }

            if (StateMachine.UIStatus.FirstRenderForFirstPageLaunch)
            {
                FSLogger.Info("for performance, update height after first show");
                return;
            }

            FSLogger.Info("UpdateMenuItemPageHeight");
            heightUpdated = true;

            // The mainmenuitempage item on the mainmenu page is updated, and its child pages get a
            // UI JSON change.
            UpdateItemInStackPage("mainmenuitempage", "mainmenu");
            UpdateChildrenPage("mainmenuitempage", PageEventArgs.PageEventType.ViewModelUIJsonChange);
        }

        /// <summary>
        /// Update UI View Focus scale.
        /// </summary>
        public void UpdateViewScale()
        {
            // Same scale rule as CreateMenuViews: (EnlargeScale, EnlargeScale, 1) with focus zoom,
            // otherwise unscaled, with z always 1. ShortcutController is told afterwards.
            Vector3 EnlargeScaleValue = new Vector3(1, 1, 1);
            if (CommonFlag.FocusZoomFlag == true)
            {
                EnlargeScaleValue = new Vector3(CommonUIData.EnlargeScale, CommonUIData.EnlargeScale, 1);
            }
            enlargeLayout.Scale = EnlargeScaleValue;

            Singleton<ShortcutController>.GetInstance().OnEnlargeChanged();
        }

        /// <summary>
        /// Remove pages from the given index to the end of the stack.
        /// </summary>
        /// <param name="start">the start index of the stack.</param>
        /// <param name="destroy">destroy the page or not.</param>
        private void RemoveBackInStack(int start, bool destroy)
        {
            // A start past the last index, which includes any start on an empty stack, does
            // nothing; otherwise everything from start to the top is removed. Example: with Count
            // 4, start 4 returns at once and start 2 removes indexes 2 and 3.
            if (start > pageStack.Count - 1)
            {
                return;
            }
            RemoveRangeInStack(start, pageStack.Count - 1, destroy);
        }

        /// <summary>
        /// Remove layout from stack, and destroy it.
        /// </summary>
        /// <param name="start">the start index of the stack.</param>
        /// <param name="end">the end index of the stack.</param>
        /// <param name="destroy">destroy the layout or not.</param>
        private void RemoveRangeInStack(int start, int end, bool destroy)
        {
            FSLogger.InfoC($"{start} {end} {pageStack.Count}");
            // GetRange copies the entries first, so removing from pageStack inside the loop does
            // not disturb the iteration. The count end - start + 1 must not be negative and the
            // range must lie inside the list, or GetRange throws.
            var removeList = pageStack.GetRange(start, (end - start + 1));
            if (removeList != null && removeList.Count > 0)
            {
                foreach (var removeHandle in removeList)
                {
                    pageStack.Remove(removeHandle);
                    // With destroy false, a page is only unlinked and stays alive for whoever
                    // holds it, as SwitchPage does with the outgoing top page.
                    if (destroy)
                    {
                        Singleton<SettingViewPluginPageManager>.GetInstance().Destroy(removeHandle);
                    }
                }
            }
        }

        /// <summary>
        /// Show the current Page and focus the current item on it.
        /// </summary>
        public void FocusToPage(bool withAni = false)
        {
            FSLogger.InfoC("FocusToPage Start" );

            Singleton<SettingViewPluginPageManager>.GetInstance().Show(currentPage);

            // With withAni, the panel width animates to the page's width, and the first return
            // from a UG deep-link launch hides the window and stops before any focus change.
            if (withAni)
            {
                if (currentPage.MainView is MenuViewBase)
                {
                    UpdatePanelWidth((currentPage.MainView as MenuViewBase).GetPageViewSize().Width);
                }
                if (CommonFlag.LaunchedNoActionFlag && !CurrentState.CurrentUGDeeplinkReturn)
                {
                    FSLogger.InfoC("UG deeplink launch");
                    CurrentState.CurrentUGDeeplinkReturn = true;
                    CurrentState.SetWindowVisible(false, true);
                    return;
                }
            }
            
            // update model data before return
            string menuID = CurrentState.CurrentPageMenuID;

            // menuID is read before CurrentPageMenuID is reset to the page's ID below, so focus
            // goes to the item that was current, such as a UG item, while the state returns to its
            // page.
            Dictionary<string, string> passargsDit = Singleton<DataProvider>.GetInstance().GetItemSettingsUIArgsList(menuID);

                FSLogger.ErrorC("FocusToPage : %s1", menuID);
                Singleton<SettingViewPluginPageManager>.GetInstance().SetFocus(currentPage, Singleton<DataManager>.GetInstance().GetTile(menuID), VPFocusedObj.OnFocused);
                CurrentState.CurrentView = AppView.View_Menu;
                CurrentState.CurrentPageMenuID = currentPage.RootTile.MenuID;

                // Popup items (popup arg "true") and the ExpertSettings page queue a page data
                // update. The ID tested and updated is the page's, which was set just above.
                if ((passargsDit.TryGetValue("popup", out string isPopupItem) && isPopupItem == "true") || CurrentState.CurrentPageMenuID == "ExpertSettings")
                {
                    LazyDataCommandTask.InsertDataUpdateCommand(new DataCommandArgs(DataCommand.UpdatePageData, CurrentState.CurrentPageMenuID));
                }

            FSLogger.InfoC("FocusToPage End");
        }

        /// <summary>
        /// Focus the current shown Page.
        /// </summary>
        public void FocusToCurrentShowPage()
        {
            Singleton<SettingViewPluginPageManager>.GetInstance().SetFocus(currentPage, null, VPFocusedObj.OnFocused);
        }

        /// <summary>
        /// Focus the current Page for the first render.
        /// </summary>
        public void FocusToFirstPageForFirstRender()
        {
            FSLogger.InfoC("FocusToFirstPageForFirstRender Start" );

            // Same call as FocusToCurrentShowPage, plus the true flag that ShowPage, SwitchPage
            // and CreatePage also pass.
            Singleton<SettingViewPluginPageManager>.GetInstance().SetFocus(currentPage, null, VPFocusedObj.OnFocused, true);

            FSLogger.InfoC("FocusToFirstPageForFirstRender End" );
        }

        /// <summary>
        /// Recursively looks for the nearest ancestor in the stack as ancestor id of(menuID).
        /// </summary>
        /// <param name="menuID">The menu ID.</param>
        private int FindAncestorInStack(string menuID)
        {
            // Walks up the parent chain one level per call until an ancestor is found in the
            // stack, or returns -1 when no parent is left, so the nearest stacked ancestor wins.
            // Example: for c, whose parent b is not stacked and whose grandparent a sits at index
            // 1, the result is 1.
            NSTile ancestor = Singleton<DataManager>.GetInstance().GetParent(menuID);
            if (ancestor == null)
            {
                return -1;
            }
            int pageIndex = pageStack.FindIndex((SettingViewPluginPageBase x) => { return x.RootTile.MenuID == ancestor.MenuID; });
            if (pageIndex>= 0)
            {
                return pageIndex;
            }
            return FindAncestorInStack(ancestor.MenuID);
        }

        /// <summary>
        /// Update the page voice guide.
        /// </summary>
        public void GetCurrPageVoiceGuide(ref string title, ref string info)
        {
            // The three IDs are static, so the page-read history is shared by all instances and is
            // cleared by OnPause.
            currPageMenuIDForVoiceGuide = currentPage.RootTile.MenuID;
            FSLogger.Info($"{currPageMenuIDForVoiceGuide} <- {prePageMenuIDForVoiceGuide} backup {prePageMenuIDForVoiceGuideBackup} ReadFocusedItemAgain {TTSWrapper.ReadFocusedItemAgain}");
            bool ReadBackup = false;
            // Reading the same page again is allowed once, when TTS asks to read the focused item
            // again and the last two recorded pages differ. Example: with backup "" and previous
            // and current both "sound", the read happens and backup becomes "sound", so a third
            // call with the same values reads nothing.
            if (TTSWrapper.ReadFocusedItemAgain
                && (prePageMenuIDForVoiceGuide != prePageMenuIDForVoiceGuideBackup)
                && (prePageMenuIDForVoiceGuide == currPageMenuIDForVoiceGuide))
            {
                FSLogger.Info("Reset first tts");
                ReadBackup = true;
            }

            // title and info change only when the page differs from the last one read or a repeat
            // read is allowed; otherwise they stay as passed in.
            if ((prePageMenuIDForVoiceGuide != currPageMenuIDForVoiceGuide) || ReadBackup)
            // update tts data 
            {
                prePageMenuIDForVoiceGuideBackup = prePageMenuIDForVoiceGuide;
                prePageMenuIDForVoiceGuide = currPageMenuIDForVoiceGuide;
                title = currentPage.RootTile.title;
                // An empty title is filled from the display name only for the root menu; other
                // pages keep it empty.
                if (string.IsNullOrEmpty(title))
                {
                    if (currPageMenuIDForVoiceGuide == CommonData.RootMenuID)
                    {
                        string name = string.Empty;
                        Singleton<DataProvider>.GetInstance().GetItemDisplayName(currPageMenuIDForVoiceGuide, ref name);
                        title = name;
                    }
                }
                {
                    // A separator is appended to both title and info whenever this branch runs,
                    // and then the view's first voice-guide tail is appended to info.
                    title = title + ", ";
                    info = info + ", ";
                }

                info = info + currentPage.MainView?.GetViewFirstVoiceGuideTailStr();

            }
            FSLogger.Info("pageTTS title: " + title + " info: " + info);
        }

        /// <summary>
        /// Initialize PageSwitchAnimation instance .
        /// </summary>
        public void InitPageAnimation()
        {
            // Creates the animation once and subscribes to its Finished event; later calls do
            // nothing until DestroyPageAnimation disposes it.
            if (pageSwitchAnimation == null)
            {
                FSLogger.InfoC("Init pageSwitchAnimation");

                pageSwitchAnimation = new PageSwitchAnimation();
                pageSwitchAnimation.Finished += OnPageSwitchAnimationFinished;
            }
        }

        /// <summary>
        /// Destroy PageSwitchAnimation instance .
        /// </summary>
        public void DestroyPageAnimation()
        {
            if (pageSwitchAnimation != null)
            {
                FSLogger.InfoC("Destroy pageSwitchAnimation");

                // The handler is removed before disposal, so the disposed animation no longer
                // refers back to this instance.
                pageSwitchAnimation.DestroyBasicCurve();
                pageSwitchAnimation.Finished -= OnPageSwitchAnimationFinished;
                EraseUtil.DisposeAndEraseAni(ref pageSwitchAnimation);
            }
        }

        /// <summary>
        /// OnPageSwitchAnimationFinished event .
        /// </summary>
        private void OnPageSwitchAnimationFinished(object sender, EventArgs e)
        {
            FSLogger.InfoC("PageSwitchAnimation_Finished");

            // Also called directly with isForceStop when a switch is cut short. The old and new
            // pages and destroyOldPage are read from the animation, which received them through
            // setInfo.
            PageSwitchAnimation aniSender = sender as PageSwitchAnimation;
            if (aniSender != null)
            {
                bool updateView = false;
                Singleton<SettingViewPluginPageManager>.GetInstance().Hide(aniSender.oldPage);
                if (aniSender.destroyOldPage)
                {
                    Singleton<SettingViewPluginPageManager>.GetInstance().Destroy(aniSender.oldPage);
                }

                // OnPageShowAnimationFinished runs unless the args say the animation was
                // force-stopped; plain EventArgs count as a normal finish.
                SettingAnimationEventArgs targ = e as SettingAnimationEventArgs;
                if (targ != null)
                {
                    if (!targ.isForceStop)
                    {
                        updateView = true;
                    }
                }
                else
                {
                    updateView = true;
                }
                if (updateView)
                {
                    MenuViewBase viewBase = aniSender.newPage.MainView as MenuViewBase;
                    if (viewBase != null)
                    {
                        viewBase.OnPageShowAnimationFinished();
                    }
                }

                // Clipping is turned off here, after the switch, for pages in
                // DisableMenuClippedPageList, since SwitchPage turned it on at the start.
                if (CommonData.DisableMenuClippedPageList.Contains(currentPage?.RootTile?.MenuID))
                {
                    CurrentState.SetMenuClippedEnable(false);
                }
            }
        }

        /// <summary>
        /// Update the pivot points when the UI direction changes.
        /// </summary>
        /// <param name="direction">The lang direction.</param>
        public void OnUIDirectionChanged(UIDirection direction)
        {
            // enlargeLayout's pivot comes from CurrentState.CurrentUIDirection, while
            // menuClipLayout uses the direction argument. LTR anchors to the left corners and any
            // other direction to the right ones.
            enlargeLayout.PivotPoint = ((CurrentState.CurrentUIDirection == UIDirection.LTR) ? ParentOrigin.BottomLeft : ParentOrigin.BottomRight);
            menuClipLayout.ParentOrigin = (direction == UIDirection.LTR) ? ParentOrigin.TopLeft : ParentOrigin.TopRight;
            menuClipLayout.PivotPoint = (direction == UIDirection.LTR) ? Tizen.NUI.ParentOrigin.TopLeft : Tizen.NUI.ParentOrigin.TopRight;
            Singleton<FirstDepthViewLighting>.GetInstance().OnUIDirectionChanged();
        }

        /// <summary>
        /// Show CalibrationPage.
        /// </summary>
        public void ShowCalibrationPage(string menuID, NSTile focusTile)
        {
            FSLogger.InfoC("ShowCalibrationPage " + menuID);

            // CurrentPageMenuID is set to menuID, but pageStack and currentPage are left alone.
            // The calibration views go under fullViewFrameLayout, outside the menu panel.
            CurrentState.CurrentPageMenuID = menuID;
            CalibrationView.Instance.CreateViews(fullViewFrameLayout, focusTile);
            CalibrationView.Instance.OnShow();
        }

        /// <summary>
        /// Prepare UG common view.
        /// </summary>
        public void PrepareUGView(Layout desLayout = null)
        {
            FSLogger.InfoC("add UG");
            // RIS is hidden through a view event before any UG content is prepared.
            Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.HideRis);

            string menuID = CurrentState.CurrentPageMenuID;
            // An empty current menu ID stops here, before any UG work.
            if (string.IsNullOrEmpty(menuID))
            {
                FSLogger.ErrorC("Error page ID");
                return;
            }
            string type = "";
            Dictionary<string, string> passargsDit = Singleton<DataProvider>.GetInstance().GetItemSettingsUIArgsList(menuID);

            // With a destination layout, only the network menu gets a type; any other menu keeps
            // an empty type.
            if (desLayout != null)
            {
                if (menuID == "network")
                {
                    type = "org.tizen.appfw.gadget.SavedAPUG";
                }
            }
            else
            {
                // Without a destination, the type is chosen in this order: the after-uistyle arg,
                // the BTSpeakerList speaker type, the two picturemode IDs, signlanguage, and
                // finally the item's settings UI name. An after-uistyle other than ui-gadget, or
                // one with no after-typename, leaves the type empty.
                if (passargsDit.TryGetValue("after-uistyle", out string style))
                {
                    if (style == "ui-gadget" && passargsDit.TryGetValue("after-typename", out string typeName))
                    {
                        type = typeName;
                    }
                }
                else if (CommonUtil.GetSelectSpeakerType(menuID) == SelectSpeakerType.BTSpeakerList)
                {
                    type = "org.tizen.appfw.gadget.BluetoothGadget";
                }
                else if (menuID == "picturemode_589828" || menuID == "picturemode_589829")
                {
                    type = "org.tizen.appfw.gadget.CustomPicture";
                }
                else if (menuID == "signlanguage")
                {
                    type = "org.tizen.appfw.gadget.SignLanguageDisabledInfo";
                }
                else
                {
                    Singleton<DataProvider>.GetInstance().GetItemSettingsUIName(menuID, ref type);
                }
            }

            List<string> ugArgs = Singleton<MenuControl>.GetInstance().GetUGArgsList();
            bool bPanel = true;
            string strPopup = "false";
            // TryGetValue writes null when popup is missing, replacing the "false" default. Null
            // does not equal "true", so such items are not treated as popups.
            passargsDit.TryGetValue("popup", out strPopup);
            // Each UG arg has the form key::value, and entries that do not split into exactly two
            // parts are skipped. ugPopup::ignore turns popup mode off, and item::qrcode hides the
            // menu view.
            foreach (string arg in ugArgs)
            {
                string[] ugParam = arg.Split("::");
                if (ugParam.Length != 2)
                {
                    continue;
                }
                if (ugParam[0] == "ugPopup" && ugParam[1] == "ignore")
                {
                    bPanel = false;
                }
                if (ugParam[0] == "item" && ugParam[1] == "qrcode")
                {
                    HideFullView();
                }
            }

            if (menuID == "signlanguage")
            {
                strPopup = "true";
            }

            // Popup mode wins when popup is "true" and not ignored, even if desLayout is given.
            // Tile mode goes into desLayout. Otherwise page mode uses UGLayout, and only page mode
            // sets the auto-hide time and the panel width.
            if (strPopup == "true" && bPanel == true)
            {
                // Popup
                UGManager.Instance.PrepareUGView(UGLayout, UGType.Popup);
                UGManager.Instance.LaunchUG(type);
            }
            else if (desLayout != null)
            {
                // Tile
                UGManager.Instance.PrepareUGView(desLayout, UGType.Tile);
                UGManager.Instance.LaunchUG(type);
            }
            else
            {
                // Page
                UGManager.Instance.PrepareUGView(UGLayout, UGType.Page);
                UGManager.Instance.LaunchUG(type);

                CurrentState.SetAutoHideTime(TimerUtil.GetItemTimeOut(menuID));

                // A width arg of Large or XLarge picks that width, and any other value picks the
                // standard one. With no width arg, the two named gadget types and items accepted
                // by CheckLargeWidthUG use the large width.
                int panelWidth = CommonUIData.StandardPanelWidth;
                if (passargsDit.TryGetValue("width", out string width))
                {
                    if (width == "Large")
                    {
                        panelWidth = CommonUIData.LargePanelWidth;
                    }
                    else if (width == "XLarge")
                    {
                        panelWidth = CommonUIData.XLargePanelWidth;
                    }
                    else
                    {
                        panelWidth = CommonUIData.StandardPanelWidth;
                    }
                }
                else
                {
                    FSLogger.InfoC("width not detected");
                    if (type == "org.tizen.appfw.gadget.AboutTVGadget"
                        || type == "org.tizen.appfw.gadget.WooferEqualizerGadget"
                        || CommonUtil.CheckLargeWidthUG(menuID))
                    {
                        panelWidth = CommonUIData.LargePanelWidth;
                    }
                    else
                    {
                        panelWidth = CommonUIData.StandardPanelWidth;
                    }
                }

                // A deep-link UG hides the page and sizes the panel and the UG at once. Otherwise
                // running animations stop, and the panel width and the UG show animate together
                // with the page's opacity layout. The deep-link flag is cleared either way.
                if(CurrentState.CurrentUGDeeplink == true)
                {
                    HidePage(true);
                    UpdatePanelWidth(panelWidth, false);
                    UGManager.Instance.UpdateWidth(panelWidth);
                }
                else
                {
                    StopAllPlayingAnimation();
                    UpdatePanelWidth(panelWidth);
                    UGManager.Instance.ShowAnimation(panelWidth, (currentPage.MainView as MenuViewBase)?.GetAnimationOpacityLayout());
                }
                CurrentState.CurrentUGDeeplink = false;
            }
            UGLayout.UpdateLayout();
        }

        /// <summary>
        /// Update UG width.
        /// </summary>
        public void UpdateUGWidth(string widthType)
        {
            // Large and XLarge map to their widths, and any other string, including null, gives
            // the standard width. Panel and UG are resized together, with the panel animated by
            // default.
            if (widthType == "Large")
            {
                UpdatePanelWidth(CommonUIData.LargePanelWidth);
                UGManager.Instance.UpdateWidth(CommonUIData.LargePanelWidth);
            }
            else if (widthType == "XLarge")
            {
                UpdatePanelWidth(CommonUIData.XLargePanelWidth);
                UGManager.Instance.UpdateWidth(CommonUIData.XLargePanelWidth);
            }
            else
            {
                UpdatePanelWidth(CommonUIData.StandardPanelWidth);
                UGManager.Instance.UpdateWidth(CommonUIData.StandardPanelWidth);
            }
        }

        /// <summary>
        /// Show ToolsMenu View.
        /// </summary>
        public void ShowToolsMenu(string strFocusItemId="", bool bForceFocusPreItem=false)
        {
            FSLogger.InfoC("ShowToolsMenu Start" );
            // The tools menu is built under fullViewFrameLayout, outside the clipped panel.
            ToolsMenuView.Instance.Show(fullViewFrameLayout, strFocusItemId, bForceFocusPreItem);
            FSLogger.InfoC("ShowToolsMenu End" );
        }

        /// <summary>
        /// Create RIS
        /// </summary>
        public void CreateRIS(RISData data, string positionY)
        {
            // The RIS layout and manager are built once, on the first call. risLayout joins
            // enlargeLayout next to the menu wrapper, so the Fit width covers both.
            if(risManagerInitFlag == false)
            {
                risManagerInitFlag = true;

                risLayout = new Layout(LayoutTypes.Frame)
                {
                    UnitSize = new UnitSize(CommonUIData.RisWidth, CommonUIData.StandardPanelHeight),
                };
                enlargeLayout.Add(risLayout);

                menuFrameLayout.UpdateLayout();
                menuFrameLayoutWrapper.UpdateLayout();
                fullViewLayout.UpdateLayout();

                risManager = new RISManager();
                risManager.Init(risLayout);
            }

            // positionY is parsed with the invariant culture and made relative to the menu's top
            // edge (Item3 of GetMenuScreenPosition). Example: "500" with the menu top at 120 gives
            // 380. A non-numeric string makes int.Parse throw.
            risManager.CreateRIS(data, int.Parse(positionY, CultureInfo.InvariantCulture) - (int)GetMenuScreenPosition().Item3);
        }

        private void DestroyRIS()
        {
            // Only the layout is disposed here; Destroy has already destroyed risManager before
            // this runs.
            EraseUtil.DisposeAndEraseLayout(ref risLayout);
        }

        public void ShowMovingPositioner() {
            if (risManagerInitFlag)
            {
                risManager.ShowMovingPositioner();
            }
        }

        /// <summary>
        /// Update RIS
        /// </summary>
        public void UpdateRIS(RISData data, string positionY)
        {
            // Same offset as CreateRIS, but it does nothing until CreateRIS has run.
            if(risManagerInitFlag == true)
            {
                risManager.UpdateRIS(data, int.Parse(positionY, CultureInfo.InvariantCulture) - (int)GetMenuScreenPosition().Item3);
            }
        }

        /// <summary>
        /// Update RIS Preview
        /// </summary>
        public void UpdateRISPreview(string menuId, string itemIndex)
        {
            if(risManagerInitFlag == true)
            {
                risManager.UpdateRISPreview(menuId, itemIndex);
            }
        }

        /// <summary>
        /// Show RIS
        /// </summary>
        public void ShowIS()
        {
            if(risManagerInitFlag == true)
            {
                risManager.ShowRIS();
            }
        }

        /// <summary>
        /// Update position of RIS
        /// </summary>
        public void SwitchRIS(RISAnimationDirection direction)
        {
            if(risManagerInitFlag == true)
            {
                risManager.SwitchRIS(direction);
            }
        }

        /// <summary>
        /// Hide RIS
        /// </summary>
        public void HideRIS(bool animation = true)
        {
            if(risManagerInitFlag == true)
            {
                risManager.HideRIS(animation);
            }
        }

        /// <summary>
        /// Create Loading View (Lazy) - called by ShowLoading()
        /// </summary>
        private void CreateLoadingView()
        {
            FSLogger.InfoC("[MENU PERF] CreateLoadingView Start");

            // Built on the first ShowLoading call. The layout fills menuClipLayout and centers its
            // content, so the spinner sits in the middle of the panel area.
            loadingLayout = new Layout(LayoutTypes.Linear)
            {
            };
            loadingLayout.LayoutParam.Align = Aligns.Center;
            loadingLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fill;
            loadingLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
            menuClipLayout.Add(loadingLayout);

            loading = new Loading("C_Loading_01")
            {
                Focusable = true,
                UnitSize = new UnitSize(7, 7),
            };
            // The spinner starts hidden, and ShowLoading and HideLoading toggle it. It is
            // focusable so ShowLoading can move focus to it.
            loading.Hide();
            loadingLayout.Add(loading);

            // This flag tells ShowLoading, HideLoading, Show and Hide whether the loading views
            // exist.
            loadingViewCreateFlag = true;

            FSLogger.InfoC("[MENU PERF] CreateLoadingView End");
        }

        /// <summary>
        /// Destroy LoadingView if it was created
        /// </summary>
        private void DestroyLoadingView()
        {
            EraseUtil.DisposeAndErase(ref loading);
            EraseUtil.DisposeAndEraseLayout(ref loadingLayout);
        }

        /// <summary>
        /// Show LoadingView
        /// </summary>
        public void ShowLoading(int timeout = -1, bool focusToLoading = true)
        {
            FSLogger.InfoC("ShowLoading Start" );

            // Nothing happens without a current page or while loading already shows, so repeated
            // calls neither add handlers twice nor restart the timer.
            if ((currentPage != null) && (loadingViewShowFlag == false))
            {
                if (loadingViewCreateFlag == false)
                {
                    CreateLoadingView();
                }

                loading.Show();

                // With focusToLoading, the spinner takes focus, and its key handler swallows every
                // key until HideLoading removes it.
                if (focusToLoading == true)
                {
                    loading.KeyEvent += OnLoadingKeyEvent;
                    FocusManager.Instance.SetCurrentFocusView(loading);
                }

                loadingViewShowFlag = true;
                menuFrameLayout.UpdateLayout();

                // System.Timers.Timer takes milliseconds, and a timeout of 0 or less, like the
                // default -1, means no automatic hide. Example: 3000 hides the spinner after about
                // three seconds.
                if (timeout > 0)
                {
                    CreateHideLoadingTimer((uint)timeout);
                    hideLoadingTimer.Start();
                }
            }

            FSLogger.InfoC("ShowLoading End");
        }

        /// <summary>
        /// Hide LoadingView
        /// </summary>
        public void HideLoading(bool focusToPage)
        {
            FSLogger.InfoC($"HideLoading Start loadingViewShowFlag {loadingViewShowFlag}" );

            // All three conditions must hold; otherwise the call only logs.
            if ((currentPage != null) && (loadingViewCreateFlag == true) && (loadingViewShowFlag == true))
            {
                loading.KeyEvent -= OnLoadingKeyEvent;
                loading.Hide();

                // With focusToPage, focus returns through FocusToPage without animation, which
                // also queues the data update for popup items.
                if (focusToPage == true)
                {
                    FocusToPage();
                }

                loadingViewShowFlag = false;
                menuFrameLayout.UpdateLayout();
            }

            FSLogger.InfoC("HideLoading End");
        }

        /// <summary>
        /// Ignore key event.
        /// </summary>
        private bool OnLoadingKeyEvent(object source, View.KeyEventArgs e)
        {
            FSLogger.Info($"ignore key {e.Key.KeyPressedName} state {e.Key.State}");
            // Returning true consumes the key, so keys do not pass on to other views while loading
            // has focus.
            return true;
        }

        /// <summary>
        /// Create Timer. Show LoadingView invoke hide LoadingView after seconds.
        /// </summary>
        private void CreateHideLoadingTimer(uint timeout)
        {
            // An existing timer is reused by changing its interval. A new one is created without
            // being started, with its Elapsed handler attached, and ShowLoading starts it.
            if (hideLoadingTimer != null)
            {
                hideLoadingTimer.Interval = timeout;
                return;
            }

            hideLoadingTimer = new global::System.Timers.Timer(timeout);
            hideLoadingTimer.Elapsed += OnHideLoadingTimerElapsed;
        }

        /// <summary>
        /// Destroy Timer.
        /// </summary>
        private void DistroyHideLoadingTimer()
        {
            if (hideLoadingTimer != null)
            {
                // The timer is stopped, unhooked, disposed and set to null, so a later ShowLoading
                // creates a new one.
                hideLoadingTimer.Stop();
                hideLoadingTimer.Elapsed -= OnHideLoadingTimerElapsed;
                hideLoadingTimer.Dispose();
                hideLoadingTimer = null;
            }
        }

        /// <summary>
        /// Event occurred after timeout.
        /// </summary>
        private void OnHideLoadingTimerElapsed(object sender, global::System.Timers.ElapsedEventArgs e)
        {
            FSLogger.InfoC("OnHideLoadingTimerElapsed");
            // Elapsed fires on a thread-pool thread, so HideLoading is posted through
            // FSEventManager instead of being called here. The timer auto-resets by default, so it
            // is stopped after the first tick.
            FSEventManager.Send<FSEventManager.Object>(f =>
            {
                HideLoading(true);
            }, null, FSEventManager.Priority.Normal);
            hideLoadingTimer.Stop();
        }

        /// <summary>
        /// Set or Cancel Menu Dim.
        /// </summary>
        public void SetMenuDimEnable(bool enable, bool changeFocus )
        {
            if (enable == true) // Enable Dim
            {
                // IsMenuDim in CurrentState keeps repeated enable or disable calls from redoing
                // the work.
                if (CurrentState.IsMenuDim == false) // currently not Dim
                {
                    // The dim view is created once and only shown again on later calls. It fills
                    // menuClipLayout and is raised to the top.
                    if(menuDimView == null)
                    {
                        menuDimView = new Tizen.TV.FLUX.Component.Component()
                        {
                            Name = "MenuDimView",
                            Focusable = true,
                            UnitCornerRadius = GUIConfig.ROUND_CORNER_SUPPORT ? 4 : 0,
                            WidthResizePolicy = ResizePolicyType.FillToParent,
                            HeightResizePolicy = ResizePolicyType.FillToParent,
                            BackgroundColor = new Color(0x13 / 255.0f, 0x1d / 255.0f, 0x22 / 255.0f, 0.4f),
                        };

                        // Tap, hover and touch input are enabled so the dim view receives them and
                        // its handlers can consume them.
                        menuDimView.InputEnabler["Tap"] = true;
                        menuDimView.InputEnabler["Hover"] = true;
                        menuDimView.InputEnabler["Touch"] = true;

                        menuDimView.KeyEvent += MenuDimViewKeyEvent;
                        menuDimView.TouchEvent += MenuDimViewTouchEvent;// It is necessary if the dimview does not block the wheel events.
                        menuDimView.WheelEvent += MenuDimViewWheelEvent;
                        menuDimView.RaiseToTop();
                        menuClipLayout.Add(menuDimView);

                        menuFrameLayout.UpdateLayout();
                    }
                    else
                    {
                        menuDimView.Show();
                    }

                    CurrentState.IsMenuDim = true;
                }
                else
                {
                    FSLogger.InfoC("Already Dim");
                }

                // The focus is saved even when the menu is already dimmed, so a second enable with
                // changeFocus replaces the saved view with whatever has focus at that time.
                if(changeFocus)
                {
                    focusViewPreviousDim = FocusManager.Instance.GetCurrentFocusView();
                    FocusManager.Instance.SetCurrentFocusView(menuDimView);
                }
            }
            else // Disable Dim
            {
                // Disabling only hides the view; it stays for reuse until DestroyMenuDimView.
                if (CurrentState.IsMenuDim == true) // currently Dim
                {
                    menuDimView?.Hide();

                    CurrentState.IsMenuDim = false;
                }
                else
                {
                    FSLogger.InfoC("Already Cancel Dim");
                }

                // Focus goes back to the view saved when dimming, if there is one.
                if(changeFocus)
                {
                    RestoreDimFocus();
                }
            }
        }

        private void DestroyMenuDimView()
        {
            // Nothing to do if the dim view was never created; otherwise its handlers are detached
            // before disposal.
            if (menuDimView == null)
            {
                return;
            }
            menuDimView.KeyEvent -= MenuDimViewKeyEvent;
            menuDimView.TouchEvent -= MenuDimViewTouchEvent;
            menuDimView.WheelEvent -= MenuDimViewWheelEvent;

            EraseUtil.DisposeAndEraseComponent(ref menuDimView);
        }

        /// <summary>
        /// The wheel and touch handlers return true to consume the event while the dim view is hit.
        /// </summary>
        private bool MenuDimViewWheelEvent(object source, View.WheelEventArgs e)
        {
            return true;
        }

        private bool MenuDimViewTouchEvent(object source, View.TouchEventArgs e)
        {
            return true;
        }

        private bool MenuDimViewKeyEvent(object source, View.KeyEventArgs e)
        {
            FSLogger.InfoC("State: %s1, KeyPressedName: %s2", e.Key.State.ToString(), e.Key.KeyPressedName);
            // Key down is consumed except for XF86Home and XF86Exit, which pass through; key up is
            // never consumed.
            if(e.Key.State == Key.StateType.Down)
            {
                if(e.Key.KeyPressedName == "XF86Home" || e.Key.KeyPressedName == "XF86Exit")
                {
                    return false;
                }

                return true;
            }
            return false;
        }

        public void RestoreDimFocus()
        {
            // The saved view is restored once and then cleared, so a second call only logs.
            if (focusViewPreviousDim != null)
            {
                FocusManager.Instance.SetCurrentFocusView(focusViewPreviousDim);
                focusViewPreviousDim = null;
            }
            else
            {
                FSLogger.InfoC("focusViewPreviousDim is null");
            }
        }

        public void SetMenuClippedEnable(bool enable)
        {
            FSLogger.InfoC("SetMenuClippedEnable: %s1 => %s2", menuClippedEnable.ToString(), enable.ToString());
            // An unchanged value returns early. menuClippedEnable mirrors the clipping mode of
            // menuClipLayout, which starts clipped.
            if (enable == menuClippedEnable)
            {
                return;
            }

            menuClippedEnable = enable;
            menuClipLayout.ClippingMode = (menuClippedEnable == true) ? ClippingModeType.ClipChildren : ClippingModeType.Disabled;
        }

        public void ResizeScreenView()
        {
            // The focus-zoom scale is applied again, the menu is realigned for the current
            // orientation and laid out from the root, and RIS is hidden without animation before
            // the search controller resizes.
            if (enlargeLayout != null)
            {
                Vector3 EnlargeScaleValue = new Vector3(1, 1, 1);
                if (CommonFlag.FocusZoomFlag == true)
                {
                    EnlargeScaleValue = new Vector3(CommonUIData.EnlargeScale, CommonUIData.EnlargeScale, 1);
                }
                enlargeLayout.Scale = EnlargeScaleValue;
            }

            UpdateMenuPosition();
            rootLayout.UpdateLayout();
            HideRIS(false);
            Singleton<SearchController>.GetInstance().ResizeScreenView();
        }

        /// <summary>
        /// Update Page Dim.
        /// </summary>
        public void UpdatePageDim(bool dim)
        {
            FSLogger.InfoC("SetDim -> %s1", CommonUtil.Bool2String(dim));
            // Dimming only lowers the page stack's opacity to 0.4; full opacity is 1.0.
            pageStackLayout.Opacity = dim ? 0.4f : 1.0f;
        }

        /// <summary>
        /// Update Panel Width.
        /// </summary>
        public void UpdatePanelWidth(int width, bool animation = true)
        {
            FSLogger.InfoC("Update Panel Width, from %d1 to %d2", currentPanelWidth, width);

            // currentPanelWidth starts at 0, so the first call with a nonzero width always
            // applies. Equal widths are ignored, so repeated calls do nothing.
            if (currentPanelWidth == width)
            {
                FSLogger.InfoC("Same width, ignore");
                return;
            }

            // The width is stored before any animation, so GetMenuScreenPosition and later calls
            // see the target width at once.
            currentPanelWidth = width;

            if (animation == true && GUIConfig.SupportAnimation)
            {
                // A new alpha function is built on each animated call and passed to every
                // AnimateTo, replacing the animation's default alpha function for these targets.
                ALPHAFUNCTION_FLUX_BASIC = new AlphaFunction(new Vector2(0f, 0f), new Vector2(0.0f, 1.0f));
                if (UpdatePanelWidthAnimation == null)
                {
                    // The animation is created once and reused; it is stopped and cleared before
                    // new targets are added, so a new width change replaces one still running.
                    UpdatePanelWidthAnimation = new FluxAnimation(500);
                    UpdatePanelWidthAnimation.DefaultAlphaFunction = CommonUIData.ALPHAFUNCTION_FLUX_BEZIER;
                    UpdatePanelWidthAnimation.EndAction = Animation.EndActions.StopFinal;
                }

                UpdatePanelWidthAnimation.Stop();
                UpdatePanelWidthAnimation.Clear();

                FSLogger.InfoC("Animate panel width to %d1", width);

                // The same width goes to every panel part: frame, clip layout, page stack, blur
                // wrapper, blur view when present, and inner line.
                UpdatePanelWidthAnimation.AnimateTo(menuFrameLayout, "UnitSizeWidth", width, ALPHAFUNCTION_FLUX_BASIC);
                UpdatePanelWidthAnimation.AnimateTo(menuClipLayout, "UnitSizeWidth", width, ALPHAFUNCTION_FLUX_BASIC);
                UpdatePanelWidthAnimation.AnimateTo(pageStackLayout, "UnitSizeWidth", width, ALPHAFUNCTION_FLUX_BASIC);
                UpdatePanelWidthAnimation.AnimateTo(blurWrapper, "UnitSizeWidth", width, ALPHAFUNCTION_FLUX_BASIC);
                if (blurView != null)
                {
                    UpdatePanelWidthAnimation.AnimateTo(blurView, "UnitSizeWidth", width, ALPHAFUNCTION_FLUX_BASIC);
                }
                UpdatePanelWidthAnimation.AnimateTo(blurInnerLine, "UnitSizeWidth", width, ALPHAFUNCTION_FLUX_BASIC);
                UpdatePanelWidthAnimation.Play();
            }
            else
            {
                FSLogger.InfoC("Update panel width to %d1", width);

                menuFrameLayout.UnitSizeWidth = width;
                menuClipLayout.UnitSizeWidth = width;
                pageStackLayout.UnitSizeWidth = width;
                blurWrapper.UnitSizeWidth = width;
                if (blurView != null)
                {
                    blurView.UnitSizeWidth = width;
                }
                blurInnerLine.UnitSizeWidth = width;

                // Without animation, layout is updated at once and the current view is told its
                // show animation finished; the animated path does not make this call.
                menuFrameLayout.UpdateLayout();
                menuFrameLayoutWrapper.UpdateLayout();
                fullViewLayout.UpdateLayout();
                (currentPage?.MainView as MenuViewBase)?.OnPageShowAnimationFinished();
            }

            if (CommonData.DisableMenuClippedPageList.Contains(currentPage?.RootTile?.MenuID))
            {
                CurrentState.SetMenuClippedEnable(false);
            }
        }

        // Align the menu according to the current window orientation
        private void UpdateMenuPosition()
        {

            FSLogger.InfoC("UpdateMenuPosition +");

            if (fullViewLayout == null)
            {
                FSLogger.InfoC("fullViewLayout is null");
                return;
            }

            // Either landscape orientation aligns the menu to the top with a bottom padding of 15;
            // any other orientation aligns it left with no bottom padding. The left padding is 10
            // in both cases.
            if (CurrentState.CurrentWindowOrientation == Window.WindowOrientation.Landscape ||
                CurrentState.CurrentWindowOrientation == Window.WindowOrientation.LandscapeInverse )
            {
                fullViewLayout.LayoutParam.Align = Aligns.Top;
                fullViewLayout.LayoutParam.Padding.Left = 10;
                fullViewLayout.LayoutParam.Padding.Bottom = 15;
            }
            else
            {
                fullViewLayout.LayoutParam.Align = Aligns.Left;
                fullViewLayout.LayoutParam.Padding.Left = 10;
                fullViewLayout.LayoutParam.Padding.Bottom = 0;
            }
            FSLogger.InfoC("UpdateMenuPosition -" );
        }

        private (float,float,float,float) GetMenuScreenPosition()
        {
            float screenX = 0;
            float screenY = 0;

            // The screen position is the sum of PositionX and PositionY from the wrapper up
            // through each ComponentBase ancestor; the walk stops at the first parent that is not
            // one.
            Tizen.TV.FLUX.Component.ComponentBase comp = menuFrameLayoutWrapper;
            while (comp != null)
            {
                screenX += comp.PositionX;
                screenY += comp.PositionY;
                comp = comp.GetParent() as Tizen.TV.FLUX.Component.ComponentBase;
            }

            (float, float) topLeft = (screenX, screenY);
            (float, float) bottomRight =
                (topLeft.Item1 + DisplayMetrics.Instance.UnitToPixel(currentPanelWidth) * ( CommonFlag.FocusZoomFlag ? CommonUIData.EnlargeScale : 1),
                topLeft.Item2 + DisplayMetrics.Instance.UnitToPixel(CommonUIData.StandardPanelHeight) );

            FSLogger.InfoC("TopLeft: (%f1, %f2), BottomRight: (%f3, %f4)", topLeft.Item1, topLeft.Item2, bottomRight.Item1, bottomRight.Item2 );

            // The tuple order is (left, right, top, bottom), not two points; CreateRIS and
            // UpdateRIS use Item3, the top. Width uses currentPanelWidth, scaled by EnlargeScale
            // under focus zoom, while the height is the standard panel height without scaling.
            return (topLeft.Item1, bottomRight.Item1, topLeft.Item2, bottomRight.Item2);
        }

        #region private variables

        RootLayout rootLayout;
        Layout fullViewFrameLayout;
        Tizen.TV.FLUX.Component.Component menuDimView;
        Layout fullViewLayout;
        Layout enlargeLayout;
        ComponentBase menuFrameLayoutWrapper;
        Layout menuFrameLayout;
        Layout menuClipLayout;
        Layout pageStackLayout;
        Layout loadingLayout;
        Loading loading;
        Layout blurWrapper;
        BlurView blurView;
        BlurInnerLine blurInnerLine;
        Layout UGLayout;
        Layout risLayout;
        RISManager risManager;
        /// <summary>
        /// The view that had focus before the dim took it; RestoreDimFocus puts it back and clears
        /// it.
        /// </summary>
        View focusViewPreviousDim;
        /// <summary>
        /// Old and new pages of the current or most recent switch; SwitchAniOldPage is null when
        /// the switch did not start from a menu page.
        /// </summary>
        SettingViewPluginPageBase SwitchAniOldPage;
        SettingViewPluginPageBase SwitchAniNewPage;
        /// <summary>
        /// The page on screen, set by CreatePage and by reuse in ShowPage and SwitchPage.
        /// </summary>
        SettingViewPluginPageBase currentPage;
        FluxAnimation UpdatePanelWidthAnimation;
        PageSwitchAnimation pageSwitchAnimation;
        global::System.Timers.Timer hideLoadingTimer;
        AlphaFunction ALPHAFUNCTION_FLUX_BASIC;
        /// <summary>
        /// Set by the first CreateRIS; it guards each use of risLayout and risManager in the
        /// methods that check it.
        /// </summary>
        bool risManagerInitFlag;
        bool loadingViewCreateFlag;
        bool loadingViewShowFlag;
        /// <summary>
        /// The width last applied or targeted by UpdatePanelWidth; 0 until the first call.
        /// </summary>
        int currentPanelWidth;
        bool heightUpdated;

        /// <summary>
        /// Open pages from the root at index 0 to the deepest at the end; null after Destroy.
        /// </summary>
        List<SettingViewPluginPageBase> pageStack = new List<SettingViewPluginPageBase>();
        /// <summary>
        /// A single object refilled for each animated switch and passed to
        /// pageSwitchAnimation.setInfo.
        /// </summary>
        AnimationInfo pageSwitchAniInfo = new AnimationInfo();
        /// <summary>
        /// Starts true to match menuClipLayout's initial ClipChildren mode.
        /// </summary>
        bool menuClippedEnable = true;
        /// <summary>
        /// Starts true, so OnResume takes effect first and OnPause only takes effect after a
        /// resume.
        /// </summary>
        bool isPause = true;

        static string currPageMenuIDForVoiceGuide = string.Empty;
        static string prePageMenuIDForVoiceGuide = string.Empty;
        static string prePageMenuIDForVoiceGuideBackup = string.Empty;
        #endregion

    }
}
