/*
 * Shows the notification center as a full-window panel and keeps its list in step with
 * notifications that are added, updated and deleted while it is open. On creation it builds the
 * view, and after a short delay it loads the stored list; until then every change event is
 * ignored. A "pair" notification is tracked in one field with its own timer and is removed either
 * when that timer fires or when the center closes. Closing goes through Destroy with a close type
 * that is logged. The view is then either animated out or, if it was already disposed, the app
 * asks to exit right away.
 */
using System;
using System.Collections.Generic;
using Com.Quavilor.TV.NotificationApp.Models;
using Com.Quavilor.TV.NotificationApp.UI;
using Tizen.Applications.NotificationEventListener;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Com.Quavilor.TV.NotificationApp.Views
{
    internal class NotificationCenter : NotificationView
    {
        /// <summary>
        /// One-shot timer that defers loading the list after OnCreate; null whenever no delay is
        /// pending.
        /// </summary>
        private Timer delayTimer = null;
        private NotificationCenterView view;
        private Layout centerRightLayout;
        /// <summary>
        /// Stays false until OnDelayTimerTick fills the view, and is reset in OnDestroy; the add,
        /// update, delete and focus handlers do nothing while it is false.
        /// </summary>
        private bool IsListLoaded { get; set; } = false;
        /// <summary>
        /// Only one pair notification is tracked at a time, so a newer one replaces the reference
        /// to an older one. It is cleared once it has been reported and deleted, either on timeout
        /// or on destroy, so it is never reported twice.
        /// </summary>
        private NotificationInfo pairInfo = null;

        public NotificationCenter() : base("NotiCenterHome", 60000, true)
        {
        }

        public override View GetUIView()
        {
            return view;
        }

        /// <summary>
        /// Returns false for every event that arrives before the list is loaded. A notification
        /// flagged as not shown in the center is reported as deleted by the user and removed from
        /// the listener at once, so it is not kept anywhere.
        /// </summary>
        private bool CheckAllow(NotificationInfo info)
        {
            if (!IsListLoaded)
            {
                return false;
            }
            else if (info.IsDisabledShowInCenter)
            {
                NotiLogger.Info("video notification not stored in center!");
                // never miss.
                NotificationDataController.Instance.SendEvent(info, UserEventType.DeletedByUser);
                NotificationListenerManager.Delete(info.AppID, info.UniqueId);
                return false;
            }
            return true;
        }

        public override void OnNotificationAdded(NotificationInfo info)
        {
            if (!CheckAllow(info))
                return;
            AppStatus.IsNewNotification = true;
            view.AddItem(info);
            ViewManager.Instance.ResetHideTimer();
            // The timeout is given in seconds and the timer takes milliseconds: a
            // BannerHideTimeOut of 5 starts a 5000 ms timer.
            if (info.IsPair)
            {
                // pair noti
                StartPairTimer((uint)(info.BannerHideTimeOut * 1000));
                pairInfo = info;
                NotiLogger.Info($"pairInfo added : uid {pairInfo.UniqueId}");
            }
            KPILogger.SendKPILog(KPILogger.CategoryType.NOTI_SHOW, new Dictionary<string, string>
            {
                { "caller", info.AppID },
                { "svc_id", info.Details?.serviceid },
                { "account", info.Details?.ssoId },
                { "layout", info.BannerType.ToString() },
                { "noti_cnt", view.ItemCount.ToString() },
                { "bg", KPILogger.Util.GetBackgroundSource() },
                { "sl", "center" },
            });

            NotificationApp.Instance.PlayNotiSound();
        }

        public override void OnNotificationUpdated(NotificationInfo info)
        {
            if (!CheckAllow(info))
                return;
            AppStatus.IsNewNotification = true;
            view.UpdateItem(info);
            ViewManager.Instance.ResetHideTimer();
        }

        public override void OnNotificationDeleted(int uniqueID)
        {
            if (!IsListLoaded)
                return;
            // Deletes by id, so a delete for an item the view never received is passed to the view
            // unchanged.
            view.DeleteItem(uniqueID);
            ViewManager.Instance.ResetHideTimer();
        }

        public override void OnTimeOut()
        {
            Destroy(KPILogger.CloseType.Timeout);
        }

        protected override void OnCreate()
        {
            AppStatus.CurrentStatus = Status.NotificationCenter;
            AppStatus.IsFirstEnterIntoNotificationCenter = true;

            // The list itself is not loaded here; OnDelayTimerTick does that 800 ms later, once
            // the view below exists.
            SetDelayTimer();  // make delay to initialize log icon view. It will prevent flickering when notification center is launching

            centerRightLayout = new Layout(LayoutTypes.OverlayLayout)
            {
                LayoutParam =
                {
                    Align = Aligns.TopRight,
                    Padding = new Padding
                    {
                        Top = 5, // notification center has topBar on the top, so give padding 5 here.
                        Right = 5, // notification center has scroll bar on the right, give padding 5 here to prevent blocking.
                    },
                    EnableRTL = false, // When draw in right of screen, do not apply RTL.
                    ExpandWidthToUIArea = true,
                },
            };
            view = new NotificationCenterView();
            centerRightLayout.Add(view);
            NotificationApp.Instance.RootView.Add(centerRightLayout);
            NotificationApp.Instance.RootView.UpdateLayout();

            // The input region covers the whole window, so the center receives input anywhere on
            // screen, not only inside the right-aligned layout.
            view.Appear();

            NotiLogger.Info($"SetInputRegion: 0, 0, {Window.Instance.WindowSize.Width}, {Window.Instance.WindowSize.Height}");
            var rect = new Rectangle(0, 0, Window.Instance.WindowSize.Width, Window.Instance.WindowSize.Height);
            Window.Instance.SetInputRegion(rect);
        }

        protected override void OnPause()
        {
            NotiLogger.Info("Hidden by OnPause");
            // Disposing the view before Destroy makes OnDestroy take its view-is-null branch,
            // which skips the disappear animation and asks the app to exit directly.
            view?.UnparentAndDispose();
            view = null;
            centerRightLayout?.UnparentAndDispose();
            centerRightLayout = null;
            Destroy(KPILogger.CloseType.Etc);
            base.OnPause();
        }

        private void SetDelayTimer()
        {
            // Disposes any pending timer first, so that at most one delay timer exists and its
            // tick handler is attached only once.
            if (delayTimer != null)
            {
                UnsetDelayTimer();
            }

            delayTimer = new Timer(800);
            delayTimer.Tick += OnDelayTimerTick;
            delayTimer.Start();
        }

        private void UnsetDelayTimer()
        {
            if (delayTimer == null)
                return;
            delayTimer.Stop();
            delayTimer.Dispose();
            delayTimer = null;
        }

        /// <summary>
        /// If the center was paused or closed within the delay, the view is null: nothing is loaded
        /// and IsListLoaded stays false. Otherwise it wires the button events, fills the view from
        /// the data controller and takes up any pair notification already in that list. Returning
        /// false stops the timer from repeating, and UnsetDelayTimer releases it.
        /// </summary>
        private bool OnDelayTimerTick(object source, Timer.TickEventArgs e)
        {
            if (view != null)
            {
                NotiLogger.Info("start drawing");
                view.OnDeleteAllButtonClick += OnDeleteAllButtonClicked;
                view.OnSettingButtonClick += OnSettingButtonClicked;
                view.OnReturnButtonClick += OnReturnButtonClicked;
                view.SetNotificationList(NotificationDataController.Instance.GetNotificationList());
                IsListLoaded = true;
                var info = view.GetPairInfo();
                if (info != null)
                {
                    pairInfo = info;
                    StartPairTimer((uint)(pairInfo.BannerHideTimeOut * 1000));
                }
            }
            UnsetDelayTimer();
            return false;
        }

        protected override void OnDestroy(object hint)
        {
            NotiLogger.Info("OnDestory");

            UnsetDelayTimer();

            // A pair notification still open when the center closes is reported as hidden by the
            // user rather than by timeout, then deleted, and its timer is stopped.
            if (pairInfo != null)
            {
                NotiLogger.Error($"pair noti {pairInfo.UniqueId} hide and deleted");
                NotificationDataController.Instance.SendEvent(pairInfo, UserEventType.HiddenByUser);
                NotificationListenerManager.Delete(pairInfo.AppID, pairInfo.UniqueId);
                pairInfo = null;
                StopPairTimer();
            }

            var closeType = KPILogger.CloseType.Etc;
            // The hint carries the close type passed to Destroy; any other hint, including null,
            // is logged as Etc.
            if (hint is KPILogger.CloseType)
            {
                closeType = (KPILogger.CloseType)hint;
            }
            SendKpiPG002(closeType);
            AppStatus.CurrentStatus = Status.Destroyed;
            IsListLoaded = false;

            NotiLogger.Info("UnGrab keys and focus skip");
            ViewManager.Instance.UnregisterUsedKeys();
            Window.Instance.SetAcceptFocus(false);

            // With no view there is nothing to animate, so the exit request is made at once;
            // otherwise OnHide makes it after the view has disappeared.
            if (view == null)
            {
                AppStatus.TryExitAfter(3);
            }
            else
            {
                view.Disappear(OnHide);
            }
            AppStatus.IsFirstEnterIntoNotificationCenter = true;
        }

        /// <summary>
        /// Runs as the disappear callback: it releases the view and its layout, then requests the
        /// exit.
        /// </summary>
        private void OnHide()
        {
            if (view != null)
            {
                view.UnparentAndDispose();
                view = null;
            }
            if (centerRightLayout != null)
            {
                centerRightLayout?.UnparentAndDispose();
                centerRightLayout = null;
            }
            AppStatus.TryExitAfter(3);
        }

        protected override void OnUpdate()
        {
        }

        protected override void OnFocusGained()
        {
            NotiLogger.Info("OnFocusGained");

            AppStatus.CurrentStatus = Status.NotificationCenter;
            // Keys are registered even when the list is not yet loaded; only moving the focus
            // waits for the load.
            ViewManager.Instance.RegisterUsedKeys();
            if (!IsListLoaded)
            {
                NotiLogger.Warn("Not in a proper state to perform this method");
                return;
            }

            // Focus goes back to the last focused control if it can still take focus and is
            // visible; otherwise the view chooses where focus goes.
            if (LastFocused != null && LastFocused.Focusable && LastFocused.Visibility)
            {
                FocusManager.Instance.SetCurrentFocusView(LastFocused);
                return;
            }

            // Try to set focus to banner.
            if (view != null)
            {
                NotiLogger.Info($"SetFocus to the view");
                view.SetFocus();
                return;
            }
            // if there is no view to be focused
            NotiLogger.Error("nothing to be focused");
        }

        private void OnSettingButtonClicked()
        {
            NotificationApp.Instance.ShowSettingPopup(null);
            KPILogger.SendKPILog(KPILogger.CategoryType.SETTING_SEL, new Dictionary<string, string>
            {
                { "du", KPILogger.Util.GetDurationSec(creationTime).ToString() },
                { "noti_cnt", NotificationDataProvider.TryGetNotificationCount() },
                { "bg", KPILogger.Util.GetBackgroundSource() },
            });
        }

        private void OnDeleteAllButtonClicked()
        {
            PopupViewModel model = new PopupViewModel
            {
                Title = NotificationAppTextResources.Resources.COM_SID_DELETE_ALL
            };
            // With an empty list the popup only informs and offers OK. Otherwise Delete calls
            // DeleteAll, and Cancel has no action.
            if (view.ItemCount == 0)
            {
                model.Message = NotificationAppTextResources.Resources.TV_SID_THERE_NO_NOTIFICATIONS;
                model.AddButton(NotificationAppTextResources.Resources.COM_SID_OK, null);
            }
            else
            {
                // Context if you want to remove all notifications here?
                model.Message = NotificationAppTextResources.Resources.TV_SID_NOTIFI_DO_U_WANT_DEL_ALL_NOTI;
                model.AddButton(NotificationAppTextResources.Resources.COM_SID_DELETE, DeleteAll);
                model.AddButton(NotificationAppTextResources.Resources.COM_SID_CANCEL, null);
            }
            ViewManager.Instance.Add(new InfomationPopup(model));
            KPILogger.SendKPILog(KPILogger.CategoryType.DELETE_SEL, new Dictionary<string, string>
            {
                { "du", KPILogger.Util.GetDurationSec(creationTime).ToString() },
                { "noti_cnt", NotificationDataProvider.TryGetNotificationCount() },
                { "bg", KPILogger.Util.GetBackgroundSource() },
            });
        }

        /// <summary>
        /// Each item still shown is reported as deleted by the user before the view and the stored
        /// data are cleared, so every report is made while the item still exists.
        /// </summary>
        public void DeleteAll()
        {
            List<NotificationInfo> infoList = view.GetNotificationList();
            if (infoList != null)
            {
                foreach (NotificationInfo info in infoList)
                {
                    NotificationDataController.Instance.SendEvent(info, UserEventType.DeletedByUser);
                }
            }
            view.DeleteAll();
            NotificationDataController.Instance.DeleteAll();
        }

        public override void OnExitKeyReceived(string key)
        {
            var closeType = KPILogger.CloseType.Etc;
            switch (key)
            {
                // On the Exit key the view is disposed at once, so OnDestroy closes without the
                // disappear animation. Back closes with the animation, and any other key is logged
                // as Etc.
                case "XF86Exit":
                    closeType = KPILogger.CloseType.Exit;
                    if (view != null)
                    {
                        view.UnparentAndDispose();
                        view = null;
                    }
                    break;
                case "XF86Back":
                    closeType = KPILogger.CloseType.Return;
                    break;
            }

            // The status is Destroying until OnDestroy sets it to Destroyed.
            AppStatus.CurrentStatus = Status.Destroying;
            Destroy(closeType);
        }

        private void OnReturnButtonClicked()
        {
            Destroy(KPILogger.CloseType.ClickButton);
        }

        /// <summary>
        /// Logs the close statistics; any exception is caught and logged so that OnDestroy carries
        /// on with its teardown.
        /// </summary>
        private void SendKpiPG002(KPILogger.CloseType closeType)
        {
            try
            {
                Dictionary<string, string> Data = new Dictionary<string, string>
                {
                    { "noti_cnt", NotificationDataProvider.TryGetNotificationCount() },
                    { "du", KPILogger.Util.GetDurationSec(creationTime).ToString() },
                    { "ct", closeType.ToString() },
                    { "bg", KPILogger.Util.GetBackgroundSource() },
                };

                KPILogger.SendKPILog(KPILogger.CategoryType.NOTI_CENTER, Data);
            }
            catch (Exception e)
            {
                NotiLogger.Error("Failed to send data. Skipped");
                NotiLogger.Error(e.Message);
            }
        }

        protected override void OnDimmed()
        {
            NotiLogger.Info("OnDimmed");
        }

        protected override void OnDimRemoved()
        {
            // Brings the view back after a dim is removed.
            NotiLogger.Info("OnDimmRemoved");
            // OnDimmed hide notificationCenter view. So, when timeout is expired and OnDimRemoved is called, notificationCeter view must be returned.
            view.Show();
        }

        /// <summary>
        /// Reports the pair notification as hidden by timeout and deletes it. Clearing the field
        /// keeps OnDestroy from reporting it a second time. The base handler then decides the
        /// return value.
        /// </summary>
        protected override bool OnPairTimeOut(object source, Timer.TickEventArgs e)
        {
            if (pairInfo != null)
            {
                NotiLogger.Error($"pair noti {pairInfo.UniqueId} timeout and deleted");
                NotificationDataController.Instance.SendEvent(pairInfo, UserEventType.HiddenByTimeout);
                NotificationListenerManager.Delete(pairInfo.AppID, pairInfo.UniqueId);
                pairInfo = null;
            }
            return base.OnPairTimeOut(source, e);
        }
    }
}
