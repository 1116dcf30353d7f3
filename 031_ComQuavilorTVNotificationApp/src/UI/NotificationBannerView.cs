/*
 * Builds and drives a notification banner: a linear outer layout holds a frame layout with a
 * background image and a BannerGUI, and an optional "view all" area can be added below it. Callers
 * set Notification to refresh the content, call Appear or ReAppear to show the banner, Disappear
 * to hide it or turn it into a new notification, and the BannerMove methods to shift it
 * vertically. Animations and timers are created on first use, kept in fields, reused across calls,
 * and released in Dispose after their handlers are unhooked. Progress is reported to the owner
 * through PopupEvent, and also through HideReady and ViewAllButtonClick. When animations are
 * unsupported, a timer stands in for the appear animation.
 */
using System;
using Com.Quavilor.TV.NotificationApp.Models;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using NotificationAppTextResources;
using Com.Quavilor.TV.NotificationApp.Voice;

namespace Com.Quavilor.TV.NotificationApp.UI
{
    /// <summary>
    /// Component whose UnitSize is copied from its outer layout in UpdateLayout, so the owner sees
    /// the size of the content plus any view-all area.
    /// </summary>
    internal class NotificationBannerView : Component
    {
        /// <summary>
        /// While true and a notification center exists, the next component focus is silent and
        /// clears the flag. If the notification center is null, the flag stays true and nothing is
        /// spoken.
        /// </summary>
        internal bool isFirstEntered = true;
        /// <summary>
        /// Single channel for lifecycle reports: show, button press, hide start and end, and the
        /// three move-finished events.
        /// </summary>
        public event EventHandler<PopupEventArgs> PopupEvent;
        /// <summary>
        /// Raised from both the key handler and the Execute handler of the view-all button.
        /// </summary>
        public event Action ViewAllButtonClick;
        /// <summary>
        /// Raised once by the video hide timer, waitTimeforVideoSync milliseconds after
        /// RequestHide.
        /// </summary>
        public event Action HideReady;

        /// <summary>
        /// False when the button was never created, has been removed, or is hidden.
        /// </summary>
        internal bool HasViewAllButton => viewAllButton != null && viewAllButton.Visibility;
        /// <summary>
        /// Only a non-null, empty FocusableItems array counts as no item; a null button content or
        /// null array gives false.
        /// </summary>
        internal bool HasNoItem => btnContents != null && btnContents.FocusableItems != null && btnContents.FocusableItems.Length == 0;

        private readonly Layout bannerViewLayout;
        private readonly Layout contentLayout;
        private readonly ImageBox bgImage;
        private BannerGUI notificationBannerGUI;
        private Layout viewAllAreaLayout;
        private Layout viewAllButtonLyt;
        private ButtonBasicText viewAllButton;
        /// <summary>
        /// Kept so the focus voice guide reads the same count that the label shows.
        /// </summary>
        private int viewAllButtonCount = 0;
        /// <summary>
        /// Used only when animations are unsupported; it stands in for the appear animation's
        /// progress notification.
        /// </summary>
        private Timer showTimer;
        private NotificationInfo notification;
        private FluxAnimation appearAni;
        private FluxAnimation disappearAni;
        private FluxAnimation positionUpAni;
        private FluxAnimation positionDnAni;
        private FluxAnimation positionAdjAni;
        private Timer videoHideTimer;
        /// <summary>
        /// Timer interval in milliseconds between the video hide request and HideReady.
        /// </summary>
        private readonly uint waitTimeforVideoSync = 100;
        private bool isImageOnly = false;

        public BannerGUI bannerGUI => notificationBannerGUI;
        /// <summary>
        /// Both accessors read through notificationBannerGUI, so they need the GUI to exist;
        /// Dispose sets it to null.
        /// </summary>
        public BannerContent contents => notificationBannerGUI.content;
        public ButtonContent btnContents => notificationBannerGUI.btnContent;

        public NotificationInfo Notification
        {
            get => notification;
            set
            {
                // A null value is logged and ignored, and the previous notification stays in
                // place.
                if (value == null)
                {
                    NotiLogger.Info("notification is null");
                    return;
                }

                notification = value;
                // The icon is reassigned only when its path changes, so an unchanged icon is not
                // reloaded.
                if (notificationBannerGUI.icon.ResourceUrl != notification.IconPath)
                {
                    bool isIconLoading = false;
                    // For a pair notification whose pair info is still loading, the old icon stays
                    // until a later set finds loading finished.
                    if (notification.IsPair)
                    {
                        isIconLoading = notification.GetPairInfo.IsLoading;
                    }

                    if (isIconLoading == false)
                    {
                        notificationBannerGUI.icon.ResourceUrl = notification.IconPath;
                    }
                }

                // Each Update reports through its out flag whether anything changed, so the costly
                // relayout runs only when needed.
                notificationBannerGUI.content.Update(notification, out bool isContentUpdated);
                notificationBannerGUI.btnContent.Update(notification, out bool isButtonUpdated);

                if (isContentUpdated || isButtonUpdated)
                {
                    UpdateLayout();
                }
            }
        }

