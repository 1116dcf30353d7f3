/*
 * Provides one shared text-to-speech helper that reads focused UI components aloud when the
 * accessibility TTS setting is on. Init creates and prepares a Tizen TtsClient in notification
 * mode, then subscribes to changes of the accessibility setting and to NUI focus changes.
 * Preparation completes asynchronously: OnStateChanged marks the client prepared and plays any
 * text that Speak stored while the client was not ready. On each focus change, a text builder is
 * chosen by component name, or a default one by button type, and its result goes to Speak, which
 * interrupts any current speech. UnInit undoes what Init set up.
 */
using System;
using System.Collections.Generic;
using Tizen.Uix.Tts;
using Tizen.TV.System;
using static Tizen.NUI.FocusManager;
using Tizen.NUI.BaseComponents;

using Tizen.TV.FLUX.Component;
using Tizen.TV.App.ChannelList.ChannelListTextResources;
namespace Tizen.TV.App.ChannelList.Common
{
    public class TTSManager
    {
        /// <summary>
        /// Static so that the static default text builders can append its DisabledText; it must be
        /// set before a disabled button gains focus.
        /// </summary>
        public static ITTSLogic ittsLogic = null;
        TtsClient TTSClient = null;
        private bool IsTTSInited = false;
        public bool IsTTSOn = false;
        private bool IsTTSPrepared = false;
        /// <summary>
        /// Holds only the latest text spoken before the client was ready, so a later call
        /// overwrites an earlier pending one.
        /// </summary>
        private string textToSpeakWhenTTSPrepared = string.Empty;
        /// <summary>
        /// Keyed by component Name; each function receives the focused component and the focus
        /// event args, and returns the text to speak.
        /// </summary>
        private Dictionary<string, Func<Component, object, string>> CompCallbacks =
            new Dictionary<string, Func<Component, object, string>>();
        private const string TTSVconfKey = "db/setting/accessibility/tts";
        private TTSManager()
        {
        }
        ~TTSManager()
        {
            CompCallbacks.Clear();
        }
        /// <summary>
        /// Created eagerly on first use of the type; the private constructor makes this the only
        /// instance.
        /// </summary>
        private static readonly TTSManager TTSMgrInstance = new TTSManager();
        public static TTSManager Instance
        {
            get
            {
                return TTSMgrInstance;
            }
        }
        public void Init(ITTSLogic ittsLogic)
        {
            Logger.Debug("");
            // The logic object is replaced and initialized only when it differs from the current
            // one, so a null argument keeps the previous one.
            if (TTSManager.ittsLogic != ittsLogic)
            {
                if (ittsLogic != null)
                {
                    ittsLogic.Init();
                    TTSManager.ittsLogic = ittsLogic;
                }
                else
                {
                    Logger.Error("ittsLogic == null");
                }
            }
            // Skips all setup when the setting is on and a client was already prepared, which
            // avoids subscribing to the setting and focus events twice.
            if (IsTTSTurnedOn() && IsTTSInited)
            {
                Logger.Info("No need to init");
                return;
            }
            // A client that survives a failed Prepare is reused on the next Init rather than
            // created again.
            if (TTSClient == null)
            {
                try
                {
                    TTSClient = new TtsClient();
                    TTSClient.StateChanged += OnStateChanged;
                }
                catch (Exception e)
                {
                    Logger.Error("Exception: " + e.Message);
                    return;
                }
            }
            try
            {
                // If Prepare throws, IsTTSInited stays false and neither subscription is made.
                TTSClient.CurrentMode = Mode.Notification;
                TTSClient.Prepare();
                IsTTSInited = true;
                Vconf.NotifyKeyChanged(TTSVconfKey, OnTTSKeyChanged);
                Tizen.NUI.FocusManager.Instance.FocusChanged += OnFocusChanged;
            }
            catch (Exception e)
            {
                Logger.Error("Exception: " + e.Message);
                return;
            }
        }
        void OnStateChanged(object sender, StateChangedEventArgs e)
        {
            // Only the first Created-to-Ready transition counts; returning to Ready after playback
            // does not replay the pending text.
            if (e.Previous == State.Created && e.Current == State.Ready)
            {
                Logger.Debug("TTS Client is Ready from Created");
                if (!IsTTSPrepared)
                {
                    Logger.Debug("");
                    IsTTSPrepared = true; // Do set true first!
                    if (!string.IsNullOrEmpty(textToSpeakWhenTTSPrepared))
                    {
                        Logger.Debug("Say: \"" + textToSpeakWhenTTSPrepared + "\"");
                        try
                        {
                            // Text longer than the client's MaxTextSize is shortened at a word or
                            // punctuation boundary before queueing.
                            TTSClient.AddText(TruncateText(textToSpeakWhenTTSPrepared, TTSClient.MaxTextSize), null, 0, 0);
                            TTSClient.Play();
                            textToSpeakWhenTTSPrepared = string.Empty;
                        }
                        catch (Exception ex)
                        {
                            Logger.Error(ex.Message);
                            Logger.Error(ex.StackTrace);
                            Logger.Debug($"TTSClient.CurrentState={TTSClient.CurrentState}");
                        }
                    }
                }
            }
        }
        private string TruncateText(string text, uint textSize)
        {
            // Example: "abc de.fgh" with limit 6 searches backward from index 5, finds the space
            // at 3 and returns "abc". With no delimiter, or one only at index 0, the text is cut
            // to exactly textSize characters, so the result is never empty for non-empty input.
            if (text.Length <= textSize)
            {
                return text;
            }
            int lastDelimiterIndex = text.LastIndexOfAny(new char[] { ' ', '.', ',', ';' }, (int)textSize - 1);
            if (lastDelimiterIndex > 0)
            {
                return text.Substring(0, lastDelimiterIndex);
            }
            return text.Substring(0, (int)textSize);
        }
        public void UnInit()
        {
            Logger.Debug("");
            if (ittsLogic != null)
            {
                ittsLogic.UnInit();
            }
            else
            {
                Logger.Error("ittsLogic == null");
            }
            if (TTSClient != null)
            {
                TTSClient.StateChanged -= OnStateChanged;
                // Unprepare is called only once the client has moved past Created and is not
                // Unavailable.
                if (!(TTSClient.CurrentState == State.Created || TTSClient.CurrentState == State.Unavailable))
                {
                    TTSClient.Unprepare();
                }
                TTSClient.Dispose();
                TTSClient = null;
                // The setting and focus unsubscriptions happen only when a client exists.
                Vconf.IgnoreKeyChanged(TTSVconfKey, OnTTSKeyChanged);
                Tizen.NUI.FocusManager.Instance.FocusChanged -= OnFocusChanged;
                IsTTSInited = false;
            }
        }
        public void AddTTSCallback(string _objectName, Func<Component, object, string> _func)
        {
            Logger.Debug("_objectName=" + _objectName);
            // Registering a name again replaces its earlier function.
            CompCallbacks[_objectName] = _func;
        }
        public void RemoveTSCallback(string _objectName)
        {
            Logger.Debug("_objectName=" + _objectName);
            try
            {
                // Remove returns false for an unknown name; a null name throws
                // ArgumentNullException, which this ArgumentException handler catches.
                CompCallbacks.Remove(_objectName);
            }
            catch (ArgumentException ae)
            {
                Logger.Error("Exception: " + ae.Message);
                return;
            }
        }
        public void Speak(string _data)
        {
            // IsTTSOn is the value cached by the last IsTTSTurnedOn call, not a fresh read of the
            // setting.
            if (!IsTTSOn)
            {
                Logger.Error("TTS is OFF");
                return;
            }
            if (!IsTTSInited || !IsTTSPrepared)
            {
                if (!IsTTSInited)
                {
                    Logger.Debug("TTS Client is not initialized yet");
                }
                else
                {
                    Logger.Debug("TTS Client is not prepared yet");
                }
                // Empty text is dropped here and does not clear text already stored.
                if (!string.IsNullOrEmpty(_data))
                {
                    textToSpeakWhenTTSPrepared = _data;
                    Logger.Debug("Stored \"" + textToSpeakWhenTTSPrepared + "\" to read when TTS Client prepared");
                    return;
                }
                return;
            }
            // Stopping a Playing or Paused client lets the new text interrupt the current speech;
            // the state check below speaks only if the client is back in Ready.
            switch (TTSClient.CurrentState)
            {
                case State.Ready:
                    break;
                case State.Playing:
                    TTSClient.Stop();
                    break;
                case State.Paused:
                    TTSClient.Stop();
                    break;
                default:
                    break;
            }
            if (TTSClient.CurrentState == State.Ready)
            {
                Logger.Debug("Say: \"" + _data + "\"");
                // This check comes after stopping, so empty text still silences whatever was
                // playing.
                if (string.IsNullOrEmpty(_data))
                {
                    Logger.Error("Empty string to say");
                    return;
                }
                try
                {
                    TTSClient.AddText(TruncateText(_data, TTSClient.MaxTextSize), null, 0, 0);
                    TTSClient.Play();
                }
                catch (Exception e)
                {
                    Logger.Error(e.Message);
                    Logger.Error(e.StackTrace);
                    Logger.Debug($"TTSClient.CurrentState={TTSClient.CurrentState}");
                }
            }
            else
            {
                Logger.Error($"Current client state: {TTSClient.CurrentState}");
            }
        }
        public bool IsTTSTurnedOn()
        {
            bool isVconfTTSTurnedOn = false;
            // Also refreshes the IsTTSOn cache that Speak checks.
            Vconf.GetBool(TTSVconfKey, out isVconfTTSTurnedOn);
            Logger.Debug("Accessibility TTS setting: " + isVconfTTSTurnedOn);
            IsTTSOn = isVconfTTSTurnedOn;
            return isVconfTTSTurnedOn;
        }
        void OnTTSKeyChanged(IntPtr _node, IntPtr _userData)
        {
            // Turning the setting on starts Init only when no client is prepared; turning it off
            // does not call UnInit.
            if (IsTTSTurnedOn() && !IsTTSInited)
            {
                Init(ittsLogic);
            }
        }
        void OnFocusChanged(object sender, FocusChangedEventArgs e)
        {
            // Focus targets that are not FLUX Components are ignored.
            if (!(e.Current is Component ttsComponent))
            {
                return;
            }
            string compName = ttsComponent.Name;
            Logger.Debug("Focused component's name: " + compName);
            // Every name that starts with the option list item name maps to that single key, so
            // one registered function covers all option list items.
            if (ttsComponent.Name.StartsWith(OptionListView.TTSItemName))
            {
                Logger.Debug("Focused component's name: " + compName + " -> " + OptionListView.TTSItemName);
                compName = OptionListView.TTSItemName;
            }
            Func<Component, object, string> ttsFunc;
            // A function registered by name takes precedence over the default button text
            // builders.
            if (CompCallbacks.ContainsKey(compName))
            {
                Logger.Debug("TTS callback found");
                ttsFunc = CompCallbacks[compName];
            }
            else if (ttsComponent is ButtonBasicText
                || ttsComponent is ButtonDropDown
                )
            {
                Logger.Debug("TTS default callback found");
                // ButtonDropDown uses its own helper; other buttons use the ButtonBasicText helper.
                if (ttsComponent is ButtonDropDown)
                {
                    ttsFunc = DefaultButtonDropDownText;
                }
                else
                {
                    ttsFunc = DefaultButtonBasicTextText;
                }
            }
            else
            {
                Logger.Debug("TTS callback not found!");
                return;
            }
            // The focus event args are passed as the function's second argument.
            Speak(ttsFunc.Invoke(ttsComponent, e));
        }
        /// <summary>
        /// Builds "&lt;button text&gt;, &lt;button label resource&gt;" and appends the disabled
        /// text for a disabled button; any other component type yields an empty string, which Speak
        /// does not play.
        /// </summary>
        public static string DefaultButtonBasicTextText(Component c, object o)
        {
            if (c is ButtonBasicText buttonBasicText)
            {
                var textToSpeak = buttonBasicText.Text + ", " + TextResources.Resources.TV_SID_BUTTON;
                if (c.Disabled)
                {
                    textToSpeak += ittsLogic.DisabledText;
                }
                return textToSpeak;
            }
            return string.Empty;
        }
        /// <summary>
        /// Same result as the basic text builder, but for drop-down buttons.
        /// </summary>
        public static string DefaultButtonDropDownText(Component c, object o)
        {
            if (c is ButtonDropDown buttonDropDown)
            {
                var textToSpeak = buttonDropDown.Text + ", " + TextResources.Resources.TV_SID_BUTTON;
                if (c.Disabled)
                {
                    textToSpeak += ittsLogic.DisabledText;
                }
                return textToSpeak;
            }
            return string.Empty;
        }
    }
}
