/*
 * Wraps a native context-aware bridge so managed callers can read, write, request and subscribe to
 * data identified by subject path strings, plus a few dedicated channel and first-screen calls. A
 * single lazily created instance reads a feature flag once when it is constructed, and most
 * operations throw NotImplementedException whenever that flag was false. Synchronous reads marshal
 * an ANSI string returned by native code and release the pointer with Marshal.FreeHGlobal.
 * Asynchronous requests and subscriptions keep an entry in a static list, and the static
 * OnRequestCallback and OnSubscribeCallback use those lists to route each native reply to the
 * caller's callback. The channel-change event registers its native callback when the first handler
 * is added and unregisters it when the last one is removed.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Tizen.TV.System;

namespace Tizen.TV.ContextAware
{
    /// <summary>
    /// Holds the service gate, the lists of pending requests and live subscriptions, and the
    /// subject-specific wrappers that each forward a fixed subject path to Read, Request,
    /// Subscribe, Unsubscribe or Write.
    /// </summary>
    internal class ContextAwareImpl
    {
        /// <summary>
        /// Last sequence id issued by GenerateSeqId; it is static, so ids keep rising across
        /// InitService and FiniService calls.
        /// </summary>
        private static int reqId = 0;

        private const string LOG_TAG = "CS_CAF";
        /// <summary>
        /// Name of the custom boolean system setting that CheckServiceEnabled reads to decide
        /// whether the service is usable.
        /// </summary>
        private static string service_fms_key = "com.quavilor/featureconf/contextaware.service_enable";

        private bool isServiceEnabled = false;                                     // Set in constructor
        /// <summary>
        /// Held in a field so the delegate passed to CS_RegisterChannelCallback stays reachable
        /// while native code may still call it; a delegate that is only local could be
        /// garbage-collected while native code keeps the pointer.
        /// </summary>
        private global::Interop.BridgeAPI.ChannelChangedCallback _channelChangedCallback;

        /// <summary>
        /// Both lists are static and shared with native callbacks arriving on other threads, so
        /// every access to them takes m_ListLock.
        /// </summary>
        private static readonly object m_ListLock = new object();

        /// <summary>
        /// One entry per live subscription, keyed by caller callback, subject and user data;
        /// OnSubscribeCallback finds entries here by the native delegate that fired.
        /// </summary>
        private static List<ContextAwareCallbackArgs> m_CallbackList
        = new List<ContextAwareCallbackArgs>();

        /// <summary>
        /// One entry per request that the native side accepted and that has not been answered yet;
        /// OnRequestCallback removes entries by their UniqueId.
        /// </summary>
        private static List<ContextAwareRequestCallbackArgs> m_RequestCallbackList
        = new List<ContextAwareRequestCallbackArgs>();

        /// <summary>
        /// Backing field for Instance; set once and kept for the life of the process.
        /// </summary>
        private static ContextAwareImpl _instance;

        /// <summary>
        /// Ties the native channel registration to the handler count, so native callbacks are only
        /// registered while at least one managed handler exists.
        /// </summary>
        internal event EventHandler<ChannelChangedEventArgs> ChannelChanged
        {
            add
            {
                // A null backing event means this is the first handler, so the native callback is
                // registered before the handler is attached; when the service is disabled the
                // register call throws and the handler is not added.
                if (_channelChanged == null)
                    RegisterChannelChangeEvent();
                _channelChanged += value;
            }
            remove
            {
                _channelChanged -= value;
                // Once the last handler has been removed, the native callback is released.
                // Removing a handler that was never added leaves the event unchanged and can also
                // reach this call.
                if (_channelChanged == null)
                    UnRegisterChannelChangeEvent();
            }
        }

        private event EventHandler<ChannelChangedEventArgs> _channelChanged;

        /// <summary>
        /// Returns the flag cached by the constructor, so it does not reflect later changes to the
        /// system setting; CheckServiceEnabled reads the setting afresh.
        /// </summary>
        public bool GetServiceEnabled()
        {
            return isServiceEnabled;
        }

        /// <summary>
        /// Queries the system configuration on each call; the constructor stores its result in
        /// isServiceEnabled.
        /// </summary>
        internal bool CheckServiceEnabled()
        {
            return global::Tizen.TV.System.Config.system_info.GetCustomBoolean(service_fms_key);
        }
        /// <summary>
        /// Clears both callback lists before starting the native service, so entries from an
        /// earlier session can no longer be matched by late replies or events.
        /// </summary>
        internal bool InitService()
        {
            if (false == isServiceEnabled)
            {
                throw new NotImplementedException();
            }
            // The lists are emptied under the lock because native callbacks on other threads may
            // be scanning them at the same time.
            lock (m_ListLock)
            {
                if (m_CallbackList.Count > 0)
                {
                    m_CallbackList.Clear();
                }
                if (m_RequestCallbackList.Count > 0)
                {
                    m_RequestCallbackList.Clear();
                }
            }
            // The native result is returned unchanged; the lists are cleared even when the native
            // start fails.
            return global::Interop.BridgeAPI.CS_InitService();
        }

        /// <summary>
        /// Drops every pending request and subscription entry and then stops the native service;
        /// afterwards, replies for those requests find no entry and are only logged.
        /// </summary>
        internal bool FiniService()
        {
            if (false == isServiceEnabled)
            {
                throw new NotImplementedException();
            }
            lock (m_ListLock)
            {
                if (m_CallbackList.Count > 0)
                {
                    m_CallbackList.Clear();
                }
                if (m_RequestCallbackList.Count > 0)
                {
                    m_RequestCallbackList.Clear();
                }
            }
            return global::Interop.BridgeAPI.CS_FiniService();
        }

        /// <summary>
        /// Forwards both enum values to native code and returns its success flag; GetSourceAndModel
        /// reads them back through the ref parameters.
        /// </summary>
        internal bool SetSourceAndModel(ContextAwareSrcType srcType, ContextAwareModelType modelType)
        {
            if (false == isServiceEnabled)
            {
                throw new NotImplementedException();
            }
            return global::Interop.BridgeAPI.CS_SetSourceAndModel(srcType, modelType);
        }

        internal bool GetSourceAndModel(ref ContextAwareSrcType srcType, ref ContextAwareModelType modelType)
        {
            if (false == isServiceEnabled)
            {
                throw new NotImplementedException();
            }
            return global::Interop.BridgeAPI.CS_GetSourceAndModel(ref srcType, ref modelType);
        }

        /// <summary>
        /// Copies the native channel list string, frees the native buffer, and throws
        /// InvalidOperationException when the result is null, empty or whitespace; elementSize is
        /// filled in by native code through the ref parameter.
        /// </summary>
        internal bool GetChannelList(out string channelList, ref int elementSize)
        {
            if (false == isServiceEnabled)
            {
                throw new NotImplementedException();
            }
            // The string is copied before the buffer is freed, because _channelList must not
            // depend on native memory after FreeHGlobal.
            IntPtr _nativeHandlePtr = global::Interop.BridgeAPI.CS_GetChannelList(ref elementSize);
            string _channelList = Marshal.PtrToStringAnsi(_nativeHandlePtr);
            Marshal.FreeHGlobal(_nativeHandlePtr);
            _nativeHandlePtr = IntPtr.Zero;
            // A null pointer from native code becomes a null string here, so a failed native call
            // and an empty result both end in the exception.
            if (String.IsNullOrWhiteSpace(_channelList))
            {
                throw new global::System.InvalidOperationException("error! get most watched channel lists");
            }
            channelList = _channelList;
            return true;
        }

        /// <summary>
        /// Same copy, free and validate sequence as GetChannelList, for the current channel; on
        /// success the method returns true and on failure it throws.
        /// </summary>
        internal bool GetCurrentChannelInfo(out string channelInfo)
        {
            if (false == isServiceEnabled)
            {
                throw new NotImplementedException();
            }
            IntPtr _nativeHandlePtr = global::Interop.BridgeAPI.CS_GetCurrentChannelInfo();
            string _channelInfo = Marshal.PtrToStringAnsi(_nativeHandlePtr);
            Marshal.FreeHGlobal(_nativeHandlePtr);
            _nativeHandlePtr = IntPtr.Zero;
            if (String.IsNullOrWhiteSpace(_channelInfo))
            {
                throw new global::System.InvalidOperationException("error! get the current channel info");
            }
            channelInfo = _channelInfo;
            return true;
        }

        /// <summary>
        /// Throws InvalidOperationException when native code reports failure, so callers get no
        /// boolean to check.
        /// </summary>
        internal void RemoveChannelFromList(int major, int minor, ContextAwareSrcExtType srcExtType)
        {
            if (false == isServiceEnabled)
            {
                throw new NotImplementedException();
            }

            bool _ret = false;
            _ret = global::Interop.BridgeAPI.CS_RemoveChannelFromList(major, minor, srcExtType);
            if (false == _ret)
            {
                throw new global::System.InvalidOperationException("Failed RemoveChannelFromList");
            }
        }

        /// <summary>
        /// Same as RemoveChannelFromList, with serviceID passed to native code as well; the failure
        /// message is the same as in RemoveChannelFromList.
        /// </summary>
        internal void RemoveChannelFromListWithServiceID(int major, int minor, string serviceID, ContextAwareSrcExtType srcExtType)
        {
            if (false == isServiceEnabled)
            {
                throw new NotImplementedException();
            }

            bool _ret = false;
            _ret = global::Interop.BridgeAPI.CS_RemoveChannelFromListWithServiceID(major, minor, serviceID, srcExtType);
            if (false == _ret)
            {
                throw new global::System.InvalidOperationException("Failed RemoveChannelFromList");
            }
        }

        /// <summary>
        /// Creates a new native delegate on each registration and stores it in
        /// _channelChangedCallback, replacing the one kept from any earlier registration.
        /// </summary>
        private bool RegisterChannelChangeEvent()
        {
            if (false == isServiceEnabled)
            {
                throw new NotImplementedException();
            }
            // The lambda reads _channelChanged when the native event arrives, so handlers added
            // later also receive it; the sender passed to handlers is null.
            _channelChangedCallback = new global::Interop.BridgeAPI.ChannelChangedCallback((ContextAwareEventType EventType, String EventData, int EventSize, IntPtr UserData) =>
            {
                if (_channelChanged != null)
                    _channelChanged(null, new ChannelChangedEventArgs(EventType, EventData, EventSize));
            });
            // IntPtr.Zero is passed as native user data because the lambda reaches the instance's
            // event through its closure.
            return global::Interop.BridgeAPI.CS_RegisterChannelCallback(_channelChangedCallback, IntPtr.Zero);
        }

        /// <summary>
        /// Called from the event's remove accessor and from the finalizer.
        /// </summary>
        private bool UnRegisterChannelChangeEvent()
        {
            if (false == isServiceEnabled)
            {
                throw new NotImplementedException();
            }
            return global::Interop.BridgeAPI.CS_UnRegisterChannelCallback();
        }

        /// <summary>
        /// Fire-and-forget: the native call's result is not returned.
        /// </summary>
        internal void SetFirstscreenAction(string componentId, string jsonData)
        {
            if (false == isServiceEnabled)
            {
                throw new NotImplementedException();
            }

            global::Interop.BridgeAPI.CS_SetFirstscreenAction(componentId, jsonData);
        }
        /// <summary>
        /// Reads a fixed subject with an empty JSON object as input, and throws
        /// InvalidOperationException instead of returning a null or blank string.
        /// </summary>
        internal string GetVoiceGuideRecommandList()
        {
            if (false == isServiceEnabled)
            {
                throw new NotImplementedException();
            }

            string subjectId = "R/VoiceGuide/RecommandList";
            string inputJson = "{}";
            // Uses the same generic native read that Read uses, so the copy and free steps match.
            IntPtr _nativeHandlePtr = global::Interop.BridgeAPI.CS_ContextAware_Read(subjectId, inputJson);
            string nativeRetPath = Marshal.PtrToStringAnsi(_nativeHandlePtr);
            Marshal.FreeHGlobal(_nativeHandlePtr);
            _nativeHandlePtr = IntPtr.Zero;
            if (String.IsNullOrWhiteSpace(nativeRetPath))
            {
                throw new global::System.InvalidOperationException("error! get voice recommand list");
            }
            return nativeRetPath;
        }
        /// <summary>
        /// Unlike Write, this returns the native success flag.
        /// </summary>
        internal bool WriteItemList(string inputJson)
        {
            if (false == isServiceEnabled)
            {
                throw new NotImplementedException();
            }

            return global::Interop.BridgeAPI.CS_WriteItemList(inputJson);
        }

        /// <summary>
        /// Sends an empty JSON object to a fixed write subject; the native result is discarded.
        /// </summary>
        internal void ResetData()
        {
            if (false == isServiceEnabled)
            {
                throw new NotImplementedException();
            }

            string subjectId = "W/ContextAware/ResetData";
            string inputJson = "{}";
            global::Interop.BridgeAPI.CS_ContextAware_Write(subjectId, inputJson);
        }

        /// <summary>
        /// Read with "{}" as the input; unlike GetChannelList it does not validate the result.
        /// </summary>
        internal string Read(string subjectId)
        {
            if (false == isServiceEnabled)
            {
                throw new NotImplementedException();
            }

            string inputJson = "{}";
            IntPtr _nativeHandlePtr = global::Interop.BridgeAPI.CS_ContextAware_Read(subjectId, inputJson);
            string _outputJson = Marshal.PtrToStringAnsi(_nativeHandlePtr);
            Marshal.FreeHGlobal(_nativeHandlePtr);
            _nativeHandlePtr = IntPtr.Zero;
            // May be null when native code returns a null pointer; callers such as
            // ReadRecommendedList check for that.
            return _outputJson;
        }

        /// <summary>
        /// The general synchronous read used by every ReadXxx wrapper below; the caller supplies
        /// the JSON input.
        /// </summary>
        internal string Read(string subjectId, string inputJson)
        {
            if (false == isServiceEnabled)
            {
                throw new NotImplementedException();
            }

            IntPtr _nativeHandlePtr = global::Interop.BridgeAPI.CS_ContextAware_Read(subjectId, inputJson);
            string _outputJson = Marshal.PtrToStringAnsi(_nativeHandlePtr);
            Marshal.FreeHGlobal(_nativeHandlePtr);
            _nativeHandlePtr = IntPtr.Zero;
            return _outputJson;
        }

        /// <summary>
        /// Returns true whenever the service is enabled, because the result of the native write is
        /// not used.
        /// </summary>
        internal bool Write(string subjectId, string inputJson)
        {
            if (false == isServiceEnabled)
            {
                throw new NotImplementedException();
            }

            // The native return value, if any, is ignored here.
            global::Interop.BridgeAPI.CS_ContextAware_Write(subjectId, inputJson);
            return true;
        }

        /// <summary>
        /// Produces the positive id that Request passes to native code as user data and later
        /// matches in OnRequestCallback.
        /// </summary>
        internal int GenerateSeqId()
        {
            // Incrementing int.MaxValue wraps to int.MinValue in the default unchecked context;
            // that negative value is replaced by 1, so after 2147483647 the next id is 1 and 0 is
            // never returned.
            if (++reqId < 0)
            {
                reqId = 1;
            }
            return reqId;
        }

        /// <summary>
        /// Sends a fixed JSON input with a DataSize of 10; otherwise it behaves like the overload
        /// that takes inputJson.
        /// </summary>
        internal bool Request(string subjectId, RequestCallbackObject objCallback, IntPtr pData)
        {
            if (false == isServiceEnabled)
            {
                throw new NotImplementedException();
            }

            // Every request uses a fresh delegate that points to the static OnRequestCallback; the
            // entry added below keeps it reachable until the reply removes that entry.
            global::Interop.BridgeAPI.RequestCallback _cb = new global::Interop.BridgeAPI.RequestCallback(OnRequestCallback);
            Log.Info(LOG_TAG, "Input Subject : " + subjectId);
            // Fixed input sent with every request made through this overload.
            string inputJson = "{\"DataSize\" : 10}";
            int genId = GenerateSeqId();
            // The sequence number travels as the native user-data pointer, so the reply identifies
            // its request by value and not by any memory it points to. The caller's pData stays on
            // the managed side and is handed back to the callback.
            IntPtr uniqueId = new IntPtr(genId);
            bool ret = global::Interop.BridgeAPI.CS_ContextAware_Request(subjectId, inputJson, _cb, uniqueId);
            // The request is tracked only when native code accepts it, so a refused request leaves
            // no entry for OnRequestCallback to match.
            if (ret)
            {
                lock (m_ListLock)
                {
                    m_RequestCallbackList.Add(new ContextAwareRequestCallbackArgs(objCallback, _cb, subjectId, pData, uniqueId));
                }
            }
            else
            {
                Log.Info(LOG_TAG, "[Request]" + ret.ToString() + "API call failed. Request not registered");
            }
            return ret;
        }

        /// <summary>
        /// Shared by every RequestXxx wrapper; the reply arrives later through OnRequestCallback,
        /// which calls objCallback with pData.
        /// </summary>
        internal bool Request(string subjectId, string inputJson, RequestCallbackObject objCallback, IntPtr pData)
        {
            if (false == isServiceEnabled)
            {
                throw new NotImplementedException();
            }

            global::Interop.BridgeAPI.RequestCallback _cb = new global::Interop.BridgeAPI.RequestCallback(OnRequestCallback);
            Log.Info(LOG_TAG, "Input JSON : " + inputJson);
            Log.Info(LOG_TAG, "Input Subject : " + subjectId);
            int genId = GenerateSeqId();
            IntPtr uniqueId = new IntPtr(genId);
            bool ret = global::Interop.BridgeAPI.CS_ContextAware_Request(subjectId, inputJson, _cb, uniqueId);
            if (ret)
            {
                lock (m_ListLock)
                {
                    m_RequestCallbackList.Add(new ContextAwareRequestCallbackArgs(objCallback, _cb, subjectId, pData, uniqueId));
                }
            }
            else
            {
                Log.Info(LOG_TAG, "[Request]" + ret.ToString() + "API call failed. Request not registered");
            }
            return ret;
        }

        /// <summary>
        /// Returns false without calling native code when the same callback, subject and pData are
        /// already subscribed; otherwise it records the entry and returns the native subscribe
        /// result.
        /// </summary>
        internal bool Subscribe(string subjectId, SubscribeCallbackObject objCallback, IntPtr pData)
        {
            if (false == isServiceEnabled)
            {
                throw new NotImplementedException();
            }

            global::Interop.BridgeAPI.SubscribeCallback _cb = null;
            // The lambda captures its own variable, so each native notification passes along the
            // exact delegate that fired. OnSubscribeCallback compares that delegate with
            // ServiceCallback to find the right entry even when several entries share a subject.
            _cb = (s, e, u) => OnSubscribeCallback(_cb, s, e, u);
            // The duplicate check and the Add run under one lock, so no other thread can insert
            // the same triple between them.
            lock (m_ListLock)
            {
                for (int i = 0; i < m_CallbackList.Count; i++)
                {
                    if (m_CallbackList[i].APICallback == objCallback
                    && m_CallbackList[i].Subject == subjectId
                    && m_CallbackList[i].UserData == pData
                    )
                    {
                        Log.Error(LOG_TAG, "[Subscribe] Duplicated Subject and Callback" + subjectId);
                        return false;
                    }
                }
                // Storing _cb in the entry also keeps the delegate reachable for as long as the
                // subscription is listed.
                m_CallbackList.Add(new ContextAwareCallbackArgs(objCallback, _cb, subjectId, pData));
            }
            Log.Info(LOG_TAG, "Success to subscribe" + subjectId);
            // The native subscribe receives the caller's pData, which comes back as UserData in
            // OnSubscribeCallback.
            return global::Interop.BridgeAPI.CS_ContextAware_Subscribe(subjectId, _cb, pData);
        }

        /// <summary>
        /// Matches on the same triple that Subscribe uses for its duplicate check; returns false
        /// when no entry matches and otherwise returns the native unsubscribe result.
        /// </summary>
        internal bool Unsubscribe(string subjectId, SubscribeCallbackObject objCallback, IntPtr pData)
        {
            if (false == isServiceEnabled)
            {
                throw new NotImplementedException();
            }

            ContextAwareCallbackArgs found = null;
            lock (m_ListLock)
            {
                for (int i = 0; i < m_CallbackList.Count; i++)
                {
                    if (m_CallbackList[i].APICallback == objCallback
                    && m_CallbackList[i].Subject == subjectId
                    && m_CallbackList[i].UserData == pData
                    )
                    {
                        // Removal happens even when the native unsubscribe returns false.
                        found = m_CallbackList[i];
                        m_CallbackList.RemoveAt(i);
                        break;
                    }
                }
            }
            if (found != null)
            {
                // The stored delegate is passed, not a new one, so native code receives the same
                // instance it got at subscribe time.
                bool bRet = global::Interop.BridgeAPI.CS_ContextAware_Unsubscribe(subjectId, found.ServiceCallback, pData);
                Log.Info(LOG_TAG, "Success to unsubscribe Subject and Callback" + subjectId);
                return bRet;
            }
            Log.Error(LOG_TAG, "Unsubscribe fail, because cannot fine subject and callback");
            return false;
        }

        /// <summary>
        /// Subjects used by the Read and Request wrappers end in "Current" or name a list, while
        /// most Subscribe subjects end in "Changed"; these channel-list wrappers use the same path
        /// for all four operations.
        /// </summary>
        internal string ReadPrefChannelList(string inputJson)
        {
            return Read("Pref/Channel/List", inputJson);
        }

        internal bool RequestPrefChannelList(string inputJson, RequestCallbackObject objCallback, IntPtr pData)
        {
            return Request("Pref/Channel/List", inputJson, objCallback, pData);
        }
        /// <summary>
        /// Subscribe and Unsubscribe wrappers must use the same subject string, since Unsubscribe
        /// finds the entry by exact string equality.
        /// </summary>
        internal bool SubscribePrefChannelList(SubscribeCallbackObject objCallback, IntPtr pData)
        {
            return Subscribe("Pref/Channel/List", objCallback, pData);
        }

        internal bool UnsubscribePrefChannelList(SubscribeCallbackObject objCallback, IntPtr pData)
        {
            return Unsubscribe("Pref/Channel/List", objCallback, pData);
        }
        internal string ReadPrefChannelListByCurrentSource(string inputJson)
        {
            return Read("Pref/Channel/List/CurrentSource", inputJson);
        }

        internal bool RequestPrefChannelListByCurrentSource(string inputJson, RequestCallbackObject objCallback, IntPtr pData)
        {
            return Request("Pref/Channel/List/CurrentSource", inputJson, objCallback, pData);
        }

        internal string ReadPrefChannelListByCurrentSourceMRU(string inputJson)
        {
            return Read("Pref/Channel/List/CurrentSource/MRU", inputJson);
        }
        internal bool RequestPrefChannelListByCurrentSourceMRU(string inputJson, RequestCallbackObject objCallback, IntPtr pData)
        {
            return Request("Pref/Channel/List/CurrentSource/MRU", inputJson, objCallback, pData);
        }

        internal string ReadPrefChannelListWeekTimeTable(string inputJson)
        {
            return Read("Pref/Channel/List/WeekTimeTable", inputJson);
        }

        internal bool RequestPrefChannelListWeekTimeTable(string inputJson, RequestCallbackObject objCallback, IntPtr pData)
        {
            return Request("Pref/Channel/List/WeekTimeTable", inputJson, objCallback, pData);
        }

        internal bool SubscribePrefChannelListWeekTimeTable(SubscribeCallbackObject objCallback, IntPtr pData)
        {
            return Subscribe("Pref/Channel/List/WeekTimeTable", objCallback, pData);
        }

        internal bool UnsubscribePrefChannelListWeekTimeTable(SubscribeCallbackObject objCallback, IntPtr pData)
        {
            return Unsubscribe("Pref/Channel/List/WeekTimeTable", objCallback, pData);
        }

        internal string ReadPrefChannelListByServiceProvider(string inputJson)
        {
            return Read("Pref/Channel/List/ServiceProvider", inputJson);
        }

        internal bool RequestPrefChannelListByServiceProvider(string inputJson, RequestCallbackObject objCallback, IntPtr pData)
        {
            return Request("Pref/Channel/List/ServiceProvider", inputJson, objCallback, pData);
        }

        internal string ReadCurrentBroadcastProgram(string inputJson)
        {
            return Read("Ctx/Media/Broadcast/Program/Current", inputJson);
        }

        internal bool RequestCurrentBroadcastProgram(string inputJson, RequestCallbackObject objCallback, IntPtr pData)
        {
            return Request("Ctx/Media/Broadcast/Program/Current", inputJson, objCallback, pData);
        }

        /// <summary>
        /// Reading the current program uses the ".../Current" subject, while this subscription uses
        /// ".../Changed"; the two are separate native subjects.
        /// </summary>
        internal bool SubscribeBroadcastProgram(SubscribeCallbackObject objCallback, IntPtr pData)
        {
            return Subscribe("Ctx/Media/Broadcast/Program/Changed", objCallback, pData);
        }
        internal bool UnsubscribeBroadcastProgram(SubscribeCallbackObject objCallback, IntPtr pData)
        {
            return Unsubscribe("Ctx/Media/Broadcast/Program/Changed", objCallback, pData);
        }
        internal string ReadCurrentBroadcastStatus(string inputJson)
        {
            return Read("Ctx/Media/Broadcast/Status/Current", inputJson);
        }

        internal bool RequestCurrentBroadcastStatus(string inputJson, RequestCallbackObject objCallback, IntPtr pData)
        {
            return Request("Ctx/Media/Broadcast/Status/Current", inputJson, objCallback, pData);
        }
        internal bool SubscribeBroadcastStatus(SubscribeCallbackObject objCallback, IntPtr pData)
        {
            return Subscribe("Ctx/Media/Broadcast/Status/Changed", objCallback, pData);
        }
        internal bool UnsubscribeBroadcastStatus(SubscribeCallbackObject objCallback, IntPtr pData)
        {
            return Unsubscribe("Ctx/Media/Broadcast/Status/Changed", objCallback, pData);
        }
        internal string ReadCurrentSourceInfo(string inputJson)
        {
            return Read("Ctx/Media/Source/Info/Current", inputJson);
        }
        internal bool RequestCurrentSourceInfo(string inputJson, RequestCallbackObject objCallback, IntPtr pData)
        {
            return Request("Ctx/Media/Source/Info/Current", inputJson, objCallback, pData);
        }
        internal bool SubscribeSourceInfo(SubscribeCallbackObject objCallback, IntPtr pData)
        {
            return Subscribe("Ctx/Media/Source/Info/Changed", objCallback, pData);
        }
        internal bool UnsubscribeSourceInfo(SubscribeCallbackObject objCallback, IntPtr pData)
        {
            return Unsubscribe("Ctx/Media/Source/Info/Changed", objCallback, pData);
        }
        internal string ReadCurrentAppInfo(string inputJson)
        {
            return Read("Ctx/App/Info/Current", inputJson);
        }
        internal bool RequestCurrentAppInfo(string inputJson, RequestCallbackObject objCallback, IntPtr pData)
        {
            return Request("Ctx/App/Info/Current", inputJson, objCallback, pData);
        }
        internal bool SubscribeAppInfo(SubscribeCallbackObject objCallback, IntPtr pData)
        {
            return Subscribe("Ctx/App/Info/Changed", objCallback, pData);
        }
        internal bool UnsubscribeAppInfo(SubscribeCallbackObject objCallback, IntPtr pData)
        {
            return Unsubscribe("Ctx/App/Info/Changed", objCallback, pData);
        }
        internal string ReadCurrentVolumeLevel(string inputJson)
        {
            return Read("Ctx/Sound/Volume/Level/Current", inputJson);
        }
        internal bool RequestCurrentVolumeLevel(string inputJson, RequestCallbackObject objCallback, IntPtr pData)
        {
            return Request("Ctx/Sound/Volume/Level/Current", inputJson, objCallback, pData);
        }
        internal bool SubscribeVolumeLevel(SubscribeCallbackObject objCallback, IntPtr pData)
        {
            return Subscribe("Ctx/Sound/Volume/Level/Changed", objCallback, pData);
        }
        internal bool UnsubscribeVolumeLevel(SubscribeCallbackObject objCallback, IntPtr pData)
        {
            return Unsubscribe("Ctx/Sound/Volume/Level/Changed", objCallback, pData);
        }

        /// <summary>
        /// Subscription-only subject: no Read or Request wrapper here uses this path.
        /// </summary>
        internal bool SubscribeLKFSValue(SubscribeCallbackObject objCallback, IntPtr pData)
        {
            return Subscribe("Ctx/Sound/LKFS/Value", objCallback, pData);
        }

        internal bool UnsubscribeLKFSValue(SubscribeCallbackObject objCallback, IntPtr pData)
        {
            return Unsubscribe("Ctx/Sound/LKFS/Value", objCallback, pData);
        }

        internal string ReadCurrentSoundOutputStatus(string inputJson)
        {
            return Read("Ctx/Sound/Output/Status/Current", inputJson);
        }
        internal bool RequestCurrentSoundOutputStatus(string inputJson, RequestCallbackObject objCallback, IntPtr pData)
        {
            return Request("Ctx/Sound/Output/Status/Current", inputJson, objCallback, pData);
        }
        internal bool SubscribeSoundOutputStatus(SubscribeCallbackObject objCallback, IntPtr pData)
        {
            return Subscribe("Ctx/Sound/Output/Status/Changed", objCallback, pData);
        }
        internal bool UnsubscribeSoundOutputStatus(SubscribeCallbackObject objCallback, IntPtr pData)
        {
            return Unsubscribe("Ctx/Sound/Output/Status/Changed", objCallback, pData);
        }

        internal string ReadCurrentSoundOutputMode(string inputJson)
        {
            return Read("Ctx/Sound/Output/Mode/Current", inputJson);
        }

        internal bool RequestCurrentSoundOutputMode(string inputJson, RequestCallbackObject objCallback, IntPtr pData)
        {
            return Request("Ctx/Sound/Output/Mode/Current", inputJson, objCallback, pData);
        }
        internal bool SubscribeSoundOutputMode(SubscribeCallbackObject objCallback, IntPtr pData)
        {
            return Subscribe("Ctx/Sound/Output/Mode/Changed", objCallback, pData);
        }

        internal bool UnsubscribeSoundOutputMode(SubscribeCallbackObject objCallback, IntPtr pData)
        {
            return Unsubscribe("Ctx/Sound/Output/Mode/Changed", objCallback, pData);
        }


        internal string ReadCurrentSourceStatus(string inputJson)
        {
            return Read("Data/Source/Status/Current", inputJson);
        }
        internal bool RequestCurrentSourceStatus(string inputJson, RequestCallbackObject objCallback, IntPtr pData)
        {
            return Request("Data/Source/Status/Current", inputJson, objCallback, pData);
        }
        internal bool SubscribeSourceStatus(SubscribeCallbackObject objCallback, IntPtr pData)
        {
            return Subscribe("Data/Source/Status/Changed", objCallback, pData);
        }
        internal bool UnsubscribeSourceStatus(SubscribeCallbackObject objCallback, IntPtr pData)
        {
            return Unsubscribe("Data/Source/Status/Changed", objCallback, pData);
        }
        /// <summary>
        /// The same subject is used for subscribing here and for writing in WriteRawStreamingEvent.
        /// </summary>
        internal bool SubscribeStreamingEvent(SubscribeCallbackObject objCallback, IntPtr pData)
        {
            return Subscribe("Data/Streaming/Event", objCallback, pData);
        }
        internal bool UnsubscribeStreamingEvent(SubscribeCallbackObject objCallback, IntPtr pData)
        {
            return Unsubscribe("Data/Streaming/Event", objCallback, pData);
        }

        internal string ReadCurrentBrightnessLevel(string inputJson)
        {
            return Read("Ctx/Env/Brightness/Level/Current", inputJson);
        }
        internal bool RequestCurrentBrightnessLevel(string inputJson, RequestCallbackObject objCallback, IntPtr pData)
        {
            return Request("Ctx/Env/Brightness/Level/Current", inputJson, objCallback, pData);
        }
        internal bool SubscribeBrightnessLevel(SubscribeCallbackObject objCallback, IntPtr pData)
        {
            return Subscribe("Ctx/Env/Brightness/Level/Changed", objCallback, pData);
        }
        internal bool UnsubscribeBrightnessLevel(SubscribeCallbackObject objCallback, IntPtr pData)
        {
            return Unsubscribe("Ctx/Env/Brightness/Level/Changed", objCallback, pData);
        }

        internal bool RequestStatisticApp(string inputJson, RequestCallbackObject objCallback, IntPtr pData)
        {
            return Request("Data/Statistic/App", inputJson, objCallback, pData);
        }

        /// <summary>
        /// Passes the caller's JSON unchanged to Write, which returns true whenever the service is
        /// enabled.
        /// </summary>
        internal bool WriteRawStreamingEvent(string inputJson)
        {
            return Write("Data/Streaming/Event", inputJson);
        }

        /// <summary>
        /// Created on first access; the constructor runs CheckServiceEnabled once, so the enabled
        /// state is fixed from that moment on.
        /// </summary>
        internal static ContextAwareImpl Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ContextAwareImpl();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Private, so Instance is the only way to obtain the object.
        /// </summary>
        private ContextAwareImpl()
        {
            isServiceEnabled = CheckServiceEnabled();
        }

        /// <summary>
        /// If handlers are still attached when the object is finalized, the native channel callback
        /// is unregistered. UnRegisterChannelChangeEvent throws when the service is disabled, but
        /// handlers can only have been added when it was enabled.
        /// </summary>
        ~ContextAwareImpl()
        {
            if (_channelChanged != null)
            {
                UnRegisterChannelChangeEvent();
            }
        }

        /// <summary>
        /// The requester string is sent as the request's JSON input.
        /// </summary>
        internal bool RequestWeatherInfo(string szRequester, RequestCallbackObject objCallback, IntPtr pData)
        {
            return Request("Data/Weather/Forecast", szRequester, objCallback, pData);
        }
        internal bool WriteSelectedItem(string inputJson)
        {
            return Write("Raw/Setting/Selected/Item", inputJson);
        }
        /// <summary>
        /// Returns null for null or empty input without calling native code, "{error}" when the
        /// read gives nothing back, and the native JSON otherwise.
        /// </summary>
        internal string ReadRecommendedList(string inputJson)
        {
            // This early return comes before Read, so empty input does not throw even when the
            // service is disabled.
            if (string.IsNullOrEmpty(inputJson))
            {
                return null;
            }

            string error = "{error}";
            string recomJson = Read("Data/Setting/Recommended/List", inputJson);
            // Read returns null when native code returns a null pointer; that and an empty string
            // both map to the error marker.
            if (string.IsNullOrEmpty(recomJson))
            {
                return error;
            }
            return recomJson;
        }
        /// <summary>
        /// Unlike the other native calls, this one runs without checking isServiceEnabled; it may
        /// return null, with the same copy and free sequence as Read.
        /// </summary>
        internal string ReadHintList(string Requester, string input)
        {
            IntPtr _nativeHandlePtr = global::Interop.BridgeAPI.CS_ContextAware_ReadHintList(Requester, input);
            string _outputJson = Marshal.PtrToStringAnsi(_nativeHandlePtr);
            Marshal.FreeHGlobal(_nativeHandlePtr);
            _nativeHandlePtr = IntPtr.Zero;
            return _outputJson;
        }
        /// <summary>
        /// Only the entry whose own native delegate was invoked is called, so each subscriber
        /// receives each notification once, with its own user data.
        /// </summary>
        public static void OnSubscribeCallback(global::Interop.BridgeAPI.SubscribeCallback Invoked, string Subject, String EventData, IntPtr UserData)
        {
            // Matches are copied under the lock and called after it is released. User code
            // therefore never runs while the lock is held, and a callback can call Subscribe or
            // Unsubscribe without altering the list during the scan.
            List<ContextAwareCallbackArgs> matched = new List<ContextAwareCallbackArgs>();
            lock (m_ListLock)
            {
                for (int i = 0; i < m_CallbackList.Count; i++)
                {
                    if (m_CallbackList[i].ServiceCallback == Invoked)
                    {
                        matched.Add(m_CallbackList[i]);
                    }
                }
            }
            // Each matching entry's callback receives the native UserData, which is the pData
            // given at subscribe time.
            for (int i = 0; i < matched.Count; i++)
            {
                matched[i].APICallback(Subject, EventData, UserData);
            }
        }
        /// <summary>
        /// At most one pending request is completed per reply: the first entry whose UniqueId
        /// matches. It is removed before the caller's callback runs. A reply with no matching
        /// entry only logs.
        /// </summary>
        public static void OnRequestCallback(string Subject, String EventData, IntPtr UserData)
        {
            ContextAwareRequestCallbackArgs found = null;
            int remain;
            lock (m_ListLock)
            {
                for (int i = 0; i < m_RequestCallbackList.Count; i++)
                {
                    // UniqueId holds the sequence number from GenerateSeqId, so for example the
                    // reply carrying 7 completes only the request that was sent with id 7.
                    if (m_RequestCallbackList[i].UniqueId == UserData  )
                    {
                        found = m_RequestCallbackList[i];
                        m_RequestCallbackList.RemoveAt(i);
                        break;
                    }
                }
                remain = m_RequestCallbackList.Count;
            }
            if (found != null)
            {
                // The caller's own pData is passed to the callback, not the sequence id that
                // native code returned.
                found.APICallback(Subject, EventData, found.UserData);
            }
            Log.Info(LOG_TAG, "Finish RequestCallback, Remain Request List Size : " + remain);
        }
    }

    /// <summary>
    /// Immutable record of one pending request: the caller's callback and data, the native delegate
    /// kept alive while the request waits, the subject, and the id used to match the reply.
    /// </summary>
    internal class ContextAwareRequestCallbackArgs
    {
        private RequestCallbackObject mAPICallback;
        private global::Interop.BridgeAPI.RequestCallback mServiceCallback;
        private string mSubject;
        private IntPtr mUserData;
        /// <summary>
        /// The request's sequence number stored as a pointer value, compared by value in
        /// OnRequestCallback.
        /// </summary>
        private IntPtr mUniqueId;

        internal ContextAwareRequestCallbackArgs(RequestCallbackObject pAPICallback,
        global::Interop.BridgeAPI.RequestCallback pServiceCallback,
        string pSubject, IntPtr pUserData, IntPtr pUniqueId)
        {
            mAPICallback = pAPICallback;
            mServiceCallback = pServiceCallback;
            mSubject = pSubject;
            mUserData = pUserData;
            mUniqueId = pUniqueId;
        }

        internal RequestCallbackObject APICallback
        {
            get { return mAPICallback; }
        }

        internal global::Interop.BridgeAPI.RequestCallback ServiceCallback
        {
            get { return mServiceCallback; }
        }
        internal string Subject
        {
            get { return mSubject; }
        }
        internal IntPtr UserData
        {
            get { return mUserData; }
        }

        internal IntPtr UniqueId
        {
            get { return mUniqueId; }
        }
    }
}
