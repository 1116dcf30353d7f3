/*
 * Receives common events from the BPI external instance and routes "SelectKPI" events to the
 * single handler registered for the event's component id. kpiHandlers maps each id to a weak
 * reference, while handlerOwners keeps the delegate alive as long as its bound object. Delegates
 * with no target are keyed to handlerLock and so live as long as this singleton.
 * CommonEventCallback filters and validates the event, then InvokeCallback resolves the handler
 * under the lock and calls it outside the lock.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    /// <summary>
    /// type carries the event type ("SelectKPI"); data carries only the clickType and focusTime
    /// keys, not the component id.
    /// </summary>
    public class OnNowKPIEventArgs
    {
        public string type;
        public Dictionary<string, string> data;
    }

    public class OnNowKPI : Singleton<OnNowKPI>
    {
        private object handlerLock = new object();
        private Dictionary<string, WeakReference<OnNowKPIEventReceived>> kpiHandlers = new Dictionary<string, WeakReference<OnNowKPIEventReceived>>();
        // Keeps each registered delegate alive for as long as the object it is bound to.
        private ConditionalWeakTable<object, List<OnNowKPIEventReceived>> handlerOwners = new ConditionalWeakTable<object, List<OnNowKPIEventReceived>>();

        private OnNowKPI()
        {
            // When no external instance exists, no callback is set and no event ever reaches this
            // class.
            BPIFactory.GetExtInstance()?.SetCommonEventCallback(CommonEventCallback);
        }

        public void RegisterEventHandler(string id, OnNowKPIEventReceived handler)
        {
            if (handler == null)
            {
                FSLogger.ErrorC("handler is null");
                return;
            }

            lock (handlerLock)
            {
                // One handler per id: a second registration is ignored and the first stays until
                // it is unregistered or its owner is collected.
                if (kpiHandlers.TryGetValue(id, out var existing) && existing.TryGetTarget(out _))
                {
                    FSLogger.ErrorC($"Already Registered: {id}");
                    return;
                }

                // This also replaces an entry whose earlier delegate has already been collected.
                kpiHandlers[id] = new WeakReference<OnNowKPIEventReceived>(handler);
                // A static delegate has no Target, so it is tied to handlerLock and stays alive
                // until unregistered.
                handlerOwners.GetOrCreateValue(handler.Target ?? handlerLock).Add(handler);
                FSLogger.DebugC($"Register: {id}");
            }
        }
        public void UnregisterEventHandler(string id)
        {
            lock (handlerLock)
            {
                if (kpiHandlers.TryGetValue(id, out var wr))
                {
                    // If the weak target is already gone, its owner list went with it, and only
                    // the map entry remains to remove.
                    if (wr.TryGetTarget(out var old) && handlerOwners.TryGetValue(old.Target ?? handlerLock, out var owned))
                    {
                        owned.Remove(old);
                    }
                    kpiHandlers.Remove(id);
                }
                // Logged even when the id was not registered.
                FSLogger.DebugC($"Unregister: {id}");
            }
        }

        /// <summary>
        /// Callback from source.
        /// Check event type then invoke callback if registered
        /// </summary>
        private void CommonEventCallback(Dictionary<string, string> result)
        {
            foreach(var kv in result)
            {
                FSLogger.DebugC($"{kv.Key} - {kv.Value}");
            }

            // A missing "type" key leaves eventType null, which fails the check below, and the
            // event is dropped.
            result.TryGetValue("type", out string eventType);
            if (eventType != "SelectKPI")
            {
                FSLogger.DebugC($"No handling event. {eventType}");
                return;
            }

            result.TryGetValue("compID", out string compID);
            result.TryGetValue("clickType", out string clickType);
            result.TryGetValue("focusTime", out string focusTime);
            // All three fields must be present and non-empty; otherwise the event is dropped
            // without a log.
            if (!string.IsNullOrEmpty(compID) && !string.IsNullOrEmpty(clickType) && !string.IsNullOrEmpty(focusTime))
            {
                InvokeCallback(eventType, compID, clickType, focusTime);
            }
        }

        private void InvokeCallback(string eventType, string compID, string clickType, string focusTime)
        {
            OnNowKPIEventReceived handler = null;
            lock(handlerLock)
            {
                if (!kpiHandlers.ContainsKey(compID))
                {
                    FSLogger.ErrorC($"Not registered id... {compID}");
                    return;
                }

                WeakReference<OnNowKPIEventReceived> wh;
                // handler stays null when the weak target has been collected, which is reported
                // below.
                if (kpiHandlers.TryGetValue(compID, out wh))
                {
                    wh.TryGetTarget(out handler);
                }
            }

            if (handler == null)
            {
                FSLogger.ErrorC($"Failed to get handler... {compID}");
                return;
            }

            OnNowKPIEventArgs args = new OnNowKPIEventArgs();
            args.type = eventType;
            args.data = new Dictionary<string, string> { { "clickType", clickType }, { "focusTime", focusTime } };
            FSLogger.DebugC($"Invoke. {compID}");
            // Called outside handlerLock, so the handler may register or unregister ids without
            // contention. Example: {type=SelectKPI, compID=A, clickType=OK, focusTime=3} yields
            // args.type "SelectKPI" and data {clickType=OK, focusTime=3}.
            handler(args);
        }
    }
}
