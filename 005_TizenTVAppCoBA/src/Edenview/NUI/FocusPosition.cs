/*
 * Decides where focus lands when the UI is shown, based on the app-control arguments held in
 * GUIDef.ArgsAppControl. With no app control, it tries the pending priority category (or always,
 * on lite-memory builds) and then the last focus, which always reports success. Otherwise a fixed
 * chain of handlers is tried, each matching keys such as entry_point, appId or switch_page, and
 * the first one that returns true ends the search. Handlers act by sending view events through the
 * ViewEventHandler singleton. CategoryIdByPriority is a one-shot value that SetFocusByPriority
 * reads and then clears.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.ViewPlugin.Page;
using Component = Tizen.TV.Service.CoBA.Core.Component;
using ViewEvent = Tizen.TV.Service.ViewPlugin.Page.ViewEvent;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    static class FocusPosition
    {
        /// <summary>
        /// Read here only by the overlay check in SetFocusOnLastFocus; nothing in this class
        /// assigns it.
        /// </summary>
        internal static Tile? LastFocusComponent = null;
        /// <summary>
        /// Pending sidebar category to open on the next show. A non-empty value sends the
        /// no-control path through SetFocusByPriority, which always resets it to null afterwards.
        /// </summary>
        internal static string? CategoryIdByPriority = null;
        internal static void SetFocusOnShow()
        {
            using (new CheckTime("SetFocusOnShow", "SetFocusOnShow"))
            {
                // Local copy passed to the first handlers and to SetFocusByPriority; the other
                // handlers read GUIDef.ArgsAppControl again.
                var argsAppControl = GUIDef.ArgsAppControl;
                if (GUIDef.ArgsAppControl == null || GUIDef.ArgsAppControl.control == null)
                {
                    // On lite-memory builds the priority path runs even with no pending category,
                    // so SetFocusByPriority may pick the sidebar default itself.
                    if (!string.IsNullOrEmpty(CategoryIdByPriority) || GUIDef.LITE_MEMORY_SUPPORT == true)
                    {
                        if (SetFocusByPriority(argsAppControl))
                        {
                            return;
                        }
                    }
                    // SetFocusOnLastFocus returns true on every path, so this branch never reaches
                    // the error log below.
                    if (SetFocusOnLastFocus())
                    {
                        return;
                    }
                }
                else
                {
                    // The order of this chain matters: an entry_point that several handlers match
                    // goes to the first of them. For example, quick_source is taken by
                    // SetFocusOnCurrentSource and reaches SetFocusByQuickLauncher only if that
                    // earlier send returned false.
                    if (SetFocusByAppKey(argsAppControl))
                    {
                        return;
                    }
                    if (SetFocusOnMovingTile(argsAppControl))
                    {
                        return;
                    }
                    if (SetFocusOnComponentViaAppControlData(GUIDef.ArgsAppControl))
                    {
                        return;
                    }
                    if (SetFocusByExit(GUIDef.ArgsAppControl))
                    {
                        return;
                    }
                    if (SetFocusBySettingKeys(GUIDef.ArgsAppControl, true))
                    {
                        return;
                    }
                    if (SetFocusOnCurrentSource(GUIDef.ArgsAppControl, true))
                    {
                        return;
                    }
                    if (SetFocusByQuickLauncher(GUIDef.ArgsAppControl, true))
                    {
                        return;
                    }
                    if (SetFocusByMultiViewKey(GUIDef.ArgsAppControl, true))
                    {
                        return;
                    }
                    if (SetFocusOnSetting(GUIDef.ArgsAppControl, true))
                    {
                        return;
                    }
                    if (SetFocusOnBixby(GUIDef.ArgsAppControl))
                    {
                        return;
                    }
                    if (SetFocusBySwitchPage(GUIDef.ArgsAppControl))
                    {
                        return;
                    }
                    // The last resort before the default: this path uses the sidebar default
                    // category or refocuses the current page.
                    if (SetFocusByPriority(argsAppControl))
                    {
                        return;
                    }
                }
                FSLogger.ErrorC("Set Focus Componet does not exist");
                SetDefaultFocus();
            }
        }
        /// <summary>
        /// Claims the show when the caller passes a non-empty appId, or addSource equal to "true".
        /// It then sends FOCUS_ON_SHOW with true and does not look at the value of either key.
        /// </summary>
        private static bool SetFocusOnMovingTile(AppControlEventArgs arg)
        {
            using (new CheckTime("SetFocusOnMovingTile", "SetFocusOnMovingTile"))
            {
                string strAppId = arg.control.GetOrDefault("appId", null);
                if (string.IsNullOrEmpty(strAppId))
                {
                    string strAddSource = arg.control.GetOrDefault("addSource", null);
                    if (string.IsNullOrEmpty(strAddSource) || strAddSource != "true")
                    {
                        return false;
                    }
                }
                ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.FOCUS_ON_SHOW, true);
                return true;
            }
        }
        private static void SetDefaultFocus()
        {
            FSLogger.DebugC("");
        }
        /// <summary>
        /// A caller app id is required. The explicit focus request key is tried first and the group
        /// tag key second, and each succeeds only if the page model has a tile with that id.
        /// </summary>
        private static bool SetFocusOnComponentViaAppControlData(AppControlEventArgs arg)
        {
            if (string.IsNullOrEmpty(arg.CallerAppId))
            {
                FSLogger.DebugC("No callerAppID");
                return false;
            }
            string strComponentId = arg.control.GetOrDefault("__COBA_REQUEST_FOCUS_ON__", null);
            if (SetFocusToTileUsingID(strComponentId))
            {
                return true;
            }
            strComponentId = arg.control.GetOrDefault("__COBA_REQUEST_FOCUS_GROUPTAG__", null);
            if (!string.IsNullOrEmpty(strComponentId))
            {
                if (SetFocusToTileUsingID(strComponentId))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Checks that NewPageModel has the tile before sending FOCUS_ON_SHOW for it, so an unknown
        /// id lets the chain go on. A null or empty id returns false.
        /// </summary>
        private static bool SetFocusToTileUsingID(string? componentId)
        {
            if (!string.IsNullOrEmpty(componentId))
            {
                Tile? tileComponent = NewPageModel.GetInstance().GetTile(componentId);
                if (tileComponent != null)
                {
                    ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.FOCUS_ON_SHOW, new ViewEventArgs(false, componentId));
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Reports success on every path. With no selected page it opens the sidebar default menu.
        /// A focused sidebar item hides the page. A focused system page reopens its menu and then
        /// falls through to the plain FOCUS_ON_SHOW at the end.
        /// </summary>
        private static bool SetFocusOnLastFocus()
        {
            if (string.IsNullOrWhiteSpace(CurrentStateManager.SelectedPageTile?.ID))
            {
                FSLogger.InfoC("switch to page");
                ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.SHOW_MENU_BY_KEY,
                    Singleton<ViewPluginDataController>.GetInstance().GetSidebarDefaultFocus());
                return true;
            }
            if (CurrentState.IsFocused(FocusType.SYSTEM_PAGE))
            {
                FSLogger.InfoC("switch to system page");
                ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.SHOW_MENU_BY_KEY,
                    CurrentStateManager.SelectedPageTile?.ID);
            }
            else if (CurrentState.IsFocused(FocusType.SIDEBAR_ITEM))
            {
                FSLogger.InfoC("switch to sidebar");
                ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.HIDE_PAGE);
                return true;
            }
            else if (CurrentState.ShownWithRecentApp == RecentAppSupportType.OVERLAY)
            {
                // In overlay mode, a partial show is widened to full unless the last focus was the
                // recent-app tile named here.
                if (LastFocusComponent?.ID != "s/livetv.recent_pig@Recent" && CurrentState.CurrentShowState == "partial")
                {
                    FSLogger.InfoC("LastFocusComponent[%s1]", LastFocusComponent?.ID);
                    CurrentState.CurrentShowState = "full";
                }
            }
            // False here, unlike the true sent by the other paths, asks the view to restore its
            // previous focus instead of moving it.
            ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.FOCUS_ON_SHOW, false);
            FSLogger.DebugC("SetFocusOnLastFocus");
            return true;
        }

        /// <summary>
        /// The exit key reuses the last-focus path, so it always succeeds once entry_point is
        /// "exit_key".
        /// </summary>
        private static bool SetFocusByExit(AppControlEventArgs arg)
        {
            string strEntryPoint = arg.control.GetOrDefault("entry_point", null);
            if (string.IsNullOrEmpty(strEntryPoint) || strEntryPoint != "exit_key")
            {
                return false;
            }
            FSLogger.DebugC("ByExit");
            return SetFocusOnLastFocus();
        }
        /// <summary>
        /// All callers pass true; with false it returns false at once. Its result is the result of
        /// SendViewEvent, so a send that reports false lets the chain go on.
        /// </summary>
        private static bool SetFocusBySettingKeys(AppControlEventArgs arg, bool checkEntryPoint)
        {
            if (checkEntryPoint == true)
            {
                string strEntryPoint = arg.control.GetOrDefault("entry_point", null);
                FSLogger.DebugC("entry_point = %s1", strEntryPoint);
                if (string.IsNullOrEmpty(strEntryPoint) || (strEntryPoint != "androidmenu_key" && strEntryPoint != "quicksetting_key"))
                {
                    return false;
                }
                return ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.SHOW_PROVIDER, new ViewEventArgs(strEntryPoint));
            }
            return false;
        }
        /// <summary>
        /// FocusToSystemByKey wins even when checkEntryPoint is false, and its FocusTileID may be
        /// null. That branch returns true whatever the send reports, while the entry_point branch
        /// returns the send result.
        /// </summary>
        private static bool SetFocusOnCurrentSource(AppControlEventArgs arg, bool checkEntryPoint)
        {
            FSLogger.DebugC("checkEntryPoint: %s1", checkEntryPoint == true ? "T" : "F");
            string? strFocusToSystemByKey = arg.control.GetOrDefault("FocusToSystemByKey", null);
            if (!string.IsNullOrEmpty(strFocusToSystemByKey))
            {
                string? strFocusTileID = arg.control.GetOrDefault("FocusTileID", null);
                FSLogger.ErrorC("tile id : %s1", strFocusTileID);
                ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.SHOW_PROVIDER, new ViewEventArgs(strFocusToSystemByKey, strFocusTileID));
                return true;
            }
            else if (checkEntryPoint == true)
            {
                string? strEntryPoint = arg.control.GetOrDefault("entry_point", null);
                if (string.IsNullOrEmpty(strEntryPoint) || (strEntryPoint != "source_key" && strEntryPoint != "no_sign_popup" && strEntryPoint != "quick_source"))
                {
                    return false;
                }
                return ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.SHOW_PROVIDER, new ViewEventArgs(strEntryPoint));
            }
            return false;
        }
        /// <summary>
        /// Only "quick_setting" normally gets here, because quick_source is matched first by
        /// SetFocusOnCurrentSource.
        /// </summary>
        private static bool SetFocusByQuickLauncher(AppControlEventArgs arg, bool checkEntryPoint)
        {
            FSLogger.DebugC("checkEntryPoint: %s1", checkEntryPoint == true ? "T" : "F");
            if (checkEntryPoint == true)
            {
                string? strEntryPoint = arg.control.GetOrDefault("entry_point", null);
                if (string.IsNullOrEmpty(strEntryPoint) || (strEntryPoint != "quick_source" && strEntryPoint != "quick_setting"))
                {
                    return false;
                }
                return ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.SHOW_PROVIDER, new ViewEventArgs(strEntryPoint));
            }
            return false;
        }
        /// <summary>
        /// Opens the provider for the multiview key, passing the entry_point value as the event
        /// argument.
        /// </summary>
        private static bool SetFocusByMultiViewKey(AppControlEventArgs arg, bool checkEntryPoint)
        {
            FSLogger.DebugC("checkEntryPoint: %s1", checkEntryPoint == true ? "T" : "F");
            if (checkEntryPoint == true)
            {
                string? strEntryPoint = arg.control.GetOrDefault("entry_point", null);
                if (string.IsNullOrEmpty(strEntryPoint) || strEntryPoint != "multiview_key")
                {
                    return false;
                }
                return ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.SHOW_PROVIDER, new ViewEventArgs(strEntryPoint));
            }
            return false;
        }
        /// <summary>
        /// Matches only entry_point "settings" and returns the send result.
        /// </summary>
        private static bool SetFocusOnSetting(AppControlEventArgs arg, bool checkEntryPoint)
        {
            FSLogger.DebugC("checkEntryPoint: %s1", checkEntryPoint == true ? "T" : "F");
            if (checkEntryPoint == true)
            {
                string? strEntryPoint = arg.control.GetOrDefault("entry_point", null);
                if (string.IsNullOrEmpty(strEntryPoint) || strEntryPoint != "settings")
                {
                    return false;
                }
                return ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.SHOW_PROVIDER, new ViewEventArgs(strEntryPoint));
            }
            return false;
        }
        private static bool SetFocusOnBixby(AppControlEventArgs arg)
        {
            // Only the two caller app ids listed here take this path; any other caller falls
            // through to the switch-page check.
            if (arg.CallerAppId != "org.tizen.voice-client" && arg.CallerAppId != "org.example.bixby_client_emulator")
            {
                return false;
            }
            // The target component id is read from the Vdb store; a null or empty id returns false
            // before any lookup.
            string? strComponentId = Singleton<Vdb>.GetInstance().Data(Vdb.StringKey.FOCUS_COMPONENT_ID);
            FSLogger.DebugC("SetFocusCompID: %s1", strComponentId);
            if (strComponentId == null || strComponentId == "")
            {
                return false;
            }
            Component? comp = null;
            if (comp == null)
            {
                FSLogger.DebugC("%s1 does not exist", strComponentId);
                return false;
            }
            SetFocus(comp);
            // The stored id is cleared after use so a later show does not refocus it.
            Singleton<Vdb>.GetInstance().Set(Vdb.StringKey.FOCUS_COMPONENT_ID, "");
            FSLogger.DebugC("SetFocusOnBixby !!!");
            return true;
        }
        /// <summary>
        /// Sends no event itself. A non-empty switch_page only reports success, which stops the
        /// chain before SetFocusByPriority.
        /// </summary>
        private static bool SetFocusBySwitchPage(AppControlEventArgs arg)
        {
            bool result = false;
            using (new CheckTime("SetFocusBySwitchPage", "SetFocusBySwitchPage"))
            {
                string? strSwitchPage = arg.control.GetOrDefault("switch_page", null);
                FSLogger.DebugC("switchPage %s1", strSwitchPage);
                if (!string.IsNullOrEmpty(strSwitchPage))
                {
                    FSLogger.ErrorC("Done - Switchpage");
                    result = true;
                }
                return result;
            }
        }
        /// <summary>
        /// With no pending category, it picks the sidebar default for a wizard launch without
        /// entry_point, for the power key, or when no page is selected. For example, a power_key
        /// launch sets the default id and then sends SHOW_MENU_BY_KEY and FOCUS_ON_SHOW, and the
        /// method returns true. With a selected page it only sends FOCUS_ON_SHOW and returns false,
        /// so the caller goes on to later fallbacks. The null-conditional reads allow a null arg on
        /// the no-control path.
        /// </summary>
        private static bool SetFocusByPriority(AppControlEventArgs arg)
        {
            bool result = false;
            using (new CheckTime("SetFocusByPriority", "SetFocusByPriority"))
            {
                if (string.IsNullOrEmpty(CategoryIdByPriority))
                {
                    var strEntryPoint = arg?.control?.GetOrDefault("entry_point", null);
                    if ((arg?.CallerAppId == "org.tizen.wizard"  && string.IsNullOrEmpty(strEntryPoint)) || strEntryPoint == "power_key")
                    {
                        CategoryIdByPriority = Singleton<ViewPluginDataController>.GetInstance().GetSidebarDefaultFocus();
                    }
                    else if (CurrentStateManager.SelectedPageTile == null)
                    {
                        CategoryIdByPriority = Singleton<ViewPluginDataController>.GetInstance().GetSidebarDefaultFocus();
                    }
                    else
                    {
                        ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.FOCUS_ON_SHOW, true);
                    }
                }
                if (!string.IsNullOrEmpty(CategoryIdByPriority))
                {
                    ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.SHOW_MENU_BY_KEY, CategoryIdByPriority);
                    ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.FOCUS_ON_SHOW, true);
                    result = true;
                }
                // Always cleared, so a priority category affects only a single show.
                CategoryIdByPriority = null;
            }
            return result;
        }
        /// <summary>
        /// First in the chain, so the apps key always focuses the media apps tile, whatever other
        /// keys are present.
        /// </summary>
        private static bool SetFocusByAppKey(AppControlEventArgs arg)
        {
            bool result = false;
            FSLogger.InfoC("");
            if(arg?.control?.GetOrDefault("entry_point", null) == "apps_key")
            {
                ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.FOCUS_ON_SHOW, new ViewEventArgs(false, GUIDef.MEDIA_APPS_TILE_ID));
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Focus goes to the component's Node through the BPI factory; the component's ID is used
        /// only for logging.
        /// </summary>
        private static void SetFocus(Component component)
        {
            FSLogger.DebugC("Node: %s1", component.Node?.ToString());
            FSLogger.DebugC("ID: %s1", component.ID);
            BPIFactory.GetInstance().SetFocus(component.Node);
        }
    }
}
