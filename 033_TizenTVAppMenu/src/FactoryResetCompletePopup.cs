/*
 * Small bottom popup that stays up until it is dismissed. Auto-hide is turned off, and Back, Home,
 * Exit and the timeout all run the first button's click handler.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.App.Menu
{
    internal class FactoryResetCompletePopup : SmallBottomPopup
    {
        public override void Show()
        {
            base.Show();
            // Turned off after base.Show, so the popup stays up until the user acts on it.
            CurrentState.SetAutoHideEnable(false);
        }

        protected override bool Popup_KeyEvent(object source, View.KeyEventArgs e)
        {
            if (e.Key == null)
            {
                FSLogger.ErrorC("key is null ");
                return false;
            }

            if(e.Key.State == Key.StateType.Down)
            {
                if (e.Key.KeyPressedName == "XF86Back" || e.Key.KeyPressedName == "XF86Home" || e.Key.KeyPressedName == "XF86Exit")
                {
                    // Requires at least one button in attributes; the key is consumed after the
                    // click runs.
                    attributes.ListButtons[0].OnClicked();
                    return true;
                }
                else
                {
                    ResetTimeout();
                }
            }

            return false;
        }

        protected override void OnTimeout(object source, global::System.Timers.ElapsedEventArgs e)
        {
            // The click is passed through FSEventManager.Send instead of being invoked directly
            // from the timer callback.
            FSEventManager.Send(
                (FSEventManager.Object o) =>
                {
                    attributes?.ListButtons[0]?.OnClicked();
                });
        }
    }
}
