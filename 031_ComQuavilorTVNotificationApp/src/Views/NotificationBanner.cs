/*
 * Shows incoming notifications as a top-right banner: a main banner, a pair banner stacked above
 * it, or both at once. Callbacks for added, updated and deleted notifications, time-outs and keys
 * decide whether to update a banner in place, hide it, or queue a replacement, and they record
 * that choice in afterHiddenAction, pairAfterHiddenAction and newInfo. Hiding happens in stages:
 * DestroyOrHideBanner requests it, OnBannerViewHideReady starts the disappear motion, and the
 * PopupHiddenFinished event then recreates the banner, opens the notification center, or disposes
 * the view. When neither view remains, the view is destroyed and the app is asked to exit. Along
 * the way it reports user events to the sender, deletes handled notifications and writes KPI logs.
 */
using System;
using System.Collections.Generic;
using Com.Quavilor.TV.NotificationApp.Models;
using Com.Quavilor.TV.NotificationApp.UI;
using Com.Quavilor.TV.NotificationApp.Utils;
using Com.Quavilor.TV.NotificationApp.Voice;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Application.Window;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.System.UsbSwitch;

namespace Com.Quavilor.TV.NotificationApp.Views
{
    /// <summary>
    /// Notification Banner View
    /// </summary>
    internal class NotificationBanner : NotificationView
    {
        /// <summary>
        /// Tells the PopupHiddenFinished handler what to do once a banner's hide motion ends. There
        /// is one value for the main banner and a separate one for the pair banner.
        /// </summary>
        public enum AfterHiddenAction
        {
            /// <summary>
            /// Reuse the banner view to show the queued notification: newInfo for the main banner,
            /// or the replacement pair for the pair banner.
            /// </summary>
            CreateNewBanner,
            /// <summary>
            /// Dispose the hidden view. Once both views are gone, the app exits.
            /// </summary>
            Close,
            /// <summary>
            /// Open the notification center after the main banner has hidden.
            /// </summary>
            EnterNotiCenter
        }

        /// <summary>
        /// Notification waiting to replace the current main banner. It is promoted to info when the
        /// main banner's hide motion finishes.
        /// </summary>
        private NotificationInfo newInfo;

        /// <summary>
        /// Read by every hide-related path. It is overwritten each time a hide is requested, so the
        /// latest request wins even while a hide animation is still playing.
        /// </summary>
        internal AfterHiddenAction ActionAfterPopupHidden
        {
            get
            {
                return this.afterHiddenAction;
            }
            set
            {
                // Setting the same value again is a no-op and writes no log line.
                if (value == this.afterHiddenAction) return;
                NotiLogger.Debug($"After Hidden has been changed to {value} from {this.afterHiddenAction}");
                this.afterHiddenAction = value;
            }
        }
        
        /// <summary>
        /// Notification banner viw
        /// </summary>
        public UI.NotificationBannerView bannerView = null;

        /// <summary>
        /// Notification pair banner view
        /// </summary>
        public UI.NotificationBannerView pair_bannerView = null;
        /// <summary>
        /// Notification Info
        /// </summary>
        public NotificationInfo info = null;

        /// <summary>
        /// Notification pair Info
        /// </summary>
        public NotificationInfo pair_info = null;

        /// <summary>
        /// Created with the instance and parented in OnCreate. Both banner views are children of
        /// this layout, with the pair banner inserted first so it sits above the main banner.
        /// </summary>
        private Layout topRightLayout = new Layout(LayoutTypes.RelativeLayout);
        private Layout popupLayout = null;
        /// <summary>
        /// Debug popup and its full-window host layout. Both are created on demand by
        /// ShowDebugWindow and disposed by DestroyDebugWindow.
        /// </summary>
        private PopupBottom debugPopup = null;
        /// <summary>
        /// Focus that was active before the debug popup opened. It is restored when the popup gets
        /// a button event.
        /// </summary>
        private View nextFocusableView = null;

        /// <summary>
        /// Main-banner action; it starts as Close so that a hide with no pending notification
        /// disposes the view.
        /// </summary>
        private AfterHiddenAction afterHiddenAction = AfterHiddenAction.Close;
        private AfterHiddenAction pairAfterHiddenAction = AfterHiddenAction.Close;
        /// <summary>
        /// Close reason stored by DestroyOrHideBanner. It is read later, when the hide finishes,
        /// for the KPI log and the timeout event.
        /// </summary>
        protected KPILogger.CloseType closeType = KPILogger.CloseType.Etc;
        /// <summary>
        /// Index of the button that gets focus. It is also passed to the voice guide so the spoken
        /// text matches the focused button.
        /// </summary>
        private int defaultBtn = 0;

        /// <summary>
        /// Shown notifications that opted out of the notification center. They are deleted when the
        /// banner pauses or is destroyed.
        /// </summary>
        private List<NotificationInfo> noShowInCenterNotifications = null;

        // true if new notification and pair type
        private bool IsNewNotificationPair = false;

        /// <summary>
        /// Initializes a new instance of the <see cref="NotificationBanner"/> class.
        /// </summary>
        public NotificationBanner(NotificationInfo info) : base("Banner", info.BannerHideTimeOut * 1000, true)
        {
            // The base receives the hide time-out in milliseconds (BannerHideTimeOut 5 becomes
            // 5000). A pair notification goes to pair_info and any other to info, so exactly one
            // of the two is set after construction.
            NotiLogger.Info("NotificationBanner " + info.IsPair);

            if (info.IsPair)
            {
                pair_info = info;
            }
            else
            {
                this.info = info;
            }
        }

        /// <summary>
        /// Gets a view of the notification.
        /// </summary>
        public override View GetUIView()
        {
            // Only the main banner view is returned; the pair view is not exposed here.
            return bannerView;
        }

