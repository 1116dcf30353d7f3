using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;

namespace Tizen.TV.App.ChannelList.Common
{
    /// <summary>
    /// The channel-list apps' event hub: parts of the app register callbacks for an Event, others send it with a
    /// piece of data. Callbacks run at once, in the order they were registered, on the sender's thread.
    /// </summary>
    public class EventManager
    {
        public delegate void EventCallback(object eventData, object userData);

        private static readonly EventManager instance = new EventManager();

        private readonly Dictionary<Event, List<(EventCallback callback, object userData)>> callbacks =
            new Dictionary<Event, List<(EventCallback, object)>>();

        public static EventManager Instance => instance;

        /// <summary>The running application (exits and UI-thread posts go through it).</summary>
        public FluxApplication App { get; set; }

        public void RegisterEvent(Event evt, EventCallback callback, object userData = null)
        {
            lock (callbacks)
            {
                if (!callbacks.TryGetValue(evt, out var list))
                {
                    callbacks[evt] = list = new List<(EventCallback, object)>();
                }
                list.Add((callback, userData));
            }
        }

        public void UnregisterEvent(Event evt, EventCallback callback, object userData = null)
        {
            lock (callbacks)
            {
                if (callbacks.TryGetValue(evt, out var list))
                {
                    int index = list.FindIndex(c => c.callback == callback && Equals(c.userData, userData));
                    if (index >= 0)
                    {
                        list.RemoveAt(index);
                    }
                }
            }
        }

        public void SendEvent(Event evt, object eventData = null)
        {
            List<(EventCallback callback, object userData)> targets;
            lock (callbacks)
            {
                if (!callbacks.TryGetValue(evt, out var list) || list.Count == 0)
                {
                    Logger.Debug($"{evt}: no receiver");
                    return;
                }
                targets = new List<(EventCallback, object)>(list);
            }
            Logger.Debug($"{evt} -> {targets.Count} receiver(s)");
            foreach (var (callback, userData) in targets)
            {
                callback(eventData, userData);
            }
        }

        /// <summary>Key handler of a button: OK (Return) sends the event; true when the key was taken.</summary>
        public bool SendEventOnButtonClicked(object sender, View.KeyEventArgs e, Event evt)
        {
            if (e.Key.State == Key.StateType.Down && (e.Key.KeyPressedName == "Return" || e.Key.KeyPressedName == "KP_Enter"))
            {
                SendEvent(evt, sender);
                return true;
            }
            return false;
        }
    }
}
