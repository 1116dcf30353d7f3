/*
 * Schedules "remind later" alarms for posted notifications and cancels them. SetRemind loads a
 * notification by tag, asks AlarmManagerEx for an alarm that reposts it after 30 minutes, then
 * removes it from the tray. AlarmManagerEx keeps an in-memory map from notification tag to alarm
 * ID and original timestamp. It mirrors each entry as a file in /tmp/, so the map is rebuilt from
 * those files when the class is first used. Setting an alarm again for a tag that still has a live
 * alarm keeps the first timestamp, and the old alarm is cancelled only after the new one exists.
 */
using System;
using System.Linq;
using Tizen.Applications;
using Tizen.Applications.Notifications;

namespace Com.Quavilor.TV.NotificationServiceApp
{
    /**
     * @brief The remind controller
     */
    public static class NotificationRemindController
    {
        /// <summary>
        /// Delay passed to AlarmManager.CreateAlarm, in seconds: 30 * 60 = 1800.
        /// </summary>
        private const int SECONDS_IN_30MIN = 30 * 60; // sec
        public const string KEY_NOTIFICATION_REMIND_REQUESTED = "KEY_NOTIFICATION_REMIND_REQUESTED";

        /// <summary>
        /// Set remind for a notification
        /// </summary>
        /// <param name="notificationTag">Notification tag string</param>
        public static void SetRemind(String notificationTag)
        {
            // An unknown, null or empty tag yields null, so nothing is scheduled or deleted.
            var notification = LoadNotification(notificationTag);
            if (notification == null)
            {
                return;
            }

            // The alarm is scheduled before the notification is deleted, because the alarm needs
            // the loaded notification object. A failed delete is only logged, and the object is
            // still disposed.
            AlarmManagerEx.SetAlarm(SECONDS_IN_30MIN, notification);
            try
            {
                NotificationManager.Delete(notification);
            }
            catch (InvalidOperationException)
            {
                ComUtil.LOGE("Failed to delete a notifciation");
            }

            notification.Dispose();
        }
        /// <summary>
        /// Remove remind for a notification
        /// </summary>
        /// <param name="notificationTag">Notification tag string</param>
        public static void CancelRemind(String notificationTag)
        {
            // Removes the scheduled alarm and its history entry and file; a tag with no history
            // entry only has any leftover file removed.
            AlarmManagerEx.Cancel(notificationTag);
        }

        ///<summary>
        /// Cancel all reminds and delete alarm histories
        ///</summary>
        public static void CancelAllReminds()
        {
            ComUtil.LOGI("CancelAll");
            AlarmManagerEx.CancelAllAlarms();
        }

        static Notification LoadNotification(String notificationTag)
        {
            // Null or empty tags are rejected here, so callers only need to check the returned
            // value for null.
            if (String.IsNullOrEmpty(notificationTag))
            {
                ComUtil.LOGE("Failed to load notification. argument is null");
                return null;
            }

            try
            {
                // Any exception from the load, not only a missing tag, is reported as "not found"
                // and turned into null.
                return NotificationManager.Load(notificationTag);
            }
            catch
            {
                ComUtil.LOGE("Failed to load a notification. matched notification(" + notificationTag + ") not found");
                return null;
            }
        }

        /// <summary>
        /// All entries live in alarmHistory and in one file per tag, named
        /// "/tmp/notiservice_scheduled_alarmInfo@&lt;tag&gt;" and holding
        /// "&lt;alarmId&gt;@&lt;ticks&gt;". For example, tag "abc" with alarm 7 and ticks 1000
        /// gives the file "/tmp/notiservice_scheduled_alarmInfo@abc" containing "7@1000".
        /// </summary>
        static class AlarmManagerEx
        {
            private const String TempDir = "/tmp/";
            private const String AlarmHistoryFileNameFormat = "notiservice_scheduled_alarmInfo@{0}";
            private const String AlarmHistoryFileMainName = "notiservice_scheduled_alarmInfo";
            /// <summary>
            /// Filled from the history files by the static initializer before the class is first
            /// used.
            /// </summary>
            private static readonly System.Collections.Generic.Dictionary<String, AlarmInfo> alarmHistory = LoadAlarmHistories();

