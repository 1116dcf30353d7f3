/*
 * Shows the menu's horizontal list of recent items and controls which of its items takes focus.
 * The constructor exposes a default-focus check through CurrentState, and CreateViews sets item 1
 * as the default focus before building the list. SetFocus lets the base class try first, then
 * picks the default item on the first default-focus request and the current item otherwise. OnHide
 * and InitViewFocus rearm that first-request state. During the first page launch, item binds
 * restart a bind timer whose timeout completes the menu's first-render init.
 */
namespace Tizen.TV.App.Menu
{
    using Tizen.NUI;
    using Tizen.TV.FLUX;
    using Tizen.TV.FLUX.Component;
    using Tizen.TV.FLUX.Component.Extension;
    using static Tizen.TV.FLUX.Component.Extension.NList;
    using static Tizen.TV.FLUX.Component.Extension.NListBridge;
    using Tizen.TV.Service.CoBA.Common;

    internal class RecentView : ScrollViewNListHItemView
    {
        /// <summary>
        /// True until the first default-focus request after a reset; OnHide and InitViewFocus set
        /// it back to true.
        /// </summary>
        private bool initFocusState = true;

        public RecentView(SettingListViewModel vm)
            : base(vm)
        {
            // Lets other code ask whether this list's focus still sits on its default item.
            CurrentState.IsRecentViewDefaultFocusState = IsRecentViewDefaultFocusState;
        }

        public override void CreateViews(object parent)
        {
            base.CreateViews(parent);
            // Set after base.CreateViews, making the second item, not the first, the default
            // focus.
            defaultFocusItemIndex = 1;
            FSLogger.Info("menu create recent list view");
            CreateListView(new UnitSize(UIJson.Width, UIJson.Height));
            SetFocusScale(1.10f);
            SetUnitPadding(0, 0, 0, 0);
            // Clips with 1, 1, 2, 2 units, unlike the menu item list's 5, 5, 0, 0.
            SetClippingUnitArea(1, 1, 2, 2);
            SetBridge(false);
            nListH.ScrollShadowEnabled = true;
            nListH.UpdateLayout();
        }

        public override bool SetFocus(bool defaultFocus, NSTile curr, bool selectFocusItem)
        {
            FSLogger.InfoC("RecentView SetFocus Start!");

            // The base class is always asked with defaultFocus false; if it reports success,
            // nothing below runs.
            if (base.SetFocus(false, curr, selectFocusItem) == true)
            {
                return true;
            }

            if (defaultFocus == true)
            {
                // Example: after a reset, the first default-focus call goes to item 1 and clears
                // the flag; a later call reuses the current indices, so focus the user moved is
                // kept.
                if (initFocusState == true)
                {
                    initFocusState = false;

                    FSLogger.InfoC("%d1 %d2", defaultFocusGroupIndex, defaultFocusItemIndex);
                    nListH.SetFocusTo(defaultFocusGroupIndex, defaultFocusItemIndex);
                }
                else
                {
                    FSLogger.InfoC("%d1 %d2", currentFocusGroupIndex, currentFocusItemIndex);
                    nListH.SetFocusTo(currentFocusGroupIndex, currentFocusItemIndex);
                }

                // The result is only logged, and the method returns true either way.
                bool setResult = FocusManager.Instance.SetCurrentFocusView(nListH);
                FSLogger.Info($"set focus {setResult}");

                return true;
            }

            FSLogger.InfoC("%d1 %d2", currentFocusGroupIndex, currentFocusItemIndex);
            nListH.SetFocusTo(currentFocusGroupIndex, currentFocusItemIndex);

            bool setResult2 = FocusManager.Instance.SetCurrentFocusView(nListH);
            FSLogger.Info($"set focus {setResult2}");

            return true;
        }

        public override void OnHide()
        {
            base.OnHide();
            // Hiding resets the list position and rearms the default-focus request for the next
            // show.
            nListH.InitListPosition();
            initFocusState = true;
        }

