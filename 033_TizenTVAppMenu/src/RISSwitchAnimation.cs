/*
 * Cross-fades from one ImageTextRIS to another. The old one fades out at once, and after a 300 ms
 * delay the new one fades in while sliding vertically into its current position. destroyRIS keeps
 * the outgoing element for the caller after SetAnimation starts playback.
 */
using Tizen.NUI;
using Tizen.TV.FLUX;

namespace Tizen.TV.App.Menu
{
    internal class RISSwitchAnimation : FluxAnimation
    {
        private readonly AlphaFunction ALPHAFUNCTION_FLUX_BASIC = new AlphaFunction(new Vector2(0.3f, 0.0f), new Vector2(0.15f, 1.0f));
        public ImageTextRIS destroyRIS;

        private int focusTimer = 300;
        private int opacityAnimationIn = 500;
        private int opacityAnimationOut = 200;
        private int positionYAnimationIn = 500;

        public RISSwitchAnimation(int durationMilliSeconds) : base(durationMilliSeconds)
        {
        }

        public void SetAnimation(ImageTextRIS oldRIS, ImageTextRIS newRIS, RISAnimationDirection direction)
        {
            // Unlike the show and hide animations, stopping leaves properties at their current
            // values.
            EndAction = EndActions.Cancel;

            Clear();

            destroyRIS = oldRIS;

            AddAnimationToTabPage(oldRIS, newRIS, direction);

            Play();
        }

        private void AddAnimationToTabPage(ImageTextRIS oldRIS, ImageTextRIS newRIS, RISAnimationDirection direction)
        {
            newRIS.Opacity = 0.0f;

            // Any other direction leaves gap at 0, so the new element only fades.
            int gap = 0;

            if (direction == RISAnimationDirection.UpToDown)
            {
                gap = -5;
            }
            else if (direction == RISAnimationDirection.DownToUp)
            {
                gap = 5;
            }

            // Example: at UnitPositionY 2 with DownToUp, it starts at 7 and slides back to 2.
            int targetPos = newRIS.UnitPositionY;
            newRIS.UnitPositionY = newRIS.UnitPositionY + gap;

            AnimateTo(oldRIS, "Opacity", 0.0f, 0, opacityAnimationOut, ALPHAFUNCTION_FLUX_BASIC);
            AnimateTo(newRIS, "Opacity", 1.0f, focusTimer, focusTimer + opacityAnimationIn, ALPHAFUNCTION_FLUX_BASIC);
            AnimateTo(newRIS, "UnitPositionY", targetPos, focusTimer, focusTimer + positionYAnimationIn, ALPHAFUNCTION_FLUX_BASIC);
        }

        public void DestoryBasicCurve()
        {
            ALPHAFUNCTION_FLUX_BASIC.Dispose();
        }
    }
}
