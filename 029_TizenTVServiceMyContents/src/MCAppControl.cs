/*
 * Drives the content browser's application lifecycle. Static handlers for activate, deactivate,
 * pause, resume and terminate update a shared AppState, write status values to vconf and system
 * settings, grab or release the playback key, and switch which settings menu items are disabled.
 * Resume work is deferred: OnResume either runs IdleResumeCallback at once when
 * CheckResumeNeedUpdate reports a pending refresh, or starts a 100 ms timer whose tick queues the
 * same callback on the application's idle loop. Focus changes save and restore LastfocusedView
 * through the SAF focus manager, and a Bixby USB event points the browser at the given device.
 */
using static Tizen.TV.Service.MyContents.Interop;
using System;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using ContentSvc = Tizen.TV.Multimedia.ContentService;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.System;
using Tizen.TV.System.Manager;
using Information = Tizen.TV.System.Information;
using Tizen.TV.Service.SourceList;

namespace Tizen.TV.Service.MyContents
{
    public static partial class MCAppControl
    {
        /// <summary>
        /// Lifecycle phase last entered through the On* handlers. Stat_None (-1) means no handler
        /// has run yet, and the remaining members count up from 0.
        /// </summary>
        public enum AppState
        {
            Stat_None = -1,
            Stat_Active = 0,
            Stat_Deactive,
            Stat_Pause,
            Stat_Resume,
            Stat_Terminate,
        }

        /// <summary>
        /// Only assigned here, by OnActive, OnDeactive, OnPause, OnResume and OnTerminate.
        /// </summary>
        public static AppState currentState = AppState.Stat_None;
        /// <summary>
        /// Application that timerCallback uses to queue idle work. While it is null, a timer tick
        /// neither queues nor runs IdleResumeCallback.
        /// </summary>
        public static Tizen.NUI.NUIApplication AppInstant = null;
        /// <summary>
        /// Set by InitDevice and cleared in OnTerminate. IdleResumeCallback calls InitDevice only
        /// while this is false, so the resume path initialises devices once per process lifetime.
        /// </summary>
        private static bool initialParaStatus = false;
        public static BrowserView mainView = null;
        /// <summary>
        /// Becomes true only after ThumbnailFlashCacheInit returns None. A failed init leaves it
        /// false, so the next InitCSF call retries from the start, running ThumbnailAdapter.Init
        /// again and, for HRS mounts, HrsInitialize again.
        /// </summary>
        private static bool csfInitFlag = false;
        /// <summary>
        /// Native callback for the TTS setting. It re-reads the accessibility vconf key into
        /// IsTTSOn and initialises TTS only when that key is on. The log line prints the value from
        /// before the re-read.
        /// </summary>
        private static void onTtsChanged(IntPtr node, IntPtr userData)
        {
            MCLogger.E("tts current status = " + MCGlobal.GetInstance().IsTTSOn);

            MCGlobal.GetInstance().IsTTSOn = MCUtility.GetInstance().GetVconfBool(MCCommonDefine.DB_SETTING_ACCESSIBILITY_TTS);
            if (MCGlobal.GetInstance().IsTTSOn)
            {
                MCTts.InitTts();
            }
        }
        /// <summary>
        /// Saved by FocusOut, IdleResumeCallback and setlastfocus. FocusIn restores it when nothing
        /// holds focus.
        /// </summary>
        public static FluxView LastfocusedView = null;
        /// <summary>
        /// Seek target used by OnResume. A value of 0 or less skips the seek, and after a seek it
        /// is reset to 0, so each stored position is applied only once.
        /// </summary>
        public static int LastMusicPlayPos = 0;
        public static String LastUrl = null;
        public delegate void idleCallbackFunctionDelegate();
        /// <summary>
        /// Start point of the session duration that OnTerminate reports in its KPI event.
        /// </summary>
        public static DateTime pageStartTime;
        /// <summary>
        /// Auxiliary hint id whose value IdleResumeCallback sets to "1" on the main window.
        /// </summary>
        public static uint AuxiliaryHintId = 0;
        /// <summary>
        /// Last payload of the BixbyChangeUsb event. onRunBixby reads its name and path with
        /// null-conditional access, so a null payload leaves DeviceName and MountPath null.
        /// </summary>
        private static USBData usbData = null;
        public static Delegate idleEventDelegate;
        /// <summary>
        /// Holds the delegate passed to AddIdle in timerCallback, so it stays referenced after the
        /// callback returns.
        /// </summary>
        public static Delegate idleResumeDelegate;
        /// <summary>
        /// Resume timer. At most one exists at a time: StartEventTimer stops any previous timer,
        /// and StopEventTimer sets the field back to null.
        /// </summary>
        private static Timer delayFunTimer;