        public override void InitViewFocus(bool firstTTS)
        {
            FSLogger.InfoC("Init Recent View Focus");
            base.InitViewFocus(firstTTS);
            initFocusState = true;

            FSLogger.InfoC($"currentFocus ({currentFocusGroupIndex.ToString()}, {currentFocusItemIndex.ToString()}) defaultFocus ({defaultFocusGroupIndex.ToString()}, {defaultFocusItemIndex.ToString()})");
            // Moves focus only when the current indices differ from the defaults, which avoids a
            // redundant SetFocusTo.
            if (currentFocusGroupIndex != defaultFocusGroupIndex || currentFocusItemIndex != defaultFocusItemIndex)
            {
                nListH.SetFocusTo(defaultFocusGroupIndex, defaultFocusItemIndex);
            }
        }

        protected override ItemFlags GetItemFlag(int groupIndex, int itemIndex)
        {
            // Every recent item is preloaded and pending, whatever its index.
            return ItemFlags.Preload | ItemFlags.Pending;
        }

        private void OnLastItemBindedCallback(Component sender)
        {
            FSLogger.Info($"[MENU PERF] LastItemBindedCallback for RecentView sender: {sender as NList}");
            FSLogger.Info($"[MENU PERF] RecentListComplete {StateMachine.UIStatus.RecentListComplete} MenuItemListComplete {StateMachine.UIStatus.MenuItemListComplete}");

            StateMachine.UIStatus.RecentListComplete = true;
            if (StateMachine.UIStatus.MenuItemListComplete)
            {
                FluxApplication.AddResourceTaskCompletedCallback((o) =>
                {
                    FSLogger.Info("[MENU PERF] ResourceTaskCompletedCallback for RecentView");
                    StopBindTimer();
                    CompleteMenuInitTask();
                }, 10000, FluxApplication.ResourceTaskType.AllTask);
            }
        }
        
        private void CompleteMenuInitTask()
        {
            // Follows the same rule as the menu item list: it acts only during the first page
            // launch, defers through WaitForAppResume in service or none mode, and otherwise
            // clears FirstRender and requests first-render focus for the root menu.
            if (StateMachine.UIStatus.FirstRenderForFirstPageLaunch)
            {
                if (CurrentState.CurrentMode == AppStatus.ContextManager_Service || CurrentState.CurrentMode == AppStatus.ContextManager_None)
                {
                    FSLogger.Info("[MENU PERF] wait for app resume");
                    StateMachine.UIStatus.WaitForAppResume = true;
                }
                else
                {
                    FSLogger.Info("[MENU PERF] menu start load and update for first render");
                    StateMachine.UIStatus.FirstRender = false;
                    Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.SetFocusForFirstPageFirstRender, CommonData.RootMenuID);
                }
            }
        }

        private bool IsRecentViewDefaultFocusState()
        {
            // Both indices must match. For example, current (0, 1) against default (0, 1) gives
            // true, while current (0, 0) gives false.
            if (currentFocusGroupIndex == defaultFocusGroupIndex && currentFocusItemIndex == defaultFocusItemIndex)
            {
                return true;
            }

            return false;
        }

        protected override bool BindItemCallBack(int groupIndex, int ItemIndex)
        {
            FSLogger.Info($"BindItemCallBack ({groupIndex.ToString()}, {ItemIndex.ToString()})");
            // Restarts the bind timer on each bind during the first page launch; the return value
            // is always true.
            if (StateMachine.UIStatus.FirstRenderForFirstPageLaunch)
            {
                ResetBindTimer();
            }

            return true;
        }

        protected override void OnItemBindTimeOut()
        {
            FSLogger.Info("OnItemBindTimeOut");
            // Completes init as a fallback once binds stop, except outside the first launch or
            // while the app is pausing or terminating.
            if (StateMachine.UIStatus.FirstRenderForFirstPageLaunch == false)
            {
                return;
            }

            if (CurrentState.CurrentMode == AppStatus.ContextManager_Pause || CurrentState.CurrentMode == AppStatus.ContextManager_Terminate)
            {
                return;
            }

            FSLogger.Info("menu complete init task for bind cb not called case");
            CompleteMenuInitTask();
        }
    }
}
