/*
 * Holds the plugin page's shared runtime state as static properties and events, and mirrors chosen
 * values to the window manager, Vconf keys, Vdb custom keys and a config adapter. Setters for
 * focus, tab, show mode and show state compare against the stored value before writing outward, so
 * repeated assignments cost only a log line. The show state setter drives the window size hint, UI
 * type, opacity and FPS limit hint together, and FocusedTile also reads that show state. Several
 * flags are lazily resolved nullable fields that read as false until first set.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>
    /// Every member is static, so all callers in the process share one copy of this state.
    /// </summary>
    public class CurrentState
    {
        /// <summary>
        /// Kinds of autoplay trigger; nothing in this class reads it except AutoPlayTimeForTV,
        /// which defaults to Normal.
        /// </summary>
        public enum AutoPlayType
        {
            Normal,
            FromLayer,
            FromBottom,
            FromSidebar,
            Resume,
            // Names the home app (005) uses.
            TIME_AFTER_LAUNCH,
            ResetTime,
            FourHours,
        }

        /// <summary>
        /// Raised only through ShowFinishedInvoke, since an event can be invoked only from its
        /// declaring class.
        /// </summary>
        public static event Action ShowFinished = null;
        public static void ShowFinishedInvoke()
        {
            ShowFinished?.Invoke();
        }

        public static event Action<bool> PopupVisibilityChanged = null;
        public static void PopupVisibilityChangedInvoke(bool visible)
        {
            PopupVisibilityChanged?.Invoke(visible);
        }

        public static event Action pageLoadingCompleted = null;
        public static void PageLoadingCompletedInvoke()
        {
            pageLoadingCompleted?.Invoke();
        }

        /// <summary>
        /// FocusChanged and TabChanged have no invoke helpers; they are raised by the FocusedTile
        /// and CurrentTabTile setters when the value changes.
        /// </summary>
        public static event Action FocusChanged = null;
        public static event Action TabChanged = null;
        public static event Action WakeupByChannelKey = null;
        public static void WakeupByChannelKeyInvoke()
        {
            WakeupByChannelKey?.Invoke();
        }

        public static event Action AngleChanged = null;
        public static void AngleChangedInvoke()
        {
            AngleChanged?.Invoke();
        }

        /// <summary>
        /// Raised by the WindowFocused setter, with the new value, before that value is stored.
        /// </summary>
        public static event Action<bool> WindowFocusChanged = null;

        /// <summary>
        /// A plain list rather than an event, so callers add handlers and invoke them themselves;
        /// nothing here calls them.
        /// </summary>
        public static List<Action<bool>> ContentVisibilityChanged = new List<Action<bool>>();

        private static bool? shown = null;
        /// <summary>
        /// TTS로 동작되었을 때 첫 메뉴 Page가 생성 된 이후 TTS를 읽기 하기 위한 flag
        ///</summary>
        public static bool TtsEnabled { get; set; }= false;

        /// <summary>
        /// 첫 Tile이 Focuse 되었는지 비교하기 위한 정보이다. 초기 부팅 후 Focus 되기 전까지는 false
        ///</summary>
        public static bool FirstFocus { get; set; } = false;


        /// <summary>
        /// 콜드부팅으로 부팅 되었는지 확인하는 방법으로 focusedTile이 생성 된 이후 false로 전환 된다.
        ///</summary>
        public static bool IsColdBoot { get; set; } = false;
        /// <summary>
        /// 인스턴트온으로 부팅 되었는지를 확인
        ///</summary>
        public static bool IsInstantOn { get; set; } = false;

        public static bool WaitingPause { get; set; } = false;
        /// <summary>
        /// Reads false until first set, because the getter turns a null backing field into false.
        /// </summary>
        public static bool Shown
        {
            get
            {
                if (!shown.HasValue)
                    shown = false;
                return shown.Value;
            }
            set
            {
                shown = value;
            }
        }

        public static int ViewPluginPageCount { get; set; } = 0;
        public static int ViewPluginTileCount { get; set; } = 0;
        public static int ViewPluginLayerCount { get; set; } = 0;
        public static int MainThreadId { get; set; } = 0;
        private static int moveFocusCount = 0;

        private static Tile focusedTile = null;
        /// <summary>
        /// The current focus target; changing it may switch the FPS limit hint off and raises
        /// FocusChanged.
        /// </summary>
        public static Tile FocusedTile
        {
            get
            {
                return focusedTile;
            }
            set
            {
                // Logged on every assignment, including one that repeats the current tile.
                FSLogger.ErrorC("FocusedTile : %s1 to %s2", s1: focusedTile?.ToString(), s2: value?.ToString());
                if (focusedTile != value)
                {
                    // The boot flags are cleared only when focus leaves an existing tile, so the
                    // first assignment from null keeps IsColdBoot and IsInstantOn as they were.
                    if (focusedTile != null)
                    {
                        IsInstantOn = false;
                        IsColdBoot = false;
                    }
                    focusedTile = value;
                    // Uses the backing field, not CurrentShowState, so before the show state has
                    // been read or set it is null and this branch is skipped. In full state a tile
                    // whose current element is not playable, or has none, gets the FPS limit hint
                    // set to deny.
                    if (focusedTile != null && currShowState == "full")
                    {
                        if (!(focusedTile.CurrentElement?.Playable ?? false))
                        {
                            SetWindowHintLimitFPS(false);
                        }
                    }
                    FocusChanged?.Invoke();

                    try
                    {
                        // Post-increment check: the counter passes 0 through 5 without logging,
                        // then at 6 it is reset, so view counts are logged on every seventh focus
                        // change.
                        if (moveFocusCount++ > 5)
                        {
                            moveFocusCount = 0;
                            FSLogger.ErrorC("TraceViewCount-AlivePage[%d1]AliveTile[%d2]AliveView[%d3]-[%s1]", ViewPluginPageCount, ViewPluginTileCount, Tizen.NUI.BaseComponents.View.AliveCount, s1: CurrentStateManager.SelectedPageTile?.ID);
                        }
                    }
                    catch (Exception e)
                    {
                        FSLogger.ErrorC("Error TraceViewCount");
                        // Resetting here keeps a failing trace from being retried on each
                        // following change.
                        moveFocusCount = 0;
                    }
                }
            }
        }

        private static Tile curretTabTile = null;
        public static Tile CurrentTabTile
        {
            get
            {
                return curretTabTile;
            }
            set
            {
                // Both IDs may be null; the ?. chain keeps the log call from throwing.
                FSLogger.InfoC("CurrentTabTile : %s1 to %s2", s1: curretTabTile?.ID?.ToString(), s2: value?.ID?.ToString());
                if (curretTabTile != value)
                {
                    curretTabTile = value;
                    // Publishes the new tab ID, or null when the tab is cleared, before TabChanged
                    // listeners run.
                    Tizen.TV.System.Vconf.SetString("memory/eden/current_tab", curretTabTile?.ID?.ToString());
                    TabChanged?.Invoke();
                }
            }
        }

        /// <summary>
        /// Starts as None and the setter only stores non-null values, so the getter's .Value never
        /// reads null.
        /// </summary>
        private static ShowMode ?currentMode = ShowMode.None;
        public static ShowMode CurrentMode
        {
            get
            {
                return currentMode.Value;
            }
            set
            {
                FSLogger.InfoC("request : %s1 -> %s2", s1: FSLogger.GetEnumName(currentMode), s2: FSLogger.GetEnumName(value));
                // The Vdb key is written only on a move into a new state class. Example: Home to
                // System goes Full to Partial and writes "partial"; PartialUI to System stays
                // Partial and writes nothing; moving to a None-class mode writes nothing.
                if(GetShowModeState(value)==ShowModeState.Partial)
                {
                    if(GetShowModeState(currentMode.Value) != ShowModeState.Partial)
                        Singleton<Vdb>.GetInstance().SetCustomKey("current_showmode", "partial");
                }
                else if (GetShowModeState(value) == ShowModeState.Full)
                {
                    if (GetShowModeState(currentMode.Value) != ShowModeState.Full)
                        Singleton<Vdb>.GetInstance().SetCustomKey("current_showmode", "full");
                }
                currentMode = value;
                // The Vconf key is skipped when the logger has no name for the mode.
                if(FSLogger.GetEnumName(currentMode)!=null)
                    Tizen.TV.System.Vconf.SetString("memory/eden/current_show_mode", FSLogger.GetEnumName(currentMode));
            }
        }

        /// <summary>
        /// Groups show modes into Partial, Full or None; any mode not listed here falls to None.
        /// </summary>
        public static ShowModeState GetShowModeState(ShowMode mode)
        {
            switch (mode)
            {
                case ShowMode.System:
                case ShowMode.SystemLauncher:
                case ShowMode.PartialUI:
                    return ShowModeState.Partial;
                case ShowMode.Home:
                case ShowMode.PartialUIWithHome:
                    return ShowModeState.Full;
                default:
                    return ShowModeState.None;
            }
        }

        public static string APP_TITLE { get; set; }

        /// <summary>
        /// Null until first set or first loaded from config.
        /// </summary>
        private static string currShowState = null;

        public static string CurrentShowState
        {
            get
            {
                // Lazily loads the state saved in config; if the lookup fails the getter keeps
                // returning null and retries on the next read.
                if(string.IsNullOrEmpty(currShowState))
                {
                    string value;
                    if (FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.show_window_state, out value))
                    {
                        currShowState = value;
                    }
                }
                return currShowState;
            }
            set
            {
                FSLogger.InfoC("request : %s1 -> %s2", s1: currShowState, s2: value);
                if(currShowState != value)
                {
                    try
                    {
                        // Entering partial_menu stores "partial" in config, shrinks the window
                        // size hint, minimizes the UI type and hides the wind.
                        if (value == "partial_menu")
                        {
                            FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.show_window_state, "partial");

                            SetWindowHintWindowSize(false);
                            SetUIType(Tizen.TV.Application.UIType.Minimized);
                            WindManager.GetWind().HideWind();
                        }
                        else if (String.IsNullOrEmpty(currShowState) || currShowState == "partial_menu")
                        {
                            FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.show_window_state, "full");
                            SetWindowHintWindowSize(true);
                            SetUIType(Tizen.TV.Application.UIType.Application);
                        }
                        else
                        {
                        }
                    }
                    catch (Exception e)
                    {
                        // A failure here is logged and the opacity step below still runs.
                        FSLogger.Exception(e);
                    }

                    // Full state makes the window opaque and sets the FPS limit hint to deny.
                    if (value == "full")
                    {
                        Tizen.NUI.Window.Instance.SetOpaqueState(true);
                        Tizen.NUI.Window.Instance.SetTransparency(false);
                        SetWindowHintLimitFPS(false);
                    }
                    else if (String.IsNullOrEmpty(currShowState) || currShowState == "full")
                    {
                        Tizen.NUI.Window.Instance.SetOpaqueState(false);
                        Tizen.NUI.Window.Instance.SetTransparency(true);
                        SetWindowHintLimitFPS(true);
                    }
                    else
                    {
                    }
                    // Stored after both blocks, so each comparison above sees the previous state.
                    currShowState = value;
                    FSLogger.InfoC("Done");
                }
            }
        }

        private static uint? hintIdLimitFPS = null;
        private static string currentLimitFPS = null;
        /// <summary>
        /// The hint is added once and its ID cached; later calls only update its value when it
        /// differs from the cached one, so repeated calls with the same flag do not touch the
        /// window. True maps to "accept", false to "deny".
        /// </summary>
        public static void SetWindowHintLimitFPS(bool enableLimitFPS)
        {
            var newValue = enableLimitFPS ? "accept" : "deny";
            if(!hintIdLimitFPS.HasValue)
            {
                currentLimitFPS = newValue;
                hintIdLimitFPS = Tizen.NUI.Window.Instance.AddAuxiliaryHint("wm.monitor.limit.fps", newValue);
                FSLogger.InfoC("wm.monitor.limit.fps -> %s1, hintId = %d1", hintIdLimitFPS.Value, s1: newValue);
            }
            else if(currentLimitFPS != newValue)
            {
                currentLimitFPS = newValue;
                Tizen.NUI.Window.Instance.SetAuxiliaryHintValue(hintIdLimitFPS.Value, newValue);
                FSLogger.InfoC("wm.monitor.limit.fps -> %s1, hintId = %d1", hintIdLimitFPS.Value, s1: newValue);
            }
        }

        private static uint? hintIdWindowSize = null;
        private static string currentWindowSize = null;
        /// <summary>
        /// Same add-once, update-on-change pattern as the FPS hint, for the partial content size
        /// hint: true gives "full", false gives "partial".
        /// </summary>
        private static void SetWindowHintWindowSize(bool full)
        {
            var newValue = full ? "full" : "partial";
            if (!hintIdWindowSize.HasValue)
            {
                currentWindowSize = newValue;
                hintIdWindowSize = Tizen.NUI.Window.Instance.AddAuxiliaryHint("wm.policy.win.partial.content.size", newValue);
                FSLogger.InfoC("wm.policy.win.partial.content.size -> %s1, hintId = %d1", hintIdWindowSize.Value, s1: newValue);
            }
            else if (currentWindowSize != newValue)
            {
                currentWindowSize = newValue;
                Tizen.NUI.Window.Instance.SetAuxiliaryHintValue(hintIdWindowSize.Value, newValue);
                FSLogger.InfoC("wm.policy.win.partial.content.size -> %s1, hintId = %d1", hintIdWindowSize.Value, s1: newValue);
            }
        }

        public static string PARTIAL_UI_TYPE
        {
            get; set;

        }

        /// <summary>
        /// Timed by CheckTime for the duration of the call; exceptions thrown by starting the call
        /// are logged and not rethrown.
        /// </summary>
        private static void SetUIType(Tizen.TV.Application.UIType uIType)
        {
            try
            {
                using(new CheckTime("SetUIType"))
                    Tizen.TV.Application.AppContextExtension.SetUITypeAsync(uIType);
            }
            catch(Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// Starts as false, so an initial assignment of false raises no event.
        /// </summary>
        private static bool? windowFocused = false;
        public static bool WindowFocused
        {
            get
            {
                if (!windowFocused.HasValue)
                    windowFocused = false;
                return windowFocused.Value;
            }
            set
            {
                // Invokes before storing, so a handler that reads WindowFocused still sees the
                // previous value.
                if (!windowFocused.HasValue || windowFocused.Value != value)
                {
                    WindowFocusChanged?.Invoke(value);
                    windowFocused = value;
                }
            }
        }

        private static bool? portraitMode = false;
        public static bool PortraitMode
        {
            get
            {
                if (!portraitMode.HasValue)
                    portraitMode = false;
                return portraitMode.Value;
            }
            set => portraitMode = value;
        }

        private static bool? longPressed = false;
        public static bool LongPressed
        {
            get
            {
                if (!longPressed.HasValue)
                    longPressed = false;
                return longPressed.Value;
            }
            set
            {
                longPressed = value;
            }
        }
        private static bool? movingState = null;
        public static bool MovingState
        {
            get
            {
                if (!movingState.HasValue)
                    movingState = false;
                return movingState.Value;
            }
            set
            {
                // The in-memory value is kept even when the Vconf write fails; the failure is only
                // logged.
                movingState = value;
                int ret = Tizen.TV.System.Vconf.SetInt("memory/eden/move_mode", movingState == true ? 1 : 0);
                if (ret != (int)Tizen.TV.System.Vconf.VconfResult.Ok)
                {
                    FSLogger.ErrorC("Vconf.SetInt(memory/eden/move_mode) error. ret: %d1", ret);
                }
            }
        }
        public static bool LowMemory { get; set; } = false;

        public static bool LineEffect { get; set; } = false;

        private static bool? menuDisplayed = null;
        public static bool MenuDisplayed
        {
            get
            {
                if (!menuDisplayed.HasValue)
                    menuDisplayed = false;
                return menuDisplayed.Value;
            }
            set
            {
                menuDisplayed = value;
            }
        }
        private static bool? externalPageDisplayed = null;
        public static bool ExternalPageDisplayed
        {
            get
            {
                if (!externalPageDisplayed.HasValue)
                    externalPageDisplayed = false;
                return externalPageDisplayed.Value;
            }
            set
            {
                externalPageDisplayed = value;
            }
        }

        /// <summary>
        /// Read as Normal until set.
        /// </summary>
        private static AutoPlayType ? autoPlayTimeForTV = null;
        public static AutoPlayType AutoPlayTimeForTV
        {
            get
            {
                if (!autoPlayTimeForTV.HasValue)
                    autoPlayTimeForTV = AutoPlayType.Normal;
                return autoPlayTimeForTV.Value;
            }
            set
            {
                autoPlayTimeForTV = value;
            }
        }

        private static bool? tvsSession = null;
        public static bool TvsSession
        {
            get
            {
                if (!tvsSession.HasValue)
                    tvsSession = false;
                return tvsSession.Value;
            }
            set
            {
                tvsSession = value;
            }
        }
        /// <summary>
        /// Set only by the ColdbootMode setter and disposed by its getter.
        /// </summary>
        private static Timer checkTimer = null;
        private static bool? coldbootMode = null;
        public static bool ColdbootMode
        {
            get
            {
                // An unset mode reads as false, and the timer is left alone.
                if(!coldbootMode.HasValue)
                {
                    FSLogger.DebugC("no value!");
                    return false;
                }
                else
                {
                    // Reading false is when the running timer is stopped and disposed, so it is
                    // released lazily on the first read after the mode becomes false.
                    if (coldbootMode == false)
                    {
                        checkTimer?.Stop();
                        checkTimer?.Dispose();
                        checkTimer = null;
                    }
                    return coldbootMode.Value;
                }
            }
            set
            {
                // The 60 second timer is started only when the first assignment is true; later
                // assignments, or a first assignment of false, start none.
                if(!coldbootMode.HasValue)
                {
                    if(value == true)
                    {
                        checkTimer = new Timer(60 * 1000);
                        checkTimer.Tick += (obj, args) =>
                        {
                            // Clears the mode one minute after the first true assignment;
                            // returning true keeps the timer running until the getter disposes it.
                            coldbootMode = false;
                            return true;
                        };
                        checkTimer.Start();
                    }
                }
                coldbootMode = value;
            }
        }

        private static bool pauseWithShow = false;

        public static bool PausedWithShow
        {
            get
            {
                return pauseWithShow;
            }
            set
            {
                // The Vdb key is written only when the flag changes.
                if(pauseWithShow != value)
                {
                    pauseWithShow = value;
                    Singleton<Vdb>.GetInstance().SetCustomKey("need_return", value);
                }
            }
        }

        private static bool? pigAutoplaySupport = null;
        public static bool PIGAutoplaySupport
        {
            get
            {
                if(!pigAutoplaySupport.HasValue)
                {
                    // Read from system info once and cached for the process lifetime.
                    pigAutoplaySupport = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/eden.pig_autoplay_support");
                }
                return pigAutoplaySupport.Value;
            }
        }

        private static uint window_hint_tvs_id = 0;
        private static uint WindowHintTvsId
        {
            get
            {
                // Zero means the hint has not been added. When PIG autoplay is unsupported the ID
                // stays 0, so every access re-checks support and logs again.
                if(window_hint_tvs_id == 0)
                {
                    if(PIGAutoplaySupport)
                    {
                        window_hint_tvs_id = Tizen.NUI.Window.Instance.AddAuxiliaryHint("wm.tvs.win.use.tvs", "1");
                    }
                    FSLogger.InfoC("tvs hint id = %d1...", window_hint_tvs_id);
                }

                return window_hint_tvs_id;
            }
        }

        private static string windowHintTvsState = null;
        public static string WindowHintTvsState
        {
            get
            {
                // Without PIG autoplay support this returns "0" without touching the window;
                // otherwise it reads the live hint value.
                return PIGAutoplaySupport ? Tizen.NUI.Window.Instance.GetAuxiliaryHintValue(WindowHintTvsId) : "0";
            }
            set
            {
                // Compares against the last value written by this setter, not the live hint, so
                // unsupported devices and repeated values cause no window call.
                if(PIGAutoplaySupport && windowHintTvsState != value)
                {
                    Tizen.NUI.Window.Instance.SetAuxiliaryHintValue(WindowHintTvsId, value);
                    FSLogger.InfoC("tvs hint change - %s1", s1: value);
                    windowHintTvsState = value;
                }
            }
        }

        /// <summary> 
        /// true(Partial) | current window size[ ?x 1080] 
        /// false(Full) | current window size[ ?x 2160] or current window size[ ?x 2880] 
        /// default full
        /// </summary> 
        private static bool ?  isWideWindow = null;
        /// <returns> 
        /// true(Partial) | current window size[ ?x 1080] 
        /// false(Full) | current window size[ ?x 2160] or current window size[ ?x 2880] 
        /// default full
        /// </returns>
        public static bool IsWideWindow
        {
            get
            {
                // Computed once and cached; a missing or zero-sized window unit size leaves it
                // false for good.
                if (!isWideWindow.HasValue)
                {
                    isWideWindow = false;
                    var windowUnitSize = Tizen.TV.FLUX.TVWindow.GetWindowUnitSize(Tizen.NUI.Window.Instance);
                    if (windowUnitSize != null && windowUnitSize.Height != 0 && windowUnitSize.Width != 0)
                    {
                        // Sorting the sides into long and short makes the test independent of
                        // orientation.
                        int width = windowUnitSize.Width > windowUnitSize.Height ? windowUnitSize.Width : windowUnitSize.Height;
                        int height = windowUnitSize.Width > windowUnitSize.Height ? windowUnitSize.Height : windowUnitSize.Width;
                        // Integer form of long/short >= 7/3. Example: 3840x1080 gives 11520 >=
                        // 7560, so wide; 3840x2160 gives 11520 < 15120, so not wide.
                        if (width * 3 >= height * 7)
                        {
                            FSLogger.ErrorC("windowSize[%d1x%d2], isWideWindow[T]", windowUnitSize.Width, windowUnitSize.Height);
                            isWideWindow = true;
                        }
                    }
                }
                return isWideWindow.Value;
            }

        }

        private static FocusState focusedState = null;
        public static FocusState FocusedState
        {
            get
            {
                // A null state, whether never set or set to null, is replaced with a new None
                // state on the next read.
                if (focusedState == null)
                {
                    focusedState = new FocusState(FocusType.None);
                }
                return focusedState;
            }
            set
            {
                focusedState = value;
            }
        }

        public static FocusType FocusedViewType()
        {
            return FocusedState.Type;
        }

        public static bool IsFocused(FocusType type)
        {
            return FocusedState.Type == type;
        }

        /// <summary>
        /// Maps the focused area to the area focus should return to: menus map to their page, and
        /// SideBar or any unlisted type maps to SideBar.
        /// </summary>
        public static FocusType ReturnFocusType()
        {
            switch (FocusedState.Type)
            {
                case FocusType.SideBar:
                    return FocusType.SideBar;
                case FocusType.Page:
                case FocusType.LauncherMenu:
                    return FocusType.Page;
                case FocusType.SystemPage:
                case FocusType.SystemMenu:
                    return FocusType.SystemPage;
                case FocusType.PartialPage:
                case FocusType.PartialMenu:
                    return FocusType.PartialPage;
                case FocusType.ExternalPage:
                    return FocusType.ExternalPage;
                default:
                    return FocusType.SideBar;
            }
        }

        public static FLUX.Component.ScrollView.ScrollItemLayout.ScrollTypes CurrentScrollType { get; set; } = FLUX.Component.ScrollView.ScrollItemLayout.ScrollTypes.Focus;
        public static bool IsResume { get; set; } = false;
        public static bool IsResumeByReturnOrExit { get; set; } = false;
        public static bool ShowLoading { get; set; } = false;
        public  static RecentAppSupportType ShownWithRecentApp { get; set; } = RecentAppSupportType.None;

        /// <summary>
        /// 킥성별로 partial window Geometry가 변경 되지 않도록 사용 된다.
        /// true : TVSP => TVSP UI App으로 변경 되었거나 system mode로 CSA App Model Plugin으로 launch 되어 UI App으로 동작 되는 케이스에 사용된다.
        /// false : TVSP => TVSP UI App으로 변경 되었거나 system mode로 CSA App Model Plugin으로 lauch되어 UI App이 되지 않은 케이스에 사용된다.
        /// </summary>
        public static bool DisableAutoUpdateVideoGeometry { get; set; } = false;
        public static bool ManualScreenGeometryUpdate { get; set; } = false;
        public static CoBA.BPI.RemoteType LastInputRemoteType { get; set; } = CoBA.BPI.RemoteType.Touch;

        /// <summary>MoveDirection
        /// 현재 FocusMove Direction
        /// </summary>

        public static FocusMoveDirection CurrentFocusDirection { get; set; } = FocusMoveDirection.None;
        public static bool IsQuickLauncherMode { get; set; } = false;

        public static SidebarState SidedbarState { get; set; } = SidebarState.None;
        /// <summary>
        /// Swaps only Left and Right; any other direction, including None, is left unchanged.
        /// </summary>
        public static void ReverseCurrentDireciton()
        {
            if (CurrentFocusDirection == FocusMoveDirection.Left)
                CurrentFocusDirection = FocusMoveDirection.Right;
            else if (CurrentFocusDirection == FocusMoveDirection.Right)
                CurrentFocusDirection = FocusMoveDirection.Left;
        }
    }
}
