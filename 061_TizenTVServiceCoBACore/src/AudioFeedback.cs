/*
 * Holds the audio feedback singleton and its fixed pattern numbers; Start, Stop, Play and Finish
 * have empty bodies, so calling them has no effect.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    internal sealed class AudioFeedback : Singleton<AudioFeedback>
    {
        public enum Pattern
        {
            MoveNavigation = 65,
            Select = 69,
            Home_Open = 90,
            Home_Close = 89,
            /// <summary>
            /// Shares the value 90 with Home_Open, so both names select the same pattern.
            /// </summary>
            BUTTON_PATTERN_2 = Home_Open, // the name the CoBA 2.0 core (022) plays on show
        }

        public static AudioFeedback audioFeedback;
        private AudioFeedback()
        {
        }

        ~AudioFeedback()
        {
        }

        public void Start()
        {
        }

        public void Stop()
        {
        }

        public void Play(Pattern pattern)
        {
        }

        public void Finish()
        {
        }
    }
}
