/*
 * Drives the wizard application's lifecycle. The constructor sets up logging, the database and
 * worker threads, boosts the CPU, loads WizardContext and waits on the window manager ready flag.
 * OnCreate hooks the exit key and, in OOBE status, builds a synthetic app control whose type comes
 * from Vconf and requests a native launch. The first OnAppControlReceived that carries extra data
 * copies its parameters into WizardContext, parses the page data, and brings up the loading, view,
 * command and app managers in order. Until that setup ends, resume, pause, terminate and app
 * controls are not passed to WizardAppManager; OnTerminate re-arms the setup.
 */
using Tizen.Applications;
using Tizen.NUI;
using System.Collections.Generic;
using System;
using Tizen.TV.Service.Wizard.Core;
using Tizen.TV.Service.Wizard.Core.Utils;
using Tizen.TV.FLUX.Component;
using Tizen.TV.System;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.TV.Service.Wizard
{
    public sealed class WizardManager
    {
        private const string LOG_TAG = "Wizard";
        private const string LOG_FILEPATH = "/run/user/5001/Wizard.log";
        private const int VCONF_POWER_SUSPEND_VALUE_COLD_POWER_OFF = 0;
        private const int VCONF_POWER_SUSPEND_VALUE_DEFAULT = -1;
        /// <summary>
        /// Stays true until the first app control with extra data has finished setup. Every
        /// hand-off to WizardAppManager checks it.
        /// </summary>
        private bool firstAppControl = true;

        public WizardManager(string packageId)
        {
            FSEventManager.Initialize();
            FSLogger.Initialize(packageId, LOG_TAG, LOG_FILEPATH);
            FSDebug.Initialize();
            DB.Initialize(packageId);
            FSParallelThread.Initialize(8);

            FSLogger.Error("start boosting");

            // Boosts the CPU for this process, looked up by its PID, at the medium level.
            Tizen.System.Resource.ResourceSetCpuBoosting(
                WizardAppUtil.GetPID(),
                Tizen.System.CpuBoostingLevel.Medium,
                Tizen.System.CpuBoostingFlag.None,
                -1
            );

            // load context info
            Singleton<WizardContext>.GetInstance();
            // The constructor does not return until WaitFlag returns for the window manager ready
            // flag file.
            WaitForWmReady();
        }

        private void WaitForWmReady()
        {
            WizardFileUtil.WaitFlag("/run/.wm_ready", 20000);
        }

        private void WaitForBootLogo()
        {
            WizardFileUtil.WaitFlag("/tmp/fastlogo_done", 5000);
        }

        private void WaitForVconf()
        {
            WizardFileUtil.WaitFlag("/tmp/vconf_ready", 10000);
        }

        private void WaitAVOCLogoHide()
        {
            WizardFileUtil.WaitFlag("/tmp/avoc_logo_hide_complete", 10000);
        }

        public void OnCreate()
        {
            FSLogger.Info("OnCreate Start");

            ComponentEntry.Initialize();
            Initialize();

            // Vconf keys are read below, so the code waits on the vconf ready flag first.
            WaitForVconf();

            // oobe mode
            if (WizardAppUtil.IsOOBEStatus())
            {
                // check localset
                if (WizardFeatureUtil.IsLocalSetNone())
                {
                    // With no local set, both need-wizard vconf flags are reset and the service
                    // manager is asked to terminate the wizard. The method then returns without
                    // launching.
                    FSLogger.Error("LocalSet is NONE, need to exit wizard!");
                    WizardAppUtil.InitializeVconfForNeedSetupWizard();
                    WizardAppUtil.InitializeVconfForNeedStartWizard();
                    // To remove wizard again.
                    Singleton<ServiceManager>.GetInstance().InvokeService("terminate_wizard", null, null);
                    return;
                }

                // A synthetic app control event is built from a fresh AppControl so the native
                // launch can be requested here. It starts with type PNP_SETUP.
                AppControl appControl = new AppControl();
                SafeAppControlHandle safeHandle = appControl.SafeAppControlHandle;
                ReceivedAppControl receiveAppControl = new ReceivedAppControl(safeHandle);
                AppControlReceivedEventArgs receivedEventArgs = new AppControlReceivedEventArgs(receiveAppControl);
                receivedEventArgs.ReceivedAppControl?.ExtraData?.Add("type", "PNP_SETUP");

                // Sets power suspend to the cold power-off value. OnTerminate restores the default
                // only for the PNP_SETUP and SMARTHUB_SETUP types.
                WizardConfigUtil.SetPowerSuspend(VCONF_POWER_SUSPEND_VALUE_COLD_POWER_OFF);

                string typeValue = Vconf.GetString("db/wizard/need_start_wizard");
                FSLogger.Error("vconf type: " + typeValue);

                int otm = 0;
                Vconf.GetInt("db/boot/firstboot_after_otm", out otm);
                FSLogger.Error($"vconf otm: {otm}");
                // The first-boot-after-OTM flag overrides the vconf type. With otm 1 the type is
                // always OSU_TERMS_SETUP. With otm 0 and a vconf value of SMARTHUB_SETUP, the type
                // is SMARTHUB_SETUP. Any other vconf value keeps PNP_SETUP.
                if(otm == 1)
                {
                    typeValue = "OSU_TERMS_SETUP";
                }

                if (typeValue == "SMARTHUB_SETUP" || typeValue == "OSU_TERMS_SETUP")
                {
                    // The old key is removed before the new one is added, so type holds only the
                    // chosen value.
                    receivedEventArgs.ReceivedAppControl?.ExtraData?.Remove("type");
                    receivedEventArgs.ReceivedAppControl?.ExtraData?.Add("type", typeValue);
                }

                // NativeSupported is set before RequestLaunch, so it is already true when the
                // launch request is made.
                Singleton<WizardContext>.GetInstance().NativeSupported = true;
                Singleton<WizardInteractionManager>.GetInstance().RequestLaunch(receivedEventArgs);
            }

            FSLogger.Info("OnCreate End");
        }

        public void OnPreCreate()
        {

        }

        public void OnResume()
        {
            // Ignored until the first app control has finished setup.
            if (!firstAppControl)
            {
                Singleton<WizardAppManager>.GetInstance().Resume();
            }
        }

        public void OnPause()
        {
            if (!firstAppControl)
            {
                Singleton<WizardAppManager>.GetInstance().Pause();
            }
        }

        public void OnAppControlReceived(AppControlReceivedEventArgs e)
        {
            // Setup runs only for the first app control that carries extra data. An event with no
            // extra data leaves the flag set, so it is neither set up nor forwarded.
            if (e.ReceivedAppControl != null && e.ReceivedAppControl.ExtraData != null && firstAppControl)
            {
                // type
                string typeStr;
                if (e.ReceivedAppControl.ExtraData.TryGet("type", out typeStr))
                {
                    FSLogger.Info("type: " + typeStr);
                    string vconfType = Vconf.GetString("db/wizard/need_start_wizard");
                    FSLogger.Error("vconf type: " + vconfType);

                    int otm = 0;
                    Vconf.GetInt("db/boot/firstboot_after_otm", out otm);
                    FSLogger.Error($"vconf otm: {otm}");
                    // Precedence of the type. If otm is 1, both values become OSU_TERMS_SETUP.
                    // Otherwise a vconf value of SMARTHUB_SETUP overrides the received type. Any
                    // other vconf value keeps the received type. Example: received PNP_SETUP,
                    // vconf SMARTHUB_SETUP and otm 0 give SMARTHUB_SETUP.
                    if(otm == 1)
                    {
                        typeStr = "OSU_TERMS_SETUP";
                        vconfType = "OSU_TERMS_SETUP";
                    }

                    if(vconfType == "SMARTHUB_SETUP")
                    {
                        typeStr = "SMARTHUB_SETUP";
                    }

                    // The event's own extra data is rewritten as well, so the RequestLaunch and
                    // AppControlReceived calls made later with this event see the overridden type.
                    if (vconfType == "SMARTHUB_SETUP" || vconfType == "OSU_TERMS_SETUP")
                    {
                        e.ReceivedAppControl?.ExtraData?.Remove("type");
                        e.ReceivedAppControl?.ExtraData?.Add("type", vconfType);
                    }

                    Singleton<WizardContext>.GetInstance().WizardTypeStr = typeStr;
                }
                else
                {
                    FSLogger.Error("There is no type");
                    // When there is no type key, PNP_SETUP is assumed.
                    Singleton<WizardContext>.GetInstance().WizardTypeStr = "PNP_SETUP";
                }

                // uri
                string uriStr;
                // The uri, start_page, win_level and launcher keys are all optional. A missing key
                // leaves the matching WizardContext value as it was.
                if (e.ReceivedAppControl.ExtraData.TryGet("uri", out uriStr))
                {
                    FSLogger.Info("uri: " + uriStr);
                    Singleton<WizardContext>.GetInstance().JsonUri = uriStr;
                }

                // page
                string pageStr;
                if (e.ReceivedAppControl.ExtraData.TryGet("start_page", out pageStr))
                {
                    FSLogger.Info("page: " + pageStr);
                    Singleton<WizardContext>.GetInstance().StartPageParam = pageStr;
                }

                // win_level
                string wlevelStr;
                if (e.ReceivedAppControl.ExtraData.TryGet("win_level", out wlevelStr))
                {
                    FSLogger.Info("level: " + wlevelStr);
                    Singleton<WizardContext>.GetInstance().WinPriority = wlevelStr;
                }

                // launcher
                string launcherStr;
                if (e.ReceivedAppControl.ExtraData.TryGet("launcher", out launcherStr))
                {
                    FSLogger.Info("launcher: " + launcherStr);
                    Singleton<WizardContext>.GetInstance().Launcher = launcherStr;
                }

                //actual launcher == caller
                Singleton<WizardContext>.GetInstance().ActualLauncher = e.ReceivedAppControl.CallerApplicationId;
                // A missing caller id is stored as an empty string instead of null.
                if(string.IsNullOrEmpty(Singleton<WizardContext>.GetInstance().ActualLauncher))
                {
                    FSLogger.Error("Empty Launcher");
                    Singleton<WizardContext>.GetInstance().ActualLauncher = "";
                }
                else
                {
                    FSLogger.Info("Actual launcher: " + Singleton<WizardContext>.GetInstance().ActualLauncher);
                }

                // The parser is initialised before its library data list is read.
                Singleton<WizardDataParser>.GetInstance().Initialize();
                List<LibData> wdata = Singleton<WizardDataParser>.GetInstance().GetLibDataList();

                // Outside OOBE status, the first library entry with style native triggers a native
                // launch with this event. In OOBE status, OnCreate has already requested the
                // launch.
                if (!WizardAppUtil.IsOOBEStatus())
                {
                    foreach (LibData activity in wdata)
                    {
                        FSLogger.Info("activity.name:" + activity.name
                            + ", activity.style:" + activity.style);
                        if (activity.style == "native")
                        {
                            FSLogger.Info($"It has native page. Launch native wizard. Type: {Singleton<WizardContext>.GetInstance().WizardType}");
                            Singleton<WizardInteractionManager>.GetInstance().RequestLaunch(e);
                            Singleton<WizardContext>.GetInstance().NativeSupported = true;
                            break;
                        }
                    }
                }

                Singleton<WizardActivityManager>.GetInstance().Init();

                //Display Launching AVOC Logo
                WaitForBootLogo();
                WaitAVOCLogoHide();
                Singleton<WizardLoadingManager>.GetInstance().LaunchLoading();

                Singleton<WizardViewManager>.GetInstance().Initialize();
                // The command manager receives the app manager instance. The app manager itself is
                // initialised only after the message connection stub has been created.
                Singleton<WizardCommandManager>.GetInstance().Initialize(Singleton<WizardAppManager>.GetInstance());

                WizardMessageConnectionStub.GetInstance();

                Singleton<WizardAppManager>.GetInstance().Initialize();
                // Clearing the flag here means this same event is also forwarded to
                // AppControlReceived just below.
                firstAppControl = false;
            }

            // Every later app control goes straight to the app manager, with no setup.
            if (!firstAppControl)
            {
                Singleton<WizardAppManager>.GetInstance().AppControlReceived(e);
            }
        }

        public void OnTerminate()
        {
            if (!firstAppControl)
            {
                // Only these two types put power suspend back to the default value. For any other
                // type the value is left as it is.
                if(Singleton<WizardContext>.GetInstance().WizardTypeStr == "PNP_SETUP" || Singleton<WizardContext>.GetInstance().WizardTypeStr == "SMARTHUB_SETUP"){
                    WizardConfigUtil.SetPowerSuspend(VCONF_POWER_SUSPEND_VALUE_DEFAULT);
                }
                Singleton<WizardAppManager>.GetInstance().Terminate();
            }
            // Resetting the flag means the next app control runs the full setup again.
            firstAppControl = true;
        }

        public void Initialize()
        {
            FSLogger.Info("Initialize");
            // Each call to Initialize adds another subscription of OnKey to window key events.
            Tizen.NUI.Window.Instance.KeyEvent += OnKey;
        }

        private void OnKey(object source, Window.KeyEventArgs e)
        {
            FSLogger.Info("OnKey : " + e.Key.KeyPressedName);
            if (e.Key.State == Key.StateType.Down)
            {
                // Pressing the exit key closes the app only when the wizard type is known. When
                // the type is UNKNOWN, the key is only logged.
                if(e.Key.KeyPressedName == "XF86Exit" && Singleton<WizardContext>.GetInstance().WizardType != WizardType.UNKNOWN){
                    Singleton<WizardAppManager>.GetInstance().ExitApp();
                }
            }
        }
    }
}
