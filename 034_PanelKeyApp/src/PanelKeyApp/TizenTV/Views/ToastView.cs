/*
 * Shows a single toast popup centered on its layer and hides it after a given number of seconds.
 * ShowToast and HideToast both tear down any running NUI timer first, so at most one timer exists
 * at a time; the timer's tick calls HideToast, which disposes that timer.
 */
using PanelKeyApp.Core;
using Tizen.NUI;
using Tizen.TV.Prism.One;

namespace PanelKeyApp.TizenTV.Views
{
    public class ToastView : Tizen.TV.FLUX.Component.RootLayout
    {
        // Variables
        Tizen.TV.FLUX.Component.PopupToast _popupToast;
        /// <summary>
        /// Null whenever no countdown is running; CreateAndStartPopupToastTimer only creates a
        /// timer while this is null.
        /// </summary>
        Tizen.NUI.Timer _popupToastTimer = null;

        public ToastView(Tizen.NUI.Layer layer) : base(layer, Tizen.TV.FLUX.Component.LayoutTypes.Absolute)
        {
            base.Name = "popupLayout";
            base.LayoutParam.ExpandWidthToUIArea = true;
            base.LayoutParam.Align = Tizen.TV.FLUX.Component.Aligns.Center;

            // Created hidden and added once; later calls only change its text and visibility.
            _popupToast = new Tizen.TV.FLUX.Component.PopupToast("P_PopupToast_03");
            this.Add(_popupToast);
            _popupToast.Hide();
        }

        protected override void Dispose(DisposeTypes type)
        {
            if (this.Disposed)
            {
                return;
            }
            base.Dispose(type);
        }

        public void ShowToast(string text, uint durationInSeconds)
        {
            // Dropping the old timer first lets a new toast restart the countdown with its own
            // duration; otherwise the null check in CreateAndStartPopupToastTimer would keep the
            // old timer.
            StopAndDestroyPopupToastTimer();
            _popupToast.MessageText = text;
            _popupToast.Show();
            this.UpdateLayout();
            CreateAndStartPopupToastTimer(durationInSeconds);
        }

        public void HideToast()
        {
            StopAndDestroyPopupToastTimer();
            _popupToast.Hide();
        }

        private void CreateAndStartPopupToastTimer(uint durationInSeconds)
        {
            if (_popupToastTimer == null)
            {
                // NUI timers take milliseconds, so a duration of 3 seconds becomes 3000.
                _popupToastTimer = new Tizen.NUI.Timer(durationInSeconds * 1000);
                _popupToastTimer.Tick += _popupToastTimer_Tick;
                _popupToastTimer.Start();
            }
        }

        private void StopAndDestroyPopupToastTimer()
        {
            if (_popupToastTimer != null)
            {
                _popupToastTimer.Stop();
                _popupToastTimer.Tick -= _popupToastTimer_Tick;
                _popupToastTimer.Dispose();
                _popupToastTimer = null;
            }
        }

        /// <summary>
        /// Hides the toast on the first tick; HideToast also stops and disposes this timer.
        /// </summary>
        private bool _popupToastTimer_Tick(object source, Tizen.NUI.Timer.TickEventArgs e)
        {
            HideToast();
            return true;
        }
    }
}
