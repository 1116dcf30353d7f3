/*
 * Posts, updates and deletes notifications through the Tizen notification API. It also keeps a
 * record of icon and thumbnail files so they can be removed once their notification is gone.
 * PostNotifcation asks LoadNotification whether a notification with the tag already exists, fills
 * in title, content, images, timestamp, the active style from GetActiveStyle and a "vd_details"
 * bundle from GetExtraData, then either posts a new notification or updates the loaded one.
 * SetResourceInfo stores image paths under the tag in ResourceDB, and CheckExpiredResource later
 * calls DeleteResource for each stored tag whose notification can no longer be loaded.
 * DeleteNotificationByServiceId matches on the "service_id" entry of that same bundle.
 */
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.Applications.Notifications;
using Tizen.Applications.NotificationEventListener;
using Tizen.TV.Application.Utility;
using static Com.Quavilor.TV.NotificationServiceApp.NotificationPayloadData;

namespace Com.Quavilor.TV.NotificationServiceApp
{
    /// <summary>
    /// This is a controller class for all notification related tasks.
    /// </summary>
    class NotificationController
    {
        /// <summary>
        /// To put new notification or update notification with all the updated content.
        /// </summary>
        /// <remarks>
        /// If you try to post notification with same tag, existing notification will be
        /// updated with new contents.
        /// The content removed from the new notification will also removed from old notification.
        /// </remarks>
        /// <param name="notiInfo">Notification related data</param>
        public static void PostNotifcation(NotificationInfo notiInfo)
        {
            ComUtil.LOGI();

            // A notification needs at least a title or a content text; if both are empty nothing
            // is posted, and the same log line covers this case and the null case.
            if (notiInfo == null
                || (string.IsNullOrEmpty(notiInfo.Title)
                    && string.IsNullOrEmpty(notiInfo.ContentText)))
            {
                ComUtil.LOGE("notiInfo is null");
                return;
            }

            // post comes back true when no stored notification matched the tag and a fresh
            // instance was made, and false when an existing one was loaded and must be updated
            // instead.
            Notification notification = LoadNotification(notiInfo, out bool post);
            notification.Title = notiInfo.Title;
            notification.Content = notiInfo.ContentText;
            notification.Icon = notiInfo.IconPath;
            notification.SubIcon = notiInfo.ThumbnailPath;
            notification.IsOngoing = false;
            SetNotificationTimeTag(notification);
            notification.AddStyle(GetActiveStyle(notiInfo));
            // GetExtraData builds a new bundle on each call, so a key that this notiInfo does not
            // set is absent from the bundle attached here.
            notification.SetExtraData("vd_details", GetExtraData(notiInfo));

            if (post)
            {
                // The default tag uses the same format LoadNotification used for its lookup, so a
                // later call with the same title and text finds this notification and updates it
                // instead of posting a second one.
                if (string.IsNullOrEmpty(notiInfo.Tag))
                {
                    notiInfo.Tag = $"com.quavilor.tv.notification-serviceapp>{notiInfo.Title}>{notiInfo.ContentText}";
                }

                notification.Tag = notiInfo.Tag;
                ComUtil.LOGI("Post : notification.Tag:" + notification.Tag + ", notiInfo.ContentText : " + notiInfo.ContentText);
                // Resource info is recorded only after the tag is settled, because SetResourceInfo
                // records nothing while notiInfo.Tag is empty.
                SetResourceInfo(notiInfo);
                NotificationManager.Post(notification);
            }
            else
            {
                SetResourceInfo(notiInfo);
                NotificationManager.Update(notification);
                ComUtil.LOGI("Update : notification.Tag:" + notification.Tag + ", notiInfo.ContentText : " + notiInfo.ContentText);
            }
            // The wrapper is disposed only after Post or Update has been called with it.
            notification.Dispose();
        }

        /// <summary>
        /// Delete notification by using tag
        /// </summary>
        public static void DeleteNotification(string tag)
        {
            // A null tag is ignored without logging.
            if (tag == null)
            {
                return;
            }
            ComUtil.LOGI("tag:" + tag);

            try
            {
                // Deletion goes through the loaded notification object, so only a notification
                // that can be found by tag is removed. An ArgumentException from the lookup is
                // logged as the tag not existing.
                Notification noti = NotificationManager.Load(tag);
                if (noti != null)
                {
                    NotificationManager.Delete(noti);
                    noti.Dispose();
                }
            }
            catch (ArgumentException e)
            {
                ComUtil.LOGE("noti not exist:" + e.Message);
            }
            catch (UnauthorizedAccessException e)
            {
                ComUtil.LOGE(e.Message);
            }
            catch (InvalidOperationException e)
            {
                ComUtil.LOGE(e.Message);
            }
        }