        // This only for watching animation(uninstallsuccess case)
        public void UpdateDefaultBGImage()
        {
            NotiLogger.Info("UpdateDefaultBGImage " + Resource.SlimBannerBG);
            bgImage.ResourceUrl = Resource.SlimBannerBG;
        }

        /// <summary>
        /// Before the first Disappear the field is null, so the comparison gives false.
        /// </summary>
        public bool IsDisappearAniPlaying => disappearAni?.State == Animation.States.Playing;
        /// <summary>
        /// Builds the static view tree. The outer linear layout fills this component, the frame
        /// layout fills the outer one, and the background image and the BannerGUI share the frame
        /// layout.
        /// </summary>
        public NotificationBannerView(NotificationInfo notification)
        {
            this.notification = notification;
            // Recomputed in ReCreateGUI whenever the notification is replaced.
            isImageOnly = (notification.BannerType == BannerViewType.ImageOnly);

            bannerViewLayout = new Layout(LayoutTypes.Linear)
            {
                LayoutParam = { WidthResizePolicy = ResizePolicyTypes.FillToParent, HeightResizePolicy = ResizePolicyTypes.FillToParent, ItemGap = 0 },
            };
            Add(bannerViewLayout);

            contentLayout = new Layout(LayoutTypes.Frame)
            {
                LayoutParam = { WidthResizePolicy = ResizePolicyTypes.FillToParent, HeightResizePolicy = ResizePolicyTypes.FillToParent, Padding = { Bottom = 0 }, ItemGap = 0 },
            };
            bannerViewLayout.Add(contentLayout);

            // Synchronous loading makes the background image load during this call. Toast05
            // notifications use the account background, and all others use the slim one.
            bgImage = new ImageBox()
            {
                SynchronousLoading = true,
                ResourceUrl = notification.IsToast05 ? Resource.AccountBannerBG : Resource.SlimBannerBG,
                AutoTransparencyEnabled = true
            };
            contentLayout.Add(bgImage);
            NotiLogger.Info("banner BG : " + bgImage.ResourceUrl);

            // These two handlers are unhooked in Dispose and hooked again on each new GUI in
            // ReCreateGUI and RecreatePair.
            notificationBannerGUI = new BannerGUI(notification);
            notificationBannerGUI.btnContent.ButtonClick += OnBannerButtonClicked;
            notificationBannerGUI.btnContent.ComponentFocused += OnBannerComponentFocused;
            contentLayout.Add(notificationBannerGUI);
            // The subscription is on a shared manager, so Dispose must remove it or the manager
            // keeps calling into this view.
            RotateManager.Current.ScreenRotate += OnWindowRotated;

            InputEnabler["Touch"] = true;
            InputEnabler["Tap"] = true;
        }

        /// <summary>
        /// Only the background image takes the configured transparency; the content keeps its own
        /// opacity.
        /// </summary>
        public void ApplyBgAutoTransparency()
        {
            if (bgImage != null)
            {
                bgImage.Opacity = SystemConfig.GetAutoTransparency;
            }
        }

        /// <summary>
        /// Disposes the button and both of its layouts and clears all three fields.
        /// </summary>
        private void RemoveViewAll()
        {
            // Nothing is removed when the button is null, even if its layouts still exist;
            // Disappear can leave the button null while the layouts remain.
            if (viewAllButton != null)
            {
                viewAllButton.FocusGained -= OnViewAllButtonFocusGained;
                viewAllButton.UnparentAndDispose();
                viewAllButtonLyt?.UnparentAndDispose();
                viewAllAreaLayout?.UnparentAndDispose();
                viewAllButton = null;
                viewAllButtonLyt = null;
                viewAllAreaLayout = null;
            }
        }

