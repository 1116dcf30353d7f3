namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>How the home screen is shown (CurrentState.CurrentMode).</summary>
    public enum ShowMode
    {
        None,
        Unknown,
        Home,
        System,
        SystemLauncher,
        PartialUI,
        PartialUIWithHome,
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
        PARTIALGUIKEY,
        PARTIALGUIOPEN,
        SELECTED,
        SPREADED,
        SYSTEM,
        // Names the home app (005) uses.
        SPREADED_HOME,
        APP_DIMMING_WITH_HOME,
        SYSTEM_FULLSCREEN,
        APP_DIMMING,
        SYSTEM_PARTIAL,
        PARTIAL_MENU,
        SELECTED_SOURCE_WITH_MLED,
        MULTIVIEW_FULL,
        FULL_MENU,
    }

    /// <summary>The kind of a show mode: partial (system UI over an app), full (home) or neither.</summary>
    public enum ShowModeState
    {
        None,
        Partial,
        Full,
        AOT,
        FullScreen,
        HomeScreen,
        ON,
        PartialScreen,
        X,
        // Names the home app (005) uses.
        X7SHOW,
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
        WINDOW_SUSPEND,
        WidgetEvent,
    }
}
