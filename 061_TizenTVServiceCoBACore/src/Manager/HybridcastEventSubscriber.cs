/*
 * Keeps a per-event registry of weakly held Hybridcast listeners and bridges it to the platform
 * event subscriber obtained from HybridcastAPIFactory. The constructor installs one callback.
 * Subscribe registers an event with the platform only when its first listener arrives, and
 * Unsubscribe releases it when the last one leaves. Incoming events flow through
 * OnHybridcastEventReceived into Notify, which snapshots live listeners under the lock and
 * dispatches each one through FSEventManager.Send. The listener dictionary also serves as the lock
 * object for all of this shared state.
 */
namespace Tizen.TV.Service.CoBA.Core.Manager
{
    using global::System;
    using global::System.Collections.Generic;
    using Tizen.TV.Broadcast.Hybridcast;
    using Tizen.TV.Service.CoBA.Common;

    /// <summary>
    /// Class for HybridcastEventSubscriber.
    /// </summary>
    public class HybridcastEventSubscriber: Singleton<HybridcastEventSubscriber>
    {
        /// <summary>
        /// Holds the callback handed to the platform subscriber in SetEventHandler; it is set there
        /// once and cleared by the finalizer.
        /// </summary>
        private EventHandleFunc delegateEventHandleFunc = null;

        /// <summary>
        /// Member variable for eventSubscriberAPI type variable.
        /// </summary>
        private IEventSubscriber eventSubscriberAPI = null;

        /// <summary>
        /// Member variable for hybridcastEvent Listener list.
        /// </summary>
        private Dictionary<HybridcastEvent, List<WeakReference<IHybridcastEventListener>>> hybridcastEventListenerList = new();

        /// <summary>
        /// Runs SetEventHandler at construction so the platform callback is in place before any
        /// Subscribe call; if the factory returns null, SubscribeEvent retries later.
        /// </summary>
        private HybridcastEventSubscriber()
        {
            SetEventHandler();
            FSLogger.DebugC("HybridcastEventSubscriber CREATED");
        }

        /// <summary>
        /// Releases every event type still registered with the platform, then empties the
        /// dictionary.
        /// </summary>
        ~HybridcastEventSubscriber()
        {
            delegateEventHandleFunc = null;
            lock(hybridcastEventListenerList)
            {
                foreach(KeyValuePair<HybridcastEvent, List<WeakReference<IHybridcastEventListener>>> item in hybridcastEventListenerList)
                {
                    UnsubscribeEvent(item.Key);
                }
                hybridcastEventListenerList.Clear();
            }
            FSLogger.DebugC("HybridcastEventSubscriber DESTORYED");
        }

        /// <summary>
        /// Subscribe Function.
        /// </summary>
        public void Subscribe(HybridcastEvent eventType, IHybridcastEventListener handler)
        {
            // True only when this call created the dictionary entry, meaning this is the first
            // listener for eventType and the platform subscription is needed.
            bool subscribeEvent = false;
            lock(hybridcastEventListenerList)
            {
                if (!hybridcastEventListenerList.ContainsKey(eventType))
                {
                    hybridcastEventListenerList.Add(eventType, new List<WeakReference<IHybridcastEventListener>>());
                    subscribeEvent = true;
                }
                // Skips a handler already stored for this event type, so repeated Subscribe calls
                // with the same listener keep a single entry.
                if(hybridcastEventListenerList[eventType].Find(item => item.Get<IHybridcastEventListener>() == handler) == null)
                {
                    hybridcastEventListenerList[eventType].Add(new WeakReference<IHybridcastEventListener>(handler));
                    FSLogger.DebugC("Subscribe [%s1] %s2 Total : %d1", hybridcastEventListenerList[eventType].Count, eventType.GetEnumName(), handler?.ToString());
                }
            }

            // The platform call runs after the lock has been released.
            if(subscribeEvent)
            {
                FSLogger.DebugC("IEventSubscriber Subscribe [%s1]" , eventType.GetEnumName());
                SubscribeEvent(eventType);
                // Rolling back the key means the next Subscribe for this event type is again
                // treated as the first one and retries the platform subscription.
                if (eventSubscriberAPI == null)
                {
                    lock(hybridcastEventListenerList)
                    {
                        hybridcastEventListenerList.Remove(eventType);
                    }
                }
            }
        }

