using System;
using System.Threading;
using Com.Quavilor.TV.NotificationApp.Models;
using Com.Quavilor.TV.NotificationApp.Video;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Com.Quavilor.TV.NotificationApp.UI
{
    /// <summary>
    /// The inside of one banner (a banner on screen or an item of the notification centre), top to
    /// bottom: the icon beside the texts (BannerContent), the rich content (thumbnail, video or the
    /// image of an image-only notification), the addition message of a pair notification, and the
    /// check box and buttons (ButtonContent). UpdateLayout sizes the banner to its parts.
    /// </summary>
    public class BannerGUI : Layout
    {
        private const int BannerWidth = 52;
        private const int InnerWidth = 44;
        private const int SidePadding = 4;
        private const int Gap = 2;

        private readonly NotificationInfo notification;
        private readonly Layout topLayout;

        public BannerIcon icon;
        public BannerContent content;
        public RichContent richContent;
        public AdditionView additionView;
        public ButtonContent btnContent;

        public BannerGUI(NotificationInfo notification) : base(LayoutTypes.FlexV)
        {
            this.notification = notification ?? throw new ArgumentNullException(nameof(notification));
            Name = "BannerGUI";
            LayoutParam.Padding = new Padding(SidePadding, SidePadding, 3, 3);
            LayoutParam.ItemGap = Gap;
            LayoutParam.Align = Aligns.TopCenter;

            bool isImageOnly = notification.BannerType == BannerViewType.ImageOnly;

            topLayout = new Layout(LayoutTypes.FlexH) { Name = "BannerTop" };
            topLayout.LayoutParam.ItemGap = 2;
            Add(topLayout);
            icon = new BannerIcon(notification.IsToast05);
            topLayout.Add(icon);
            icon.ResourceUrl = notification.IconPath;
            content = new BannerContent(new Layout(LayoutTypes.FlexV) { Name = "BannerContent" }, notification);
            topLayout.Add(content.RootLayout);
            if (isImageOnly)
            {
                // An image-only notification shows its image and buttons only.
                topLayout.Hide();
            }

            if (isImageOnly || notification.HasThumbnail || notification.IsVideoNotification)
            {
                richContent = new RichContent(new Layout(LayoutTypes.Frame) { Name = "RichContent" }, notification);
                Add(richContent.RootLayout);
            }

            if (notification.HasAdditionInfo && notification.IsPair)
            {
                var additionLayout = new Layout(LayoutTypes.FlexV) { Name = "AdditionView", UnitSize = new UnitSize(InnerWidth, 5) };
                Add(additionLayout);
                additionView = new AdditionView(additionLayout);
                additionView.Create(notification);
            }

            btnContent = new ButtonContent(new Layout(LayoutTypes.FlexV) { Name = "ButtonContent" });
            btnContent.NotiInfo = notification;
            Add(btnContent.RootLayout);
            btnContent.Create(notification);

            UpdateLayout();
        }

        /// <summary>Sizes each part and the banner (width 52 units, height from its parts), then places them.</summary>
        public override void UpdateLayout()
        {
            int height = LayoutParam.Padding.Top + LayoutParam.Padding.Bottom;
            int parts = 0;

            if (topLayout != null && topLayout.Visibility && content != null)
            {
                content.UpdateLayout();
                int iconHeight = icon == null ? 0 : (int)icon.UnitSizeHeight;
                int topHeight = Math.Max(iconHeight, content.UnitHeight);
                topLayout.UnitSize = new UnitSize(InnerWidth, topHeight);
                topLayout.UpdateLayout();
                height += topHeight;
                parts++;
            }
            if (richContent?.RootLayout != null && richContent.RootLayout.Visibility)
            {
                height += (int)richContent.RootLayout.UnitSizeHeight;
                parts++;
            }
            if (additionView?.rootLayout != null && additionView.rootLayout.Visibility)
            {
                additionView.UpdateLayout();
                height += (int)additionView.rootLayout.UnitSizeHeight;
                parts++;
            }
            if (btnContent?.RootLayout != null)
            {
                int buttonHeight = ButtonAreaHeight();
                btnContent.RootLayout.UnitSize = new UnitSize(InnerWidth, buttonHeight);
                if (buttonHeight > 0)
                {
                    height += buttonHeight;
                    parts++;
                }
            }
            height += Math.Max(0, parts - 1) * Gap;

            UnitSize = new UnitSize(BannerWidth, height);
            base.UpdateLayout();
            btnContent?.UpdateLayout();
        }

        /// <summary>After the banner is shown: a video notification starts its video.</summary>
        public void ProcessContentPostShow(NotificationInfo info)
        {
            richContent?.StartVideo();
        }

        /// <summary>Stops and hides the video before the banner goes.</summary>
        public void RequestHideVideoView()
        {
            richContent?.HideVideo();
        }

        public void OnWindowRotated()
        {
            richContent?.UpdateVideoPosition();
        }

        protected override void Dispose(DisposeTypes type)
        {
            btnContent?.Dispose();
            btnContent = null;
            richContent?.Dispose();
            richContent = null;
            additionView?.Dispose();
            additionView = null;
            content?.Dispose();
            content = null;
            icon?.UnparentAndDispose();
            icon = null;
            base.Dispose(type);
        }

        /// <summary>Top padding (3) when something is focusable, the check box row, and the button rows (6 units each).</summary>
        private int ButtonAreaHeight()
        {
            if (btnContent.FocusableItems == null || btnContent.FocusableItems.Length == 0)
            {
                return 0;
            }
            int rows = btnContent.Buttons == null ? 0 : (btnContent.IsButtonLayoutFlexH() ? 1 : btnContent.Buttons.Length);
            int height = 3 + rows * 6 + Math.Max(0, rows - 1);
            if (btnContent.CheckBoxNoShowAgain != null)
            {
                height += 6 + 1;
            }
            return height;
        }
    }

    /// <summary>
    /// The picture part of a banner: the thumbnail, the image of an image-only notification, or the
    /// area of a notification's video, which plays (muted, looping) once the banner is shown.
    /// </summary>
    public class RichContent : IDisposable
    {
        private readonly NotificationInfo notification;
        private ImageBox image;
        private MMVideoPlayer videoPlayer;
        private CancellationTokenSource videoCancel;

        public Layout RootLayout { get; private set; }

        public RichContent(Layout rootLayout, NotificationInfo notification)
        {
            RootLayout = rootLayout ?? throw new ArgumentNullException("argument is null");
            this.notification = notification;
            RootLayout.UnitSize = new UnitSize(44, 25);

            string url = notification.BannerType == BannerViewType.ImageOnly
                ? notification.GetImageOnlyInfo?.Url
                : (notification.IsVideoNotification ? null : notification.ThumbnailPath);
            image = new ImageBox
            {
                Name = notification.IsVideoNotification ? "Video " + notification.VideoInfo.Uri : "Thumbnail",
                UnitSize = new UnitSize(44, 25),
                ResourceUrl = url,
            };
            RootLayout.Add(image);
        }

        internal void StartVideo()
        {
            if (!notification.IsVideoNotification || videoPlayer != null)
            {
                return;
            }
            try
            {
                videoPlayer = new MMVideoPlayer(notification.VideoInfo);
                videoPlayer.ErrorOccured += message => NotiLogger.Error("video : " + message);
                videoCancel = new CancellationTokenSource();
                _ = videoPlayer.Start(videoCancel.Token);
                UpdateVideoPosition();
            }
            catch (Exception e)
            {
                NotiLogger.Error("failed to start the video : " + e.Message);
            }
        }

        internal void HideVideo()
        {
            if (videoPlayer == null)
            {
                return;
            }
            videoCancel?.Cancel();
            videoPlayer.Stop();
            image?.Hide();
        }

        internal void UpdateVideoPosition()
        {
            if (videoPlayer == null || RootLayout == null)
            {
                return;
            }
            videoPlayer.UpdatePosition(RotateManager.Current.CurrentRotationType,
                new UnitPosition(RootLayout.UnitPositionX, RootLayout.UnitPositionY),
                new UnitSize(RootLayout.UnitSizeWidth, RootLayout.UnitSizeHeight));
        }

        public void Dispose()
        {
            videoCancel?.Cancel();
            videoPlayer?.Dispose();
            videoPlayer = null;
            image?.UnparentAndDispose();
            image = null;
            RootLayout?.UnparentAndDispose();
            RootLayout = null;
        }
    }
}
