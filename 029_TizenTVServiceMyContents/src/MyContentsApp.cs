/*
 * Runs the TV media-browsing application. Main starts a single static application instance, and
 * the platform then drives it through OnCreate, OnAppControlReceived, the pause, resume and
 * terminate callbacks, and window focus changes. Each launch request is sorted by its extra data
 * into preloading, an AV-control command, or a real entry into the content browser, music player
 * or DMR player. Entering the browser compares the requested device with the launch parameters
 * stored from the previous launch. On a change it rebuilds the folder stacks, unwinds the router's
 * view stack and navigates to a content view chosen by device type, filter and launch mode.
 * Device-change work shares static state (MCGlobal, MCLaunchParamters, MCAppControl) and
 * EventMediator events registered in OnCreate and removed in OnTerminate, and it can be deferred
 * to a short timer while the app is paused.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using System.Globalization;
using Tizen.Applications;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.Service.Flux;

using Tizen.Multimedia;
using Tizen.Bixby;
using Feedback = Tizen.System.Feedback;
using ContentChangedEventArgs = Tizen.TV.Multimedia.ContentService.ContentChangedEventArgs;
using ContentChangedEventType = Tizen.TV.Multimedia.ContentService.ContentChangedEventType;
using Tizen.TV.FLUX.Component;
using Tizen;
using System.Text.Json;
using Tizen.TV.System;
using Tizen.TV.Multimedia.ContentService;
using Tizen.Applications.EventManager;
using Tizen.Bixby.Values;
using System.Text.Json.Nodes;

using HeaderView = Tizen.TV.Service.MyContents.MCHeadView;
namespace Tizen.TV.Service.MyContents
{
    /// <summary>
    /// Application subclass whose lifecycle overrides mostly forward to the static MCAppControl
    /// helpers. Instance state is limited to the fields below, while device, path and navigation
    /// state lives in shared singletons.
    /// </summary>
    class MyContentsApp : Tizen.TV.Service.Flux.SAF.SAFUIApplication
    {
        /// <summary>
        /// Cleared after the first PTP entry, so ClearCacheIfFirstEnterPTP removes the thumbnail
        /// folder only once for this instance.
        /// </summary>
        private bool firstEnterPtp = true;
        /// <summary>
        /// Static so that the static reset methods can reach it. It is non-null only while a
        /// deferred reset is pending, which keeps onEnterMyContentReset from starting a second
        /// timer.
        /// </summary>
        private static global::Tizen.NUI.Timer timerForContinueResetProcess = null;
        /// <summary>
        /// Last pointer state that Instance_TouchEvent acted on. Because it starts at Down, the
        /// very first Up after subscribing shows the popup even without a recorded press.
        /// </summary>
        private global::Tizen.NUI.PointStateType mouseState = global::Tizen.NUI.PointStateType.Down;
        /// <summary>
        /// Focused view captured on the press and passed to the popup on release.
        /// </summary>
        private FLUX.FluxView mouseLastFocusWgt = null;
        /// <summary>
        /// Extra data of the latest app control. It is reassigned on every request and is null when
        /// a request carried none.
        /// </summary>
        private AppControl.ExtraDataCollection datacollection = null;

        /// <summary>
        /// The base class receives the application id and an opaque window mode; the constructor
        /// itself only logs.
        /// </summary>
        public MyContentsApp() : base("com.quavilor.tv.mycontents", global::Tizen.NUI.NUIApplication.WindowMode.Opaque)
        {
            MCLogger.E("constructor");
        }

        /// <summary>
        /// Created by the static initializer, so it already exists when Main first reads it.
        /// OnCreate and onExitApp reach the running instance through this field.
        /// </summary>
        public static MyContentsApp mycontentApp = new MyContentsApp();

        /// <summary>
        /// Run blocks in the application main loop. After it returns, the instance is disposed and
        /// the field cleared, so static callers that run later see null. Exceptions thrown inside
        /// the try are only logged, and the profiling end marker is then skipped.
        /// </summary>
        static void Main(string[] args)
        {
            StreamLineLog.Init();
            StreamLineLog.Start(1u, Interop.Streamline.AnnotateColor.Red, "Mycontents.Main");
            MCLogger.Log("Start with version : [5.24.11291]");
            Tracer.TraceValue(0, "MYCONTENTS:MAIN");
            try
            {
                // Recreates the instance only if the field was cleared.
                if (mycontentApp == null)
                {
                    mycontentApp = new MyContentsApp();
                }
                mycontentApp.Run(args);
                if (mycontentApp != null)
                {
                    mycontentApp.Dispose();
                    mycontentApp = null;
                }
                // The startup profiling region is closed only after a normal return from Run.
                StreamLineLog.End(1u);
            }
            catch (Exception e)
            {
                MCLogger.E("main exception:  " + e.Message);
            }
        }

        /// <summary>
        /// Order matters here. Components are initialized before the base creates the window, the
        /// root layout exists before MCAppControl.OnCreate builds on it, and the event handlers are
        /// registered last.
        /// </summary>
        protected override void OnCreate()
        {
            StreamLineLog.Start(4u, Interop.Streamline.AnnotateColor.Red, "Mycontents.OnCreate");
            MCLogger.E("Start, MyContents Version = [5.24.11291]");
            ComponentEntry.Initialize();
            base.OnCreate();
            MCLogger.E("set content-service-framework 1");
            Vconf.SetInt("memory/content-service-framework/boot", 1);
            // Hands MCAppControl the static instance rather than this; in normal startup both are
            // the same object, because Main runs that instance.
            MCAppControl.AppInstant = mycontentApp;

           // The window stays hidden until a launch request selects a visible mode. Preloading
           // requests never show it.
           global::Tizen.NUI.Window.Instance.Hide();

            MCLayoutControl.CreateRootLayout();
            MCAppControl.OnCreate();
            // Both handlers are static, so the same delegates can be removed in OnTerminate.
            EventMediator.On("ExitMycontentsProcess", onExitApp);
            EventMediator.On("DeviceChange", deviceChange);
            MCLogger.E("End");
            StreamLineLog.End(4u);
        }

        /// <summary>
        /// Callback given to StorageMgr.InitDlnaService. It marks DLNA init as done and, if the
        /// current device is DLNA, runs deviceChange and sets the system status to on.
        /// enterContentBrowser waits for this step when it only shows loading.
        /// </summary>
        private static void DlnaConnectCB(AsfServiceConnectorState state, IntPtr user_data)
        {
            MCLogger.E("start!");
            // The first task only logs. The real work is the continuation, queued on the scheduler
            // from UITaskSchedulerService, so the flag and the view updates run there instead of
            // on the callback's thread. The callback returns without waiting for either task.
            Task.Factory.StartNew(() => {
                MCLogger.E("Send event to main thread.");
            }).ContinueWith((task) => {
                MCLogger.E("get devicelist and register event!");
                MCGlobal.GetInstance().DlnaInitDone = true;
                if (MCGlobal.GetInstance().DLNADeviceFlag())
                {
                    MCLogger.Log("do deviceChange");
                    deviceChange(0);
                    MCUtility.GetInstance().SetMycontentsSystermStatus("on");

                }
            }, UITaskSchedulerService.Instance.GetUITaskScheduler());
            MCLogger.E("end!");
        }

        /// <summary>
        /// Classifies each launch request. Without extra data or keys it stops after recording the
        /// caller. Otherwise it works in this order: launch type from the data, AV-control command
        /// handling, the preloading decision, and finally a dispatch on launch type that shows the
        /// window and enters the matching UI.
        /// </summary>
        protected override void OnAppControlReceived(AppControlReceivedEventArgs e)
        {
            StreamLineLog.Start(5u, Interop.Streamline.AnnotateColor.Red, "Mycontents.OnAppControlReceived");
            MCLogger.E("Start");
            base.OnAppControlReceived(e);

            //Check caller
            string caller = e.ReceivedAppControl?.CallerApplicationId;
            MCLogger.E("OnAppControlReceived caller = [" + caller + "]");
            // Stored even when null or empty; initMouse later reads it back.
            MCGlobal.SetCalledAppName(caller);
            if (!string.IsNullOrEmpty(caller))
            {
                initBixby(caller);
            }

            //Mycontents normally launched by rpm,
            //call authority is not open for 3rd party by intent
            datacollection = e.ReceivedAppControl?.ExtraData;
            // A request without extra data stops here, so initMouse and the profiling end marker
            // are not reached.
            if (datacollection == null)
            {
                MCLogger.Log("datacollection is null.");
            }
            else
            {
                var keys = datacollection.GetKeys();
                if (keys == null)
                {
                    MCLogger.Log("null keys, return");
                }
                else
                {
                    // Runs before every ParamLaunchType check below.
                    MCLaunchParamters.GetInstance().SetLaunchType(datacollection);

                    //Parse all launch paramters
                    int count = datacollection.Count();
                    MCLogger.Log("key.num = [" + count + "]");

                    if (count > 0)
                    {
                        // Only logs each pair; values are read again by key where they are needed.
                        foreach (var key in keys) //For example, for common commands, it will be empty
                        {
                            if (key == null)
                            {
                                continue;
                            }

                            datacollection.TryGet(key, out string value);
                            MCLogger.Log("key = " + key + ",value = " + value);
                        }
                    }

                    //##AVControl [start]##

                    if (string.IsNullOrEmpty(caller) == false && caller.Equals("org.tizen.AVControl")) // anycall case
                    {
                        // When an AV-control player is already up and there are fewer than 3 keys,
                        // the request is retargeted to that player regardless of the type set
                        // above.
                        if (MCAppStatus.GetInstance().IsAVControlAppExist && count < 3)
                        {
                            MCLaunchParamters.GetInstance().ParamLaunchType = MCCommonDefine.LaunchType.LAUNCH_TYPE_AVCONTROL;
                            MCLogger.E("AvControl exist, launch type = [" +MCLaunchParamters.GetInstance().ParamLaunchType+"]");
                        }

                        // A non-empty command ends handling here. picture_off and stop are
                        // forwarded as avcontrolCommand events, and any other value is only
                        // logged. In every case the method returns before preloading, dispatch and
                        // initMouse.
                        datacollection.TryGet("player_control_command", out string playerControlCmd);
                        MCLogger.E("playerControlCmd = [" + playerControlCmd + "]");
                        if (!string.IsNullOrEmpty(playerControlCmd))
                        {
                            //Trigger AvControl Command

                            if (playerControlCmd.Equals("picture_off", StringComparison.Ordinal))
                            {
                                MCLogger.E("picture off cmd from AVControl");
                                EventMediator.Trigger("avcontrolCommand", "picture_off");
                            }
                            else if (playerControlCmd.Equals("stop", StringComparison.Ordinal))
                            {
                                MCLogger.E("stop command from AVControl ");
                                EventMediator.Trigger("avcontrolCommand", "stop");
                            }
                            MCLogger.E("return from AVControl command");
                            return;
                        }

                    }
                    //##AVControl [end]##
                  
                    //mycontents, rpm command

                    bool deviceInforSameWithNoDevice = true;
                    // deviceInforSameWithNoDevice starts true and is cleared only for a MYCONTENT
                    // launch with no device type, which then counts like a short request.
                    if (MCLaunchParamters.GetInstance().ParamLaunchType == MCCommonDefine.LaunchType.LAUNCH_TYPE_MYCONTENT)
                    {
                        //Got posibility that deviceType not inlude.
                        if (string.IsNullOrEmpty(MCLaunchParamters.GetInstance().DeviceTypeString))
                        {
                            deviceInforSameWithNoDevice = false;
                        }
                    }
 
                    // Preloading applies when the request is short or lacks a device type, no
                    // AV-control player exists, and the caller is not the search-all app. Example:
                    // 2 keys from home with no AV-control player gives Preloading true and
                    // WritePreloading(1), then falls through to initMouse.
                    if ( ((count < 3 || !deviceInforSameWithNoDevice) && !MCAppStatus.GetInstance().IsAVControlAppExist)
                        && caller != "com.quavilor.tv.searchall" )
                    {
                        MCLogger.E("paramter Count < 3, or no deviceType");
                        MCGlobal.GetInstance().Preloading = true;
                        MCAppControl.WritePreloading(1);
                    }
                    else
                    {
                        //Get preloading command
                        datacollection.TryGet("preloading", out string isPreloading);
                        MCLogger.E("get preloading: [" + isPreloading + "]");
                        if (!string.IsNullOrEmpty(isPreloading) && isPreloading == "true")
                        {
                            MCLogger.E("preloading is true");
                            //#1 Preloading mode Only
                            EventMediator.Trigger("HideMain", null);
                            MCAppControl.WritePreloading(1);
                            MCGlobal.GetInstance().Preloading = true;
                            return;
                        }

                        //#2 No Preloading
                        MCGlobal.GetInstance().Preloading = false;
                        MCAppControl.pageStartTime = DateTime.Now.ToLocalTime();
                        MCLogger.E( " current launchType = " + MCLaunchParamters.GetInstance().ParamLaunchType.ToString());

                        //Request Dlna callback service if necessary
                        datacollection.TryGet("device_type", out string deviceType);
                        if (deviceType == "DLNA")
                        {
                            MCLogger.E("Register Dlna Callback");
                            //Request Dlna callback service
                            MCDeviceProvider.GetInstance().RegisterDeviceEvent(deviceType);
                        }

                        // Browser and art launches make the window and root visible, clear the PTP
                        // cache on the first PTP entry, and create the thumbnail base directory
                        // before enterContentBrowser loads content.
                        if ((MCLaunchParamters.GetInstance().ParamLaunchType == MCCommonDefine.LaunchType.LAUNCH_TYPE_MYCONTENT
                            || MCLaunchParamters.GetInstance().ParamLaunchType == MCCommonDefine.LaunchType.LAUNCH_TYPE_ART))
                        {
                            MCLogger.E( " launch type : Mycontent or art");
                            global::Tizen.NUI.Window.Instance.Show();
                            MCLayoutControl.GetRootParent()?.Show();
                            ClearCacheIfFirstEnterPTP();
                            MCThumbStorageUtil.CreateThumbnailBaseDir();

                            if (deviceType == "DLNA")
                            {
                                MCLogger.E("when type is dlna InitDlnaService");
                                // DLNA service init comes before entering the browser, so
                                // DlnaConnectCB can finish device setup later. It is passed with a
                                // zero user-data pointer, the same pair OnTerminate uses to close
                                // the service.
                                StorageMgr.InitDlnaService(DlnaConnectCB, global::System.IntPtr.Zero);
                            }

                            enterContentBrowser(datacollection);
                        }
                        else if (MCLaunchParamters.GetInstance().ParamLaunchType == MCCommonDefine.LaunchType.LAUNCH_TYPE_MUSICPLAYER
                        || MCLaunchParamters.GetInstance().ParamLaunchType == MCCommonDefine.LaunchType.LAUNCH_TYPE_SEARCH)
                        {
                            MCLogger.E( " launch type : musicplayer or search");
                            // The AV-control and DMR branches use the same sequence: hide the
                            // root, show the window, then show the root again.
                            MCLayoutControl.GetRootParent()?.Hide();
                            global::Tizen.NUI.Window.Instance.Show();
                            MCLayoutControl.GetRootParent()?.Show();
                            MCThumbStorageUtil.CreateThumbnailBaseDir();
                            // The whole extra data collection is passed on to the music player.
                            MPMusicController.enterMusicPlayer(datacollection);
                            // Focus is captured after the player is entered and kept in
                            // MCAppControl.LastfocusedView.
                            MCAppControl.LastfocusedView = SAFFocusMgr.GetInstance().GetFocus();
                            MCLogger.E("Remember LastfocusedView name = [" + MCAppControl.LastfocusedView?.Name + "]");
                        }
                        else if (MCLaunchParamters.GetInstance().ParamLaunchType == MCCommonDefine.LaunchType.LAUNCH_TYPE_AVCONTROL)
                        {
                            MCLogger.E( " launch type : AvControl");
                            MCLayoutControl.GetRootParent()?.Hide();
                            global::Tizen.NUI.Window.Instance.Show();
                            MCLayoutControl.GetRootParent()?.Show();

                            // When no AV-control player existed yet, popups are hidden and the
                            // current focus is saved. An existing player keeps the focus saved
                            // earlier.
                            if( !MCAppStatus.GetInstance().IsAVControlAppExist)
                            {
                                EventMediator.Trigger( "HidePopup", null);
                                MCAppControl.LastfocusedView = SAFFocusMgr.GetInstance().GetFocus();
                            }

                            MCLogger.E("...... LastfocusedView name = ["+  MCAppControl.LastfocusedView?.Name+"] ");
                            MCThumbStorageUtil.CreateThumbnailBaseDir();
                            MPMusicController.enterMusicPlayer(datacollection);
                        }
                        else if (MCLaunchParamters.GetInstance().ParamLaunchType == MCCommonDefine.LaunchType.LAUNCH_TYPE_DMR)
                        {
                            MCLogger.E( " launch type : DMR");
                            MCLayoutControl.GetRootParent()?.Hide();
                            global::Tizen.NUI.Window.Instance.Show();
                            MCLayoutControl.GetRootParent()?.Show();
                            // DMR sets the pause type before entering its player. A later browser
                            // launch on a different device resets it to None.
                            MCGlobal.GetInstance().PauseType = MCCommonDefine.PauseType.Dmr;
                            MCLogger.E(" set DMR pausetype = Dmr");
                            // Unlike the music and AV-control branches, the DMR branch does not
                            // capture focus.
                            MPMusicController.enterDmrMusicPlayer(datacollection);
                        }
                        // Launch types outside the four handled groups reach this point without
                        // any UI being entered.
                        MCLogger.End("OnAppControlReceived end");
                    }
                   
                    // Reached only on paths that did not return early.
                    initMouse();
                    MCLogger.E("End");
                    StreamLineLog.End(5u);
                }
            }
        }

        /// <summary>
        /// Only a request from the remote PC caller id disables the cursor and listens for window
        /// touches, turning clicks into a message box.
        /// </summary>
        void initMouse()
        {
            if (MCGlobal.GetCalledAppName() == "org.tizen.remotepc")
            {
                MCLogger.E("Mouse is clicked!");
                // The cursor is disabled on the current window before the touch handler is
                // attached.
                FLUX.Cursor mouseCursor = FLUX.TVWindow.GetCursor(global::Tizen.NUI.Window.Instance);
                mouseCursor.Enable(false);

                global::Tizen.NUI.Window.Instance.TouchEvent += Instance_TouchEvent;
            }
        }

        void Instance_TouchEvent(object sender, global::Tizen.NUI.Window.TouchEventArgs e)
        {
            // Only the first touch point's state is examined.
            global::Tizen.NUI.PointStateType curState = e.Touch.GetState(0);
            MCLogger.E("Mouse Touch state: [" + curState + "]");

            //can't get touch-event when menu pressed. twinkle reported defect
            if (curState == global::Tizen.NUI.PointStateType.Down)
            {
                // A press records the state, hides any popup and remembers the focused view, so
                // the release can attach the popup to it.
                mouseState = curState;
                EventMediator.Trigger("HidePopup", null);
                mouseLastFocusWgt = SAFFocusMgr.GetInstance().GetFocus();
                MCLogger.E("Mouse Button Pressed, mouseLastFocusWgt = [" + mouseLastFocusWgt + "]");
            }
            else if (curState == global::Tizen.NUI.PointStateType.Up)
            {
                // A release counts only if the last recorded state was Down, so repeated releases
                // show a single popup. Example: Down, then Up shows it, and a second Up returns
                // here.
                if (mouseState != global::Tizen.NUI.PointStateType.Down)
                {
                    return;
                }
                mouseState = curState;

                MCLogger.E("Mouse Button Released Show Popup");

                // The message box type is passed in a JSON parameter object under msgBoxType.
                JsonObject param = new JsonObject();
                param["msgBoxType"] = 9;
                PopupController.ShowPopup(MCCommonDefine.PopupType.MessageBox, mouseLastFocusWgt, param);
            }
        }

        /// <summary>
        /// Registers assistant events and initializes the manager only when the caller is the
        /// current default assistant app; any other caller changes nothing.
        /// </summary>
        void initBixby(string caller)
        {
            if (caller == MCUtility.GetInstance().GetCurrentDefaultAssistantAppID())
            {
                MCLogger.E("Register bixby event");
                MCAppControl.registBixbyEvent(); //Bixby Event Registeration

                MCLogger.E("initialize bixby");
                MCBixbyMgr.Initialize();
            }
        }

        /// <summary>
        /// Acts only when the device type string is exactly PTP, and only on the first such entry
        /// for this instance.
        /// </summary>
        private void ClearCacheIfFirstEnterPTP()
        {
            if (!string.IsNullOrEmpty(MCLaunchParamters.GetInstance().DeviceTypeString)
                    && MCLaunchParamters.GetInstance().DeviceTypeString.Equals("PTP"))
            {
                MCLogger.E( " launch type : PTP mode ");
                if (firstEnterPtp)
                {
                    MCLogger.E(" first enter PTP mode, clear PTP cache first");
                    MCThumbStorageUtil.RemoveThumbNoneCacheFolder();
                    firstEnterPtp = false;
                }
            }
        }

        /*
         * Enter MyContent Browser from 3 entry point
         *  1, mycontent ribbon in home (without query paramter)
         *  2, content usb launched from file app (with query paramters)
         *  3, content dlna launched from Q (with query paramters)
         */
        private void enterContentBrowser(AppControl.ExtraDataCollection extraDataCollection)
        {
            //To set launching type status to progress
            MCLogger.E("Start");
            // Moves the status machine to LAUNCH_BROWSER, then closes any music player variant and
            // any DMR view that is still open.
            MCStatusMachine.ChangeStatus(StatusMachine_Action.LAUNCH_BROWSER);
            if ((MCAppStatus.GetInstance().IsContentMusicPlayerExist == true)
                 || (MCAppStatus.GetInstance().IsMusicPlayerAppExist == true)
                 || (MCAppStatus.GetInstance().IsAVControlAppExist == true)
                 || (MCAppStatus.GetInstance().IsSearchMusicPlayerExist == true))
            {
                MCGlobal.GetInstance().ReturnKeyFromSource = false;
                MCLogger.E(" focusin again from source, to exit musicPlayer");
                // Any one of the four player flags triggers exitMusicPlayer; the DMR view is
                // closed separately below.
                MPMusicController.exitMusicPlayer();
            }

            if (MCAppStatus.GetInstance().IsDMRMusicPlayerExist == true)
            {
                MPMusicController.exitDmrView();
            }

            // Failures while updating the header are logged and do not stop entry into the
            // browser.
            try
            {
                MCLogger.E("update root layout first");
                MCLayoutControl.GetRootParent()?.UpdateLayout();
                if (MCAppControl.mainView != null)
                {
                    MCLogger.E("show main view");
                    // The title changes only when device_name is present and differs from the
                    // stored name; an equal name leaves the header untouched. The stored
                    // DeviceName is logged before it is replaced.
                    string deviceName = "";
                    if (extraDataCollection != null)
                    {
                        extraDataCollection.TryGet("device_name", out deviceName);
                        MCLogger.E("DeviceName = [" + MCLaunchParamters.GetInstance().DeviceName + "]");
                        if (!string.IsNullOrEmpty(deviceName))
                        {
                            MCLogger.E("to show title first, value = [" + deviceName+ "]");
                            if(string.IsNullOrEmpty(MCLaunchParamters.GetInstance().DeviceName)
                                || !MCLaunchParamters.GetInstance().DeviceName.Equals(deviceName))
                            {
                                MCLaunchParamters.GetInstance().DeviceName = deviceName;
                                HeaderView headerView = MCAppControl.mainView.GetHeadView();
                                headerView?.SetHeaderTitle(MCLaunchParamters.GetInstance().DeviceName);
                            }
                        }
                    }
                }
                MCLogger.E("UI-171 update header finish!");
            }
            catch (Exception e)
            {
                MCLogger.E("show main view error: " + e.Message);
            }

            // Marks the browser as existing before any of the view switches below.
            MCAppStatus.GetInstance().IsContentBrowserExist = true;

            //If need resume edit queue, it will be done in main view
            MCLogger.E("... exit edit status");
            // Edit mode is left on every browser entry, whether the device is the same or not.
            EventMediator.Trigger("ExitEdit", null);

            //New arrow behavior
            if (isSameDevice(extraDataCollection) == false                      //need update device info after switch device
                || MCLaunchParamters.GetInstance().ParamLaunchType == MCCommonDefine.LaunchType.LAUNCH_TYPE_ART)  //no matter device same or not in art mode.
            {
                // A different device, or any art launch, rebuilds everything. isSameDevice has
                // already compared the request with the previous parameters, so SetLaunchParamters
                // must come after it and before the DeviceType and MountType checks that read the
                // new values.
                MCLogger.E( "To clear db/player/shareinfo" );

                //Clear MPP data when device change
                Vconf.SetString(MCCommonDefine.DB_PLAYER_SHAREINFO, "");    //each device has same DB, it will result in app issue
                // Shared player info is cleared and the pause type reset to None for the new
                // device.
                MCGlobal.GetInstance().PauseType = MCCommonDefine.PauseType.None;
                
                MCLaunchParamters.GetInstance().SetLaunchParamters(extraDataCollection);

                MCLogger.E("... to get all device " );
                // Device listing runs for anything that is not USB, and also for USB inside the
                // ADB region.
                if ((MCCommonFunction.IsUSBDevice(MCLaunchParamters.GetInstance().DeviceType) == false)
                  || (MCADBFolderUtility.GetInstance().IsAdbRegion()) //add for adb feature
                  )
                {
                    MCLogger.E("not usb... in ADB region");
                    //Only get DLNA/PTP device, Mount devic info can be trrigered by system media_changed event
                    MCDeviceProvider.GetInstance().GetAllDevice();
                }
                
                // Devices for which IsSmartViewDevice is true skip folder path handling.
                if (MCCommonFunction.IsSmartViewDevice(MCLaunchParamters.GetInstance().DeviceType) == false)
                {
                    MCLogger.E("reset all folder path MountType : " + MCLaunchParamters.GetInstance().MountType   );
                    // For mount type HRS, the foot and folder path views are created if missing.
                    // MCAppControl.InitCSF then runs on the thread pool without being awaited, so
                    // it may still be running when the path reset below happens.
                    if("HRS" == MCLaunchParamters.GetInstance().MountType)
                    {
                        if (MCAppControl.mainView != null)
                        {
                            if (null == MCAppControl.mainView.GetFootView())
                            {
                                  MCLogger.E("hrs create foot view");
                                  MCAppControl.mainView.CreateFootView();
                            }
                            if(null == MCAppControl.mainView.GetFolderPathView())
                            {
                                MCLogger.E("hrs create folder path view");
                                MCAppControl.mainView.CreateFolderPathView();
                            }
                            Task.Run(() => {
                                MCAppControl.InitCSF();
                            });
                        }
                    }
                    // Only DLNA and PTP can use this path handle way
                    MCAppControl.mainView?.GetFolderPathView()?.ResetAllPath();
                }

                // For a DLNA device whose setup has not finished, only loading is shown;
                // DlnaConnectCB later sets DlnaInitDone and runs deviceChange. Otherwise the
                // device change runs now.
                if (!MCGlobal.GetInstance().DlnaInitDone && MCGlobal.GetInstance().DLNADeviceFlag())
                {
                    MCLogger.E("Dlna init is not done, just show device title, wait dlna ready");
                    if (MCAppControl.mainView != null)
                    {
                        MCAppControl.mainView.showLoading(false);
                    }
                }
                else
                {
                    MCLogger.E("to device change");
                    deviceChange(0);
                    // SetEdenSource is triggered after the device change here and also in the
                    // same-device branch.
                    EventMediator.Trigger("SetEdenSource", null);
                    MCUtility.GetInstance().SetMycontentsSystermStatus("on");
                }
            }
            else //================= same device =========================
            {
                // The same device outside art mode keeps the browser state: only the players are
                // preloaded again and the source is reset. A Player pause type drops the
                // remembered focus first.
                MCLogger.E("Same device , need terminate player, then preloading again");
                //Same device, then eden source changed
                if (MCGlobal.GetInstance().PauseType == MCCommonDefine.PauseType.Player)
                {
                    MCAppControl.LastfocusedView = null;
                }
                MCPhotoController.PreloadingPhotoPlayer();   //Terminate image player & destroy image view
                MCVideoController.PreloadingVideoPlayer(); 
                EventMediator.Trigger("SetEdenSource", null);
            }
        }
        
        /// <summary>
        /// Returns true only when the incoming identifiers match those stored from the previous
        /// launch. Unknown or missing device types give false.
        /// </summary>
        private bool isSameDevice(AppControl.ExtraDataCollection dataCollection)
        {
            bool result = false;
            string currentDeviceId = "";
            string deviceType = "";

            MCLogger.E("check if the Same Device" );
            try
            {
                // A missing device_type key is caught and leaves deviceType empty, which matches
                // none of the branches below.
                deviceType = dataCollection.Get("device_type").ToString();
            }
            catch (Exception e)
            {
                MCLogger.E( " key device_type not exist, error: " + e.Message);
            }

            if (!string.IsNullOrEmpty(deviceType)
                && deviceType.Equals("DLNA"))
            {
                // DLNA prefers device_id and falls back to root_path; either is compared with
                // DLNAId.
                if (dataCollection.TryGet("device_id", out currentDeviceId))
                {
                    result = (MCLaunchParamters.GetInstance().DLNAId == currentDeviceId);
                }
                else if (dataCollection.TryGet("root_path", out currentDeviceId))
                {
                    result = (MCLaunchParamters.GetInstance().DLNAId == currentDeviceId);
                }
            }
            else if (deviceType.Equals("USB"))
            {
                // USB prefers device_path and falls back to root_path; either is compared with
                // MountPath.
                if (dataCollection.TryGet("device_path", out currentDeviceId))
                {
                    result = (MCLaunchParamters.GetInstance().MountPath == currentDeviceId);
                }
                else if (dataCollection.TryGet("root_path", out currentDeviceId))
                {
                    result = (MCLaunchParamters.GetInstance().MountPath == currentDeviceId);
                }
            }
            else if (deviceType.Equals("PTP"))
            {
                // PTP compares both the bus and the address numbers parsed from text. Example:
                // with stored bus 1 and address 5, incoming "1" and "5" give true, while address
                // "6" gives false.
                string id = "";
                dataCollection.TryGet("device_busnumber", out id);
                int currentBus = MCUtility.GetInstance().intTryParse(id);
                MCLogger.E("currentBus: " + currentBus);
                dataCollection.TryGet("device_addressnumber", out id);
                int currentPtpAddress = MCUtility.GetInstance().intTryParse(id);
                MCLogger.E("currentPtpAddress: " + currentPtpAddress);
                result = (MCLaunchParamters.GetInstance().PtpBus == currentBus)
                        && (MCLaunchParamters.GetInstance().PtpAddress == currentPtpAddress);
            }

            MCLogger.E($" is same or not ? answer : [{result}] " );
            return result;
        }

        /// <summary>
        /// Handler for the DeviceChange event, also called from DlnaConnectCB and
        /// enterContentBrowser. It does nothing in preloading mode. Otherwise it shows loading,
        /// refreshes the filter and sort text, and either only updates the main view while DLNA is
        /// still initializing or performs the full reset. The remembered focus is cleared at the
        /// end of every non-preloading call.
        /// </summary>
        private static void deviceChange(object o)
        {
            MCLogger.E("Access different device");

            if(MCGlobal.GetInstance().Preloading)
            {
                MCLogger.E("deviceChange preloading is ture, return");
                //In preloading mode, ignore  deviceChange trigger(dlna)
                return;
            }
        
            // Listeners are told about the change before loading is shown.
            EventMediator.Trigger("OnDeviceChange", null);
            if (MCAppControl.mainView != null)
            {
                MCLogger.E("Not first launch, to show loading");
                MCAppControl.mainView.showLoading(false);
            }
            else
            {
                MCLogger.E("null mainview");
            }
            MCAppControl.setFilterandSortText();

            if (MCGlobal.GetInstance().DlnaInitDone == false
                 && MCGlobal.GetInstance().DLNADeviceFlag() == true)
            {
                MCLogger.E("to do first launch");
                //After first launch accidentally exit mycontents, DlnaInitDone reset to false
                if (MCAppControl.mainView != null)
                {
                    MCAppControl.mainView.Update();
                }
            }
            else
            {
                MCLogger.E("deviceChange enter mycontents reset");
                onEnterMyContentReset();
            }
            MCAppControl.LastfocusedView = null;
        }

        /// <summary>
        /// Full reset for a new device. It clears share info and view state, rebuilds the media id
        /// and path stacks from the launch parameters, unwinds the router to its root view, then
        /// navigates, either directly or after a timer when the app is paused.
        /// </summary>
        private static void onEnterMyContentReset()
        {
            MCLogger.E( " Start" );

            // When a music player exists, the picture is restored to normal first.
            if(MCCommonFunction.IsMusicExist())
            {
                MCLogger.E("musicplayer exist, to set picture normal first");
                MCSealStaticApi.SetPictureNormal();
            }

            //Set null to clear share info
            Vconf.SetString(MCCommonDefine.DB_PLAYER_SHAREINFO, "");

            if (MCAppControl.mainView != null)
            {
                //Reset head and foot
                MCLogger.E(" To update mainview head device memory infor and foot infor!");
                MCAppControl.mainView.Update();
                // The head text is refreshed only when the header's text is empty.
                if (MCAppControl.mainView.GetHeadView() != null
                    && MCAppControl.mainView.GetHeadView()?.headerView != null)
                {
                    if (string.IsNullOrEmpty(MCAppControl.mainView.GetHeadView()?.headerView.Text))
                    {
                        MCLogger.E("...... To update mainview head text infor!");
                        MCAppControl.mainView.UpdateHeadText();
                    }
                }
            }

        // Both stacks are cleared before the special path and the folder lists push new entries,
        // so the stacks hold only the new device's path.
        MCLogger.E("  to clear stack");
            //1253175 PG : 02225: ADB/UI Hang
            // reason is because UI does not release file at adb folder
            // this is not root cause to disabled other scenarios "reset mediaIdStack, pathStack & ViewRouter"
            MCGlobal.GetInstance().ClearMediaIdStack();
            MCGlobal.GetInstance().ClearPathStack();
            // Special path segments are pushed before any folder-list entries.
            AddSpecialPathAfterReturnFromMMPlayer();
            if (!string.IsNullOrEmpty(MCLaunchParamters.GetInstance().FolderPathList))
            {
                MCLogger.E("folderPathList:  " + MCLaunchParamters.GetInstance().FolderPathList);
                // FolderPathList is JSON with folder_id_count and folder_id_list and, for names,
                // folder_name_count and folder_name_list. Each list value is turned into text and
                // parsed again as a JSON array.
                JsonObject folderPathList = JsonSerializer.Deserialize<JsonObject>(MCLaunchParamters.GetInstance().FolderPathList);
                MCLogger.E("folderPathList:  " + folderPathList);
                if (folderPathList != null)
                {
                    int folderPathListCount = MCUtility.GetInstance().intTryParse(folderPathList["folder_id_count"].ToString());
                    MCLogger.E("folderPathListCount: " + folderPathListCount);
                    string folderPathTxt = folderPathList["folder_id_list"].ToString();
                    MCLogger.E("folderPathTxt : " + folderPathTxt);
                    JsonArray folderPath = JsonNode.Parse(folderPathTxt).AsArray();
                    MCLogger.E($"folderPath : {folderPath}" );
                    if (folderPath != null)
                    {
                        // The loop bound comes from folder_id_count rather than the array length,
                        // so the two must agree. The loop runs from the last index down. Example:
                        // count 3 and list [a, b, c] push c, then b, then a, so a is pushed last.
                        for (int i = folderPathListCount - 1; i >= 0; i--)
                        {
                            MCLogger.E("folderPathList media id: " + folderPath[i]?.ToString());
                            MCGlobal.GetInstance().PushMediaId(folderPath[i].ToString());
                        }
                    }

                    MCLogger.E("SpecialPath: " + MCLaunchParamters.GetInstance().SpecialPath);
                    // Folder names are pushed only when there is no special path; with a special
                    // path, AddSpecialPathAfterReturnFromMMPlayer has already filled the path
                    // stack.
                    if (string.IsNullOrEmpty(MCLaunchParamters.GetInstance().SpecialPath))
                    {
                        int folderNameListCount = MCUtility.GetInstance().intTryParse(folderPathList["folder_name_count"].ToString());
                        MCLogger.E(" folderNameListCount: " + folderNameListCount);
                        string folderNameTxt = folderPathList["folder_name_list"].ToString();
                        MCLogger.E("folderNameList : " + folderNameTxt);
                        JsonArray folderNamePath = JsonNode.Parse(folderNameTxt).AsArray();
                        MCLogger.E($"folderNamePath : {folderNamePath}" );
                        if (folderNamePath != null)
                        {
                            // Names are pushed and announced with EventTypeAddFolderPath in the
                            // same reverse order as the ids.
                            for (int i = folderNameListCount - 1; i >= 0; i--)
                            {
                                MCLogger.E("folderPathList media id: " + folderNamePath[i]?.ToString());
                                MCGlobal.GetInstance().PushPath(folderNamePath[i].ToString());
                                EventMediator.Trigger("EventTypeAddFolderPath", folderNamePath[i].ToString());
                            }
                        }
                    }
                }
            }

            if (MCAppControl.mainView != null)
            {
                // The main view is shown with no argument before the router stack is unwound.
                MCAppControl.mainView.ShowView(null);
            }

            // The router is unwound to depth 1. With depth 4, Back runs 3 times; depth 0 or 1 runs
            // no Back.
            int viewCount = MCRouter.GetInstance().GetViewStackDep();
            MCLogger.E($" viewCount: [{viewCount}]");
            for (int i = 0; i < viewCount - 1; i++)
            {
                MCLogger.E(" remvoe view  ");
                MCRouter.GetInstance().Back();
            }

            // The content flag and the shown info are cleared before the new device's view opens.
            MCGlobal.GetInstance().NoContentFlag = false;

            EventMediator.Trigger("ClearInfor", null);
            MCLogger.E($"Show New device Contents. current status = [{MCAppControl.currentState}]");
            // While paused, the rest of the reset is deferred to a 10 ms NUI timer, and the null
            // check stops a second reset from creating another timer while one is pending. In any
            // other state the rest runs immediately.
            if (MCAppControl.currentState == MCAppControl.AppState.Stat_Pause)
            {
                // Register timer if current state is pause
                if (null == timerForContinueResetProcess)
                {
                    MCLogger.E("ContinueResetProcess timer start");
                    timerForContinueResetProcess = new global::Tizen.NUI.Timer(10);
                    timerForContinueResetProcess.Tick += ContinueResetProcess;
                    timerForContinueResetProcess.Start();
                }
            }
            else
            {
                ContinueResetProcess(null, null);
            }
        }

        /// <summary>
        /// Second half of the reset, run directly or from the timer Tick. It first tears down any
        /// pending timer, so a later reset can start a new one. It then navigates to a view chosen
        /// from the device type, FilterByType and the launch type. It returns false, the Tick
        /// result that asks for no further tick.
        /// </summary>
        private static bool ContinueResetProcess(object source, EventArgs e)
        {
            MCLogger.E("ContinueResetProcess");

            if (timerForContinueResetProcess != null)
            {
                timerForContinueResetProcess.Stop();
                timerForContinueResetProcess.Tick -= ContinueResetProcess;
                timerForContinueResetProcess.Dispose();
                timerForContinueResetProcess = null;
            }

            //Smart View should not go to it or send key to it.
            if (MCCommonFunction.IsSmartViewDevice(MCLaunchParamters.GetInstance().DeviceType) == false)
            {
                // Every navigation below destroys the current view and does not replace history.
                ViewInfo viewInfo = new ViewInfo();
                viewInfo.navigateViewInfo.IsDestroyView = true;
                viewInfo.navigateViewInfo.IsReplaceHistory = false;

                MCLogger.E("Show New device Contents.DeviceType: " + MCLaunchParamters.GetInstance().DeviceType.ToString());
                // Check if the device is new added PTP device
                if (MCLaunchParamters.GetInstance().DeviceType == MCCommonDefine.DeviceType.DEVICE_TYPE_PTP)
                {
                    // PTP is treated as a newly added device. Device events are registered with an
                    // empty type, and a folder path view is created and reset if missing. Failures
                    // are logged, and navigation still follows.
                    try
                    {
                        MCLogger.E("register device ");
                        // When the device is PTP, it will be regarded as NEW device.
                        // Register PTP event listener only for new added PTP scenario
                        MCDeviceProvider.GetInstance().RegisterDeviceEvent("");

                        if (MCAppControl.mainView != null)
                        {
                            if (null == MCAppControl.mainView.GetFolderPathView())
                            {
                                MCLogger.Log("ptp, to create folder path view!");
                                MCAppControl.mainView.CreateFolderPathView();
                                MCAppControl.mainView.GetFolderPathView()?.ResetAllPath();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        MCLogger.E("onEnterMyContentReset error:   " + ex.Message);
                    }

                    //Gear360 build as video&photo file type

                    if (MCDeviceProvider.GetInstance().IsGear360(MCLaunchParamters.GetInstance().PtpAddress,
                                                            MCLaunchParamters.GetInstance().PtpBus))
                    {
                        // Without FilterByType the all-content view opens; otherwise GetViewType
                        // maps the filter to a view name.
                        MCLogger.I(" IsGear360 true");
                        if (string.IsNullOrEmpty(MCLaunchParamters.GetInstance().FilterByType))
                        {
                            MCLogger.E("onEnterMyContentReset call viewtype is null");
                            // Navigation targets are view names resolved by MCRouter.
                            MCRouter.GetInstance().Navigate("MCAllContentView", viewInfo);
                        }
                        else
                        {
                            string viewType = MCUtility.GetInstance().GetViewType(MCLaunchParamters.GetInstance().FilterByType);
                            MCLogger.E("onEnterMyContentReset call viewtype is not null");
                            MCRouter.GetInstance().Navigate(viewType, viewInfo);
                        }
                    }
                    else
                    {
                        MCLogger.I(" Not Gear360, request photo content view");
                        if (string.IsNullOrEmpty(MCLaunchParamters.GetInstance().FilterByType))
                        {
                            MCLogger.E("...... call viewtype is null, request all content type");
                            MCRouter.GetInstance().Navigate("MCAllContentView", viewInfo);
                        }
                        else
                        {
                            string viewTypePTP = MCUtility.GetInstance().GetViewType(MCLaunchParamters.GetInstance().FilterByType);
                            MCLogger.E("call viewtype is not null");
                            MCRouter.GetInstance().Navigate(viewTypePTP, viewInfo);
                        }
                    }
                 }
                else  //DLNA, USB and INTERNAL
                {
                    // DLNA, USB and internal devices. Without a filter, art launches open the
                    // photo view and then the edit-mode view on top of it, while other launches
                    // open the all-content view.
                    if (string.IsNullOrEmpty(MCLaunchParamters.GetInstance().FilterByType))
                    {
                        MCLogger.E(" USB scenario, enter AllContent view");

                        if (MCLaunchParamters.GetInstance().ParamLaunchType == MCCommonDefine.LaunchType.LAUNCH_TYPE_ART)
                        {
                            // Art mode drops the foot and folder path views and sets the current
                            // filter to photos, with an empty previous filter.
                            MCLogger.E(" ..... to enter photo view in art mode");
                            MCRouter.GetInstance().Navigate("MCPhotoContentView", viewInfo);

                            //Remove foot and folder path
                            MCGlobal.GetInstance().MainViewInstance.GetFootView()?.RemoveView();
                            MCGlobal.GetInstance().MainViewInstance.GetFolderPathView()?.RemoveView();
                            MCGlobal.GetInstance().PrevoiusFilter = "";
                            MCGlobal.GetInstance().CurrentFilter = TextResources.TextResources.Resources.COM_SID_PHOTOS;

                            MCLogger.E("...... after enter photo view, enter edit view");
                            // The edit view opens in card form, with focus on Options and the
                            // send-to-art text as its parameter.
                            viewInfo.navigateViewInfo.IsReplaceHistory = false;
                            viewInfo.currentViewInfo.focusWidgetID = "Options";
                            viewInfo.currentViewInfo.FocusWidget = SAFFocusMgr.GetInstance().GetFocus();
                            viewInfo.navigateViewInfo.Parameter = TextResources.TextResources.Resources.TV_SID_MYCONTENT_CBSEP_SEND_TO_ART_MODE;
                            viewInfo.navigateViewInfo.ViewType = Tizen.TV.Service.Flux.SAF.ViewType.Card;

                            MCRouter.GetInstance().Navigate("MCEditModeView", viewInfo);
                        }
                        else
                            MCRouter.GetInstance().Navigate("MCAllContentView", viewInfo);
                    }
                    else
                    {
                        // With a filter, the mapped view name decides. In art mode, a non-photo
                        // view is swapped for the photo view plus the edit view, and the old
                        // filter is kept as the previous one. A photo view only hides loading and
                        // opens the edit view. An empty name opens nothing.
                        string viewTypeUSB = MCUtility.GetInstance().GetViewType(MCLaunchParamters.GetInstance().FilterByType);
                        MCLogger.E(" USB scenario, viewType = [" + viewTypeUSB + "]");

                        if (MCLaunchParamters.GetInstance().ParamLaunchType == MCCommonDefine.LaunchType.LAUNCH_TYPE_ART)
                        {
                            if (string.IsNullOrEmpty(viewTypeUSB) == false
                                    && viewTypeUSB.Equals("MCPhotoContentView") == false)
                            {
                                MCLogger.E("...... change to art photo view");
                                MCRouter.GetInstance().Navigate("MCPhotoContentView", viewInfo);
                                //Remove foot and folder path
                                MCGlobal.GetInstance().MainViewInstance.GetFootView()?.RemoveView();
                                MCGlobal.GetInstance().MainViewInstance.GetFolderPathView()?.RemoveView();

                                MCGlobal.GetInstance().PrevoiusFilter = MCGlobal.GetInstance().CurrentFilter;
                                MCGlobal.GetInstance().CurrentFilter = TextResources.TextResources.Resources.COM_SID_PHOTOS;

                                MCLogger.E("... enter edit view");
                                viewInfo.navigateViewInfo.IsReplaceHistory = false;
                                viewInfo.currentViewInfo.focusWidgetID = "Options";
                                viewInfo.currentViewInfo.FocusWidget = SAFFocusMgr.GetInstance().GetFocus();
                                viewInfo.navigateViewInfo.Parameter = TextResources.TextResources.Resources.TV_SID_MYCONTENT_CBSEP_SEND_TO_ART_MODE;
                                viewInfo.navigateViewInfo.ViewType = Tizen.TV.Service.Flux.SAF.ViewType.Card;

                                MCRouter.GetInstance().Navigate("MCEditModeView", viewInfo);
                            }
                            else if (!string.IsNullOrEmpty(viewTypeUSB)
                                    && viewTypeUSB.Equals("MCPhotoContentView"))
                            {
                                MCLogger.E("...... filter is photo, hide loading");
                                MCAppControl.mainView?.hideLoading();

                                viewInfo.navigateViewInfo.IsReplaceHistory = false;
                                viewInfo.currentViewInfo.focusWidgetID = "Options";
                                viewInfo.currentViewInfo.FocusWidget = SAFFocusMgr.GetInstance().GetFocus();
                                viewInfo.navigateViewInfo.Parameter = TextResources.TextResources.Resources.TV_SID_MYCONTENT_CBSEP_SEND_TO_ART_MODE;
                                viewInfo.navigateViewInfo.ViewType = Tizen.TV.Service.Flux.SAF.ViewType.Card;

                                MCRouter.GetInstance().Navigate("MCEditModeView", viewInfo);
                            }
                        }
                        else
                        {
                            // Outside art mode, the mapped view opens as it is.
                            MCLogger.E( "enter relatedd view");
                            MCRouter.GetInstance().Navigate(viewTypeUSB, viewInfo);
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Splits SpecialPath on '/', pushes each segment onto the path stack and announces it with
        /// EventTypeAddFolderPath, then appends the whole path to CurrentPath. Example: "A/B/C"
        /// pushes A, B and C and turns CurrentPath "X" into "X/A/B/C". An empty SpecialPath changes
        /// nothing.
        /// </summary>
        private static void AddSpecialPathAfterReturnFromMMPlayer()
        {
            string specialPath = MCLaunchParamters.GetInstance().SpecialPath;
            MCLogger.E(" SpecialPath : " + specialPath);
            if (!string.IsNullOrEmpty(specialPath))
            {
                if (MCAppControl.mainView != null)
                {
                    // A missing folder path view means the browser was relaunched, so the view is
                    // created and reset before segments are added.
                    if (null == MCAppControl.mainView.GetFolderPathView())
                    {
                        MCLogger.Log("when return from photoplayer, mycontent not exist, being relaunched!");
                        MCAppControl.mainView.CreateFolderPathView();
                        MCAppControl.mainView.GetFolderPathView()?.ResetAllPath();
                    }
                }
                string value;
                int idx = -1;

                idx = specialPath.IndexOf('/');
                // Each pass takes the text before the first '/' and keeps the rest, so adjacent
                // slashes yield empty segments. The final segment is left over and pushed after
                // the loop.
                while (idx >= 0)
                {
                    value = specialPath.Substring(0, idx);
                    MCGlobal.GetInstance().PushPath(value);
                    EventMediator.Trigger("EventTypeAddFolderPath", value);

                    if (idx != int.MaxValue)
                    {
                        specialPath = specialPath.Substring(idx + 1);
                    }

                    idx = specialPath.IndexOf('/');
                }
                MCGlobal.GetInstance().PushPath(specialPath);
                EventMediator.Trigger("EventTypeAddFolderPath", specialPath);

                // CurrentPath receives the unsplit special path, so it keeps the slashes.
                MCGlobal.GetInstance().CurrentPath = MCGlobal.GetInstance().CurrentPath + "/" + MCLaunchParamters.GetInstance().SpecialPath;
                MCLogger.E(" onEnterMyContentReset current path = [" + MCGlobal.GetInstance().CurrentPath + "]");
            }
        }

        /// <summary>
        /// The lifecycle overrides call the base first and then the matching MCAppControl handler.
        /// </summary>
        protected override void OnPause()
        {
            MCLogger.E("Start, MyContents Version = [5.24.11291]");
            base.OnPause();
            MCLogger.E("base.OnPause end");
            MCAppControl.OnPause();
        }

        protected override void OnResume()
        {
            MCLogger.E("Start, MyContents Version = [5.24.11291]");
            StreamLineLog.Start(84u, Interop.Streamline.AnnotateColor.Red, "OnResume");
            base.OnResume();
            MCAppControl.OnResume();
            MCLogger.E("End");
            StreamLineLog.End(84u);
        }

        /// <summary>
        /// Cleanup runs in order inside one try. A throw from any step skips the remaining steps,
        /// including base.OnTerminate, and is only logged. The event handlers removed here are the
        /// ones added in OnCreate.
        /// </summary>
        protected override void OnTerminate()
        {
            MCLogger.E("Terminate, MyContents Version = [5.24.11291]");
            try
            {
                ComponentEntry.CleanUp();
                MCAppControl.OnTerminate();
                EventMediator.Remove("ExitMycontentsProcess", onExitApp);
                EventMediator.Remove("DeviceChange", deviceChange);
                // Closes the DLNA service with the same callback and pointer that were given to
                // InitDlnaService.
                StorageMgr.CloseDlnaService(DlnaConnectCB, global::System.IntPtr.Zero);
                base.OnTerminate();
            }
            catch(Exception e)
            {
                MCLogger.E("Terminate  error: ["+ e.Message+"]");
            }
            MCLogger.E("End");
        }

        /// <summary>
        /// Handler for ExitMycontentsProcess. MCAppControl cleans up before the static instance is
        /// asked to exit; a null instance is skipped, and errors are logged.
        /// </summary>
        private static void onExitApp(object o)
        {
            MCLogger.E("onExitApp  MyCotnents");
            try
            {
                MCAppControl.OnExitApp();
                mycontentApp?.Exit();
            }
            catch (Exception e)
            {
                MCLogger.E("onExitApp  error: [" + e.Message + "]");
            }
            MCLogger.E("onExitApp end");
        }

        protected override void OnLowMemory(LowMemoryEventArgs e)
        {
            base.OnLowMemory(e);
            MCAppControl.OnLowMemory(e);
        }

        protected override void OnLocaleChanged(LocaleChangedEventArgs e)
        {
            MCLogger.E("OnLocaleChanged, MyContents Version = [5.24.11291]");
            // A null or empty locale ignores the change entirely, including the base call. The
            // resource culture is set first, so the handlers called below see the new language.
            if (!string.IsNullOrEmpty(e?.Locale))
            {
                // MCCommonFunction.ToLocalLang converts the platform locale before it becomes a
                // CultureInfo.
                TextResources.TextResources.Resources.Culture = new CultureInfo(MCCommonFunction.ToLocalLang(e.Locale));
                base.OnLocaleChanged(e);
                MCAppControl.OnLocaleChanged(e);
            }
        }

        /// <summary>
        /// Window focus changes map to MCAppControl.OnActive and OnDeactive.
        /// </summary>
        public override void OnWindowFocusIn()
        {
            MCLogger.Log("Start");
            MCAppControl.OnActive();
            MCLogger.Log("End");
        }

        public override void OnWindowFocusOut()
        {
            MCLogger.Log("Start");
            MCAppControl.OnDeactive();
            MCLogger.Log("End");
        }
    }
}
