/*
 * Tracks which view state the overlay is in and controls the app's exit. Setting CurrentStatus
 * switches the window type, its notification level, the UI type and a vconf state key for banner,
 * center and settings views, and hides the window for the background state. Leaving background or
 * exit for a view shows the window again and stops the exit timer. TryExitAfter moves the app to
 * background and starts that timer. When the timer fires with no views left, the status becomes
 * Exit and TryExit lets PreExit subscribers cancel before the application exits. Finish disposes
 * the timer.
 */
using Tizen.Applications;
using Tizen.NUI;
using Tizen.TV.System;
using Tizen.TV.Application;
using Tizen.TV.Application.Window;
using Window = Tizen.NUI.Window;
using Com.Quavilor.TV.NotificationApp;

namespace Com.Quavilor.TV.NotificationApp
{
    /// <summary>
    /// a static frame about exiting application
    /// </summary>
    public static partial class AppStatus
    {
        /// <summary>
        /// Values from 1 to 99 are visible views, 100 is background, and 0 or less means no view or
        /// exit; the properties below test these ranges.
        /// </summary>
        public static class StatusValue
        {
            public const int Exit = -1;
            public const int None = 0;
            public const int Banner = 1;
            public const int Center = 2;
            public const int Setting = 3;
            public const int Background = 100;
        }

        private static int status = 0;
        public static int PrevStatus { get; private set; } = 0;
        public static bool IsAppHidden { get; set; } = true;
        public static bool IsAppTerminating { get; set; } = false;
        public static bool FlagKeyGrab { get; set; } = false;        //for setting Back Key custom handling
        public static bool IsNewNotification { get; set; } = false;
        public static bool WantToPreventAppTerminatingOnPauseOnce { get; set; } = false;
        public static bool IsFirstEnterIntoNotificationCenter { get; internal set; } = true;       //for Data log on entering into center
        public static long firstShownNotificationTime = -1;

        private static Timer exitTimer = null;
        /// <summary>
        /// This holds the id of the virtual-screen auxiliary hint. It is replaced when setting the
        /// hint by the stored id fails and a new hint has to be added.
        /// </summary>
        public static uint virtualWindowId = ~0u;

        public static int CurrentStatus
        {
            get
            {
                return status;
            }
            set
            {
                // Assigning the current value again has no effect, so PrevStatus always holds a
                // different, earlier state.
                if (status != value)
                {
                    NotiLogger.Info("status : " + value);
                    PrevStatus = status;
                    if (PrevStatus == StatusValue.Background || PrevStatus == StatusValue.Exit)
                    {
                        // Only a move from background or exit into a view state (1..99) shows and
                        // activates the window and cancels a pending exit.
                        if (value > 0 && value < StatusValue.Background)
                        {
                            NotiLogger.Error("Show Window");
                            Window.Instance.Show();
                            Window.Instance.Activate();
                            StopWaitingTimer();
                        }
                    }
                    status = value;
                    switch (value)
                    {
                        case StatusValue.Banner:
                            Window.Instance.Type = WindowType.Notification; // need not show in a soft input state.
                            Window.Instance.SetNotificationLevel(NotificationLevel.High);
                            AppContextExtension.SetUIType(UIType.BANNER);
                            Vconf.SetInt("memory/notification/current_state", value);
                            SetOrChangeVirtualScreenId(value);
                            break;

                        case StatusValue.Center:
                        case StatusValue.Setting:
                            Window.Instance.Type = WindowType.Normal;
                            Window.Instance.SetNotificationLevel(NotificationLevel.Base);
                            AppContextExtension.SetUIType(UIType.NOTIFICATION_CENTER);
                            Vconf.SetInt("memory/notification/current_state", value);
                            SetOrChangeVirtualScreenId(value);
                            break;

                        case StatusValue.Background:
                            Window.Instance.Hide();
                            break;

                        default:
                            // Positive values without a case of their own, such as 4..99, change
                            // only the stored status. Zero and negative values reset the vconf
                            // state to 0.
                            if (value <= 0)
                            {
                                Vconf.SetInt("memory/notification/current_state", 0);
                            }
                            break;
                    }
                }
            }
        }

        public static bool CanExit
        {
            get
            {
                if (CurrentStatus <= 0 || CurrentStatus == StatusValue.Background)
                {
                    return true;
                }
                return false;
            }
        }

        public static event System.Action PreExit;

        public static bool IsViewShowing
        {
            get => CurrentStatus > 0 && CurrentStatus < StatusValue.Background;
        }

