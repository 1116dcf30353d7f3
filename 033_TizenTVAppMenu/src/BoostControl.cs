/*
 * Requests and clears CPU boosting for the current process through the Tizen resource API, with
 * the boost state held in one static BoostInfo. The constructor stores the process id in a static
 * ResourcePidInfo that every call uses. Start and StartBoostForData both ask for level Low1. The
 * data variant also marks the boost as held for data, and Stop then leaves it running until
 * StopForData clears it.
 */
using System;
using System.Diagnostics;
using Tizen.System;
using Tizen.TV.Service.CoBA.Common;
using static Tizen.System.Resource;

namespace Tizen.TV.App.Menu
{
    public class BoostInfo
    {
        public bool isBoosting = false;
        public bool isBoostingForData = false;

        /// <summary>
        /// Max is the value kept while no boost is active; StopBoost writes it back after clearing.
        /// </summary>
        public CpuBoostingLevel level = CpuBoostingLevel.Max;
    }

    public class BoostControl
    {
        /// <summary>
        /// Static, so the singleton and any instance built with the public constructor share one
        /// boost state.
        /// </summary>
        private static BoostInfo boostInfo = new BoostInfo();

        private static global::Tizen.System.ResourcePidInfo pidInfo;

        public static BoostControl Instance { get; } = new BoostControl();

        /// <summary>
        /// Each construction rewrites the shared pidInfo; within one process the id is the same
        /// every time.
        /// </summary>
        public BoostControl()
        {
            using (Process p = Process.GetCurrentProcess())
            {
                pidInfo = new global::Tizen.System.ResourcePidInfo();
                pidInfo.Pid = p.Id;
            }
        }

        public void StartBoostForData()
        {
            StartBoost(CpuBoostingLevel.Low1, true);
        }

        public void Start()
        {
            StartBoost(CpuBoostingLevel.Low1, false);
        }

        private void StartBoost(CpuBoostingLevel level, bool forData)
        {
            FSLogger.Info("Boost : " + level + ", " + pidInfo.Pid + ", current boost : " + boostInfo.isBoosting + ", " + boostInfo.isBoostingForData + ", " + boostInfo.level);
            // Example: Start() followed by StartBoostForData() finds isBoosting true and level
            // Low1 on the second call, so it skips the resource call and only sets
            // isBoostingForData.
            if (boostInfo.isBoosting == false || boostInfo.level != level)
            {
                try
                {
                    ResourceSetCpuBoosting(pidInfo, level);
                    // State is written only after the resource call returns, so an exception
                    // leaves the previous state as it was.
                    boostInfo.level = level;
                    boostInfo.isBoosting = true;
                    boostInfo.isBoostingForData = forData;

                    FSLogger.Info("Boost : " + level + ", " + pidInfo.Pid + ", current boost : " + boostInfo.isBoosting + ", " + boostInfo.isBoostingForData + ", " + boostInfo.level);
                }
                catch (Exception e)
                {
                    FSLogger.Error(e.ToString());
                }
            }
            else if (forData)
            {
                boostInfo.isBoostingForData = true;
            }
        }

        public void StopForData()
        {
            StopBoost();
        }

        public void Stop()
        {
            // A boost marked for data survives Stop; only StopForData, which skips this check,
            // clears it.
            if (boostInfo.isBoostingForData)
            {
                FSLogger.Error("Wait Boosting for Data");
                return;
            }

            StopBoost();
        }

        private void StopBoost()
        {
            try
            {
                FSLogger.Info("Boost Stop : " + pidInfo.Pid + " " + boostInfo.isBoostingForData);
                ResourceClearCpuBoosting(pidInfo);
                // If ResourceClearCpuBoosting throws, these resets are skipped and the old state
                // stays recorded.
                boostInfo.isBoosting = false;
                boostInfo.isBoostingForData = false;
                boostInfo.level = CpuBoostingLevel.Max;
            }
            catch (Exception e)
            {
                FSLogger.Error(e.ToString());
            }
        }
    }
}
