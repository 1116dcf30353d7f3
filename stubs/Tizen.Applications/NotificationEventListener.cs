// Stand-in for the platform's notification listener (Tizen.Applications.NotificationEventListener): the
// viewer side of the notifications posted by any program (the shared store of Notifications.cs). Added/Updated/
// Deleted are raised when a notification is posted, updated or deleted; a user event sent back to the poster is
// printed as one line ("notification-event: <unique number> <event>").
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.Applications.Notifications;

namespace Tizen.Applications.NotificationEventListener
{
    public enum UserEventType
    {
        ClickOnButton1 = 0,
        ClickOnButton2 = 1,
        ClickOnButton3 = 2,
        HiddenByUser = 100,
        HiddenByTimeout = 101,
        HiddenByExternal = 102,
        ClickOnNotification = 200,
        DeleteNotification = 201,
        DeletedByUser = 202,
        Feedback = 203,
        DISCARD = 204,
    }

    public enum ProgressCategory
    {
        Percent = 0,
        Time,
        PendingBar,
    }

    public enum AccessoryOption
    {
        Off = -1,
        On = 0,
        Custom = 1,
    }

    /// <summary>What a listener sees of a posted notification.</summary>
    public class NotificationEventArgs : EventArgs
    {
        private readonly Notification notification;
        private readonly NotificationStore.Entry entry;

        internal NotificationEventArgs(NotificationStore.Entry entry)
        {
            this.entry = entry;
            notification = entry.Notification;
        }

        public int UniqueNumber => entry.UniqueNumber;
        public string AppID => entry.AppId;
        public string Title => notification.Title;
        public string Content => notification.Content;
        public string Icon => notification.Icon;
        public string SubIcon => notification.SubIcon;
        public string Tag => notification.Tag;
        public DateTime TimeStamp => notification.TimeStamp;
        public bool IsTimeStampVisible => true;
        public bool IsVisible => true;
        public bool IsOngoing => notification.IsOngoing;
        public bool HasEventFlag => false;
        public bool CheckBox => false;
        public bool CheckedValue => entry.Checked;
        public int Count => 0;
        public ProgressArgs Progress => null;
        public AccessoryArgs Accessory => null;

        public ICollection<string> ExtraDataKey => notification.extraData.Keys.ToList();

        /// <summary>The bundle kept under the key; ArgumentException when there is none.</summary>
        public Bundle GetExtraData(string key) => notification.GetExtraData(key);

        /// <summary>The style's arguments; ArgumentException when the notification has no such style.</summary>
        public T GetStyle<T>() where T : StyleArgs
        {
            if (typeof(T) == typeof(ActiveStyleArgs) && notification.activeStyle != null)
            {
                return (T)(StyleArgs)new ActiveStyleArgs(notification.activeStyle);
            }
            throw new ArgumentException("The notification has no " + typeof(T).Name);
        }

        public abstract class StyleArgs
        {
        }

        public sealed class ActiveStyleArgs : StyleArgs
        {
            internal ActiveStyleArgs(Notification.ActiveStyle style)
            {
                IsAutoRemove = style.IsAutoRemove;
                DefaultButton = style.DefaultButton;
                HideTimeout = style.hideTimeout;
                DeleteTimeout = style.deleteTimeout;
                Button = style.buttons.Select(b => new ButtonActionArgs(b.Index, b.Text, b.Action)).ToList();
            }

            public bool IsAutoRemove { get; }
            public ButtonIndex DefaultButton { get; }
            public int HideTimeout { get; }
            public int DeleteTimeout { get; }
            public IList<ButtonActionArgs> Button { get; }

            /// <summary>The app controls launched when the notification is hidden (none are set here).</summary>
            public AppControl HiddenByUserAction { get; }
            public AppControl HiddenByExternalAction { get; }
            public AppControl HiddenByTimeoutAction { get; }
        }

        public sealed class IndicatorStyleArgs : StyleArgs
        {
            public string SubText { get; internal set; }
        }

        public sealed class ButtonActionArgs
        {
            internal ButtonActionArgs(ButtonIndex index, string text, AppControl action)
            {
                Index = index;
                Text = text;
                Action = action;
            }

            public ButtonIndex Index { get; }
            public string Text { get; }
            public AppControl Action { get; }
        }

        public sealed class ProgressArgs
        {
            public ProgressCategory Category { get; internal set; }
            public double Current { get; internal set; }
            public double Max { get; internal set; }
        }

        public sealed class AccessoryArgs
        {
            public AccessoryOption SoundOption { get; internal set; }
            public string SoundPath { get; internal set; }
        }
    }

    public class NotificationDeleteEventArgs : EventArgs
    {
        internal NotificationDeleteEventArgs(int uniqueNumber)
        {
            UniqueNumber = uniqueNumber;
        }

        public int UniqueNumber { get; }
    }

    public static class NotificationListenerManager
    {
        private static EventHandler<NotificationEventArgs> added;
        private static EventHandler<NotificationEventArgs> updated;
        private static EventHandler<NotificationDeleteEventArgs> deleted;

        static NotificationListenerManager()
        {
            NotificationStore.Added += entry => added?.Invoke(null, new NotificationEventArgs(entry));
            NotificationStore.Updated += entry => updated?.Invoke(null, new NotificationEventArgs(entry));
            NotificationStore.Deleted += number => deleted?.Invoke(null, new NotificationDeleteEventArgs(number));
        }

        public static event EventHandler<NotificationEventArgs> Added
        {
            add => added += value;
            remove => added -= value;
        }

        public static event EventHandler<NotificationEventArgs> Updated
        {
            add => updated += value;
            remove => updated -= value;
        }

        public static event EventHandler<NotificationDeleteEventArgs> Deleted
        {
            add => deleted += value;
            remove => deleted -= value;
        }

        public static IList<NotificationEventArgs> GetList()
        {
            return NotificationStore.All.Select(e => new NotificationEventArgs(e)).ToList();
        }

        /// <summary>The posted notification of that number; ArgumentException when there is none.</summary>
        public static NotificationEventArgs GetNotificationEventArgs(int uniqueNumber)
        {
            NotificationStore.Entry entry = NotificationStore.Find(uniqueNumber);
            if (entry == null)
            {
                throw new ArgumentException("No notification " + uniqueNumber, nameof(uniqueNumber));
            }
            return new NotificationEventArgs(entry);
        }

        /// <summary>Deletes the notification; InvalidOperationException when there is none (already deleted).</summary>
        public static void Delete(string appId, int uniqueNumber)
        {
            if (!NotificationStore.Delete(uniqueNumber))
            {
                throw new InvalidOperationException("No notification " + uniqueNumber + " of " + appId);
            }
        }

        public static void DeleteAll()
        {
            foreach (NotificationStore.Entry entry in NotificationStore.All)
            {
                NotificationStore.Delete(entry.UniqueNumber);
            }
        }

        public static void SetChecked(NotificationEventArgs eventArgs, bool checkedValue)
        {
            NotificationStore.SetChecked(eventArgs?.UniqueNumber ?? 0, checkedValue);
        }

        public static void SendEvent(int uniqueNumber, UserEventType type)
        {
            Console.WriteLine("notification-event: " + uniqueNumber + " " + type);
        }

        public static void SendEventWithNotification(NotificationEventArgs eventArgs, UserEventType type)
        {
            SendEvent(eventArgs?.UniqueNumber ?? 0, type);
        }
    }
}
