/*
 * Periodically refreshes program data for a registered set of channel items. Two repeating timers
 * run, data every 5 s and progress every 4 s, and they share one handler. The handler tells them
 * apart by the string id given to Start and posts the matching update for every registered item
 * onto the UI thread. Items come and go through Add, Remove and RemoveAll. Start and Stop attach
 * and detach the timers, and in the channel-manager application also a picture-size-change event
 * that refreshes the selected item.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Timers;
using Tizen.NUI.Components;
using Tizen.TV.App.ChannelList.Common.EPG;

namespace Tizen.TV.App.ChannelList.Common
{
    public class ChannelDataMonitor
    {
        /// <summary>
        /// Lazily created shared instance. The constructor is also public, so separate instances
        /// with their own channel sets and timers can be made.
        /// </summary>
        private static readonly Lazy<ChannelDataMonitor> lazy = new Lazy<ChannelDataMonitor>(() => new ChannelDataMonitor());
        public static ChannelDataMonitor Instance { get { return lazy.Value; } }
        /// <summary>
        /// A HashSet, so adding an item that is already present has no effect.
        /// </summary>
        HashSet<ChannelItemData> channels = new HashSet<ChannelItemData>();

        CMTimer dataTimer = null;
        CMTimer progressTimer = null;

        public ChannelDataMonitor()
        {
            Logger.Info("");
            SetupTimers(5000, 4000);
        }

        bool IsChannelManager()
        {
            // Compares the running application's name with a fixed identifier; a null context
            // yields false.
            return TVSUtil.GetContext()?.appName == "com.quavilor.tv.channel-manager";
        }

        bool MonitoringEnabled()
        {
            var res = IsChannelManager();
            Logger.Info($"Enabled: {res}");
            return res;
        }

        /// <summary>
        /// Only creates and configures the timers; nothing runs until Start or RestartTimers.
        /// </summary>
        public void SetupTimers(int dataMonitoringInterval, int progressMonitoringInterval)
        {
            dataTimer = new CMTimer(dataMonitoringInterval);
            dataTimer.AutoReset = true;
            progressTimer = new CMTimer(progressMonitoringInterval);
            progressTimer.AutoReset = true;
        }

        /// <summary>
        /// Restarts only timers that are currently enabled, so a stopped monitor stays stopped.
        /// </summary>
        public void RestartTimers() 
        {
            if (dataTimer != null && dataTimer.Enabled)
            {
                dataTimer.Start("Data");
            }
            if (progressTimer != null && progressTimer.Enabled)
            {
                progressTimer.Start("Progress");
            }
        }

        public void Add(ChannelItemData cid)
        {
            Logger.Info($"{cid}");
            channels.Add(cid);
        }

        public void Remove(ChannelItemData cid)
        {
            Logger.Info($"{cid}");
            channels.Remove(cid);
        }

        public void RemoveAll()
        {
            Logger.Info("");
            channels.Clear();
        }

        public void Start()
        {
            Logger.Info("");
            Debug.Assert(dataTimer != null, "call SetupTimers first");
            Debug.Assert(progressTimer != null, "call SetupTimers first");

            // Both timers subscribe the same handler. The strings passed to Start are the ids the
            // handler compares against.
            dataTimer.Start("Data");
            dataTimer.TimerElapsed += DataMonitorTimerElapsed;

            progressTimer.Start("Progress");
            progressTimer.TimerElapsed += DataMonitorTimerElapsed;
            if (MonitoringEnabled())
            {
                EventManager.Instance.RegisterEvent(Event.SignalPictureSizeChange, SignalPictureSizeChanged);
            }
        }

        public void Stop()
        {
            Logger.Info($"DataT: {dataTimer}, ProgressT: {progressTimer}");
            if (dataTimer != null)
            {
                dataTimer.TimerElapsed -= DataMonitorTimerElapsed;
                dataTimer.Stop();
            }
            if (progressTimer != null)
            {
                progressTimer.TimerElapsed -= DataMonitorTimerElapsed;
                progressTimer.Stop();
            }
            if (MonitoringEnabled())
            {
                EventManager.Instance.UnregisterEvent(Event.SignalPictureSizeChange, SignalPictureSizeChanged);
            }
        }
        /// <summary>
        /// The work is posted to the UI thread, so item updates happen there. A string id other
        /// than the two known ones posts work that updates nothing. Non-string data is only logged.
        /// </summary>
        private void DataMonitorTimerElapsed(ElapsedEventArgs args, object data)
        {
            Logger.Debug("");

            var TimerId = data as string;
            if (TimerId != null)
            {
                TVSUtil.GetApplication().ToUIThreadPost(() =>
                {
                  Logger.Debug("[BEGIN] Processing data timer");
                  if (TimerId == "Data")
                  {
                      Logger.Debug("Update data");
                      foreach (var cid in channels)
                      {
                          cid.UpdateProgramInfo(IsChannelManager());
                      }
                  }
                  else if (TimerId == "Progress")
                  {
                      Logger.Debug("Update progress");
                      foreach (var cid in channels)
                      {
                          cid.UpdateProgramProgress();
                      }
                  }
                  Logger.Debug("[END]  Processing data timer");
                });
            }
            else {
			    Logger.Fatal("Invalid data passed");
            }
        }

        /// <summary>
        /// Refreshes program info for the first selected item only and stops there. With no
        /// selected item, nothing is updated.
        /// </summary>
        private void SignalPictureSizeChanged(object eventData, object userData)
        {
          Logger.Debug("[BEGIN]  Processing tvs event");
          foreach (var cid in channels)
          {
              if (cid.IsSelected) {
                  Logger.Debug("Request programInfo fetch (to Update icons)");
                  cid.UpdateProgramInfo(IsChannelManager());
                  break;
              }
          }
          Logger.Debug("[END]  Processing tvs event");
        }
    }
}
