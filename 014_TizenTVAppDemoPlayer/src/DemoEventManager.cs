using System;
using System.Collections.Generic;

namespace Tizen.TV.App.DemoPlayer
{
    enum DEMO_EVENT_ID
    {
        DEMO_EVENT_EXIT_DEMO_PLAYER,
        DEMO_EVENT_PLAY_NEXT_CONTENT,
    }

    delegate void DemoEventHandler(DEMO_EVENT_ID eventID, object eventData);

    /// <summary>
    /// Events inside the demo player. SendEvent calls the handlers added for the id, in the order
    /// they were added, on the caller's thread; after ClearEvent nothing is delivered.
    /// </summary>
    static class DemoEventManager
    {
        private static readonly Dictionary<DEMO_EVENT_ID, List<DemoEventHandler>> Handlers = new Dictionary<DEMO_EVENT_ID, List<DemoEventHandler>>();

        public static void Initialize()
        {
            ClearEvent();
        }

        public static void AddEvent(DEMO_EVENT_ID eventID, DemoEventHandler handler)
        {
            lock (Handlers)
            {
                if (!Handlers.TryGetValue(eventID, out var list))
                {
                    Handlers[eventID] = list = new List<DemoEventHandler>();
                }
                list.Add(handler);
            }
        }

        public static void SendEvent(DEMO_EVENT_ID eventID, object eventData)
        {
            DemoLog.Info("event " + eventID);
            DemoEventHandler[] targets;
            lock (Handlers)
            {
                if (!Handlers.TryGetValue(eventID, out var list))
                {
                    return;
                }
                targets = list.ToArray();
            }
            foreach (var handler in targets)
            {
                handler(eventID, eventData);
            }
        }

        public static void ClearEvent()
        {
            lock (Handlers)
            {
                Handlers.Clear();
            }
        }
    }
}
