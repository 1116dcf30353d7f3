/*
 * Reads device capabilities, region, input source and UI state for an on-screen remote and
 * number-pad app on a Tizen TV, and launches or signals other TV apps for it. Create must run
 * first: it reads feature flags and the country into fields, derives the more-key kind, run mode
 * and remote type from them, and registers settings-change callbacks. Source detection looks at
 * the full-screen app, then probes TV service, MBR and CEC state in a fixed order, and caches the
 * result for the playback and external-device checks. The Valsalin and CEC checks run on worker
 * threads, and their results are read after a bounded Join.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Tizen.Applications;
using Tizen.TV.Application;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Device.Terms;
using Tizen.TV.Security.CA;
using Tizen.TV.Service.Settings;
using Tizen.TV.Service.Sso;
using Tizen.TV.System;
using Tizen.TV.System.Config;
using Tizen.TV.System.Hdmicec;
using Tizen.TV.System.Manager;
using Tizen.TV.System.Mbr;
using Tizen.TV.System.RscManCenter;
using Tizen.TV.System.UsbSwitch;
using VirtualRemoteControl.Core.Infrastructures;
using VirtualRemoteControl.Core.Shared;

namespace VirtualRemoteControl.TizenTV.Infrastructures
{
    /// <summary>
    /// Many getters return fields filled once by Create or by the Initialize and Check methods,
    /// while others such as IsLite, IsRetailMode or IsEPGAlive read system_info or Vconf again on
    /// every call.
    /// </summary>
    public class TizenTVSystemInfoManager : ISystemInfoManager
    {
        /// <summary>
        /// These app ids are compared with the full-screen app id by exact string equality in the
        /// FullScreenAppIs helpers, so an id that only starts with one of them does not match.
        /// </summary>
        const string HomeAppId = "com.quavilor.tv.csfs";
        const string EpgAppId = "org.tizen.epg";
        const string ChannelManagerAppId = "org.tizen.channel-manager";
        const string PvrPlayerAppId = "org.tizen.pvrplayer";

        ILogger _logger;
        bool _isFreeStyle;
        bool _isSmartMonitor;
        SmartControlType _scType;
        MoreKeyKind _moreKeyKind;
        RemoteControlType _rcType;
        bool _isAndroidOnTizenSupport;
        bool _isValsalin;
        bool _isTTXSupport;
        RunModeKind _runModeKind;
        /// <summary>
        /// Stays Horizontal until SetOrientation is called; GetOrientation only returns this field.
        /// </summary>
        VirtualRemoteControl.Core.Shared.ContentPageOrientation _orientation = VirtualRemoteControl.Core.Shared.ContentPageOrientation.Horizontal;

        /// <summary>
        /// Set once in Create from the country setting; IsRegionKRUS, IsRegionBrazil and
        /// IsEUorNLorAUorNZRegion read this cached value, so a later change of the setting is not
        /// seen.
        /// </summary>
        SystemInfoCountryE _countryId;
        int _screenIdCount = 6;

        const string _tvviewer = "org.tizen.tv-viewer";
        const string _tvviewerSub1 = "org.tizen.tv-viewer-sub1";
        const string _tvviewerSub2 = "org.tizen.tv-viewer-sub2";
        const string _tvviewerSub3 = "org.tizen.tv-viewer-sub3";
        const string _tvviewerSub4 = "org.tizen.tv-viewer-sub4";
        const string _tvviewerSub5 = "org.tizen.tv-viewer-sub5";
        const string _tvviewerSub6 = "org.tizen.tv-viewer-sub6";

        /// <summary>
        /// The position of an id in this list is the screen id passed to CreateSourceControl:
        /// tv-viewer is 0, sub1 is 1, and so on up to sub6 at 6.
        /// </summary>
        List<string> _screenId = new List<string>() { _tvviewer, _tvviewerSub1, _tvviewerSub2, _tvviewerSub3, _tvviewerSub4, _tvviewerSub5, _tvviewerSub6 };

        /// <summary>
        /// Holds the result of the last DetermineCurrentSource run; IsPlayBackBtnSupport and
        /// IsExternalDevices read it without running detection again.
        /// </summary>
        SourceKind _currentSource;
        bool _isPvrSuport;
        bool _isIwb;
        bool _isCecHasActiveSource;

        bool _isSkipDone;
        bool _isSkipTts;
        bool _isSupportSecret;
        bool _isExit;
        bool _isB2BSupport;
        bool _isFirstLaunch;
        bool _isReady;

        /// <summary>
        /// Built once by RegisterPowerEventHandler; a non-null value stops a second subscription.
        /// </summary>
        private EventHandler<PowerOffEventArgs> _powerOffHandler;
        /// <summary>
        /// Each CheckCecHasActiveSource or InitializeIsValsalin call replaces these references, so
        /// a later Join waits only on the newest worker.
        /// </summary>
        private Thread _cecCheckThread;
        private Thread _valsalinCheckThread;
        private Thread _powerOffCallbackRegisterThread;

        public TizenTVSystemInfoManager(ILogger logger)
        {
            _logger = logger;
            // Keeps the source unknown until DetermineCurrentSource has run.
            _currentSource = SourceKind.UNKONW;
        }

        public void Create()
        {
            _logger.TraceBegin();

            // The return code is not checked, and the integer is cast straight to the country
            // enum.
            int ret = Vconf.GetInt("db/system/country", out int countryId);
            _countryId = (SystemInfoCountryE)countryId;
            _logger.Info($"countryId={_countryId}");

            // Runs before the feature reads below; it sets _isTTXSupport to false when there is no
            // tuner or the read throws.
            InitiTTXSupport();

            // _scType must be set here because InitializeAndroidOnTizenSupport, BuildMoreKeyKind
            // and BuildRemoteControlType below all use it.
            InitializeRemoteType();
            InitializeAndroidOnTizenSupport(_scType);
            InitializeIsSupportSecert();
            InitializeIsB2BSupport();
            // Registers a Vconf change callback, so the window notification level is kept up to
            // date for the rest of the app's life.
            InitAOVMode();
            InitializeDemoPlayer();
            // Every Create marks the app as on its first launch; the flag changes only through a
            // later InitializeFirstLaunchStatus call.
            InitializeFirstLaunchStatus(true);

            _isPvrSuport = system_info.GetCustomBoolean("com.quavilor/featureconf/pvr.pvr_support");
            _logger.Info($"SmartMonitor={_isPvrSuport}");

            // BuildRunModeKind reads the _isFreeStyle and _isSmartMonitor fields, so these two
            // reads must come before it.
            _isFreeStyle = system_info.GetCustomBoolean("com.quavilor/featureconf/luxo.lighthome_support");
            _logger.Info($"FreeStyle={_isFreeStyle}");

            _isSmartMonitor = system_info.GetCustomBoolean("com.quavilor/featureconf/product.smart_monitor_feature_support");
            _logger.Info($"SmartMonitor={_isSmartMonitor}");

            _isIwb = system_info.GetCustomBoolean("com.quavilor/featureconf/iwb_support");

            _moreKeyKind = BuildMoreKeyKind(_scType);
            _logger.Info($"MoreKeyKind={_moreKeyKind}");

            // Needs _countryId and the DVB panel type for the region test, and _moreKeyKind from
            // the line above.
            _runModeKind = BuildRunModeKind(_moreKeyKind, IsEUorNLorAUorNZRegion(), _isSmartMonitor, _isFreeStyle);
            _rcType = BuildRemoteControlType(_scType);
            _logger.Info($"RemoteContorlType={_rcType}");

            _logger.TraceEnd();
        }

        #region INIT
        void InitializeRemoteType()
        {
            // The raw feature value is cast to the enum without checks; the range test below
            // decides whether it is used.
            SmartControlType scType = (SmartControlType)system_info.GetCustomInt("com.quavilor/featureconf/sc_type");
            _logger.Info($"SmartControlType={scType}");
            // Relies on the numeric order of the enum. Any value below 0 or above SPS_ST_BAIKAL
            // falls back to SPS_IMDQ, which later maps to VOICE_MIC and SAMRT_CONTROL.
            if ((scType >= 0) && (scType <= SmartControlType.SPS_ST_BAIKAL))
            {
                _scType = scType;
            }
            else
            {
                _scType = SmartControlType.SPS_IMDQ;
            }
        }

        void InitializeAndroidOnTizenSupport(SmartControlType scType)
        {
            _isAndroidOnTizenSupport = system_info.GetCustomBoolean("com.quavilor/featureconf/android_on_tizen.support");
            _logger.Info($"AndroidOnTizenSupport={_isAndroidOnTizenSupport}");
        }

        #endregion

        public bool IsFirstLaunch()
        {
            // Logs and returns the flag that Create sets to true and InitializeFirstLaunchStatus
            // can change.
            _logger.Info($"[SDH_TEST]: {_isFirstLaunch}");
            return _isFirstLaunch;
        }

        public void InitializeFirstLaunchStatus(bool isFirstLaunch)
        {
            _logger.Info($"[SDH_TEST]: {isFirstLaunch}");
            _isFirstLaunch = isFirstLaunch;
        }

        public bool IsLite()
        {
            // Compares the theme type string with "lite"; a null or any other value gives false.
            string type = system_info.GetCustomString("com.quavilor/featureconf/uifw.theme_type");
            _logger.Info(type + " !");

            return (type == "lite");
        }

        public bool IsProjector()
        {
            // Read from system_info on every call rather than cached.
            var isProjector = system_info.GetCustomBoolean("com.quavilor/featureconf/projector_feature_support");
            _logger.Info($"isProjector : {isProjector}");

            return isProjector;
        }

        public bool IsAndroidOnTizenSupport()
        {
            _logger.Info($"{_isAndroidOnTizenSupport}");
            return _isAndroidOnTizenSupport;
        }

        void InitializeDemoPlayer()
        {
            unsafe
            {
                // The callback fires on every change of the full-screen app key, not just once,
                // and no user data is passed.
                Vconf.NotifyKeyChanged("memory/appfw/current_fullscreen_appid", DemoPlayerShowCb, (IntPtr)null);
            }
        }

        private void DemoPlayerShowCb(IntPtr node, IntPtr userData)
        {
            // The key is read again here rather than taken from the callback node.
            string fullScreenAppId = GetFullScreenAppId();
            // Only this exact app id hides the window; every other full-screen app leaves it as it
            // is.
            if (fullScreenAppId == "com.quavilor.tv.demo-player")
            {
                _logger.Info("demo-player is working, not allow QL,QS,VR,ST");
                RequestHide();
            }
        }

        public void SetLaunchStateReady()
        {
            // Makes the call idempotent: only the first call writes "ready", and later calls
            // return at once.
            if (_isReady)
            {
                return;
            }

            _logger.Info("set launch state as ready");
            // The write is asynchronous and its result is not checked, so _isReady becomes true
            // even if the write fails.
            Vconf.SetStringAsync("memory/function-osd/state_to_launch", "ready");
            _isReady = true;
        }

        /// <summary>
        /// Gets the type of the smart control.
        /// </summary>
        /// <returns>The smart control type.</returns>
        public SmartControlType GetSmartControlType()
        {
            _logger.Info($"{_scType}");
            return _scType;
        }

        /// <summary>
        /// initialize Skip Done.
        /// </summary>
        public void InitializeSkipDone(bool isSkipDone)
        {
            // Only stored; GetSkipDone returns the value as set.
            _isSkipDone = isSkipDone;
        }

        public bool IsRetailMode()
        {
            // The return code is ignored, and any non-zero use_mode counts as retail mode.
            Vconf.GetInt("db/menu/support/use_mode", out int mode);
            _logger.Info($"use_mode: {mode}");
            return mode != 0;
        }

        /// <summary>
        /// android on tizen capability: Is b2b supported
        /// </summary>
        public bool IsB2BSupport()
        {
            return _isB2BSupport;
        }

        void InitializeIsB2BSupport()
        {
            _isB2BSupport = system_info.GetCustomBoolean("com.quavilor/featureconf/ep.eden_for_b2btv.support");
            _logger.Info($"B2B support: {_isB2BSupport}");
        }

        /// <summary>
        /// initialize Skip Tts.
        /// </summary>
        public void InitializeSkipTts(bool isSkipTts)
        {
            _isSkipTts = isSkipTts;
            _logger.Info($"set tts: {_isSkipTts}");
        }


        public bool GetSkipDone()
        {
            return _isSkipDone;
        }

        public bool GetSkipTts()
        {
            _logger.Info($"tts skip: {_isSkipTts}");
            return _isSkipTts;
        }

        public void InitializeIsValsalin()
        {
            // The check runs on a worker thread because creating the TV service objects can block.
            // _isValsalin is written here and read after Join in IsValsalin.
            _valsalinCheckThread = new Thread(() =>
            {
                _logger.TraceBegin();
                // Reset at the start of every run, so each early return below leaves the result
                // false.
                _isValsalin = false;
                using (IServiceOperatorSpecControl pSospecControl = TVServiceAPI.Instance().CreateServiceOperatorSpecControl())
                {
                    if (pSospecControl == null)
                    {
                        _logger.Error("pSospecControl is NULL !!");
                        return;
                    }
                    using (IServiceNavigation pServiceNavigation = TVServiceAPI.Instance().CreateServiceNavigation(Profile.MIDDLE, 0))
                    {
                        BroadCaster broadCaster = 0;
                        if (pServiceNavigation == null)
                        {
                            _logger.Error("pServiceNavigation is NULL !!");
                            return;
                        }

                        var tvMode = new TvMode();
                        pServiceNavigation.GetTvMode(tvMode);
                        _logger.Error($"{tvMode}");

                        // Only a positive return together with the Valsalin broadcaster sets the
                        // flag; a zero or negative ret leaves it false.
                        int ret = pSospecControl.GetBroadcaster(tvMode, ref broadCaster);
                        _logger.Error($"ret is: {ret}, {broadCaster}");

                        if (ret > 0 && broadCaster == BroadCaster.BROADCASTER_VALSALIN)
                        {
                            _isValsalin = true;
                        }
                    }
                }

                _logger.Info($"IsValsalin={_isValsalin}");
                _logger.TraceEnd();
            });

            // Start is not awaited here; callers see the result only through IsValsalin, which
            // joins this thread.
            _valsalinCheckThread?.Start();
        }

        MoreKeyKind BuildMoreKeyKind(SmartControlType scType)
        {
            // Maps the remote model to the key shown at the bottom; for example SPS_TOBE and
            // SPS_BAIKAL give GUIDE, SAMRT_CONTROL and TIZEN_BOARD give MORE_OPTION, and any
            // unlisted value gives VOICE_MIC.
            switch (scType)
            {
                case SmartControlType.SAMRT_CONTROL: return MoreKeyKind.MORE_OPTION;
                case SmartControlType.SAMRT_CONTROL_WITH_VOICE: return MoreKeyKind.VOICE_MIC;
                case SmartControlType.SAMRT_CONTROL_WITH_KEYBOARD_L: return MoreKeyKind.VOICE_MIC;
                case SmartControlType.SAMRT_CONTROL_WITH_KEYBOARD_R: return MoreKeyKind.VOICE_MIC;
                case SmartControlType.SAMRT_CONTROL_WITH_MOTION: return MoreKeyKind.VOICE_MIC;
                case SmartControlType.TIZEN_TV_SMART_CONTROL_1: return MoreKeyKind.VOICE_MIC;
                case SmartControlType.TIZEN_TV_SMART_CONTROL_2: return MoreKeyKind.VOICE_MIC;
                case SmartControlType.TIZEN_TV_SMART_CONTROL_3: return MoreKeyKind.VOICE_MIC;
                case SmartControlType.SAMRT_CONTROL_WITH_VOICE_AND_D_PAD: return MoreKeyKind.GUIDE;
                case SmartControlType.TIZEN_BOARD: return MoreKeyKind.MORE_OPTION;
                case SmartControlType.SPS_IMDQ: return MoreKeyKind.VOICE_MIC;
                case SmartControlType.SPS_TOBE: return MoreKeyKind.GUIDE;
                case SmartControlType.SPS_BAIKAL: return MoreKeyKind.GUIDE;
                case SmartControlType.SPS_HAYDEN: return MoreKeyKind.VOICE_MIC;
                case SmartControlType.SPS_ST_TOBE: return MoreKeyKind.VOICE_MIC;
                case SmartControlType.SAMRT_CONTROL_FREE_STYLE: return MoreKeyKind.VOICE_MIC;
                case SmartControlType.SPS_ST_BAIKAL: return MoreKeyKind.GUIDE;
                default: return MoreKeyKind.VOICE_MIC;
            }
        }

        /// <summary>
        /// Determines Bottom key for smart control
        /// </summary>
        public MoreKeyKind GetMoreKeyKind()
        {
            _logger.Info($"{_moreKeyKind}");
            return _moreKeyKind;
        }

        RemoteControlType BuildRemoteControlType(SmartControlType scType)
        {
            // SPS_ST_TOBE and SAMRT_CONTROL_FREE_STYLE have no case here and fall to the default
            // SPS, the same as SAMRT_CONTROL and SPS_TOBE.
            switch (scType)
            {
                case SmartControlType.SAMRT_CONTROL: return RemoteControlType.SPS;
                case SmartControlType.SAMRT_CONTROL_WITH_VOICE: return RemoteControlType.SAMRT_CONTROL;
                case SmartControlType.SAMRT_CONTROL_WITH_KEYBOARD_L: return RemoteControlType.SAMRT_CONTROL;
                case SmartControlType.SAMRT_CONTROL_WITH_KEYBOARD_R: return RemoteControlType.SAMRT_CONTROL;
                case SmartControlType.SAMRT_CONTROL_WITH_MOTION: return RemoteControlType.SAMRT_CONTROL;
                case SmartControlType.TIZEN_TV_SMART_CONTROL_1: return RemoteControlType.SAMRT_CONTROL;
                case SmartControlType.TIZEN_TV_SMART_CONTROL_2: return RemoteControlType.SAMRT_CONTROL;
                case SmartControlType.TIZEN_TV_SMART_CONTROL_3: return RemoteControlType.SAMRT_CONTROL;
                case SmartControlType.SAMRT_CONTROL_WITH_VOICE_AND_D_PAD: return RemoteControlType.SAMRT_CONTROL;
                case SmartControlType.TIZEN_BOARD: return RemoteControlType.SAMRT_CONTROL;
                case SmartControlType.SPS_IMDQ: return RemoteControlType.SAMRT_CONTROL;
                case SmartControlType.SPS_TOBE: return RemoteControlType.SPS;
                case SmartControlType.SPS_BAIKAL: return RemoteControlType.SAMRT_CONTROL;
                case SmartControlType.SPS_HAYDEN: return RemoteControlType.SAMRT_CONTROL;
                case SmartControlType.SPS_ST_BAIKAL: return RemoteControlType.SAMRT_CONTROL;
                default: return RemoteControlType.SPS;
            }
        }

        /// <summary>
        /// Determines if remote control type for smart control
        /// </summary>
        public RemoteControlType GetRemoteControlType()
        {
            _logger.Info($"{_rcType}");
            return _rcType;
        }

        /// <summary>
        /// Determines if TV Access is ON.
        /// </summary>
        /// <returns></returns>
        public bool IsTVAccessOn()
        {
            // Starts false so that any status other than 1 reads as off.
            bool ret = false;
            // The return code is ignored; only a status of exactly 1 counts as on.
            Vconf.GetInt("memory/menu/network/screenmirroring/tv_access_status", out int tvAccessStatus);
            ret = (tvAccessStatus == 1);

            _logger.Info($"{ret}");
            return ret;
        }

        /// <summary>
        /// Determines if Valsalin region.
        /// </summary>
        /// <returns></returns>
        public bool IsValsalin()
        {
            _logger.Info("IsValsalin Start");

            // Waits at most 10 seconds for the worker. If IsValsalin is called before
            // InitializeIsValsalin, the thread is null and the default false is returned; on a
            // timeout, the value set so far is returned.
            _valsalinCheckThread?.Join(10 * 1000);
            _logger.Info($"{_isValsalin}");

            return _isValsalin;
        }

        /// <summary>
        /// Determines if Product IWB.
        /// </summary>
        /// <returns></returns>
        public bool IsIWBSupport()
        {
            _logger.Info($"{_isIwb}");
            return _isIwb;
        }

        /// <summary>
        /// Determines if Product PVR.
        /// </summary>
        /// <returns></returns>
        public bool IsPvrSupport()
        {
            _logger.Info($"{_isPvrSuport}");
            return _isPvrSuport;
        }

        /// <summary>
        /// Returns the FullScreen App Id
        /// </summary>
        /// <returns></returns>
        public string GetFullScreenAppId()
        {
            // May return null; the log call swaps in an empty string, but the caller gets the raw
            // value.
            string fullscreenAppId = Vconf.GetString("memory/appfw/current_fullscreen_appid");
            _logger.Info(fullscreenAppId ?? "");

            return fullscreenAppId;
        }

        /// <summary>
        /// Returns the partial screen App Id
        /// </summary>
        /// <returns></returns>
        public string GetPartialScreenAppId()
        {
            string partialScreenAppId = Vconf.GetString("memory/appfw/current_partial_appid");
            _logger.Info(partialScreenAppId ?? "");

            return partialScreenAppId;
        }

        /// <summary>
        /// Returns the orientation of content page
        /// </summary>
        /// <returns></returns>
        public VirtualRemoteControl.Core.Shared.ContentPageOrientation GetOrientation()
        {
            _logger.Info($"{_orientation}");
            return _orientation;
        }

        /// <summary>
        /// Sets the orientation of content page
        /// </summary>
        public void SetOrientation(VirtualRemoteControl.Core.Shared.ContentPageOrientation orientation)
        {
            _orientation = orientation;
        }

        /// <summary>
        /// if mutiview is working directly then return AudioFocus AppId
        /// </summary>
        /// <returns>AppId</returns>
        public string GetMutiViewFocusAppId()
        {
            // Holds the id of the zone that has audio focus; the zone list below is searched for
            // it.
            int audioFocus = 0;
            RscCenter.GetAudioFocus(out audioFocus);
            _logger.Error($"Audio Focus Id: {audioFocus}");

            // get focus AppId
            List<RscZone> pZoneList = RscCenter.GetZoneList();
            // A null zone list gives null, and GetScreenId then turns that into -1.
            if (pZoneList == null)
            {
                _logger.Error("Can not get Audio focus, Checked by resourceCenter!!");
                return null;
            }
            // The first zone whose id equals the audio focus id wins; no match also returns null.
            foreach (var zone in pZoneList)
            {
                if (zone.GetZoneId() == audioFocus)
                {
                    _logger.Error("focus App Id: " + zone.GetAppId());
                    return zone.GetAppId();
                }
            }
            _logger.Error("Can not get Audio focus, Checked by resourceCenter!!");
            return null;
        }

        string GetFocusedAppId()
        {
            // Any exception becomes null, so callers only compare the result and need no try block
            // of their own.
            try
            {
                string focusedAppId = AppManagerExtension.GetFocusedAppId();
                _logger.Info(focusedAppId ?? "");
                return focusedAppId;
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message ?? "");
                return null;
            }
        }

        /// <summary>
        /// Request Hide the window
        /// </summary>
        public void RequestHide()
        {
            _logger.Info($"app request hide");
            // Hides the window but leaves the app running, unlike RequestExit.
            Tizen.NUI.Window.Instance.Hide();
        }

        /// <summary>
        /// Request Exit the window
        /// </summary>
        public void RequestExit()
        {
            _logger.Info($"app request exit");
            Application.Current.Exit();
        }

        bool FullScreenAppIsHome(string fullScreenAppId)
        {
            if (fullScreenAppId == HomeAppId)
            {
                return true;
            }
            return false;
        }

        bool FullScreenAppIsWeb(string fullScreenAppId)
        {
            // A null or blank id is never a web app, and no installed-app lookup is made for it.
            if (string.IsNullOrWhiteSpace(fullScreenAppId))
            {
                _logger.Info("fullScreenAppId:" + fullScreenAppId + " is null !");
                return false;
            }
            // The null-conditional makes a null lookup result count as not a web app.
            if (ApplicationManager.GetInstalledApplication(fullScreenAppId)?.ApplicationType == "webapp")
            {
                return true;
            }
            return false;
        }

        bool FullScreenAppIsEPG(string fullScreenAppId)
        {
            if (fullScreenAppId == EpgAppId)
            {
                return true;
            }
            return false;
        }

        bool FullScreenAppIsChannelManager(string fullScreenAppId)
        {
            if (fullScreenAppId == ChannelManagerAppId)
            {
                return true;
            }
            return false;
        }

        bool FullScreenAppIsPvrPlayer(string fullScreenAppId)
        {
            if (fullScreenAppId == PvrPlayerAppId)
            {
                return true;
            }
            return false;
        }

        public void PauseAppsBeforeLaunch()
        {
            _logger.TraceBegin();

            var partialScreenAppId = GetPartialScreenAppId();
            // Only these four partial-screen apps are paused; any other partial-screen app, or
            // none, is left alone.
            if (partialScreenAppId == HomeAppId || partialScreenAppId == "org.tizen.menu" || partialScreenAppId == "org.tizen.connection-guide-app" || partialScreenAppId == "com.quavilor.tv.qsymphony")
            {
                _logger.Info("Pause " + partialScreenAppId + "!");
                AppManagerExtension.PauseApp(partialScreenAppId);
            }

            _logger.TraceEnd();
        }


        /// <summary>
        /// To get screenId when the source is IPTV
        /// </summary>
        /// <param name="audioFocus"></param>
        /// <returns></returns>
        public int GetScreenId(string audioFocus)
        {
            // -1 means no screen: the result for a null or blank id and for any id missing from
            // _screenId.
            int index = -1;
            if (!string.IsNullOrWhiteSpace(audioFocus))
            {
                // For example "org.tizen.tv-viewer-sub3" gives index 3, and "org.tizen.tv-viewer"
                // gives 0.
                if (_screenId.Contains(audioFocus))
                {
                    index = _screenId.IndexOf(audioFocus);
                }
            }
            _logger.Error($"Screen Id: {index}");
            return index;
        }

        public void DetermineCurrentSource()
        {
            // Probes in a fixed order: full-screen app, TV source, MBR, then CEC. The first probe
            // that returns true decides the result.
            SourceKind current = SourceKind.UNKONW;

            // A probe that returns false may still have written current; for example
            // TryGetSourceKindBySource leaves MULTI_VIEW_APP there, and that value is stored if
            // the later probes find nothing.
            if (TryGetSourceKindByFullScreenApp(ref current))
            {
                _logger.Info("");
            }
            else if (TryGetSourceKindBySource(ref current))
            {
                _logger.Info("");
            }
            else if (TryGetSourceKindByMbr(ref current))
            {
                _logger.Info("");
            }
            else if (TryGetSourceKindByCec(ref current))
            {
                _logger.Info("");
            }
            else
            {
                _logger.Info("");
            }

            // Overwritten on every run, even when every probe fails and current is still UNKONW.
            _currentSource = current;
        }

        bool TryGetSourceKindByFullScreenApp(ref SourceKind sourceKind)
        {
            bool ret = false;
            var fullScreenAppId = GetFullScreenAppId();
            // Checks in priority order: home, web app, EPG, channel manager, PVR player. Only the
            // first match is used, and a null id matches none of them.
            if (FullScreenAppIsHome(fullScreenAppId))
            {
                sourceKind = SourceKind.HOME;
                ret = true;
            }
            else if (FullScreenAppIsWeb(fullScreenAppId))
            {
                sourceKind = SourceKind.APP_MODE;
                ret = true;
            }
            else if (FullScreenAppIsEPG(fullScreenAppId))
            {
                sourceKind = SourceKind.EPG;
                ret = true;
            }
            else if (FullScreenAppIsChannelManager(fullScreenAppId))
            {
                sourceKind = SourceKind.CH_MANAGER;
                ret = true;
            }
            else if (FullScreenAppIsPvrPlayer(fullScreenAppId))
            {
                sourceKind = SourceKind.PVRPLAYER;
                ret = true;
            }

            _logger.Info($"{ret}, {sourceKind}");
            return ret;
        }

        public bool IsTVPlus(bool isSourTV)
        {
            // Returns false at once without calling the TV service when the caller says the source
            // is not TV.
            if (!isSourTV)
                return false;

            try
            {
                using (IServiceNavigation pServiceNavigation = TVServiceAPI.Instance().CreateServiceNavigation(Profile.MIDDLE, 0))
                {
                    if (pServiceNavigation == null)
                    {
                        _logger.Error("Service Navigation Return Error!!");
                        return false;
                    }
                    int ret;
                    // -1 is outside the named channel types, so a failed read cannot look like
                    // NETWORK_TVPLUS.
                    ChannelType channelType = (ChannelType)(-1);
                    CriteriaHelper criteria = new CriteriaHelper();
                    // Only the channel number field is requested in the criteria for the current
                    // service query.
                    criteria.Fetch((int)(CriteriaBit.NUMBER));
                    using (ServiceData svcData = new ServiceData())
                    {
                        // A result other than 1 is only logged; the channel type is still read
                        // from svcData and checked.
                        if ((ret = pServiceNavigation.GetCurrentServiceInfo(criteria, svcData)) != 1)
                        {
                            _logger.Error($"TV service : {ret} is Error!!");
                        }
                        channelType = svcData.GetChannelType();
                        _logger.Error($"Channel Type : {channelType}");
                        if (channelType == ChannelType.NETWORK_TVPLUS) //TV Plus
                        {
                            _logger.Error("Current is Tv Plus mode!!");
                            return true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                _logger.Error("Can't determine current source is TVPlus / RF. " + e.Message);
            }
            return false;
        }
        bool TryGetSourceKindBySource(ref SourceKind sourceKind)
        {
            int screenId = -1;
            // The full-screen id is read up to twice, so it can change between the two
            // comparisons.
            if (GetFullScreenAppId() == _tvviewer)
            {
                screenId = GetScreenId(_tvviewer);
            }
            else if (GetFullScreenAppId() == "com.quavilor.tv.multiscreen")
            {
                // In multiscreen the app with audio focus picks the screen; a focus app outside
                // _screenId gives -1, the kind is set to MULTI_VIEW_APP, and the probe fails.
                screenId = GetScreenId(GetMutiViewFocusAppId());
                if (screenId == -1)
                {
                    sourceKind = SourceKind.MULTI_VIEW_APP;
                    return false;
                }
            }
            else
            {
                _logger.Error("Not focus on TV viewer or multiscreen!");
                return false;
            }

            _logger.Error("Get source!");

            Source currentSource = (Source)(-1);
            // screenId is 0 to 6 at this point, so the cast to ushort is in range.
            using (ISourceControl proxy = TVServiceAPI.Instance().CreateSourceControl(Profile.MIDDLE, (ushort)screenId))
            {
                // If the call does not fill currentSource, the -1 sentinel falls to the default
                // case and the probe fails.
                proxy.GetCurrentSourceInfo(ref currentSource);

            }
            _logger.Error($"Get source {currentSource}!");


            bool ret = true;
            bool hdmiPc = false;

            // Only an HDMI case can make the probe succeed. The analog, DTV and IPTV cases write
            // sourceKind, but ret is set to false below because hdmiPc stays false.
            switch (currentSource)
            {
                case Source.SOURCE_ATV:
                case Source.SOURCE_RADIO:
                    // The order is TV Plus, then TV-key operator app, then RF, so TV Plus wins
                    // when both apply.
                    if (IsTVPlus(true))
                    {
                        sourceKind = SourceKind.TV_PLUS;
                    }
                    else if (IsTVKeyAppSupport())
                    {
                        sourceKind = SourceKind.TV_KEY;
                    }
                    else
                    {
                        sourceKind = SourceKind.RF;
                    }
                    break;
                case Source.SOURCE_DTV_RADIO:
                case Source.SOURCE_DTV_DATA:
                case Source.SOURCE_DTV:
                    sourceKind = SourceKind.HDMI;
                    break;
                case Source.SOURCE_IPTV:
                    sourceKind = SourceKind.MULTI_VIEW_APP;
                    break;
                case Source.SOURCE_HDMI1:
                    // Each HDMI variant has its own PC-mode key number from 1 to 8; for example
                    // SOURCE_HDMI2_DVI reads db/source-list/hdmi6-pcmode.
                    hdmiPc = IsHDMISourcePcMode(1);
                    break;
                case Source.SOURCE_HDMI2:
                    hdmiPc = IsHDMISourcePcMode(2);
                    break;
                case Source.SOURCE_HDMI3:
                    hdmiPc = IsHDMISourcePcMode(3);
                    break;
                case Source.SOURCE_HDMI4:
                    hdmiPc = IsHDMISourcePcMode(4);
                    break;
                case Source.SOURCE_HDMI1_DVI:
                    hdmiPc = IsHDMISourcePcMode(5);
                    break;
                case Source.SOURCE_HDMI2_DVI:
                    hdmiPc = IsHDMISourcePcMode(6);
                    break;
                case Source.SOURCE_HDMI1_PC:
                    hdmiPc = IsHDMISourcePcMode(7);
                    break;
                case Source.SOURCE_HDMI2_PC:
                    hdmiPc = IsHDMISourcePcMode(8);
                    break;
                default:
                    ret = false;
                    break;
            }

            // PC mode is the only path that keeps ret true and sets HDMI; HDMI inputs that are not
            // in PC mode fail the probe.
            if (hdmiPc)
            {
                sourceKind = SourceKind.HDMI;
                _logger.Info("HDMI PC MODE");
            }
            else
            {
                ret = false;
            }

            _logger.Error($"{ret}, {sourceKind}");

            return ret;
        }

        bool IsHDMISourcePcMode(int sourceId)
        {
            int result = 0;

            // Builds the key from the number, so sourceId 3 gives db/source-list/hdmi3-pcmode.
            string hdmiPcModeKey = string.Format("db/source-list/hdmi{0}-pcmode", sourceId);
            Vconf.GetInt(hdmiPcModeKey, out result);
            _logger.Info($"get {hdmiPcModeKey} value is {result}");

            // The read result is ignored; only a value of exactly 1 means PC mode.
            return result == 1;
        }

        bool TryGetSourceKindByCec(ref SourceKind sourceKind)
        {
            bool ret = false;

            // Can block for up to 10 seconds while the CEC worker thread finishes.
            if (IsCecHasActiveSource())
            {
                sourceKind = SourceKind.CEC;
                ret = true;
            }

            _logger.Info($"{ret}, {sourceKind}");
            return ret;
        }

        bool TryGetSourceKindByMbr(ref SourceKind sourceKind)
        {
            string isRvuValue;
            // Goes on only when tv-viewer or multiscreen is full screen; any other app fails the
            // probe.
            if (GetFullScreenAppId() != "com.quavilor.tv.multiscreen")
            {
                if (GetFullScreenAppId() != "org.tizen.tv-viewer")
                {
                    _logger.Error("Not focus on TV viewer or multiscreen!");
                    return false;
                }
            }
            else
            {
                string focus = GetMutiViewFocusAppId();
                // In multiscreen a null or blank focus still goes on, while a focus app that is
                // neither tv-viewer nor one of its subs fails the probe.
                if (!string.IsNullOrWhiteSpace(focus) &&
                    focus != "org.tizen.tv-viewer" &&
                    !focus.Contains("org.tizen.tv-viewer-sub"))
                {
                    _logger.Error("Not focus on Tv viewer or Mbr!");
                    return false;
                }
            }

            isRvuValue = Vconf.GetString("memory/eden/source/current_source");
            _logger.Error("isRvuValue : " + isRvuValue);
            // A plain substring test on the stored JSON text; a match returns RVU before any MBR
            // query.
            if (isRvuValue != null && isRvuValue.Contains("\"source_type\":\"rvu\""))
            {
                sourceKind = SourceKind.RVU;
                return true;
            }

            string isIpValue;
            bool ret = false;

            isIpValue = Vconf.GetString("db/mvpd_list/is_ipcontrol");
            _logger.Error("isIpValue : " + isIpValue);

            // Get Mbr Activity Index
            MbrActivityIndex activityIndex = Mbr.GetActivityIndex();
            _logger.Error($"Current Activity Index: {activityIndex}");

            // The MBR activity is queried when an activity is running or when the IP-control value
            // is exactly "IP".
            if (activityIndex != MbrActivityIndex.NONE_ACTIVITY_INDEX || (isIpValue != null && isIpValue == "IP"))
            {
                ActivityInfoUnit info = null;
                try
                {
                    // An exception leaves info null, and the probe then returns false.
                    Mbr.GetCurrentActivityInfo(out info);
                }
                catch (Exception e)
                {
                    _logger.Error(e.Message ?? "");
                }

                if (info != null)
                {
                    // Each listed activity mode maps to its MBR source kind; any other mode
                    // returns false and leaves sourceKind unchanged.
                    switch (info.activityMode)
                    {
                        case MbrActivityMode.URI: sourceKind = SourceKind.MBR_URI; ret = true; break;
                        case MbrActivityMode.URI_SCHEMA: sourceKind = SourceKind.MBR_URI_SCHEMA; ret = true; break;
                        case MbrActivityMode.BROWSER: sourceKind = SourceKind.MBR_BROWSER; ret = true; break;
                        case MbrActivityMode.WEB_APP: sourceKind = SourceKind.MBR_WEBAPP; ret = true; break;
                        case MbrActivityMode.LINUX_DLNA_APP: sourceKind = SourceKind.MBR_LINUXDLNAAPP; ret = true; break;
                        case MbrActivityMode.LINUX_DLNA_LAUNCH: sourceKind = SourceKind.MBR_LINUXDLNALAUNCH; ret = true; break;
                        case MbrActivityMode.ANDROID_APP: sourceKind = SourceKind.MBR_ANDROIDAPP; ret = true; break;
                        default: ret = false; break;
                    }
                }
            }

            _logger.Info($"{ret}, {sourceKind}");

            return ret;
        }

        public SourceKind GetCurrentSourceKind()
        {
            // Detection runs again on every call, so the cached field is fresh here but can be
            // stale in the other readers.
            DetermineCurrentSource();
            _logger.Info($"{_currentSource}");

            return _currentSource;
        }

        void InitiTTXSupport()
        {
            _isTTXSupport = false;
            try
            {
                int tunerNum = 0;

                tunerNum = system_info.GetInt(SystemInfoKeye.SYSTEM_INFO_KEY_INT_TUNER_NUM);
                _logger.Info($"tunerNum={tunerNum}");
                // Without a tuner, teletext stays unsupported and the feature flag is not read.
                if (tunerNum < 1) return;
                _isTTXSupport = system_info.GetCustomBoolean("com.quavilor/featureconf/product.ttx_support");
                _logger.Info($"ttxsupport={_isTTXSupport}");
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message ?? "");
            }
        }

        /// <summary>
        /// Determines if TTX supported.
        /// </summary>
        /// <returns></returns>
        public bool IsTTXSupport()
        {
            _logger.Info($"{_isTTXSupport}");
            return _isTTXSupport;
        }

        /// <summary>
        /// Determines if is EPG alive.
        /// </summary>
        /// <returns></returns>
        public bool IsEPGAlive()
        {
            bool result = false;
            int ret = 0;

            // A failed read (non-zero ret) leaves result false; otherwise only a value of 1 means
            // the guide is shown.
            ret = Vconf.GetInt("memory/epg/guide_show", out int epgShow);
            if (ret == 0)
            {
                _logger.Info($"epg={epgShow}");
                result = (epgShow == 1);
            }

            _logger.Info($"{result}");
            return result;
        }

        public bool IsViewAgreement()
        {
            int isAgreed = 0;
            Terms instance = Terms.GetInstance();
            // When there is no Terms instance, isAgreed stays 0 and the result is false.
            instance?.GetDisclaimerItemAgreement("viewing", ref isAgreed);
            _logger.Info($"isAgreed={isAgreed}");

            return isAgreed == 1;
        }

        public bool IsSSOLogin()
        {
            int data = 0;
            try
            {
                data = Sso.GetLoginStatus();
            }
            catch (Exception ex)
            {
                // Exceptions are logged and data stays 0, so the user counts as not logged in.
                _logger.Warn($"{ex}");
            }
            return data == 1;
        }

        SystemInfoCountryE GetCountryId()
        {
            return _countryId;
        }

        public bool IsRegionKRUS()
        {
            bool ret;
            var countryId = GetCountryId();
            // Only US and KR match; every other country, including an unknown id, gives false.
            if (countryId == SystemInfoCountryE.US ||
                countryId == SystemInfoCountryE.KR)
            {
                ret = true;
            }
            else
            {
                ret = false;
            }

            _logger.Info($"{ret}");
            return ret;
        }

        /// <summary>
        /// To get what type of application is launched
        /// </summary>
        /// <returns></returns>
        public string GetLaunchRequest()
        {
            string result = Vconf.GetString("memory/function-osd/launch_request");
            return result;
        }

        public bool IsHighContrast()
        {
            Vconf.GetInt("db/menu/system/accessibility/highcontrast", out int highcontrast);
            _logger.Info($"{highcontrast}");
            return highcontrast == 1;
        }

        public bool IsRegionEU()
        {
            // The EU test is based on the panel's DVB component type, not on the country id.
            var euDvbType = IsDvbType();
            _logger.Info($"{euDvbType}");
            return euDvbType;
        }

        public bool IsRegionBrazil()
        {
            bool ret;
            var countryId = GetCountryId();
            if (countryId == SystemInfoCountryE.BRAZIL)
            {
                ret = true;
            }
            else
            {
                ret = false;
            }

            _logger.Info($"{ret}");
            return ret;
        }

        bool IsEUorNLorAUorNZRegion()
        {
            var ret = false;
            var countryId = GetCountryId();
            // Only NL and NZ are matched by country; every other region passes only through the
            // DVB panel check below.
            if (countryId == SystemInfoCountryE.NL ||
                countryId == SystemInfoCountryE.NZ)
            {
                ret = true;
            }

            if (IsRegionEU())
            {
                ret = true;
            }

            _logger.Info($"{ret}");
            return ret;
        }

        bool IsDvbType()
        {
            bool ret = false;
            // Only a component type of exactly 1 counts as DVB.
            if (1 == system_info.GetInt(SystemInfoKeye.SYSTEM_INFO_KEY_INT_PANEL_DVB_COMPONENT_TYPE))
            {
                ret = true;
            }
            _logger.Info($"{ret}");
            return ret;
        }

        public RunModeKind GetRunModeKind()
        {
            _logger.Info($"{_runModeKind}");
            return _runModeKind;
        }

        RunModeKind BuildRunModeKind(MoreKeyKind moreKeyKind, bool isEUNLAUNZ, bool isSmartMonitor, bool isFreeStyle)
        {
            RunModeKind ret;
            // Checks in priority order: free-style or smart monitor, then GUIDE key, then region.
            // For example, SPS_BAIKAL on a plain TV gives GUIDE and so EU_DVBT_EPG, whatever the
            // region.
            if (_isFreeStyle || _isSmartMonitor)
            {
                ret = RunModeKind.FREESTYLE_OR_SM;
            }
            else if (moreKeyKind == MoreKeyKind.GUIDE)
            {
                ret = RunModeKind.EU_DVBT_EPG;
            }
            else if (isEUNLAUNZ)
            {
                ret = RunModeKind.OTHER;
            }
            else
            {
                ret = RunModeKind.DEFAULT;
            }

            _logger.Info($"{ret}");

            return ret;
        }

        public void LaunchQuicklaunchAPP()
        {
            _logger.Info("launch com.quavilor.tv.quicklaunch launch_focus_app Color");
            AppControl appControl = new AppControl();
            appControl.ApplicationId = "com.quavilor.tv.quicklaunch";
            appControl.ExtraData.Add("launch_focus_app", "Color");

            // Sent asynchronously with no reply callback, so a failed launch is not seen here.
            AppControl.SendLaunchRequestAsync(appControl, null);
        }

        /// <summary>
        /// Launch of tv viewer with channel
        /// </summary>
        /// <param name="major"></param>
        /// <param name="minor"></param>
        /// <returns></returns>
        public void LaunchTVViewerWithChannel(string major, string minor)
        {
            // Both numbers must be non-blank; otherwise nothing is sent and the viewer keeps its
            // channel.
            if (string.IsNullOrWhiteSpace(major) || string.IsNullOrWhiteSpace(minor))
            {
                _logger.Error("major or minor is empty! dont send to tv viewer!");
                return;
            }

            AppControl appControl = new AppControl();
            appControl.ApplicationId = "org.tizen.tv-viewer";
            appControl.ExtraData.Add("major", major);
            appControl.ExtraData.Add("minor", minor);
            appControl.ExtraData.Add("called_app", "org.tizen.function-osd");

            AppControl.SendLaunchRequestAsync(appControl, null);
        }

        /// <summary>
        /// Launch myself
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public void LaunchSelf(string type)
        {
            var appControl = new AppControl();
            appControl.ApplicationId = "org.tizen.function-osd";
            appControl.ExtraData.Add("type", type);
            appControl.ExtraData.Add("cmd", "show");
            appControl.ExtraData.Add("called_app", "org.tizen.function-osd");

            // Unlike the quick launch and viewer requests above, this one uses the synchronous
            // send.
            AppControl.SendLaunchRequest(appControl);
        }

        public void LaunchCIMenu()
        {
            // The CI menu opens only when both keys are read without error and both equal 1; any
            // failed read or other value logs the reason and returns.
            if (Vconf.GetInt("db/menu/support/commoninterface/enable", out int enabled) != 0)
            {
                _logger.Error("Failed to read db/menu/support/commoninterface/enable");
                return;
            }
            if (enabled != 1)
            {
                _logger.Error($"db/menu/support/commoninterface/enable = {enabled}");
                return;
            }

            if (Vconf.GetInt("db/menu/support/commoninterface/ci-1-enable", out int ci1Enabled) != 0)
            {
                _logger.Error("Failed to read db/menu/support/commoninterface/ci-1-enable");
                return;
            }
            if (ci1Enabled != 1)
            {
                _logger.Error($"db/menu/support/commoninterface/ci-1-enable = {ci1Enabled}");
                return;
            }

            _logger.Info($"launch org.tizen.tv.ci-app signal_type_key signal_menu_pos menu_pos_key ci_menu");
            AppControl appControl = new AppControl();
            appControl.ApplicationId = "org.tizen.tv.ci-app";
            appControl.ExtraData.Add("signal_type_key", "signal_menu_pos");
            appControl.ExtraData.Add("menu_pos_key", "ci_menu");

            AppControl.SendLaunchRequest(appControl);
        }

        public void LaunchPVRPlay()
        {
            _logger.Info($"launch org.tizen.pvrrecorder key_name Play called_app 'context manager'");
            AppControl appControl = new AppControl();
            appControl.ApplicationId = "org.tizen.pvrrecorder";
            appControl.ExtraData.Add("key_name", "Play");
            appControl.ExtraData.Add("called_app", "context manager");

            AppControl.SendLaunchRequest(appControl);
        }

        public void LaunchPVRStop()
        {
            _logger.Info($"launch org.tizen.pvrrecorder key_name Stop");
            AppControl appControl = new AppControl();
            appControl.ApplicationId = "org.tizen.pvrrecorder";
            appControl.ExtraData.Add("key_name", "Stop");
            appControl.ExtraData.Add("called_app", "context manager");

            AppControl.SendLaunchRequest(appControl);
        }

        public void LaunchScheduleManagerScheduled()
        {
            _logger.Info($"launch org.tizen.schedule-manager category scheduled launcher virtual-keyboard");
            AppControl appControl = new AppControl();
            appControl.ApplicationId = "org.tizen.schedule-manager";
            appControl.ExtraData.Add("category", "scheduled");
            appControl.ExtraData.Add("launcher", "virtual-keyboard");
            // When the EPG has focus, EPG extras are added and the schedule manager is asked to
            // sit below tv-viewer; GetFocusedAppId gives null on error, so these extras are
            // skipped then.
            if (GetFocusedAppId() == EpgAppId)
            {
                _logger.Info("Focused appId = org.tizen.epg");
                appControl.ExtraData.Add("epgData", EpgAppId);
                appControl.ExtraData.Add("__K_RELOCATE_BELOW", "org.tizen.tv-viewer");
            }
            AppControl.SendLaunchRequest(appControl);
        }

        public void LaunchScheduleManagerRecorded()
        {
            _logger.Info($"launch org.tizen.schedule-manager category recorded");
            AppControl appControl = new AppControl();
            appControl.ApplicationId = "org.tizen.schedule-manager";
            appControl.ExtraData.Add("category", "recorded");
            AppControl.SendLaunchRequest(appControl);
        }

        /// <summary>
        /// for EC 2.0, Launch App instead  of Function OSD UG, 
        /// when focus switch to other app, multiscreen can't get focus by key event
        /// </summary>
        public void LaunchSignalInfo()
        {
            // When the settings item is disabled nothing is launched.
            if (!Settings.IsItemEnabled("signal-information"))
            {
                _logger.Error("Tizen.TV.Service.Settings.Settings.IsItemEnabled(signal-information) = false");
                return;
            }

            _logger.Info($"launch com.quavilor.tv.broadcastingmenu ID information-window");
            AppControl appControl = new AppControl();
            appControl.ApplicationId = "com.quavilor.tv.broadcastingmenu";
            appControl.ExtraData.Add("ID", "information-window");

            AppControl.SendLaunchRequest(appControl);
        }

        public void LaunchEPGChannelFilter()
        {
            _logger.Info($"launch org.tizen.epg called_app org.tizen.function-osd operation channel_filter");
            AppControl appControl = new AppControl();
            appControl.ApplicationId = EpgAppId;
            appControl.ExtraData.Add("called_app", "org.tizen.function-osd");
            appControl.ExtraData.Add("operation", "channel_filter");

            AppControl.SendLaunchRequest(appControl);
        }

        public void LaunchEPGAntennaType()
        {
            _logger.Info($"launch org.tizen.epg called_app org.tizen.function-osd operation antenna_type");
            AppControl appControl = new AppControl();
            appControl.ApplicationId = EpgAppId;
            appControl.ExtraData.Add("called_app", "org.tizen.function-osd");
            appControl.ExtraData.Add("operation", "antenna_type");

            AppControl.SendLaunchRequest(appControl);
        }

        public void LaunchTVKeyProviderMenu()
        {
            _logger.Info("launch TVKey home app");
            try
            {
                // A null result means the operator API is not available, and nothing is launched.
                OperatorApplications operatorApplications = API.GetOperatorApplications();
                if (operatorApplications == null)
                {
                    _logger.Error("GetOperatorApplications FAILED.");
                    return;
                }

                _logger.Error("Launching TVKey home application");
                // The launch reports no result; only exceptions are logged.
                operatorApplications.TryLaunchOperatorApplication(OperatorApplications.OperatorAppType.HOME_APP);
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message ?? "");
                return;
            }
        }

        public void LaunchTVKeyAntennaType()
        {
            _logger.Info("launch com.quavilor.tv.antenna-selection");
            var appControl = new AppControl();
            appControl.ApplicationId = "com.quavilor.tv.antenna-selection";
            AppControl.SendLaunchRequest(appControl);
        }

        public void SetTVViewMoreKeyOptionTypeNumber()
        {
            // The tv-viewer more-key option type is set to "number"; the method below sets
            // "option" under the same key.
            Vconf.SetString("memory/tv-viewer/more_key_option_type", "number");
            _logger.Info("set more_key_option_type=number");
        }

        public void SetTVViewMoreKeyOptionTypeOption()
        {
            Vconf.SetString("memory/tv-viewer/more_key_option_type", "option");
            _logger.Info("set more_key_option_type=option");
        }

        public void NotifyControlUIVisiableStatus(ControlUIVisibleStatus status)
        {
            string numberPadShowKey = "memory/function-osd/number_pad_show";
            string virtualRemoteShowKey = "memory/function-osd/virtual_remote_show";
            // Number-pad values: 1 shown, 0 hidden, 2 hide all. Virtual-remote values: 1 shown, 0
            // hidden. Each case writes one key and ignores the write result.
            switch (status)
            {
                case ControlUIVisibleStatus.QuickButtonsShow:
                    _ = Vconf.SetInt(numberPadShowKey, 1);
                    _logger.Info($"{numberPadShowKey}=1");
                    break;
                case ControlUIVisibleStatus.QuickButtonsHide:
                    _ = Vconf.SetInt(numberPadShowKey, 0);
                    _logger.Info($"{numberPadShowKey}=0");
                    break;
                case ControlUIVisibleStatus.HideAll:
                    _ = Vconf.SetInt(numberPadShowKey, 2);
                    _logger.Info($"{numberPadShowKey}=2");
                    break;
                case ControlUIVisibleStatus.VirtualRemoteControlShow:
                    _ = Vconf.SetInt(virtualRemoteShowKey, 1);
                    _logger.Info($"{virtualRemoteShowKey}=1");
                    break;
                case ControlUIVisibleStatus.VirtualRemoteControlHide:
                    _ = Vconf.SetInt(virtualRemoteShowKey, 0);
                    _logger.Info($"{virtualRemoteShowKey}=0");
                    break;
                // Writes only the number-pad key with 2; the virtual-remote key keeps its value.
                case ControlUIVisibleStatus.VirtualRemoteControlHideAndAllHide:
                    _ = Vconf.SetInt(numberPadShowKey, 2);
                    _logger.Info($"{numberPadShowKey}=2");
                    break;
                // Any other status hides the window and clears both keys to 0.
                default:
                    _logger.Error($"{status}");
                    RequestHide();
                    _ = Vconf.SetInt(virtualRemoteShowKey, 0);
                    _ = Vconf.SetInt(numberPadShowKey, 0);
                    break;
            }
        }

        public bool IsSupportSecret()
        {
            return _isSupportSecret;
        }

        bool GetExitStatus()
        {
            return _isExit;
        }

        /// <summary>
        /// initialize exit status
        /// </summary>
        public void InitializeExitStatus(bool isExit)
        {
            _isExit = isExit;
        }

        public void RegisterPowerEventHandler()
        {
            // Subscription runs on a new thread each call; the null check below makes only the
            // first handler subscribe.
            _powerOffCallbackRegisterThread = new Thread(() =>
            {
                if (_powerOffHandler == null)
                {
                    _logger.Info("RegisterPowerEventHandler start");
                    _powerOffHandler = (sender, args) =>
                    {
                        _logger.Info($"Poweroff reason is: {args.Reason},IsExit {GetExitStatus()}");
                        // Hides the number pad and the window on background standby, unless
                        // InitializeExitStatus(true) has marked the app as exiting.
                        if (GetExitStatus() == false)
                        {
                            NotifyControlUIVisiableStatus(ControlUIVisibleStatus.HideAll);
                            RequestHide();
                        }
                    };

                    Deviced.EnteredBackGroundStandby += _powerOffHandler;
                    _logger.Info("RegisterPowerEventHandler end");
                }
            });

            _powerOffCallbackRegisterThread?.Start();
        }

        void InitializeIsSupportSecert()
        {
            _logger.Info("IsSupportSecert");
            _isSupportSecret = false;

            // Support needs the voice-recognize flag on and the signage UI style off; every other
            // combination leaves _isSupportSecret false.
            if (!system_info.GetCustomBoolean("com.quavilor/featureconf/function_osd.support_voice_recognize"))
            {
                _logger.Error("kantM Hotel TV smart control do not have pause/play key");
                _isSupportSecret = false;
                return;
            }

            if (system_info.GetCustomBoolean("com.quavilor/featureconf/function_osd.use_signage_ui_style"))
            {
                _logger.Error("LFD Product");
                _isSupportSecret = false;
                return;
            }

            _isSupportSecret = true;
            _logger.Info($"_isSupportSecret : {_isSupportSecret}");
        }

        public bool IsTVKeyAppSupport()
        {
            try
            {
                OperatorProfile operatorProfile = API.GetOperatorProfile();
                if (operatorProfile == null)
                {
                    _logger.Error("GetOperatorProfile FAILED.");
                    return false;
                }

                bool result;
                // A failed query or a null list returns false; a successful query goes on to the
                // profile loop.
                if ((result = operatorProfile.GetInstalledOperatorProfiles(out List<OperatorProfile.OperatorProfileData> profileData)) && profileData != null)
                {
                    _logger.Error($"GetInstalledOperatorProfiles profiles count {profileData.Count}");
                    TvMode tvType;
                    foreach (var data in profileData)
                    {
                        // Only profiles with a slotId of 10 or more are compared with the current
                        // TV mode.
                        if (data.slotId >= 10)
                        {
                            tvType = new TvMode();
                            // A new navigation object is made for each such profile; if it is
                            // null, tvType keeps its freshly built value.
                            using (IServiceNavigation pServiceNavigation = TVServiceAPI.Instance().CreateServiceNavigation(Profile.MIDDLE, 0))
                            {
                                if (pServiceNavigation != null)
                                {
                                    pServiceNavigation.GetTvMode(tvType);
                                }
                            }

                            _logger.Error($" {data.profileType} {data.tvMode}");
                            // The first profile whose TV mode equals the current mode returns
                            // true.
                            if (data.tvMode == tvType)
                            {
                                _logger.Error("This TVkey profile is currently active.");

                                // block case which do not have proper appurl
                                OperatorApplications operatorApplications = API.GetOperatorApplications();
                                if (operatorApplications == null)
                                {
                                    _logger.Error("GetOperatorApplications FAILED.");
                                    return true;
                                }
                                else
                                {
                                    // Only logs whether the ESOURCE app has a URL; the method
                                    // returns true either way.
                                    if (operatorApplications.GetApplicationInfo(OperatorApplications.OperatorAppType.ESOURCE_APP).applicationURL?.Length > 0)
                                    {
                                        _logger.Error($"TVKEY ESOURCE_APP is supported.");
                                    }
                                }
                                return true;
                            }
                        }
                    }
                }
                else
                {
                    _logger.Error($"GetInstalledOperatorProfiles failed [{result}/{profileData != null}]");
                    return false;
                }
            }
            catch (DllNotFoundException ex)
            {
                _logger.Error("TVKey is NOT Supported. " + ex.Message);
                return false;
            }
            catch (Exception ex)
            {
                _logger.Error("Error: " + ex.Message);
                return false;
            }
            // Reached when no profile with slot 10 or more matches the current TV mode.
            return false;
        }

        unsafe void InitAOVMode()
        {
            // Checked once now, then again on every change of the same key through AovChangeCB.
            CheckAovMode();
            Vconf.NotifyKeyChanged("db/multi-assistant/aov_normal_off", AovChangeCB, (IntPtr)null);
        }

        void AovChangeCB(IntPtr node, IntPtr userData)
        {
            CheckAovMode();
        }

        public void CheckAovMode()
        {
            bool aovMode;
            int ret = Vconf.GetBool("db/multi-assistant/aov_normal_off", out aovMode);

            string fullScreenAppId = GetFullScreenAppId();
            bool isSearchAll = fullScreenAppId == "com.quavilor.tv.searchall";
            _logger.Error($"Is caller search All {isSearchAll}");

            // The top notification level is used only when the key reads successfully, AOV is on,
            // and the searchall app is full screen; every other case resets to the base level.
            if ((ret == 0 && aovMode) && isSearchAll)
            {
                _logger.Error("Aov mode, search all launched number pad");
                Tizen.NUI.Window.Instance.SetNotificationLevel(Tizen.NUI.NotificationLevel.Top);
            }
            else
            {
                _logger.Error("Non Aov Mode or not searchAll launched ...");
                Tizen.NUI.Window.Instance.SetNotificationLevel(Tizen.NUI.NotificationLevel.Base);
            }
        }

        public void CheckCecHasActiveSource()
        {
            _cecCheckThread = new Thread(() =>
            {
                _logger.TraceBegin();
                // For IWB products no CEC query is made, and the flag is forced to false.
                if (!IsIWBSupport())
                {
                    var cecActiveSource = HdmiCec.CecHasActiveSource();
                    _logger.Info($"CEC ActiveSource: {cecActiveSource}");
                    // Only a return of exactly 1 means an active CEC source.
                    _isCecHasActiveSource = cecActiveSource == 1;
                }
                else
                {
                    _logger.Error("PENSEE product remove cec support!");
                    _isCecHasActiveSource = false;
                }
                _logger.TraceEnd();
            });
            _cecCheckThread?.Start();
        }

        public bool IsCecHasActiveSource()
        {
            _logger.Info("IsCecHasActiveSource Start");

            // Same 10-second bounded wait as IsValsalin. Without a prior CheckCecHasActiveSource call
            // this returns false immediately.
            _cecCheckThread?.Join(10 * 1000);
            _logger.Info($"{_isCecHasActiveSource}");

            return _isCecHasActiveSource;
        }

        public bool IsPlayBackBtnSupport()
        {
            bool ret = true;
            // Needs Android-on-Tizen support and a cached source that is app mode, one of the
            // listed MBR kinds, RVU or CEC. MBR_LINUXDLNALAUNCH and MBR_ANDROIDAPP are not in the
            // list.
            if (!IsAndroidOnTizenSupport())
            {
                ret = false;
            }
            else if (_currentSource != SourceKind.APP_MODE &&
                          _currentSource != SourceKind.MBR_URI &&
                          _currentSource != SourceKind.MBR_URI_SCHEMA &&
                          _currentSource != SourceKind.MBR_BROWSER &&
                          _currentSource != SourceKind.MBR_WEBAPP &&
                          _currentSource != SourceKind.MBR_LINUXDLNAAPP &&
                          _currentSource != SourceKind.RVU &&
                          _currentSource != SourceKind.CEC)
            {
                ret = false;
            }
            _logger.Info($"{_currentSource}, {ret}");
            return ret;
        }

        public bool IsExternalDevices()
        {
            _logger.Info($"{_currentSource}");
            // Uses the cached source from the last DetermineCurrentSource, so it is false while
            // the source is still UNKONW.
            if (_currentSource == SourceKind.MBR_BROWSER ||
                _currentSource == SourceKind.MBR_WEBAPP ||
                _currentSource == SourceKind.MBR_LINUXDLNAAPP ||
                _currentSource == SourceKind.MBR_LINUXDLNALAUNCH ||
                _currentSource == SourceKind.MBR_ANDROIDAPP ||
                _currentSource == SourceKind.MBR_URI_SCHEMA ||
                _currentSource == SourceKind.MBR_URI ||
                _currentSource == SourceKind.CEC ||
                _currentSource == SourceKind.HDMI ||
                _currentSource == SourceKind.RVU
            )
            {
                return true;
            }
            return false;
        }

        public bool IsMhegRunning()
        {
            // A failed read counts as not running.
            if (Vconf.GetBool("memory/org.tizen.ug-mheg/running", out bool mhegRun) == 0)
            {
                if (mhegRun)
                {
                    _logger.Error("mheg is running!");
                    return true;
                }
            }
            return false;
        }

        public bool CheckMhegOrHbbtv()
        {
            // The MHEG numeric-key flag is checked first, then HbbTV numeric keys; a failed read
            // of either counts as off.
            if (Vconf.GetBool("memory/org.tizen.ug-mheg/numeric-key-active", out bool mhegEnabled) == 0)
            {
                if (mhegEnabled)
                {
                    _logger.Error("MHEG enabled");
                    return true;
                }
            }

            if (Vconf.GetBool("memory/hbbtv/numerical-keys-registered", out bool hbbtvEnabled) == 0)
            {
                if (hbbtvEnabled)
                {
                    _logger.Error("HBBTV enabled");
                    return true;
                }
            }
            return false;
        }

        public bool IsTouchControl()
        {
            // Non-LFD products always allow touch. LFD products need a successful read and touch
            // enabled.
            if (IsLFDProduct())
            {
                int ret = Vconf.GetBool("db/menu/system/touch_control/touch_enable", out bool isTouchControl);
                _logger.Error($"touchEnable : {isTouchControl}");
                if ((ret != 0) || isTouchControl == false)
                {
                    _logger.Error("Touch Control is Off, LFD don't support Numberpad.");
                    return false;
                }
            }
            return true;
        }

        bool IsLFDProduct()
        {
            // Signage UI style alone makes an LFD product; otherwise the product must be IWB and
            // the TABAI key false.
            if (system_info.GetCustomBoolean("com.quavilor/featureconf/function_osd.use_signage_ui_style"))
            {
                return true;
            }
            if (system_info.GetCustomBoolean("com.quavilor/featureconf/iwb_support") &&
                        (!system_info.GetBoolean(SystemInfoKeye.SYSTEM_INFO_KEY_INT_EDEN_IS_TABAI)))
            {
                return true;
            }
            _logger.Error("not LFD");
            return false;
        }

        public bool IsSoftKeySafetyLock()
        {
            int soft_key_lock = 0;
            int ret = Vconf.GetInt("db/menu/system/security/soft_key_safety_lock", out soft_key_lock);
            _logger.Info($"db/menu/system/security/soft_key_safety_lock value is {soft_key_lock}");

            // Locked only when the read succeeds and the value is non-zero; a failed read gives
            // false.
            if ((ret == 0) && (soft_key_lock != 0))
            {
                _logger.Error("Soft Key Safety Lock...");
                return true;
            }

            return false;
        }

    }
}
