/*
 * Wraps the Tizen notification listener in one shared controller that turns raw notification event
 * args into NotificationInfo models, deletes notifications and reports user events back to the
 * posting apps. Deletions go both to NotificationListenerManager and to NotificationDataProvider's
 * local list, so the two stay in step. Events pass through SendEvent, which first launches any app
 * control tied to the event type and then forwards the event through the listener only if the
 * notification asked for events. DeleteExpiredNotifications sweeps out expired and paired
 * notifications, sending a delete event before removing each one.
 */
using System;
using System.Collections.Generic;
using Com.Quavilor.TV.NotificationApp.Models;
using Tizen.Applications;
using Tizen.Applications.NotificationEventListener;

namespace Com.Quavilor.TV.NotificationApp
{
    class NotificationDataController
    {
        /// <summary>
        /// Private, so Instance is the only way to get a controller.
        /// </summary>
        private NotificationDataController()
        {

        }

        private static NotificationDataController instance;
        /// <summary>
        /// Creates the controller on first read and returns that same object on every later read.
        /// </summary>
        public static NotificationDataController Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new NotificationDataController();
                }
                return instance;
            }
        }

        /// <summary>
        /// Builds a new list on each call, with one NotificationInfo per provider entry in the same
        /// order; an empty provider list gives an empty list.
        /// </summary>
        public List<NotificationInfo> GetNotificationList()
        {
            var eventArgsList = NotificationDataProvider.GetNotificationEventArgsList();
            var notiList = new List<NotificationInfo>();
            foreach (var eventArgs in eventArgsList)
            {
                notiList.Add(new NotificationInfo(eventArgs));
            }
            NotiLogger.Info("done");
            return notiList;
        }

        /// <summary>
        /// Sends a DeleteNotification event for one live notification without removing it. An
        /// unknown id is only logged, and any exception from the lookup or the send is caught and
        /// logged.
        /// </summary>
        public void SendDeleteEventToUid(int uniqueId)
        {
            try
            {
                var eventArgs = NotificationListenerManager.GetNotificationEventArgs(uniqueId);
                if (eventArgs == null)
                {
                    NotiLogger.Error($"notification {uniqueId} not found.");
                    return;
                }
                var info = new NotificationInfo(eventArgs);
                if (info != null)
                {
                    SendEvent(info, UserEventType.DeleteNotification);
                }
            }
            catch (Exception e)
            {
                NotiLogger.Error("Failed to GetNotificationEventArgs :" + e.Message);
            }
        }

        /// <summary>
        /// Deletes through the listener first. If that throws InvalidOperationException, the
        /// provider sync is skipped and the local list keeps the entry.
        /// </summary>
        public void Delete(string appID, int uniqueId)
        {
            try
            {
                NotificationListenerManager.Delete(appID, uniqueId);
                NotificationDataProvider.SyncronizeNotificationList(uniqueId, null, NotificationDataProvider.EventType.Deleted);
            }
            catch (InvalidOperationException)
            {
                NotiLogger.Error($"Failed to Delete a notification ({uniqueId} {appID})");
            }
        }

        /// <summary>
        /// Tells each notification's app that it is being deleted but removes nothing; DeleteAll
        /// does the removal.
        /// </summary>
        public void SendDeleteEventToAll()
        {
            var eventArgsList = NotificationDataProvider.GetNotificationEventArgsList();
            foreach (var eventArgs in eventArgsList)
            {
                var info = new NotificationInfo(eventArgs);
                if (info != null)
                {
                    SendEvent(info, UserEventType.DeleteNotification);
                }
            }
        }

        public void DeleteAll()
        {
            // Unlike Delete, this clears the local list before asking the listener to delete
            // everything.
            NotificationDataProvider.SyncronizeNotificationList(-1, null, NotificationDataProvider.EventType.DeleteAll);
            NotificationListenerManager.DeleteAll();
        }

        public void DeleteExpiredNotifications()
        {
            IList<NotificationEventArgs> eventArgsList = null;

            try
            {
                // If reading the list fails, the sweep ends quietly with nothing deleted.
                eventArgsList = NotificationDataProvider.GetNotificationEventArgsList();
            }
            catch(Exception)
            {
                NotiLogger.Debug("canceled");
                return;
            }

            if (eventArgsList.Count == 0)
            {
                return;
            }

            List<NotificationInfo> notiList = null;
            // Only collects candidates here; sending and deleting happen after the walk, so the
            // list is not changed while it is being read.
            for (int i = eventArgsList.Count - 1; i >= 0; i--)
            {
                var notification = new NotificationInfo(eventArgsList[i]);

                if (notification.IsAutoRemove || notification.IsPair)
                {
                    // DateTime ticks are 100 ns, so dividing by 10,000,000 gives whole seconds,
                    // with CreateTime read in the same tick units. For example, 950,000,000 ticks
                    // elapsed gives 95 s, which counts as expired when DataRemoveTimeOut is 95 or
                    // less.
                    var timeElapsed = (DateTime.Now.Ticks - notification.CreateTime) / 10000000;
                    var isTimeout = timeElapsed >= notification.DataRemoveTimeOut;

                    NotiLogger.Info($"uid: {notification.UniqueId}, isPair: {notification.IsPair}, elapseTime: {timeElapsed}, DeleteTimeout: {notification.DataRemoveTimeOut}, IsExpired: {isTimeout}");

                    // Paired notifications are removed whatever their age; auto-remove ones are
                    // removed only after their timeout.
                    if (isTimeout || notification.IsPair)
                    {
                        // Created lazily, so no list is allocated when nothing qualifies.
                        if (notiList == null)
                        {
                            notiList = new List<NotificationInfo>();
                        }
                        notiList.Add(notification);
                    }
                }
            }

            if (notiList != null)
            {
                foreach (var noti in notiList)
                {
                    try
                    {
                        // The event goes out while the notification still exists in the listener.
                        // An InvalidOperationException skips the remaining steps for that
                        // notification only, and the loop moves on to the next.
                        SendEvent(noti, UserEventType.DeleteNotification);
                        NotificationListenerManager.Delete(noti.AppID, noti.UniqueId);
                        NotificationDataProvider.SyncronizeNotificationList(noti.UniqueId, null, NotificationDataProvider.EventType.Deleted);
                    }
                    catch (InvalidOperationException e)
                    {
                        NotiLogger.Error(e.Message);
                    }
                }
            }
        }
        /// <summary>
        /// The app control launch happens whatever HasEventFlag is set to; the listener event is
        /// sent only when the flag is true.
        /// </summary>
        public void SendEvent(NotificationInfo info, UserEventType eventType)
        {
            if (info == null)
            {
                NotiLogger.Info("info is null !!");
                return;
            }

            SendAppControlByEventType(info, eventType);

            if (info.HasEventFlag == true)
            {
                SendEventInternal(info.UniqueId, eventType);
            }
            else
            {
                NotiLogger.Info("HasEventFlag false");
            }
        }

        /// <summary>
        /// Failures are logged as warnings and not rethrown, so callers such as the expiry sweep go
        /// on.
        /// </summary>
        private void SendEventInternal(int uniqueNumber, UserEventType eventType)
        {
            try
            {
                NotiLogger.Info($"uid : {uniqueNumber} eventType : {eventType}");
                NotificationListenerManager.SendEvent(uniqueNumber, eventType);
            }
            catch (Exception e)
            {
                NotiLogger.Warn("SendEvent Failed " + e.Message);
            }
        }

        public void SendAppControlByEventType(NotificationInfo info, UserEventType eventType)
        {
            if (info == null || info.ActiveStyleArgs == null)
            {
                return;
            }

            AppControl control;
            // Button clicks, notification clicks and user hides all use HiddenByUserAction. Other
            // types, such as DeleteNotification and Feedback, fall to default and launch nothing.
            switch (eventType)
            {
                case UserEventType.ClickOnButton1:
                case UserEventType.ClickOnButton2:
                case UserEventType.ClickOnButton3:
                case UserEventType.HiddenByUser:
                case UserEventType.ClickOnNotification:
                    control = info.ActiveStyleArgs.HiddenByUserAction;
                    break;
                case UserEventType.HiddenByExternal:
                    control = info.ActiveStyleArgs.HiddenByExternalAction;
                    break;
                case UserEventType.HiddenByTimeout:
                    control = info.ActiveStyleArgs.HiddenByTimeoutAction;
                    break;
                default:
                    control = null;
                    break;
            }

            if (control == null)
            {
                return;
            }
            try
            {
                // A failed launch is logged and not rethrown, so SendEvent still goes on to the
                // listener event.
                AppControl.SendLaunchRequest(control);
            }
            catch (Exception e)
            {
                NotiLogger.Error(e.ToString());
            }
        }

        /// <summary>
        /// Fetches the listener's live event args by id, because the check state is set on that
        /// object before the Feedback event is sent with it. info must be non-null; an unknown id
        /// is logged and nothing is sent.
        /// </summary>
        public void FeedbackCheckState(NotificationInfo info, bool check)
        {
            var eventArgs = NotificationListenerManager.GetNotificationEventArgs(info.UniqueId);

            if (eventArgs == null)
            {
                NotiLogger.Error($"notification {info.UniqueId} not found.");
                return;
            }

            NotificationListenerManager.SetChecked(eventArgs, check);
            NotificationListenerManager.SendEventWithNotification(eventArgs, UserEventType.Feedback);
        }
    }
}
