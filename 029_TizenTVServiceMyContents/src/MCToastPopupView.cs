using Tizen.NUI;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.MyContents
{
    /// <summary>
    /// Toast Popup
    /// </summary>
    internal class MCToastPopupView
    {
        private MCToastPopupView()
        {
            MCLogger.D($"constuctor", MCDefines.MC_LOG_PARAM);
        }
        /// <summary>
        /// Single shared instance, so at most one toast is tracked at a time.
        /// </summary>
        public static MCToastPopupView Instance
        {
            get
            {
                return ToastInstance;
            }
        }
        private static MCToastPopupView ToastInstance = new MCToastPopupView();

        private Layer layer = null;
        private Timer timer;
        private PopupToast toastPopup = null;

        /// <summary>
        /// Show toast popup view
        /// </summary>
        public void ShowView(string toastType, string text)
        {
            MCLogger.E("", MCDefines.MC_LOG_PARAM);

            // While a toast is still held, later calls are ignored, including their new text and
            // type.
            if (toastPopup == null)
            {
                toastPopup = new PopupToast(toastType);
                toastPopup.PositionUsesPivotPoint = true;
                toastPopup.ParentOrigin = Tizen.NUI.ParentOrigin.Center;
                toastPopup.PivotPoint = PivotPoint.Center;
                toastPopup.UnitSizeWidth = 70;
                toastPopup.UnitSizeHeight = 10;
                toastPopup.MessageText = text;
                AddPopupToLayer(toastPopup);
                // The message is also spoken so the toast is announced for text-to-speech users.
                MCTts.Play(toastPopup.MessageText, false);
                StartTimer();
            }
        }

        /// <summary>
        /// Hide toast popup view
        /// but not destroy
        /// </summary>
        public void HideView()
        {
            MCLogger.E("", MCDefines.MC_LOG_PARAM);
            // Both must be set; once the layer has been removed this is a no-op, so a second hide
            // does not touch it again.
            if (null != toastPopup && null != layer)
            {
                StopTimer();
                RemovePopupFromLayer(toastPopup);
                // toastPopup is set to null afterwards, so ShowView can build a new toast after this.
                MCUtility.GetInstance().ComponentDispose(toastPopup);
                toastPopup = null;
            }
        }

        /// <summary>
        /// Destroy toast popup view
        /// for Destroy the Handle
        /// </summary>
        public void DestroyView()
        {
            MCLogger.E("", MCDefines.MC_LOG_PARAM);
            if (null != toastPopup && null != layer)
            {
                StopTimer();
                RemovePopupFromLayer(toastPopup);
                MCUtility.GetInstance().ComponentDispose(toastPopup);
            }
        }

        /// <summary>
        /// for AutoHide
        /// </summary>
        private void StartTimer()
        {
            MCLogger.E("", MCDefines.MC_LOG_PARAM);
            // Stops any earlier timer first so two auto-hide callbacks can never be pending.
            StopTimer();
            // After 3 seconds the Toast Popup will be hidden automatically
            timer = new Timer((uint)3000);
            timer.Tick += AutoHideToastPopupTimer;
            timer.Start();
        }

        /// <summary>
        /// Add PopupToast to Layer
        /// </summary>
        /// <param name="toastPopup"> Instance of PopupToast</param>
        private void AddPopupToLayer(PopupToast toastPopup)
        {
            // Each toast gets its own layer, raised to the top so it draws above every other
            // layer.
            layer = new Layer();
            Tizen.NUI.Window.Instance.AddLayer(layer);
            layer.Add(toastPopup);
            layer.RaiseToTop();
        }

        /// <summary>
        /// Remove PopupToast from Layer
        /// </summary>
        /// <param name="toastPopup"> Instance of PopupToast</param>
        private void RemovePopupFromLayer(PopupToast toastPopup)
        {
            // Clears the layer field, which is what keeps HideView and DestroyView from running
            // twice.
            Tizen.NUI.Window.Instance.RemoveLayer(layer);
            layer.Remove(toastPopup);
            layer = null;
        }

        /// <summary>
        /// StopTimer
        /// </summary>
        private void StopTimer()
        {
            MCLogger.E("", MCDefines.MC_LOG_PARAM);

            if (null != timer)
            {
                timer.Stop();
                timer.Tick -= AutoHideToastPopupTimer;
                timer.Dispose();
                timer = null;
            }
        }

        /// <summary>
        /// Auto hide Callback,
        /// it will hide the popup
        /// </summary>
        private bool AutoHideToastPopupTimer(object source, global::System.EventArgs e)
        {
            MCLogger.E("", MCDefines.MC_LOG_PARAM);
            RemovePopupFromLayer(toastPopup);
            MCUtility.GetInstance().ComponentDispose(toastPopup);
            toastPopup = null;
            // Returning false makes this a one-shot tick; the timer is not stopped or disposed
            // here, and the field still points to it until StopTimer runs.
            return false;
        }
    }
}
