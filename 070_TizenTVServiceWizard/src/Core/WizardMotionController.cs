/*
 * Fades a single NUI view in or out by animating its Opacity property. SetView must be called
 * first, because without a view both fade calls do nothing and no Finished event fires. AddMotion
 * attaches the caller's completion handlers to the two Animation objects, which are reused for
 * every fade, and RemoveMotion detaches them.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.CoBA.Common;
using Tizen.Applications;
using Tizen.Applications.Messages;

namespace Tizen.TV.Service.Wizard.Core
{
    internal sealed partial class WizardMotionController
    {
        public enum WizardAppMotionType
        {
            MotionFadeIn,
            MotionFadeOut
        }

        /// <summary>
        /// Each Animation is created once and cleared before each run, so handlers added through
        /// AddMotion stay attached across repeated fades.
        /// </summary>
        Animation fadeInAni = new Animation();
        Animation fadeOutAni = new Animation();
        View view = null;

        public void SetView(View objView)
        {
            // objView is read before it is stored, so a null argument throws here and leaves the
            // previous view in place.
            FSLogger.Info("view name = " + objView.Name);
            view = objView;
        }

        public void AddMotion(EventHandler endFadeIn, EventHandler endFadeOut)
        {
            FSLogger.Info("AddMotion");

            // Delegates accumulate: calling AddMotion twice with the same handler makes it run
            // twice per fade, until RemoveMotion is called as many times.
            fadeInAni.Finished += endFadeIn;
            fadeOutAni.Finished += endFadeOut;
        }

        public void RemoveMotion(EventHandler endFadeIn, EventHandler endFadeOut)
        {
            FSLogger.Info("RemoveMotion");
            fadeInAni.Finished -= endFadeIn;
            fadeOutAni.Finished -= endFadeOut;
        }

        public void ProcessFadeIn(bool opacityinit = true)
        {
            FSLogger.Info("ProcessFadeIn");
            DoFadeInAnimation(opacityinit);
        }

        public void ProcessFadeOut(bool opacityinit = true)
        {
            FSLogger.Info("ProcessFadeOut");
            DoFadeOutAnimation(opacityinit);
        }

        private void DoFadeInAnimation(bool opacityinit)
        {
            FSLogger.Info("wizard fade in ani.");
            if (fadeInAni != null && view != null)
            {
                FSLogger.Info("objView.Name = " + view.Name);
                fadeInAni.Clear();
                // With opacityinit false the fade starts from whatever opacity the view has now,
                // for example rising from 0.4 to 1.0.
                if (opacityinit)
                {
                    view.Opacity = 0.0f;
                }
                // Runs from 0 to 833 ms; the fade-out below takes 500 ms.
                fadeInAni.AnimateTo(view, "Opacity", 1.0f, 0, 833);
                fadeInAni.Play();
            }
        }

        private void DoFadeOutAnimation(bool opacityinit)
        {
            FSLogger.Info("wizard fade out ani.");
            if (fadeOutAni == null || view == null)
            {
                FSLogger.Info($"fadeOutAni:{fadeOutAni},view:{view}");
            }
            else
            {
                FSLogger.Info("objView.Name = " + view.Name);
                fadeOutAni.Clear();
                if (opacityinit)
                {
                    view.Opacity = 1.0f;
                }
                fadeOutAni.AnimateTo(view, "Opacity", 0.0f, 0, 500);
                fadeOutAni.Play();
            }
        }

        void OnFadeInAniFinished(object sender, EventArgs e)
        {
            FSLogger.Info("OnFadeInAniFinished");
        }

        void OnFadeOutAniFinished(object sender, EventArgs e)
        {
            FSLogger.Info("OnFadeOutAniFinished");
        }
    }
}