            /// <summary>
            /// Set an alarm for remind
            /// </summary>
            /// <param name="delay">After this time, alarm will be fire</param>
            /// <param name="notification">Notification to remind</param>
            public static void SetAlarm(int delay, Notification notification)
            {
                ComUtil.LOGI($"CreateAlarm {notification.Tag}, {notification.Title}, {notification.TimeStamp}");
                // Non-null only if the stored alarm ID is still among the scheduled alarms; a
                // stale entry is purged on the way.
                var prevScheduledAlarmInfo = GetAlarm(notification.Tag);
                if (prevScheduledAlarmInfo != null)
                {
                    ComUtil.LOGI($"Update the timestamp of {notification.Tag}, prevScheduledAlarmInfo.NotificationTimeStamp:{prevScheduledAlarmInfo.NotificationTimeStamp}");
                    // Repeated reminds of the same notification keep the timestamp recorded for
                    // the first remind, restored from the stored ticks.
                    notification.TimeStamp = new DateTime(prevScheduledAlarmInfo.NotificationTimeStamp);
                }
                else
                {
                    NotificationController.SetNotificationTimeTag(notification);
                }

                try
                {
                    // If this throws InvalidOperationException, the previous alarm and its history
                    // are left untouched and only a log line is written.
                    var alarm = AlarmManager.CreateAlarm(delay, notification);
                    if (prevScheduledAlarmInfo != null)
                    {
                        // The earlier alarm is cancelled only once the new one is scheduled.
                        Cancel(notification.Tag);
                    }
                    // Cancel has already removed the old entry, so the new alarm ID and timestamp
                    // replace it under the same tag.
                    WriteAlarmInfo(alarm, notification);
                }
                catch (InvalidOperationException e)
                {
                    ComUtil.LOGE("Failed to register a notification to remind. " + e);
                }
            }

            /// <summary>
            /// Cancel a alarm to remind
            /// </summary>
            /// <param name="notificationTag">Unique tag of notification</param>
            public static void Cancel(String notificationTag)
            {
                if (notificationTag == null)
                {
                    return;
                }

                // The alarm is found by the ID stored in the history, not by the tag, because
                // scheduled alarms are listed by ID.
                if (alarmHistory.ContainsKey(notificationTag))
                {
                    var alarmId = alarmHistory[notificationTag].AlarmID;

                    try
                    {
                        var alarms = AlarmManager.GetAllScheduledAlarms();
                        if (alarms == null)
                        {
                            // Returning here also skips the DeleteAlarmInfo call at the end, so
                            // the history entry stays.
                            return;
                        }

                        var fallen = alarms.Where(a => a.AlarmId == alarmId);
                        if (fallen == null)
                        {
                            return;
                        }

                        // Alarm IDs are matched one to one, so at most the first match is
                        // cancelled; an ID that is no longer scheduled cancels nothing.
                        fallen.FirstOrDefault()?.Cancel();
                    }
                    catch (Exception e)
                    {
                        ComUtil.LOGE("Exception occurred " + e);
                    }
                }
                // Reached when the tag has no entry, or after the cancel attempt, including when
                // it threw; the file and the map entry are dropped either way.
                DeleteAlarmInfo(notificationTag);
            }

            /// <summary>
            /// Get an alarm entry with given notification-tag to remind
            /// </summary>
            /// <param name="notificationTag">Unique tag of notification</param>
            /// <returns> </returns>
            private static AlarmInfo GetAlarm(String notificationTag)
            {
                if (notificationTag == null)
                {
                    ComUtil.LOGE("Failed to get alarm. notificationTag is null!!");
                    return null;
                }
                if (alarmHistory.ContainsKey(notificationTag))
                {
                    var alarmInfo = alarmHistory[notificationTag];

                    // A null alarm list also leads to foundAlarm being null.
                    var foundAlarm = AlarmManager.GetAllScheduledAlarms()?
                        .Where(a => a.AlarmId == alarmInfo.AlarmID).FirstOrDefault();

                    if (foundAlarm == null)
                    {
                        // The alarm has already fired or been cancelled elsewhere, so its entry
                        // and file are removed and null is returned.
                        DeleteAlarmInfo(notificationTag);
                    }
                    else
                    {
                        return alarmInfo;
                    }
                }
                return null;
            }

