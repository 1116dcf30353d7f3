/*
 * Tracks whether one input source, described by a "TYPE" or "TYPE/UID" string and a list of app
 * IDs, is the one currently on screen, and notifies an ICurrentSource listener when that changes.
 * The constructor records the source, adds it to CurrentSourceInfo and subscribes to several vconf
 * keys and a custom Vdb key; each notification goes to UpdateCurrentSource. UpdateCurrentSource
 * runs at most one check at a time on a worker task and folds requests that arrive during a run
 * into a single rerun. A check compares the fullscreen app ID, which is shared by all instances,
 * with the app ID lists and, where needed, parses the current_source value to match type and UID.
 * The result is stored in IsCurrent and CurrentSourceInfo and, when it changed, posted through
 * FSEventManager to the listener. Dispose undoes the subscriptions, drops the listener and removes
 * the CurrentSourceInfo entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Globalization;

using Tizen.TV.System;
using Tizen.TV.System.Mbr;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.Types;

using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
    /// <summary>
    /// Keeps its CurrentSourceInfo entry keyed by the interest source's SourceID string, so any
    /// change of SourceID has to remove the old key and add the new one.
    /// </summary>
    sealed class CurrentSourceMonitor : CurrentSourceInfo, IDisposable, IChangeValue
    {
        /// <summary>
        /// Fullscreen app key used instead of VCONF_FULLSCREEN_APPID when visual controller support
        /// is on and the running state is not "conflict".
        /// </summary>
        const string VCONF_VS_TOP_APP_ID = "memory/visualcontroller/vs_top_app_id";
        /// <summary>
        /// Read only by IsVirtualControllerConfict to decide which fullscreen key is authoritative.
        /// </summary>
        const string VCONF_VS_RUNNING_STATE = "memory/visualcontroller/running_state";
        const string VCONF_FULLSCREEN_APPID = "memory/appfw/current_fullscreen_appid";
        const string VCONF_LAST_SERVICE = "memory/volt/last_service";
        const string VCONF_CURRENT_SOURCE = "memory/eden/source/current_source";
        /// <summary>
        /// Integer key, so OnVconfCallback reads intValue for it instead of strValue.
        /// </summary>
        const string VCONF_CURRENT_MBR_ACTIVITY_INDEX = "db/mbr/activityindex";

        /// <summary>
        /// Not referenced in this class; refresh requests come through VDB_CUSTOM_REFRESH.
        /// </summary>
        const string REQUEST_TO_REFRESH = "refresh";
        const int TIME_1SEC_TO_MSEC = 1000;
        /// <summary>
        /// 5000 ms timeout for the worker task and for each FSTimeoutCall into the TV service and
        /// Mbr.
        /// </summary>
        const int TIMEOUT_MSEC = TIME_1SEC_TO_MSEC * 5;

        /// <summary>
        /// Sentinel returned by GetMbrCurrentActivityIndex when no index was read; an HDMI interest
        /// source without a UID counts as current only at this value.
        /// </summary>
        const int NONE_ACTIVITY_INDEX = -2;

        // Custom Methode, Keys
        const string VDB_CUSTOM_REFRESH = "refresh_CurrentSourceMonitor";

        /// <summary>
        /// Static, so the lock and the fullscreen app ID below are shared by every monitor
        /// instance.
        /// </summary>
        static object lockForFullscreenAppID = new object();
        /// <summary>
        /// Last known fullscreen app ID; empty until the first monitor seeds it from config.
        /// </summary>
        static string fullscreenAppID = "";

        //This part is internal black list(check influence with currentsource). 
        //This is irrelavant with whether a source to use mute/unmuteonfidence or not.
        //IR : indicationForForeground
        static readonly List<string> currentSourceMonitorBlackList = new List<string>() {
             "com.quavilor.tv.csfs"
        };

        /// <summary>
        /// Short name of the creating source file, used only in logs.
        /// </summary>
        public string Caller
        {
            get { return caller; }
            private set
            {
                // Keeps only the text after the last slash or backslash, so "src/Manager/Foo.cs"
                // becomes "Foo.cs"; a null or empty value leaves the previous caller untouched.
                if (!string.IsNullOrEmpty(value)) caller = value.Split('\\', '/')[value.Split('\\', '/').Length - 1];
            }
        }

        /// <summary>
        /// Parsed form of a source ID string: the part before the first '/' picks the SourceType
        /// and the rest becomes UID.
        /// </summary>
        class Source
        {
            /// <summary>
            /// Undefined when the type part does not name a SourceType value.
            /// </summary>
            public SourceType Type { get; private set; } = SourceType.Undefined;
            public string UID { get; private set; } = null;
            public string SourceID { get; private set; } = null;

            /// <summary>
            /// The source ID must be non-null, since UpdateSourceID calls IndexOf on it.
            /// </summary>
            public Source(string sourceID)
            {
                UpdateSourceID(sourceID);
            }

            /// <summary>
            /// Example: "HDMI1/2" gives Type HDMI1 and UID "2"; "TVPLUS" becomes Type TV with a
            /// null UID; only the first slash splits, so "USB/a/b" gives UID "a/b". Parsing ignores
            /// case, and an unknown type is logged and stored as Undefined.
            /// </summary>
            public void UpdateSourceID(string sourceID)
            {
                SourceID = sourceID;
                var index = sourceID.IndexOf('/');
                string t = sourceID;
                if (index != -1)
                {
                    t = sourceID.Substring(0, index);
                    UID = sourceID.Substring(index + 1);
                }
                else
                {
                    UID = null;
                }

                // TVPLUS sources are treated as the TV type for all matching.
                if( t.Equals("TVPLUS"))
                {
                    t = "TV";
                }

                if (Enum.TryParse(t, true, out SourceType sourceType))
                {
                    Type = sourceType;
                }
                else
                {
                    Type = SourceType.Undefined;
                    FSLogger.Exception(new Exception("Unsupported SourceType: " + t));
                }
                FSLogger.DebugC("[{0}] Source Info : {1}|{2}|{3}", Type, SourceID, Type, UID);
            }

            /// <summary>
            /// Uses the normalized type, so "tvplus/x" prints as "TV/x" rather than echoing
            /// SourceID.
            /// </summary>
            public override string ToString()
            {
                if (string.IsNullOrEmpty(UID))
                {
                    return Type.ToString();
                }
                else
                {
                    return $"{Type}/{UID}";
                }
            }
        }

        /// <summary>
        /// Result of the last completed check; false from construction until the first check
        /// finishes, since the constructor does not start one.
        /// </summary>
        public bool IsCurrent { get; private set; } = false;
        /// <summary>
        /// True when the TV source is current and last_service is "vc-service"; a change in this
        /// flag alone also notifies the listener.
        /// </summary>
        bool isVCService = false;

        /// <summary>
        /// running and retry are read and written only under autolock and implement the
        /// one-check-at-a-time rule.
        /// </summary>
        private bool running = false;
        private bool retry = false;
        private object autolock = new object();
        private Source interestSource = null;
        /// <summary>
        /// Fullscreen app IDs that can make the source current on their own, subject to
        /// NeedToCheckMore.
        /// </summary>
        private List<string> interestAppIDs = new List<string>();
        /// <summary>
        /// Extra app IDs that never mark the source current by themselves; they only lead on to the
        /// current_source check.
        /// </summary>
        private List<string> additionalAppIDs = null;
        /// <summary>
        /// Serializes listener calls from the event dispatch against Dispose clearing the listener.
        /// </summary>
        private object lockForCurrentSource = new object();
        private ICurrentSource listener = null;

        private string caller = null;

        /// <summary>
        /// SetInterestInformation must run before CurrentSourceInfo.Add because Add reads
        /// interestSource.SourceID.
        /// </summary>
        public CurrentSourceMonitor(string sourceID, List<string> appIDs, ICurrentSource listener, [CallerFilePath] string filepath = null)
        {
            Caller = filepath;
            if (listener == null) FSLogger.Exception(new Exception($"[{interestSource?.Type}] listener cannot be NULL (from:{Caller}|{sourceID})"));
            this.listener = listener;

            SetInterestInformation(sourceID, appIDs);

            CurrentSourceInfo.Add(interestSource.SourceID);

            Vconf.NotifyKeyChanged(VCONF_FULLSCREEN_APPID, OnVconfCallback, IntPtr.Zero);
            if (FSSystemProperty.IsVisualControllerSupport)
            {
                Vconf.NotifyKeyChanged(VCONF_VS_TOP_APP_ID, OnVconfCallback, IntPtr.Zero);
            }
            // Seeds the shared fullscreen app ID from config if no instance has set it yet.
            UpdateFullScreenAppID("");

            Vconf.NotifyKeyChanged(VCONF_LAST_SERVICE, OnVconfCallback, IntPtr.Zero);
            Vconf.NotifyKeyChanged(VCONF_CURRENT_SOURCE, OnVconfCallback, IntPtr.Zero);
            Vconf.NotifyKeyChanged(VCONF_CURRENT_MBR_ACTIVITY_INDEX, OnVconfCallback, IntPtr.Zero);

            // Lets other code ask monitors to refresh through the VDB_CUSTOM_REFRESH key, handled
            // in OnChangeValue(string, object).
            Singleton<Vdb>.GetInstance().RegisterListener(VDB_CUSTOM_REFRESH, this /* IChangeValue */);
        }
        #region Disposable Pattern
        ~CurrentSourceMonitor()
        {
        }

        /// <summary>
        /// Unsubscribes with the same key set as the constructor, including the visual controller
        /// key only when that feature is supported.
        /// </summary>
        public void Dispose()
        {
            FSLogger.DebugC("[{0}]", interestSource.SourceID);

            Singleton<Vdb>.GetInstance().UnregisterListener(VDB_CUSTOM_REFRESH, this /* IChangeValue */);

            Vconf.IgnoreKeyChanged(VCONF_FULLSCREEN_APPID, OnVconfCallback);
            if (FSSystemProperty.IsVisualControllerSupport)
            {
                Vconf.IgnoreKeyChanged(VCONF_VS_TOP_APP_ID, OnVconfCallback);
            }
            Vconf.IgnoreKeyChanged(VCONF_LAST_SERVICE, OnVconfCallback);
            Vconf.IgnoreKeyChanged(VCONF_CURRENT_SOURCE, OnVconfCallback);
            Vconf.IgnoreKeyChanged(VCONF_CURRENT_MBR_ACTIVITY_INDEX, OnVconfCallback);

            //When call Dispose() in worker thread, it(UpdateCurrentSource()) not work until finish Dipose().
            //But, when call Dispose() in main thread, it(UpdateCurrentSource()) is work 
            //during call Wait() function for running thread during finish Dipose().
            //To fix it, set the flag for close.
            lock (lockForCurrentSource) listener = null;

            // After this the source no longer counts in CurrentSourceInfo, including the GetCount
            // used by other monitors' refresh handling.
            CurrentSourceInfo.Remove(interestSource.SourceID);
        }
        #endregion

        /// <summary>
        /// Marshals the native key node, then decides whether the change can affect this source;
        /// any exception is logged and swallowed so the native callback never sees it.
        /// </summary>
        public void OnVconfCallback(IntPtr node, IntPtr userData)
        {
            try
            {
                VconfKeyNode node_s = (VconfKeyNode)Marshal.PtrToStructure(node, typeof(VconfKeyNode));
                string keyname = Marshal.PtrToStringAnsi(node_s.keyname);
                string strValue = "";
                if (keyname == VCONF_CURRENT_MBR_ACTIVITY_INDEX)
                {
                    strValue = node_s.intValue.ToString();
                }
                else
                {
                    strValue = Marshal.PtrToStringAnsi(node_s.strValue);
                }

                FSLogger.DebugC("[{0}] Changed: {1}|{2}", interestSource.Type, keyname, strValue);
                // The fullscreen app value is read fresh from the key that is authoritative right
                // now, not from the shared field.
                string current_fullscreenAppID_key = GetFullScreenVconf();
                FSConfigAdapter.GetInstance().GetConfigStr(current_fullscreenAppID_key, out string value);

                switch (keyname)
                {
                    case VCONF_LAST_SERVICE:
                    case VCONF_CURRENT_SOURCE:
                    case VCONF_CURRENT_MBR_ACTIVITY_INDEX:
                        // Source key changes are ignored while the fullscreen app is in the
                        // internal black list.
                        if (!currentSourceMonitorBlackList.Contains(value))
                        {
                            UpdateCurrentSource();
                        }
                        break;

                    case VCONF_VS_TOP_APP_ID:
                    case VCONF_FULLSCREEN_APPID:
                        // Drops changes from whichever fullscreen key is not authoritative, such
                        // as current_fullscreen_appid while the visual controller is active.
                        if (keyname != current_fullscreenAppID_key)
                        {
                            FSLogger.DebugC("{0} is not valid fullscreen key", keyname);
                            break;
                        }

                        // An empty value never clears the shared fullscreen app ID; only a
                        // non-empty, non-blacklisted value replaces it before the check.
                        if (!string.IsNullOrEmpty(strValue) && !currentSourceMonitorBlackList.Contains(strValue) )
                        {
                            UpdateFullScreenAppID(strValue);
                            UpdateCurrentSource();
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
        }

        /// <summary>
        /// Invalid input is logged and leaves the previous source and app IDs as they were; unlike
        /// UpdateInterestSourceID, this does not touch CurrentSourceInfo.
        /// </summary>
        public void SetInterestInformation(string sourceID, List<string> appIDs)
        {
            if (string.IsNullOrEmpty(sourceID) || appIDs == null || appIDs.Count <= 0)
            {
                FSLogger.Exception(new Exception("Invalid type or appIDs!!!"));
                return;
            }

            FSLogger.DebugC("[{0}] Interest Source", sourceID);
            foreach (var appID in appIDs)
            {
                FSLogger.DebugC("[{0}]  APP ID: {1}", sourceID, appID);
            }

            interestSource = new Source(sourceID);
            // Stores the caller's list itself, not a copy.
            interestAppIDs = appIDs;
        }

        /// <summary>
        /// Remove, reparse, add keeps CurrentSourceInfo keyed on the new ID; the app ID lists and
        /// IsCurrent are unchanged until the next check.
        /// </summary>
        public void UpdateInterestSourceID(string sourceID)
        {
            if (!string.IsNullOrEmpty(sourceID) && null != interestSource) {
                FSLogger.InfoC("Update InterestSourceID - Old : [{0}] -> New : [{1}]", interestSource.SourceID, sourceID);

                CurrentSourceInfo.Remove(interestSource.SourceID);
                interestSource.UpdateSourceID(sourceID);
                CurrentSourceInfo.Add(interestSource.SourceID);
            }
        }

        //IR : scPropagatedAppId
        public void SetAdditionalAppIDs(List<string> appIDs)
        {
            if (appIDs == null || appIDs.Count <= 0)
            {
                FSLogger.Exception(new Exception("[" + interestSource.SourceID + "] Wrong Addition appIDs!!!"));
                return;
            }

            FSLogger.DebugC("[{0}] Interest Source", interestSource.SourceID);
            foreach (var appID in appIDs)
            {
                FSLogger.DebugC("[{0}]  Addition APP ID: {1}", interestSource.SourceID, appID);
            }

            additionalAppIDs = appIDs;
        }

        /// <summary>
        /// Public entry to queue a check, with the same coalescing as vconf-triggered updates.
        /// </summary>
        public void Refresh()
        {
            UpdateCurrentSource();
        }


        /// <summary>
        /// Chooses vs_top_app_id only when visual controller support is on and its running state is
        /// not "conflict"; otherwise current_fullscreen_appid.
        /// </summary>
        string GetFullScreenVconf()
        {
            if (FSSystemProperty.IsVisualControllerSupport && !IsVirtualControllerConfict())
            {
                return VCONF_VS_TOP_APP_ID;
            }
            else
            {
                return VCONF_FULLSCREEN_APPID;
            }
        }

        bool IsVirtualControllerConfict()
        {
            FSConfigAdapter.GetInstance().GetConfigStr(VCONF_VS_RUNNING_STATE, out string strValue);
            FSLogger.InfoC("{0} : {1}", VCONF_VS_RUNNING_STATE, strValue);
            return strValue == "conflict";
        }

        /// <summary>
        /// A non-empty argument overwrites the shared ID; an empty argument reads config only while
        /// the shared ID is still empty. Once any instance has a value, calls with "" only log it.
        /// </summary>
        void UpdateFullScreenAppID(string changedValue = "")
        {
            lock (lockForFullscreenAppID)
            {
                if (!string.IsNullOrEmpty(changedValue))
                {
                    FSLogger.DebugC("Update fullscreenAppID [{0}->{1}]", fullscreenAppID, changedValue);
                    fullscreenAppID = changedValue;
                }
                else if (string.IsNullOrEmpty(fullscreenAppID))
                {
                    string tmp_fullscreenAppID_key = GetFullScreenVconf();
                    FSConfigAdapter.GetInstance().GetConfigStr(tmp_fullscreenAppID_key, out string strValue);
                    fullscreenAppID = strValue;
                    FSLogger.DebugC("Set fullscreenAppID [{0}|{1}]", fullscreenAppID, tmp_fullscreenAppID_key);
                }

                FSLogger.DebugC("fullscreenAppID[{0}]", fullscreenAppID);
            }
        }

        /// <summary>
        /// Coalesces requests: if a check is running, it only sets retry, so three calls during one
        /// run cause one rerun rather than three. Otherwise it marks running and starts the check
        /// on a worker task.
        /// </summary>
        private void UpdateCurrentSource()
        {
            lock (autolock)
            {
                FSLogger.DebugC("[{0}] UpdateCurrentSource:: running[{1}] retry[{2}]", interestSource.Type, running ? "T" : "F", retry ? "T" : "F");
                if (running)
                {
                    retry = true;
                    return;
                }
                running = true;
            }

            
            FSParallelThread.Task(o =>
            {
                try
                {
                    CurrentSourceCheckThread();
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
                return null;
            }, null, false, TIMEOUT_MSEC);
        }

        /// <summary>
        /// Runs one check and, when the outcome changed, posts the listener call through
        /// FSEventManager instead of calling it on this worker thread.
        /// </summary>
        private void CurrentSourceCheckThread()
        {
            try
            {
                using (new CheckTime($"[{interestSource.Type}] Caller: {Caller}|{interestSource.SourceID}"))
                {
                    bool updated = Process();

                    if (updated)
                    {
                        FSEventManager.Send(o =>
                        {
                            // Holding the lock and using a null check means a monitor disposed
                            // before the event is dispatched calls nobody.
                            lock (lockForCurrentSource)
                            {
                                listener?.OnCurrentSourceChanged(IsCurrent);
                            }
                        }, new FSEventManager.Object(null));
                    }
                    FSLogger.InfoC("Caller: [{0}|{1}] isCurrent[{2}] updated[{3}]", Caller, interestSource.SourceID, IsCurrent ? "T" : "F", updated ? "T" : "F");
                }
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("[{0}] Exception: {1}", interestSource.Type, e.Message);
            }
            finally
            {
                // Flags are reset even after an exception, so a failed check never leaves running
                // stuck at true.
                bool rerun = false;
                //When call rerun of UpdateCurrentSource in finally, lock is required
                //in order to prevent from calling two or more threads.
                lock (autolock)
                {
                    rerun = retry;
                    retry = false;
                    running = false;
                }
                // Called after the lock is released; UpdateCurrentSource takes autolock again and,
                // with running now false, starts a fresh task.
                if(rerun) UpdateCurrentSource();
            }
        }
        /// <summary>
        /// Returns true when IsCurrent or isVCService differs from the previous run. Any exception
        /// leaves found false, so a failed check marks the source not current.
        /// </summary>
        private bool Process()
        {
            bool found = false;
            bool prev_vc = isVCService;
            // Cleared each run; only the TV branch of CheckCurrentSourceWithSourceType can set it
            // back to true.
            this.isVCService = false;

            try
            {
                bool bStep = CheckInterestAPPIDs(out found);
                FSLogger.DebugC("[{0}] {1}", interestSource.Type, found ? "T" : "F");

                if (bStep)
                {
                    found = CheckCurrentSource();
                }
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("[{0}] Exception: {1}", interestSource.Type, e.Message);
            }

            FSLogger.DebugC("[{0}]:: IsCurrent[{1}->{2}] VCService[{3} -> {4}]", interestSource.Type, IsCurrent ? "T" : "F", found ? "T" : "F", prev_vc ? "T" : "F", isVCService ? "T" : "F");

            bool updated = (IsCurrent != found) || (prev_vc != isVCService);

            IsCurrent = found;
            // Publishes vc when current through vc-service, current when current otherwise, and
            // none when not current.
            CurrentSourceInfo.Update(interestSource.SourceID, found ? (isVCService ? CurrentSourceInfo.Status.vc : CurrentSourceInfo.Status.current) : CurrentSourceInfo.Status.none);

            return updated;
        }

        /// <summary>
        /// The return value means "check current_source next"; found is set only when the app ID
        /// alone decides. Interest IDs are tested before additional IDs, so an ID in both lists
        /// follows the interest path.
        /// </summary>
        private bool CheckInterestAPPIDs(out bool found)
        {
            found = false;

            // Refreshes the shared ID if it is still empty, then takes a local copy so the
            // comparisons below see one value.
            UpdateFullScreenAppID("");
            string tmp = fullscreenAppID;
            if (interestAppIDs.Any(id => id == tmp))
            {
                // Types Undefined, HDMIPBP and REMOTEWORKSPACE are current as soon as their app is
                // fullscreen; every other type also needs the current_source match.
                if (!NeedToCheckMore())
                {
                    found = true;
                    return false;
                }
            }
            else if ((additionalAppIDs != null) && additionalAppIDs.Any(id => id == tmp))
            {
                return true;
            }
            else
            {
                // Fullscreen app matches neither list, so the source is not current and no further
                // check runs.
                FSLogger.DebugC("[{0}] NONE --- {1}", interestSource.Type, tmp);
                return false;
            }
            return true;
        }

        private bool NeedToCheckMore()
        {
            switch (interestSource.Type)
            {
                case SourceType.Undefined:
                case SourceType.HDMIPBP:
                case SourceType.REMOTEWORKSPACE:
                    return false;
                default:
                    return true;
            }
        }

        /// <summary>
        /// True only for a TV interest source while last_service is exactly "vc-service".
        /// </summary>
        private bool CheckLastService()
        {
            FSLogger.DebugC("[{0}] check last_service", interestSource.Type);
            FSConfigAdapter.GetInstance().GetConfigStr(VCONF_LAST_SERVICE, out string strValue);
            return "vc-service" == strValue && SourceType.TV == interestSource.Type;
        }

        /// <summary>
        /// current_source holds either a JSON object or a bare source name; the JSON fields read
        /// depend on source_type. Any exception, such as a missing value or a failed Enum.Parse, is
        /// logged and gives false.
        /// </summary>
        private bool CheckCurrentSource()
        {
            FSLogger.DebugC("[{0}] check current_source", interestSource.Type);
            bool found = false;
            try
            {
                FSConfigAdapter.GetInstance().GetConfigStr(VCONF_CURRENT_SOURCE, out string strValue);

                string source_type = null;
                string uuid = null;
                string mountPath = null;
                string addressNumber = null;

                // Example: {"source_type":"usb","uuid":"u","mount_path":"sda1"} yields source_type
                // "USB", uuid "u" and mountPath "sda1"; address_number is read only for PTP.
                if (strValue.StartsWith("{"))
                {
                    using (JsonMap json = new JsonMap())
                    {
                        json.Parse(strValue);
                        source_type = json.GetValueStr(json.GetNode("source_type"))?.ToUpperInvariant();
                        uuid = json.GetValueStr(json.GetNode("uuid"));
                        if ("USB" == source_type)
                        {
                            mountPath = json.GetValueStr(json.GetNode("mount_path"));
                        }
                        if("PTP" == source_type)
                        {
                            addressNumber = json.GetValueStr(json.GetNode("address_number"));
                        }
                    }
                }
                else
                {
                    // A bare name has no uuid, so a bare "TV-SERVICE" falls back to asking the TV
                    // service for the type.
                    source_type = strValue.ToUpperInvariant();
                }

                FSLogger.DebugC("[{0}] Current:{1}|{2}|{3}|{4}", interestSource.Type, source_type, uuid, mountPath, addressNumber);
                FSLogger.DebugC("[{0}] Interest:{1}|{2}", interestSource.Type, interestSource.Type, interestSource.UID);
                SourceType sourceType = SourceType.Undefined;

                switch (source_type)
                {
                    // The uuid encodes the real input type, which is then matched with the
                    // per-type rules.
                    case "TV-SERVICE":
                        if (!GetSourceTypeFromUUID(uuid, out sourceType))
                        {
                            found = false;
                            break;
                        }
                        found = CheckCurrentSourceWithSourceType(sourceType, ref isVCService);
                        break;
                    case "DLNA":
                    case "USBCAM":
                        sourceType = (SourceType)Enum.Parse(typeof(SourceType), source_type, true);
                        // DLNA and USBCAM match on type plus an exact UID equal to the uuid.
                        found = (interestSource.Type == sourceType) && (interestSource.UID == uuid);
                        break;
                    case "PTP":
                        sourceType = (SourceType)Enum.Parse(typeof(SourceType), source_type, true);
                        found = (interestSource.Type == sourceType) && (interestSource.UID == addressNumber);
                        break;
                    case "USB":
                        sourceType = (SourceType)Enum.Parse(typeof(SourceType), source_type, true);
                        // With mount_path "sda1" the interest UID matches if it equals uuid or
                        // contains "sda1.".
                        var tmpUid = string.Format("{0}.", mountPath);
                        found = (interestSource.Type == sourceType) && ((interestSource.UID == uuid) || interestSource.UID.Contains(tmpUid));
                        break;
                    case "REMOTEWORKSPACE":
                        sourceType = (SourceType)Enum.Parse(typeof(SourceType), source_type, true);
                        // Remote workspace needs only the type to match; its UID is not compared.
                        found = (interestSource.Type == sourceType);
                        break;
                    // Any other source_type means this source is not current.
                    default:
                        break;
                }
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("[{0}] Exception: {1}", interestSource.Type, e.Message);
            }
            return found;
        }

        /// <summary>
        /// Takes the type from the uuid text and, if that yields nothing, asks the TV service for
        /// the current source; returns true for any type other than Undefined.
        /// </summary>
        private bool GetSourceTypeFromUUID(string uuid, out SourceType sourceType)
        {
            sourceType = SourceType.Undefined;
            try
            {
                if (!string.IsNullOrEmpty(uuid))
                {
                    // "SOURCE_TYPE_HDMI1" becomes "HDMI1"; Replace removes the marker wherever it
                    // occurs, not just at the start.
                    var stringSourceType = uuid.Replace("SOURCE_TYPE_", "");
                    sourceType = ConvertSourceNameToSourceType(stringSourceType);
                    FSLogger.DebugC("[{0}] SourceType from UUID: {1}", interestSource.Type, sourceType);
                }

                if (SourceType.Undefined == sourceType)
                {
                    int result = 0; SourceType source = (SourceType)(-1);
                    // Runs with the 5 s timeout; the result is trusted only when
                    // GetCurrentSourceInfo returned 1, otherwise the type stays Undefined.
                    FSTimeoutCall.Run(o =>
                    {
                        using (ISourceControl sourceControl = TVServiceAPI.Instance().CreateSourceControl(Profile.System, 0))
                        {
                            result = sourceControl.GetCurrentSourceInfo(ref source);
                        }
                    }, null, TIMEOUT_MSEC);

                    if (result != 1)
                    {
                        FSLogger.ErrorC("[{0}] Cannot get current source type from GetCurrentSourceInfo!!! result : {1}", (long)result, interestSource.Type);
                    }
                    else
                    {
                        sourceType = source;
                        FSLogger.DebugC("[{0}] SourceType from TVS: {1}", interestSource.Type, sourceType);
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("[{0}] Exception: {1}", interestSource.Type, e.Message);
            }
            return (SourceType.Undefined != sourceType);
        }

        /// <summary>
        /// Maps a source name to SourceType, ignoring case; names that do not parse are logged and
        /// give Undefined.
        /// </summary>
        private SourceType ConvertSourceNameToSourceType(string sourceName)
        {
            SourceType sourceType = SourceType.Undefined;
            try
            {
                switch (sourceName)
                {
                    // Source names spell this one with an underscore, which the enum name does not
                    // have.
                    case "DISPLAY_PORT":
                        sourceType = SourceType.DISPLAYPORT;
                        break;

                    default:
                        sourceType = (SourceType)Enum.Parse(typeof(SourceType), sourceName, true);
                        break;
                }
            }
            catch (ArgumentException e)
            {
                FSLogger.Error(e);
            }

            return sourceType;
        }

        // ref : TvSourceInfo::isMySource
        private bool CheckCurrentSourceWithSourceType(SourceType sourceType, ref bool isVCService)
        {
            FSLogger.DebugC("[{0}] Current:{1} Interest:{2}|{3}", interestSource.Type, sourceType, interestSource.Type, interestSource.UID);
            switch (sourceType)
            {
                case SourceType.TV:
                    //TV-Service/TV/--TV STB(IPTV)/Satellite , interestSource.Type == TV
                    if (interestSource.Type == sourceType)
                    {
                        isVCService = CheckLastService();
                        return true;
                    }
                    break;
                // These inputs have no sub-identifier, so an equal type is enough.
                case SourceType.AV1:
                case SourceType.AV2:
                case SourceType.AV3:
                case SourceType.COMP1:
                case SourceType.COMP2:
                case SourceType.COMP3:
                case SourceType.DISPLAYPORT:
                case SourceType.HDBT:
                case SourceType.USB_C:
                    //AV/HDMI/Components/Display ports
                    if (interestSource.Type == sourceType)
                    {
                        return true;
                    }
                    break;
                case SourceType.HDMI1:
                case SourceType.HDMI2:
                case SourceType.HDMI3:
                case SourceType.HDMI4:
                case SourceType.HDMI5:
                case SourceType.HDMI6:
                case SourceType.HDBT1:
                case SourceType.HDBT2:
                    // HDMI and HDBT inputs also compare the Mbr activity index with the interest
                    // UID.
                    if (interestSource.Type != sourceType)
                        return false;

                    var activityIndex = GetMbrCurrentActivityIndex();

                    //HDMI can not have UID except NONE_ACTIVITY_INDEX
                    if (string.IsNullOrEmpty(interestSource.UID) && activityIndex == NONE_ACTIVITY_INDEX)
                    {
                        return true;
                    }

                    // Example: interest "HDMI1/3" with activity index 3 matches; with index -2, or
                    // with index 0 and no UID, it does not.
                    if (activityIndex >= 0 && int.TryParse(interestSource.UID, NumberStyles.Any, CultureInfo.InvariantCulture, out int _portNum))
                    {
                        if (_portNum == activityIndex && interestSource.Type == sourceType) return true;
                    }
                    break;

                default:
                    break;
            }
            return false;
        }

        // MBR
        // ref : TvSourceInfo:isMySource, TvSourceInfo::getCurrentActivityIndex()
        private int GetMbrCurrentActivityIndex()
        {
            int activityIndex = NONE_ACTIVITY_INDEX;
            FSTimeoutCall.Run(o =>
            {
                activityIndex = (int)Mbr.GetActivityIndex();
            },
            null, TIMEOUT_MSEC);

            FSLogger.DebugC("[{0}] CurrentActivityIndex:{1}", interestSource.SourceID, activityIndex);
            return activityIndex;
        }

        #region IChange

        /// <summary>
        /// Typed Vdb keys are not used by this monitor.
        /// </summary>
        public void OnChangeValue(Vdb.StringKey key, string value)
        {
        }

        public void OnChangeValue(Vdb.IntegerKey key, int value)
        {
        }

        /// <summary>
        /// Only the custom refresh key is handled; a refresh runs when CurrentSourceInfo.GetCount
        /// reports two or more for this source's type.
        /// </summary>
        public void OnChangeValue(string key, object value)
        {
            if (key == VDB_CUSTOM_REFRESH)
            {
                int cnt = CurrentSourceInfo.GetCount(interestSource.Type);
                FSLogger.DebugC("[{0}] same:{1}", interestSource.SourceID, cnt);
                if(cnt >= 2)
                {
                    // This source could be current
                    this.Refresh();
                }
            }
        }
        #endregion
    }
}
