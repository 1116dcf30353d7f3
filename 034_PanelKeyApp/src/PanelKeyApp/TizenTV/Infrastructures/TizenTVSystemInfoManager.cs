/*
 * Reads product feature flags once, at construction, from the system's custom configuration. It
 * then answers questions about the panel-key hardware and the current screen state, and injects
 * key events through a virtual input device. Source queries and source switching go to a source
 * manager chosen by the signage flag. To inject a key, it maps a PanelKeyId to a numeric key code.
 * On non-five-way panels it first releases this window's exclusive grab of that key, then arms a
 * vconf watcher that unregisters once the injected code from this device shows up. IsOsdDisplaying
 * uses the focused app id and several vconf values to decide whether panel keys act as directional
 * navigation or as volume/channel keys.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using static Interop;
using PanelKeyApp.Core;
using PanelKeyApp.Core.Infrastructures;
using PanelKeyApp.Core.Shared;
using PanelKeyAppTextResource;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.TV.Application;
using Tizen.TV.Application.Window;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.FLUX;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;
using Tizen.TV.System.Avoc;
using Tizen.TV.System.Config;
using Tizen.TV.System.Information;
using Window = Tizen.NUI.Window;
using AppControlReplyCallback = Tizen.Applications.AppControlReplyCallback;

namespace PanelKeyApp.TizenTV.Infrastructures
{
    public class TizenTVSystemInfoManager : ISystemInfoManager
    {
        /// <summary>
        /// Raw key code sent only by LaunchGameSettingApp, after all three of its checks pass.
        /// </summary>
        private const uint XF86PlayBackGame = 571;
        private readonly ILogger _logger;
        private readonly ISourceManager _sourceMgr;

        /// <summary>
        /// Each flag is read once in the constructor and never re-read, so a configuration change
        /// takes effect only in a new instance.
        /// </summary>
        private readonly bool _isSero;
        private readonly bool _isSignage;
        private readonly bool _isFlip;
        private readonly bool _isFiveWay;
        private readonly bool _isSmartMonitor;
        private readonly bool _isNonSmartMonitor;
        private readonly bool _isGameScreenMonitor;
        private readonly bool _isBackPanelKey;
        private readonly bool _isAndroidOnTizen;
        private readonly bool _isRemoteLess;

        /// <summary>
        /// Every injected key comes from this one device, and keyEventChangedCallback recognises
        /// injected events by the same device name.
        /// </summary>
        private readonly VirtualKey _vk;
        /// <summary>
        /// These lists are matched against the focused app id in IsOsdDisplaying with
        /// ArrayList.Contains, so an entry must equal the full id exactly, including case.
        /// </summary>
        private readonly ArrayList tvViewerWinName;
        private readonly ArrayList unFocusableWinName;
        private readonly ArrayList channelBoundWinName;
        private readonly ArrayList navigateWinName;
        /// <summary>
        /// SendKey checks membership in this list and then indexes onewayQuitKeyMap. A key added
        /// here without a matching map entry would throw KeyNotFoundException.
        /// </summary>
        private readonly ArrayList onewayQuitKeys;
        private readonly Dictionary<PanelKeyId, string> onewayQuitKeyMap;

        /// <summary>
        /// The vconf keys below are read on each access by the private properties and IsAOTKidMode,
        /// never cached.
        /// </summary>
        private const string TvViewerBannerShow = "memory/tv-viewer/banner_show";
        private const string FONumberPadShow = "memory/function-osd/number_pad_show";
        private const string FOVirtualRemoteShow = "memory/function-osd/virtual_remote_show";
        private const string ChBound = "db/legacy-plugins/channelboundapp_launch";
        private const string VAPAimStatus = "memory/menu/virtualaim/status";
        private const string kidMode = "db/cnmedia/kids_mode";
        /// <summary>
        /// Also searched for inside the key-event info string, which is how an injected event is
        /// told apart from a physical one.
        /// </summary>
        private const string deviceName = "5-way function";
        /// <summary>
        /// Watched after an ungrab. Its string value must contain both the injected key code and
        /// deviceName for the watcher to stop.
        /// </summary>
        private const string keyEventChanged = "memory/window_system/key_event_info";
        /// <summary>
        /// Code of the most recent key injected after an ungrab, compared by
        /// keyEventChangedCallback. It stays 0 until the first such send.
        /// </summary>
        private uint ungrabKeyCode = 0;
        
        /// <summary>
        /// Only keys listed here can be injected. Any other PanelKeyId makes TryConvertKeyToCode
        /// return false, and nothing is sent.
        /// </summary>
        private static readonly Dictionary<PanelKeyId, uint> PanelKeyIdToCodeDictionary =
            new Dictionary<PanelKeyId, uint>()
            {
                { PanelKeyId.Power, KeyCode.KeyPower },
                { PanelKeyId.ChannelUp, KeyCode.KeyChannelUp },
                { PanelKeyId.ChannelDown, KeyCode.KeyChannelDown },
                { PanelKeyId.VolumeUp, KeyCode.KeyVolumeUp },
                { PanelKeyId.VolumeDown, KeyCode.KeyVolumeDown },
                { PanelKeyId.InputSource, 569 },
                { PanelKeyId.Up, KeyCode.KeyUp },
                { PanelKeyId.Down, KeyCode.KeyDown },
                { PanelKeyId.Left, KeyCode.KeyLeft },
                { PanelKeyId.Right, KeyCode.KeyRight },
                { PanelKeyId.Enter, KeyCode.KeyOK },
                { PanelKeyId.Back, KeyCode.KeyReturn }
            };

        public TizenTVSystemInfoManager(ILogger logger)
        {
            _logger = logger;

            // Only the value 5 means five-way. Every other value, including 4 and 6, is treated as
            // one-way, which turns on the ungrab path in SendKey.
            int panelKeyType = system_info.GetCustomInt("com.quavilor/featureconf/panel_key_type");
            _logger.Info($"panel_key_type is {panelKeyType}, 4,6 ~ oneway, 5 ~ fiveway");
            _isFiveWay = panelKeyType == 5;

            _isSero = system_info.GetCustomBoolean("com.quavilor/featureconf/product.sero_support");
            _logger.Info($"sero_support: {_isSero}");

            _isGameScreenMonitor =
                system_info.GetCustomBoolean("com.quavilor/featureconf/product.is_game_screen_monitor");
            _logger.Info($"is_game_screen_monitor: {_isGameScreenMonitor}");

            // Only 0 marks the keys as rear-mounted; any other value leaves _isBackPanelKey false.
            int backFeature = system_info.GetCustomInt("com.quavilor/featureconf/product.5way_panel_key_position");
            _logger.Info($"5way_panel_key_position is {backFeature}, 0 ~ rear , 1 ~ bottom");
            _isBackPanelKey = backFeature == 0;

            _isSmartMonitor =
                system_info.GetCustomBoolean("com.quavilor/featureconf/product.smart_monitor_feature_support");
            _logger.Info($"smart_monitor_feature_support: {_isSmartMonitor}");

            _isNonSmartMonitor =
                system_info.GetCustomBoolean("com.quavilor/featureconf/product.non_smart_feature_support");
            _logger.Info($"non_smart_feature_support: {_isNonSmartMonitor}");

            _isAndroidOnTizen =
                system_info.GetCustomBoolean("com.quavilor/featureconf/android_on_tizen.support");
            _logger.Info($"android_on_tizen.support: {_isAndroidOnTizen}");

            // Must be assigned before IsSignage is called on the next line, because that method
            // just returns this field. Signage builds TizenEPSourceManager; everything else builds
            // TizenTVSourceManager.
            _isSignage = system_info.GetCustomBoolean("com.quavilor/featureconf/5way.use_signage_ui_style");
            if (IsSignage())
            {
                _sourceMgr = new TizenEPSourceManager(_logger);
            }
            else
            {
                _sourceMgr = new TizenTVSourceManager(_logger);
            }

            _isFlip = system_info.GetCustomBoolean("com.quavilor/featureconf/iwb_support");
            _logger.Info($"iwb_support: {_isFlip}");

            _isRemoteLess = system_info.GetCustomBoolean("com.quavilor/featureconf/bluetooth.mobile_remote_support");
            _logger.Info($"_isRemoteLess: {_isRemoteLess}");

            // Created once and reused by SendKey, SendKeyPress, SendKeyRelease and the launch
            // helpers.
            _vk = new VirtualKey(deviceName);
            tvViewerWinName = new ArrayList() { "tv-viewer", "org.tizen.tv-viewer", "tv-viewer-graphics" };

            unFocusableWinName = new ArrayList()
            {
                "Epop-JazzUHD",
                "Epop-HAWKFHD",
                "AgingApp",
                "p2p-asm",
                "org.tizen.ScreenMirroring-app-tv",
                "org.tizen.hbbtv",
                "com.quavilor.tv.airplay-app",
            };

            navigateWinName = new ArrayList()
            {
                "com.quavilor.tv.csfs",
                "com.quavilor.tv.SmartThingsApp",
                "org.tizen.menu",
                "com.quavilor.tv.multiscreen",
                "ZODRT12q2l.WebAccountExtension",
                "tv6pbVMQFF.PrivacyChoices",
                "org.tizen.browser",
            };

            channelBoundWinName = new ArrayList() { "KBS iCon", "SBS Now" };

            // Covers every mapped key except Power and InputSource. Those two are injected without
            // releasing a grab, even on one-way panels.
            onewayQuitKeys = new ArrayList()
            {
                PanelKeyId.Up,
                PanelKeyId.Down,
                PanelKeyId.Left,
                PanelKeyId.Right,

                PanelKeyId.ChannelUp,
                PanelKeyId.ChannelDown,
                PanelKeyId.VolumeUp,
                PanelKeyId.VolumeDown,
                
                PanelKeyId.Enter,
                PanelKeyId.Back,
            };

            // Key names passed to TVWindow.UnGrabKey. They must name the same keys this window
            // grabbed for the release to have any effect.
            onewayQuitKeyMap = new Dictionary<PanelKeyId, string>()
            {
                { PanelKeyId.Up, "Up" },
                { PanelKeyId.Down, "Down" },
                { PanelKeyId.Left, "Left" },
                { PanelKeyId.Right, "Right" },
                 
                { PanelKeyId.ChannelUp, "XF86RaiseChannel" },
                { PanelKeyId.ChannelDown, "XF86LowerChannel" },
                { PanelKeyId.VolumeUp, "XF86AudioRaiseVolume" },
                { PanelKeyId.VolumeDown, "XF86AudioLowerVolume" },
                
                { PanelKeyId.Enter, "Return" },
                { PanelKeyId.Back, "XF86Back" }
            };
        }

        public bool IsFiveWay()
        {
            _logger.Info($"{_isFiveWay}");
            return _isFiveWay;
        }

        /// <summary>
        /// Only signage models query the panel lock. All other models always report unlocked.
        /// </summary>
        public bool IsPanelKeyLocked()
        {
            bool result = false;
            if (IsSignage())
            {
                _logger.Info($"LFD model, call Interop.LfdMicomPanelLock.IsLfdMicomPanelLocked()");
                result = LfdMicomPanelLock.IsLfdMicomPanelLocked();
            }

            _logger.Info($"result : {result}");

            return result;
        }

        public bool IsSero()
        {
            _logger.Info($"{_isSero}");
            return _isSero;
        }

        public bool IsSignage()
        {
            _logger.Info($"{_isSignage}");
            return _isSignage;
        }

        public bool IsFlip()
        {
            _logger.Info($"{_isFlip}");
            return _isFlip;
        }

        public bool IsSmartMonitor()
        {
            _logger.Info($"{_isSmartMonitor}");
            return _isSmartMonitor;
        }

        public bool IsNonSmartMonitor()
        {
            _logger.Info($"{_isNonSmartMonitor}");
            return _isNonSmartMonitor;
        }

        public bool IsRemoteLess()
        {
            _logger.Info($"{_isRemoteLess}");
            return _isRemoteLess;
        }

        /// <summary>
        /// This member and the next three forward unchanged to the source manager chosen in the
        /// constructor.
        /// </summary>
        public bool IsTVPlusAvailable()
        {
            return _sourceMgr.IsTVPlusAvailable();

        }

        public void PrepareSourceData()
        {
            _sourceMgr.PrepareSourceData();
        }

        public bool CanSwitchToNextSource()
        {
            return _sourceMgr.CanSwitchToNextSource();

        }

        public void SwitchToNextSource()
        {
            _sourceMgr.SwitchToNextSource();
        }

        /// <summary>
        /// Example on a one-way panel for VolumeUp: the grab on "XF86AudioRaiseVolume" is released,
        /// KeyVolumeUp is sent as a full press, its code is stored, and the watcher is registered.
        /// On a five-way panel the key is only sent. An unmapped key logs an error and sends
        /// nothing.
        /// </summary>
        public void SendKey(PanelKeyId keyId)
        {
            var isUngrab = false;
            if (!IsFiveWay() && onewayQuitKeys.Contains(keyId))
            {
                string ungrabKey = onewayQuitKeyMap[keyId];
                _logger.Info($"ungrab {ungrabKey}");
                // While this window holds the exclusive grab it receives the key itself. Releasing
                // the grab first lets the injected event be delivered elsewhere.
                TVWindow.UnGrabKey(Window.Instance, ungrabKey, TVKeyGrabModes.Exclusive);
                isUngrab = true;
            }
            if (TryConvertKeyToCode(keyId, out uint keyCode))
            {
                _vk.Send(keyCode, ActionType.KeyPress);
                _logger.Info($"send key {keyCode}");
                if (isUngrab)
                {
                    ungrabKeyCode = keyCode;
                    // Registered only after the send, so the watcher is looking for this specific
                    // code in the key-event info that follows.
                    Vconf.NotifyKeyChanged(keyEventChanged, keyEventChangedCallback, System.IntPtr.Zero);
                }
            }
            else
            {
                _logger.Error($"send wrong {keyId}");
            }
        }

        /// <summary>
        /// Runs on each change of the key-event vconf value. It unregisters itself only when the
        /// text contains both the decimal form of ungrabKeyCode and deviceName, and otherwise keeps
        /// listening.
        /// </summary>
        private void keyEventChangedCallback(System.IntPtr node, System.IntPtr userData)
        {
            String keyinfo = Vconf.GetString(keyEventChanged);
            _logger.Info("key info:" + keyinfo);
            string ungrabKeyCodeInfo = ungrabKeyCode.ToString();
            if (keyinfo.Contains(ungrabKeyCodeInfo) && keyinfo.Contains(deviceName))
            {
                _logger.Info("is virtual key sent!");
                Vconf.IgnoreKeyChanged(keyEventChanged, keyEventChangedCallback);
            }
        }

        /// <summary>
        /// Sends key-down only, for holds; SendKeyRelease sends the matching key-up. Neither
        /// touches grabs. An unmapped key is dropped without a log line.
        /// </summary>
        public void SendKeyPress(PanelKeyId keyId)
        {
            if (TryConvertKeyToCode(keyId, out uint keyCode))
            {
                _vk.Send(keyCode, ActionType.KeyDown);
                _logger.Info($"send key press {keyCode}");
            }
        }

        public void SendKeyRelease(PanelKeyId keyId)
        {
            if (TryConvertKeyToCode(keyId, out uint keyCode))
            {
                _vk.Send(keyCode, ActionType.KeyUp);
                _logger.Info($"send key release {keyCode}");
            }
        }

        public bool IsAndroidOnTizen()
        {
            _logger.Info($"{_isAndroidOnTizen}");
            return _isAndroidOnTizen;
        }

        /// <summary>
        /// Static lookup in PanelKeyIdToCodeDictionary; on a miss, keyCode is 0.
        /// </summary>
        private bool TryConvertKeyToCode(PanelKeyId keyId, out uint keyCode)
        {
            return PanelKeyIdToCodeDictionary.TryGetValue(keyId, out keyCode);
        }
        
        public void QuitApp()
        {
            Tizen.Applications.Application.Current.Exit();
        }

        /// <summary>
        /// Channel changes are blocked for PC and DP sources, and also on Android-on-Tizen smart
        /// monitors. Every other case allows them.
        /// </summary>
        public bool CanChangeChannel()
        {
            bool result = true;
            if (_sourceMgr.IsPCSource() || _sourceMgr.IsDPSource())
            {
                result = false;
            } else if (IsAndroidOnTizen() && IsSmartMonitor())
            {
                result = false;
            }

            _logger.Info($"{result}");
            return result;
        }

        /// <summary>
        /// Only the four exact angles 0, 90, 180 and 270 map to an enum value. Any other reading
        /// throws ArgumentOutOfRangeException with the raw angle as its message.
        /// </summary>
        public ScreenRotationDegree GetScreenRotationDegree()
        {
            ScreenRotationDegree degree;
            int currentScreenRotation = ScreenController.Instance().GetCurrentAngle();
            switch (currentScreenRotation)
            {
                case 0:
                    degree = ScreenRotationDegree.Angle0;
                    break;
                case 90:
                    degree = ScreenRotationDegree.Angle90;
                    break;
                case 180:
                    degree = ScreenRotationDegree.Angle180;
                    break;
                case 270:
                    degree = ScreenRotationDegree.Angle270;
                    break;
                default:
                    throw new ArgumentOutOfRangeException($"{currentScreenRotation}");
            }
            _logger.Info($"convert {currentScreenRotation} to {degree}");
            ScreenController.Instance().Dispose();
            return degree;
        }

        public bool IsBackPanelKey()
        {
            _logger.Info($"{_isBackPanelKey}");
            return _isBackPanelKey;
        }

        public bool IsGameScreenMonitor()
        {
            _logger.Info($"{_isGameScreenMonitor}");
            return _isGameScreenMonitor;
        }

        /// <summary>
        /// These three launch helpers inject the matching remote key instead of starting an app
        /// directly, so the result depends on whatever handles that key.
        /// </summary>
        public void LaunchHomeApp()
        {
            _vk.Send(KeyCode.KeyHome, ActionType.KeyPress);
        }

        public void LaunchSettingApp()
        {
            _vk.Send(KeyCode.KeyMenu, ActionType.KeyPress);
        }

        public void LaunchSourceApp()
        {
            _vk.Send(KeyCode.KeySource, ActionType.KeyPress);
        }

        /// <summary>
        /// The checks run in a fixed order: tv-viewer resumed, then game mode on, then external
        /// source. The first one that fails logs a warning and returns false. Only when all three
        /// pass is the key sent and true returned.
        /// </summary>
        public bool LaunchGameSettingApp()
        {
            if (!IsTVViewerResumed())
            {
                _logger.Warn("not tv viewer resumed, can not launch game setting app");
                return false;
            }

            if (!IsGameItemEnabled())
            {
                _logger.Warn("not game item enabled, can not launch game setting app");
                return false;
            }
            if (!_sourceMgr.IsExternalSource())
            {
                _logger.Warn("not external source, can not launch game setting app");
                return false;
            }

            _logger.Info($"send key {XF86PlayBackGame} to launch game setting app");
            _vk.Send(XF86PlayBackGame, ActionType.KeyPress);
            return true;
        }
        
        /// <summary>
        /// Sends a launch request for org.tizen.menu with a "type" extra and no reply callback, so
        /// this method cannot tell whether the launch succeeded.
        /// </summary>
        public void LaunchEyeSaverModeApp()
        {
            _logger.Info("launch");
            AppControl appControl = new AppControl
            {
                Operation = AppControlOperations.Default,
                ApplicationId = "org.tizen.menu"
            };
            appControl.ExtraData?.Add("type", "sm-eyesaver-mode");
            AppControl.SendLaunchRequestAsync(appControl, null);
        }

        /// <summary>
        /// The toast text is built with string.Format, inserting the kids-mode resource string into
        /// the placeholder of the "not available" resource string.
        /// </summary>
        public void LaunchKidModeNA()
        {
            _logger.Info("kid NA");
            string actNAMessage = string.Format(PanelKeyAppTextResource.Resources.TV_SID_CHI_KIDS_MIX_CEJUL_THIS_FUNCTION_ISN_T_AVAILABLE_IN, PanelKeyAppTextResource.Resources.TV_SID_CHI_KIDS_CDDEC_KIDS_MODE);
            AppControl appControl = new AppControl
            {
                Operation = AppControlOperations.Default,
                ApplicationId = "org.tizen.alert-syspopup"
            };
            appControl.ExtraData?.Add("type", "toast");
            appControl.ExtraData?.Add("text", actNAMessage);
            AppControl.SendLaunchRequestAsync(appControl, null);
        }

        /// <summary>
        /// The viewer counts as resumed when the source-delegate config string contains the
        /// substring "resume" anywhere.
        /// </summary>
        private bool IsTVViewerResumed()
        {
            string viewState;
            FSConfigAdapter.GetInstance()
                .GetConfigStr(FSConfigAdapter.StrKey.SOURCE_DELEGATE_STR, out viewState);
            _logger.Info("TVViewStatus : " + viewState);

            if (!viewState.Contains("resume"))
            {
                _logger.Info("TVViewer is not actived!");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads the user-set game mode. Any value other than E_AVOC_GAME_MODE_OFF counts as
        /// enabled.
        /// </summary>
        private bool IsGameItemEnabled()
        {
            LibavocEnum.AvocGameModee gameMode;
            Avocd.AvocGetGameMode(LibavocEnum.AvocSaveTypee.E_AVOC_USER_SET, out gameMode);
            _logger.Info($"GameMode: {gameMode}");
            if (gameMode != LibavocEnum.AvocGameModee.E_AVOC_GAME_MODE_OFF)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Portrait means width strictly less than height, so a square window is not portrait. The
        /// current orientation is only logged and does not affect the result.
        /// </summary>
        public bool IsWindowPortrait()
        {
            bool isPortrait = false;

            Size2D windowSize = Window.Instance.WindowSize;
            if (windowSize.Width < windowSize.Height)
            {
                isPortrait = true;
            }

            _logger.Info($"width:{windowSize.Width}, height:{windowSize.Height}");
            Window.WindowOrientation currentOrientation = Window.Instance.GetCurrentOrientation();
            _logger.Info($"{currentOrientation}");
            _logger.Info($"{isPortrait}");

            return isPortrait;
        }

        /// <summary>
        /// Kid mode is on only when the vconf string is exactly "1".
        /// </summary>
        public bool IsAOTKidMode()
        {
            string ret = Vconf.GetString(kidMode);
            _logger.Info("ret is " + ret);
            return ret == "1";
        }

        /// <summary>
        /// True only when the banner vconf int is 1.
        /// </summary>
        bool IsTVviewerBannerShow
        {
            get
            {
                Vconf.GetInt(TvViewerBannerShow, out int tvviewerBannerShow);
                return tvviewerBannerShow == 1;
            }
        }
        
        /// <summary>
        /// True when either the number pad or the virtual remote vconf int is 1.
        /// </summary>
        bool IsFunctionOSDShow
        {
            get
            {
                Vconf.GetInt(FONumberPadShow, out int FONumberPad);
                Vconf.GetInt(FOVirtualRemoteShow, out int FOVirtualRemote);
                return FONumberPad == 1 || FOVirtualRemote == 1;
            }
        }

        /// <summary>
        /// True only when the vconf int is 1. IsOsdDisplaying also requires the focused app to be
        /// in channelBoundWinName.
        /// </summary>
        bool IsChannelBoundRunning
        {
            get
            {
                Vconf.GetInt(ChBound, out int val);
                _logger.Info($"Channel bound is {val}");
                return val == 1;
            }
        }

        /// <summary>
        /// The current app counts as hybrid when its downloadable-app record has a non-null
        /// NativeID, and a missing record gives false. DownLoadableAppException also gives false;
        /// other exceptions are not caught here.
        /// </summary>
        bool IsWebHybridApp
        {
            get
            {
                try
                {
                    AppLaunch appLaunch = new AppLaunch();
                    appLaunch.GetCurrentShowingApp(out string curAppId);
                    _logger.Info("cur app " + curAppId);
                    AppDB appDB = new AppDB();
                    DownloadableApp curApp = appDB.GetDownloadableApp(curAppId);
                    if (curApp?.NativeID != null)
                    {
                        _logger.Info("current app is hybrid app " + curApp.NativeID);
                        return true;
                    }
                    else
                    {
                        _logger.Info("current app is NOT hybrid app");
                        return false;
                    }
                }
                catch(DownLoadableAppException ex)
                {
                    _logger.Info("exception occur " + ex.ErrorMessage);
                    return false;
                }
            }
        }

        /// <summary>
        /// Only a status of exactly 2 counts as movable.
        /// </summary>
        bool IsVAPaimMovable
        {
            get
            {
                Vconf.GetInt(VAPAimStatus, out int isMovable);
                return isMovable == 2;
            }
        }

        /// <summary>
        /// True means panel keys should act as four-way navigation; false means volume and channel.
        /// The checks run in order and the first match wins. Example: focused "org.tizen.tv-viewer"
        /// with banner 0, both OSD flags 0 and aim status 2 returns true.
        /// </summary>
        public bool IsOsdDisplaying()
        {
            string focusWinName = null;
            try
            {
                focusWinName = AppManagerExtension.GetFocusedAppId();
            }
            catch (System.Exception e)
            {
                _logger.Error($"Exception: {e.Message}");
                // When the focused app id cannot be read, the result falls back to the android
                // launcher's status: values 2 or 3 give true, anything else gives false.
                int androidState = AulAPIExtension.AulAppGetStatus("com.quavilor.tv.android-launcher");
                if (androidState == 2 || androidState == 3)
                {
                    _logger.Error($"android status: {androidState}");
                    return true;
                }

                return false;
            }

            _logger.Info($"focusWinName -> " + focusWinName);
            if (focusWinName == null)
            {
                _logger.Info($"focusWinName null !");
                return false;
            }

            // In the tv-viewer, navigation applies only while the banner, a function OSD or the
            // aim editor is up. Otherwise the viewer is full view and the keys change volume or
            // channel.
            if (tvViewerWinName.Contains(focusWinName))
            {
                if (IsTVviewerBannerShow)
                {
                    _logger.Info($"TV viewer banner showing,Act 4-directional way");
                    return true;
                }
                
                if (IsFunctionOSDShow)
                {
                    _logger.Info($"Function-Osd showing,Act 4-directional way");
                    return true;
                }

                if (IsVAPaimMovable)
                {
                    _logger.Info($"virtual aim point edit position,Act 4-directional way");
                    return true;
                }

                _logger.Info($"TV viewer full view mode, act volume/channel change");
                return false;
            }

            if (unFocusableWinName.Contains(focusWinName))
            {
                _logger.Info($"Unfocusable window, act volume/channel change");
                return false;
            }

            if (navigateWinName.Contains(focusWinName))
            {
                _logger.Info($"navigatable app, Act 4-directional way");
                return true;
            }

            // Both conditions are required: the channel-bound flag must be set and the focused id
            // must be in the list.
            if (IsChannelBoundRunning && channelBoundWinName.Contains(focusWinName))
            {
                _logger.Info($"channel bound focused, act volume/channel change");
                return false;
            }

            if (IsWebHybridApp)
            {
                _logger.Info($"web hybrid app, act volume/channel change");
                return false;
            }

            // Any focused app not matched above defaults to navigation.
            _logger.Info($"App OSD showing, Act 4-directional way");
            return true;
        }

        /// <summary>
        /// Only signage models write 0 to the panel lock and return the call's result. Other models
        /// return false without doing anything.
        /// </summary>
        public bool UnlockPanelKey()
        {
            if (IsSignage())
            {
                _logger.Info($"LFD model, call Interop.LfdMicomPanelLock.SetLfdMicomPanellock(0)");
                return LfdMicomPanelLock.SetLfdMicomPanellock(0);
            }
            
            _logger.Info($"None-LFD model, do nothing");
            return false;
        }

        /// <summary>
        /// Reads the TTS state from system settings through the out parameter; that value is the
        /// result.
        /// </summary>
        public bool IsTtsOn()
        {
            SystemSettings.GetValueBool(SystemSettingsKey.TtsState, out bool isTtsOn);
            _logger.Info($"{isTtsOn}");
            return isTtsOn;
        }

        /// <summary>
        /// Same name the virtual device was created with, so callers can recognise events this
        /// class injected.
        /// </summary>
        public string PanelKeyDeviceName()
        {
            return deviceName;
        }
    }
}
