/*
 * Gives every notification screen managed by ViewManager the same lifecycle. Create and Destroy
 * switch State and attach or detach the view from ViewManager's notification events. Pause,
 * Update, SetFocus and the dim methods act only on a created view, each calling the matching hook.
 * Subclasses supply the UI and the event handling through the abstract members. A view built
 * without event subscription is treated as a popup. An optional pair timer lets a subclass react
 * after the view has been open for a given time.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using static Tizen.NUI.Window;

using Com.Quavilor.TV.NotificationApp.Common;
using Com.Quavilor.TV.NotificationApp.Models;

namespace Com.Quavilor.TV.NotificationApp
{
    /**
     * @brief Notification상태는 리스트, 배너, 토스트, 다이얼로그로 4가지이며 해당 기초클래스이자 상태클래스이다.
     *
     **/
    public abstract class NotificationView
    {
        public string Name { get; }
        /// <summary>
        /// The new value is forwarded to ViewManager only when this view is created and current;
        /// otherwise it is just stored. In the constructor State is still Destroyed, so the check
        /// stops before the not-yet-assigned viewMgr is read.
        /// </summary>
        public int HideTime
        {
            get => hideTime;
            set
            {
                hideTime = value;
                if (State == InstanceState.Created && viewMgr.Current == this)
                {
                    viewMgr.ChangeHideTime(value);
                }
            }
        }
        private int hideTime = 0;

        protected bool isDimmed = false;
        private readonly bool subscribeNotiEvent;
        public View LastFocused;

        public InstanceState State { get; private set; } = InstanceState.Destroyed;
        internal readonly bool isPopup = false;

        /// <summary>
        /// Static and shared by all views; every constructor assigns the same ViewManager instance.
        /// </summary>
        private static ViewManager viewMgr;
        private Timer pairTimer = null;
        /// <summary>
        /// Set in ticks on each Create, so a destroyed and recreated view gets a new time.
        /// </summary>
        public long creationTime;

        public NotificationView(string name, int hideTime, bool subscribeNotiEvent = true)
        {
            Name = name;
            HideTime = hideTime;

            this.subscribeNotiEvent = subscribeNotiEvent;
            isPopup = !subscribeNotiEvent;

            viewMgr = ViewManager.Instance;
        }

        public void Create()
        {
            // Calls on an already created view do nothing. OnCreate runs before the handlers are
            // attached, so no notification events arrive while the subclass builds its UI.
            if (State == InstanceState.Created) return;

            creationTime = DateTime.Now.Ticks;

            State = InstanceState.Created;
            NotiLogger.Info("Create " + Name);
            OnCreate();

            if (subscribeNotiEvent)
            {
                viewMgr.NotificationAdded += OnNotificationAdded;
                viewMgr.NotificationUpdated += OnNotificationUpdated;
                viewMgr.NotificationDeleted += OnNotificationDeleted;
            }
        }

        public void Destroy(object hint = null)
        {
            // Destroy does nothing on an already destroyed view. Once it proceeds, State is set to
            // Destroyed before OnDestroy, so calls from OnDestroy back into Pause, Update,
            // SetFocus or Destroy return at once. The view is removed from ViewManager only while
            // a view with this Name is still registered there.
            if (State == InstanceState.Destroyed) return;

            NotiLogger.Info("Destroy " + Name);
            if (subscribeNotiEvent)
            {
                viewMgr.NotificationAdded -= OnNotificationAdded;
                viewMgr.NotificationUpdated -= OnNotificationUpdated;
                viewMgr.NotificationDeleted -= OnNotificationDeleted;
            }
            State = InstanceState.Destroyed;

            RemoveDim();
            OnDestroy(hint);

            if(viewMgr.GetView(Name) != null)
            {
                viewMgr.Remove(this);
            }
        }

        public void Pause()
        {
            if (State != InstanceState.Created) return;
            OnPause();
        }

        public void Update()
        {
            if (State != InstanceState.Created) return;

            NotiLogger.Info("Update " + Name);
            OnUpdate();
        }

        public void SetFocus()
        {
            if (State != InstanceState.Created) return;

            NotiLogger.Info("SetFocus to " + Name);
            OnFocusGained();

            // OnFocusGained always runs first; the last focused view is then restored only if it
            // is still visible and focusable.
            if (LastFocused != null && LastFocused.Visibility && LastFocused.Focusable)
            {
                NotiLogger.Info("Focus to Last Focused object " + LastFocused.Name);
                FocusManager.Instance.SetCurrentFocusView(LastFocused);
            }
        }

        public void ApplyDim()
        {
            if (State != InstanceState.Created) return;

            // isDimmed makes dimming idempotent, so OnDimmed and OnDimRemoved run once per actual
            // change.
            if (isDimmed) return;

            isDimmed = true;
            OnDimmed();
        }

        public void RemoveDim()
        {
            if (State != InstanceState.Created) return;

            if (!isDimmed) return;

            isDimmed = false;
            OnDimRemoved();
        }

        public virtual void OnExitKeyReceived(string key) { }
        public virtual void OnHiddenKeyReceived(KeyEventArgs keyEvent) { }

        protected virtual void OnPause() { }

        protected virtual void OnDimmed() { }

        protected virtual void OnDimRemoved() { }

        // 창이 열려있는 시간에 따른 동작이 필요해서 NotificationView에 추가
        // OnPairTimeOut 를 override 해서 시간제한 이벤트 처리
        protected void StartPairTimer(uint ms)
        {
            // The timer is created once. A later call stops it, applies the new interval and
            // restarts it, which replaces any pending timeout.
            if (pairTimer == null)
            {
                NotiLogger.Info($"create pair timer {ms}");
                pairTimer = new Timer(ms);
                pairTimer.Tick += OnPairTimeOut;
                pairTimer.Start();
            }
            else
            {
                NotiLogger.Info($"re-start pair timer {ms}");
                pairTimer.Stop();
                pairTimer.Interval = ms;
                pairTimer.Start();
            }
        }

        protected void StopPairTimer()
        {
            NotiLogger.Info("stop pair timer");
            pairTimer?.Stop();
            pairTimer?.Dispose();
            pairTimer = null;
        }

        protected virtual bool OnPairTimeOut(object source, Timer.TickEventArgs e)
        {
            // The interval is read for logging before StopPairTimer clears the field. The timer is
            // then stopped, disposed and set to null, so the next StartPairTimer builds a new one.
            NotiLogger.Info($"pair timeout {pairTimer.Interval}ms");
            StopPairTimer();
            return true;    // true is repeat. false is stop
        }

        public abstract View GetUIView();
        protected abstract void OnCreate();
        protected abstract void OnDestroy(object hint = null);
        protected abstract void OnUpdate();
        public abstract void OnNotificationAdded(NotificationInfo info);
        public abstract void OnNotificationUpdated(NotificationInfo info);
        public abstract void OnNotificationDeleted(int uniqueID);
        public abstract void OnTimeOut();
        protected abstract void OnFocusGained();
    }
}
