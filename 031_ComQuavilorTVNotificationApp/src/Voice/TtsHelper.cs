/*
 * Speaks voice-guide text through one shared TtsClient in screen-reader mode and keeps the view
 * manager's hide timer stopped while speech plays. PlayVoiceGuide checks the TTS setting and hands
 * text to Run, which moves the client toward Ready by preparing or stopping it, waits for that
 * state, then queues and plays the text. The Client property creates the client lazily; its event
 * handlers stop the hide timer when speech starts and reset it when speech ends or is cut off.
 * BuildVoiceText and BuildVoiceGuideSelectionText compose the comma-separated strings that get
 * spoken.
 */
using System.Text;
using System.Threading.Tasks;
using Tizen.Uix.Tts;
using Com.Quavilor.TV.NotificationApp.Models;

namespace Com.Quavilor.TV.NotificationApp.Voice
{
    class TtsHelper
    {
        internal static TtsHelper Instance
        {
            get
            {
                return instance;
            }
        }
        private static readonly TtsHelper instance = new TtsHelper();

        #region constructors
        /// <summary>
        /// Unprepare is called only when the state is neither Created nor Unavailable, and the
        /// client is disposed in either case.
        /// </summary>
        ~TtsHelper()
        {
            if (client != null)
            {
                if (client.CurrentState != State.Created && client.CurrentState != State.Unavailable)
                {
                    NotiLogger.Debug($"client.CurrentState: " + client.CurrentState.ToString());
                    client.Unprepare();
                }
                client.Dispose();
                client = null;
            }
        }
        #endregion

        #region variables
        private TtsClient client = null;
        private State previousState;
        private bool isUttPlaying;
        #endregion

        #region properties
        /// <summary>
        /// First access creates the client, hooks its three events and calls Prepare. A TTS setting
        /// that is off only logs a warning and does not stop creation. Errors are logged, and the
        /// getter returns whatever the field holds.
        /// </summary>
        private TtsClient Client
        {
            get
            {
                if (client == null)
                {
                    if (!SystemConfig.IsTTSON)
                    {
                        NotiLogger.Warn($"the VoiceGuide option is not enabled.");
                    }

                    try
                    {
                        client = new TtsClient()
                        {
                            CurrentMode = Mode.ScreenReader
                        };
                        client.StateChanged += OnVoiceGuideStateChanged;
                        client.UtteranceStarted += OnUtteranceStarted;
                        client.UtteranceCompleted += OnUtteranceCompleted;
                        client.Prepare();
                    }
                    catch (System.Exception e)
                    {
                        NotiLogger.Error(e.Message);
                    }
                }

                return client;
            }
            set => client = value;
        }
        #endregion

        #region methods
        /// <summary>
        /// The hide timer is stopped while speech plays, and isUttPlaying marks an utterance in
        /// progress for the state-change check.
        /// </summary>
        private void OnUtteranceStarted(object sender, UtteranceEventArgs e)
        {
            isUttPlaying = true;
            NotiLogger.Info($"Start");
            ViewManager.Instance.HideTimer.Stop();
        }

        /// <summary>
        /// Resets only a stopped timer, leaving a timer that is already running alone.
        /// </summary>
        private void OnUtteranceCompleted(object sender, UtteranceEventArgs e)
        {
            NotiLogger.Info($"Completed");
            isUttPlaying = false;
            if (ViewManager.Instance.HideTimer.State == ViewManager.ViewHideTimer.TimerState.Stop)
            {
                ViewManager.Instance.HideTimer.Reset();
            }
        }

        private void OnVoiceGuideStateChanged(object sender, StateChangedEventArgs e)
        {
            NotiLogger.Info($"Current : {e.Current} Prev : {e.Previous}");
            previousState = e.Previous;

            // Ready following Playing is logged as a cancel; if isUttPlaying is still true then,
            // the stopped timer is reset as it would be on completion.
            if (e.Current == State.Playing)
            {
                ViewManager.Instance.HideTimer.Stop();
            }
            else if (e.Current == State.Ready && e.Previous == State.Playing)
            {
                NotiLogger.Info($"VoiceGuide was canceled");
                if (isUttPlaying)
                {
                    if (ViewManager.Instance.HideTimer.State == ViewManager.ViewHideTimer.TimerState.Stop)
                    {
                        ViewManager.Instance.HideTimer.Reset();
                    }
                }
            }
        }


        /// <summary>
        /// Request to play voice-guide with <paramref name="toSpeak"/>
        /// </summary>
        public async void PlayVoiceGuide(string toSpeak)
        {
            // Because this is async void, callers cannot await it; Run catches its own exceptions.
            if (!SystemConfig.IsTTSON)
            {
                NotiLogger.Debug($"ttsOn is false do nothing");
                return;
            }

            // Null or empty text becomes a single space before it reaches AddText.
            if (toSpeak == null || toSpeak == "")
            {
                toSpeak = " ";
            }

            await Run(toSpeak);
        }

