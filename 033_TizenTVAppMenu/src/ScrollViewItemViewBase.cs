/*
 * Page view that places a vertical page layout inside a parent layout, observes a
 * SettingListViewModel and mirrors its grouped items into an NlistVBridge list adapter. SetBridge
 * copies the current grouped data into a new bridge and raises a loading indicator when there is
 * no data in the first group. OnNotify then applies item inserts, updates and removes one by one
 * while not loading, and a diff-finished event resets the bridge and hides loading. Most list
 * hooks here are empty or return defaults. One static bind timer, shared by every instance, calls
 * OnItemBindTimeOut 4000 ms after its last reset.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX.Component.Extension;
using static Tizen.TV.FLUX.Component.Extension.NListBridge;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.App.Menu
{
    internal class ScrollViewItemViewBase : SettingPageViewBase
    {
        /// <summary>
        /// Taken from the first CreateViews argument. Later calls keep the first parent.
        /// </summary>
        protected Layout? parentLayout;
        protected Layout? pageLayout;
        protected PageUIJsonBase UIJson;
        protected NlistVBridge? nListBridge;
        /// <summary>
        /// True between OnShow and OnHide.
        /// </summary>
        protected bool isPageShowFlag;
        /// <summary>
        /// Set by RequestShowLoading and cleared by RequestHideLoading. While set, item-level
        /// notifications from the view model are skipped.
        /// </summary>
        protected bool showLoadingFlag;
        protected int defaultFocusGroupIndex;
        protected int defaultFocusItemIndex;
        /// <summary>
        /// Both start at -1. UpdateVoiceGuide compares them with the indices of an updated item.
        /// </summary>
        protected int currentFocusGroupIndex = -1;
        protected int currentFocusItemIndex = -1;
        public bool ShowLoadingFlag => showLoadingFlag;

        /// <summary>
        /// Static, so all instances share one timer, and stopping it from any view stops it for the
        /// others.
        /// </summary>
        protected static Timer? bindTimer;

        public ScrollViewItemViewBase(SettingListViewModel vm) : base(vm)
        {
        }

        public override void Start()
        {
            viewModel.AddObserver(this);
        }

        /// <summary>
        /// The observer stays registered when keepVM is true. OnDestroy removes it anyway.
        /// </summary>
        public override void Stop(bool keepVM)
        {
            if (!keepVM)
            {
                viewModel.RemoveObserver(this);
            }
        }

        /// <summary>
        /// Reloads UIJson for the page size. When parentLayout is still unset, parent is cast to
        /// Layout and the page layout is added to it directly.
        /// </summary>
        public override void CreateViews(object parent)
        {
            FSLogger.InfoC($"ScroolItemView View CreateViews Start!");
            UIJson = viewModel.GetUIJson();
            if (parentLayout == null)
            {
                parentLayout = parent as Layout;
            }
            pageLayout = new Layout(LayoutTypes.LinearVertical)
            {
                Focusable = true,
                Name = "PageView",
                UnitSize = new UnitSize(UIJson.Width, UIJson.Height),
                BackgroundColor = Color.Transparent
            };
            pageLayout.LayoutParam.ItemGap = 0;
            parentLayout.Add(pageLayout);
        }

        /// <summary>
        /// The base page never accepts focus.
        /// </summary>
        public override bool SetFocus(bool defaultFocus, NSTile? curr, bool selectFocusItem)
        {
            return false;
        }

        /// <summary>
        /// Stops the shared timer and unsubscribes from the view model before the page layout is
        /// disposed and base teardown runs.
        /// </summary>
        public override void OnDestroy()
        {
            FSLogger.InfoC("OnDestroy %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, viewModel.GetRoot().MenuID);
            StopBindTimer();
            viewModel.RemoveObserver(this);
            EraseUtil.DisposeAndEraseLayout<Layout>(ref pageLayout);
            base.OnDestroy();
        }

        public override void OnShow(bool withAni)
        {
            FSLogger.InfoC("View OnShow! [%s1]", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, viewModel.GetRoot().MenuID);
            this.pageLayout?.Show();
            isPageShowFlag = true;
        }

        /// <summary>
        /// Stops the shared bind timer so no timeout fires while the page is hidden.
        /// </summary>
        public override void OnHide()
        {
            FSLogger.InfoC("View OnHide! [%s1]", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, viewModel.GetRoot().MenuID);
            StopBindTimer();
            this.pageLayout?.Hide();
            isPageShowFlag = false;

            base.OnHide();
        }

        /// <summary>
        /// Reloads UIJson, resizes the page layout, then asks the parent to lay out again. It runs
        /// on a UIJson change event.
        /// </summary>
        public override void OnUpdate()
        {
            UIJson = viewModel.GetUIJson();
            FSLogger.Info($"update ListHeight to {UIJson.Height}");
            if (this.pageLayout != null)
            {
                this.pageLayout.UnitSize = new UnitSize(UIJson.Width, UIJson.Height);
            }

            this.parentLayout?.UpdateLayout();
        }

        public override void OnNotify(PageViewModelEventArgs? args)
        {
            FSLogger.InfoC(
                "Type: %s1, PageMenuID: %s2, UpdateMenuID: %s3, GroupIndex: %d1, ItemIndex: %d2",
                args?.GroupIndex ?? -1,
                args?.ItemIndex ?? -1,
                9999999L, 9999999L, 9999999L,
                FSLogger.GetEnumName(args?.Type),
                viewModel.GetRoot().MenuID,
                args?.Parent?.MenuID
            );
            
            // Item events apply only when not loading and the bridge holds at least one item. A
            // null bridge makes the count comparison false, so the event is skipped.
            switch (args?.Type)
            {
                case PageEventArgs.PageEventType.ViewModelUpdateItem:
                    if (!showLoadingFlag && nListBridge?.GetTotalCount() > 0)
                    {
                        NotifyBridgeUpdateItem(args.GroupIndex, args.ItemIndex);
                        UpdateVoiceGuide(args.GroupIndex, args.ItemIndex);
                    }
                    return;
                case PageEventArgs.PageEventType.ViewModelInsertItem:
                    if (!showLoadingFlag && nListBridge?.GetTotalCount() > 0)
                    {
                        NotifyBridgeInsertItem(args.GroupIndex, args.ItemIndex);
                    }
                    return;
                case PageEventArgs.PageEventType.ViewModelRemoveItem:
                    if (!showLoadingFlag && nListBridge?.GetTotalCount() > 0)
                    {
                        NotifyBridgeRemoveItem(args.GroupIndex, args.ItemIndex);
                    }
                    return;
                // If loading, the bridge is reset from the finished data and loading is hidden.
                // Otherwise an empty bridge is refilled. A bridge that already has items is left
                // to the item events.
                case PageEventArgs.PageEventType.ViewModelDiffFinished:
                    if (showLoadingFlag)
                    {
                        NotifyBridgeDataReset();
                        RequestHideLoading();
                    }
                    else if (nListBridge?.GetTotalCount() == 0)
                    {
                        NotifyBridgeDataReset();
                    }
                    return;
                case PageEventArgs.PageEventType.ViewModelUIJsonChange:
                    OnUpdate();
                    return;
            }
        }

        protected virtual void CreateListView(UnitSize? unitSize = null)
        {
        }

        protected virtual void SetFocusScale(float FocusScale)
        {
        }

        protected virtual void SetUnitPadding(ushort Left, ushort Right, ushort Top, ushort Bottom)
        {
        }

        protected virtual void SetClippingUnitArea(ushort Left, ushort Right, ushort Top, ushort Bottom)
        {
        }

        /// <summary>
        /// Copies each group into a new list before handing the data to the bridge. Loading is
        /// shown when there are no groups or group 0 is empty. For example, groups [[], [a]] still
        /// show loading because only the first group is checked.
        /// </summary>
        protected virtual void SetBridge(bool fixedFocus)
        {
            var data = new List<List<NSTileViewModel>>();
            foreach (IReadOnlyList<NSTileViewModel> groupData in viewModel.GetDataList())
            {
                data.Add(groupData.ToList());
            }

            this.nListBridge = new NlistVBridge(data)
            {
                BindItemCallBack = BindItemCallBack,
                GetItemFlag = GetItemFlag,
                ListMouseEvent = OnListMouseEvent
            };
            this.nListBridge.ListInfo.FixedFocus = fixedFocus;
            this.nListBridge.ListInfo.UseLocalRecycler = false;
            this.nListBridge.ListInfo.PushBackEnabled = true;
            if (viewModel.GetDataList().Count == 0 || viewModel.GetDataList()[0].Count == 0)
            {
                RequestShowLoading();
            }
        }

        protected virtual void OnListMouseEvent(ListMouseEventArgs args)
        {
            FSLogger.Info("OnListMouseEvent " + args.eventType.ToString());
        }

        /// <summary>
        /// Rebuilds the bridge from a fresh copy of the view model's current data.
        /// </summary>
        protected virtual void NotifyBridgeDataReset()
        {
            var data = new List<List<NSTileViewModel>>();
            foreach (IReadOnlyList<NSTileViewModel> groupData in viewModel.GetDataList())
            {
                data.Add(groupData.ToList());
            }
            this.nListBridge.Reset(data, false);
        }

        /// <summary>
        /// Reads the inserted item from the view model's current data, so the indices must already
        /// be valid there.
        /// </summary>
        protected virtual void NotifyBridgeInsertItem(int groupIndex, int itemIndex)
        {
            this.nListBridge.InsertItem(groupIndex, itemIndex, viewModel.GetDataList()[groupIndex][itemIndex]);
        }

        /// <summary>
        /// Passes true as the final argument to force the update.
        /// </summary>
        protected virtual void NotifyBridgeUpdateItem(int groupIndex, int itemIndex)
        {
            this.nListBridge.UpdateItem(groupIndex, itemIndex, viewModel.GetDataList()[groupIndex][itemIndex], true); //bForce
        }

        protected virtual bool IsListFocused()
        {
            return false;
        }

        /// <summary>
        /// Asks for the focused item to be read again only when the updated item is the focused one
        /// and the list is focused. Otherwise the flag is cleared, so an earlier request does not
        /// carry over.
        /// </summary>
        private void UpdateVoiceGuide(int groupIndex, int itemIndex)
        {
            if (currentFocusGroupIndex == groupIndex && currentFocusItemIndex == itemIndex && IsListFocused())
            {
                FSLogger.Info("ReadFocusedItemAgain");
                TTSWrapper.ReadFocusedItemAgain = true;
                ReadFocusedItemVoiceGuide();
            }
            else
            {
                TTSWrapper.ReadFocusedItemAgain = false;
            }
        }

        protected virtual void ReadFocusedItemVoiceGuide()
        {
        }

        protected virtual void NotifyBridgeRemoveItem(int groupIndex, int itemIndex)
        {
            this.nListBridge.RemoveItem(groupIndex, itemIndex);
        }

        /// <summary>
        /// Sets the flag before sending the event, so notifications that arrive meanwhile are
        /// already gated.
        /// </summary>
        protected virtual void RequestShowLoading()
        {
            this.showLoadingFlag = true;
            Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ShowLoading, -1, false);
        }

        protected virtual void RequestHideLoading()
        {
            this.showLoadingFlag = false;
            Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.HideLoading, false);
        }

        protected virtual ItemFlags GetItemFlag(int groupIndex, int itemIndex)
        {
            return 0;
        }

        protected virtual bool BindItemCallBack(int groupIndex, int ItemIndex)
        {
            return true;
        }

        /// <summary>
        /// An existing timer is stopped and started again, which restarts the countdown. Otherwise
        /// a 4000 ms timer is created and subscribed.
        /// </summary>
        protected void ResetBindTimer()
        {
            FSLogger.Info(nameof(this.ResetBindTimer));
            if (bindTimer != null)
            {
                bindTimer.Stop();
                bindTimer.Start();
            }
            else
            {
                bindTimer = new Timer(4000);
                bindTimer.Tick += OnBindTimer;
                bindTimer.Start();
                FSLogger.Info("bindTimer Start");
            }
        }

        /// <summary>
        /// Disposes the timer and clears the static field, so the next ResetBindTimer builds a new
        /// one.
        /// </summary>
        protected void StopBindTimer()
        {
            FSLogger.Info(nameof(this.StopBindTimer));
            if (bindTimer != null)
            {
                bindTimer.Stop();
                bindTimer.Tick -= OnBindTimer;
                bindTimer.Dispose();
                bindTimer = null;
                FSLogger.Info("bindTimer Stop");
            }
        }

        /// <summary>
        /// Returns false, so the timer does not repeat after one timeout. ResetBindTimer can start
        /// it again.
        /// </summary>
        protected bool OnBindTimer(object source, Timer.TickEventArgs e)
        {
            FSLogger.Info("OnBindTimeoutTimer");
            OnItemBindTimeOut();
            return false;
        }

        protected virtual void OnItemBindTimeOut()
        {
            FSLogger.Info(nameof(this.OnItemBindTimeOut));
        }
    }
}
