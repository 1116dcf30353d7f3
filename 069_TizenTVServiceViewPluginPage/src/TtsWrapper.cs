/*
 * Speaks UI text through one Tizen TTS client in screen-reader mode, reached through the static
 * instance. Play first filters on first focus in the background, the focus flag and the cached Tts
 * config value. It then joins Front and Back fragments into one utterance, with a 500 ms timer
 * that speaks a lone Back fragment if no Front arrives. The text goes to Run through
 * FSEventManager.Send. Run stops current speech or requests Prepare, then either queues and starts
 * the text through AddTextAndPlay or parks it in waitingContents until TtsStateChanged sees Ready.
 * Text of 1900 characters or more is cut into 1800-character pieces before queuing.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.TV.NUI;
using Tizen.Uix.Tts;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System.SysEvent;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    internal class TtsWrapper : IConfigBoolListener, FSPowerManager.IListener
    {
        /// <summary>
        /// Returns the single object built by the static initializer; the private constructor is
        /// only called there.
        /// </summary>
        internal static TtsWrapper GetInstance()
        {
            return instance;
        }

        private static readonly TtsWrapper instance = new TtsWrapper();
        private Tizen.Uix.Tts.TtsClient client = null;
        private Tizen.NUI.Timer waitFrontContentTimer = null;
        /// <summary>
        /// frontContent and backContent hold a Front or Back fragment while its partner has not
        /// arrived; both go back to null once an utterance is built.
        /// </summary>
        private string frontContent = null;
        private string backContent = null;
        /// <summary>
        /// Text that Run could not play because the client was not Ready; TtsStateChanged plays it
        /// on the next Ready state, and each Play call clears it first.
        /// </summary>
        private string waitingContents = "";
        /// <summary>
        /// True while a scheduled Run has not finished; Play calls made meanwhile do not schedule
        /// another Run, so their text is not spoken.
        /// </summary>
        private bool waitTtsPlay = false;
        /// <summary>
        /// Cached Tts config value; null means not read yet, filled lazily by FlagEnable and later
        /// changed by OnChange and AddTextAndPlay.
        /// </summary>
        private bool? ttsOn = null;
        /// <summary>
        /// Texts shorter than this are queued whole; longer ones are cut into pieces of this size
        /// minus 100.
        /// </summary>
        private readonly uint maxTextSize = 1900;
        /// <summary>
        /// Text held back on first focus while the power state is Background, replayed by
        /// OnPowerChange.
        /// </summary>
        private string standbyTtsString = null;
        private FSPowerManager pm = null;

        private TtsWrapper()
        {
            // Waits 500 ms for a Front fragment after a Back fragment arrives; the tick handler
            // returns false, so it fires once per Start.
            waitFrontContentTimer = new Tizen.NUI.Timer(500);
            waitFrontContentTimer.Tick += WaitFrontContentTimerTick;
            // Changes to the Tts key arrive in OnChange and keep ttsOn current.
            FSConfigAdapter.GetInstance().RegisterConfigBoolChanged(FSConfigAdapter.BoolKey.Tts, this);
        }
        ~TtsWrapper()
        {
            if (client != null)
            {
                // Unprepare is skipped for a client still in Created or Unavailable; the handler
                // is detached before Dispose so no later state events reach this object.
                if (client.CurrentState != Tizen.Uix.Tts.State.Created && client.CurrentState != Tizen.Uix.Tts.State.Unavailable)
                {
                    FSLogger.DebugC("client.CurrentState: %s1", FSLogger.GetEnumName(client.CurrentState));
                    client.Unprepare();
                }

                client.StateChanged -= TtsStateChanged;
                client.Dispose();
                client = null;
            }

            FSConfigAdapter.GetInstance().UnregisterConfigBoolChanged(FSConfigAdapter.BoolKey.Tts, this);
        }

        /// <summary>
        /// Override IConfigBoolListener - OnChange
        /// </summary>
        /// <param name="key">BoolKey</param>
        /// <param name="changedValue">changed value</param>
        public void OnChange(FSConfigAdapter.BoolKey key, bool changedValue)
        {
            // Only the Tts key updates the cache; the new value applies from the next FlagEnable
            // call, including in a Run already scheduled.
            if (key == FSConfigAdapter.BoolKey.Tts)
            {
                ttsOn = changedValue;
                FSLogger.ErrorC("tts = %s1", changedValue ? "TRUE" : "FALSE");
            }
        }

        internal bool FlagEnable()
        {
            // Config is read only on the first call; after that the cached value is returned until
            // OnChange or AddTextAndPlay changes it.
            if (ttsOn == null)
            {
                bool isTtsOn = false;
                FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.Tts, out isTtsOn);
                ttsOn = isTtsOn;
                FSLogger.ErrorC("tts = %s1", isTtsOn ? "TRUE" : "FALSE");
            }

            return ttsOn.Value;
        }

        internal void Play(string contents, TtsPlayer.ContentPosition position = TtsPlayer.ContentPosition.Total)
        {
            // A new FSPowerManager is made on every call and kept in pm, which OnPowerChange later
            // queries.
            pm = new FSPowerManager();
            // On first focus in the background the text is parked and a power listener is
            // registered on a parallel task; FirstFocus stays true so OnPowerChange knows the
            // replay is pending.
            if (CurrentState.FirstFocus && pm.PowerState() == FSPowerManager.State.Background)
            {
                // wait unlock
                standbyTtsString = contents;
                FSParallelThread.Task((o) => { pm.SetListener(this); return null; }, null, false, 5000);
                return;
            }

            // Cleared only after the background check, so later calls no longer wait for the
            // foreground.
            CurrentState.FirstFocus = false;

            FSLogger.InfoC("play %s1", contents);

            // Drops text still waiting for Ready, so only the newest request can be spoken.
            waitingContents = "";

            if (!CurrentState.TtsEnabled)
            {
                FSLogger.DebugC("csfs isn't focused, no need play tts");
                return;
            }

            if (!FlagEnable())
            {
                FSLogger.DebugC("ttsOn is false do nothing");
                return;
            }

            // Null or empty text becomes one space, which passes Run's emptiness check.
            if (contents == null || contents == "")
            {
                contents = " ";
            }

            // Can't control time of FocusChanged function starting, So wait other side contents after timer
            if (position == TtsPlayer.ContentPosition.Front)
            {
                // Example: Front "A" arriving first is stored and the call returns; a later Back
                // "B" finds frontContent set and speaks "A, B". If Back "B" came first, Front "A"
                // builds "A, B" here and stops the waiting timer below.
                if (backContent == null)
                {
                    FSLogger.DebugC("Wait back content, current content is %s1", contents);
                    frontContent = contents;
                    return;
                }
                else
                {
                    contents += ", " + backContent;
                }
            }
            else if (position == TtsPlayer.ContentPosition.Back)
            {
                // A second Back fragment while one is already waiting is dropped.
                if (backContent != null)
                {
                    return;
                }
                else if (frontContent == null)
                {
                    // A lone Back fragment starts the timer; with no Front within 500 ms the tick
                    // speaks it alone.
                    FSLogger.DebugC("Wait front content, current content is %s1", contents);
                    backContent = contents;
                    waitFrontContentTimer.Start();
                    return;
                }
                else
                {
                    contents = frontContent + ", " + contents;
                }
            }
            else
            {
                FSLogger.DebugC("Current call plays total content = %s1", contents);
            }
            // Reached only with a complete utterance, so both fragments and the timer are reset.
            frontContent = null;
            backContent = null;
            waitFrontContentTimer.Stop();

            // Create client
            if (client == null)
            {
                using (new CheckTime("CT:Wait SESSION_BUS ready"))
                {
                    // A result of 0 means the session bus is not ready; the method returns with
                    // client still null, so the next Play tries again.
                    if (SysEvent.WaitDbusReady(SysEvent.BusType.Session, 10000) == 0)
                    {
                        FSLogger.ErrorC("SESSION_BUS is not ready!!");
                        return;
                    }
                }

                // Failures are logged, not rethrown; if the constructor threw, client stays null
                // and Run returns early.
                try
                {
                    client = new Tizen.Uix.Tts.TtsClient();
                    client.CurrentMode = Tizen.Uix.Tts.Mode.ScreenReader;
                    client.StateChanged += TtsStateChanged;
                    FSLogger.ErrorC("Request to prepare by client creation");
                    // Prepare completes asynchronously; the move to Ready arrives through
                    // TtsStateChanged, which plays any parked waitingContents.
                    client.Prepare();
                }
                catch (InvalidOperationException e)
                {
                    FSLogger.ErrorC("InvalidOperation[State=%s1], msg:%s2", FSLogger.GetEnumName(client?.CurrentState), e.Message);
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
            }

            if (!waitTtsPlay)
            {
                waitTtsPlay = true;
                // The lambda captures contents as built here; waitTtsPlay is reset only after the
                // awaited Run finishes.
                FSEventManager.Send(async (FSEventManager.Object o) => { await Run(contents); waitTtsPlay = false; });
            }
        }

        public void OnPowerChange(FSPowerManager.State current, FSPowerManager.State previous)
        {
            // Tests the current power state, not the passed values; on Foreground with FirstFocus
            // still set, the parked text goes back through TtsPlayer.Play and this listener is
            // removed.
            if (CurrentState.FirstFocus && pm.PowerState() == FSPowerManager.State.Foreground)
            {
                TtsPlayer.Play(standbyTtsString);
                pm.RemoveListener(this);
            }
        }

        /// <summary>
        /// Re-checks the flag and the client because either may have changed since Play scheduled
        /// this call.
        /// </summary>
        private async Task Run(string contents)
        {
            FSLogger.InfoC("run %s1", contents);

            if (!FlagEnable())
            {
                FSLogger.ErrorC("tts off!");
                return;
            }

            if (client == null)
            {
                FSLogger.ErrorC("Client is not created!");
                return;
            }

            try
            {
                FSLogger.DebugC("state=[%s1], Contents=[%s2]", FSLogger.GetEnumName(client.CurrentState), contents);
                // Created requests Prepare; Playing or Paused is stopped so the new text replaces
                // current speech; other states pass unchanged.
                switch (client.CurrentState)
                {
                    case Tizen.Uix.Tts.State.Created:
                        {
                            FSLogger.ErrorC("Request to prepare by Created state");
                            client.Prepare();
                            break;
                        }
                    case Tizen.Uix.Tts.State.Playing:
                    case Tizen.Uix.Tts.State.Paused:
                        {
                            client.Stop();
                            break;
                        }
                    default:
                        break;
                }

                // Text is queued only if the client is Ready at this point; otherwise it waits in
                // waitingContents until TtsStateChanged reports Ready, for example after Prepare
                // finishes.
                if (client.CurrentState == Tizen.Uix.Tts.State.Ready && !string.IsNullOrEmpty(contents))
                {
                    AddTextAndPlay(contents);
                }
                else
                {
                    waitingContents = contents;
                    FSLogger.ErrorC("tts is not played current state: %s1", FSLogger.GetEnumName(client.CurrentState));
                }
            }
            catch (InvalidOperationException e)
            {
                FSLogger.ErrorC("InvalidOperation[State=%s1], msg:%s2", FSLogger.GetEnumName(client.CurrentState), e.Message);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// Fires when no Front fragment came within 500 ms; Play with the default Total position
        /// speaks backContent alone and clears it, and returning false stops the timer repeating.
        /// </summary>
        private bool WaitFrontContentTimerTick(object o, EventArgs args)
        {
            Play(backContent);
            return false;
        }

        /// <summary>
        /// Acts only on Ready, flushing text that Run parked; clearing waitingContents afterwards
        /// keeps it from being spoken twice.
        /// </summary>
        private void TtsStateChanged(object sender, Tizen.Uix.Tts.StateChangedEventArgs e)
        {
            if (client == null)
            {
                FSLogger.ErrorC("tts client null");
                return;
            }

            if (client.CurrentState != Tizen.Uix.Tts.State.Ready)
            {
                return;
            }

            if (!string.IsNullOrEmpty(waitingContents))
            {
                AddTextAndPlay(waitingContents);
                waitingContents = "";
            }
        }

        private void AddTextAndPlay(string contents)
        {
            // With the screen reader off, ttsOn is forced to false, so Play and Run stop early
            // until OnChange delivers a new Tts value.
            if (!client.IsScreenReaderOn)
            {
                FSLogger.ErrorC("VoiceGuide Off");
                ttsOn = false;
                return;
            }

            try
            {
                // Example: a 1899-character text is queued whole; 1900 or more goes through
                // getSplitStringArray.
                if (contents.Length < maxTextSize)
                {
                    // Add the smallish string to playlist
                    client.AddText(contents, null, 0, 0);
                }
                else
                {
                    // Split that long string into chunks of smallish strings
                    IEnumerable<string> chunkLongStrings = null;
                    if (getSplitStringArray(contents, out chunkLongStrings))
                    {
                        foreach (string chunk in chunkLongStrings)
                        {
                            FSLogger.InfoC("---CHUNK[%s1]CHUNK---", chunk);
                            // Add each chunk of smallish strings to playlist
                            client.AddText(chunk, null, 0, 0);
                        }
                    }
                }

                // Start tts
                client.Play();
            }
            catch (InvalidOperationException e)
            {
                FSLogger.ErrorC("InvalidOperation[State=%s1], msg:%s2", FSLogger.GetEnumName(client.CurrentState), e.Message);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// Cuts longString into consecutive 1800-character pieces, the last one shorter, and
        /// returns false with a null sequence if there is no client. Example: 4000 characters give
        /// (4000 + 1799) / 1800 = 3 pieces of 1800, 1800 and 400. The sequence is lazy, so the
        /// substrings are made while AddTextAndPlay enumerates it.
        /// </summary>
        private bool getSplitStringArray(string longString, out IEnumerable<string> splitStringArray)
        {
            int chunkSize;

            splitStringArray = null;
            if (client == null)
            {
                FSLogger.ErrorC("tts client null");
                return false;
            }

            // Get the chunksize of smallish string
            chunkSize = ((int)maxTextSize - 100);

            // Split that long string into chunks of smallish strings
            splitStringArray = Enumerable.Range(0, (longString.Length + chunkSize - 1) / chunkSize).Select(i => longString.Substring(i * chunkSize, Math.Min(chunkSize, longString.Length - i * chunkSize)));

            return true;
        }
    }
}
