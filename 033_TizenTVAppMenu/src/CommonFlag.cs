using System;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;
using Tizen.TV.System.Config;
using static Tizen.TV.App.Menu.Interop.SettingsCSharpAPI;

namespace Tizen.TV.App.Menu
{
    /// <summary>
    /// This static class for common flag.
    /// </summary>
    internal static class CommonFlag
    {
        #region TTS
        public static bool FirstDepthViewFirstGetSIDFlag = true;
        /// <summary>
        /// Describes whether the TTS is on or off.
        /// </summary>
        private static bool? menuGuideOn = null;
        /// <summary>
        /// Option for B2B is that supports B2B. (for hospitality)
        /// </summary>
        private static bool? isSupportB2BOption = null;
        /// <summary>
        /// Enable improve performance to reduce substitle font artifact
        /// </summary>
        private static bool? needPerfImprove = null;

        /// <summary>
        /// Describes whether the TTS is supported
        /// </summary>
        private static bool? ttsSupportFlag = null;

        /// <summary>
        /// Describes whether the EU regulation is on or off.
        /// </summary>
        private static bool? euEnergyRegulationSupportFlag = null;

        /// <summary>
        /// Describes whether the TTS is on or off.
        /// </summary>
        private static bool? ttsOn = null;

        /// <summary>
        /// Describes whether the TTS is on or off, treat startup as no operation.
        /// </summary>
        private static bool launchedNoActionFlag = true;

        /// <summary>
        /// Describes whether the high contrast is on or off.
        /// </summary>
        private static bool? highContrastFlag = null;

        /// <summary>
        /// Gets flag about Text To Speech(TTS) supported mode.
        /// </summary>
        /// <value>boolean flag</value>
        public static bool TTSSupportFlag
        {
            get
            {
                if (!ttsSupportFlag.HasValue)
                {
                    ttsSupportFlag = Config.system_info.GetCustomBoolean("com.quavilor/featureconf/voice_guide_support");
                    FSLogger.InfoC($"TTSSupportFlag [{CommonUtil.Bool2String(ttsSupportFlag.Value)}]");
                }
                return ttsSupportFlag.Value;
            }
        }

        /// <summary>
        /// Gets flag about EU Energy Regulation
        /// </summary>
        /// <value>boolean flag</value>
        public static bool EUEnergyRegulationSupportFlag
        {
            get
            {
                if (!euEnergyRegulationSupportFlag.HasValue)
                {
                    euEnergyRegulationSupportFlag = Config.system_info.GetCustomBoolean("com.quavilor/featureconf/setting.eu_energy_regulation");
                    FSLogger.InfoC($"euEnergyRegulationSupportFlag [{CommonUtil.Bool2String(euEnergyRegulationSupportFlag.Value)}]");
                }
                return euEnergyRegulationSupportFlag.Value;
            }
        }

        /// <summary>
        /// Gets the boolean value that tts is on or not.
        /// </summary>
        /// <value>tts on flag</value> 
        public static bool TTSOn
        {
            get
            {
                /* cache of ttsOn */
                if (!ttsOn.HasValue)
                {
                    bool isTurnOn = false;
                    try
                    {
                        if (Vconf.GetBool("db/setting/accessibility/tts", out isTurnOn) != 0)
                        {
                            FSLogger.Error("Fail to get vconf key db/setting/accessibility/tts");
                        }
                    }
                    catch (Exception e)
                    {
                        FSLogger.Error($"exception: {e.Message}\n {e.StackTrace}");
                    }

                    FSLogger.Info($"tts on : {isTurnOn}");
                    ttsOn = isTurnOn;
                }
                return ttsOn.Value;
            }
            set
            {
                /* set cached ttsOn only*/
                ttsOn = value;
                FSLogger.Info($"Set ttsOn {ttsOn}");
            }
        }

