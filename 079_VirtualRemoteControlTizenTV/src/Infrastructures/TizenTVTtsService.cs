/*
 * Speaks text through the Tizen TTS client, but only while the accessibility TTS setting is on.
 * Create prepares the client, tracks that setting, and sets up a 2000 ms timer and a vconf watch
 * on the voice-guide-playing key. Text that cannot be spoken yet is held in _postText. It is
 * spoken when the client first turns Ready, when the timer fires while the voice guide is idle, or
 * when the watched key changes after the timer found the guide busy. Destroy undoes Create.
 */
using System;
using Tizen.TV.System;
using Tizen.TV.System.Information;
using Tizen.Uix.Tts;
using VirtualRemoteControl.Core.Infrastructures;

namespace VirtualRemoteControl.TizenTV.Infrastructures
{
    public class TizenTVTtsService : ITtsService
    {
        private ILogger _logger;

        private bool _ttsOn = false;
        /// <summary>
        /// Set when the timer expired while the voice guide was playing. Cleared by the vconf
        /// callback or by ResetTTSPending.
        /// </summary>
        private bool _isPending = false;
        private TtsClient _client = null;
        /// <summary>
        /// Holds only one deferred text, so a later deferral overwrites an earlier one and only the
        /// newest is spoken.
        /// </summary>
        private string _postText = null;
        private ISystemInfoManager _sysMgr;
        private TizenTVTimer _ttsReadTimer;
        /// <summary>
        /// Used as milliseconds by the timer, so the deferral delay is 2000 ms.
        /// </summary>
        private const uint TTSReadSeconds = 2000;

        public TizenTVTtsService(ILogger logger, ISystemInfoManager sysMgr)
        {
            _logger = logger;
            _sysMgr = sysMgr;
        }

        public void Create()
        {
            _logger.TraceBegin();

            // If construction throws, _client stays null. The rest of Create is then skipped, and
            // a later Read tries Create again.
            try
            {
                _client = new TtsClient();
            }
            catch (Exception e)
            {
                _logger.Error(e.Message);
            }

            if (_client != null)
            {
                _client.StateChanged += _client_StateChanged;
                // Preparation completes asynchronously. Until StateChanged reports Ready, the
                // client stays Created and Read only stores text.
                _client.Prepare();

                SystemSettings.GetValueBool(SystemSettingsKey.AccessibilityTtsEnabled, out _ttsOn);
                _logger.Info($"{_ttsOn}");

                SystemSettings.SetChangedCb(SystemSettingsKey.AccessibilityTtsEnabled, OnAccessibilityChanged, IntPtr.Zero);
                SetVoiceGuidePlayingDoneCB();
            }

            _logger.TraceEnd();
        }

        public void Destroy()
        {
            _logger.TraceBegin();
            // Stop runs first so current speech ends and deferred text is dropped before the
            // client is disposed.
            Stop();

            if (_client != null)
            {
                SystemSettings.UnsetChangedCb(SystemSettingsKey.AccessibilityTtsEnabled);
                UnsetVoiceGuidePlayingDoneCB();
                _client.StateChanged -= _client_StateChanged;
                _client.Dispose();
                _client = null;
            }

            _logger.TraceEnd();
        }

        public void Read(string text)
        {
            // With the setting off, the call returns before any lazy Create, so the client is not
            // even built.
            if (!IsTtsOn()) return;

            if (_client == null)
            {
                Create();
            }
            _logger.Info(text);

            if (_client != null)
            {
                switch (_client.CurrentState)
                {
                    // While still preparing, the text is kept for _client_StateChanged, and a
                    // newer Read before Ready replaces it.
                    case State.Created:
                        _postText = text;
                        break;
                    case State.Ready:
                        // The skip flag is consumed once. The text is deferred and the timer
                        // restarted, so it is spoken about 2000 ms later unless the voice guide is
                        // still playing.
                        if (_sysMgr.GetSkipTts())
                        {
                            _logger.Info("tts skip");
                            _sysMgr.InitializeSkipTts(false);
                            _ttsReadTimer?.ReStart(TTSReadSeconds);
                            _postText = text;
                        }
                        else
                        {
                            // Stopping the timer and clearing the pending flag keeps an earlier
                            // deferral from being spoken over this text by the timer or
                            // voice-guide path.
                            ResetTTSPending();
                            _client.AddText(text, null, 0, 0);
                            _client.Play();
                        }
                        break;
                    case State.Playing:
                        if (_sysMgr.GetSkipTts())
                        {
                            _logger.Info("tts skip");
                            _sysMgr.InitializeSkipTts(false);
                            _ttsReadTimer?.ReStart(TTSReadSeconds);
                            _postText = text;
                        }
                        else
                        {
                            ResetTTSPending();
                            // Current speech is cut off, so the newest text always wins over the
                            // one playing.
                            _client.Stop();
                            _client.AddText(text, null, 0, 0);
                            _client.Play();
                        }
                        break;
                    // In any other state, such as Paused, the text is dropped.
                    default:
                        break;
                }
            }
        }