        /// <summary>
        /// Subscribes onBixbyChangeUsb. OnTerminate removes the same handler, so this must be
        /// called again after termination for the event to be handled.
        /// </summary>
        public static void registBixbyEvent()
        {
            Tizen.TV.Service.Flux.SAF.EventMediator.On("BixbyChangeUsb", onBixbyChangeUsb);
        }
        /// <summary>
        /// Stores the payload before calling onRunBixby, which reads it from the field. A payload
        /// of any other type throws InvalidCastException at the cast.
        /// </summary>
        private static void onBixbyChangeUsb(object o)
        {
            usbData = (USBData)o;
            onRunBixby();
        }
        /// <summary>
        /// Brings the window forward and points the browser at the USB device in usbData. It resets
        /// the main view and the filter and sort indexes, fills the launch parameters, closes any
        /// music or DMR players and clears the player share info. It then moves the status machine
        /// to LAUNCH_BROWSER and fires DeviceChange and SetEdenSource.
        /// </summary>
        private static void onRunBixby()
        {
            MCLogger.E("MyCotnents onBixbyChangeUsb");
            Window.Instance.Activate();
            // The root parent is hidden before the window is shown and shown again afterwards.
            // Either call is skipped when GetRootParent returns null.
            MCLayoutControl.GetRootParent()?.Hide();
            Window.Instance.Show();
            MCLayoutControl.GetRootParent()?.Show();
            MCLaunchParamters.GetInstance().DeviceName = usbData?.deviceName;
            MCLogger.E("show view!");
            if (mainView != null)
            {
                mainView.UpdateHeadText();
                mainView.Update();
                mainView.GetFolderPathView()?.ResetAllPath();
                mainView.ShowView(null);
                // Filter and sort selections go back to their first entries, 0, for the new
                // device.
                MCGlobal.GetInstance().FilterByLastIndex = 0;
                MCGlobal.GetInstance().SortByLastIndex = 0;
            }
            MCLaunchParamters.GetInstance().MountPath = usbData?.devicePath;
            MCLaunchParamters.GetInstance().CalledApp = "org.tizen.usb-launcher-tv";
            MCLaunchParamters.GetInstance().DeviceType = MCCommonDefine.DeviceType.DEVICE_TYPE_USB;
            MCDeviceProvider.GetInstance().GetAllDevice();
            MCLaunchParamters.GetInstance().DeviceTypeString = "USB";
            // Browsing starts at the device mount path that was assigned just above.
            MCGlobal.GetInstance().CurrentPath = MCLaunchParamters.GetInstance().MountPath;
            // Preloading is turned off both in memory and in the system setting.
            MCGlobal.GetInstance().Preloading = false;
            MCLogger.E("to reset memory/mycontents/preloading to 0");
            Information.SystemSettings.SetValueInt(Information.SystemSettingsKey.MemoryMycontentsPreloading, 0);
            // Any of the three music player flags closes the music player before the browser is
            // relaunched. A DMR player is closed separately below.
            if (MCAppStatus.GetInstance().IsContentMusicPlayerExist 
                || MCAppStatus.GetInstance().IsMusicPlayerAppExist 
                || MCAppStatus.GetInstance().IsSearchMusicPlayerExist)
            {
                MPMusicController.exitMusicPlayer();
            }
            if (MCAppStatus.GetInstance().IsDMRMusicPlayerExist)
            {
                MPMusicController.exitDmrView();
            }

            // Clearing the pause type and the player share info means CheckResumeNeedUpdate cannot
            // treat the next resume as a return from a player, because it needs both to be set.
            MCGlobal.GetInstance().PauseType = MCCommonDefine.PauseType.None;
            Vconf.SetString("db/player/shareinfo", "");

            // The status changes before IsContentBrowserExist is set and before the DeviceChange
            // and SetEdenSource events fire.
            MCStatusMachine.ChangeStatus(StatusMachine_Action.LAUNCH_BROWSER);
            MCAppStatus.GetInstance().IsContentBrowserExist = true;

            Tizen.TV.Service.Flux.SAF.EventMediator.Trigger("DeviceChange", null);
            Tizen.TV.Service.Flux.SAF.EventMediator.Trigger("SetEdenSource", null);
            Vconf.SetString("memory/mycontents/status", "on");
        }