        /// <summary>
        /// Shows, updates or removes the view-all button. It is shown only when count is at least 2
        /// and the banner has at least one button. For example, count 3 with two buttons gives a
        /// label formatted with 3, while count 1 removes it.
        /// </summary>
        public void CreateOrUpdateViewAllButton(int count)
        {
            NotiLogger.Info("count : " + count + " notification.IsButtonless : " + notification.IsButtonless);
            viewAllButtonCount = count;

            // Buttons.Length is read without a null check on Buttons, so btnContents must carry a
            // button array here.
            if (viewAllButtonCount >= 2 && btnContents != null && btnContents.Buttons.Length > 0)
            {
                // An existing button only has its text refreshed; no layout pass runs in this
                // branch.
                if (viewAllButton != null)
                {
                    NotiLogger.Info("update count");
                    viewAllButton.Text = String.Format(Resources.TV_SID_NOTIFICATION_MIX_VIEW_ALL, viewAllButtonCount);
                }
                else
                {
                    // Each missing piece is built separately, so pieces that survived an earlier
                    // call are reused. The area is a child of the outer linear layout, so it sits
                    // after contentLayout, with a height of 16 units.
                    if (viewAllAreaLayout == null)
                    {
                        NotiLogger.Info("new viewAllAreaLayout");
                        viewAllAreaLayout = new Layout(LayoutTypes.Linear)
                        {
                            Name = "ViewAllButtonArea",
                            UnitSizeHeight = 16,
                            LayoutParam =
                            {
                                WidthResizePolicy = ResizePolicyTypes.FitToParent,
                                HeightResizePolicy = ResizePolicyTypes.FillToParent,
                                ItemGap = 0,
                                Align = Aligns.CenterVertical,
                                Padding = { Top= 1, Bottom= 1 }
                            }
                        };
                        bannerViewLayout.Add(viewAllAreaLayout);
                    }

                    if (viewAllButtonLyt == null)
                    {
                        NotiLogger.Info("new viewAllButtonLyt");
                        viewAllButtonLyt = new Layout(LayoutTypes.Linear)
                        {
                            UnitSizeHeight = 9,
                            LayoutParam =
                            {
                                WidthResizePolicy = ResizePolicyTypes.FillToParent,
                                HeightResizePolicy = ResizePolicyTypes.FillToParent,
                                Align = Aligns.CenterVertical
                            }
                        };
                    }

                    if (viewAllButton == null)
                    {
                        NotiLogger.Info("new viewAllButton");
                        // A 44 by 6 unit button inside a 9 unit high layout, centred vertically in
                        // the 16 unit area.
                        viewAllButton = new ButtonBasicText(
                            templateStyle: "C_ButtonBasicText_01",
                            capsuleType: ButtonBase.CapsuleTypes.RoundedCapsule,
                            dataText: null)
                        {
                            UnitSize = new UnitSize(44, 6)
                        };

                        // The label size is changed only when the template exposes a TextBox
                        // element named "Label".
                        if (viewAllButton.GetElement("Label") is TextBox button_textbox)
                        {
                            button_textbox.PointSize = Constant.T20;
                        }

                        // Key presses and Execute both lead to ViewAllButtonClick, and focus gain
                        // drives the voice guide.
                        viewAllButton.KeyEvent += OnViewAllButtonClicked;
                        viewAllButton.Execute += OnViewAllButtonExecute;
                        viewAllButton.FocusGained += OnViewAllButtonFocusGained;
                        viewAllButton.Text = String.Format(Resources.TV_SID_NOTIFICATION_MIX_VIEW_ALL, viewAllButtonCount);
                        // Pins the focused-state scale at 1, so the button does not grow when it
                        // takes focus.
                        viewAllButton.UpdateStateProperty(StateUtility.Focused, "Scale", new Vector3(1.0f, 1.0f, 1.0f));
                        viewAllButtonLyt.Add(viewAllButton);
                    }

                    // The button layout is added to the area here so a layout kept after an
                    // interrupted appear is attached again.
                    viewAllAreaLayout.Add(viewAllButtonLyt);
                    // Relayout so that this component's UnitSize grows by the newly attached area.
                    UpdateLayout();
                }
            }
            else
            {
                if (viewAllButton != null)
                {
                    // Focus moves to the last banner button before the view-all button is
                    // disposed, so focus does not stay on a destroyed view.
                    if (viewAllButton.HasFocus() && notificationBannerGUI.btnContent != null && notificationBannerGUI.btnContent.Buttons != null && notificationBannerGUI.btnContent.Buttons.Length > 0)
                    {
                        FocusManager.Instance.SetCurrentFocusView(notificationBannerGUI.btnContent.Buttons[notificationBannerGUI.btnContent.Buttons.Length - 1]);
                    }
                    RemoveViewAll();
                }
            }
        }

        /// <summary>
        /// Lays out from the inside out: the GUI, then the frame layout, then the outer layout.
        /// Each level measures the sizes its children just computed, and the final size is copied
        /// onto this component. Changing the order would copy stale sizes.
        /// </summary>
        public override void UpdateLayout()
        {
            notificationBannerGUI.UpdateLayout();
            contentLayout.UpdateLayout();
            bannerViewLayout.UpdateLayout();
            NotiLogger.Info($"{contentLayout.UnitSizeWidth} , {contentLayout.UnitSizeHeight}");
            UnitSize = new UnitSize(bannerViewLayout.UnitSize.Width, bannerViewLayout.UnitSize.Height);
            contents?.UpdateLayout();
        }