        /// <summary>
        /// Called if notification got added
        /// </summary>
        /// <param name="info">The notification information</param>
        public override void OnNotificationAdded(NotificationInfo info)
        {
            // A notification that must not be shown still counts toward the total, so only the
            // 'View all' count is refreshed.
            if (CanShow(info) == false)
            {
                // update 'View all (0)' button
                bannerView?.CreateOrUpdateViewAllButton(NotificationDataProvider.GetNotificationCount());
                return;
            }
            //initial
            IsNewNotificationPair = false;
            // A pair notification never disturbs the main banner. It creates or replaces only the
            // pair view and leaves the flag set for IsNewNotificationPairType.
            if (info.IsPair == true)
            {
                NotiLogger.Info("show pair noti, icon path: " + info.IconPath);
                pair_info = info;
                CreatePairBannerView(info);
                IsNewNotificationPair = true;
                NotiLogger.Info("IsNewNotificationPair " + IsNewNotificationPair);
                return;
            }
            else
            {
                // When a main banner is already showing, its caller is told it was hidden
                // externally. This is skipped when the same notification is already fading out.
                if ((this.info != null) && (bannerView != null))
                {
                    if (!(bannerView.IsDisappearAniPlaying && (info.UniqueId == this.info.UniqueId)))
                    {
                        NotificationDataController.Instance.SendEvent(this.info, Tizen.Applications.NotificationEventListener.UserEventType.HiddenByExternal);
                    }
                    // While the hide motion toward the notification center runs, the new data is
                    // only stored, so the center opens as planned and no banner is redrawn.
                    if (ActionAfterPopupHidden == AfterHiddenAction.EnterNotiCenter)
                    {
                        NotiLogger.Info("Entering Noti-Center, ignore banner add UI");
                        newInfo = info;
                        this.info = info;
                        return;
                    }
                }
                // newInfo must be set before the call, because DestroyOrHideBanner may build the
                // banner from it right away. info is updated only afterwards, so that call still
                // compares the old info against newInfo for the toast background.
                newInfo = info;
                DestroyOrHideBanner(KPILogger.CloseType.Etc, AfterHiddenAction.CreateNewBanner);
                this.info = info;                
            }
        }

        /// <summary>
        /// Called if notification updated
        /// </summary>
        /// <param name="info">The notification information</param>
        public override void OnNotificationUpdated(NotificationInfo info)
        {
            // A null update is rejected before any field is touched.
            if (info == null)
            {
                NotiLogger.Error("info is null");
                return;
            }

            //Ignore banner update UI while the motion is switching states.
            //this can follow the HTML5 behavior. (just update notification info)
            if (bannerView != null
                && bannerView.IsDisappearAniPlaying == true
                && ActionAfterPopupHidden == AfterHiddenAction.CreateNewBanner
                && !(newInfo.ItemType == NotificationInfo.ItemTypeEnum.OngoingProgress))
            {
                // A replacement banner is already queued behind a running hide motion. Redrawing
                // now would fight that motion, so the update is dropped unless the queued item is
                // an ongoing progress item.
                NotiLogger.Error("in motion switch state, ignore update!");
                return;
            }
            else if (!(this.info != null
                 && bannerView != null
                 && this.info.UniqueId == info.UniqueId
                 && info.ButtonNum == this.info.ButtonNum)
                 || info.ItemType != NotificationInfo.ItemTypeEnum.OngoingProgress) // only the same ongoing banner with the same button count is updated in place
            {
                // Any item other than an ongoing progress item, or an update with a different id
                // or button count, is treated as a new notification and goes through the full add
                // path.
                NotiLogger.Error("re-draw banner");
                OnNotificationAdded(info);
                return; 
            }

            // An in-place update of an ongoing progress banner reaches this point. While heading
            // to the center, only the data is swapped.
            if (ActionAfterPopupHidden == AfterHiddenAction.EnterNotiCenter)
            {
                NotiLogger.Info("Entering Noti-Center, ignore banner update UI");
                this.info = info;
                bannerView.Notification = info;
            }
            else
            {
                NotiLogger.Info("updateInfo");
                this.info = info;
                bannerView.Notification = info;
                // Restores full opacity and re-runs layout, because the button count may have
                // changed the banner's size.
                bannerView.Opacity = 1;
                bannerView.CreateOrUpdateViewAllButton(NotificationDataProvider.GetNotificationCount());
                bannerView.UpdateLayout();
                bannerView.ApplyBgAutoTransparency();
                // Focus is taken only when nothing is focused and this banner is the current view,
                // so focus held by another view is not stolen.
                if (FocusManager.Instance.GetCurrentFocusView() == null)
                {
                    if (ViewManager.Instance.Current?.Name == this.Name)
                    {
                        SetFocus();
                    }
                }
                // Restarts the hide countdown from the updated time-out, given in seconds (for
                // example, 8 becomes 8000 ms).
                HideTime = info.BannerHideTimeOut * 1000;
            }

        }

        /// <summary>
        /// Called if notification removed
        /// </summary>
        /// <param name="uid">The unique identifier of the removed item</param>
        public override void OnNotificationDeleted(int uid)
        {
            // Nothing to delete when neither view has both a view and its data.
            if ((bannerView == null || info == null) &&
                (pair_bannerView == null || pair_info == null))
            {
                NotiLogger.Info("no noti existing, ignore delete!");
            }
            else if (ActionAfterPopupHidden == AfterHiddenAction.EnterNotiCenter)
            {
                NotiLogger.Info("Entering Noti-Center, ignore delete UI");
            }
            else
            {
                // Deleting the main notification hides it with the default Close action, so no
                // replacement follows.
                if (info != null && uid == info.UniqueId)
                {
                    NotiLogger.Info("CurrentBanner is going to be deleted");
                    DestroyOrHideBanner(KPILogger.CloseType.Etc);
                }
                else if (pair_info != null && uid == pair_info.UniqueId)
                {
                    NotiLogger.Info("Current pair Banner will be deleted");
                    // delete without recreating
                    pair_bannerView?.Disappear(false, null);
                }
                else
                {
                    // update 'View all (0)' button
                    bannerView?.CreateOrUpdateViewAllButton(NotificationDataProvider.GetNotificationCount());
                }
            }
        }

        /// <summary>
        /// Reports whether the most recent show, through OnNotificationAdded or OnCreate, was a
        /// pair notification.
        /// </summary>
        public bool IsNewNotificationPairType()
        {
            NotiLogger.Info("IsNewNotificationPair " + IsNewNotificationPair);
            return IsNewNotificationPair;
        }

        /// <summary>
        /// Called if hide timer expired
        /// </summary>
        public override void OnTimeOut()
        {
            // Records Timeout as the close reason. When the hide finishes, that reason triggers
            // the HiddenByTimeout event for the main notification.
            DestroyOrHideBanner(KPILogger.CloseType.Timeout);
        }

        /// <summary>
        /// Runs when the pair timer fires. Setting Close first makes the PopupHiddenFinished
        /// handler dispose the pair view instead of recreating it.
        /// </summary>
        protected override bool OnPairTimeOut(object source, Tizen.NUI.Timer.TickEventArgs e)
        {
            pairAfterHiddenAction = AfterHiddenAction.Close;
            pair_bannerView.Disappear(false, null);
            if (pair_bannerView.Notification != null)
            {
                NotificationDataController.Instance.SendEvent(pair_bannerView.Notification, Tizen.Applications.NotificationEventListener.UserEventType.HiddenByTimeout);
            }
            // The main banner slides back up into the space the pair banner leaves.
            bannerView?.BannerMoveUp();
            return base.OnPairTimeOut(source, e);
        }

