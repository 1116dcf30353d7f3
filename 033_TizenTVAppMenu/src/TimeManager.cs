/*
 * Drives minute-by-minute refreshes for registered menu views and reads or sets the date and time
 * through DataProvider. The first registration starts a timer that fires at the next minute
 * boundary. Each tick re-arms the timer and queues an UpdatePageData command for each registered
 * view's root page. Removing the last view stops and disposes the timer. The view list and the
 * timer are guarded by timeLock, which both the callers' thread and the timer thread take. Manual
 * date and time setters write through DataProvider and then queue a lazy refresh of the given
 * page.
 */
using System;
using System.Timers;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Application.Utility;

namespace Tizen.TV.App.Menu
{
    internal class TimeManager : Singleton<TimeManager>
    {
        // local minute change timer
        private global::System.Timers.Timer localMinuteChangeTimer;

        // time changed view list
        private List<MenuViewBase> timeChangedListenerList = new List<MenuViewBase>();

        // guards the view list and the timer between the UI thread and the timer thread
        private readonly object timeLock = new object();
        
        // register minute change event
        public void RegisterMinuteChangedCallBack(MenuViewBase listener)
        {
            lock (timeLock)
            {
                if (!timeChangedListenerList.Contains(listener))
                {
                    // The timer is started before the first view is added. Because the lock is
                    // held, no tick can run against a half-updated list.
                    if (timeChangedListenerList.Count == 0)
                    {
                        StartLocalMinuteChangeTimer();
                    }

                    timeChangedListenerList.Add(listener);
                }
            }
        }

        // unregister minute change event
        public void UnRegisterMinuteChangedCallBack(MenuViewBase listener)
        {
            lock (timeLock)
            {
                if (timeChangedListenerList.Contains(listener))
                {
                    timeChangedListenerList.Remove(listener);
                    if (timeChangedListenerList.Count == 0)
                    {
                        // Disposing here nulls the timer field, so the next first registration
                        // builds a fresh timer and subscribes again.
                        StopLocalMinuteChangeTimer(true);
                    }
                }
            }
        }


        // returns current local time
        public static DateTime GetLocalTime()
        {
            DateTime utcTime;
            utcTime = DateTime.UtcNow;
            try
            {
                // When TimeUtil.CurrentTime throws, the catch falls back to DateTime.UtcNow, so a
                // value is always returned.
                utcTime = TimeUtil.CurrentTime;
                FSLogger.InfoC("Current Local Time: "+utcTime.Year+"/"+utcTime.Month+"/"+utcTime.Day+" "+utcTime.Hour+":"+utcTime.Minute+":"+utcTime.Second);
            }
            catch (Exception e)
            {
                FSLogger.InfoC("%s1", 9999999, 9999999, 9999999, 9999999, 9999999, e.Message);
                utcTime = DateTime.UtcNow;
            }
            return utcTime;
        }

        // returns current time as milliseconds from 1970/01/01
        public static long GetMillisecondsForCurrentTime()
        {
            // 621355968000000000 is the number of 100-ns ticks from 0001-01-01 to 1970-01-01, and
            // dividing by 10000 turns ticks into milliseconds. For example, one second past the
            // epoch gives 10,000,000 ticks, which is 1000.
            return  (DateTime.UtcNow.Ticks - 621355968000000000) /10000;
        }

        public DateTime GetDate(string tileMenuID)
        {
            int year = 0;
            int month = 0;
            int day = 0;
            // The provider fills the values in month, day, year order. If any is left at 0 or out
            // of range, the DateTime constructor throws ArgumentOutOfRangeException.
            DataProvider.GetInstance().GetDate(tileMenuID, ref month, ref day, ref year);
            return new DateTime(year, month, day);
        }

        public DateTime GetTime(string tileMenuID, bool b24HourFormat, out int AMPM)
        {
            int hour = 0;
            int minute = 0;
            int ampm = 0;
            DataProvider.GetInstance().GetTime(tileMenuID, b24HourFormat, ref hour, ref minute, ref ampm);
            AMPM = ampm;

            var utcTime = GetLocalTime();

            // The date part comes from the current local clock and the hour and minute from the
            // provider, with seconds fixed at 0. The AM/PM flag is returned separately through the
            // out parameter.
            return new DateTime(utcTime.Year, utcTime.Month, utcTime.Day, hour, minute, 0);
        }

        public void SetManualDate(int year, int month, int day, string tileMenuID, string pageID)
        {
            DataProvider.GetInstance().SetDate(tileMenuID, month, day, year);
            // The page refresh is queued instead of run at once, so the new date appears once the
            // lazy command task processes UpdatePageData for pageID.
            LazyDataCommandTask.InsertDataUpdateCommand(new DataCommandArgs(DataCommand.UpdatePageData, pageID));
        }

        public void SetManualTime(bool b24HourFormat, int hour, int minute, int AmPm, string tileMenuID, string pageID)
        {
            DataProvider.GetInstance().SetTime(tileMenuID, b24HourFormat, hour, minute, AmPm);
            LazyDataCommandTask.InsertDataUpdateCommand(new DataCommandArgs(DataCommand.UpdatePageData, pageID));
        }

        // start local minute change timer
        private void StartLocalMinuteChangeTimer()
        {
            if (localMinuteChangeTimer == null)
            {
                localMinuteChangeTimer = new global::System.Timers.Timer();
                localMinuteChangeTimer.Elapsed += new ElapsedEventHandler(OnLocalMinuteChangeTimerElapsed);
            }

            // Aims the next tick at the coming minute boundary. At 12:00:45, Second is 45, so the
            // interval is (60-45)*1000 = 15000 ms. At second 0 it is a full 60000 ms.
            localMinuteChangeTimer.Interval = (60 - GetLocalTime().Second) * 1000;

            localMinuteChangeTimer.Start();
        }

        // stop local minute change timer
        private void StopLocalMinuteChangeTimer(bool dispose)
        {
            // Returns at once when no timer exists, for example when a tick arrives after the last
            // view was removed and the timer was disposed.
            if (localMinuteChangeTimer == null)
            {
                return;
            }

            // stop
            if (localMinuteChangeTimer.Enabled)
            {
                localMinuteChangeTimer.Stop();
            }

            // dispose
            if (dispose)
            {
                // Removing a newly built delegate works because delegate equality compares the
                // target and the method, not the instance.
                localMinuteChangeTimer.Elapsed -= new ElapsedEventHandler(OnLocalMinuteChangeTimerElapsed);
                localMinuteChangeTimer.Dispose();
                localMinuteChangeTimer = null;
            }
        }

        // local minute change timer event
        private void OnLocalMinuteChangeTimerElapsed(object sender, ElapsedEventArgs e)
        {
            lock (timeLock)
            {
                // Stopping without disposing keeps the timer object so it can be restarted. The
                // restart recomputes the interval from the clock, which realigns each tick to the
                // minute boundary.
                StopLocalMinuteChangeTimer(false);

                if (timeChangedListenerList.Count > 0)
                {
                    StartLocalMinuteChangeTimer();

                    foreach (MenuViewBase view in timeChangedListenerList)
                    {
                        // The root tile's MenuID of each view's page view model serves as the page
                        // ID to refresh.
                        LazyDataCommandTask.InsertDataUpdateCommand(new DataCommandArgs(DataCommand.UpdatePageData, view.GetPageViewModel().GetRoot().MenuID));
                    }
                }
            }
        }
    }
}
