/*
 * Builds a menu page around a vertical scroll view. CreateViews adds a full-size scroll area under
 * the content area and registers a lighting callback. CreateScrollView then builds the scroll
 * view, copies the view model's groups into a bridge and places the view in that area. OnNotify
 * passes view-model item updates, inserts and removals to the bridge by group and item index,
 * while virtual hooks set per-item flags, scroll type, unbinding and bind handling. OnDestroy
 * unhooks the list event, then disposes the scroll view before its area.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX.Component.Extension;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.App.Menu
{
    /// <summary>
    /// The base class of menu view which includes the Scroll View
    /// </summary>
    internal class MenuScrollViewBase : MenuViewBase
    {
        protected Layout scrollArea;
        protected NScrollViewV scrollView;
        protected ScrollViewVBridge scrollViewBridge;

        protected int defaultFocusGroupIndex = 0;
        protected int defaultFocusItemIndex = 1;
        protected int currentFocusGroupIndex = 0;
        protected int currentFocusItemIndex = 0;

        /// <summary>
        /// Records whether the lighting expansion is applied, so a repeated request for the same
        /// state returns before rebuilding the clip area and relayouting.
        /// </summary>
        private bool scrollViewExpandForLighting = false;

        public MenuScrollViewBase(SettingListViewModel vm) : base(vm)
        {
        }

        public override void CreateViews(object parent)
        {
            // base.CreateViews(parent) as creating the base view with scroll view.
            base.CreateViews(parent);

            // create the scroll area
            scrollArea = new Layout(LayoutTypes.LAYOUT_FLEXIBLE);
            scrollArea.Name = "ScrollArea";
            scrollArea.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            scrollArea.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            scrollArea.LayoutParam.Align = Aligns.HORIZONTAL_CENTER;
            scrollArea.LayoutParam.Padding.Top = CommonUIData.ScrollViewTopPadding;
            contentArea.Add(scrollArea);

            // set lighting call back function
            Singleton<FirstDepthViewLighting>.GetInstance().UpdateScrollViewClipAreaForLighting = UpdateScrollViewClipAreaForLighting;
        }

        /// <summary>
        /// To create the list view
        /// </summary>
        protected virtual void CreateScrollView()
        {
            // create a ScrollView
            scrollView = new NScrollViewV("C_NScrollViewV_01")
            {
                Focusable = false,
                Name = "NScrollViewV",

                UnitSizeWidth = CommonUIData.ScrollViewWidth,
                ItemFocusScaleValue = 1.0f,
                IsItemForFastScroll = true,
                GroupUnitGap = 0,
                RowUnitGap = 0,
                ColumnUnitGap = 0,
                UnitPadding = new Tizen.NUI.Extents(0, 0, 0, 0),
                GroupDividerEnabled = false,
            };

            scrollView.LayoutParam.HeightResizePolicy = ResizePolicyTypes.SIZE_RELATIVE_TO_PARENT;
            scrollView.ListEvent += OnScrollViewListEvent;

            // The area of the response area should be larger than the focus because the scrollView needs to acquire the space equal to Glow.
            scrollView.ExpandingClippingArea = new ClippingArea()
            {
                ExpandingType = "Fixed",
                ClippingUnitArea = new Tizen.NUI.Extents(5, 5, 0, 0)
            };

            // hide the scroll bar
            var scrollBarArea = scrollView.GetElement("ScrollBarArea");
            scrollBarArea?.Hide();

            // set default data to the Bridge
            var menuDataList = new List<List<NSTileViewModel>>();
            // ToList gives each group its own list, so the bridge holds a list of lists built at
            // this moment; later changes reach it only through OnNotify.
            foreach (var menuGroupData in viewModel.GetDataList())
            {
                menuDataList.Add(menuGroupData.ToList());
            }

            // The delegates point at virtual methods, so subclass overrides decide flags, scroll
            // type, unbinding and binding per item.
            scrollViewBridge = new ScrollViewVBridge(menuDataList)
            {
                GetItemFlag = GetItemFlag,
                GetScrollTypes = GetScrollTypes,
                GetIsItemUnbindable = GetIsItemUnbindable,
                OnBindItemCallBack = OnBindeItemCallBack,
            };

            scrollView.SetBridge(scrollViewBridge);

            // add the scroll view to the scroll area
            scrollArea.Add(scrollView);
        }

        protected virtual void OnScrollViewListEvent(object sender, NList.ListEventArgs e)
        {
            FSLogger.Info(e.EventType.ToString() ?? "");
        }

        /// Called by PageView to building screen when view first time displayed
        public override void OnUpdate()
        {
            base.OnUpdate();
        }

        /// Called by PageView to destroy UI widget and data object when page was changed
        public override void OnDestroy()
        {
            // scrollView is null when CreateScrollView never ran; the handler is detached before
            // the component is disposed.
            if (scrollView != null)
            {
                scrollView.ListEvent -= OnScrollViewListEvent;
            }

            EraseUtil.DisposeAndEraseComponent<NScrollViewV>(ref scrollView);
            EraseUtil.DisposeAndEraseLayout<Layout>(ref scrollArea);

            base.OnDestroy();
        }

        /// Called by ViewModel to notify data changed
        public override void OnNotify(PageViewModelEventArgs args)
        {
            base.OnNotify(args);

            // Other event types are handled only by the base class.
            switch (args.Type)
            {
                case PageEventArgs.PageEventType.ViewModelUpdateItem:
                    NotifyBridgeUpdateItem(args.GroupIndex, args.ItemIndex);
                    break;
                case PageEventArgs.PageEventType.ViewModelInsertItem:
                    NotifyBridgeInsertItem(args.GroupIndex, args.ItemIndex);
                    break;
                case PageEventArgs.PageEventType.ViewModelRemoveItem:
                    NotifyBridgeRemoveItem(args.GroupIndex, args.ItemIndex);
                    break;
            }
        }

        private void NotifyBridgeInsertItem(int groupIndex, int itemIndex)
        {
            // The item is read from the view model at the same indices, so the model must already
            // contain it; an insert at group 0, item 2 passes GetDataList()[0][2].
            scrollViewBridge.InsertItem(groupIndex, itemIndex, viewModel.GetDataList()[groupIndex][itemIndex]);
        }

        private void NotifyBridgeUpdateItem(int groupIndex, int itemIndex)
        {
            scrollViewBridge.UpdateItem(groupIndex, itemIndex, viewModel.GetDataList()[groupIndex][itemIndex]);
        }

        private void NotifyBridgeRemoveItem(int groupIndex, int itemIndex)
        {
            // Only indices are passed, so this works after the item has left the view model.
            scrollViewBridge.RemoveItem(groupIndex, itemIndex);
        }

        protected virtual NListBridge.ItemFlags GetItemFlag(int groupIndex, int itemIndex)
        {
            // Every item gets the same flag unless a subclass overrides this.
            return NListBridge.ItemFlags.LOCKUP_ITEM;
        }

        protected virtual ScrollTypes GetScrollTypes(int groupIndex, int itemIndex)
        {
            // Default scroll behaviour for every item; subclasses may choose per index.
            return ScrollTypes.SCROLL_TO_START;
        }

        protected virtual bool GetIsItemUnbindable(int groupIndex, int itemIndex)
        {
            // Marks every item as unbindable by default.
            return true;
        }

        protected virtual bool OnBindeItemCallBack(int groupIndex, int itemIndex, ScrollItemWrapper scrollItemWrapper)
        {
            // Default bind handling accepts every item without changing the wrapper.
            return true;
        }

        /// <summary>
        /// Switches the top clip extent between 5 and 0 for lighting: expanding uses 5, 5, 5, 0 and
        /// collapsing restores 5, 5, 0, 0. UpdateLayout applies each change, and a request matching
        /// the current state returns first.
        /// </summary>
        private void UpdateScrollViewClipAreaForLighting(bool expand)
        {
            if(expand)
            {
                if (scrollViewExpandForLighting)
                {
                    return;
                }
                scrollViewExpandForLighting = true;
                scrollView.ExpandingClippingArea = new ClippingArea()
                {
                    ExpandingType = "Fixed",
                    ClippingUnitArea = new Tizen.NUI.Extents(5, 5, 5, 0)
                };
                scrollView.UpdateLayout();
                return;
            }
            if (!scrollViewExpandForLighting)
            {
                return;
            }
            scrollViewExpandForLighting = false;
            scrollView.ExpandingClippingArea = new ClippingArea()
            {
                ExpandingType = "Fixed",
                ClippingUnitArea = new Tizen.NUI.Extents(5, 5, 0, 0)
            };
            scrollView.UpdateLayout();
        }
    }

    /// <summary>
    /// Holds one pending focus request; SetParameters marks it valid with the tile and flags, and
    /// ClearParameters resets it to invalid with a null tile and false flags.
    /// </summary>
    internal class FocusParameters
    {
        public NSTile FocusTile;
        public bool DefaultFocus;
        public bool SelectFocusItem;
        public bool IsValid;

        public void SetParameters(bool defaultFocus, NSTile focusTile, bool selectFocusItem)
        {
            IsValid = true;
            DefaultFocus = defaultFocus;
            FocusTile = focusTile;
            SelectFocusItem = selectFocusItem;
        }

        public void ClearParameters()
        {
            IsValid = false;
            DefaultFocus = false;
            FocusTile = null;
            SelectFocusItem = false;
        }
    }
}
