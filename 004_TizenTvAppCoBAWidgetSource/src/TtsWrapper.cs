/*
 * Speaks text through the platform TTS client in screen-reader mode, but only while the TTS_ON
 * config bool is true. A single shared instance registers itself as a listener for that key, so
 * OnChange keeps a cached flag current after FlagEnable first reads it. Play checks the flag,
 * creates and prepares the client on first use once the session bus reports ready, then hands the
 * text to Run. Run stops any speech in progress, or prepares a client still in Created, waits up
 * to ten seconds for Ready, then queues and plays the text. Errors from creating, preparing and
 * playing are logged and never rethrown.
 */
using System;
using System.Threading.Tasks;

using Tizen.Applications;
using Tizen.Uix.Tts;
using Tizen.TV.System.SysEvent;
using Tizen.TV.Service.CoBA.Common;


namespace Tizen.Tv.App.CoBA.Widget.Source
{
    public class TtsWrapper : IConfigBoolListener
    {
        /// <summary>
        /// Built eagerly with the class, so the constructor's listener registration runs once for
        /// the whole process.
        /// </summary>
        private static readonly TtsWrapper instance = new TtsWrapper();

        private TtsClient client = null;
        /// <summary>
        /// Null until the first FlagEnable call reads the config; from then on OnChange overwrites
        /// it on every TTS_ON change.
        /// </summary>
        private bool? ttsOn = null;

        public static TtsWrapper GetInstance()
        {
            return instance;
        }

        private TtsWrapper()
        {
            FSConfigAdapter.GetInstance().RegisterConfigBoolChanged(FSConfigAdapter.BoolKey.TTS_ON, this);
        }

        /// <summary>
        /// Unprepare is skipped in Created and Unavailable; in any other state it runs before
        /// Dispose, and the listener is removed last.
        /// </summary>
        ~TtsWrapper()
        {
            if (client != null)
            {
                if (client.CurrentState != State.Created && client.CurrentState != State.Unavailable)
                {
                    FSLogger.InfoC($"client.CurrentState: {FSLogger.GetEnumName(client.CurrentState)}");
                    client.Unprepare();
                }

                client.Dispose();
                client = null;
            }
            FSConfigAdapter.GetInstance().UnregisterConfigBoolChanged(FSConfigAdapter.BoolKey.TTS_ON, this);
        }

        /// <summary>
        /// Changes to any key other than TTS_ON leave the cache untouched.
        /// </summary>
        public void OnChange(FSConfigAdapter.BoolKey key, bool changedValue)
        {
            if (key == FSConfigAdapter.BoolKey.TTS_ON)
            {
                ttsOn = changedValue;
            }
        }

        /// <summary>
        /// Only the first call, or a call before any change notice, reaches GetConfigBool; later
        /// calls return the cached value.
        /// </summary>
        public bool FlagEnable()
        {
            if (ttsOn == null)
            {
                FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.TTS_ON, out bool value);
                ttsOn = value;
            }
            return (bool)ttsOn;
        }

        /// <summary>
        /// Async void, so callers cannot await it; when the session bus is not ready, the speech
        /// is skipped and logged.
        /// </summary>
        public async void Play(string contents)
        {
            if (!FlagEnable())
            {
                FSLogger.InfoC("ttsOn is false do nothing");
                return;
            }
            // Null or empty text becomes one space, so Play still goes through Run and stops
            // whatever is currently being spoken.
            if (contents == null || contents == "")
            {
                contents = " ";
            }
            FSLogger.InfoC($"Current call plays total content = {contents}");

            // The client is built only once; if the TtsClient constructor throws it stays null and
            // the next Play retries, while a failed Prepare leaves it in Created for Run to
            // prepare again.
            if (client == null)
            {
                using (new CheckTime("CT:Wait SESSION_BUS ready"))
                {
                    // A result of 0 means the bus is not ready; returning here skips both creation
                    // and speech, and the next Play waits again.
                    var ret = SysEvent.WaitDbusReady(SysEvent.BusType.Session, 10000);
                    if (ret == 0)
                    {
                        FSLogger.ErrorC("SESSION_BUS is not ready");
                        return;
                    }
                }

                try
                {
                    client = new TtsClient();
                    client.CurrentMode = Mode.ScreenReader;
                    client.Prepare();
                }
                catch (InvalidOperationException e)
                {
                    if (e.Message == "AudioPolicyBlocked")
                        FSLogger.ErrorC("AudioPolicyBlocked do nothing");
                    else
                        FSLogger.Exception(e);
                }
                catch(Exception e)
                {
                    FSLogger.Exception(e);
                }
            }

            // Reached even when creation failed; a null client then spends the full ten-second
            // wait in Run and only logs that nothing was played.
            await Run(contents);
        }

        private async Task Run(string contents)
        {
            try
            {
                FSLogger.InfoC($"Contents : {contents}");
                FSLogger.InfoC($"currentState: {FSLogger.GetEnumName(client?.CurrentState)}");
                // Created gets Prepare; Playing and Paused get Stop so the new text replaces the
                // old speech; other states are left alone.
                State? currentState = client?.CurrentState;
                if (currentState != null)
                {
                    State state = (State)currentState;
                    switch (state)
                    {
                        case State.Created:
                            {
                                client.Prepare();
                                break;
                            }
                        case State.Playing:
                        case State.Paused:
                            {
                                client.Stop();
                                break;
                            }
                        default:
                            {
                                break;
                            }
                    }
                }
                currentState = null;
                
                // Prepare and Stop may not reach Ready at once, so the state is polled instead of
                // assumed.
                if (client?.CurrentState != State.Ready)
                    await WaitFlag(10);

                if (client?.CurrentState == State.Ready)
                {
                    client.AddText(contents, null, 0, 0);
                    client.Play();
                }
                else
                {
                    FSLogger.InfoC($"tts is not played current state: {FSLogger.GetEnumName(client?.CurrentState)}");
                }
            }
            catch (InvalidOperationException e)
            {
                if (e.Message == "AudioPolicyBlocked")
                    FSLogger.ErrorC("AudioPolicyBlocked do nothing");
                else
                    FSLogger.Exception(e);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }
        /// <summary>
        /// State is checked after each one-second delay, so with times 10 and Ready reached at 3.5
        /// s the loop exits on the fourth check, about 4 s in; only a positive times bounds the
        /// wait.
        /// </summary>
        private async Task WaitFlag(int times)//Unit: s
        {
            int count = 0;
            while (true)
            {
                FSLogger.InfoC($"Wait currentState: {FSLogger.GetEnumName(client?.CurrentState)} /count: {count}");
                await Task.Delay(1000);
                count++;
                if (client?.CurrentState == State.Ready)
                {
                    break;
                }
                else if (count == times)
                {
                    FSLogger.InfoC($"count : {times}   expired");
                    break;
                }
            }
        }
    }
}
