/*
 * Wraps the show, hide, activate, focus and lower calls on the NUI default window as static
 * helpers. Each helper logs at error level before and after its call, so the log shows whether the
 * window call returned. SetAcceptFocus also logs the flag it applies.
 */
using Tizen.NUI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.Wizard.Core.Utils
{
    ///
    /// WiardWindow Utility class
    ///
    internal class WizardWindowUtil
    {
        ///
        /// Window show method
        ///
        public static void Show()
        {
            FSLogger.Error();
            Window.Instance.Show();
            FSLogger.Error();
        }

        ///
        /// Window hide method
        ///
        public static void Hide()
        {
            FSLogger.Error();
            Window.Instance.Hide();
            FSLogger.Error();
        }

        ///
        /// Window activate method
        ///
        public static void Activate()
        {
            FSLogger.Error();
            Window.Instance.Activate();
            FSLogger.Error();
        }

        /// <summary>
        /// Set window to accept focus
        /// </summary>
        public static void SetAcceptFocus(bool accept)
        {
            // Logs the requested value before it is applied.
            FSLogger.Error(accept.ToString());
            Window.Instance.SetAcceptFocus(accept);
            FSLogger.Error();
        }

        /// <summary>
        /// Lower window
        /// </summary>
        public static void Lower()
        {
            FSLogger.Error();
            Window.Instance.Lower();
            FSLogger.Error();
        }
    }
}
