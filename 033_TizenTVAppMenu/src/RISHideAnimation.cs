/*
 * Fades one ImageTextRIS from fully opaque to transparent along a Bezier curve. SetAnimation
 * resets the timeline, records the target in hideRIS and starts playback.
 */
using Tizen.NUI;
using Tizen.TV.FLUX;

namespace Tizen.TV.App.Menu
{
    internal class RISHideAnimation : FluxAnimation
    {
        private readonly AlphaFunction ALPHAFUNCTION_FLUX_BASIC = new AlphaFunction(new Vector2(0.3f, 0.0f), new Vector2(0.15f, 1.0f));
        public ImageTextRIS hideRIS;
        private int opacityAnimationOut = 500;

        public RISHideAnimation(int durationMilliSeconds) : base(durationMilliSeconds)
        {
        }

        public void SetAnimation(ImageTextRIS animationRIS)
        {
            // If stopped early, the element jumps to its final, transparent state.
            EndAction = EndActions.StopFinal;

            Clear();

            hideRIS = animationRIS;

            AddAnimationToTabPage(hideRIS);

            Play();
        }

        private void AddAnimationToTabPage(ImageTextRIS animationRIS)
        {
            // Forced to opaque first so the fade always starts from visible.
            animationRIS.Opacity = 1.0f;

            AnimateTo(animationRIS, "Opacity", 0.0f, 0, opacityAnimationOut, ALPHAFUNCTION_FLUX_BASIC);
        }

        public void DestoryBasicCurve()
        {
            ALPHAFUNCTION_FLUX_BASIC.Dispose();
        }
    }
}
