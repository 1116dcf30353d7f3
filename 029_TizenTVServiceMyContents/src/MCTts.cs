using System;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.MyContents
{
    /// <summary>
    /// Thin wrappers over the shared TTS instance. Each one logs and swallows exceptions, so
    /// callers never learn that a call failed.
    /// </summary>
    public static class MCTts
    {
        public static void InitTts()
        {
            try
            {
                TtsWrapper.GetInstance().Init();
            }
            catch (Exception e)
            {
                MCLogger.E("Exception e = " + e.Message);
                return;
            }
        }

        public static void DestroyTts()
        {
            try
            {
                TtsWrapper.GetInstance().Deinitialize();
            }
            catch (Exception e)
            {
                MCLogger.E("Exception e = " + e.Message);
                return;
            }
        }

        /// <summary>
        /// Both content and the continuousReading flag are passed through unchanged. A failure to
        /// speak is only logged.
        /// </summary>
        /// <summary>Speaks the text on its own (not as part of a continuous reading).</summary>
        public static void Play(string content) => Play(content, false);

        public static void Play(string content, bool continuousReading)
        {
            try
            {
                MCLogger.E($"mycontents Play content = [{content}] & continuousReading: [{continuousReading}]");
                TtsWrapper.GetInstance().Play(content, continuousReading);
            }
            catch (Exception e)
            {
                MCLogger.E("Exception e = " + e.Message);
                return;
            }
        }

    }
}