        /// <summary>
        /// Unhooks every handler before disposing its source, so no callback reaches a
        /// half-disposed view. The base class is disposed last.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            if (viewAllButton != null)
            {
                viewAllButton.KeyEvent -= OnViewAllButtonClicked;
                viewAllButton.Execute -= OnViewAllButtonExecute;
                viewAllButton.FocusGained -= OnViewAllButtonFocusGained;
                viewAllButton.UnparentAndDispose();
                viewAllButton = null;
            }

            Notification = null;
            notificationBannerGUI.btnContent.ButtonClick -= OnBannerButtonClicked;
            notificationBannerGUI.btnContent.ComponentFocused -= OnBannerComponentFocused;
            // The GUI's button content, rich content and content are disposed and cleared one by
            // one before the GUI itself.
            notificationBannerGUI.btnContent.Dispose();
            notificationBannerGUI.btnContent = null;
            notificationBannerGUI.richContent?.Dispose();
            notificationBannerGUI.richContent = null;
            notificationBannerGUI.content?.Dispose();
            notificationBannerGUI.content = null;
            notificationBannerGUI.UnparentAndDispose();
            notificationBannerGUI = null;

            if (showTimer != null)
            {
                showTimer.Tick -= OnShowTimer;
                showTimer.Dispose();
                showTimer = null;
            }

            if (positionAdjAni != null)
            {
                positionAdjAni.Finished -= OnBannerAdjustFinished;
                positionAdjAni.Dispose();
                positionAdjAni = null;
            }

            if (positionUpAni != null)
            {
                positionUpAni.Finished -= OnBannerMoveUpFinished;
                positionUpAni.Dispose();
                positionUpAni = null;
            }

            if (positionDnAni != null)
            {
                positionDnAni.Finished -= OnBannerMoveDownFinished;
                positionDnAni.Dispose();
                positionDnAni = null;
            }

            if (appearAni != null)
            {
                appearAni.ProgressReached -= OnBannerViewAppeared;
                appearAni.Dispose();
                appearAni = null;
            }

            if (disappearAni != null)
            {
                disappearAni.Finished -= OnDisappearAniFinished;
                disappearAni.Dispose();
                disappearAni = null;
            }

            if (videoHideTimer != null)
            {
                videoHideTimer.Tick -= OnVideoHideTimerTick;
                // Stopped before disposal so that a pending tick cannot fire HideReady.
                videoHideTimer.Stop();
                videoHideTimer.Dispose();
                videoHideTimer = null;
            }
            RotateManager.Current.ScreenRotate -= OnWindowRotated;

            base.Dispose(type);
        }

        /// <summary>
        /// Without animation support, a timer raises PopupShow through OnShowTimer after 10 ms for
        /// a new notification, or 400 ms otherwise. With animation, the banner starts at half
        /// opacity and 90% scale and grows back with an elastic curve.
        /// </summary>
        public void Appear()
        {
            if (SystemConfig.IsAnimationSupported == false)
            {
                if (showTimer == null)
                {
                    showTimer = new Timer((uint)(AppStatus.IsNewNotification ? 10 : 400));
                    showTimer.Tick += OnShowTimer;
                }
                showTimer.Start();
                return;
            }

            Opacity = 0.5f;
            Scale = new Size(0.9f, 0.9f, 0.9f);

            // A disappear that is still playing is cleared and stopped so it does not fight the
            // appear animation.
            if (disappearAni != null && disappearAni.State == Animation.States.Playing)
            {
                disappearAni.Clear();
                disappearAni.Stop();
            }

            // Built only once. The progress notification point is fixed here from
            // IsNewNotification at that moment: 0.1 for a new notification, 0.4 otherwise.
            // Reaching it raises PopupShow through OnBannerViewAppeared.
            if (appearAni == null)
            {
                appearAni = new FluxAnimation()
                {
                    DefaultAlphaFunction = Style.GetAlphaFunction(AnimationStyle.Basic),
                };

                appearAni.AnimateTo(this, "Scale", new Size(1.0f, 1.0f, 1.0f), 0, 500, Style.GetAlphaFunction(AnimationStyle.Elastic));
                appearAni.AnimateTo(this, "Opacity", 1.0f, 0, 200, null);
                appearAni.ProgressNotification = AppStatus.IsNewNotification ? 0.1f : 0.4f;
                appearAni.ProgressReached += OnBannerViewAppeared;
            }
            NotiLogger.Info("appear ani play");
            appearAni.Play();
        }

