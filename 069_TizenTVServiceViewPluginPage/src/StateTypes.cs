namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>How the home screen is shown (CurrentState.CurrentMode).</summary>
    public enum ShowMode
    {
        None,
        Unknown,
        Home,
        // 005's names of these modes follow them (FullView.ChangeMode: Home, System, PartialUI, PartialUIWithHome;
        // a key or launch for the partial UI while hidden opens the system pages over the app, System, which
        // WindowHider calls PARTIAL_MENU with its show state "partial_menu"). Each stands
        // after its mode's name so that ToString gives that name (written to vconf memory/eden/current_show_mode);
        // HomeKeysTests checks it.
        SPREADED_HOME = Home,
        System,
        SYSTEM_FULLSCREEN = System,
        PARTIALGUIKEY = System,
        PARTIALGUIOPEN = System,
        PARTIAL_MENU = System,
        SystemLauncher,
        PartialUI,
        APP_DIMMING = PartialUI,
        PartialUIWithHome,
        APP_DIMMING_WITH_HOME = PartialUIWithHome,
        PartialLauncher,
        PartialLauncherWidget,
        PartialSystem,
        Pip,
        APP,
        FULL,
        Full,
        GAME,
        MULTIVIEW,
        PARTIAL,
        PARTIALGUI,
        SELECTED,
        SPREADED,
        SYSTEM,
        // Names the home app (005) uses.
        SYSTEM_PARTIAL,
        SELECTED_SOURCE_WITH_MLED,
        MULTIVIEW_FULL,
        FULL_MENU,
    }

    /// <summary>The kind of a show mode: partial (system UI over an app), full (home) or neither.</summary>
    public enum ShowModeState
    {
        None,
        Partial,
        // 005's names of the two kinds (FullView; WindowHider: a partial mode hides on Back and on the auto-hide timer).
        PartialScreen = Partial,
        X7SHOW = Partial,
        Full,
        FullScreen = Full,
        AOT,
        HomeScreen,
        ON,
        X,
    }

    /// <summary>Which area holds the focus.</summary>
    public enum FocusType
    {
        None,
        SideBar,
        Page,
        LauncherMenu,
        SystemPage,
        SystemMenu,
        PartialPage,
        PartialMenu,
        ExternalPage,
        BOTTOM_PANEL,
        DimSidebar,
        Dimmed,
        Hidden,
        LIB,
        MainPage,
        Menu,
        MenuAndPartialMenu,
        NAVIGATION,
        NONE,
        PAGE,
        PageView,
        PartialLauncher,
        PartialSidebar,
        PartialWidget,
        PopUp,
        SIDEBAR_ITEM,
        SYSTEM,
        SYSTEM_PAGE,
        SideBarAndPartialMenu,
        SideBarAndPartialUI,
        SideBarAndSystem,
        Sidebar,
        System,
        SystemPageCapture,
        TILEPLUGIN,
        TILE_FOCUSED,
        TOP_PANEL,
        TopBar,
        VOICE,
        // The name the home controller (005) sends for the side bar.
        SIDE_BAR = SideBar,
    }

    /// <summary>The focused area (CurrentState.FocusedState), sent with focus view events.</summary>
    public class FocusState
    {
        public FocusState(FocusType type)
        {
            Type = type;
        }

        public FocusType Type { get; }

        public override string ToString()
        {
            return Type.ToString();
        }
    }

    public enum FocusMoveDirection
    {
        None,
        Left,
        Right,
        Up,
        Down,
    }

    public enum SidebarState
    {
        None,
        Displaying,
        Hideing,
        INVISIBLE,
    }

    /// <summary>Whether the home screen is shown together with the recent apps.</summary>
    public enum RecentAppSupportType
    {
        None,
        Allowed,
        Blocked,
        Disallowed,
        FULL,
        NONE,
        NOT,
        OVERLAY,
        // Names the home app (005) uses.
        NOT_SELECTED,
        FULL_LAUNCHER,
    }

    /// <summary>The page the home screen shows.</summary>
    public static partial class CurrentStateManager
    {
        public static Tile SelectedPageTile { get; set; }

        /// <summary>The tile that has the focus on the home screen.</summary>
        public static Tile FocusedPageTile { get; set; }
    }

    /// <summary>A listener of view events (ViewEventHandler); true consumes the event.</summary>
    public interface IViewListener
    {
        bool OnViewEvent(ViewEvent e, ViewEventArgs param);
    }

    /// <summary>Events the home screen parts send each other through ViewEventHandler.</summary>
    public enum ViewEvent
    {
        BOOT_REMOTE_CONTROL_CHECK_SYSTEMAPP_AVAIL,
        CSFS_WINDOW_HOME,
        ChangeFocusBtAppIcon,
        ChangeFocusToMain,
        CloseAddAccountPopup,
        ClosePIP,
        DISPLAY_OPEN_QUICKSETTING,
        DirectKeyFocusToSystem,
        ExitSideMenu,
        FOCUS_ON_SHOW,
        FocusChangeEvent,
        FocusChanged,
        FocusToMenu,
        FocusToPage,
        FocusToSideBar,
        FocusTransition,
        GUI_SHOW,
        HIDE_PAGE,
        HideOnSelectLoading,
        HidePartialUI,
        HideSideMenuToastPopup,
        KEY_POSTED,
        KeyEvent,
        LaunchApp,
        LoadPage,
        MULTIVIEW_CONTROL,
        MenuFocusChanged,
        MenuKeyPartialPressed,
        MoveModeChanged,
        NotifyContents,
        OnScreenView,
        PAGE_CHANGE_FOCUS,
        PAGE_FOCUS_FORCE,
        PAGE_FOCUS_LIMITED_WITH_ANGLE,
        PageUpdateDone,
        Paused,
        PopFocus,
        PopUpVisibilityChanged,
        QUICKLAUNCH_CONTROL,
        RefreshSdbEvent,
        RegisterBreakEventManager,
        RequestFocus,
        RequestFocusSideBar,
        RequestPreloading,
        SET_FIRST_FOCUS,
        SET_FOCUS,
        SHOW_MENU_BY_KEY,
        SHOW_PROVIDER,
        SWITCH_PAGE,
        SetFocus,
        ShowOnSelectLoading,
        ShowOrHidePageLoadingView,
        SideBarFocusChanged,
        SidebarNoFocusEvent,
        SourceLaunchEvent,
        Start,
        StopFocusTransition,
        SwitchChildVisibility,
        SwitchPageRequested,
        SystemEvent,
        UPDATE_MLED_STATE,
        UPDATE_SELECTED_SOURCE_WITH_MLED,
        Value,
        ViewViewGetFocused,
        WIDGET_VISIBLE_CHANGCE,
        // ImplNUI's name for a widget's popup shown or hidden (visible, dim type).
        WINDOW_SUSPEND = PopUpVisibilityChanged,
        WidgetEvent,
    }
}
