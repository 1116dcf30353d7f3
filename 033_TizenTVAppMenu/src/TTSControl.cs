/*
 * Static shortcuts that hand text to the shared TTSWrapper's Play or DefaultPlay, always passing
 * 150 and two nulls.
 */
namespace Tizen.TV.App.Menu
{
    internal class TTSControl
    {
        public static void PlayVoiceGuide(string tts)
        {
            TTSWrapper.Instance.Play(tts, 150, null, null);
        }

        public static void DefaultPlayVoiceGuide(string tts)
        {
            TTSWrapper.Instance.DefaultPlay(tts, 150, null, null);
        }
    }
}
