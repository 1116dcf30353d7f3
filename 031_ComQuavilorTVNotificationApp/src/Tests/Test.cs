using Tizen.Applications;
using Tizen.Applications.Notifications;

namespace Com.Quavilor.TV.NotificationApp.Tests
{
    /// <summary>
    /// Developer tests started by app controls: post a dummy notification (testtest=send), a video
    /// notification (testtest=send2), a notification of a chosen banner layout (view=banner with
    /// banner_type=basic|progress|imageonly|rich|pair, title=, text=), or the "tomato" check. Each is posted
    /// through the notification manager and reaches the app through its notification listener.
    /// </summary>
    public class Test
    {
        private static Test instance;
        private int count;

        private Test() { }

        public static Test Instance => instance ??= new Test();

        /// <summary>Posts a notification with a title, a text and an OK button.</summary>
        public void SendDummyNotification()
        {
            count++;
            Post("Test notification " + count, "This is a test notification.", null, oneButton: true);
        }

        /// <summary>Posts a notification that carries a video (extra data video_info with its uri).</summary>
        public void TestVideoNotification()
        {
            var video = new Bundle();
            video.AddItem("uri", "test/video.mp4");
            Post("Test video", "A video notification.", null, oneButton: true, extra: ("video_info", video));
        }

        /// <summary>Posts a notification of the layout asked for by the app control's banner_type.</summary>
        public void SendBannerViewTestNotification(ReceivedAppControl appControl)
        {
            var extra = appControl.ExtraData;
            extra.TryGet("banner_type", out string type);
            extra.TryGet("title", out string title);
            extra.TryGet("text", out string text);
            NotiLogger.Info("[BannerView Type Check] " + type);
            var details = new Bundle();
            (string, Bundle) pairExtra = default;
            switch (type)
            {
                case "progress":
                    details.AddItem("noti_type", "progress");
                    break;
                case "imageonly":
                    details.AddItem("noti_type", "image_only");
                    break;
                case "rich":
                    details.AddItem("noti_type", "pair");
                    break;
                case "pair":
                    // A pair banner: the notification carries pair_info (shown stacked above the main banner).
                    var pair = new Bundle();
                    pair.AddItem("pair_type", "1");
                    pairExtra = ("pair_info", pair);
                    break;
            }
            Post(title ?? "Banner " + (type ?? "basic"), text ?? string.Empty, details, oneButton: type != "imageonly", pairExtra);
        }

        /// <summary>The "tomato" check: logs the notifications the listener holds.</summary>
        public void TomatoTest()
        {
            var list = NotificationDataController.Instance.GetNotificationList();
            NotiLogger.Info("tomato : " + list.Count + " notifications");
            foreach (var info in list)
            {
                NotiLogger.Info($"  {info.UniqueId} {info.AppID} {info.TitleText}");
            }
        }

        private static void Post(string title, string text, Bundle details, bool oneButton, (string Key, Bundle Value) extra = default)
        {
            var notification = new Notification
            {
                Title = title,
                Content = text,
                Tag = "notification-app-test-" + System.DateTime.Now.Ticks,
            };
            var style = new Notification.ActiveStyle { IsAutoRemove = true };
            if (oneButton)
            {
                style.AddButtonAction(new Notification.ButtonAction { Index = ButtonIndex.First, Text = "OK", Action = new AppControl() });
            }
            notification.AddStyle(style);
            if (details != null)
            {
                notification.SetExtraData("vd_details", details);
            }
            if (extra.Value != null)
            {
                notification.SetExtraData(extra.Key, extra.Value);
            }
            NotificationManager.Post(notification);
        }
    }
}
