/*
 * Slides an ImageTextRIS in horizontally while fading it in. SetAnimation clears earlier
 * keyframes, sets the start state and plays. The side it enters from follows
 * CurrentState.currentUIDirection, so right-to-left layouts enter from the opposite side.
 */
using System;
using Tizen.NUI;
using Tizen.TV.FLUX;

namespace Tizen.TV.App.Menu
{
    internal class RISShowAnimation : FluxAnimation
    {
        private readonly AlphaFunction ALPHAFUNCTION_FLUX_BASIC = new AlphaFunction(new Vector2(0.3f, 0.0f), new Vector2(0.15f, 1.0f));
        private int opacityAnimationIn = 200;
        private int positionXAnimationIn = 500;

        public RISShowAnimation(int durationMilliSeconds) : base(durationMilliSeconds)
        {
        }

        public void SetAnimation(ImageTextRIS animationRIS)
        {
            EndAction = EndActions.StopFinal;

            Clear();

            AddAnimationToTabPage(animationRIS);

            Play();
        }

        private void AddAnimationToTabPage(ImageTextRIS animationRIS)
        {
            animationRIS.Opacity = 0.0f;
            // Offset one unit from its resting X: -1 for right-to-left, otherwise 1. The slide
            // below brings it back to 0.
            animationRIS.UnitPositionX = CurrentState.currentUIDirection == UIDirection.RightToLeft ? -1 : 1;

            AnimateTo(animationRIS, "UnitPositionX", 0, 0, positionXAnimationIn, ALPHAFUNCTION_FLUX_BASIC);
#pragma warning disable CS0612 // Type or member is obsolete
            // Opacity finishes at 200 ms on a linear curve, well before the 500 ms slide ends.
            AnimateTo(animationRIS, "Opacity", 1.0f, 0, opacityAnimationIn, new AlphaFunction(AlphaFunction.BuiltinFunctions.Linear));
#pragma warning restore CS0612 // Type or member is obsolete
        }

        public void DestoryBasicCurve()
        {
            ALPHAFUNCTION_FLUX_BASIC.Dispose();
        }
    }
}
