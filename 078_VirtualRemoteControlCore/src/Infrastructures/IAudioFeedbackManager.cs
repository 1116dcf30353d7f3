namespace VirtualRemoteControl.Core.Infrastructures
{
    public interface IAudioFeedbackManager
    {
        void PlaySoundForNavigation();
        void PlaySoundForSelect();
    }
}