        /// <summary>
        /// Removes every listed notification whose "vd_details" bundle holds a "service_id" equal
        /// to serviceId, deleting each one by this app's id and the entry's UniqueNumber. Each
        /// entry has its own try block, so an entry without the bundle, or one whose delete fails,
        /// is logged and the loop moves on to the next.
        /// </summary>
        public static void DeleteNotificationByServiceId(String serviceId)
        {
            if (serviceId == null)
            {
                return;
            }
            IList<NotificationEventArgs> notiList = NotificationListenerManager.GetList();

            if (notiList != null)
            {
                foreach (NotificationEventArgs noti in notiList)
                {
                    try
                    {
                        Bundle b = noti.GetExtraData("vd_details");
                        if (b != null)
                        {
                            // Notifications posted without a service id have no such item and are
                            // never matched.
                            if (b.GetItem("service_id") != null &&
                            b.GetItem("service_id").Equals(serviceId))
                            {
                                NotificationListenerManager.Delete("com.quavilor.tv.notification-serviceapp", noti.UniqueNumber);
                                ComUtil.LOGI("delete noti:" + noti.Tag);
                            }

                        }
                    }
                    catch (ArgumentException e)
                    {
                        ComUtil.LOGI("vd_details not exist:" + e.Message);
                    }
                    catch (UnauthorizedAccessException e)
                    {
                        ComUtil.LOGE(e.Message);
                    }
                    catch (InvalidOperationException e)
                    {
                        ComUtil.LOGE(e.Message);
                    }
                }
                notiList.Clear();
            }
        }

        /// <summary>
        /// Check whether the notification is alive or not.
        /// </summary>
        public static void CheckExpiredResource()
        {
            // Tags come from the records SetResourceInfo wrote. A tag whose notification still
            // loads is kept. If Load throws ArgumentException, the tag is taken as expired and its
            // files and record are removed. Only ArgumentException is caught in this loop.
            IList<string> tagList = ResourceDB.Instance.GetResourceList();

            if (tagList != null)
            {
                foreach (string tag in tagList)
                {
                    try
                    {
                        Notification noti = NotificationManager.Load(tag);
                        if (noti != null)
                        {
                            ComUtil.LOGI("exist tag:" + tag);
                            noti.Dispose();
                        }
                    }
                    catch (ArgumentException e)
                    {
                        ComUtil.LOGI("expired tag:" + e.Message);
                        DeleteResource(tag);
                    }
                }
                tagList.Clear();
            }
        }

        /// <summary>
        /// Delete resource file and information in resource DB.
        /// </summary>
        /// <param name="tag">Tag</param>
        static void DeleteResource(string tag)
        {
            // Each file is deleted only when its path is non-empty and the file exists, so an
            // already missing file does not stop the database record from being removed.
            ResourceDB.Instance.GetResource(tag, out string iconPath, out string thumbnailPath);
            if (!string.IsNullOrEmpty(iconPath) && System.IO.File.Exists(iconPath))
            {
                System.IO.File.Delete(iconPath);
            }
            if (!string.IsNullOrEmpty(thumbnailPath) && System.IO.File.Exists(thumbnailPath))
            {
                System.IO.File.Delete(thumbnailPath);
            }
            ResourceDB.Instance.DeleteResource(tag);
            ComUtil.LOGI("delete resource:" + tag);
        }

        /// <summary>
        /// Load notification from notification database or create new instance of notification class
        /// </summary>
        /// <returns>Notification</returns>
        static Notification LoadNotification(NotificationInfo notiInfo, out bool post)
        {
            Notification noti;
            string tag = notiInfo.Tag;
            if (string.IsNullOrEmpty(tag))
            {
                // Same format as the default tag in PostNotifcation, e.g. title "A" and text "B"
                // give "com.quavilor.tv.notification-serviceapp>A>B".
                tag = "com.quavilor.tv.notification-serviceapp>" + notiInfo.Title + ">" + notiInfo.ContentText;
            }

            ComUtil.LOGI("tag: " + tag);

            // A null result or any of the three caught exceptions falls through to creating a new
            // notification with post set to true.
            try
            {
                noti = NotificationManager.Load(tag);
                if (noti != null)
                {
                    ComUtil.LOGI("Loaded from NotificationManger");
                    // The loaded notification still carries the extra data from its earlier post,
                    // so a stale hidden-update flag is stripped before the new content is applied.
                    RemoveInvalidKeyInExtraData(noti);
                    post = false;
                    return noti;
                }
            }
            catch (ArgumentException e)
            {
                ComUtil.LOGE("error:" + e.Message);
            }
            catch (UnauthorizedAccessException e)
            {
                ComUtil.LOGE(e.Message);
            }
            catch (InvalidOperationException e)
            {
                ComUtil.LOGE(e.Message);
            }

            ComUtil.LOGI("Create new Notification");
            post = true;
            return new Notification();
        }

        /// <summary>
        /// Remove invalid key from existing noti.
        /// </summary>
        static void RemoveInvalidKeyInExtraData(Notification noti)
        {
            Bundle extraData = null;
            try
            {
                // Any exception while reading the bundle is swallowed and treated the same as
                // having no bundle.
                extraData = noti.GetExtraData("vd_details");
            }
            catch { }
            if (extraData == null)
            {
                return;
            }

            // GetExtraData adds this key again only when VisibleState is false, so removing it
            // here keeps a flag from an earlier call off the loaded copy.
            if (extraData.TryGetItem("update_without_showing", out string item))
            {
                ComUtil.LOGI("Remove update_without_showing from ExtraData");
                extraData.RemoveItem("update_without_showing");
            }
        }

