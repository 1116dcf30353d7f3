/*
 * An icon view for a notification banner that shows an image and layers a loading spinner over it
 * while a load is in progress. Setting ResourceUrl to empty falls back to the default notification
 * icon, and an address starting with "http" turns the spinner on before the image box starts
 * loading. When the image box reports its resource ready, the handler checks that local files
 * exist and reads the loading status, which decides whether the spinner stays on, goes off, or the
 * default icon is swapped in. The spinner and its holder layout are created only when first needed
 * and are released in Dispose along with the image. DisableResourceSet detaches the ready handler,
 * so later loads no longer drive the spinner.
 */
using System.IO;
using Com.Quavilor.TV.NotificationApp.Utils;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Com.Quavilor.TV.NotificationApp.UI
{
    /// <summary>
    /// Banner icon component
    /// </summary>
    public class BannerIcon : Layout
    {
        /// <summary>
        /// Banner icon Imagebox
        /// </summary>
        ImageBox icon = null;

        /// <summary>
        /// Banner icon loading indicator
        /// </summary>
        Loading loadingCircle = null;

        /// <summary>
        /// Resource URL for notification icon
        /// </summary>
        public string ResourceUrl
        {
            // Uses a null-conditional read, so after Dispose clears the icon this returns null
            // instead of throwing.
            get => this.icon?.ResourceUrl;
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    // The default icon is only assigned when the image does not already show it.
                    if (icon.ResourceUrl != Resource.IconDefaultNotification)
                    {
                        icon.ResourceUrl = Resource.IconDefaultNotification;
                    }
                    
                }
                else
                {
                    // This is a case-sensitive prefix test, so "https" addresses also count as
                    // remote, while local paths load without showing the spinner first.
                    if (IsRemoteResource(value))
                    {
                        EnableLoading = true;
                    }
                    icon.ResourceUrl = value;
                }
            }
        }

        /// <summary>
        /// Enable loading indicator for page in progress
        /// </summary>
        private bool enableLoading = false;
        public bool EnableLoading
        {
            get => enableLoading;
            set
            {
                NotiLogger.Info("value : " + value.ToString());
                // The value is logged on every call, but a repeated value returns here, so no
                // second circle is created and no circle is destroyed twice.
                if (enableLoading == value) return;

                enableLoading = value;
                if (value)
                {
                    CreateLoadingCircle();
                }
                else
                {
                    DestroyLoading();
                }
            }
        }

        bool isToast05;
        Layout loadingLayout;

        public BannerIcon(bool IsToast05) : base(LayoutTypes.Superimpose)
        {
            isToast05 = IsToast05;
            // Superimpose stacks its children on top of each other. The icon is 6x6 units for
            // toast05 and 4x4 otherwise, and the spinner uses the same size.
            UnitSize = isToast05 ? new UnitSize(6, 6):new UnitSize(4, 4);
            icon = new ImageBox {
                ScaleType = ImageBox.ScaleTypes.CenterCrop,
                BackgroundColor = Tizen.NUI.Color.Transparent
            };
            if (isToast05)
            {
                icon.CornerRadius = new Vector4(24, 24, 24, 24);
            }
            this.Add(icon);
            icon.ResourceReady += OnResourcesLoaded;
        }

        public void DisableResourceSet()
        {
            NotiLogger.Info("Disable Resource Set!");
             if (this.icon != null)
             {
                 this.icon.ResourceReady -= OnResourcesLoaded;
             }
        }

        /// <summary>
        /// Create loading indicator
        /// </summary>
        private void CreateLoadingCircle()
        {
            // After the first creation, later calls only show the existing circle again.
            if (loadingCircle == null)
            {
                if (loadingLayout == null)
                {
                    loadingLayout = new Layout(LayoutTypes.Linear);
                    loadingLayout.LayoutParam.Align = Aligns.HorizontalCenter;
                    this.Add(loadingLayout);
                    // Raising the holder puts the spinner above the icon, which was added to this
                    // layout first.
                    loadingLayout.RaiseToTop();
                }
                loadingCircle = new Loading("C_Loading_01")
                {
                    UnitSize = isToast05 ? new UnitSize(6, 6): new UnitSize(4, 4),
                    IndicatorSize = Loading.IndicatorSizeType.Small
                };
                this.loadingLayout.Add(loadingCircle);
                loadingCircle.Show();
            }
            else
            {
                loadingCircle.Show();
            }
        }

        private void OnResourcesLoaded(object sender, ImageBox.ResourceReadyEventArgs e)
        {
            NotiLogger.Info($"{this.icon.LoadingStatus} {this.ResourceUrl}");

            bool isFileExists = true;

            // The disk check runs only for local paths. A missing file runs the failure handling
            // here, and it can run again below if the status also reports failure.
            if (!IsRemoteResource(ResourceUrl))
            {
                isFileExists = File.Exists(this.ResourceUrl);
                if (!isFileExists)
                {

                    NotiLogger.Error(ResourceUrl + " is not exists");
                    OnLoadImageFailed();
                }
            }

            // Loading keeps the spinner on and Ready removes it. Any other status is handled as a
            // failed load.
            switch (icon.LoadingStatus)
            {
                case ImageBox.LoadingStatusTypes.Loading:
                    OnImagePreparing();
                    break;
                case ImageBox.LoadingStatusTypes.Ready:
                    OnImageReady();
                    break;
                default:
                    OnLoadImageFailed();
                    break;
            }
        }

        protected override void Dispose(DisposeTypes type)
        {
            // The ready handler is removed before the icon is disposed. The circle is destroyed
            // before the holder layout that contains it.
            if (this.icon != null)
            {
                this.icon.ResourceReady -= OnResourcesLoaded;

                this.icon.UnparentAndDispose();
                this.icon = null;
            }

            DestroyLoading();

            if (this.loadingLayout != null)
            {
                this.loadingLayout.UnparentAndDispose();
                this.loadingLayout = null;
            }

            base.Dispose(type);
        }
        private void OnImagePreparing()
        {
            EnableLoading = true;
        }

        private void OnImageReady()
        {
            EnableLoading = false;
        }

        private void OnLoadImageFailed()
        {
            EnableLoading = false;
            // This substring test keeps a URL that already names the default icon from being
            // assigned again.
            if (!this.icon.ResourceUrl.Contains("noti_icon_default"))
            {
                this.icon.ResourceUrl = Resource.IconDefaultNotification;
            }
        }

        /// <summary>
        /// delete loading circle
        /// </summary>
        private void DestroyLoading()
        {
            // When no circle exists, the call does nothing, so hiding, disposing and clearing
            // happen at most once per created circle.
            if (this.loadingCircle == null) return;

            this.loadingCircle.Hide();
            this.loadingCircle.UnparentAndDispose();
            this.loadingCircle = null;
        }

        private static bool IsRemoteResource(string value)
        {
            if (value == null)
            {
                return false;
            }

            return value.StartsWith("http");
        }
    }
}
