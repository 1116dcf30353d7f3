using System;
using Tizen.TV.Service.CoBA.Common;
using Tizen.Uix.Tts;

namespace Tizen.TV.App.Menu
{
    /// <summary>
    /// The menu's voice guide: speaks a text through the TTS client while the accessibility voice guide
    /// (vconf db/setting/accessibility/tts) is on; a later text replaces the one being spoken.
    /// </summary>
    internal class TTSWrapper
    {
        private static TTSWrapper instance;
        private TtsClient client;
        private Tizen.NUI.Timer delayTimer;

        public static TTSWrapper Instance => instance ??= new TTSWrapper();

        /// <summary>Whether the voice guide is on.</summary>
        public static bool TTSOn
        {
            get
            {
                global::Tizen.TV.System.Vconf.GetBool("db/setting/accessibility/tts", out bool on);
                return on;
            }
        }

        /// <summary>Whether the focused item is read again after a page's intro.</summary>
        public static bool ReadFocusedItemAgain { get; set; }

        /// <summary>The last text sent to the TTS engine.</summary>
        public string LastText { get; private set; }

        /// <summary>Speaks text after delay milliseconds (0: at once); nothing while the voice guide is off.</summary>
        public void Play(string text, uint delay = 0, Action started = null, Action finished = null)
        {
            if (string.IsNullOrEmpty(text) || !TTSOn)
            {
                return;
            }
            FSLogger.InfoC("TTS Play [%s1] delay %d1", text, delay);
            delayTimer?.Stop();
            if (delay > 0)
            {
                // Spoken on the loop once the delay has passed, unless a later text comes first.
                delayTimer = new Tizen.NUI.Timer(delay);
                delayTimer.Tick += (s, e) =>
                {
                    Play(text, 0, started, finished);
                    return false;
                };
                delayTimer.Start();
                return;
            }
            LastText = text;
            try
            {
                client ??= new TtsClient();
                client.Stop();
                client.AddText(text, null, 0, 0);
                client.Play();
                started?.Invoke();
                finished?.Invoke();
            }
            catch (Exception e)
            {
                FSLogger.Error("TTS failed: " + e.Message);
            }
        }

        /// <summary>Speaks text in the default voice at once.</summary>
        public void DefaultPlay(string text, uint delay = 0, Action started = null, Action finished = null)
        {
            Play(text, delay, started, finished);
        }

        public void Stop()
        {
            delayTimer?.Stop();
            try
            {
                client?.Stop();
            }
            catch (Exception e)
            {
                FSLogger.Error("TTS stop failed: " + e.Message);
            }
        }
    }
}
