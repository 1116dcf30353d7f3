/*
 * Keeps a local mirror of the platform notification list, filters incoming notifications, and
 * forwards accepted ones to the view layer. Platform added, updated and deleted events pass
 * through NotificationVerifier; denied ones are reported as DISCARD and deleted from the platform,
 * and accepted ones update the views and, once loaded, the shared list. That list is loaded lazily
 * on first use, trimmed to 99 entries with newest first, and its length is written to the
 * NotificationCount system setting. Init must run first to register the handlers, and retries on a
 * 2-second UI timer if the listener service is not ready.
 */
using System;
using System.Collections.Generic;
using Tizen;
using Tizen.TV.System.Information;
using Tizen.NUI;
using Com.Quavilor.TV.NotificationApp.Models;
using Com.Quavilor.TV.NotificationApp.Utils;
using Tizen.Applications.NotificationEventListener;

namespace Com.Quavilor.TV.NotificationApp
{

    /// <summary>
    /// Noti List provider between hostVD and NUI
    /// </summary>
    public static class NotificationDataProvider
    {
        /// <summary>
        /// Kind of change passed to SyncronizeNotificationList; each kind edits the list
        /// differently and decides whether the stored count is rewritten.
        /// </summary>
        internal enum EventType
        {
            Added = 0,
            Updated = 1,
            Deleted = 2,
            DeleteAll = 3,
        }

        /// <summary>
        /// Load state of notificationList; UnLoaded until LoadNotificationList runs, and Loaded
        /// also when loading is skipped for flip mode or when count management is off.
        /// </summary>
        internal enum NotificationListLoadState
        {
            UnLoaded = 0,
            Loaded = 1,
            Failed,
        }

        /// <summary>
        /// Gatekeeper for incoming notifications: a path check on the icons, then, for service
        /// notifications only, a service on/off check and an account match.
        /// </summary>
        private class NotificationVerifier
        {
            public enum VerificationResult
            {
                Allowed = 0,
                Denied = 1,
            }

            /// <summary>
            /// Returns true, meaning deny, only when the notification is a pair, the current view
            /// is the notification center, and that center is visible; returns false when there is
            /// no current view.
            /// </summary>
            private static bool CheckPairNotificationPostInCenter(NotificationEventArgs e)
            {
                NotificationView notiView = ViewManager.Instance.Current;
                if (notiView == null)
                {
                    NotiLogger.Info("ViewManager.Instance.Current is null!");
                    return false;
                }

                NotificationInfo effectiveItem = new NotificationInfo(e);
                if (effectiveItem.IsPair && notiView == ViewManager.Instance.NotiCenter &&  notiView.GetUIView().Visibility)
                {
                    NotiLogger.Info("post pair in center, denied !");
                    return true;
                }
                return false;
            }

            /// <summary>
            /// The icon path check runs first, so a rejected icon denies the notification with null
            /// details. A notification with no VD details bundle, or a bundle without a
            /// "service_id" item, counts as a system notification and is always allowed, and gets
            /// details only if a bundle exists. A bundle with a service_id goes through
            /// IsAllowedNotification.
            /// </summary>
            public static VerificationResult VerifyNotification(NotificationEventArgs e, out NotificationInfo.VdDetails details)
            {
                // For security, check smack privilege.
                if (CheckSmackSecurity(e) == false)
                {
                    details = null;
                    return VerificationResult.Denied;
                }

                // The bundle can be non-null even when the service_id lookup fails, so the next
                // step checks for it separately.
                if (e.TryGetVDDetails(out var bundle) == false || bundle.TryGetItem("service_id", out string _) == false)
                {
                    // ex) power key
                    var hasBundle = bundle != null;
                    NotiLogger.Info("system notification hasBundle ? " + hasBundle);
                    if (hasBundle)
                    {
                        details = new NotificationInfo.VdDetails(bundle);
                    }
                    else
                    {
                        details = null;
                    }
                    return VerificationResult.Allowed;
                }
                NotiLogger.Info("service notification");
                details = new NotificationInfo.VdDetails(bundle);
                return IsAllowedNotification(details) ? VerificationResult.Allowed : VerificationResult.Denied;
            }