        /// <summary>
        /// CurrentStatus is 1 while a banner is shown and reset to 0 in OnDestroy.
        /// </summary>
        protected override void OnCreate()
        {
            AppStatus.CurrentStatus = 1;

            // The first-shown time is recorded only while it still holds -1. It prefers the pair
            // notification's creation time when one exists.
            if (AppStatus.firstShownNotificationTime == -1)
            {
                AppStatus.firstShownNotificationTime = pair_info != null ? pair_info.CreateTime : info.CreateTime;
            }

            NotiLogger.Info("OnCreate");

            // The layout is pinned to the top-right with a 5-unit margin. RTL is disabled so the
            // banner stays on the right in right-to-left languages as well.
            topRightLayout.Name = "topRightLayout";
            topRightLayout.LayoutParam.Align = Aligns.TopRight;
            topRightLayout.LayoutParam.EnableRTL = false;
            topRightLayout.LayoutParam.Padding = new Padding()
            {
                Top = 5,
                Right = 5
            };
            topRightLayout.LayoutParam.ExpandWidthToUIArea = true;
            NotificationApp.Instance.RootView.Add(topRightLayout);

            //initial
            IsNewNotificationPair = false;

            // The constructor fills only one of pair_info and info, so exactly one view is created
            // here.
            if (pair_info != null)
            {
                CreatePairBannerView(pair_info);
                IsNewNotificationPair = true;
                NotiLogger.Info("IsNewNotificationPair " + IsNewNotificationPair);
            }
            else
            { 
                CreateBannerView();
            }
        }

        /// <summary>
        /// Each listed notification gets a DeleteNotification event and is removed from the store,
        /// because it will not stay in the center. The list is then dropped and is recreated on the
        /// next CreateBannerView.
        /// </summary>
        private void DestroyNoDisplayInCenterNoti()
        {
            if (noShowInCenterNotifications != null)
            {
                foreach (NotificationInfo noti in noShowInCenterNotifications)
                {
                    NotiLogger.Error($"Destroy the noti disabled in center : {noti.UniqueId}");
                    NotificationDataController.Instance.SendEvent(noti, Tizen.Applications.NotificationEventListener.UserEventType.DeleteNotification);
                    NotificationDataController.Instance.Delete(noti.AppID, noti.UniqueId);
                }
                noShowInCenterNotifications.Clear();
                noShowInCenterNotifications = null;
            }
        }

        /// <summary>
        /// Runs on teardown. It releases the USB switch that OnFocusGained set to 0 and clears the
        /// app's banner status flags.
        /// </summary>
        protected override void OnDestroy(object hint)
        {
            NotiLogger.Info("OnDestory");

            DestroyNoDisplayInCenterNoti();

            NotiLogger.Info("SetUsbSwitch(1)");
            UsbSwitchAPI.SetUsbSwitch(1);

            AppStatus.CurrentStatus = 0;
            AppStatus.IsNewNotification = false;

            if (bannerView != null)
            {
                // A banner that is still playing its hide motion is left in place so the animation
                // can finish; the other views are disposed right away.
                if (bannerView.IsDisappearAniPlaying == true)
                {
                    NotiLogger.Info("wait hide ani");
                }
                else
                {
                    NotiLogger.Info("Remove bannerView");
                    bannerView.UnparentAndDispose();
                    bannerView = null;
                }
            }
            info = null;
            // The pair timer is stopped before the pair view is disposed, so a late time-out does
            // not touch a disposed view.
            StopPairTimer();
            pair_bannerView?.UnparentAndDispose();
            pair_bannerView = null;
            topRightLayout.UnparentAndDispose();
            topRightLayout = null;
        }

        /// <summary>
        /// Called when the view is brought up again with a main banner present. It refreshes the
        /// data, the count and the appearance, then restores focus.
        /// </summary>
        protected override void OnUpdate()
        {
            if (info != null && bannerView != null)
            {
                // update context and accessibility
                bannerView.Notification = info;
                bannerView.CreateOrUpdateViewAllButton(NotificationDataProvider.GetNotificationCount());
                bannerView.Opacity = 1;
                bannerView.ApplyBgAutoTransparency();

                SetFocus();
            }
        }

        /// <summary>
        /// Picks the button to focus, taking the caller's requested default when it is in range.
        /// </summary>
        protected override void OnFocusGained()
        {
            NotiLogger.Debug("OnFocusGained");
            defaultBtn = 0;
            // The requested default index is checked against ButtonNum. For example, DefaultButton
            // 3 with ButtonNum 2 falls back to 0.
            if (info.ActiveStyleArgs != null)
            {
                defaultBtn = (int)info.ActiveStyleArgs.DefaultButton;
                // toast has no button
                if (bannerView.btnContents != null && bannerView.btnContents.Buttons.Length == 0)
                {
                    // A toast with an empty button list leaves focus and the USB switch alone and
                    // only marks the banner as shown.
                    NotiLogger.Debug($"toast has no button, ActiveStyleArgs.DefaultButton -> {defaultBtn}");
                    AppStatus.CurrentStatus = 1;
                    return;
                }
                if (defaultBtn >= info.ButtonNum || defaultBtn < 0)
                {
                    defaultBtn = 0;
                }
            }
            // The index is checked a second time against the buttons actually rendered, which can
            // be fewer than ButtonNum.
            if (bannerView.btnContents?.Buttons != null && defaultBtn >= bannerView.btnContents?.Buttons.Length)
            {
                NotiLogger.Info($"defaultBtn {defaultBtn} exceeds current button size {bannerView.btnContents?.Buttons.Length}");
                defaultBtn = 0;
            }
            NotiLogger.Info($"Set focus to button {defaultBtn}");
            // The focus call is skipped only when the button array exists and is empty.
            if (bannerView.btnContents?.Buttons == null || bannerView.btnContents.Buttons.Length > 0)
            {
                FocusManager.Instance.SetCurrentFocusView(bannerView.btnContents?.Buttons[defaultBtn]);
            }

            NotiLogger.Info("SetUsbSwitch(0)");
            // Set to 0 while the banner holds focus and back to 1 in OnDestroy.
            UsbSwitchAPI.SetUsbSwitch(0);

            AppStatus.CurrentStatus = 1;
        }