        /// <summary>
        /// Replaces the GUI for a new notification, disposing the old one and wiring the new one
        /// the same way as the constructor.
        /// </summary>
        public void ReCreateGUI(NotificationInfo info)
        {
            notification = info;
            isImageOnly = (notification.BannerType == BannerViewType.ImageOnly);
            notificationBannerGUI?.UnparentAndDispose();
            notificationBannerGUI = new BannerGUI(info);
            notificationBannerGUI.btnContent.ButtonClick += OnBannerButtonClicked;
            notificationBannerGUI.btnContent.ComponentFocused += OnBannerComponentFocused;
            contentLayout.Add(notificationBannerGUI);
            // The frame layout is measured before the default button is created and before the
            // full UpdateLayout below.
            contentLayout.UpdateLayout();

            //Recover a Default button for rebounding at ImageOnly
            if (notification.IsButtonless == true)
            {
                notificationBannerGUI.btnContent.CreateDefaultButton();
            }

            // The view-all area is dropped, so the owner must call CreateOrUpdateViewAllButton
            // again if it is still wanted.
            RemoveViewAll();
            UpdateLayout();
            NotiLogger.Info($"DEBUG!! reCreate -> {contentLayout.UnitSizeHeight}");
        }
        /// <summary>
        /// Like ReCreateGUI this hooks the button and focus events on the new GUI.
        /// </summary>
        public void RecreatePair()
        {
            NotiLogger.Info("RecreatePair");
            // Rebuilds from the notification field. In the pair case, Disappear has already set
            // that field to the incoming notification.
            notificationBannerGUI?.UnparentAndDispose();
            notificationBannerGUI = null;
            notificationBannerGUI = new BannerGUI(notification);
            notificationBannerGUI.btnContent.ButtonClick += OnBannerButtonClicked;
            notificationBannerGUI.btnContent.ComponentFocused += OnBannerComponentFocused;
            NotiLogger.Info($"{notificationBannerGUI.UnitSizeWidth} {notificationBannerGUI.UnitSizeHeight}");
            contentLayout.Add(notificationBannerGUI);
            UpdateLayout();
        }

        /// <summary>
        /// Unlike Appear, this leaves this component's own opacity and scale alone. It restores
        /// contentLayout and grows bgImage back from the size Disappear gave it.
        /// </summary>
        public void ReAppear()
        {
            NotiLogger.Info("ReAppear");

            // The timer fallback matches Appear exactly.
            if (SystemConfig.IsAnimationSupported == false)
            {
                if (showTimer == null)
                {
                    showTimer = new Timer((uint)(AppStatus.IsNewNotification ? 10 : 400));
                    showTimer.Tick += OnShowTimer;
                }
                showTimer.Start();
                return;
            }

            if (disappearAni != null && disappearAni.State == Animation.States.Playing)
            {
                NotiLogger.Info("stop disappear anim!");
                disappearAni.Clear();
                disappearAni.Stop();
            }

            // appearAni is reused when Appear has already built it, so the targets below are added
            // to the ones it already holds.
            if (appearAni == null)
            {
                appearAni = new FluxAnimation()
                {
                    DefaultAlphaFunction = Style.GetAlphaFunction(AnimationStyle.Basic),
                };
                appearAni.ProgressNotification = AppStatus.IsNewNotification ? 0.1f : 0.4f;
                appearAni.ProgressReached += OnBannerViewAppeared;
            }

            appearAni.AnimateTo(contentLayout, "Scale", new Size(1.0f, 1.0f, 1.0f), 0, 300, Style.GetAlphaFunction(AnimationStyle.Elastic));
            appearAni.AnimateTo(contentLayout, "Opacity", 1.0f, 0, 300, null);
            // The background grows to the size of the current GUI, which should be laid out before
            // this call (for example by RecreatePair).
            appearAni.AnimateTo(bgImage, "UnitSize", new UnitSize(notificationBannerGUI.UnitSizeWidth, notificationBannerGUI.UnitSizeHeight), 0, 300, Style.GetAlphaFunction(AnimationStyle.Elastic));

            NotiLogger.Info($"DEBUG!! contentLayout anim -> {contentLayout.UnitSizeHeight} , bg -> {notificationBannerGUI.UnitSizeHeight}");
            appearAni.Play();
        }

        /// <summary>
        /// Raised by appear progress, by OnShowTimer, and by Disappear when it cuts an appear
        /// short.
        /// </summary>
        private void OnBannerViewAppeared(object sender, EventArgs e)
        {
            PopupEvent?.Invoke(this, new PopupEventArgs(PopupEventArgs.EventType.PopupShow));
        }

        private void OnBannerMoveUpFinished(object sender, EventArgs e)
        {
            PopupEvent?.Invoke(this, new PopupEventArgs(PopupEventArgs.EventType.BannerMoveUpFinished));
        }

        private void OnBannerMoveDownFinished(object sender, EventArgs e)
        {
            PopupEvent?.Invoke(this, new PopupEventArgs(PopupEventArgs.EventType.BannerMoveDownFinished));
        }

