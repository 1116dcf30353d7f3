/*
 * Startup and lifecycle handling for the TV menu application. Main runs the static Initialize
 * (event manager, logger, DB, component pre-initialization) before it builds Program and calls
 * Run. OnCreate then registers the shared singletons and creates the window hider and show
 * controller. OnAppControlReceived filters each launch request, and on the first accepted request
 * starts page navigation and data events. OnPause and OnResume hide and show the window through
 * SetWindowVisible, which other code also reaches through the delegates stored in CurrentState.
 * CompleteMenuInitTask does the deferred part of startup: it loads the DB cache, starts SSO and
 * registers callbacks, and it runs from pause, resume or a second launch while the first render is
 * still pending.
 */
using Tizen.Applications;
using Debug = Tizen.TV.Service.CoBA.Common.FSDebug;
using DB = Tizen.TV.Service.CoBA.Common.DB;
using EventManager = Tizen.TV.Service.CoBA.Common.FSEventManager;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.FLUX.Component.Extension;
using Tizen.NUI;
using Tizen.TV.System;
using Vconf = Tizen.TV.System.Vconf;
using Avoc = Tizen.TV.System.Avoc;

using Newtonsoft.Json;
namespace Tizen.TV.App.Menu
{
    public class Program : TV.FLUX.FluxApplication
    {
        /// <summary>
        /// Starts true, so the first SetWindowVisible(true) is not skipped by its already-visible
        /// check; only SetWindowVisible changes it.
        /// </summary>
        bool WindowHidden = true;
        /// <summary>
        /// Guards the one-time start of PageNavigator and DataEventControl in OnAppControlReceived;
        /// it is set to true the first time that block runs and is never reset here.
        /// </summary>
        internal bool render = false;
        /// <summary>
        /// When true, the next full OnResume skips showController.OnResume and clears the flag. The
        /// early-return path of OnResume leaves it untouched.
        /// </summary>
        internal bool skipResume = false;
        WindowHider windowHider;
        SettingShowController showController;
        public Program() : base()
        {

        }

        protected override void OnCreate()
        {
            FSLogger.InfoC("[MENU PERF] Program OnCreate Start");

            FSLogger.Info("[MENU PERF] component init start");
            // Component entry is initialized before the color preset table is loaded and before
            // base.OnCreate; OnTerminate cleans it up last, after base.OnTerminate.
            FLUX.Component.ComponentEntry.Initialize();
            FSLogger.Info("[MENU PERF] ComponentExtensionEntry init");
            ComponentExtensionEntry.Initialize();

            FSLogger.Info("[MENU PERF] UpdateColorPresetTable");
            FLUX.Component.ColorPresetManager.UpdateColorPresetTable(DB.PATH_ROOT + "shared/res/CP_Setting_CustomColorPreset.json");

            // tv don't work landscape mode
            FSLogger.Info("[MENU PERF] Set EnlargeLandscapeScale");
            PopupEnLargeUtil.DisablePopupAutoScale();

            FSLogger.Info("[MENU PERF] LazyDataCommandTask init");
            LazyDataCommandTask.Initialize();

            FSLogger.Info("[MENU PERF] base OnCreate Start");
            base.OnCreate();

            FSLogger.Info("[MENU PERF] Register Singleton Start");
            // Register singleton here.
            Singleton.Register(new DataDBCache());
            // The DB cache is registered and initialized before the other singletons, so that they
            // find it ready; its Load call comes later, from OnAppControlReceived or
            // CompleteMenuInitTask.
            Singleton.Resolve<DataDBCache>().Init();

            FSLogger.Info("[MENU PERF] dbcache init end");
            Singleton.Register(new PageNavigator());
            Singleton.Register(new DataEventControl());
            Singleton.Register(new SearchManager());
            Singleton.Register(new LanguageManager());

            Singleton.Register(new SuggestionManager());         

            FSLogger.InfoC("[MENU PERF] Create WindowHider");

            // The hider wraps the default NUI window and is the only object SetWindowVisible uses
            // to show or hide it.
            windowHider = new WindowHider(global::Tizen.NUI.Window.Default, this);
            showController = new SettingShowController(this);

            FSLogger.InfoC("[MENU PERF] Create RootTile");
            Singleton<DataManager>.GetInstance().CreateRootTile();
            FSLogger.InfoC("[MENU PERF] Init CurrentState");

            CurrentState.CurrentMode = AppStatus.ContextManager_Create;
            // These delegates let code outside this class change and read window visibility
            // through CurrentState, so every change goes through the same WindowHidden
            // bookkeeping.
            CurrentState.SetWindowVisible = SetWindowVisible;
            CurrentState.GetWindowVisible = GetWindowVisible;
            FSLogger.InfoC("[MENU PERF] Program OnCreate End");
        }

