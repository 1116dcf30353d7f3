/*
 * Drives a progress value from 0 to 100 on a background task while a home update downloads, and
 * records the new home version afterwards. The value climbs by one step per interval and stops at
 * 99. It is finished only when the priority_biu_status vconf key shows completion or ten minutes
 * pass. The progress value and the flags are static, so every instance shares them with the worker
 * task, and callers poll GetProgressValue and GetisTimeout. UpdateHomeVersion copies the first
 * line of the current version file into the completed version file.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using com.quavilor.tv.homeupdateview;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;

namespace Tizen.Tv.App.HomeUpdateView
{
    internal class HomeUpgradeLoadingUtil
    {
        private static int progressValue = 0;
        private static bool checkDownloadCompleted = false;
        /// <summary>
        /// Starts true and is cleared only when the status reports completion, so it stays true
        /// when progress finishes because of the timeout.
        /// </summary>
        private static bool isTimeout = true;
        private static readonly int Timeout = 600000; // 600 seconds (10 minutes in milliseconds)

        /// <summary>
        /// Each new instance starts another worker task on the shared static state.
        /// </summary>
        public HomeUpgradeLoadingUtil()
        {
            StartProgress();
        }

        public static void StartProgress()
        {
            Task.Run(() =>
            {
                SetValue();
            });
        }

        public bool GetisTimeout()
        {
            return isTimeout;
        }

        public int GetProgressValue()
        {
            return progressValue;
        }

        public static void SetValue()
        {
            int timeCount = 0;
            // 600000 / 100 = 6000 ms, so the normal climb from 0 to 99 takes about 99 × 6 s.
            int defaultInterval = Timeout / 100;
            while (true)
            {
                // At 99 the value waits until timeCount reaches 600000 or the download is flagged
                // done. Neither branch fires while it waits, so the loop just keeps sleeping.
                if (progressValue < 100 && (progressValue != 99 || timeCount >= Timeout || checkDownloadCompleted))
                {
                    progressValue++;
                }
                else if (progressValue >= 100)
                {
                    return;
                }

                // The status is checked only when timeCount is a multiple of 6000. After the sleep
                // drops to 100 ms, for example at 600100, most iterations skip the check.
                if (timeCount % defaultInterval == 0)
                {
                    if (CheckPriority0DownloadProgress())
                    {
                        checkDownloadCompleted = true;
                        // Jumping to 100 makes the next iteration return and end the task.
                        progressValue = 100;
                    }
                }

                // timeCount adds up the real sleep lengths, so it tracks elapsed milliseconds.
                timeCount += SetThreadSleep(defaultInterval, timeCount);
            }
        }

        /// <summary>
        /// Returns true when the download counts as finished: an empty status, a priority0 "end"
        /// status, a status without "priority0", or any exception. A priority0 "progress" status
        /// only updates the percentage and returns false.
        /// </summary>
        private static bool CheckPriority0DownloadProgress()
        {
            try
            {
                String currentStatus = Vconf.GetString("memory/was/priority_biu_status");
                if (string.IsNullOrEmpty(currentStatus))
                {
                    return true;
                }

                if (currentStatus.Contains("priority0"))
                {
                    if (currentStatus.Contains("end"))
                    {
                        isTimeout = false;
                        return true;
                    }
                    else if (currentStatus.Contains("progress"))
                    {
                        // For example, if the text after the first ':' is "30/120", the split
                        // gives 30 and 120, and the percentage is 30 / 120 × 100 = 25.
                        string[] split_status = currentStatus.Split(':');
                        if (split_status != null && split_status.Length >= 2)
                        {
                            string[] split_percentage = split_status[1].Split('/');
                            if (split_percentage != null && split_percentage.Length >= 2)
                            {
                                int downloadStatus = int.Parse(split_percentage[0], NumberStyles.Any, CultureInfo.InvariantCulture);
                                int downloadtotalSize = int.Parse(split_percentage[1], NumberStyles.Any, CultureInfo.InvariantCulture);
                                int percentage = (int)(((float)downloadStatus / (float)downloadtotalSize) * 100.0f);

                                // The download percentage can only raise the shown value and never
                                // lowers it.
                                if (percentage > progressValue)
                                {
                                    progressValue = percentage;
                                }

                                if (percentage == 100)
                                {
                                    isTimeout = false;
                                }
                            }
                        }
                    }

                    return false;
                }
                else
                {
                    isTimeout = false;
                    return true;
                }
            }
            catch (Exception)
            {
                return true;
            }
        }

        /// <summary>
        /// Returns the length it actually slept so the caller can add it to timeCount. It sleeps
        /// 100 ms after the timeout or a completed download, otherwise the full interval.
        /// </summary>
        private static int SetThreadSleep(int defaultInterval, int timeCount)
        {
            int interval = defaultInterval;

            // If it exceeds 600 seconds, forcefully set the progress to 100%.
            if (timeCount > Timeout)
            {
                interval = 100;
            }
            else
            {
                if (checkDownloadCompleted)
                {
                    interval = 100;
                }
            }

            Thread.Sleep(interval);
            return interval;
        }

        /// <summary>
        /// A missing source file is only logged. Read or write errors are logged and not thrown, so
        /// the completed version file is simply left as it was.
        /// </summary>
        public void UpdateHomeVersion()
        {
            if (File.Exists(HomeUpgradeService.CURRENT_HOME_VERSION_FILE) == false)
            {
                FSLogger.ErrorC("CURRENT_HOME_VERSION_FILE is not exist");
            }
            else
            {
                try
                {
                    String currentVersion = "version";
                    using (Stream source = File.Open(HomeUpgradeService.CURRENT_HOME_VERSION_FILE, FileMode.Open, FileAccess.Read))
                    {
                        using (StreamReader sr = new StreamReader(source))
                        {
                            currentVersion = sr.ReadLine();
                        }
                    }

                    FSLogger.InfoC("currentVersion : %s1", currentVersion);
                    File.WriteAllText(HomeUpgradeService.COMPLETED_HOME_VERSION_FILE, currentVersion);
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
            }
        }
    }
}
