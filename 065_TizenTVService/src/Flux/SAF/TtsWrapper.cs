/*
 * Wraps one TTS client in screen-reader mode, gated by the accessibility TTS setting read from
 * vconf. The constructor creates the client and watches the setting, and Init prepares the client
 * once the setting is on, either directly or from the change callback. Play checks the setting and
 * hands text to Run, which brings the client to Ready, splits the text into chunks that fit the
 * engine's limit, queues them and plays. When the client is not yet Ready the text is parked, and
 * TtsStateChanged plays it on the next Ready transition. Deinitialize stops watching the setting
 * and releases the client.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Tizen.Uix.Tts;
using Tizen.TV.System;

namespace Tizen.TV.Service.Flux.SAF
{
    public class TtsWrapper
    {
        /// <summary>
        /// Created at type initialization, so the client is built and the vconf watch registered on
        /// first use of the class.
        /// </summary>
        private static readonly TtsWrapper instance = new TtsWrapper();

        public static TtsWrapper GetInstance()
        {
            return instance;
        }

        private TtsClient client = null;
        private string strNeedRead = null;
        /// <summary>
        /// Starting limit in bytes. getMaxText replaces it with the client's reported MaxTextSize
        /// the first time it runs while the client is Ready.
        /// </summary>
        private uint maxTextSize = 1900;
        /// <summary>
        /// Set once Init has prepared the client. Play and Stop do nothing until it is true.
        /// </summary>
        private Boolean bTtsInit = false;

        public TtsWrapper()
        {
            SAFLogger.Log("new TtsClient start");
            try
            {
                // A failure leaves client null, and every public operation then logs and returns
                // early.
                client = new TtsClient();
            }
            catch (Exception e)
            {
                SAFLogger.Log("new TtsClient error" + e);
            }
            SAFLogger.Log("new TtsClient end");
            Vconf.NotifyKeyChanged("db/setting/accessibility/tts", ttsChangedCallBack, IntPtr.Zero);
        }

        public uint GetMaxTextSize()
        {
            return maxTextSize;
        }

        public void Init()
        {
            SAFLogger.Log("init in~");
            try
            {
                if (client == null)
                {
                    SAFLogger.Log("tts client null");
                    return;
                }

                // Skips when the setting is off or the client was already prepared, so repeated
                // calls do not attach the event handlers twice.
                if (!isTtsOn() || bTtsInit)
                {
                    SAFLogger.Log("Tts is off");
                    return;
                }

                client.CurrentMode = Mode.ScreenReader;
                client.StateChanged += TtsStateChanged;
                client.ErrorOccurred += ErrorOccuredChanged;
                // Prepare moves the client toward Ready asynchronously. Text that arrives before
                // then is held in strNeedRead by Run.
                client.Prepare();
                bTtsInit = true;
            }
            catch (Exception e)
            {
                SAFLogger.Log("new TtsClient error" + e.Message);
            }
            SAFLogger.Log("init out");
        }

        /// <summary>
        /// Reacts only to the setting turning on. Turning it off leaves the client prepared, and
        /// later Play calls are then refused by the isTtsOn check.
        /// </summary>
        private void ttsChangedCallBack(IntPtr node, IntPtr userData)
        {
            SAFLogger.Log("tts value changed");
            bool ttsOn;
            Vconf.GetBool("db/setting/accessibility/tts", out ttsOn);
            if (ttsOn)
            {
                if (!bTtsInit)
                {
                    Init();
                    bTtsInit = true;
                }
            }
        }

        private bool getMaxText(String srcStr ,out IEnumerable<String> splitStringArray)
        {
            SAFLogger.Log("");
            splitStringArray = null;
            if (client == null)
            {
                SAFLogger.Log("tts client null");
                return false;
            }

            SAFLogger.Log("client.MaxTextSize = " + client.MaxTextSize);

  	        // Comparing against the starting value means the client's limit is read once. Until
  	        // the client is Ready, the starting limit is used.
  	        if (client.CurrentState == State.Ready && maxTextSize == 1900)
            {
                maxTextSize = client.MaxTextSize ;
            }

            int strSize = Encoding.Default.GetByteCount(srcStr);
            // Uses the largest byte count of any single character, so mixed text stays within the
            // limit.
            int unitSize = srcStr.Max(c => Encoding.Default.GetByteCount(new[] { c }));
            // Characters per chunk, chosen so that even a run of the widest character stays under
            // the byte limit. For example, a 1000-character string whose widest character takes 3
            // bytes, with a 1900-byte limit, gives sectionLength 633 and sectionCount 2, so the
            // chunks are 633 and 367 characters.
            int sectionLength = (int)(maxTextSize * 1.0 / unitSize);
            SAFLogger.Log("strSize = " + strSize + ",unitSize = " + unitSize + ",sectionLength = " + sectionLength);

            int sectionCount = srcStr.Length / sectionLength + 1;
            splitStringArray = Enumerable.Range(0, sectionCount)
                .Select(i => srcStr.Substring(i * sectionLength, i == (sectionCount - 1) ? (srcStr.Length % sectionLength) : sectionLength));

            return true;
        }

        public void Deinitialize()
        {
            SAFLogger.Log("Deinitialize func in");
            Vconf.IgnoreKeyChanged("db/setting/accessibility/tts", ttsChangedCallBack);
            // When the setting is off or the client was never prepared, the method returns after
            // removing the watch and leaves the client as it is.
            if (!isTtsOn() || !bTtsInit)
            {
                SAFLogger.Log("Tts is off");
                return;
            }
            if (client != null)
            {
                client.StateChanged -= TtsStateChanged;
                client.ErrorOccurred -= ErrorOccuredChanged;
                // Playing or Paused needs Stop before Unprepare. A client already in Ready goes
                // straight to Unprepare. In every case the client is then disposed and cleared, so
                // later calls see a null client.
                if (client.CurrentState == State.Playing || client.CurrentState == State.Paused)
                {
                    client.Stop();
                    client.Unprepare();
                }
                if (client.CurrentState == State.Ready)
                {
                    client.Unprepare();
                }
                client.Dispose();
                client = null;
            }
        }

        private bool isTtsOn()
        {
            bool ttsOn = false;
            Vconf.GetBool("db/setting/accessibility/tts", out ttsOn);
            return ttsOn;
        }

        public void Stop()
        {
            try
            {
                if (client == null)
                {
                    SAFLogger.Log("tts client null");
                    return;
                }

                if (!isTtsOn() || !bTtsInit)
                {
                    SAFLogger.Log("ttsOn is turn off, do not play tts voice, return");
                    return;
                }

                // Only a Playing client is stopped; Paused and Ready states are left as they are.
                if (client.CurrentState == State.Playing)
                {
                    SAFLogger.Log("stop playing tts");
                    client.Stop();
                    SAFLogger.Log("current state = " + client.CurrentState);
                }
                else
                {
                    SAFLogger.Log("tts is not playing");
                }
            }
            catch (Exception e)
            {
                SAFLogger.Log("Exception = " + e.Message);
            }
        }

        /// <summary>
        /// With ifContinue true, text given while speech is playing is appended after the current
        /// speech. Otherwise the current speech is stopped and replaced.
        /// </summary>
        public void Play(string contents, bool ifContinue = false)
        {
            try
            {
                if (string.IsNullOrEmpty(contents))
                {
                    SAFLogger.Log("tts text is null or empty, return");
                    return;
                }

                SAFLogger.Log(" contents.length:" + contents.Length);
                if (!isTtsOn() || !bTtsInit)
                {
                    SAFLogger.Log("ttsOn is turn off, do not play tts voice, return");
                    return;
                }
                Run(contents, ifContinue);
            }
            catch (Exception e)
            {
                SAFLogger.Log("Exception = " + e.Message);
            }
        }

        private void Run(string contents, bool ifContinue = false)
        {
            if (client == null)
            {
                SAFLogger.Log("tts client null");
                return;
            }

            SAFLogger.Log("Contents.length : " + contents.Length + ",Contents : " + contents);
            SAFLogger.Log("currentState: " + client.CurrentState);
            // Brings the client toward Ready: Created is prepared, while Paused and interrupted
            // Playing are stopped. Playing with ifContinue appends the chunks to the running queue
            // and returns without calling Play.
            switch (client.CurrentState)
            {
                case State.Created:
                    client.Prepare();
                    break;
                case State.Playing:
                    SAFLogger.Log("ifContinue = " + ifContinue);
                    if (!ifContinue)
                    {
                        client.Stop();
                    }
                    else
                    {
                        SAFLogger.Log("");
                        IEnumerable<string> IslpitStringArray;
                        getMaxText(contents, out IslpitStringArray);
                        if (IslpitStringArray != null)
                        {
                            foreach (String sectionString in IslpitStringArray)
                            {
                                client.AddText(sectionString, null, 0, 0);
                            }
                        }
                        return;
                    }
                    break;
                case State.Paused:
                    client.Stop();
                    break;
            }

            SAFLogger.Log("current state = " + client.CurrentState);
            // Stop and Prepare can finish later, so when the state is not yet Ready the text is
            // kept in strNeedRead. A newer call overwrites it, so only the latest pending text is
            // spoken.
            if (client.CurrentState == State.Ready)
            {
                IEnumerable<string> lpitStringArray;
                getMaxText(contents, out lpitStringArray);
                if (lpitStringArray != null)
                {
                    foreach (String sectionString in lpitStringArray)
                    {
                        SAFLogger.Log("---CHUNK[" + sectionString + "]CHUNK--- ");
                        client.AddText(sectionString, "", 0, 0);
                    }
                }

                client.Play();
            }
            else
            {
                SAFLogger.Log("CurrentState is not ready, need to wait state==ready");
                strNeedRead = contents;
            }
        }

        void TtsStateChanged(object sender, Tizen.Uix.Tts.StateChangedEventArgs e)
        {
            try
            {
                if (client == null)
                {
                    SAFLogger.Log("tts client null");
                    return;
                }

                SAFLogger.Log("State Changed, Previous State: " + e.Previous + " /Current State: " + e.Current);
                // Any transition into Ready flushes the parked text, chunked the same way. The
                // text is cleared before playing so the next Ready does not repeat it.
                if (client.CurrentState == State.Ready)
                {
                    if (!string.IsNullOrEmpty(strNeedRead))
                    {
                        IEnumerable<string> jlpitStringArray;
                        getMaxText(strNeedRead, out jlpitStringArray);
                        if (jlpitStringArray != null)
                        {
                            foreach (String sectionString in jlpitStringArray)
                            {
                                client.AddText(sectionString, null, 0, 0);
                            }
                        }

                        strNeedRead = null;
                        client.Play();
                    }
                }
                else
                {
                    SAFLogger.Log("");
                }
            }
            catch (Exception ex)
            {
                SAFLogger.Log("Exception = " + ex.Message);
            }
        }

        void ErrorOccuredChanged(object sender, ErrorOccurredEventArgs e)
        {
            SAFLogger.Log("error occurred, and error=" + e.ErrorMessage);
        }
    }
}