        protected override void OnTerminate()
        {
            FSLogger.Info("OnTerminate");

            // The mode is switched to Terminate first, so that a later OnAppControlReceived sees
            // Terminate as its previous mode and can set FirstPageLaunched.
            CurrentState.CurrentMode = AppStatus.ContextManager_Terminate;
            LazyDataCommandTask.Finish();

            windowHider.Dispose();

            // These undo the Register calls made in CompleteMenuInitTask.
            Singleton<VconfCallBack>.GetInstance().UnRegister();
            Singleton<APICallback>.GetInstance().UnRegister();

            SSOWrapper.FinalizeSSO();
            TTSWrapper.Instance.Stop();
            Singleton<MenuServiceUtil>.GetInstance().Stop();
            Singleton<FirstDepthViewLighting>.GetInstance().Clean();

            // Singletons are unregistered after the services that may still use them have stopped.
            // DataManager was not registered here, so it is only cleaned up.
            Singleton.UnRegister<DataEventControl>();
            Singleton.UnRegister<SearchManager>();
            Singleton.UnRegister<LanguageManager>();
            Singleton.UnRegister<PageNavigator>();
            Singleton.UnRegister<SuggestionManager>();
            Singleton.UnRegister<DataDBCache>();
            Singleton<DataManager>.GetInstance().CleanUp();
            FSLogger.Info("base terminate");
            base.OnTerminate();
            FLUX.Component.ComponentEntry.CleanUp();
            FSLogger.InfoC("OnTerminate End");
        }

        protected override void OnPause()
        {
            FSLogger.InfoC("OnPause Start");
            // The show controller is told about the pause before the window is hidden.
            showController.OnPause();
            SetWindowVisible(false);
            base.OnPause();

            CurrentState.CurrentMode = AppStatus.ContextManager_Pause;

            // If the first render is still pending, the deferred startup work runs now, so the
            // callbacks and DB cache are in place before the next resume.
            if (StateMachine.UIStatus.FirstRenderForFirstPageLaunch)
            {
                FSLogger.Info("[MENU PERF] menu complete init task for bind cb not called case");
                StateMachine.UIStatus.FirstRender = false;
                CompleteMenuInitTask();
                CommonFlag.NeedUpdateVideoPlayerStatus = true;
            }

            Avoc.Avocd.AvocExitOsd();

            // Marks the disabled-item list as stale, and clears FirstPageLaunched so a pending
            // focus request is not replayed after the pause.
            CurrentState.NeedUpdateDisableList = true;
            StateMachine.UIStatus.FirstPageLaunched = false;
            BoostControl.Instance.Stop();
            FSLogger.InfoC("OnPause End");
        }
       
