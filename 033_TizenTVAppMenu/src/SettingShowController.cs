/*
 * Handles the menu app's pause and resume and turns each incoming app-control launch into an
 * action on the menu, tools, accessibility, hot-key or UG views. The handling is steered by
 * CurrentState.CurrentView and CurrentState.CurrentMode. AppControlConvert reads the launch type
 * and data from MenuControl and produces an AppControlEventType and a target menu ID, setting
 * stopAppControlReceived for launches it finishes itself. OnAppControlReceived then carries out
 * that event. The Prepare methods call OnPause to leave the current view before another one opens.
 * The private MenuHidden flag, shared by TryShowMenu and TryHideMenu, stops PageNavigator
 * Show/Resume and Hide/Pause from being repeated.
 */
using System;
using Tizen.NUI;
using Tizen.TV.Service.CoBA.Common;
namespace Tizen.TV.App.Menu
{
    internal class SettingShowController
    {
        /// <summary>
        /// Owning Program; its render flag is read and set during background preload, and its
        /// skipResume flag is set when a view will be shown by a later resume.
        /// </summary>
        private Program parent;
        /// <summary>
        /// Starts true, so the first TryShowMenu really shows and resumes PageNavigator;
        /// TryHideMenu acts only while it is false. Background preload sets it false just before
        /// TryHideMenu(false) to force that hide to run.
        /// </summary>
        private bool MenuHidden = true;
        internal SettingShowController(Program parent)
        {
            this.parent = parent;
        }
        /// <summary>
        /// Tears down transient views before a pause or a new app-control request: calibration is
        /// destroyed and focus goes back to the page, and popup or bubble views close all popups.
        /// It does not assign CurrentView itself, so callers switch on whatever view remains
        /// afterwards.
        /// </summary>
        internal void PreOnPause()
        {
            switch (CurrentState.CurrentView)
            {
                case AppView.View_Calibration:
                    CalibrationView.Instance.OnDestroy();
                    Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.FocusToPage);
                    break;
                case AppView.View_Popup:
                case AppView.View_Bubble:
                    Singleton.Resolve<PageNavigator>().TryCloseAllPopup();
                    break;
                default:
                    FSLogger.InfoC("do nothing");
                    break;
            }
        }
        /// <summary>
        /// Runs PreOnPause first so calibration and popups are closed before the per-view pause
        /// below. It then clears any UG views and leftover popups, whatever the view was.
        /// </summary>
        internal void OnPause()
        {
            FSLogger.InfoC("OnPause ======> 1");
            PreOnPause();
            FSLogger.InfoC("OnPause ======> 2");
            switch (CurrentState.CurrentView)
            {
                case AppView.View_Menu:
                case AppView.View_FullScreenAppFromMenu:
                    // fullHide is true only for View_Menu, which also hides the page and resets
                    // home focus; from View_FullScreenAppFromMenu only PageNavigator is hidden and
                    // paused.
                    TryHideMenu(CurrentState.CurrentView == AppView.View_Menu);
                    // Stores the current time minus the stored value; for example, stored 10000 ms
                    // and now 25000 ms gives 15000.
                    CommonUtil.SetRunningDuration(TimeManager.GetMillisecondsForCurrentTime() - CommonUtil.GetRunningDuration());
                    Singleton<KPILogger>.GetInstance().SendKpiLog(KPILogType.MENU_MAIN_MENU_TERMINATED, "");
                    break;

                case AppView.View_Tools:
                case AppView.View_FullScreenAppFromTools:
                    // In retail mode the tools view is only paused and keeps its view state, so
                    // OnResume can resume it. Otherwise it is destroyed and CurrentView becomes
                    // None, which later makes PrepareShowMenu treat the menu as hidden.
                    if (CommonFlag.RetailModeOnFlag)
                    {
                        ToolsMenuView.Instance.Pause();
                    }
                    else
                    {
                        ToolsMenuView.Instance.Destroy();
                        CurrentState.CurrentView = AppView.None;
                    }
                    break;

                case AppView.View_Accessibility:
                    // The flag passed to Pause separates the accessibility view itself (true) from
                    // a full-screen app opened from it (false).
                    Singleton<ShortcutController>.GetInstance().Pause(true);
                    break;

                case AppView.View_FullScreenAppFromAccessibility:
                    Singleton<ShortcutController>.GetInstance().Pause(false);
                    break;

                default:
                    FSLogger.InfoC("do nothing");
                    break;
            }
            FSLogger.InfoC("OnPause ======> 3");
            // UG views are removed on every pause, whichever view was current.
            if (CurrentState.CurrentUGCount>0)
            {
                UGManager.Instance.RemoveAll(false);
            }
            FSLogger.InfoC("OnPause ======> 4");
            // A second popup close for popups still counted after the per-view handling, since
            // PreOnPause closed them only for popup and bubble views.
            if (CurrentState.CurrentPopupCount > 0)
            {
                Singleton.Resolve<PageNavigator>().TryCloseAllPopup();
            }
            // Avatar deactivation happens only when FlagQuavilorTV holds and the avatar is either
            // shown or forced.
            if (ProductUtil.FlagQuavilorTV())
            {
                if (AvatarUtil.GetForceShowAvatar() || AvatarUtil.GetShowAvatar())
                {
                    Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.DisActiveAvatar, new object[]
                    {
                        "avatar"
                    });
                }
            }
            FSLogger.InfoC("OnPause ======> end");
        }

        /// <summary>
        /// Mirrors OnPause per view; views outside the three groups get no case and are left
        /// untouched.
        /// </summary>
        internal void OnResume()
        {
            FSLogger.InfoC("OnResume ======> 1");
            switch (CurrentState.CurrentView)
            {
                case AppView.View_Menu:
                case AppView.View_FullScreenAppFromMenu:
                    // Activates the avatar for the main menu only if it is not already active.
                    if (ProductUtil.FlagQuavilorTV() && AvatarUtil.GetCheckActive() == false)
                    {
                        Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ActiveAvatar, new object[]
                        {
                            "mainmenu"
                        });
                    }
                    // A page hidden by an earlier full hide is shown again, unless its menu ID is
                    // a UG item, which shows its own view.
                    if (CurrentState.CurrentPageHidden && CommonUtil.CheckUGIem(CurrentState.CurrentPageMenuID)==false)
                    {
                        Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ShowCurrentPage);
                    }
                    TryShowMenu();
                    // After resume, a full-screen app opened from the menu collapses back to
                    // View_Menu, and the video player status is flagged for refresh.
                    CurrentState.CurrentView = AppView.View_Menu;
                    CommonFlag.NeedUpdateVideoPlayerStatus = true;
                    // When this holds, the search page gets its enable state refreshed, and any
                    // other page gets an UpdatePageData command queued with its menu ID.
                    if (CurrentState.CurrentMode == AppStatus.ContextManager_Pause || CurrentState.CurrentView == AppView.View_FullScreenAppFromMenu)
                    {
                        if (CurrentState.CurrentPageMenuID == "searchpage")
                        {
                            Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.UpdateEnableForSearchResultPage);
                        }
                        else
                        {
                            LazyDataCommandTask.InsertDataUpdateCommand(new DataCommandArgs(DataCommand.UpdatePageData, CurrentState.CurrentPageMenuID));
                        }
                    }
                    break;

                case AppView.View_Tools:
                case AppView.View_FullScreenAppFromTools:
                    // Also resumes a tools view that OnPause only paused in retail mode.
                    ToolsMenuView.Instance.Resume();
                    break;

                case AppView.View_Accessibility:
                case AppView.View_FullScreenAppFromAccessibility:
                    // Here the avatar is activated unless forced show is on, unlike the menu case,
                    // which checks the active flag.
                    if (ProductUtil.FlagQuavilorTV() && AvatarUtil.GetForceShowAvatar() == false)
                    {
                        Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ActiveAvatar, new object[]
                        {
                            "accessibility"
                        });
                    }
                    Singleton<ShortcutController>.GetInstance().Resume(string.Empty, false);
                    break;
            }
            FSLogger.InfoC("OnResume ======> end");
        }

        /// <summary>
        /// Converts the launch type and data held by MenuControl into the event and target for
        /// OnAppControlReceived. The ref values keep what the caller passed unless a branch
        /// overwrites them. stopAppControlReceived is true for every init and UG launch and for a
        /// UG deep link to the UG page already open; otherwise it is false.
        /// </summary>
        internal void AppControlConvert(ref AppControlEventType appControlEvent, ref string targetMenuID, out bool stopAppControlReceived)
        {
            FSLogger.InfoC("[MENU PERF] AppControlConvert Start");
            LaunchType launchType = Singleton<MenuControl>.GetInstance().GetLaunchType();
            string text = Singleton<MenuControl>.GetInstance().GetLaunchData();
            FSLogger.InfoC("AppControlConvert. LaunchType: [%s1], value: [%s2]", new object[]
            {
                FSLogger.GetEnumName(launchType),
                text
            });
            // Non-empty launch data is run through GetValidId. A window-position request from the
            // viewer caller clears LaunchedNoActionFlag.
            if (text != string.Empty)
            {
                text = Singleton<DataProvider>.GetInstance().GetValidId(text);
                if (text == "window-position" && Singleton<MenuControl>.GetInstance().GetCallerAppName() == "org.tizen.tv-viewer")
                {
                    CommonFlag.LaunchedNoActionFlag = false;
                    FSLogger.InfoC("tvviewer launch special case");
                }
            }
            // Writes the validated ID back so later readers of the launch data see the same value
            // used here.
            Singleton<MenuControl>.GetInstance().SetLaunchData(text);
            if (Singleton<MenuControl>.GetInstance().GetLaunchOption() == "resumeMenu")
            {
                CommonFlag.LaunchedNoActionFlag = false;
                FSLogger.InfoC("relaunch special case");
            }
            // Each conversion resets the first page to the root menu before any branch runs.
            StateMachine.UIStatus.FirstPage = CommonData.RootMenuID;
            stopAppControlReceived = false;
            switch (launchType)
            {
                // A menu-item launch only sets the target; the event stays as the caller passed
                // it.
                case LaunchType.ParamTypeMenuItem:
                    targetMenuID = text;
                    break;
                case LaunchType.ParamTypeType:
                    if (text == "accessibility-shortcuts-menu")
                    {
                        appControlEvent = AppControlEventType.ShowAccessibilityShortcuts;
                        // A null accessibility item becomes an empty target.
                        targetMenuID = ((Singleton<MenuControl>.GetInstance().GetAccessibilityItem() == null) ? string.Empty : Singleton<MenuControl>.GetInstance().GetAccessibilityItem());
                    }
                    else if (text == "toolsmenu")
                    {
                        appControlEvent = AppControlEventType.ShowToolsMenu;
                        targetMenuID = string.Empty;
                    }
                    else
                    {
                        // hidemenu hides the window and returns at once with
                        // stopAppControlReceived already false, skipping the final log.
                        if (text == "hidemenu")
                        {
                            CurrentState.SetWindowVisible(false, true);
                            return;
                        }
                        // A null ID leaves target and event as passed in.
                        if (text != null)
                        {
                            targetMenuID = text;
                            switch (targetMenuID)
                            {
                                // These shortcut IDs all open the hot-key toast view.
                                case "voiceguide-on-shortcut":
                                case "caption-division-shortcut":
                                case "sign-language-zoom-shortcut":
                                case "cc-preset-shortcut":
                                case "cc-size-shortcut":
                                case "tvbackgroundvolume-shortcut":
                                case "voiceguide-gender-shortcut":
                                case "voiceguide-pitch-shortcut":
                                case "voiceguide-speed-shortcut":
                                case "highcontrast-shortcut":
                                case "enlarge-shortcut":
                                case "caption-setting-shortcut":
                                case "audio-description-shortcut":
                                case "cc-color-shortcut":
                                    appControlEvent = AppControlEventType.ShowHotKeyView;
                                    break;
                                // These IDs hide the window first and then open as an application
                                // view.
                                case "picture-test":
                                case "sound-test":
                                case "video-test":
                                case "signal-information":
                                case "hdmi-information":
                                case "smarthub-connection-test":
                                case "smarthub_reset":
                                case "hdmi-troubleshooting":
                                    CurrentState.SetWindowVisible(false, true);
                                    appControlEvent = AppControlEventType.ShowAppView;
                                    break;
                                // These IDs are treated as UG deep links without a tile lookup. If
                                // the same page already has a UG open, the request stops here; if
                                // another UG is open, DeeplinkReturn is set; with none open, it is
                                // cleared.
                                case "soundoutput_1000":
                                case "picturemode_589828":
                                case "picturemode_589829":
                                case "signlanguage":
                                    appControlEvent = AppControlEventType.ShowUGView;
                                    CurrentState.CurrentUGDeeplink = true;
                                    if (CurrentState.CurrentPageMenuID == targetMenuID && CurrentState.CurrentUGCount > 0)
                                    {
                                        stopAppControlReceived = true;
                                    }
                                    else if (CurrentState.CurrentUGCount > 0)
                                    {
                                        CurrentState.CurrentUGDeeplinkReturn = true;
                                    }
                                    else
                                    {
                                        CurrentState.CurrentUGDeeplinkReturn = false;
                                    }
                                    break;
                                default:
                                    // Any other ID is resolved through its tile. The select style
                                    // comes from the tile's UIData or, failing that, from
                                    // DataProvider. If neither gives a style, the target falls
                                    // back to mainmenu as a plain page, and the break leaves only
                                    // the inner switch.
                                    NSTile tile = Singleton<DataManager>.GetInstance().GetTile(targetMenuID);
                                    if (tile != null)
                                    {
                                        string selectStyle = null;
                                        if (tile.UIData == null)
                                        {
                                            if (!Singleton<DataProvider>.GetInstance().GetItemSettingsUIStyle(targetMenuID, ref selectStyle))
                                            {
                                                FSLogger.ErrorC("Get %s1 SelectStyle Fail!", new object[]
                                                {
                                                    targetMenuID
                                                });
                                                targetMenuID = "mainmenu";
                                                appControlEvent = AppControlEventType.ShowPage;
                                                break;
                                            }
                                        }
                                        else
                                        {
                                            selectStyle = tile.UIData.strSelectStyle;
                                        }
                                        // Same three-way UG handling as the fixed list, except
                                        // that a repeat of the open page with pending UG args
                                        // destroys the current UG so it can reopen, rather than
                                        // stopping.
                                        if (selectStyle == "ui-gadget")
                                        {
                                            appControlEvent = AppControlEventType.ShowUGView;
                                            CurrentState.CurrentUGDeeplink = true;
                                            if (CurrentState.CurrentPageMenuID == targetMenuID && CurrentState.CurrentUGCount > 0)
                                            {
                                                if (Singleton<MenuControl>.GetInstance().GetUGArgsList(false).Count > 0)
                                                {
                                                    UGManager.Instance.Destroy();
                                                    CurrentState.CurrentUGDeeplinkReturn = true;
                                                }
                                                else
                                                {
                                                    stopAppControlReceived = true;
                                                }
                                            }
                                            else if (CurrentState.CurrentUGCount > 0)
                                            {
                                                CurrentState.CurrentUGDeeplinkReturn = true;
                                            }
                                            else
                                            {
                                                CurrentState.CurrentUGDeeplinkReturn = false;
                                            }
                                        }
                                        else if (selectStyle == "application")
                                        {
                                            appControlEvent = AppControlEventType.ShowAppView;
                                        }
                                        else
                                        {
                                            // Any style other than ui-gadget or application
                                            // selects the item on its page.
                                            appControlEvent = AppControlEventType.ShowPageAndSelected;
                                        }
                                    }
                                    else
                                    {
                                        FSLogger.ErrorC("Get %s1 Tile Fail!", new object[]
                                        {
                                            targetMenuID
                                        });
                                        // Without a tile, the parent from the item path is shown
                                        // as a plain page.
                                        targetMenuID = Singleton<DataManager>.GetInstance().GetParentIDViaItemPath(targetMenuID);
                                        appControlEvent = AppControlEventType.ShowPage;
                                    }
                                    break;
                            }
                        }
                    }
                    break;
                case LaunchType.ParamTypeInit:
                    // Only a background init does work here; every init launch ends with
                    // stopAppControlReceived true.
                    if (text == "background")
                    {
                        FSLogger.InfoC($"background init {parent.render}");
                        Singleton.Resolve<DataDBCache>().Load();
                        SSOWrapper.Init();
                        // A non-zero service count means an earlier launch already counted itself,
                        // so preload runs only on the first one.
                        if (CommonUtil.GetServiceCount() != 0)
                        {
                            FSLogger.InfoC("window is not preload launch, ignore.");
                        }
                        else
                        {
                            // Preload builds the menu while the window is hidden. PageNavigator
                            // and DataEventControl start once, guarded by parent.render.
                            // MenuHidden is then set false and the view set to Menu, so
                            // TryHideMenu(false) really hides and pauses the navigator without
                            // hiding the page.
                            StateMachine.UIStatus.Preloaded = true;
                            Tizen.NUI.Window.Default.Hide();
                            if (!parent.render)
                            {
                                parent.render = true;
                                Singleton.Resolve<PageNavigator>().Start();
                                Singleton.Resolve<DataEventControl>().Start();
                            }
                            Singleton.Resolve<PageNavigator>().InitializeMenuView();
                            Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.PreloadMenuHome);
                            this.MenuHidden = false;
                            CurrentState.CurrentView = AppView.View_Menu;
                            this.TryHideMenu(false);
                        }
                        // Counted on every background init, so a repeated one logs and skips
                        // preload.
                        CommonUtil.IncreaseServiceCount();
                        BoostControl.Instance.Stop();
                    }
                    stopAppControlReceived = true;
                    break;
                case LaunchType.ParamTypeUG:
                    FSLogger.InfoC("ug operation");
                    Singleton.Resolve<DataDBCache>().Load();
                    // These three commands apply whether or not a UG is open.
                    if (text == "show_window")
                    {
                        Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ShowFullView);
                    }
                    else if (text == "enable_timeout")
                    {
                        CurrentState.SetAutoHideEnable(true);
                    }
                    else if (text == "disable_numberKey")
                    {
                        CurrentState.UnGrabKey(GrabKeyTypes.Number);
                    }
                    // These commands take effect only while at least one UG view is open.
                    if (CurrentState.CurrentUGCount > 0)
                    {
                        string widthPrefix = "width::";
                        if (text == "hide_window")
                        {
                            Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.HideFullView);
                        }
                        else if (text == "disable_timeout")
                        {
                            CurrentState.SetAutoHideEnable(false);
                        }
                        else if (text == "enable_numberKey")
                        {
                            CurrentState.GrabKey(GrabKeyTypes.Number);
                        }
                        else if (text.StartsWith(widthPrefix))
                        {
                            string paramData = text.Substring(widthPrefix.Length);
                            Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.UpdateUGWidth, new object[]
                            {
                                paramData
                            });
                        }
                    }
                    // Every UG launch is counted as a service and stops further app-control
                    // handling.
                    CommonUtil.IncreaseServiceCount();
                    BoostControl.Instance.Stop();
                    stopAppControlReceived = true;
                    break;
                default:
                    stopAppControlReceived = false;
                    break;
            }
            FSLogger.InfoC("AppControlConvert. AppControlEventType: [%s1], targetMenuID: [%s2], stopAppControlReceived: [%s3]", new object[]
            {
                FSLogger.GetEnumName(appControlEvent),
                targetMenuID,
                CommonUtil.Bool2String(stopAppControlReceived)
            });
            FSLogger.InfoC("[MENU PERF] AppControlConvert End");
        }

        /// <summary>
        /// Acts on the result of AppControlConvert. It returns true after opening an application
        /// view, or when a root-page request hides an already visible root page. It returns false
        /// for every other path, including the hot-key toast.
        /// </summary>
        internal bool OnAppControlReceived(AppControlEventType appControlEvent, string targetMenuID) {
            FSLogger.InfoC("[MENU PERF] OnAppControlReceived Check Task Start");
            FSLogger.InfoC("OnAppControlReceived ======> 1");
            // Calibration is destroyed and the view set to Menu before PreOnPause, so PreOnPause
            // does not hit its calibration case again.
            if (CurrentState.CurrentView == AppView.View_Calibration) {
                CalibrationView.Instance.OnDestroy();
                CurrentState.CurrentView = AppView.View_Menu;
            } else {
                FSLogger.InfoC("do nothing");
            }

            FSLogger.InfoC("OnAppControlReceived ======> 2");
            PreOnPause();
            // Reset to true for each request; only the hot-key path can set it false.
            CurrentState.IsWindowRealVisibleBeforeHideHotKeyToast = true;
            // The disabled-item list and speaker data are refreshed up front for every event
            // except ShowPage. ShowPage refreshes them later, and only for a non-root target
            // outside the first render.
            if (appControlEvent != AppControlEventType.ShowPage && CurrentState.NeedUpdateDisableList)
            {
                Singleton<DataProvider>.GetInstance().UpdateDisabledItemList();
                Singleton<DataProvider>.GetInstance().FreshSpeakerData();
                CurrentState.NeedUpdateDisableList = false;
            }
            switch (appControlEvent)
            {
                case AppControlEventType.ShowPage:
                case AppControlEventType.ShowPageAndSelected:
                case AppControlEventType.ShowUGView:
                    string targetparentId = string.Empty;
                    
                    // On the first render of the first page, target resolution is skipped. The
                    // target is used as given, ShowPageAndSelected is never downgraded, and the
                    // parent ID stays empty.
                    if (StateMachine.UIStatus.FirstRenderForFirstPageLaunch == true) {
                        FSLogger.Info("for performance, Skip");
                    } else {
                        CommonFlag.NeedUpdateVideoPlayerStatus = true;
                        if (appControlEvent == AppControlEventType.ShowPageAndSelected) {
                            // An item that is invisible or on a disabled path is shown as its page
                            // without selecting it.
                            if (!Singleton<DataProvider>.GetInstance().GetItemVisible(targetMenuID) || !Singleton<DataProvider>.GetInstance().GetItemPathEnable(targetMenuID)) {
                                appControlEvent = AppControlEventType.ShowPage;
                            }
                        }
                        if (appControlEvent == AppControlEventType.ShowPage) {
                            if (targetMenuID == CommonData.RootMenuID) {
                                targetparentId = CommonData.RootMenuID;
                            } else {
                                if (CurrentState.NeedUpdateDisableList) {
                                    Singleton<DataProvider>.GetInstance().UpdateDisabledItemList();
                                    Singleton<DataProvider>.GetInstance().FreshSpeakerData();
                                    CurrentState.NeedUpdateDisableList = false;
                                }

                                // The parent comes from the tile's ParentMenuID, or from the item
                                // path when that is null or empty. If the parent is hidden or
                                // disabled, the target climbs one level to its item-path parent.
                                // If that level's parent is also unusable, both fall back to
                                // mainmenu. Example: target A whose parent P is hidden gives
                                // target P; if P's parent is also hidden, both become mainmenu.
                                targetparentId = Singleton<DataManager>.GetInstance().GetTile(targetMenuID)?.ParentMenuID;
                                if (string.IsNullOrEmpty(targetparentId)==true)
                                {
                                    targetparentId = Singleton<DataManager>.GetInstance().GetParentIDViaItemPath(targetMenuID);
                                }
                                if ((!Singleton<DataProvider>.GetInstance().GetItemVisible(targetparentId) || !Singleton<DataProvider>.GetInstance().GetItemPathEnable(targetparentId)))
                                {
                                    targetMenuID = Singleton<DataManager>.GetInstance().GetParentIDViaItemPath(targetMenuID);
                                    targetparentId = Singleton<DataManager>.GetInstance().GetParentIDViaItemPath(targetMenuID);
                                    if ((!Singleton<DataProvider>.GetInstance().GetItemVisible(targetparentId) || !Singleton<DataProvider>.GetInstance().GetItemPathEnable(targetparentId))) {
                                        targetMenuID = "mainmenu";
                                        targetparentId = "mainmenu";
                                    }
                                }
                            }
                        }
                    }
                    // Leaves the previous view and shows PageNavigator before any page event is
                    // sent.
                    PrepareShowMenu(targetMenuID);
                    if (ProductUtil.FlagQuavilorTV())
                    {
                        Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ActiveAvatar, new object[]
                        {
                            "mainmenu"
                        });
                    }
                    if (appControlEvent == AppControlEventType.ShowPage)
                    {
                        // A root request while the visible menu is already up is handled in place
                        // rather than through ShowPage. If the root page is current and the mode
                        // is ContextManager_Service, or the first view still has its default
                        // focus, the window is hidden instead. Otherwise UGs are removed, home
                        // focus is reset, search mode is exited, and the page is switched, focused
                        // or reshown.
                        if (CurrentState.CurrentView == AppView.View_Menu && CurrentState.GetWindowVisible() && !this.MenuHidden && targetMenuID == CommonData.RootMenuID)
                        {
                            if (CurrentState.CurrentPageMenuID == CommonData.RootMenuID)
                            {
                                if (CurrentState.CurrentMode == AppStatus.ContextManager_Service)
                                {
                                    CurrentState.SetWindowVisible(false, true);
                                    return true;
                                }
                                // IsFirstViewDefaultFocusState is a delegate and may be unset, so
                                // it is null-checked before the call.
                                if (CurrentState.IsFirstViewDefaultFocusState != null && CurrentState.IsFirstViewDefaultFocusState())
                                {
                                    CurrentState.SetWindowVisible(false, true);
                                    return true;
                                }
                            }
                            if (CurrentState.CurrentUGCount > 0)
                            {
                                UGManager.Instance.RemoveAll(false);
                            }
                            Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.InitHomePageFocus);
                            if (!string.IsNullOrEmpty(CurrentState.CurrentPageMenuID))
                            {
                                if (CurrentState.CurrentPageMenuID == "searchpage")
                                {
                                    Singleton<SearchController>.GetInstance().ExitSearchMode();
                                }
                                if (targetMenuID != CurrentState.CurrentPageMenuID)
                                {
                                    Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.SwitchPage, new object[]
                                    {
                                        targetMenuID
                                    });
                                }
                                else
                                {
                                    if (!CurrentState.CurrentPageHidden)
                                    {
                                        Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.FocusToCurrentShowPage);
                                    }
                                    else
                                    {
                                        Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ShowCurrentPage);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Any other ShowPage goes through ShowPage with target and parent; the
                            // parent is empty when resolution was skipped.
                            Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ShowPage, new object[]
                            {
                                    targetMenuID,
                                    targetparentId
                            });
                        }
                    }
                    else if (appControlEvent == AppControlEventType.ShowPageAndSelected)
                    {
                        Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ShowPageAndSelected, new object[]
                        {
                            targetMenuID
                        });
                    }
                    else if (appControlEvent == AppControlEventType.ShowUGView)
                    {
                        // A UG view opens on top of the root page, which is shown first, followed
                        // by a UG item selection for the target.
                        Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ShowPage, new object[]
                        {
                            CommonData.RootMenuID
                        });
                        Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ItemSelected, new ViewEventArgs(new object[]
                        {
                            TileSelectStyle.Ug,
                            targetMenuID
                        }));
                    }
                    break;

                case AppControlEventType.ShowToolsMenu:
                    // An existing tools view is marked current and resumed now, or, while paused,
                    // left for OnResume. A new one is created through ShowToolsMenu, with
                    // skipResume set if paused.
                    PrepareShowTools();
                    if (ToolsMenuView.Instance.bToolsMenuCreate)
                    {
                        CurrentState.CurrentView = AppView.View_Tools;
                        if (CurrentState.CurrentMode == AppStatus.ContextManager_Pause)
                        {
                            FSLogger.InfoC("Skip, show in OnResume");
                        }
                        else
                        {
                            OnResume();
                        }
                    }
                    else
                    {
                        if (CurrentState.CurrentMode == AppStatus.ContextManager_Pause)
                        {
                            FSLogger.InfoC("skipResume => true");
                            parent.skipResume = true;
                        }
                        Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ShowToolsMenu);
                    }
                    break;

                case AppControlEventType.ShowAccessibilityShortcuts:
                    // Views other than accessibility are paused first, and skipResume is set when
                    // the app is paused so the popup is not also handled by a resume.
                    PrepareShowAccessibility();
                    if (ProductUtil.FlagQuavilorTV())
                    {
                        Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ActiveAvatar, new object[]
                        {
                            "accessibility"
                        });
                    }
                    if (CurrentState.CurrentMode == AppStatus.ContextManager_Pause)
                    {
                        FSLogger.InfoC("skipResume => true");
                        parent.skipResume = true;
                    }
                    Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ShowAccessibilityPopup, new object[]
                    {
                        targetMenuID
                    });
                    break;

                case AppControlEventType.ShowAppView:
                    // Opens the target as an application item and returns true without the end
                    // log.
                    Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ItemSelected, new ViewEventArgs(new object[]
                    {
                        TileSelectStyle.Application,
                        targetMenuID
                    }));
                    return true;

                case AppControlEventType.ShowHotKeyView:
                    // Records that the window was not really visible before the toast; skipResume
                    // is always set on this path.
                    if (!CurrentState.GetWindowVisible())
                    {
                        CurrentState.IsWindowRealVisibleBeforeHideHotKeyToast = false;
                    }
                    Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ShowPopup, new object[]
                    {
                        PopupGUIUtil.GetHotKeyToastPopupAttributes(targetMenuID),
                        true
                    });
                    parent.skipResume = true;
                    return false;

                default:
                    FSLogger.InfoC("do nothing");
                    break;
            }
            FSLogger.InfoC("[MENU PERF] OnAppControlReceived Check Task End");
            return false;
        }
        /// <summary>
        /// Shows and resumes PageNavigator only when MenuHidden says it is hidden, so repeated
        /// calls from OnResume and PrepareShowMenu are harmless.
        /// </summary>
        private void TryShowMenu()
        {
            FSLogger.InfoC("[MENU PERF] TryShowMenu Start");
            if (MenuHidden)
            {
                FSLogger.InfoC("Do => Show Menu");
                MenuHidden = false;
                Singleton.Resolve<PageNavigator>().Show();
                Singleton.Resolve<PageNavigator>().Resume();
            }
            else
            {
                FSLogger.InfoC("Menu already show, skip.");
            }
            FSLogger.InfoC("[MENU PERF] TryShowMenu End");
        }
        /// <summary>
        /// Hides and pauses PageNavigator only once. fullHide additionally hides the current page
        /// and resets home-page focus.
        /// </summary>
        private void TryHideMenu(bool fullHide)
        {
            FSLogger.InfoC("TryHideMenu Start");
            if (!MenuHidden)
            {
                FSLogger.InfoC("Do => Hide Menu");
                MenuHidden = true;
                Singleton.Resolve<PageNavigator>().Hide();
                Singleton.Resolve<PageNavigator>().Pause();
                if (fullHide)
                {
                    Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.HidePage, new object[]
                    {
                            false
                    });
                    Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.InitHomePageFocus);
                }
            }
            else
            {
                FSLogger.InfoC("Menu already hide, skip.");
            }
            FSLogger.InfoC("TryHideMenu End");
        }

        /// <summary>
        /// Initializes the menu view on every call, then adjusts the current view before
        /// TryShowMenu. When not paused: a None view forces MenuHidden true so the show really
        /// runs, a menu view hides its page unless the target is root, and tools, accessibility or
        /// calibration views are paused. When paused, only the two full-screen cases listed are
        /// handled.
        /// </summary>
        private void PrepareShowMenu(string targetMenuID) {
            FSLogger.InfoC("[MENU PERF] PrepareForMenu Start");
            Singleton.Resolve<PageNavigator>().InitializeMenuView();
            if (CurrentState.CurrentMode != AppStatus.ContextManager_Pause) {
                switch (CurrentState.CurrentView) {
                    case AppView.None:
                        MenuHidden = true;
                        break;
                    case AppView.View_Menu:
                        if (targetMenuID != CommonData.RootMenuID) {
                            Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.HidePage, new object[] { false });
                        }
                        break;
                    case AppView.View_Tools:
                    case AppView.View_Accessibility:
                    case AppView.View_Calibration:
                    case AppView.View_FullScreenAppFromTools:
                    case AppView.View_FullScreenAppFromAccessibility:
                        OnPause();
                        break;
                    default:
                        FSLogger.InfoC("do nothing");
                        break;
                }
            } else {
                switch (CurrentState.CurrentView) {
                    case AppView.View_FullScreenAppFromMenu:
                        // The page under a menu full-screen app is hidden only if the request
                        // targets a different page.
                        if (targetMenuID != CurrentState.CurrentPageMenuID) {
                            Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.HidePage, new object[] { false });
                        }
                        break;
                    case AppView.View_FullScreenAppFromAccessibility:
                        Singleton<ShortcutController>.GetInstance().Pause(true);
                        break;
                }
            }
            TryShowMenu();
            FSLogger.InfoC("[MENU PERF] PrepareForMenu End");
        }

        /// <summary>
        /// Pauses every view except the accessibility ones before the shortcuts popup opens;
        /// nothing is paused while the app is already paused.
        /// </summary>
        private void PrepareShowAccessibility()
        {
            FSLogger.InfoC("PrepareForShowAccessibility Start");
            if (CurrentState.CurrentMode != AppStatus.ContextManager_Pause)
            {
                AppView currentView = CurrentState.CurrentView;
                switch (currentView)
                {
                    case AppView.View_Menu:
                    case AppView.View_Tools:
                    case AppView.View_Calibration:
                    case AppView.View_FullScreenAppFromMenu:
                    case AppView.View_FullScreenAppFromTools:
                        OnPause();
                        break;
                }
            }
            FSLogger.InfoC("PrepareForShowAccessibility End");
        }

        /// <summary>
        /// Pauses every view except the tools ones, the counterpart of PrepareShowAccessibility;
        /// skipped while the app is paused.
        /// </summary>
        private void PrepareShowTools()
        {
            FSLogger.InfoC("PrepareForShowTools Start");
            if (CurrentState.CurrentMode != AppStatus.ContextManager_Pause)
            {
                switch (CurrentState.CurrentView)
                {
                    case AppView.View_Menu:
                    case AppView.View_Accessibility:
                    case AppView.View_Calibration:
                    case AppView.View_FullScreenAppFromMenu:
                    case AppView.View_FullScreenAppFromAccessibility:
                        OnPause();
                        break;
                }
            }
            FSLogger.InfoC("PrepareForShowTools End");
        }
    }
}