        /// <summary>
        /// Reads the field rather than the Client property, so it never creates a client; only a
        /// Playing or Paused client is stopped.
        /// </summary>
        public async void StopTTS()
        {
            if (client != null)
            {
                if (client.CurrentState == State.Playing || client.CurrentState == State.Paused)
                {
                    NotiLogger.Debug($"client.CurrentState: " + client.CurrentState.ToString());
                    client.Stop();
                }
            }
        }
        /// <summary>
        /// Starts with a comma and ends each part with one. For example, title Update, description
        /// Done and percent progress 30 of 120 give ",Update,Done,25%," followed by the please-wait
        /// text and a comma. Focused-item text is added only for an index inside FocusableItems. A
        /// null info or banner yields an empty string.
        /// </summary>
        internal static string BuildVoiceText(NotificationInfo info, UI.BannerGUI banner, int focusedItemIndex = 0)
        {
            if (info == null || banner == null)
            {
                NotiLogger.Info($"Invalid param : " + info + banner);
                return string.Empty;
            }

            StringBuilder sb = new StringBuilder(",");
            sb.Append(info.TitleText).Append(",").Append(info.DescriptionText).Append(",");

            if (info.HasPinInfo)
            {
                sb.Append(info.PinText);
                sb.Append(",");
            }

            if (info.HasAdditionInfo)
            {
                sb.Append(info.AdditionMessage);
                sb.Append(",");
            }

            if (info.BannerType == BannerViewType.Progress)
            {
                if (info.ItemValueType == NotificationInfo.ItemValueTypeEnum.Percent)
                {
                    sb.Append(((double)info.CurrentProgressValue / (double)info.MaxProgressValue) * 100).Append("%,").Append(NotificationAppTextResources.Resources.COM_SID_PLEASE_WAIT_DOT_KR_MEDIA).Append(",");
                }
                else if (info.ItemValueType == NotificationInfo.ItemValueTypeEnum.Time)
                {
                    sb.Append(info.ProgressTime).Append(",").Append(NotificationAppTextResources.Resources.COM_SID_PLEASE_WAIT_DOT_KR_MEDIA).Append(",");
                }
            }

            bool isFocusable = banner.btnContent != null && banner.btnContent.FocusableItems != null && banner.btnContent.FocusableItems.Length > 0;
            if (isFocusable && focusedItemIndex >= 0 && focusedItemIndex < banner.btnContent.FocusableItems.Length)
            {
                sb.Append(banner.btnContent.GetFocusableItemVoiceText(focusedItemIndex)).Append(",");
            }

            return sb.ToString();
        }
        #endregion

        #region helper
        /// <summary>
        /// Returns targetText, a comma and a space, then the checked or unchecked resource text.
        /// </summary>
        public string BuildVoiceGuideSelectionText(string targetText, bool isChecked)
        {
            return targetText + ", " + (isChecked ? NotificationAppTextResources.Resources.COM_TV_SID_CHECKED : NotificationAppTextResources.Resources.COM_TV_SID_UNCHECKED_KR_UN);
        }
        /// <summary>
        /// Prepares a Created client and stops a Playing or Paused one so it can reach Ready. If
        /// the client is not Ready, WaitFlag polls up to 10 times; the text is then played only in
        /// Ready and is otherwise just logged.
        /// </summary>
        private async Task Run(string contents)
        {
            try
            {
                NotiLogger.Info($"{contents}");
                NotiLogger.Info($"currentState: " + Client.CurrentState.ToString());
                switch (Client.CurrentState)
                {
                    case State.Created:
                        Client.Prepare();
                        break;
                    case State.Playing:
                    case State.Paused:
                        Client.Stop();
                        break;
                }

                if (Client.CurrentState != State.Ready)
                {
                    await WaitFlag(10);
                }

                if (Client.CurrentState == State.Ready)
                {
                    Client.AddText(contents, null, 0, 0);
                    Client.Play();
                }
                else
                {
                    NotiLogger.Debug($"tts is not played in current state: " + Client.CurrentState.ToString());
                }
            }
            catch (System.Exception e)
            {
                NotiLogger.Error(e.Message);
            }
        }

        /// <summary>
        /// Waits one second before each check, so a times of 10 means about 10 seconds at most. A
        /// times of zero or less never equals count, which leaves Ready as the only exit.
        /// </summary>
        private async Task WaitFlag(int times)
        {
            int count = 0;
            while (true)
            {
                NotiLogger.Debug("Wait" + " currentState: " + Client.CurrentState.ToString() + " /count: " + count.ToString());
                await Task.Delay(1000);
                count++;
                if (Client.CurrentState == State.Ready) { break; }

                if (count == times)
                {
                    NotiLogger.Debug("count : " + times.ToString() + "   expired");
                    break;
                }
            }
        }
        #endregion
    }
}
