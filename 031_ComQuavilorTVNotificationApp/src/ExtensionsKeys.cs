using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Com.Quavilor.TV.NotificationApp
{
    public static partial class Extensions
    {
        /// <summary>True for the key-down of an OK key (Return or the keypad's Enter): a press of the focused item.</summary>
        public static bool IsPressed(this View.KeyEventArgs e) => e?.Key != null && e.Key.State == Key.StateType.Down
            && (e.Key.KeyPressedName == Resource.OKKey || e.Key.KeyPressedName == Resource.KeyPadEnterKey);
    }
}
