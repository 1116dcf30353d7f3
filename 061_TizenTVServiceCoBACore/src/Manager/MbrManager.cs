/*
 * Wraps the System.Mbr platform API for the rest of the service. It answers availability,
 * activity-name and key-map questions about external sources from an MbrCache, and runs every
 * direct platform query through FSTimeoutCall so that a hung call yields a fallback such as
 * Undefined, Invalid or null. Listeners are held as weak references and receive
 * MbrStateChangedEventArgs built by NotifyMbrStateChanged. Function and channel keys are sent to a
 * set-top box only when the requested source is already current; otherwise the request is parked
 * as the single deferred job, and the SOURCE config-change callback retries it on a worker task.
 * The singleton constructor creates the cache, registers the MBR event callback on its own thread
 * and subscribes to SOURCE changes, and the finalizer undoes both registrations.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using Tizen.TV.Service.CoBA.Common;
using static Tizen.TV.Service.CoBA.Common.FSConfigAdapter;
using static Tizen.TV.Service.CoBA.Common.FSLogger;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
    public sealed partial class MbrManager : Common.Singleton<MbrManager>, Common.IConfigStrListener
    {
        /// <summary>
        /// At most one pending key send exists: a new deferred request overwrites it, an immediate
        /// send clears it, and the SOURCE-change retry clears it after replaying it.
        /// </summary>
        private DeferredSendKey deferredJob = null;
        /// <summary>
        /// Selects which send routine the deferred job replays; the retry switch has no case for
        /// None, so a job of that type is cleared without sending anything.
        /// </summary>
        private enum SendKeyType
        {
            StbFunction,
            StbChannel,
            None,
        };

        /// <summary>
        /// Param layout depends on Type: for StbFunction, Param[0] holds an MbrKeyIndex; for
        /// StbChannel, Param[0] and Param[1] hold the major and minor numbers as boxed ints. The
        /// retry code unboxes them with exact casts, so the stored types must match.
        /// </summary>
        private class DeferredSendKey
        {
            public SourceType SourceType;
            public SendKeyType Type = SendKeyType.None;
            public object[] Param = new object[2];
        }

        // for MBR callback
        private Tizen.TV.System.Mbr.MBREventCallBack cbMbrStateChanged = null;

        // for cscore notification
        private List<WeakReference<IMbrStateChangedListener>> listMbrStateChangedNotify = new List<WeakReference<IMbrStateChangedListener>>();
        /// <summary>
        /// Static so the static lookup methods can use it; it is assigned in the constructor, which
        /// is why GetActivityIndexBySource checks it for null first.
        /// </summary>
        private static MbrCache cache = null;

        /// <summary>
        /// Lazily filled by CXCoreIRDelay; null means the value has not yet been read successfully.
        /// </summary>
        private static int? cxCoreIRDelay = null;
        #region singleton
        /// <summary>
        /// Cache creation and the callback thread share one try block, so if MbrCache throws, no
        /// callback thread starts; the SOURCE listener is still registered afterwards in either
        /// case.
        /// </summary>
        private MbrManager()
        {
            using (var ct = new Common.CheckTime("MbrManager:Initialize"))
            {
                try
                {
                    cache = new MbrCache();

                    // Registration with the platform runs on a separate thread so the constructor
                    // does not wait on System.Mbr.
                    Thread cbThread = new Thread(OnCallback);
                    cbThread.Start();
                }
                catch (Exception e)
                {
                    Common.FSLogger.Exception(e);
                }

                Common.FSConfigAdapter.GetInstance().RegisterConfigStrChanged(StrKey.SOURCE, (Common.IConfigStrListener)this);
            }
        }

        /// <summary>
        /// Runs once on the callback thread and registers only when the platform reports MBR
        /// support. The delegate is kept in cbMbrStateChanged so the finalizer can pass the same
        /// instance to UnregisterEventCallback.
        /// </summary>
        private void OnCallback()
        {
            Common.FSThread.SetName("FSMbrMgrCb");

            using (var ct = new Common.CheckTime("Mbr.RegisterEventCallback"))
            { 
                // register to get event from MBR
                try
                {
                    bool check = System.Mbr.Mbr.IsSupported();
                    Common.FSLogger.DebugC("Mbr.IsSupported %s1", check ? "T" : "F");
                    if (check == true)
                    {
                        cbMbrStateChanged = OnMbrStateChanged;
                        System.Mbr.Mbr.RegisterEventCallback(cbMbrStateChanged, IntPtr.Zero, System.Mbr.ReceiveType.ReceiveFromCECandIR);
                    }
                }
                catch (Exception e)
                {
                    // Resetting the field to null makes the finalizer skip unregistering a
                    // callback that was never registered.
                    Common.FSLogger.ErrorC("FAILED to register mbr callback.");
                    cbMbrStateChanged = null;
                }
            }
        }

        /// <summary>
        /// Unregisters the MBR callback only if registration succeeded, then removes the SOURCE
        /// config listener; failures are logged and do not escape the finalizer.
        /// </summary>
        ~MbrManager()
        {
            try
            {
                using (var ct = new Common.CheckTime("Mbr.UnregisterEventCallback"))
                {
                    if (cbMbrStateChanged != null)
                        System.Mbr.Mbr.UnregisterEventCallback(cbMbrStateChanged, IntPtr.Zero);
                }

                Common.FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(StrKey.SOURCE, (Common.IConfigStrListener)this);
            }
            catch (Exception e)
            {
                Common.FSLogger.Exception(e);
            }
            Common.FSLogger.DebugC("MbrManager has been destroyed.");
        }

        #endregion // #region singleton

        #region public interface
        /// <summary>
        /// Listeners are held weakly, so registration does not keep them alive. Duplicates are not
        /// checked, so a handler registered twice is notified twice per event.
        /// </summary>
        public void RegisterEventHandler(IMbrStateChangedListener handler)
        {
            lock (listMbrStateChangedNotify)
            {
                listMbrStateChangedNotify.Add(new WeakReference<IMbrStateChangedListener>(handler));
                Common.FSLogger.DebugC("RegisterEventHandler %s1 Total : %d1", handler.ToString(), listMbrStateChangedNotify.Count);
            }
        }

        /// <summary>
        /// Removes every entry pointing at this handler, including duplicates, and also prunes
        /// entries whose targets have been collected; this is the only place dead entries are
        /// removed from the list.
        /// </summary>
        public void UnregisterEventHandler(IMbrStateChangedListener handler)
        {
            lock (listMbrStateChangedNotify)
            {
                listMbrStateChangedNotify.RemoveAll(item => item.Get() == handler);
                listMbrStateChangedNotify.RemoveAll(item => item.Get() == null);
                Common.FSLogger.DebugC("UnregisterEventHandler %s1 Total : %d1", handler.ToString(), listMbrStateChangedNotify.Count);
            }
        }

        /// <summary>
        /// A source counts as available whenever the cache returns a non-null list for it; the
        /// number of entries in that list is not checked here.
        /// </summary>
        public bool IsAvailable(SourceType source)
        {
            var retValue = (cache.Get(source) != null);
            if (retValue)
            {
                Common.FSLogger.DebugC("[IsAvailable] %s1 is available !!!!", GetEnumName(source));
                return true;
            }
            else
            {
                Common.FSLogger.DebugC("[IsAvailable] %s1 is NOT available !!!!", GetEnumName(source));
                return false;
            }
        }

        /// <summary>
        /// Maps the HDMI port to its SourceType and defers to the source-based check.
        /// </summary>
        public bool IsAvailable(int hdmiPort)
        {
            return IsAvailable(SourceTypeConverter.GetHdmiSourceType(hdmiPort));
        }

        /// <summary>
        /// Returns the name of the first cache entry whose ActivityIndex matches. It returns null
        /// when the source is not cached or no entry matches.
        /// </summary>
        public string GetActivityName(SourceType source, int mbrActivityIndex)
        {
            List<MbrCacheEntry> list = cache.Get(source);

            if (list != null)
            {
                foreach (var item in list)
                {
                    if (item.ActivityIndex == mbrActivityIndex)
                    {
                        return item.ActivityName;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Same lookup as GetActivityName, but it returns the matching entry's SupportedKeyMap;
        /// null means the source or activity index is unknown.
        /// </summary>
        public bool[] GetSupportedKeyMap(SourceType source, int mbrActivityIndex)
        {
            List<MbrCacheEntry> list = cache.Get(source);

            if (list != null)
            {
                foreach (var item in list)
                {
                    if (item.ActivityIndex == mbrActivityIndex)
                    {
                        return item.SupportedKeyMap;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Only the first Optical entry is consulted; its ActivityName is used as the brand name,
        /// and null means no optical source is cached.
        /// </summary>
        public string GetOpticalSourceName()
        {
            List<MbrCacheEntry> list = cache.Get(SourceType.Optical);

            if (list != null && list.Count > 0)
            {
                Common.FSLogger.DebugC("Brand Name: %s1", list[0].ActivityName);

                return list[0].ActivityName;
            }
            else
            {
                Common.FSLogger.DebugC("There is no optical source");
                return null;
            }
        }

        // It should Return "SourceType" value.
        public SourceType GetLastConfiguredSTB()
        {
            // Undefined is the result on timeout, on a null info unit and on any exception.
            var retValue = SourceType.Undefined;

            System.Mbr.ActivityInfoUnit infoUnit = null;

            try
            {
                // infoUnit is captured by the lambda and written inside the timed call; it is read
                // afterwards only when Run reports that the call completed.
                bool isAliveMbrApi = Common.FSTimeoutCall.Run((obj) =>
                {
                    System.Mbr.Mbr.GetActivityInfoForLastStb(out infoUnit);
                }, null);

                if (isAliveMbrApi == false)
                {
                    Common.FSLogger.ErrorC("Timeout MBR GetActivityInfoForLastStb");
                    return SourceType.Undefined;
                }

                if (infoUnit == null)
                {
                    Common.FSLogger.DebugC("infoUnit is null");
                    return SourceType.Undefined;
                }
            }
            catch (Exception e)
            {
                Common.FSLogger.DebugC("FAILED to get MBR Activity Info => source : Last STB");
                return SourceType.Undefined;
            }

            // videoSource is cast straight to SourceType, so the platform's numeric source value
            // must line up with the enum.
            retValue = (SourceType)infoUnit.videoSource;

            return retValue;
        }

        /// <summary>
        /// Performs the same platform query as GetLastConfiguredSTB but returns both the source and
        /// the activity index. On timeout or exception the pair is Undefined and Invalid.
        /// </summary>
        public void GetLastConfiguredSTBInfo(out SourceType sourceType, out SourceMbrActivityIndex activityIndex)
        {
            var type = SourceType.Undefined;
            var index = SourceMbrActivityIndex.Invalid;

            try
            {
                bool isAliveMbrApi = Common.FSTimeoutCall.Run(obj =>
                    {
                        System.Mbr.ActivityInfoUnit infoUnit;
                        System.Mbr.Mbr.GetActivityInfoForLastStb(out infoUnit);
                        // Both values are copied inside the timed call into locals, and they reach
                        // the out parameters only when Run reports completion.
                        type = (SourceType)infoUnit.videoSource;
                        index = (SourceMbrActivityIndex)infoUnit.activityIndex;
                    }, null);

                if (isAliveMbrApi == false)
                {
                    Common.FSLogger.ErrorC("Timeout MBR GetActivityInfoForLastStb");
                    sourceType = SourceType.Undefined;
                    activityIndex = SourceMbrActivityIndex.Invalid;;
                }
                else
                {
                    sourceType = type;
                    activityIndex = index;
                }
            }
            catch (Exception e)
            {
                Common.FSLogger.DebugC("FAILED to get MBR Activity Info => source : Last STB");
                sourceType = SourceType.Undefined;
                activityIndex = SourceMbrActivityIndex.Invalid;;
            }
        }

        /// <summary>
        /// Returns 0 when the last STB is not a valid HDMI source, so callers receive 0 when no STB
        /// port is known.
        /// </summary>
        public int GetLastConfiguredSTBPort()
        {
            var lastSTB = GetLastConfiguredSTB();

            if (SourceManager.GetInstance().IsValidHdmiSource(lastSTB))
            {
                return SourceTypeConverter.GetHdmiPortIndex(lastSTB);
            }
            return 0;
        }

        /// <summary>
        /// The key is sent only if the source is current. Otherwise it is stored as the deferred
        /// job, replacing any earlier one, and replayed by the SOURCE-change handler. On the
        /// current-source path any stale deferred job is dropped so an older key is not replayed
        /// later.
        /// </summary>
        public void SendSTBFunctionKey(SourceType source, System.Mbr.MbrKeyIndex keyIndex)
        {
            if (CheckCurrentSource(source) == false)
            {
                Common.FSLogger.ErrorC("Source is changing. Set deferred job to wait for source changed.");

                deferredJob = new DeferredSendKey();
                deferredJob.Type = SendKeyType.StbFunction;
                deferredJob.SourceType = source;
                deferredJob.Param[0] = keyIndex;

                return;
            }
            else
                deferredJob = null;

            // send key
            SendFunctionKey(source, keyIndex);

            return;
        }

        // for Tuner or Optical sources that has channel numbers
        public void SendSTBChannelKey(SourceType source, int channelMajor, int channelMinor = 0)
        {
            // Follows the same defer-or-send rule as SendSTBFunctionKey. For example,
            // SendSTBChannelKey(src, 7) while src is not current stores Param as {7, 0} because
            // the minor number defaults to 0.
            if (CheckCurrentSource(source) == false)
            {
                Common.FSLogger.ErrorC("Source is changing. set deferred job.");

                deferredJob = new DeferredSendKey();
                deferredJob.Type = SendKeyType.StbChannel;
                deferredJob.SourceType = source;
                deferredJob.Param[0] = channelMajor;
                deferredJob.Param[1] = channelMinor;

                return;
            }
            else
                deferredJob = null;

            //  Send key
            SendChannelKeyWithSourceType(source, channelMajor, channelMinor);

            return;
        }
        #endregion

        #region private implementation

        /// <summary>
        /// obj.param must be an object[] of {ActivityModifyType, source string, old source string}.
        /// A null string becomes "-1", so it parses to (SourceType)(-1). Parsing uses
        /// NumberStyles.Any with the invariant culture: "5" yields (SourceType)5, and surrounding
        /// spaces are accepted.
        /// </summary>
        private void NotifyMbrStateChanged(Common.FSEventManager.Object obj)
        {
            try
            {
                //make event argument
                MbrStateChangedEventArgs eventArgs = new MbrStateChangedEventArgs();
                System.Mbr.ActivityModifyType modifyType = (System.Mbr.ActivityModifyType)((object[])obj.param)[0];
                String source = (String)((object[])obj.param)[1] ?? "-1";
                String oldSource = (String)((object[])obj.param)[2] ?? "-1";

                switch ((System.Mbr.ActivityModifyType)((object[])obj.param)[0])
                {
                    // Only ADD, DELETE and MODIFY fill Source, and only MODIFY fills OldSource.
                    // The optical and codeset cases leave both at their defaults, and an unlisted
                    // modify type also leaves EventType at its default.
                    case System.Mbr.ActivityModifyType.ADD:
                        eventArgs.EventType = MbrStateEvent.ADD;
                        eventArgs.Source = (SourceType)Int32.Parse(source, NumberStyles.Any, CultureInfo.InvariantCulture);
                        break;
                    case System.Mbr.ActivityModifyType.DELETE:
                        eventArgs.EventType = MbrStateEvent.DELETE;
                        eventArgs.Source = (SourceType)Int32.Parse(source, NumberStyles.Any, CultureInfo.InvariantCulture);
                        break;
                    case System.Mbr.ActivityModifyType.MODIFY:
                        eventArgs.EventType = MbrStateEvent.MODIFY;
                        eventArgs.Source = (SourceType)Int32.Parse(source, NumberStyles.Any, CultureInfo.InvariantCulture);
                        eventArgs.OldSource = (SourceType)Int32.Parse(oldSource, NumberStyles.Any, CultureInfo.InvariantCulture);
                        break;
                    case System.Mbr.ActivityModifyType.OPTICAL_ADD:
                        eventArgs.EventType = MbrStateEvent.OPTICAL_ADD;
                        break;
                    case System.Mbr.ActivityModifyType.OPTICAL_DELETE:
                        eventArgs.EventType = MbrStateEvent.OPTICAL_DELETE;
                        break;
                    case System.Mbr.ActivityModifyType.UPDATED_CODESET:
                        eventArgs.EventType = MbrStateEvent.UPDATED_CODESET;
                        break;
                }

                // create list for notification
                var listNotification = new List<IMbrStateChangedListener>();

                // Live listeners are snapshotted under the lock and called outside it. A listener
                // can then register or unregister from its own callback without altering the list
                // being enumerated, and other threads are not held up while listeners run.
                lock (listMbrStateChangedNotify)
                {
                    foreach (var item in listMbrStateChangedNotify)
                    {
                        IMbrStateChangedListener mbrStateListener;
                        item.TryGetTarget(out mbrStateListener);
                        {
                            if (mbrStateListener != null)
                                listNotification.Add(mbrStateListener);
                        }
                    }
                }

                using (var ct = new Common.CheckTime($"Notifying MbrStateChanged Event [{eventArgs.EventType}, {eventArgs.Source}, {eventArgs.OldSource}]"))
                {
                    foreach (var item in listNotification)
                    {
                        // The try block surrounds this loop, so an exception thrown by one
                        // listener stops delivery to the listeners after it.
                        item.OnMbrStateChanged(eventArgs);
                    }
                }
            }
            catch (Exception e)
            {
                // Null, malformed or out-of-range source strings from Int32.Parse are logged as
                // data-format errors; everything else is logged as a full exception.
                if (e is ArgumentNullException || e is FormatException || e is OverflowException)
                {
                    Common.FSLogger.ErrorC("MBR Event Data Format Error !!!! %s1", e.Message);
                }
                else
                {
                    Common.FSLogger.Exception(e);
                }
            }
        }

        /// <summary>
        /// Queries the platform directly, with no cache involved. It returns null on timeout or
        /// exception, and whatever the platform supplied otherwise, which may itself be null.
        /// </summary>
        public static System.Mbr.ActivityInfoUnit GetMbrActivityInfoBySourceForStb(SourceType source)
        {
            System.Mbr.ActivityInfoUnit activityInfoUnit = null;

            try
            {
                bool isAliveMbrApi = Common.FSTimeoutCall.Run((obj) =>
                {
                    System.Mbr.Mbr.GetActivityInfoBySourceForStb((int)source, out activityInfoUnit);
                }, null);

                if (isAliveMbrApi == false)
                {
                    Common.FSLogger.ErrorC("Timeout MBR GetActivityInfoBySourceForStb => source: %s1", GetEnumName(source));
                    activityInfoUnit = null;
                }
            }
            catch (Exception e)
            {
                Common.FSLogger.DebugC("FAILED to get MBR Activity Info => source :%s1", GetEnumName(source));
            }

            return activityInfoUnit;
        }

        /// <summary>
        /// The cache answers only when it holds exactly one entry for the source. With zero or
        /// several entries, for example two activities on one source, the platform is queried
        /// instead. Invalid is returned on timeout, a null info unit or an exception.
        /// </summary>
        public static SourceMbrActivityIndex GetActivityIndexBySource(SourceType source)
        {

            try
            {
                if (cache != null)
                {
                    var item = cache.Get(source);
                    if (item?.Count == 1)
                    {
                        Common.FSLogger.InfoC("From Cache => source: %s1, index: %d1", GetEnumName(source), item[0].ActivityIndex);
                        return (SourceMbrActivityIndex)item[0].ActivityIndex;
                    }
                }

                System.Mbr.ActivityInfoUnit activityInfoUnit = null;
                bool isAliveMbrApi = Common.FSTimeoutCall.Run((obj) =>
                {
                    System.Mbr.Mbr.GetActivityInfoBySource((int)source, out activityInfoUnit);
                }, null);

                if (isAliveMbrApi == false)
                {
                    Common.FSLogger.ErrorC("Timeout MBR GetActivityInfoBySource => source: %s1",GetEnumName(source));
                    return SourceMbrActivityIndex.Invalid;
                }

                if (activityInfoUnit == null)
                {
                    Common.FSLogger.ErrorC("activityInfoUnit is null");
                    return SourceMbrActivityIndex.Invalid;
                }

                return (SourceMbrActivityIndex)activityInfoUnit.activityIndex;
            }
            catch (Exception e)
            {
                Common.FSLogger.Exception(e);
                return SourceMbrActivityIndex.Invalid;
            }
        }

        /// <summary>
        /// Asks the platform for the activity currently in use. There is no cache step, and Invalid
        /// is returned on timeout, a null info unit or an exception.
        /// </summary>
        public static SourceMbrActivityIndex GetCurrentActivityIndex()
        {
            try
            {
                System.Mbr.ActivityInfoUnit activityInfoUnit = null;

                bool isAliveMbrApi = Common.FSTimeoutCall.Run((obj) =>
                {
                    System.Mbr.Mbr.GetCurrentActivityInfo(out activityInfoUnit);
                }, null);

                if (isAliveMbrApi == false)
                {
                    Common.FSLogger.ErrorC("Timeout MBR GetCurrentActivityIndex");
                    return SourceMbrActivityIndex.Invalid;
                }

                if (activityInfoUnit == null)
                {
                    Common.FSLogger.ErrorC("activityInfoUnit is null");
                    return SourceMbrActivityIndex.Invalid;
                }

                return (SourceMbrActivityIndex)activityInfoUnit.activityIndex;
            }
            catch (Exception e)
            {
                Common.FSLogger.Exception(e);
                return SourceMbrActivityIndex.Invalid;
            }
        }

        /// <summary>
        /// Takes the raw source number and reports nothing back to the caller; timeouts and
        /// exceptions are only logged.
        /// </summary>
        public static void Powersync(int sourceType)
        {
            try
            {
                bool isAliveMbrApi = Common.FSTimeoutCall.Run((obj) =>
                {
                    System.Mbr.Mbr.Powersync(sourceType);
                }, null);

                if (isAliveMbrApi == false)
                {
                    Common.FSLogger.ErrorC("Timeout MBR Powersync => source: %d1", sourceType);
                    return;
                }
            }
            catch (Exception e)
            {
                Common.FSLogger.ErrorC("FAILED to Powersync => source :%d1", sourceType);
                return;
            }
        }

        /// <summary>
        /// Decides whether the given source is current by reading the SOURCE config value first.
        /// JSON values supply uuid and source_type, the latter upper-cased. A plain value is
        /// upper-cased as the source type but has no uuid, so it always falls back to TVService.
        /// Any exception, such as bad JSON or an unknown enum name, leaves currentSource Undefined.
        /// </summary>
        public bool CheckCurrentSource(SourceType source)
        {
            var currentSource = SourceType.Undefined;

            try
            {
                // Check source through CXAPP configurations
                string value;
                Common.FSConfigAdapter.GetInstance().GetConfigStr(StrKey.SOURCE, out value);

                Common.FSLogger.DebugC("Check Source %s1, currentSource %s2", GetEnumName(source), value);

                string strUuid = null;
                string strSourceType = null;
                if (!String.IsNullOrEmpty(value))
                {
                    if (value.StartsWith("{"))
                    {
                        using (var json = new JsonMap())
                        {
                            json.Parse(value);

                            strUuid = json.GetValueStr(json.GetNode("uuid"));
                            strSourceType = json.GetValueStr(json.GetNode("source_type"))?.ToUpperInvariant();
                        }
                    }
                    else
                    {
                        strSourceType = value.ToUpperInvariant();
                    }
                }

                // Falls back to TVService when the config value is empty, is not JSON, or lacks
                // uuid or source_type. In that branch the source returned by a successful query
                // (result 1) is matched by name against the requested source.
                if (String.IsNullOrEmpty(strSourceType) ||
                    String.IsNullOrEmpty(strUuid))
                {
                    // Check source through TVSService API
                    var tvsSource = SourceType.Undefined;
                    int retValue = 0;

                    // The return value of Run is ignored. retValue stays 0 when the timed call
                    // does not finish, so a timeout is logged like any other failed query.
                    Common.FSTimeoutCall.Run((object obj)=>
                    {
                        using (var i = Broadcast.TVService.TVServiceAPI.Instance().CreateSourceControl())
                        {
                            retValue = i.GetCurrentSourceInfo(ref tvsSource);
                        }
                    }, null);

                    if (retValue != 1)
                    {
                        Common.FSLogger.ErrorC("[checking source: %s1] GetCurrentSourceInfo failed.  result : %d1", GetEnumName(source), retValue);
                    }
                    else
                    {
                        currentSource = tvsSource;
                    }
                }
                else if (strSourceType == "TV-SERVICE")
                {
                    // Strips the prefix from the uuid and parses the rest as a case-insensitive
                    // enum name: a uuid of "SOURCE_TYPE_X" yields the member named X. When
                    // source_type is anything other than TV-SERVICE and a uuid is present,
                    // currentSource stays Undefined.
                    currentSource = (SourceType)Enum.Parse(typeof(SourceType), strUuid.Replace("SOURCE_TYPE_", ""), true);
                }
            }
            catch (Exception e)
            {
                Common.FSLogger.Error(e);
            }

            if (currentSource == source)
            {
                Common.FSLogger.InfoC("%s1 is current source", GetEnumName(currentSource));
            }
            else
            {
                Common.FSLogger.InfoC("Need to change source. current source: %s1 vs check source: %s2", GetEnumName(currentSource), GetEnumName(source));
            }

            return (currentSource == source);
        }

        /// <summary>
        /// Acts only on SOURCE changes while a deferred job exists. The worker task checks the
        /// source up to five times, 100 ms apart, with delayStep counting down from 5 to 1 as the
        /// logged retry number. deferredJob is re-read on each pass, so a job replaced during the
        /// wait is the one that gets sent.
        /// </summary>
        void IConfigStrListener.OnChange(StrKey key, string changedValue)
        {
            Common.FSLogger.DebugC("[Key changed] %s1", GetEnumName(key));

            if (key == StrKey.SOURCE && deferredJob != null)
            {
                Common.FSParallelThread.Task((o) =>
                {
                    try
                    {
                        int delayStep = 5;
                        do
                        {
                            if (CheckCurrentSource(deferredJob.SourceType))
                            {
                                Common.FSLogger.InfoC("[retry:%d1] Send deferred send key action.", delayStep);

                                switch (deferredJob.Type)
                                {
                                    case SendKeyType.StbFunction:
                                        SendFunctionKey(deferredJob.SourceType, (System.Mbr.MbrKeyIndex)deferredJob.Param[0]);
                                        break;
                                    case SendKeyType.StbChannel:
                                        SendChannelKeyWithSourceType(deferredJob.SourceType, (int)deferredJob.Param[0], (int)deferredJob.Param[1]);
                                        break;
                                }
                                // Cleared after replay so later SOURCE changes do not resend the
                                // same key.
                                deferredJob = null;
                                return null;
                            }

                            Common.FSLogger.InfoC("[retry:%d1] Delayed...", delayStep);
                            delayStep--;
                            Thread.Sleep(100);
                        } while (delayStep > 0);

                        // Reached only after all five checks fail; the deferred job is left in
                        // place, so the next SOURCE change starts another round of retries.
                        Common.FSLogger.ErrorC("Failed to send deferred key");
                    }
                    catch (Exception e)
                    {
                        Common.FSLogger.Exception(e);
                    }
                    return null;

                }, null, false, 5000);
            }
        }

        /// <summary>
        /// Looks up the STB activity, then picks firstDeviceType for Single activity mode and
        /// secondDeviceType for every other mode. The IR delay sleeps inside the timed call, so it
        /// counts toward that call's time limit.
        /// </summary>
        private void SendFunctionKey(SourceType source, System.Mbr.MbrKeyIndex keyIndex)
        {
            var infoUnit = GetMbrActivityInfoBySourceForStb(source);
            if (infoUnit == null)
            {
                Common.FSLogger.ErrorC("[STB send function key] FAILED to get MbrActivityInfo.");
                return;
            }

            bool isAliveMbrApi = Common.FSTimeoutCall.Run((o) =>
            {
                System.Mbr.MbrDeviceType deviceType;
                if (infoUnit.activityMode == System.Mbr.MbrActivityMode.Single)
                {
                    deviceType = infoUnit.firstDeviceType;
                }
                else
                {
                    deviceType = infoUnit.secondDeviceType;
                }

                if (BPI.BPIFactory.GetInstance().RemoteType() == BPI.RemoteType.IR)
                {
                    Common.FSLogger.DebugC("Remote type is IR. Delay sending key (%d1ms)", CXCoreIRDelay);

                    Thread.Sleep((int)CXCoreIRDelay);
                }

                System.Mbr.Mbr.SendKeyIndex(keyIndex, deviceType, false);
            }, null);

            if (isAliveMbrApi == false)
            {
                Common.FSLogger.ErrorC("Timeout MBR SendKeyIndex");
            }
            else
            {
                Common.FSLogger.ErrorC("[STB send function key] Success ( %s1 , %s2 )", GetEnumName(source), GetEnumName(keyIndex));
            }
        }

        /// <summary>
        /// Unlike SendFunctionKey, no activity lookup is done; the source is passed to the platform
        /// as its integer value together with both channel numbers.
        /// </summary>
        private void SendChannelKeyWithSourceType(SourceType source, int channelMajor, int channelMinor)
        {
            bool isAliveMbrApi = Common.FSTimeoutCall.Run((o) =>
            {
                if (BPI.BPIFactory.GetInstance().RemoteType() == BPI.RemoteType.IR)
                {
                    Common.FSLogger.DebugC("Remote type is IR. Delay sending key (%d1ms)", CXCoreIRDelay);

                    Thread.Sleep((int)CXCoreIRDelay);
                }

                System.Mbr.Mbr.SendChannelNumberWithSourceType(channelMajor, channelMinor, (int)source);
            }, null);

            if (isAliveMbrApi == false)
            {
                Common.FSLogger.ErrorC("Timeout MBR SendChannelNumberWithSourceType");
            }
            else
            {
                Common.FSLogger.ErrorC("[STB send channel key] Success ( %s1, %d1-%d2 )", GetEnumName(source), channelMajor, channelMinor);
            }
        }
        #endregion

        /// <summary>
        /// Reads the custom integer once and caches it for later calls. On an exception it returns
        /// 75 ms without caching, so the next access tries the read again; two failed reads both
        /// yield 75.
        /// </summary>
        private static int CXCoreIRDelay
        {
            get
            {
                if (cxCoreIRDelay == null)
                {
                    try
                    {
                        string prop_name = "com.quavilor/featureconf/cx_core.ir.stb_ott_delay";

                        int delay = System.Config.system_info.GetCustomInt(prop_name);

                        Common.FSLogger.DebugC("[cx_core.ir.stb_ott_delay|%d1]", delay);

                        cxCoreIRDelay = new int?(delay);
                    }
                    catch (Exception e)
                    {
                        Common.FSLogger.ErrorC("Exception:[cxCoreIRDelay] - %s1", e.Message);
                        return 75;

                    }
                }

                return (int)cxCoreIRDelay;
            }
        }
    }
}
