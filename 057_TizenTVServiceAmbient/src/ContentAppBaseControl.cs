/*
 * Holds the launch settings parsed from app-control extra data and relays events between this
 * content app and the browser app named by BrowserAppID. Messages go out as bundles over a message
 * port named "AmbientMessage", which is rebuilt on demand when it has stopped listening.
 * StartLaunchTimer waits 100 ms and then polls for up to about 1.5 s until the given app reaches
 * the foreground, before sending a prepared-launch message; CancelToken can abort that wait.
 * Display rotation callbacks are turned into orientation strings and forced-rendering toggles.
 * InitBackgroundMusic must run before HandleAppControlReceivedEventArgs or any music member, and
 * UIContext must be set before CheckAmbientAppRunning.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using Tizen.Applications;
using Tizen.Applications.Messages;
using Tizen.Multimedia;
using Tizen.TV.Application.Window;
using Tizen.TV.Service.Ambient.Util;
using Tizen.TV.System.Config;
using Timer = System.Timers.Timer;

namespace Tizen.TV.Service.Ambient
{
    internal class ContentAppBaseControl
    {
        /// <summary>
        /// Callback run on UIContext by CheckAmbientAppRunning, and only when BrowserAppID is not
        /// among the running applications.
        /// </summary>
        public delegate void CheckAmbientAppRunningHandler();

        /// <summary>
        /// Receives true when a rotation starts forced rendering while paused, and false when that
        /// rotation stops.
        /// </summary>
        public delegate void ForcedRenderingHandler(bool rendering);

        /// <summary>
        /// Receives one of "Landscape", "Portrait", "LandscapeInverse" or "PortraitInverse".
        /// </summary>
        public delegate void OrientationChangedHandler(string orientation);

        internal event ForcedRenderingHandler ForcedRendering;
        internal event OrientationChangedHandler OrientationChanged;

        /// <summary>
        /// Handlers are only ever added, through RegisterAppEventHandler, and are run by
        /// InvokeAppEventHandler.
        /// </summary>
        private event EventHandler<ContentAppEventArgs> appEventHandler;
        /// <summary>
        /// Keeps the receive callback so that SendMessageToAmbientApp can rebuild the port;
        /// FinishMessageHandling clears it.
        /// </summary>
        private event EventHandler<MessageReceivedEventArgs> onMessageHandler;

        /// <summary>
        /// CheckAmbientAppRunning posts its callback through this context, so it must be assigned
        /// before that call.
        /// </summary>
        internal SynchronizationContext UIContext;
        internal AppControlReceivedEventArgs CachedAppControlReceivedEventArgs;

        /// <summary>
        /// Created by InitMessageHandling and disposed and set to null by FinishMessageHandling.
        /// </summary>
        private MessagePort msgPort = null;
        /// <summary>
        /// Stays null until InitBackgroundMusic, and every music member dereferences it.
        /// </summary>
        private Util.BGMusicUtil musicUtil = null;
        /// <summary>
        /// Read and replaced only while holding launchTimerLockObj.
        /// </summary>
        private Timer launchTimer = null;
        /// <summary>
        /// Source for the launch polling loop that is running now, if any; CancelToken cancels it.
        /// </summary>
        private CancellationTokenSource cts;

        internal bool MusicFeasibility
        {
            get
            {
                return musicUtil.MusicFeasibility;
            }
            set
            {
                musicUtil.MusicFeasibility = value;
            }
        }
        /// <summary>
        /// Becomes true when LaunchStyle is "FirstRenderPause"; OnDisplayRotated toggles forced
        /// rendering only while this is true.
        /// </summary>
        internal bool IsPaused { get; set; } = false;
        internal bool IsForcedRendering { get; set; } = false;
        internal EFontStyle FontColor = EFontStyle.E_INVALID_FONT;
        internal ELaunchStyle FirstRender = ELaunchStyle.E_LAUNCH_NORMAL;
        internal bool IsColdboot = false;
        internal string AmbientVersion = null;
        internal string UserData = null;
        /// <summary>
        /// The default is replaced in the constructor on newer platforms. It is both the target of
        /// every sent message and the id looked for in the running-app check.
        /// </summary>
        internal string BrowserAppID = "org.tizen.ambientapp";
        internal bool IsSupportLifeStyleBrowser = false;

        private readonly object launchTimerLockObj = new object();
        private string currentAppId;
        private DisplayRotateManager rotateManager;
        /// <summary>
        /// Latch that lets only one orientation notification through per rotation. It is reset by a
        /// callback whose direction is neither clockwise nor counterclockwise.
        /// </summary>
        private bool hasCheckedOver45DegreesRotation = false;

        public ContentAppBaseControl()
        {
            string str = system_info.GetString(SystemInfoKeye.TizenVersion);

            // Parsing uses the invariant culture, so "6.5" gives 6.5 and selects the other browser
            // app. "6.0" keeps the default. An unparseable string leaves tizenVer at 0, which also
            // keeps the default.
            if (double.TryParse(str, NumberStyles.Any, CultureInfo.InvariantCulture, out double tizenVer) && tizenVer >= 6.5)
            {
                BrowserAppID = "org.tizen.art-app";
                IsSupportLifeStyleBrowser = true;
            }
            SerialLog.E("Tizen Version string: " + str + " , double : " + tizenVer + " , BrowserAppID : " + BrowserAppID, "template-app");
        }

        /// <summary>
        /// Caches the arguments and resets FontColor, FirstRender and MusicFeasibility, then
        /// applies each recognised key. IsPaused, IsColdboot, AmbientVersion and UserData change
        /// only when their key is present, so they keep values from an earlier call.
        /// </summary>
        internal void HandleAppControlReceivedEventArgs(AppControlReceivedEventArgs e)
        {
            CachedAppControlReceivedEventArgs = e;
            FontColor = EFontStyle.E_BLACK_FONT;
            FirstRender = ELaunchStyle.E_LAUNCH_NORMAL;
            musicUtil.MusicFeasibility = false;

            foreach (string key in e.ReceivedAppControl.ExtraData.GetKeys())
            {
                // Entries whose value cannot be read as a string are skipped.
                if (!e.ReceivedAppControl.ExtraData.TryGet(key, out string value))
                    continue;

                SerialLog.E(key + " : " + value, "template-app");

                switch (key)
                {
                    // FontColor and BackgroundImage both set FontColor, so whichever key is
                    // enumerated later decides the result.
                    case "FontColor":
                        FontColor = CheckFontStyleUtil.ConverFontStyle(value);
                        break;

                    case "BackgroundImage":
                        FontColor = CheckFontStyleUtil.GetFontStyle(value);
                        break;

                    case "MusicFeasibility":
                        // Only the exact lower-case "true" enables music; "True" or any other text
                        // gives false.
                        musicUtil.MusicFeasibility = value == "true" ? true : false;
                        break;

                    case "LaunchStyle":
                        // Any other LaunchStyle value leaves FirstRender at normal and IsPaused
                        // unchanged.
                        if (value == "FirstRenderPause")
                        {
                            FirstRender = ELaunchStyle.E_LAUNCH_FIRST_RENDER_PAUSE;
                            IsPaused = true;
                        }
                        break;

                    case "isColdboot":
                        IsColdboot = value == "true" ? true : false;
                        break;

                    case "AmbientVersion":
                        AmbientVersion = value;
                        break;

                    case "userData":
                        UserData = value;
                        break;

                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Builds a new music utility on every call and forwards its start and end events to
        /// OnUtilEvent, which reports music status to the browser app.
        /// </summary>
        internal void InitBackgroundMusic(Util.BGMusicUtil.MusicPlaybackCompleteHandler musicPlaybackCompleted)
        {
            musicUtil = new BGMusicUtil();
            musicUtil.UtilEventHandler += OnUtilEvent;
            musicUtil.MusicPlaybackCompleted += musicPlaybackCompleted;
        }

        internal void PlayMusic(string path, bool isLooping)
        {
            musicUtil.RequestAudioPlay(path, isLooping);
        }

        internal void PlayMusicWithVolumeIncrease()
        {
            musicUtil.PlayWithVolumeIncrease();
        }

        internal void StopMusic()
        {
            musicUtil.RequestAudioStop();
        }

        internal void StopMusicWithVolumeDecrease()
        {
            musicUtil.StopWithVolumeDecrease();
        }

        /// <summary>
        /// Releases any existing port first, then opens a new "AmbientMessage" port and starts
        /// listening. Failures are only logged, which leaves msgPort possibly null.
        /// </summary>
        internal void InitMessageHandling(EventHandler<MessageReceivedEventArgs> onMessageReceived)
        {
            try
            {
                FinishMessageHandling(onMessageReceived);

                SerialLog.E("Message PortName : AmbientMessage", "template-app");
                msgPort = new MessagePort("AmbientMessage", false);
                msgPort.MessageReceived += onMessageReceived;
                // Remembered so that SendMessageToAmbientApp can call this method again with the
                // same callback.
                onMessageHandler = onMessageReceived;
                msgPort.Listen();
            }
            catch (Exception e)
            {
                SerialLog.E("error : " + e.ToString(), "template-app");
            }
        }

        /// <summary>
        /// Does nothing when no port exists. The finally block disposes the port and clears the
        /// field even when unsubscribing or StopListening throws.
        /// </summary>
        internal void FinishMessageHandling(EventHandler<MessageReceivedEventArgs> onMessageReceived)
        {
            if (msgPort == null)
            {
                StandardLog.I("msgPort is already null", "template-app");
                return;
            }

            StandardLog.I("FinishMessageHandling", "template-app");
            try
            {
                onMessageHandler = null;
                msgPort.MessageReceived -= onMessageReceived;
                msgPort.StopListening();
            }
            catch (Exception e)
            {
                SerialLog.E("error : " + e.ToString(), "template-app");
            }
            finally
            {
                msgPort.Dispose();
                msgPort = null;
            }
        }

        internal void SendMessageToAmbientApp(EMessageToAmbientApp messageType, Dictionary<string, string> additionalItem = null)
        {
            // The port is rebuilt only when a callback is remembered. When msgPort is null and no
            // callback is known, the Send below throws and the catch only logs it, so nothing is
            // delivered.
            if (msgPort?.Listening != true && onMessageHandler != null)
            {
                SerialLog.E("msgPort is null or isn't listening. Re-Initialize message handling !!!", "template-app");
                InitMessageHandling(onMessageHandler);
            }

            using (var bundle = new Bundle())
            {
                // A message type missing from MessageMap produces a bundle that holds only the
                // additional items.
                if (Definitions.MessageMap.TryGetValue(messageType, out KeyValuePair<string, string> msg))
                {
                    bundle.AddItem(msg.Key, msg.Value);
                }
                if (additionalItem != null)
                {
                    // An exception while adding stops the remaining items from being added, but
                    // the bundle is still sent.
                    try
                    {
                        foreach (KeyValuePair<string, string> item in additionalItem)
                        {
                            bundle.AddItem(item.Key, item.Value);
                        }
                    }
                    catch (Exception e)
                    {
                        SerialLog.E(e.Message, "template-app");
                    }
                }

                SerialLog.E(String.Format("################## portName : [{0}] BrowserAppID : [{1}] Message Type : {2}",
                    "AmbientMessage", BrowserAppID, messageType), "template-app");

                try
                {
                    // Delivers to the port named "AmbientMessage" owned by BrowserAppID.
                    msgPort.Send(bundle, BrowserAppID, "AmbientMessage");
                }
                catch (Exception e)
                {
                    SerialLog.E(e.ToString(), "template-app");
                }
            }
        }

        /// <summary>
        /// Converts the string and then notifies the registered handlers with a font-color event.
        /// Handlers are expected to read the new FontColor property.
        /// </summary>
        internal void UpdateFontColor(string fontColor)
        {
            FontColor = CheckFontStyleUtil.ConverFontStyle(fontColor);
            var evt = new ContentAppEventArgs();
            evt.eventType = EContentAppEvent.E_EVENT_FONT_COLOR_CHANGED;
            InvokeAppEventHandler(this, evt);

            SerialLog.E(String.Format("Font color. string : [{0}], EFontStyle : [{1}]", fontColor, FontColor),
                "template-app");
        }

        internal void RegisterAppEventHandler(EventHandler<ContentAppEventArgs> handler)
        {
            appEventHandler += handler;
        }

        internal void InvokeAppEventHandler(object sender, ContentAppEventArgs args)
        {
            // Runs the handlers synchronously on the caller's thread.
            appEventHandler?.Invoke(sender, args);
        }

        internal void ExceptionHandler(object sender, UnhandledExceptionEventArgs args)
        {
            // Only logs the exception.
            Exception e = (Exception)args.ExceptionObject;
            SerialLog.E("Exception Handler caught : " + e.ToString(), "template-app");
        }

        /// <summary>
        /// Replaces any pending timer with a one-shot 100 ms timer. Its Elapsed handler runs on a
        /// thread-pool thread and reads currentAppId.
        /// </summary>
        internal void StartLaunchTimer(string appId)
        {
            StopLaunchTimer();
            currentAppId = appId;
            SerialLog.E("Start launch timer. App ID : " + currentAppId, "template-app");

            lock (launchTimerLockObj)
            {
                launchTimer = new Timer(100)
                {
                    AutoReset = false
                };
                launchTimer.Elapsed += OnLaunchTimerElapsed;
                launchTimer.Start();
            }
        }

        /// <summary>
        /// Polls the app state up to 15 times, with 100 ms between checks, so the wait lasts about
        /// 1.5 s at most. The prepared-launch message is sent after the loop whether or not the app
        /// reached the foreground. If the token is cancelled, ThrowIfCancellationRequested or
        /// Task.Delay throws, the outer catch logs it, and nothing is sent.
        /// </summary>
        private async void OnLaunchTimerElapsed(object sender, ElapsedEventArgs e)
        {
            SerialLog.E("Launch Timer Elapsed", "template-app");

            // The timer has already fired once and has AutoReset off, so this only disposes it and
            // clears the field.
            StopLaunchTimer();

            if (string.IsNullOrEmpty(currentAppId))
            {
                SerialLog.E("Current app ID is null or empty.", "template-app");
                return;
            }

            // A local source lets the finally block clear cts only if it still refers to this run,
            // so the source of a newer run is left in place.
            var localCts = new CancellationTokenSource();
            try
            {
                cts = localCts;
                int cnt = 0;
                while (cnt < 15)
                {
                    localCts.Token.ThrowIfCancellationRequested();
                    try
                    {
                        // A failed lookup, for example for an app that is not running, is logged
                        // and counts as one of the 15 attempts.
                        using (var appContext = new ApplicationRunningContext(currentAppId))
                        {
                            if (ApplicationRunningContext.AppState.Foreground.Equals(appContext.State))
                            {
                                SerialLog.E(" app window show state ", "template-app");
                                // Stops waiting as soon as the app is in the foreground and goes
                                // straight on to the send below.
                                break;
                            }
                        }
                    }
                    catch (Exception err)
                    {
                        SerialLog.E(err.ToString(), "template-app");
                    }
                    cnt++;
                    await Task.Delay(100, localCts.Token).ConfigureAwait(false);
                }
                SendMessageToAmbientApp(EMessageToAmbientApp.E_MESSAGE_PREPARED_LAUNCH);
            }
            catch (Exception err)
            {
                SerialLog.E(err.ToString(), "template-app");
            }
            finally
            {
                // Clears cts before the dispose, so CancelToken afterwards finds null instead of
                // this source.
                Interlocked.CompareExchange(ref cts, null, localCts);
                localCts.Dispose();
                SerialLog.E("-", "template-app");
            }
        }

        /// <summary>
        /// Safe to call repeatedly; when no timer exists it logs and returns.
        /// </summary>
        internal void StopLaunchTimer()
        {
            SerialLog.E("+++ StopLaunchTimer", "template-app");
            lock (launchTimerLockObj)
            {
                if (launchTimer == null)
                {
                    SerialLog.E("launchTimer is already null.", "template-app");
                    return;
                }

                launchTimer.Stop();
                launchTimer.Elapsed -= OnLaunchTimerElapsed;
                launchTimer.Dispose();
                launchTimer = null;
                SerialLog.E("--- StopLaunchTimer", "template-app");
            }
        }

        internal void CancelToken()
        {
            SerialLog.E("Cancel cts", "template-app");
            try
            {
                // cts can be disposed by a finishing poll at the same moment; any exception from
                // Cancel is logged rather than raised.
                cts?.Cancel();
            }
            catch (Exception e)
            {
                SerialLog.E(e.Message, "template-app");
            }
        }

        internal void OnUtilEvent(object sender, ContentAppEventArgs e)
        {
            SerialLog.E(" Event Type : " + e.eventType.ToString(), "template-app");
            HWLog.H("[HW][TOMATO][ContentAppBase] OnEvent ");
            // Maps music start and end to play and stop status messages; other event types are
            // only logged.
            if (e.eventType == EContentAppEvent.E_EVENT_BG_MUSIC_START)
            {
                SendMessageToAmbientApp(EMessageToAmbientApp.E_MESSAGE_MUSIC_STATUS_PLAY);
            }
            else if (e.eventType == EContentAppEvent.E_EVENT_BG_MUSIC_END)
            {
                SendMessageToAmbientApp(EMessageToAmbientApp.E_MESSAGE_MUSIC_STATUS_STOP);
            }
        }

        internal void CheckAmbientAppRunning(CheckAmbientAppRunningHandler handler)
        {
            SerialLog.E("CheckAmbientAppRunning", "template-app");

            // Runs the query off the calling thread and marshals the callback back to UIContext.
            Task.Run(async () =>
            {
                bool ret = await IsAmbientAppRunningAsync();
                if (!ret)
                {
                    UIContext.Post(delegate { handler(); }, null);
                }
            });
        }

        internal bool NotiConfigChanged(string json)
        {
            SerialLog.E("JSON : " + json, "template-app");
            // Null or empty JSON is rejected with false and nothing is sent; otherwise the text
            // travels under the key "Value".
            if (String.IsNullOrEmpty(json))
            {
                return false;
            }

            SendMessageToAmbientApp(EMessageToAmbientApp.E_MESSAGE_CONFIG_CHANGED, new Dictionary<string, string> { { "Value", json } });
            return true;
        }

        /// <summary>
        /// Creating is idempotent, and so is destroying below, so either can be called repeatedly.
        /// </summary>
        internal void CreateDisplayRotateManager()
        {
            if (rotateManager != null)
            {
                return;
            }

            StandardLog.I("Create DisplayRotateManager", "template-app");
            rotateManager = new DisplayRotateManager();
            rotateManager.DisplayRotated += OnDisplayRotated;
        }

        internal void DestroyDisplayRotateManager()
        {
            if (rotateManager == null)
            {
                return;
            }

            StandardLog.I("Destroy DisplayRotateManager", "template-app");
            rotateManager.DisplayRotated -= OnDisplayRotated;
            rotateManager.Dispose();
            rotateManager = null;
        }

        internal string GetCurrentOrientationByAngle()
        {
            string ret = "Landscape";
            using (var sc = ScreenController.Instance())
            {
                var angle = sc.GetCurrentAngle();
                // Only these four exact angles are mapped; any other value keeps "Landscape".
                switch (angle)
                {
                    case 0:
                        ret = "Landscape";
                        break;
                    case 90:
                        ret = "Portrait";
                        break;
                    case 180:
                        ret = "LandscapeInverse";
                        break;
                    case 270:
                        ret = "PortraitInverse";
                        break;
                    default:
                        break;
                }

                SerialLog.E(String.Format("Current angle : {0} ---> {1}", angle, ret), "template-app");
            }
            return ret;
        }

        private void OnDisplayRotated(bool isRotating, RotationDirectionTypes rotationDirection, float angle)
        {
            // Folds the angle into [0, 90) for non-negative angles. For example, 30 gives 30, 120
            // gives 30 and 270 gives 0.
            float relativeAngle = (angle + 90f) % 90f;
            StandardLog.I(String.Format("Screen angle : {0} , Relative angle : {1} , Rotation direction : {2}",
                angle, relativeAngle, rotationDirection), "template-app");

            bool shouldNotify = false;
            // Clockwise motion notifies on the first callback with a relative angle of 45 or less.
            // Counterclockwise motion notifies on the first callback with 45 or more. For example,
            // clockwise at 30° gives relative 30, which passes, and CheckOrientationChange maps
            // quotient 0 to "Landscape".
            if (rotationDirection == RotationDirectionTypes.Clockwise)
            {
                if (!hasCheckedOver45DegreesRotation && relativeAngle <= 45)
                {
                    shouldNotify = true;
                    hasCheckedOver45DegreesRotation = true;
                }
            }
            else if (rotationDirection == RotationDirectionTypes.Counterclockwise)
            {
                if (!hasCheckedOver45DegreesRotation && relativeAngle >= 45)
                {
                    shouldNotify = true;
                    hasCheckedOver45DegreesRotation = true;
                }
            }
            else
            {
                hasCheckedOver45DegreesRotation = false;
            }

            if (shouldNotify)
            {
                CheckOrientationChange(rotationDirection, angle);
            }

            // Orientation is reported above even when not paused; forced rendering is toggled only
            // while paused.
            if (!IsPaused)
            {
                return;
            }

            // Forced rendering starts only on the same callback that produced the orientation
            // notification, and only once per rotation.
            if (isRotating && !IsForcedRendering)
            {
                if (shouldNotify)
                { 
                    ForcedRendering?.Invoke(true);
                    IsForcedRendering = true;
                }
            }
            // Turns forced rendering off on the first callback that reports rotation has stopped.
            if (!isRotating && IsForcedRendering)
            {
                ForcedRendering?.Invoke(false);
                IsForcedRendering = false;
            }
        }

        private async Task<bool> IsAmbientAppRunningAsync()
        {
            Task<IEnumerable<ApplicationRunningContext>> runningApps = ApplicationManager.GetRunningApplicationsAsync();
            var list = await runningApps;
            var ret = false;
            foreach (var appContext in list)
            {
                // Matches the application id exactly against BrowserAppID and stops at the first
                // match.
                if (appContext.ApplicationId.Equals(BrowserAppID))
                {
                    SerialLog.E("BrowserApp(" + appContext.ApplicationId + ") is running", "template-app");
                    ret = true;
                    break;
                }
            }
            SerialLog.E(String.Format("Is [{0}] running ? {1}", BrowserAppID, ret), "template-app");
            return ret;
        }

        /// <summary>
        /// Converts the angle to a quadrant by integer division: quotient = (int)angle / 90.
        /// Clockwise maps quadrants 0 to 3 to Landscape, Portrait, LandscapeInverse and
        /// PortraitInverse. Counterclockwise shifts that by one quadrant, so angle 100 gives
        /// quotient 1, which is "Portrait" clockwise but "LandscapeInverse" counterclockwise.
        /// </summary>
        private void CheckOrientationChange(RotationDirectionTypes rotationDirection, float angle)
        {
            if (rotationDirection == RotationDirectionTypes.Invalid)
            {
                return;
            }

            string ret = "PortraitInverse";

            if (rotationDirection == RotationDirectionTypes.Clockwise)
            {
                var quotient = (int)angle / 90;
                switch (quotient)
                {
                    case 0:
                        ret = "Landscape";
                        break;
                    case 1:
                        ret = "Portrait";
                        break;
                    case 2:
                        ret = "LandscapeInverse";
                        break;
                    case 3:
                        ret = "PortraitInverse";
                        break;
                    // A quotient outside 0 to 3, such as from an angle of 360 or more, returns
                    // without raising OrientationChanged.
                    default:
                        return;
                }
                SerialLog.E(String.Format("[Clockwise] angle [{0}] quotient [{1}] ---> orientation [{2}]", angle, quotient, ret),
                    "template-app");
            }
            else if (rotationDirection == RotationDirectionTypes.Counterclockwise)
            {
                var quotient = (int)angle / 90;
                switch (quotient)
                {
                    case 0:
                        ret = "Portrait";
                        break;
                    case 1:
                        ret = "LandscapeInverse";
                        break;
                    case 2:
                        ret = "PortraitInverse";
                        break;
                    case 3:
                        ret = "Landscape";
                        break;
                    default:
                        return;
                }
                SerialLog.E(String.Format("[Counterclockwise] angle [{0}] quotient [{1}] ---> orientation [{2}]", angle, quotient, ret),
                    "template-app");
            }

            OrientationChanged?.Invoke(ret);
        }
    }
}
