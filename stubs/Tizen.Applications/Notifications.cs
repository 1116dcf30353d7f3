// Stand-in for the platform's notifications (Tizen.Applications.Notifications: Notification, its active
// style and buttons, NotificationManager): posted notifications are kept in memory, one store for the
// process, which the notification listener (NotificationEventListener.cs) reads and is told about.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Tizen.Applications
{
    /// <summary>
    /// A notification button's place. One type for the poster's side (Notifications) and the listener's side
    /// (NotificationEventListener), kept in Tizen.Applications so that code importing both sides names it once.
    /// </summary>
    public enum ButtonIndex
    {
        None = -1,
        First = 0,
        Second,
        Third,
    }
}

namespace Tizen.Applications.Notifications
{
    public class Notification : IDisposable
    {
        internal readonly Dictionary<string, Bundle> extraData = new Dictionary<string, Bundle>();
        internal ActiveStyle activeStyle;

        public string Title { get; set; }
        public string Content { get; set; }
        public string Icon { get; set; }
        public string SubIcon { get; set; }
        public string Tag { get; set; }
        public DateTime TimeStamp { get; set; } = DateTime.Now;
        public bool IsOngoing { get; set; }

        public abstract class StyleBase
        {
        }

        public sealed class ActiveStyle : StyleBase
        {
            internal readonly List<ButtonAction> buttons = new List<ButtonAction>();
            internal int hideTimeout;
            internal int deleteTimeout;

            public bool IsAutoRemove { get; set; } = true;

            public ButtonIndex DefaultButton { get; set; } = ButtonIndex.None;

            public void SetRemoveTime(int hideTime, int deleteTime)
            {
                if (hideTime < 0 || deleteTime < 0)
                {
                    throw new ArgumentException("Remove times are not negative");
                }
                hideTimeout = hideTime;
                deleteTimeout = deleteTime;
            }

            public void AddButtonAction(ButtonAction action)
            {
                buttons.Add(action ?? throw new ArgumentNullException(nameof(action)));
            }
        }

        public sealed class ButtonAction
        {
            public ButtonIndex Index { get; set; } = ButtonIndex.None;
            public string Text { get; set; }
            public AppControl Action { get; set; }
        }

        public void AddStyle(StyleBase style)
        {
            activeStyle = style as ActiveStyle ?? throw new ArgumentException("Unknown style", nameof(style));
        }

        public void SetExtraData(string key, Bundle value)
        {
            if (key == null || value == null)
            {
                throw new ArgumentNullException(key == null ? nameof(key) : nameof(value));
            }
            extraData[key] = value.Copy();
        }

        /// <summary>The bundle kept under the key; ArgumentException when there is none.</summary>
        public Bundle GetExtraData(string key)
        {
            if (key == null || !extraData.TryGetValue(key, out Bundle value))
            {
                throw new ArgumentException("No extra data " + key, nameof(key));
            }
            return value;
        }

        internal Notification Copy()
        {
            var copy = new Notification
            {
                Title = Title, Content = Content, Icon = Icon, SubIcon = SubIcon, Tag = Tag,
                TimeStamp = TimeStamp, IsOngoing = IsOngoing, activeStyle = activeStyle,
            };
            foreach (var item in extraData)
            {
                copy.extraData[item.Key] = item.Value.Copy();
            }
            return copy;
        }

        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }
    }

    public static class NotificationManager
    {
        public static void Post(Notification notification)
        {
            NotificationStore.Post(notification ?? throw new ArgumentNullException(nameof(notification)));
        }

        /// <summary>Replaces the posted notification of the same tag; ArgumentException when there is none.</summary>
        public static void Update(Notification notification)
        {
            NotificationStore.Update(notification ?? throw new ArgumentNullException(nameof(notification)));
        }

        public static void Delete(Notification notification)
        {
            if (notification == null)
            {
                throw new ArgumentNullException(nameof(notification));
            }
            NotificationStore.Entry entry = NotificationStore.FindByTag(notification.Tag);
            if (entry == null)
            {
                throw new ArgumentException("Not posted: " + notification.Tag, nameof(notification));
            }
            NotificationStore.Delete(entry.UniqueNumber);
        }

        /// <summary>A copy of the posted notification of that tag; ArgumentException when there is none.</summary>
        public static Notification Load(string tag)
        {
            NotificationStore.Entry entry = NotificationStore.FindByTag(tag);
            if (entry == null)
            {
                throw new ArgumentException("No notification tagged " + tag, nameof(tag));
            }
            return entry.Notification.Copy();
        }
    }

    /// <summary>The notifications posted in this process, in posting order.</summary>
    internal static class NotificationStore
    {
        internal class Entry
        {
            public int UniqueNumber;
            public string AppId;
            public Notification Notification;
            public bool Checked;
        }

        private static readonly List<Entry> entries = new List<Entry>();
        private static int nextNumber = 1;

        internal static event Action<Entry> Added;
        internal static event Action<Entry> Updated;
        internal static event Action<int> Deleted;

        internal static void Post(Notification notification)
        {
            var entry = new Entry { AppId = ApplicationManager.CurrentApplication.ApplicationId, Notification = notification.Copy() };
            lock (entries)
            {
                entry.UniqueNumber = nextNumber++;
                entries.Add(entry);
            }
            HostLoop.Deliver(() => Added?.Invoke(entry));
        }

        internal static void Update(Notification notification)
        {
            Entry entry = FindByTag(notification.Tag);
            if (entry == null)
            {
                throw new ArgumentException("Not posted: " + notification.Tag, nameof(notification));
            }
            entry.Notification = notification.Copy();
            HostLoop.Deliver(() => Updated?.Invoke(entry));
        }

        internal static bool Delete(int uniqueNumber)
        {
            lock (entries)
            {
                if (entries.RemoveAll(e => e.UniqueNumber == uniqueNumber) == 0)
                {
                    return false;
                }
            }
            HostLoop.Deliver(() => Deleted?.Invoke(uniqueNumber));
            return true;
        }

        internal static Entry FindByTag(string tag)
        {
            lock (entries)
            {
                return tag == null ? null : entries.FirstOrDefault(e => e.Notification.Tag == tag);
            }
        }

        internal static Entry Find(int uniqueNumber)
        {
            lock (entries)
            {
                return entries.FirstOrDefault(e => e.UniqueNumber == uniqueNumber);
            }
        }

        internal static List<Entry> All
        {
            get
            {
                lock (entries)
                {
                    return entries.ToList();
                }
            }
        }
    }
}
