/*
 * Hosts the panel-key app: each incoming app-control request either switches navigation to one
 * page or makes the app exit. The logger, the system-info manager and navigation are static and
 * shared by every lifecycle method. The manager answers device questions such as flip, kid mode,
 * five-way, remote-less, panel lock and OSD. Navigation owns the pages and is created in OnCreate
 * and destroyed in OnTerminate. A power change from Normal into Suspend_to_Ram or Suspend_to_Disk
 * asks the manager to quit the app.
 */
using System;
using Tizen.Uix.Tts;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.FLUX;
using Tizen.TV.System.Manager;
using Tizen.NUI;
using Tizen.Applications;
using PanelKeyApp.TizenTV.Views;
using PanelKeyApp.TizenTV.Infrastructures;
using PanelKeyApp.Core.Infrastructures;

namespace PanelKeyApp.TizenTV
{
    class Program : FluxApplication
    {
        /// <summary>
        /// Static initializers run in textual order, so this logger must stay above the two fields
        /// that take it; moving it below them would hand them null.
        /// </summary>
        private static readonly TizenTVLogger _logger = new TizenTVLogger("PANEL_KEY_APP");

        private static readonly TizenTVSystemInfoManager _sysMgr = new TizenTVSystemInfoManager(_logger);

        /// <summary>
        /// Depends on both fields above, so it must stay declared after them.
        /// </summary>
        private static readonly TizenTVNavigation _navigation = new TizenTVNavigation(_logger, _sysMgr);

        public Program() : base(WindowMode.Opaque)
        {
            // An exception that escapes to the domain is logged and ends the process with exit
            // code 1.
            AppDomain.CurrentDomain.UnhandledException += CurrentDomainUnhandledException;
        }

        protected override void OnCreate()
        {
            _logger.TraceBegin();
            // Paired with the unsubscribe in OnTerminate; from here on a suspend transition can
            // quit the app even while no page is shown.
            Deviced.StateChanged += OnPowerStateChanged;
            base.OnCreate();
            _navigation.Create();
            _logger.TraceEnd();
        }

        protected override void OnAppControlReceived(AppControlReceivedEventArgs e)
        {
            _logger.TraceBegin();
            base.OnAppControlReceived(e);
            var appControl = e.ReceivedAppControl;
            // Stays false in the standby, flip and kid-mode branches, so each of those ends in
            // Exit() below; only the five-way and one-way handlers can keep the app running.
            bool result = false;

            // The first matching check wins: a standby TV or a flip device is refused before kid
            // mode or five-way are even asked.
            if (IsTVStandBy())
            {
                _logger.Info("TV standby, exit!");
            }
            else if (_sysMgr.IsFlip())
            {
                _logger.Info("IWB not support panel key!");
            }
            else if (_sysMgr.IsAOTKidMode())
            {
                var extraData = appControl.ExtraData;
                if (extraData != null && extraData.TryGet("cmd", out string cmd))
                {
                    // In kid mode only these six panel keys launch the notice; any other cmd,
                    // including start or default, does nothing, and the app exits either way.
                    if (cmd == "XF86PanelEnter" ||
                        cmd == "XF86PanelExit" ||
                        cmd == "XF86PanelUp" ||
                        cmd == "XF86PanelDown" ||
                        cmd == "XF86PanelMinus" ||
                        cmd == "XF86PanelPlus")
                    {
                        _logger.Info("kid mode, popup toast!");
                        _sysMgr.LaunchKidModeNA();
                    }
                }
            }
            else if (_sysMgr.IsFiveWay())
            {
                result = FiveWayAppControlRequest(appControl);
            }
            else
            {
                result = OneWayAppControlRequest(appControl);
            }

            // Example: a one-way device receiving cmd "foo" falls to the switch default, result
            // stays false, and the app exits here.
            if (!result)
            {
                Exit();
            }

            _logger.TraceEnd();
        }

        protected override void OnResume()
        {
            _logger.TraceBegin();
            base.OnResume();
            _navigation.OnWindowShow();
            _logger.TraceEnd();
        }

        protected override void OnPause()
        {
            _logger.TraceBegin();
            base.OnPause();
            _navigation.OnWindowHide();
            _logger.TraceEnd();
        }

        protected override void OnTerminate()
        {
            _logger.TraceBegin();
            // Teardown reverses OnCreate: navigation is destroyed first, then the base runs, then
            // the power subscription is removed.
            _navigation.Destroy();
            base.OnTerminate();
            Deviced.StateChanged -= OnPowerStateChanged;
            _logger.TraceEnd();
        }

