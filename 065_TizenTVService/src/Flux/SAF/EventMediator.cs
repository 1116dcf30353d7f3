namespace Tizen.TV.Service.Flux.SAF
{
    public delegate void _EventHandler(object param);

    /// <summary>
    /// Named events between views and models. Trigger calls the handlers registered for the name,
    /// in the order they were added, on the caller's thread.
    /// </summary>
    public static class EventMediator
    {
        private static readonly Dictionary<string, List<_EventHandler>> handlers = new Dictionary<string, List<_EventHandler>>();
        private static readonly object handlersLock = new object();

        /// <summary>
        /// A handler already registered for the name is not added twice.
        /// </summary>
        public static void On(string eventName, _EventHandler handler)
        {
            if (string.IsNullOrEmpty(eventName) || handler == null)
            {
                return;
            }

            lock (handlersLock)
            {
                if (!handlers.TryGetValue(eventName, out var list))
                {
                    list = new List<_EventHandler>();
                    handlers[eventName] = list;
                }

                if (!list.Contains(handler))
                {
                    list.Add(handler);
                }
            }
        }

        /// <summary>
        /// Removes a handler equal to the given one (same method on the same object).
        /// </summary>
        public static void Remove(string eventName, _EventHandler handler)
        {
            if (string.IsNullOrEmpty(eventName) || handler == null)
            {
                return;
            }

            lock (handlersLock)
            {
                if (handlers.TryGetValue(eventName, out var list))
                {
                    list.Remove(handler);
                    if (list.Count == 0)
                    {
                        handlers.Remove(eventName);
                    }
                }
            }
        }

        /// <summary>
        /// A handler that throws is logged; the handlers after it still run.
        /// </summary>
        public static void Trigger(string eventName, object param = null)
        {
            _EventHandler[] targets;
            lock (handlersLock)
            {
                if (eventName == null || !handlers.TryGetValue(eventName, out var list))
                {
                    SAFLogger.D("no handler for " + eventName);
                    return;
                }

                targets = list.ToArray();
            }

            foreach (var handler in targets)
            {
                try
                {
                    handler(param);
                }
                catch (Exception e)
                {
                    SAFLogger.E("event " + eventName + " handler error: " + e);
                }
            }
        }
    }
}
