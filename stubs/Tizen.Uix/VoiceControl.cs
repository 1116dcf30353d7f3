// Stand-in for the platform's voice-control client (Tizen.Uix.VoiceControl): initialises and lists the
// languages the recogniser supports.
using System.Collections.Generic;

namespace Tizen.Uix.VoiceControl
{
    public enum State { Unavailable = 0, Initialized = 1, Ready = 2 }

    public static class VoiceControlClient
    {
        public static State State { get; private set; } = State.Unavailable;

        public static void Initialize()
        {
            State = State.Initialized;
        }

        public static IEnumerable<string> GetSupportedLanguages()
        {
            return new[] { "en_US", "en_GB", "de_DE", "fr_FR", "es_ES", "it_IT", "ko_KR" };
        }
    }
}
