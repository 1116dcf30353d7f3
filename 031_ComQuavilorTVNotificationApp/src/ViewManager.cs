using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.NUI;
using Tizen.TV.Application.Window;
using Com.Quavilor.TV.NotificationApp.Models;
using Com.Quavilor.TV.NotificationApp.Views;
using Window = Tizen.NUI.Window;

namespace Com.Quavilor.TV.NotificationApp
{
    /// <summary>
    /// Keeps the views on screen as a stack (the last added is the current one), hands notification
    /// events to the views that subscribe to them, creates a banner for a notification when no view
    /// takes it, runs the one hide timer of the current view and routes the exit keys to it.
    /// </summary>
    public class ViewManager
    {
        /// <summary>The hide timer of the current view: a timeout calls the view's OnTimeOut.</summary>
        public class ViewHideTimer
        {
            public enum TimerState
            {
                Stop,
                Running,
            }

            private Timer timer;
            private uint interval;

            public TimerState State { get; private set; } = TimerState.Stop;

            internal event Action TimeOut;

            /// <summary>Starts (or restarts) the timer with a new time; 0 or less stops it.</summary>
            internal void Start(int ms)
            {
                Stop();
                if (ms <= 0)
                {
                    return;
                }
                interval = (uint)ms;
                Reset();
            }

            /// <summary>Starts the timer again from its full time.</summary>
            public void Reset()
            {
                if (interval == 0)
                {
                    return;
                }
                if (timer == null)
                {
                    timer = new Timer(interval);
                    timer.Tick += OnTick;
                }
                timer.Stop();
                timer.Interval = interval;
                timer.Start();
                State = TimerState.Running;
            }

            public void Stop()
            {
                timer?.Stop();
                State = TimerState.Stop;
            }

            private bool OnTick(object source, Timer.TickEventArgs e)
            {
                State = TimerState.Stop;
                TimeOut?.Invoke();
                return false;
            }
        }

        private static readonly string[] UsedKeys = { Resource.ExitKey, Resource.BackKey };

        private static ViewManager instance;
        private readonly List<NotificationView> views = new List<NotificationView>();
        private bool keysRegistered;

        private ViewManager()
        {
            HideTimer.TimeOut += OnHideTimeOut;
            Window.Instance.KeyEvent += OnWindowKeyEvent;
        }

        public static ViewManager Instance => instance ??= new ViewManager();

        public event Action<NotificationInfo> NotificationAdded;
        public event Action<NotificationInfo> NotificationUpdated;
        public event Action<int> NotificationDeleted;

        public ViewHideTimer HideTimer { get; } = new ViewHideTimer();

        public NotificationView Current => views.Count == 0 ? null : views[views.Count - 1];
        internal NotificationCenter NotiCenter => views.OfType<NotificationCenter>().FirstOrDefault();
        internal NotificationBanner Banner => views.OfType<NotificationBanner>().FirstOrDefault();
        internal NotificationSettingPopup SettingPopup => views.OfType<NotificationSettingPopup>().FirstOrDefault();
        internal InfomationPopup DialogPopup => views.OfType<InfomationPopup>().FirstOrDefault();
        public int ViewCount => views.Count;

        public IEnumerable<NotificationView> GetViews() => views.ToArray();

        public NotificationView GetView(string name) => views.FirstOrDefault(v => v.Name == name);

        /// <summary>Puts the view on top: it is created, takes the focus and its hide time runs.</summary>
        public void Add(NotificationView view)
        {
            if (view == null)
            {
                return;
            }
            NotiLogger.Info("Add " + view.Name);
            views.Remove(view);
            views.Add(view);
            view.Create();
            // Creating may already have closed the view again. A banner that starts as a pair has no main
            // banner (info) to focus: its pair banner takes no keys.
            if (Current == view)
            {
                if (!(view is NotificationBanner banner && banner.info == null))
                {
                    view.SetFocus();
                }
                HideTimer.Start(view.HideTime);
            }
        }