        private void OnBannerAdjustFinished(object sender, EventArgs e)
        {
            PopupEvent?.Invoke(this, new PopupEventArgs(PopupEventArgs.EventType.BannerAdjustFinished));
        }

        /// <summary>
        /// Hide Video if the banner is a video-notification.
        /// Post a HideReady event after hiding the video.
        /// And then, notificationView can call its own hide()function after receiving a HideReady event.
        /// </summary>
        public void RequestHide()
        {
            if (Notification?.IsVideoNotification == true)
            {
                notificationBannerGUI.RequestHideVideoView();
            }

            // The timer runs whether or not a video was hidden, so HideReady follows every
            // RequestHide after about 100 ms. A repeated call restarts the same timer.
            if (videoHideTimer == null)
            {
                videoHideTimer = new Timer(waitTimeforVideoSync);
                videoHideTimer.Tick += OnVideoHideTimerTick;
            }

            NotiLogger.Info("Hide timer start!");
            videoHideTimer.Start();
        }

        /// <summary>
        /// Returning false stops the timer after this single tick.
        /// </summary>
        private bool OnVideoHideTimerTick(object source, Timer.TickEventArgs e)
        {
            NotiLogger.Info("Hide timer Invoke!");
            if (this != null)
                HideReady?.Invoke();
            return false;
        }

        /// <summary>
        /// Return dest UnitPosition
        /// </summary>
        public int Disappear(bool IsNewBannerRequestedAfterHidden = false, NotificationInfo newInfo = null)
        {
            // Stays 0 unless a replacement notification is given; only that branch computes a
            // destination position.
            int retValue = 0;
            bool InstantRemoveBanner = false;

            if (appearAni != null)
            {
                if (appearAni.State == Animation.States.Playing)
                {
                    // If the appear animation is stopped before its notification point, PopupShow
                    // is raised here, so listeners still get a show before the hide events.
                    if (appearAni.CurrentProgress < appearAni.ProgressNotification)
                    {
                        NotiLogger.Info("animation is still playing. invoke FinishedCallback");
                        PopupEvent?.Invoke(this, new PopupEventArgs(PopupEventArgs.EventType.PopupShow));
                    }
                    NotiLogger.Info("stop appear anim!");
                    appearAni.Clear();
                    appearAni.Stop();

                    // Only the button is dropped. Its layouts stay, and
                    // CreateOrUpdateViewAllButton re-attaches them to the area when it is called
                    // again.
                    viewAllButton?.UnparentAndDispose();
                    viewAllButton = null;
                }
            }

            if (disappearAni == null)
            {
                disappearAni = new FluxAnimation();
                disappearAni.Finished += OnDisappearAniFinished;
            }
            else
            {
                // When a disappear is already playing, it is neither cleared nor replayed. No
                // second PopupHiddenStarted is raised, and the replacement branch only swaps the
                // notification.
                if (disappearAni.State == Animation.States.Playing)
                {
                    NotiLogger.Info("disappear ani playing!");
                    InstantRemoveBanner = true;
                }
                else
                {
                    disappearAni.Clear();
                }
            }

            // A plain hide removes the icon and fades and shrinks the whole banner; these targets
            // add to any already on a disappear animation that is still playing.
            if (IsNewBannerRequestedAfterHidden == false)
            {
                NotiLogger.Info("hide disappear anim!");
                // The icon is removed at once instead of being faded with the rest.
                notificationBannerGUI.icon?.UnparentAndDispose();
                notificationBannerGUI.icon = null;

                // variable name for user/tester, animation to opacity of bannerview
                int ani_time_widget_opacity = 300;

                // Over 300 ms the whole banner fades to 0 and shrinks to 95%.
                disappearAni.AnimateTo(this, "Opacity", 0.0f, 0, ani_time_widget_opacity, Style.GetAlphaFunction(AnimationStyle.Basic));
                disappearAni.AnimateTo(this, "Scale", new Size(0.95f, 0.95f, 0.95f), 0, ani_time_widget_opacity, Style.GetAlphaFunction(AnimationStyle.Out));

            }
            else if (newInfo != null)
            {
                // A temporary GUI is built only to measure the size the new notification needs; it
                // is disposed at the end of this branch.
                var newNotiGUI = new BannerGUI(newInfo);
                var newContentLayout = new Layout(LayoutTypes.Linear)
                {
                    LayoutParam = { WidthResizePolicy = ResizePolicyTypes.FillToParent, HeightResizePolicy = ResizePolicyTypes.FillToParent, Padding = { Bottom =  0 }, ItemGap = 0 },
                };
                newContentLayout.Add(newNotiGUI);
                newContentLayout.UpdateLayout();

                int destWidth = newContentLayout.UnitSizeWidth;
                int destHeight = newContentLayout.UnitSizeHeight;
                int currPosY = bgImage.UnitPositionY;

                if (InstantRemoveBanner == false)
                {
                    // When both the old and new notifications are pairs, the GUI is kept: the icon
                    // and description fade, the extra views are hidden, and the notification is
                    // swapped so that RecreatePair rebuilds from the new one.
                    if ((this.notification != null) && (this.notification.IsPair == true) && (newInfo.IsPair == true))
                    {
                        NotiLogger.Info("pair motion out!");
                        disappearAni.AnimateTo(notificationBannerGUI.icon, "Opacity", 0.0f, 0, 300, Style.GetAlphaFunction(AnimationStyle.Basic));
                        disappearAni.AnimateTo(notificationBannerGUI.content.DescriptionText, "Opacity", 0.0f, 0, 300, Style.GetAlphaFunction(AnimationStyle.Basic));
                        notificationBannerGUI.richContent?.RootLayout?.Hide();
                        notificationBannerGUI.additionView?.rootLayout?.Hide();

                        this.notification = newInfo;
                    }
                    else
                    {
                        // Otherwise the whole current GUI fades and shrinks, while the background
                        // resizes to the new size below.
                        NotiLogger.Info("none-pair motion out!");
                        disappearAni.AnimateTo(notificationBannerGUI, "Opacity", 0.0f, 0, 300, Style.GetAlphaFunction(AnimationStyle.Basic));
                        disappearAni.AnimateTo(notificationBannerGUI, "Scale", new Size(0.95f, 0.95f, 0.95f), 0, 300, Style.GetAlphaFunction(AnimationStyle.Out));
                    }
                    // The background morphs to the measured size, and the view-all area slides so
                    // it starts right under the new height.
                    disappearAni.AnimateTo(bgImage, "UnitSize", new UnitSize(destWidth, destHeight), 0, 300, Style.GetAlphaFunction(AnimationStyle.Out));
                    if (viewAllAreaLayout != null)
                    {
                        disappearAni.AnimateTo(viewAllAreaLayout, "UnitPositionY", currPosY + destHeight, 0, 300, Style.GetAlphaFunction(AnimationStyle.Out));
                    }
                }
                else
                {
                    this.notification = newInfo;
                    NotiLogger.Info("update, new notification.IconPath : " + notification.IconPath);
                }

                NotiLogger.Info($"DEBUG!! anim to:{destWidth},{destHeight}");
                // Destination position for the next element: the background's Y plus the new
                // height plus a 6 unit gap. For example, Y 10 and height 30 give 46.
                retValue = currPosY + destHeight + 6;

                newNotiGUI.Dispose();
                newContentLayout.Dispose();
            }

            // Without animations, a pending show timer is fired now, so PopupShow is raised
            // (unless the app is hidden) before the hide events.
            if (SystemConfig.IsAnimationSupported == false)
            {
                if (showTimer != null)
                {
                    OnShowTimer(this, null);
                }
            }

            // PopupHiddenStarted comes before playing; OnDisappearAniFinished later raises
            // PopupHiddenFinished.
            if (InstantRemoveBanner == false)
            {
                PopupEvent?.Invoke(this, new PopupEventArgs(PopupEventArgs.EventType.PopupHiddenStarted));
                disappearAni.Play();
            }

            return retValue;
        }

