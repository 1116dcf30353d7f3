/*
 * Shows category pages inside a parent full-view layout, one PageView per Tile, and swaps between
 * them as the view model's current tile changes. CreateController builds the layout tree under the
 * parent and hooks the key, touch, focus and loading events, so it must succeed before LoadPage,
 * Switch or DestroyAllPage are called. A swap keeps the old page as swapPage and the new one as
 * currentPage. The animated path then polls unLoadedCurrentPage on a 100 ms timer until the load
 * event clears it or a tick limit is hit. Old pages are cached in categoryPageView and torn down
 * later by a second timer, or kept as one swap page on Android TV builds. An optional floating
 * page sits above the current page, and most lifecycle and focus calls are forwarded to both.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Tizen;
using Tizen.Applications;
using Tizen.TV.Application;
using Tizen.TV.Application.Window;
using Tizen.TV.DownloadableApplications;

using Tizen.TV.FLUX;

using Tizen.TV.FLUX.Component;

using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;

using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

using Tizen.TV.Service.VoiceInteraction;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Service.ViewPlugin.Data;
using Tizen.TV.Service.ViewPlugin.Page;
using Tizen.TV.Service.CNMedia;

using Newtonsoft.Json;
using ConfigKey = Tizen.TV.Service.CoBA.Common.FSConfigAdapter.IntKey;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    /// <summary>
    /// Page controller for category tabs. It owns the current, swap and floating PageViews, the
    /// page cache and the two timers, and routes key, touch and focus events to whichever page is
    /// active.
    /// </summary>
    class CategoryController : PageControllerBase
    {
        /// <summary>
        /// The FullViewModel cast from CreateController's vm. It supplies the tile to load, and
        /// LoadPage, Switch, SwitchFocus, HideLoading and DestroyAllPage use it directly, so
        /// CreateController must have set it first.
        /// </summary>
        FullViewModel parentVM = null;

        /// <summary>
        /// Cache of created pages keyed by their parent Tile. SwapPage adds an entry when it builds
        /// a new page and reuses the entry when that tile is selected again. DestroyPage and
        /// DestroySwapPage remove entries.
        /// </summary>
        Dictionary<Tile, PageView> categoryPageView = new Dictionary<Tile, PageView>();
        /// <summary>
        /// FIFO of tiles whose pages were swapped out on non-Android TV builds. SwapPage enqueues
        /// each tile at most once, DestroyOtherCategoryPage drains one per timer tick, and
        /// DestroyAllPage drains it all at once.
        /// </summary>
        Queue<Tile> destroyCateogryList = new Queue<Tile>();

        /// <summary>
        /// Overlay page created by LoadFloatingPage; null when no floating page is shown.
        /// </summary>
        PageView floatingPage = null;
        /// <summary>
        /// Page that is showing or loading for the view model's current tile.
        /// </summary>
        PageView currentPage = null;
        /// <summary>
        /// The previous currentPage, kept until the new page has loaded so it can be hidden or
        /// restored, then destroyed or queued for destruction.
        /// </summary>
        PageView swapPage = null;

        Layout bgLayout = null;
        Layout categoryBGTouchLayout = null;

        PageLoadingView loadingView = null;
        private Layout pageBGFlexH = null;
        private Layout touchBgLayout = null;
        private Layout touchLayout = null;
        private Layout pageLayout = null;

        /// <summary>
        /// Polls OnLoadCurrentPage every 100 ms while an animated swap waits for its page to finish
        /// loading. Only the animated branch of SwapPage starts it.
        /// </summary>
        Timer pageLoadingTimer = new Timer(100);

        /// <summary>
        /// Delayed cleanup timer created in the constructor; its interval and tick handler depend
        /// on DataDef.ANDROID_TV_FLAG.
        /// </summary>
        Timer destroySwapPageTimer = null;

        /// <summary>
        /// True while an animated swap waits for the new page. InitFlag sets it and
        /// PageLoadingCompleted clears it; OnLoadCurrentPage polls it.
        /// </summary>
        bool unLoadedCurrentPage = false;
        /// <summary>
        /// Poll ticks since InitFlag; compared with GUIDef.LAUNCH_TIMEOUT_TICK and reset by
        /// ShowCurrentPage.
        /// </summary>
        int tickCount = 0;
        /// <summary>
        /// Android TV only: set after a successful animated load so the next FocusChanged destroys
        /// the swap page. DestroySwapPage clears it.
        /// </summary>
        bool needToDestroy = false;
        /// <summary>
        /// Whether categoryBGTouchLayout is currently shown. SetTouchLayout returns early on a
        /// repeat value, so the hover and wheel handlers are never added twice.
        /// </summary>
        bool shownLayout = false;
        /// <summary>
        /// Android TV builds use a 2000 ms timer that destroys swapPage once, because the handler
        /// returns false. Other builds use a 5000 ms timer that returns DestroyOtherCategoryPage's
        /// result, so it keeps firing while the queue has entries. Example: with three queued tiles
        /// it destroys one every 5 s and stops at the fourth tick, when the queue is empty.
        /// </summary>
        public CategoryController()
        {
            if (DataDef.ANDROID_TV_FLAG)
            {
                if (destroySwapPageTimer == null)
                {
                    destroySwapPageTimer = new Timer(2000);
                    destroySwapPageTimer.Tick += (source, e) =>
                    {
                        DestroySwapPage();
                        return false;
                    };
                }
            }
            else
            {
                if (destroySwapPageTimer == null)
                {
                    destroySwapPageTimer = new Timer(5000);
                    destroySwapPageTimer.Tick += (source, e) => { return DestroyOtherCategoryPage(); };
                }
            }
        }

        //
        // The second creation function to create the class
        //
        internal override void CreateController(ListViewModel vm, object parent, object secendParent)
        {
            // Registered before the parent checks below, so the subscription stays in place even
            // if setup returns early.
            CurrentState.pageLoadingCompleted += PageLoadingCompleted;

            // Set Parent
            parentVM = vm as FullViewModel;
            this.bgLayout = parent as Layout;

            // Without both parents no layouts are built, and later calls that use pageLayout or
            // parentVM would fail.
            if (parentVM == null || this.bgLayout == null)
            {
                FSLogger.Exception(new Exception("parentVM == null || bgLayout == null !!!!"));
                return;
            }

            // Builds the tree bgLayout → pageBGFlexH → pageLayout. pageLayout then receives the
            // background touch layout, the loading view, touchBgLayout → touchLayout and, later,
            // every PageView.
            this.pageBGFlexH = new Layout(LayoutTypes.FlexH)
            {
                Name = "pagebgFlexH",
            };
            pageBGFlexH.LayoutParam.Rearrange = RearrangeRules.FixedRatio;
            pageBGFlexH.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            pageBGFlexH.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            pageBGFlexH.LayoutParam.ItemGap = 0;
            bgLayout.Add(pageBGFlexH);

            this.pageLayout = new Layout(LayoutTypes.Default2D)
            {
                Name = "contentLayout",
                UnitSize = new UnitSize(GUIDef.WINDOW_UNIT_WIDTH, GUIDef.WINDOW_UNIT_HEIGHT)
            };
            pageLayout.LayoutParam.ItemGap = 0;
            pageLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            pageLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            pageLayout.LayoutParam.Align = Aligns.TopBegin;
            pageLayout.DispatchTouchEvents = false;
            pageLayout.DispatchGestureEvents = false;
            // Key presses reaching the page area are handled by OnKeyEvent.
            pageLayout.KeyEvent += OnKeyEvent;
            // Must come after pageLayout is created, because CreateTouchLayout adds its layout to
            // pageLayout; this also puts that layout below touchBgLayout in add order.
            CreateTouchLayout();
            pageBGFlexH.Add(pageLayout);


            // Attached once here. SwapPage only starts and stops the timer, so the handler is
            // never attached twice.
            pageLoadingTimer.Tick += OnLoadCurrentPage;

            this.loadingView = new PageLoadingView(this.pageLayout);

            // FocusChanged resets or triggers the swap-page cleanup timer whenever focus moves.
            CurrentState.FocusChanged += FocusChanged;
            //create touchBgLayout
            this.touchBgLayout = new Layout(LayoutTypes.Default)
            {
                Name = "touchBgLayout",
                UnitSize = GUIDef.DEFAULT_CONTENT_VIEW_UNITSIZE
            };
            touchBgLayout.LayoutParam.ItemGap = 0;
            touchBgLayout.DispatchTouchEvents = false;
            touchBgLayout.DispatchGestureEvents = false;
            touchBgLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            touchBgLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            touchBgLayout.LayoutParam.Align = Aligns.TopBegin;
            touchBgLayout.UpdateLayout();
            pageLayout.Add(touchBgLayout);

            //create touchLayout
            this.touchLayout = new Layout(LayoutTypes.Default)
            {
                Name = "touchLayout",
                UnitSize = GUIDef.DEFAULT_CONTENT_VIEW_UNITSIZE
            };
            touchLayout.LayoutParam.ItemGap = 0;
            touchLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            touchLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            touchLayout.LayoutParam.Align = Aligns.TopBegin;
            // touchLayout fills touchBgLayout. OnFocusTransition shows touchBgLayout only while
            // the page view has focus, so these touches arrive only in that state.
            touchLayout.TouchEvent += TouchLayoutTouchEvent;
            touchLayout.UpdateLayout();
            touchBgLayout.Add(touchLayout);
        }

        /// <summary>
        /// Handles only a primary-button touch-down while the page view is focused: it re-requests
        /// focus with a null target and consumes the event. Every other touch returns false and is
        /// left for other handlers.
        /// </summary>
        private bool TouchLayoutTouchEvent(object source, View.TouchEventArgs e)
        {
            //Only process mouse left button.
            if (e.Touch.GetMouseButton(0) == MouseButton.Primary)
            {
                //Only process on touch down.
                if (e.Touch.GetState(0) == PointStateType.Down)
                {
                    if (CurrentState.IsFocused(FocusType.PageView) == true)
                    {
                        ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.RequestFocus, null);
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns null when no floating page is open.
        /// </summary>
        public PageView GetFloatingPage()
        {
            return floatingPage;
        }

        #region CallbackEvent

        /// <summary>
        /// Requests boosting whenever a tile has focus. On Android TV, once a load has finished
        /// (needToDestroy), focus on the page view destroys the swap page at once, and any other
        /// focus restarts the 2 s timer. On other builds, focus on the page view or Hidden restarts
        /// the 5 s cleanup timer, which pushes cleanup back while focus keeps moving.
        /// </summary>
        private void FocusChanged()
        {
            FSLogger.DebugC("FocusChanged - START");

            if (CurrentState.FocusedTile != null)
            {
                BoostingControl.GetInstance().BoostRequestByKey(0);
            }
            if (DataDef.ANDROID_TV_FLAG)
            {
                if (needToDestroy == true)
                {
                    FSLogger.DebugC("Destroy SwapPage");
                    if (CurrentState.IsFocused(FocusType.PageView))
                    {
                        DestroySwapPage();
                    }
                    else
                    {
                        destroySwapPageTimer.Stop();
                        destroySwapPageTimer.Start();
                    }
                }
            }
            else
            {
                if (CurrentState.IsFocused(FocusType.PageView) || CurrentState.IsFocused(FocusType.Hidden))
                {
                    FSLogger.DebugC("Reset DestroySwapPageTimer");
                    destroySwapPageTimer.Stop();
                    destroySwapPageTimer.Start();
                }
            }
            FSLogger.DebugC("FocusChanged - End");
        }

        /// <summary>
        /// Acts only on key-down. Returning true consumes the key; false lets it go on to other
        /// handlers.
        /// </summary>
        bool OnKeyEvent(object sender, View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                FSLogger.InfoC("OnKeyEvent.ContentView Key : %s1", e.Key.KeyPressedName);

                switch (e.Key.KeyPressedName)
                {
                    // Home closes any floating page and asks for tab focus. If focus did not move,
                    // because the same tile is still focused, and the window is focused and shown,
                    // it loads the sidebar's default tab unless the current page already belongs
                    // to that tab.
                    case "XF86Home":
                        if (floatingPage != null)
                        {
                            DestroyFloatingPage();
                        }
                        var tmpTile = CurrentState.FocusedTile;

                        ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.RequestFocus, SetFocusToPageType.FocusTab);

                        if (tmpTile != null && CurrentState.FocusedTile == tmpTile)
                        {
                            FSLogger.InfoC("Same DefaultFocus");
                            if (CurrentState.WindowFocused && CurrentState.Shown)
                            {
                                var fallBackTabId = Singleton<ViewPluginDataController>.GetInstance().GetSidebarDefaultFocus();
                                if (!string.IsNullOrEmpty(currentPage?.GetParentTile()?.ID) && currentPage.GetParentTile().ID != fallBackTabId)
                                {
                                    ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.LoadPage, fallBackTabId);
                                    FSLogger.InfoC("switchPage %s1", fallBackTabId);
                                }
                            }
                        }
                        return true;

                    // Back is consumed only when it closes a floating page; otherwise it is
                    // returned unhandled.
                    case "XF86Back":
                        if (floatingPage != null)
                        {
                            DestroyFloatingPage();
                            ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.RequestFocus, null);
                            return true;
                        }
                        return false;

                    // Menu closes the floating page, or hides the sidebar when none is open. In
                    // both cases it records the press time under the "Android_MenuKey" custom key.
                    case "XF86AndroidMenu":
                        if (floatingPage != null)
                        {
                            DestroyFloatingPage();
                            ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.RequestFocus, null);
                        }
                        else
                        {
                            ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.NotifyContents, new ViewEventArgs("HideSideBar", null));
                        }
                        Singleton<Vdb>.GetInstance().SetCustomKey("Android_MenuKey", DateTime.Now.ToString());
                        return true;

                    case "XF86KeyQuickSetting":
                        if (floatingPage != null)
                        {
                            DestroyFloatingPage();
                        }
                        ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.LaunchApp, new ViewEventArgs("quicksetting_key", null));
                        return true;

                    // Closes the floating page but still returns false, so the key keeps
                    // propagating.
                    case "XF86Display":
                        if (floatingPage != null)
                        {
                            DestroyFloatingPage();
                        }
                        return false;

                    // Left and Right are always consumed by FocustoSideBar; Up and Down are
                    // consumed with no action.
                    case "Right":
                    case "Left":
                        return FocustoSideBar(e.Key.KeyPressedName);

                    case "Up":
                    case "Down":
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Only the key that points toward the sidebar moves focus there: Left in LTR, Right in
        /// RTL. The opposite key is still consumed, because the method always returns true.
        /// </summary>
        private bool FocustoSideBar(string key)
        {
            if ((SystemProperty.Instance.UIDirection == UIDirection.RTL && key == "Right") || (SystemProperty.Instance.UIDirection == UIDirection.LTR && key == "Left"))
            {
                ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.RequestFocusSideBar, null);
            }
            return true;
        }
        #endregion

        /// <summary>
        /// Handler for CurrentState.pageLoadingCompleted. Clearing the flag lets the next
        /// OnLoadCurrentPage tick show the new page.
        /// </summary>
        private void PageLoadingCompleted()
        {
            FSLogger.DebugC("PageLoadingCompleted");
            if (unLoadedCurrentPage == true)
            {
                unLoadedCurrentPage = false;
            }
        }

        /// <summary>
        /// Refreshes the page in place only when the tile matches the current page's parent tile;
        /// any other tile is ignored.
        /// </summary>
        public void UpdateCategory(Tile updateTile)
        {
            FSLogger.InfoC("[%s1]", updateTile?.ID);
            if (currentPage != null && currentPage.GetParentTile() == updateTile)
            {
                currentPage.UpdateViewPluginPage(updateTile, true);
            }
        }
        /// <summary>
        /// Timer tick: returning true keeps polling and false stops the timer. Success hides the
        /// swap page, shows the new page and sets focus. If unLoadedCurrentPage is still set after
        /// more than GUIDef.LAUNCH_TIMEOUT_TICK ticks, it falls back to the previous page. At 100
        /// ms per tick, a limit of N gives the page roughly N×100 ms to load.
        /// </summary>
        bool OnLoadCurrentPage(object o, Timer.TickEventArgs args)
        {
            tickCount++;
            FSLogger.DebugC("OnLoadCurrentPage tickCount : %d1", tickCount);

            if (unLoadedCurrentPage == false)
            {
                FSLogger.InfoC("Success OnLoadCurrentPage. Show next page.");
                swapPage?.OnHide(true);
                swapPage?.InitState(true);
                ShowCurrentPage();
                HideLoading();

                // A launch request that carries an "appId" in its app-control data asks for focus
                // without moving to the default item.
                var haveMove = true;
                if (GUIDef.ArgsAppControl?.control?.ContainsKey("appId") == true)
                {
                    haveMove = false;
                }

                FSLogger.InfoC("default focus: %s1", haveMove ? "T" : "F");
                // On Android TV this lets the next focus change release the now-hidden swap page.
                needToDestroy = true;

                if (!GUIDef.CATEGORY_TAB_MODE)
                {
                    if (string.IsNullOrEmpty(GUIDef.NEXT_FOCUS_ID))
                    {
                        ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.RequestFocus, haveMove);
                    }
                    else
                    {
                        FSLogger.InfoC("GUIDef.NEXT_FOCUS_ID: %s1", GUIDef.NEXT_FOCUS_ID);
                        ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.RequestFocus, new ViewEventArgs(false, GUIDef.NEXT_FOCUS_ID));
                        // NEXT_FOCUS_ID is used once and then cleared, so later loads go back to
                        // default focus.
                        GUIDef.NEXT_FOCUS_ID = null;
                    }
                }
                return false;
            }
            else if (tickCount > GUIDef.LAUNCH_TIMEOUT_TICK)
            {
                FSLogger.ErrorC("Fail OnLoadCurrentPage.");

                // Timeout path: the previous page becomes current again and is restarted. The
                // unloaded page is no longer referenced here except through its categoryPageView
                // entry.
                unLoadedCurrentPage = false;

                currentPage = swapPage;
                swapPage = null;
                ShowCurrentPage();
                currentPage?.Start();
                // Announces the restored page's tile through LoadPage so the rest of the UI
                // follows it. If there is no tile to restore, focus goes to the sidebar.
                if (currentPage?.GetParentTile()?.ID != null)
                {
                    ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.LoadPage, currentPage?.GetParentTile()?.ID);
                    if (!GUIDef.CATEGORY_TAB_MODE)
                    {
                        ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.RequestFocus, true);
                    }
                }
                else
                {
                    ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.RequestFocusSideBar, null);
                }

                return false;
            }
            return true;

        }

        /// <summary>
        /// Removes the swap page from the cache, destroys its view and releases its category items.
        /// It clears needToDestroy even when there was no swap page.
        /// </summary>
        private void DestroySwapPage()
        {
            if (swapPage != null)
            {
                ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.NotifyContents, new ViewEventArgs("BreakEventManager", "3000"));
                var removedTile = swapPage.GetParentTile();
                if (removedTile != null && categoryPageView.ContainsKey(removedTile))
                {
                    categoryPageView.Remove(removedTile);
                }
                swapPage.DestroyView();
                swapPage = null;
                Singleton<ViewPluginDataController>.GetInstance().DestroyPreCateogryItems(removedTile);
            }
            needToDestroy = false;
        }

        /// <summary>
        /// Looks up the cached page, releases its category items, destroys its view and drops the
        /// cache entry. A null or uncached tile does nothing.
        /// </summary>
        private void DestroyPage(Tile preTile)
        {
            if (preTile != null && categoryPageView.ContainsKey(preTile))
            {
                FSLogger.InfoC("DestroyPage[%s1]", preTile.ID);
                categoryPageView.TryGetValue(preTile, out var destroyView);
                Singleton<ViewPluginDataController>.GetInstance().DestroyPreCateogryItems(preTile);
                destroyView?.DestroyView();
                destroyView = null;
                if (categoryPageView.ContainsKey(preTile))
                {
                    categoryPageView.Remove(preTile);
                }
            }
        }

        /// <summary>
        /// Handles one queued tile per call. A tile that is the current page's again is dropped
        /// from the queue without being destroyed. A tile that SkipToDestroyPage protects goes back
        /// to the end of the queue for the next tick. The result is true whenever something was
        /// dequeued, so the repeating timer stops only once the queue is empty.
        /// </summary>
        private bool DestroyOtherCategoryPage()
        {
            if (destroyCateogryList.Count > 0)
            {
                var removedTile = destroyCateogryList.Dequeue();

                if (removedTile != null && removedTile != currentPage?.GetParentTile())
                {
                    if (SkipToDestroyPage(removedTile))
                    {
                        destroyCateogryList.Enqueue(removedTile);
                    }
                    else
                    {
                        DestroyPage(removedTile);
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Applies only to the tile whose ID is GUIDef.MEDIA_TILE_ID. A preload config of 2 or 4
        /// means it is destroyed; otherwise it is kept while the touch-interactive vconf key reads
        /// 1. A read exception is logged and the result falls through to false, so the page is
        /// destroyed.
        /// </summary>
        private static bool SkipToDestroyPage(Tile removeTile)
        {
            if (!string.IsNullOrEmpty(removeTile?.ID) && removeTile?.ID == GUIDef.MEDIA_TILE_ID)
            {
                try
                {
                    Int32 mediaMenuPreLoad = 1;
                    FSConfigAdapter.GetInstance().GetConfigInt(ConfigKey.KEY_MEDIAMENU_PRELOAD, out mediaMenuPreLoad);

                    if (mediaMenuPreLoad == 2 || mediaMenuPreLoad == 4)
                    {
                        return false;
                    }

                    int isTouchInteractive = 0;
                    Tizen.TV.System.Vconf.GetInt("memory/touch_interactive/touch_interactive_running", out isTouchInteractive);
                    if (isTouchInteractive == 1)
                    {
                        return true;
                    }
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC("Vconf Parshing Error");
                }
            }

            return false;
        }

        /// <summary>
        /// Called before a new page is built. For the media tile it requests a 5000 boost while the
        /// touch-interactive vconf key reads 1; read errors are only logged.
        /// </summary>
        private static void NeedToAdditionalBoosting(Tile parentTile)
        {
            if (!string.IsNullOrEmpty(parentTile?.ID) && parentTile?.ID == GUIDef.MEDIA_TILE_ID)
            {
                try
                {
                    int isTouchInteractive = 0;
                    Tizen.TV.System.Vconf.GetInt("memory/touch_interactive/touch_interactive_running", out isTouchInteractive);
                    if (isTouchInteractive == 1)
                    {
                        BoostingControl.GetInstance().BoostRequestbyPid(5000);
                    }
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC("Vconf Parshing Error");
                }
            }
        }

        /// <summary>
        /// Makes the current page visible by setting opacity 1, which undoes the 0 set by the
        /// animated swap. It marks the show state "full" and resets the recent-app mode unless this
        /// is the media tile. tickCount is reset even when there is no current page.
        /// </summary>
        void ShowCurrentPage()
        {
            if (currentPage != null)
            {
                FSLogger.DebugC("Page: %s1, ShownWithRecentApp: %s2", currentPage.GetParentTile()?.ID ?? "null", CurrentState.ShownWithRecentApp.GetEnumName());
                CurrentState.CurrentShowState = "full";

                if (currentPage.GetParentTile()?.ID != GUIDef.MEDIA_TILE_ID)
                {
                    CurrentState.ShownWithRecentApp = RecentAppSupportType.None;
                }

                if (currentPage.GetPageLayout() != null)
                {
                    currentPage.GetPageLayout().Opacity = 1;
                }
            }
            FSLogger.InfoC("ShowCurrentPage");
            tickCount = 0;
        }

        /// <summary>
        /// Forwards a click to the current page; ignored when none is loaded.
        /// </summary>
        internal void OnItemClick(Tile tile)
        {
            currentPage?.OnItemClick(tile);
        }

        /// <summary>
        /// Built once as an invisible, full-size layer padded on the left by
        /// GUIDef.SIDEBAR_FOLDED_WIDTH. SetTouchLayout later shows or hides it.
        /// </summary>
        private void CreateTouchLayout()
        {
            if (categoryBGTouchLayout == null)
            {
                this.categoryBGTouchLayout = new Layout(LayoutTypes.FlexH)
                {
                    Name = "categoryBGTouchLayout"
                };
                categoryBGTouchLayout.LayoutParam.Rearrange = RearrangeRules.FixedRatio;
                categoryBGTouchLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                categoryBGTouchLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
                categoryBGTouchLayout.LayoutParam.ExpandWidthToUIArea = true;
                categoryBGTouchLayout.LayoutParam.Padding.Left = GUIDef.SIDEBAR_FOLDED_WIDTH;
                pageLayout.Add(categoryBGTouchLayout);
                categoryBGTouchLayout.Opacity = 0;
            }
        }

        /// <summary>
        /// Only one floating page can exist; a call while one is open is ignored, even for a
        /// different tile. The page is built in pageLayout and raised above the category pages.
        /// FLOATING_PAGE_VISIBLE is set because SetTouchLayout checks it.
        /// </summary>
        internal void LoadFloatingPage(Tile floatingPageTile)
        {
            if (floatingPageTile == null)
            {
                FSLogger.Error("floatingPageTile is null");
                return;
            }

            if (floatingPage == null)
            {
                FSLogger.InfoC("CreateFloatingPage[%s1]", floatingPageTile.ID);

                floatingPage = new PageView();
                floatingPage.CreateView(pageLayout, floatingPageTile);
                floatingPage.Start();
                floatingPage.OnShow(true);
                if (floatingPage.GetPageLayout() != null)
                {
                    floatingPage.GetPageLayout().Opacity = 1;
                    floatingPage.GetPageLayout().RaiseToTop();
                }
                GUIDef.FLOATING_PAGE_VISIBLE = true;
            }
        }

        /// <summary>
        /// Hides the layout before destroying the view and clears FLOATING_PAGE_VISIBLE; does
        /// nothing when there is no floating page.
        /// </summary>
        internal void DestroyFloatingPage()
        {
            if (floatingPage != null)
            {
                if (floatingPage.GetPageLayout() != null)
                {
                    floatingPage.GetPageLayout().Opacity = 0;
                }
                FSLogger.InfoC("DestroyFloatingPage");
                floatingPage.DestroyView();
                floatingPage = null;

                GUIDef.FLOATING_PAGE_VISIBLE = false;
            }
        }

        /// <summary>
        /// Stops the cleanup timer so no page is destroyed during the swap. A reusable current page
        /// is updated in place and the completion event is fired directly. Focus is requested
        /// unless withAni is false and withoutfocus is true; for example, (false, true) skips focus
        /// and (true, true) still requests it. Otherwise the page is swapped.
        /// </summary>
        internal void LoadPage(bool withAni = true, bool withoutfocus = false)
        {
            destroySwapPageTimer.Stop();

            Tile parentTile = parentVM.GetCurrentTile();

            if (parentTile == null)
            {
                FSLogger.DebugC("ViewModel is null");
                return;
            }

            FSLogger.DebugC("LoadPage withAni = %s1, parentTile = %s2", withAni ? "T" : "F", parentTile.ID);

            //If currentPage is not exist to be reused, load it.
            if (currentPage != null && currentPage.CheckPageReusability(parentTile))
            {
                FSLogger.DebugC("Already %s1 page was loaded. Update", parentTile.ID);
                currentPage.Update(parentTile);
                CurrentState.PageLoadingCompletedInvoke();
                if (withAni == true || withoutfocus != true)
                {
                    if (!GUIDef.CATEGORY_TAB_MODE)
                    {
                        ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.RequestFocus, null);
                    }
                }
            }
            else
            {
                FSLogger.InfoC("parentTile.CurrentElement.Type : %s1 , AoT Flag : %s2", parentTile?.CurrentElement?.Type, DataDef.ANDROID_TV_FLAG ? "T" : "F");

                // For an animated Android TV CNMediaPage, the loading view is shown first.
                // SwapPage then runs after a 10 ms delay through FSEventManager.Send instead of
                // inside this call.
                if (DataDef.ANDROID_TV_FLAG && withAni !=false && parentTile?.CurrentElement?.Type == "CNMediaPage")
                {
                    ShowLoading(parentTile);
                    Task wait = Task.Delay(10).ContinueWith((_) =>
                    {
                        FSEventManager.Send<FSEventManager.Object>((_) =>
                        {
                            this.SwapPage(parentTile, withAni, withoutfocus);

                        });
                    });
                }
                else
                {
                    // The loading view appears only for animated loads while the view is shown.
                    if (withAni && CurrentState.Shown)
                    {
                        ShowLoading(parentTile);
                    }
                    this.SwapPage(parentTile, withAni, withoutfocus);
                }
            }
        }

        public void ShowLauncherToastPopup(PopupToast popup)
        {
            currentPage?.ShowLauncherToastPopup(popup);
        }

        /// <summary>
        /// Moves currentPage to swapPage, then reuses or creates the page for parentTile. The
        /// animated path waits for the load event through the polling timer; the other path shows
        /// the page at once. On non-Android TV builds it finally starts the cleanup timer.
        /// </summary>
        private void SwapPage(Tile parentTile, bool withAni, bool withoutfocus)
        {

            //Need to break framework
            ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.NotifyContents, new ViewEventArgs("BreakEventManager", DataDef.LOW_PERF_MODEL || DataDef.MID_PERF_MODEL ? "6000" : "3000"));

            Singleton<ViewPluginDataController>.GetInstance().WaitLoadViewPlugin();

            if (parentTile.CurrentElement == null)
            {
                FSLogger.DebugC("Switch to %s1 id = %s2, keep_view = null", parentTile.CurrentElement?.Title, parentTile.ID);
            }
            else
            {
                FSLogger.DebugC("Switch to %s1 id = %s2, keep_view =%s3", parentTile.CurrentElement?.Title, parentTile.ID, parentTile.CurrentElement.KeepView ? "T" : "F");
            }

            // With nothing on screen there is nothing to animate from, so the immediate path is
            // used.
            if (currentPage == null)
            {
                withAni = false;
            }
            // Android TV keeps at most one swap page, so the older one is destroyed before being
            // overwritten.
            if (DataDef.ANDROID_TV_FLAG)
            {
                if (swapPage != null)
                {
                    DestroySwapPage();
                }
            }

            // Contains keeps each tile in the cleanup queue only once, however often the user
            // switches back and forth.
            swapPage = currentPage;
            if (!DataDef.ANDROID_TV_FLAG && swapPage != null && swapPage.GetParentTile() != null && !destroyCateogryList.Contains(swapPage.GetParentTile()))
            {
                FSLogger.InfoC("DestroyCategroyList Enqueue [%s1]", swapPage.GetParentTile().ID);
                destroyCateogryList.Enqueue(swapPage.GetParentTile());
            }
            currentPage = null;
            // Clears the wait state of any earlier swap, so a pending poll cannot show or revert
            // the wrong page.
            unLoadedCurrentPage = false;
            pageLoadingTimer.Stop();

            // When the tile maps to an app ID, its DB path and root ID are refreshed and a boost
            // is requested for that app.
            string appId = Singleton<ViewPluginDataController>.GetInstance().GetAppID(parentTile);
            if (!string.IsNullOrEmpty(appId))
            {
                Singleton<ViewPluginDataController>.GetInstance().CheckDBPath(appId);
                Singleton<ViewPluginDataController>.GetInstance().DBChanged(appId, Singleton<ViewPluginDataController>.GetInstance().GetRootID(parentTile), 0);
                BoostingControl.GetInstance().BoostingRequestByAppId(appId, CurrentState.IsColdBoot);
            }

            bool alreadyLoadedView = false;

            //已存在要加载的page时(Switchig到已经存在的Tile显示)
            var swapTileId = swapPage?.GetParentTile()?.ID;
            // When the tile is unchanged the page being swapped out is the one wanted, so it
            // becomes current again. swapPage is cleared so the steps below do not hide or stop
            // it.
            if (!string.IsNullOrWhiteSpace(swapTileId) && swapTileId == parentTile.ID)
            {
                currentPage = swapPage;
                currentPage.UpdateViewPluginPage(parentTile, false);
                swapPage = null;
            }
            else
            {
                if (categoryPageView.ContainsKey(parentTile))
                {
                    currentPage = categoryPageView[parentTile];
                    currentPage.UpdateViewPluginPage(parentTile, false);
                    // A cached page will not report loading again on its own, so the completion
                    // event is fired after Start below.
                    alreadyLoadedView = true;
                }
                else
                {
                    NeedToAdditionalBoosting(parentTile);
                    currentPage = new PageView();
                    currentPage.CreateView(pageLayout, parentTile);
                    categoryPageView.Add(parentTile, currentPage);
                }
            }

            // Animated path: InitFlag arms the wait, and the new page starts hidden at opacity 0.
            // The 100 ms timer shows it and hides the old page once loading completes. For a
            // cached page the completion event is fired at once, so the wait should end on the
            // first poll.
            if (withAni && !GUIDef.DUMMY_FOCUS)
            {
                InitFlag();

                swapPage?.Stop(false);
                if (currentPage != null)
                {
                    if(currentPage.GetPageLayout() == null)
                    {
                        FSLogger.ErrorC("currentPage.GetPageLayout() is null");
                    }
                    else
                    {
                        currentPage.GetPageLayout().Opacity = 0;
                    }
                    currentPage.Start();
                    currentPage.OnShow(true);
                    if (alreadyLoadedView)
                    {
                        CurrentState.PageLoadingCompletedInvoke();
                    }
                }
                pageLoadingTimer.Start();
            }
            else
            {
                // Immediate path: the old page is hidden, reset and stopped before the new page is
                // shown, and focus is requested unless withoutfocus is set.
                swapPage?.OnHide(true);
                swapPage?.InitState(true);
                swapPage?.Stop(false);
                if (currentPage != null)
                {
                    currentPage.Start();
                    currentPage.OnShow(true);
                    if (alreadyLoadedView)
                    {
                        CurrentState.PageLoadingCompletedInvoke();
                    }
                    ShowCurrentPage();
                    if (withoutfocus != true)
                    {
                        if (!GUIDef.CATEGORY_TAB_MODE)
                        {
                            ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.RequestFocus, true);
                        }
                    }
                }
            }

            // Starts the 5 s cleanup that works through destroyCateogryList.
            if (!DataDef.ANDROID_TV_FLAG)
            {
                destroySwapPageTimer.Start();
            }
        }

        /// <summary>
        /// Only records the selection on the view model; a null tile is logged and ignored.
        /// </summary>
        internal void Switch(Tile selected)
        {
            if (selected == null)
            {
                FSLogger.Exception(new Exception("Can't switch accelerator to null parent"));
                return;
            }
            FSLogger.DebugC("Select Tile = %s1", selected.ID);
            parentVM.SetCurrentTile(selected);
        }

        /// <summary>
        /// Records the focused tile on the view model; a null tile is logged and ignored.
        /// </summary>
        internal void SwitchFocus(Tile focused)
        {
            if (focused == null)
            {
                FSLogger.Exception(new Exception("Can't switch accelerator to null parent"));
                return;
            }
            FSLogger.DebugC("Focused Tile = %s1", focused.ID);
            parentVM.SetFocusedTile(focused);
        }
        /// <summary>
        /// Arms the load wait polled by OnLoadCurrentPage and restarts its tick count.
        /// </summary>
        void InitFlag()
        {
            unLoadedCurrentPage = true;
            tickCount = 0;
        }

        /// <summary>
        /// An open floating page takes focus ahead of the category page. If the target cannot take
        /// focus, or there is no current page (null compared with true), focus goes to the sidebar
        /// and the result is false. A null focusLayer asks the page for its default focus.
        /// </summary>
        internal override bool AutoFocus(Tile focusLayer = null, bool withAni = true)
        {
            if (floatingPage != null)
            {
                if (floatingPage?.SetFocus(false, null, true) != true)
                {
                    ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.RequestFocusSideBar, null);
                    return false;
                }
                return true;
            }

            if (currentPage?.SetFocus(focusLayer == null, focusLayer, withAni) != true)
            {
                ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.RequestFocusSideBar, null);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Forwarded to the current page; false when there is none.
        /// </summary>
        internal override bool RequestMove(Tile tile, bool timeout = false)
        {
            return currentPage?.RequestMove(tile, timeout) ?? false;
        }

        internal override bool RequestMenu(Tile tile)
        {
            return currentPage?.RequestMenu(tile) ?? false;
        }

        internal override bool CancelMoveMode()
        {
            return currentPage?.CancelMoveMode() ?? false;
        }

        /// <summary>
        /// Moving focus to the top bar closes the floating page before both pages are notified.
        /// Non-Android TV builds postpone cleanup again. touchBgLayout is shown and raised only
        /// while the page view has focus, so TouchLayoutTouchEvent runs only in that state.
        /// </summary>
        internal override void OnFocusTransition(FocusState oldFocus, FocusState newFocus, bool animate)
        {
            if (newFocus.Type == FocusType.TopBar)
                DestroyFloatingPage();
            floatingPage?.OnFocusTransition(oldFocus, newFocus, animate);
            currentPage?.OnFocusTransition(oldFocus, newFocus, animate);
            if (!DataDef.ANDROID_TV_FLAG)
            {
                FSLogger.DebugC("Reset DestroySwapPageTimer");
                destroySwapPageTimer.Stop();
                destroySwapPageTimer.Start();
            }

            if (newFocus.Type == FocusType.PageView)
            {
                touchBgLayout.Show();
                touchBgLayout.UpdateLayout();
                touchBgLayout.RaiseToTop();
            }
            else
            {
                touchBgLayout.Hide();
            }
        }

        /// <summary>
        /// Before showing, it calls ProxyInit with the app ID of the selected page tile, when one
        /// exists; the floating page is shown whether or not a current page exists.
        /// </summary>
        internal override void OnShow(bool withAni = true, bool init = false)
        {
            FSLogger.DebugC("withAni:%s1, init:%s2", withAni ? "T" : "F", init ? "T" : "F");
            if (currentPage != null)
            {
                var appId = Singleton<ViewPluginDataController>.GetInstance().GetAppID(CurrentStateManager.SelectedPageTile);
                if (!string.IsNullOrEmpty(appId))
                {
                    Singleton<IPCManager>.GetInstance().ProxyInit(appId);
                }
                currentPage.OnShow(withAni);
            }
            floatingPage?.OnShow(withAni);
        }

        internal override void LowMemory(bool lowMemory)
        {
            FSLogger.InfoC("LowMemory !!! = %s1", lowMemory ? "T" : "F");
            currentPage?.LowMemory(lowMemory);
        }

        internal override void OnHide()
        {
            floatingPage?.OnHide(false);
            currentPage?.OnHide(false);
        }

        internal override void OnHighContrastChanged()
        {
            currentPage?.OnHighContrastChanged();
            floatingPage?.OnHighContrastChanged();
        }

        internal override void OnEnlargeChanged()
        {
            currentPage?.OnEnlargeChanged();
            floatingPage?.OnEnlargeChanged();
        }

        /// <summary>
        /// Does nothing if the layer was never created or is already in the requested state.
        /// Showing raises it, keeps an open floating page above it, makes it visible and adds
        /// handlers that consume hover and wheel events. Hiding is refused while a floating page is
        /// visible, and shownLayout then stays true.
        /// </summary>
        internal void SetTouchLayout(bool show)
        {
            if (categoryBGTouchLayout == null || show == shownLayout)
            {
                return;
            }
            if (show == true)
            {
                shownLayout = true;
                categoryBGTouchLayout.RaiseToTop();
                if (GUIDef.FLOATING_PAGE_VISIBLE == true)
                {
                    floatingPage?.GetPageLayout()?.RaiseToTop();
                }
                categoryBGTouchLayout.Opacity = 1;
                categoryBGTouchLayout.HoverEvent += CategoryBGTouchLayoutHoverEvent;
                categoryBGTouchLayout.WheelEvent += CategoryBGTouchLayoutWheelEvent;
            }
            else
            {
                if (GUIDef.FLOATING_PAGE_VISIBLE == true)
                {
                    return;
                }
                shownLayout = false;
                categoryBGTouchLayout.Opacity = 0;
                categoryBGTouchLayout.HoverEvent -= CategoryBGTouchLayoutHoverEvent;
                categoryBGTouchLayout.WheelEvent -= CategoryBGTouchLayoutWheelEvent;
            }
        }
        /// <summary>
        /// Consumes every wheel event reaching the background layer.
        /// </summary>
        bool CategoryBGTouchLayoutWheelEvent(object source, View.WheelEventArgs e)
        {
            return true;
        }

        /// <summary>
        /// Destroys every queued page except the current one, then the current page, and resets the
        /// view model's tile to null. swapPage is cleared at the end.
        /// </summary>
        internal void DestroyAllPage()
        {
            while (destroyCateogryList.Count > 0)
            {
                var removedTile = destroyCateogryList.Dequeue();

                if (removedTile != null && removedTile != currentPage?.GetParentTile())
                {
                    DestroyPage(removedTile);
                }
            }

            if (currentPage != null)
            {
                DestroyPage(currentPage.GetParentTile());
                currentPage = null;
            }

            parentVM.SetCurrentTile(null);

            swapPage = null;
        }

        /// <summary>
        /// Consumes every hover event reaching the background layer.
        /// </summary>
        bool CategoryBGTouchLayoutHoverEvent(object source, View.HoverEventArgs e)
        {
            return true;
        }

        /// <summary>
        /// Both pages receive the window's unit size from GUIDef after the angle change.
        /// </summary>
        internal override void OnAngleChanged()
        {
            currentPage?.OnAngleChanged(new UnitSize(GUIDef.WINDOW_UNIT_WIDTH, GUIDef.WINDOW_UNIT_HEIGHT));
            floatingPage?.OnAngleChanged(new UnitSize(GUIDef.WINDOW_UNIT_WIDTH, GUIDef.WINDOW_UNIT_HEIGHT));
        }

        internal override void OnMoveModeChanged(bool start)
        {
            currentPage?.OnMoveModeChanged(start);
        }

        internal override void OnDimStateChanged(bool isDim)
        {
            currentPage?.OnDimStateChanged(isDim);
            floatingPage?.OnDimStateChanged(isDim);
        }

        /// <summary>
        /// Unsubscribes the key, focus and loading handlers first, so none of them run during
        /// teardown. It then destroys the pages and cached views, disposes both timers and the
        /// touch layouts, and removes touchLayout's handler before that layout is disposed.
        /// </summary>
        internal override void OnDestroy()
        {
            this.pageLayout.KeyEvent -= OnKeyEvent;
            CurrentState.FocusChanged -= FocusChanged;
            CurrentState.pageLoadingCompleted -= PageLoadingCompleted;
            currentPage?.DestroyView();
            swapPage?.DestroyView();
            floatingPage?.DestroyView();
            foreach (var pageView in categoryPageView.Values)
            {
                pageView?.DestroyView();
            }
            destroyCateogryList?.Clear();

            if (pageLoadingTimer != null)
            {
                pageLoadingTimer.Tick -= OnLoadCurrentPage;
                EraseUtil.DisposeAndEraseTimer<Timer>(ref pageLoadingTimer);
            }

            EraseUtil.DisposeAndEraseTimer<Timer>(ref destroySwapPageTimer);

            EraseUtil.DisposeAndErase<Layout>(ref touchBgLayout);
            EraseUtil.DisposeAndErase<Layout>(ref categoryBGTouchLayout);
            touchLayout.TouchEvent -= TouchLayoutTouchEvent;
            EraseUtil.DisposeAndErase<Layout>(ref touchLayout);
            loadingView?.DestroyItems();
            loadingView = null;
        }

        /// <summary>
        /// Hides the loading view only when the current page's tile ID equals the view model's
        /// current tile ID. This keeps a page that finishes late from hiding the spinner for a
        /// newer selection. When both IDs are null they count as equal and loading is hidden.
        /// </summary>
        internal void HideLoading()
        {
            FSLogger.InfoC("current tile : %s1", parentVM.GetCurrentTile()?.ID);
            FSLogger.InfoC("current page tile : %s1", currentPage?.GetParentTile()?.ID);
            if (currentPage?.GetParentTile()?.ID == parentVM.GetCurrentTile()?.ID)
            {
                CurrentState.ShowLoading = false;
                loadingView?.Hide();
            }
            else
            {
                FSLogger.InfoC("current page don't load completely , ignore hide loading .");
            }
        }

        /// <summary>
        /// Shows the loading view for the tile and sets CurrentState.ShowLoading, which HideLoading
        /// clears.
        /// </summary>
        internal void ShowLoading(Tile tile)
        {
            FSLogger.InfoC("");
            loadingView?.Show(tile);
            CurrentState.ShowLoading = true;
        }

        /// <summary>
        /// Resets both pages, passing withTab and true to each.
        /// </summary>
        internal void InitState(bool withTab)
        {
            FSLogger.InfoC("");
            currentPage?.InitState(withTab, true);
            floatingPage?.InitState(withTab, true);
        }

        /// <summary>
        /// HideSideBar and ShowSideBar pass true and false respectively to OnPartialChanged on both
        /// pages.
        /// </summary>
        internal void HideSideBar()
        {
            FSLogger.InfoC("");
            currentPage?.OnPartialChanged(true);
            floatingPage?.OnPartialChanged(true);
        }

        internal void ShowSideBar()
        {
            FSLogger.InfoC("");
            currentPage?.OnPartialChanged(false);
            floatingPage?.OnPartialChanged(false);
        }
    }
}
