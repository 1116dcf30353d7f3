/*
 * Drives the lifecycle of a transparent NUI window that shows a home UI over the current TV
 * content. The constructor and OnCreate warm caches, start services, and build the view stack.
 * OnCreate may run _OnResume itself on a cold boot. OnResume, OnPause, OnAppControlReceived, the
 * show controller's SetWindowVisible callback and power-state changes all read and write shared
 * flags (needResume, onResumeFromCreate, hideBySelf, isSmartHubKey, powerOnByChannelKey) plus
 * global CurrentState and GUIDef values, and these decide which resume and focus path runs next.
 * Show and Hide keep Hidden and the CSFS_WINDOW_STATUS config in step and fan each event out to
 * every registered BPIMain. A background task retries the home-open sound until the splash
 * animation, AVOC and (on projectors) the projector are ready.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.IO;
using System.Threading.Tasks;
using Tizen.NUI;
using Tizen.Applications;
using Tizen.TV.FLUX;
using Tizen.TV.Application;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.Service.CNMedia;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.Settings;
using Tizen.TV.Service.ViewPlugin;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Service.ViewPlugin.Page;
using Tizen.TV.System;
using Tizen.TV.System.Manager;
using Tizen.TV.UIFW;
using Tizen.TV.UIFW.UIConfig;
using Thread = System.Threading.Thread;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    /// <summary>
    /// Application entry object; it also receives power-state changes through
    /// FSPowerManager.IListener and IPC calls through IReceived.
    /// </summary>
    public class NUIApp : FluxApplication, FSPowerManager.IListener, IReceived
    {
        /// <summary>
        /// Created in OnCreate around Window.Instance; Hide and SetWindowVisible report hide
        /// completion and buffer hints through it, and its Hide and SetAutoHideEnabled are
        /// published as GUIDef.SelfHide and GUIDef.AutoHide.
        /// </summary>
        private WindowHider windowHider;
        /// <summary>
        /// Created in OnCreate. Its WindowVisible event drives SetWindowVisible, and it is
        /// consulted on app control and power changes.
        /// </summary>
        private CsfsShowController showController = null;
        private ServiceManager serviceManager = null;
        /// <summary>
        /// Guards OnPostResume so the window resource id is written to config only on the first
        /// show.
        /// </summary>
        private bool writeWindowId = false;
        /// <summary>
        /// Recorded by Hide(bySelf) and cleared at every OnResume; _OnPause reads it to tell a
        /// self-initiated hide from a system pause.
        /// </summary>
        private bool hideBySelf = false;
        /// <summary>
        /// Makes BlurCapture initialize only on the first OnResume.
        /// </summary>
        private bool needBlurInitialize = true;
        /// <summary>
        /// True until the first _OnResume finishes; passed to AppControlConverter so launch
        /// requests that arrive before any resume can be treated differently.
        /// </summary>
        private bool beforeFirstResume = true;
        /// <summary>
        /// Created on a worker thread in OnCreate, so it may still be null while early callbacks
        /// run; every use checks for null first.
        /// </summary>
        private FSPowerManager pm = null;
        /// <summary>
        /// One-shot 2 s timer created lazily by Show and restarted on each show; it fires the
        /// ShowFinished work only if the window is still visible.
        /// </summary>
        private Timer showFinishedTimer = null;
        /// <summary>
        /// When the partial callback is called, the hiding is delayed to wait for what will be next.
        /// </summary>
        public bool waitPauseWhenHideByPartialKey = false;
        /// <summary>
        /// When false, the next OnResume skips _OnResume once (because OnCreate or SetWindowVisible
        /// already ran it) and sets it back to true; Hide also sets it to true.
        /// </summary>
        private bool needResume = true;
        /// <summary>
        /// True while the current show came from OnCreate's cold-boot resume; Show then ignores the
        /// launch entry_point, and Hide and _OnPause clear it.
        /// </summary>
        private bool onResumeFromCreate = true;

        /// <summary>
        /// Variable to check whether the Csfs window is hidden.
        /// </summary>
        public bool Hidden { get; private set; } = true;

        /// <summary>
        /// Key watched by the splash-finished check in AudioFeedbackHomeOpen and
        /// OnVconfCurFullScreenAppId.
        /// </summary>
        private static readonly string VconfCurFullscreenAppId = "memory/appfw/current_fullscreen_appid";
        /// <summary>
        /// Cleared when an app control carries updateview_timeout=true; nothing in this class sets
        /// it back, so from then on RequesetHomeUpdateView launches nothing.
        /// </summary>
        private bool showUpdateView = true;

        /// <summary>
        /// Set true when power goes SUSPENDED to ACTIVE and false on ACTIVE to SUSPENDED. It picks
        /// the "booting" reference in OnAppControlReceived and the partial-key case in
        /// IsRecentAppAllowed.
        /// </summary>
        private bool isStandByMode = false;

        /// <summary>
        /// Set from the entry_point of each accepted app control; Show consumes it to force page
        /// focus and then clears it.
        /// </summary>
        private bool isSmartHubKey = false;
        /// <summary>
        /// Set when the TV wakes by a channel-key reason with auto start on; the next OnResume
        /// returns early and clears it, and any app control clears it too.
        /// </summary>
        private bool powerOnByChannelKey = false;
        /// <summary>
        /// Readiness flags for the home-open sound. OnPowerChange clears the AVOC, PulseAudio and
        /// projector flags on wake. TryAudioFeedbackHomeOpen and the splash checks set them, and
        /// nothing in this class resets the splash flag.
        /// </summary>
        private bool IsProjectorReady = false;
        private bool IsAvocReady = false;
        private bool IsFinishSplashAni = false;
        private bool IsPulseAudioReady = false;

        /// <summary>
        /// Sub-apps added through RegisterApp; each lifecycle callback here is forwarded to every
        /// entry in insertion order.
        /// </summary>
        private List<BPIMain> apps;
        /// <summary>
        /// Preload system core functions to cache via making parallel threads.
        /// </summary>
        private static void VconfPreloading()
        {
            // Runs on a parallel worker so the constructor does not block. The reads discard their
            // values and only warm the settings and config caches; the one write sets
            // smarthub_reset_state to 1.
            FSParallelThread.Task(new WorkerTask(o =>
            {
                CCDB.init();
                //[Tizen] Cache preloading (int)
                Vconf.GetInt("db/smarthub/reset/firstscreen_reset_ready", out int tmp);
                Vconf.GetInt("db/factory/factory_reset_count", out tmp);
                Vconf.GetInt("db/factory/service_reset_count", out tmp);
                Vconf.GetBool("db/menu/security/parental-lock", out bool tmpb);
                Vconf.GetBool("db/menu/system/accessibility/slow_key_repeat", out tmpb);
                Vconf.GetBool("db/setting/accessibility/tts", out tmpb);
                Vconf.GetBool("db/setting/auto_rotate_screen", out tmpb);
                Vconf.GetInt("db/homedatacontrol/disclaimer_revised", out tmp);
                Vconf.GetInt("db/menu/maintenance_mode", out tmp);
                Vconf.GetInt("db/menu/picture/pip/onoff", out tmp);
                Vconf.GetInt("db/menu/smart_hub/ontvsetting/auto_start", out tmp);
                Vconf.GetInt("db/menu/support/use_mode", out tmp);
                Vconf.GetInt("db/menu/system/accessibility/focuszoom", out tmp);
                Vconf.GetInt("db/menu/system/accessibility/highcontrast", out tmp);
                Vconf.GetInt("db/menu/system/general/sound_feedback", out tmp);
                Vconf.GetInt("db/setting/accessibility/font_size", out tmp);
                Vconf.GetInt("db/system/country", out tmp);
                Vconf.GetInt("db/was/factory_reset", out tmp);
                Vconf.GetInt("memory/menu/system/accessibility/graphiczoom", out tmp);
                Vconf.GetInt("memory/eden/activate_status", out tmp);
                Vconf.GetInt("memory/eden/display_current_source", out tmp);
                Vconf.GetInt("memory/eden/first_focus_after_coldboot", out tmp);
                Vconf.GetInt("memory/lwas/lwas_ready", out tmp);
                Vconf.GetInt("db/home/mute_autoplay_sound", out tmp);
                Vconf.GetInt("memory/touch_interactive/touch_interactive_running", out tmp);
                Vconf.SetInt("memory/volt/smarthub_reset_state", 1);
                //[Tizen] Cache preloading (string)
                Vconf.GetString("db/appfw/overlay_home_appid");
                Vconf.GetString("db/comss/countrycode");
                Vconf.GetString("db/homedatacontrol/disclaimeragrees");
                Vconf.GetString("db/menu_widget/regionformat");
                Vconf.GetString("db/theme/theme-type");
                Vconf.GetString("db/theme/theme-path");
                Vconf.GetString("memory/home/ug_back_focus");
                Vconf.GetString("memory/appfw/current_fullscreen_appid");
                Vconf.GetString("memory/appfw/previous_fullscreen_appid");
                Vconf.GetString("memory/boot/dyboost/eden_onfocus");
                Vconf.GetString("memory/eden/recent_app_id");
                Vconf.GetString("memory/multiscreen/info");
                Vconf.GetString("memory/volt/last_service");
                //[Tizen] Preload I/O - CCDB
                FSLogger.InfoC(
                    "IsB2BSupport=%s1, IsAppDownloadable=%s2, GUIDef.ANDROID_TV_FLAG=%s3"
                    , FSSystemProperty.IsB2BSupport ? "T" : "F"
                    , FSSystemProperty.IsAppDownloadable ? "T" : "F"
                    , GUIDef.ANDROID_TV_FLAG ? "T" : "F"
                );
                //[Tizen] Cache preloading (config. file)
                Config.system_info.GetCustomBoolean("com.quavilor/featureconf/android_on_tizen.support");
                Config.system_info.GetCustomBoolean("com.quavilor/featureconf/display_rotator_supported");
                Config.system_info.GetCustomBoolean("com.quavilor/featureconf/frame_portrait_mode_support");
                Config.system_info.GetCustomBoolean("com.quavilor/featureconf/product.rotation_accessory_support");
                Config.system_info.GetCustomBoolean("com.quavilor/featureconf/sensor.rotation_support");
                Config.system_info.GetCustomBoolean("com.quavilor/featureconf/the_wall_support");
                Config.system_info.GetCustomBoolean("com.quavilor/featureconf/uifw.support_animation");
                Config.system_info.GetCustomBoolean("com.quavilor/featureconf/luxo.lighthome_support");
                Config.system_info.GetCustomInt("com.quavilor/featureconf/pbp_hdmi.layout_support");
                Config.system_info.GetCustomString("com.quavilor/featureconf/product.chipset");
                Config.system_info.GetCustomString("com.quavilor/featureconf/theme.default");
                Config.system_info.GetCustomString("com.quavilor/featureconf/uifw.theme_type");
                // The worker result is unused, so null is returned.
                return null;
            }));
        }

        /// <summary>
        /// Order matters: fonts and the service manager pre-initialize before the cache warm-up and
        /// first-screen mode checks, and view plugins load before ServiceManager.Initialize. The
        /// apps list is created last, so RegisterApp must not run before the constructor returns.
        /// </summary>
        public NUIApp() : base(NUIApplication.WindowMode.Transparent)
        {
            FSLogger.ErrorC("FontPreInitialize Start");
            FontPreInitialize();
            FSLogger.ErrorC("FontPreInitialize END");

            serviceManager = new ServiceManager();
            serviceManager.PreInitialize();
            VconfPreloading();
            SetFirstScreenMode();

            // WebAppCommon singleton is created on the thread pool in parallel with the rest of
            // startup.
            Task.Run(delegate
            {
                Singleton<WebAppCommon>.GetInstance();
            });
            Singleton<ViewPluginDataController>.GetInstance().LoadViewPlugin();
            serviceManager.Initialize();

            if (RecentAppManager.GetInstance().IsSmartHubAutoStart())
            {
                BoostingControl.GetInstance().BoostRequestbyPid(1000, true, false);
            }
            apps = new List<BPIMain>();
        }

        /// <summary>
        /// Adds a sub-app that will receive every later lifecycle, show/hide and app-control
        /// callback; duplicates are not filtered and would be called twice.
        /// </summary>
        public void RegisterApp(BPIMain app)
        {
            FSLogger.DebugC("%s1", "");
            apps.Add(app);
        }

        /// <summary>
        /// Splits creation into a pre-create phase before base.OnCreate (shaders, services,
        /// presets, sub-app OnCreate), a post-create phase that builds window, key, IPC and view
        /// objects, and a GUI start phase. It then either resumes immediately on a cold boot or
        /// lowers the window to wait for a real OnResume.
        /// </summary>
        protected override void OnCreate()
        {
            FSLogger.ErrorC("NUIApp.OnCreate");
            Singleton<BootingKPI>.GetInstance().SetCreateStart();
            FSLogger.CheckTimeC("NUIApp.OnCreate - START");
            using (new CheckTime("CT:PreCreate"))
            {
                FSLogger.ErrorC("UsePreCompiledShader Start");
                VisualFactory.Instance.UsePreCompiledShader();
                FSLogger.ErrorC("UsePreCompiledShader END");

                serviceManager.Start();

                PresetController.RegisterPresets();

                // Sub-apps get OnCreate before base.OnCreate, while the window helpers below do
                // not exist yet.
                apps.ForEach((BPIMain s) => s.OnCreate());
            }

            base.OnCreate();

            using (new CheckTime("CT:PostCreate"))
            {
                windowHider = new WindowHider(Window.Instance, this);

                // register key
                KeyRegistrant.GetInstance().Start(Window.Instance);
                // Key events stay ignored until _OnResume calls TVWindow.ReceiveKeyEvent.
                TVWindow.IgnoreKeyEvent(Window.Instance);

                // Power manager setup and the GUIDef hide delegates run off the main thread. Until
                // the worker finishes, pm is null and GUIDef.SelfHide may be unset, which is why
                // callers use null checks and ?.Invoke.
                FSParallelThread.Task(new WorkerTask(o =>
                {
                    GUIDef.AutoHide = windowHider.SetAutoHideEnabled;
                    GUIDef.SelfHide = windowHider.Hide;
                    pm = new FSPowerManager();
                    pm.SetListener(this);
                    return null;
                }));

                Singleton<IPC_Stub>.GetInstance().Initialize(); // register to receive IPC request from eden-app

                showController = new CsfsShowController();
                showController.WindowVisible += SetWindowVisible;

                Singleton<AudioFeedback>.GetInstance();

                // _OnPause writes this marker file, so its absence means no pause has happened
                // since the device booted and the run is treated as a cold boot.
                if (!File.Exists("/tmp/firstscreen_done"))
                {
                    FSLogger.DebugC("File not created!");
                    CurrentState.IsColdBoot = true;
                    CurrentState.ColdbootMode = true;
                }

                Singleton.Register(new WidgetManager());
                Singleton.Register(new ViewController());
                // ViewController must be registered and linked to the show controller before the
                // GUI start block resolves it.
                Singleton.Resolve<ViewController>().SetShowController(showController);
            }
            using (var timer = new CheckTime("GUI Start"))
            {
                if (GUIDef.ANDROID_TV_FLAG)
                    Singleton.Resolve<WidgetManager>().InitWidgetLoader();

                NewPageModel.GetInstance().EnableUiUpdate();
                timer.Check("GUI Start - 1");

                Singleton.Resolve<ViewController>().Start();
                timer.Check("GUI Start - 2");

                NewPageModel.GetInstance().SyncRange = 4;

                // Raises the FirstScreenReady BPI event once page loading reports completion.
                CurrentState.pageLoadingCompleted += () => GUIDef.SendBpiEvent(BPIEvent.FirstScreenReady);

                Singleton.Resolve<FullViewModel>()?.SetRoot(NewPageModel.GetInstance().GetTile("s/firstscreen"));
            }

            if (GUIDef.ANDROID_TV_FLAG)
            {
                GUIDef.DUMMY_FOCUS = true;
                ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.SetFocus, true);
                CNMediaAPI.Instance().InvokeTVAuthWidget();
            }

            FSLogger.CheckTimeC("NUIApp.OnCreate - END");

            Singleton<IPC_Stub>.GetInstance().RegisterListener(this);
            Vconf.NotifyKeyChanged("memory/was/priority_biu_status", OnVConfCurrentWASDownloadProgress);

            // On a cold boot that must show at once, _OnResume runs here and needResume=false
            // makes the first OnResume skip it. Otherwise the window is lowered, since OnResume
            // will not arrive by itself.
            if (CurrentState.IsColdBoot && showController.CheckShowStatus() == CsfsShowController.ShowStatus.Show)
            {
                onResumeFromCreate = true;
                _OnResume();
                needResume = false;
                Singleton.Resolve<ViewController>().SetWaitDPI06Ready();
            }
            else
            {
                needResume = true;
                onResumeFromCreate = false;
                // Try lowering CSFS if the cold boot flag is off as OnResume can not be called
                Window.Instance.Lower();

                // Initializing WidgetLoader here to prevent partial key issue
                Singleton.Resolve<WidgetManager>().InitWidgetLoader();
            }

            FSLogger.InfoC("SetBackgroundColor - start");
            Window.Instance.BackgroundColor = Color.Transparent;
            FSLogger.InfoC("SetBackgroundColor - done");

            // set boot is finished
            Singleton<BootingKPI>.GetInstance().SetCreateEnd();
        }

        protected override void OnTerminate()
        {
            // The deadlock guard stays active for the whole teardown because of the using
            // declaration.
            using var deadlock = new CheckDeadlock("NUIApp.OnTerminate");
            FSLogger.ErrorC("NUIApp.OnTerminate");

            // Teardown roughly reverses OnCreate: keys, IPC listener, views, power listener,
            // show-controller event, services, sub-apps, audio, then the base class.
            KeyRegistrant.GetInstance().UnregisterKey();

            Singleton<IPC_Stub>.GetInstance().UnregisterListener(this);

            Singleton.Resolve<ViewController>().Stop();

            pm?.RemoveListener(this);
            pm = null;
            showController.WindowVisible -= SetWindowVisible;
            serviceManager.Stop();
            apps.ForEach((BPIMain s) => s.OnTerminate());
            Singleton<AudioFeedback>.GetInstance().Finish();
            base.OnTerminate();
        }

        /// <summary>
        /// Shared resume path used by OnCreate (cold boot), OnResume and SetWindowVisible. It
        /// refreshes the recent-app decision, picks "partial" or "full" as the show state, switches
        /// to Home mode, enables key events, shows the window and notifies sub-apps.
        /// </summary>
        private void _OnResume()
        {
            FSLogger.CheckTimeC("NUIApp.OnResume - START");
            FSLogger.ErrorC("NUIApp.OnResume");

            // Must run first: IsRecentAppAllowed updates ShownWithRecentApp and
            // TVServiceController.PreviousFullScreenApp, which the checks below read.
            CheckRecentApp();
            base.OnResume();

            if (CurrentState.GetShowModeState(CurrentState.CurrentMode) != ShowModeState.Full)
            {
                // True when the previous full-screen app differs from the recent app id; partial
                // mode needs them to match.
                bool checkPreviousFullScreenApp = Singleton<TVServiceController>.GetInstance().PreviousFullScreenApp != RecentAppManager.GetInstance().GetRecentAppId();
                bool isRemoteKey = Singleton<FSInputDeviceManager>.GetInstance().CheckInputDeviceRemoteKey();
                bool isMediaTile = CurrentStateManager.SelectedPageTile?.ID == GUIDef.MEDIA_TILE_ID;
                
                FSLogger.DebugC("CurrentState.CurrentMode -> %s1 ShownWithRecentApp -> %s2",
                    FSLogger.GetEnumName(CurrentState.CurrentMode), 
                    FSLogger.GetEnumName(CurrentState.ShownWithRecentApp));
                // Partial needs all of these: media tile selected, remote key input, previous app
                // equal to recent app, not Android TV, recent app Allowed, not paused while shown,
                // and the media home app running. Any failed check gives "full".
                CurrentState.CurrentShowState = (isMediaTile && isRemoteKey && !checkPreviousFullScreenApp
                        && !GUIDef.ANDROID_TV_FLAG && CurrentState.ShownWithRecentApp == RecentAppSupportType.Allowed
                        && !CurrentState.PausedWithShow
                        && CommonApp.IsRunning("com.quavilor.tv.home.media")) ? "partial" : "full"; // follow 012 UX scenario
                CurrentState.CurrentMode = ShowMode.Home;
            }
            else
            {
                // In Full mode the show state is recomputed only for a smarthub_key launch, with
                // fewer conditions than the non-Full branch.
                Dictionary<string, string> launchData = GUIDef.ArgsAppControl?.control;
                if (launchData != null && launchData.ContainsKey("entry_point") && launchData["entry_point"] == "smarthub_key")
                {
                    FSLogger.DebugC("CurrentState.CurrentMode -> %s1 ShownWithRecentApp -> %s2",
                        FSLogger.GetEnumName(CurrentState.CurrentMode), 
                        FSLogger.GetEnumName(CurrentState.ShownWithRecentApp));
                    CurrentState.CurrentShowState = (!GUIDef.ANDROID_TV_FLAG && CurrentState.ShownWithRecentApp == RecentAppSupportType.Allowed
                        && !CurrentState.PausedWithShow
                        && CommonApp.IsRunning("com.quavilor.tv.home.media")) ? "partial" : "full"; // follow 012 UX scenario
                    CurrentState.CurrentMode = ShowMode.Home;
                }
            }

            if (CurrentState.CurrentMode == ShowMode.Home)
            {
                // Starts the exclusive AV session; _OnPause ends it with is_start false.
                Singleton<TVServiceController>.GetInstance().TvsExclusiveAVSession(is_start: true);
            }

            if (!GUIDef.ANDROID_TV_FLAG)
            {
                // The TVS window hint is set only in the mirror case of the partial rule: media
                // tile selected and remote key used, but the recent app Blocked.
                if (CurrentState.CurrentMode == ShowMode.Home
                    && CurrentStateManager.SelectedPageTile?.ID == GUIDef.MEDIA_TILE_ID
                    && !CurrentState.PausedWithShow
                    && CurrentState.ShownWithRecentApp == RecentAppSupportType.Blocked
                    && Singleton<FSInputDeviceManager>.GetInstance().CheckInputDeviceRemoteKey())
                {
                    CurrentState.WindowHintTvsState = "1";
                }

                Dictionary<string, string> launchData = GUIDef.ArgsAppControl?.control;
                if (CurrentState.CurrentMode == ShowMode.Home && launchData != null && launchData.ContainsKey("entry_point")
                    && launchData["entry_point"] == "smarthub_key")
                {
                    Singleton.Resolve<ViewController>()?.PageInitState(isResume: true);
                }
            }
            using (new CheckTime("NUIApp.ReceiveKeyEvent"))
            {
                // Re-enables key delivery that OnCreate turned off with IgnoreKeyEvent.
                TVWindow.ReceiveKeyEvent(Window.Instance);
            }
            using (new CheckTime("NUIApp.OnResume"))
            {
                // OnPreResume tells the view controller and turns off PIP before OnPostResume
                // calls Show.
                OnPreResume();
                OnPostResume();
            }
            apps.ForEach(s => s.OnResume());
            // From here on, AppControlConverter receives false for beforeFirstResume.
            beforeFirstResume = false;

            FSLogger.CheckTimeC("NUIApp.OnResume - END 1");
        }

        /// <summary>
        /// if preloading is done (by eden-prelaunch), WAS will send preloading progress to TV viewer
        /// via mem-node(WAS_BIU_STATUS). It means background update is in progress or done.
        /// the received progress will be delivered to Home UG for update to proper progress view.
        /// </summary>
        /// <param name="node">mem-node to read progrss values</param>
        /// <param name="userData">not used</param>
        private void OnVConfCurrentWASDownloadProgress(IntPtr node, IntPtr userData)
        {
            // Copies the native key node into a managed struct and reads its string value as ANSI
            // text.
            VconfKeyNode keyNode = Marshal.PtrToStructure<VconfKeyNode>(node);
            RequesetHomeUpdateView(Marshal.PtrToStringAnsi(keyNode.strValue));
        }

        /// <summary>
        /// it parse priority app(HomeUG, Cloudgame, etc...) update progress and
        /// delivers to HomeUG for update. to support EULA media screen
        /// </summary>
        /// <param name="downloadProgress">
        /// update status expect format
        /// "priority0:start:very_long:appID:downloadURL:priority1:start:very_long:appID:downloadURL"
        /// </param>
        private void RequesetHomeUpdateView(string downloadProgress)
        {
            FSLogger.InfoC("downloadProgress[%s1]", downloadProgress);

            // Launches the update view only when the text contains "priority0", contains no "end"
            // anywhere, the UI is shown and showUpdateView is still true. For example
            // "priority0:start:..." launches, but a string whose later segment holds "end" does
            // not.
            try
            {
                if (string.IsNullOrWhiteSpace(downloadProgress))
                {
                    return;
                }
                else if (downloadProgress.Contains("priority0"))
                {
                    if (downloadProgress.Contains("end"))
                    {
                        return;
                    }
                    else
                    {
                        if (CurrentState.Shown && showUpdateView)
                        {
                            AppControlSendLaunchRequest("com.quavilor.tv.homeupdateview");
                        }
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.ErrorC(e.StackTrace);
                return;
            }

        }

        private void AppControlSendLaunchRequest(string appID)
        {
            FSLogger.ErrorC("appID: %s1", appID);
            if (string.IsNullOrEmpty(appID))
            {
                return;
            }

            // Up to five attempts: rejection or timeout retries, success sets count to 0 to stop,
            // and any other exception also stops the loop.
            int count = 5;
            while (count > 0)
            {
                count--;
                try
                {
                    FSLogger.DebugC("%d1", count);

                    AppControl appControl = new AppControl
                    {
                        ApplicationId = appID
                    };

                    AppControl.SendLaunchRequest(appControl);
                    count = 0;
                }
                catch (Tizen.Applications.Exceptions.LaunchRejectedException)
                {
                    FSLogger.ErrorC("%s1 is rejected", appID);
                }
                catch (TimeoutException e)
                {
                    FSLogger.InfoC("AppControl TimeoutException: %s1", e.Message);
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                    count = 0;
                }
            }
        }

        /// <summary>
        /// Platform resume entry. It boosts, prepares blur once, skips everything after a
        /// channel-key wake, marks the process active, and runs _OnResume unless OnCreate or
        /// SetWindowVisible already did. It then handles window stacking on Android TV, AVOC, and
        /// the home update view.
        /// </summary>
        protected override void OnResume()
        {
            BoostingControl.GetInstance().BoostRequestbyPid(5000, true, true);

            // Starts waiting for DPI06 readiness before anything else in the resume runs.
            Singleton.Resolve<ViewController>().StartWaitDPI06Ready();

            if (needBlurInitialize)
            {
                FSLogger.ErrorC("BlurCapture.Initialize Start");
                BlurCapture.Instance.Initialize();
                FSLogger.ErrorC("BlurCapture.Initialize END");
                needBlurInitialize = false;
            }

            FSLogger.CheckTimeC("NUIApp.OnResume - START");

            // One-shot skip: OnPowerChange set this after launching the TV viewer for a
            // channel-key wake, so home is not resumed in that case.
            if (powerOnByChannelKey)
            {
                powerOnByChannelKey = false;
                FSLogger.InfoC("NUIApp.OnResume - Skip by channel key boot");
                return;
            }

            // notify to EdenPrelaunch that this process is running
            Vconf.SetInt("memory/eden/activate_status", 1);

            CurrentState.AutoPlayTimeForTV = CurrentState.AutoPlayType.FourHours;
            KeyRegistrant.GetInstance().TryRegisterHomeKey();
            AudioFeedbackHomeOpen();

            // needResume false means _OnResume already ran for this show. The flag is re-armed,
            // and a resume outside cold boot is marked instant-on.
            if (!needResume)
            {
                needResume = true;
                if (!CurrentState.IsColdBoot)
                {
                    CurrentState.IsInstantOn = true;
                }
            }
            else
            {
                _OnResume();
            }
            hideBySelf = false;

            /// CSFS - Start
            if (CurrentState.CurrentMode == ShowMode.Home)
            {
                // Settings items are disabled while Home is shown; _OnPause re-enables them.
                ManageSettings.DisableItems();
            }

            windowHider.SetBufferFlushHint("1");
            windowHider.SetDeiconifyUpdateHint("1");

            if (GUIDef.ANDROID_TV_FLAG && CurrentState.IsColdBoot)
            {
                // On an Android TV cold boot, this window is moved below the TV viewer. If the
                // viewer window does not exist yet, the InvalidOperationException path retries
                // from ApplicationWindowAppeared.
                FSEventManager.Send<FSEventManager.Object>(delegate (FSEventManager.Object o)
                {
                    try
                    {
                        AppManagerExtension.RelocateBelow("com.quavilor.tv.csfs", "org.tizen.tv-viewer");
                        FSLogger.InfoC("RelocateBelow Succeeded.");
                    }
                    catch (InvalidOperationException)
                    {
                        AppWindowExtension.WindowAppeared += ApplicationWindowAppeared;
                        FSLogger.InfoC("RelocateBelow Failed.");
                    }
                });
            }

            SetDeviceTracker();

            /// An extra check is needed to see if this module is on a Top of Fullscreen.
            /// In a Coldboot case, this code should be executed because AVOC module does not know whether a fullscreen lost its Top.
            /// CSFS - End

            if (CurrentState.CurrentMode == ShowMode.Home)
            {
                // Cold boot uses a dedicated AVOC setup because, per the note above, AVOC cannot
                // tell that the full-screen app lost the top position.
                if (CurrentState.IsColdBoot)
                {
                    Singleton<FSAVMuteControl>.GetInstance().AvocSettingByColdboot();
                }
                else
                {
                    Singleton<FSAVMuteControl>.GetInstance().ResigterEventForAvoc(evt_enable: true, check_got_top_pair: false);
                }
            }

            AppControlConverter.SetInReference("resume");

            FSLogger.CheckTimeC("NUIApp.OnResume - END 2");

            // Re-reads the current progress value so the update view can reappear when returning
            // to home.
            RequesetHomeUpdateView(Vconf.GetString("memory/was/priority_biu_status")); // Refresh Home Update View after Win->Home

            Singleton<BootingKPI>.GetInstance().SetShow();

            // trigger HomeUpdateViewService to prepare HomeUpdateView at cold boot
            HomeUpdateViewControl.GetInstance().RequestHomeUpdateView(APP_ID: "Zero");
        }

        /// <summary>
        /// One-shot retry for the relocation: it ignores windows of other apps and unsubscribes
        /// after the TV viewer's window appears, whether or not the relocation succeeds.
        /// </summary>
        private void ApplicationWindowAppeared(object sender, AppWindowEventArgs args)
        {
            if(args.ApplicationId != "org.tizen.tv-viewer") return;

            try
            {
                AppManagerExtension.RelocateBelow("com.quavilor.tv.csfs", "org.tizen.tv-viewer");
                FSLogger.InfoC("RelocateBelow Succeeded.");
            }
            catch (InvalidOperationException)
            {
                FSLogger.ErrorC("RelocateBelow Failed.");
            }

            AppWindowExtension.WindowAppeared -= ApplicationWindowAppeared;
        }

        private void CheckRecentApp()
        {
            CurrentState.ShownWithRecentApp = IsRecentAppAllowed();
            FSLogger.InfoC("ShownWithRecentApp = %s1", FSLogger.GetEnumName(CurrentState.ShownWithRecentApp));
        }

        /// <summary>
        /// Reports a Smart Hub display operation only for smarthub_key launches. A non-zero return
        /// and any exception are logged and otherwise ignored.
        /// </summary>
        private void SetDeviceTracker()
        {
            try
            {
                Dictionary<string, string> launchData = GUIDef.ArgsAppControl?.control;
                if (launchData != null && launchData.ContainsKey("entry_point") && launchData["entry_point"] == "smarthub_key")
                {
                    var ret = DeviceTracker.STApi.OperationCall("DISPLAY_SMART_HUB");
                    if (ret != 0)
                    {
                        FSLogger.ErrorC("SmartHub operation ret:[%d1]", ret);
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("SmartHub operation. error:[%s1]", e.Message);
            }
        }

        private void OnPreResume()
        {
            FSLogger.CheckTimeC("NUIApp.OnResume - PreResume");
            Singleton.Resolve<ViewController>()?.OnPreResume();
            FSVconfSetting.TurnOffPIP();
        }

        /// <summary>
        /// Calls Show on every resume, then stores the window resource id in config once per
        /// process.
        /// </summary>
        private void OnPostResume()
        {
            FSLogger.CheckTimeC("NUIApp.OnResume - PostResume");
            using (new CheckTime("NUIApp.OnPostResume"))
            {
                FSLogger.DebugC("NUIApp.OnPostResume");

                Show();
                if (!writeWindowId)
                {
                    var id = -1;
                    using (new CheckTime("GetResourceID"))
                    {
                        id = TVWindow.GetResourceID(Window.Instance);
                    }
                    FSConfigAdapter.GetInstance().SetConfigInt(FSConfigAdapter.IntKey.CSFS_WINDOW_PID, id);
                    writeWindowId = true;
                }
            }
        }

        /// <summary>
        /// Exits full home for Partial or Unknown mode. It saves the focused tile before _OnPause
        /// clears it, hides menus, runs the shared pause, and then marks the UI not shown and not
        /// instant-on.
        /// </summary>
        protected override void OnPause()
        {
            FSLogger.CheckTimeC("NUIApp.OnPause - START");

            if (CurrentState.GetShowModeState(CurrentState.CurrentMode) == 
                ShowModeState.Partial || CurrentState.CurrentMode == ShowMode.Unknown)
            {
                Singleton<FSAVMuteControl>.GetInstance().ExitFullHome();
            }

            // A pending partial-key pause has now happened, so later app controls are processed
            // again.
            if (waitPauseWhenHideByPartialKey)
            {
                waitPauseWhenHideByPartialKey = false;
            }

            FocusPosition.LastFocusComponent = CurrentState.FocusedTile;

            Singleton.Resolve<ViewController>()?.HideMenu();

            _OnPause();

            Singleton.Resolve<ViewController>()?.OnPause();
            CurrentState.Shown = false;
            CurrentState.IsInstantOn = false;
            FSLogger.CheckTimeC("NUIApp.OnPause - END");
        }

        /// <summary>
        /// Shared pause work. It marks the process inactive, drops the stored launch arguments
        /// (later resumes then see no entry point unless a new app control arrives), and settles
        /// the show state and PausedWithShow from how the pause happened. It hides the window,
        /// clears focus, writes the cold-boot marker file, and ends the exclusive AV session.
        /// </summary>
        public void _OnPause()
        {
            using (new CheckTime("_OnPause"))
            {
                FSLogger.ErrorC("NUIApp._OnPause");

                // notify to EdenPrelaunch that this process is exit
                Vconf.SetInt("memory/eden/activate_status", 0);

                if (GUIDef.ArgsAppControl != null)
                {
                    GUIDef.ArgsAppControl.control?.Clear();
                    GUIDef.ArgsAppControl = null;
                }

                // A self-hide while in a Full mode resets the show state to "full".
                if (hideBySelf && (CurrentState.GetShowModeState(CurrentState.CurrentMode) == ShowModeState.Full))
                {
                    CurrentState.CurrentShowState = "full";
                }

                // A system pause while suspended either closes a multiview PIP and resets to
                // full/Unknown, or records that home was showing so the next Show restores focus
                // instead of reinitializing the page.
                if (!hideBySelf && pm != null && pm.PowerState() == FSPowerManager.State.SUSPENDED)
                {
                    if (CurrentState.CurrentMode == ShowMode.Pip && CurrentState.PARTIAL_UI_TYPE == "multiview_key")
                    {
                        CurrentState.CurrentShowState = "full";
                        CurrentState.CurrentMode = ShowMode.Unknown;

                        ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.ClosePIP, null);
                    }
                    else
                    {
                        CurrentState.PausedWithShow = true;
                    }
                }

                ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.Paused, null);

                // Any mode that is not Full leaves the pause with show state "full".
                if (!(CurrentState.GetShowModeState(CurrentState.CurrentMode) == ShowModeState.Full))
                {
                    CurrentState.CurrentShowState = "full";
                }

                // Hide also writes window status 0 through its own path; when already hidden, only
                // the config is updated.
                if (!Hidden)
                {
                    Hide();
                }
                else
                {
                    FSConfigAdapter.GetInstance().SetConfigInt(FSConfigAdapter.IntKey.CSFS_WINDOW_STATUS, 0);
                }

                using (new CheckTime("ClearFocus"))
                {
                    FocusManager.Instance.ClearFocus();
                }

                CurrentState.FocusedTile = null;

                apps.ForEach((BPIMain s) => s.OnPause());

                // Creates the marker file whose absence OnCreate treats as a cold boot.
                showController.CreateFirstscreenFile("/tmp/firstscreen_done");
                base.OnPause();
                Singleton<Vdb>.GetInstance().SetCustomKey("vs_hide", (object)true);

                Singleton<FSAVMuteControl>.GetInstance().CurrentSource = null;

                CurrentState.IsResumeByReturnOrExit = false;
                
                ManageSettings.EnableItems();

                // Let audio subsystem notice CSFS destruction
                Singleton<TVServiceController>.GetInstance().TvsExclusiveAVSession(is_start: false);

                onResumeFromCreate = false;

                Singleton<FSAVMuteControl>.GetInstance().ReapplyResolution();
                Singleton<BootingKPI>.GetInstance().SendBootingInfo();
                FSLogger.ErrorC("NUIApp._OnPause - END");
            }
        }

        /// <summary>
        /// Get windowId
        /// </summary>
        /// <returns>Window id.</returns>
        public int WindowID()
        {
            return TVWindow.GetResourceID(Window.Instance);
        }

        /// <summary>
        /// Makes the window logically visible, notifies sub-apps and views, and picks the focus
        /// strategy. A normal show initializes the page and sets show-time focus. After
        /// PausedWithShow, focus is restored per low-memory, Smart Hub key or window-focus state.
        /// It then publishes status 1 and arms the 2 s ShowFinished timer.
        /// </summary>
        public void Show()
        {
            Hidden = false;
            apps.ForEach(s => s.OnShow());

            GUIDef.DUMMY_FOCUS = false;
            Singleton.Resolve<ViewController>()?.OnShow();

            GUIDef.SetAutoHide(true);

            FSLogger.InfoC("CurrentState.PausedWithShow[%s1]", CurrentState.PausedWithShow ? "T" : "F");

            // Used for the log only: empty when the show came from OnCreate, otherwise the launch
            // entry_point if present.
            var key = onResumeFromCreate ? "" : (GUIDef.ArgsAppControl?.control?.ContainsKey("entry_point") == true) ? GUIDef.ArgsAppControl.control["entry_point"] : "";
            // Don't change focus if resume by smart control menu
            FSLogger.InfoC("wf:%s1 fv:%s2 ke:%s3 ps:%s4",
                CurrentState.WindowFocused ? "T" : "F",
                FSLogger.GetEnumName(CurrentState.FocusedViewType()),
                key,
                pm != null ? FSLogger.GetEnumName(pm.PowerState()) : "pm not ready");

            if (!CurrentState.PausedWithShow)
            {
                if (!CurrentState.WindowFocused)
                {
                    // Without window focus, or when power is not confirmed ACTIVE (including pm
                    // still null), a dummy focus is used.
                    if (pm == null || pm.PowerState() != FSPowerManager.State.ACTIVE)
                    {
                        GUIDef.DUMMY_FOCUS = true;
                    }

                    if (isSmartHubKey) // force the background don't update focus. GUI requirement
                    {
                        FSLogger.InfoC("isSmartHubKey. focus to page");
                        ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.SetFocus, true);
                    }
                }

                // The page state is initialized only when power is ACTIVE; the SetCallByResume
                // true/false pair brackets the focus and system-page calls.
                if (pm != null && pm.PowerState() == FSPowerManager.State.ACTIVE)
                    Singleton.Resolve<ViewController>()?.PageInitState(isResume: false);

                Singleton.Resolve<ViewController>()?.SetCallByResume(true);
                FocusPosition.SetFocusOnShow();
                FocusPosition.LastFocusComponent = null;
                Singleton.Resolve<ViewController>()?.ShowSystemPage();
                Singleton.Resolve<ViewController>()?.SetCallByResume(false);
            }
            else
            {
                if (GUIDef.LITE_MEMORY_SUPPORT)
                {
                    if (!CurrentState.WindowFocused)
                    {
                        GUIDef.DUMMY_FOCUS = true;
                    }
                    FocusPosition.SetFocusOnShow();
                    FSLogger.InfoC("isSmartHubKey. focus to page");
                }
                else if(isSmartHubKey)
                {
                    if (!CurrentState.WindowFocused)
                    {
                        GUIDef.DUMMY_FOCUS = true;
                    }
                    FSLogger.InfoC("isSmartHubKey. focus to page");
                    ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.SetFocus, true);
                }
                else if (CurrentState.WindowFocused)
                {
                    FSLogger.InfoC("FocusTo -> %s1", FSLogger.GetEnumName(CurrentState.FocusedViewType()));
                    Singleton.Resolve<ViewController>()?.FocusTo(CurrentState.FocusedViewType());
                }
            }

            // The Smart Hub key flag applies to one show only.
            isSmartHubKey = false;

            FSConfigAdapter.GetInstance().SetConfigInt(FSConfigAdapter.IntKey.CSFS_WINDOW_STATUS, 1);

            // check if there were any delayed messagebox requests and show them if necessary
            Singleton.Resolve<WidgetManager>().CheckDelayedMessageBox();

            using (new CheckTime("BPIEvent.Show"))
            {
                GUIDef.SendBpiEvent(BPIEvent.Show);
                showController.TriggerFirstScreenReadyDone();

                // Created once and reused. Stop then Start restarts the countdown, so fast
                // repeated shows fire it only once, 2 s after the last show.
                if (showFinishedTimer == null)
                {
                    showFinishedTimer = new Timer(2000); // 2 Seconds
                    showFinishedTimer.Tick += (object source, Timer.TickEventArgs e) =>
                    {
                        if (!Hidden)
                        {
                            Singleton.Resolve<WidgetManager>().InitWidgetLoader();

                            GUIDef.SendBpiEvent(BPIEvent.ShowFinished);

                            showController.ShowFinished(Singleton.Resolve<ViewController>()?.NeedToWaitDPIReady() ?? false);
                        }

                        if (CurrentState.FocusedTile == null)
                        {
                            ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.SetFocus, true);
                        }
                        // Returning false from the NUI Timer tick stops the timer, so each Start
                        // fires once.
                        return false;
                    };
                }
                showFinishedTimer.Stop();
                showFinishedTimer.Start();
            }
            FSLogger.InfoC("CurrentState.CurrentShowState %s1", CurrentState.CurrentShowState);
        }

        /// <summary>
        /// Hide CSFS window.
        /// </summary>
        /// <param name="bySelf">True if this function is user triggered</param>
        public void Hide(bool bySelf = false, bool byRequest = false)
        {
            Hidden = true;
            apps.ForEach(s => s.OnHide());
            FSConfigAdapter.GetInstance().SetConfigInt(FSConfigAdapter.IntKey.CSFS_WINDOW_STATUS, 0);

            using (new CheckTime("Hide"))
            {
                Singleton.Resolve<ViewController>()?.Hide();
                windowHider.OnHideFinished(bySelf, byRequest);
            }
            onResumeFromCreate = false;
            needResume = true;
            hideBySelf = bySelf;
        }

        protected override void OnLowMemory(LowMemoryEventArgs e)
        {
            FSLogger.ErrorC("NUIApp.OnLowMemory");
            apps.ForEach(s => s.OnLowMemory());
            // The low-memory flag is set after sub-apps are notified and is never cleared here.
            CurrentState.LowMemory = true;
            base.OnLowMemory(e);
        }

        protected override void OnLocaleChanged(LocaleChangedEventArgs e)
        {
            FSLogger.ErrorC("NUIApp.OnLocaleChanged");
            base.OnLocaleChanged(e);
            Singleton<MenuLanguageUtil>.GetInstance().UpdateMenuLanguage();
            apps.ForEach(s => s.OnLocaleChanged(e.Locale?.ToString()));
        }

        /// <summary>
        /// Converts the launch request. It rejects it when the home sidebar category is not ready
        /// and lets the show controller react. It then stores the arguments in
        /// GUIDef.ArgsAppControl for the resume and focus logic, replies early when the converter
        /// asks, and forwards the request to sub-apps.
        /// </summary>
        protected override void OnAppControlReceived(AppControlReceivedEventArgs e)
        {
            FSLogger.ErrorC("NUIApp.OnAppControlReceived");

            // While a partial-key hide is waiting for OnPause, app controls are dropped; OnPause
            // clears the flag.
            if(waitPauseWhenHideByPartialKey)
            {
                FSLogger.ErrorC("Skip OnAppControlReceived by waitPauseWhenHideByPartialKey");
                return;
            }

            powerOnByChannelKey = false;
            base.OnAppControlReceived(e);

            // A null result means the request needs no further handling here.
            AppControlEventArgs appControlEventArgs = AppControlConverter.OnAppControlReceived(e, out bool preReply, beforeFirstResume);
            if (appControlEventArgs != null)
            {
                string entry_point = null;
                string time = null;
                if (appControlEventArgs != null)
                {
                    time = appControlEventArgs.control.GetOrDefault("updateview_timeout");
                    if (time == "true")
                    {
                        showUpdateView = false;
                    }
                    entry_point = appControlEventArgs.control.GetOrDefault("entry_point");
                    isSmartHubKey = entry_point == "smarthub_key";

                    // On rejection the arguments are discarded and GUIDef.ArgsAppControl keeps its
                    // earlier value.
                    if (!PreCheckCategoryPriority(entry_point))
                    {
                        appControlEventArgs.control?.Clear();
                        appControlEventArgs = null;
                        return;
                    }
                }

                Singleton.Resolve<ViewController>()?.OnAppControlReceived();

                // When the show controller accepts the request, the process is marked active, and
                // during standby mode the reference is set to "booting".
                if (showController.OnAppControlReceived(appControlEventArgs))
                {
                    if (isStandByMode)
                    {
                        AppControlConverter.SetInReference("booting");
                    }
                    Vconf.SetInt("memory/eden/activate_status", 1);
                }

                PostCheckCategoryPriority(entry_point);

                GUIDef.ArgsAppControl = appControlEventArgs;

                // The launcher gets a Succeeded reply with an empty AppControl when the converter
                // asked for a pre-reply.
                if (preReply)
                {
                    FSLogger.InfoC("ReplyToLaunchRequest");
                    AppControl reply = new AppControl();
                    e.ReceivedAppControl?.ReplyToLaunchRequest(reply, AppControlReplyResult.Succeeded);
                }

                apps.ForEach(s => s.OnAppControlReceived(appControlEventArgs));
            }
        }

        /// <summary>
        /// Only checked for non-cold-boot entries while power is ACTIVE: it stores the priority
        /// category id for focus, and returns false when no category is found, so the request is
        /// ignored. Any other case returns true.
        /// </summary>
        private bool PreCheckCategoryPriority(string entryPoint)
        {
            var powerState = pm != null && pm.PowerState() == FSPowerManager.State.ACTIVE;
            // if now is not ACTIVE then "cold_booting" 
            // check focus by home-sidebar available
            if (entryPoint != "cold_booting" && powerState)
            {
                // check if category is ready.
                var tile = NewPageModel.GetInstance().FindFocusPriorityChild(null, powerState);
                if (tile != null)
                {
                    FSLogger.InfoC("PreCheckCategoryPriority %s1", tile.ID);
                    FocusPosition.CategoryIdByPriority = tile.ID;
                }
                else
                {
                    FSLogger.ErrorC("home-sidebar not ready -> ignore");
                    // this keyevent should be ignored because focused MediaTile can not be shown
                    // ex. KEY_RSA / Hot plug in state.
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Resets show-time focus for two cases: the return_key_artapp entry during the
        /// OnCreate-initiated show, and the source_key entry when _OnResume already ran and
        /// needResume is still false.
        /// </summary>
        private void PostCheckCategoryPriority(string entryPoint)
        {
            if ((onResumeFromCreate && entryPoint == "return_key_artapp") ||
                (!needResume && entryPoint == "source_key"))
            {
                // SF 446429, SF 475064 Set focus to last tile(U-vSl) when press only RSA key(AppControl) after power on
                FSLogger.InfoC("onResumeFromCreate=%s1, needResume=%s2",
                    onResumeFromCreate ? "T" : "F",
                    needResume ? "T" : "F"
                );
                FocusPosition.SetFocusOnShow();
                FocusPosition.LastFocusComponent = null;
            }
        }

        /// <summary>
        /// Handler for the show controller's WindowVisible event. Showing with keepVisible while
        /// power is ACTIVE does a full resume here, and needResume=false then stops the coming
        /// OnResume from repeating it. Hiding hides the window, runs Hide or writes status 0, exits
        /// standby full home when ACTIVE, and clears focus.
        /// </summary>
        public void SetWindowVisible(bool visible, bool keepVisible)
        {
            FSLogger.InfoC("visible=%s1, keepVisible=%s2", visible ? "T" : "F", keepVisible ? "T" : "F");

            if (visible)
            {
                Window.Instance.Show();
                Window.Instance.Raise();

                if (keepVisible && pm != null && pm.PowerState() == FSPowerManager.State.ACTIVE)
                {
                    CurrentState.PausedWithShow = false;
                    windowHider.SetBufferFlushHint("0");
                    windowHider.SetDeiconifyUpdateHint("0");
                    
                    // A Full mode is reset to full/Unknown before _OnResume recomputes the mode.
                    if (CurrentState.GetShowModeState(CurrentState.CurrentMode) == ShowModeState.Full)
                    {
                        CurrentState.CurrentShowState = "full";
                        CurrentState.CurrentMode = ShowMode.Unknown;
                    }

                    _OnResume();
                    needResume = false;
                    
                    if (CurrentState.CurrentMode == ShowMode.Home)
                    {
                        Singleton<FSAVMuteControl>.GetInstance().ResigterEventForAvoc(evt_enable: true, check_got_top_pair: true);
                    }
                    
                    GC.Collect();
                    GUIDef.SendBpiEvent(BPIEvent.ResumeCompleted);
                }
            }
            else
            {
                Window.Instance.Hide();
                
                if (!Hidden)
                    Hide(byRequest: true);
                else
                    FSConfigAdapter.GetInstance().SetConfigInt(FSConfigAdapter.IntKey.CSFS_WINDOW_STATUS, 0);

                if (pm != null && pm.PowerState() == FSPowerManager.State.ACTIVE)
                {
                    Singleton<FSAVMuteControl>.GetInstance().ExitStandbyFullHome();
                }

                if (CurrentState.FocusedTile != null)
                {
                    using (new CheckDeadlock("NUIApp.OnPause: ClearFocus"))
                    {
                        FocusManager.Instance.ClearFocus();
                    }
                    CurrentState.FocusedTile = null;
                }
            }
        }

        /// <summary>
        /// Handles two transitions. ACTIVE to SUSPENDED checks auto start and a channel-key wake
        /// reason, which may launch the TV viewer. SUSPENDED to ACTIVE resets the audio readiness
        /// flags and reevaluates the recent app. The show controller receives every transition at
        /// the end.
        /// </summary>
        public void OnPowerChange(FSPowerManager.State current, FSPowerManager.State previous)
        {
            if (current == FSPowerManager.State.SUSPENDED && previous == FSPowerManager.State.ACTIVE)
            {
                isStandByMode = false;

                FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.CSFS_AUTO_START, out int storedAS);
                PowerWakeupReason wakeupReason = Deviced.DevicePowerGetWakeupReason();
                FSLogger.DebugC("[%s1 -> %s2] wakeupReason: %s3, autoStart: %d1",
                    FSLogger.GetEnumName(previous), FSLogger.GetEnumName(current), FSLogger.GetEnumName(wakeupReason), storedAS);

                // Auto start is on and home is already showing (needResume false), so the UI is
                // kept as instant-on unless the worker finds ambient mode on.
                if (storedAS == 1 && !needResume)
                {
                    // current AutoStart mode is on so we need to keep to full UI.
                    CurrentState.IsInstantOn = true;
                    FSParallelThread.Task(new WorkerTask(o =>
                    {
                        if (Deviced.GetAmbientMode() == AmbientMode.On)
                        {
                            CurrentState.IsInstantOn = false;
                        }
                        return null;
                    }));
                }

                if (IsPowerOnByChannelKey(wakeupReason) && storedAS == 1)
                {
                    FSLogger.ErrorC("Clear Recent App ID (Power On By Channel Key)");
                    // The recent app is cleared and blocked so the channel-key wake does not offer
                    // a resume entry.
                    RecentAppManager.GetInstance().SetRecentAppID(recentAppId: "");
                    CurrentState.ShownWithRecentApp = RecentAppSupportType.Blocked;

                    CurrentState.WakeupByChannelKeyInvoke();
                    powerOnByChannelKey = true;

                    // Two launch attempts. Only rejection or timeout counts as a retry. Success,
                    // or any other exception, breaks out and exits standby full home.
                    int tryCnt = 0;
                    int tryMaxCnt = 2;
                    while (tryCnt < tryMaxCnt)
                    {
                        bool rejected = false;
                        try
                        {
                            FSLogger.ErrorC("Launch tv-viewer (Power On By Channel Key, Try: %d1)", tryCnt);
                            AppControl appControl = new AppControl();
                            appControl.ApplicationId = "org.tizen.tv-viewer";
                            AppControl.SendLaunchRequest(appControl);
                        }
                        catch (Exception e)
                        {
                            FSLogger.ErrorC("Exception: %s1", e.Message);

                            if (e is Tizen.Applications.Exceptions.LaunchRejectedException || e is TimeoutException)
                            {
                                FSLogger.ErrorC("[%d1] Launch Reject. %s1", tryCnt, e.Message);
                                rejected = true;
                                tryCnt++;
                            }
                        }

                        if (!rejected)
                        {
                            Singleton<FSAVMuteControl>.GetInstance().ExitStandbyFullHome();
                            break;
                        }
                    }

                    // Both attempts were rejected, so home hides itself through GUIDef.SelfHide
                    // with bySelf true.
                    if (tryCnt == tryMaxCnt)
                    {
                        FSLogger.ErrorC("Failed to launch tv-viewer. Force Pause Home");
                        GUIDef.SelfHide?.Invoke(true);

                        Singleton<FSAVMuteControl>.GetInstance().ExitStandbyFullHome();
                    }
                }
            }
            else if (current == FSPowerManager.State.ACTIVE && previous == FSPowerManager.State.SUSPENDED)
            {
                //Resource initialization start when check avoc control module is ready.
                IsAvocReady = false;
                IsPulseAudioReady = false;
                //It is needed because DPI hdmi exists - flag must be reset start point
                isStandByMode = true;
                //Resource initialization start when check projector module is ready.
                IsProjectorReady = false;
                // The recent-app decision is refreshed only when this app is not the full-screen
                // app.
                string foreground = AppContextExtension.GetFullscreenApplicationId();
                if (foreground != "com.quavilor.tv.csfs")
                {
                    CurrentState.ShownWithRecentApp = IsRecentAppAllowed();
                }
                var recentAppId = RecentAppManager.GetInstance().GetRecentAppId();
                FSLogger.InfoC("power state change to off , current recent app id is %s1 ", recentAppId);
                // USB-related recent apps are cleared and blocked on this transition.
                if (RecentAppManager.GetInstance().IsUSBRelatedApp(recentAppId))
                {
                    // USB related apps are not allowed to be recent contents in standby mode.
                    RecentAppManager.GetInstance().SetRecentAppID("");
                    CurrentState.ShownWithRecentApp = RecentAppSupportType.Blocked;
                }
            }
            showController.OnPowerChange(current, previous);
        }

        private bool IsPowerOnByChannelKey(PowerWakeupReason wakeupReason)
        {
            // Inclusive numeric range check on the enum value: 6 and 16 return true, 5 and 17
            // return false.
            int reason = (int)wakeupReason;
            return reason >= 6 && reason <= 16;
        }

        /// <summary>
        /// Decides whether the home UI may offer resuming the recent app. It classifies the launch
        /// entry point, finds the effective full-screen app and stores it as PreviousFullScreenApp.
        /// It then blocks for empty or blocked apps, applies the model policy and the page/entry
        /// rules, and finally asks RecentAppManager, turning Allowed into Disallowed when that app
        /// is not running.
        /// </summary>
        private RecentAppSupportType IsRecentAppAllowed()
        {
            bool isHomeEntryPoint = false;
            bool isReturnArtAppEntryPoint = false;
            bool isPowerOnKey = false;

            Dictionary<string, string> launchPoint = GUIDef.ArgsAppControl?.control;
            if (launchPoint != null)
            {
                if (launchPoint.ContainsKey("entry_point"))
                {
                    switch (launchPoint["entry_point"])
                    {
                        case "smarthub_key":
                            isHomeEntryPoint = true;
                            break;
                        case "return_key_artapp":
                            isReturnArtAppEntryPoint = true;
                            break;
                        case "exit_key":
                            CurrentState.IsResumeByReturnOrExit = true;
                            break;
                        case "power_key":
                            isPowerOnKey = true;
                            break;
                        default:
                            break;
                    }
                }
                else if (launchPoint.ContainsKey("__COBA_REQUEST_FOCUS_ON__"))
                {
                    CurrentState.IsResumeByReturnOrExit = true;
                }
            }
            else if (!isStandByMode)
            { // occured by partial key
                CurrentState.IsResumeByReturnOrExit = true;
            }

            string currentFullScreenAppID = AppContextExtension.GetFullscreenApplicationId();
            // When the home, pillarbox or (on a power-key entry) art app is itself full screen,
            // the previous full-screen app is used instead; if that was home too, the stored
            // recent app id is used.
            if ((currentFullScreenAppID == "com.quavilor.tv.csfs"
                    || currentFullScreenAppID == "com.quavilor.tv.pillarbox") ||
                (isPowerOnKey && currentFullScreenAppID == "org.tizen.art-app"))
            {
                string previousFullScreenAppID = Vconf.GetString("memory/appfw/previous_fullscreen_appid");
                string recenetAppId = Vconf.GetString("memory/eden/recent_app_id") ?? "";
                currentFullScreenAppID = ((previousFullScreenAppID == "com.quavilor.tv.csfs") ? recenetAppId : previousFullScreenAppID);
            }

            // HbbTV is replaced by the id of its last launched app.
            if(currentFullScreenAppID == "org.tizen.hbbtv")
            {
                currentFullScreenAppID = Vconf.GetString("db/hbbtv/last_app_tizen_id");
                FSLogger.InfoC("currentFullScreenAppID is org.tizen.hbbtv. Replace with deeplink id (%s1)", currentFullScreenAppID);
            }

            Singleton<TVServiceController>.GetInstance().PreviousFullScreenApp = currentFullScreenAppID;
            
            if (string.IsNullOrEmpty(currentFullScreenAppID) || RecentAppManager.GetInstance().IsBlockedApp(currentFullScreenAppID))
            {
                RecentAppManager.GetInstance().SetRecentAppID("");
                return RecentAppSupportType.Blocked;
            }

            FSLogger.InfoC("SelectedPage: %s1, CategoryIdByPriority: %s2", CurrentStateManager.SelectedPageTile?.ID, FocusPosition.CategoryIdByPriority ?? "");
            FSLogger.InfoC("Entry - Home: %s1, ReturnArtApp: %s2, ReturnOrExit: %s3",
                    isHomeEntryPoint ? "T" : "F", 
                    isReturnArtAppEntryPoint ? "T" : "F",
                    CurrentState.IsResumeByReturnOrExit ? "T" : "F"
            );


            var policy = RecentAppManager.GetInstance().GetPolicy();
            // Any policy other than OtherModels ends here: Na blocks and clears, while others use
            // RecentAppManager directly without the return/exit flag.
            if (policy != RecentAppManager.Policy.OtherModels)
            {
                FSLogger.InfoC("Not supported model. Policy: %s1", FSLogger.GetEnumName(policy));
                if (policy == RecentAppManager.Policy.Na)
                {
                    RecentAppManager.GetInstance().SetRecentAppID("");
                    return RecentAppSupportType.Blocked;
                }

                return RecentAppManager.GetInstance().GetRecentAppInfo(ref currentFullScreenAppID);
            }

                        // Return or Exit을 통해서 Home에 진입하면, Home에서 비 전체화면 미디어 콘텐츠의 재개 엔트리가 뜨도록 추가.
                        // OTS에서 Home 엔트리로 진입하면 complements의 경우와 유사하게 재개 엔트리가 뜨지 않도록 추가.
                        // smarthub_key 진입, markett 앱에서 Home 진입, Workbench 실행 중 RSA long key 조작 경우에는 재개 엔트리가 뜨지 않도록 추가.
            if (isReturnArtAppEntryPoint
                || (!string.IsNullOrEmpty(CurrentStateManager.SelectedPageTile?.ID)
                    && CurrentStateManager.SelectedPageTile.ID != GUIDef.MEDIA_TILE_ID)
            )
            {
                if (isHomeEntryPoint)
                {
                    if (string.IsNullOrEmpty(FocusPosition.CategoryIdByPriority) ||
                        FocusPosition.CategoryIdByPriority != GUIDef.MEDIA_TILE_ID)
                    {
                        return CurrentState.ShownWithRecentApp;
                    }
                }
                else
                {
                    return RecentAppSupportType.Blocked;
                }
            }

            // Return or Exit을 통해서 Home에 진입했기 때문에, 미디어 콘텐츠 재개 규칙을 적용함.
            var recentAppSupport = RecentAppManager.GetInstance().GetRecentAppInfo(ref currentFullScreenAppID, CurrentState.IsResumeByReturnOrExit);
            var isRunning = CommonApp.IsRunning(currentFullScreenAppID);
            FSLogger.InfoC("GetFullscreenApplicationId: %s1 isRunning: %s2", currentFullScreenAppID, isRunning ? "T" : "F");
            if (isRunning)
            {
                return recentAppSupport;
            }
            else
            {
                // Example: RecentAppManager says Allowed but the app is not running, so Disallowed
                // is returned; Blocked and other values pass through unchanged.
                return (recentAppSupport == RecentAppSupportType.Allowed) ? RecentAppSupportType.Disallowed : recentAppSupport;
            }

        }

        /// <summary>
        /// Blocks the calling thread, polling every 100 ms until the file exists, with no timeout.
        /// </summary>
        private static void WaitForReady(string readyFile)
        {
            FSLogger.CheckTimeC("Wait %s1" , readyFile);
            while (true)
            {
                if (File.Exists(readyFile)) break;
                Thread.Sleep(100);
                FSLogger.DebugC("Waiting for %s1...", readyFile);
            }
            FSLogger.CheckTimeC("%s1 done", readyFile);
        }

        /// <summary>
        /// IPC listener registered in OnCreate: a "Pause" call hides home through GUIDef.SelfHide
        /// with bySelf true, and every other function name is ignored.
        /// </summary>
        public void Received(string process, string funcName, Bundle data)
        {
            switch (funcName)
            {
                case "Pause":
                    FSLogger.InfoC("%s1", funcName);
                    GUIDef.SelfHide?.Invoke(true);
                    break;
                default:
                    break;
            }
        }

        // read VOLT state files
        private bool AvocReady()
        {
            // AVOC counts as ready when the volume-init file exists and the standby-state file
            // does not.
            if (File.Exists("/run/.volume_init_ready") && !File.Exists("/run/.state_standby"))
            {
                FSLogger.InfoC("Success ===> avoc ready");
                return true;
            }
            FSLogger.InfoC("Wait ===> avoc not ready");
            return false;
        }

        // read PRJ state files
        private bool ProjectorReady()
        {
            if (File.Exists("/run/.prj_ready"))
            {
                FSLogger.InfoC("Success ===> projector ready");
                return true;
            }
            FSLogger.InfoC("Wait ===> projector not ready");
            return false;
        }

        /// <summary>
        /// True once the splash finished and AVOC is ready, and on projectors the projector is
        /// ready too; it only reads the cached flags.
        /// </summary>
        private bool PulseAudioReady()
        {
            if (IsFinishSplashAni && IsAvocReady)
            {
                if (FSSystemProperty.IsProjector)
                {
                    if (IsProjectorReady)
                    {
                        return true;
                    }
                }
                else
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Plays the home-open sound at once when everything is ready. Otherwise it starts the
        /// background retry. When the splash is not yet known to be finished, it checks the current
        /// full-screen app id and, failing that, subscribes for a change.
        /// </summary>
        private void AudioFeedbackHomeOpen()
        {
            // Wait while splash animation is playing.
            if (!IsFinishSplashAni)
            {
                // The splash is taken as finished when the current full-screen app is this
                // package.
                string curAppId = Vconf.GetString(VconfCurFullscreenAppId);
                if (string.Equals(curAppId, Globals.PACKAGE_ID))
                {
                    FSLogger.InfoC("Success ===> Splash Ani finished");
                    IsFinishSplashAni = true;
                }
                else
                {
                    FSLogger.InfoC("Wait ===> splash ani not finished");
                    // Wait until Vconf change "memory/appfw/current_fullscreen_appid" value
                    Vconf.NotifyKeyChanged(VconfCurFullscreenAppId, OnVconfCurFullScreenAppId);
                }
            }

            if (PulseAudioReady())
            {
                if (Singleton<AudioFeedback>.GetInstance().Play(AudioFeedback.Pattern.PLAY_MENU_OPEN_NOTI))
                {
                    FSLogger.InfoC("Success ===> Play!!!");
                    IsPulseAudioReady = true;
                }
            }

            if (!IsPulseAudioReady)
            {
                TryAudioFeedbackHomeOpen();
            }
        }

        /// <summary>
        /// Sets the splash flag if the new full-screen app is this package, then unsubscribes after
        /// the first notification whatever the value was.
        /// </summary>
        public void OnVconfCurFullScreenAppId(IntPtr node, IntPtr userData)
        {
            VconfKeyNode keyNode = Marshal.PtrToStructure<VconfKeyNode>(node);
            string curFullScreenAppId = Marshal.PtrToStringAnsi(keyNode.strValue);
            if (!string.IsNullOrEmpty(curFullScreenAppId) && curFullScreenAppId.Equals(Globals.PACKAGE_ID))
            {
                FSLogger.InfoC("Success ===> Splash Ani finished");
                IsFinishSplashAni = true;
            }
            Vconf.IgnoreKeyChanged(VconfCurFullscreenAppId, OnVconfCurFullScreenAppId);
        }

        /// <summary>
        /// Background poll every 300 ms. It first waits for the splash, then the projector
        /// (projectors only), then AVOC. It then tries to play the sound every 300 ms while the UI
        /// is shown, stopping on the first success or when it is hidden.
        /// </summary>
        private void TryAudioFeedbackHomeOpen()
        {
            Task.Run(() =>
            {
                // Wait 1. Wait loop until splash ani finished, avoc ready, projector ready
                while (true)
                {
                    Thread.Sleep(300);
                    if (IsFinishSplashAni)
                    {
                        if (FSSystemProperty.IsProjector && !IsProjectorReady)
                        {
                            if (ProjectorReady())
                            {
                                IsProjectorReady = true;
                            }
                        }
                        else  if (!IsAvocReady)
                        {
                            if (AvocReady())
                            {
                                IsAvocReady = true;
                            }
                        }
                        else
                        {
                            break;
                        }
                    }
                }

                // Wait 2. playing sound when pulseaduio is ready
                while (CurrentState.Shown)
                {
                    if (Singleton<AudioFeedback>.GetInstance().Play(AudioFeedback.Pattern.PLAY_MENU_OPEN_NOTI))
                    {
                        FSLogger.InfoC("Success ===> Play!!!");
                        IsPulseAudioReady = true;
                        break;
                    }
                    else
                    {
                        FSLogger.InfoC("Wait ===> Pulse Audio not ready");
                    }
                    Thread.Sleep(300);
                }
                {
                    if (!CurrentState.Shown)
                    {
                        FSLogger.InfoC("Skip ===> already hide");
                    }
                }
            });
        }


        /// <summary>
        /// Always makes sure the marker file exists. If db/home/firstscreen_mode is not 0, it is
        /// reset to 0 and the db_ready files of the sidebar and media home apps are removed, with
        /// running ones notified through a DBError launch.
        /// </summary>
        private void SetFirstScreenMode()
        {
            FSLogger.ErrorC("SetFirstScreenMode for CSFS_Zero");
            string filename = "/opt/share/webappservice/common/.major_shu";
            CreateFile(filename);
            Vconf.GetInt("db/home/firstscreen_mode", out var firstscreen_mode);
            if (firstscreen_mode == 0)
            {
                FSLogger.ErrorC("firstscreen_mode is %d1", firstscreen_mode);
            }
            else
            {
                Vconf.SetInt("db/home/firstscreen_mode", 0);
                DeleteDBReadyFile("com.quavilor.tv.home.sidebar");
                DeleteDBReadyFile("com.quavilor.tv.home.media");
            }
        }

        private void DeleteDBReadyFile(string appId)
        {
            // Per-app shared path of the readiness file; a missing file is skipped silently.
            string filename = $"/home/owner/apps_rw/{appId}/shared/trusted/db_ready";
            FSLogger.ErrorC("Remove DB Ready File: %s1", filename);
            if (File.Exists(filename))
            {
                File.Delete(filename);
            }
            if (CommonApp.IsRunning(appId))
            {
                DBErrorAppControl(appId);
            }
        }

        /// <summary>
        /// Sends DBError and ICULoadDisable extras to the app. On failure it recurses with
        /// retryCount+1 and gives up when a failure happens at retryCount 4, which gives five sends
        /// at most.
        /// </summary>
        private void DBErrorAppControl(string appId, int retryCount = 0)
        {
            try
            {
                FSLogger.ErrorC("Send AppControl Event for DBError: %s1, %d1", appId, retryCount);
                AppControl launchRequest = new AppControl();
                launchRequest.ApplicationId = appId;
                if (launchRequest.ExtraData != null)
                {
                    launchRequest.ExtraData.Add("DBError", "1");
                    launchRequest.ExtraData.Add("ICULoadDisable", "ICULoadDisable");
                }
                AppControl.SendLaunchRequest(launchRequest);
            }
            catch (Exception e)
            {
                if (retryCount > 3)
                {
                    FSLogger.Exception(new Exception(e.Message));
                    return;
                }
                DBErrorAppControl(appId, retryCount + 1);
            }
        }

        /// <summary>
        /// Creates an empty file only if none exists. Disposing the BinaryWriter closes the stream
        /// from File.Open, and any exception is logged instead of thrown.
        /// </summary>
        private void CreateFile(string filename)
        {
            FSLogger.ErrorC("Create File: %s1", filename);
            try
            {
                if (File.Exists(filename))
                {
                    FSLogger.ErrorC("File.Exists[%s1]", filename);
                    return;
                }

                FSLogger.CheckTimeC(filename);
                Stream output = File.Open(filename, FileMode.Create);
                using (BinaryWriter binWriter = new BinaryWriter(output))
                {

                }
                FSLogger.InfoC("%s1 is generated", filename);
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
        }
    }
}