        /// <summary>
        /// Initialize active style of notification.
        /// </summary>
        static Notification.ActiveStyle GetActiveStyle(NotificationInfo notiInfo)
        {
            if (notiInfo == null)
            {
                throw new ArgumentNullException();
            }
            Notification.ActiveStyle style = new Notification.ActiveStyle()
            {
                IsAutoRemove = notiInfo.AutoRemove,
                DefaultButton = ButtonIndex.First,
            };
            // With NotificationInfo's defaults, both timeouts are 10 and IsAutoRemove is true.
            style.SetRemoveTime(notiInfo.HideTimeOut, notiInfo.DeleteTimeOut);


            IList<NotificationInfo.ButtonInfo> buttonList = notiInfo.GetButtonList();
            if (buttonList != null)
            {
                // ButtonCount is the count of this same list, so the array, the loop and
                // buttonList share one range. For example, two buttons give i = 0 and 1, each cast
                // straight to a ButtonIndex.
                Notification.ButtonAction[] buttons = new Notification.ButtonAction[notiInfo.ButtonCount];
                for (int i = 0; i < notiInfo.ButtonCount; i++)
                {
                    buttons[i] = new Notification.ButtonAction()
                    {
                        Index = (ButtonIndex)i,
                        Text = buttonList[i].name,
                    };
                    // A button without an app control is added with its text only.
                    if (buttonList[i].appControl != null)
                    {
                        buttons[i].Action = buttonList[i].appControl;
                    }
                    ComUtil.LOGI("Add Button: " + buttons[i].Text);
                    style.AddButtonAction(buttons[i]);
                }
            }
            return style;
        }

        /// <summary>
        /// Returns extra data be used by VD platform
        /// </summary>
        static Bundle GetExtraData(NotificationInfo notiInfo)
        {
            Bundle extraData = new Bundle();

            if (notiInfo.ServiceInfo != null && !string.IsNullOrEmpty(notiInfo.ServiceInfo.service_id))
            {
                extraData.AddItem("service_id", notiInfo.ServiceInfo.service_id);
                ComUtil.LOGI("ExtraData: service_id: " + notiInfo.ServiceInfo.service_id);
            }

            if (!string.IsNullOrEmpty(notiInfo.NotiType))
            {
                extraData.AddItem("noti_type", notiInfo.NotiType);
                ComUtil.LOGI("ExtraData: noti_type: " + notiInfo.NotiType);
            }

            if (!notiInfo.VisibleState)
            {
                extraData.AddItem("update_without_showing", "1");
            }

            return extraData;
        }

        /// <summary>
        /// Save user contents(icon, thumbnail) information in resource
        /// </summary>
        /// <param name="notiInfo">Notification information</param>
        static void SetResourceInfo(NotificationInfo notiInfo)
        {
            string iconPath = null;
            string thumbnailPath = null;
            // Only paths that contain Resource.Path.SharedRes are recorded, so DeleteResource
            // never deletes images stored elsewhere. For example, an icon under that path and a
            // thumbnail outside it store the icon path with a null thumbnail path.
            if (!string.IsNullOrEmpty(notiInfo.IconPath)
                && notiInfo.IconPath.Contains(Resource.Path.SharedRes))
            {
                ComUtil.LOGI("icon:" + notiInfo.IconPath);
                iconPath = notiInfo.IconPath;
            }
            if (!string.IsNullOrEmpty(notiInfo.ThumbnailPath)
                && notiInfo.ThumbnailPath.Contains(Resource.Path.SharedRes))
            {
                ComUtil.LOGI("thumbnail:" + notiInfo.ThumbnailPath);
                thumbnailPath = notiInfo.ThumbnailPath;
            }
            if (!string.IsNullOrEmpty(notiInfo.Tag)
                && (!string.IsNullOrEmpty(iconPath) || !string.IsNullOrEmpty(thumbnailPath)))
            {
                // Choosing update or insert by existence keeps a single record per tag.
                if (ResourceDB.Instance.IsExistResource(notiInfo.Tag))
                {
                    ResourceDB.Instance.UpdateResource(notiInfo.Tag, iconPath, thumbnailPath);
                }
                else
                {
                    ResourceDB.Instance.InsertResource(notiInfo.Tag, iconPath, thumbnailPath);
                }
            }
        }

        /// <summary>
        /// Takes the timestamp from TimeUtil.CurrentTime. If reading or assigning that value
        /// throws, it falls back to DateTime.Now, so the notification still gets a timestamp.
        /// </summary>
        static public void SetNotificationTimeTag(Notification notification)
        {
            try
            {
                ComUtil.LOGI($"Set the timestamp of {notification.Tag}, TimeUtil.CurrentTime:{TimeUtil.CurrentTime}");
                notification.TimeStamp = TimeUtil.CurrentTime;
            }
            catch (Exception e)
            {
                ComUtil.LOGI($"Exception occur: {e}, Set the timestamp of {notification.Tag}, DateTime.Now:{DateTime.Now}");
                notification.TimeStamp = DateTime.Now;
            }
        }
    }
}
