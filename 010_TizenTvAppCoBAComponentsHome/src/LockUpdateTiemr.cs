/*
 * Wraps a 3000 ms platform timer that invokes a supplied callback. The constructor starts it right
 * away, and StartTimer restarts it. OnTimer returns false, so each start leads to at most one
 * callback.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Home {
    internal class LockUpdateTiemr : ITimer {

        public delegate void UpdateChildLock();

        private CSTimer updateTimer = null;

        UpdateChildLock callback = null;

        public LockUpdateTiemr(UpdateChildLock callback) {
            this.callback = callback;

            updateTimer = BPIFactory.GetInstance().GetLibrary().GetTimer(3000);
            updateTimer.SetHandler(this);
            updateTimer.Start();
        }

        ~LockUpdateTiemr() {
            FSLogger.InfoC("Stop lock update timer");
        }

        public void StartTimer() {
            if (updateTimer == null) {
                // Creates the timer again after Destroy has cleared it.
                updateTimer = BPIFactory.GetInstance().GetLibrary().GetTimer(3000);
                updateTimer.SetHandler(this);
            }
            else {
                updateTimer.Stop(true);
            }

            FSLogger.InfoC("start lock update timer");
            updateTimer.Start();
        }

        public void Destroy() {
            updateTimer?.Stop(true);
            updateTimer = null;
        }

        /// <summary>
        /// Unlike Destroy, this keeps the timer object, so StartTimer can restart it without
        /// creating a new one.
        /// </summary>
        public void StopTimer() {
            updateTimer?.Stop(true);
        }
        
        public bool OnTimer() {
            callback?.Invoke();

            return false;
        }
    }
}