            /// <summary>
            /// Cancel all reminds in AlarmManager
            /// </summary>
            public static void CancelAllAlarms()
            {
                try
                {
                    // Cancels every alarm of the application, including alarms not in
                    // alarmHistory.
                    AlarmManager.CancelAll();
                }
                catch (InvalidOperationException e)
                {
                    ComUtil.LOGE(e.ToString());
                }

                try
                {
                    // The wildcard matches every file that starts with the history prefix,
                    // whatever the tag.
                    var alarmHistoryFiles = System.IO.Directory.EnumerateFiles(TempDir, AlarmHistoryFileMainName + "*");
                    if (alarmHistoryFiles != null)
                    {
                        foreach (var alarmHistoryFile in alarmHistoryFiles)
                        {
                            System.IO.File.Delete(alarmHistoryFile);
                        }
                    }
                }
                catch (System.IO.IOException e)
                {
                    ComUtil.LOGE(e.ToString());
                }

                // The map is cleared even if cancelling or deleting files failed above.
                alarmHistory.Clear();
            }

            private static System.Collections.Generic.Dictionary<String,AlarmInfo> LoadAlarmHistories()
            {
                var dict = new System.Collections.Generic.Dictionary<String, AlarmInfo>();
                try
                {
                    // GetFiles returns full paths such as
                    // "/tmp/notiservice_scheduled_alarmInfo@abc", which ParseFile splits on '@'.
                    var files = System.IO.Directory.GetFiles(TempDir, AlarmHistoryFileMainName + "*");
                    if (files != null)
                    {
                        foreach (var fileName in files)
                        {
                            ComUtil.LOGD("AlarmHistory Found : " + fileName);
                            String notiTag;
                            int alarmId;
                            long notiTimeStamp;
                            if (ParseFile(fileName, out notiTag, out alarmId, out notiTimeStamp))
                            {
                                ComUtil.LOGD($"- {notiTag}/{alarmId}/{notiTimeStamp}");
                                // A tag that is already in dict makes Add throw ArgumentException.
                                // The catch below ends loading there, and the entries read so far
                                // are returned.
                                dict.Add(notiTag, new AlarmInfo(notiTag, alarmId, notiTimeStamp));
                            }
                            else
                            {
                                ComUtil.LOGD("- Failed to parse the name of file : " + fileName);
                            }
                        }
                    }
                }
                catch (System.IO.IOException e)
                {
                    LogLoadHistoryError(e.Message);
                }
                catch (System.UnauthorizedAccessException e)
                {
                    LogLoadHistoryError(e.Message);
                }
                catch (System.FormatException e)
                {
                    LogLoadHistoryError(e.Message);
                }
                catch (System.ArgumentException e)
                {
                    LogLoadHistoryError(e.Message);
                }
                return dict;
            }

            private static void WriteAlarmInfo(Alarm alarm, Notification notification)
            {
                if (alarm == null || notification == null)
                {
                    ComUtil.LOGE("InvalidArgument");
                    return;
                }

                // The timestamp is taken from the notification as ticks, so SetAlarm can restore
                // it exactly later.
                var alarmInfo = new AlarmInfo(alarm, notification);
                try
                {
                    // Clearing the old file and map entry first keeps the Add below from meeting
                    // an existing key.
                    DeleteAlarmInfo(alarmInfo.NotificationTag);
                    var fileName = CreateAlarmHistoryFilePath(alarmInfo.NotificationTag);
                    System.IO.File.WriteAllText(fileName, $"{alarmInfo.AlarmID}@{alarmInfo.NotificationTimeStamp}");
                }
                catch (System.IO.IOException e)
                {
                    ComUtil.LOGE("failed to create an alarm history." + e);
                }
                // The entry is added even when writing the file failed, so it exists in memory
                // until the process ends.
                alarmHistory.Add(alarmInfo.NotificationTag, alarmInfo);
            }

