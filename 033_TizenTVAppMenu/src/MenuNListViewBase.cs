/*
 * Drives a settings menu page shown as a grouped NListV list. It builds the list and its bridge
 * from the view model's groups, keeps the bridge in step with view-model insert, update and remove
 * notifications, and turns clicks into selection actions such as sub lists, PIN popups and spin
 * pickers. Focus, hover and item screen-position events feed a shared set of group and item
 * indices, from which the side RIS panel is created, switched, updated or hidden through ViewEvent
 * messages. A loading state hides the list until the view model finishes diffing, and a full
 * bridge reset then replaces the incremental events skipped meanwhile.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX.Component.Extension;
using Tizen.NUI.BaseComponents;
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.Application.Window;
using Tizen.TV.Service.ViewPlugin.Common;
using System.Runtime.InteropServices;
using Tizen.TV.Broadcast.TVService;

namespace Tizen.TV.App.Menu;

using Log = Tizen.TV.Service.CoBA.Common.FSLogger;

/// <summary>
/// Implements IMenuServiceHandler so OnCommand can receive MenuGuideOn commands. CreateViews must
/// run before CreateMenuItemList, because the list is added to listArea, which CreateViews creates
/// inside contentArea.
/// </summary>
internal class MenuNListViewBase : MenuViewBase, IMenuServiceHandler
{
    /// <summary>
    /// Container created in CreateViews. It holds menuItemList and is laid out again when loading
    /// ends.
    /// </summary>
    protected Layout listArea;

    protected NListV menuItemList;
    protected NlistVBridge menuItemBridge;

    /// <summary>
    /// At most one sub list exists at a time: RequestShowSubList disposes any previous instance,
    /// and RequestHideSubList disposes it and sets it to null.
    /// </summary>
    private SubList subList;

    /// <summary>
    /// Backing field that EnableUpdateRIS and OnCommand read directly. Other code goes through
    /// SupportRIS, whose setter only adds a log line.
    /// </summary>
    private bool supportRIS = false;

    /// <summary>
    /// SelectItem reads this to decide whether popup option-list tiles open a SubList here or are
    /// handed to the tile's own Onselected.
    /// </summary>
    protected bool supportSubList = false;

    /// <summary>
    /// showSubListFlag is true between RequestShowSubList and RequestHideSubList, and while it is
    /// set, RIS updates and hover-driven RIS are suppressed. returnFromSubListFlag is raised on
    /// hide, so the next ItemFocused on a caption or RIS image item refreshes only the preview.
    /// </summary>
    private bool showSubListFlag = false;
    private bool returnFromSubListFlag = false;

    /// <summary>
    /// While true, OnNotify ignores incremental item and group events and the list view stays
    /// hidden.
    /// </summary>
    private bool isLoading = false;

    /// <summary>
    /// Fallback position that GetFocusPosition uses when defaultFocus is requested and the given
    /// tile cannot be located in the view model.
    /// </summary>
    protected int defaultFocusGroupIndex = 0;
    protected int defaultFocusItemIndex = 0;

    /// <summary>
    /// Focused indices taken from list events. They are set to -1 after ItemLostFocus and reset to
    /// 0 in OnHide.
    /// </summary>
    protected int currentFocusGroupIndex = 0;
    protected int currentFocusItemIndex = 0;

    /// <summary>
    /// Snapshot of the focus taken on ItemLostFocus and OnHide. Both stay -1 until the first
    /// snapshot.
    /// </summary>
    protected int lastFocusGroupIndex = -1;
    protected int lastFocusItemIndex = -1;

    /// <summary>
    /// Item under the pointer. HoverOut sets both values to -1.
    /// </summary>
    protected int currentHoverGroupIndex = 0;
    protected int currentHoverItemIndex = 0;

    /// <summary>
    /// Pending selection requested by SetFocus. It is kept until the list reports the focused
    /// item's screen position at the same indices; -1 means no request.
    /// </summary>
    private int requestSelectGroupIndex = -1;
    private int requestSelectItemIndex = -1;

    /// <summary>
    /// Screen Y in pixels from the last FocusedItemPositionChanged event and from the last hover in
    /// or hover changed event. Both stay -1 until such an event arrives, and EnableUpdateFocusRIS
    /// and EnableUpdateHoverRIS refuse while the value is still -1.
    /// </summary>
    private int currentFocusItemPositionY = -1;
    private int currentHoverItemPositionY = -1;

    /// <summary>
    /// Indices that the stored focus Y belongs to. RIS is only shown when they equal the current
    /// focus indices, so a stale Y is never paired with a newer item.
    /// </summary>
    private int currentFocusItemPositionGroupIndex = -1;
    private int currentFocusItemPositionItemIndex = -1;

    private int currentHoverItemPositionItemIndex = -1;
    private int currentHoverItemPositionGroupIndex = -1;

    /// <summary>
    /// Local record of whether the RIS panel is up and which item it belongs to. EnableUpdateRIS
    /// clears isRISShowing when CurrentState reports that the panel was hidden elsewhere.
    /// </summary>
    private bool isRISShowing = false;
    private int currentShowRISItemGroupIndex = -1;
    private int currentShowRISItemItemIndex = -1;

    /// <summary>
    /// Records whether the shown RIS follows focus or hover; the starting value is Focus.
    /// </summary>
    private RISType currentRISType = RISType.Focus;
    /// <summary>
    /// Animation direction passed to RequestSwitchRIS when the RIS moves between items. It is set
    /// on key-driven focus moves and on hover changes.
    /// </summary>
    private RISAnimationDirection focusMoveDirection;
    private RISAnimationDirection hoverMoveDirection;

    protected bool SupportRIS
    {
        get
        {
            return supportRIS;
        }
        set
        {
            Log.InfoC("%s1 SupportRIS: %s2 -> %s3", viewModel.GetRoot().MenuID, supportRIS.ToString(), value.ToString());
            supportRIS = value;
        }
    }

    protected bool IsLoading
    {
        get
        {
            return isLoading;
        }
    }

    /// <summary>
    /// Every read and write is logged, so a check such as CurrentRISType == RISType.Focus also
    /// leaves a log line.
    /// </summary>
    private RISType CurrentRISType
    {
        get
        {
            Log.InfoC("CurrentRISType: %s1", currentRISType.ToString());
            return currentRISType;
        }
        set
        {
            Log.InfoC("CurrentRISType: %s1 -> %s2", currentRISType.ToString(), value.ToString());
            currentRISType = value;
        }
    }

    public MenuNListViewBase(SettingListViewModel vm) : base(vm)
    {
    }

    /// <summary>
    /// Shows the focus RIS once the page show animation ends. Nothing is shown if the page was
    /// hidden meanwhile or if the RIS currently follows hover.
    /// </summary>
    public override void OnPageShowAnimationFinished()
    {
        base.OnPageShowAnimationFinished();

        if (!isPageShowFlag) {
            Log.ErrorC("Page is Hide!");
            return;
        }

        if (SupportRIS && CurrentRISType == RISType.Focus) {
            TryShowRIS(RISType.Focus);
        }
    }

    /// <summary>
    /// Hides the RIS as soon as the hide animation starts, so it does not stay over the outgoing
    /// page.
    /// </summary>
    public override void OnPageHideAnimationStarted()
    {
        base.OnPageHideAnimationStarted();
        TryHideRIS();
    }

    /// <summary>
    /// Sets the page-show-animation flag directly, which lets EnableUpdateRIS pass before the
    /// animation callback fires.
    /// </summary>
    protected void SkipShowRISAnimation()
    {
        isPageShowAnimationFinished = true;
    }

    /// <summary>
    /// listArea fills its parent and centres its children vertically. The list itself is created
    /// later in CreateMenuItemList.
    /// </summary>
    public override void CreateViews(object parent)
    {
        base.CreateViews(parent);

        listArea = new Layout(LayoutTypes.LayoutLinear)
        {
            Name = "ListArea",
            LayoutParam =
            {
                WidthResizePolicy = ResizePolicyTypes.MATCH_PARENT,
                HeightResizePolicy = ResizePolicyTypes.MATCH_PARENT,
                Align = Aligns.VerticalCenter
            }
        };

        contentArea.Add(listArea);
    }

    public override void OnShow(bool withAni)
    {
        base.OnShow(withAni);
        // Null-conditional because the list may not exist yet when the page is shown.
        menuItemList?.UpdateLayout();
    }

    /// <summary>
    /// Saves the focus only when it is valid, so a lost-focus state of (-1, -1) keeps the position
    /// saved earlier. The current focus is then reset to (0, 0), which GetFocusPosition returns
    /// when no tile and no default focus are given.
    /// </summary>
    public override void OnHide()
    {
        base.OnHide();
        if (currentFocusGroupIndex != -1 && currentFocusItemIndex != -1) {
            lastFocusGroupIndex = currentFocusGroupIndex;
            lastFocusItemIndex = currentFocusItemIndex;
        }

        currentFocusGroupIndex = 0;
        currentFocusItemIndex = 0;

        TryHideRIS();
    }

    /// <summary>
    /// Builds the list widget and wires its focus-position, key, click and list events to this
    /// class. It then copies the view model's groups into a new list of lists and attaches the
    /// bridge. The search page uses SearchResultBridge, which also receives the group list, and
    /// other pages use a plain NlistVBridge; both get GetItemFlag and OnListMouseEvent as
    /// callbacks.
    /// </summary>
    protected virtual void CreateMenuItemList()
    {
        Log.InfoC("View CreateMenuItemList Start!");

        menuItemList = new NListV("P_NListV_01")
        {
            Focusable = true,
            Name = "MenuItemList",
            ItemFocusScaleValue = 1.04f,
            IsItemForFastScroll = true,
            GroupBackgroundEnabled = true,
            GroupBackgroundUnitPadding = new global::Tizen.NUI.Extents(0, 0, 1, 0),
            GroupUnitGap = 1,
            UnitPadding = new global::Tizen.NUI.Extents(3, 3, 0, 5),
            GroupDividerUnitSize = 0,
            GroupDividerEnabled = false,
            ItemDividerEnabled = true,
            FocusedItemPositionChangedEventEnabled = true,
            ScrollBarEnabled = false
        };

        menuItemList.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MATCH_PARENT;
        menuItemList.LayoutParam.HeightResizePolicy = ResizePolicyTypes.WRAP_CONTENT;
        menuItemList.FocusedItemPositionChangedEvent += OnListFocusedItemPositionChanged;
        menuItemList.KeyEvent += OnKeyEvent;
        menuItemList.ItemClickEvent += OnItemClickEvent;
        menuItemList.ListEvent += OnListEvent;
        menuItemList.ExpandingClippingArea = new ClippingArea
        {
            ExpandingType = "Fixed",
            ClippingUnitArea = new global::Tizen.NUI.Extents(1, 1, 0, 0)
        };

        // The scroll bar element is hidden in addition to setting ScrollBarEnabled to false; a
        // missing element is skipped.
        View scrollbar = menuItemList.GetElement("ScrollBarArea");
        if (scrollbar != null) {
            scrollbar.Hide();
        }

        // Each group is copied with ToList, so the bridge holds its own lists rather than the view
        // model's read-only views.
        List<List<NSTileViewModel>> dataList = new List<List<NSTileViewModel>>();
        foreach (IReadOnlyList<NSTileViewModel> list in viewModel.GetDataList()) {
            dataList.Add(list.ToList());
        }

        if (viewModel.GetRoot().MenuID == "searchpage") {
            menuItemBridge = new SearchResultBridge(viewModel.GetGroupList().ToList(), dataList) {
                GetItemFlag = GetItemFlag,
                ListMouseEvent = OnListMouseEvent
            };
        } else {
            menuItemBridge = new NlistVBridge(dataList) {
                GetItemFlag = GetItemFlag,
                ListMouseEvent = OnListMouseEvent
            };
        }

        menuItemList.SetBridge(menuItemBridge);

        listArea.Add(menuItemList);
        menuItemList.UpdateLayout();
        listArea.UpdateLayout();

        // Step.6. 아이템이 하나도 없는 경우 로딩 팝업
        if (viewModel.GetGroupList().ToList().Count == 0) {
            ProcessEmptyInitialData();
        }

        Log.InfoC("View CreateMenuItemList End!");
    }

    /// <summary>
    /// Shows the loading indicator when the initial group list is empty. OnNotify hides it and
    /// resets the bridge at the next ViewModelDiffFinished, and subclasses may override this
    /// reaction.
    /// </summary>
    protected virtual void ProcessEmptyInitialData()
    {
        RequestShowLoading();
    }

    /// <summary>
    /// Only the tips-and-guides page registers for MenuGuideOn. Stop unregisters under the same
    /// check, so the two calls stay paired.
    /// </summary>
    public override void Start()
    {
        base.Start();

        if (viewModel.GetRoot().MenuID == "tips-and-guides") {
            Singleton<MenuServiceUtil>.GetInstance().RegisterService(MenuServiceCommand.MenuGuideOn, this);
        }
    }

    public override void Stop(bool keepVM)
    {
        base.Stop(keepVM);
        if (viewModel.GetRoot().MenuID == "tips-and-guides") {
            Singleton<MenuServiceUtil>.GetInstance().UnRegisterService(MenuServiceCommand.MenuGuideOn, this);
        }
    }

    /// <summary>
    /// Moves key focus to the list and to the resolved position. When selectFocusItem is set and
    /// the given tile was found in the view model, that position becomes a pending selection.
    /// TrySelectItem fires it now if the list has already reported that item's screen position;
    /// otherwise OnListFocusedItemPositionChanged retries when the report arrives. The method
    /// always returns true.
    /// </summary>
    public override bool SetFocus(bool defaultFocus, NSTile curr, bool selectFocusItem)
    {
        Log.InfoC("View SetFocus Start!");

        Position pos = GetFocusPosition(defaultFocus, curr, out bool findFocusTile);

        global::Tizen.NUI.FocusManager.Instance.SetCurrentFocusView(menuItemList);
        menuItemList.SetFocusTo(pos.Group, pos.Item);

        if (selectFocusItem && curr != null) {
            if (findFocusTile) {
                requestSelectGroupIndex = pos.Group;
                requestSelectItemIndex = pos.Item;
                TrySelectItem();
            }
        }

        Log.InfoC("View SetFocus End!");
        return true;
    }

    /// <summary>
    /// Scrolls without moving focus, using the same position resolution as SetFocus. It is skipped
    /// while the list does not exist yet.
    /// </summary>
    public override void SetPosition(bool defaultFocus, NSTile curr)
    {
        base.SetPosition(defaultFocus, curr);

        if (menuItemList != null) {
            Position pos = GetFocusPosition(defaultFocus, curr, out bool findFocusTile);
            menuItemList.ScrollTo(pos.Group, pos.Item);
        }
    }

    /// <summary>
    /// Resolves the target in this order: the given tile's position in the view model, else the
    /// default indices when defaultFocus is set, else the current focus. findFocusTile is true only
    /// in the first case. Example: with curr null, defaultFocus false and the current focus at (-1,
    /// -1) after a lost focus, the result is Position(-1, -1).
    /// </summary>
    protected virtual Position GetFocusPosition(bool defaultFocus, NSTile curr, out bool findFocusTile)
    {
        Position pos = null;
        findFocusTile = false;

        if (curr != null) {
            pos = viewModel.GetPosition(curr);
        }

        if (pos == null) {
            if (defaultFocus) {
                pos = new Position(defaultFocusGroupIndex, defaultFocusItemIndex);
            } else {
                pos = new Position(currentFocusGroupIndex, currentFocusItemIndex);
            }
        } else {
            findFocusTile = true;
        }

        Log.InfoC("defaultFocus: %s1, focusTile: %s2 => (%d1, %d2)", pos.Group, pos.Item, defaultFocus.ToString(), curr?.MenuID);
        return pos;
    }

    /// <summary>
    /// Hides loading and the sub list first, detaches the handlers wired in CreateMenuItemList,
    /// disposes the list and its container, and runs the base teardown last.
    /// </summary>
    public override void OnDestroy()
    {
        Log.InfoC("OnDestroy %s1", viewModel.GetRoot().MenuID);

        RequestHideLoading();

        RequestHideSubList();

        if (menuItemList != null) {
            menuItemList.FocusedItemPositionChangedEvent -= OnListFocusedItemPositionChanged;
            menuItemList.KeyEvent -= OnKeyEvent;
            menuItemList.ItemClickEvent -= OnItemClickEvent;
            menuItemList.ListEvent -= OnListEvent;
        }

        EraseUtil.DisposeAndEraseComponent<NListV>(ref menuItemList);
        EraseUtil.DisposeAndEraseLayout<Layout>(ref listArea);

        base.OnDestroy();
    }

    /// <summary>
    /// Shows the RIS of the current type again when the menu guide is switched on, so the image
    /// path, which GetRISData includes only under MenuGuideOn, is picked up. It is skipped when the
    /// page is hidden, a sub list is open or RIS is unsupported.
    /// </summary>
    public void OnCommand(MenuServiceCommand command, Dictionary<string, object> values)
    {
        Log.InfoC("OnCommand: %s1", command.ToString());

        if (command == MenuServiceCommand.MenuGuideOn && isPageShowFlag && !showSubListFlag && supportRIS) {
            TryShowRIS(CurrentRISType);
        }
    }

    /// <summary>
    /// Item and group change events are applied one at a time, and only when not loading. On
    /// ViewModelDiffFinished, a page with no enabled item asks to switch to its parent page.
    /// Otherwise loading ends with a full bridge reset, or, when not loading, the title text is
    /// refreshed.
    /// </summary>
    public override void OnNotify(PageViewModelEventArgs args)
    {
        base.OnNotify(args);

        // do not diff while loading
        switch (args.Type) {
            case PageEventArgs.PageEventType.ViewModelInsertItem:
            case PageEventArgs.PageEventType.ViewModelUpdateItem:
            case PageEventArgs.PageEventType.ViewModelRemoveItem:
            case PageEventArgs.PageEventType.ViewModelInsertGroup:
            case PageEventArgs.PageEventType.ViewModelRemoveGroup:
                if (!isLoading) {
                    ProcessEvent(args);
                }
                break;

            case PageEventArgs.PageEventType.ViewModelDiffFinished:

                // 더이상 서브리스트를 보여줄 필요가 없을 때
                if (!CheckAnyItemEnable()) {
                    Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.SwitchToParentPage);
                } else {
                    if (args.Params.Length != 0) {
                        object o = args.Params[0];

                        if (o is bool) {
                            bool childrenChangedAfterOnNotify = (bool)o;
                            Log.Info($"childrenChangedAfterOnNotify {childrenChangedAfterOnNotify}");
                            if (!childrenChangedAfterOnNotify) {
                                if ( ! FirstTTS || (! FirstTTSBackup)) FirstTTS = false;
                            }
                        }
                    }

                    // Hiding the loading indicator shows the list again, and the bridge is then
                    // rebuilt from the finished data in a single reset.
                    if (isLoading) {
                        RequestHideLoading();
                        NotifyBridgeDataReset();
                    } else {
                        if (title != null) {
                            FluxExternal.UpdateText(title, UIJson.Title);
                        }
                    }
                }
                break;
        }

        Log.InfoC("OnNotify End!");
    }

    /// <summary>
    /// Maps each view-model change to the matching bridge call. An update also refreshes the voice
    /// guide and refreshes the RIS when the updated item is the one the RIS follows. It also closes
    /// an open sub list whose parent tile has become disabled.
    /// </summary>
    private void ProcessEvent(PageViewModelEventArgs args)
    {
        switch (args.Type) {
            case PageEventArgs.PageEventType.ViewModelInsertItem:
                NotifyBridgeInsertItem(args.GroupIndex, args.ItemIndex);
                break;
            case PageEventArgs.PageEventType.ViewModelUpdateItem:
                NotifyBridgeUpdateItem(args.GroupIndex, args.ItemIndex);
                // Step.1. 변경할 아이템이 focused이면 Tts를 다시 읽어줌
                UpdateVoiceGuide(args.GroupIndex, args.ItemIndex);

                // Step.2. Ris가 표시중이고 변경된 아이템과 표시중인 아이템과 같은 그룹 및 아이템 인덱스를 가지고 있으면 갱신
                if (SupportRIS) {
                    if (CurrentRISType == RISType.Focus
                        && args.GroupIndex == currentFocusGroupIndex
                        && args.ItemIndex == currentFocusItemIndex) {
                        TryUpdateRIS(RISType.Focus);
                    } else if (CurrentRISType == RISType.Hover
                        && args.GroupIndex == currentHoverGroupIndex
                        && args.ItemIndex == currentHoverItemIndex) {
                        TryUpdateRIS(RISType.Hover);
                    }
                }

                // Step. 3. Sub List가 표시중이고, 업데이트된 Item이 비활성화 상태라면 Sub List 닫기
                NSTileViewModel model = viewModel.GetDataList()[args.GroupIndex][args.ItemIndex];
                // The sub list is closed through its OnHide callback, which restores focus to the
                // list and calls RequestHideSubList.
                if (showSubListFlag && model != null && model.UIJson?.Enable == false && model.MenuID == subList.parentTile.MenuID) {
                    subList.OnHide();
                }
                break;
            case PageEventArgs.PageEventType.ViewModelRemoveItem:
                NotifyBridgeRemoveItem(args.GroupIndex, args.ItemIndex);
                break;
            case PageEventArgs.PageEventType.ViewModelInsertGroup:
                NotifyBridgeInsertGroup(args.GroupIndex);
                break;
            case PageEventArgs.PageEventType.ViewModelRemoveGroup:
                NotifyBridgeRemoveGroup(args.GroupIndex);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Rebuilds the whole bridge from fresh copies of the view model's groups, and the search
    /// bridge also receives the group list. A null plain bridge is skipped.
    /// </summary>
    protected virtual void NotifyBridgeDataReset()
    {
        List<List<NSTileViewModel>> itemList = new List<List<NSTileViewModel>>();

        foreach (IReadOnlyList<NSTileViewModel> ivm in viewModel.GetDataList()) {
            itemList.Add(ivm.ToList());
        }

        if (menuItemBridge is SearchResultBridge)
        {
            (menuItemBridge as SearchResultBridge).Reset(viewModel.GetGroupList().ToList(),
                itemList, true, false);
        }
        else
        {
            menuItemBridge?.Reset(itemList);
        }
    }

    /// <summary>
    /// These bridge helpers read the item or group straight from the view model at the given
    /// indices, so they rely on the view model already holding the change.
    /// </summary>
    private void NotifyBridgeInsertItem(int groupIndex, int itemIndex)
    {
        menuItemBridge.InsertItem(groupIndex, itemIndex, viewModel.GetDataList()[groupIndex][itemIndex]);
    }

    private void NotifyBridgeUpdateItem(int groupIndex, int itemIndex)
    {
        menuItemBridge.UpdateItem(groupIndex, itemIndex, viewModel.GetDataList()[groupIndex][itemIndex], true);
    }

    private void NotifyBridgeRemoveItem(int groupIndex, int itemIndex)
    {
        menuItemBridge.RemoveItem(groupIndex, itemIndex);
    }

    private void NotifyBridgeInsertGroup(int groupIndex)
    {
        // When a group is inserted at or before the focused group's index, the focused row moves
        // down one group. Focus is reapplied there afterwards so it stays on the same item.
        int focusedGroupIndex = (groupIndex <= currentFocusGroupIndex) ? (currentFocusGroupIndex + 1) : -1;
        int focusedItemIndex = currentFocusItemIndex;

        menuItemBridge.InsertGroup(groupIndex, viewModel.GetDataList()[groupIndex].ToList());

        if (focusedGroupIndex != -1)
        {
            menuItemList.SetFocusTo(focusedGroupIndex, focusedItemIndex);
        }
    }

    private void NotifyBridgeRemoveGroup(int groupIndex)
    {
        menuItemBridge.RemoveGroup(groupIndex);
    }

    /// <summary>
    /// When the updated item is the focused one and the list has focus, sets TTSWrapper's re-read
    /// flag and reads the item at once. Any other update clears the flag.
    /// </summary>
    private void UpdateVoiceGuide(int groupIndex, int itemIndex)
    {
        if (currentFocusGroupIndex == groupIndex
            && currentFocusItemIndex == itemIndex
            && menuItemList != null
            && menuItemList.HasFocus()) {
            Log.Info($"ReadFocusedItemAgain");
            TTSWrapper.ReadFocusedItemAgain = true;
            ReadFocusedItemVoiceGuide();
        } else {
            TTSWrapper.ReadFocusedItemAgain = false;
        }
    }

    /// <summary>
    /// Also returns false for empty data, which makes OnNotify leave the page. UIJson.Enable is
    /// read with no null check.
    /// </summary>
    private bool CheckAnyItemEnable()
    {
        foreach (IReadOnlyList<NSTileViewModel> list in viewModel.GetDataList()) {
            foreach (NSTileViewModel o in list) {
                if (o.UIJson.Enable) {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Only "Click" and "Execute" events select the item; other event types are only logged.
    /// </summary>
    protected virtual void OnItemClickEvent(object sender, NList.ItemClickEventArgs e)
    {
        Log.InfoC("OnItemClickEvent [%s1] [%s2]", viewModel.GetRoot().MenuID, e.Type);

        if (e.Type == "Click" || e.Type == "Execute") {
            NSTileViewModel model = viewModel.GetTileViewModel(e.GroupIndex, e.ItemIndex);
            if (model != null && model.UIJson.Enable) {
                if (model.UIJson.SelectStyle == TileSelectStyle.PopupOptionlist
                    || model.UIJson.SelectStyle == TileSelectStyle.PopupIconOptionlist
                    || model.UIJson.SelectStyle == TileSelectStyle.Spin
                    || model.UIJson.SelectStyle == TileSelectStyle.SpinDate
                    || model.UIJson.SelectStyle == TileSelectStyle.SpinTime) {
                    _  = (menuItemList?.GetLoadedItemView(e.GroupIndex, e.ItemIndex)) as ComponentWrapper;
                }
            }

            SelectItem(e.GroupIndex, e.ItemIndex);
        }
    }

    /// <summary>
    /// Resolves the previous and the current hovered views to group and item indices. HoverIn and
    /// HoverChanged record the hover; when RIS applies and no sub list is open, they store the
    /// item's screen Y for that item and show the hover RIS. HoverOut clears the hover to (-1, -1)
    /// and hides the RIS only if it was following hover.
    /// </summary>
    protected virtual void OnListMouseEvent(ListMouseEventArgs args)
    {
        if (Destroyed || menuItemList == null || args == null) {
            return;
        }

        int beforeHoveredGroupIndex = -1;
        int beforeHoveredItemIndex = -1;
        menuItemList.GetChildIndex<ComponentWrapper>(args.beforeHoveredItem, out beforeHoveredGroupIndex, out beforeHoveredItemIndex);

        int currentHoveredGroupIndex = -1;
        int currentHoveredItemIndex = -1;
        menuItemList.GetChildIndex<ComponentWrapper>(args.currentHoveredItem, out currentHoveredGroupIndex, out currentHoveredItemIndex);

        if (args.beforeHoveredItem != null) {
            Log.InfoC("beforeHoveredItem. groupIndex: %d1, itemIndex: %d2, ScreenPositionX: %f1, ScreenPositionY: %f2, eventType: %s1",
                beforeHoveredGroupIndex, beforeHoveredItemIndex,
                args.beforeHoveredItem.ScreenPosition.X, args.beforeHoveredItem.ScreenPosition.Y,
                args.eventType.ToString());
        }

        if (args.currentHoveredItem != null) {
            Log.InfoC("currentHoveredItem. groupIndex: %d1, itemIndex: %d2, ScreenPositionX: %f1, ScreenPositionY: %f2, eventType: %s1",
                currentHoveredGroupIndex, currentHoveredItemIndex,
                args.currentHoveredItem.ScreenPosition.X, args.currentHoveredItem.ScreenPosition.Y,
                args.eventType.ToString());
        }

        switch (args.eventType)
        {
            case ListMouseEventType.HoverIn:
                currentHoverGroupIndex = currentHoveredGroupIndex;
                currentHoverItemIndex = currentHoveredItemIndex;

                if (!SupportRIS || showSubListFlag)
                {
                    break;
                }
                currentHoverItemPositionY = (int)(args?.currentHoveredItem?.ScreenPosition?.Y);
                currentHoverItemPositionGroupIndex = currentHoverGroupIndex;
                currentHoverItemPositionItemIndex = currentHoverItemIndex;

                TryShowRIS(RISType.Hover);
                break;
            case ListMouseEventType.HoverChanged:
                currentHoverGroupIndex = currentHoveredGroupIndex;
                currentHoverItemIndex = currentHoveredItemIndex;

                if (!SupportRIS || showSubListFlag)
                {
                    break;
                }

                // When the same item is reported again, the RIS is left as it is.
                if (currentHoveredGroupIndex == beforeHoveredGroupIndex 
                    && currentHoveredItemIndex == beforeHoveredItemIndex)
                {
                    break;
                }

                // Moving to a later position in group-then-item order animates UpToDown. Example:
                // moving from (0, 4) to (1, 0) gives UpToDown, and moving from (1, 0) to (0, 4)
                // gives DownToUp.
                if (currentHoveredGroupIndex > beforeHoveredGroupIndex
                    || (currentHoveredGroupIndex == beforeHoveredGroupIndex && currentHoveredItemIndex > beforeHoveredItemIndex)) {
                    hoverMoveDirection = RISAnimationDirection.UpToDown;
                } else {
                    hoverMoveDirection = RISAnimationDirection.DownToUp;
                }
                currentHoverItemPositionY = (int)(args?.currentHoveredItem?.ScreenPosition?.Y);
                currentHoverItemPositionGroupIndex = currentHoverGroupIndex;
                currentHoverItemPositionItemIndex = currentHoverItemIndex;

                TryShowRIS(RISType.Hover);
                break;
            case ListMouseEventType.HoverOut:
                currentHoverGroupIndex = -1;
                currentHoverItemIndex = -1;
                if (SupportRIS && CurrentRISType == RISType.Hover) {
                    TryHideRIS();
                }
                break;
            case ListMouseEventType.PrimaryClick:
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Handles the list's focus events. For focus events, param[0] and param[1] carry the group and
    /// item index; for GroupRemoved, param[0] is the removed group.
    /// </summary>
    protected virtual void OnListEvent(object sender, NList.ListEventArgs e)
    {
        Log.InfoC("EventType: %s1, param: %d1, %d2, %d3, %d4", FSLogger.GetEnumName(e.EventType),
            e.param[0], e.param[1], e.param[2], e.param[3]);

        switch (e.EventType) {
            case NList.ListEventType.ItemFocused:

                // A focus change first closes any open sub list; its OnHide refocuses the list and
                // disposes the sub list.
                if (subList != null) {
                    subList.OnHide?.Invoke();
                }

                currentFocusGroupIndex = e.param[0];
                currentFocusItemIndex = e.param[1];

                if (!showSubListFlag && SupportRIS && isPageShowFlag) {
                    string menuID = menuItemBridge.GetItemData(currentFocusGroupIndex, currentFocusItemIndex)?.MenuID;
                    // Right after a sub list closes, a caption or RIS image item keeps its RIS and
                    // only gets a preview update for the current item index. The return also skips
                    // the trailing log line.
                    if (CommonUtil.CheckCaptionItem(menuID) || CommonUtil.CheckRISImageItem(menuID)) {
                        if (returnFromSubListFlag) {
                            returnFromSubListFlag = false;
                            Singleton<ViewEventHandler>.GetInstance().SendViewEvent(
                                ViewEvent.UpdateRISPreview,
                                viewModel?.GetRoot()?.MenuID,
                                currentFocusItemIndex
                            );
                            return;
                        }
                    }
                    returnFromSubListFlag = false;
                    TryShowRIS(RISType.Focus);
                }
                break;

            // Remembers the item that focus is leaving and marks focus as none. The focus RIS
            // stays up for caption or RIS image items while a SubList sub popup is open; otherwise
            // it is hidden.
            case NList.ListEventType.ItemLostFocus:
                lastFocusGroupIndex = currentFocusGroupIndex;
                lastFocusItemIndex = currentFocusItemIndex;

                currentFocusGroupIndex = -1;
                currentFocusItemIndex = -1;

                if (SupportRIS && CurrentRISType == RISType.Focus) {
                    string menuID = menuItemBridge.GetItemData(lastFocusGroupIndex, lastFocusItemIndex)?.MenuID;
                    if (CommonUtil.CheckCaptionItem(menuID) || CommonUtil.CheckRISImageItem(menuID)) {
                        if (CurrentState.CurrentSubPopup?.GetSubType() == "SubList") {
                            break;
                        }
                    }
                    TryHideRIS();
                }

                break;

            // Handles a key-driven focus move. The direction compares the old focus with the new
            // one in group-then-item order, so moving from (2, 3) to (2, 1) gives DownToUp. A
            // pending selection, the RIS and the voice guide are then refreshed for the new item.
            case NList.ListEventType.ItemFocusedKeyEvent:
                if (currentFocusGroupIndex > e.param[0]
                    || (currentFocusGroupIndex == e.param[0] && currentFocusItemIndex > e.param[1])) {
                    focusMoveDirection = RISAnimationDirection.DownToUp;
                } else {
                    focusMoveDirection = RISAnimationDirection.UpToDown;
                }
                currentFocusGroupIndex = e.param[0];
                currentFocusItemIndex = e.param[1];
                Log.InfoC("currentFocusGroupIndex: %d1, currentFocusItemIndex: %d2", currentFocusGroupIndex, currentFocusItemIndex);

                TrySelectItem();
                TryShowRIS(RISType.Focus);
                ReadFocusedItemVoiceGuide();
                break;

            // Keeps the focus group index aligned when a group at or before it is removed.
            // Example: with focus in group 3, removing group 1 gives 2, and removing group 5
            // leaves 3.
            case NList.ListEventType.GroupRemoved:
                Log.InfoC("Remove Group: %d1, Current Group: %d2", e.param[0], currentFocusGroupIndex);
                if (e.param[0] <= currentFocusGroupIndex)
                {
                    currentFocusGroupIndex--;
                }
                break;

            // Lets an open sub popup react when the user starts touch-scrolling the parent list.
            case NList.ListEventType.StartTouchScroll:
                if (CurrentState.CurrentSubPopup != null) {
                    CurrentState.CurrentSubPopup.ParentListTouchScrollStarted();
                }
                break;

            default:
                break;
        }

        Log.InfoC("MenuItemList_ListEvent End!");
    }

    /// <summary>
    /// Records where the focused item sits on screen, and keeps the position even while the page is
    /// hidden. On a visible page it then tries a complete pending selection and clears a half-set
    /// request. Finally it shows the focus RIS unless RIS is unsupported or a sub list is open.
    /// </summary>
    private void OnListFocusedItemPositionChanged(object sender, ScrollableBase.FocusedItemPositionChangedEventArgs args)
    {
        Log.InfoC("GroupIndex: %d1, ItemIndex: %d2, PixelScreenPositionY: %d3, PixelSizeHeight: %d4",
            args.GroupIndex,
            args.ItemIndex,
            args.PixelScreenPositionY,
            args.PixelSizeHeight);

        currentFocusItemPositionY = args.PixelScreenPositionY;
        currentFocusItemPositionGroupIndex = args.GroupIndex;
        currentFocusItemPositionItemIndex = args.ItemIndex;

        if (!isPageShowFlag) {
            Log.ErrorC("Page is Hide!");
            currentFocusItemPositionY = args.PixelScreenPositionY;
            return;
        }

        if (requestSelectGroupIndex != -1 && requestSelectItemIndex != -1) {
            TrySelectItem();
        } else if (requestSelectGroupIndex != -1 || requestSelectItemIndex != -1) {
            requestSelectGroupIndex = -1;
            requestSelectItemIndex = -1;
        }

        if (!SupportRIS) {
            Log.ErrorC("Not Support RIS!");
            return;
        }

        if (showSubListFlag) {
            return;
        }

        TryShowRIS(RISType.Focus);
    }

    /// <summary>
    /// Sends key-down events to the focused item's loaded view and returns that view's result, so
    /// the tile can consume the key. Key-up events, a missing view or a missing list return false.
    /// The remote device name is recorded for every key that reaches the list.
    /// </summary>
    protected virtual bool OnKeyEvent(object source, View.KeyEventArgs e)
    {

        if (menuItemList == null)
        {
            Log.Info($"null menuItemList");
            return false;
        }
        CommonUtil.SetRemoteDeviceName(e.Key.DeviceName);

        if (e.Key.State == global::Tizen.NUI.Key.StateType.Down) {
            ComponentWrapper wrapper = menuItemList.GetLoadedItemView(currentFocusGroupIndex, currentFocusItemIndex) as ComponentWrapper;
            if (wrapper != null)
                return wrapper.OnKey(e.Key);
        }

        return false;
    }

    /// <summary>
    /// Runs the pending selection only when the last reported focus position matches the requested
    /// indices. It then clears the request and selects with showPageRequested, so
    /// RequestShowSubList positions the sub list by the reported Y.
    /// </summary>
    private void TrySelectItem()
    {
        Log.InfoC("currentFocusItemPositionGroupIndex: %d1, currentFocusItemPositionItemIndex: %d2, requestSelectGroupIndex: %d3, requestSelectItemIndex: %d4",
            currentFocusItemPositionGroupIndex,
            currentFocusItemPositionItemIndex,
            requestSelectGroupIndex,
            requestSelectItemIndex
        );

        if (requestSelectGroupIndex != -1
            && requestSelectItemIndex != -1
            && currentFocusItemPositionGroupIndex == requestSelectGroupIndex
            && currentFocusItemPositionItemIndex == requestSelectItemIndex
            && currentFocusItemPositionGroupIndex == requestSelectGroupIndex
            && currentFocusItemPositionItemIndex == requestSelectItemIndex) {
            requestSelectGroupIndex = -1;
            requestSelectItemIndex = -1;
            SelectItem(currentFocusItemPositionGroupIndex, currentFocusItemPositionItemIndex, true);
        }
    }

    /// <summary>
    /// Dispatches on the tile's select style. Option-list styles open a sub list when
    /// supportSubList is set, after a PIN popup if the data manager flags the item; otherwise they
    /// defer to the tile. Spin styles open the matching picker, and other styles call Onselected
    /// with SupportRIS. Every branch of the switch returns, so the trailing block runs only for a
    /// missing or disabled tile.
    /// </summary>
    private bool SelectItem(int groupIndex, int itemIndex, bool showPageRequested = false)
    {
        NSTileViewModel item = viewModel.GetTileViewModel(groupIndex, itemIndex);

        if (item != null && item.UIJson.Enable) {
            NSTileViewModel model = viewModel.GetTileViewModel(groupIndex, itemIndex);
            TileSelectStyle style = item.UIJson.SelectStyle;
            switch (style) {
                case TileSelectStyle.PopupOptionlist:
                case TileSelectStyle.PopupIconOptionlist:
                    if (supportSubList) {
                        string menuId1 = menuItemBridge.GetItemData(groupIndex, itemIndex)?.MenuID;
                        if (menuId1 == "clockmode") {
                            OQCTestUtil.OqcAutoTest(menuId1, OQCTestUtil.OQC_TEST_TYPE.OQC_START, "");
                        }
            
                        bool needShowPinPopup = Singleton<DataManager>.GetInstance().GetItemPinFlag(menuId1);
                        Log.InfoC("needShowPinPopup: %s1", (needShowPinPopup ? "True" : "False"));
                        // When a PIN is required, the sub list opens only from the popup's
                        // ShowItemSublist handler, which closes the popup, records the item as
                        // recent and sets the current view back to the menu. The method returns
                        // true at once.
                        if (needShowPinPopup) {
                            ButtonSelectHandler handler = () =>
                            {
                                Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ClosePopup, false);
                                Singleton<RecentDataManager>.GetInstance().UpdateRecentDataList(menuId1);
                                RequestShowSubList(groupIndex, itemIndex, true, showPageRequested);
                                CurrentState.CurrentView = AppView.View_Menu;
                            };
                            ViewEventArgs args = null;
                            PopupAttributes attributes = PopupGUIUtil.GetEnterPinPopupAttributes(
                                         new Dictionary<PopupHandlerType, ButtonSelectHandler> {
                                         {PopupHandlerType.ShowItemSublist, handler}
                                         },
                                          menuId1
                                      );
                            args = new ViewEventArgs(attributes, false);
                            Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ShowPopup, args);
                            return true;
                        } else {
                            Singleton<RecentDataManager>.GetInstance().UpdateRecentDataList(menuId1);
                            return RequestShowSubList(groupIndex, itemIndex, true, showPageRequested);
                        }
                    } else {
                        ComponentWrapper component = menuItemList?.GetLoadedItemView(groupIndex, itemIndex) as ComponentWrapper;
                        if (component != null) {
                            component.Onselected(false);
                            return true;
                        }
                        return false;
                    }
                case TileSelectStyle.Spin:
                    return ShowPicker(model.MenuID, model.ParentMenuID, groupIndex, itemIndex);
                case TileSelectStyle.SpinDate:
                    return ShowDatePicker(model.MenuID, model.ParentMenuID, groupIndex, itemIndex);
                case TileSelectStyle.SpinTime:
                    return ShowTimePicker(model.MenuID, model.ParentMenuID, groupIndex, itemIndex);
                case TileSelectStyle.SpinPosition:
                    return ShowPositionPicker(model.MenuID, model.ParentMenuID, groupIndex, itemIndex);
                case TileSelectStyle.SpinAerialPosition:
                    return ShowAerialPositionPicker(model.MenuID, model.ParentMenuID, groupIndex, itemIndex);
                default:
                    ComponentWrapper component1 = menuItemList?.GetLoadedItemView(groupIndex, itemIndex) as ComponentWrapper;
                    if (component1 != null) {
                        component1.Onselected(SupportRIS);
                        return true;
                    }
                    return false;
            }
        }
        {
            ComponentWrapper component1 = menuItemList?.GetLoadedItemView(groupIndex, itemIndex) as ComponentWrapper;
            if (component1 != null) {
                component1.Onselected(SupportRIS);
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Nothing is read unless the list has focus. With TTS off, only the voiceguide_on item speaks,
    /// playing its own guide directly. With TTS on, the text is the view guide, then the item's
    /// overall index, its title, an optional first-focus text for the week checkbox tile, the RIS
    /// text when RIS is on, and finally the selected and enabled status; it is sent as a
    /// ReadVoiceGuide event.
    /// </summary>
    protected virtual void ReadFocusedItemVoiceGuide()
    {
        if (menuItemList is null || menuItemBridge is null)
            return;
        NSTileViewModel model = menuItemBridge.GetItemData(currentFocusGroupIndex, currentFocusItemIndex);
        if (model is null)
            return;

        #region for backward compatibility
        if (CommonFlag.TTSOn || model.MenuID == "voiceguide_on") {
        #endregion
            if (menuItemList.HasFocus()) {
                #region for backward compatibility
                if (false == CommonFlag.TTSOn) {
                    if (model.MenuID == "voiceguide_on") {
                        TTSWrapper.Instance.DefaultPlay(TileHelper.GetItemVoiceGuide(model));
                    }
                } else {
                #endregion
                    string tts = GetViewVoiceGuide();

                    Log.Info($"menuId {model.MenuID} ReadFocusedItemAgain {TTSWrapper.ReadFocusedItemAgain} " +
                        $" tts {tts}");
                    if (TTSWrapper.ReadFocusedItemAgain && string.IsNullOrEmpty(tts)) {
                        Log.Info($"view update case Style {model.UIJson?.Style}");
                    }
                    // Step.1. 아이템 몇번째인지 지시성 TTS
                    tts += menuItemBridge.GetIndexOfAll(currentFocusGroupIndex, currentFocusItemIndex).ToString();
                    tts += ", ";

                    // Step.2. 아이템 타이틀
                    tts += TileHelper.GetItemVoiceGuide(model);
                    tts += ", ";

                    if (model.MenuID == "offtimer1-weekcheckbox") {
                        tts += ((menuItemList.GetLoadedItemView(currentFocusGroupIndex, currentFocusItemIndex) as ComponentWrapper)?.viewPluginTile as VPOffTimerWeekCheckBoxTile)?.GetFirstFocusedVoiceGuide();
                    }

                    // Step.3. 아이템 RIS
                    if (SupportRIS) {
                        tts += Singleton<DataManager>.GetInstance().GetRISText(model.MenuID, model.Tile?.HelpData?.strHelpText);
                        tts += ", ";
                    }

                    // Step.4. 선택 됨 / 선택 안됨 TTS
                    tts += TileHelper.GetSelectedStatusVoiceGuide(model);

                    // Step.5. 비활성화 상태 TTS
                    tts += TileHelper.GetEnableStatusVoiceGuide(model);

                    Log.Info("tts ReadVoiceGuide " + tts);
                    Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ReadVoiceGuide, tts);
                }
            }
        }
    }

    /// <summary>
    /// Guarded, so a repeated call does nothing. It hides the list and requests the loading
    /// indicator with the arguments -1 and false.
    /// </summary>
    protected void RequestShowLoading()
    {
        Log.InfoC("RequestShowLoading! %s1", viewModel.GetRoot().MenuID);
        if (isLoading) {
            Log.InfoC("Error, Loading is show!");
            return;
        }
        isLoading = true;
        menuItemList?.Hide();
        Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ShowLoading, -1, false);
    }

    /// <summary>
    /// Counterpart of RequestShowLoading; a call while not loading only logs. It shows the list
    /// again and lays out listArea so the list regains its size.
    /// </summary>
    protected void RequestHideLoading()
    {
        Log.InfoC("RequestHideLoading! %s1", viewModel.GetRoot().MenuID);
        if (!isLoading) {
            Log.InfoC("Error, Loading is hide!");
            return;
        }
        
        isLoading = false;
        menuItemList?.Show();
        listArea.UpdateLayout();
        Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.HideLoading, false);
    }

    /// <summary>
    /// Items whose GetIndexOfAll value is below 7 are flagged for preload. Example: a value of 6
    /// returns FlagPreload, and 7 returns None.
    /// </summary>
    protected virtual NListBridge.ItemFlags GetItemFlag(int groupIndex, int itemIndex)
    {
        int itemIndexOfAll = menuItemBridge.GetIndexOfAll(groupIndex, itemIndex);
        if (itemIndexOfAll < 7) {
            Log.Info($"preload flag {groupIndex} {itemIndex} {itemIndexOfAll}");
            return NListBridge.ItemFlags.FlagPreload;
        } else {
            Log.Info($"none flag {groupIndex} {itemIndex} {itemIndexOfAll}");
            return NListBridge.ItemFlags.None;
        }
    }

    /// <summary>
    /// The shared gate EnableUpdateRIS runs first. The focus or hover path then decides whether to
    /// switch, show or keep the panel.
    /// </summary>
    protected void TryShowRIS(RISType type)
    {
        if (!EnableUpdateRIS(type)) {
            return;
        }

        if (type == RISType.Hover) {
            TryShowRISForHoverMoved();
        } else if (type == RISType.Focus) {
            TryShowRISForFocusMoved();
        }
    }

    /// <summary>
    /// Hides the panel only if this page believes the RIS is shown, and forgets which item it
    /// belonged to.
    /// </summary>
    protected void TryHideRIS()
    {
        if (!isRISShowing) {
            return;
        }

        RequestHideRIS();
        isRISShowing = false;
        currentShowRISItemGroupIndex = -1;
        currentShowRISItemItemIndex = -1;
    }

    /// <summary>
    /// Refreshes the RIS content in place, with no show or switch animation, behind the same gate.
    /// </summary>
    protected void TryUpdateRIS(RISType type)
    {
        if (!EnableUpdateRIS(type)) {
            return;
        }

        if (type == RISType.Hover) {
         TryUpdateRISForHoverItem();
        } else if (type == RISType.Focus) {
            TryUpdateRISForFocusItem();
        }
    }

    /// <summary>
    /// Needs a screen Y reported for the focused item. If the RIS already shows this item, only its
    /// type is set to Focus. If it was following hover, it is hidden first, so the new panel is
    /// shown rather than switched from the hover item. The data is then created at the item's
    /// position.
    /// </summary>
    private void TryShowRISForFocusMoved()
    {
        Log.InfoC($"TryShowRISForFocusMoved {isRISShowing} {currentFocusItemPositionY} {currentFocusItemPositionGroupIndex} {currentFocusItemPositionItemIndex} {currentFocusGroupIndex} {currentFocusItemIndex} {currentShowRISItemGroupIndex} {currentShowRISItemItemIndex} ");

        if (!EnableUpdateFocusRIS()) {
            return;
        }

        if (isRISShowing && currentFocusItemPositionGroupIndex == currentShowRISItemGroupIndex && currentFocusItemPositionItemIndex == currentShowRISItemItemIndex) {
            if (CurrentRISType != RISType.Focus) {
                CurrentRISType = RISType.Focus;
            }
            return;
        } else {
            if (CurrentRISType != RISType.Focus) {
                TryHideRIS();
            }
        }

        CurrentRISType = RISType.Focus;

        RequestCreateRIS(currentFocusItemPositionGroupIndex, currentFocusItemPositionItemIndex, currentFocusItemPositionY);
        // A panel that is already visible animates to the new item in focusMoveDirection instead
        // of being shown again.
        if (isRISShowing) {
            RequestSwitchRIS(focusMoveDirection);
        } else {
            RequestShowRIS();
        }
        isRISShowing = true;
        currentShowRISItemGroupIndex = currentFocusItemPositionGroupIndex;
        currentShowRISItemItemIndex = currentFocusItemPositionItemIndex;
    }


    /// <summary>
    /// Hover counterpart of TryShowRISForFocusMoved, using the hover indices, the hover Y and
    /// hoverMoveDirection.
    /// </summary>
    private void TryShowRISForHoverMoved()
    {
        Log.InfoC($"TryShowRISForHoverMoved {currentHoverItemPositionY} {currentHoverItemPositionGroupIndex} {currentHoverItemPositionItemIndex} {currentHoverGroupIndex} {currentHoverItemIndex} {currentShowRISItemGroupIndex} {currentShowRISItemItemIndex} ");

        if (!EnableUpdateHoverRIS()) {
            return;
        }

        if (isRISShowing && currentHoverItemPositionGroupIndex == currentShowRISItemGroupIndex && currentHoverItemPositionItemIndex == currentShowRISItemItemIndex) {
            if (CurrentRISType != RISType.Hover) {
                CurrentRISType = RISType.Hover;
            }
            return;
        } else {
            if (CurrentRISType != RISType.Hover) {
                TryHideRIS();
            }
        }

        CurrentRISType = RISType.Hover;

        RequestCreateRIS(currentHoverItemPositionGroupIndex, currentHoverItemPositionItemIndex, currentHoverItemPositionY);
        if (isRISShowing) {
            RequestSwitchRIS(hoverMoveDirection);
        } else {
            RequestShowRIS();
        }
        isRISShowing = true;
        currentShowRISItemGroupIndex = currentHoverItemPositionGroupIndex;
        currentShowRISItemItemIndex = currentHoverItemPositionItemIndex;
    }

    /// <summary>
    /// Refreshes only when the RIS on screen belongs to the focused item.
    /// </summary>
    private void TryUpdateRISForFocusItem()
    {
        if (!EnableUpdateFocusRIS()) {
            return;
        }

        if (currentFocusItemPositionGroupIndex == currentShowRISItemGroupIndex && currentFocusItemPositionItemIndex == currentShowRISItemItemIndex) {
            RequestUpdateRIS(currentFocusItemPositionGroupIndex, currentFocusItemPositionItemIndex, currentFocusItemPositionY);
        }
    }

    private void TryUpdateRISForHoverItem()
    {
        if (!EnableUpdateHoverRIS()) {
            return;
        }

        if (currentHoverItemPositionGroupIndex == currentShowRISItemGroupIndex && currentHoverItemPositionItemIndex == currentShowRISItemItemIndex) {
            RequestUpdateRIS(currentHoverItemPositionGroupIndex, currentHoverItemPositionItemIndex, currentHoverItemPositionY);
        }
    }

    /// <summary>
    /// Checks, in order, RIS support, a finished page animation, a visible page and no open sub
    /// list. Focus RIS is refused when the last input came from a pointer or touch device. If
    /// CurrentState reports no RIS while this page thinks one is shown, the local flag is cleared
    /// so that the next request shows the panel instead of switching it.
    /// </summary>
    private bool EnableUpdateRIS(RISType type)
    {
        if (!supportRIS) {
            Log.InfoC("Not Support RIS");
            return false;
        }

        if (!isPageShowAnimationFinished) {
            Log.InfoC("Page Switch Animation");
            return false;
        }

        if (!isPageShowFlag) {
            Log.InfoC("Page Hidden");
            return false;
        }

        if (showSubListFlag) {
            Log.InfoC("SubList Showing");
            return false;
        }

        CursorMgrUtilExtension.DevClass devClass = CursorMgrUtilExtension.Instance.CursorManagerGetLastInputDevice();

        if (type == RISType.Focus
            && (devClass == CursorMgrUtilExtension.DevClass.Pointer || devClass == CursorMgrUtilExtension.DevClass.Touch)) {
            Log.InfoC("Error Type, Device : %s1, Type: %s2", devClass.ToString(), type.ToString());
            return false;
        }

        if (CurrentState.IsRISShowing == false && isRISShowing == true) {
            Log.InfoC("RIS ALready Hide By Other");
            isRISShowing = false;
        }
        return true;
    }

    /// <summary>
    /// Focus RIS needs a reported Y, and that Y must belong to the focused item. Example: a
    /// position event for (0, 2) while focus is at (0, 3) returns false.
    /// </summary>
    private bool EnableUpdateFocusRIS()
    {
        if (currentFocusItemPositionY == -1) {
            return false;
        }

        if (currentFocusItemPositionGroupIndex != currentFocusGroupIndex
            || currentFocusItemPositionItemIndex != currentFocusItemIndex) {
            return false;
        }
        return true;
    }

    private bool EnableUpdateHoverRIS()
    {
        if (currentHoverItemPositionY == -1) {
            return false;
        }

        if (currentHoverItemPositionGroupIndex != currentHoverGroupIndex
            || currentHoverItemPositionItemIndex != currentHoverItemIndex) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Sends the RIS data anchored at the item's vertical centre: the item's top Y plus half its
    /// wrapper height, converted from units to pixels. Caption items, broadcasting UG RIS items,
    /// and the shoplogo RIS image item when its configured logo key is in shopLogoOrderMap also get
    /// a preview update.
    /// </summary>
    private void RequestCreateRIS(int groupIndex, int itemIndex, int itemPositionY)
    {
        NSTileViewModel tileViewModel = viewModel?.GetTileViewModel(groupIndex, itemIndex);

        if (tileViewModel == null) {
            Log.ErrorC($"TileViewModel is null : root [{viewModel?.GetRoot()?.MenuID}] [{groupIndex.ToString()}, {itemIndex.ToString()}]");
            return;
        }

        Log.InfoC($"RequestUpdateRIS root [{viewModel?.GetRoot()?.MenuID}] item [{tileViewModel.MenuID}] [{groupIndex.ToString()}, {itemIndex.ToString()}] [{CurrentRISType.ToString()}]");
        Singleton<ViewEventHandler>.GetInstance().SendViewEvent(
            ViewEvent.CreateRIS,
            GetRISData(tileViewModel.MenuID, tileViewModel.RisData),
            itemPositionY + DisplayMetrics.Instance.UnitToPixel(tileViewModel.UIJson.WrapperHeight / 2)
        );

        if (CommonUtil.CheckCaptionItem(tileViewModel.MenuID)) {
            Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.UpdateRISPreview, viewModel?.GetRoot()?.MenuID, itemIndex);
        } else if (CommonUtil.CheckRISImageItem(tileViewModel.MenuID)) {
            string defaultLogoNum = Tizen.TV.System.Vconf.GetString("db/menu/support/shoplogo");
            if (tileViewModel.MenuID == "shoplogo" && CommonData.shopLogoOrderMap.ContainsKey(defaultLogoNum)) {
                Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.UpdateRISPreview, tileViewModel.MenuID, CommonData.shopLogoOrderMap[defaultLogoNum]);
            }
        } else if (CommonUtil.CheckBroadcastingUGRISItem(tileViewModel.MenuID)) {
            Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.UpdateRISPreview, tileViewModel.MenuID, itemIndex);
        }
    }

    /// <summary>
    /// Works like RequestCreateRIS but sends UpdateRIS, and it also requires the item view to be
    /// loaded in the list.
    /// </summary>
    private void RequestUpdateRIS(int groupIndex, int itemIndex, int itemPositionY)
    {
        if (menuItemList?.GetLoadedItemView(groupIndex, itemIndex) == null) {
            Log.ErrorC($"itemView is null: root [{viewModel?.GetRoot()?.MenuID}] [{groupIndex.ToString()}, {itemIndex.ToString()}]");
            return;
        }

        NSTileViewModel tileViewModel = viewModel?.GetTileViewModel(groupIndex, itemIndex);

        if (tileViewModel == null) {
            Log.ErrorC($"TileViewModel is null: root [{viewModel?.GetRoot()?.MenuID}] [{groupIndex.ToString()}, {itemIndex.ToString()}]");
            return;
        }

        Log.InfoC($"RequestUpdateRIS root [{viewModel?.GetRoot()?.MenuID}] item [{tileViewModel.MenuID}] [{groupIndex.ToString()}, {itemIndex.ToString()}] [{CurrentRISType.ToString()}]");
        Singleton<ViewEventHandler>.GetInstance().SendViewEvent(
            ViewEvent.UpdateRIS,
            GetRISData(tileViewModel.MenuID, tileViewModel.RisData),
            itemPositionY + DisplayMetrics.Instance.UnitToPixel(tileViewModel.UIJson.WrapperHeight / 2)
        );
    }

    private void RequestShowRIS()
    {
        Log.InfoC("RequestShowRIS [%s1]", viewModel.GetRoot().MenuID);
        Singleton<ViewEventHandler>.GetInstance().SendViewEvent(
            ViewEvent.ShowRis
        );
    }

    private void RequestHideRIS()
    {
        Log.InfoC("RequestHideRIS [%s1]", viewModel.GetRoot().MenuID);
        Singleton<ViewEventHandler>.GetInstance().SendViewEvent(
            ViewEvent.HideRis
        );
    }

    private void RequestSwitchRIS(RISAnimationDirection direction)
    {
        Log.InfoC("RequestSwitchRIS [%s1] [%d1, %d2] [%s2]", viewModel.GetRoot().MenuID, currentFocusGroupIndex, currentFocusItemIndex, FSLogger.GetEnumName(direction));
        Singleton<ViewEventHandler>.GetInstance().SendViewEvent(
           ViewEvent.SwitchRIS,
           direction
        );
    }

    /// <summary>
    /// Builds a new RISData with text resolved by the data manager. The image path is included only
    /// while MenuGuideOn is set; otherwise it is an empty string.
    /// </summary>
    private RISData GetRISData(string menuID, RISData ris)
    {
        return new RISData(
            ris.risStyle,
            Singleton<DataManager>.GetInstance().GetRISText(menuID, ris.risText),
            CommonFlag.MenuGuideOn ? ris.risImagePath : string.Empty,
            menuID
        );
    }

    /// <summary>
    /// Opens the option sub list next to a loaded item. It returns false when the item view is not
    /// loaded or when the data manager has no entries for the item.
    /// </summary>
    private bool RequestShowSubList(int groupIndex, int itemIndex, bool withAni, bool showPageRequested = false)
    {
        Log.InfoC("ShowMenu. groupIndex: %d1, itemIndex: %d2", groupIndex, itemIndex);

        if (subList != null) {
            subList.Dispose();
            subList = null;
        }

        ComponentWrapper itemView = null;
        itemView = menuItemList?.GetLoadedItemView(groupIndex, itemIndex) as ComponentWrapper;
        if (itemView == null) {
            Log.ErrorC("itemView is null");
            return false;
        }

        // Raises the item view to the top of its siblings before the sub list is attached to it.
        itemView?.RaiseToTop();

        // Sub list entries are looked up by the bridge item's MenuID, and a null or empty result
        // stops here.
        IReadOnlyList<SubListItemData> subListDatas = Singleton<DataManager>.GetInstance().GetSubListItemDatas(menuItemBridge.GetItemData(groupIndex, itemIndex).MenuID);
        if (subListDatas == null || subListDatas?.Count == 0) {
            Log.ErrorC("subListDatas is null or no item");
            return false;
        }

        int listHeight = 0;

        // The sub list height in units grows with the entry count and stays at 39 from four
        // entries on.
        switch (subListDatas.Count) {
            case 1:
                listHeight = 17;
                break;
            case 2:
                listHeight = 27;
                break;
            case 3:
                listHeight = 37;
                break;
            default:
                listHeight = 39;
                break;
        }

        // When the sub list is opened through a pending selection, the Y from the last position
        // event is used; otherwise the view's current screen Y is used.
        float itemPositionY = showPageRequested ? currentFocusItemPositionY : (float)itemView.ScreenPosition.Y;
        // The unit height is converted to pixels and scaled by EnlargeScale while FocusZoomFlag is
        // on.
        float itemHeight = (float)(DisplayMetrics.Instance.UnitToPixel(listHeight) * (CommonFlag.FocusZoomFlag ? CommonUIData.EnlargeScale : 1f));

        float menuBottomPositionY = CurrentState.GetMenuScreenPosition().Item4;

        GUIConfig.VerticalDirection direction = GUIConfig.VerticalDirection.Down;
        Log.InfoC("itemPositionY: %f1, itemHeight: %f2, menuBottomPositionY: %f3",
            itemPositionY,
            itemHeight,
            menuBottomPositionY);

        // Opens downward when the scaled list would end above the menu's bottom edge, and upward
        // otherwise. Example: an item at 600 with a height of 100 and a menu bottom of 680 gives
        // 700, which is not below 680, so the list opens Up.
        if (itemPositionY + itemHeight < menuBottomPositionY) {
            direction = GUIConfig.VerticalDirection.Down;
        } else {
            direction = GUIConfig.VerticalDirection.Up;
        }

        subList = new SubList(subListDatas, itemView, direction, listHeight, 9, viewModel.GetTileViewModel(groupIndex, itemIndex));
        // Closing restores hover on the item, returns focus to the list at the current focus and
        // disposes the sub list through RequestHideSubList.
        subList.OnHide = () =>
        {
            itemView.SetEnableHover(true);
            global::Tizen.NUI.FocusManager.Instance.SetCurrentFocusView(menuItemList);
            menuItemList?.SetFocusTo(currentFocusGroupIndex, currentFocusItemIndex);
            RequestHideSubList();
        };
        subList.OnKeyProcessed = (string key) =>
        {
            OnSubListKeyEvent(key, itemView);
        };
        // A click with preview only sends the value and leaves the sub list open. Otherwise, a
        // value that needs an energy regulation popup waits for the user: OK applies the value and
        // closes, and Cancel goes back to focusing the sub list. All other values go through
        // DoAfterClickSublistItem.
        subList.OnItemClicked = (int clickIndex, bool preview, bool reset) =>
        {
            itemView.SetEnableHover(true);
            bool bShowLoading = false;
            Log.InfoC($"OnItemClicked menuID {subListDatas[clickIndex].menuID} selectIndex {subList.TryGetSelectIndex()} clickIndex {clickIndex}");

            // 설정에서 지원하는 언어 변경에 대한 로딩 인디케이터 표시 처리를 위한 코드
            if ((subListDatas[clickIndex].menuID == "osd-language")
                && (subList.TryGetSelectIndex() != clickIndex))
            {
                bShowLoading = true;
            }

            Log.InfoC("SetItemValue %s1 => %s2", subListDatas[clickIndex].menuID, subListDatas[clickIndex].value);
            if (preview) {
                Log.InfoC("preview");
                Singleton<DataEventHandler>.GetInstance().SendDataEvent(DataEvent.SetSubListValue, subListDatas[clickIndex].menuID,
                    subListDatas[clickIndex].value, preview, viewModel.GetRoot().MenuID);
            } else {
                if (EnergyRegulationPopupManager.CheckShowEnergyRegulationPopUp(subListDatas[clickIndex].menuID, subListDatas[clickIndex].value))
                {
                    ButtonSelectHandler okHandeler = () =>
                    {
                        Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ClosePopup, true);
                        SetSubListValueAndHideSubList(subListDatas[clickIndex].menuID, subListDatas[clickIndex].value, false);
                    };
                    ButtonSelectHandler cancelHandeler = () =>
                    {
                        Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ClosePopup, false);
                        FocusToSubList(subListDatas, groupIndex, itemIndex);
                    };
                    Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ShowErpPop, subListDatas[clickIndex].menuID, okHandeler, cancelHandeler);

                } else {
                    DoAfterClickSublistItem(subListDatas[clickIndex].menuID, subListDatas[clickIndex].value);
                }
            }

            // For an OSD language change to a different entry, the loading indicator is requested
            // after the value is sent, with the arguments 10000 and true.
            if (bShowLoading)
            {
                Log.InfoC("show loading for language changed case");
                Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ShowLoading, 10000, true);
            }
        };

        subList.ShowSubList(withAni);

        // The flag is set before focusing, so RIS updates stay blocked while the sub list is
        // shown.
        showSubListFlag = true;
        FocusToSubList(subListDatas, groupIndex, itemIndex);

        Log.InfoC("RequestShowSubList End!");
        return true;
    }

    /// <summary>
    /// Sets returnFromSubListFlag so the next ItemFocused can take the preview-only path. A call
    /// with no sub list does nothing.
    /// </summary>
    private void RequestHideSubList()
    {
        Log.InfoC("RequestHideSubList Start!");
        if (subList != null) {
            showSubListFlag = false;
            returnFromSubListFlag = true;
            subList.HideSubList(false);
            subList.Dispose();
            subList = null;
        }
        Log.InfoC("RequestHideSubList End!");
    }

    /// <summary>
    /// Selects the entry whose value equals the item's current value. TrySetSelect gets the raw
    /// result, which is -1 when nothing matches, while focus falls back to the first entry.
    /// Example: with values "a", "b" and "c" and a current value of "b", both select and focus use
    /// index 1.
    /// </summary>
    private void FocusToSubList(IReadOnlyList<SubListItemData> subListDatas, int groupIndex, int itemIndex)
    {
        Log.InfoC("FocusToSubList Start");

        int index = subListDatas.ToList().FindIndex(x => x.value == menuItemBridge.GetItemData(groupIndex, itemIndex).UIJson.Value);
        subList.TrySetSelect(index);
        if (index < 0) {
            index = 0;
        }
        subList.TrySetFocus(index);
        Log.InfoC("FocusToSubList End");
    }

    /// <summary>
    /// Back and Home close the sub list and return focus to the list item; other keys are ignored
    /// here.
    /// </summary>
    private void OnSubListKeyEvent(string key, ComponentWrapper component)
    {
        if (key == "XF86Back" || key == "XF86Home") {
            component.SetEnableHover(true);
            global::Tizen.NUI.FocusManager.Instance.SetCurrentFocusView(menuItemList);
            menuItemList?.SetFocusTo(currentFocusGroupIndex, currentFocusItemIndex);
            RequestHideSubList();
        }
    }

    /// <summary>
    /// Sends the value change, then refocuses the list before disposing the sub list.
    /// </summary>
    private void SetSubListValueAndHideSubList(string menuID, string value, bool preview)
    {
        Log.InfoC("SetSubListValueAndHideSubList Start");
        Singleton<DataEventHandler>.GetInstance().SendDataEvent(DataEvent.SetSubListValue, menuID,
            value, preview, viewModel.GetRoot().MenuID);
        global::Tizen.NUI.FocusManager.Instance.SetCurrentFocusView(menuItemList);
        menuItemList?.SetFocusTo(currentFocusGroupIndex, currentFocusItemIndex);
        RequestHideSubList();
        Log.InfoC("SetSubListValueAndHideSubList End");
    }

    /// <summary>
    /// Looks up the after-action type for the chosen value and the item's after-action arguments.
    /// For NOTSETTING_AND_ACTION, usemode with a popup.message style asks for confirmation before
    /// applying, and a ui-gadget style with a type name sends an ItemSelected event with the Ug
    /// style without applying; any other case applies the value. SETTING_AND_ACTION sends that
    /// event when configured and then applies. NOTHING applies, and any other type only logs.
    /// </summary>
    private void DoAfterClickSublistItem(string menuID, string setValue)
    {
        Log.Info($"menuid:[{menuID}] set value to [{setValue}] ");
        ITEM_AFTER_ACTION_SETTING_TYPE actionType = ITEM_AFTER_ACTION_SETTING_TYPE.ITEM_AFTER_ACTION_NOTHING;
        bool bFindAfterActionType = Singleton<DataProvider>.GetInstance().FindListItemAfterActionTypeByValue(menuID, setValue, ref actionType);
        Log.Info($"bFindAfterActionType result:[{bFindAfterActionType}]");

        if (bFindAfterActionType == false) {
            Log.Info($"no after action");
            SetSubListValueAndHideSubList(menuID, setValue, false);
        }

        Dictionary<string, string> afterActionType = Singleton<DataProvider>.GetInstance().GetItemSettingsUIArgsList(menuID);
        Log.Info($"after action type is [{actionType}]");

        switch (actionType) {
            case ITEM_AFTER_ACTION_SETTING_TYPE.ITEM_AFTER_ACTION_NOTSETTING_AND_ACTION: {
                    string actionType0;
                    if (afterActionType.TryGetValue("after-uistyle", out actionType0)) {
                        if (actionType0 == "popup.message") {
                            Log.Info($"popup case");
                            if (menuID == "usemode") {
                                // The OK button applies the value and closes the popup, while
                                // Cancel only closes it. The message text depends on CheckTVByFMS.
                                List<Button> buttons = new List<Button>{Buttons.OkButton(() =>
                                    {
                                        SetSubListValueAndHideSubList(menuID, setValue, false);
                                        Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ClosePopup);
                                    }), Buttons.CancelButton()
                                };

                                string msg = string.Empty;
                                if (CommonUtil.CheckTVByFMS()) {
                                    msg = CommonUtil.CombineString(TextResourceHelper.GetText("TV_SID_42675_OOBE_USE_TV_RETAIL_MODE"), TextResourceHelper.GetText("TV_SID_42675_OOBE_CHOOSE_RETAIL_MODE_SETTINGS_RESET"), "");
                                } else {
                                    msg = TextResourceHelper.GetText("PJT_SID_42675_OOBE_USE_TV_RETAIL_MODE").Replace("<<A>>", TextResourceHelper.GetText(CommonUtil.GetProductSID()))
                                                + TextResourceHelper.GetText("TV_SID_42675_OOBE_CHOOSE_RETAIL_MODE_SETTINGS_RESET");
                                }
                                Log.Info($"{msg}");

                                Singleton<ViewEventHandler>.GetInstance().SendViewEvent(
                                    ViewEvent.ShowPopup,
                                    PopupGUIUtil.GetMenuCommonSmallBottomPopupAttributes(msg, buttons, 0, 60000)
                                );
                                return;
                            }
                        } else {
                            string ugName;
                            if (actionType0 == "ui-gadget" && afterActionType.TryGetValue("after-typename", out ugName)) {
                                Log.Info($"launch ug [" + ugName + "]");
                                Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ItemSelected,
                                    new ViewEventArgs(new object[] { TileSelectStyle.Ug, menuID })
                                );
                                return;
                            }
                        }
                    }
                    Log.Info($"other case");
                    SetSubListValueAndHideSubList(menuID, setValue, false);
                }
                break;
            case ITEM_AFTER_ACTION_SETTING_TYPE.ITEM_AFTER_ACTION_SETTING_AND_ACTION: {
                    Log.Info($"1");
                    string uiStyle;
                    if (afterActionType.TryGetValue("after-uistyle", out uiStyle)) {
                        Log.Info($"actionType1: " + uiStyle);
                    }
                    string ugName;
                    if (afterActionType.TryGetValue("after-uistyle", out uiStyle) && uiStyle == "ui-gadget" && afterActionType.TryGetValue("after-typename", out ugName)) {
                        Log.Info($"launch ug [" + ugName + "]");
                        Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ItemSelected,
                            new ViewEventArgs(new object[] { TileSelectStyle.Ug, menuID })
                        );
                    }
                    Log.Info($"2");
                    SetSubListValueAndHideSubList(menuID, setValue, false);
                    Log.Info($"3");
                }
                break;
            case ITEM_AFTER_ACTION_SETTING_TYPE.ITEM_AFTER_ACTION_NOTHING:
                Log.Info($"4");
                SetSubListValueAndHideSubList(menuID, setValue, false);
                break;
            default:
                Log.ErrorC("default");
                break;
        }
    }
    /// <summary>
    /// Opens a spin picker anchored to the item view. Closing or clicking restores hover on the
    /// item, disposes the picker and refocuses the page. A click with updateValue stores the value
    /// and queues a page data update for the parent menu.
    /// </summary>
    private bool ShowPicker(string menuID, string parentMenuId, int groupIndex, int itemIndex)
    {
        ComponentWrapper itemView = null;
        itemView = menuItemList?.GetLoadedItemView(groupIndex, itemIndex) as ComponentWrapper;
        if (itemView == null) {
            Log.ErrorC("itemView is null");
            return false;
        }

        Spin pick = new Spin(itemView);
        pick.Create(menuID);

        pick.OnHide = () =>
        {
            itemView.SetEnableHover(true);
            pick.Dispose();
            Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.FocusToPage);
        };

        pick.OnClick = (string value, bool updateValue) =>
        {
            itemView.SetEnableHover(true);
            Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.FocusToPage);
            pick.Dispose();
            if (updateValue) {
                Log.InfoC("Set data: %s1", value);
                Singleton<DataProvider>.GetInstance().SetItemValue(menuID, value);
                LazyDataCommandTask.InsertDataUpdateCommand(new DataCommandArgs(DataCommand.UpdatePageData, parentMenuId));
            }
        };

        pick.SetFocus();

        return true;
    }

    private bool ShowDatePicker(string menuID, string parentMenuId, int groupIndex, int itemIndex)
    {
        ComponentWrapper itemView = null;
        itemView = menuItemList?.GetLoadedItemView(groupIndex, itemIndex) as ComponentWrapper;
        if (itemView == null) {
            Log.ErrorC("itemView is null");
            return false;
        }

        SpinDateType spinType = SpinDateType.YMD;
        // Maps the time format type to a field order: 0, 3 and 5 give YMD, 1 gives MDY, 2 and 4
        // give DMY, and any other value keeps YMD.
        switch (Singleton<DataProvider>.GetInstance().GetTimeFormatType()) {
            case 3:
            case 5:
            case 0:
                spinType = SpinDateType.YMD;
                break;
            case 1:
                spinType = SpinDateType.MDY;
                break;
            case 2:
            case 4:
                spinType = SpinDateType.DMY;
                break;
            default:
                break;
        }

        string value = "";
        string selectedValue = "";
        Singleton<DataProvider>.GetInstance().GetItemValue(menuID, ref value, ref selectedValue);
        // The picker starts from the date that TimeManager returns for the item, and a confirmed
        // choice goes to SetManualDate as year, month and day.
        SpinDate pick = new SpinDate(itemView);
        pick.Create(Singleton<TimeManager>.GetInstance().GetDate(menuID), spinType);

        pick.OnHide = () =>
        {
            itemView.SetEnableHover(true);
            pick.Dispose();
            Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.FocusToPage);
        };

        pick.OnClick = (int year, int month, int day, bool updateValue) =>
        {
            itemView.SetEnableHover(true);
            Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.FocusToPage);
            pick.Dispose();
            if (updateValue) {
                Log.InfoC("Set Date: %d1-%d2-%d3", year, month, day);
                Singleton<TimeManager>.GetInstance().SetManualDate(year, month, day, menuID, parentMenuId);
            }
        };

        pick.SetFocus();

        return true;
    }

    private bool ShowTimePicker(string menuID, string parentMenuId, int groupIndex, int itemIndex)
    {
        ComponentWrapper itemView = null;
        itemView = menuItemList?.GetLoadedItemView(groupIndex, itemIndex) as ComponentWrapper;
        if (itemView == null) {
            Log.ErrorC("itemView is null");
            return false;
        }

        SpinTimeType spinType = SpinTimeType.HMAP;
        int timeFormat = Singleton<DataProvider>.GetInstance().GetTimeFormatType();

        // Format 2 or 3 gives hours and minutes only, 1, 4 or 5 gives HMAP, 0 gives APHM, and any
        // other value keeps HMAP.
        if (timeFormat == 3 || timeFormat == 2) {
            spinType = SpinTimeType.HM;
        } else if (timeFormat == 5 || timeFormat == 4 || timeFormat == 1) {
            spinType = SpinTimeType.HMAP;
        } else if (timeFormat == 0) {
            spinType = SpinTimeType.APHM;
        }

        string value = "";
        string selectedValue = "";
        Singleton<DataProvider>.GetInstance().GetItemValue(menuID, ref value, ref selectedValue);
        int am1pm2 = 0;
        // Whether the picker is in HM mode is passed to GetTime, which also outputs am1pm2 for the
        // picker.
        DateTime mTime = Singleton<TimeManager>.GetInstance().GetTime(menuID, spinType == SpinTimeType.HM, out am1pm2);
        SpinTime pick = new SpinTime(itemView);
        pick.Create(mTime, spinType, am1pm2);

        pick.OnHide = () =>
        {
            itemView.SetEnableHover(true);
            pick.Dispose();
            Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.FocusToPage);
        };

        // A confirmed 12-hour value passes its pm flag to SetManualTime together with false. The
        // HM click handler below passes true and a pm value of 0.
        pick.OnClick = (int hour, int minute, int pm, bool updateValue) =>
        {
            itemView.SetEnableHover(true);
            Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.FocusToPage);
            pick.Dispose();
            if (updateValue) {
                Log.InfoC("Set Time: %d1-%d2-%d3", hour, minute, pm);
                Singleton<TimeManager>.GetInstance().SetManualTime(false, hour, minute, pm, menuID, parentMenuId);
            }
        };

        pick.OnHMClick = (int hour, int minute, bool updateValue) =>
        {
            itemView.SetEnableHover(true);
            Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.FocusToPage);
            pick.Dispose();
            if (updateValue) {
                Log.InfoC("Set Time: %d1-%d2", hour, minute);
                Singleton<TimeManager>.GetInstance().SetManualTime(true, hour, minute, 0, menuID, parentMenuId);
            }
        };

        pick.SetFocus();

        return true;
    }

    private bool ShowPositionPicker(string menuID, string parentMenuId, int groupIndex, int itemIndex)
    {
        ComponentWrapper itemView = null;
        itemView = menuItemList?.GetLoadedItemView(groupIndex, itemIndex) as ComponentWrapper;
        if (itemView == null) {
            Log.ErrorC("itemView is null");
            return false;
        }

        // Only postype-my-latitude uses latitude; every other item uses longitude.
        SpinPositionType spinType = SpinPositionType.LONGITUDE;
        if (menuID == "postype-my-latitude") {
            spinType = SpinPositionType.LATITUDE;
        }
        SpinPosition pick = new SpinPosition(itemView);

        int[] position = new int[3];
        string valueName = "";
        string selectedValue = "";
        Singleton<DataProvider>.GetInstance().GetItemValue(menuID, ref valueName, ref selectedValue);
        // The stored value must split on '.' and ' ' into exactly three parts, and any other count
        // returns false without showing the picker. Example: "127.30 E" becomes 127, 30 and 0,
        // where E or N map to 0 and anything else maps to 1.
        string[] pos = valueName.Split('.', ' ');
        if (pos.Length != 3) {
            Log.ErrorC("the position value is unexpected.");
            return false;
        }
        position[0] = int.Parse(pos[0], global::System.Globalization.CultureInfo.InvariantCulture);
        position[1] = int.Parse(pos[1], global::System.Globalization.CultureInfo.InvariantCulture);
        position[2] = (pos[2] == "E" || pos[2] == "N") ? 0 : 1;
        Log.Info($"{position[0]},{position[1]},{position[2]}");
        pick.Create(position, spinType);

        pick.OnHide = () =>
        {
            itemView.SetEnableHover(true);
            pick.Dispose();
            Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.FocusToPage);
        };

        pick.OnClick = (int spin0, int spin1, int spin2, bool updateValue) =>
        {
            itemView.SetEnableHover(true);
            Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.FocusToPage);
            pick.Dispose();
            if (updateValue) {
                Log.InfoC("Set Position: %d1.%d2 %d3", spin0, spin1, spin2);
                string letter = "";
                if (spin2 == 0) {
                    letter = (spinType == SpinPositionType.LONGITUDE) ? "E" : "N";
                } else {
                    letter = (spinType == SpinPositionType.LONGITUDE) ? "W" : "S";
                }
                // Rebuilds the same format. Example: spin values 127, 30 and 1 on a longitude
                // picker give "127.30 W"; on latitude, 0 gives N and 1 gives S.
                string str = spin0.ToString() + "." + spin1.ToString() + " " + letter;
                Log.Info("set value to " + str);
                Singleton<DataProvider>.GetInstance().SetItemValue(menuID, str);
                LazyDataCommandTask.InsertDataUpdateCommand(new DataCommandArgs(DataCommand.UpdatePageData, parentMenuId));
            }
        };

        pick.SetFocus();

        return true;
    }

    /// <summary>
    /// The aerial position picker has only a hide handler here, which restores hover, disposes the
    /// picker and refocuses the page. No click handler is attached in this method.
    /// </summary>
    private bool ShowAerialPositionPicker(string menuID, string parentMenuId, int groupIndex, int itemIndex)
    {
        ComponentWrapper itemView = null;
        itemView = menuItemList?.GetLoadedItemView(groupIndex, itemIndex) as ComponentWrapper;
        if (itemView == null) {
            Log.ErrorC("itemView is null");
            return false;
        }

        SpinAerialPosition pick = new SpinAerialPosition(itemView);
        pick.Create(menuID);

        pick.OnHide = () =>
        {
            Log.InfoC("on hide");
            itemView.SetEnableHover(true);
            pick.Dispose();
            Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.FocusToPage);
        };

        pick.SetFocus();

        return true;
    }
}
