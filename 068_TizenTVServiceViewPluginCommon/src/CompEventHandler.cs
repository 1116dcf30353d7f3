using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ViewPlugin.Common
{
    /// <summary>
    /// Focus events of one provider app: they are not sent one by one but kept (the latest per UID) with the
    /// focused layer and item indexes, and handed on as one component event.
    /// </summary>
    internal class CompEventHandler
    {
        private readonly string stubAppID;
        private readonly Dictionary<string, string> events = new Dictionary<string, string>();

        internal CompEventHandler(string stubAppID)
        {
            this.stubAppID = stubAppID;
        }

        /// <summary>Focus changes are kept; every other event is sent at once.</summary>
        internal static bool NeedToStore(IPCEvent ipcEvent)
        {
            return ipcEvent == IPCEvent.OnFocused || ipcEvent == IPCEvent.OnUnfocused;
        }

        /// <summary>Keeps the event as the latest of its UID and sends the kept events as one component event.</summary>
        internal void SetCompEvent(string uid, string eventName, string layerIndex, string itemIndex)
        {
            string data;
            lock (events)
            {
                events[uid] = "{\"uid\":\"" + uid + "\",\"event\":\"" + eventName + "\",\"layer\":" + layerIndex + ",\"item\":" + itemIndex + "}";
                data = "[" + string.Join(",", events.Values) + "]";
            }
            Singleton<IPCManager>.GetInstance().SendCompEvent(stubAppID, data);
        }

        /// <summary>Drops the kept events (the connection to the app ended).</summary>
        internal void Clear()
        {
            lock (events)
            {
                events.Clear();
            }
        }
    }
}
