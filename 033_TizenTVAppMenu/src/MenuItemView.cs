/*
 * Shows the menu's vertical item list under a one-unit top divider and drives the first-render
 * handshake for the menu page. CreateViews builds the divider row and a list one unit shorter than
 * the view, then hooks a last-item-bound callback and a scroll-type callback on CurrentState.
 * During the first page launch each item bind restarts a bind timer. When the last item binds and
 * the recent list has already finished, the view waits for all resource tasks and then completes
 * initialization; the bind timeout offers the same completion if binding stalls. Focusing the
 * first item widens the clipping area, and unfocusing it restores it.
 */
namespace Tizen.TV.App.Menu
{
    using Tizen.NUI.BaseComponents;
    using Tizen.TV.FLUX;
    using Tizen.TV.FLUX.Component;
    using Tizen.TV.FLUX.Component.Extension;
    using static Tizen.TV.FLUX.Component.Extension.NList;
    using static Tizen.TV.FLUX.Component.Extension.NListBridge;
    using Tizen.TV.Service.CoBA.Common;

    internal class MenuItemView : ScrollViewNListVItemView
    {
        /// <summary>
        /// Number of leading items flagged for preloading when no suggestion is shown; see
        /// GetItemFlag.
        /// </summary>
        private static readonly int PRELOAD_NUM = 6;

        /// <summary>
        /// Smaller preload count used while SuggestionManager reports that a suggestion is shown.
        /// </summary>
        private static readonly int PRELOAD_NUM_WITH_SUGGESTION = 2;

        private Layout topDividerLayout;

        private Divider topDivider;

        public MenuItemView(SettingListViewModel vm)
            : base(vm)
        {
        }

        /// <summary>
        /// Tracks whether the widened clip area is applied, so repeated focus events don't run the
        /// layout again.
        /// </summary>
        private bool NListVClipAreaExpand = false;

        /// <summary>
        /// Last scroll type received from CurrentState; a repeated notification of the same type is
        /// ignored.
        /// </summary>
        private FirstPageScrollType savedScrollType;

        public override void CreateViews(object parent)
        {
            base.CreateViews(parent);
            parentLayout.LayoutParam.Align = Aligns.Bottom;

            // The divider gets its own full-width, one-unit-tall row, which is why the list below
            // is created with UIJson.Height - 1.
            topDividerLayout = new Layout(LayoutTypes.GridLayout);
            topDividerLayout.UnitSize = new UnitSize(UIJson.Width, 1);
            topDividerLayout.LayoutParam.Align = Aligns.Bottom;
            pageLayout.Add(topDividerLayout);
            topDivider = new Divider("I_DividerH_Top");
            // Two units narrower than its row; the main and sub theme colors both use the same
            // color chip.
            topDivider.UnitSize = new UnitSize(UIJson.Width - 2, 1);
            topDivider.ThemeColor["MainColor"].ColorChip = "CC_Basic110";
            topDivider.ThemeColor["SubColor"].ColorChip = "CC_Basic110";
            topDividerLayout.Add(topDivider);

            FSLogger.Info("menu create menuitem list view");
            // Wheel and touch scrolling are turned off for this list before it is created.
            WheelScrollEnabledFlag = false;
            TouchScrollEnabledFlag = false;
            CreateListView(new UnitSize(UIJson.Width, UIJson.Height - 1));

            // Runs when the last item is bound and is the normal trigger for completing the
            // first-render init.
            nlistV.AddLastItemBindRequestedCallback(OnLastItemBindedCallback);
            SetBridge(false);
            SetFocusScale(1.04f);
            SetUnitPadding(0, 0, 0, 0);
            // Default clip area; UpdateNListVClipAreaForLighting switches the third value between
            // 0 and 5 and back to this.
            SetClippingUnitArea(5, 5, 0, 0);
            nlistV.ItemDividerEnabled = false;
            nlistV.UpdateLayout();
            // Registered last, so scroll-type changes only arrive once the divider row exists;
            // OnDestroy clears it.
            CurrentState.FirstPageScrollTypeChanged = FirstPageScrollTypeChanged;
        }

        public override void OnDestroy()
        {
            // Cleared before the base teardown so CurrentState no longer calls into this view.
            CurrentState.FirstPageScrollTypeChanged = null;
            base.OnDestroy();
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
            FSLogger.Info($"update ListHeight to {UIJson.Height - 1}");
            if (nlistV != null)
            {
                // Recomputes the list size from the current UIJson dimensions, again keeping one
                // unit for the divider row.
                nlistV.UnitSize = new UnitSize(UIJson.Width, UIJson.Height - 1);
                nlistV.UpdateLayout();
            }
        }

        public override void InitViewFocus(bool firstTTS)
        {
            base.InitViewFocus(firstTTS);
            // Scrolls so the default focus item is in view once the base class has set focus.
            nlistV.ScrollTo(defaultFocusGroupIndex, defaultFocusItemIndex);
        }