        internal static void TryExitAfter(uint second)
        {
            if (IsViewShowing)
            {
                //Fail to Change
                NotiLogger.Error("Failed to change the state to Waiting.");
                return;
            }
            // The delay is clamped to the range 3..10 seconds: 0 becomes 3, 5 stays 5, and 30
            // becomes 10.
            if (second < 3)
            {
                second = 3;
            }
            else if (second > 10)
            {
                second = 10;
            }

            NotiLogger.Info(second.ToString());
            if (exitTimer == null)
            {
                NotiLogger.Info(second + "s timer start");
                CreateExitTimer(second);
            }
            else if (exitTimer.Interval != second)
            {
                exitTimer.Stop();
                exitTimer.Interval = second * 1000;
            }
            exitTimer.Start();
            // The status becomes background after the timer has started, and the setter then hides
            // the window.
            CurrentStatus = StatusValue.Background;
        }

        private static async void TryExit()
        {
            if (CanExit == false)
            {
                NotiLogger.Error("Failed to exit : Current AppStatus is " + CurrentStatus);
                return;
            }

            //Can Exit
            if (CanExit == true)
            {
                NotiLogger.Info("Try Exit");
                IsAppTerminating = true;
                // Subscribers run after IsAppTerminating is set. One of them can cancel the exit
                // by moving the status to a view, which the check below detects.
                PreExit?.Invoke();

                //Exit Can be canceled
                if (CanExit == false)
                {
                    NotiLogger.Error("Termination Cancelled!!");
                    return;
                }

                //Exit
                NotiLogger.Error("Exit");
                Tizen.Applications.Application.Current.Exit();
            }
        }

        private static void CreateExitTimer(uint second)
        {
            // Only one timer exists at a time; a later call while it exists keeps the existing
            // timer and its interval.
            if (exitTimer != null)
            {
                return;
            }

            exitTimer = new Timer(second * 1000);
            exitTimer.Tick += OnTimedEvent;
        }

        internal static void StopWaitingTimer()
        {
            exitTimer?.Stop();
        }

        internal static void Finish()
        {
            if (exitTimer != null)
            {
                exitTimer.Stop();
                exitTimer.Dispose();
                exitTimer = null;
            }
        }

        internal static void SetOrChangeVirtualScreenId(int value)
        {
            if (SystemConfig.TheWallSupport == false)
            {
                return;
            }
            string virtualScreenType;
            switch (value)
            {
                case StatusValue.Banner:
                    virtualScreenType = "Top_RightEdge_80";
                    break;
                case StatusValue.Center:
                case StatusValue.Setting:
                    virtualScreenType = "Center_RightEdge_80";
                    break;
                default:
                    return;
            }

            // If the hint already has the required layout nothing is changed, which avoids a
            // needless hide and pause cycle.
            if (Window.Instance.GetAuxiliaryHintValue(virtualWindowId) == virtualScreenType)
            {
                NotiLogger.Info("no need to change");
            }
            else
            {
                // A visible window is hidden while the hint changes. The flag set here tells
                // OnPause to show the window again instead of sending the app to the background.
                if (IsAppHidden == false)
                {
                    NotiLogger.Info("Need to Hide window!");
                    WantToPreventAppTerminatingOnPauseOnce = true;
                }
                NotiLogger.Info("virtualScreenType is (" + virtualScreenType + ")");
                if(Window.Instance.SetAuxiliaryHintValue(virtualWindowId, virtualScreenType) == false)
                {
                    virtualWindowId = Window.Instance.AddAuxiliaryHint("wm.virtualscreen.id", virtualScreenType);
                }
                if (WantToPreventAppTerminatingOnPauseOnce == true)
                {
                    NotiLogger.Error("Hide Window");
                    Window.Instance.Hide();
                }
            }
        }
        
        private static bool OnTimedEvent(object sender, Timer.TickEventArgs e)
        {
            // If a view has opened since the timer started, waiting stops; returning false also
            // ends this timer run.
            if (CurrentStatus != StatusValue.Background)
            {
                NotiLogger.Info("Stop waiting Status :" + CurrentStatus);
                StopWaitingTimer();
                return false;
            }

            NotiLogger.Info("time's up");
            // The app exits only when the view manager holds no views. Otherwise the timer ends
            // while the status stays background.
            if (ViewManager.Instance.ViewCount == 0)
            {
                CurrentStatus = StatusValue.Exit;
                TryExit();
            }
            return false;
        }
    }
}