        /// <summary>
        /// Unsubscribe Function.
        /// </summary>
        public void Unsubscribe(HybridcastEvent eventType, IHybridcastEventListener handler)
        {
            // Event types or handlers that were never registered are silently ignored.
            lock (hybridcastEventListenerList)
            {
                if (hybridcastEventListenerList.ContainsKey(eventType))
                {
                    if(hybridcastEventListenerList[eventType].Find(item => item.Get<IHybridcastEventListener>() == handler) != null)
                    {
                        hybridcastEventListenerList[eventType].RemoveAll(item => item.Get<IHybridcastEventListener>() == handler);
                        // Also prunes entries whose target resolves to null, so listeners
                        // collected without unsubscribing do not keep the event type registered.
                        hybridcastEventListenerList[eventType].RemoveAll(item => item.Get<IHybridcastEventListener>() == null);
                        FSLogger.DebugC("Unsubscribe [%s1] %s2 Total : %d1", hybridcastEventListenerList[eventType].Count, eventType.GetEnumName(), handler?.ToString());
                        // Example: with two listeners on one event, the first Unsubscribe leaves a
                        // count of 1 and keeps the platform subscription; the second leaves 0, so
                        // the platform subscription is released and the key is removed, letting a
                        // later Subscribe register it again.
                        if (hybridcastEventListenerList[eventType].Count == 0)
                        {
                            UnsubscribeEvent(eventType);
                            hybridcastEventListenerList.Remove(eventType);
                        }
                    }
                }
            }
        }

        private void SetEventHandler()
        {
            // Returns early once the API is obtained, so the handler is installed only once.
            if (eventSubscriberAPI != null)
            {
                return;
            }

            eventSubscriberAPI = HybridcastAPIFactory.GetEventSubscriber();
            if(eventSubscriberAPI == null)
            {
                FSLogger.ErrorC("Can't get EventSubscriber API.");
                return;
            }

            delegateEventHandleFunc = (eventName, param1, param2, param3) =>
                                        {
                                            OnHybridcastEventReceived(eventName, param1, param2, param3);
                                        };
            eventSubscriberAPI.SetEventHandler(delegateEventHandleFunc);
        }

        private void SubscribeEvent(HybridcastEvent signalType)
        {
            if (eventSubscriberAPI == null)
            {
                SetEventHandler();
            }
            // If the factory returned null again, nothing is subscribed, and the caller drops the
            // key outside the subscriber lock.
            eventSubscriberAPI?.SubscribeEvent(signalType);
        }

        private void UnsubscribeEvent(HybridcastEvent signalType)
        {
            eventSubscriberAPI?.UnsubscribeEvent(signalType);
        }

        private void OnHybridcastEventReceived(HybridcastEvent eventName, int param1, int param2, int param3)
        {
            FSLogger.DebugC("Event Received [EVENT] %s1, param1: %d1, param2: %d2, param3: %d3", param1, param2, param3, eventName.GetEnumName());

            // Exceptions from collecting or dispatching listeners are logged here rather than
            // thrown back into the platform callback.
            try
            {
                Notify(eventName, param1, param2, param3);
            }
            catch (global::System.Exception e)
            {
                FSLogger.Error(e);
            }
        }

        private void Notify(HybridcastEvent type, int param1, int param2, int param3)
        {
            // The snapshot is filled under the lock and used after it is released, so listener
            // code never runs while the dictionary is locked.
            List<IHybridcastEventListener> notifyList = new();

            lock (hybridcastEventListenerList)
            {
                if (hybridcastEventListenerList.TryGetValue(type, out List<WeakReference<IHybridcastEventListener>> listenerWeak))
                {
                    foreach(WeakReference<IHybridcastEventListener> item in listenerWeak)
                    {
                        // A dead reference leaves listener null and is skipped, and the Contains
                        // check drops duplicates, so each live listener is queued once.
                        item.TryGetTarget(out IHybridcastEventListener listener);
                        if (listener != null && !notifyList.Contains(listener))
                        {
                            FSLogger.DebugC(" Add [%s1]:: %s2", type.GetEnumName(), listener != null ? listener.ToString() : null);
                            notifyList.Add(listener);
                        }
                    }
                }
            }

            foreach (IHybridcastEventListener listener in notifyList)
            {
                // Each listener receives its own HybridcastEventArgs, built from the same type and
                // parameters.
                FSEventManager.Send(o =>
                {
                    listener.OnHybridcastEvent(new HybridcastEventArgs(type, param1, param2, param3));
                });
            }
        }
    }
}