        /// <summary>
        /// Pausing always ends the banner. Both views report HiddenByExternal unless they are
        /// already fading out, and the pair notification is also deleted.
        /// </summary>
        protected override void OnPause()
        {
            NotiLogger.Info("OnPause called");
            DestroyNoDisplayInCenterNoti();
            if (bannerView != null && bannerView.Notification != null && !bannerView.IsDisappearAniPlaying)
            {
                NotificationDataController.Instance.SendEvent(bannerView.Notification, Tizen.Applications.NotificationEventListener.UserEventType.HiddenByExternal);
            }
            if (pair_bannerView != null && pair_bannerView.Notification != null && !pair_bannerView.IsDisappearAniPlaying)
            {
                NotificationDataController.Instance.SendEvent(pair_bannerView.Notification, Tizen.Applications.NotificationEventListener.UserEventType.HiddenByExternal);
                NotificationDataController.Instance.Delete(pair_bannerView.Notification.AppID, pair_bannerView.Notification.UniqueId);
            }
            // Both actions are forced to Close so a pending hide does not recreate a banner or
            // open the center after the pause.
            pairAfterHiddenAction = AfterHiddenAction.Close;
            ActionAfterPopupHidden = AfterHiddenAction.Close;
            Destroy(null);
        }

        /// <summary>
        /// Logs the view-all selection, with the banner's lifetime in seconds since creationTime,
        /// then hides the banner. The center opens only when the hide has finished.
        /// </summary>
        private void OnViewAllButtonClicked()
        {
            Dictionary<string, string> prof = new Dictionary<string, string>
            {
                // banner duration (in second)
                ["du"] = KPILogger.Util.GetDurationSec(creationTime).ToString(),
                ["noti_cnt"] = NotificationDataProvider.TryGetNotificationCount(),
                ["bg"] = KPILogger.Util.GetBackgroundSource()
            };
            KPILogger.SendKPILog(KPILogger.CategoryType.VIEW_ALL_SEL, prof);
            DestroyOrHideBanner(KPILogger.CloseType.Etc, AfterHiddenAction.EnterNotiCenter);
        }

        /// <summary>
        /// Builds the main banner from info, so info must be set. With no view yet it creates one,
        /// subscribes to its three events and animates it in. Otherwise it reuses the view.
        /// </summary>
        private void CreateBannerView()
        {
            if (bannerView == null)
            {
                NotiLogger.Info("create new banner");
                bannerView = new NotificationBannerView(info);
                bannerView.PopupEvent += OnNotificationPopupEvent;
                bannerView.ViewAllButtonClick += OnViewAllButtonClicked;
                bannerView.HideReady += OnBannerViewHideReady;

                topRightLayout.Add(bannerView);
                bannerView.UpdateLayout();
                bannerView.Appear();
                // A freshly shown banner defaults to Close, so a later hide disposes it unless a
                // new request changes this.
                ActionAfterPopupHidden = AfterHiddenAction.Close;

                NotificationApp.Instance.RootView.UpdateLayout();
            }
            else
            {
                // The existing view is reused. The notification it still shows is reported as
                // hidden externally before the GUI is rebuilt for info.
                NotiLogger.Info("bannerView existing, reCreate GUI");

                if (bannerView.Notification != null)
                {
                    NotificationDataController.Instance.SendEvent(bannerView.Notification, Tizen.Applications.NotificationEventListener.UserEventType.HiddenByExternal);
                }
                bannerView?.ReCreateGUI(info);
                bannerView?.ReAppear();
            }
            // Each newly shown banner resets the screensaver countdown.
            Tizen.TV.Application.Window.Screensaver.ResetTimeout();
            if (noShowInCenterNotifications == null)
            {
                noShowInCenterNotifications = new List<NotificationInfo>(); 
            }
            // Notifications that must not appear in the center are remembered so they can be
            // deleted when the banner pauses or is destroyed.
            if (info.IsDisabledShowInCenter)
            {
                NotiLogger.Error($"add noShowCenterNotification : {info.UniqueId}");
                noShowInCenterNotifications.Add(info);
            }
        }

        /// <summary>
        /// Creates the pair view or swaps in a new pair notification. Either way the pair timer
        /// restarts from this notification's time-out.
        /// </summary>
        private void CreatePairBannerView(NotificationInfo info)
        {
            if (pair_bannerView == null)
            {
                pairAfterHiddenAction = AfterHiddenAction.Close;
                pair_bannerView = new NotificationBannerView(info);
                // The pair view subscribes only to PopupEvent; it has no 'View all' button and no
                // hide-ready handling.
                pair_bannerView.PopupEvent += OnNotificationPopupEvent;

                topRightLayout.Insert(0, pair_bannerView);
                pair_bannerView.UpdateLayout();

                if (bannerView != null)
                {
                    // The pair starts transparent and right-aligned next to the main banner, which
                    // slides down by the pair's height to make room. For example, a layout 1000
                    // wide and a pair 400 wide give X = 1000 - 400 - 5 = 595.
                    pair_bannerView.Opacity = 0;
                    pair_bannerView.UnitPositionX = topRightLayout.UnitSizeWidth - pair_bannerView.UnitSizeWidth - 5;
                    NotiLogger.Info("pair banner dest Unit height : " + pair_bannerView.UnitSizeHeight);
                    bannerView.BannerMoveDown(pair_bannerView.UnitSizeHeight);
                }
                else
                {
                    NotificationApp.Instance.RootView.UpdateLayout();
                }

                pair_bannerView.Appear();
            }
            else
            {
                // Replacing a pair: the old pair's data is deleted, and its view disappears and
                // recreates itself with info. The main banner moves to the Y value that Disappear
                // returns.
                pairAfterHiddenAction = AfterHiddenAction.CreateNewBanner;

                if (pair_bannerView.Notification != null) // if this pair exists in list, it must be a new pair
                {
                    NotificationDataController.Instance.Delete(pair_bannerView.Notification.AppID, pair_bannerView.Notification.UniqueId);
                }

                int baseY = pair_bannerView.Disappear(pairAfterHiddenAction == AfterHiddenAction.CreateNewBanner, info);

                if (bannerView != null)
                {
                    NotiLogger.Info("banner locate to new posY : " + baseY);
                    bannerView.BannerAdjustPosition(baseY);
                }
            }
            // The pair timer counts milliseconds, so the seconds value is multiplied by 1000
            // before the cast to uint.
            StartPairTimer((uint)(info.BannerHideTimeOut * 1000));

            Tizen.TV.Application.Window.Screensaver.ResetTimeout();
        }

