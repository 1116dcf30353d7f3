/*
 * Reports the app's state to the TV voice-interaction service: NotificationCenter while the
 * notification center is current, and Banner for every other status.
 */
using Tizen.TV.Service.VoiceInteraction;

namespace Com.Quavilor.TV.NotificationApp.Voice
{
    class VoiceCtrlHandler : VoiceInteractionHandler
    {
        public VoiceCtrlHandler()
        {
        }

        ~VoiceCtrlHandler()
        {
        }

        protected override VoiceApplicationState AppState()
        {
            if (AppStatus.CurrentStatus == AppStatus.Status.NotificationCenter)
                return VoiceApplicationState.NotificationCenter;

            return VoiceApplicationState.Banner;
        }
    }
}
