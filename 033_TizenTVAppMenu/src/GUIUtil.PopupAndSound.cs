/*
 * Switches the shared popup enlarge scales on or off and plays navigation, select and back
 * feedback sounds. PopupEnLargeUtil keeps a static flag so that each toggle writes
 * PopupDefaultValues only when the state actually changes.
 */
using Tizen.TV.FLUX.Component;
using Tizen.TV.NUI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;
using static Tizen.TV.NUI.AudioFeedback;
using Manager = Tizen.TV.System.Manager;

namespace Tizen.TV.App.Menu
{
    internal class PopupEnLargeUtil
    {
        /// <summary>
        /// Starts true, so an EnablePopupAutoScale call made before any disable returns early and
        /// leaves the scales at whatever PopupDefaultValues already holds.
        /// </summary>
        private static bool isPopupAutoScale = true;
        public static void EnablePopupAutoScale()
        {
            if (isPopupAutoScale)
            {
                FSLogger.InfoC("Current Popup Auto Scale, return");
                return;
            }

            isPopupAutoScale = true;

            PopupDefaultValues.EnlargePortraitScale = 1.08f;
            PopupDefaultValues.EnlargeLandscapeScale = 1.2f;
        }

        public static void DisablePopupAutoScale()
        {
            if (!isPopupAutoScale)
            {
                FSLogger.InfoC("Current Popup Auto Scale Disabled, return");
                return;
            }

            isPopupAutoScale = false;

            // A scale of 1 in both orientations leaves popups at their unscaled size.
            PopupDefaultValues.EnlargePortraitScale = 1f;
            PopupDefaultValues.EnlargeLandscapeScale = 1f;
        }
    }

    internal class AudioFeedbackUtil
    {
        public static void PlaySoundForNavigation()
        {
            FSLogger.InfoC("");
            // Feedback is switched on before every play and stays on afterwards.
            AudioFeedback.Instance.StateAudioFeedbackEnable = true;
            AudioFeedback.Instance.Play(Pattern.ArrowNavigation);
        }

        public static void PlaySoundForSelect()
        {
            FSLogger.InfoC("");
            AudioFeedback.Instance.StateAudioFeedbackEnable = true;
            AudioFeedback.Instance.Play(Pattern.Select);
        }

        /// <summary>
        /// Plays a sound indicating the back action.
        /// </summary>
        public static void PlaySoundForBack()
        {
            FSLogger.InfoC("");
            // Back goes through the system feedback manager rather than AudioFeedback, so
            // StateAudioFeedbackEnable is not touched.
            Manager.Feedback.FeedbackPlay(Manager.FeedbackPattern.Back);
        }
    }
}
