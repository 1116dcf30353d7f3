// Stand-in for the platform's alarms (Tizen.Applications.Alarm, AlarmManager): an alarm is a timer of the
// host loop; when it fires it posts its notification (Notifications.NotificationManager.Post).
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.Applications.Notifications;

namespace Tizen.Applications
{
    public class Alarm
    {
        internal object timer;

        internal Alarm(int id)
        {
            AlarmId = id;
        }

        public int AlarmId { get; }

        public void Cancel() => AlarmManager.Cancel(this);
    }

    public static class AlarmManager
    {
        private static readonly List<Alarm> scheduled = new List<Alarm>();
        private static int nextId = 1;

        /// <summary>Posts the notification after delay seconds.</summary>
        public static Alarm CreateAlarm(int delay, Notification notification)
        {
            if (delay < 0 || notification == null)
            {
                throw new ArgumentException("Invalid alarm");
            }
            Alarm alarm;
            lock (scheduled)
            {
                alarm = new Alarm(nextId++);
                scheduled.Add(alarm);
            }
            alarm.timer = HostLoop.AddTimer(delay * 1000, () =>
            {
                lock (scheduled)
                {
                    scheduled.Remove(alarm);
                }
                NotificationManager.Post(notification);
                return false;
            });
            return alarm;
        }

        public static IEnumerable<Alarm> GetAllScheduledAlarms()
        {
            lock (scheduled)
            {
                return scheduled.ToList();
            }
        }

        public static void CancelAll()
        {
            foreach (Alarm alarm in GetAllScheduledAlarms())
            {
                Cancel(alarm);
            }
        }

        internal static void Cancel(Alarm alarm)
        {
            lock (scheduled)
            {
                scheduled.Remove(alarm);
            }
            HostLoop.RemoveTimer(alarm.timer);
        }
    }
}