        protected override void OnResume()
        {
            FSLogger.InfoC("OnResume Start " + CurrentState.CurrentView.ToString() + " ServiceCount " + CommonUtil.GetServiceCount().ToString());

            // Only a resume that follows a pause refreshes the disabled items and speaker data,
            // and it does so before base.OnResume and before the window is shown.
            if (CurrentState.CurrentMode == AppStatus.ContextManager_Pause)
            {
                Singleton<DataProvider>.GetInstance().UpdateDisabledItemList();
                Singleton<DataProvider>.GetInstance().FreshSpeakerData();
            }

            base.OnResume();
            SetWindowVisible(true);

            FSLogger.Info(CurrentState.CurrentView.ToString());
            
            // Fast path: the menu view is still waiting for its first render and is not waiting
            // for a resume. Only the navigator is resumed and the mode is set. SSO update, the
            // show controller, skipResume handling and the KPI-related steps below are all
            // skipped.
            if(CurrentState.CurrentView == AppView.View_Menu &&
                StateMachine.UIStatus.FirstRenderForFirstPageLaunch &&
                !StateMachine.UIStatus.WaitForAppResume)
            {
                FSLogger.Info("update data after showing for performance, Skip");
                Singleton.Resolve<PageNavigator>().Resume();
                CurrentState.CurrentMode = AppStatus.ContextManager_Resume;
                return;
            }

            // This is the resume that the first render was waiting for: both flags are cleared and
            // focus is requested for the root page. Otherwise SSO is updated and the deferred init
            // runs again.
            if (StateMachine.UIStatus.WaitForAppResume)
            {
                FSLogger.Info("[MENU PERF] menu start load and update for first render");
                StateMachine.UIStatus.FirstRender = false;
                StateMachine.UIStatus.WaitForAppResume = false;
                Singleton<ViewEventHandler>.GetInstance().SendViewEvent(
                    ViewEvent.SetFocusForFirstPageFirstRender, CommonData.RootMenuID);
            }
            else
            {
                SSOWrapper.Update();
                CompleteMenuInitTask();
            }
            
            if (skipResume)
            {
                skipResume = false;
                FSLogger.InfoC("Skip OnResume");
            }
            else
            {
                showController.OnResume();
            }

            // FirstPageLaunched is set by OnAppControlReceived when the root page is launched
            // after Terminate or Pause; it is consumed once here, and only while the root page is
            // current.
            if (StateMachine.UIStatus.FirstPageLaunched && CurrentState.CurrentPageMenuID == CommonData.RootMenuID)
            {
                Singleton<ViewEventHandler>.GetInstance().SendViewEvent(
                ViewEvent.SetFocusForFirstPageLaunch, CommonData.RootMenuID);
                StateMachine.UIStatus.FirstPageLaunched = false;
            }

            CurrentState.CurrentMode = AppStatus.ContextManager_Resume;
            // The appearance time is recorded only when the view is the menu and the current page
            // id is the literal main menu id.
            if (CurrentState.CurrentPageMenuID == "mainmenu" && CurrentState.CurrentView == AppView.View_Menu)
            {
                Singleton.Resolve<SuggestionManager>().SetAppearanceTime();
            }
            BoostControl.Instance.Stop();
            FSLogger.InfoC("OnResume End");
        }

