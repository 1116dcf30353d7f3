/*
 * A settings list page on MenuNListViewBase that tracks whether a view-model diff has finished
 * since it was last shown, and reacts to item clicks based on that. CreateViews builds the item
 * list and makes it the top focusable view. For the "setuptime" root it also registers for
 * minute-change callbacks, which OnDestroy removes under the same check. OnNotify sets a flag when
 * a diff finishes and OnHide clears it, so a click that comes before the diff first asks for the
 * clicked item to be updated.
 */
using System;
using Tizen.TV.App.Menu;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Component = Tizen.TV.FLUX.Component.Component;
using static Tizen.TV.FLUX.Component.Extension.NList;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;
using Tizen.NUI.BaseComponents;
using Tizen.NUI;
using static Tizen.TV.App.Menu.MenuServiceUtil;
using Window = Tizen.NUI.Window;
using Tizen.Multimedia;

namespace Tizen.TV.App.Menu
{
    internal class BridgeDepthView : MenuNListViewBase
    {
        /// <summary>
        /// Set true by OnNotify when a ViewModelDiffFinished event arrives and reset by OnHide.
        /// While it is false, a click first requests an update of the clicked item.
        /// </summary>
        private bool pageUpdatedAfterShow = false;
        public BridgeDepthView(SettingListViewModel vm) : base(vm)
        {

        }
        public override void OnHide()
        {
            base.OnHide();
            pageUpdatedAfterShow = false;
        }
        public override void CreateViews(Object parent)
        {
            FSLogger.InfoC("BridgeDepthView CreateViews Start");
            base.CreateViews(parent);
            SupportRIS = true;
            supportSubList = true;
            CreateMenuItemList();
            TopFocusableView = menuItemList;
            frameLayout.UpdateLayout();
            // Registration depends on the root menu ID. OnDestroy repeats the same check, so the
            // callback is removed only where it was added.
            if (viewModel.GetRoot().MenuID == "setuptime")
            {
                Singleton<TimeManager>.GetInstance().RegisterMinuteChangedCallBack(this);
            }
            FSLogger.InfoC("BridgeDepthView CreateViews End");
        }
        public override void OnUpdate()
        {
            FSLogger.InfoC("BridgeDepthView OnUpdate Start");
            base.OnUpdate();
            FSLogger.InfoC("BridgeDepthView OnUpdate End");
        }
        public override void OnDestroy()
        {
            FSLogger.InfoC("BridgeDepthView OnDestroy Start");
            base.OnDestroy();
            if (viewModel.GetRoot().MenuID == "setuptime")
            {
                Singleton<TimeManager>.GetInstance().UnRegisterMinuteChangedCallBack(this);
            }
            FSLogger.InfoC("BridgeDepthView OnDestroy End");
        }

        public override void OnNotify(PageViewModelEventArgs args)
        {
            base.OnNotify(args);
            if (args.Type == PageEventArgs.PageEventType.ViewModelDiffFinished)
            {
                pageUpdatedAfterShow = true;
            }
        }
        protected override void OnItemClickEvent(object sender, ItemClickEventArgs e)
        {
            // The request is sent before base handling, so updating the clicked entry comes ahead
            // of the click's normal processing. The entry is named by its own MenuID and the
            // root's MenuID.
            if (!pageUpdatedAfterShow)
            {
                FSLogger.InfoC("page update doesn't finished,update clicked item.");
                Singleton<ViewEventHandler>.GetInstance().
                    SendViewEvent(ViewEvent.UpdateItemInStackPage,
                    viewModel.GetTileViewModel(e.GroupIndex, e.ItemIndex).MenuID,
                    viewModel.GetRoot().MenuID);
            }
            base.OnItemClickEvent(sender, e);
            // The extra service command fires only for clicks in the first group of the
            // accessibility root, and only after base click handling has run.
            if (viewModel.GetRoot().MenuID == "accessibility" && e.GroupIndex == 0)
            {
                Singleton<MenuServiceUtil>.GetInstance().
                    InvokeService(MenuServiceCommand.AccessibilityFirstGroupItemClicked);
            }
        }

    }
}
