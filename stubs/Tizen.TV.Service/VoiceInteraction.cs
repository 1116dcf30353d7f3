// Stand-in for the TV's voice-interaction service (Tizen.TV.Service.VoiceInteraction): an app's handler that tells
// the voice assistant which state the app is in. 
namespace Tizen.TV.Service.VoiceInteraction
{
    public enum VoiceApplicationState { None = 0, CheckShow = 1, Banner = 2, NotificationCenter = 3 }

    public abstract class VoiceInteractionHandler
    {
        protected virtual VoiceApplicationState AppState() => VoiceApplicationState.None;
    }
}
