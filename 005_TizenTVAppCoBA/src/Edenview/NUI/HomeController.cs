/*
 * Runs the home screen's vertical side bar. It builds the side bar's view tree and keeps a
 * SideBarListBridge in step with the FullViewModel's groups and items. It hands page work to a
 * CategoryController that draws into the content area. Data enters through ResetViews,
 * OnInsertTile, OnUpdateItem and OnRemoveItem, and each of these recomputes the group gap. Input
 * arrives through the list's click, key and list events and becomes view events, item clicks and
 * page loads. lastFocusGroupIndex and lastFocusItemIndex are shared by the focus, insert, remove
 * and password callback paths, and CreateController must run before the members that use the
 * views, bridge and controller it creates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Application;
using Tizen.TV.System;
using Tizen.TV.System.DeviceTracker;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Service.ViewPlugin.Page;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Component = Tizen.TV.FLUX.Component.Component;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    /// <summary>
    /// Page controller for the side bar; lifecycle overrides that are not about the side bar itself
    /// (move mode, menus, focus transitions, memory, contrast, enlarge) are handed straight to
    /// categoryController.
    /// </summary>
    internal class HomeController : PageControllerBase
    {
        /// <summary>
        /// True means the side bar is extended with item titles (ShowTitles); false means it is
        /// folded (HideTitles). It also changes how floating page clicks, inserts, resets and
        /// touches on the side bar layout behave.
        /// </summary>
        internal bool ShowTitle { get; set; } = false;
        /// <summary>
        /// Cleared by HideSidebar and set by ShowSidebar; while false, item clicks are dropped and
        /// list focus events are ignored unless the input device manager reports remote key input.
        /// </summary>
        internal bool isShownSidebar { get; set; } = true;

        /// <summary>
        /// Adapter that feeds the view model's group and item lists to baseList; it starts over
        /// empty lists and is filled by ResetViews and the insert, update and remove handlers.
        /// </summary>
        private SideBarListBridge bridge = null;
        private SideBarListV baseList = null;
        private Layout sideBarLayout = null;
        private Layout sidebarBGLayout = null;
        private Layout contentBGLayout = null;
        private Layout dimLayout = null;
        private Layout sidebarBGFrame = null;
        private Layout categoryLayout = null;
        private Layout vendorImageLayout = null;
        private Layout tizenLogoLayout = null;
        private TizenLogoTileView tizenLogoTileView = null;
        private TileView vendorTileView = null;

        /// <summary>
        /// Source of all tile data; set in CreateController from the first parent argument.
        /// </summary>
        private FullViewModel parentVM = null;

        private TapGestureDetector tapGestureDetector;
        private CategoryController categoryController = null;
        /// <summary>
        /// Last known side bar focus position as (group, item). List focus changes and
        /// SetFocusToPage update it, and inserts and removals in the same group shift it. It is
        /// used to restore focus and by OnCallback.
        /// </summary>
        private int lastFocusGroupIndex = 0;
        private int lastFocusItemIndex = 0;

        private FluxAnimation hideAnimation = null;
        /// <summary>
        /// True while the side bar list holds focus; it gates the hidden key sequence and decides
        /// whether list focus events count as gained or lost.
        /// </summary>
        private bool focused = false;
        /// <summary>
        /// Set by the first default-branch item click or by the first SwitchPage with a null tile;
        /// until then, page loads go through LoadPage(false, true).
        /// </summary>
        private bool isInitialized = false;
        /// <summary>
        /// Set when a page switch ends with no selected page; ReloadDefaultFocusCategory then
        /// retries the switch when the default focus tile is inserted or the data is reset.
        /// </summary>
        private bool needToReloadPage = false;
        /// <summary>
        /// Set by every SwitchPage call; ReloadDefaultFocusCategory does nothing until a switch has
        /// been attempted.
        /// </summary>
        private bool switchPage = false;
        /// <summary>
        /// Lazily built list of the expected volume key sequence; hiddenKeyCount is the number of
        /// keys matched so far.
        /// </summary>
        private List<string> homeUpdateHiddenKeyList = null;
        private int hiddenKeyCount = 0;
        /// <summary>
        /// Records whether ShowTitles (true) or HideTitles (false) ran last, so OnAngleChanged can
        /// reapply the matching width.
        /// </summary>
        private bool bShowTile = false;
        /// <summary>
        /// Color preset passed to the last PageChanged; SetSystemColorPreset reapplies it to tiles
        /// inserted afterwards.
        /// </summary>
        private string lastSystemColorPreset = null;

        internal event Action<string> SetBGColorChip;
        /// <summary>
        /// Raised with (group, item) after a side bar focus change has been stored and the view
        /// model's focused tile updated.
        /// </summary>
        internal event Action<int, int> ListFocusChanged;

        public HomeController()
        {
        }

        /// <summary>
        /// Takes the view model, the content background layout and the side bar background layout.
        /// If any is missing or of the wrong type, it logs and returns with every view field left
        /// null. Otherwise it builds sidebarBGLayout, then sideBarLayout, then sidebarBGFrame,
        /// which stacks tizenLogoLayout above categoryLayout, and categoryLayout holds baseList and
        /// vendorImageLayout. The list gets an empty bridge that ResetViews fills later.
        /// </summary>
        internal override void CreateController(ListViewModel vm, object parent, object secendParent)
        {
            parentVM = vm as FullViewModel;
            contentBGLayout = parent as Layout;
            sidebarBGLayout = secendParent as Layout;

            if(parentVM == null || sidebarBGLayout == null || contentBGLayout == null)
            {
                FSLogger.Exception(new Exception("parentVM == null || sidebarBGLayout == null || contentBGLayout == null !!!!"));
                return;
            }

            // init dummy layout
            sideBarLayout = new Layout(LayoutTypes.HRelativeLayout)
            {
                Name = "sideBarLayout",
                UnitSize = new UnitSize(GUIDef.SIDEBAR_FOLDED_WIDTH, GUIDef.WINDOW_HEIGHT),
            };
            sideBarLayout.LayoutParam.ItemGap = 0;
            sideBarLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.KEEP;
            sideBarLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL;
            // The side bar layout starts at the folded width; touching it while titles are hidden
            // asks for side bar focus through TouchDummyLayoutTouchEvent.
            sideBarLayout.TouchEvent += TouchDummyLayoutTouchEvent;
            sideBarLayout.LeaveRequired = true;

            sidebarBGLayout.Add(sideBarLayout);
            // Raised above its siblings so the side bar draws over anything else added to the side
            // bar background layout.
            sideBarLayout.RaiseToTop();

            // Sidebar background Frame
            sidebarBGFrame = new Layout(LayoutTypes.VLinearLayout)
            {
                Name = "sidebarBGFrame",
                UnitSize = new UnitSize(GUIDef.SIDEBAR_EXTENDED_WIDTH, GUIDef.WINDOW_UNIT_HEIGHT)
            };
            sidebarBGFrame.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL;
            sidebarBGFrame.LayoutParam.WidthResizePolicy = ResizePolicyTypes.KEEP;
            sidebarBGFrame.LayoutParam.ItemGap = 0;

            sideBarLayout.Add(sidebarBGFrame);

            tizenLogoLayout = new Layout(LayoutTypes.VLinearLayout)
            {
                UnitSize = new UnitSize(GUIDef.SIDEBAR_EXTENDED_WIDTH, 19),
                Focusable = false,
            };
            tizenLogoLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.KEEP;
            tizenLogoLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.WRAP_CONTENT;

            sidebarBGFrame.Add(tizenLogoLayout);

            categoryLayout = new Layout(LayoutTypes.HRelativeLayout)
            {
                UnitSize = new UnitSize(GUIDef.SIDEBAR_EXTENDED_WIDTH, GUIDef.WINDOW_UNIT_HEIGHT)
            };
            categoryLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL;
            categoryLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.KEEP;
            categoryLayout.LayoutParam.ItemGap = 0;

            sidebarBGFrame.Add(categoryLayout);

            // UnitPositionX 4 is the folded offset that HideTitles also sets; ShowTitles moves the
            // list to 14.
            baseList = new SideBarListV("Category")
            {
                UnitSize = new UnitSize(GUIDef.SIDEBAR_FOLDED_WIDTH, GUIDef.WINDOW_UNIT_HEIGHT),
                UnitPositionX = 4,
            };
            // The top margin depends on the platform flag and portrait mode, so it is set here and
            // set again on angle changes.
            UpdateListMargin();
            baseList.LayoutParam.HeightResizePolicy = ResizePolicyTypes.INHERITED_FILL;
            baseList.LayoutParam.WidthResizePolicy = ResizePolicyTypes.INHERITED_FILL;

            baseList.DispatchGestureEvents = false;
            baseList.ItemClickEvent += OnItemClickEvent;
            baseList.KeyEvent += OnKeyEvent;
            baseList.ListEvent += OnListEvent;

            categoryLayout.Add(baseList);

            // The list calls back into this controller for a view model by component, for the
            // total item count and for a component's focus index.
            bridge = new SideBarListBridge(new List<List<TileViewModel>>(), new List<TileViewModel>())
            {
                GetTileViewModelByComponent = GetTileViewModelByComponent,
                GetTotalItemCount = GetTotalItemCount,
                GetFocusedItemIndex = GetFocusedItemIndex
            };

            baseList.SetBridge(bridge);

            vendorImageLayout = new Layout
            {
                UnitSize = new UnitSize(GUIDef.SIDEBAR_FOLDED_WIDTH, GUIDef.SIDEBAR_FOLDED_WIDTH),
                Focusable = false
            };
            vendorImageLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.KEEP;
            vendorImageLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.KEEP;

            categoryLayout.Add(vendorImageLayout);

            // The category controller draws into the content background layout, not into the side
            // bar.
            categoryController = new CategoryController();
            categoryController.CreateController(parentVM, contentBGLayout, null);
            sidebarBGLayout.UpdateLayout();
            // The bridge holds no data yet at this point; the gap is recomputed after every later
            // data change.
            UpdateGroupGap();
            categoryLayout.UpdateLayout();

            // Both subscriptions are removed in OnDestroy.
            parentVM.VendorLogoChangedEventHandler += OnVendorLogoChangedEventHandler;
            AppContextExtension.FullscreenApplicationChanged += OnFullscreenApplicationChanged;
        }

        /// <summary>
        /// Only a primary-button touch while titles are hidden is consumed; it becomes a
        /// FocusToSideBar request. Every other touch returns false and passes on.
        /// </summary>
        private bool TouchDummyLayoutTouchEvent(object source, View.TouchEventArgs e)
        {
            FSLogger.InfoC("TouchDummyLayoutTouchEvent");
            if (e.Touch.GetMouseButton(0) == MouseButton.Primary)
            {
                if (!ShowTitle)
                {
                    ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.FocusToSideBar, null);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Sizes the gap between groups so that group 0 fills the available list height. Each
        /// loaded SystemTileView in group 0 counts its height plus the list's divider gap, each
        /// SideBarItemTileView counts its height, and other or unloaded slots count nothing. The
        /// gap is DefaultListHeight minus that sum, floored at 0. For example, height 1000 with two
        /// item tiles of 80 and one system tile of 60 and divider gap 10 sums to 230, giving a gap
        /// of 770.
        /// </summary>
        private void UpdateGroupGap()
        {
            if (bridge.GetGroupCount() < 1)
            {
                return;
            }
            int groupHeight = 0;
            for (int i = 0; i < bridge.GetItemCount(0); i++)
            {
                SystemTileView systemView = baseList.GetLoadedItemView(0, i) as SystemTileView;
                if (systemView != null)
                {
                    groupHeight += (systemView.UnitSizeHeight + baseList.ItemDividerGap);
                    continue;
                }
                SideBarItemTileView tileView = baseList.GetLoadedItemView(0, i) as SideBarItemTileView;
                if (tileView != null)
                {
                    groupHeight += (tileView.UnitSizeHeight);
                    continue;
                }
            }
            // margin is 0, so the gap is simply the default height minus the group height.
            int margin = 0;
            int defaultHeight = DefaultListHeight();
            int groupGap = defaultHeight - groupHeight - margin;
            FSLogger.DebugC("GroupHeight = %d1, groupGap = %d2", groupHeight, groupGap);
            // The list is laid out again only when the floored gap differs from the current one.
            if (baseList.GroupGap != (groupGap > 0 ? groupGap : 0))
            {
                baseList.GroupGap = (groupGap > 0 ? groupGap : 0);
                baseList.UpdateLayout();
            }
        }

        /// <summary>
        /// Available list height is the window height for the current orientation minus a fixed top
        /// allowance, chosen by the Android TV flag and portrait mode.
        /// </summary>
        private int DefaultListHeight()
        {
            if (GUIDef.ANDROID_TV_FLAG)
            {
                return CurrentState.PortraitMode ? WindowSizeUtil.GetWindowSize(true).Height - 67
                                                 : WindowSizeUtil.GetWindowSize(false).Height - 45;
            }
            else
            {
                return CurrentState.PortraitMode ? WindowSizeUtil.GetWindowSize(true).Height - 85
                                                 : WindowSizeUtil.GetWindowSize(false).Height - 56;
            }
        }

        /// <summary>
        /// Restores item focus only when the side bar owns focus and the window is focused. It
        /// reuses the stored indices if a side bar item view is loaded there. Otherwise it takes
        /// the position of the view model's focused tile, or (0, 0) when that tile has no position.
        /// Every path returns false.
        /// </summary>
        private bool SetFocusToSideBarItem()
        {
            if (CurrentState.IsFocused(FocusType.SIDE_BAR) == false || CurrentState.WindowFocused == false)
            {
                FSLogger.ErrorC("Fail to focus to items of side bar.");
                return false;
            }

            FSLogger.DebugC("lastFocusGroupIndex = %d1, lastFocusItemIndex = %d2", lastFocusGroupIndex, lastFocusItemIndex);

            // Only a SideBarItemTileView counts here; a system tile or an unloaded slot at the
            // stored indices makes the position be computed again.
            if (baseList.GetLoadedItemView(lastFocusGroupIndex, lastFocusItemIndex) as SideBarItemTileView != null)
            {
                baseList.SetFocusTo(lastFocusGroupIndex, lastFocusItemIndex);
            }
            else
            {
                ListViewModel.Position position = parentVM.GetPosition(parentVM.GetFocusedTile());
                if (position != null)
                {
                    lastFocusGroupIndex = position.Group;
                    lastFocusItemIndex = position.Item;
                }
                else
                {
                    lastFocusGroupIndex = 0;
                    lastFocusItemIndex = 0;
                }
                // restore focus
                baseList.SetFocusTo(lastFocusGroupIndex, lastFocusItemIndex);
                FSLogger.DebugC("new - lastFocusGroupIndex = %d1, lastFocusItemIndex = %d2", lastFocusGroupIndex, lastFocusItemIndex);
            }

            return false;
        }

        /// <summary>
        /// Pushes an updated tile into the bridge and refreshes its loaded view, without animation,
        /// with the visual that matches the title mode. It then lets the category controller update
        /// the matching category and recomputes the gap, because the tile's height may have
        /// changed.
        /// </summary>
        public void OnUpdateItem(int groupIndex, int itemIndex, TileViewModel tile)
        {
            FSLogger.DebugC("Update item groupIndex=%d1 itemIndex=%d2", groupIndex, itemIndex);
            bridge.Update(groupIndex, itemIndex, tile, true);
            if (ShowTitle)
            {
                SideBarItemTileView sideBarTile = baseList.GetLoadedItemView(groupIndex, itemIndex) as SideBarItemTileView;
                if (sideBarTile != null)
                {
                    sideBarTile.UpdateFocusedVisual(false);
                }
            }
            else
            {
                SideBarItemTileView sideBarTile = baseList.GetLoadedItemView(groupIndex, itemIndex) as SideBarItemTileView;
                if (sideBarTile != null)
                {
                    sideBarTile.UpdateNormalVisual(false);
                }
            }
            // A null tile passes null on to UpdateCategory through the null-conditional.
            categoryController.UpdateCategory(tile?.Tile);
            FSLogger.DebugC("Update item done");
            UpdateGroupGap();
        }

        /// <summary>
        /// Inserts a tile, reapplies the title mode to all loaded views, recomputes the group gap
        /// and applies the last color preset to the new view.
        /// </summary>
        public void OnInsertTile(int groupIndex, int itemIndex, TileViewModel tile)
        {
            FSLogger.DebugC("Insert item groupIndex=%d1 itemIndex=%d2", groupIndex, itemIndex);
            bridge.InsertItem(groupIndex, itemIndex, tile, false);
            if (ShowTitle)
            {
                ShowTitles(false);
            }
            else
            {
                HideTitles(false);
            }
            UpdateGroupGap();

            SetSystemColorPreset(groupIndex, itemIndex);

            // Keeps the stored focus on the same tile: an insert at or before it in its group
            // moves it down by one. Inserting at (0, 1) or (0, 2) while focus is at (0, 2) gives
            // (0, 3); inserting at (0, 3) leaves it at (0, 2).
            if (lastFocusGroupIndex == groupIndex && lastFocusItemIndex >= itemIndex)
            {
                FSLogger.InfoC("move focus %d1 ->%d2", lastFocusItemIndex, lastFocusItemIndex + 1);
                lastFocusItemIndex++;
            }
            // When the tile that should take default focus arrives, an earlier page switch that
            // found nothing may now succeed.
            if (tile?.Tile?.ClassID == Singleton<ViewPluginDataController>.GetInstance().GetSidebarDefaultFocus())
            {
                ReloadDefaultFocusCategory();
            }
        }

        /// <summary>
        /// Retries the default page switch only when a switch was attempted, it ended with no
        /// selected page, and there is still none. The flag is cleared only if SwitchPageRequested
        /// leaves a page selected at once; otherwise the next insert or reset tries again.
        /// </summary>
        private void ReloadDefaultFocusCategory()
        {
            if (switchPage && needToReloadPage && CurrentStateManager.SelectedPageTile == null)
            {
                FSLogger.ErrorC("SwitchPage-[%s1]", Singleton<ViewPluginDataController>.GetInstance().GetSidebarDefaultFocus());
                ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.SwitchPageRequested, Singleton<ViewPluginDataController>.GetInstance().GetSidebarDefaultFocus());

                if (CurrentStateManager.SelectedPageTile != null)
                {
                    needToReloadPage = false;
                }
            }
        }

        /// <summary>
        /// Removes a tile and recomputes the gap. The stored focus moves up only when a tile before
        /// it in the same group goes: focus (0, 3) with (0, 1) removed becomes (0, 2). Removing the
        /// focused tile keeps the index, which then points at the tile that moved into its place.
        /// </summary>
        public void OnRemoveItem(int groupIndex, int itemIndex)
        {
            FSLogger.DebugC("Remove item groupIndex=%d1 itemIndex=%d2", groupIndex, itemIndex);
            bridge.Remove(groupIndex, itemIndex, true, true);
            UpdateGroupGap();

            if (lastFocusGroupIndex == groupIndex && lastFocusItemIndex > itemIndex)
            {
                FSLogger.InfoC("move focus %d1 ->%d2", lastFocusItemIndex, lastFocusItemIndex - 1);
                lastFocusItemIndex--;
            }
        }

        /// <summary>
        /// Clicks are dropped while the side bar is hidden. A plain click and an execute event both
        /// end in OnItemClick; execute and long-press execute also record the input as FORCE_SERIES
        /// in KeyChecker.
        /// </summary>
        private void OnItemClickEvent(object sender, ListBase.ItemClickEventArgs e)
        {
            FSLogger.DebugC("OnItemClickEvent Group = %d1, item = %d2, e.type = %s1", e.GroupIndex, e.ItemIndex, e.Type);
            if (!isShownSidebar)
            {
                FSLogger.DebugC("Ignore, Sidebar is hidden");
                return;
            }
            if (e.Type == "Click")
            {
                OnItemClick(e.GroupIndex, e.ItemIndex, false);
            }
            else if (e.Type == "Execute" || e.Type == "LongPressExecute")
            {
                KeyChecker.GetInstance().LastInputRemoteType = RemoteType.FORCE_SERIES;
                OnItemClick(e.GroupIndex, e.ItemIndex, false);
            }
        }

        internal override void OnMoveModeChanged(bool start)
        {
            categoryController.OnMoveModeChanged(start);
        }

        /// <summary>
        /// Dimming puts an overlay the size of sideBarLayout on top of it. Touches on the overlay
        /// are consumed and not dispatched further, while hover returns false. The overlay and tap
        /// detector are made only when no overlay exists, so repeated dim calls do not stack
        /// overlays. Undimming unhooks and disposes both, and the category controller is told in
        /// either case.
        /// </summary>
        internal override void OnDimStateChanged(bool isDim)
        {
            FSLogger.ErrorC("isDim: %s1", isDim ? "T" : "F");
            if (isDim)
            {
                // sideBarLayout is null when CreateController returned early, and then no overlay
                // is made.
                if (dimLayout == null && sideBarLayout != null)
                {
                    dimLayout = new Layout(LayoutTypes.VLinearLayout)
                    {
                        Name = "HC_dimLayout",
                        ThemeBackgroundColorChip = "CC_Dim50",
                        UnitSize = sideBarLayout.UnitSize,
                        PositionUsesPivotPoint = true,
                        ParentOrigin = ParentOrigin.Center,
                        PivotPoint = PivotPoint.Center
                    };

                    dimLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL;
                    dimLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL;

                    sideBarLayout.Add(dimLayout);
                    dimLayout.RaiseToTop();
                    dimLayout.UpdateLayout();

                    dimLayout.HoverEvent += DimLayout_HoverEvent;
                    dimLayout.TouchEvent += DimLayout_TouchEvent;
                    dimLayout.DispatchTouchEvents = false;

                    // tap detector
                    if (tapGestureDetector == null)
                    {
                        tapGestureDetector = new TapGestureDetector();
                        tapGestureDetector.Detected += TapGestureDetectorDetected;
                    }
                    tapGestureDetector?.Attach(dimLayout);
                }
            }
            else
            {
                if (dimLayout != null)
                {
                    dimLayout.HoverEvent -= DimLayout_HoverEvent;
                    dimLayout.TouchEvent -= DimLayout_TouchEvent;
                    if (tapGestureDetector != null)
                    {
                        tapGestureDetector.Detected -= TapGestureDetectorDetected;
                        tapGestureDetector.Dispose();
                        tapGestureDetector = null;
                    }
                    EraseUtil.DisposeAndErase(ref dimLayout);
                }
            }

            categoryController.OnDimStateChanged(isDim);
        }

        private bool DimLayout_TouchEvent(object source, View.TouchEventArgs e)
        {
            return true;
        }

        private bool DimLayout_HoverEvent(object source, View.HoverEventArgs e)
        {
            return false;
        }

        /// <summary>
        /// Replaces all bridge data with the view model's current data and group lists, then
        /// reapplies the title mode without animation. It then recomputes the gap, refreshes both
        /// logos and retries a pending default page switch.
        /// </summary>
        public void ResetViews(bool needDefaultFocus = true, TileViewModel defaultFocus = null)
        {
            FSLogger.DebugC("ResetViews data=%s1", TileUtils.Describe(parentVM.GetDataList()));
            IReadOnlyList<IReadOnlyList<TileViewModel>> dataList = parentVM.GetDataList();
            IReadOnlyList<TileViewModel> groupList = parentVM.GetGroupList();
            bridge.Reset(dataList, groupList);
            if (ShowTitle)
            {
                ShowTitles(false);
            }
            else
            {
                HideTitles(false);
            }
            UpdateGroupGap();
            UpdateVendorLogo();
            UpdateTizenLogo();
            ReloadDefaultFocusCategory();
        }

        /// <summary>
        /// Starts the IPC proxy for the selected page's app ID when there is one, then shows the
        /// category controller with init false. After that it requests the pillar box for the
        /// selected page and shows the side bar.
        /// </summary>
        internal override void OnShow(bool withAni = true, bool init = false)
        {
            string appID = Singleton<ViewPluginDataController>.GetInstance().GetAppID(CurrentStateManager.SelectedPageTile);
            if (!string.IsNullOrEmpty(appID))
            {
                Singleton<IPCManager>.GetInstance().ProxyInit(appID);
            }

            categoryController.OnShow(withAni, false);
            SetPillarBox(CurrentStateManager.SelectedPageTile?.ID);
            categoryController.ShowSideBar();
        }
        internal override void LowMemory(bool lowMemory)
        {
            categoryController.LowMemory(lowMemory);
        }
        internal override void OnHide()
        {
            categoryController.OnHide();
        }

        /// <summary>
        /// Only a show request for a tile of the floating page type loads a floating page. A hide
        /// request, or a show request for any other tile, destroys the current one.
        /// </summary>
        public void FloatingPageVisible(bool show, int groupIndex = 0, int itemIndex = 0)
        {
            if (show)
            {
                TileViewModel itemTile = parentVM.GetTileViewModel(groupIndex, itemIndex);
                if (!string.IsNullOrWhiteSpace(itemTile?.Type) && itemTile.Type == GUIDef.FLOATING_PAGE_TYPE)
                {
                    categoryController.LoadFloatingPage(itemTile.Tile);
                    return;
                }
            }
            categoryController.DestroyFloatingPage();
        }

        public void OnItemClick(Tile tile)
        {
            categoryController.OnItemClick(tile);
        }

        /// <summary>
        /// Handles selection of the side bar item at (group, item). It first requests a performance
        /// boost of 3000 on low or mid performance models and 2000 otherwise, and ignores a tile
        /// with an empty type. Function types notify the view model and may show a loading view,
        /// FloatingPage and SystemTileView move focus, and other types switch and load a page.
        /// Maintenance mode blocks the function and page branches.
        /// </summary>
        public void OnItemClick(int groupIndex, int itemIndex, bool requestLoadPageforEdit = false)
        {
            global::BoostingControl.GetInstance().BoostRequestbyPid(GUIDef.LOW_PERF_MODEL || GUIDef.MID_PERF_MODEL ? (uint)3000 : (uint)2000, false, false);

            TileViewModel itemTile = parentVM.GetTileViewModel(groupIndex, itemIndex);
            if (string.IsNullOrWhiteSpace(itemTile?.Type))
            {
                FSLogger.ErrorC("Type is null");
                return;
            }
            // The media category is found by tile ID; a missing tile or ID compares as an empty
            // string.
            bool isMediaCategory = (itemTile.Tile?.ID ?? "") == GUIDef.MEDIA_TILE_ID;
            FSLogger.DebugC("Type = %s1", itemTile.Type);
            switch (itemTile.Type)
            {
                case "SysGlobalFunc":
                case "MediaFunc":
                case "GlobalFunc":
                case "SsoMenuTopPreview":
                    if (GUIDef.MAINTENANCE_MODE)
                    {
                        return;
                    }
                    else
                    {
                        parentVM.OnItemClick(groupIndex, itemIndex);
                        // do not send focus to page event
                        int loading = itemTile.CurrentElement?.OnSelectLoadingTime ?? 0;
                        // A positive loading time on the current element shows the page loading
                        // view for that time; zero or a missing element shows nothing.
                        if (loading > 0)
                        {
                            ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.ShowOrHidePageLoadingView, new ViewEventArgs(itemTile.Tile, loading));
                        }
                        break;
                    }

                // Multi layer tiles do nothing on click.
                case "SysMultiLayer":
                    break;

                case "FloatingPage":
                    // With titles hidden the click only pulls focus into the side bar; with titles
                    // shown it selects the tile and moves focus to the menu.
                    if (!ShowTitle)
                    {
                        FSLogger.InfoC("ViewEvent.FocusToSideBar");
                        ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.FocusToSideBar, null);
                    }
                    else
                    {
                        FSLogger.InfoC("parentVM.OnItemClick");
                        parentVM.OnItemClick(groupIndex, itemIndex);
                        ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.FocusToMenu, null);
                    }
                    break;

                case "SystemTileView":
                    // On Android TV, when the kids mode vconf value is "1", password verification
                    // comes first; the click and page focus then happen in OnCallback.
                    if (GUIDef.ANDROID_TV_FLAG && Vconf.GetString("db/cnmedia/kids_mode") == "1")
                    {
                        ShowPasswordVerificationWidget();
                    }
                    else
                    {
                        parentVM.OnItemClick(groupIndex, itemIndex);
                        ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.FocusToPage, null);
                    }
                    break;

                case "ExtPageLayer":
                default:
                    if (GUIDef.MAINTENANCE_MODE)
                    {
                        return;
                    }
                    else
                    {
                        // Runs before the view model click, while ShownWithRecentApp may still be
                        // NONE.
                        UpdateShownWithRecentApp(isMediaCategory);
                        // The pillar box is requested only while the home is shown.
                        if (CurrentState.Shown)
                        {
                            SetPillarBox(itemTile.Tile?.ID);
                        }
                        parentVM.OnItemClick(groupIndex, itemIndex);
                        categoryController.Switch(itemTile.Tile);
                        // The first page load, or any load requested for edit, goes through
                        // LoadPage(false, true) and marks the controller initialised. Later loads
                        // pass true as the first argument unless the power manager reports
                        // SUSPEND. A SwitchPage with a null tile sets isInitialized first, so its
                        // click already takes the power-state branch.
                        if (isInitialized && requestLoadPageforEdit == false)
                        {
                            FSPowerManager fspowerManager = new FSPowerManager();
                            categoryController.LoadPage((fspowerManager.PowerState() != FSPowerManager.State.SUSPEND) ? true : false, false);
                        }
                        else
                        {
                            isInitialized = true;
                            categoryController.LoadPage(false, true);
                        }
                    }
                    break;
            }
        }
        /// <summary>
        /// Invokes the password widget service only when it is ready; otherwise it only logs, and
        /// no click or focus change follows. For the settings menu the remote key guide is shown
        /// first. The service answers through OnCallback under callback ID FocusToSystem.
        /// </summary>
        private void ShowPasswordVerificationWidget()
        {
            if (Singleton<Tizen.TV.Service.CoBA.Core.ServiceManager>.GetInstance().IsServiceReady("CNShowPasswordVerificationWidget"))
            {
                string selectedMenuId = parentVM.GetFocusedTile().ID;
                if (selectedMenuId == "s/setting")
                {
                    RemoteKeyGuideView.Instance.Show();
                }
                Singleton<Tizen.TV.Service.CoBA.Core.ServiceManager>.GetInstance().InvokeService("CNShowPasswordVerificationWidget", new Dictionary<string, string> { { "callbackId", "FocusToSystem" } }, OnCallback);
            }
            else
            {
                FSLogger.Error("launch CNShowPasswordVerificationWidget service is not ready");
            }
        }
        // FocusToSystem
        public void OnCallback(object obj)
        {
            // Completes a verified selection by clicking the item at the stored indices and moving
            // focus to the page. It relies on lastFocusGroupIndex and lastFocusItemIndex still
            // pointing at the item chosen before verification.
            parentVM.OnItemClick(lastFocusGroupIndex, lastFocusItemIndex);
            ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.FocusToPage, null);
        }

        private void SetPillarBox(string id)
        {
            // A config value of 0 turns the pillar box off entirely.
            int isSupportPillarBox = Tizen.TV.System.Config.system_info.GetCustomInt("com.quavilor/featureconf/appfw.aul_extension.pillarbox_resolution");
            if (isSupportPillarBox == 0)
            {
                return;
            }

            string BGProperty = null;
            // Only these three category IDs map to a background type; any other ID, including
            // null, leaves BGProperty null and sends nothing.
            switch (id)
            {
                case "d/game.category":
                    BGProperty = "home-game";
                    break;
                case "d/work.category":
                    BGProperty = "home-work";
                    break;
                case "d/media.category":
                    BGProperty = "home-media";
                    break;
            }
            if (BGProperty != null)
            {
                // Launches a separate application asynchronously with the background type and a
                // no-raise flag; launch failures are logged and not thrown.
                Tizen.Applications.AppControl appControl = new Tizen.Applications.AppControl
                {
                    ApplicationId = "com.quavilor.tv.pillarbox"
                };
                if (appControl.ExtraData != null)
                {
                    appControl.ExtraData.Add("BGType", BGProperty);
                    appControl.ExtraData.Add("__NO_RAISE_WINDOW", "enable");
                }
                try
                {
                    Tizen.Applications.AppControl.SendLaunchRequestAsync(appControl, null);
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC("%s1", e?.Message);
                }
            }
        }

        /// <summary>
        /// Records a recent app for the media category. It acts only when no recent app mode is set
        /// yet, the category is media, the saved recent app ID is non-empty, the policy is
        /// WAKEUP_AND_SHOW and that app is running. ShownWithRecentApp then takes the value from
        /// GetRecentAppInfo, and once that value is not NONE, later calls return at once.
        /// </summary>
        private void UpdateShownWithRecentApp(bool isMediaCategory)
        {
            if (CurrentState.ShownWithRecentApp != RecentAppSupportType.NONE ||
                isMediaCategory == false)
            {
                return;
            }

            string appId = Vconf.GetString("memory/eden/recent_app_id");
            if (!string.IsNullOrEmpty(appId))
            {
                bool appIsRunning = CommonApp.IsRunning(appId);
                FSLogger.InfoC("RecentApp: %s1 isRunning: %s2", appId, appIsRunning ? "T" : "F");
                RecentAppManager.Policy policy = RecentAppManager.GetInstance().GetPolicy();
                if (policy != RecentAppManager.Policy.WAKEUP_AND_SHOW)
                {
                    FSLogger.InfoC("Not supported model. Policy: {%s1}", FSLogger.GetEnumName(policy));
                    return;
                }
                if (!appIsRunning)
                {
                    FSLogger.InfoC("Not running now");
                    return;
                }
                CurrentState.ShownWithRecentApp = RecentAppManager.GetInstance().GetRecentAppInfo(ref appId, false);
            }
        }

        internal override bool AutoFocus(Tile tile, bool withAni)
        {
            return categoryController.AutoFocus(tile, withAni);
        }

        /// <summary>
        /// Handles key-down events of the side bar list and returns true for consumed keys. Each
        /// key-down first records the remote type from the device name prefix. Non-wheel Left and
        /// Right go to FocusToPage. Back, More, Home, Android menu and quick setting keys act only
        /// while the side bar has focus, and they first close a visible floating page. Key-up
        /// events are not handled.
        /// </summary>
        private bool OnKeyEvent(object sender, View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                FSLogger.DebugC("Key=%s1", e.Key.KeyPressedName);
                if (e.Key.DeviceName.StartsWith("Smart"))
                {
                    KeyChecker.GetInstance().LastInputRemoteType = RemoteType.SMART_SERIES;
                }
                else
                {
                    KeyChecker.GetInstance().LastInputRemoteType = RemoteType.CLASSIC_SERIES;
                }
                bool isHiddenKey = false;
                switch (e.Key.KeyPressedName)
                {
                    case "Up":
                    case "Down":
                        // Avoid side bar tile(group - 0, item - x) focus to widget in main page
                        return true;

                    case "Left":
                    case "Right":
                        if (e.Key.IsWheelEvent() == false)
                        {
                            // Recent app state is checked against the selected page before focus
                            // is handed over.
                            bool isMediaCategory = CurrentStateManager.SelectedPageTile?.ID == GUIDef.MEDIA_TILE_ID;
                            UpdateShownWithRecentApp(isMediaCategory);
                            ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.RegisterBreakEventManager, new ViewEventArgs("BreakEventManager", "False"));
                            return FocusToPage(e.Key.KeyPressedName);
                        }
                        break;

                    case "XF86Back":
                    case "XF86More":
                        if (CurrentState.IsFocused(FocusType.SIDE_BAR))
                        {
                            bool isMediaCategory = CurrentStateManager.SelectedPageTile?.ID == GUIDef.MEDIA_TILE_ID;
                            UpdateShownWithRecentApp(isMediaCategory);
                            if (GUIDef.FLOATING_PAGE_VISIBLE)
                            {
                                FloatingPageVisible(false, 0, 0);
                            }
                            ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.FocusToMenu, null);
                            return true;
                        }
                        break;

                    case "XF86Home":
                        if (CurrentState.IsFocused(FocusType.SIDE_BAR))
                        {
                            bool isMediaCategory = CurrentStateManager.SelectedPageTile?.ID == GUIDef.MEDIA_TILE_ID;
                            UpdateShownWithRecentApp(isMediaCategory);
                            if (GUIDef.FLOATING_PAGE_VISIBLE)
                            {
                                FloatingPageVisible(false, 0, 0);
                            }
                            // Home and Android menu send FocusToMenu with true, while Back and
                            // More send it with null.
                            ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.FocusToMenu, true);
                            return true;
                        }
                        break;

                    case "XF86AndroidMenu":
                        if (CurrentState.IsFocused(FocusType.SIDE_BAR))
                        {
                            if (GUIDef.FLOATING_PAGE_VISIBLE)
                            {
                                FloatingPageVisible(false, 0, 0);
                            }
                            ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.FocusToMenu, true);
                            // The current time is stored under a custom key when the Android menu
                            // key is handled.
                            Singleton<Vdb>.GetInstance().SetCustomKey("Android_MenuKey", DateTime.Now.ToString());
                            return true;
                        }
                        break;

                    case "XF86KeyQuickSetting":
                        if (CurrentState.IsFocused(FocusType.SIDE_BAR))
                        {
                            if (GUIDef.FLOATING_PAGE_VISIBLE)
                            {
                                FloatingPageVisible(false, 0, 0);
                            }
                            ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.OnScreenView, new ViewEventArgs("quicksetting_key", null));
                            return true;
                        }
                        break;

                    case "XF86Display":
                        if (CurrentState.IsFocused(FocusType.SIDE_BAR))
                        {
                            if (GUIDef.FLOATING_PAGE_VISIBLE)
                            {
                                FloatingPageVisible(false, 0, 0);
                            }
                            // Display closes a visible floating page but still returns false, so
                            // the key is not consumed here.
                            return false;
                        }
                        break;
                    case "XF86AudioLowerVolume":
                    case "XF86AudioRaiseVolume":
                    case "XF86AudioMute":
                        // Volume keys feed the hidden sequence; any other key-down resets the
                        // count below.
                        isHiddenKey = true;
                        CheckHomeUpdateHiddenKey(e.Key.KeyPressedName);
                        break;

                }
                if (!isHiddenKey)
                {
                    hiddenKeyCount = 0;
                }
            }
            return false;
        }
        /// <summary>
        /// Walks a fixed seven-key sequence: Mute, Raise, Raise, Mute, Lower, Lower, Mute. A key
        /// counts only while the list is focused and it matches the next expected key. A mismatch
        /// resets the count to 0 without counting that key as a new first step, so a wrong Mute
        /// must be followed by another Mute. On the seventh match a home update view is requested
        /// and the count starts over.
        /// </summary>
        private void CheckHomeUpdateHiddenKey(string keyEvent)
        {
            if (homeUpdateHiddenKeyList == null)
            {
                homeUpdateHiddenKeyList = new List<string>() {
                "XF86AudioMute", "XF86AudioRaiseVolume", "XF86AudioRaiseVolume",
                "XF86AudioMute", "XF86AudioLowerVolume", "XF86AudioLowerVolume", "XF86AudioMute"
                };
            }
            if ((focused) && homeUpdateHiddenKeyList[hiddenKeyCount].Equals(keyEvent))
            {
                FSLogger.ErrorC("%s1", keyEvent);
                hiddenKeyCount++;
                if (homeUpdateHiddenKeyList.Count == hiddenKeyCount)
                {
                    FSLogger.ErrorC("HomeUpdate HiddenKey");
                    global::HomeUpdateViewControl.GetInstance().RequestHomeUpdateView("Hidden_Key");
                    hiddenKeyCount = 0;
                }
            }
            else
            {
                hiddenKeyCount = 0;
            }
        }

        internal override bool RequestMove(Tile tile, bool timeout)
        {
            return categoryController.RequestMove(tile, timeout);
        }

        internal override bool CancelMoveMode()
        {
            return categoryController.CancelMoveMode();
        }

        internal override bool RequestMenu(Tile tile)
        {
            return categoryController.RequestMenu(tile);
        }

        /// <summary>
        /// Acts only on the key that points toward the page: Right in left-to-right layouts, Left
        /// in right-to-left. If the view model reports focus on a system tile, the focused item is
        /// clicked and focus goes to the page, or password verification runs first under Android TV
        /// kids mode. Otherwise focus goes to the menu. Every path returns true, so the opposite
        /// key is consumed too.
        /// </summary>
        private bool FocusToPage(string key)
        {
            if ((SystemProperty.Instance.UIDirection == UIDirection.RTL && key == "Left") ||
                (SystemProperty.Instance.UIDirection == UIDirection.LTR && key == "Right"))
            {
                if (parentVM.FocusOnSystemTile())
                {
                    // In maintenance mode a focused tile with no child pages keeps focus in the
                    // side bar.
                    if(GUIDef.MAINTENANCE_MODE && (NewPageModel.GetInstance().GetChildren(parentVM.GetFocusedTile())?.Count ?? 0) <= 0)
                    {
                        return true;
                    }

                    int groupIndex;
                    int itemIndex;
                    baseList.GetFocusedItemIndex(out groupIndex, out itemIndex);

                    if (GUIDef.ANDROID_TV_FLAG && Vconf.GetString("db/cnmedia/kids_mode") == "1")
                    {
                        ShowPasswordVerificationWidget();
                    }
                    else
                    {
                        // -1 indices mean the list has no focused item; the click is skipped, but
                        // focus still moves to the page.
                        if(groupIndex != -1 && itemIndex != -1)
                        {
                            parentVM.OnItemClick(groupIndex, itemIndex);
                        }

                        string selectedMenuId = parentVM.GetFocusedTile().ID;
                        if (selectedMenuId == "s/setting")
                        {
                            RemoteKeyGuideView.Instance.Show();
                        }
                        ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.FocusToPage, null);
                    }
                }
                else
                {
                    ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.FocusToMenu, null);
                }
            }
            return true;
        }

        internal override void OnFocusTransition(FocusState oldFocus, FocusState newFocus, bool animate)
        {
            categoryController.OnFocusTransition(oldFocus, newFocus, animate);
        }

        /// <summary>
        /// Accepts window focus, reports the side bar as focused and registers the break event
        /// manager with "600", then restores item focus from the stored indices.
        /// </summary>
        public void SetFocusToSideBar()
        {
            Window.Instance.SetAcceptFocus(true);
            ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.FocusChanged, new FocusState(FocusType.SIDE_BAR));
            ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.RegisterBreakEventManager, new ViewEventArgs("BreakEventManager", "600"));
            SetFocusToSideBarItem();
        }

        /// <summary>
        /// Focuses the side bar on a tile by ID. While a floating page is visible, its parent
        /// tile's ID replaces the argument. If that tile has a loaded view, the stored indices,
        /// list focus, view model focus and ListFocusChanged are all updated. Otherwise, or for an
        /// empty ID, it falls back to the parameterless overload.
        /// </summary>
        public void SetFocusToSideBar(string focusTile)
        {
            if (GUIDef.FLOATING_PAGE_VISIBLE)
            {
                focusTile = categoryController?.GetFloatingPage()?.GetParentTile()?.ID;
            }

            if (!string.IsNullOrEmpty(focusTile))
            {
                ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.FocusChanged, new FocusState(FocusType.SIDE_BAR));
                ListViewModel.Position position = parentVM.GetPosition(parentVM.GetTile(focusTile));
                if (position != null && baseList.GetLoadedItemView(position.Group, position.Item) != null)
                {
                    lastFocusGroupIndex = position.Group;
                    lastFocusItemIndex = position.Item;
                    FSLogger.DebugC("lastFocusGroupIndex = %d1, lastFocusItemIndex = %d2", lastFocusGroupIndex, lastFocusItemIndex);
                    baseList.SetFocusTo(lastFocusGroupIndex, lastFocusItemIndex);
                    TileViewModel tileData = parentVM.GetTileViewModel(lastFocusGroupIndex, lastFocusItemIndex);
                    // List focus and stored indices have already moved when this fails, so only
                    // the view model update and the event are skipped.
                    if (tileData == null || tileData.Tile == null)
                    {
                        FSLogger.ErrorC("Not found ViewModel by index (group=%d1, item=%d2)", lastFocusGroupIndex, lastFocusItemIndex);
                        return;
                    }
                    FSLogger.DebugC("Focused Tile = %s1", tileData.Tile.ID);
                    parentVM.SetFocusedTile(tileData.Tile);
                    ListFocusChanged(lastFocusGroupIndex, lastFocusItemIndex);
                    return;
                }
                else
                {
                    FSLogger.ErrorC("Not found Component by focusTile (focusTile=%s1)", focusTile ?? "null");
                }
            }
            SetFocusToSideBar();
        }

        /// <summary>
        /// Leaving for the page rather than the menu stores the selected page's side bar position,
        /// so the next SetFocusToSideBar returns to it; with focusToMenu true the stored position
        /// is kept.
        /// </summary>
        public void SetFocusToPage(bool focusToMenu)
        {
            if (!focusToMenu)
            {
                if (CurrentStateManager.SelectedPageTile != null)
                {
                    ListViewModel.Position position = parentVM.GetPosition(CurrentStateManager.SelectedPageTile);
                    if (position != null)
                    {
                        lastFocusGroupIndex = position.Group;
                        lastFocusItemIndex = position.Item;
                    }
                }
            }
        }
        internal override void OnHighContrastChanged()
        {
            categoryController.OnHighContrastChanged();
        }

        /// <summary>
        /// Selects a page tile. A null tile is replaced by the default focus tile only on the first
        /// call before initialisation. A tile with a loaded side bar view gets list focus and an
        /// item click with the given edit flag. If no page ends up selected, page loading is
        /// reported complete and needToReloadPage arms a later retry.
        /// </summary>
        public void SwitchPage(Tile tile, bool requestLoadPageforEdit = false)
        {
            switchPage = true;

            if (tile == null)
            {
                if (isInitialized == false)
                {
                    isInitialized = true;
                    tile = parentVM.DefaultFocusTile(true);
                }
                if (tile == null)
                {
                    FSLogger.ErrorC("tile is null");
                    if (CurrentStateManager.SelectedPageTile == null)
                    {
                        // With nothing to show and no page selected, completion is still reported
                        // and the retry is armed before returning.
                        ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.RegisterBreakEventManager, "DPI06Finished");
                        CurrentState.PageLoadingCompletedInvoke();
                        needToReloadPage = true;
                    }
                    return;
                }
            }

            FSLogger.ErrorC("tile = %s1", tile.ID);
            ListViewModel.Position position = parentVM.GetPosition(tile);
            if (position != null && baseList.GetLoadedItemView(position.Group, position.Item) != null)
            {
                FSLogger.DebugC("%s1", position.ToString());
                ListFocusChange(position.Group, position.Item);
                OnItemClick(position.Group, position.Item, requestLoadPageforEdit);
            }

            if (CurrentStateManager.SelectedPageTile == null)
            {
                ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.RegisterBreakEventManager, "DPI06Finished");
                CurrentState.PageLoadingCompletedInvoke();
                needToReloadPage = true;
            }

            FSLogger.DebugC("end...");
        }

        /// <summary>
        /// The list's top margin depends on the Android TV flag and on portrait mode.
        /// </summary>
        private void UpdateListMargin()
        {
            if (GUIDef.ANDROID_TV_FLAG)
            {
                baseList.UnitMargin = CurrentState.PortraitMode ? new Extents(0, 0, 21, 0) : new Extents(0, 0, 7, 0);
            }
            else
            {
                baseList.UnitMargin = CurrentState.PortraitMode ? new Extents(0, 0, 39, 0) : new Extents(0, 0, 18, 0);
            }
        }

        /// <summary>
        /// Reapplies size-dependent layout after a rotation. It sets the logo padding, the list
        /// margin and a list height of the window height less the vendor logo area, then the width
        /// that matches the current title mode. Last come the group gap, the category controller
        /// and both layouts.
        /// </summary>
        internal override void OnAngleChanged()
        {
            tizenLogoTileView?.UpdateTopPadding();
            UpdateListMargin();
            baseList.UnitSizeHeight = GUIDef.WINDOW_UNIT_HEIGHT - vendorImageLayout.UnitSizeHeight;
            if (bShowTile)
            {
                baseList.UnitSizeWidth = GUIDef.SIDEBAR_EXTENDED_WIDTH;
                sideBarLayout.UnitSizeWidth = GUIDef.SIDEBAR_EXTENDED_WIDTH;
            }
            else
            {
                baseList.UnitSizeWidth = GUIDef.SIDEBAR_FOLDED_WIDTH;
                sideBarLayout.UnitSizeWidth = GUIDef.SIDEBAR_FOLDED_WIDTH;
            }
            UpdateGroupGap();
            categoryController.OnAngleChanged();
            sideBarLayout.UpdateLayout();
            sidebarBGLayout.UpdateLayout();
        }

        internal override void OnEnlargeChanged()
        {
            categoryController.OnEnlargeChanged();
        }

        /// <summary>
        /// Maps a list child back to its tile view model through the list's group and item indices
        /// for that child.
        /// </summary>
        internal TileViewModel GetTileViewModelByComponent(Component component)
        {
            int groupIndex, itemIndex;
            baseList.GetChildIndex(component, out groupIndex, out itemIndex);
            return parentVM.GetTileViewModel(groupIndex, itemIndex);
        }

        internal int GetTotalItemCount()
        {
            return parentVM.GetTotalCount();
        }

        /// <summary>
        /// Counts the loaded items before the given component, skipping CompositeTileView items.
        /// With loaded items A, composite C, B and D, component D gives 2. If the component is not
        /// among the loaded items, the count of all non-composite loaded items is returned.
        /// </summary>
        internal int GetFocusedItemIndex(Component component)
        {
            int focusItemIndex = 0;
            foreach (ListBase.Item item in baseList.GetLoadedItems())
            {
                if (item.ItemView.Equals(component))
                {
                    break;
                }
                if (!(item.ItemView is CompositeTileView))
                {
                    focusItemIndex++;
                }
            }
            return focusItemIndex;
        }

        /// <summary>
        /// Extends the side bar. Loaded item views switch to the focused visual, the list and the
        /// side bar layout take the extended width, the list moves to X 14 and the logo is shown.
        /// HideTitles reverses each step with the normal visual, the folded width, X 4 and a hidden
        /// logo.
        /// </summary>
        internal void ShowTitles(bool withAni)
        {
            FSLogger.InfoC("ShowTitles");
            for (int i = 0; i < bridge.GetGroupCount(); i++)
            {
                for (int j = 0; j < bridge.GetItemCount(i); j++)
                {
                    SideBarItemTileView tileView = baseList.GetLoadedItemView(i, j) as SideBarItemTileView;
                    if (tileView != null)
                    {
                        tileView.UpdateFocusedVisual(withAni);
                    }
                }
            }

            baseList.UnitSizeWidth = GUIDef.SIDEBAR_EXTENDED_WIDTH;
            baseList.UnitPositionX = 14;
            sideBarLayout.UnitSizeWidth = GUIDef.SIDEBAR_EXTENDED_WIDTH;

            tizenLogoTileView?.ShowLogo();

            categoryLayout.UpdateLayout();
            bShowTile = true;
        }

        /// <summary>
        /// Folds the side bar using the values paired with ShowTitles, and records the folded state
        /// in bShowTile.
        /// </summary>
        internal void HideTitles(bool withAni)
        {
            FSLogger.InfoC("HideTitles");
            for (int i = 0; i < bridge.GetGroupCount(); i++)
            {
                for (int j = 0; j < bridge.GetItemCount(i); j++)
                {
                    SideBarItemTileView tileView = baseList.GetLoadedItemView(i, j) as SideBarItemTileView;
                    if (tileView != null)
                    {
                        tileView.UpdateNormalVisual(withAni);
                    }
                }
            }

            baseList.UnitSizeWidth = GUIDef.SIDEBAR_FOLDED_WIDTH;
            baseList.UnitPositionX = 4;
            sideBarLayout.UnitSizeWidth = GUIDef.SIDEBAR_FOLDED_WIDTH;

            tizenLogoTileView?.HideLogo();

            categoryLayout.UpdateLayout();
            bShowTile = false;
        }

        public void ShowLauncherToastPopup(PopupToast popup)
        {
            categoryController.ShowLauncherToastPopup(popup);
        }

        /// <summary>
        /// Only sets the flag; showing the category controller's side bar happens in OnShow.
        /// </summary>
        internal void ShowSidebar()
        {
            FSLogger.InfoC("");
            isShownSidebar = true;
        }

        /// <summary>
        /// Clearing the flag makes item clicks and non-remote list focus events be ignored, and the
        /// category controller hides its side bar.
        /// </summary>
        internal void HideSidebar()
        {
            FSLogger.InfoC("");
            isShownSidebar = false;
            categoryController.HideSideBar();
        }

        /// <summary>
        /// Fades sidebarBGLayout to opacity 0 over 500. The animation is built once and stopped
        /// then played on each call, so a call during a running fade starts it over.
        /// </summary>
        internal void Hide()
        {
            FSLogger.DebugC("");
            if (hideAnimation == null)
            {
                hideAnimation = new FluxAnimation(500);
                hideAnimation.AnimateTo(sidebarBGLayout, "Opacity", 0, 0, 500, GUIDef.ALPHAFUNCTION_FLUX_BASIC);
            }
            hideAnimation.Stop();
            hideAnimation.Play();
        }

        protected virtual void OnListEvent(object sender, ListBase.ListEventArgs e)
        {
            FSLogger.DebugC("OnLinearEvent EventType = %s1", FSLogger.GetEnumName(e.EventType));
            // The list component sits at index 1 of e.data, and e.param holds from-group,
            // from-item, to-group and to-item in that order.
            Component list = ((object[])e.data)[1] as Component;
            int fromGroupIndex = e.param[0];
            int fromItemIndex = e.param[1];
            int toGroupIndex = e.param[2];
            int toItemIndex = e.param[3];

            // While the side bar is hidden, list events are dropped unless the input device
            // manager reports remote key input.
            if (!Singleton<FSInputDeviceManager>.GetInstance().CheckInputDeviceRemoteKey() && !isShownSidebar)
            {
                FSLogger.InfoC("Ignore, Sidebar is hidden.");
                return;
            }

            switch (e.EventType)
            {
                case ListBase.ListEventType.FOCUS_TRANSITION:
                    FSLogger.DebugC("from: %d1, %d2 -> to: %d3, %d4", fromGroupIndex, fromItemIndex, toGroupIndex, toItemIndex);
                    // A transition to a real item, with both indices not -1 and a list present,
                    // stores it; a transition to nowhere counts as losing focus, and only once.
                    if (toGroupIndex != -1 && toItemIndex != -1 && list != null)
                    {
                        ListFocusChange(toGroupIndex, toItemIndex);
                    }
                    else
                    {
                        if (focused)
                        {
                            ListFocusLost();
                        }
                    }
                    break;
                case ListBase.ListEventType.FOCUS_FAILED:
                    if (focused)
                    {
                        ListFocusLost();
                    }
                    break;
                // FOCUS_INITIALIZED only marks focus as gained; it does not store indices or touch
                // the view model.
                case ListBase.ListEventType.FOCUS_INITIALIZED:
                    if (!focused)
                    {
                        ListFocusGained();
                    }
                    break;
            }
        }

        /// <summary>
        /// Losing focus also resets the bridge's first-focus flag and the hidden key count.
        /// </summary>
        internal void ListFocusLost()
        {
            focused = false;
            bridge.FirstFocus = true;
            hiddenKeyCount = 0;
        }

        internal void ListFocusGained()
        {
            focused = true;
        }

        internal void SetCategoryTouchLayout(bool show)
        {
            categoryController?.SetTouchLayout(show);
        }

        /// <summary>
        /// Records a side bar focus move. It reports side bar focus, marks the list focused and
        /// stores the indices even when no tile is found there. Only when a tile is found does it
        /// update the view model's focused tile and raise ListFocusChanged.
        /// </summary>
        internal void ListFocusChange(int groupIndex, int itemIndex)
        {
            ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.FocusChanged, new FocusState(FocusType.SIDE_BAR));
            if (!focused)
            {
                ListFocusGained();
            }
            lastFocusGroupIndex = groupIndex;
            lastFocusItemIndex = itemIndex;
            TileViewModel tileData = parentVM.GetTileViewModel(groupIndex, itemIndex);
            if (tileData == null || tileData.Tile == null)
            {
                FSLogger.ErrorC("Not found ViewModel by index (group=%d1 item=%d2)", groupIndex, itemIndex);
                return;
            }
            FSLogger.DebugC("Focused Tile = %s1", tileData.Tile.ID);
            parentVM.SetFocusedTile(tileData.Tile);
            ListFocusChanged(groupIndex, itemIndex);
        }

        internal void DestroyAllPage()
        {
        }

        /// <summary>
        /// Releases in order: event subscriptions, the dim overlay, both logos and the vendor image
        /// layout, the frame, then the side bar layout after unhooking its touch handler. The
        /// category controller, the hide animation and the tap detector follow.
        /// </summary>
        internal override void OnDestroy()
        {
            parentVM.VendorLogoChangedEventHandler -= OnVendorLogoChangedEventHandler;
            AppContextExtension.FullscreenApplicationChanged -= OnFullscreenApplicationChanged;
            EraseUtil.DisposeAndErase(ref dimLayout);

            DestroyVendorLogo();
            DestroyTizenLogo();

            EraseUtil.DisposeAndErase(ref vendorImageLayout);

            EraseUtil.DisposeAndErase(ref sidebarBGFrame);

            if (sideBarLayout != null)
            {
                sideBarLayout.TouchEvent -= TouchDummyLayoutTouchEvent;
            }
            EraseUtil.DisposeAndErase(ref sideBarLayout);

            categoryController?.OnDestroy();

            EraseUtil.DisposeAndEraseAni(ref hideAnimation);

            if (tapGestureDetector != null)
            {
                tapGestureDetector.Detected -= TapGestureDetectorDetected;
                tapGestureDetector.Dispose();
                tapGestureDetector = null;
            }
        }

        private void TapGestureDetectorDetected(object source, TapGestureDetector.DetectedEventArgs e)
        {
            if (e.TapGesture?.SourceType == GestureSourceType.Touch)
            {
            }
        }

        /// <summary>
        /// Pushes the selected icon and color preset to every loaded item view and keeps the preset
        /// for tiles inserted later.
        /// </summary>
        internal void PageChanged(string selectedIcon, string sidebarSystemColorPreset)
        {
            for (int i = 0; i < bridge.GetGroupCount(); i++)
            {
                for (int j = 0; j < bridge.GetItemCount(i); j++)
                {
                    SideBarItemTileView tileView = baseList.GetLoadedItemView(i, j) as SideBarItemTileView;
                    if (tileView != null)
                    {
                        tileView.PageChanged(selectedIcon, sidebarSystemColorPreset);
                    }
                }
            }
            lastSystemColorPreset = sidebarSystemColorPreset;
        }

        internal void HidePageLoading()
        {
            categoryController.HideLoading();
        }

        internal void InitState(bool withTab)
        {
            categoryController.InitState(withTab);
        }
        /// <summary>
        /// Negative indices are ignored; a new tile gets a null icon and only the last stored
        /// preset.
        /// </summary>
        private void SetSystemColorPreset(int groupIndex, int itemIndex)
        {
            if (groupIndex < 0 || itemIndex < 0)
            {
                return;
            }
            SideBarItemTileView tileView = baseList.GetLoadedItemView(groupIndex, itemIndex) as SideBarItemTileView;
            if (tileView != null)
            {
                tileView.PageChanged(null, lastSystemColorPreset);
            }
        }
        /// <summary>
        /// The vendor logo view is created once inside vendorImageLayout and only rebound on later
        /// updates.
        /// </summary>
        private void ShowVendorLogo(TileViewModel data)
        {
            if (vendorTileView == null)
            {
                vendorTileView = new VendorLogoTileView("VendorLogoTileViewPreset");
                vendorImageLayout.Add(vendorTileView);
            }
            vendorTileView.BindData(data);
        }

        private void DestroyVendorLogo()
        {
            if (vendorTileView != null)
            {
                vendorTileView.DisposeItem();
                vendorTileView = null;
            }
        }

        /// <summary>
        /// A null vendor logo from the view model removes the view; otherwise the view is shown or
        /// rebound. UpdateTizenLogo follows the same pattern for tizenLogoLayout.
        /// </summary>
        private void UpdateVendorLogo()
        {
            TileViewModel data = parentVM.GetVendorLogo();
            if (data == null)
            {
                DestroyVendorLogo();
                return;
            }
            ShowVendorLogo(data);
        }
        private void ShowTizenLogo(TileViewModel data)
        {
            if (tizenLogoTileView == null)
            {
                tizenLogoTileView = new TizenLogoTileView("TizenLogoTileViewPreset");
                tizenLogoLayout.Add(tizenLogoTileView);
            }
            tizenLogoTileView.BindData(data);
        }

        private void DestroyTizenLogo()
        {
            if (tizenLogoTileView != null)
            {
                tizenLogoTileView.DisposeItem();
                tizenLogoTileView = null;
            }
        }

        private void UpdateTizenLogo()
        {
            TileViewModel data = parentVM.GetTizenLogo();
            if (data == null)
            {
                DestroyTizenLogo();
                return;
            }
            ShowTizenLogo(data);
        }

        /// <summary>
        /// Only the vendor logo is refreshed on this event.
        /// </summary>
        private void OnVendorLogoChangedEventHandler(object sender, FullViewModel.SpecialTVMChangedEventArgs e)
        {
            FSLogger.DebugC("logo changed event %s1", FSLogger.GetEnumName(e.EventType));
            UpdateVendorLogo();
        }

        /// <summary>
        /// Acts only in show mode ON with a saved recent app ID. A fullscreen app that is neither
        /// the saved app nor the one excluded ID marks the recent app as NOT_SELECTED.
        /// </summary>
        private void OnFullscreenApplicationChanged(object sender, FullscreenApplicationChangedEventArgs e)
        {
            string appId = Vconf.GetString("memory/eden/recent_app_id");
            if (CurrentState.GetShowModeState(CurrentState.CurrentMode) != ShowModeState.ON)
            {
                return;
            }
            if (string.IsNullOrEmpty(appId))
            {
                return;
            }
            FSLogger.InfoC("CurrentFullscreenAppId : %s1, SavedRecentAppId : %s2", e.ApplicationId, appId);
            if (e.ApplicationId != "com.quavilor.tv.csfs" && e.ApplicationId != appId)
            {
                CurrentState.ShownWithRecentApp = RecentAppSupportType.NOT_SELECTED;
            }
        }

        /// <summary>
        /// Logs the current source and returns true only when it is non-empty and equals "TV".
        /// </summary>
        private bool IsSetTVSource()
        {
            FSLogger.InfoC("Current source: %s1", Singleton<FSAVMuteControl>.GetInstance().CurrentSource);
            return !string.IsNullOrEmpty(Singleton<FSAVMuteControl>.GetInstance().CurrentSource) &&
                   Singleton<FSAVMuteControl>.GetInstance().CurrentSource.Equals("TV");
        }
    }
}