        /// <summary>
        /// Gets or sets boolean flag that tts is on or not, when startup treat as no operation.
        /// </summary>
        /// <value>tts on flag</value>
        public static bool LaunchedNoActionFlag
        {
            get
            {
                FSLogger.InfoC($"Get LaunchedNoActionFlag [{CommonUtil.Bool2String(launchedNoActionFlag)}]");
                return launchedNoActionFlag;
            }
            set
            {
                if (launchedNoActionFlag == value)
                {
                    FSLogger.InfoC("Same value");
                    return;
                }

                FSLogger.InfoC($"Set LaunchedNoActionFlag, from [{CommonUtil.Bool2String(launchedNoActionFlag)}] to [{CommonUtil.Bool2String(value)}]");
                launchedNoActionFlag = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether high contrast is on or not.
        /// </summary>
        /// <value>high contrast flag</value>
        public static bool HighContrastFlag
        {
            get
            {
                //cache system info
                if (!highContrastFlag.HasValue)
                {
                    int iHightContrast = 0;
                    // The result code is ignored; a failed read leaves 0, so high contrast is
                    // cached as off. Only the value 1 counts as on.
                    _ = Vconf.GetInt("db/menu/system/accessibility/highcontrast", out iHightContrast);
                    highContrastFlag = (iHightContrast == 1);
                }
                FSLogger.InfoC($"HighContrastFlag [{CommonUtil.Bool2String(highContrastFlag.Value)}]");
                return highContrastFlag.Value;
            }
            set
            {
                FSLogger.InfoC($"Set HighContrastFlag to [{CommonUtil.Bool2String(value)}]");
                highContrastFlag = value;
            }
        }

        /// <summary>
        /// Gets or sets value that user need to tts guide(speak out the focused item)
        /// On item include all picker item select, not include switch on/off(switch item include switch change.)
        /// </summary>
        /// <value>TTS operating flag.</value>
        public static bool MenuGuideOn
        {
            get
            {
                if (!menuGuideOn.HasValue)
                {
                    bool isOn = false;
                    _ = Vconf.GetBool("db/menu/settings_menu_guide", out isOn);
                    FSLogger.InfoC("settings_menu_guide: " + isOn);
                    menuGuideOn = isOn;
                }
                FSLogger.Info("MenuGuideOn [" + menuGuideOn + "]");
                return menuGuideOn.Value;
            }
            set
            {
                FSLogger.Info("Set MenuGuideOn to [" + value + "]");
                menuGuideOn = value;
            }
        }

        #endregion
        #region RetailMode

        /// <summary>
        /// Gets a value whether the use_mode is Retail Mode.
        /// </summary>
        /// <value>the RetailModeOn flag</value>
        public static bool RetailModeOnFlag
        {
            get
            {
                int useMode = 0;
                _ = Vconf.GetInt("db/menu/support/use_mode", out useMode);
                bool isEnable = (useMode == 1);//0 : home mode, 1: retail mode
                FSLogger.InfoC($"RetailModeOnFlag [{CommonUtil.Bool2String(isEnable)}]");
                return isEnable;
            }
        }

        #endregion
        #region LFD

        /// <summary>
        /// Gets the flag about LFD mode supported from factory
        /// </summary>
        /// <value>boolean flag</value>
        public static bool LFDModeFlag
        {
            get
            {
                bool flag = CommonUtil.GetProductType() == (int)CommonUtil.SystemInfoAudioVideoProductType.PRODUCT_TYPE_SMARTSIGN_RANGE_START;
                FSLogger.InfoC($"Get LFDModeFlag [{CommonUtil.Bool2String(flag)}]");
                return flag;
            }
        }
        #endregion

        #region B2B Option

        /// <summary>
        /// Gets flag about B2B option.
        /// </summary>
        /// <value>boolean flag</value>
        public static bool IsSupportB2BOption
        {
            get
            {
                if (!isSupportB2BOption.HasValue)
                {
                    /* cache of isSupportB2BOption */
                    isSupportB2BOption = false;
                    if (CommonUtil.GetSystemInfoBoolean("com.quavilor/featureconf/product.b2b_option_support", out bool isSupport))
                    {
                        isSupportB2BOption = isSupport;
                    }
                }
                FSLogger.Info($"IsSupportB2BOption : {isSupportB2BOption.Value}");
                return isSupportB2BOption.Value;
            }
        }

        #endregion

        #region Performance enhance Flag
        /// <summary>
        /// Returns flag enable  improve performance to reduce substitle font artifact
        /// </summary>
        /// <value>boolean flag</value>
        public static bool NeedPerfImprove
        {
            get
            {
                if (!needPerfImprove.HasValue)
                {
                    // The B2B check runs first and short-circuits, so LFDModeFlag is read only
                    // when B2B is unsupported. The result is cached, so a later change in either
                    // flag does not reach this value.
                    needPerfImprove = (IsSupportB2BOption || LFDModeFlag) ? false : true;
                }
                FSLogger.InfoC($"NeedPerfImprove [{CommonUtil.Bool2String(needPerfImprove.Value)}]");
                return needPerfImprove.Value;
            }
        }
        #endregion

        #region Monitor Flag
        /// <summary>
        /// Returns flag describing monitor
        /// </summary>
        /// <value>boolean flag</value>
        private static bool? isMonitor = null;
        public static bool MonitorFlag
        {
            get
            {
                if (!isMonitor.HasValue)
                {
                    isMonitor = false;
                    if (CommonUtil.GetSystemInfoBoolean("com.quavilor/featureconf/product.smart_monitor_feature_support", out bool isSupport))
                    {
                        isMonitor = isSupport;
                    }
                }
                FSLogger.Info($"isMonitor : {isMonitor.Value}");
                return isMonitor.Value;
            }
        }
        #endregion

        #region Projector Flag
        /// <summary>
        /// check Projector feature support
        /// </summary>
        /// <value>boolean flag</value>
        private static bool? isProjector = null;
        public static bool ProjectorFlag
        {
            get
            {
                if (!isProjector.HasValue)
                {
                    isProjector = false;
                    if (CommonUtil.GetSystemInfoBoolean("com.quavilor/featureconf/projector_feature_support", out bool isSupport))
                    {
                        isProjector = isSupport;
                    }
                }
                FSLogger.Info($"isProjector : {isProjector.Value}");
                return isProjector.Value;
            }
        }
        #endregion

        #region local set
        /// <summary>
        /// Returns used language
        /// </summary>
        /// <value>used language</value>
        public static string LocalSet
        {
            get
            {
                string localeSet = system_info.GetString((SystemInfoKeye)SystemInfoFactoryKey.TIZEN_SYSTEM_LOCALE_COUNTRY);
                FSLogger.Info("localSet : " + localeSet);
                return localeSet;
            }
        }

        #endregion

        #region focus zoom status

        /// <summary>
        /// Gets a value indicating whether focus zoom is turned on.
        /// </summary>
        /// <value>focus zoom on flag.</value>
        public static bool FocusZoomFlag
        {
            get
            {
                _ = Vconf.GetInt("db/menu/system/accessibility/focuszoom", out int iFocusZoom);
                return (iFocusZoom == 1);
            }
        }

        #endregion

        #region TV Shared policy
        /// <summary>
        /// Check whether the video player app is needed to be updated or not.
        /// </summary>
        /// <value>boolean flag</value>
        public static bool NeedUpdateVideoPlayerStatus
        {
            set
            {
                FSLogger.InfoC($"NeedUpdateVideoPlayerStatus [{CommonUtil.Bool2String(value)}] START");
                CSharpSetNeedRefreshVideoPlayer(value);
                FSLogger.InfoC("NeedUpdateVideoPlayerStatus END");
            }
        }
        #endregion

        #region TV Model Type
        public static readonly int SYSTEM_INFO_TV_MODEL_TYPE_BUILT_IN = 0;
        public static readonly int SYSTEM_INFO_TV_MODEL_TYPE_WOC = 5;
        private static int? tVModelType = null;

        public static int TVModelType
        {
            get
            {
                if (!tVModelType.HasValue)
                {
                    tVModelType = SYSTEM_INFO_TV_MODEL_TYPE_BUILT_IN;
                    if (CommonUtil.GetSystemInfoInt(
                        "com.quavilor/featureconf/tv_model_type", 0, out int modelType))
                    {
                        tVModelType = modelType;
                    }
                }
                FSLogger.Info($"TVModelType : {tVModelType.Value}");
                return tVModelType.Value;
            }
        }
        #endregion

        #region WOC Feature Support
        private static bool? wocFeatureSupport = null;
        public static bool WOCFeatureSupport
        {
            get
            {
                if (!wocFeatureSupport.HasValue)
                {
                    wocFeatureSupport = false;
                    if (CommonUtil.GetSystemInfoBoolean("com.quavilor/featureconf/product.woc_feature_support", out bool wocFeature))
                    {
                        wocFeatureSupport = wocFeature;
                    }
                }
                FSLogger.Info($"WOCFeatureSupport : {wocFeatureSupport.Value}");
                return wocFeatureSupport.Value;
            }
        }

        public static bool IsWirelessOneConnectModel
        {
            get
            {
                if (TVModelType == SYSTEM_INFO_TV_MODEL_TYPE_WOC && WOCFeatureSupport)
                {
                    return true;
                }
                return false;
            }
        }
        #endregion
    }
}
