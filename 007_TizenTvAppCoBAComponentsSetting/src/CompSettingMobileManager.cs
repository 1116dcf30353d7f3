/*
 * Tracks a short window after a mobile selection, using one shared timer. RestartMobileSelectTimer
 * creates the timer on first use, restarts it and sets timerInProgress. IsMobileSelectEvent
 * reports that flag, and OnTimer clears it and stops the timer when it fires.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    internal class CompSettingMobileManager : ITimer
    {
        public static readonly string VDB_MOBILEONSELECTED = "MobileOnSelected";

        /// <summary>
        /// Static, so every caller shares it with the single instance.
        /// </summary>
        static bool timerInProgress = false;

        static private CSTimer mobileSelectTimer = null;

        private static readonly CompSettingMobileManager instance = new CompSettingMobileManager();

        public static CompSettingMobileManager GetInstance()
        {
            return instance;
        }
 
        /// <summary>
        /// Timer callback; it clears the flag, stops the timer and returns true.
        /// </summary>
        public bool OnTimer()
        {
            FSLogger.InfoC("MobileSelectTimer OnTimer");
            timerInProgress = false;
            mobileSelectTimer?.Stop(true);

            return true;
        }

        public void RestartMobileSelectTimer()
        {
            // Created once with 5000 and this object as its handler; if creation fails, the error
            // is logged and the field stays null.
            if (mobileSelectTimer == null)
            {
                try {
                    mobileSelectTimer = BPIFactory.GetInstance().GetLibrary().GetTimer(5000);
                    mobileSelectTimer?.SetHandler(this);
                }
                catch(global::System.Exception e)
                {
                    FSLogger.ErrorC("Can't create timer %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, e.Message);
                }
            }
                // Stopping first makes each call start the window again from the beginning.
                mobileSelectTimer?.Stop(true);
                mobileSelectTimer?.Start();
                timerInProgress = true;
        }
        public bool IsMobileSelectEvent()
        {
            if (timerInProgress == true)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

    }
}