        protected override void OnAppControlReceived(AppControlReceivedEventArgs e)
        {
            FSLogger.InfoC("[MENU PERF] OnAppControlReceived Start");
            // The mode is captured before base.OnAppControlReceived and before any state changes
            // below; it later decides whether FirstPageLaunched is set.
            AppStatus preMode = CurrentState.CurrentMode;

            base.OnAppControlReceived(e);         
            // This is read before SetLaunchParam, so it holds the previous request's launch data.
            // The checks that call GetLaunchData after this point see the new request.
            string launchData = Singleton<MenuControl>.GetInstance().GetLaunchData();
            Singleton<MenuControl>.GetInstance().SetLaunchParam(e);
            string callerAppName = Singleton<MenuControl>.GetInstance().GetCallerAppName();            
            
            if (callerAppName == CommonData.HOMESLIDER_QUICKSETTING_APP_NAME
                    || callerAppName == CommonData.TVCTX_MANAGER_APP_ID
                    || callerAppName == CommonData.NUMBERPAD_QUICKSETTING_APP_NAME)
            {
                BoostControl.Instance.Start();
            }

            using (new CheckTime("OnAppcontrolReceive:" + e.ToString()))
            {
                // A service count above zero with the first render still pending means a second
                // launch arrived first, so the deferred init is finished here.
                if (CommonUtil.GetServiceCount() > 0 && StateMachine.UIStatus.FirstRenderForFirstPageLaunch)
                {
                    FSLogger.Info("[MENU PERF] menu complete init task for 2nd launch");
                    StateMachine.UIStatus.FirstRender = false;
                    CompleteMenuInitTask();
                    CommonFlag.NeedUpdateVideoPlayerStatus = true;
                }
                                
                // Quick-setting callers bypass both the voice/assistant branch and the
                // ambient-mode block.
                if (callerAppName != CommonData.NUMBERPAD_QUICKSETTING_APP_NAME
                    && callerAppName != CommonData.HOMESLIDER_QUICKSETTING_APP_NAME)
                {
                    // An empty caller name skips the voice/assistant check and falls through to
                    // the ambient-mode test.
                    if (callerAppName != string.Empty)
                    {
                        FSLogger.InfoC("menu was launched by %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, callerAppName);
                        // Voice, action-planner and assistant callers only get their data
                        // refreshed and Bixby initialized. The request returns without showing the
                        // window or changing the service count.
                        if (callerAppName == CommonData.VOICE_CLIENT_PACKAGE_NAME ||
                            callerAppName == CommonData.ACTION_PLANNER_SERVICE_PACKAGE_NAME ||
                            callerAppName == Singleton<VconfCallBack>.GetInstance().GetAssistantAppid())
                        {
                            Singleton<DataProvider>.GetInstance().UpdateDisabledItemList();
                            Singleton<DataProvider>.GetInstance().FreshSpeakerData();
                            FSLogger.InfoC("Launched by Bixby SDK");
                            Singleton<DataProvider>.GetInstance().BixbyInit();
                            return;
                        }
                    }

                    string launchData1 = Singleton<MenuControl>.GetInstance().GetLaunchData();
                    // In ambient mode every launch is dropped except the accessibility shortcuts
                    // menu.
                    if (CommonUtil.FlagAmbientMode() && launchData1 != "accessibility-shortcuts-menu")
                    {
                        FSLogger.InfoC("Ambient mode not launch menu ");
                        return;
                    }
                }
               
                Singleton<MenuControl>.GetInstance().ProcessSequenceKey(e.ReceivedAppControl);

                if (Singleton<MenuControl>.GetInstance().GetBlockMenuForExhibitionOff())
                {
                    return;
                }

                // A projector-setting refresh request never shows the menu. If the menu is active
                // and already on that page, a page data update is queued instead.
                if (Singleton<MenuControl>.GetInstance().GetFreshProjectorSetting())
                {
                    if (CurrentState.CurrentMode == AppStatus.ContextManager_Resume || CurrentState.CurrentMode == AppStatus.ContextManager_Service)
                    {
                        string currentPageMenuID = CurrentState.CurrentPageMenuID;
                        FSLogger.InfoC("%s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, currentPageMenuID);
                        if (currentPageMenuID == "projector-setting")
                        {
                            LazyDataCommandTask.InsertDataUpdateCommand(new DataCommandArgs(DataCommand.UpdatePageData, currentPageMenuID));
                        }
                    }
                    FSLogger.InfoC("needn\'t launch");
                    return;
                }

                // Defaults are the root page and a ShowPage event. AppControlConvert may rewrite
                // both and report through needExit that the request should stop.
                AppControlEventType eventType = AppControlEventType.ShowPage;
                string param = CommonData.RootMenuID;
                CurrentState.NeedUpdateDisableList = true;
                CommonFlag.LaunchedNoActionFlag = true;
                showController.AppControlConvert(ref eventType, ref param, out bool needExit);
                if (Singleton<MenuControl>.GetInstance().GetLaunchData() == "hidemenu")
                {
                    return;
                }

                // FirstPage is recorded before the needExit check, so it is updated even when the
                // request exits. The hidemenu case returns before this line and leaves it
                // unchanged.
                StateMachine.UIStatus.FirstPage = param;
                
                if(needExit)
                {
                    return;
                }
                
                if (Singleton<MenuControl>.GetInstance().GetLaunchType() != LaunchType.ParamTypeInit)
                {
                    BoostControl.Instance.Start();
                }

                // Example: a request for the root page with preMode Pause and no pending first
                // render sets FirstPageLaunched to true. The following OnResume then sends
                // SetFocusForFirstPageLaunch and clears the flag.
                if (StateMachine.UIStatus.FirstRenderForFirstPageLaunch)
                {
                    StateMachine.UIStatus.FirstPageLaunched = false;
                }
                else
                {
                    FSLogger.Info($"Preloaded[{StateMachine.UIStatus.Preloaded}] caller[{callerAppName}] " +
                            $"preMode[{preMode.ToString()}] target[{param}]");
                    if (param == CommonData.RootMenuID && ((preMode == AppStatus.ContextManager_Terminate) || (preMode == AppStatus.ContextManager_Pause)))
                    {
                        StateMachine.UIStatus.FirstPageLaunched = true;
                    }
                    else
                    {
                        StateMachine.UIStatus.FirstPageLaunched = false;
                    }
                }

                Singleton.Resolve<SuggestionManager>().InitData();
                
                if (!render)
                {
                    render = true;
                    Singleton.Resolve<PageNavigator>().Start();
                    Singleton.Resolve<DataEventControl>().Start();

                    // When the performance flag is on and the root page is shown, loading the DB
                    // cache is deferred to CompleteMenuInitTask and the boost keeps running. Any
                    // other target loads now and stops the boost.
                    if (CommonFlag.NeedPerfImprove && eventType == AppControlEventType.ShowPage
                        && CommonData.RootMenuID == param)
                    {
                        FSLogger.InfoC("load data after showing for performance");
                    }
                    else
                    {
                        Singleton.Resolve<DataDBCache>().Load();
                        BoostControl.Instance.Stop();
                    }
                }
                // If the show controller handles the event itself, the KPI logging, the service
                // count and the window show below are all skipped.
                if (showController.OnAppControlReceived(eventType, param))
                    return;
                if (launchData != "accessibility-shortcuts" && CommonUtil.GetRunningDuration() != 0L)
                {
                    CommonUtil.SetRunningDuration(TimeManager.GetMillisecondsForCurrentTime() - CommonUtil.GetRunningDuration());
                    Singleton<KPILogger>.GetInstance().SendKpiLog(KPILogType.MENU_MAIN_MENU_TERMINATED, "");
                }

                if (Singleton<MenuControl>.GetInstance().GetLaunchData() != "accessibility-shortcuts")
                {
                    CommonUtil.SetRunningDuration(TimeManager.GetMillisecondsForCurrentTime());
                    Singleton<KPILogger>.GetInstance().SendKpiLog(KPILogType.MENU_MAIN_MENU_LAUNCHED, "");
                }
                // This count is what later calls of OnResume and OnAppControlReceived compare
                // against zero.
                CommonUtil.IncreaseServiceCount();

                // A menu that is already resumed keeps the Resume mode; any other state becomes
                // Service.
                if(CurrentState.CurrentMode != AppStatus.ContextManager_Resume)
                    CurrentState.CurrentMode = AppStatus.ContextManager_Service;
                // bySelf is true here only; the lifecycle callbacks call SetWindowVisible with
                // bySelf left false.
                SetWindowVisible(true, true);
                FSLogger.InfoC("[MENU PERF] OnAppControlReceived End");
            }
        }

        /// <summary>
        /// Called from OnPause, OnResume and OnAppControlReceived, so it can run more than once in
        /// a process lifetime. Each run loads the cache, initializes SSO and calls Register again.
        /// </summary>
        internal void CompleteMenuInitTask()
        {
            FSLogger.InfoC("[MENU PERF] CompleteMenuInitTask START");
            Singleton.Resolve<DataDBCache>().Load();
            SSOWrapper.Init();
            // Writes an empty string to the menu change-status id list key before the vconf
            // callbacks are registered.
            Vconf.SetString("db/menu/changestatus/menuidlist", "");


            FSLogger.Info("start register");
            Singleton<VconfCallBack>.GetInstance().Register();
            Singleton<APICallback>.GetInstance().Register();
            Singleton.Resolve<SuggestionManager>().InitData();
            // Requests a first-page height update once the data and suggestions are set up.
            Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.UpdateFirstPageHeight, null);
            FSLogger.InfoC("[MENU PERF] CompleteMenuInitTask END");
        }

        /// <summary>
        /// Visible state lives only in WindowHidden. bySelf is passed unchanged to the window hider
        /// and is also logged.
        /// </summary>
        private void SetWindowVisible(bool visible, bool bySelf = false)
        {
            // Skips a repeated request. Example: WindowHidden is true and visible is false, so
            // !visible is true and equals WindowHidden, and the call returns without touching the
            // window.
            if (WindowHidden == (!visible))
            {
                FSLogger.InfoC("Window visible already [%s1], skip.", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, CommonUtil.Bool2String(visible));
                return;
            }

            FSLogger.InfoC("Set window visible from [%s1] to [%s2], bySelf: [%s3]", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, CommonUtil.Bool2String(!WindowHidden), CommonUtil.Bool2String(visible), CommonUtil.Bool2String(bySelf));

            if (visible)
            {
                WindowHidden = false;

                windowHider.Show(bySelf);

                // While the first render is pending, the data provider is not told the menu is
                // visible; hiding always tells it.
                if (StateMachine.UIStatus.FirstRenderForFirstPageLaunch)
                {
                    FSLogger.Info("set bixby visible after showing for performance, Skip");
                }
                else
                {
                    Singleton<DataProvider>.GetInstance().SetMenuVisible(true);
                }

            }
            else
            {
                WindowHidden = true;
                windowHider.Hide(bySelf);
                Singleton<DataProvider>.GetInstance().SetMenuVisible(false);
            }

            FSLogger.InfoC("SetWindowVisible End");
        }

        /// <summary>
        /// Exposed through CurrentState.GetWindowVisible.
        /// </summary>
        private bool GetWindowVisible() { return !WindowHidden; }

        /// <summary>
        /// Runs from Main before Program is constructed. The boost is started first, and Log.Info
        /// is used until FSLogger is initialized.
        /// </summary>
        static void Initialize()
        {
            Log.Info(CommonData.LogTag, "[MENU PERF] APP Initialize Start");

            BoostControl.Instance.Start();


            Log.Info(CommonData.LogTag, "[MENU PERF] FSEventManager Initialize");
            EventManager.Initialize();

            Log.Info(CommonData.LogTag, "[MENU PERF] FSLogger Initialize");
            FSLogger.Initialize(CommonData.PackageName, CommonData.LogTag,"/run/user/5001/menulog.txt");

            FSLogger.Info("[MENU PERF] db Initialize");

            // DB must be initialized before DB.PATH_ROOT is used to build the resource path below
            // and in OnCreate.
            DB.Initialize(CommonData.PackageName);
      
            FSLogger.Info("[MENU PERF] FSDebug Initialize");

            FSLogger.Info("[MENU PERF] ComponentEntry PreInitializeAsync");
            // Starts component pre-initialization from the shared resource folder; OnCreate later
            // calls ComponentEntry.Initialize.
            FLUX.Component.ComponentEntry.PreInitializeAsync(DB.PATH_ROOT + "shared/res/");
            FSLogger.InfoC("[MENU PERF] APP Initialize  End");
        }

        static void Main(string[] args)
        {
            Log.Info(CommonData.LogTag, "[MENU PERF] APP Main Start");

            Initialize();


            Program app = new Program();
            // Run blocks in the application main loop until the app exits, so Dispose and
            // Debug.Finish run only after the lifecycle callbacks, including OnTerminate.
            app.Run(args);
            app.Dispose();


            Debug.Finish();

            FSLogger.InfoC("[MENU PERF] APP Main End");
        }
    }
}