        /// <summary>
        /// Handles the view's HideReady event and starts the real disappear motion, using the
        /// action and close reason that DestroyOrHideBanner stored. It does nothing when there is
        /// no main banner or data.
        /// </summary>
        private void OnBannerViewHideReady()
        {
            if ((bannerView == null) || (bannerView.Notification == null))
            {
                return;
            }

            if (ActionAfterPopupHidden == AfterHiddenAction.EnterNotiCenter)
            {
                // Going to the center also hides a visible pair banner and reports it as hidden
                // externally.
                if (pair_bannerView != null)
                {
                    pair_bannerView.Disappear(false, null);
                    if (pair_bannerView.Notification != null)
                    {
                        NotificationDataController.Instance.SendEvent(pair_bannerView.Notification, Tizen.Applications.NotificationEventListener.UserEventType.HiddenByExternal);
                    }
                }

                // The first argument is true only for CreateNewBanner, in which case the view
                // disappears ready to show newInfo.
                bannerView.Disappear(ActionAfterPopupHidden == AfterHiddenAction.CreateNewBanner, newInfo);
            }
            else
            {
                bannerView.Disappear(ActionAfterPopupHidden == AfterHiddenAction.CreateNewBanner, newInfo);
            }
            // The base hide timer is stopped so the time-out cannot fire again during the motion.
            // The close reason is then logged.
            ViewManager.Instance.HideTimer.Stop();
            SendKpiPG001(closeType);
        }

        /// <summary>
        /// Entry point for every main-banner hide. It records the action and close reason first,
        /// because later handlers read them rather than parameters.
        /// </summary>
        private void DestroyOrHideBanner(KPILogger.CloseType closeType, AfterHiddenAction action = AfterHiddenAction.Close)
        {
            ActionAfterPopupHidden = action;
            this.closeType = closeType;
            NotiLogger.Info($"action {ActionAfterPopupHidden} closetype {this.closeType}");
            if (bannerView == null)
            {
                // With no view, a replacement is shown at once from newInfo and nothing needs to
                // hide.
                if (action == AfterHiddenAction.CreateNewBanner)
                {
                    info = newInfo;
                    CreateBannerView();
                } else
                {
                    NotiLogger.Error("BannerView is null");
                }
            }
            else if (bannerView.IsDisappearAniPlaying == true)
            {
                // A hide is already running. Only the recorded action changes, which redirects
                // what happens when that hide finishes.
                NotiLogger.Error("HideAni is playing.. AfterAction is " + ActionAfterPopupHidden.ToString());
            }
            else
            {
                // Requests the hide and removes any open debug popup with it.
                bannerView.RequestHide();
                DestroyDebugWindow();

                if (action == AfterHiddenAction.CreateNewBanner)
                {
                    // Switching from a toast 05 banner to another kind refreshes the default
                    // background image.
                    if (info.IsToast05 && !newInfo.IsToast05)
                    {
                        bannerView.UpdateDefaultBGImage();
                    }
                }
            }
        }

