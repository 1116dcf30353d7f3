/*
 * Runs the launcher's full view. It builds a FullView and then turns window focus changes, two
 * accessibility config keys, touch input and events dispatched by ViewEventHandler into focus
 * moves, loading indicators, page switches and key-driven system focus. Start must run before the
 * other calls because it creates fullView and registers every listener, and Stop removes them
 * again. Most shared state lives in the static CurrentState and GUIDef flags. While
 * GUIDef.DUMMY_FOCUS is set, focus requests are parked in initFocusViewEvent and replayed on the
 * first window focus gain. A cold-boot wait (waitDPI06) holds back window focus handling until a
 * DPI06Finished widget action or the retry limit ends it through EndWaitSystem.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Page;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Application.Window;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.FLUX.Component;
using Tizen.TV.UIFW.UIConfig;
using Tizen.Tv.App.CoBA.Edenview.ResourceGUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tizen.Applications;


namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    internal class ViewController : IConfigIntListener, IViewListener
    {
        /// <summary>
        /// Polling interval for waitSystemTimer. With the retry count below, CheckDPI06 stops the
        /// poll when retryCount reaches 301. That is the 302nd tick, about 90.6 seconds at 300 ms
        /// each.
        /// </summary>
        private static readonly uint WAIT_SYSTEM_RETRY_INTERVAL_MSEC = 300;
        private static readonly int WAIT_SYSTEM_RETRY_COUNT = 300;

        /// <summary>
        /// Created by CreateFullView during Start and set to null by Stop. Most methods dereference
        /// it without a null check, so they must only be called between Start and Stop.
        /// </summary>
        private FullView fullView = null;
        /// <summary>
        /// A focus request parked while GUIDef.DUMMY_FOCUS is set, together with its args. A later
        /// parked request overwrites an earlier one, so only the last is replayed (and cleared) on
        /// the first window focus gain.
        /// </summary>
        private ViewEvent? initFocusViewEvent = null;
        private ViewEventArgs initFocusViewEventArgs = null;


        /// <summary>
        /// Set by RequestMenu. A FocusTransition to a SideBarAndPartialMenu state reads it: when it
        /// is false the AftershowlauncherHome BPI event is sent. The flag is cleared either way.
        /// </summary>
        private bool menuRequested = false;

        /// <summary>
        /// Passed through to fullView.SwitchPage for every WidgetEvent page switch.
        /// </summary>
        private bool callByResume = false;

        /// <summary>
        /// One-shot timeout for the on-select loading indicator. ShowOnSelectLoading sets its
        /// interval and starts it; its tick hides the indicator and re-applies the current focus.
        /// </summary>
        private Timer LoadingTimer = null;

        private Dictionary<string, string> maintenanceModeExtension = null;

        /// <summary>
        /// Created once by the first StartWaitDPI06Ready call that has to wait. It ticks every 300
        /// ms through CheckDPI06 until that returns false.
        /// </summary>
        private Timer waitSystemTimer = null;

        /// <summary>
        /// At most one retry timer exists. RequestMove disposes the previous one before creating a
        /// new one, and a successful move stops it.
        /// </summary>
        private Timer retryRequsetMoveTimer = null;

        /// <summary>
        /// Optional. When the DPI06 wait ends through CheckDPI06 it is told TriggerFirstScreenDone;
        /// null skips that call.
        /// </summary>
        private CsfsShowController showController = null;

        /// <summary>
        /// True only during the cold-boot wait set up by SetWaitDPI06Ready. While it is true,
        /// WindowFocusChanged just records the event. The 300 ms timer started by EndWaitSystem
        /// clears it.
        /// </summary>
        private bool waitDPI06 = false;

        // waitSystemTimer가 호출되는 상황이 여러가지 있을 수 있어서,
        // 최초 1회만 진입할 수 있도록 확인하는 변수 추가
        private bool needToCallEndWaitSystem = true;

        /// <summary>
        /// The last window focus change that arrived during the wait. The post-wait timer tick
        /// replays it once and then clears both fields.
        /// </summary>
        private bool windowFocusChange = false;
        private Window.FocusChangedEventArgs windowFocusChangedEvent = new Window.FocusChangedEventArgs();

        /// <summary>
        /// OR-ed into CheckNotArrivedKeyEvent while the window is focused. Set by the
        /// BreakEventManager widget action and reset to false by breakEventManagerResetTimer.
        /// </summary>
        private bool breakEventManager = false;
        /// <summary>
        /// Set by the DPI06Finished widget action and never cleared here. Once it is true, the next
        /// CheckDPI06 call ends the wait.
        /// </summary>
        private bool dPI06Finished = false;
        private Timer breakEventManagerResetTimer = null;
        /// <summary>
        /// 300 ms delay started (or restarted) by EndWaitSystem. Its tick ends the deferral of
        /// window focus handling.
        /// </summary>
        private Timer windoFocusAfterFinishedDPI06Timer = null;

        /// <summary>
        /// Tile id remembered while the password verification widget runs. OnSourceCallback or
        /// OnSettingCallback uses it and then clears it.
        /// </summary>
        private string focusTileAOT = null;

        /// <summary>
        /// Created lazily on the first touch down or motion in projector mode. Its tick stops the
        /// infinite boost.
        /// </summary>
        private Timer touchBoostStopTimer = null;

        /// <summary>
        /// Toast handed over through WidgetManager.ShowLauncherToastEvent. It is held until the
        /// next RequestMenu shows it and clears it.
        /// </summary>
        private PopupToast launcherToast = null;

        private delegate void DelegateWindowFocusChanged(object sender, Window.FocusChangedEventArgs focusChangedEventArgs);
        /// <summary>
        /// Mirrors the handler that Start attaches to Window.Instance.FocusChanged. Stop clears it.
        /// </summary>
        private DelegateWindowFocusChanged backupWindowFocusChanged = null;

        /// <summary>
        /// Guards the single re-post of a focus gain that arrives while the launcher is not shown.
        /// The first gain sets it and re-posts; the re-posted call sees it set, handles the gain
        /// and resets it.
        /// </summary>
        private bool preWindowFocusGained = false;


        /// <summary>
        /// The loading timer's tick returns false, so each Start of that timer fires at most once.
        /// The touch interceptor is attached only on projector devices, matching the removal in
        /// Stop.
        /// </summary>
        public ViewController()
        {
            if (LoadingTimer == null)
            {
                LoadingTimer = new Timer(10000);
                LoadingTimer.Tick += (source, e) =>
                {
                    LoadingTimerTick();
                    return false;
                };
            }

            if (windoFocusAfterFinishedDPI06Timer == null)
            {
                windoFocusAfterFinishedDPI06Timer = new Timer(300);
                windoFocusAfterFinishedDPI06Timer.Tick += WindoFocusAfterFinishedDPI06TimerTick;
            }

            if (FSSystemProperty.IsProjector)
                Window.Instance.InterceptTouchEvent += new ReturnTypeEventHandler<object, Window.TouchEventArgs, bool>(InterceptTouchEvent);
        }


        /// <summary>
        /// Returning false makes this a one-shot tick. It first clears waitDPI06 so that
        /// WindowFocusChanged no longer defers, and only then replays the recorded focus change,
        /// with a null sender.
        /// </summary>
        private bool WindoFocusAfterFinishedDPI06TimerTick(object source, Timer.TickEventArgs e)
        {
            waitDPI06 = false;

            // waitSystemTimer 시작시에 사용했던 windowFocusChange와 windowFocusChangedEvent를 사용하여 WindowFocusChanged 함수가
            // 어디선가 호출당했다고 가정함
            if (windowFocusChange && windowFocusChangedEvent != null)
            {
                FSLogger.InfoC("Call WindowFocusChanged");
                WindowFocusChanged(null, windowFocusChangedEvent);
                windowFocusChange = false;
                windowFocusChangedEvent = null;
            }

            return false;
        }

        /// <summary>
        /// Runs 1 s after the timer was last started by InterceptTouchEvent and stops the infinite
        /// boost requested there.
        /// </summary>
        private bool boostStopTimerTick(object source, Timer.TickEventArgs e)
        {
            BoostingControl.GetInstance().InfiniteBoostRequestStop();
            touchBoostStopTimer?.Stop();
            return true;
        }

        /// <summary>
        /// Acts only when the current input device is Touch. Any point in Down or Motion state
        /// counts as touching. For example, a two-point touch with one point Up and one in Motion
        /// still starts the boost and arms the 1 s stop timer.
        /// </summary>
        private bool InterceptTouchEvent(object source, Window.TouchEventArgs e)
        {
            CursorMgrUtilExtension.DevClass currentInputDevice = Singleton<FSInputDeviceManager>.GetInstance().CurrentInputDevice;

            if (currentInputDevice != CursorMgrUtilExtension.DevClass.Touch)
                return false;

            int pointCount = (int)e.Touch.GetPointCount();
            bool isTouchDown = false;

            for (int i = 0; i < pointCount; i++)
            {
                if (e.Touch.GetState((uint)i) == PointStateType.Down)
                    isTouchDown = true;
                else if (e.Touch.GetState((uint)i) == PointStateType.Motion)
                    isTouchDown = true;
            }

            if (isTouchDown)
            {
                if (touchBoostStopTimer == null)
                {
                    touchBoostStopTimer = new Timer(1000);
                    touchBoostStopTimer.Tick += boostStopTimerTick;
                }
                touchBoostStopTimer?.Start();

                BoostingControl.GetInstance().InfiniteBoostRequestStart();
            }

            // Returning false lets the window go on delivering the touch normally; this handler
            // only adds the boost.
            return false; // to pass to default behavior
        }


        /// <summary>
        /// Called when the loading timeout expires, or early from ShowToastPopupState. It hides the
        /// indicator and re-applies the current focus type without default focus.
        /// </summary>
        private void LoadingTimerTick()
        {
            FSLogger.InfoC();
            ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.HideOnSelectLoading);

            FocusTo(CurrentState.FocusedState.Type, false);
        }

        public void SetShowController(CsfsShowController showController)
        {
            this.showController = showController;
        }

        /// <summary>
        /// Order matters here. View events, the key break handler and the window focus handler are
        /// registered before CreateFullView. The first-screen request, widgets and config listeners
        /// follow once fullView exists. Any exception is logged and skips the remaining steps, for
        /// example leaving fullView null if CreateFullView throws.
        /// </summary>
        public void Start()
        {
            using (CheckTime check = new CheckTime())
            {
                ViewEventHandler.GetInstance().RegisterEvent(this);

                try
                {
                    // FSEventManager consults CheckNotArrivedKeyEvent through this handler to
                    // decide whether to break its event processing.
                    FSEventManager.EventBreakHandler fSEventManagerEventBreakHandler = new(CheckNotArrivedKeyEvent);
                    FSEventManager.SetEventBreakHandler(fSEventManagerEventBreakHandler);

                    Window.Instance.FocusChanged += WindowFocusChanged;
                    backupWindowFocusChanged = WindowFocusChanged;

                    check.Check("step0");

                    CreateFullView();
                    check.Check("CreateFullView");

                    RequestManager.GetInstance().RequestCreate("s/firstscreen");

                    Singleton.Resolve<WidgetManager>().InitWidget();
                    Singleton.Resolve<WidgetManager>().ShowLauncherToastEvent += ShowLauncherToastPopup;

                    FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.CONFIG_SIG_EDEN_ACCESSIBILITY_HIGH_CONTRAST, this);
                    FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.CONFIG_SIG_EDEN_ACCESSIBILITY_ENLIGHTEN, this);
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }

                check.Check("step1");
            }
        }

        /// <summary>
        /// Does nothing on Android TV. Elsewhere it returns early when the CSFS_RUN config value is
        /// 0 or the device power state is Active. Otherwise it switches to the partial_menu show
        /// state, sets waitDPI06 and puts fullView into the waiting show mode.
        /// </summary>
        public void SetWaitDPI06Ready()
        {
            if (GUIDef.ANDROID_TV_FLAG)
            {
            }
            else
            {
                int coldBootChk = 0;
                FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.CSFS_RUN, out coldBootChk);

                if (coldBootChk == 0)
                {
                    return;
                }

                FSLogger.InfoC("GetBootInfo to DevicePowerGetState");

                if (Tizen.TV.System.Manager.Deviced.DevicePowerGetState() == Tizen.TV.System.Manager.PowerState.Active)
                {
                    return;
                }

                CurrentState.CurrentShowState = "partial_menu";
                waitDPI06 = true;
                fullView.ChangeShowMode(true);
            }
        }

        /// <summary>
        /// Waiting happens only when SetWaitDPI06Ready armed it and EndWaitSystem has not yet run.
        /// The first such call starts the 300 ms poll. A second call while the timer already exists
        /// ends the wait at once. Without a wait, only WindManager.GetWind is called.
        /// </summary>
        public void StartWaitDPI06Ready()
        {
            if (NeedToWaitDPIReady())
            {
                FSLogger.ErrorC(".");

                if (waitSystemTimer == null)
                {
                    waitSystemTimer = new Timer(WAIT_SYSTEM_RETRY_INTERVAL_MSEC);

                    // The lambda captures count, so it persists across ticks. retryCount takes the
                    // pre-increment value, so the first tick checks 0. Returning true keeps the
                    // timer running.
                    int count = 0;
                    waitSystemTimer.Tick += (source, e) =>
                    {
                        int retryCount = count++;
                        if (CheckDPI06(retryCount))
                        {
                            FSLogger.InfoC("Waiting...%d1", count);
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    };
                    waitSystemTimer.Start();
                }
                else
                {
                    EndWaitSystem();
                }

                FSLogger.ErrorC("coldBootCheckTimer retryCount[%d1]", WAIT_SYSTEM_RETRY_COUNT);
            }
            else
            {
                WindManager.GetWind();
            }
        }

        /// <summary>
        /// Readiness means that the file exists. Any exception from the check counts as not ready.
        /// </summary>
        private bool CheckWrtReadyFile()
        {
            try
            {
                bool result = false;
                if(File.Exists("/run/user/5001/.wrt_loader.ready"))
                {
                    result = true;
                }
                FSLogger.CheckTimeC("Wait CheckWrtReadyFile[%s1]",result ? "T" : "F");
                return result;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Ready only when the vconf integer equals 1. Any exception from the read counts as not
        /// ready.
        /// </summary>
        private bool CheckWasReadyFile()
        {
            try
            {
                Tizen.TV.System.Vconf.GetInt("memory/lwas/lwas_ready", out int result);
                FSLogger.CheckTimeC("Wait CheckWasReadyFile[%d1]", result);
                return result == 1;
            }
            catch
            {
                return false;
            }
        }


        /// <summary>
        /// Runs its body once: needToCallEndWaitSystem then stays false, so later calls do nothing
        /// and NeedToWaitDPIReady returns false from then on. It restores the full show mode, then
        /// uses Stop followed by Start to restart the 300 ms timer, which finally clears waitDPI06.
        /// </summary>
        public void EndWaitSystem()
        {
            if (needToCallEndWaitSystem)
            {
                FSLogger.ErrorC(".");

                waitSystemTimer?.Stop();

                fullView.ChangeShowMode(false);
                CurrentState.CurrentShowState = "full";

                WindManager.GetWind();
                windoFocusAfterFinishedDPI06Timer.Stop();
                windoFocusAfterFinishedDPI06Timer.Start();

                needToCallEndWaitSystem = false;
            }
        }

        /// <summary>
        /// The return value is the poll timer's keep-running flag. The wait ends once dPI06Finished
        /// is set, or once retryCount exceeds 300: retryCount 300 keeps polling and 301 ends it.
        /// The DPI06Finished action calls this with 0 to end the wait immediately.
        /// </summary>
        public bool CheckDPI06(int retryCount)
        {
            if (dPI06Finished)
            {
                FSLogger.InfoC("[isDPI06Finished] are Ready");
                EndWaitSystem();
                showController?.TriggerFirstScreenDone();
                return false;
            }
            else if (WAIT_SYSTEM_RETRY_COUNT < retryCount)
            {
                FSLogger.InfoC("totalRetryCount[%d1] < retryCount[%d2]", WAIT_SYSTEM_RETRY_COUNT, retryCount);
                EndWaitSystem();
                showController?.TriggerFirstScreenDone();
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Only acts in PartialSystem show mode.
        /// </summary>
        public void ShowSystemPage()
        {
            if (CurrentState.CurrentMode == ShowMode.PartialSystem)
                fullView.ShowSystemPage();
        }

        /// <summary>
        /// Same keep-polling contract as CheckDPI06. Here the wait ends when both the vconf flag
        /// and the ready file report ready, or on the retry limit. It does not trigger
        /// first-screen-done.
        /// </summary>
        public bool CheckSystem(int retryCount)
        {
            if (CheckWasReadyFile() && CheckWrtReadyFile())
            {
                FSLogger.InfoC("[Was, Wrt] are Ready");
                EndWaitSystem();
                return false;
            }
            else if (WAIT_SYSTEM_RETRY_COUNT < retryCount)
            {
                FSLogger.InfoC("totalRetryCount[%d1] < retryCount[%d2]", WAIT_SYSTEM_RETRY_COUNT, retryCount);
                EndWaitSystem();
                return false;
            }
            else
            {
                return true;
            }
        }

        public bool NeedToWaitDPIReady()
        {
            return waitDPI06 && needToCallEndWaitSystem;
        }

        /// <summary>
        /// While the window is unfocused it always reports true. When focused, the result is the
        /// KeyChecker check or breakEventManager. An exception is logged and yields false.
        /// </summary>
        private bool CheckNotArrivedKeyEvent()
        {
            try
            {
                bool checkNotArrived = true;

                if (CurrentState.WindowFocused)
                {
                    checkNotArrived = KeyChecker.GetInstance().CheckNotArrivedKeyEvent() || breakEventManager;
                }

                return checkNotArrived;

            }
            catch(Exception ex)
            {
                FSLogger.Exception(new Exception($"{ex}"));
                return false;
            }
        }

        
            
        /// <summary>
        /// Handles focus gain and loss of the launcher window. Gains are acted on only when
        /// CurrentState.WindowFocused was false, so repeated gains do nothing. Losses pop temporary
        /// focus states and clear the focus bookkeeping.
        /// </summary>
        private void WindowFocusChanged(object sender, Window.FocusChangedEventArgs focusChangedEventArgs)
        {
            using (CheckTime check = new CheckTime("CT:WindowFocusChanged"))
            {
                // During the cold-boot wait the event is only recorded, overwriting any earlier
                // one. WindoFocusAfterFinishedDPI06TimerTick replays it later.
                if (waitDPI06)
                {
                    windowFocusChange = true;
                    windowFocusChangedEvent = focusChangedEventArgs;
                    return;
                }
                
                FSLogger.InfoC("FocusGained=%s1, shown=%s2, preWindowFocusGained=%s3", focusChangedEventArgs.FocusGained ? "T" : "F", CurrentState.Shown ? "T" : "F", preWindowFocusGained ? "T" : "F");

                // While not shown, a first gain is re-posted once through FSEventManager. When the
                // re-posted call runs, the flag is set, so it records the window focus state and
                // resets the flag. A loss also hides the loading indicator.
                if (!CurrentState.Shown)
                {
                    if (focusChangedEventArgs.FocusGained && !preWindowFocusGained)
                    {
                        preWindowFocusGained = true;
                        FSEventManager.Send<FSEventManager.Object>(delegate { WindowFocusChanged(sender, focusChangedEventArgs); });
                        return;
                    }
                    CurrentState.WindowFocused = focusChangedEventArgs.FocusGained ? true : false;
                    if (!CurrentState.WindowFocused)
                    {
                        ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.HideOnSelectLoading);
                    }
                    preWindowFocusGained = false;
                    return;
                }
                else
                {
                    // While shown, TTS follows the window focus.
                    CurrentState.TtsEnabled = focusChangedEventArgs.FocusGained;
                }

                if (focusChangedEventArgs.FocusGained)
                {
                    FSLogger.InfoC("dummy:%s1 viewType:%s2 window:%s3 init:%s4", GUIDef.DUMMY_FOCUS ? "T" : "F", FSLogger.GetEnumName(CurrentState.FocusedViewType()), CurrentState.WindowFocused ? "T" : "F", initFocusViewEvent == null ? "" : FSLogger.GetEnumName(initFocusViewEvent));
                    if (!CurrentState.WindowFocused)
                    {
                        CurrentState.WindowFocused = true;
                        // First focus after launch while the focus is not on a popup: the parked
                        // focus request is replayed. If nothing was parked, the app control's
                        // extras pick the target.
                        if (GUIDef.DUMMY_FOCUS && CurrentState.FocusedViewType() != FocusType.PopUp)
                        {
                            GUIDef.DUMMY_FOCUS = false;

                            if (initFocusViewEvent != null)
                            {
                                // Every parked event except MenuFocusChanged clears the instant-on
                                // state before it is replayed.
                                if (initFocusViewEvent != ViewEvent.MenuFocusChanged)
                                {
                                    CurrentState.IsInstantOn = false;
                                }
                                fullView.DestroyFloatingPage();
                                ViewEventHandler.GetInstance().SendViewEvent(initFocusViewEvent.Value, initFocusViewEventArgs);
                                initFocusViewEvent = null;
                                initFocusViewEventArgs = null;
                            }
                            else
                            {
                                // entry_point "apps_key" focuses the side bar at
                                // MEDIA_APPS_TILE_ID. switch_page together with add_type "App"
                                // focuses the side bar. Anything else, including no extras,
                                // focuses the menu page.
                                Dictionary<string, string> extData = GUIDef.ArgsAppControl?.control;
                                if (extData != null && extData.ContainsKey("entry_point") && extData["entry_point"] == "apps_key")
                                {
                                    fullView.SetFocusToPage(SetFocusToPageType.SideBar, GUIDef.MEDIA_APPS_TILE_ID);
                                }
                                else if (extData != null && extData.ContainsKey("switch_page") && extData.ContainsKey("add_type") && extData["add_type"] == "App")
                                {
                                    fullView.SetFocusToPage(SetFocusToPageType.SideBar);
                                }
                                else
                                {
                                    fullView.SetFocusToPage(SetFocusToPageType.Menu);
                                }
                            }

                        }
                        else if (CurrentState.FocusedViewType() == FocusType.PartialLauncher || CurrentState.FocusedViewType() == FocusType.PartialWidget)
                        {
                            try
                            {
                                using (var appContext = new ApplicationRunningContext(GUIDef.QUICK_LAUNCH_APPID))
                                {
                                    if (appContext.State != ApplicationRunningContext.AppState.Foreground)
                                    {
                                        fullView.SetFocusToPartialUI();
                                    }
                                }
                            }
                            catch (InvalidOperationException e)
                            {
                                FSLogger.Error(e);
                                fullView.SetFocusToPartialUI();
                            }
                            catch (Exception e)
                            {
                                FSLogger.Error(e);
                            }
                        }
                        else
                        {
                            GUIDef.DUMMY_FOCUS = false;
                            // With power ON the menu page takes the focus. Otherwise a "settings"
                            // FocusToSystemByKey in the app control is used once: its data is
                            // cleared and the method returns before PausedWithShow is reset.
                            // Without it, the current focus type is re-applied.
                            FSPowerManager PM_Main = new FSPowerManager();
                            if (PM_Main.PowerState() == FSPowerManager.State.POWER_ON)
                            {
                                fullView.SetFocusToPage(SetFocusToPageType.Menu);
                            }
                            else
                            {
                                if (GUIDef.ArgsAppControl != null && SetFocusBySettingKeys(GUIDef.ArgsAppControl, true))
                                {
                                    GUIDef.ArgsAppControl.control?.Clear();
                                    GUIDef.ArgsAppControl = null;
                                    return;
                                }
                                FocusTo(CurrentState.FocusedViewType());
                                CurrentState.IsInstantOn = false;
                            }
                        }
                        CurrentState.PausedWithShow = false;
                    }
                }
                else
                {
                    // On focus loss, popups are popped unless an external mango widget exists.
                    // Side bar, system and partial widget states are popped except in
                    // PartialLauncherWidget mode. The window focus, focused tile and NUI focus are
                    // then cleared.
                    ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.HideOnSelectLoading);

                    preWindowFocusGained = false;
                    CancelMoveMode();

                    if (CurrentState.IsFocused(FocusType.PopUp))
                    {
                        bool mangoWidgetExist = Singleton.Resolve<WidgetManager>().IsExternalMangoWidgetExist();
                        FSLogger.DebugC("external mango widget %s1", mangoWidgetExist ? "T" : "F");
                        if (!mangoWidgetExist)
                        {
                            PopFocus();
                        }
                    }
                    else if (CurrentState.CurrentMode != ShowMode.PartialLauncherWidget)
                    {
                        if (CurrentState.IsFocused(FocusType.SideBarAndPartialMenu) || CurrentState.IsFocused(FocusType.SideBarAndSystem) || CurrentState.IsFocused(FocusType.PartialWidget))
                        {
                            PopFocus();
                        }
                    }

                    check.Check();
                    CurrentState.WindowFocused = false;
                    CurrentState.FocusedTile = null;
                    FocusManager.Instance.ClearFocus();
                }
            }
        }

        /// <summary>
        /// Acts only when checkEntryPoint is true and the app control carries FocusToSystemByKey
        /// equal to "settings". The value is sent as a KeyEvent, so OnKeyEvent's settings case does
        /// the focusing, and the result of that dispatch is returned.
        /// </summary>
        private bool SetFocusBySettingKeys(AppControlEventArgs arg, bool checkEntryPoint)
        {
            if (checkEntryPoint)
            {
                string focusToSystemByKey = arg.control?.GetOrDefault("FocusToSystemByKey", null);
                FSLogger.DebugC("FocusToSystemByKey = %s1", focusToSystemByKey);

                if (string.IsNullOrEmpty(focusToSystemByKey) || (focusToSystemByKey != "settings"))
                {
                    return false;
                }
                return ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.KeyEvent, new ViewEventArgs(focusToSystemByKey, null));
            }
            return false;
        }

        public void SetCallByResume(bool callByResume)
        {
            this.callByResume = callByResume;
        }

        /// <summary>
        /// Reuses a FullViewModel already registered in Singleton, or creates one that observes
        /// NewPageModel and registers it. The new FullView then observes the model, so model
        /// updates reach the view.
        /// </summary>
        private void CreateFullView()
        {
            FullViewModel newFullViewModel = Singleton.Resolve<FullViewModel>();
            if (newFullViewModel == null)
            {
                newFullViewModel = new FullViewModel(NewPageModel.GetInstance());
                NewPageModel.GetInstance().AddObserver(newFullViewModel);
                Singleton.Register<FullViewModel>(newFullViewModel);
            }
            if (newFullViewModel != null)
            {
                fullView = new FullView(newFullViewModel);
                fullView.CreateViews();
                newFullViewModel.AddObserver(fullView);

            }
            else
            {
                FSLogger.Exception(new Exception("FullViewModel is NULL"));
            }
        }


        /// <summary>
        /// Undoes Start and the constructor. The boost is stopped only if the touch stop timer is
        /// still running, so a boost requested by a recent touch is not left on.
        /// </summary>
        public void Stop()
        {
            fullView.OnDestroy();
            fullView = null;

            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.CONFIG_SIG_EDEN_ACCESSIBILITY_HIGH_CONTRAST, this);
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.CONFIG_SIG_EDEN_ACCESSIBILITY_ENLIGHTEN, this);

            Singleton.Resolve<WidgetManager>().ShowLauncherToastEvent -= ShowLauncherToastPopup;
            Singleton.Resolve<WidgetManager>().DisposeWidget();
            Singleton.Resolve<WidgetManager>().HideExternalWidget();

            Window.Instance.FocusChanged -= WindowFocusChanged;
            backupWindowFocusChanged = null;

            ViewEventHandler.GetInstance().UnregisterEvent(this);

            if (touchBoostStopTimer != null)
            {
                if (touchBoostStopTimer.IsRunning())
                    BoostingControl.GetInstance().InfiniteBoostRequestStop();
                touchBoostStopTimer.Tick -= boostStopTimerTick;
                touchBoostStopTimer.Dispose();
            }

            if (FSSystemProperty.IsProjector)
                Window.Instance.InterceptTouchEvent -= new ReturnTypeEventHandler<object, Window.TouchEventArgs, bool>(InterceptTouchEvent);
        }

        public void OnAppControlReceived()
        {
            CurrentState.TtsEnabled = true;
        }

        /// <summary>
        /// Runs before resume: it re-enables TTS and first focus, and shows the app recovery popup
        /// only on cold boot.
        /// </summary>
        public void OnPreResume()
        {
            CurrentState.TtsEnabled = true;
            CurrentState.FirstFocus = true;
            if (CurrentState.IsColdBoot)
            {
                Singleton.Resolve<WidgetManager>().ShowPopupForAppRecorveryAtBoot();
            }
            CurrentState.LowMemory = false;
        }

        /// <summary>
        /// Only the first call after a hide shows fullView; later calls while shown do nothing.
        /// </summary>
        public void OnShow()
        {
            FSLogger.DebugC("ViewController.OnShow");
            if (!CurrentState.Shown)
            {
                CurrentState.Shown = true;
                fullView.OnShow(true);
            }
            FSLogger.DebugC("ViewController.OnShow done");
        }


        /// <summary>
        /// Returns focus from a popup or any side bar/partial temporary state to its ReturnToState
        /// through PopFocus.
        /// </summary>
        public void HideMenu()
        {
            if (CurrentState.IsFocused(FocusType.PopUp) || CurrentState.IsFocused(FocusType.SideBarAndPartialMenu) || CurrentState.IsFocused(FocusType.SideBarAndSystem) || CurrentState.IsFocused(FocusType.PartialWidget))
            {
                PopFocus();
            }
        }

        public void OnPause()
        {
            fullView?.OnPause();
        }

        /// <summary>
        /// Stops loading and move mode and hides widgets and temporary focus before
        /// fullView.OnHide. Only then is the launcher marked hidden and preloading requested. An
        /// AOT show mode falls back to Full, and the cold-boot flag is cleared.
        /// </summary>
        public void Hide()
        {
            LoadingTimer.Stop();
            ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.HideOnSelectLoading);
            CancelMoveMode();
            Singleton.Resolve<WidgetManager>().HideAll();
            SetOpacity(0f);
            HideMenu();
            using (new CheckTime("fullView OnHide"))
            {
                fullView.OnHide();
            }
            CurrentState.TtsEnabled = false;

            CurrentState.Shown = false;
            RequestPreloading(true, false);


            if (CurrentState.GetShowModeState(CurrentState.CurrentMode) == ShowModeState.AOT)
                CurrentState.CurrentMode = ShowMode.Full;

            CurrentState.IsColdBoot = false;
        }

        /// <summary>
        /// Only acts while a move is in progress, and resets the flag so that it runs once per
        /// move.
        /// </summary>
        private void CancelMoveMode()
        {
            if (CurrentState.MovingState)
            {
                fullView.CancelMoveMode();
                CurrentState.MovingState = false;
            }
        }

        /// <summary>
        /// A null tile is ignored. Otherwise the side bar focuses the tile's ID with false as the
        /// third argument.
        /// </summary>
        public void SetFocus(Tile focusTile)
        {
            if (focusTile != null)
            {
                fullView.SetFocusToPage(SetFocusToPageType.SideBar, focusTile.ID, false);
            }
        }

        void ShowLauncherToastPopup(PopupToast toast)
        {
            launcherToast = toast;
        }


        /// <summary>
        /// Maps a focus type to a fullView focus call. For the menu types, defaultFocus true
        /// targets the Menu page and false the SideBar page. Partial types focus the partial UI
        /// only in PartialLauncher or PartialLauncherWidget mode and otherwise fall back to the
        /// menu page. Unknown types are only logged.
        /// </summary>
        public void FocusTo(FocusType focusType, bool defaultFocus = false)
        {
            using (new CheckTime("CT:FocusTo"))
            {
                FSLogger.InfoC("FocusTo current type = %s1, new type = %s2 ", FSLogger.GetEnumName(CurrentState.FocusedState.Type), FSLogger.GetEnumName(focusType));

                switch (focusType)
                {
                    case FocusType.SideBar:
                    case FocusType.SideBarAndPartialUI:
                        fullView.SetFocusToSideBar();

                        break;
                    case FocusType.Menu:
                    case FocusType.SideBarAndPartialMenu:
                    case FocusType.MenuAndPartialMenu:
                        if (defaultFocus)
                        {
                            fullView.SetFocusToPage(SetFocusToPageType.Menu);
                        }
                        else
                        {
                            fullView.SetFocusToPage(SetFocusToPageType.SideBar);
                        }
                        break;
                    case FocusType.System:
                    case FocusType.SideBarAndSystem:
                        fullView.SetFocusToSystem(defaultFocus);
                        break;
                    case FocusType.PartialLauncher:
                    case FocusType.PartialWidget:
                        if (CurrentState.CurrentMode == ShowMode.PartialLauncher || CurrentState.CurrentMode == ShowMode.PartialLauncherWidget)
                        {
                            fullView.SetFocusToPartialUI(defaultFocus);
                        }
                        else
                        {

                            fullView.SetFocusToPage(SetFocusToPageType.Menu);
                        }
                        break;

                    case FocusType.PopUp:

                        FocusToVisiblePopup();
                        break;

                    default:
                        FSLogger.ErrorC("Error focusing to %s1, return to launcher", FSLogger.GetEnumName(focusType));
                        break;
                }
            }
        }

        /// <summary>
        /// A visible message box takes the focus. If none is visible and the focus is not already a
        /// popup, it falls back to the side bar page. If the focus is a popup, nothing happens.
        /// </summary>
        private void FocusToVisiblePopup()
        {
            if (MessageBoxView.Instance.IsVisible())
            {
                MessageBoxView.Instance.FocusToSelf();
            }
            else if (!CurrentState.IsFocused(FocusType.PopUp))
            {
                FSLogger.ErrorC("Tried to focus to popup, but no visible popup found");
                fullView.SetFocusToPage(SetFocusToPageType.SideBar);
            }

        }

        /// <summary>
        /// An equal state is ignored unless forceOnSame is set. CurrentState is updated before
        /// fullView and OnFocusTransition are notified, so both see the new state. Animation is
        /// used only while shown.
        /// </summary>
        private void DoFocusTransition(FocusState newFocus, bool forceOnSame = false)
        {
            if (!forceOnSame && newFocus.Equals(CurrentState.FocusedState))
            {
                FSLogger.InfoC("Focus transition: ignore, same focus type %s1", FSLogger.GetEnumName(newFocus.Type));
                return;
            }

            bool animate = CurrentState.Shown;
            FSLogger.InfoC("Focus transition: [%s1] -> [%s2], animate = %s3", FSLogger.GetEnumName(CurrentState.FocusedState.Type), FSLogger.GetEnumName(newFocus.Type), animate ? "T" : "F");

            using (new CheckTime())
            {
                FocusState old = CurrentState.FocusedState;
                CurrentState.FocusedState = newFocus;

                ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.HideOnSelectLoading);

                fullView?.OnFocusTransition(old, newFocus, animate);

                OnFocusTransition(old, newFocus, animate);
            }
        }

        /// <summary>
        /// Only temporary states have somewhere to return to. A popup flagged ReturnToDefaultFocus
        /// returns with default focus, and any other temporary state returns to its last focus.
        /// </summary>
        private void PopFocus()
        {
            if (CurrentState.FocusedState is TemporaryState fs)
            {
                bool defaultPage = false;
                if (fs is PopupState popupState && popupState.ReturnToDefaultFocus)
                {
                    FSLogger.DebugC("popup return to default focus case ");
                    defaultPage = true;
                }
                FocusTo(fs.ReturnToState, defaultPage);
            }
        }



        // IConfigIntListener
        public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            // Both keys mute TTS while popping temporary focus and restyling, then restore it and
            // re-apply the current focus with forceOnSame, since that state equals itself. Keys
            // other than the two registered in Start throw.
            switch (key)
            {
                case FSConfigAdapter.IntKey.CONFIG_SIG_EDEN_ACCESSIBILITY_HIGH_CONTRAST:
                    {
                        bool ttsEnabled = CurrentState.TtsEnabled;
                        CurrentState.TtsEnabled = false;

                        PopFocus();

                        fullView.OnHighContrastChanged();

                        CurrentState.TtsEnabled = ttsEnabled;
                        DoFocusTransition(CurrentState.FocusedState, true);
                        break;
                    }
                case FSConfigAdapter.IntKey.CONFIG_SIG_EDEN_ACCESSIBILITY_ENLIGHTEN:
                    {
                        bool ttsEnabled = CurrentState.TtsEnabled;
                        CurrentState.TtsEnabled = false;

                        PopFocus();

                        fullView.OnEnlargeChanged();

                        CurrentState.TtsEnabled = ttsEnabled;
                        DoFocusTransition(CurrentState.FocusedState, true);
                        break;
                    }
                default:
                    throw new Exception($"Unknown key:{key}");
            }
        }

        public void EnableUiUpdate()
        {
            if (CurrentState.Shown)
            {
            }
        }

        public void DisableUiUpdate()
        {
        }

        public void PageInitState(bool isResume = false)
        {
            fullView.PageInitState(isResume);
        }

        private void SetOpacity(float opacity)
        {
            FSLogger.DebugC("set opacity value = %f1", opacity);
        }


        /// <summary>
        /// Side effects of entering or leaving the popup focus. Entering blocks key repeat and
        /// picks opacity from the popup's DimType (only Hide gives 0). Leaving hides all widgets,
        /// unblocks key repeat and restores opacity while shown.
        /// </summary>
        void OnFocusTransition(FocusState oldFocus, FocusState newFocus, bool animate)
        {
            if (oldFocus.Type == FocusType.PopUp && newFocus.Type != FocusType.PopUp)
            {
                Singleton.Resolve<WidgetManager>().HideAll();
                GUIDef.SendBpiEvent(BPIEvent.UnblockKeyRepeat);
                if (CurrentState.Shown)
                {
                    SetOpacity(1f);
                }
            }

            if (oldFocus.Type != FocusType.PopUp && newFocus.Type == FocusType.PopUp)
            {
                GUIDef.SendBpiEvent(BPIEvent.BlockKeyRepeat);
                if (newFocus is PopupState popupState)
                {
                    switch (popupState.DimType)
                    {
                        case DimType.Hide:
                            SetOpacity(0f);
                            break;
                        case DimType.Show:
                            SetOpacity(1f);
                            break;
                        default:
                            SetOpacity(1f);
                            break;
                    }
                }
                else
                {
                    SetOpacity(1f);
                }
            }
        }

        /// <summary>
        /// Without a tile id, returns the first visible child in the focus-priority list of the
        /// system or layer tile. With a tile id, it looks in focusSystemLayer first, then in each
        /// other priority child of focusSystem until one holds the tile. Returns null when nothing
        /// matches.
        /// </summary>
        private Tile FindFocusTile(string focusSystem, string focusSystemLayer = null, string focusSystemTile = null, string focusSystemCategory = null)
        {
            FSLogger.InfoC("FindFocusTile : %s1", focusSystemTile ?? "NULL");

            Tile focusTile = null;

            if (string.IsNullOrWhiteSpace(focusSystemTile))
            {
                Tile systemModel = NewPageModel.GetInstance().GetTile(focusSystemLayer, focusSystem, focusSystemCategory, CategoryType.System);

                if (systemModel != null)
                {
                    List<Tile> findFocusTiles = NewPageModel.GetInstance().FindFocusPriorityChildList(systemModel);

                    if(findFocusTiles != null && findFocusTiles.Count > 0)
                    {
                        foreach (Tile findTile in findFocusTiles)
                        {
                            if (findTile == null || !findTile.IsVisible())
                            {
                                FSLogger.ErrorC("skip invalid tile %s1", findTile?.ID);
                                continue;
                            }

                            focusTile = findTile;
                            break;
                        }
                    }
                }
            }
            else
            {
                // Tile >> Layer 탐색
                focusTile = NewPageModel.GetInstance().GetTile(focusSystemTile, focusSystemLayer, focusSystemCategory, CategoryType.Layer);
                if (focusTile == null)
                {
                    Tile levelModel = NewPageModel.GetInstance().GetTile(focusSystem, focusSystemCategory);
                    List<Tile> findFocusTiles = NewPageModel.GetInstance().FindFocusPriorityChildList(levelModel);

                    if(findFocusTiles != null && findFocusTiles.Count > 0)
                    {
                        foreach (Tile tile in findFocusTiles)
                        {
                            if (tile == null || tile.ID == focusSystemLayer)
                            {
                                continue;
                            }

                            FSLogger.InfoC("found layer : %s1", tile.ID);
                            // Tile 재탐색
                            focusTile = NewPageModel.GetInstance().GetTile(focusSystemTile, tile.ID, focusSystemCategory, CategoryType.Layer);
                            if (focusTile != null)
                            {
                                FSLogger.InfoC("found tile : %s1", focusSystemTile);
                                break;
                            }
                        }
                    }
                }
            }

            return focusTile;
        }

        /// <summary>
        /// Always returns true. A found tile is sent with false in the first argument. A null tile
        /// is sent with true, leaving the choice to the MenuKeyPartialPressed handler.
        /// </summary>
        private bool SetFocusToPartial(string focusSystem, string focusSystemLayer = null, string focusSystemTile = null)
        {
            using (new CheckTime())
            {
                Tile focusTile = FindFocusTile(focusSystem, focusSystemLayer, focusSystemTile, GUIDef.PARTIAL_UI_LAUNCHER_ID);

                if (focusTile != null)
                {
                    FSLogger.DebugC("SetFocusToPartial focusTile = %s1", focusTile.ID);
                    ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.MenuKeyPartialPressed, new ViewEventArgs(false, focusTile));
                    return true;
                }
                else
                {
                    FSLogger.ErrorC("focusTile is null");
                    ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.MenuKeyPartialPressed, new ViewEventArgs(true, focusTile));
                    return true;
                }
            }
        }

        /// <summary>
        /// Always returns true. With directFocus, focusSystem is looked up directly under
        /// SYSTEM_TILE_ID with no layer search. Otherwise FindFocusTile searches, and a miss is
        /// sent with true and a null tile.
        /// </summary>
        private bool SetFocusToSystem(bool directFocus, string focusSystem, string focusSystemLayer = null, string focusSystemTile = null)
        {
            using (new CheckTime())
            {
                if (directFocus)
                {
                    Tile focusTile = NewPageModel.GetInstance().GetTile(focusSystem, GUIDef.SYSTEM_TILE_ID);

                    ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.DirectKeyFocusToSystem, new ViewEventArgs(false, focusTile));

                    return true;
                }
                else
                {
                    Tile focusTile = FindFocusTile(focusSystem, focusSystemLayer, focusSystemTile, GUIDef.SYSTEM_TILE_ID);

                    if (focusTile != null)
                    {
                        FSLogger.DebugC("SetFocusToSystem focusTile = %s1", focusTile.ID);
                        ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.DirectKeyFocusToSystem, new ViewEventArgs(false, focusTile));

                        return true;
                    }
                    else
                    {
                        FSLogger.ErrorC("focusTile is null");
                        ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.DirectKeyFocusToSystem, new ViewEventArgs(true, focusTile));

                        return true;
                    }
                }
            }
        }

        /// <summary>
        /// Maps a key name to a focus target; unknown keys return false. The source and settings
        /// keys may instead be intercepted by the password widget, in which case false is returned
        /// and the callback moves the focus later.
        /// </summary>
        bool OnKeyEvent(string key, string focusTile = null)
        {
            FSLogger.InfoC("OnKeyEvent, key : %s1", key);
            switch (key)
            {
                case "source_key":
                case "quick_source":
                    {
                        if(!ShowPasswordVerificationWidget(key, focusTile))
                            return SetFocusToSystem(false, GUIDef.SOURCE_TILE_ID, "s/source.layer", focusTile);
                        return false;
                    }
                case "no_sign_popup":
                    {
                        return SetFocusToSystem(false, GUIDef.SOURCE_TILE_ID, "s/source.layer", focusTile);
                    }
                
                case "multiview_key":
                    {
                        return ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.MenuKeyPartialPressed, new ViewEventArgs(true, focusTile));
                    }
                case "settings":
                case "quick_setting":
                    {
                        if (!ShowPasswordVerificationWidget(key, focusTile))
                            return SetFocusToSystem(false, GUIDef.SETTING_TILE_ID, "s/setting.layer", focusTile);
                        return false;
                    }
                case "androidmenu_key":
                    {
                        ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.HideSideMenuToastPopup, new ViewEventArgs("HideSideBar", null));
                        // Stores the current time under the custom key; only the side bar is
                        // hidden, and focus is not moved.
                        Singleton<Vdb>.GetInstance().SetCustomKey("Android_MenuKey", DateTime.Now.ToString());
                        return true;
                    }
                case "quicksetting_key":
                    return SetFocusToSystem(false, GUIDef.SETTING_TILE_ID, "s/setting.layer", null);

                default:
                    return false;
            }

        }

        /// <summary>
        /// Intercepts only on Android TV with the kids_mode vconf string "1", in AOT show mode
        /// while shown. Then the tile id is kept and the service is invoked with a callbackId. The
        /// method returns false when the service is not ready or the key is not a source/settings
        /// key, so the caller focuses directly.
        /// </summary>
        bool ShowPasswordVerificationWidget(string key, string focusTile)
        {
            FSLogger.InfoC();
            if (GUIDef.ANDROID_TV_FLAG && Tizen.TV.System.Vconf.GetString("db/cnmedia/kids_mode") == "1")
            {
                if (CurrentState.GetShowModeState(CurrentState.CurrentMode) == ShowModeState.AOT && CurrentState.Shown)
                {
                    focusTileAOT = focusTile;

                    if (Singleton<Tizen.TV.Service.CoBA.Core.ServiceManager>.GetInstance().IsServiceReady("CNShowPasswordVerificationWidget"))
                    {
                        switch (key)
                        {
                            case "source_key":
                            case "quick_source":
                                Dictionary<String, String> sourceBundle = new Dictionary<String, String>{{ "callbackId", "FocusToSource" }};
                                Singleton<Tizen.TV.Service.CoBA.Core.ServiceManager>.GetInstance().InvokeService("CNShowPasswordVerificationWidget", sourceBundle, OnSourceCallback);
                                return true;
                            case "settings":
                            case "quick_setting":
                                Dictionary<String, String> settingBundle = new Dictionary<String, String>{{ "callbackId", "FocusToSetting" }};
                                Singleton<Tizen.TV.Service.CoBA.Core.ServiceManager>.GetInstance().InvokeService("CNShowPasswordVerificationWidget", settingBundle, OnSettingCallback);
                                return true;
                            default:
                                break;
                        }
                    }
                    else
                    {
                        FSLogger.Error("launch CNShowPasswordVerificationWidget service is not ready");
                        return false;
                    }

                }
            }

            return false;
        }

        /// <summary>
        /// Completes the intercepted source key with the remembered tile and then clears it; the
        /// callback argument is not used.
        /// </summary>
        public void OnSourceCallback(Object obj)
        {
            SetFocusToSystem(false, GUIDef.SOURCE_TILE_ID, "s/source.layer", focusTileAOT);
            focusTileAOT = null;
        }

        public void OnSettingCallback(Object obj)
        {
            SetFocusToSystem(false, GUIDef.SETTING_TILE_ID, "s/setting.layer", focusTileAOT);
            focusTileAOT = null;
        }

        /// <summary>
        /// A running loading timer is ended early exactly as if it had expired, before the toast
        /// state is shown.
        /// </summary>
        public void ShowToastPopupState()
        {
            if (LoadingTimer?.IsRunning() == true)
            {
                LoadingTimer.Stop();
                LoadingTimerTick();
            }    
            fullView?.ShowToastPopupState();
        }

        public void RequestPreloading(bool start, bool forced = false)
        {
            FSLogger.DebugC("RequestPreloading = %s1, %s2", start ? "T" : "F", forced ? "T" : "F");
            fullView.RequestPreloading(start, forced);
        }


        /// <summary>
        /// On success, any launch-time dummy focus is dropped, a pending retry is stopped and the
        /// loading indicator is hidden.
        /// </summary>
        private bool TryRequesetMove(Entity entity, bool timeout)
        {
            if (fullView.RequestMove(NewPageModel.GetInstance().GetTile(entity), timeout))
            {
                FSLogger.InfoC("RequsetMove");
                GUIDef.DUMMY_FOCUS = false;
                retryRequsetMoveTimer?.Stop();
                ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.HideOnSelectLoading);
                return true;
            }
            return false;
        }


        /// <summary>
        /// Returns true only if the first try succeeds; a scheduled retry returns false even if it
        /// later succeeds. Retries run every 300 ms. Count 1 to 5 keep retrying, and a failure at
        /// count 6 gives up after about 1.8 s, asking for menu focus if shown.
        /// </summary>
        public bool RequestMove(Entity entity, bool timeout = false)
        {
            if (!TryRequesetMove(entity, timeout))
            {
                ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.ShowOnSelectLoading);

                if (retryRequsetMoveTimer != null)
                    EraseUtil.DisposeAndEraseTimer(ref retryRequsetMoveTimer);

                retryRequsetMoveTimer = new Timer(300);

                int count = 0;
                retryRequsetMoveTimer.Tick += (source, e) =>
                {
                    count++;
                    if (TryRequesetMove(entity, timeout))
                        return false;
                    else if (count > 5)
                    {
                        if (CurrentState.Shown)
                        {
                            ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.MenuFocusChanged, true);
                        }
                        return false;
                    }

                    return true;
                };

                retryRequsetMoveTimer.Start();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Flags the menu request for the next SideBarAndPartialMenu transition. Any pending
        /// launcher toast is shown once and dropped.
        /// </summary>
        public bool RequestMenu(Entity entity)
        {
            menuRequested = true;
            bool result = fullView.RequestMenu(NewPageModel.GetInstance().GetTile(entity));
            if (launcherToast != null)
            {
                fullView.ShowLauncherToastPopup(launcherToast);
                launcherToast = null;
            }
            return result;
        }

        /// <summary>
        /// Entering move mode marks the moving state. A cancel or completed move also resets the
        /// focus direction to Left.
        /// </summary>
        private void MoveModeUpdated(MoveMode moveMode)
        {
            FSLogger.DebugC("%s1", FSLogger.GetEnumName(moveMode));

            switch (moveMode)
            {
                case MoveMode.Active:
                    CurrentState.MovingState = true;
                    fullView.OnMoveModeChanged(true);
                    break;
                case MoveMode.Canceled:
                case MoveMode.Moved:
                    CurrentState.CurrentFocusDirection = FocusMoveDirection.Left;
                    CurrentState.MovingState = false;
                    fullView.OnMoveModeChanged(false);
                    break;
            }
        }
        
        public void HideRootLayout()
        {
            fullView.HideRootLayout();
        }

        public void HandlePartialKey(string entryPoint, ShowMode mode)
        {
            fullView.HandlePartialKey(entryPoint, mode);
        }

        public void OnItemClick(Tile tile)
        {
            fullView.OnItemClick(tile);
        }

        /// <summary>
        /// Central dispatcher for view events. It returns whether the event was handled; unmatched
        /// events return false and are logged as failed. Cases that return early skip that logging.
        /// </summary>
        public bool OnViewEvent(ViewEvent e, ViewEventArgs args)
        {
            FSLogger.InfoC("event=%s1", FSLogger.GetEnumName(e));

            bool ret = true;

            switch (e)
            {
                case ViewEvent.Start:
                    fullView.OnShow(true);
                    break;
                // If shown, runs the full Hide. Otherwise only fullView is hidden. Preloading is
                // requested either way.
                case ViewEvent.SwitchChildVisibility:
                    {
                        if (CurrentState.Shown)
                        {
                            Hide();
                        }
                        else
                        {
                            fullView.OnHide(); // not Resumed or shown state finish process directly
                        }

                        RequestPreloading(true, false);
                    }
                    break;
                case ViewEvent.SideBarFocusChanged:
                    // While dummy focus is on, the request is parked for replay on the first
                    // window focus gain.
                    if (GUIDef.DUMMY_FOCUS)
                    {
                        initFocusViewEvent = ViewEvent.SideBarFocusChanged;
                        initFocusViewEventArgs = args;
                    }
                    else
                    {
                        fullView.SetFocusToSideBar((string)args.param1, (bool?)args.param2 ?? true);
                    }
                    break;
                case ViewEvent.MenuFocusChanged:
                    if (GUIDef.DUMMY_FOCUS)
                    {
                        initFocusViewEvent = ViewEvent.MenuFocusChanged;
                        initFocusViewEventArgs = args;
                    }
                    else
                    {
                        // In maintenance mode menu focus is redirected to the side bar at
                        // SOURCE_TILE_ID, and false is returned.
                        if (GUIDef.MAINTENANCE_MODE)
                        {
                            ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.SideBarFocusChanged, GUIDef.SOURCE_TILE_ID);
                            return false;
                        }

                        // param1 as SetFocusToPageType with a bool param2 passes that bool as the
                        // default-focus flag. With a string param2 it is a tile id, and a blank id
                        // means default focus. Otherwise param1 true targets the Menu page and
                        // anything else the SideBar page.
                        if (args.param1 is SetFocusToPageType)
                        {
                            SetFocusToPageType type = (SetFocusToPageType)(args.param1);

                            if (args.param2 is bool)
                            {
                                bool defaultFocus = (bool)args.param2;
                                fullView.SetFocusToPage(type, null, defaultFocus: defaultFocus);
                            }
                            else
                            {
                                fullView.SetFocusToPage(type, (string)args.param2, string.IsNullOrWhiteSpace((string)args.param2));
                            }
                        }
                        else
                        {
                            if ((bool?)args.param1 == true)
                            {
                                fullView.SetFocusToPage(SetFocusToPageType.Menu, (string)args.param2, string.IsNullOrWhiteSpace((string)args.param2));
                            }
                            else
                            {
                                fullView.SetFocusToPage(SetFocusToPageType.SideBar, (string)args.param2, string.IsNullOrWhiteSpace((string)args.param2));
                            }
                        }
                    }
                    break;

                case ViewEvent.PopFocus:
                    PopFocus();
                    break;

                case ViewEvent.FocusTransition:
                    // The Dimmed focus type starts the immersive banner instead of changing the
                    // focus state. Any other param1 must be a FocusState.
                    if (args.param1 is FocusType focusType && focusType == FocusType.Dimmed)
                    {
                        fullView.StartImmersiveBanner();
                    }
                    else
                    {
                        if (args.param1 is MenuState menuState)
                        {
                            if (menuState.Type == FocusType.SideBarAndPartialMenu)
                            {
                                if (!menuRequested)
                                {
                                    GUIDef.SendBpiEvent(BPIEvent.AftershowlauncherHome);
                                }
                                menuRequested = false;
                            }
                        }
                        DoFocusTransition((FocusState)(args.param1));
                    }
                    break;
                case ViewEvent.StopFocusTransition:
                    if (args.param1 is FocusType stopFocusType && stopFocusType == FocusType.Dimmed)
                    {
                        fullView.StopImmersiveBanner();
                    }
                    break;
                case ViewEvent.MoveModeChanged:
                    MoveModeUpdated((MoveMode)(args.param1));
                    break;
                // param2 gives the timeout in seconds. For example, 10 becomes 10000 ms. A null or
                // non-positive value uses the 10000 ms default. The timer is stopped first so that
                // a new request restarts the timeout.
                case ViewEvent.ShowOnSelectLoading:
                    CurrentState.ShowLoading = true;
                    LoadingTimer.Stop();
                    Tile tile = (Tile)args.param1;
                    fullView.ShowOnSelectLoading(tile);
                    if(args.param2 != null && (int)args.param2 > 0)
                    {
                        LoadingTimer.Interval = (uint)((int)args.param2 * 1000);
                    }
                    else
                    {
                        LoadingTimer.Interval = 10000;
                    }
                    LoadingTimer.Start();
                    break;
                case ViewEvent.HideOnSelectLoading:
                    CurrentState.ShowLoading = false;
                    LoadingTimer.Stop();
                    fullView.HideOnSelectLoading();
                    break;
                case ViewEvent.PageUpdateDone:
                    // The page update arrives either as a JObject or as a JSON string.
                    if (args.param1 is JObject)
                    {
                        fullView.PageChanged((JObject)(args.param1));
                    }
                    else
                    {
                        fullView.PageChanged((string)(args.param1));
                    }
                    break;
                case ViewEvent.DirectKeyFocusToSystem:
                    // While dummy focus is on, the request is parked. Otherwise the system view
                    // model is synced first; param1 defaults to false, and a null tile in param2
                    // asks for default focus.
                    if (GUIDef.DUMMY_FOCUS)
                    {
                        initFocusViewEvent = ViewEvent.DirectKeyFocusToSystem;
                        initFocusViewEventArgs = args;
                    }
                    else
                    {
                        Singleton<ViewPluginDataController>.GetInstance().SyncSystemViewModel();
                        fullView.SetFocusToSystem((bool?)args.param1 ?? false, (Tile)args.param2, (Tile)args.param2 == null ? true : false);
                    }
                    break;
                case ViewEvent.MenuKeyPartialPressed:
                    // Same parking and null-tile handling as DirectKeyFocusToSystem, but for the
                    // partial UI.
                    if (GUIDef.DUMMY_FOCUS)
                    {
                        initFocusViewEvent = ViewEvent.MenuKeyPartialPressed;
                        initFocusViewEventArgs = args;
                    }
                    else
                    {
                        Singleton<ViewPluginDataController>.GetInstance().SyncSystemViewModel();
                        fullView.SetFocusToPartialUI((bool?)args.param1 ?? false, (Tile)args.param2, (Tile)args.param2 == null ? true : false);
                    }
                    break;
                case ViewEvent.HidePartialUI:
                    fullView.HidePartialUI();
                    break;
                case ViewEvent.PopUpVisibilityChanged:
                    FSLogger.ErrorC("visible = %s1 %s2", (bool)args.param1 ? "T" : "F",  GUIDef.DUMMY_FOCUS ? "T" : "F");
                    // A visible popup becomes the focus state, with param2 as its DimType. If a
                    // MenuFocusChanged was parked during dummy focus, the popup returns to Menu
                    // and its param1 is passed through as showPowerIcon. Otherwise it returns to
                    // CurrentState.ReturnFocusType and image toasts are hidden. A hidden popup
                    // pops the focus.
                    if ((bool)args.param1)
                    {
                        if (GUIDef.DUMMY_FOCUS && initFocusViewEvent == ViewEvent.MenuFocusChanged)
                        {
                            Boolean showPowerIcon = (bool?)initFocusViewEventArgs.param1 ?? false;
                            FSLogger.DebugC("boot popup case default:%s1", showPowerIcon ? "T" : "F");
                            DoFocusTransition(new PopupState(FocusType.Menu, (DimType)args.param2, showPowerIcon));
                        }
                        else
                        {
                            Singleton.Resolve<WidgetManager>().HideImageToastPopup();
                            DoFocusTransition(new PopupState(CurrentState.ReturnFocusType(), (DimType)args.param2));
                        }
                    }
                    else
                    {
                        PopFocus();
                    }
                    break;
                case ViewEvent.WidgetEvent:
                    // In maintenance mode the side bar colour chips are published as a page
                    // extension: the named chip if it exists, else the fallback name. The method
                    // returns false without switching pages.
                    if (GUIDef.MAINTENANCE_MODE)
                    {
                        if (maintenanceModeExtension == null)
                        {
                            var extension = new JsonMapPair
                            {
                                {"sidebar_colorchip", ColorChipTable.Instance.ExistColorChip("CC_Home_BG_Side_Home") ? "CC_Home_BG_Side_Home" : "CC_BG1298" },
                                {"sidebar_spread_colorchip",  ColorChipTable.Instance.ExistColorChip("CC_Home_BG_Side_Black") ? "CC_Home_BG_Side_Black" :"CC_BG1198" },
                            };

                            fullView.PageChanged(extension.ToJsonString());

                            extension.Dispose();
                        }
                        return false;
                    }

                    string widgetEvent = (string)(args.param1);
                    bool forceMoveState = (bool?)args.param2 ?? false;

                    // An empty page id falls back to the side bar's default focus. A forced move
                    // shows a 10 second loading indicator and hides the side bar.
                    if (string.IsNullOrEmpty(widgetEvent))
                    {
                        widgetEvent = Singleton<ViewPluginDataController>.GetInstance().GetSidebarDefaultFocus();
                    }
                    fullView.SwitchPage(widgetEvent, forceMoveState, callByResume);

                    if (forceMoveState)
                    {
                        ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.ShowOnSelectLoading, new ViewEventArgs(null, 10));
                        ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.HideSideMenuToastPopup, new ViewEventArgs("HideSideBar", null));
                    }

                    break;

                // The key an app control names (FocusPosition's SHOW_PROVIDER on show: entry_point or FocusToSystemByKey;
                // AppControlConverter's KEY_POSTED while shown) focuses its system tile like the key itself.
                case ViewEvent.SHOW_PROVIDER:
                case ViewEvent.KEY_POSTED:
                case ViewEvent.KeyEvent:
                    // 부분 UI KEY 입력시점에서 KeyChecker.CheckNotArrivedKeyEvent 정상동작을 위한 조치
                    Singleton<ViewPluginDataController>.GetInstance().SyncSystemViewModel();

                    ret = OnKeyEvent((string)args.param1, (string)(args.param2));

                    break;

                case ViewEvent.HideSideMenuToastPopup:
                    string widgetAction = (string)(args.param1);

                    // Sub-actions chosen by param1, with param2 as their argument.
                    switch (widgetAction)
                    {
                        case "ShowToastPopup":
                            {
                                string ttsTextI18nKey = args.param2 as String;

                                // Only the two recognised i18n keys produce a toast; the first
                                // passes 1500 as an extra argument. Other keys do nothing.
                                if (args.param2 != null)
                                {
                                    String ttsText = null;
                                    if (ttsTextI18nKey == "TV_SID_HOME_CCDEC_PREPARING_TRY_AGAIN_LATER")
                                    {
                                        ttsText = ResourceTts.Text(ResourceTts.TextType.WTH013);
                                        ToastPopup toast = new ToastPopup(ttsText, ToastPopup.Type.IMAGE_TOP, ToastPopup.Position.BOTTOM, 1500);
                                        Singleton.Resolve<WidgetManager>().ShowToastPopup(toast);
                                    }
                                    if(ttsTextI18nKey == "TV_SID_HOME_CCJAN_EDIT_LIST_PRESS_HOLD_SELECT_BUTTON")
                                    {
                                        ttsText = ResourceTts.Text(ResourceTts.TextType.ELS001);
                                        ToastPopup toast = new ToastPopup(ttsText, ToastPopup.Type.IMAGE_TOP, ToastPopup.Position.BOTTOM);
                                        Singleton.Resolve<WidgetManager>().ShowToastPopup(toast);
                                    }
                                }
                            }

                            break;
                        case "HideToastPopup":
                            Singleton.Resolve<WidgetManager>().HideToastPopup();

                            break;
                        case "Dim":
                            fullView?.OnDimStateChanged((string)args.param2 == "On");
                            break;
                        case "HideSideBar":
                            fullView.HideSideBar(true, false);
                            break;
                        case "BreakEventManager":
                            // param2 "False" clears the flag; any other value sets it. The flag is
                            // set before the timer is created, so the reset timer always exists
                            // when it is used below.
                            breakEventManager = (string)args.param2 != "False" ? true : false;
                            if (breakEventManagerResetTimer == null)
                            {
                                breakEventManagerResetTimer = new Timer(1000);

                                breakEventManagerResetTimer.Tick += (source, te) =>
                                {
                                    breakEventManager = false;
                                    FSLogger.InfoC("BreakEventManager[F]");
                                    return false;
                                };
                            }

                            breakEventManagerResetTimer.Stop();
                            if (breakEventManager)
                            {
                                // param2 is read as the reset delay in milliseconds. For example,
                                // "500" makes the flag clear 500 ms later, and 1000 is the
                                // starting value.
                                uint ui1000 = 1000;
                                try
                                {
                                    uint.TryParse((string)args.param2, global::System.Globalization.NumberStyles.Any, global::System.Globalization.CultureInfo.InvariantCulture, out ui1000);
                                }
                                catch
                                {
                                    ui1000 = 1000;
                                }

                                breakEventManagerResetTimer.Interval = ui1000;
                                breakEventManagerResetTimer.Start();
                            }

                            FSLogger.InfoC("BreakEventManager[%s1], interval[%d1]", breakEventManager ? "T" : "F", breakEventManagerResetTimer.Interval);
                            break;

                        case "DPI06Finished":
                            FSLogger.InfoC("dPI06Finished");
                            dPI06Finished = true;
                            // If the poll is running, it is stopped and CheckDPI06(0) ends the
                            // wait now. If it is not running, the flag set above is picked up by
                            // the first tick of a later poll.
                            if (waitSystemTimer?.IsRunning() == true)
                            {
                                waitSystemTimer.Stop();
                                CheckDPI06(0);
                            }
                            break;

                        default:
                            break;
                    }
                    break;
                case ViewEvent.RequestPreloading:
                    // Both params must be boxed bools.
                    RequestPreloading((bool)args.param1, (bool)args.param2);
                    break;

                // A page that cannot take the focus, or a folded side bar, hands it to the side bar.
                // Back in the page when the focus stayed on its first tile (WindowHider's check after Back) goes there too.
                case ViewEvent.RequestFocusSideBar:
                case ViewEvent.FocusToSideBar:
                case ViewEvent.PAGE_FOCUS_FORCE:
                    FocusTo(FocusType.SideBar);
                    break;
                // The side bar or a page reports that it holds the focus: a transition like FocusTransition's (leaving
                // a popup's focus hides the popups and widgets).
                case ViewEvent.FocusChanged:
                    if (args.param1 is FocusState changedFocus)
                    {
                        DoFocusTransition(changedFocus);
                    }
                    break;
                // Back/Home on the side bar: true asks for the menu's default focus.
                case ViewEvent.FocusToMenu:
                    fullView.SetFocusToPage(SetFocusToPageType.Menu, null, defaultFocus: (bool?)args?.param1 ?? false);
                    break;
                // Right or OK on a system tile of the side bar: the system page takes the focus.
                case ViewEvent.FocusToPage:
                    FocusTo(FocusType.System, true);
                    break;
                // Launch focus to the page; held like MenuFocusChanged while DUMMY_FOCUS is set.
                case ViewEvent.SetFocus:
                    // Re-dispatched as MenuFocusChanged, so the parking and maintenance rules
                    // apply.
                    return OnViewEvent(ViewEvent.MenuFocusChanged, args);
                // A page asked for by its id (launch focus, app control switch_page, Home key, the late default
                // category): switched like the widget event (param1 the page id, empty for the default one).
                case ViewEvent.SHOW_MENU_BY_KEY:
                case ViewEvent.SWITCH_PAGE:
                case ViewEvent.SwitchPageRequested:
                case ViewEvent.LoadPage:
                    // Re-dispatched as WidgetEvent, so maintenance mode and the empty-id default
                    // apply.
                    return OnViewEvent(ViewEvent.WidgetEvent, args);
                // Focus on show: param1 true = default focus, false = last focus or the tile id in param2. Back/Home in the
                // page (WindowHider: TO_FIRST or true, a tile id in param2), Home in the category page (RequestFocus
                // FocusTab) and an app control's setfocusto / focus_to_page (SET_FOCUS) focus the page the same way.
                case ViewEvent.FOCUS_ON_SHOW:
                case ViewEvent.SET_FOCUS:
                case ViewEvent.PAGE_FOCUS_LIMITED_WITH_ANGLE:
                case ViewEvent.RequestFocus:
                    // param1 true, or any SetFocusToPageType, means default focus; otherwise
                    // param2 as a string is the tile id and may be null.
                    fullView.SetFocusToPage(SetFocusToPageType.Menu, args?.param2 as string, defaultFocus: args?.param1 is true || args?.param1 is SetFocusToPageType);
                    break;

                default:
                    ret = false;
                    break;
            }

            // Handled events log at debug level and failed ones at error level; the result is
            // returned unchanged.
            if (!ret)
            {
                FSLogger.ErrorC("event=%s1 is failed.", FSLogger.GetEnumName(e));
            }
            else
            {
                FSLogger.DebugC("ret=%s1", ret ? "TRUE" : "FALSE");
            }
            return ret;
        }
    }
}
