/*
 * Schedules the service's automatic exit using one static timer shared by every instance. Each
 * construction starts the timer with a first tick after the given seconds and then ticks every 5
 * seconds, and each tick raises a shared counter. Once the counter passes MAX_WAITING_COUNT, the
 * timer is stopped and ExitApp is posted to the main synchronization context. DestroyTimer
 * disposes the timer and clears the field, so a later construction builds a new one.
 */
using System;
using System.Threading;

namespace Com.Quavilor.TV.NotificationServiceApp {
    class ExitManager:IDisposable {
        private const int MAX_WAITING_COUNT = 15;
        private static readonly object lockObject = new object();
        private static int waitingCountToExit = 0;
        private static Timer exitTimer = null;
        private static volatile int exitObjCount = 0;

        /// <summary>
        /// Runs on a thread-pool thread for each tick. The count adds up across ticks, so with
        /// default timing and no new instances the sixteenth tick, 80 seconds after construction,
        /// triggers exit.
        /// </summary>
        public static void OnTimerCb(object state) {
            waitingCountToExit++;
            ComUtil.LOGI($"wait count...{waitingCountToExit}");
            bool bExit;

            lock (lockObject) {
                bExit = (waitingCountToExit > MAX_WAITING_COUNT);
            }

            if (bExit) {
                lock (lockObject) {
                    try {
                        // Stopping the timer before posting keeps later ticks from posting ExitApp
                        // a second time.
                        exitTimer?.Change(Timeout.Infinite, Timeout.Infinite);
                        MainContextHandler.Instance.GetMainContext()?.Post((a) => {
                            NotificationServiceApp.ExitApp();
                        }, null);
                    } catch (Exception e) {
                        ComUtil.LOGI(e.ToString());

                        if (e is ObjectDisposedException) {
                            ComUtil.LOGI("Timer has already been disposed.");
                        }
                    }
                }
            }
        }

        public ExitManager(int sec = 5) {
            lock (lockObject) {
                if (exitTimer == null) {
                    exitTimer = new Timer(new TimerCallback(OnTimerCb));
                }

                // Changing the due time postpones the next tick; for example, sec 10 delays it by
                // 10000 ms, and ticks then repeat every 5000 ms.
                exitTimer.Change(sec * 1000, 5000);
                exitObjCount++;
                ComUtil.LOGI($"make exit manager:{exitObjCount}");
            }
        }

        public void Dispose() {
            lock (lockObject) {
                exitObjCount--;
                ComUtil.LOGI($"remove object to exit:{exitObjCount}");
            }
        }

        public static void DestroyTimer() {
            lock (lockObject) {
                if(exitTimer == null) {
                    return;
                }

                ComUtil.LOGI("DestroyTimer");

                try {
                    exitTimer.Dispose();
                } catch(Exception e) {
                    ComUtil.LOGI(e.ToString());

                    if (e is ObjectDisposedException) {
                        ComUtil.LOGI("Timer has already been disposed.");
                    }
                } finally {
                    exitTimer = null;
                }
            }
        }
    }
}
