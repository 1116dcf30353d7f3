/*
 * Runs the Tizen push lifecycle for the TV app: it connects to the push service, registers with
 * the push server, saves the registration id and forwards notification data to a caller-supplied
 * callback. PushConnect subscribes the two event handlers and connects, and the service then
 * drives the rest through OnNotificationStateChanged. An Unregistered state triggers server
 * registration, while a Registered state marks completion, stores the id and requests unread
 * notifications. Two boolean flags limit each of those steps to once per connection, and
 * PushDisconnect clears them. RequestUnreadMessage creates an ExitManager and a timer, and the
 * ExitManager is disposed under a shared lock by either the timer callback or an arriving
 * notification, whichever runs first.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Com.Quavilor.TV.NotificationServiceApp
{
    internal class PushManager
    {
        /// <summary>
        /// This is the application id passed to PushServiceConnect.
        /// </summary>
        private static readonly string pushAppId = "YOUR_PUSH_APP_ID";
        /// <summary>
        /// The same value is given to ExitManager and used, in seconds, as the timer's first delay.
        /// </summary>
        private static readonly int waitSec = 10;


        /// <summary>
        /// It is static and is set to true under a lock on the PushManager type when the service
        /// first reports Registered for a connection.
        /// </summary>
        public static bool IsCompleteRegisterPush { get; internal set; } = false;
        /// <summary>
        /// It is invoked on a thread-pool task with the notification's non-empty AppData.
        /// </summary>
        public Action<string> NotiReceivedEvent { get; internal set; }
        /// <summary>
        /// It is invoked with the state name after an error state has already caused a disconnect.
        /// </summary>
        public Action<string> NotiReceivedError { get; internal set; }

        /// <summary>
        /// These flags make registration and the post-registration steps run once per connection,
        /// and PushDisconnect resets them.
        /// </summary>
        private bool statePushConnect = false;
        private bool statePushRegister = false;


        public void PushConnect() //Connect
        {
            ComUtil.LOGI("connect push");
            int tryCount = 0;
            // There are up to 100 attempts spaced 2 seconds apart, about 200 seconds in all. If
            // every attempt fails, the method returns without reporting it.
            while (tryCount < 100)
            {
                try
                {
                    // Removing each handler before adding it keeps repeated attempts from
                    // subscribing it more than once.
                    Tizen.Messaging.Push.PushClient.StateChanged -= OnNotificationStateChanged;
                    Tizen.Messaging.Push.PushClient.StateChanged += OnNotificationStateChanged;

                    Tizen.Messaging.Push.PushClient.NotificationReceived -= OnNotificationReceived;
                    Tizen.Messaging.Push.PushClient.NotificationReceived += OnNotificationReceived;

                    Tizen.Messaging.Push.PushClient.PushServiceConnect(pushAppId);

                    ComUtil.LOGI("succeed to connect");
                    break;
                }
                catch (InvalidOperationException e)
                {
                    ComUtil.LOGE($"invalid operation exception:{e.Message}");
                }
                catch (Exception e)
                {
                    ComUtil.LOGE($"exception:{e.Message}");
                }

                ComUtil.LOGE($"retry...{tryCount}");
                Thread.Sleep(2000);
                tryCount++;
            }
        }

        /// <summary>
        /// As async void, it cannot be awaited and catches its own errors. Its result is only
        /// logged, and the flow moves on when the service reports Registered.
        /// </summary>
        public async void PushServerRegister()
        {
            ComUtil.LOGI("register push");
            try
            {
                Tizen.Messaging.Push.ServerResponse response = await Tizen.Messaging.Push.PushClient.PushServerRegister();
                ComUtil.LOGI($"ServerResult:{response.ServerResult}");

                if (response.ServerResult == Tizen.Messaging.Push.ServerResponse.Result.Ok)
                {
                    ComUtil.LOGI("succeed to register");
                }
                else
                {
                    ComUtil.LOGI("failed to register");
                }
            }
            catch (Exception e)
            {
                ComUtil.LOGE(e.Message);
            }
        }

        public void PushDisconnect()
        {
            ComUtil.LOGI("disconnect push");
            try
            {
                Tizen.Messaging.Push.PushClient.PushServiceDisconnect();
            }
            catch (Exception e)
            {
                ComUtil.LOGE(e.Message);
            }
            // The handlers are removed even if the disconnect call threw.
            Tizen.Messaging.Push.PushClient.NotificationReceived -= OnNotificationReceived;

            Tizen.Messaging.Push.PushClient.StateChanged -= OnNotificationStateChanged;

            // Clearing both flags lets the next connection go through registration and the unread
            // request again.
            statePushConnect = false;
            statePushRegister = false;
        }

        private ExitManager exitObj = null;
        private readonly object exitTimerLock = new object();
        /// <summary>
        /// The timer calls this first after waitSec seconds and then every 5 seconds. Only the
        /// first call that finds exitObj set disposes it, and later calls do nothing.
        /// </summary>
        public void OnTimerCb(object state)
        {
            lock (exitTimerLock)
            {
                if (exitObj != null)
                {
                    ComUtil.LOGE("we can't the message, delete timer");
                    exitObj.Dispose();
                    exitObj = null;
                }
            }
        }

        public void RequestUnreadMessage()
        {
            // This ExitManager is disposed later by either OnTimerCb or OnNotificationReceived.
            exitObj = new ExitManager(waitSec);
            Timer timer = new Timer(OnTimerCb);
            // With waitSec 10, the due time is 10 × 1000 = 10000 ms and the period is 5000 ms.
            timer.Change(waitSec * 1000, 5000);
            try
            {
                ComUtil.LOGE($"RequestUnreadMessage : update exit timer in {PushManager.waitSec} sec");

                // Unread notifications are delivered through the NotificationReceived handler and
                // are not returned by this call.
                Tizen.Messaging.Push.PushClient.GetUnreadNotifications();
            }
            catch (InvalidOperationException e)
            {
                ComUtil.LOGE(e.Message);
            }
            catch (Exception e)
            {
                ComUtil.LOGE(e.Message);
            }
        }

        /// <summary>
        /// It returns a Task so callers can await unregistration, and errors are only logged.
        /// </summary>
        public async Task UnregisterPushServer()
        {
            ComUtil.LOGI("unregister push");
            try
            {
                await Tizen.Messaging.Push.PushClient.PushServerUnregister();
            }
            catch (Exception e)
            {
                ComUtil.LOGE(e.Message);
            }
        }

        private void OnNotificationStateChanged(object sender, Tizen.Messaging.Push.PushConnectionStateEventArgs args)
        {
            ComUtil.LOGI($"OnNotificationStateChanged State:{args.State}");
            switch (args.State)
            {
                case Tizen.Messaging.Push.PushConnectionStateEventArgs.PushState.Registered:
                    if (statePushRegister == false)
                    {
                        lock (typeof(PushManager))
                        {
                            IsCompleteRegisterPush = true;
                        }
                        statePushRegister = true;
                        // The registration id is stored before the unread request is made.
                        SetRegId(Tizen.Messaging.Push.PushClient.GetRegistrationId());
                        RequestUnreadMessage();
                    }
                    break;
                case Tizen.Messaging.Push.PushConnectionStateEventArgs.PushState.Unregistered:
                    // The guard means repeated Unregistered reports start only one server
                    // registration per connection.
                    if (statePushConnect == false)
                    {
                        statePushConnect = true;
                        PushServerRegister();
                    }
                    break;
                case Tizen.Messaging.Push.PushConnectionStateEventArgs.PushState.StateError:
                    // The disconnect clears the handlers and flags before the error is reported.
                    PushDisconnect();
                    NotiReceivedError?.Invoke(args.State.ToString());
                    break;
            }
        }

        private void OnNotificationReceived(object sender, Tizen.Messaging.Push.PushMessageEventArgs args)
        {
            ComUtil.LOGI("$OnNotificationReceived : {args}");
            // Any notification, even one with null args or empty data, disposes the pending
            // ExitManager, so the timer callback finds nothing to do.
            lock (exitTimerLock)
            {
                if (exitObj != null)
                {
                    exitObj?.Dispose();
                    exitObj = null;
                    ComUtil.LOGE("we get the message, delete timer");
                }
            }
            if (args == null)
            {
                return;
            }

            ComUtil.LOGI("RequestId:" + args.RequestId);
            ComUtil.LOGI("Sender: " + args.Sender);
            ComUtil.LOGI("SessionInfo: " + args.SessionInfo);
            ComUtil.LOGI("ReceivedAt: " + args.ReceivedAt.ToString());
            ComUtil.LOGI("Message: " + args.Message);
            ComUtil.LOGI("Type: " + args.Type.ToString());
            ComUtil.LOGI("AppData: " + args.AppData);

            // A notification without AppData is logged, and nothing is forwarded.
            if (string.IsNullOrEmpty(args.AppData))
            {
                ComUtil.LOGE("app data is null");
                return;
            }
            try
            {
                // The subscriber runs off the push event thread, so a slow handler does not hold
                // up later events.
                Task.Run(() =>
                {
                    NotiReceivedEvent?.Invoke(args.AppData);
                });
            }
            catch (ArgumentNullException e)
            {
                ComUtil.LOGE(e.Message);
            }
        }


        private void SetRegId(string regId)
        {
            try
            {
                // The registration id is written to the TV system setting keyed PushFCMToken.
                Tizen.TV.System.Information.SystemSettings.SetValueString(Tizen.TV.System.Information.SystemSettingsKey.PushFCMToken, regId);

                ComUtil.LOGI("regId:" + regId);
            }
            catch (ArgumentNullException e)
            {
                ComUtil.LOGE("error:", e.Message);
            }
        }
    }
}
