#pragma warning disable SA1404

namespace Tizen.TV.Service.ViewPlugin.Common
{
    using Tizen.NUI;
    using Tizen.TV.NUI;

    /// <summary>
    /// EraseUtil
    /// </summary>
    public partial class EraseUtil
    {
        /// <summary>
        /// Erase and dispose Timer
        /// </summary>
        /// <param name="timer"> timer instance </param>
        /// <typeparam name="T">Timer</typeparam>
        public static void DisposeAndEraseTimer<T>(ref T timer)
            where T : Timer
        {
            // A null timer is a no-op, so this can be called repeatedly. The caller's reference is
            // cleared through ref so it is not stopped or disposed twice.
            if (timer != null)
            {
                timer.Stop();
                timer.Dispose();
                timer = null;
            }
        }

        /// <summary>
        /// Erase and dispose FrameAnimation
        /// </summary>
        /// <param name="animation"> FrameAnimation instance </param>
        public static void DisposeAndEraseAni(ref FrameAnimation animation)
        {
            if (animation != null)
            {
                // Cancel stops the animation without applying its end state. Detach runs before
                // the reference is dropped.
                animation.Stop(Tizen.NUI.Animation.EndActions.Cancel);
                animation.Detach();
                animation = null;
            }
        }
    }
}