        /// <summary>
        /// The target is set once when the animation is created, so every call replays the same
        /// move to PositionY 40 and raises BannerMoveUpFinished when done.
        /// </summary>
        public void BannerMoveUp()
        {
            if (positionUpAni == null)
            {
                NotiLogger.Info("new posiUpAni");
                positionUpAni = new FluxAnimation();

                // variable name for user/tester, animation to Position of bannerview
                int ani_time_widget_position = 200;

                positionUpAni.AnimateTo(this, "PositionY", 40.0f, 0, ani_time_widget_position);
                positionUpAni.Finished += OnBannerMoveUpFinished;
            }
            NotiLogger.Info("posiUpAni play");
            positionUpAni.Play();
        }

        /// <summary>
        /// The unit offset is converted to pixels on each call, and that target is added to the
        /// reused animation before it plays. Completion raises BannerMoveDownFinished.
        /// </summary>
        public void BannerMoveDown(int UnitDownOffSet)
        {
            if (positionDnAni == null)
            {
                NotiLogger.Info("new posiDnAni");
                positionDnAni = new FluxAnimation();
                positionDnAni.Finished += OnBannerMoveDownFinished;
            }

            // variable name for user/tester, animation to Position of bannerview
            int ani_time_widget_position = 200;

            positionDnAni.AnimateTo(this, "PositionY", DisplayMetrics.Instance.UnitToPixel(UnitDownOffSet), 0, ani_time_widget_position);
            NotiLogger.Info($"posiDnAni play offset -> {DisplayMetrics.Instance.UnitToPixel(UnitDownOffSet)}");
            positionDnAni.Play();
        }

