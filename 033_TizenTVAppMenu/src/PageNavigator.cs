using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.App.Menu
{
    /// <summary>
    /// The listener of the view events: it owns the full-screen view (FullView) and the popup manager and turns each
    /// ViewEvent sent through ViewEventHandler into the matching call on them (pages, popups, loading, RIS, tools,
    /// shortcuts, voice guide). Registered in Program.OnCreate; Start builds the views once, InitializeMenuView
    /// prepares the home page.
    /// </summary>
    internal class PageNavigator : SingletonObj, IViewListener
    {
        private FullView fullView;
        private PopupManager popupManager;
        private bool started;
        private global::Tizen.NUI.Timer autoHideTimer;
        private bool autoHideEnabled = true;
        private Tizen.TV.FLUX.Component.Layout menuTouchLayout;

        /// <summary>The key names each grab type takes from the window while grabbed.</summary>
        private static readonly Dictionary<GrabKeyTypes, string[]> GrabKeyNames = new Dictionary<GrabKeyTypes, string[]>()
        {
            { GrabKeyTypes.Normal, new[] { "XF86Back", "XF86Exit", "XF86Home" } },
            { GrabKeyTypes.Number, new[] { "0", "1", "2", "3", "4", "5", "6", "7", "8", "9" } },
            { GrabKeyTypes.Info, new[] { "XF86Info" } },
            { GrabKeyTypes.All, new[] { "XF86Back", "XF86Exit", "XF86Home", "XF86Info", "0", "1", "2", "3", "4", "5", "6", "7", "8", "9" } },
            { GrabKeyTypes.Accessibility, new[] { "XF86Accessibility" } },
            { GrabKeyTypes.BrightnessKey, new[] { "XF86BrightnessUp", "XF86BrightnessDown" } },
        };

        /// <summary>Builds the window views and listens to the view events; a second call does nothing.</summary>
        public void Start()
        {
            if (started)
            {
                return;
            }
            started = true;
            fullView = new FullView();
            popupManager = new PopupManager();
            CurrentState.SetAutoHideTime = SetAutoHideTime;
            CurrentState.SetAutoHideEnable = SetAutoHideEnable;
            CurrentState.GrabKey = type => GrabKeys(type, true);
            CurrentState.UnGrabKey = type => GrabKeys(type, false);
            CurrentState.GrabSingleKey = key => Tizen.TV.NUI.TVWindow.GrabKey(global::Tizen.NUI.Window.Default, key, Tizen.TV.NUI.TVKeyGrabModes.Exclusive);
            CurrentState.UnGrabSingleKey = key => Tizen.TV.NUI.TVWindow.UnGrabKey(global::Tizen.NUI.Window.Default, key, Tizen.TV.NUI.TVKeyGrabModes.Exclusive);
            CurrentState.SetMenuTouchDummyLayout = layout => menuTouchLayout = layout;
            fullView.CreateWindowViews();
            Singleton<ViewEventHandler>.GetInstance().RegisterEvent(this);
            // A page whose data the lazy task has synced from the settings engine is refreshed in the stack.
            LazyDataCommandTask.menuDataListUpdated = (menuID, commandType) => fullView.UpdatePageInStack(menuID);
        }

        /// <summary>
        /// (Re)starts the auto-hide countdown: when it runs out with auto-hide on and the window shown, the menu
        /// window hides (as by the menu itself). 0 or less stops the countdown.
        /// </summary>
        private void SetAutoHideTime(int milliseconds)
        {
            autoHideTimer?.Stop();
            if (milliseconds <= 0)
            {
                return;
            }
            if (autoHideTimer == null)
            {
                autoHideTimer = new global::Tizen.NUI.Timer((uint)milliseconds);
                autoHideTimer.Tick += (sender, e) =>
                {
                    if (autoHideEnabled && (CurrentState.GetWindowVisible?.Invoke() ?? false))
                    {
                        FSLogger.InfoC("auto hide");
                        CurrentState.SetWindowVisible?.Invoke(false, true);
                    }
                    return false;
                };
            }
            autoHideTimer.Interval = (uint)milliseconds;
            autoHideTimer.Start();
        }

        private void SetAutoHideEnable(bool enable)
        {
            autoHideEnabled = enable;
        }

        private static void GrabKeys(GrabKeyTypes type, bool grab)
        {
            foreach (string key in GrabKeyNames[type])
            {
                if (grab)
                {
                    Tizen.TV.NUI.TVWindow.GrabKey(global::Tizen.NUI.Window.Default, key, Tizen.TV.NUI.TVKeyGrabModes.Exclusive);
                }
                else
                {
                    Tizen.TV.NUI.TVWindow.UnGrabKey(global::Tizen.NUI.Window.Default, key, Tizen.TV.NUI.TVKeyGrabModes.Exclusive);
                }
            }
        }

        public override void Stop()
        {
            if (!started)
            {
                return;
            }
            Singleton<ViewEventHandler>.GetInstance().UnregisterEvent(this);
            popupManager?.Stop();
            autoHideTimer?.Stop();
            fullView?.Destroy();
            started = false;
        }

        /// <summary>Builds the menu views (page stack, RIS, dim) over the window views.</summary>
        public void InitializeMenuView()
        {
            Start();
            fullView.CreateMenuViews();
            fullView.InitPageAnimation();
        }

        public void Show()
        {
            fullView?.Show();
        }

        public void Hide()
        {
            fullView?.Hide();
        }

        public void Resume()
        {
            fullView?.OnResume();
        }

        public void Pause()
        {
            fullView?.OnPause();
        }

        public void TryCloseAllPopup()
        {
            popupManager?.CloseAllPopup();
        }

        public bool OnViewEvent(ViewEvent e, ViewEventArgs param)
        {
            if (fullView == null)
            {
                return false;
            }
            object[] p = param?.Params ?? new object[0];
            FSLogger.InfoC("OnViewEvent %s1", e.ToString());
            switch (e)
            {
                case ViewEvent.ShowLoading:
                    fullView.ShowLoading(Arg(p, 0, -1), Arg(p, 1, true));
                    break;
                case ViewEvent.HideLoading:
                    fullView.HideLoading(Arg(p, 0, true));
                    break;
                case ViewEvent.ShowFullView:
                    fullView.ShowFullView();
                    break;
                case ViewEvent.HideFullView:
                    fullView.HideFullView();
                    break;
                case ViewEvent.ShowPage:
                    fullView.ShowPage(Arg<string>(p, 0, CommonData.RootMenuID), Arg<string>(p, 1, null), false);
                    break;
                case ViewEvent.ShowPageAndSelected:
                    fullView.ShowPage(Arg<string>(p, 0, CommonData.RootMenuID), null, true);
                    break;
                case ViewEvent.HidePage:
                    fullView.HidePage(Arg(p, 0, true));
                    break;
                case ViewEvent.SwitchPage:
                    {
                        string menuID = Arg<string>(p, 0, null);
                        NSTile tile = Singleton<DataManager>.GetInstance().GetTile(menuID);
                        if (tile != null && tile.UIData?.strSelectStyle == "window.calibration")
                        {
                            fullView.ShowCalibrationPage(menuID, tile);
                        }
                        else
                        {
                            fullView.SwitchPage(menuID, Arg<NSTile>(p, 1, null));
                        }
                    }
                    break;
                case ViewEvent.SwitchToParentPage:
                    fullView.SwitchToParentPage(Arg(p, 0, true), Arg(p, 1, true));
                    break;
                case ViewEvent.ShowCurrentPage:
                    fullView.ShowCurrentPage();
                    break;
                case ViewEvent.InitHomePageFocus:
                    fullView.InitHomePageFocus();
                    break;
                case ViewEvent.FocusToPage:
                    fullView.FocusToPage(Arg(p, 0, false));
                    break;
                case ViewEvent.FocusToCurrentShowPage:
                    fullView.FocusToCurrentShowPage();
                    break;
                case ViewEvent.PreloadMenuHome:
                    fullView.PreloadMenuHome();
                    break;
                case ViewEvent.FocusToToolsMenu:
                    ToolsMenuView.Instance.FocusToToolsMenu();
                    break;
                case ViewEvent.ItemSelected:
                case ViewEvent.ShowUG:
                    OnItemSelected(p);
                    break;
                case ViewEvent.UpdateUGWidth:
                    fullView.UpdateUGWidth(Arg<string>(p, 0, string.Empty));
                    break;
                case ViewEvent.WindowResized:
                    fullView.ResizeScreenView();
                    break;
                case ViewEvent.CreateRIS:
                    fullView.CreateRIS(Arg<RISData>(p, 0, null), Arg<string>(p, 1, null));
                    break;
                case ViewEvent.UpdateRIS:
                    fullView.UpdateRIS(Arg<RISData>(p, 0, null), Arg<string>(p, 1, null));
                    break;
                case ViewEvent.UpdateRISPreview:
                    fullView.UpdateRISPreview(Arg<object>(p, 0, null)?.ToString(), Arg<object>(p, 1, null)?.ToString());
                    break;
                case ViewEvent.SwitchRIS:
                    fullView.SwitchRIS(Arg(p, 0, default(RISAnimationDirection)));
                    break;
                case ViewEvent.ShowMovingPositioner:
                    fullView.ShowMovingPositioner();
                    break;
                case ViewEvent.ShowRis:
                    fullView.ShowIS();
                    break;
                case ViewEvent.HideRis:
                    fullView.HideRIS(Arg(p, 0, true));
                    break;
                case ViewEvent.ShowDebugInfo:
                    FSLogger.InfoC("debug info: %s1", Arg<object>(p, 0, string.Empty)?.ToString());
                    break;
                case ViewEvent.UpdatePageUIJsonInStack:
                    fullView.UpdatePageUIJsonInStack(Arg<string>(p, 0, null));
                    break;
                case ViewEvent.SetDimView:
                    fullView.UpdatePageDim(true);
                    break;
                case ViewEvent.CancelDimView:
                    fullView.UpdatePageDim(false);
                    break;
                case ViewEvent.UpdatePageInStack:
                    fullView.UpdatePageInStack(Arg<string>(p, 0, null));
                    break;
                case ViewEvent.UpdateItemInStackPage:
                    fullView.UpdateItemInStackPage(Arg<string>(p, 0, null), Arg<string>(p, 1, null));
                    break;
                case ViewEvent.UpdateAllItem:
                    fullView.UpdateAllItemInPage(Arg<string>(p, 0, CurrentState.CurrentPageMenuID));
                    break;
                case ViewEvent.UpdateChildrenPage:
                    fullView.UpdateChildrenPage(Arg<string>(p, 0, null));
                    break;
                case ViewEvent.UpdateAllPagesInStack:
                    fullView.UpdateAllInStack();
                    break;
                case ViewEvent.UpdateSuggestions:
                case ViewEvent.UpdateFirstPageHeight:
                    fullView.UpdateMenuItemPageHeight();
                    fullView.UpdatePageInStack(CommonData.RootMenuID);
                    break;
                case ViewEvent.PrepareSearchResultPage:
                    // The typed keyword is searched in the background; its result comes back as
                    // UpdateSearchResultPage / UpdateSearchNoResultPage.
                    Singleton.Resolve<SearchManager>().StartSearchTask(Arg<string>(p, 0, string.Empty));
                    break;
                case ViewEvent.UpdateEnableForSearchResultPage:
                    Singleton.Resolve<SearchManager>().UpdateEnableForSearchResult();
                    break;
                case ViewEvent.ShowSearchResult:
                case ViewEvent.ShowEmptySearchResult:
                case ViewEvent.UpdateSearchResultPage:
                case ViewEvent.UpdateSearchNoResultPage:
                    fullView.UpdatePageInStack("searchpage");
                    break;
                case ViewEvent.ClearSearchResult:
                    // The controller has cleared the field (and set the page's view); the published result goes.
                    Singleton.Resolve<SearchManager>().Clear();
                    break;
                case ViewEvent.ShowPopup:
                    {
                        PopupAttributes attributes = Arg<PopupAttributes>(p, 0, null);
                        if (attributes != null)
                        {
                            popupManager.ShowPopup(attributes, fullView.GetPopupLayout());
                        }
                    }
                    break;
                case ViewEvent.ClosePopup:
                    popupManager.ClosePopup(Arg(p, 0, true));
                    break;
                case ViewEvent.CloseMessageBox:
                    popupManager.CloseMessageBox();
                    break;
                case ViewEvent.CloseAllPopup:
                    popupManager.CloseAllPopup();
                    break;
                case ViewEvent.ShowToolsSublist:
                    ToolsMenuView.Instance.CreateListOption(Arg(p, 0, 0), Arg(p, 1, 0), Arg<Tizen.TV.FLUX.Component.Component>(p, 2, null));
                    break;
                case ViewEvent.ShowToolsMenu:
                    fullView.ShowToolsMenu(Arg<string>(p, 0, string.Empty), Arg(p, 1, false));
                    break;
                case ViewEvent.ReadVoiceGuide:
                    {
                        string text = Arg<object>(p, 0, null)?.ToString();
                        if (!string.IsNullOrEmpty(text))
                        {
                            TTSWrapper.Instance.Play(text);
                        }
                    }
                    break;
                case ViewEvent.ShowErpPop:
                    ShowErpPopup(Arg<string>(p, 0, null), Arg<ButtonSelectHandler>(p, 1, null), Arg<ButtonSelectHandler>(p, 2, null));
                    break;
                case ViewEvent.SetFocusForFirstPageFirstRender:
                case ViewEvent.CompleteLogicForFirstPageFirstRender:
                    fullView.FocusToFirstPageForFirstRender();
                    // The first render is done: the deferred start-up step runs now (full menu data load,
                    // SSO, vconf and API callbacks, suggestions; only the root's default items are in the cache until then).
                    (global::Tizen.Applications.Application.Current as Program)?.CompleteMenuInitTask();
                    break;
                case ViewEvent.SetFocusForFirstPageLaunch:
                case ViewEvent.SetFocusForFirstPageFirstShow:
                    fullView.FocusToFirstPageForFirstRender();
                    break;
                case ViewEvent.SetFocusZoom:
                    fullView.UpdateViewScale();
                    break;
                case ViewEvent.ShowAccessibilityPopup:
                    Singleton<ShortcutController>.GetInstance().Start(fullView.GetPopupLayout());
                    Singleton<ShortcutController>.GetInstance().Resume(Arg<string>(p, 0, null), true);
                    break;
                case ViewEvent.ShowAccountPopup:
                    OnItemSelected(new object[] { TileSelectStyle.AccountPopup, "account" });
                    break;
                case ViewEvent.SetMenuDimEnable:
                    fullView.SetMenuDimEnable(Arg(p, 0, false), Arg(p, 1, false));
                    break;
                case ViewEvent.AvatarSay:
                    AvatarUtil.Say(Arg<string>(p, 0, null));
                    break;
                case ViewEvent.ActiveAvatar:
                    AvatarUtil.ActiveAvatar();
                    break;
                case ViewEvent.DisActiveAvatar:
                    AvatarUtil.DisActiveAvatar();
                    break;
                case ViewEvent.BNRAccessabilityResult:
                    FSLogger.InfoC("accessibility result: %s1", Arg<string>(p, 0, string.Empty));
                    break;
                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// A selected item that is not a plain page: a gadget opens in the UG panel, an application is launched
        /// (the menu hides first), anything else shows the item's page.
        /// </summary>
        private void OnItemSelected(object[] p)
        {
            string menuID = Arg<string>(p, 1, null);
            string style = Arg<object>(p, 0, null)?.ToString();
            FSLogger.InfoC("ItemSelected [%s1] [%s2]", style, menuID);
            if (string.IsNullOrEmpty(menuID))
            {
                return;
            }
            if (style == TileSelectStyle.Ug.ToString() || style == "ui-gadget")
            {
                CurrentState.CurrentPageMenuID = menuID;
                fullView.PrepareUGView();
            }
            else if (style == TileSelectStyle.Application.ToString() || style == "application")
            {
                Dictionary<string, string> args = Singleton<DataProvider>.GetInstance().GetItemSettingsUIArgsList(menuID);
                string appID = args != null && args.TryGetValue("after-typename", out string name) ? name : menuID;
                fullView.HideFullView();
                DeepLinkUtil.LaunchApp(appID, args, null);
            }
            else
            {
                fullView.SwitchPage(menuID, null);
            }
        }

        private void ShowErpPopup(string menuID, ButtonSelectHandler okHandler, ButtonSelectHandler cancelHandler)
        {
            string content = EnergyRegulationPopupManager.GetErpPopupContent(menuID);
            FSLogger.InfoC("ERP popup for %s1: %s2", menuID, content);
            // Yes runs the change behind the warning, No closes it.
            List<Button> buttons = new List<Button>() { Buttons.YesButton(okHandler), Buttons.NoButton(cancelHandler) };
            PopupAttributes attributes = PopupGUIUtil.GetMenuCommonSmallBottomPopupAttributes(content, buttons, 0, 60000u);
            popupManager.ShowPopup(attributes, fullView.GetPopupLayout());
        }

        /// <summary>The index-th parameter as T, or the fallback when it is missing or of another type.</summary>
        private static T Arg<T>(object[] p, int index, T fallback)
        {
            return p != null && index < p.Length && p[index] is T value ? value : fallback;
        }
    }
}