        public void Stop()
        {
            _logger.TraceBegin();
            if (_client != null)
            {
                _logger.Info($"{_client.CurrentState}");
                // The client is only told to stop when it is Playing or Paused.
                if (_client.CurrentState == State.Playing || _client.CurrentState == State.Paused)
                {
                    _client.Stop();
                }
            }
            // Clearing the deferred text and the pending flag ensures nothing queued plays after
            // Stop.
            _postText = null;
            ResetTTSPending();
            _logger.TraceEnd();
        }

        private void _client_StateChanged(object sender, StateChangedEventArgs e)
        {
            _logger.Info($"state from {e.Previous} to {e.Current}");

            // Only the first Created to Ready transition speaks deferred text. Later transitions
            // are logged only.
            if (e.Previous == State.Created)
            {
                if (e.Current == State.Ready && _postText != null)
                {
                    if (_client != null)
                    {
                        // In the skip case _postText is kept, and the restarted timer reads it
                        // later through OnVoiceGuideTimerEvent.
                        if (_sysMgr.GetSkipTts())
                        {
                            _logger.Info("tts skip");
                            _sysMgr.InitializeSkipTts(false);
                            _ttsReadTimer?.ReStart(TTSReadSeconds);
                        }
                        else
                        {
                            _logger.Info("read last text: " + _postText);
                            ResetTTSPending();
                            _client.AddText(_postText, null, 0, 0);
                            _client.Play();
                            _postText = null;
                        }
                    }
                }
            }
        }

        private void SetVoiceGuidePlayingDoneCB()
        {
            _ttsReadTimer = new TizenTVTimer(_logger);
            _ttsReadTimer.Create(TTSReadSeconds, OnVoiceGuideTimerEvent);

            // VoiceGuidePlayingDoneCB runs on each change of this key.
            Vconf.NotifyKeyChanged("memory/tts/engine/voice-guide-playing", VoiceGuidePlayingDoneCB, IntPtr.Zero);
        }

        private void UnsetVoiceGuidePlayingDoneCB()
        {
            _ttsReadTimer.Destroy();
            Vconf.IgnoreKeyChanged("memory/tts/engine/voice-guide-playing", VoiceGuidePlayingDoneCB);
        }

        private void ReadLastText()
        {
            if (_postText != null && _client != null)
            {
                // Text is only added in the Ready state. If the client is not Ready after
                // stopping, the deferred text is still cleared and thus lost.
                if (_client.CurrentState == State.Playing)
                {
                    _client.Stop();
                }
                if (_client.CurrentState == State.Ready)
                {
                    _logger.Info("read last text: " + _postText);
                    _client.AddText(_postText, null, 0, 0);
                    _client.Play();
                }
                _postText = null;
            }
        }

        private void OnVoiceGuideTimerEvent()
        {
            bool b = false;
            _logger.Error("voice guide timer expired");
            // GetBool returning 0 means the key was read. If the read fails or the guide is idle,
            // the text is read now. If the guide is playing, reading waits for the key's next
            // change.
            if (Vconf.GetBool("memory/tts/engine/voice-guide-playing", out b) == 0)
            {
                if (b)
                {
                    _logger.Error("voice guide is working, pending");
                    _isPending = true;
                    return;
                }
            }
            ReadLastText();
        }

        private async void VoiceGuidePlayingDoneCB(IntPtr node, IntPtr userData)
        {
            _logger.Error($"{_isPending}");
            // A key change with nothing pending, such as one not preceded by a timer expiry, does
            // nothing.
            if (_isPending)
            {
                _isPending = false;
                ReadLastText();
            }
        }

        public bool IsTtsOn()
        {
            _logger.Info($"{_ttsOn}");
            return _ttsOn;
        }

        private void ResetTTSPending()
        {
            _isPending = false;
            _ttsReadTimer?.Stop();
        }

        /// <summary>
        /// Keeps _ttsOn current, so IsTtsOn and Read follow the setting without recreating the
        /// client.
        /// </summary>
        private void OnAccessibilityChanged(SystemSettingsKey node, IntPtr userData)
        {
            SystemSettings.GetValueBool(SystemSettingsKey.AccessibilityTtsEnabled, out _ttsOn);
            _logger.Info($"{_ttsOn}");
        }
    }
}