        /// <summary>
        /// Subscribed by InitDevice. Suspending, shutdown and ambient states set PowerOff and
        /// request a process exit. Other states request an exit only when ambient mode is enabled,
        /// the frame-TV type bit is set and the browser status is BROWSER_DEACITVE. For frame TV,
        /// PowerOff is set and OnPowerChange fires whatever the status is.
        /// </summary>
        private static void onPowerStateChanged(object sender, PowerStateChangedEventArgs e)
        {
            MCLogger.E(" OnPowerStateChanged : " + e.CurState);
            if (e.CurState == PowerState.PowerStateSuspending
            || e.CurState == PowerState.PowerStateShutDown
            || e.CurState == PowerState.PowerStateAmbient)
            {
                // PowerOff also makes any later FocusOut trigger ExitMycontentsProcess.
                MCGlobal.GetInstance().PowerOff = true;
                Tizen.TV.Service.Flux.SAF.EventMediator.Trigger("OnPowerChange", null);
                Tizen.TV.Service.Flux.SAF.EventMediator.Trigger("ExitMycontentsProcess", null);
            }
            else
            {
                AmbientMode mode = Deviced.GetAmbientMode();
                // The ambient type is cast to a flags enum so HasFlag tests a single bit. A value
                // that has the frame-TV bit plus other bits still matches.
                MCCommonDefine.AmbientType curAmbientType = (MCCommonDefine.AmbientType)Deviced.GetAmbientType();
                MCLogger.E(" AmbientMode mode :" + mode.ToString()
                        + "  curAmbientType: " + curAmbientType.ToString());
                if (AmbientMode.AmbientModeEnabled == mode)
                {
                    if (curAmbientType.HasFlag(MCCommonDefine.AmbientType.AMBIENT_TYPE_FRAME_TV))
                    {
                        MCGlobal.GetInstance().PowerOff = true;
                        Tizen.TV.Service.Flux.SAF.EventMediator.Trigger("OnPowerChange", null);
                        if (MCStatusMachine.GetCurrentStatus() == StatusMachine_Status.BROWSER_DEACITVE)
                        {
                            Tizen.TV.Service.Flux.SAF.EventMediator.Trigger("ExitMycontentsProcess", null);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Records the Active state, then restores focus and status through FocusIn.
        /// </summary>
        public static void OnActive()
        {

            currentState = AppState.Stat_Active;
            FocusIn();
        }

        /// <summary>
        /// Records the Deactive state and saves and clears focus through FocusOut. FocusOut also
        /// requests an exit when the power handler has set PowerOff.
        /// </summary>
        public static void OnDeactive()
        {

            currentState = AppState.Stat_Deactive;
            FocusOut();
            MCLogger.Log("End");
        }

        /// <summary>
        /// Stops foreground work when the app is paused. It cancels the resume timer, pauses the
        /// content view, releases the playback key, moves the status machine to PAUSE, writes the
        /// status off and cancels preload decoding. It then pauses and releases the music player,
        /// turns audio data off and re-enables the settings menu. Any exception in the outer try
        /// skips all remaining steps, including EnableMenu, and is only logged.
        /// </summary>
        public static void OnPause()
        {
            MCLogger.Log("Start");
            try
            {
                currentState = AppState.Stat_Pause;
                // Stopping the timer first keeps a pending tick from running IdleResumeCallback
                // while the app is paused.
                StopEventTimer();
                mainView?.GetContentView()?.PauseView(null);
                // Ungrabs only when a grab is recorded, then clears the flag so IdleResumeCallback
                // grabs the key again on resume.
                if (MCGlobal.GetInstance().keyGrabed == true)
                {
                    MCLogger.Log("ungrabkey in pause");
                    TVWindow.UnGrabKey(Window.Instance, "XF86PlayBack", TVKeyGrabModes.Shared);
                    MCGlobal.GetInstance().keyGrabed = false;
                    MCLogger.Log("ungrabkey end in pause");
                }

                MCStatusMachine.ChangeStatus(StatusMachine_Action.PAUSE);
                MCUtility.GetInstance().WriteMycontentStatus("off", MCLaunchParamters.GetInstance().DeviceName, MCLaunchParamters.GetInstance().DeviceTypeString);
                MCLogger.E("...... cancel decode photo and video");
                MCPreloadPlayer.GetInstance().ReleaseTimer();
                MCPreloadPlayer.GetInstance().cancelDecodeVideo();
                MCPreloadPlayer.GetInstance().cancelDecodePhoto();
                if (MCAppStatus.GetInstance().IsContentMusicPlayerExist
                    || MCAppStatus.GetInstance().IsMusicPlayerAppExist
                    || MCAppStatus.GetInstance().IsSearchMusicPlayerExist)
                {
                    MCLogger.E(" musicplayer exist, to pause sealPlayer first");
                    // The LastMusicPlayPos and LastUrl values logged below are the ones OnResume
                    // uses to restore playback.
                    MPMmplayerApi.GetInstance().Pause();
                    MCLogger.E("onemain LastMusicPlayPos: " + $"{LastMusicPlayPos}");
                    MCLogger.E("onemain LastUrl: " + LastUrl);
                    MCLogger.E("...... LastMusicPlayPos: " + $"{LastMusicPlayPos}");
                    MCLogger.E("...... LastUrl: " + LastUrl);

                    // foreground becomes true only for the music app or the search player. A
                    // content music player on its own never reaches the exit check.
                    bool foreground = false;
                    MCLogger.E("search musicplayer exist: " + $"{MCAppStatus.GetInstance().IsSearchMusicPlayerExist}");
                    if (MCAppStatus.GetInstance().IsMusicPlayerAppExist
                        || MCAppStatus.GetInstance().IsSearchMusicPlayerExist)
                    {
                        MCLogger.E("...music app or search musicplayer exist");
                        foreground = true;
                    }

                    if (foreground)
                    {
                        foreground = false;
                        MCLogger.E("... to exit mycontent process");
                        // The exit is requested only when the status machine, already moved by the
                        // PAUSE action above, reports MYCONTENT_END or
                        // MUSICPLAYER_WITHOUT_BROWSER_DEACTIVE.
                        if (MCStatusMachine.GetCurrentStatus() == StatusMachine_Status.MYCONTENT_END ||
                            MCStatusMachine.GetCurrentStatus() == StatusMachine_Status.MUSICPLAYER_WITHOUT_BROWSER_DEACTIVE)
                        {
                            MCLogger.E("... to terminate mycontent");
                            Tizen.TV.Service.Flux.SAF.EventMediator.Trigger("ExitMycontentsProcess", null);
                        }
                    }
                }

                // ReleasePlayer runs whether or not a music player exists, after the optional
                // Pause above.
                MPMmplayerApi.GetInstance().ReleasePlayer();

                // A separate try means a failing settings write is only logged and does not skip
                // the DMR notification or EnableMenu.
                try
                {
                    Information.SystemSettings.SetValueString(Information.SystemSettingsKey.KeySourceAudiodata, "off");
                }
                catch (Exception e)
                {
                    MCLogger.E("OnPause error: " + e.Message);
                }

                if (MCAppStatus.GetInstance().IsDMRMusicPlayerExist == true)
                {
                    MCLogger.E(" MyContent Pause DMR view ");
                    Tizen.TV.Service.Flux.SAF.EventMediator.Trigger("DmrPlayerFiledone", "3");
                }
                // Removing the disabled items restores the full settings menu while paused.
                // IdleResumeCallback disables them again.
                EnableMenu();
            }
            catch (Exception e)
            {
                MCLogger.Log("on pause error : [" + e.Message + "]");
            }

            MCLogger.Log("End");
        }

        /// <summary>
        /// Moves the status machine to RESUME. Except on the first launch from a USB device with
        /// the my-content launch type, it then restores the music player URL and seek position.
        /// Next it either runs IdleResumeCallback at once, when a content refresh is pending, or
        /// defers it through the 100 ms timer. On the deferred path, HRS mounts also restart the
        /// content view's refresh timer.
        /// </summary>
        public static void OnResume()
        {
            MCLogger.Log("Start");
            currentState = AppState.Stat_Resume;

            MCStatusMachine.ChangeStatus(StatusMachine_Action.RESUME);

            // On the first USB launch, all resume work is left out: no timer starts and
            // IdleResumeCallback does not run from here.
            if (MCGlobal.GetInstance().IsFirstLaunch
                && MCCommonFunction.IsUSBDevice(MCLaunchParamters.GetInstance().DeviceType)
                && MCLaunchParamters.GetInstance().ParamLaunchType == MCCommonDefine.LaunchType.LAUNCH_TYPE_MYCONTENT)
            {
                MCLogger.E("first enter USB, return");
            }
            else
            {
                if (MCAppStatus.GetInstance().IsContentMusicPlayerExist
                    || MCAppStatus.GetInstance().IsMusicPlayerAppExist)
                {
                    MCLogger.E("... musicplayer exist, to play last paused item");
                    MPMmplayerApi.GetInstance()?.SetUrl(LastUrl);

                    MCLogger.E($"...... to seek to last pos : [{LastMusicPlayPos}] ");
                    // For example, a LastMusicPlayPos of 42000 seeks once and is then reset to 0.
                    // At 0 no seek is made.
                    if (LastMusicPlayPos > 0)
                    {
                        MPMmplayerApi.GetInstance()?.SetSeekToAsync(LastMusicPlayPos);
                        LastMusicPlayPos = 0;
                    }
                }

                // CheckResumeNeedUpdate returns false whenever a content or app music player
                // exists, so the music case always takes the timer path.
                if (CheckResumeNeedUpdate())
                {
                    MCLogger.E("OnResume IdleResumeCallback");
                    IdleResumeCallback();
                }
                else
                {
                    MCLogger.E("OnResume Start Timer");
                    StartEventTimer();
                    if (MCLaunchParamters.GetInstance().MountType == "HRS")
                    {
                        MCLogger.E("OnResume in hrs case");
                        if (mainView != null)
                        {
                            if (mainView.GetContentView() != null)
                            {
                                MCLogger.E("restart refresh timer from resume");
                                mainView.GetContentView().startRefreshTimer();
                            }
                        }
                    }
                }
                MCLogger.Log("End");
            }
        }

        /// <summary>
        /// Stops the timer, unsubscribes the callback, disposes the timer and sets the field to
        /// null. A second call then finds null and does nothing.
        /// </summary>
        private static void StopEventTimer()
        {
            MCLogger.E("");
            if (delayFunTimer != null)
            {
                delayFunTimer.Stop();
                delayFunTimer.Tick -= timerCallback;
                delayFunTimer.Dispose();
                delayFunTimer = null;
            }
        }
        /// <summary>
        /// Replaces any running timer with a new 100 ms timer whose first tick runs timerCallback.
        /// </summary>
        public static void StartEventTimer()
        {
            StopEventTimer();

            MCLogger.E("");
            delayFunTimer = new Timer(100);
            delayFunTimer.Tick += timerCallback;
            delayFunTimer.Start();
        }
        /// <summary>
        /// Runs once. It stops and disposes its own timer, and returning false also tells the NUI
        /// timer not to repeat. It then queues IdleResumeCallback on the application's idle loop
        /// and calls it directly only when AddIdle reports failure. When AppInstant is null,
        /// nothing runs.
        /// </summary>
        private static bool timerCallback(object timer, EventArgs eventArgs)
        {
            MCLogger.E("");
            StopEventTimer();
            idleResumeDelegate = new idleResumeCallbackDelegate(IdleResumeCallback);
            MCLogger.Log("new resume delegate idle end");
            if (AppInstant != null && AppInstant.AddIdle(idleResumeDelegate) == false)
            {
                MCLogger.Log("add resume idle false");
                IdleResumeCallback();
            }

            return false;
        }
        /// <summary>
        /// Writes only the system setting and leaves MCGlobal.Preloading unchanged. InitDevice uses
        /// it to write 0 when preloading is off.
        /// </summary>
        public static void WritePreloading(int preloading)
        {
            MCLogger.E($"writePreloading preloading: [{preloading}]");
            Information.SystemSettings.SetValueInt(Information.SystemSettingsKey.MemoryMycontentsPreloading, preloading);
            MCLogger.End("");
        }

        /// <summary>
        /// Decides whether resume should refresh the content list right away. It returns true only
        /// when no content or app music player exists, the pause came from a player, the status is
        /// not one of the two DMR music states, the main view has a content view with a grid list,
        /// and the player share info vconf string is JSON whose need_update is true. For example,
        /// {"need_update":true} gives true, while {"need_update":false} or {} gives false.
        /// Malformed JSON, or a need_update that is not a boolean, throws instead of returning
        /// false.
        /// </summary>
        public static bool CheckResumeNeedUpdate()
        {
            MCLogger.E("resume CheckResumeNeedUpdate");
            if (MCAppStatus.GetInstance().IsContentMusicPlayerExist
                    || MCAppStatus.GetInstance().IsMusicPlayerAppExist)
            {
                return false;
            }
            if (MCGlobal.GetInstance().PauseType == MCCommonDefine.PauseType.Player)
            {
                if (MCStatusMachine.GetCurrentStatus() == StatusMachine_Status.DMR_MUSIC_ACTIVE_WITH_ACTIVE_BROWSER
                        || MCStatusMachine.GetCurrentStatus() == StatusMachine_Status.DMR_MUSIC_ACTIVE_WITH_DEACTIVE_BROWSER)
                {
                    MCLogger.E("Current status is DMR, do not refresh cotnent list, clear player infor & return");
                    return false;
                }
                if (mainView?.GetContentView() != null
                    && mainView?.GetContentView().GetGridList() != null)
                {
                    String value = Vconf.GetString(MCCommonDefine.DB_PLAYER_SHAREINFO);
                    MCLogger.E("value : " + value);
                    if (!String.IsNullOrEmpty(value))
                    {

                        JsonObject data = JsonSerializer.Deserialize<JsonObject>(value);
                        MCLogger.E($"data : {data}");
                        if (data != null)
                        {
                            if (data.ContainsKey("need_update"))
                            {
                                bool needUpdate = (bool)data["need_update"];
                                MCLogger.E("resume need_update :" + needUpdate);
                                return needUpdate;
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Resume work, reached from the idle loop, from the timer fallback or directly from
        /// OnResume. It initialises devices once, sets the window auxiliary hint and grabs the
        /// playback key again. It then either resumes the music player with its reduced menu, or
        /// restores the browser's menu, status, focus and player preloading. Finally it sends
        /// SetEdenSource again when the browser or the content music player is active.
        /// </summary>
        public static void IdleResumeCallback()
        {
            MCLogger.E("resume idle IN");
            // initialParaStatus is true once InitDevice has run, so only the first resume of a
            // process lifetime initialises here.
            if (!initialParaStatus)
            {
                InitDevice();
            }

            MCLogger.Log("clear buffer");

            Window.Instance.SetAuxiliaryHintValue(AuxiliaryHintId, "1");
            MCLogger.Log("check auxiliary value with : winfo -prop winID");

            MCLogger.Log("grabkey if it was from pause status");
            // Grabs only when no grab is recorded, matching the ungrabs in OnPause and
            // OnTerminate, which clear the flag.
            if (!MCGlobal.GetInstance().keyGrabed)
            {
                MCLogger.Log("grabkey");
                TVWindow.GrabKey(Window.Instance, "XF86PlayBack", TVKeyGrabModes.Shared);
                MCGlobal.GetInstance().keyGrabed = true;
                MCLogger.Log("grabkey end in idle");
            }

            if (MCAppStatus.GetInstance().IsContentMusicPlayerExist
                || MCAppStatus.GetInstance().IsMusicPlayerAppExist)
            {
                // The music player gets the longer disabled-item list from DisableMusicPlayerMenu
                // instead of the browser list.
                DisableMusicPlayerMenu();
                Tizen.TV.Service.Flux.SAF.EventMediator.Trigger("MusicplayerResume", null);
            }
            else
            {
                DisableMenu();
                MCUtility.GetInstance().WriteMycontentStatus("on", MCLaunchParamters.GetInstance().DeviceName
                            , MCLaunchParamters.GetInstance().DeviceTypeString);
                MCLogger.E($"PauseType = [{MCGlobal.GetInstance().PauseType}]");

                // A return from a player restores focus. If something is focused, it becomes
                // LastfocusedView. Otherwise SetLastFocus asks setlastfocus, subscribed by
                // InitDevice, to focus the saved view. PauseType then goes back to None, so the
                // next resume takes the other branch.
                if (MCGlobal.GetInstance().PauseType == MCCommonDefine.PauseType.Player)
                {
                    MCLogger.E(" OnResume will resume from player , find the focus item");
                    StreamLineLog.Start(184u, Streamline.AnnotateColor.Red, "RESUME_FROM_PLAYER");
                    Tizen.TV.Service.Flux.SAF.EventMediator.Trigger("ResumeFromPlayer", null);
                    StreamLineLog.End(184u);
                    if (Tizen.TV.Service.Flux.SAF.SAFFocusMgr.GetInstance().GetFocus() != null)
                    {
                        LastfocusedView = Tizen.TV.Service.Flux.SAF.SAFFocusMgr.GetInstance().GetFocus();
                        MCLogger.E(" reset LastfocusedView: " + LastfocusedView);
                    }
                    else
                    {
                        MCLogger.E("... find no focus in resumeFrom player, and set focus again because not set in focus in");
                        Tizen.TV.Service.Flux.SAF.EventMediator.Trigger("SetLastFocus", LastfocusedView);
                    }
                    MCGlobal.GetInstance().PauseType = MCCommonDefine.PauseType.None;
                }
                else
                {
                    // Without a player return, the share info is cleared, so a leftover
                    // need_update cannot trigger a refresh on the next resume.
                    Vconf.SetString(MCCommonDefine.DB_PLAYER_SHAREINFO, "");
                }
                // Both players are preloaded on the calling thread here, while
                // IdleCallbackFunction runs the same calls on a background task.
                MCPhotoController.PreloadingPhotoPlayer();
                MCVideoController.PreloadingVideoPlayer();
            }
            // Checked after either branch, using the status set by the RESUME action and by any
            // events fired above.
            if (MCStatusMachine.GetCurrentStatus() == StatusMachine_Status.BROWSER_ACITVE
                || MCStatusMachine.GetCurrentStatus() == StatusMachine_Status.CONTENT_MUSICPLAYER_ACITVE)
            {
                Tizen.TV.Service.Flux.SAF.EventMediator.Trigger("SetEdenSource", null);
            }
        }
        /// <summary>
        /// Marks initialisation as done and subscribes setlastfocus. It starts CSF, writes
        /// preloading 0 when preloading is off, initialises the dim view, popups, device info and
        /// quick keys, and hooks the power handler. It has no guard of its own; IdleResumeCallback
        /// checks initialParaStatus before calling it.
        /// </summary>
        public static void InitDevice()
        {
            MCLogger.E("");
            // Set first, so the flag stays true even if a later step throws.
            initialParaStatus = true;
            Tizen.TV.Service.Flux.SAF.EventMediator.On("SetLastFocus", setlastfocus);
            MCLogger.E("To init CSF");
            InitCSF();
            if (MCGlobal.GetInstance().Preloading == false)
            {
                MCLogger.E("To write preloading 0");
                WritePreloading(0);
            }
            MCDimView.Instance.Init();
            PopupController.Init();
            MCDeviceInfor.Instance.Init();
            MCQuickKeyController.Init();

            Deviced.StateChanged += onPowerStateChanged;
            MCLogger.E("end");
        }

        /// <summary>
        /// Initialises the thumbnail adapter, HRS for HRS mounts and the flash thumbnail cache.
        /// Once a call has succeeded, later calls return at once. An HRS failure is only logged and
        /// does not stop the cache init.
        /// </summary>
        public static void InitCSF()
        {
            MCLogger.E($" csfInitFlag: [{csfInitFlag}]");
            if (csfInitFlag)
            {
                return;
            }

            MCLogger.E("ThumbnailAdapter Init");
            ContentSvc.ThumbnailAdapter.Init();

            ContentSvc.ErrorCode errorCode;
            if (MCLaunchParamters.GetInstance().MountType == "HRS")
            {
                MCLogger.E("initialize hrs");
                int ret = Hrs.HrsInitialize(1);
                MCLogger.E($"res : {ret}");
                if (ret != 0)
                {
                    MCLogger.E(" initialize hrs error");
                }
            }
            errorCode = ContentSvc.ThumbnailAdapter.ThumbnailFlashCacheInit();
            if (errorCode != ContentSvc.ErrorCode.None)
            {
                MCLogger.E("errorCode error: " + errorCode);
            }
            else
            {
                csfInitFlag = true;
                MCLogger.E("End");
            }
        }


        /// <summary>
        /// Signature of IdleResumeCallback, used to wrap it for AddIdle in timerCallback.
        /// </summary>
        public delegate void idleResumeCallbackDelegate();
        /// <summary>
        /// Startup work for the idle loop. Unless the browser is deactive, it initialises devices,
        /// disables menu items and sets the screen saver. In every case it writes the status on,
        /// clears the player share info and preloads the photo and video players on a thread-pool
        /// task. It also initialises PVR when recording is supported, sends SetEdenSource for the
        /// active browser or content music player states and runs the music TV support check.
        /// </summary>
        public static void IdleCallbackFunction()
        {
            MCLogger.E("IdleCallbackFunction IN");
            if (MCStatusMachine.GetCurrentStatus() != StatusMachine_Status.BROWSER_DEACITVE)
            {
                InitDevice();
                DisableMenu();
                MCUtility.GetInstance().SetScreenSaver();
            }
            MCUtility.GetInstance().WriteMycontentStatus("on", MCLaunchParamters.GetInstance().DeviceName
                        , MCLaunchParamters.GetInstance().DeviceTypeString);

            // An empty share info makes CheckResumeNeedUpdate return false until a player writes
            // it again.
            Vconf.SetString(MCCommonDefine.DB_PLAYER_SHAREINFO, "");

            // The task is not awaited, so the preloads can still be running while the rest of this
            // method and later callbacks proceed. Any exception stays inside the task.
            Task task = Task.Run(() =>
            {
                MCPhotoController.PreloadingPhotoPlayer();
                MCVideoController.PreloadingVideoPlayer();
            });


            if (MCGlobal.GetInstance().IsRecordSupport)
            {
                MCLogger.Log("Begin init pvr");
                MCPvrApi.Init();
            }
            if (MCStatusMachine.GetCurrentStatus() == StatusMachine_Status.BROWSER_ACITVE ||
                MCStatusMachine.GetCurrentStatus() == StatusMachine_Status.CONTENT_MUSICPLAYER_ACITVE)
            {
                Tizen.TV.Service.Flux.SAF.EventMediator.Trigger("SetEdenSource", null);
            }
            MCGlobal.GetInstance().IsSupportMusicTV(MCLaunchParamters.GetInstance().DeviceType);
            MCLogger.E("IdleCallbackFunction End");
        }

        /// <summary>
        /// Shuts the app down. It records Terminate, unregisters device events, pops router views,
        /// disconnects CSF unless the device was removed and resets initialParaStatus. It then logs
        /// a KPI event, destroys TTS, fires OnProcessTerminated, clears old thumbnails and releases
        /// the playback key. Last, it removes its event handlers, ends photo and video player apps
        /// that are not in the foreground, re-enables menus and destroys the music player. An
        /// exception outside the inner try blocks ends the sequence early and is only logged.
        /// </summary>
        public static void OnTerminate()
        {
            MCLogger.Log("Start");
            try
            {
                currentState = AppState.Stat_Terminate;
                MCDeviceProvider.GetInstance().UnRegisterDeviceEvent();
                MCLogger.Log("destroy content base view");
                // One Back always runs. When the browser exists, GetViewStackDep more Backs
                // follow, with the depth read after that first Back. For example, a depth of 3
                // gives four Backs in total.
                MCRouter.GetInstance().Back();

                if (MCAppStatus.GetInstance().IsContentBrowserExist == true)
                {
                    int viewCount = MCRouter.GetInstance().GetViewStackDep();
                    MCLogger.E($"viewCount: {viewCount}");
                    for (int index = 0; index < viewCount; index++)
                    {
                        MCLogger.E(" remvoe view");
                        MCRouter.GetInstance().Back();
                    }

                    MCLogger.E("check if disconnect CSF");
                    if (mainView != null)
                    {
                        MCContentViewBase contentView = mainView.GetContentView();
                        if (contentView != null && contentView.contentViewModel != null)
                        {
                            // After a device removal, the CSF connection is left alone.
                            if (!MCGlobal.GetInstance().DeviceRemoveFlag)
                            {
                                MCLogger.E("begin disconnect CSF");
                                contentView.contentViewModel.DisconnectCsf();
                                MCLogger.E("end disconnect CSF");
                            }
                        }
                    }
                }

                // Cleared so a later IdleResumeCallback runs InitDevice again.
                initialParaStatus = false;
                try
                {
                    // The dv and con keys both hold the same device type string.
                    JsonObject data = new JsonObject();
                    data["pp"] = MCLaunchParamters.GetInstance().CalledApp;
                    data["dv"] = MCGlobal.GetInstance().getDeviceTypeString(MCLaunchParamters.GetInstance().DeviceType);
                    data["con"] = MCGlobal.GetInstance().getDeviceTypeString(MCLaunchParamters.GetInstance().DeviceType);
                    data["ent"] = MCLaunchParamters.GetInstance().EntryPoint;

                    // DateTime.Now already has local kind, so ToLocalTime returns it unchanged.
                    DateTime dtStart = DateTime.Now.ToLocalTime();
                    data["st"] = pageStartTime.ToString();
                    data["et"] = dtStart.ToString();
                    TimeSpan ts = dtStart - pageStartTime;
                    double seconds = ts.TotalSeconds;
                    int sec = (int)seconds;
                    MCLogger.E(" seconds = " + seconds.ToString() + ", sec = " + sec.ToString());
                    // Any fractional second is rounded up. For example, 12.3 s gives sec 12 and a
                    // duration of 13, while exactly 12.0 s gives 12.
                    int duration = seconds > sec ? sec + 1 : sec;
                    data["du"] = duration.ToString();

                    MCKpiLogger.AddEventLog("B_HOME", data);
                }
                catch (Exception e)
                {
                    MCLogger.E(" KPI error: " + e.Message);
                }
                MCLogger.E("unregister device event");
                MCDeviceProvider.GetInstance().UnRegisterDeviceEvent();
                MCTts.DestroyTts();

                Tizen.TV.Service.Flux.SAF.EventMediator.Trigger("OnProcessTerminated", null);
                MCLogger.E("clear old cache before terminate mycontents");
                MCThumbStorageUtil.ClearOldCache();
                // A separate try means an ungrab failure is logged without skipping the handler
                // removal and the player shutdown below.
                try
                {
                    if (MCGlobal.GetInstance().keyGrabed)
                    {
                        MCLogger.E("ungrab");
                        TVWindow.UnGrabKey(Window.Instance, "XF86PlayBack", TVKeyGrabModes.Shared);
                        MCGlobal.GetInstance().keyGrabed = false;
                    }
                }
                catch (Exception e)
                {
                    MCLogger.E(" error: " + e.Message);
                }
                // Removes the handlers added by registBixbyEvent and InitDevice.
                Tizen.TV.Service.Flux.SAF.EventMediator.Remove("BixbyChangeUsb", onBixbyChangeUsb);
                Tizen.TV.Service.Flux.SAF.EventMediator.Remove("SetLastFocus", setlastfocus);
                // Player apps currently in the foreground are left running; the others are
                // terminated.
                if (MCUtility.GetInstance().IsForeground("org.tizen.mycontent-photo-player-tv") == false)
                {
                    MCPhotoController.TerminatePhotoPlayerApp();
                }
                if (MCUtility.GetInstance().IsForeground("org.tizen.mycontent-video-player-tv") == false)
                {
                    MCVideoController.TerminateVideoPlayerApp();
                }
                EnableMenu();
                MCLogger.Log("To destroy player if exist");
                MPMmplayerApi.GetInstance().Destroy();
            }
            catch (Exception e)
            {
                MCLogger.E("OnTerminate exception: [" + e.Message + "]");
            }
            MCLogger.Log("End");
        }
        /// <summary>
        /// Sets the focus flag and writes the system status on. With a music player, it shows a
        /// popup when ReturnKeyFromSource is set; otherwise it sets that flag and goes back from
        /// the music player view. Without a music player, it writes the browser status on. Focus
        /// then goes to the DMR view when one exists. Otherwise it returns to LastfocusedView, but
        /// only when nothing has focus and the pause did not come from a player.
        /// </summary>
        public static void FocusIn()
        {
            MCLogger.E("MyContent FocusIn ");
            MCGlobal.GetInstance().FocusFlag = true;
            MCUtility.GetInstance().SetMycontentsSystermStatus("on");
            if (MCAppStatus.GetInstance().IsContentMusicPlayerExist
                || MCAppStatus.GetInstance().IsMusicPlayerAppExist)
            {
                MCLogger.E("MyContent FocusIn show musicplayer skip popup ");
                if (MCGlobal.GetInstance().ReturnKeyFromSource)
                {
                    MCLogger.E("need to show skip popup in musicplayer");
                    Tizen.TV.Service.Flux.SAF.EventMediator.Trigger("ShowPopup", null);
                }
                else
                {
                    // With the flag now set, a following FocusIn with a music player takes the
                    // popup branch unless the flag is cleared in between.
                    MCGlobal.GetInstance().ReturnKeyFromSource = true;
                    MCLogger.E("FocusIn to exit musicplayview");
                    MCRouter.GetInstance().Back();
                    MCLogger.End("FocusIn  back current musicplayer view end");
                }
                Tizen.TV.Service.Flux.SAF.EventMediator.Trigger("WriteMusicPlayerstatus", null);
            }
            else
            {
                MCUtility.GetInstance().WriteMycontentStatus("on", MCLaunchParamters.GetInstance().DeviceName, MCLaunchParamters.GetInstance().DeviceTypeString);
            }
            if (MCAppStatus.GetInstance().IsDMRMusicPlayerExist == true)
            {
                MCLogger.E("set focus to DMR View ");
                Tizen.TV.Service.Flux.SAF.EventMediator.Trigger("DmrSetfocus", null);
            }
            else
            {
                try
                {
                    if (LastfocusedView != null)
                    {
                        MCLogger.E("FocusIn set focus on LastfocusedView: [" + LastfocusedView.Name + "]");
                        MCLogger.E($" current pause type: {MCGlobal.GetInstance().PauseType}");
                        MCLogger.E(" current focus name: " + Tizen.TV.Service.Flux.SAF.SAFFocusMgr.GetInstance().GetFocus()?.Name);
                        if (null == Tizen.TV.Service.Flux.SAF.SAFFocusMgr.GetInstance().GetFocus())
                        {
                            // After a player return, IdleResumeCallback restores focus instead,
                            // through ResumeFromPlayer and SetLastFocus.
                            if (MCGlobal.GetInstance().PauseType != MCCommonDefine.PauseType.Player)
                            {
                                MCLogger.E("set focus on last item");
                                Tizen.TV.Service.Flux.SAF.SAFFocusMgr.GetInstance().SetFocus(LastfocusedView);
                            }
                            else
                                MCLogger.E(" ...... not set focus when return from player");
                        }
                    }
                }
                catch (Exception e)
                {
                    MCLogger.E("FocusIn error: " + e.Message);
                }
            }
        }

        /// <summary>
        /// Requests a process exit when PowerOff is set, and still runs every step after it. It
        /// clears the focus flag, hides popups, writes both statuses off, saves the current focus
        /// into LastfocusedView and clears SAF focus. After a player pause, it also resets the
        /// saved view's scale and sets DeactiveFocusedView to null, leaving focus restoration to
        /// IdleResumeCallback.
        /// </summary>
        public static void FocusOut()
        {
            MCLogger.E(" MyContent FocusOut ");
            if (MCGlobal.GetInstance().PowerOff)
            {
                Tizen.TV.Service.Flux.SAF.EventMediator.Trigger("ExitMycontentsProcess", null);
            }

            MCGlobal.GetInstance().FocusFlag = false;
            MCLogger.E(" to hide popup if exist");
            Tizen.TV.Service.Flux.SAF.EventMediator.Trigger("HidePopup", null);
            MCUtility.GetInstance().WriteMycontentStatus("off", MCLaunchParamters.GetInstance().DeviceName, MCLaunchParamters.GetInstance().DeviceTypeString);
            MCUtility.GetInstance().SetMycontentsSystermStatus("off");
            // When nothing is focused, LastfocusedView keeps its previous value.
            if (Tizen.TV.Service.Flux.SAF.SAFFocusMgr.GetInstance().GetFocus() != null)
            {
                LastfocusedView = Tizen.TV.Service.Flux.SAF.SAFFocusMgr.GetInstance().GetFocus();
                MCLogger.E($"FocusOut LastfocusedView: [{LastfocusedView}]");
                if (MCGlobal.GetInstance().PauseType == MCCommonDefine.PauseType.Player)
                {
                    if (LastfocusedView != null)
                    {
                        MCLogger.E(" Set scale for fix focus disappear animation when return from photoplayer");
                        // A scale of 1, 1, 1 returns the saved view to its unscaled size before
                        // focus is cleared.
                        LastfocusedView.Scale = new Vector3(1, 1, 1);
                    }
                }
            }
            MCLogger.E(" MyContent FocusOut to ClearFocus ");
            Tizen.TV.Service.Flux.SAF.SAFFocusMgr.GetInstance().ClearFocus();
            if (MCGlobal.GetInstance().PauseType == MCCommonDefine.PauseType.Player)
            {
                MCLogger.E(" clear the SAF DeactiveFocusedView, not set focus through SAF");
                Tizen.TV.Service.Flux.SAF.SAFFocusMgr.GetInstance().DeactiveFocusedView = null;
            }
        }

        /// <summary>
        /// Handler for SetLastFocus. It stores the payload as the saved view. A null or
        /// non-FluxView payload sets LastfocusedView to null and sets no focus.
        /// </summary>
        private static void setlastfocus(object o)
        {
            MCLogger.E("setlastfocus");
            LastfocusedView = o as FluxView;
            if (LastfocusedView != null)
            {
                MCLogger.E("Last focusedView name = [" + LastfocusedView.Name + "]");
                Tizen.TV.Service.Flux.SAF.SAFFocusMgr.GetInstance().SetFocus(LastfocusedView);
            }
        }
        /// <summary>
        /// Disables the browser's list of settings menu items for this app. Exceptions are logged.
        /// Unlike DisableMusicPlayerMenu, it does not call RemoveDisabledItemsByAppname first.
        /// </summary>
        public static void DisableMenu()
        {
            MCLogger.Log("");
            try
            {
                string[] ids = { "broadcasting", "3d", "energy-saving",
                    "rgb-onlymode", "game-mode", "pip", "picturesize",
                    "signal-information", "av-color-system", "game-mode-auto",
                    "game-mode-setting", "sm-zoom-to-fill" };
                Settings.Settings.DisableItemsByList(ids, ids.Length, "com.quavilor.tv.mycontents");
            }
            catch (Exception e)
            {
                MCLogger.Log("DisableMenu exception e = " + e.Message);
            }
        }
        /// <summary>
        /// Calls RemoveDisabledItemsByAppname, the same call EnableMenu uses, before disabling its
        /// longer list. Unlike DisableMenu, it has no exception handling, so a failure reaches the
        /// caller.
        /// </summary>
        public static void DisableMusicPlayerMenu()
        {
            MCLogger.E(" disableMusicMenu ");
            Settings.Settings.RemoveDisabledItemsByAppname("com.quavilor.tv.mycontents");
            string[] ids = { "picture", "broadcasting", "sound-customizer", "3d",
                    "energy-saving", "setup", "self-diagnosis-reset", "rgb-onlymode",
                    "voice_tutorial", "motion_tutorial", "smart-control-tutorial", "game-mode", "pip",
                    "picturesize", "mls", "signal-information",
                    "game-mode-auto", "game-mode-setting", "sm-zoom-to-fill" };
            Settings.Settings.DisableItemsByList(ids, ids.Length, "com.quavilor.tv.mycontents");
        }


        /// <summary>
        /// Counterpart of DisableMenu and DisableMusicPlayerMenu. OnPause and OnTerminate call it
        /// so the settings menu is whole again while the app is away.
        /// </summary>
        public static void EnableMenu()
        {
            MCLogger.Log("");
            Settings.Settings.RemoveDisabledItemsByAppname("com.quavilor.tv.mycontents");
        }

        public static void SetDimNotApplied()
        {
            Window.Instance.AddAuxiliaryHint("wm.screencontroller.exception", "3");
        }

        /// <summary>
        /// Sets the filter and sort indexes from the launch parameters, but only while mainView
        /// exists. ART launches always filter at index 2. Otherwise a filter type maps through
        /// GetFilteByIndex, and an empty one gives 0. For sorting, the two title strings give 0,
        /// the date string gives 1, the channel name or number strings give 2 and an empty type
        /// gives 0. Any other string leaves SortByLastIndex unchanged. For example,
        /// CATEGORY-FOLDER-DATE gives 1.
        /// </summary>
        public static void setFilterandSortText()
        {
            if (mainView != null)
            {
                MCLogger.E("deviceChage FiterByType: [" + MCLaunchParamters.GetInstance().FilterByType + "]");
                MCLogger.E("deviceChage SortByType: [" + MCLaunchParamters.GetInstance().SortByType + "]");
                //filter by settings
                if (MCLaunchParamters.GetInstance().ParamLaunchType == MCCommonDefine.LaunchType.LAUNCH_TYPE_ART)
                {
                    MCGlobal.GetInstance().FilterByLastIndex = 2;
                }
                else
                {
                    if (!String.IsNullOrEmpty(MCLaunchParamters.GetInstance().FilterByType))
                    {
                        MCGlobal.GetInstance().FilterByLastIndex = MCUtility.GetInstance().GetFilteByIndex(MCLaunchParamters.GetInstance().FilterByType);
                    }
                    else
                    {
                        MCGlobal.GetInstance().FilterByLastIndex = 0;
                    }
                    MCLogger.E("deviceChage FiterBy index: " + MCGlobal.GetInstance().FilterByLastIndex);
                }
                //sort by settings
                if (!String.IsNullOrEmpty(MCLaunchParamters.GetInstance().SortByType))
                {
                    if (MCLaunchParamters.GetInstance().SortByType.Equals("CATEGORY-FOLDER-TITLE")
                             || MCLaunchParamters.GetInstance().SortByType.Equals("CATEGORY-UHD-FOLDER-WITHUPFOLDER"))
                    {
                        MCLogger.E(" deviceChange set sort by to Title");
                        MCGlobal.GetInstance().SortByLastIndex = 0;
                    }
                    else if (MCLaunchParamters.GetInstance().SortByType.Equals("CATEGORY-FOLDER-DATE"))
                    {
                        MCLogger.E(" deviceChage set sort by to Date");
                        MCGlobal.GetInstance().SortByLastIndex = 1;
                    }
                    else if (MCLaunchParamters.GetInstance().SortByType.Equals("CATEGORY-FOLDER-CHANNEL_NAME")
                                  || MCLaunchParamters.GetInstance().SortByType.Equals("CATEGORY-FOLDER-CHANNEL_NUM"))
                    {
                        MCLogger.E(" deviceChage set sort by to channel");
                        MCGlobal.GetInstance().SortByLastIndex = 2;
                    }
                }
                else
                {
                    MCLogger.E(" deviceChage set sortBy to Title");
                    MCGlobal.GetInstance().SortByLastIndex = 0;
                }
            }
        }

        public static void OnLowMemory(Applications.LowMemoryEventArgs e)
        {
        }

        public static void OnLocaleChanged(Applications.LocaleChangedEventArgs e)
        {

        }

        /// <summary>
        /// Ends the photo and video player apps that are not in the foreground, hides the window
        /// and fires HideMain. Unlike OnTerminate, it changes no state, flags or subscriptions.
        /// </summary>
        public static void OnExitApp()
        {
            MCLogger.E("onExitApp  MyCotnents, check exit video/photo player");
            if (MCUtility.GetInstance().IsForeground("org.tizen.mycontent-photo-player-tv") == false)
            {
                MCPhotoController.TerminatePhotoPlayerApp();
            }
            if (MCUtility.GetInstance().IsForeground("org.tizen.mycontent-video-player-tv") == false)
            {
                MCVideoController.TerminateVideoPlayerApp();
            }
            Window.Instance.Hide();
            Tizen.TV.Service.Flux.SAF.EventMediator.Trigger("HideMain", null);
        }
    }
}
