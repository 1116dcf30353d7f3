/*
 * Watches one integer config key through FSConfigAdapter and, when it changes to 0 and channel
 * lock is supported, runs every registered lock-update callback on a background thread.
 * Registrations are held as weak references in manualLockUpdateCallbacks, while handlerOwners
 * (keyed by the delegate's target) or staticHandlers hold the strong references that keep each
 * delegate alive. Only one update thread exists at a time. A change that arrives while it runs
 * sets retryFlag, and one more pass follows the current one. listenerLock guards the callback
 * lists, and threadLock guards lockUpdateThread and retryFlag.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    /// <summary>
    /// Listen ["memory/org.tizen.channel-manager/channel_manager_on"] change.
    /// When listen 0 from ChannelManager, then start invoke callback.
    /// In UI( or Controller)
    /// if ([Lock Support]) {
    ///     LockUpdater.GetInstance().RegisterLockUpdateCallback(UpdateRatingLock);
    /// } else {
    ///     Request data to ChannelManager
    /// }
    /// </summary>
    internal class LockUpdater : Singleton<LockUpdater>, IAdditionalConfigIntListener
    {
        private const string VCONF_CHANNEL_MANAGER_STATE = "memory/org.tizen.channel-manager/channel_manager_on";
        /// <summary>
        /// The country code is fetched lazily and cached. Codes 0 and 87 report no support without
        /// asking the device config; any other code defers to the IsChannelLockSupported device
        /// flag.
        /// </summary>
        private bool isChannelLockSupported
        {
            get
            {
                // -1 means "not fetched yet", so a lookup that itself returns -1 is repeated on
                // the next read.
                if(digitalCountryCode == -1)
                {
                    digitalCountryCode = LiveTVUtil.GetDigitalCountryCode();
                }

                if(digitalCountryCode == 0 || digitalCountryCode == 87)
                {
                    return false;
                }

                FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.IsChannelLockSupported, out bool device_support);
                return device_support;
            }
        }

        private Thread lockUpdateThread = null;
        private object threadLock = new object();
        private bool retryFlag = false;
        /// <summary>
        /// Entries here only point at delegates. Whether a delegate survives depends on
        /// handlerOwners or staticHandlers.
        /// </summary>
        private List<WeakReference<ChannelLockUpdate>> manualLockUpdateCallbacks = new List<WeakReference<ChannelLockUpdate>>();
        private object listenerLock = new object();
        // Keeps each registered delegate alive for as long as its target object lives.
        private ConditionalWeakTable<object, List<ChannelLockUpdate>> handlerOwners = new ConditionalWeakTable<object, List<ChannelLockUpdate>>();
        /// <summary>
        /// Delegates with no Target (static methods) have no owner to key the weak table on, so
        /// they are held strongly here until unregistered.
        /// </summary>
        private List<ChannelLockUpdate> staticHandlers = new List<ChannelLockUpdate>();
        private int digitalCountryCode = -1;

        private LockUpdater()
        {
            // The singleton registers itself once, so OnChange is delivered to this single
            // instance.
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(VCONF_CHANNEL_MANAGER_STATE, this);
        }
        ~LockUpdater()
        {
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(VCONF_CHANNEL_MANAGER_STATE, this);
        }

        public void RegisterLockUpdateCallback(ChannelLockUpdate handler)
        {
            if (handler == null)
            {
                FSLogger.ErrorC("handler is null");
                return;
            }

            lock (listenerLock)
            {
                // Duplicates are not rejected. Registering the same delegate twice adds two
                // entries, and it then runs twice per pass.
                manualLockUpdateCallbacks.Add(new WeakReference<ChannelLockUpdate>(handler));
                if (handler.Target != null)
                {
                    // GetOrCreateValue creates the owner's list on its first registration. The
                    // list lives exactly as long as the target object.
                    handlerOwners.GetOrCreateValue(handler.Target).Add(handler);
                }
                else
                {
                    staticHandlers.Add(handler);
                }
            }
        }
        public void UnregisterLockUpdateCallback(ChannelLockUpdate handler)
        {
            lock (listenerLock)
            {
                // Delegate equality compares both method and target, so this removes every live
                // entry registered with an equal delegate.
                manualLockUpdateCallbacks.RemoveAll((item) =>
                {
                    ChannelLockUpdate cb;
                    return item.TryGetTarget(out cb) && cb == handler;
                });
                List<ChannelLockUpdate> owned;
                // A null handler falls to the else branch and matches nothing there, because
                // Register never stores null.
                if (handler != null && handler.Target != null)
                {
                    if (handlerOwners.TryGetValue(handler.Target, out owned))
                    {
                        owned.RemoveAll((d) => d == handler);
                    }
                }
                else
                {
                    staticHandlers.RemoveAll((d) => d == handler);
                }
            }
        }

        public void OnChange(string key, int changedValue)
        {
            // Other keys and nonzero values are ignored; only a transition report of 0 triggers a
            // pass.
            if (key == VCONF_CHANNEL_MANAGER_STATE && changedValue == 0)
            {
                StartUpdateThread();
            }
        }

        private void StartUpdateThread()
        {
            if (!isChannelLockSupported)
            {
                FSLogger.DebugC("Channel Lock Not Supported");
                return;
            }

            FSLogger.InfoC("Channel Lock Supported");

            lock (threadLock)
            {
                // Requests that arrive during a running pass collapse into a single retry, however
                // many there are.
                if (lockUpdateThread != null)
                {
                    FSLogger.DebugC("Lock Update thread is running");
                    retryFlag = true;
                    return;
                }

                lockUpdateThread = new Thread(o =>
                {
                    InvokeCallbacks();
                });
                // Background thread, so a pending pass does not keep the process alive.
                lockUpdateThread.IsBackground = true;
                lockUpdateThread.Start();
            }
        }
        private void InvokeCallbacks()
        {
            FSLogger.InfoC("[START] InvokeCallbacks");

            // Copy to local list
            var handlerList = new List<ChannelLockUpdate>();
            // The snapshot lets callbacks run without holding listenerLock, so they can register
            // or unregister without altering the list being iterated.
            lock (listenerLock)
            {
                foreach (var handler in manualLockUpdateCallbacks)
                {
                    ChannelLockUpdate cb;
                    handler.TryGetTarget(out cb);
                    if (cb != null)
                    {
                        handlerList.Add(cb);
                    }
                }
            }

            foreach (var handler in handlerList)
            {
                if (handler == null)
                {
                    continue;
                }

                handler();
            }
            
            bool retry = false;
            // Reading retryFlag and clearing the thread in one locked step means a request
            // arriving before this is caught as a retry, and one arriving after starts a fresh
            // thread.
            lock (threadLock)
            {
                retry = retryFlag;

                lockUpdateThread = null;
                retryFlag = false;
            }
            FSLogger.InfoC($"[DONE] InvokeCallbacks, retry: {(retry ? "T" : "F")}");

            if (retry)
            {
                // Goes back through StartUpdateThread, so support is checked again and a new
                // thread is created while this one ends.
                StartUpdateThread();
            }
        }
    }
}
