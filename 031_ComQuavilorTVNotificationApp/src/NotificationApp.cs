/*
 * Holds the single app-wide controller. It builds the root layout, decides per product type which
 * notification features are available, and opens the notification center and setting popup through
 * ViewManager. Init must run first: it creates RootView, sets the feature flags that later calls
 * read, and hooks the pre-exit event and root touches. A button press on a notification becomes an
 * event for NotificationDataController, a KPI log entry and, when the button has an action, an app
 * launch request. Window resizing applies only when IsPartialWindow is true, and uses the
 * resolution that Init recorded.
 */
using System;
using System.Collections.Generic;

using Tizen.NUI;
using Tizen.NUI.BaseComponents;

using Tizen.Applications;
using Tizen.Applications.NotificationEventListener;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX;
using Tizen.TV.System.Manager;
using Tizen.TV.UIFW.UIConfig;
using Tizen.NUI.Binding;

using Com.Quavilor.TV.NotificationApp.Common;
using Com.Quavilor.TV.NotificationApp.Models;
using Com.Quavilor.TV.NotificationApp.Views;

namespace Com.Quavilor.TV.NotificationApp
{
    /**
    * @brief NotificationApp 싱글턴 클래스
    */
    public class NotificationApp
    {
        /// <summary>
        /// Created lazily by the Instance getter on first access; the private constructor prevents
        /// any other instance.
        /// </summary>
        private static NotificationApp instance;
        public bool IsPopupOn { get => ViewManager.Instance.SettingPopup != null || ViewManager.Instance.DialogPopup != null; }// 현재 View Stack에 Notification Popup이 존재하는지에 대한 정보를 반환하는 프로퍼티
        public RootLayout RootView { get; private set; }
        /// <summary>
        /// Recorded by Init only when IsPartialWindow is true. SetWindowSize uses the width both as
        /// the full-screen width and as the right edge of the window.
        /// </summary>
        private int initialResolutionW;
        private int initialResolutionH;

        private readonly System.EventHandler<RotateManager.RotationChangedEventArgs> rotationChangedCallback;

        /// <summary>
        /// These flags start as true and Init overwrites them by product type, so reads before Init
        /// see every feature enabled.
        /// </summary>
        private bool supportViewAllButtonDefault = true;
        private bool supportSettingIconDefault = true;
        private bool supportSettingPopupDefault = true;
        private bool supportNotificationSoundDefault = true;

        private NotificationApp() { }

        public static NotificationApp Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new NotificationApp();
                }

