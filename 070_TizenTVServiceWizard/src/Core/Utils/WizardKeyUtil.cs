using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.Wizard.Core.Utils
{
    ///
    /// WiardKey Utility class
    ///
    internal class WizardKeyUtil
    {
        private static readonly string KEY_ROTATEPANEL = "XF86KeyRotatePanel";
        private static readonly string KEY_HOME = "XF86Home";

        ///
        /// Grab rotation key method
        ///
        public static void GrabRotationKey()
        {
            FSLogger.Info();
            // Exclusive grab sends this key only to the setup window until UngrabRotationKey is
            // called.
            TVWindow.GrabKey(Window.Instance, KEY_ROTATEPANEL, TVKeyGrabModes.Exclusive);
        }

        ///
        /// Ungrab rotation key method
        ///
        public static void UngrabRotationKey()
        {
            FSLogger.Info();
            // Grab mode must match the one used in GrabRotationKey for the release to take effect.
            TVWindow.UnGrabKey(Window.Instance, KEY_ROTATEPANEL, TVKeyGrabModes.Exclusive);
        }

        ///
        /// Grab home key method
        ///
        public static void GrabHomeKey()
        {
            FSLogger.Info();
            // Held exclusively, so the Home key reaches only the setup window and not the home
            // screen.
            TVWindow.GrabKey(Window.Instance, KEY_HOME, TVKeyGrabModes.Exclusive);
        }

        ///
        /// Ungrab home key method
        ///
        public static void UngrabHomeKey()
        {
            FSLogger.Info();
            TVWindow.UnGrabKey(Window.Instance, KEY_HOME, TVKeyGrabModes.Exclusive);
        }

        /// <summary>
        /// Block all keys (without HOME and ROTATE key)
        /// </summary>
        public static void BlockAllKeys()
        {
            // Only writes a log line; no keys are blocked here.
            FSLogger.Info();
        }

        /// <summary>
        /// Unblock all keys
        /// </summary>
        public static void UnblockAllKeys()
        {
            // Only writes a log line, matching BlockAllKeys.
            FSLogger.Info();
        }
    }
}
