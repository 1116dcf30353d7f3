/*
 * Runs the TV notification overlay: it sets up a transparent, non-focusable notification window,
 * starts the settings, data and voice modules, and then acts on launch requests whose extra-data
 * keys are handled one by one. Requests can open the notification center or settings, load a
 * notification by its id, delete an expired one, reset stored notifications on first boot, or
 * register services. After each request, and whenever the window is paused, the app hands off to
 * AppStatus, which hides the window and starts an exit timer. A CPU boost is requested in Main
 * before the app runs and released on the first resume.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using Tizen.Applications;
using Tizen.Applications.NotificationEventListener;
using Tizen.NUI;
using Tizen.TV.Application;
using Tizen.TV.Application.Window;
using Tizen.TV.Application.Utility;
using Tizen.TV.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.System;
using Tizen.TV.System.Boost;
using Tizen.TV.System.Information;
using Tizen.TV.System.Manager;
using NotificationAppTextResources;
using Com.Quavilor.TV.NotificationApp.Tests;
using Com.Quavilor.TV.NotificationApp.Voice;
using Com.Quavilor.TV.NotificationApp.Common;
using Window = Tizen.NUI.Window;

namespace Com.Quavilor.TV.NotificationApp
{
    /// <summary>
    /// Main class for the NotificationApp.
    /// </summary>
    class AppMain : FluxApplication
    {
        /// <summary>
        /// UI SynchronizationContext for Tasks.
        /// </summary>
        public static SynchronizationContext UISynchronizationContext { get; private set; }

        public AppMain() : base(WindowMode.Transparent)
        {
        }

        protected override void OnPreCreate()
        {
            // The handler is attached before base creation so failures during startup are logged
            // too; OnTerminate detaches it as its last step.
            AppDomain currentDomain = AppDomain.CurrentDomain;
            currentDomain.UnhandledException += CurrentDomainUnhandledException;
            base.OnPreCreate();

            Window.Instance.Type = WindowType.Notification; // need not show in a soft input state.
            Window.Instance.SetNotificationLevel(NotificationLevel.High);
            Window.Instance.AddAuxiliaryHint("wm.comp.win.effect.enable", "0");
            Window.Instance.AddAuxiliaryHint("wm.ambient.app.type", "overlay");
            Window.Instance.BackgroundColor = Color.Transparent;
            Window.Instance.SetAcceptFocus(false);

            // A 1x1 input region at the origin, together with refusing focus, keeps the overlay
            // from taking touch or pointer input over the rest of the screen.
            NotiLogger.Info("SetInputRegion: 0, 0, 1, 1");
            Rectangle rect = new Rectangle(0, 0, 1, 1);
            Window.Instance.SetInputRegion(rect);
        }

        protected override void OnCreate()
        {
            base.OnCreate();
            NotiLogger.Info("OnCreate!! ");
            // Startup work runs after base.OnCreate, so the window and the framework are ready
            // before the modules below touch them.
            Initialize();
            NotiLogger.Info("end");
        }

        static void Initialize()
        {
            NotiLogger.Info("begin");
            // SystemConfig must be initialized first, because the product type checked below comes
            // from it.
            SystemConfig.Init();

            NotificationSetting.Init();
            NotificationDataProvider.Init();
            NotificationApp.Instance.Init();

            if (SystemConfig.CurrentProductType == SystemConfig.ProductType.LFD) {
                NotiLogger.Info("LFD product has no bixby");
            } else {
                BixbyManager.Init();
            }

            // The context is captured on the thread running OnCreate, so tasks can later post UI
            // work back to it.
            UISynchronizationContext = SynchronizationContext.Current;
            AudioFeedback.Instance.StateAudioFeedbackEnable = true;
            NotiLogger.Info("end");
        }

        protected override void OnAppControlReceived(AppControlReceivedEventArgs e)
        {
            ReceivedAppControl appControl = e.ReceivedAppControl;
            if (appControl == null)
            {
                NotiLogger.Info("appcontrol null");
                return;
            }

            AppControl.ExtraDataCollection extraData = appControl.ExtraData;
            if (extraData == null)
            {
                NotiLogger.Info("extraData null");
                return;
            }

            // Each key in the extra data is handled on its own, so a single request can carry
            // several commands and they run in the order the collection returns them.
            string key = null;
            string value = null;
            foreach (string keyKey in extraData.GetKeys())
            {
                key = keyKey;
                value = extraData.Get<string>(key);
                NotiLogger.Info(key + "=" + value);

                switch (key)
                {
                    case "view":
                        OnDrawViewRequested(value, appControl);
                        break;

                    case "NOTIFICATION_PRIVATE_ID":
                        OnNotificationEventReceived(value);
                        break;

                    case "preload":
                        uint second;
                        // A preload value that is not an unsigned integer is ignored. A valid
                        // value is clamped by TryExitAfter to 3..10 seconds, so "1" waits 3
                        // seconds.
                        if (uint.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out second))
                        {
                            AppStatus.TryExitAfter(second);
                        }
                        break;

                    case "smarthub_reset":
                    case "firstboot":
                        NotiLogger.Info(key);
                        CheckNeedToResetNoti();
                        break;

                    case "service_register":
                        NotificationSetting.RegisterService(value);
                        break;

                    case "service_unregister":
                        NotificationSetting.UnregisterService(value);
                        break;

                    case "memory":
                        // Only the exact value "clear" forces a full garbage collection; any other
                        // value does nothing.
                        if (value == "clear")
                        {
                            GC.Collect();
                        }
                        break;

                    case "tomato":
                        Test.Instance.TomatoTest();
                        break;

                    case "expired_notification":
                        NotiLogger.Error("[Alarm] Expired");
                        OnExpiredNotiAlarmReceived(value);
                        break;

                    // added for fast test for developer
                    case "testtest":
                        if (value == "send")
                        {
                            Test.Instance.SendDummyNotification();
                        }
                        else if (value == "send2")
                        {
                            Test.Instance.TestVideoNotification();
                        }
                        break;
                }
            }

            // Unless the app is already in the background, every request ends by arming the
            // default 5-second exit. TryExitAfter does nothing when a banner, center or settings
            // view is showing, so the app stays alive while one is on screen.
            if (AppStatus.CurrentStatus != AppStatus.StatusValue.Background)
            {
                AppStatus.TryExitAfter(5);
            }
            base.OnAppControlReceived(e);
        }

        private static void OnNotificationEventReceived(string uniqueId)
        {
            NotiLogger.Info(uniqueId ?? "");
            int uid;
            // If the id cannot be parsed, uid stays 0 and that value goes through the checks
            // below.
            int.TryParse(uniqueId, NumberStyles.Any, CultureInfo.InvariantCulture, out uid);

            // Checks run in a fixed order. Requests are dropped while the provider is handling an
            // add event, -1 means the notification was deleted, and an id equal to the last
            // processed one is skipped so the same update is not shown twice.
            if (NotificationDataProvider.isAddEventHandleWorking)
            {
                NotiLogger.Error("ignored");
                return;
            }
            if (uid == -1)
            {
                NotiLogger.Info("notification has been deleted");
                return;
            }
            if (uid == NotificationDataProvider.initialUniqueNumber)
            {
                NotiLogger.Error("same uid update, ignored");
                return;
            }
            try
            {
                NotificationEventArgs eventArgs = NotificationListenerManager.GetNotificationEventArgs(uid);
                if (eventArgs != null)
                {
                    // The id is recorded only when the notification was actually found, so a
                    // failed lookup does not block a later retry with the same id.
                    NotificationDataProvider.initialUniqueNumber = uid;
                    NotiLogger.Info("call ProcessNotificationAddEvent");
                    NotificationDataProvider.ProcessNotificationAddEvent(eventArgs);
                    return;
                }
                NotiLogger.Error("notification " + uid + " not found.");
            }
            catch (Exception e)
            {
                NotiLogger.Error("Failed to GetNotificationEventArgs :" + e.Message);
            }
        }

        private static void OnExpiredNotiAlarmReceived(string info)
        {
            // Nothing is deleted while the notification center is open, and in that case (or for
            // null info) no exit timer is armed either.
            if (AppStatus.CurrentStatus == AppStatus.StatusValue.Center || info == null)
            {
                return;
            }

            try
            {
                try
                {
                    // The value is expected as "id,privateId", for example "12,abc" gives id 12
                    // and private id "abc". A value without a comma throws on the second index and
                    // is only logged by the inner catch.
                    string[] infoTokens = info.Split(",");
                    int id;
                    int.TryParse(infoTokens[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out id);
                    string privateId = infoTokens[1];
                    NotificationDataController.Instance.SendDeleteEventToUid(id);
                    NotificationDataController.Instance.Delete(privateId, id);
                }
                catch
                {
                    NotiLogger.Error("Failed to parse expiredInfo");
                }
            }
            finally
            {
                // Because this is in the finally block, a 3-second exit is armed whether parsing
                // succeeded or failed.
                AppStatus.TryExitAfter(3);
            }
        }

        private static void OnDrawViewRequested(string viewName, ReceivedAppControl appControl)
        {
            switch (viewName)
            {
                case "center":
                    NotificationApp.Instance.ShowNotificationCenter();
                    break;

                case "setting":
                    AppControl.ExtraDataCollection extraData = appControl.ExtraData;
                    if (extraData != null)
                    {
                        string focusTo;
                        // A missing "focus_to" entry leaves focusTo null, and it is passed on as
                        // null to the popup.
                        extraData.TryGet("focus_to", out focusTo);
                        NotificationApp.Instance.ShowSettingPopup(focusTo);
                    }
                    break;

                case "banner":
                    NotiLogger.Info("[BannerView Type Check] Start");
                    Test.Instance.SendBannerViewTestNotification(appControl);
                    break;
            }
        }

        protected override void OnPause()
        {
            base.OnPause();
            // SetOrChangeVirtualScreenId sets this flag when it hides the window to switch the
            // virtual-screen hint. The pause caused by that hide is answered by showing the window
            // again and clearing the flag, so views are not torn down.
            if(AppStatus.WantToPreventAppTerminatingOnPauseOnce == true)
            {
                NotiLogger.Info("Show Window");
                Window.Instance.Show();
                Window.Instance.Activate();
                AppStatus.WantToPreventAppTerminatingOnPauseOnce = false;
            }
            else
            {
                AppStatus.IsAppHidden = true;
                NotiLogger.Info("OnPause");

                if (AppStatus.CurrentStatus != AppStatus.StatusValue.Background && AppStatus.IsAppTerminating == false)
                {
                    // A copy of the view list is taken, so views can be paused from last to first
                    // while the manager's own collection is cleared afterwards by RemoveAll.
                    List<NotificationView> viewList = ViewManager.Instance.GetViews().ToList(); 
                    for (int i = viewList.Count - 1; i >= 0; i--)
                    {
                        NotificationView view = viewList[i];
                        view.Pause();
                    }
                    ViewManager.Instance.RemoveAll();
                    AppStatus.CurrentStatus = AppStatus.StatusValue.Background;
                    AppStatus.TryExitAfter(5);
                }
            }
        }

        protected override void OnResume()
        {
            AppStatus.IsAppHidden = false;
            NotiLogger.Info("OnResume");
            base.OnResume();
            ViewManager.Instance.CheckViewToStartTimer();
            // This releases the process boost that Main requested before the application ran.
            BoostRequest(false);
        }

        protected override void OnTerminate()
        {
            NotiLogger.Info("OnTerminate");
            // Pending timers are stopped before the modules are shut down. Bixby is de-initialized
            // under the same product check used at startup, so LFD products never touch it.
            NotificationDataProvider.RemoveRetryTimer();
            AppStatus.Finish();

            if (SystemConfig.CurrentProductType == SystemConfig.ProductType.LFD) {
                NotiLogger.Info("LFD product has no bixby");
            } else {
                BixbyManager.DeInit();
            }
            SystemConfig.DeInit();
            base.OnTerminate();
            AppDomain currentDomain = AppDomain.CurrentDomain;
            currentDomain.UnhandledException -= CurrentDomainUnhandledException;
        }

        protected override void OnLocaleChanged(LocaleChangedEventArgs e)
        {
            base.OnLocaleChanged(e);
            NotiLogger.Info($"Local has been changed to : {e.Locale} . CurrentCulture is {CultureInfo.CurrentCulture}");
            try
            {
                if (e.Locale != null)
                {
                    // The Tizen locale string is converted to a .NET culture name. If that
                    // conversion or the culture lookup throws, text resources fall back to en-US.
                    Resources.Culture = new CultureInfo(LanguageUtil.ConvertTizenLocaleToDotnetLocale(e.Locale));
                }
            }
            catch
            {
                NotiLogger.Error("Failed to change culture info. restart required.");
                Resources.Culture = new CultureInfo("en-US");
            }
        }

        protected override void OnLowMemory(LowMemoryEventArgs e)
        {
            NotiLogger.Error($"{e.LowMemoryStatus} LowMemory !!!{GC.CollectionCount(0)}");
            base.OnLowMemory(e);
        }

        #region entry point

        static void Main(string[] args)
        {
            NotiLogger.Error("Start Main");
            // Boost is requested before Run, because Run blocks until the application exits, and
            // Dispose then runs after the main loop ends.
            BoostRequest(true);
            IsAllScalable = true;
            var appMain = new AppMain();
            appMain.Run(args);
            NotiLogger.Info("Dispose appMain");
            appMain.Dispose();
        }

        #endregion
        #region method

        static void CheckNeedToResetNoti()
        {
            try
            {
                int value;
                // The reset runs only when the setting can be read and reports false. Once the
                // work is done the flag is set to true, so later firstboot or smarthub_reset
                // requests do nothing until the value is cleared again.
                if (SystemSettings.GetValueInt(SystemSettingsKey.TIZENIDMANAGER_INITIALIZED, out value) == (int)Error.None)
                {
                    if (value == (int)BooleanState.False)
                    {
                        NotiLogger.Info("reset notification");
                        NotificationDataController.Instance.SendDeleteEventToAll();
                        NotificationListenerManager.DeleteAll();
                        SystemSettings.SetValueInt(SystemSettingsKey.FIRST_BOOT_COMPLETED, (int)BooleanState.False);

                        if (System.IO.Directory.Exists(Resource.SharedResPath))
                        {
                            // Only files directly inside the shared resource directory are
                            // deleted; its subdirectories are left as they are.
                            IEnumerable<string> files = System.IO.Directory.EnumerateFiles(Resource.SharedResPath);
                            foreach (string file in files)
                            {
                                System.IO.File.Delete(file);
                                NotiLogger.Info("delete:" + file);
                            }
                            NotiLogger.Info("reset shared resource dir:" + Resource.SharedResPath);
                        }
                        SystemSettings.SetValueInt(SystemSettingsKey.TIZENIDMANAGER_INITIALIZED, (int)BooleanState.True);
                    }
                }
            }
            catch (Exception e)
            {
                NotiLogger.Error("Failed to get reset value:" + e.Message);
            }
        }

        static bool IsTVStandBy()
        {
            PowerState power = Deviced.DevicePowerGetState();
            NotiLogger.Error($"power state {power}");
            // Suspend, standby and both hibernation states count as standby. Normal and any other
            // value count as powered on.
            switch (power)
            {
                case PowerState.Suspend:
                case PowerState.Standby:
                case PowerState.Hibernation:
                case PowerState.Hibernation2MemRw:
                    NotiLogger.Info("standby!");
                    return true;
                case PowerState.Normal:
                default:
                    NotiLogger.Info("normal power!");
                    return false;
            }
        }

        static void BoostRequest(bool start)
        {
            // The non-short-circuit & always calls IsTVStandBy, so the power state is logged on
            // both paths. Only a start request is skipped in standby; a release request is always
            // sent.
            if (IsTVStandBy() & start)
            {
                NotiLogger.Error("standby, skip boost!");
                return;
            }
            NotiLogger.Error($"boost {start}");
            Process currentProcess = Process.GetCurrentProcess();
            int pid = currentProcess.Id;
            BoostGenericInfo boostOn = new BoostGenericInfo();
            boostOn.parent.frameworkType = BoostTypeFramework.External;

            // Starting selects the boosting event and group "On"; stopping selects the
            // non-boosting event and group "Off". The remaining fields are the same in both cases.
            if (start)
            {
                boostOn.genericEvent = BoostGenericEvent.XorgBoost;
                boostOn.group = BoostCgorup.On;
            }
            else
            {
                boostOn.genericEvent = BoostGenericEvent.XorgNotBoost;
                boostOn.group = BoostCgorup.Off;
            }
            boostOn.sched = BoostSchedLevel.Unused;
            boostOn.boostingTimeMs = 0;
                
            Boost boost = new Boost();
            // Any failure of the boost service is logged and otherwise ignored, so startup and
            // resume continue without boost.
            try
            {
                boost.BoostRequestByPid(pid, out boostOn);
            }
            catch (Exception e)
            {
                NotiLogger.Error(e.Message ?? "");
            }
        }

        private void CurrentDomainUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            NotiLogger.Error(e.ExceptionObject.ToString());
        }

        #endregion
    }
}
