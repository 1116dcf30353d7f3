using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Linq;
using Tizen.TV.System.Manager;
using Tizen.TV.System.Config;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Page;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.Service.CoBA.Core;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.TV.System;

using Tizen.TV.Service.CNMedia;
using System.Runtime.InteropServices;
using System.Text.Json;
using System.Text.Json.Serialization;

using FSEventManager = Tizen.TV.Service.CoBA.Common.FSEventManager;
using FSThread = Tizen.TV.Service.CoBA.Common.FSThread;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    public class CsfsShowController
    {
        public enum ShowStatus
        {
            Hide = 0,
            Show = 1,
            ShowOnly = 2,
            None = 3,
        }

        private static readonly int CSFS_DONE_DELAY = 5000;
        private static readonly int STANDBY_SHOW_DELAY = 1000;

        private bool isStanbyMode
        {
            get
            {
                PowerState curPowerState = Deviced.DevicePowerGetState();
                return (curPowerState == PowerState.STANDBY || curPowerState == PowerState.S3);
            }
        }

        private bool isFirstAppControl = true;
        private bool waitingStandByShow = false;
        private AmbientMode ambientMode = AmbientMode.INVALID;
        private Thread checkAmbientModeThread = null;

        private bool isBGLaunch = true;

        internal event Action<bool, bool> WindowVisible;
        internal event Action OnRenderThreadBoostUpCB;

        public CsfsShowController()
        {
            this.checkAmbientModeThread = new Thread(CheckAmbientMode);
            this.checkAmbientModeThread.Start();
        }

        ~CsfsShowController() { }

        private void CheckAmbientMode()
        {
            this.ambientMode = Deviced.GetAmbientMode();
        }

        public void OnPowerChange(FSPowerManager.State curState, FSPowerManager.State prevState)
        {
            switch (curState)
            {
                case FSPowerManager.State.POWER_ON:
                    FSLogger.ErrorC("CurState: %s1", FSLogger.GetEnumName(curState));
                    break;
                case FSPowerManager.State.POWER_OFF:
                    int intValue;
                    FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.POW_SYSTEM_AUTOSTART_SHOW, out intValue);
                    if (intValue == 1)
                    {
                        CurrentState.IsInstantOn = true;
                    }
                    PowerWakeupReason reason = Deviced.DevicePowerGetWakeupReason();
                    FSLogger.ErrorC("CurState: %s1 / WakeupReason: %s2", FSLogger.GetEnumName(curState), FSLogger.GetEnumName(reason));
                    if (reason == PowerWakeupReason.WAKEUP_REASON_KEY_BTAMBIENT)
                    {
                        SetWindowVisible(false, false);
                    }
                    break;

                default:
                    break;
            }
        }

        private void ShowAfterInterval(object param)
        {
            FSLogger.ErrorC("ShowAfterInterval");
            FSEventManager.Object obj = (FSEventManager.Object)param;
            int delay = (int)(obj.userdata);
            Thread.Sleep(delay);
            FSEventManager.Send(ForceToShow, obj);
            waitingStandByShow = false;
        }

        private void ForceToShow(FSEventManager.Object obj)
        {
            bool visible = (bool)((object[])obj.param)[0];
            bool keepVisible = (bool)((object[])obj.param)[1];
            if (isStanbyMode != true)
            {
                keepVisible = false;
            }
            FSLogger.ErrorC("ForceToShow %s1, %s2", visible == true ? "TRUE" : "FALSE", keepVisible == true ? "TRUE" : "FALSE");
            SetWindowVisible(visible, keepVisible);
        }

        public void ShowFinished(bool waitDPIReady = false)
        {
            Singleton<Disclaimer>.GetInstance().CheckDisclaimerRevised();
            if (!waitDPIReady)
            {
                TriggerFirstScreenDone();
            }
        }

        public void CreateFirstscreenFile(string filename)
        {
            try
            {
                if (File.Exists(filename))
                {
                    FSLogger.ErrorC("File.Exists[%s1]", filename);
                    return;
                }

                try
                {
                    FSLogger.ErrorC("set share_firstscreen_done");
                    Vconf.SetInt("memory/eden/share_firstscreen_done", 1);
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC(e.Message);
                }

                CreateFile(filename);
            }
            catch (Exception e)
           {
                FSLogger.Error(e);
            }
        }

        public void TriggerFirstScreenDone()
        {
            if (File.Exists("/tmp/firstscreen_done"))
            {
                FSLogger.ErrorC("File.Exists[/tmp/firstscreen_done]");
                return;
            }
            FSParallelThread.Task((o) => {
                Tracer.TraceValue(0, "CSFS/firstscreen done");
                CreateFirstscreenFile("/tmp/firstscreen_done");
                return null;
            });
        }

        private void CreateFile(string filename)
        {
            try
            {
                if (File.Exists(filename))
                {
                    FSLogger.ErrorC("File.Exists[%s1]", filename);
                    return;
                }

                FSLogger.CheckTimeC(filename);
                Stream fileStream = File.Open(filename, FileMode.Create);

                using (BinaryWriter writer = new BinaryWriter(fileStream))
                {
                }

                FSLogger.InfoC("%s1 is generated", filename);
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
        }

        public void TriggerFirstScreenReadyDone()
        {
            if (File.Exists("/tmp/firstscreen_ready_done"))
            {
                FSLogger.ErrorC("File.Exists[/tmp/firstscreen_ready_done]");
                return;
            }
            Thread thread = new Thread((unused) =>
            {
                FSThread.SetName("TriggerFSReadyDone");
                Tracer.TraceValue(0, "CSFS/firstscreen ready done");
                CreateFile("/tmp/firstscreen_ready_done");
            });
            thread.Start();
        }

        public bool OnAppControlReceived(AppControlEventArgs e)
        {
            ShowStatus status = CheckShowStatus(e);
            bool ret = false;
            switch(status)
            {
                case ShowStatus.Show:
                    if (isStanbyMode)
                    {
                        string poweroffmode = Vconf.GetString("db/portland/poweroffmode");
                        if (!poweroffmode.Equals("current"))
                        {
                            int rotationState;
                            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.HW_PANEL_ROTATION, out rotationState); //0:portrait, 1:landscape, 2:reverse-portrait, 3:revserse-landscape
                            FSLogger.InfoC("powerOffMode=%s1, rotationState(0or2:portrait,1or3:landscape)=%d1", rotationState, poweroffmode);
                            if ((poweroffmode.Equals("portrait") && rotationState != 0 && rotationState != 2) ||
                            (poweroffmode.Equals("landscape") && rotationState != 1 && rotationState != 3))
                            {
                                FSLogger.ErrorC("Don't show CSFS by StandbyMode");
                                return ret;
                            }
                        }
                        FSLogger.ErrorC("Show CSFS by StandbyMode");
                        if (e.CallerAppId == "com.quavilor.tv.aov-service")
                        {
                            FSLogger.ErrorC("aov launch");
                            SetWindowVisible(true, true);
                        }
                        else
                        {
                            if (waitingStandByShow == false)
                            {
                                waitingStandByShow = true;
                                FSParallelThread.Task((o) => {
                                    ShowAfterInterval(new FSEventManager.Object(STANDBY_SHOW_DELAY, new object[] { true, true }));
                                    return null;
                                });
                            }
                        }
                    }

                    ret = true;
                    break;
                case ShowStatus.ShowOnly:
                    Window.Instance.Show();
                    break;
                case ShowStatus.Hide:
                    SetWindowVisible(false, false);
                    break;
            }

            isFirstAppControl = false;

            FSLogger.ErrorC("CSFS Show Status %s1, ret %s2", FSLogger.GetEnumName(status), ret == true ? "TRUE" : "FALSE");
            return ret;
        }

        private void CallRenderThreadBoostUp()
        {
        }

        private void SetWindowVisible(bool visible, bool keepVisible = false)
        {
            WindowVisible(visible, keepVisible);
            FSLogger.ErrorC("SetWindowVisible %s1, %s2", visible == true ? "TRUE" : "FALSE", keepVisible == true ? "TRUE" : "FALSE");
        }

        public ShowStatus CheckShowStatus(AppControlEventArgs appControl = null)
        {
            using (new CheckTime("CheckShowStatus"))
            {
                string entryPoint = null;
                if (appControl != null)
                {
                    if (appControl.control?.ContainsKey("entry_point") == true)
                    {
                        entryPoint = appControl.control["entry_point"];
                        if(entryPoint == "multiview_key" && GUIDef.IsMultiViewSupport == false)
                        {
                            return ShowStatus.Hide;
                        }
                    }
                    if (appControl.control?.ContainsKey(GUIDef.BG_LAUNCH) == true &&
                        appControl.control[GUIDef.BG_LAUNCH] == GUIDef.ENABLE)
                    {
                        isBGLaunch = true;
                    }

                    if (GUIDef.IsMultiViewSupport == true)
                    {
                        isBGLaunch = true;//MV2 need goto bg
                    }
                    else if (appControl.control?.ContainsKey(GUIDef.NO_RAISE_WINDOW) == true &&
                        appControl.control[GUIDef.NO_RAISE_WINDOW] == GUIDef.ENABLE)
                    {
                        FSLogger.InfoC("[Keep State] __NO_RAISE_WINDOW : %s1", appControl.control[GUIDef.NO_RAISE_WINDOW]);
                        if (isStanbyMode == true)
                        {
                            // warm show
                            if (isBGLaunch)
                            {
                                // already in background -> launch
                                FSLogger.InfoC("When setting autostart, CSFS should be shown in BG");
                                isBGLaunch = false;
                                AppLauncher.LaunchApp(Globals.PACKAGE_ID, null, false);
                                return ShowStatus.ShowOnly;
                            }
                            else
                            {
                                return ShowStatus.Show;
                            }
                        }
                        else
                        {
                            if (appControl.control?.ContainsKey("pause") == true)
                            {
                                FSLogger.ErrorC("[Hide] by %s1", appControl.control["pause"]);
                                if (!String.IsNullOrWhiteSpace(appControl.control["pause"]))
                                {
                                    return ShowStatus.Hide;
                                }
                            }

                            // if source changed, But Current Status is LiveTV
                            if (appControl.control?.ContainsKey("livetv_enable") == true)
                            {
                                FSLogger.ErrorC("[Keep State] by livetv_enable:%s1", appControl.control["livetv_enable"]);
                                return ShowStatus.None;
                            }

                            if ((appControl.control?.ContainsKey("entry_point") == true) &&
                                ((appControl.control["entry_point"] == "smarthub_key") || (appControl.control["entry_point"] == "apps_key")))
                            {
                                // launch by App icon
                                FSLogger.DebugC("isBGLaunch: %s1", isBGLaunch ? "T" : "F");
                                if (isBGLaunch)
                                {
                                    // Exit BG State
                                    isBGLaunch = false;
                                    using (new CheckTime("Launch for Exit BG State"))
                                    {
                                        var bundles = new Dictionary<string, string>
                                        {
                                            { "entry_point", appControl.control["entry_point"] },
                                        };
                                        CallRenderThreadBoostUp();
                                        AppLauncher.LaunchApp(Globals.PACKAGE_ID, bundles, false);
                                    }
                                    return ShowStatus.ShowOnly;
                                }
                                else
                                {
                                    return ShowStatus.Show;
                                }
                            }
                            else if ((appControl.control?.ContainsKey("entry_point") == true) &&
                                ((appControl.control["entry_point"] == GUIDef.MULTIVIEW_KEY) ||
                                 (appControl.control["entry_point"] == GUIDef.ANDROIDMENU_KEY) ||
                                 (appControl.control["entry_point"] == GUIDef.QUICKSETTING_KEY) ||
                                 (appControl.control["entry_point"] == "source_key") ||
                                 (appControl.control["entry_point"] == "no_sign_popup") ||
                                 (appControl.control["entry_point"] == "settings") ||
                                 (appControl.control["entry_point"] == "quick_source") ||
                                 (appControl.control["entry_point"] == "quick_setting")
                                ))
                            {
                                // launch by key /voice
                                if (isBGLaunch)
                                {
                                    // Exit BG State
                                    isBGLaunch = false;
                                    using (new CheckTime("Launch for Exit BG State"))
                                    {
                                        var bundles = new Dictionary<string, string>
                                        {
                                            { "entry_point", entryPoint },
                                        };
                                        AppLauncher.LaunchApp(Globals.PACKAGE_ID, bundles, false);
                                    }
                                    FSLogger.InfoC("ShowStatus is ShowOnly(Iconify)");
                                    var viewController = Singleton.Resolve<ViewController>();
                                    viewController?.HideRootLayout();

                                    Tizen.NUI.Window.Instance.KeepRendering(0);
                                    Tizen.NUI.Window.Instance.RenderOnce();
                                    Tizen.NUI.Window.Instance.Minimize(true);
                                    return ShowStatus.ShowOnly;
                                }
                                else
                                {
                                    return ShowStatus.Show;
                                }
                            }
                            else
                            {
                                return ShowStatus.ShowOnly;
                            }
                        }
                    }
                    else if (appControl.control?.ContainsKey("reset_cache") == true)
                    {
                        FSLogger.DebugC("reset_cache do not show first screen value: %s1", appControl.control["reset_cache"]);
                        return ShowStatus.Hide;
                    }

                    //_RPC port connect,icon_update,disable/enable_comp and no_show are project define string key, other key come form system
                    if (appControl.control?.ContainsKey("entry_point") == true)
                    {
                        entryPoint = appControl.control["entry_point"];
                        FSLogger.DebugC("entry_point : %s1", entryPoint);
                    }

                    if (appControl.control?.ContainsKey("__K_RPC_PORT") == true)
                    {
                        FSLogger.DebugC("[Keep State] Connecting requested by : %s1", appControl.control["__K_RPC_PORT"]);
                        return ShowStatus.None;
                    }
                    if (appControl.control?.ContainsKey("icon_updated") == true &&
                        appControl.control["icon_updated"] == "1")
                    {
                        FSLogger.ErrorC("[Keep State] Receive icon_updated from WAS.");
                        return ShowStatus.None;
                    }
                    if (appControl.control?.ContainsKey("disable_comp") == true ||
                        appControl.control?.ContainsKey("enable_comp") == true)
                    {
                        FSLogger.ErrorC("[Keep State] Receive disable/enable_comp");
                        return ShowStatus.None;
                    }
                    if (appControl.control?.ContainsKey("no_show") == true)
                    {
                        if (appControl.control["no_show"] == "true")
                        {
                            FSLogger.ErrorC("[Keep State] no_show : true");
                            return ShowStatus.None;
                        }
                    }
                    // DO NOT RAISE for specific apps
                    // 1. In Full view Show Lower Case
                    if (appControl.control?.ContainsKey("__K_EX_LOWER_SHOW_BELOW") == true)
                    {
                        FSLogger.ErrorC("[ShowOnly] Lower show below %s1", appControl.control["__K_EX_LOWER_SHOW_BELOW"]);
                        return ShowStatus.ShowOnly;
                    }

                    if (appControl.control?.ContainsKey("pause") == true)
                    {
                        FSLogger.ErrorC("[Hide] by %s1", appControl.control["pause"]);
                        if (!String.IsNullOrWhiteSpace(appControl.control["pause"]))
                        {
                            return ShowStatus.Hide;
                        }
                    }
                    if (appControl.control?.ContainsKey("resume") == true)
                    {
                        FSLogger.ErrorC("[Show] by %s1", appControl.control["resume"]);
                        int autoStart;
                        FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.POW_SYSTEM_AUTOSTART_SHOW, out autoStart);
                        FSLogger.ErrorC("auto_start = %d1", (int)autoStart);
                        if ((autoStart == 0) || String.IsNullOrWhiteSpace(appControl.control["resume"]))
                        {
                            return ShowStatus.None;
                        }
                    }
                }

                bool fseExcuted = !File.Exists("/tmp/firstscreen_done");
                FSLogger.DebugC("entryPoint :  %s1, isFirstExcution : %s2, isFirstAppControl : %s3", entryPoint, fseExcuted == true ? "TRUE" : "FALSE", isFirstAppControl == true ? "TRUE" : "FALSE");

                bool isLaunchByBootManager = (entryPoint != null && entryPoint == "booting");
                bool isColdboot = (fseExcuted && isFirstAppControl) || (entryPoint != null && entryPoint == "cold_booting");
                bool isInstantOn = isLaunchByBootManager;

                if (isColdboot)
                {
                    try
                    {
                        var recentAppList = Tizen.Applications.ApplicationManager.GetRecentApplications();
                        if (recentAppList != null)
                        {
                            foreach (var rappinfo in recentAppList)
                            {
                                if (rappinfo.ApplicationId.Contains("org.tizen.webappservice-commui"))
                                {
                                    ApplicationRunningContext rctx = null;
                                    try
                                    {
                                        using (rctx = new ApplicationRunningContext(rappinfo.ApplicationId))
                                        {
                                            if (rctx.State == ApplicationRunningContext.AppState.Background)
                                            {
                                                return ShowStatus.Hide;
                                            }
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        FSLogger.Error(e);
                                    }

                                    if (rctx == null)
                                    {
                                        FSLogger.DebugC("\"==> %s1 / ctx is null ", rappinfo.ApplicationId);
                                    }
                                    else
                                    {
                                        FSLogger.DebugC("\"==> %s1 / %s2", rappinfo.ApplicationId, FSLogger.GetEnumName(rctx.State));
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        FSLogger.Error(e);
                    }
                }

                FSLogger.ErrorC("isLaunchByBootManager %s1, isColdboot %s2, isInstantOn %s3", isLaunchByBootManager ? "T" : "F", isColdboot ? "T" : "F", isInstantOn ? "T" : "F");

                if (isColdboot)
                {
                    int needWizard;
                    Vconf.GetInt("db/boot/need_setup_wizard", out needWizard);

                    // don't show CSFS window on wizard by first boot
                    if (needWizard != 0) // means wizard booting
                    {
                        if (appControl?.CallerAppId != Globals.OOBE_PACKAGE_ID &&
                                    appControl?.CallerAppId != Globals.OOBE_PRE_PACKAGE_ID) // means first booting to wizard after factory reset
                        {
                            FSLogger.ErrorC("Don't show CSFS window because of needWizard");
                            TriggerFirstScreenDone();
                            return ShowStatus.Hide;
                        }
                    }
                    int fastUsbBooting = Tizen.TV.System.Config.system_info.GetInt(Tizen.TV.System.Config.SystemInfoKeye.FSE_USB_UPGRADE);

                    if (fastUsbBooting == 1)
                    {
                        FSLogger.ErrorC("Don't show CSFS window because of enabled faseUsbBooting");
                        TriggerFirstScreenDone();
                        return ShowStatus.None;
                    }

                    if (Deviced.DevicePowerGetWakeupReason() == PowerWakeupReason.WAKEUP_REASON_KEY_BTAMBIENT)
                    {
                        FSLogger.ErrorC("Don't show CSFS window because of WakeupReason(KeyBTAmbient)");
                        TriggerFirstScreenDone();
                        return ShowStatus.Hide;
                    }

                    if (Deviced.DevicePowerGetWakeupReason() == PowerWakeupReason.WAKEUP_REASON_SERDES_ERROR)
                    {
                        FSLogger.ErrorC("Don't show CSFS window because of WakeupReason(SerdesError)");
                        TriggerFirstScreenDone();
                        return ShowStatus.Hide;
                    }

#if !GRB_SUPPORT
                    if (appControl?.control?.ContainsKey(GUIDef.BG_LAUNCH) == true &&
                    appControl.control[GUIDef.BG_LAUNCH] == GUIDef.ENABLE)
                    {
                        checkAmbientModeThread?.Join();
                        checkAmbientModeThread = null;
                        FSLogger.ErrorC("ambientMode : %s1", FSLogger.GetEnumName(ambientMode));
                        if (ambientMode == Tizen.TV.System.Manager.AmbientMode.ACTIVE && !FSSystemProperty.IsProjector)
                        {
                            TriggerFirstScreenDone();
                            return ShowStatus.Hide;
                        }
                    }
#endif
                    string mainAppId = Vconf.GetString("db/appfw/home_appid");
                    FSLogger.DebugC("mainAppId = %s1", mainAppId);
                    if (!string.IsNullOrEmpty(mainAppId) && mainAppId != Globals.PACKAGE_ID)
                    {
                        TriggerFirstScreenDone();
                        return ShowStatus.Hide;
                    }
                }

                // AutoStart - 1:show standby, 0:hide standby
                if (isColdboot || isInstantOn)
                {
                    int autoStart;
                    Vconf.GetInt("db/menu/smart_hub/ontvsetting/auto_start", out autoStart);
                    FSLogger.ErrorC("auto_start = %d1", (int)autoStart);
                    if ((isColdboot || isInstantOn) && autoStart == 0)
                    {
                        FSLogger.ErrorC("Don't show CSFS window because of disabled autoStart");
                        TriggerFirstScreenDone();
                        return ShowStatus.None;
                    }
                }

                return ShowStatus.Show;
            }
        }
    }
}
