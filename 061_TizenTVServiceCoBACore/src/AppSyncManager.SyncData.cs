/*
 * Holds one app's sync progress state and notifies its registered listeners of progress changes
 * and install completion. It also defines a menu item base class that reports selection to a
 * shared observer. Listeners are held weakly, and each notify method copies the live ones under
 * the lock object before calling them outside it.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    sealed class AppSyncData
    {
        internal AppSyncData(bool dim, int progress, string progress_img, object _sync)
        {
            this.dim = dim;
            this.progress = progress;
            this.progress_img = progress_img;
            this.sync = _sync;
        }

        /// <summary>
        /// Set from the constructor; it must not be null, because locking a null object throws.
        /// </summary>
        object sync = null;
        internal bool dim = false;
        internal int progress = 0;
        internal string progress_img = "";
        /// <summary>
        /// Weak references keep this list from holding listeners alive; collected entries stay in
        /// the list and are only skipped when notifying.
        /// </summary>
        internal List<WeakReference<IAppSync>> listListener = new List<WeakReference<IAppSync>>();

        internal void InvokeListener()
        {
            FSLogger.DebugC("");

            List<IAppSync> listAppSync = new List<IAppSync>();

            // Takes a snapshot under the lock so that callbacks run without holding it, which lets
            // a listener call back into this object without blocking.
            lock (sync)
            {
                foreach (WeakReference<IAppSync> r in listListener)
                {
                    IAppSync l = null;
                    r.TryGetTarget(out l);
                    FSLogger.DebugC("listener:%s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, l?.ToString());

                    if (l != null)
                    {
                        listAppSync.Add(l);
                    }
                }
            }

            // The dim, progress and image fields are read outside the lock, so each listener gets
            // whatever values are current at its call.
            foreach (IAppSync a in listAppSync)
            {
                FSLogger.DebugC("dim:%s1 progress:%d1", progress, 9999999L, 9999999L, 9999999L, 9999999L, dim?"T":"F");
                a.OnProgress(dim, progress, progress_img); // OnProgress 가 호출되는 부분
            }
        }

        internal void InvokeInstallcomplete()
        {
            FSLogger.ErrorC("");

            List<IAppSync> listAppSync = new List<IAppSync>();

            lock (sync)
            {
                foreach (WeakReference<IAppSync> r in listListener)
                {
                    IAppSync l = null;
                    r.TryGetTarget(out l);
                    FSLogger.DebugC("listener:%s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, l?.ToString());

                    if (l != null)
                    {
                        listAppSync.Add(l);
                    }
                }
            }

            // Uses the same snapshot-then-call pattern but passes no progress state.
            foreach (IAppSync a in listAppSync)
            {
                a.OnInstallcomplete(); // 설치완료됨을 통지
            }
        }
    }

    public abstract class CommonMenuItem : Tizen.TV.Service.CoBA.BPI.MenuItem
    {
        public override void OnSelected()
        {
            base.OnSelected();
            // The base handling runs first, then this item is posted to the shared observer as a
            // MenuSelected notification.
            Singleton<ComponentObserver>.GetInstance().SetNotify(CompNotifyType.MenuSelected, this);
        }

        public override void OnFocused()
        {
            base.OnFocused();
        }

        public override void OnUnfocused()
        {
            base.OnUnfocused();
        }
    }
}
