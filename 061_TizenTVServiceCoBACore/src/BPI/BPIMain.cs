using System.Collections.Generic;

namespace Tizen.TV.Service.CoBA.BPI
{
    /// <summary>The application side of the presentation: the presentation owns the application loop
    /// and hands each lifecycle call to every registered BPIMain.</summary>
    public interface BPIMain
    {
        string Title { get; }

        void OnCreate();

        void OnAppControlReceived(AppControlEventArgs e);

        void OnShow();

        void OnHide();

        void OnPause();

        void OnResume();

        void OnTerminate();

        void OnLowMemory();

        void OnLocaleChanged(string locale);
    }

    /// <summary>An app control as the presentation hands it to BPIMain: its extra data and caller.</summary>
    public class AppControlEventArgs
    {
        public Dictionary<string, string> control;

        public string CallerAppId;

        public Tizen.Applications.ReceivedAppControl receivedApp;
    }

    /// <summary>Receives the presentation's UI events.</summary>
    public interface OnBPIListener
    {
        void OnBPIEvent(BPIEvent e);
    }

    /// <summary>UI events of the presentation (both spellings callers use).</summary>
    public enum BPIEvent
    {
        Show,
        ShowDone,
        ShowFinished,
        HideDone,
        FirstScreenReady,
        FIRST_SCREEN_STATE_CHANGED,
        ComponentDidAppearAll,
        HomeButton,
        MBM,
        INPUT_SELECTOR_VIEW,
        INPUT_SELECTOR_BACK,
        SHOW_FULL_BROWSER,
        HOME_HIDE_BROWSER,
        CHANGED_LAYOUT_TO_CATEGORY,
        INVOKE_KPI_EVENT,
        HIDE_SIDEBAR,
        QA_REWIND_KEY,
        QA_UP_EXIT_KEY,
        QA_DONE_KEY,
        QA_MESSAEGE_FOCUS_OUT,
        EVENT_EXTERNAL_SYSTEM_INPUT,
        KEY_EXIT,
        BPIEvent_AppMenu,
        BlockKeyRepeat,
        UnblockKeyRepeat,
        ResumeCompleted,
        STARTED,
        GUI_SHOW_FINISH,
        GUI_SHOW_FINISHED = GUI_SHOW_FINISH,
        FINISH_BOOTUP,
        CSInitCompleted,
        EDENVIEW_CLOSE,
        SVP_TOGGLE,
        X7SHOW_UI_HIDE,
        INTERNET_CONNECTION_TIMER,
        AftershowlauncherHome,
        FS_BPI_EVENT_FS_SIDEBAR_DISPLAY_STARTED,
        FS_BPI_EVENT_FS_SIDEBAR_HIDE_STARTED,
        CoBA_UI_BPI_EVENT_COMPONENT_HIDE,
        CoBA_UI_BPI_EVENT_KEY_SOURCE_RELEASED,
    }

    /// <summary>Dimming behind a popup or a partial view (every spelling callers use).</summary>
    public enum DimType
    {
        NONE,
        Normal,
        FULL,
        FullScreen = FULL,
        DIM_TYPE_FULLSCREEN = FULL,
        WHOLE,
        TRANSPARENT,
        Opacity,
        INTERNAL_BLUR,
        OnDim,
        Disabled,
        AliveSinceLaunch,
        Show,
        Hide,
        TV,
        Show_Dim_NowPlaying,
        SPIMP_DIM_NONE = NONE,
        SPIMP_DIM_BACK,
    }

    public enum VisibleType
    {
        All,
    }

    /// <summary>The remote control in use.</summary>
    public enum RemoteType
    {
        UNKNOWN,
        NONE,
        IR,
        Ir = IR,
        IR_BLASTER,
        Bt,
        Touch,
        SMART_REMOTE,
        SMART_SERIES,
        FORCE_SERIES,
        CLASSIC_SERIES,
    }

    /// <summary>Maps an image URL to a local path (requestNotify: call NotifyDownloadDone when it arrives).</summary>
    public delegate string GetPathHandler(string url, bool requestNotify);

    /// <summary>Asks whether a view is showing now.</summary>
    public delegate bool CheckShowStatusHandler();

    /// <summary>Tells that the presentation has done with an image.</summary>
    public delegate void UseDoneImageHandler(string url);

    /// <summary>A view of another module that the presentation hides together with its own popups.</summary>
    public interface ExternalWidget
    {
        void OnHide();
    }
}
