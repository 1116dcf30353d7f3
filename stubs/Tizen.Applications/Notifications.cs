// Stand-in for the platform's notifications (Tizen.Applications.Notifications: Notification, its active
// style and buttons, NotificationManager): posted notifications are kept in one store that every program
// shares (the file .notifications.json in the platform's share folder TZ_USER_SHARE), which the notification
// listener (NotificationEventListener.cs) reads and is told about, also of posts made by another program.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading;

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
        [JsonInclude]
        internal Dictionary<string, Bundle> extraData = new Dictionary<string, Bundle>();
        [JsonInclude]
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
            [JsonInclude]
            internal List<ButtonAction> buttons = new List<ButtonAction>();
            [JsonInclude]
            internal int hideTimeout;
            [JsonInclude]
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

    /// <summary>
    /// The posted notifications, in posting order, kept in one file for every program. Each change is made on
    /// the file under its lock; while the host loop runs the file is looked at every 100 ms, and what another
    /// program added, updated or deleted there raises the same events as a change made here.
    /// </summary>
    internal static class NotificationStore
    {
        internal class Entry
        {
            public int UniqueNumber;
            public string AppId;
            public Notification Notification;
            public bool Checked;
            public int Version;
        }

        private class Saved
        {
            public int Next { get; set; } = 1;
            public List<Entry> Entries { get; set; } = new List<Entry>();
        }

        /// <summary>An app control in the file: its ids and its text extra data.</summary>
        private record SavedControl(string Operation, string ApplicationId, string Uri, string Mime, Dictionary<string, string> Extra);

        private class AppControlForm : JsonConverter<AppControl>
        {
            public override AppControl Read(ref Utf8JsonReader reader, Type type, JsonSerializerOptions options)
            {
                SavedControl saved = JsonSerializer.Deserialize<SavedControl>(ref reader, options);
                var control = new AppControl { Operation = saved.Operation, ApplicationId = saved.ApplicationId, Uri = saved.Uri, Mime = saved.Mime };
                foreach (var item in saved.Extra)
                {
                    control.ExtraData.Add(item.Key, item.Value);
                }
                return control;
            }

            public override void Write(Utf8JsonWriter writer, AppControl value, JsonSerializerOptions options) =>
                JsonSerializer.Serialize(writer, new SavedControl(value.Operation, value.ApplicationId, value.Uri, value.Mime,
                    value.ExtraData.GetKeys().ToDictionary(k => k, k => value.ExtraData.Get(k) as string)), options);
        }

        private class BundleForm : JsonConverter<Bundle>
        {
            public override Bundle Read(ref Utf8JsonReader reader, Type type, JsonSerializerOptions options) => Bundle.Decode(reader.GetString());

            public override void Write(Utf8JsonWriter writer, Bundle value, JsonSerializerOptions options) => writer.WriteStringValue(value.Encode());
        }

        private static readonly string share = Environment.GetEnvironmentVariable("TZ_USER_SHARE");
        private static readonly string file = Path.Combine(string.IsNullOrEmpty(share) ? Path.Combine(AppContext.BaseDirectory, "platform", "tz_user_share") : share, ".notifications.json");
        private static readonly JsonSerializerOptions form = new JsonSerializerOptions { IncludeFields = true, Converters = { new AppControlForm(), new BundleForm() } };
        private static List<Entry> entries = new List<Entry>();
        private static DateTime written;
        private static readonly Timer look;

        internal static event Action<Entry> Added;
        internal static event Action<Entry> Updated;
        internal static event Action<int> Deleted;

        static NotificationStore()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            Change(saved => false, false);
            look = new Timer(_ =>
            {
                // Heard while the loop runs. A write in the same clock tick as the last one read leaves the time
                // alike: a recent file is read again.
                DateTime time = File.GetLastWriteTimeUtc(file);
                if (HostLoop.IsRunning && (time != written || time > DateTime.UtcNow.AddSeconds(-1)))
                {
                    Change(saved => false);
                }
            }, null, 100, 100);
        }

        /// <summary>
        /// Reads the file under its lock, writes it back when change changed it, then raises the events of what
        /// differs from the entries last read here.
        /// </summary>
        private static List<Entry> Change(Func<Saved, bool> change, bool raise = true)
        {
            var events = new List<Action>();
            Saved saved;
            lock (file)
            {
                using (FileStream stream = Open())
                {
                    saved = stream.Length == 0 ? new Saved() : JsonSerializer.Deserialize<Saved>(stream, form);
                    if (change(saved))
                    {
                        stream.SetLength(0);
                        JsonSerializer.Serialize(stream, saved, form);
                    }
                }
                written = File.GetLastWriteTimeUtc(file);
                foreach (Entry entry in saved.Entries)
                {
                    Entry before = entries.FirstOrDefault(e => e.UniqueNumber == entry.UniqueNumber);
                    if (before == null || before.Version != entry.Version)
                    {
                        events.Add(() => (before == null ? Added : Updated)?.Invoke(entry));
                    }
                }
                foreach (Entry gone in entries.Where(e => !saved.Entries.Any(s => s.UniqueNumber == e.UniqueNumber)))
                {
                    events.Add(() => Deleted?.Invoke(gone.UniqueNumber));
                }
                entries = saved.Entries;
            }
            if (raise)
            {
                events.ForEach(HostLoop.Deliver);
            }
            return saved.Entries;
        }

        /// <summary>The file, open and locked against the other programs (waits while one holds it).</summary>
        private static FileStream Open()
        {
            while (true)
            {
                try
                {
                    return new FileStream(file, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
                }
                catch (IOException)
                {
                    Thread.Sleep(10);
                }
            }
        }

        internal static void Post(Notification notification)
        {
            var entry = new Entry { AppId = ApplicationManager.CurrentApplication.ApplicationId, Notification = notification.Copy() };
            Change(saved =>
            {
                entry.UniqueNumber = saved.Next++;
                saved.Entries.Add(entry);
                return true;
            });
        }

        internal static void Update(Notification notification)
        {
            Change(saved =>
            {
                Entry entry = saved.Entries.FirstOrDefault(e => notification.Tag != null && e.Notification.Tag == notification.Tag);
                if (entry == null)
                {
                    throw new ArgumentException("Not posted: " + notification.Tag, nameof(notification));
                }
                entry.Notification = notification.Copy();
                entry.Version++;
                return true;
            });
        }

        internal static bool Delete(int uniqueNumber)
        {
            bool deleted = false;
            Change(saved => deleted = saved.Entries.RemoveAll(e => e.UniqueNumber == uniqueNumber) > 0);
            return deleted;
        }

        internal static void SetChecked(int uniqueNumber, bool checkedValue)
        {
            Change(saved =>
            {
                Entry entry = saved.Entries.FirstOrDefault(e => e.UniqueNumber == uniqueNumber);
                if (entry != null)
                {
                    entry.Checked = checkedValue;
                }
                return entry != null;
            });
        }

        internal static Entry FindByTag(string tag) => tag == null ? null : All.FirstOrDefault(e => e.Notification.Tag == tag);

        internal static Entry Find(int uniqueNumber) => All.FirstOrDefault(e => e.UniqueNumber == uniqueNumber);

        internal static List<Entry> All => Change(saved => false).ToList();
    }
}