            /// <summary>
            /// Check if the service is on
            /// Check if the user ID associated with notification data matches the current user ID.
            /// </summary>
            public static bool IsAllowedNotification(NotificationInfo.VdDetails details)
            {
                // For message without any information
                if (details == null)
                {
                    return true;
                }

                NotiLogger.Info("ServiceId : " + details.serviceid);

                // 1) service check
                var service = details.serviceid == null ? null : ServiceManager.GetService(details.serviceid);
                if (service == null || service.service_onoff_option == false)
                {
                    NotiLogger.Error("this notification is not allowed.");
                    return false;
                }

                // 2) sso id check
                if (details.ssoId != null)
                {
                    var currentSsoId = GetCurrentSsoId();
                    NotiLogger.Info("data.ssoId : " + details.ssoId);
                    if (details.ssoId != currentSsoId)
                    {
                        NotiLogger.Error($"the accout({details.ssoId}) doesn't match the current account({currentSsoId}).");
                        return false;
                    }
                }

                return true;
            }

            /// <summary>
            /// Returns the login id only when GetLoginInfo reports 0. Any other result, or an
            /// InvalidOperationException or PlatformNotSupportedException, gives null.
            /// </summary>
            private static string GetCurrentSsoId()
            {
                try
                {
                    if (Tizen.TV.Service.Sso.Sso.GetLoginInfo(out Tizen.TV.Service.Sso.Sso.LoginInfo info) == 0)
                    {
                        return info.LoginId;
                    }
                }
                catch (InvalidOperationException e)
                {
                    NotiLogger.Error("Failed to get sso id : InvaildOperationException - " + e.Message);
                }
                catch (PlatformNotSupportedException e)
                {
                    NotiLogger.Error("Failed to get sso id : PlatformNotSupportedException - " + e.Message);
                }
                return null;
            }

