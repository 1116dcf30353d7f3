using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Com.Quavilor.TV.NotificationApp
{
    public static partial class Extensions
    {
        /// <summary>True for the key-down of a key event (the press, not the release).</summary>
        public static bool IsPressed(this View.KeyEventArgs e) => e?.Key != null && e.Key.State == Key.StateType.Down;
    }
}