        static void Main(string[] args)
        {
            _logger.TraceBegin();
            IsUsingXaml = true;
            IsAllScalable = true;
            Program app = new Program();
            app.Run(args);
            // Run blocks until the main loop ends, so the app is disposed only after that.
            app.Dispose();
            _logger.TraceEnd();
        }

        private void CurrentDomainUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            _logger.Error(e.ExceptionObject.ToString());
            Environment.Exit(1);
        }

        private bool IsPowerOffFromNormal(PowerStateChangedEventArgs e)
        {
            // True only for Normal to Suspend_to_Ram or Suspend_to_Disk; a move into
            // Suspend_Hybrid, or one starting from any other state, returns false.
            return e.PrevState == PowerState.Normal && (e.CurState == PowerState.Suspend_to_Ram || e.CurState == PowerState.Suspend_to_Disk);
        }

        private bool IsTVStandBy()
        {
            PowerState state = Deviced.DevicePowerGetState();
            _logger.Error($"power state {state}");

            // These three suspend states count as standby; every other state counts as powered.
            if (state == PowerState.Suspend_to_Ram || state == PowerState.Suspend_to_Disk || state == PowerState.Suspend_Hybrid)
            {
                _logger.Info("standby!");
                return true;
            }
            else
            {
                _logger.Info("normal power!");
                return false;
            }
        }

        private void OnPowerStateChanged(object s, PowerStateChangedEventArgs e)
        {
            _logger.Info($"Power state change: {e.PrevState} -> {e.CurState}");
            if (IsPowerOffFromNormal(e))
            {
                _logger.Info("power off, exit app");
                // Quitting goes through the system-info manager here, not through Exit().
                _sysMgr.QuitApp();
            }
        }

        /// <summary>
        /// Returns true only for start, default, XF86PanelEnter or XF86PanelExit; a null request,
        /// missing extra data, missing cmd or any other value gives false, so the caller exits.
        /// </summary>
        private bool OneWayAppControlRequest(ReceivedAppControl appControl)
        {
            bool result = false;
            if (appControl != null)
            {
                var extraData = appControl.ExtraData;
                if (extraData != null && extraData.TryGet("cmd", out string cmd))
                {
                    switch (cmd)
                    {
                        case "start":
                            if (_sysMgr.IsRemoteLess())
                            {
                                _navigation.SwitchTo("OneWayMobileRemoteGuidePage");
                                // Only the remote-less path sets this flag; the guidance path
                                // leaves it as it was.
                                _navigation.IsQRCodeExitToStartGuide = true;
                            }
                            else
                            {
                                _navigation.SwitchTo("OneWayGuidanceContentPage");
                            }
                            result = true;
                            break;
                        case "default":
                            _navigation.SwitchTo("OneWayLockContentPage");
                            result = true;
                            break;
                        case "XF86PanelEnter":
                        case "XF86PanelExit":
                            // Enter and Exit open the lock page while panel keys are locked and
                            // the menu page otherwise.
                            if (_sysMgr.IsPanelKeyLocked())
                            {
                                _navigation.SwitchTo("OneWayLockContentPage");
                            }
                            else
                            {
                                _navigation.SwitchTo("OneWayMenuContentPage");
                            }
                            result = true;
                            break;
                        default:
                            result = false;
                            break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Handles start, default and six panel keys; a null request, missing cmd or any other
        /// value returns false. For a panel key the invisible page is picked by whether an OSD is
        /// displaying.
        /// </summary>
        private bool FiveWayAppControlRequest(ReceivedAppControl appControl)
        {
            bool result = false;
            if (appControl != null)
            {
                var extraData = appControl.ExtraData;
                if (extraData != null && extraData.TryGet("cmd", out string cmd))
                {
                    switch (cmd)
                    {
                        case "start":
                            _navigation.SwitchTo("FiveWayGuidanceContentPage");
                            result = true;
                            break;
                        case "default":
                            _navigation.SwitchTo("FiveWayLockContentPage");
                            result = true;
                            break;

                        case "XF86PanelExit":
                        case "XF86PanelEnter":
                        case "XF86PanelUp":
                        case "XF86PanelDown":
                        case "XF86PanelMinus":
                        case "XF86PanelPlus":
                            if (_sysMgr.IsOsdDisplaying())
                            {
                                _navigation.SwitchTo("FiveWayUIGuidanceInvisibleContentPage");
                            }
                            else
                            {
                                _navigation.SwitchTo("FiveWayGuidanceInvisibleContentPage");
                            }
                            // Runs after SwitchTo, with the cmd string unchanged, so the key is
                            // passed on once the page has been chosen.
                            _navigation.HandleKeyOnContentPage(cmd);
                            result = true;
                            break;
                        default:
                            break;
                    }
                }
            }

            return result;
        }
    }
}
