using System;
using Tizen.Applications;
using Tizen.NUI;

namespace Tizen.TV.FLUX
{
    /// <summary>
    /// An animation of view properties that raises ProgressReached when it passes ProgressNotification.
    /// On this host an animation ends at once with its final values, so the progress point is passed at
    /// the loop's next turn after Play (before Finished).
    /// </summary>
    public class FluxAnimation : Animation
    {
        public FluxAnimation() : base() { }

        public FluxAnimation(int durationMilliSeconds) : base(durationMilliSeconds) { }

        public new event EventHandler ProgressReached;

        public new void Play()
        {
            // Posted before base.Play posts Finished, so the progress point comes first.
            if (ProgressNotification > 0f)
            {
                HostLoop.Post(() => ProgressReached?.Invoke(this, EventArgs.Empty));
            }
            base.Play();
        }
    }
}