        /// <summary>
        /// Same motion as BannerMoveDown, but with its own animation, so completion raises
        /// BannerAdjustFinished.
        /// </summary>
        public void BannerAdjustPosition(int UnitDownOffSet)
        {
            if (positionAdjAni == null)
            {
                NotiLogger.Info("new posiAdjAni");
                positionAdjAni = new FluxAnimation();
                positionAdjAni.Finished += OnBannerAdjustFinished;
            }

            // variable name for user/tester, animation to Position of bannerview
            int ani_time_widget_position = 200;

            positionAdjAni.AnimateTo(this, "PositionY", DisplayMetrics.Instance.UnitToPixel(UnitDownOffSet), 0, ani_time_widget_position);
            NotiLogger.Info($"posiAdjAni play to dest {DisplayMetrics.Instance.UnitToPixel(UnitDownOffSet)}");
            positionAdjAni.Play();
        }

        // post-processed events
        private bool OnShowTimer(object source, Timer.TickEventArgs e)
        {
            if(AppStatus.IsAppHidden)
            {
                NotiLogger.Info("ReStart");
                showTimer?.Start();
                return true;
            }

            OnBannerViewAppeared(this, e);

            if (showTimer != null)
            {
                showTimer.Tick -= OnShowTimer;
                showTimer.Dispose();
                showTimer = null;
            }
            return false;
        }
        /// <summary>
        /// The first focus while a notification center exists is skipped. Later focuses speak the
        /// component text followed by the word for button or checkbox.
        /// </summary>
        private void OnBannerComponentFocused(string compText, ButtonContent.BannerComponentType compType)
        {
            if (isFirstEntered && ViewManager.Instance.NotiCenter != null)
            {
                isFirstEntered = false;
                return;
            }

            if (isFirstEntered == false)
            {
                string type = compType == ButtonContent.BannerComponentType.Button ? Resources.TV_SID_BUTTON : Resources.COM_TV_SID_CHECKBOX;
                TtsHelper.Instance.PlayVoiceGuide($"{compText} {type}");
            }
        }

        /// <summary>
        /// The button index from the content is passed on with ButtonPressed.
        /// </summary>
        private void OnBannerButtonClicked(int index)
        {
            PopupEvent?.Invoke(this, new PopupEventArgs(PopupEventArgs.EventType.ButtonPressed, index));
        }

        /// <summary>
        /// The key name is mapped to its vertical direction before the check. Only a press raises
        /// ViewAllButtonClick and consumes the key; other states return false.
        /// </summary>
        private bool OnViewAllButtonClicked(object source, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            NotiLogger.Info($"{e.Key.KeyPressedName} {e.Key.State}");
            e.Key.KeyPressedName = TVKeyExtension.KeyPressedNameInVerticalDirection(e.Key);
            if (e.IsPressed())
            {
                ViewAllButtonClick?.Invoke();
                return true;
            }

            return false;
        }

        private void OnViewAllButtonExecute(object source, Component.ExecuteEventArgs e)
        {
            NotiLogger.Error("OnViewAllButtonExecute!");
            // Runs only when there is a subscriber and the source is the text button.
            if (ViewAllButtonClick != null && source is ButtonBasicText button)
            {
                ViewAllButtonClick?.Invoke();
            }
        }

        private void OnViewAllButtonFocusGained(object sender, EventArgs e)
        {
            // Speaks the same formatted count as the label, followed by the button word, and only
            // when text-to-speech is on.
            if (SystemConfig.IsTTSON)
            {
                TtsHelper.Instance.PlayVoiceGuide(String.Format(Resources.TV_SID_NOTIFICATION_MIX_VIEW_ALL, viewAllButtonCount) + "," + Resources.TV_SID_BUTTON);
            }
        }

        /// <summary>
        /// Completes the PopupHiddenStarted and PopupHiddenFinished pair begun in Disappear.
        /// </summary>
        private void OnDisappearAniFinished(object sender, EventArgs e)
        {
            PopupEvent?.Invoke(this, new PopupEventArgs(PopupEventArgs.EventType.PopupHiddenFinished));
        }

        private void OnWindowRotated(object sender, RotateManager.RotationChangedEventArgs e)
        {
            // Rotation is forwarded to the current GUI; nothing happens once the GUI has been
            // cleared.
            notificationBannerGUI?.OnWindowRotated();
        }

        public void ProcessContentPostShow()
        {
            // Hands the current notification to the GUI's post-show processing, and does nothing
            // when there is no GUI.
            notificationBannerGUI?.ProcessContentPostShow(notification);
        }
    }
}
