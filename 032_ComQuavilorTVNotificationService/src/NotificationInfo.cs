using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.Applications.Notifications;

namespace Com.Quavilor.TV.NotificationServiceApp
{
    /// <summary>
    /// This class has all the notification related information.
    /// You can change the notification style with this information.
    /// </summary>
    class NotificationInfo : IDisposable
    {
        public string Message { get; internal set; }
        public string RequestId { get; internal set; }
        public AppControl Action { get; internal set; }
        public string Title { get; internal set; }
        public string ContentText { get; internal set; }
        public string ContentTextSID { get; internal set; }
        public string IconPath { get; internal set; }
        public string ThumbnailPath { get; internal set; }
        public string Tag { get; set; }
        /// <summary>
        /// Returns zero while no button has been set, because btnList is null
        /// until SetButtonInfo adds one.
        /// </summary>
        public int ButtonCount { get { return btnList?.Count ?? 0; } }
        public bool AutoRemove { get; internal set; } = true;
        /// <summary>
        /// Hide and delete timeouts both start at 10 and are passed to SetRemoveTime unchanged.
        /// </summary>
        public int HideTimeOut { get; internal set; } = 10;
        public int DeleteTimeOut { get; internal set; } = 10;
        public bool HasContentTextFromIot { get; internal set; } = false;

        public bool IsIoTThingsNotification
        {
            get
            {
                // Also true when ServiceInfo is null and GetServiceId returns null.
                return this.ServiceInfo?.service_id == SmartThingsNotification.GetServiceId();
            }
        }

        public ServiceInfo ServiceInfo { get; internal set; } = null;
        /// <summary>
        /// Without an explicit type, a notification is stored as user_requested in vd_details.
        /// </summary>
        public string NotiType { get; internal set; } = NotificationPayloadData.valueNotiTypeUserRequested;
        /// <summary>
        /// False makes GetExtraData add update_without_showing.
        /// </summary>
        public bool VisibleState { get; set; } = true;

        /// <summary>
        /// If the notification is of message type iottizen , the VD platform should send acknowledgement        
        /// </summary>
        public NotificationPayloadData.MessageType MessageType { get; set; } = NotificationPayloadData.MessageType.None;
        public NotificationPayloadData.ActionType ActionType { get; set; } = NotificationPayloadData.ActionType.None;

        /// <summary>
        /// If the notification is of message type iottizen with actiontype tune , VD platform send reminder acknowledgement        
        /// </summary>
        public bool IsRemindable { get; internal set; } = false;

        public NotificationInfo() { }

        public void Dispose()
        {
            btnList?.Clear();
            btnList = null;
        }

        /// <summary>
        /// Get the list of button information.
        /// </summary>
        /// <returns>list of button information, or null if no button was set.</returns>
        public IList<ButtonInfo> GetButtonList()
        {
            return btnList;
        }

        /// <summary>
        /// Set button information to be displayed on the notification.
        /// </summary>
        /// <param name="buttonInfo">button information.</param>
        public void SetButtonInfo(ButtonInfo buttonInfo)
        {
            // Null buttons are ignored; buttons keep the order they are added in, which sets their
            // index.
            if (buttonInfo != null)
            {
                if (btnList == null)
                {
                    btnList = new List<ButtonInfo>();
                }
                btnList.Add(buttonInfo);
            }
        }

        List<ButtonInfo> btnList = null;

        /// <summary>
        /// Button information class to be displayed on the notification.
        /// </summary>
        public class ButtonInfo
        {
            public string name = null;                  // text of button or index of string resource.
            public AppControl appControl = null;        // app Control which is launched when user clicked this button.
        }
    }
}