            /// <summary>
            /// Denies any notification whose Icon or SubIcon path contains the secure-data zone
            /// path. The null-conditional checks let a missing icon pass.
            /// </summary>
            private static bool CheckSmackSecurity(NotificationEventArgs e)
            {
                var zonePath = "zone/template/securedata";
                if (e.Icon?.Contains(zonePath) == true || e.SubIcon?.Contains(zonePath) == true)
                {
                    NotiLogger.Error($"{e.AppID} request wrong icon path : {e.Icon} / {e.SubIcon}");
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Shared mirror of the platform list, newest first. LoadNotificationList replaces it, and
        /// SyncronizeNotificationList and CheckNotificationLimit edit it in place.
        /// </summary>
        private static IList<NotificationEventArgs> notificationList = new List<NotificationEventArgs>();
        /// <summary>
        /// Parser that ProcessNotificationAddEvent runs on every added notification before logging
        /// and verifying it.
        /// </summary>
        private static NotificationEventArgsParser _parser = new NotificationEventArgsParser();
        internal static NotificationListLoadState ListState { get; private set; } = NotificationListLoadState.UnLoaded;

        internal static bool IsInitialized { get; set; } = false;
        /// <summary>
        /// Retry timer for Init. While it exists, CreateRetryTimer won't create a second one.
        /// </summary>
        private static Timer uiThreadTimer;
        /// <summary>
        /// Sentinel -99 means no added event seen yet. OnNotificationAdded replaces it with the
        /// first added UniqueNumber.
        /// </summary>
        public static int initialUniqueNumber = -99;
        /// <summary>
        /// Set to true by OnNotificationAdded on each added event, including skipped duplicates.
        /// </summary>
        public static bool isAddEventHandleWorking = false;
        /// <summary>
        /// When false, the list is never fetched or synchronized, and LoadNotificationList only
        /// marks the state Loaded.
        /// </summary>
        public static bool ManageNotificationCount = true;

        /// <summary>
        /// Registers the three platform handlers once; later calls return at once. If registration
        /// throws InvalidOperationException, IsInitialized stays false and a retry timer calls
        /// TryRegisterNotificationEvents until Init succeeds. The list is not fetched here; the
        /// state is reset to UnLoaded so the first reader loads it.
        /// </summary>
        public static void Init()
        {
            if (IsInitialized == true)
            {
                return;
            }

            NotiLogger.Info("register NotificationListenerManager events ...");
            try
            {
                NotificationListenerManager.Added += OnNotificationAdded;
                NotificationListenerManager.Updated += OnNotificationUpdated;
                NotificationListenerManager.Deleted += OnNotificationDeleted;

                ListState = NotificationListLoadState.UnLoaded;
                IsInitialized = true;
            }
            catch (InvalidOperationException e)
            {
                NotiLogger.Error("DataProviderMaster is not ready " + e.Message);
                CreateRetryTimer(TryRegisterNotificationEvents);
            }
        }

        /// <summary>
        /// Loads the list if needed and returns the shared instance itself, so the caller sees
        /// later edits.
        /// </summary>
        public static IList<NotificationEventArgs> GetNotificationEventArgsList()
        {
            NotiLogger.Info("GetList");
            LoadNotificationList();
            return notificationList;
        }

        public static int GetNotificationCount()
        {
            LoadNotificationList();
            return notificationList.Count;
        }

        /// <summary>
        /// Returns "-1" unless the list is already Loaded. Unlike GetNotificationCount, it never
        /// starts a load.
        /// </summary>
        public static string TryGetNotificationCount()
        {
            if (ListState != NotificationListLoadState.Loaded)
            {
                return "-1";
            }
            return GetNotificationCount().ToString();
        }

        /// <summary>
        /// Linear search by UniqueNumber. Returns the first matching index, or -1 when nothing
        /// matches.
        /// </summary>
        private static int FindIndex(int uniqueNumber)
        {
            for (int i = 0; i < notificationList.Count; i++)
            {
                if (notificationList[i].UniqueNumber == uniqueNumber)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Starts a repeating timer with a 2000 ms interval, only if none exists. Its callback
        /// keeps the timer running by returning true and stops it by returning false.
        /// </summary>
        private static void CreateRetryTimer(EventHandlerWithReturnType<object, global::Tizen.NUI.Timer.TickEventArgs, bool> callback)
        {
            if (uiThreadTimer == null)
            {
                uiThreadTimer = new Timer(2000);
                uiThreadTimer.Tick += callback;
                uiThreadTimer.Start();
            }
        }

        internal static void RemoveRetryTimer()
        {
            if (uiThreadTimer != null)
            {
                uiThreadTimer.Stop();
                uiThreadTimer.Dispose();
                uiThreadTimer = null;
            }
        }

        /// <summary>
        /// Retries Init on each tick. The first tick after a successful Init finds IsInitialized
        /// true, removes the timer and returns false so it stops.
        /// </summary>
        private static bool TryRegisterNotificationEvents(object source, global::Tizen.NUI.Timer.TickEventArgs e)
        {
            if (IsInitialized == false)
            {
                Init();
                return true;
            }

            NotiLogger.Error("DataProviderMaster is now available");
            RemoveRetryTimer();
            return false;
        }

        /// <summary>
        /// Applies one platform event to the mirror list, then rewrites the stored count only when
        /// the length may have changed. It does nothing in flip mode, when count management is off,
        /// or if the list can't be brought to Loaded.
        /// </summary>
        internal static void SyncronizeNotificationList(int uniqueNumber, EventArgs e, EventType eventType)
        {
            if (SystemConfig.IsFlip)
            {
                return;
            }

            if (ManageNotificationCount == false)
            {
                return;
            }

            LoadNotificationList();
            if (ListState != NotificationListLoadState.Loaded)
            {
                return;
            }

            NotiLogger.Info("ProcessEvent");
            // Starts true and is cleared in the cases that leave the length unchanged: a replace
            // in place or a missing target.
            bool usedRetryCount = true;
            int index;
            switch (eventType)
            {
                case EventType.Added:
                case EventType.Updated:
                    {
                        index = FindIndex(uniqueNumber);
                        // update notification list if changed.
                        var ne = e as NotificationEventArgs;
                        if (ne == null)
                        {
                            return;
                        }

                        // A new UniqueNumber on Added goes to the front, keeping the list newest
                        // first, and the limit check may then drop the tail. On Updated it is only
                        // logged.
                        if (index == -1)
                        {
                            if (eventType == EventType.Added)
                            {
                                notificationList.Insert(0, ne);
                                CheckNotificationLimit(ref notificationList);
                            }
                            else
                            {
                                NotiLogger.Error($"notification not found. ({uniqueNumber})");
                                usedRetryCount = false;
                            }
                        }
                        else
                        {
                            // An existing entry is replaced at the same position for both Added
                            // and Updated, so order and count stay the same.
                            notificationList.RemoveAt(index);
                            notificationList.Insert(index, ne);
                            usedRetryCount = false;
                        }
                        break;
                    }
                // Deleting an unknown number leaves the list and stored count alone.
                case EventType.Deleted:
                    {
                        index = FindIndex(uniqueNumber);
                        if (index == -1)
                        {
                            NotiLogger.Debug($"notification not found. ({uniqueNumber})");
                            usedRetryCount = false;
                        }
                        else
                            notificationList.RemoveAt(index);
                        break;
                    }
                case EventType.DeleteAll:
                    {
                        // Empties the list. The count is then written as 0 because usedRetryCount
                        // stays true.
                        notificationList.Clear();
                        break;
                    }
            }

            // update retrycount reference
            if (usedRetryCount)
            {
                SetNotificationCount(notificationList.Count);
            }
        }

        /// <summary>
        /// Flow for one new notification: parse, verify, then either discard it or accept it. A
        /// denied notification is sent as DISCARD and deleted from the platform, so it never
        /// reaches the list or the views.
        /// </summary>
        internal static void ProcessNotificationAddEvent(NotificationEventArgs e)
        {
            _parser.Parse(e);

            NotiLogger.Error("Added Noti Info : Caller : " + e.AppID + " Title : " + e.Title + " Message : " + e.Content + " / Tag : " + e.Tag + " / UniqueNumber :" + e.UniqueNumber.ToString());
            NotiLogger.Error("    Icon: " + e.Icon + " SubIcon: " + e.SubIcon);

            var result = NotificationVerifier.VerifyNotification(e, out var details);
            if (result == NotificationVerifier.VerificationResult.Denied)
            {
                var notiInfo = new NotificationInfo(e) { Details = details };
                NotificationDataController.Instance.SendEvent(notiInfo, UserEventType.DISCARD);
                NotificationListenerManager.Delete(e.AppID, e.UniqueNumber);
                return;
            }

            var notiinfo = new NotificationInfo(e) { Details = details };
            // The list is synchronized only if it is already loaded, so an add event doesn't start
            // the first load here.
            if(ListState == NotificationListLoadState.Loaded)
            {
                SyncronizeNotificationList(e.UniqueNumber, e, EventType.Added);
            }
            ViewManager.Instance.OnNotificationAdded(notiinfo);
        }

        /// <summary>
        /// Does nothing once Loaded. With count management off or in flip mode it marks the state
        /// Loaded without fetching, so the list keeps its current contents. Otherwise it fetches
        /// the platform list, trims it to the limit, writes the count and marks it Loaded.
        /// </summary>
        internal static void LoadNotificationList()
        {
            if (ListState == NotificationListLoadState.Loaded)
            {
                return;
            }

            if (ManageNotificationCount == false)
            {
                if (ListState != NotificationListLoadState.Loaded)
                {
                    ListState = NotificationListLoadState.Loaded;
                }

                NotiLogger.Warn("ManageNotificationCount Option is false");

                return;
            }

            if (SystemConfig.IsFlip)
            {
                NotiLogger.Warn("NotificationList is not provided in case of Flip");
                ListState = NotificationListLoadState.Loaded;
                return;
            }

            try
            {
                notificationList = NotificationListenerManager.GetList();
            }
            catch (Exception)
            {
                InternalLog.Error("NOTIFICATION_UI_APP", "Failed to get notification list.");
                ListState = NotificationListLoadState.Failed;
            }

            CheckNotificationLimit(ref notificationList);
            SetNotificationCount(notificationList.Count);

            ListState = NotificationListLoadState.Loaded;
            NotiLogger.Info("Done");
        }

        /// <summary>
        /// Platform Added handler. It skips only events whose UniqueNumber equals the first one
        /// recorded. Example: first event with uid 7 sees -99, records 7 and is processed; a later
        /// event with uid 7 is skipped, while uid 8 is processed.
        /// </summary>
        internal static void OnNotificationAdded(object sender, NotificationEventArgs e)
        {
            NotiLogger.Error($"Added Noti Info : Caller : {e.AppID}, Title : {e.Title}, Message : {e.Content}, / Tag : {e.Tag}, / UniqueNumber : {e.UniqueNumber}");

            isAddEventHandleWorking = true;

            if (initialUniqueNumber == e.UniqueNumber)
            {
                NotiLogger.Error("same uid, skip");
                return;
            }
            if (initialUniqueNumber == -99 )
            {
                NotiLogger.Error($"update initialUniqueNumber -> {e.UniqueNumber}");
                initialUniqueNumber = e.UniqueNumber;
            }
            ProcessNotificationAddEvent(e);
        }

        /// <summary>
        /// Updates go through the same verification as adds. A now-denied notification is discarded
        /// and deleted instead of updated, and an accepted one refreshes the view before the list
        /// entry is replaced.
        /// </summary>
        private static void OnNotificationUpdated(object sender, NotificationEventArgs e)
        {
            NotiLogger.Info("OnNotificationUpdated");

            var result = NotificationVerifier.VerifyNotification(e, out var details);
            if (result == NotificationVerifier.VerificationResult.Denied)
            {
                var notiInfo = new NotificationInfo(e) { Details = details };
                NotificationDataController.Instance.SendEvent(notiInfo, UserEventType.DISCARD);
                NotificationListenerManager.Delete(e.AppID, e.UniqueNumber);
                return;
            }

            var notiinfo = new NotificationInfo(e) { Details = details };
            ViewManager.Instance.OnNotificationUpdate(notiinfo);
            SyncronizeNotificationList(e.UniqueNumber, e, EventType.Updated);
        }

        /// <summary>
        /// Delete events skip verification. The list is synchronized first, then the view removes
        /// the item by UniqueNumber.
        /// </summary>
        private static void OnNotificationDeleted(object sender, NotificationDeleteEventArgs e)
        {
            NotiLogger.Info($"{e.UniqueNumber} deleted");
            SyncronizeNotificationList(e.UniqueNumber, e, EventType.Deleted);
            ViewManager.Instance.OnNotificationDeleted(e.UniqueNumber);
        }

        /// <summary>
        /// Reads the stored NotificationCount setting and writes the new count only when it
        /// differs, so unchanged counts cause no write.
        /// </summary>
        private static void SetNotificationCount(int count)
        {
            SystemSettings.GetValueInt(SystemSettingsKey.NotificationCount, out var retrycount);
            if (count == retrycount)
            {
                return;
            }

            SystemSettings.SetValueInt(SystemSettingsKey.NotificationCount, count);
            NotiLogger.Info(count.ToString());
        }

        /// <summary>
        /// Keeps at most 99 entries by repeatedly removing index 99, which is the oldest entry
        /// since new ones go in at the front. Each removed entry is also sent as DISCARD and
        /// deleted from the platform. Example: 101 entries lose index 99 twice, leaving 99. A null
        /// list is left as is.
        /// </summary>
        private static void CheckNotificationLimit(ref IList<NotificationEventArgs> notificationList)
        {
            if (notificationList == null)
            {
                return;
            }

            NotiLogger.Info($"Check maximum number of notifications:{notificationList.Count}");

            const int MaximumNotifications = 99;
            while (notificationList.Count > MaximumNotifications)
            {
                var deleteNotiInfo = notificationList[MaximumNotifications];
                NotiLogger.Info($"maximum count of notifications has been reached. deletes oldest noti. UniqueNumber({deleteNotiInfo.UniqueNumber}) AppID({deleteNotiInfo.AppID}) Message({deleteNotiInfo.Content})");

                var notiinfo = new NotificationInfo(deleteNotiInfo);
                NotificationDataController.Instance.SendEvent(notiinfo, UserEventType.DISCARD);


                NotificationListenerManager.Delete(deleteNotiInfo.AppID, deleteNotiInfo.UniqueNumber);
                notificationList.RemoveAt(MaximumNotifications);
            }
        }
    }
}