        /// <summary>Takes the view off the stack; the view below becomes current again.</summary>
        public void Remove(NotificationView view)
        {
            if (!views.Remove(view))
            {
                return;
            }
            NotiLogger.Info("Remove " + view.Name + ", left " + views.Count);
            NotificationView current = Current;
            if (current == null)
            {
                HideTimer.Stop();
                UnregisterUsedKeys();
                return;
            }
            current.RemoveDim();
            current.GetUIView()?.Show();
            current.SetFocus();
            HideTimer.Start(current.HideTime);
        }

        /// <summary>Destroys every view, the top one first.</summary>
        public void RemoveAll()
        {
            foreach (NotificationView view in views.ToArray().Reverse())
            {
                view.Destroy();
            }
            views.Clear();
            HideTimer.Stop();
            UnregisterUsedKeys();
        }

        /// <summary>Destroys the popups (views that take no notification events).</summary>
        public void CloseAllPopup()
        {
            foreach (NotificationView view in views.Where(v => v.isPopup).ToArray())
            {
                view.Destroy();
            }
        }

        /// <summary>Restarts the current view's hide time (after input or a change in the view).</summary>
        public void ResetHideTimer() => HideTimer.Reset();

        internal void ChangeHideTime(int ms) => HideTimer.Start(ms);

        /// <summary>On resume: the current view's hide time starts again.</summary>
        public void CheckViewToStartTimer()
        {
            if (Current != null)
            {
                HideTimer.Start(Current.HideTime);
            }
        }

        /// <summary>The exit keys come to this window while a view with focus is shown.</summary>
        public void RegisterUsedKeys()
        {
            if (keysRegistered)
            {
                return;
            }
            keysRegistered = true;
            _ = KeyGrabUtilVd.Instance.SetGrabKeyListAsync(Window.Instance.GetNativeWindowHandler(), UsedKeys.Select(k => new KeyValuePair<string, GrabModes>(k, GrabModes.exclusive)).ToList());
        }

        public void UnregisterUsedKeys()
        {
            if (!keysRegistered)
            {
                return;
            }
            keysRegistered = false;
            _ = KeyGrabUtilVd.Instance.UnSetGrabKeyListAsync(Window.Instance.GetNativeWindowHandler(), UsedKeys.Select(k => new KeyValuePair<string, GrabModes>(k, GrabModes.exclusive)).ToList());
        }

        /// <summary>
        /// A new notification goes to the views that show notifications (banner, centre); with none of
        /// them and no popup, a banner is created for it when it may be shown.
        /// </summary>
        public void OnNotificationAdded(NotificationInfo info)
        {
            if (NotificationAdded != null)
            {
                NotificationAdded.Invoke(info);
                return;
            }
            if (SettingPopup != null || DialogPopup != null)
            {
                NotiLogger.Info("popup showing, banner skipped");
                return;
            }
            var banner = new NotificationBanner(info);
            if (banner.CanShow())
            {
                Add(banner);
            }
        }

        public void OnNotificationUpdate(NotificationInfo info) => NotificationUpdated?.Invoke(info);

        public void OnNotificationDeleted(int uniqueID) => NotificationDeleted?.Invoke(uniqueID);

        private void OnHideTimeOut()
        {
            NotiLogger.Info("hide timeout " + Current?.Name);
            Current?.OnTimeOut();
        }

        /// <summary>Exit and Back go to the current view; any other key restarts its hide time and goes to its hidden-key check.</summary>
        private void OnWindowKeyEvent(object sender, Window.KeyEventArgs e)
        {
            NotificationView current = Current;
            if (current == null || e.Key.State != Key.StateType.Down)
            {
                return;
            }
            string name = e.Key.KeyPressedName;
            if (name == Resource.ExitKey || name == Resource.BackKey)
            {
                current.OnExitKeyReceived(name);
                return;
            }
            ResetHideTimer();
            current.OnHiddenKeyReceived(e);
        }
    }
}
