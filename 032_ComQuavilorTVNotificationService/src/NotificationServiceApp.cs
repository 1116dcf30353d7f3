/*
 * Runs a Tizen service application that turns incoming payloads into posted notifications and
 * handles configuration keys sent by app control. OnCreate records the main context, applies the
 * locale, prepares the shared resource directory (resetting notifications when the system setting
 * asks for it) and waits up to about a minute for a marker file. Pushes and app controls each
 * create an ExitManager, which restarts the idle countdown that eventually calls ExitApp. Parsed
 * payloads pass through HandleNotification, which adjusts visibility and reminders under a lock
 * before posting.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Tizen.Applications;

namespace Com.Quavilor.TV.NotificationServiceApp {
    class NotificationServiceApp : ServiceApplication {
        private PushManager pushManager = null;
        /// <summary>
        /// Marker file whose existence OnCreate polls for before it finishes.
        /// </summary>
        private readonly string SmackEarlyReady = "/tmp/smack_early_ready";
        public static SynchronizationContext currentContext;
        /// <summary>
        /// Set by the firstboot app-control key and never cleared in this class; while it is true,
        /// notifications delivered by push are posted hidden.
        /// </summary>
        public static bool FirstBoot { get; internal set; } = false;
        /// <summary>
        /// Ensures that concurrent callers run the visibility, reminder-cancel and post steps of
        /// HandleNotification one at a time.
        /// </summary>
        private static readonly object lockPostNotification = new object();

        /// <summary>
        /// Disposes the shared exit timer before asking the runtime to exit, so no further tick
        /// posts another exit. It is reached from the timer's posted callback and directly on push
        /// errors.
        /// </summary>
        public static void ExitApp() {
            ComUtil.LOGI("exit app");
            ExitManager.DestroyTimer();
            Application.Current.Exit();
        }

        /// <summary>
        /// Only MessageType.None reaches NotificationController; other types are parsed and then
        /// dropped. isPushMessage is true only from OnReceiveNotification, so the test key keeps a
        /// message's visibility even on first boot.
        /// </summary>
        private void HandleNotification(string message, bool isPushMessage = false) {
            NotificationInfo notiInfo = NotificationPayloadParser.ParseMessage(message);

            if (notiInfo == null) {
                ComUtil.LOGI("notiInfo is null");
                return;
            }

            lock (lockPostNotification) {
                if(isPushMessage && FirstBoot) {
                    notiInfo.VisibleState = false;
                    ComUtil.LOGE("isPushMessage & FirstBoot");
                }

                ComUtil.LOGE($"notiInfo.VisibleState : {notiInfo.VisibleState}");

                // A pending reminder with the same tag is cancelled before the new notification is
                // posted.
                if (notiInfo.IsRemindable) {
                    NotificationRemindController.CancelRemind(notiInfo.Tag);
                }

                switch (notiInfo.MessageType) {
                    case NotificationPayloadData.MessageType.None:
                        NotificationController.PostNotifcation(notiInfo);
                        break;
                }
            }

            notiInfo.Dispose();
        }

        public void OnReceiveNotification(string message) {
            ComUtil.LOGE("OnReceiveNotification update timer");

            // Creating an ExitManager restarts the idle countdown, so each received push delays
            // exit; disposing it only lowers the instance count.
            using (new ExitManager()) {
                HandleNotification(message, true);
            }
        }

        public void OnReceiveNotificationError(string message) {
            ComUtil.LOGE("OnReceiveNotificationError : " + message);
            // A push error ends the service at once instead of waiting for the idle countdown.
            ExitApp();
        }

        protected override void OnCreate() {
            ComUtil.LOGI("OnCreate");
            currentContext = SynchronizationContext.Current;

            base.OnCreate();
            AppDomain.CurrentDomain.UnhandledException += OnCurrentDomainUnhandledException;
            // ExitManager posts ExitApp to the context registered here.
            MainContextHandler.Instance.SetMainContext();

            SetLocale();
            // InitResourceDir also runs the notification-reset check.
            InitResourceDir();

            // Blocks OnCreate, polling once a second for at most 60 tries. Startup continues
            // whether or not the file appears.
            int waitCount = 0;
            while (false == File.Exists(SmackEarlyReady) && waitCount < 60) {
                ComUtil.LOGE($"wait smack ready {waitCount}...");
                Thread.Sleep(1000);
                waitCount++;
            }
        }

        protected override void OnAppControlReceived(AppControlReceivedEventArgs args) {
            ComUtil.LOGI("OnAppControlReceived");
            base.OnAppControlReceived(args);

            // Every app control restarts the idle countdown, even one that returns early for
            // missing data.
            using (new ExitManager()) {
                try {
                    var appControl = args.ReceivedAppControl;

                    if (appControl == null) {
                        ComUtil.LOGE("appControl null");
                        return;
                    }

                    if (appControl.ExtraData.Count() == 0) {
                        ComUtil.LOGI("ExtraData is null");
                        return;
                    }

                    ComUtil.LOGI("CallerAppId:" + appControl.CallerApplicationId);

                    AppControlHandler(appControl);
                } catch (ArgumentException ex) {
                    ComUtil.LOGE(ex.ToString());
                }
            }
        }

        protected override void OnTerminate() {
            ComUtil.LOGI("OnTerminate");
            base.OnTerminate();

            // pushManager is set only by InitPushManager; when it is null there are no handlers to
            // detach.
            if (pushManager != null) {
                pushManager.NotiReceivedEvent -= OnReceiveNotification;
                pushManager.NotiReceivedError -= OnReceiveNotificationError;
            }

            NotificationController.CheckExpiredResource();
            AppDomain.CurrentDomain.UnhandledException -= OnCurrentDomainUnhandledException;
            ComUtil.LOGI("complete OnTerminate");
        }

        protected override void OnLowMemory(LowMemoryEventArgs e) {
            ComUtil.LOGI("OnLowMemory");
            base.OnLowMemory(e);
        }

        protected override void OnLocaleChanged(LocaleChangedEventArgs e) {
            ComUtil.LOGI("OnLocaleChanged");
            base.OnLocaleChanged(e);

            SetLocale();
        }

        /// <summary>
        /// Only logs the exception and does not stop the process from terminating.
        /// </summary>
        private void OnCurrentDomainUnhandledException(object sender, UnhandledExceptionEventArgs e) {
            if (e.ExceptionObject is Exception) {
                var error = e.ExceptionObject as Exception;
                ComUtil.LOGE(error.Message);
                ComUtil.LOGE(error.StackTrace);
            } else {
                ComUtil.LOGE("failed to get exception object");
            }
        }

        private void RegisterService() {
            ComUtil.LOGE("RegisterService start");
            // Registration runs before verification.
            ServiceController.RegisterServiceByDisclaimerAgree();
            ServiceController.VerifyService();
            ComUtil.LOGE("RegisterService done");
        }

        private void AppControlHandler(ReceivedAppControl appControl) {
            // The as cast yields null when GetKeys returns something other than a List<string>,
            // and then nothing is dispatched.
            List<string> keyList = appControl.ExtraData.GetKeys() as List<string>;

            if (keyList == null) {
                ComUtil.LOGI("keyList is null");
                return;
            }

            // Keys are handled in list order. Keys whose value is missing, not a string, or empty
            // are skipped.
            foreach (string key in keyList) {
                string data = appControl.ExtraData.Get(key) as string;

                if (string.IsNullOrEmpty(data)) {
                    continue;
                }

                ComUtil.LOGI("key: " + key + ", data: " + data);

                switch (key) {
                    case "firstboot":
                        ComUtil.LOGI("FirstBoot RegisterService");
                        FirstBoot = true;
                        RegisterService();
                        break;

                    case "smarthub_reset":
                        ComUtil.LOGI("smarthub_reset skipped!");
                        break;

                    case "ocf_noti":
                        ComUtil.LOGI("ocf_noti skipped!");
                        break;

                    case "test":
                        HandleNotification(MessageTester.GetTestMessage(data));
                        break;

                    case "NotiEvent":
                        ComUtil.LOGI("NotiEvent skipped!");
                        break;

                    case "__OSP_DATACONTROL_DATA__":
                        // The inner instance sets the first tick to 10 seconds while the provider
                        // is added, overriding the 5 seconds set by the outer instance.
                        using (new ExitManager(10)) {
                            ServiceIdProvider.Instance.AddServiceInfoProvider(data);
                        }
                        break;

                    case "__OSP_LAUNCH_TYPE__":
                        // Only the value "datacontrol" triggers loading the providers.
                        if (data.Equals("datacontrol")) {
                            ServiceIdProvider.Instance.LoadServiceInfoProvider();
                        }
                        break;

                    case "update_onoff_option":
                        // The value is a count N, and the keys changed_service0 through
                        // changed_service(N-1) each hold one entry; for example, 2 reads
                        // changed_service0 and changed_service1. Zero or a negative count reads
                        // nothing.
                        int updateCount = Convert.ToInt32(data);
                        for (int i = 0; i < updateCount; i++) {
                            string jsonDataKey = "changed_service" + i;
                            string jsonData = appControl.ExtraData.Get(jsonDataKey) as string;
                            if (!string.IsNullOrEmpty(jsonData)) {
                                ComUtil.LOGI("service id:" + jsonData);
                                ServiceIdProvider.Instance.UpdateServiceInfoProvider(jsonData);
                            }
                        }
                        break;

                    case "cmd":
                        ComUtil.LOGI("cmd skipped!");
                        break;

                    case "appid":
                        ServiceController.RegisterServiceByWas(data);
                        break;

                    case "memory":
                        // A forced collection runs only for the value "clear".
                        if (data.Equals("clear")) {
                            GC.Collect();
                        }
                        break;

                    case "KEY_NOTIFICATION_REMIND_REQUESTED":
                        ComUtil.LOGI("KEY_NOTIFICATION_REMIND_REQUESTED skipped!");
                        break;

                    case "deviceCodeTest":
                        ComUtil.LOGI("deviceCodeTest skipped!");
                        break;

                    // "tomato" shares the default branch with unknown keys.
                    case "tomato":
                    default:
                        ComUtil.LOGI("Do nothing");
                        break;
                }
            }

            keyList.Clear();
        }

        private void InitResourceDir() {
            // SharedRes must be assigned before CheckNeedToResetNoti, which deletes files in that
            // directory.
            Resource.Path.SharedRes = Tizen.System.PlatformConfig.GetEnv("TZ_USER_SHARE");
            ComUtil.LOGI("shared dir:" + Resource.Path.SharedRes);

            CheckNeedToResetNoti();

            // Runs after the reset check, so a missing directory is created even when no reset
            // took place.
            if (false == Directory.Exists(Resource.Path.SharedRes)) {
                Directory.CreateDirectory(Resource.Path.SharedRes);
                ComUtil.LOGI("create shared resource dir");
            }
        }

        /// <summary>
        /// Creates the push manager on first use and attaches both handlers before connecting, so a
        /// message that arrives right after connection has a receiver.
        /// </summary>
        private void InitPushManager() {
            if (pushManager == null) {
                pushManager = new PushManager();
            }

            pushManager.NotiReceivedEvent += OnReceiveNotification;
            pushManager.NotiReceivedError += OnReceiveNotificationError;
            pushManager.PushConnect();
        }

        private void SetLocale() {
            try {
                NotificationServiceAppTextResources.Resources.Culture = System.Globalization.CultureInfo.CurrentCulture;
                ComUtil.LOGI("locale changed:" + NotificationServiceAppTextResources.Resources.Culture);
            } catch (ArgumentException ex) {
                ComUtil.LOGE("failed to get current locale:" + ex.Message);
                // Falls back to en-US when the current culture cannot be applied.
                NotificationServiceAppTextResources.Resources.Culture = new System.Globalization.CultureInfo("en-US");
            }
        }

        private void CheckNeedToResetNoti() {
            try {
                int notiResetKeyValue;
                // GetValueInt returning 0 means the read succeeded, and a stored value of 0 means
                // a reset is requested. Any other return code or value leaves notifications and
                // files as they are.
                if (Tizen.TV.System.Information.SystemSettings.GetValueInt(Define.System.SettingKey.NotiResetKey, out notiResetKeyValue) == 0) {
                    if (notiResetKeyValue == 0) {
                        ComUtil.LOGI("notification delete all");
                        Tizen.Applications.NotificationEventListener.NotificationListenerManager.DeleteAll();
                        Tizen.TV.System.Information.SystemSettings.SetValueInt(Define.System.SettingKey.NotiResetAction, 0);

                        if (Directory.Exists(Resource.Path.SharedRes)) {
                            // EnumerateFiles lists only top-level files, so subdirectories and
                            // their contents are kept.
                            IEnumerable<string> files = Directory.EnumerateFiles(Resource.Path.SharedRes);
                            foreach (string file in files) {
                                File.Delete(file);
                                ComUtil.LOGI("delete:" + file);
                            }

                            ComUtil.LOGI("reset resource dir:" + Resource.Path.SharedRes);
                        }

                        // Setting the key to 1 marks the reset as done so the next start skips it.
                        // Any exception before this line leaves the key at 0, and the reset runs
                        // again on the next start.
                        Tizen.TV.System.Information.SystemSettings.SetValueInt(Define.System.SettingKey.NotiResetKey, 1);
                        pushManager?.PushDisconnect();
                    }
                }
            } catch (IOException ex) {
                ComUtil.LOGE("failed to get reset value:" + ex.Message);
            } catch (ArgumentException ex) {
                ComUtil.LOGE("failed to get reset value:" + ex.Message);
            } catch (MethodAccessException ex) {
                ComUtil.LOGE("failed to get reset value:" + ex.Message);
            } catch (UnauthorizedAccessException ex) {
                ComUtil.LOGE("failed to get reset value:" + ex.Message);
            } catch (InvalidOperationException ex) {
                ComUtil.LOGE("failed to get reset value:" + ex.Message);
            }
        }
    }
}
