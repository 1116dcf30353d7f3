using System;
using System.Runtime.InteropServices;
using Tizen.TV.ContextAware;

/// <summary>
/// Calls into the context-aware service's bridge library, as ContextAwareImpl makes them.
/// Strings the library returns are malloc'ed and released by the caller (Marshal.FreeHGlobal).
/// </summary>
internal static partial class Interop
{
    internal static partial class BridgeAPI
    {
        private const string Library = "/usr/lib/libcontextaware-bridge.so";

        internal delegate void ChannelChangedCallback(ContextAwareEventType EventType, string EventData, int EventSize, IntPtr UserData);
        internal delegate void RequestCallback(string Subject, string EventData, IntPtr UserData);
        internal delegate void SubscribeCallback(string Subject, string EventData, IntPtr UserData);

        [DllImport(Library)] internal static extern bool CS_InitService();
        [DllImport(Library)] internal static extern bool CS_FiniService();
        [DllImport(Library)] internal static extern bool CS_SetSourceAndModel(ContextAwareSrcType srcType, ContextAwareModelType modelType);
        [DllImport(Library)] internal static extern bool CS_GetSourceAndModel(ref ContextAwareSrcType srcType, ref ContextAwareModelType modelType);
        [DllImport(Library)] internal static extern IntPtr CS_GetChannelList(ref int elementSize);
        [DllImport(Library)] internal static extern IntPtr CS_GetCurrentChannelInfo();
        [DllImport(Library)] internal static extern bool CS_RemoveChannelFromList(int major, int minor, ContextAwareSrcExtType srcExtType);
        [DllImport(Library)] internal static extern bool CS_RemoveChannelFromListWithServiceID(int major, int minor, string serviceID, ContextAwareSrcExtType srcExtType);
        [DllImport(Library)] internal static extern bool CS_RegisterChannelCallback(ChannelChangedCallback callback, IntPtr userData);
        [DllImport(Library)] internal static extern bool CS_UnRegisterChannelCallback();
        [DllImport(Library)] internal static extern bool CS_SetFirstscreenAction(string componentId, string jsonData);
        [DllImport(Library)] internal static extern bool CS_WriteItemList(string inputJson);
        [DllImport(Library)] internal static extern IntPtr CS_ContextAware_Read(string subjectId, string inputJson);
        [DllImport(Library)] internal static extern bool CS_ContextAware_Write(string subjectId, string inputJson);
        [DllImport(Library)] internal static extern bool CS_ContextAware_Request(string subjectId, string inputJson, RequestCallback callback, IntPtr userData);
        [DllImport(Library)] internal static extern bool CS_ContextAware_Subscribe(string subjectId, SubscribeCallback callback, IntPtr userData);
        [DllImport(Library)] internal static extern bool CS_ContextAware_Unsubscribe(string subjectId, SubscribeCallback callback, IntPtr userData);
        [DllImport(Library)] internal static extern IntPtr CS_ContextAware_ReadHintList(string requester, string inputJson);
    }
}
