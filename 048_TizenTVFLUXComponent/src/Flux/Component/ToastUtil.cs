using Tizen.NUI;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>Short messages shown for a while at the bottom of the screen: a FLUX toast on the window, removed after its time.</summary>
    public static class ToastUtil
    {
        public static void BakeToast(string message, int durationMs)
        {
            var toast = new PopupToast("P_PopupToast_01") { Name = "Toast", MessageText = message, Focusable = false, PositionUsesPivotPoint = true, ParentOrigin = ParentOrigin.BottomCenter, PivotPoint = PivotPoint.BottomCenter };
            Window.Instance.Add(toast);
            var timer = new Timer((uint)durationMs);
            timer.Tick += (s, e) =>
            {
                toast.Unparent();
                toast.Dispose();
                return false;
            };
            timer.Start();
        }
    }
}