        /// <summary>
        /// Handles events from both banner views. isPair is true only when the sender is the
        /// current pair view.
        /// </summary>
        private void OnNotificationPopupEvent(object sender, PopupEventArgs e)
        {
            bool isPair = false;
            var bannerSender = sender as NotificationBannerView;
            if (bannerSender != null)
            {
                if (bannerSender == pair_bannerView)
                {
                    isPair = true;
                }
            }
            NotiLogger.Info(e.type.ToString() + ", is pair banner => " + isPair.ToString());
            switch (e.type)
            {
                case PopupEventArgs.EventType.ButtonPressed:
                    // The button action and the deletion always use the main banner's
                    // notification. The banner starts hiding before the data is deleted.
                    NotificationApp.Instance.PerformNotificationButtonPressedAction(bannerView.Notification, (int)e.data, "banner");
                    DestroyOrHideBanner(KPILogger.CloseType.ClickButton);
                    if (bannerView.Notification != null)
                    {
                        // A remind button, or an extra 'LATER_BUTTON' set to "true", keeps the
                        // notification. Any other button reports DeleteNotification and deletes
                        // it.
                        if (bannerView.Notification.GetBtnAction((int)e.data)?.ExtraData?.TryGet("KEY_NOTIFICATION_REMIND_REQUESTED", out string _) == true // remind button
                            || (bannerView.Notification.GetBtnAction((int)e.data)?.ExtraData?.TryGet("LATER_BUTTON", out string later) == true
                             && later == "true")) // allow the `More later` button args to be used even though the type is not ToastWithButton
                        {
                            // don't mark as read for notification for reminder
                            NotiLogger.Info("HiddenByUser, DisableAutoDelete");
                        }
                        else
                        {
                            NotificationDataController.Instance.SendEvent(bannerView.Notification, Tizen.Applications.NotificationEventListener.UserEventType.DeleteNotification);
                            NotificationDataController.Instance.Delete(bannerView.Notification.AppID, bannerView.Notification.UniqueId); // banner button press
                        }
                    }
                    break;

                case PopupEventArgs.EventType.PopupShow:
                    // Raised by either the main or the pair view once its show motion ends.
                    if (sender is NotificationBannerView sv)
                    {
                        // sv is single banner & pair banner
                        NotiLogger.Info("popup after show handling");
                        OnAfterBannerShow(sv);
                    }
                    break;

                case PopupEventArgs.EventType.BannerMoveUpFinished:
                    OnAfterBannerMovedUp();
                    break;

                case PopupEventArgs.EventType.BannerMoveDownFinished:
                    OnAfterBannerMovedDown();
                    break;

                case PopupEventArgs.EventType.BannerAdjustFinished:
                    OnAfterBannerAdjust();
                    break;
                case PopupEventArgs.EventType.PopupHiddenStarted:
                    break;

                case PopupEventArgs.EventType.PopupHiddenFinished:
                    // Final stage of a hide. Events for the main banner are sent first, then
                    // newInfo is promoted, then the recorded action runs.
                    NotiLogger.Info("AfterHiddenAction : " + ActionAfterPopupHidden.ToString() + ", pair Action after hidden : " + pairAfterHiddenAction.ToString());

                    // command for KPI (pg4)
                    if (!isPair && info != null && closeType == KPILogger.CloseType.Timeout)
                    {
                        NotiLogger.Info("send timeout event!");
                        NotificationDataController.Instance.SendEvent(info, Tizen.Applications.NotificationEventListener.UserEventType.HiddenByTimeout); // after hide finished (timeout finished)
                    }

                    if (!isPair && info != null && ActionAfterPopupHidden == AfterHiddenAction.EnterNotiCenter)
                    {
                        // "Workman_Noti_UPGRADE-11(SMOKE)" in UPGRADE_TEST if Send Event first and EnterCenter
                        // In check specification, skipHideAtViewAll=true need to skip event HiddenByUser
                        if (info.IsSkipHideAtViewAll)
                        {
                            NotiLogger.Info($"skip sending HiddenByUser event back for {info.AppID}");
                        }
                        else
                        {
                            NotificationDataController.Instance.SendEvent(info, Tizen.Applications.NotificationEventListener.UserEventType.HiddenByUser);
                        }
                    }
                    // The queued notification becomes the current one before CreateBannerView
                    // reads info.
                    if (!isPair && newInfo != null)
                    {
                        info = newInfo;
                        newInfo = null;
                    }

                    if (isPair == false)
                    {
                        switch (ActionAfterPopupHidden)
                        {
                            case AfterHiddenAction.CreateNewBanner: // previous Noti is hidden, but could not be disappeared
                                // The view still exists, so CreateBannerView reuses it and
                                // rebuilds the GUI for the new info.
                                CreateBannerView();
                                SetFocus();
                                break;
                            case AfterHiddenAction.EnterNotiCenter:
                                NotificationApp.Instance.ShowNotificationCenter();
                                break;
                            case AfterHiddenAction.Close:
                                NotiLogger.Info("none-pair banner view hidden, dismiss it!");
                                // All three handlers are detached before the view is disposed.
                                bannerView.HideReady -= OnBannerViewHideReady;
                                bannerView.ViewAllButtonClick -= OnViewAllButtonClicked;
                                bannerView.PopupEvent -= OnNotificationPopupEvent;
                                bannerView.UnparentAndDispose();
                                bannerView = null;
                                // A pair banner left on its own takes no keys or focus; the window
                                // stops accepting focus.
                                if (pair_bannerView != null)
                                {
                                    NotiLogger.Info("only pair showing, app skip focus");
                                    ViewManager.Instance.UnregisterUsedKeys();
                                    Window.Instance.SetAcceptFocus(false);
                                }
                                break;
                            default:
                                NotiLogger.Info("wrong Action : " + ActionAfterPopupHidden);
                                break;
                        }
                    }
                    else
                    {
                        switch (pairAfterHiddenAction)
                        {
                            case AfterHiddenAction.CreateNewBanner: // out and in motion
                                NotiLogger.Error("pair motion out, create new pair!");
                                // The pair view that disappeared in CreatePairBannerView comes
                                // back showing the new pair notification.
                                pair_bannerView.RecreatePair();
                                pair_bannerView.ReAppear();
                                pairAfterHiddenAction = AfterHiddenAction.Close;
                                break;
                            case AfterHiddenAction.EnterNotiCenter: // impossible
                                NotiLogger.Error("enter center when pair hidden!");
                                break;
                            case AfterHiddenAction.Close: // timeout or button
                                NotiLogger.Info("pair banner view hidden, dismiss it!");
                                // A pair banner closed by time-out or button deletes its
                                // notification. The main banner then slides back up.
                                if (pair_bannerView.Notification != null)
                                {
                                    NotificationDataController.Instance.Delete(pair_bannerView.Notification.AppID, pair_bannerView.Notification.UniqueId); //pair banner timeout
                                }
                                StopPairTimer();
                                pair_bannerView.PopupEvent -= OnNotificationPopupEvent;
                                pair_bannerView.UnparentAndDispose();
                                pair_bannerView = null;
                                bannerView?.BannerMoveUp();
                                break;
                            default:
                                NotiLogger.Info("wrong Action : " + pairAfterHiddenAction);
                                break;
                        }
                    }

                    // Once both views are gone, the banner view is destroyed and the app is asked
                    // to exit, with 3 passed to TryExitAfter.
                    if (pair_bannerView == null && bannerView == null)
                    {
                        NotiLogger.Info("both view hide, exit app!");
                        Destroy(null);
                        AppStatus.TryExitAfter(3);
                    }
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Runs when a show motion ends. It sets the banner's final opacity and scale and plays the
        /// sound, then branches on whether the banner has items.
        /// </summary>
        private void OnAfterBannerShow(NotificationBannerView banner)
        {
            if ((banner == null) || (banner.Notification == null))
            {
                NotiLogger.Error("banner or info not exist");
            }
            else
            {
                NotiLogger.Info("render OSD full-size and opacity!");
                // Set UI status
                banner.Opacity = 1;
                banner.Scale = new Tizen.NUI.Size(1, 1, 1);
                banner.ApplyBgAutoTransparency();

                NotificationApp.Instance.PlayNotiSound();

                int notificationCount = NotificationDataProvider.GetNotificationCount();

                //Accessibility - IPAS_N3-7158
                if (banner.HasNoItem)
                {
                    NotiLogger.Info("skip key grab and focus set");
                    Rectangle inputRegion = new Rectangle
                    (
                      DisplayMetrics.Instance.UnitToPixel(banner.UnitPositionX),
                      DisplayMetrics.Instance.UnitToPixel(banner.UnitPositionY),
                      DisplayMetrics.Instance.UnitToPixel(banner.UnitSizeWidth),
                      DisplayMetrics.Instance.UnitToPixel(banner.UnitSizeHeight)
                    );
                    NotiLogger.Info($"SetInputRegion: {inputRegion.X}, {inputRegion.Y}, {inputRegion.Width}, {inputRegion.Height}");
                    Window.Instance.SetInputRegion(inputRegion);
                    if (SystemConfig.IsTTSON)
                    {
                        TtsHelper.Instance.PlayVoiceGuide(GetNoButtonVoiceGuideMessage(banner));
                    }

                    // A pair banner is snapped to Y = 5 and returns early. It skips the
                    // new-notification flag, the KPI log and the hide-time reset below.
                    if (banner.Notification.IsPair)
                    {
                        NotiLogger.Info("Current Y " + banner.UnitPositionY.ToString());
                        banner.UnitPositionY = 5;
                        NotiLogger.Info("pair locate Y -> " + banner.UnitPositionY + ", pair height -> " + banner.UnitSizeHeight);
                        return;
                    }
                } else
                { 
                    // This branch acts on the main bannerView rather than the banner that raised
                    // the event. It takes focus and keys and widens the input region to the whole
                    // window.
                    bannerView.CreateOrUpdateViewAllButton(notificationCount);
                    // update context and accessibility
                    bannerView.ProcessContentPostShow();
                    NotiLogger.Info($"Window.Instance.IsFocusAcceptable():{Window.Instance.IsFocusAcceptable()}, Window.Instance.SetAcceptFocus(true)");
                    Window.Instance.SetAcceptFocus(true);
                    ViewManager.Instance.RegisterUsedKeys();
                    SetFocus();
                    Rectangle inputRegion = new Rectangle(0, 0, Window.Instance.WindowSize.Width, Window.Instance.WindowSize.Height);
                    NotiLogger.Info($"SetInputRegion: {inputRegion.X}, {inputRegion.Y}, {inputRegion.Width}, {inputRegion.Height}");
                    Window.Instance.SetInputRegion(inputRegion);
                    if (SystemConfig.IsTTSON)
                    {
                        // The voice guide is built before isFirstEntered is cleared, because the
                        // message reads that flag to decide whether to announce the 'View all'
                        // button.
                        TtsHelper.Instance.PlayVoiceGuide(GetVoiceGuideMessage(bannerView, notificationCount));
                    }
                    if (bannerView.isFirstEntered)
                    {
                        // only be displayed first entered in the first time
                        bannerView.isFirstEntered = false; 
                    }
                }
                // After the first shown banner, later announcements use the new-notification text.
                if (AppStatus.IsNewNotification == false)
                {
                    AppStatus.IsNewNotification = true;
                }

                // command for KPI (pg1)
                Dictionary<string, string> prof = new Dictionary<string, string>
                {
                    ["caller"] = info.AppID,
                    ["svc_id"] = info.Details?.serviceid,
                    ["account"] = info.Details?.ssoId,
                    ["layout"] = info.BannerType.ToString(),
                    ["noti_cnt"] = NotificationDataProvider.TryGetNotificationCount(),
                    ["bg"] = KPILogger.Util.GetBackgroundSource(),
                    ["sl"] = "banner"
                };
                // The show log is built from info, the main notification.
                KPILogger.SendKPILog(KPILogger.CategoryType.NOTI_SHOW, prof);

                // reCalculate hideTimeout 
                HideTime = info.BannerHideTimeOut * 1000;
            }
        }

        /// <summary>
        /// After the main banner moves up, any pair view still present is hidden, its notification
        /// deleted and its view disposed.
        /// </summary>
        private void OnAfterBannerMovedUp()
        {
            if (pair_bannerView != null)
            {
                // While split in split-out status, hide pair
                pair_bannerView.Hide();
                if (pair_bannerView.Notification != null)
                {
                    NotificationDataController.Instance.Delete(pair_bannerView.Notification.AppID, pair_bannerView.Notification.UniqueId);
                }

                pair_bannerView.PopupEvent -= OnNotificationPopupEvent;
                pair_bannerView.UnparentAndDispose();
                pair_bannerView = null;
            }
            NotificationApp.Instance.RootView.UpdateLayout();
        }

        private void OnAfterBannerMovedDown()
        {
            NotiLogger.Warn("update root layout");
            NotificationApp.Instance.RootView.UpdateLayout();
        }

        private void OnAfterBannerAdjust()
        {
            NotiLogger.Warn("adj finished");
            NotiLogger.Warn($"banner move to : {bannerView.UnitPositionY}");
        }

        /// <summary>
        /// -1 is passed as the button index because this banner has no button to focus. A null
        /// result becomes an empty string.
        /// </summary>
        private string GetNoButtonVoiceGuideMessage(NotificationBannerView banner)
        {
            string guideMessage = Voice.TtsHelper.BuildVoiceText(banner.Notification, banner.bannerGUI, -1);
            return guideMessage ?? "";
        }

        /// <summary>
        /// Builds the spoken text as three comma-joined parts: the notification kind, an optional
        /// 'View all' hint and the notification itself. A missing part leaves an empty slot, as in
        /// "text,,guide".
        /// </summary>
        private string GetVoiceGuideMessage(NotificationBannerView banner, int notificationCount)
        {
            string notificationText;
            string viewAllButtonText = null;
            NotiLogger.Warn($"defaultBtn {defaultBtn}");
            // With a checkbox the button index passed is one higher; for example, defaultBtn 0
            // becomes 1.
            string guideMessage = banner.Notification != null ? Voice.TtsHelper.BuildVoiceText(banner.Notification, banner.bannerGUI, banner.Notification.HasCheckBox ? defaultBtn + 1 : defaultBtn) : null;
            
            // notification type
            notificationText = AppStatus.IsNewNotification ? NotificationAppTextResources.Resources.TV_SID_NOTIFI_NEW_NOTI : NotificationAppTextResources.Resources.COM_SID_VOICE_NOTIFICATION;
            // slide motion to notification center type
            bool willExistNotisInCenterExceptBanner = banner.HasViewAllButton && !AppStatus.IsNewNotification && banner.isFirstEntered;
            // The 'View all' hint is spoken only on a banner's first entry, before any banner has
            // set IsNewNotification. The count leaves out the pair, so 4 notifications with a pair
            // showing are announced as 3.
            if (willExistNotisInCenterExceptBanner)
            {
                viewAllButtonText = string.Format(NotificationAppTextResources.Resources.COM_SID_POPUP_WIDGET_SHOW_GUIDE
                    , (pair_bannerView == null) ? notificationCount : notificationCount - 1);
            }
            return $"{notificationText},{viewAllButtonText},{guideMessage}";
        }

        /// <summary>
        /// Called when the 'Exit' key is received
        /// </summary>
        /// <param name="key">The key received</param>
        public override void OnExitKeyReceived(string key)
        {
            // Exit and Back are ignored while the main banner is hiding.
            if (bannerView != null && bannerView.IsDisappearAniPlaying == true)
            {
                NotiLogger.Warn("restricted");
            }
            else
            {
                KPILogger.CloseType closeType = KPILogger.CloseType.Etc;
                // Exit maps to the Exit close reason and Back to Return. Any other key keeps Etc.
                switch (key)
                {
                    case "XF86Exit":
                        closeType = KPILogger.CloseType.Exit;
                        break;
                    case "XF86Back":
                        closeType = KPILogger.CloseType.Return;
                        break;
                }

                // Leaving by key reports HiddenByUser and DeleteNotification, then removes the
                // main notification from the store.
                if (info != null)
                {
                    NotificationDataController.Instance.SendEvent(info, Tizen.Applications.NotificationEventListener.UserEventType.HiddenByUser);
                    NotificationDataController.Instance.SendEvent(info, Tizen.Applications.NotificationEventListener.UserEventType.DeleteNotification);
                    NotificationDataController.Instance.Delete(info.AppID, info.UniqueId);
                }
                DestroyOrHideBanner(closeType, AfterHiddenAction.Close);

            }
        }

        /// <summary>
        /// Shows a one-button popup with the app id, the app version and the notification id. It is
        /// created only if absent and placed in a full-window layout centered on the root view.
        /// </summary>
        private void ShowDebugWindow()
        {
            if (popupLayout == null)
            {
                popupLayout = new Layout(LayoutTypes.RelativeLayout)
                {
                    Name = "popupLayout",
                    UnitSize = new UnitSize(Window.Instance.WindowSize.Width, Window.Instance.WindowSize.Height)
                };
                popupLayout.LayoutParam.ExpandWidthToUIArea = true;
                popupLayout.LayoutParam.Align = Aligns.Center;
                NotificationApp.Instance.RootView.Add(popupLayout);
            }

            if (debugPopup == null)
            {
                var message = "Appid : " + info?.AppID + "\nApp ver : " + Tizen.Applications.Application.Current.Version + "\nuid : " + info?.UniqueId;
                debugPopup = new PopupBottom("P_PopupSmallBottom_01")
                {
                    Name = "Debug Window",
                    TitleText = "Debug",
                    MessageText = message,
                    ButtonCount = 1
                };
                debugPopup.SetButtonText(0, "OK");
                popupLayout.Add(debugPopup);
                debugPopup.FocusedButtonIndex = 0;
                debugPopup.ButtonEvent += OnPopupButtonEvent;
            }

            NotificationApp.Instance.RootView.UpdateLayout();
        }

        /// <summary>
        /// Detaches the handler, then hides and disposes the popup and its layout. Calling it when
        /// nothing is open only writes the log line.
        /// </summary>
        private void DestroyDebugWindow()
        {
            NotiLogger.Info("destroy debug popup");
            if (debugPopup != null)
            {
                debugPopup.ButtonEvent -= OnPopupButtonEvent;
                debugPopup.Hide();
                debugPopup.Dispose();
                debugPopup = null;
            }
            if (popupLayout != null)
            {
                popupLayout.Hide();
                popupLayout.Dispose();
                popupLayout = null;
            }
        }

        private void OnPopupButtonEvent(object sender, PopupBase.ButtonEventArgs e)
        {
            // Only pressing button 0 closes the popup. Focus is restored after any button event.
            if((e.EventType == PopupBase.EventTypes.ButtonPressed) && (e.ButtonIndex == 0))
            {
                DestroyDebugWindow();
            }

            if (nextFocusableView != null)
            {
                FocusManager.Instance.SetCurrentFocusView(nextFocusableView);
                nextFocusableView = null;
            }
        }

        public override void OnHiddenKeyReceived(Tizen.NUI.Window.KeyEventArgs e)
        {
            // When the hidden-key check passes for this key and time, the current focus is saved
            // and the debug popup opens.
            if (HiddenKeyController.ProcessKey(e.Key.KeyPressedName, e.Key.Time))
            {
                nextFocusableView = FocusManager.Instance.GetCurrentFocusView();
                ShowDebugWindow();
            }
        }

        /// <summary>
        /// send pg001 KPI log
        /// </summary>
        protected void SendKpiPG001(KPILogger.CloseType closeType)
        {
            // No log is sent without a main notification.
            if (info == null)
            {
                NotiLogger.Error("param ItemInfo is null !!");
                return;
            }

            // protect sendLog exception
            try
            {
                // send log data to KPIControl
                Dictionary<string, string> prof = new Dictionary<string, string>
                {
                    ["caller"] = info.AppID,
                    ["svc_id"] = info.Details?.serviceid,
                    ["title"] = info.TitleText,
                    ["msg"] = info.DescriptionText,
                    ["msg_sid"] = string.Empty,
                    ["btn_cnt"] = info.ButtonNum.ToString(),
                    ["account"] = info.Details?.ssoId,
                    ["layout"] = info.BannerType.ToString(),
                    ["noti_cnt"] = NotificationDataProvider.TryGetNotificationCount(),
                    ["du"] = KPILogger.Util.GetDurationSec(info.CreateTime).ToString(),
                    ["ct"] = closeType.ToString(),
                    ["bg"] = KPILogger.Util.GetBackgroundSource()
                };

                KPILogger.SendKPILog(KPILogger.CategoryType.NOTI_BANNER, prof);
            }
            catch (Exception e)
            {
                NotiLogger.Error("Failed to send data. Skipped");
                NotiLogger.Error(e.Message);
            }
        }

        /// <summary>
        /// Tests the pair notification when there is one, otherwise the main one.
        /// </summary>
        public bool CanShow()
        {
            return CanShow(pair_info ?? info);
        }

        /// <summary>
        /// The checks run in order and the first that fails returns false. A notification passes
        /// only if it is not null, no art app is running for its app id, frame-TV art mode allows
        /// its caller, it is not an update without showing, and the system is not in Tlog mode.
        /// </summary>
        public bool CanShow(NotificationInfo notification)
        {
            if (notification == null)
            {
                NotiLogger.Error("notification is null");
                return false;
            }

            string appid = notification.AppID;
            if (SystemConfig.IsArtAppRunning(appid))
            {
                NotiLogger.Info("can't be displayed. IsArtAppRunning is true");
                return false;
            }
            else if (SystemConfig.IsArtModeInFrameTV && !IsDisplayableNotificationInFrameTV(appid))
            {
                NotiLogger.Info($"can't be displayed. {appid} is not an allowed caller in frameTV mode");
                return false;
            }
            else if (HasUpdateWithoutShowing(notification))
            {
                NotiLogger.Info($"can't be displayed. {notification.UniqueId} has UpdateWithoutShowing");
                return false;
            }
            else if (SystemConfig.IsTlogMode)
            {
                NotiLogger.Info($"can't be displayed. IsTlogMode is true");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Only these three app ids may show banners in frame-TV art mode; every other app id
        /// returns false.
        /// </summary>
        private static bool IsDisplayableNotificationInFrameTV(string appid)
        {
            switch (appid)
            {
                case "org.tizen.register-device-ux":
                case "org.tizen.btappui":
                case "org.tizen.easysetup-daemon":
                    NotiLogger.Info("allowed");
                    return true;
            }
            NotiLogger.Info("not allowed");
            return false;
        }

        /// <summary>
        /// Returns false when Details is null; otherwise it returns Details.updateWithOutShowing.
        /// </summary>
        private static bool HasUpdateWithoutShowing(NotificationInfo notification)
        {
            return notification.Details != null && notification.Details.updateWithOutShowing;
        }
    }
}