                return instance;
            }
        }

        /**
        * @brief View All 버튼 지원여부. @n
        * SupportViewAllButton == true 일 때,  @n
        * SupportSettingPopup == true 또는 SupportSettingIcon == true 면 NotiCenter창에 View All 버튼이 나타난다.
        */
        public bool SupportViewAllButton
        {
            get => supportViewAllButtonDefault;
            private set => supportViewAllButtonDefault = value;
        }

        /**
        * @brief 알림음 플레이
        * NotificationSetting.AllowSound == true 면 알림음이 플레이된다.
        */
        public void PlayNotiSound()
        {
            if (NotificationSetting.AllowSound)
            {
                NotiLogger.Debug("Play Sound");
                // Noti 사운드를 핸들링해야 하는 구간을 모두 찾아서 PlayNotiSound 함수를 통해서 재생
                Feedback.FeedbackPlay(FeedbackPattern.Noti);
            }
        }

        /**
        * @brief Notification App의 Setting Icon(톱니바퀴) 을 표시여부.
        * NotiCenter 타이틀 영역의 Setting Icon 표시여부 결정
        */
        public bool SupportSettingIcon
        {
            get => supportSettingIconDefault;
            private set => supportSettingIconDefault = value;
        }

        /**
        * @brief Notification App의 서비스별 Setting Popup 표시여부.
        */
        public bool SupportSettingPopup
        {
            get => supportSettingPopupDefault;
            private set => supportSettingPopupDefault = value;
        }

        /**
        * @brief Notification 알림음 지원여부
        * 알림음이 재생되기 전에 해당 값을 확인 필요
        */
        public bool SupportNotificationSound
        {
            get => supportNotificationSoundDefault;
            private set => supportNotificationSoundDefault = value;
        }

        /**
        * @brief 노티앱의 화면 영역(전체화면/부분화면) 여부
        * 부분화면에서 전체화면으로 전환시 notification app 창 크기 결정하기 위해 사용
        */
        public bool IsPartialWindow { get; private set; }

        /**
        * @brief NotificationApp 초기 설정
        */
        public void Init()
        {
            ComponentEntry.Initialize();

            RootView = new RootLayout(Window.Instance.GetDefaultLayer(), LayoutTypes.USE_101UI)
            {
                Name = "rootLayout",
                BackgroundColor = Color.Transparent
            };
            // A touch on the root layout is handled in OnRootViewTouched and closes the current
            // view as if an exit key were pressed.
            RootView.TouchEvent += OnRootViewTouched;
            Window.Instance.GetDefaultLayer().Add(RootView);

            // Every product type other than LFD falls into the TV case through the default label.
            // On TV, a B2B product shows the setting icon only when AppsDownloadable is true;
            // other TV products always show it. LFD turns off View All, the setting icon and the
            // setting popup, and stops notification count management, but keeps sound.
            switch (SystemConfig.CurrentProductType)
            {
                default:
                case SystemConfig.ProductType.TV:
                    IsPartialWindow = false;
                    SupportViewAllButton = true;
                    SupportSettingIcon = SystemConfig.IsB2BProduct ? SystemConfig.AppsDownloadable : true;
                    SupportSettingPopup = true;
                    SupportNotificationSound = true;
                    break;

                case SystemConfig.ProductType.LFD:
                    IsPartialWindow = false;
                    SupportViewAllButton = false;
                    SupportSettingIcon = false;
                    SupportSettingPopup = false;
                    SupportNotificationSound = true;
                    NotificationDataProvider.ManageNotificationCount = false;
                    break;
            }

            // Both branches above set IsPartialWindow to false, so the resolution is not recorded
            // here and SetWindowSize returns without resizing.
            if (IsPartialWindow)
            {
                initialResolutionW = Window.Instance.WindowSize.Width;
                initialResolutionH = Window.Instance.WindowSize.Height;
            }

            // OnPreExit removes notifications before the app ends.
            AppStatus.PreExit += OnPreExit;
            NotiLogger.Info("Enable button touch execute!");
            UIConfig.SupportPointingMode = UIConfig.PointingMode.KEY_POINTING_MODE;
            HiddenKeyController.Init();
        }

        /// <summary>
        /// LFD never shows the center. An existing center is not recreated. Otherwise the window
        /// refuses focus while popups are closed and the center is added. In both cases focus is
        /// accepted again at the end.
        /// </summary>
        public void ShowNotificationCenter()
        {
            if (SystemConfig.CurrentProductType == SystemConfig.ProductType.LFD) return;

            if (ViewManager.Instance.NotiCenter == null)
            {
                NotiLogger.Info("Window.Instance.SetAcceptFocus(false)");
                Window.Instance.SetAcceptFocus(false);

                NotiLogger.Info("Show NotificationCenter");

                ViewManager.Instance.CloseAllPopup();
                ViewManager.Instance.Add(new NotificationCenter());
            }

            NotiLogger.Info("Window.Instance.SetAcceptFocus(true)");
            Window.Instance.SetAcceptFocus(true);
        }

        /// <summary>
        /// If a setting popup already exists, only its focus target changes, and only for a
        /// non-empty name, so null keeps the previous target. A new popup is added on top of the
        /// notification center, which is first dimmed and hidden after other popups are closed. The
        /// banner is destroyed in both cases.
        /// </summary>
        public void ShowSettingPopup(string serviceNameToFocusFirst = null)
        {
            if (!SupportSettingPopup) return;

            ViewManager.Instance.Banner?.Destroy();

            if (ViewManager.Instance.SettingPopup != null)
            {
                NotiLogger.Info("SettingPopup exists");
                if (!string.IsNullOrEmpty(serviceNameToFocusFirst))
                {
                    ViewManager.Instance.SettingPopup.ServiceNameToFocus = serviceNameToFocusFirst;
                }
            }
            else
            {
                var popup = new NotificationSettingPopup
                {
                    ServiceNameToFocus = serviceNameToFocusFirst
                };

                if (ViewManager.Instance.NotiCenter != null)
                {
                    ViewManager.Instance.CloseAllPopup();
                    ViewManager.Instance.NotiCenter.ApplyDim();
                    ViewManager.Instance.NotiCenter.GetUIView().Hide();
                }
                ViewManager.Instance.Add(popup);
            }

            // Enables focus only when the window currently refuses it, so the call is not repeated
            // needlessly.
            if (!Window.Instance.IsFocusAcceptable())
            {
                NotiLogger.Info("Window.Instance.SetAcceptFocus(true)");
                Window.Instance.SetAcceptFocus(true);
            }
        }

        internal void SetWindowSize(bool fullscreen)
        {
            if (!IsPartialWindow) return;

            // When not full screen the width is 88 units converted to pixels; the height always
            // stays at the initial height.
            int w = fullscreen ? initialResolutionW : DisplayMetrics.Instance.UnitToPixel(88);
            int h = initialResolutionH;

            // Returns when the window already has the target size, so repeated calls neither move
            // the window nor relayout the root.
            if (Window.Instance.WindowSize.Width == w && Window.Instance.WindowSize.Height == h) return;

            // The window's right edge stays at initialResolutionW. Example: initial width 1920
            // with a 200px strip gives x = 1720.
            Window.Instance.WindowPositionSize = new Rectangle(initialResolutionW - w, 0, w, h);
            if (instance.RootView != null)
            {
                RootView.UpdateLayout();
            }
            NotiLogger.Info("WindowSizeChanged : " + w + " " + h);
        }

        internal void PerformNotificationButtonPressedAction(NotificationInfo notification, int pressedButtonIndex, string location)
        {
            // Valid indexes run from 0 to ButtonNum inclusive. Example: with ButtonNum 2, the
            // indexes 0, 1 and 2 pass, while -1 and 3 are rejected. The index is then cast
            // directly to UserEventType.
            if(notification == null || pressedButtonIndex <= -1 || pressedButtonIndex > notification.ButtonNum)
            {
                NotiLogger.Info($"param error : {pressedButtonIndex} {notification?.ButtonNum}");
                return;
            }

            NotiLogger.Info("SendEvent");
            // SendEvent runs outside the try block, so its exceptions reach the caller. KPI
            // logging and the launch request below are caught and logged as warnings.
            NotificationDataController.Instance.SendEvent(notification, (UserEventType)pressedButtonIndex);
            try
            {
                // A null Details gives null svc_id and account values. The button text is looked
                // up with the same pressed index, and the duration is measured from the
                // notification's CreateTime.
                KPILogger.SendKPILog(KPILogger.CategoryType.BTN_SEL, new Dictionary<string, string>()
                {
                    { "caller", notification.AppID },
                    { "svc_id", notification.Details?.serviceid },
                    { "account", notification.Details?.ssoId },

                    { "title", notification.TitleText },
                    { "msg", notification.DescriptionText },
                    { "msg_sid", string.Empty },

                    { "btn_cnt", notification.ButtonNum.ToString() },
                    { "layout", notification.BannerType.ToString() },
                    { "noti_cnt", NotificationDataProvider.TryGetNotificationCount() },

                    { "et", KPILogger.Util.GetCurrentTime("yyyy-MM-ddTHH:mm:ssK") },
                    { "du", KPILogger.Util.GetDurationSec(notification.CreateTime).ToString() },

                    { "btn_txt", notification.GetButtonText(pressedButtonIndex) },
                    { "btn_sid", notification.HasDefaultButton ? "COM_SID_OK" : string.Empty },

                    { "bg", KPILogger.Util.GetBackgroundSource() },
                    { "sl", location }
                });

                // For notifications with a default button or with no buttons, the event and KPI
                // entry are still sent, but no app is launched.
                if (notification.HasDefaultButton || notification.IsButtonless) return;

                // A null action means nothing is launched; the launch request is asynchronous and
                // its result is not awaited.
                var appControl = notification.GetBtnAction(pressedButtonIndex);
                if (appControl != null)
                {
                    NotiLogger.Info("SendEventLaunchRequest");
                    AppControl.SendLaunchRequestAsync(appControl, null);
                }
            }
            catch (Exception e)
            {
                NotiLogger.Warn("exception occured while processing ButtonClickedEvent." + e?.ToString());
            }
        }
        #region Private methods
        /**
        * @brief NotificationApp 종료 절차
        */
        private void OnPreExit()
        {
            // Flip products send a delete event for every notification and then delete them all;
            // other products remove only expired notifications.
            if (SystemConfig.IsFlip)
            {
                NotificationDataController.Instance.SendDeleteEventToAll();
                NotificationDataController.Instance.DeleteAll();
            }
            else
            {
                NotificationDataController.Instance.DeleteExpiredNotifications();
            }
        }

        private bool OnRootViewTouched(object source, View.TouchEventArgs e)
        {
            // Only the Down state of the first touch point closes the view; moves and releases
            // return false. The current view receives "XF86Return" as the key name, and nothing
            // happens when no view is current.
            if (e.Touch.GetState(0) == PointStateType.Down)
            {
                NotiLogger.Info("OnRootViewTouched");
                ViewManager.Instance.Current?.OnExitKeyReceived("XF86Return");
                return true; // 이 부분의 리턴값은 의미가 없음(자식감지)
            }
            else
            {
                return false;
            }
        }

        #endregion Private methods
    }
}
