using System;

namespace Tizen.TV.ContextAware
{
    /// <summary>Source whose preferred channels are asked for (ContextAwareManager.SetSourceAndModel).</summary>
    public enum ContextAwareSrcType
    {
        SRC_TV = 0,
        SRC_EXT_INPUT = 1,
        SRC_QMDA_NON = 2,
    }

    /// <summary>Model by which the service ranks channels.</summary>
    public enum ContextAwareModelType
    {
        POST_VERSION = 0,
    }

    /// <summary>Antenna type or external input of a channel; the HDMI inputs are consecutive.</summary>
    public enum ContextAwareSrcExtType
    {
        SRC_EXT_AIR = 0,
        SRC_EXT_CABLE = 1,
        SRC_EXT_SATELLITE = 2,
        SRC_EXT_INPUT_HDMI1 = 3,
        SRC_EXT_INPUT_HDMI2 = 4,
        SRC_EXT_INPUT_HDMI3 = 5,
        SRC_EXT_INPUT_HDMI4 = 6,
        SRC_EXT_INPUT_HDMI5 = 7,
        SRC_EXT_INPUT_HDMI6 = 8,
    }

    /// <summary>Kind of a channel-list change the service reports.</summary>
    public enum ContextAwareEventType
    {
        ListChanged = 0,
        CacheLoaded = 1,
    }

    /// <summary>Called with a subscribed subject's data each time it changes.</summary>
    public delegate void SubscribeCallbackObject(string Subject, string EventData, IntPtr UserData);

    /// <summary>Called once with the reply to a request.</summary>
    public delegate void RequestCallbackObject(string Subject, string EventData, IntPtr UserData);

    /// <summary>A change of the preferred channel list.</summary>
    public class ChannelChangedEventArgs : EventArgs
    {
        internal ChannelChangedEventArgs(ContextAwareEventType eventType, string eventData, int eventSize)
        {
            EventType = eventType;
            EventData = eventData;
            EventSize = eventSize;
        }

        public ContextAwareEventType EventType { get; }
        public string EventData { get; }
        public int EventSize { get; }
    }

    /// <summary>
    /// Holds one subscription: the caller's callback and pData, and the native delegate kept alive for it.
    /// </summary>
    internal class ContextAwareCallbackArgs
    {
        internal ContextAwareCallbackArgs(SubscribeCallbackObject pAPICallback,
        global::Interop.BridgeAPI.SubscribeCallback pServiceCallback, string pSubject, IntPtr pUserData)
        {
            APICallback = pAPICallback;
            ServiceCallback = pServiceCallback;
            Subject = pSubject;
            UserData = pUserData;
        }

        internal SubscribeCallbackObject APICallback { get; }
        internal global::Interop.BridgeAPI.SubscribeCallback ServiceCallback { get; }
        internal string Subject { get; }
        internal IntPtr UserData { get; }
    }
}