        protected override void OnListEvent(object sender, ListEventArgs e)
        {
            base.OnListEvent(sender, e);
            // Only the item at group 0, index 0 changes the clip area: gaining focus widens it,
            // and finishing focus restores it.
            if (currentFocusGroupIndex == 0 && currentFocusItemIndex == 0)
            {
                if (e.EventType == ListEventType.ItemBecomeFocused)
                {
                    UpdateNListVClipAreaForLighting(true);
                }
                else if (e.EventType == ListEventType.ItemFocusFinished)
                {
                    UpdateNListVClipAreaForLighting(false);
                }
            }
        }

        public override string GetViewFirstVoiceGuideHeadStr()
        {
            string retFirstTTS = CommonUtil.GetSettingCategoriesStr();
            retFirstTTS += ", ";
            retFirstTTS += base.GetViewFirstVoiceGuideHeadStr();
            FSLogger.Info("first tts: " + retFirstTTS);
            return retFirstTTS;
        }

        private void OnLastItemBindedCallback(Component sender)
        {
            FSLogger.Info($"[MENU PERF] LastItemBindedCallback for MenuItemView sender: {sender as NListV}");
            FSLogger.Info($"[MENU PERF] RecentListComplete {StateMachine.UIStatus.RecentListComplete} MenuItemListComplete {StateMachine.UIStatus.MenuItemListComplete}");

            // Marks this list complete first; the recent list's flag then decides whether init can
            // finish now or nothing more happens here.
            StateMachine.UIStatus.MenuItemListComplete = true;
            if (StateMachine.UIStatus.RecentListComplete)
            {
                // Completion waits until all resource tasks report done, and StopBindTimer runs
                // before CompleteMenuInitTask to end the timeout path.
                FluxApplication.AddResourceTaskCompletedCallback((o) =>
                {
                    FSLogger.Info("[MENU PERF] ResourceTaskCompletedCallback for MenuItemView");

                    StopBindTimer();
                    CompleteMenuInitTask();
                }, 10000, FluxApplication.ResourceTaskType.AllTask);
            }
        }

        private void CompleteMenuInitTask()
        {
            // Does nothing outside the first page launch. In service or none mode, focus setup is
            // deferred by setting WaitForAppResume; otherwise FirstRender is cleared and the root
            // menu is asked to set its first-render focus.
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

        protected override ItemFlags GetItemFlag(int groupIndex, int itemIndex)
        {
            // Example: with a suggestion shown, preload_num is 2, so items 0 and 1 get Preload |
            // Pending and item 2 gets None; without one, items 0 to 5 are preloaded. The group
            // index is not considered.
            int preload_num = SuggestionManager.IfShow() ? PRELOAD_NUM_WITH_SUGGESTION : PRELOAD_NUM;
            if (itemIndex < preload_num)
            {
                FSLogger.Info($"preload flag {groupIndex} {itemIndex}!");
                return ItemFlags.Preload | ItemFlags.Pending;
            }
            else
            {
                FSLogger.Info($"none flag {groupIndex} {itemIndex}!");
                return ItemFlags.None;
            }
        }

        protected override bool BindItemCallBack(int groupIndex, int ItemIndex)
        {
            FSLogger.Info($"BindItemCallBack ({groupIndex.ToString()}, {ItemIndex.ToString()})");
            // Each bind during the first page launch restarts the bind timer, so the timeout only
            // fires once binding has gone quiet.
            if (StateMachine.UIStatus.FirstRenderForFirstPageLaunch)
            {
                ResetBindTimer();
            }

            return true;
        }

        protected override void OnItemBindTimeOut()
        {
            FSLogger.Info("OnItemBindTimeOut");
            // Fallback for when the last-item callback never runs; it is skipped outside the first
            // launch and while the app is pausing or terminating.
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

        private void UpdateNListVClipAreaForLighting(bool expand)
        {
            if (expand == true)
            {
                if (NListVClipAreaExpand == true)
                {
                    return;
                }

                NListVClipAreaExpand = true;
                SetClippingUnitArea(5, 5, 5, 0);
                nlistV.UpdateLayout();
            }
            else
            {
                if (NListVClipAreaExpand == false)
                {
                    return;
                }

                NListVClipAreaExpand = false;
                SetClippingUnitArea(5, 5, 0, 0);
                nlistV.UpdateLayout();
            }
        }

        private void FirstPageScrollTypeChanged(FirstPageScrollType type)
        {
            // Only ItemListOffset hides the divider row and any other type shows it, after which
            // the row is laid out again.
            if (type == savedScrollType)
            {
                return;
            }

            savedScrollType = type;
            FSLogger.InfoC("Update type to %s1", savedScrollType.ToString());

            if (savedScrollType == FirstPageScrollType.ItemListOffset)
            {
                topDividerLayout.Hide();
            }
            else
            {
                topDividerLayout.Show();
            }

            topDividerLayout.UpdateLayout();
        }
    }
}
