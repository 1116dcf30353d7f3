// The piece of WizardBackgroundMusic its caller (WizardAppManager.ControlBGM, BGMControls.Stop) needs and the
// part did not have: ending the music, written over the class's own player steps.
namespace Tizen.TV.Service.Wizard.Core
{
    internal sealed partial class WizardBackgroundMusic
    {
        /// <summary>Stops the music and releases the player; Create can start it again.</summary>
        public void Destroy()
        {
            if (!IsRunning)
            {
                return;
            }
            StopPlayer();
            UnpreparePlayer();
            DestroyPlayer();
            m_player = global::System.IntPtr.Zero;
            IsRunning = false;
        }
    }
}
