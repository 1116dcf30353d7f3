/*
 * Keeps one TV service signal subscription per combination of signal type, profile and screen, and
 * passes each incoming signal on to registered listeners held by weak references. Each
 * registration goes into one of two tables. Listeners in the no-delay table are called
 * synchronously on the callback thread first. Listeners in the normal table are then posted
 * through FSEventManager, skipping any already called. The first listener for a key triggers the
 * service-side Subscribe call; later ones only join the local list, and each table is locked on
 * itself while listener calls run outside the locks.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
    /// <summary>
    /// Uses the Singleton base with a private constructor, so the single instance opens the service
    /// subscriber once, when it is first constructed.
    /// </summary>
    public class TVSSignalSubscriber : Singleton<TVSSignalSubscriber>
    {
        /// <summary>
        /// Dictionary key for a subscription. Two keys are equal only when signal type, profile and
        /// screen id all match, so BroadcastStarted/Major/0 and BroadcastStarted/Major/1 are
        /// separate entries.
        /// </summary>
        private class SignalListenerKey : IEquatable<SignalListenerKey>
        {
            public SignalType signalType;
            public Profile profileId;
            public ushort screenId;
            
            public SignalListenerKey(SignalType signalType, Profile profileId, ushort screenId)
            {
                this.signalType = signalType;
                this.profileId = profileId;
                this.screenId = screenId;
            }

            /// <summary>
            /// Used only for log text: the two enum names and the screen id joined by hyphens.
            /// </summary>
            public string Print()
            {
                return FSLogger.GetEnumName(signalType) + "-" + FSLogger.GetEnumName(profileId) + "-" + screenId.ToString();
            }

            /// <summary>
            /// Sums the three field hashes, so keys that compare Equal always hash the same, as
            /// Dictionary lookups require.
            /// </summary>
            public override int GetHashCode()
            {
                return signalType.GetHashCode() + profileId.GetHashCode() + screenId.GetHashCode();
            }

            public override bool Equals(object obj)
            {
                return Equals(obj as SignalListenerKey);
            }

            /// <summary>
            /// A null argument compares unequal, and so does a non-key object passed through the
            /// object overload.
            /// </summary>
            public bool Equals(SignalListenerKey other)
            {
                return (other != null) && (this.signalType == other.signalType && this.profileId == other.profileId && this.screenId == other.screenId);
            }
        }

        /// <summary>
        /// The defaults match the single-argument public overloads: Major profile, screen 0.
        /// </summary>
        private SignalListenerKey MakeSignalListenerKey(SignalType signalType, Profile profileId = Profile.Major, ushort screenId = 0)
        {
            return new SignalListenerKey(signalType, profileId, screenId);
        }

        /// <summary>
        /// Service-side handle whose callback is OnTvsSignalCallback; every service Subscribe call
        /// goes through it.
        /// </summary>
        private ISignalSubscriber tvsSignalSubscriber = null;

        /// <summary>
        /// Normal listeners, notified through FSEventManager. Weak references let a listener be
        /// collected without unsubscribing. Dead entries are skipped on notify and pruned during a
        /// successful unsubscribe.
        /// </summary>
        private Dictionary<SignalListenerKey, List<WeakReference<ITvsSignalListener>>> tvsSignalNotifier
            = new Dictionary<SignalListenerKey, List<WeakReference<ITvsSignalListener>>>();

        /// <summary>
        /// Listeners called synchronously on the callback thread before the normal table; this
        /// dictionary also serves as its own lock object.
        /// </summary>
        private Dictionary<SignalListenerKey, List<WeakReference<ITvsSignalListener>>> tvsSignalNotifierWithoutDelay
            = new Dictionary<SignalListenerKey, List<WeakReference<ITvsSignalListener>>>();

        /// <summary>
        /// Runs once for the singleton; the boolean result of CreateSubscriber is not checked here.
        /// </summary>
        private TVSSignalSubscriber()
        {
            CreateSubscriber();
        }

        ~TVSSignalSubscriber()
        {
            tvsSignalSubscriber = null;
        }

        /// <summary>
        /// CheckTime wraps the creation call; returns whether a handle was obtained.
        /// </summary>
        private bool CreateSubscriber()
        {
            using (new CheckTime("CreateSignalSubscriber"))
            {
                tvsSignalSubscriber = TVServiceAPI.Instance().CreateSignalSubscriber(OnTvsSignalCallback);
            }

            return (tvsSignalSubscriber != null);
        }

        /// <summary>
        /// Subscribes the service for Major profile, screen 0 without adding a listener or a table
        /// entry. A later SubscribeSignal for the same key therefore still finds no entry and calls
        /// the service again.
        /// </summary>
        internal void Subscribe(SignalType signalType)
        {
            FSLogger.DebugC("TVS ISignalSubscriber.Subscribe => %s1", FSLogger.GetEnumName(signalType));
            tvsSignalSubscriber.Subscribe(signalType, new object(), Profile.Major, 0);
        }

        /// <summary>
        /// Subscribe for Tv Service signal
        /// SignalType.BroadcastStarted with Prfile ID Major and screen ID Major is assumed by default.
        /// If you need to receive the signal data like channel number and source, it is recommended to use method
        /// </summary>
        /// <example>
        /// <code>
        /// SignalType.BroadcastStarted,
        /// Profile.Major,
        /// 0,
        /// ITvsSignalEventListener)
        /// </code>
        /// <param name="signalType"> Signal Type </param>
        /// <param name="handler"> Signal Event Listener </param>
        /// </example>
        public void Subscribe(SignalType signalType, ITvsSignalListener handler)
        {
            SubscribeSignal(signalType, Profile.Major, 0, handler);
        }

        /// <summary>
        /// Unsubscribe the signal done by public Subscribe(SignalType signalType, ITvsSignalListener handler) method.
        /// </summary>
        /// <example>
        /// <code>
        /// SignalType.BroadcastStarted,
        /// Profile.Major,
        /// 0,
        /// ITvsSignalEventListener)
        /// </code>
        /// <param name="signalType"> Signal Type </param>
        /// <param name="handler"> Signal Event Listener </param>
        /// </example>
        public void Unsubscribe(SignalType signalType, ITvsSignalListener handler)
        {
            UnsubscribeSignal(signalType, Profile.Major, 0, handler);
        }

        /// <summary>
        /// Subscribe for Tv Service signal
        /// </summary>
        /// <param name="signalType"> Signal Type </param>
        /// <param name="profileId"> Profile ID </param>
        /// <param name="screenId"> Screen ID </param>
        /// <param name="handler"> Signal Event Listener </param>
        public void Subscribe(SignalType signalType, Profile profileId, ushort screenId, ITvsSignalEventListener handler)
        {
            SubscribeSignal(signalType, profileId, screenId, handler);
        }

        /// <summary>
        /// Unsubscribe the signal done by public Subscribe(..) method
        /// </summary>
        /// <param name="signalType"> Signal Type </param>
        /// <param name="profileId"> Profile ID </param>
        /// <param name="screenId"> Screen ID </param>
        /// <param name="handler"> Signal Event Listener </param>
        public void Unsubscribe(SignalType signalType, Profile profileId, ushort screenId, ITvsSignalEventListener handler)
        {
            UnsubscribeSignal(signalType, profileId, screenId, handler);
        }

        /// <summary>
        /// Subscribe only singal listener without delay to ensure that the callback is received within the time even if the internal change is delayed
        /// </summary>
        /// <param name="signalType"> Signal Type </param>
        /// <param name="handler"> Signal Event Listener </param>
        public void SubscribeForNoDelayedNotification(SignalType signalType, ITvsSignalListener handler)
        {
            SubscribeSignal(signalType, Profile.Major, 0, handler, true);
        }

        /// <summary>
        /// Unsubscribe only singal listener without delay to ensure that the callback is received within the time even if the internal change is delayed
        /// </summary>
        /// <param name="signalType"> Signal Type </param>
        /// <param name="handler"> Signal Event Listener </param>
        public void UnsubscribeForNoDelayedNotification(SignalType signalType, ITvsSignalListener handler)
        {
            UnsubscribeSignal(signalType, Profile.Major, 0, handler, true);
        }

        /// <summary>
        /// Picks the table by noDelay and locks on it; the same ternary is repeated at each use, so
        /// the lock and the data always refer to the same table. Example: listener A, then listener
        /// B, subscribe to BroadcastStarted. A creates the BroadcastStarted-Major-0 entry and sets
        /// doSubscribe; B only joins the list, so the service sees one Subscribe call.
        /// </summary>
        private void SubscribeSignal(SignalType signalType, Profile profileId, ushort screenId, ITvsSignalListener handler, bool noDelay = false)
        {
            bool doSubscribe = false;

            SignalListenerKey listenerKey = MakeSignalListenerKey(signalType, profileId, screenId);

            lock (noDelay ? tvsSignalNotifierWithoutDelay : tvsSignalNotifier)
            {
                if ((noDelay ? tvsSignalNotifierWithoutDelay : tvsSignalNotifier).ContainsKey(listenerKey) == false)
                {
                    (noDelay ? tvsSignalNotifierWithoutDelay : tvsSignalNotifier).Add(listenerKey, new List<WeakReference<ITvsSignalListener>>());
                    doSubscribe = true;
                }

                // Skips a handler already registered for this key, so repeated Subscribe calls
                // leave a single entry.
                if ((noDelay ? tvsSignalNotifierWithoutDelay : tvsSignalNotifier)[listenerKey].Find(item => Ext.Get(item) == handler) == null)
                {
                    (noDelay ? tvsSignalNotifierWithoutDelay : tvsSignalNotifier)[listenerKey].Add(new WeakReference<ITvsSignalListener>(handler));

                    FSLogger.DebugC("[%s1] %s2, %s3: %d1", (noDelay ? tvsSignalNotifierWithoutDelay : tvsSignalNotifier)[listenerKey].Count, listenerKey.Print(), handler?.ToString(), (noDelay ? "No Delay Total" : "Total"));
                }
            }

            // The service call happens after the lock is released, so the table lock is not held
            // during it.
            if (doSubscribe)
            {
                FSLogger.DebugC("TVS ISignalSubscriber.Subscribe => %s1", listenerKey.Print());
                // A fresh object is passed as user data; OnTvsSignalCallback does not read its
                // userdata argument.
                tvsSignalSubscriber.Subscribe(signalType, new object(), profileId, screenId);
            }
        }

        /// <summary>
        /// Does nothing when the key or the handler is not registered. Otherwise it removes every
        /// entry for the handler, drops entries whose target reads back null, and deletes the key
        /// once its list is empty. Only the local table changes. Because the key is gone, the next
        /// SubscribeSignal for it calls the service Subscribe again.
        /// </summary>
        private void UnsubscribeSignal(SignalType signalType, Profile profileId, ushort screenId, ITvsSignalListener handler, bool noDelay = false)
        {
            lock (noDelay ? tvsSignalNotifierWithoutDelay : tvsSignalNotifier)
            {
                SignalListenerKey listenerKey = MakeSignalListenerKey(signalType, profileId, screenId);
                if ((noDelay ? tvsSignalNotifierWithoutDelay : tvsSignalNotifier).ContainsKey(listenerKey))
                {
                    if ((noDelay ? tvsSignalNotifierWithoutDelay : tvsSignalNotifier)[listenerKey].Find(item => Ext.Get(item) == handler) != null)
                    {
                        (noDelay ? tvsSignalNotifierWithoutDelay : tvsSignalNotifier)[listenerKey].RemoveAll(item => Ext.Get(item) == handler);

                        (noDelay ? tvsSignalNotifierWithoutDelay : tvsSignalNotifier)[listenerKey].RemoveAll(item => Ext.Get(item) == null);

                        FSLogger.DebugC("[%s1] %s2: %d1, Handler: %s3", (noDelay ? tvsSignalNotifierWithoutDelay : tvsSignalNotifier)[listenerKey].Count, listenerKey.Print(), (noDelay ? "No Delay Total" : "Total"), handler?.ToString());

                        if ((noDelay ? tvsSignalNotifierWithoutDelay : tvsSignalNotifier)[listenerKey].Count == 0)
                        {
                            (noDelay ? tvsSignalNotifierWithoutDelay : tvsSignalNotifier).Remove(listenerKey);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Entry point from the service. The no-delay pass must run first because it returns the
        /// listeners it called, and Notify then excludes them, so a listener registered in both
        /// tables is called once. Any exception is logged, and the service always receives 0.
        /// </summary>
        private int OnTvsSignalCallback(SignalType type, Profile profile, ushort screenid, SignalData signaldata, object userdata)
        {
            try
            {
                FSLogger.ErrorC("[TVS Signal Received] %s1, %s2, %d1", FSLogger.GetEnumName(type), FSLogger.GetEnumName(profile), screenid);

                if (type == SignalType.VisibilityChanged || type == SignalType.ParentalLockRatingSet)
                {
                    // TvModeCache is updated for these two signal types before any listener runs,
                    // so listeners already see the refreshed state.
                    TvModeCache.GetInstance().OnTvsSignalReceived(type);
                }

                List<ITvsSignalListener> notifiedList;

                NotifyWithoutDelay(type, profile, screenid, signaldata, out notifiedList);
                Notify(type, profile, screenid, signaldata, notifiedList);
            }
            catch (Exception e)
            {
                FSLogger.Error(e, "OnTvsSignalCallback");
            }

            return 0;
        }

        /// <summary>
        /// Collects live targets under the lock, then calls them outside it, synchronously and in
        /// registration order. notifiedList is assigned an empty list before the early return, so
        /// Notify always receives a non-null list.
        /// </summary>
        private void NotifyWithoutDelay(SignalType type, Profile profile, ushort screenid, SignalData signaldata, out List<ITvsSignalListener> notifiedList)
        {
            notifiedList = new List<ITvsSignalListener>();
            SignalListenerKey listenerKey = MakeSignalListenerKey(type, profile, screenid);
            lock (tvsSignalNotifierWithoutDelay)
            {
                List<WeakReference<ITvsSignalListener>> list;
                if (tvsSignalNotifierWithoutDelay.TryGetValue(listenerKey, out list) == false)
                {
                    return;
                }

                foreach (var item in list)
                {
                    ITvsSignalListener listener;
                    if (item.TryGetTarget(out listener) && (listener != null))
                    {
                        notifiedList.Add(listener);
                    }
                }
            }

            foreach (var listener in notifiedList)
            {
                // CheckDeadlock wraps each listener call and is labelled with the signal name and
                // the listener.
                using (new CheckDeadlock($"OnTvsSignalReceived {FSLogger.GetEnumName(type)} [{listener}]"))
                {                  
                    // Listeners implementing ITvsSignalEventListener receive profile, screen id
                    // and signal data; other ITvsSignalListener implementations receive only the
                    // type.
                    if (listener is ITvsSignalEventListener)
                       (listener as ITvsSignalEventListener)?.OnTvsSignalReceivedWithSignalData(type, profile, screenid, signaldata);
                    else
                       listener.OnTvsSignalReceived(type);
                }
            }
        }

        /// <summary>
        /// Builds the call list under the lock. It drops collected targets, duplicates within this
        /// table, and listeners already called in the no-delay pass.
        /// </summary>
        private void Notify(SignalType type, Profile profile, ushort screenid, SignalData signaldata, List<ITvsSignalListener> notifiedList)
        {
            List<ITvsSignalListener> notifyList = new List<ITvsSignalListener>();
            SignalListenerKey listenerKey = MakeSignalListenerKey(type, profile, screenid);
            lock (tvsSignalNotifier)
            {
                List<WeakReference<ITvsSignalListener>> list;
                if (tvsSignalNotifier.TryGetValue(listenerKey, out list))
                {
                    foreach (var item in list)
                    {
                        ITvsSignalListener listener;
                        item.TryGetTarget(out listener);
                        if (listener != null && notifyList.Contains(listener) == false && notifiedList.Contains(listener) == false)
                        {
                            FSLogger.DebugC(" Add [%s1]:: %s2", FSLogger.GetEnumName(type), listener != null ? listener.ToString() : null);
                            notifyList.Add(listener);
                        }
                    }
                }
            }

            //Asynchronous call
            foreach (var listener in notifyList)
            {
                // One Send per listener; each lambda captures the listener and the signal
                // arguments, so every posted call sees the same SignalData object.
                FSEventManager.Send<FSEventManager.Object>((o) => 
                {
                    if (listener is ITvsSignalEventListener)
                       (listener as ITvsSignalEventListener)?.OnTvsSignalReceivedWithSignalData(type, profile, screenid, signaldata);
                    else
                       listener.OnTvsSignalReceived(type);
                });
            }
            
        }
    }
}