            private static void DeleteAlarmInfo(String notificationTag)
            {
                if (notificationTag == null)
                {
                    ComUtil.LOGE("Failed to delete an alarmInfo. notificationTag is null!!");
                    return;
                }

                try
                {
                    // CreateAlarmHistoryFilePath throws IOException for a tag that cannot be a
                    // file name; it is caught below, and the map entry is still removed.
                    var filename = CreateAlarmHistoryFilePath(notificationTag);
                    if (System.IO.File.Exists(filename))
                    {
                        ComUtil.LOGD("delete an alarm history. " + notificationTag);
                        System.IO.File.Delete(filename);
                    }
                }
                catch (System.IO.IOException e)
                {
                    ComUtil.LOGE("failed to delete an alarmInfo. " + e);
                }
                alarmHistory.Remove(notificationTag);
            }

            private static Boolean ParseFile(String fileName, out String notificationTag, out int alarmId, out long notificationTimeStamp)
            {
                try
                {
                    if (!String.IsNullOrEmpty(fileName))
                    {
                        var fields = fileName.Split('@');
                        if (fields.Length == 2)
                        {
                            var content = System.IO.File.ReadAllText(fileName);
                            if (!String.IsNullOrEmpty(content))
                            {
                                var contents = content.Split("@");
                                // The tag is set before the content is checked; if the content
                                // check fails, it is reset to null below.
                                notificationTag = fields[1];
                                if (contents.Length == 2)
                                {
                                    alarmId = Convert.ToInt32(contents[0]);
                                    notificationTimeStamp = Convert.ToInt64(contents[1]);
                                    return true;
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    ComUtil.LOGI("Exception occurred  : " + e);
                }
                ComUtil.LOGD("Failed to parse !!");
                notificationTag = null;
                alarmId = -1;
                notificationTimeStamp = -1;
                return false;
            }

            private static String CreateAlarmHistoryFilePath(String notificationTag)
            {
                var fileName = String.Format(AlarmHistoryFileNameFormat, notificationTag);
                // Rejects tags containing characters not allowed in file names, or any that would
                // make the name a path, such as "a/b". Callers catch the IOException thrown here.
                if (fileName.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) >= 0 ||
                    System.IO.Path.GetFileName(fileName) != fileName)
                {
                    throw new System.IO.IOException("Invalid alarm history file name for notification tag");
                }

                var baseDir = System.IO.Path.GetFullPath(TempDir);
                var fullPath = System.IO.Path.GetFullPath(System.IO.Path.Combine(baseDir, fileName));
                // A second check that the resolved path stays inside the temporary directory.
                if (!fullPath.StartsWith(baseDir, StringComparison.Ordinal))
                {
                    throw new System.IO.IOException("Alarm history file path is outside of the temporary directory");
                }

                // Returns the unnormalized "/tmp/" + name; the check above has shown it resolves
                // to the same place.
                return TempDir + fileName;
            }

            internal static void LogLoadHistoryError(string message)
            {
                ComUtil.LOGE("an exception occurred while loading alarm histories : " + message);
            }

            /// <summary>
            /// One remind record. Immutable, so replacing a remind means removing and re-adding an
            /// entry.
            /// </summary>
            class AlarmInfo
            {
                public AlarmInfo(Alarm alarm, Notification notification) : this(notification.Tag, alarm.AlarmId, notification.TimeStamp.Ticks)
                {
                }
                public AlarmInfo(String notificationTag, int alarmID, long notificationTimeStamp)
                {
                    NotificationTag = notificationTag;
                    AlarmID = alarmID;
                    NotificationTimeStamp = notificationTimeStamp;
                }
                public int AlarmID { get; }
                public long NotificationTimeStamp { get; }
                public String NotificationTag { get; }
            }
        }
    }
}
