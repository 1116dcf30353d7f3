/*
 * Presents suggestion tiles from a settings view model in a looping banner that scrolls by itself.
 * Start registers the view as an observer. CreateViews builds the page layout and banner and
 * copies the model's groups into the banner bridge; if there is no data yet, it asks for a loading
 * indicator. OnNotify then forwards item inserts, updates and removals to the bridge. When a data
 * diff finishes, it re-enables looping and scrolling and, if loading was shown, rebuilds the
 * bridge from the model and hides the indicator. OnShow and OnHide toggle the page flag and auto
 * scroll, and whenever the window and page are both visible the suggestion manager records an
 * appearance time.
 */
using System.Collections.Generic;
using System.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX.Component.Extension;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.App.Menu
{
    /// <summary>
    /// SuggestionView
    /// </summary>
    internal class SuggestionView : SettingPageViewBase
    {
        /// <summary>
        /// Taken from the first CreateViews argument only; later calls keep that first parent.
        /// </summary>
        private Layout parentLayout;
        private Layout pageLayout;
        /// <summary>
        /// Source of the page size. It is refreshed by OnUpdate, but the layouts keep the size read
        /// in CreateViews.
        /// </summary>
        private PageUIJsonBase UIJson;
        private NBasicBanner suggestBanner;
        private NlistVBridge bannerBridge;
        /// <summary>
        /// True between OnShow and OnHide. It decides whether auto scroll resumes after a diff and,
        /// together with window visibility, whether an appearance time is recorded.
        /// </summary>
        private bool isPageShowFlag = false;
        /// <summary>
        /// Set when loading was requested because creation found no data. The next diff-finished
        /// notice then rebuilds the bridge and clears the flag.
        /// </summary>
        private bool showLoadingFlag;

        /// <summary>
        /// The constructor of SuggestionView
        /// </summary>
        /// <param name="vm">Setting List View Model</param>
        public SuggestionView(SettingListViewModel vm) : base(vm)
        {
        }

        /// <summary>
        /// Start
        /// </summary>
        public override void Start()
        {
            viewModel.AddObserver(this);
        }

        /// <summary>
        /// Stop
        /// </summary>
        /// <param name="keepVM">if it keeps the ViewModel</param>
        public override void Stop(bool keepVM)
        {
            if (keepVM == false)
            {
                viewModel.RemoveObserver(this);
            }
        }

        /// <summary>
        /// CreateViews for SuggestionView
        /// </summary>
        /// <param name="parent">parent Layout</param>
        public override void CreateViews(object parent)
        {
            // Must run before OnShow, OnHide, SetFocus, OnNotify and OnDestroy, which all use the
            // layout, banner or bridge created here.
            FSLogger.InfoC("ScroolItemView View CreateViews Start!");

            UIJson = viewModel.GetUIJson();
            if (parentLayout == null)
            {
                parentLayout = parent as Layout;
            }
            pageLayout = new Layout(LayoutTypes.Linear)
            {
                Focusable = true,
                Name = "PageView",
                UnitSize = new UnitSize(UIJson.Width, UIJson.Height),
                BackgroundColor = Color.Transparent,
            };
            pageLayout.LayoutParam.ItemGap = 0;
            pageLayout.LayoutParam.Align = Aligns.Left;
            parentLayout.Add(pageLayout);

            // The banner height is the page height minus 2 units, the same amount that is added as
            // bottom padding on its root layout below.
            suggestBanner = new NBasicBanner("P_NBasicBanner_01")
            {
                Name = "Suggest Banner",
                Focusable = true,
                EnableLoop = true,
                ADText = string.Empty,
                RoundCornerEnabled = true,
                DefaultFocusMotionEnabled = true,
                DefaultSelectMotionEnabled = true,
                UnitSize = new UnitSize(57, UIJson.Height - 2),
                ColumnUnitGap = 3,
                ItemFocusScaleValue = 1.04f,
            };

            Layout bannerRootLayout = suggestBanner.GetElement("RootLayout") as Layout;
            if (bannerRootLayout != null)
            {
                bannerRootLayout.LayoutParam.Padding.Bottom = 2;
            }

            // Lets the banner draw a fixed 2 units beyond its bounds on each side.
            suggestBanner.ExpandingClippingArea = new ClippingArea()
            {
                ExpandingType = "Fixed",
                ClippingUnitArea = new Extents(2, 2, 2, 2)
            };

            suggestBanner.KeyEvent += OnSuggestBannerKeyEvent;

            // Keeps the banner itself at scale 1 when it is focused; the 1.04 enlargement set
            // above applies only to the focused item.
            suggestBanner.UpdateStateProperty(StateUtility.Focused, "Scale", new Vector3(1.0f, 1.0f, 1.0f));

            // Each read-only group is copied with ToList, so the bridge holds its own lists and
            // later model changes reach it only through the NotifyBridge methods.
            List<List<NSTileViewModel>> datas = new List<List<NSTileViewModel>>();
            foreach (IReadOnlyList<NSTileViewModel> data in viewModel.GetDataList())
            {
                datas.Add(data.ToList());
            }
            bannerBridge = new NlistVBridge(datas);
            bannerBridge.ListInfo.UseLocalRecycler = false;
            bannerBridge.ListInfo.PushBackEnabled = true;

            // Having no groups, or an empty first group, counts as no data yet. The loading
            // indicator is requested, and the flag makes the next ViewModelDiffFinished reset the
            // bridge with the full data.
            if (viewModel.GetDataList().Count == 0 || viewModel.GetDataList()[0].Count == 0)
            {
                RequestShowLoading();
            }

            suggestBanner.SetBridge(bannerBridge);
            pageLayout.Add(suggestBanner);
            suggestBanner.UpdateLayout();
            pageLayout.UpdateLayout();
        }

        /// <summary>
        /// Forwards key-down events to the focused item when it is loaded as a ComponentWrapper and
        /// returns that item's result. Key-up events and items that are not loaded return false,
        /// leaving the event unhandled here.
        /// </summary>
        private bool OnSuggestBannerKeyEvent(object source, View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                suggestBanner.GetFocusedItemIndex(out int groupIndex, out int itemIndex);
                ComponentWrapper itemView = suggestBanner.GetLoadedItemView(groupIndex, itemIndex) as ComponentWrapper;
                if (itemView != null)
                {
                    return itemView.OnKey(e.Key);
                }
            }

            return false;
        }

        /// <summary>
        /// OnUpdate
        /// </summary>
        public override void OnUpdate()
        {
            // Only the cached UI json is refreshed; the existing layouts are not resized.
            UIJson = viewModel.GetUIJson();
            FSLogger.Info("OnUpdate");

            if (GetSuggestionVisible())
            {
                Singleton.Resolve<SuggestionManager>().SetAppearanceTime();
            }
        }

        /// <summary>
        /// called when view is destroyed.
        /// </summary>
        public override void OnDestroy()
        {
            FSLogger.InfoC("OnDestroy %s1", viewModel.GetRoot().MenuID);
            viewModel.RemoveObserver(this);

            // The observer was removed first, so no notice reaches the banner while it is being
            // disposed; its key handler is detached before disposal.
            suggestBanner.KeyEvent -= OnSuggestBannerKeyEvent;
            EraseUtil.DisposeAndEraseComponent<NBasicBanner>(ref suggestBanner);
            EraseUtil.DisposeAndEraseLayout<Layout>(ref pageLayout);

            base.OnDestroy();
        }

        /// <summary>
        /// OnShow
        /// </summary>
        /// <param name="withAni">withAni</param>
        public override void OnShow(bool withAni)
        {
            FSLogger.InfoC("View OnShow! [%s1]", viewModel.GetRoot().MenuID);
            pageLayout.Show();
            isPageShowFlag = true;
            suggestBanner.EnableAutoScroll = true;
            // Each show restarts the banner at group 0, item 0 with auto scroll on.
            suggestBanner.ScrollTo(0, 0);
            suggestBanner.UpdateLayout();
            pageLayout.UpdateLayout();

            if (GetSuggestionVisible())
            {
                Singleton.Resolve<SuggestionManager>().SetAppearanceTime();
            }
        }

        /// called when view is hide
        public override void OnHide()
        {
            FSLogger.InfoC("View OnHide! [%s1]", viewModel.GetRoot().MenuID);
            pageLayout.Hide();
            isPageShowFlag = false;
            suggestBanner.EnableAutoScroll = false;
            base.OnHide();
        }

        /// Set the current focus on suggestion page
        /// <param name="defaultFocus">whether set to the default focus item</param>
        /// <param name="curr">the current focused tile</param>
        /// <param name="selectFocusItem">whether sets the focus on item</param>
        /// <returns>whether did set focus or not</returns>
        public override bool SetFocus(bool defaultFocus, NSTile curr, bool selectFocusItem)
        {
            // When a current tile is passed, focus stays where it is and false tells the caller
            // nothing was set; otherwise the banner takes focus.
            if (curr != null)
            {
                return false;
            }

            FocusManager.Instance.SetCurrentFocusView(suggestBanner);

            return true;
        }

        /// <summary>
        /// OnNotify function for suggestionView
        /// </summary>
        /// <param name="args">args</param>
        public override void OnNotify(PageViewModelEventArgs args)
        {
            FSLogger.InfoC("Type: %s1, PageMenuID: %s2, UpdateMenuID: %s3, GroupIndex: %d1, ItemIndex: %d2",
                args?.GroupIndex ?? -1, args?.ItemIndex ?? -1,
                FSLogger.GetEnumName(args?.Type), viewModel.GetRoot().MenuID, args?.Parent?.MenuID);

            // Null args make the switch take the default branch, so nothing happens.
            switch (args?.Type)
            {
                case PageEventArgs.PageEventType.ViewModelUpdateItem:
                    // Insert and update read the item from the view model at the given indexes, so
                    // it must already be there; removal passes only the indexes.
                    NotifyBridgeUpdateItem(args.GroupIndex, args.ItemIndex);
                    break;
                case PageEventArgs.PageEventType.ViewModelInsertItem:
                    NotifyBridgeInsertItem(args.GroupIndex, args.ItemIndex);
                    break;
                case PageEventArgs.PageEventType.ViewModelRemoveItem:
                    NotifyBridgeRemoveItem(args.GroupIndex, args.ItemIndex);
                    break;
                case PageEventArgs.PageEventType.ViewModelDiffFinished:
                    // Auto scroll resumes only while the page is shown. If loading was requested,
                    // the whole model is copied into the bridge again before the indicator is
                    // hidden.
                    suggestBanner.EnableLoop = true;
                    if (isPageShowFlag)
                    {
                        suggestBanner.EnableAutoScroll = true;
                    }
                    if (showLoadingFlag)
                    {
                        NotifyBridgeDataReset();
                        RequestHideLoading();
                    }

                    if (GetSuggestionVisible())
                    {
                        Singleton.Resolve<SuggestionManager>().SetAppearanceTime();
                    }
                    break;
                case PageEventArgs.PageEventType.ViewModelUIJsonChange:
                    OnUpdate();
                    break;
                default:
                    break;
            }
        }

        protected virtual void NotifyBridgeInsertItem(int groupIndex, int itemIndex)
        {
            bannerBridge.InsertItem(groupIndex, itemIndex, viewModel.GetDataList()[groupIndex][itemIndex]);
        }

        protected virtual void NotifyBridgeUpdateItem(int groupIndex, int itemIndex)
        {
            bannerBridge.UpdateItem(groupIndex, itemIndex, viewModel.GetDataList()[groupIndex][itemIndex], true);
        }

        protected virtual void NotifyBridgeRemoveItem(int groupIndex, int itemIndex)
        {
            bannerBridge.RemoveItem(groupIndex, itemIndex);
        }

        protected virtual void NotifyBridgeDataReset()
        {
            // Replaces all bridge data with fresh copies of the view model's groups, as
            // CreateViews does.
            List<List<NSTileViewModel>> datas = new List<List<NSTileViewModel>>();
            foreach (IReadOnlyList<NSTileViewModel> data in viewModel.GetDataList())
            {
                datas.Add(data.ToList());
            }
            bannerBridge.Reset(datas, false);
        }

        protected virtual void RequestShowLoading()
        {
            // The flag pairs this request with the RequestHideLoading call made in the next
            // ViewModelDiffFinished.
            showLoadingFlag = true;
            Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ShowLoading, -1, false);
        }

        protected virtual void RequestHideLoading()
        {
            showLoadingFlag = false;
            Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.HideLoading, false);
        }

        private bool GetSuggestionVisible()
        {
            FSLogger.Info($"isPageShowFlag {isPageShowFlag}");
            // True only when the window is visible and the page is shown. It gates
            // SetAppearanceTime in OnUpdate, OnShow and the diff-finished case.
            return CurrentState.GetWindowVisible() && isPageShowFlag;
        }
    }
}
