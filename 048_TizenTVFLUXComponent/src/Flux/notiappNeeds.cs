// FLUX core (own code, namespace Tizen.TV.FLUX) additions that 031 (notification app) uses: the screen rotation
// type, the named animation curves and FluxAnimation (an animation that also reports its progress point).
using System;
using Tizen.Applications;
using Tizen.NUI;

namespace Tizen.TV.FLUX
{
    /// <summary>How far the screen is turned; the orientation names are the same turns.</summary>
    public enum RotationType
    {
        None = 0,
        Clockwise90 = 1,
        Clockwise180 = 2,
        Clockwise270 = 3,
        Vertical = None,
        Horizontal = Clockwise90,
        HorizontalReversed = Clockwise180,
        VerticalReversed = Clockwise270,
    }

    /// <summary>The named motion curves of the FLUX design.</summary>
    public enum AnimationStyle
    {
        Basic,
        In,
        Out,
        Elastic,
    }

    public static class Style
    {
        /// <summary>The alpha function of a named motion curve.</summary>
        public static AlphaFunction GetAlphaFunction(AnimationStyle style)
        {
            switch (style)
            {
                case AnimationStyle.In:
                    return new AlphaFunction(AlphaFunction.BuiltinFunctions.EaseIn);
                case AnimationStyle.Out:
                    return new AlphaFunction(AlphaFunction.BuiltinFunctions.EaseOut);
                case AnimationStyle.Elastic:
                    return new AlphaFunction(AlphaFunction.BuiltinFunctions.EaseOutBack);
                default:
                    return new AlphaFunction(AlphaFunction.BuiltinFunctions.EaseInOut);
            }
        }
    }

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
