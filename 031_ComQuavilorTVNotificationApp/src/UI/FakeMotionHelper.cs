using Tizen.TV.FLUX.Component;

namespace Com.Quavilor.TV.NotificationApp.UI
{
    /// <summary>
    /// The focused look of a button or check box inside a centre item. Key focus stays on the whole
    /// item, so the inner component only shows the focused state (its Focused flag) without taking focus.
    /// </summary>
    internal static class FakeMotionHelper
    {
        public static void FocusIn(Component component)
        {
            if (component != null)
            {
                component.Focused = true;
            }
        }

        public static void FocusOut(Component component)
        {
            if (component != null)
            {
                component.Focused = false;
            }
        }
    }
}
