/*
 * Drives the main TV video and audio path for a view plugin: muting, connecting the plugin window
 * to video, stopping preview, deactivating the source, an exclusive AV session, and panel mute on
 * resume or when going to system. Most public calls queue their work on FSParallelThread with a
 * 5000 timeout and create a short-lived TV service control object for that one call. Mute and
 * session work run under autolock and check the static session flag. PreviousFullScreenApp,
 * assigned by callers, steers StopPreviewSource, ExitToSourceScreen, TrySetPanelMute and OnChange.
 * TrySetPanelMute fills and then resets CurrentSource through GetCurrentSource, and its result
 * tells the caller whether to call ReapplyResolution.
 */
using System;
using System.Threading;

using Tizen.NUI;
using Tizen.Applications;
using Tizen.TV.System;
using Tizen.TV.System.Mbr;
using Tizen.TV.FLUX;
using Tizen.TV.System.Avoc;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.TV.Service.ViewPlugin.Common
{
    /// <summary>
    /// Shared singleton; it implements IConfigStrListener so that OnChange receives MULTIVIEW_INFO
    /// strings while PreviousFullScreenApp is the multiscreen app.
    /// </summary>
    public class TVServiceController : Singleton<TVServiceController>, IConfigStrListener
    {
        // Please do not add a finalizer to this class. You will degrade performance.
        private readonly string MULTISCREEN_APPID  = "com.quavilor.tv.multiscreen";
        private readonly string TVVIEWER_APPID     = "org.tizen.tv-viewer";
        private readonly string CBDETAIL_APPID     = "com.quavilor.tv.ContentsBrowserDetail";
        private readonly string EPG_APPID          = "org.tizen.epg";
        private readonly string WIZARD_APPID       = "org.tizen.wizard";

        /// <summary>
        /// Sentinel meaning "source not yet read"; GetCurrentSource queries the service only while
        /// CurrentSource equals it.
        /// </summary>
        private const Source NoSource = unchecked((Source)(-1));
        /// <summary>
        /// Value of Mbr.GetActivityIndex that TrySetPanelMute treats as "no activity", which
        /// panel-mutes without a source lookup.
        /// </summary>
        private const int MbrInvalidIndex = -2;
        /// <summary>
        /// Indexes from 0 to 7 are appended to the source id, so index 3 gives "&lt;source&gt;/3";
        /// any other index gives just "&lt;source&gt;".
        /// </summary>
        private const int MbrIndexCount = 8;

        /// <summary>
        /// Serializes mute calls and session start and end, which share the avControl field and
        /// read TvsSession.
        /// </summary>
        private object autolock = new object();
        /// <summary>
        /// Starts empty, and ExitToSourceScreen treats an empty value like a return to the source
        /// screen.
        /// </summary>
        private string previousFullScreenApp = "";
        private VideoCanvasView videoView = null;
        public string PreviousFullScreenApp
        {
            get { return previousFullScreenApp; }
            // Every assignment of the multiscreen ID subscribes to multiview changes; OnChange
            // later unsubscribes and may rewrite this value.
            set
            {
                if (value == MULTISCREEN_APPID) {
                    FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.MULTIVIEW_INFO, this);
                }
                previousFullScreenApp = value;
            }
        }
        public VideoCanvasView CurrentVideoCanvasView
        {
            // Write-only and set-once: only the first non-null view is kept, and later values,
            // null included, are ignored. If the session is already active, geometry updates start
            // here because the session-start task will not run again.
            set
            {
                if (null == videoView && value != null) {
                    videoView = value;
                    if (TvsSession) {
                        videoView.StartGeometryUpdate();
                    }
                }
            }
        }
        /// <summary>
        /// Static and read lazily from the system feature key, so the feature value is fetched at
        /// most once per process.
        /// </summary>
        private static bool? pigAutoplaySupport;
        private static bool? tvsSession;
        public Source CurrentSource = NoSource;
        private int lastResourceID = 0;
        private IAVControl avControl = null;
        /// <summary>
        /// All mute methods do nothing unless this feature flag is true.
        /// </summary>
        private bool PIGAutoplaySupport
        {
            get
            {
                if (pigAutoplaySupport == null) {
                    pigAutoplaySupport = Config.system_info.GetCustomBoolean("com.quavilor/featureconf/eden.pig_autoplay_support");
                }
                return pigAutoplaySupport.Value;
            }
        }
        /// <summary>
        /// Static and shared by all instances; null reads as false. TvsExclusiveAVSession sets it
        /// on the caller's thread, before any queued task runs.
        /// </summary>
        private static bool TvsSession
        {
            get
            {
                if (null == tvsSession) {
                    tvsSession = false;
                }
                return tvsSession.Value;
            }
            set { tvsSession = value; }
        }
        /// <summary>
        /// Id of the window auxiliary hint; it is null until the first IgnoreRegularAspectRatio
        /// call adds the hint.
        /// </summary>
        private uint? hintIdIgnoreRegular = null;


        /// <summary>
        /// Mutes or unmutes video and then audio on a worker thread, only while the exclusive
        /// session is active. A -1 result from one call is logged, and the other call still runs.
        /// </summary>
        public void MuteAV(int onoff)
        {
            FSParallelThread.Task((Object o) => {
                try {
                    if (PIGAutoplaySupport) {
                        lock(autolock) {
                            FSLogger.InfoC("onoff=%d1, tvsSession=%s1", onoff, s1: TvsSession ? "T" : "F");
                            if (TvsSession == false) {
                                return null;
                            }
                            // This local AV control shadows the avControl field and is disposed
                            // when the block ends, so the session's control is left untouched.
                            using (IAVControl avControl = TVServiceAPI.Instance().CreateAVControl(Profile.Main)) {
                                if (avControl.MuteVideo(onoff) == -1) {
                                    FSLogger.ErrorC("Fail - Video mute control - %d1", onoff);
                                }
                                if (avControl.MuteAudio(onoff) == -1) {
                                    FSLogger.ErrorC("Fail - Audio mute control - %d1", onoff);
                                }
                            }
                            FSLogger.InfoC("End");
                        }
                    }
                } catch (Exception e) {
                    FSLogger.Exception(e);
                }
                return null;
            }, null, false, 5000);
        }

        /// <summary>
        /// Same flow as MuteAV, but it changes audio only.
        /// </summary>
        public void MuteAudio(int onoff)
        {
            FSParallelThread.Task((Object o) => {
                try {
                    if (PIGAutoplaySupport) {
                        lock(autolock) {
                            FSLogger.InfoC("onoff=%d1, tvsSession=%s1", onoff, s1: TvsSession ? "T" : "F");
                            if (TvsSession == false) {
                                return null;
                            }
                            using (IAVControl avControl = TVServiceAPI.Instance().CreateAVControl(Profile.Main)) {
                                if (avControl.MuteAudio(onoff) == -1) {
                                    FSLogger.ErrorC("Fail - Audio mute control - %d1", onoff);
                                }
                            }
                            FSLogger.InfoC("End");
                        }
                    }
                } catch (Exception e) {
                    FSLogger.Exception(e);
                }
                return null;
            }, null, false, 5000);
        }

        /// <summary>
        /// With isSync true the work runs on the caller's thread and can wait on autolock;
        /// otherwise it is queued like the other mute calls.
        /// </summary>
        public void MuteVideo(int onoff, bool isSync = false)
        {
            if (isSync) {
                MuteVideo(onoff);
            }
            else {
                FSParallelThread.Task((Object o) => {
                    MuteVideo(onoff);
                    return null;
                }, null, false, 5000);
            }
        }
        /// <summary>
        /// Shared body for both paths of the public MuteVideo; exceptions are logged and not
        /// rethrown.
        /// </summary>
        private void MuteVideo(int onoff)
        {
            try {
                if (PIGAutoplaySupport) {
                    lock(autolock) {
                        FSLogger.InfoC("onoff=%d1, tvsSession=%s1", onoff, s1: TvsSession ? "T" : "F");
                        if (TvsSession == false) {
                            return;
                        }
                        using (IAVControl avControl = TVServiceAPI.Instance().CreateAVControl(Profile.Main)) {
                            if (avControl.MuteVideo(onoff) == -1) {
                                FSLogger.ErrorC("Fail - Video mute control - %d1", onoff);
                            }
                        }
                        FSLogger.InfoC("End");
                    }
                }
            } catch (Exception e) {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// Stops the preview source unless the previous full-screen app is the viewer; a return of
        /// 1 counts as success.
        /// </summary>
        public void StopPreviewSource()
        {
            FSParallelThread.Task((Object o) => {
                try {
                    FSLogger.DebugC("PreviousFullScreenApp: %s1", s1: PreviousFullScreenApp);
                    if (PreviousFullScreenApp != TVVIEWER_APPID) {
                        using (ISourceControl sourceControl = TVServiceAPI.Instance().CreateSourceControl(Profile.Main)) {
                            if (sourceControl.StopPreviewSource() == 1) {
                                FSLogger.InfoC("stop preview source - success");
                            } else {
                                FSLogger.InfoC("stop preview source - fail");
                            }
                        }
                    }
                } catch (Exception e) {
                    FSLogger.Exception(e);
                }
                return null;
            }, null, false, 5000);
        }

        /// <summary>
        /// Connecting passes the window's resource id to SetXWindow, and disconnecting passes 0.
        /// lastResourceID is updated at once on the caller's thread, before the queued work runs.
        /// </summary>
        public void ConnectToVideo(bool connect, bool force = false)
        {
            int resourceId = connect ? TVWindow.GetResourceID(Window.Instance) : 0;
            // Only a repeated disconnect is dropped. Because lastResourceID starts at 0, a
            // disconnect before any connect is dropped too, while a repeated connect is sent
            // again.
            if (lastResourceID == resourceId && lastResourceID == 0) {
                FSLogger.ErrorC("Already disconnected.");
                return;
            }
            lastResourceID = resourceId;

            FSParallelThread.Task((Object o) => {
                try {
                    FSLogger.InfoC("Request SetXWindow(%d1)", resourceId);

                    // A disconnect that is not forced may first wait 300 ms on debug builds or
                    // that chipset. It leaves the window attached when ExitToSourceScreen says the
                    // viewer is taking over.
                    if (!force && !connect) {
                        if (FSSystemProperty.IsDebugMode || FSSystemProperty.Chipset == "X22UD") {
                            FSLogger.InfoC("DEBUG mode-sleep");
                            Thread.Sleep(300);
                        }
                        if (ExitToSourceScreen()) {
                            FSLogger.InfoC("skip by tv-viewer show");
                            return null;
                        }
                    }

                    using (IVideoControl videoControl = TVServiceAPI.Instance().CreateVideoControl(Profile.Main)) {
                        videoControl.SetXWindow((uint)resourceId);
                    }
                } catch (Exception e) {
                    FSLogger.Exception(e);
                }
                return null;
            }, null, false, 5000);
        }

        /// <summary>
        /// The flag flips on the caller's thread, so a repeated call with the same value does
        /// nothing. Each task checks again under the lock, because a later opposite call may
        /// already have changed it. For example, start then end in quick succession: the start task
        /// finds the session false and skips, and the end task finds avControl null and skips.
        /// </summary>
        public void TvsExclusiveAVSession(bool is_start)
        {
            if (is_start == true && TvsSession == false) {
                TvsSession = true;
                FSParallelThread.Task((Object o) => {
                    try {
                        lock(autolock) {
                            FSLogger.InfoC("StartExclusiveAVSession");
                            if (TvsSession == false || avControl != null) {
                                FSLogger.ErrorC("Skip StartExclusiveAVSession: Session[%s1], avControl[%s2]",
                                    s1: TvsSession ? "T" : "F", s2: avControl == null ? "null" : "notNull");
                                return null;
                            }
                            // This control is kept in the field for the whole session and disposed
                            // only by the end branch.
                            avControl = TVServiceAPI.Instance().CreateAVControl(Profile.Main);
                            if (avControl.StartExclusiveAVSession() == -1) {
                                FSLogger.ErrorC("Fail - StartExclusiveAVSession");
                            }
                            // The hint is set to "1" while the session holds video and back to "0"
                            // after it ends.
                            IgnoreRegularAspectRatio("1");
                            videoView?.StartGeometryUpdate();
                            FSLogger.InfoC("End");
                        }
                    } catch (Exception e) {
                        FSLogger.Exception(e);
                    }
                    return null;
                }, null, false, 5000);
            }
            else if (is_start == false && TvsSession == true) {
                TvsSession = false;
                FSParallelThread.Task((Object o) => {
                    try {
                        lock(autolock) {
                            FSLogger.InfoC("EndExclusiveAVSession");
                            if (TvsSession == true || avControl == null) {
                                FSLogger.ErrorC("Skip EndExclusiveAVSession: Session[%s1], avControl[%s2]",
                                    s1: TvsSession ? "T" : "F", s2: avControl == null ? "null" : "notNull");
                                return null;
                            }
                            // Geometry updates stop before the session ends, reversing the start
                            // order.
                            videoView?.StopGeometryUpdate();
                            if (avControl.EndExclusiveAVSession() == -1) {
                                FSLogger.ErrorC("Fail - EndExclusiveAVSession");
                            }
                            IgnoreRegularAspectRatio("0");
                            avControl.Dispose();
                            avControl = null;
                            FSLogger.InfoC("End");
                        }
                    } catch (Exception e) {
                        FSLogger.Exception(e);
                    }
                    return null;
                }, null, false, 5000);
            }
        }

        /// <summary>
        /// Runs through FSEventManager.Send. The first call adds the window hint and stores its id;
        /// later calls only change that hint's value.
        /// </summary>
        private void IgnoreRegularAspectRatio(string value)
        {
            FSEventManager.Send<FSEventManager.Object>(
                (FSEventManager.Object o) =>
                {
                    if (!hintIdIgnoreRegular.HasValue)
                    {
                        hintIdIgnoreRegular = Window.Instance.AddAuxiliaryHint("wm.video.ignore.regular.aspect.ratio", value);
                        FSLogger.InfoC("wm.video.ignore.regular.aspect.ratio -> %s1, hintId = %d1", s1: value, d1: hintIdIgnoreRegular.Value);
                    }
                    else
                        Window.Instance.SetAuxiliaryHintValue(hintIdIgnoreRegular.Value, value);
                });
        }

        /// <summary>
        /// True when the viewer is resuming, when the previous app is empty or "Launch_TVViewer",
        /// or when the viewer is in the background. A failed state lookup returns Foreground, so it
        /// never adds to this.
        /// </summary>
        private bool ExitToSourceScreen()
        {
            if (IsTVViewerResume() ||
                string.IsNullOrEmpty(PreviousFullScreenApp) || PreviousFullScreenApp == "Launch_TVViewer" ||
                GetAppState(TVVIEWER_APPID) == ApplicationRunningContext.AppState.Background) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Skipped when returning from the contents browser detail app. Otherwise, if the AVOC
        /// panel-mute case status reads ON, it sets panel mute ON and returns true; an error or any
        /// other status returns false.
        /// </summary>
        public bool TrySetPanelMuteOnResume()
        {
            try {
                if (PreviousFullScreenApp == CBDETAIL_APPID) {
                    FSLogger.ErrorC("skip - return scenario from UG Detail");
                    return false;
                }
                LibavocEnum.AvocSettingOnOffe status;
                if (LibavocEnum.AvocErrore.AVOC_ERR_NONE == Avocd.AvocGetPanelMuteCaseStatus(out status)) {
                    if (status == LibavocEnum.AvocSettingOnOffe.AVOC_ON) {
                        FSLogger.ErrorC("Need to panel mute on resume.");
                        Avocd.AvocSetPanelMute(LibavocEnum.AvocSettingOnOffe.AVOC_ON);
                        return true;
                    }
                }
            } catch (Exception e) {
                FSLogger.Exception(e);
            }
            return false;
        }

        /// <summary>
        /// Caches the current source in CurrentSource. It returns early only when IsActive succeeds
        /// and reports inactive. With toSystem it reads the source from before preview. On failure
        /// CurrentSource stays NoSource.
        /// </summary>
        private void GetCurrentSource(bool toSystem)
        {
            Source GetCurSource = NoSource;
            FSLogger.InfoC("Create SourceControl");
            using (ISourceControl sourceControl = TVServiceAPI.Instance().CreateSourceControl(Profile.Main)) {
                // check if active tvs -> if not return
                bool active = false;
                if (sourceControl.IsActive(ref active) == 1) {
                    FSLogger.InfoC("IsTVSActivate = %s1", s1: active ? "T" : "F");
                    if (!active) {
                        return;
                    }
                }

                if (CurrentSource == NoSource) {
                    FSLogger.InfoC("SourceState & CurrentSourceInfo - Start");
                    if (toSystem) {
                        if (sourceControl.GetCurrentSourceInfoBeforePreview(ref GetCurSource) == 1) {
                            CurrentSource = GetCurSource;
                        }
                    } else {
                        if (sourceControl.GetCurrentSourceInfo(ref GetCurSource) == 1) {
                            CurrentSource = GetCurSource;
                        }
                    }
                    FSLogger.InfoC("SourceState & CurrentSourceInfo - End");
                }
            }
        }
        /// <summary>
        /// Returns whether resolution must be reapplied; realPanelMute reports whether the panel
        /// was actually muted. It checks the source only when going to system from the viewer or a
        /// foreground wizard (not on Android TV), or otherwise when returning from a viewer launch
        /// or a background viewer.
        /// </summary>
        public bool TrySetPanelMute(out bool realPanelMute, bool toSystem = false)
        {
            bool check = false;
            bool needToReapplyResolution = false;

            if (toSystem) {
                FSLogger.InfoC("Go to system");
                if (PreviousFullScreenApp == TVVIEWER_APPID || (!FSSystemProperty.IsAndroidTV && PreviousFullScreenApp == WIZARD_APPID &&
                    GetAppState(PreviousFullScreenApp) == ApplicationRunningContext.AppState.Foreground)) {
                    check = true;
                }
            }
            else if (PreviousFullScreenApp == "Launch_TVViewer" || GetAppState(TVVIEWER_APPID) == ApplicationRunningContext.AppState.Background) {
                check = true;
            }

            realPanelMute = false;
            if (check) {
                try {
                    GetCurrentSource(toSystem);

                    string curSource = CurrentSource.ToString();
                    // Matches on the enum's name. The NoSource sentinel is not one of these names,
                    // so an unread source never needs a reapply.
                    if (curSource.StartsWith("HDMI") || curSource.StartsWith("AV") || curSource.StartsWith("COMP") || curSource.Equals("USB_C") || curSource.Equals("DisplayPort")) {
                        needToReapplyResolution = true;
                    }
                    FSLogger.ErrorC("curSource=%s1 -> %s2", s1: curSource, s2: needToReapplyResolution ? "need ReapplyResolution" : "skip");

                    if (needToReapplyResolution) {
                        if (toSystem) {
                            // When going to system, the activity index decides: the invalid index
                            // mutes outright, and other indexes are looked up by source id.
                            MbrActivityIndex index = Mbr.GetActivityIndex();
                            if ((int)index == MbrInvalidIndex) {
                                Avocd.AvocSetPanelMute(LibavocEnum.AvocSettingOnOffe.AVOC_ON);
                                realPanelMute = true;
                            } else {
                                Source type = CurrentSource;
                                string sourceId = (0 <= (int)index && (int)index < MbrIndexCount) ? $"{type}/{(int)index}" : $"{type}";
                                FSLogger.InfoC("mbrIndex : %s1, sourceId: %s2", s1: FSLogger.GetEnumName(index), s2: sourceId);
                                CoBA.Core.Manager.SourceInfo sourceInfo;
                                SourceManager.GetInstance().GetSourceInfo(sourceId, out sourceInfo);
                                if ((int)index == MbrInvalidIndex || null != sourceInfo) {
                                    FSLogger.ErrorC("RealSource = %s1 (%s2) -> PanelMute if PC or GameConsole", s1: FSLogger.GetEnumName(sourceInfo.SourceCategory), s2: sourceId);
                                    // Only PC, game console and Type_C categories get the panel
                                    // muted; other categories still return true for a reapply
                                    // without a mute.
                                    if (sourceInfo.SourceCategory == SourceCategory.PC || sourceInfo.SourceCategory == SourceCategory.GC || sourceInfo.SourceCategory == SourceCategory.Type_C) {
                                        Avocd.AvocSetPanelMute(LibavocEnum.AvocSettingOnOffe.AVOC_ON);
                                        realPanelMute = true;
                                    }
                                }
                            }
                        } else {
                            Avocd.AvocSetPanelMute(LibavocEnum.AvocSettingOnOffe.AVOC_ON);
                            realPanelMute = true;
                        }
                    }
                    // Reset so that the next call reads the source from the service again.
                    CurrentSource = NoSource;
                } catch (Exception e) {
                    FSLogger.Exception(e);
                }
            } else {
                // Even without the check, going to system caches the current source, and it stays
                // cached until a later call reaches the reset above.
                if (toSystem) {
                    GetCurrentSource(toSystem);
                }
            }
            return needToReapplyResolution;
        }
        /// <summary>
        /// Runs on the caller's thread with its own short-lived AV control; failures are logged
        /// only.
        /// </summary>
        public void ReapplyResolution()
        {
            try {
                FSLogger.ErrorC("call ReapplyResolution");
                using (IAVControl avControl = TVServiceAPI.Instance().CreateAVControl(Profile.Main)) {
                    if (avControl.ReapplyResolution() == -1) {
                        FSLogger.ErrorC("Fail - ReapplyResolution");
                    }
                }
                FSLogger.ErrorC("End ReapplyResolution");
            } catch (Exception e) {
                FSLogger.Exception(e);
            }
        }
        /// <summary>
        /// Returns Foreground for an empty id or any failure, so callers that compare with
        /// Background treat an unknown state as not in the background.
        /// </summary>
        private ApplicationRunningContext.AppState GetAppState(string appId)
        {
            try
            {
                if (!string.IsNullOrEmpty(appId))
                {
                    using (ApplicationRunningContext appContext = new ApplicationRunningContext(appId))
                    {
                        FSLogger.InfoC("%s1 status = %s2", s1: appId, s2: appContext.State.ToString());
                        return appContext.State;
                    }
                }
            }
            catch (InvalidOperationException)
            {
                FSLogger.ErrorC("InvalidOperation - %s1 is not exist!!", s1: appId);
            }
            catch (ArgumentException)
            {
                FSLogger.ErrorC("Argument Error - %s1 is wrong!!", s1: appId);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
            return ApplicationRunningContext.AppState.Foreground;
        }
        /// <summary>
        /// True only when the viewer's vconf state string contains "resume"; an empty value or an
        /// error gives false.
        /// </summary>
        private bool IsTVViewerResume()
        {
            try
            {
                string TvviewerStatus = Vconf.GetString("memory/tv-viewer/viewer_state");
                FSLogger.InfoC("TvviewerStatus : %s1", s1: TvviewerStatus);
                if ((!string.IsNullOrEmpty(TvviewerStatus)) && (TvviewerStatus.Contains("resume")))
                {
                    return true;
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
            return false;
        }
        /// <summary>
        /// Deactivation is skipped if any partial app is showing, the viewer is in the background,
        /// or the EPG is in the background; it runs only when none of these holds.
        /// </summary>
        public void DeactivateSource()
        {
            FSParallelThread.Task((Object o) => {
                string partialAppId = Vconf.GetString("memory/appfw/current_partial_appid");
                if (!(string.IsNullOrEmpty(partialAppId) == true && GetAppState(TVVIEWER_APPID) != ApplicationRunningContext.AppState.Background) ||
                    GetAppState(EPG_APPID) == ApplicationRunningContext.AppState.Background) {
                    FSLogger.InfoC("deactivate source - skip (partial:%s1)", s1: partialAppId);
                    return null;
                }

                using (ISourceControl sourceControl = TVServiceAPI.Instance().CreateSourceControl(Profile.Main))
                {
                    if (sourceControl.DeactivateSource() == 1)
                    {
                        FSLogger.InfoC("deactivate source - success");
                    }
                    else
                    {
                        FSLogger.InfoC("deactivate source - fail");
                    }
                }
                return null;
            }, null, false, 5000);
        }

        /// <summary>
        /// Handles multiview changes. When mode is "off", it switches PreviousFullScreenApp from
        /// multiscreen to the viewer if the focused app starts with the viewer ID, then
        /// unsubscribes. When the mode is on, it keeps listening only while the previous app is
        /// still multiscreen.
        /// </summary>
        public void OnChange(FSConfigAdapter.StrKey key, string changedValue)
        {
            if (key == FSConfigAdapter.StrKey.MULTIVIEW_INFO && !string.IsNullOrEmpty(changedValue)) {
                 JsonMap jsonMap = new JsonMap();
                jsonMap.Parse(changedValue);

                FSLogger.InfoC("Multiview Info: %s1", s1: changedValue);
                JsonMapNode mode = (JsonMapNode)jsonMap.GetNode("mode");
                if (jsonMap.CheckValueStr(mode, "off")) {
                    mode = (JsonMapNode)jsonMap.GetNode("focused_appid");
                    string focusedApp = jsonMap.GetValueStr(mode);
                    if (!string.IsNullOrWhiteSpace(focusedApp)) {
                        if (PreviousFullScreenApp == MULTISCREEN_APPID && focusedApp.StartsWith(TVVIEWER_APPID)) {
                            // Assigning the viewer ID through the setter does not subscribe again,
                            // since only the multiscreen ID subscribes.
                            PreviousFullScreenApp = TVVIEWER_APPID;
                        }
                    }
                    FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.MULTIVIEW_INFO, this);
                }
                else if (PreviousFullScreenApp != MULTISCREEN_APPID) {
                    FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.MULTIVIEW_INFO, this);
                }
                // Disposed after both branches; an exception thrown while parsing would skip this
                // call.
                jsonMap.Dispose();
            }
        }
    }
}
