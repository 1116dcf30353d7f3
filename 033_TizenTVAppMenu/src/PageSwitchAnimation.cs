using Tizen.NUI;
using Tizen.TV.FLUX;
using Layout = Tizen.TV.FLUX.Component.Layout;

namespace Tizen.TV.App.Menu
{   
    /// <summary>
    /// Page Switch Animation Handler
    /// </summary>
    internal class PageSwitchAnimation : FluxAnimation
    {
        /// <summary>
        /// Position Animation In Duration
        /// </summary>
        private int positionXAnimationIn = 500;

        /// <summary>
        /// Position Animation Out Duration
        /// </summary>
        private int positionXAnimationOut = 500;

        /// <summary>
        /// Basic curve for the position animation
        /// </summary>
       private readonly AlphaFunction ALPHAFUNCTION_FLUX_BASIC = new AlphaFunction(new Vector2(0.3f, 0.0f), new Vector2(0.15f, 1.0f));
        
        /// <summary>
        /// current depth
        /// </summary>
       public int currentDepth = -1;

       /// <summary>
       /// next depth
       /// </summary>
       public int nextDepth = -1;

       /// <summary>
       /// destroy old page after animation
       /// </summary>
       public bool destroyOldPage;

       /// <summary>
       /// the old Page
       /// </summary>
       public SettingViewPluginPageBase oldPage;

       /// <summary>
       /// the new Page
       /// </summary>
       public SettingViewPluginPageBase newPage;

        /// <summary>
        /// set the info of animation
        /// </summary>
        /// <param name="animationInfo">AnimationInfo data</param>
        public void setInfo(AnimationInfo animationInfo)
        {
            // The values are copied field by field, so later changes to animationInfo do not
            // affect this animation.
            currentDepth = animationInfo.currentDepth;
            nextDepth = animationInfo.nextDepth;
            destroyOldPage = animationInfo.destroyOldPage;
            oldPage = animationInfo.oldPage;
            newPage = animationInfo.newPage;
        }

        /// <summary>
        /// Start Animation
        /// </summary>
        /// <param name="currentView">caller's view</param>
        /// <param name="nextViewOpacityView">page's layer include opacity move components</param>
        /// <param name="nextViewPositionView">page's layer include position move components</param>
        public void StartAnimation(Layout currentView, Layout nextViewOpacityView, Layout nextViewPositionView)
        {
            // StopFinal means a stopped animation jumps to its end values, so no view is left half
            // faded or offset.
            EndAction = Tizen.NUI.Animation.EndActions.StopFinal;
            // Clearing first drops the tracks of the previous switch, so the same instance can be
            // reused for each page change.
            Clear();
            AddAnimationToTabPage(currentView, nextViewOpacityView, nextViewPositionView);
            Play();
        }

        /// <summary>
        /// Add fade and position animations to the current and next views
        /// </summary>
        /// <param name="currentView">caller's view</param>
        /// <param name="nextViewOpacityView">page's layer include opacity move components</param>
        /// <param name="nextViewPositionView">page's layer include position move components</param>
        private void AddAnimationToTabPage(Layout currentView, Layout nextViewOpacityView, Layout nextViewPositionView)
        {

            //current view fadeOut Animation
            if (currentView != null)
            {
                // The start opacity is forced to 1 so the fade-out always runs over the full
                // range, even after an interrupted switch.
                currentView.Opacity = 1.0f;
                AnimateTo(currentView, "Opacity", 0.0f, 0, GUIConfig.OpacityAnimationOut);
            }

            //next view position Animation
            //depth increase or leaving the main menu, slide in from below
            if (currentDepth < nextDepth || oldPage?.RootTile?.MenuID == "mainmenu")
            {
                // The new page starts 5 units below and moves to 0 after the fade-out delay. For
                // example, with a 500 ms slide and a fade-out of F, the move ends at F + 500.
                if (nextViewOpacityView != null)
                {
                    nextViewOpacityView.UnitPositionY = 5;
                    AnimateTo(nextViewOpacityView, "UnitPositionY", 0, GUIConfig.OpacityAnimationOut, positionXAnimationIn + GUIConfig.OpacityAnimationOut, ALPHAFUNCTION_FLUX_BASIC);
                }

            }
            //otherwise, slide in from above
            else
            {
                if (nextViewOpacityView != null)
                {
                    // Going back to a shallower or equal depth mirrors the slide, starting 5 units
                    // above instead.
                    nextViewOpacityView.UnitPositionY = -5;
                    AnimateTo(nextViewOpacityView, "UnitPositionY", 0, GUIConfig.OpacityAnimationOut,
                        positionXAnimationOut + GUIConfig.OpacityAnimationOut, ALPHAFUNCTION_FLUX_BASIC);
                }
            }
            //next view fadeIn Animation
            if (nextViewOpacityView != null)
            {
                // The new page starts fully transparent and fades in only after the old page's
                // fade-out time has passed, so the two pages do not cross-fade.
                nextViewOpacityView.Opacity = 0.0f;
                AnimateTo(nextViewOpacityView, "Opacity", 1.0f, GUIConfig.OpacityAnimationOut, GUIConfig.OpacityAnimationIn + GUIConfig.OpacityAnimationOut);
            }

        }

        /// <summary>
        /// Destroy Basic curve for animation
        /// </summary>
        public void DestroyBasicCurve()
        {
            // The curve is disposed here and is not recreated, so this instance must not be
            // started again afterwards.
            ALPHAFUNCTION_FLUX_BASIC.Dispose();
        }
    }
}
