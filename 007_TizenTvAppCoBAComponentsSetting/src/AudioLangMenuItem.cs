/*
 * Menu item that opens an audio-language settings page and picks which page from the device's
 * configured region. The constructor fixes the item ID and enables the item only when it is not
 * dimmed. OnSelected first lets AudioLangCommon show a disabled notice. Otherwise it tests
 * IsATSCAudioSpec, then IsIsdbAudioSpec, and launches the setting app with "digital-mts",
 * "audio-language-isdb" or, when neither matches, "audio-language-dvb-entry". Both region tests
 * read KEY_REGION_KIND each time they run, so a config change takes effect on the next selection.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    /// \brief Sound settings menu item.
    ///
    public sealed class AudioLangMenuItem : CompSettingMenuBase
    {
        /// <summary>
        /// Dim state fixed at construction; it sets Enable and is passed to
        /// AudioLangCommon.ShowDisableInfomation on every selection, and nothing in this class
        /// changes it later.
        /// </summary>
        private bool flagDim;
        /// <summary>
        /// Element reported together with this item to KPIManager when the item is selected.
        /// </summary>
        private Element parent;

        /// 
        /// @fn public AudioLangMenuItem(Element parent, bool flagDim)
        /// 
        /// @brief Constructor
        ///
        /// @param[in]      parent                      Element
        /// @param[in]      flagDim                     Dim
        ///
        /// @return         void
        ///
        public AudioLangMenuItem(Element parent, bool flagDim) : base()
        {
            FSLogger.DebugC("flagDim: %s1", flagDim ? "T" : "F");

            ID = "AudioLanguageSetting";
            this.parent = parent;
            this.flagDim = flagDim;
            Enable = !flagDim;
            SelectLoadingTime = 20;
        }

        public override void Update()
        {
            // The title is read again from ResourceAudioLang on every Update instead of being set
            // once in the constructor.
            Title = ResourceAudioLang.Text(ResourceAudioLang.TextType.TEXT_AUDIO_LANGUAGE_SETTING);
        }
        public override string VoiceMenuCommandSid()
        {
            return "TV_SID_EDEN_GO_TO_AUDIO_OPTIONS";
        }
        public override void OnSelected()
        {
            // The base handling and the KPI report run before any check, so a selection is
            // reported even when the item only shows the disabled notice.
            base.OnSelected();
            KPIManager.SendMenuSelect(this, parent);

            // A true result means a notice was shown in place of a page, so no setting app is
            // launched; the remaining branches are tried in order and the last one catches every
            // other region.
            if (AudioLangCommon.ShowDisableInfomation(flagDim))
            {
                FSLogger.DebugC("ShowDisableInfomation");
            }
            else if (IsATSCAudioSpec())
            {
                FSLogger.DebugC("Launch menu with value of digital-mts");
                CompSettingCommon.LaunchSettingApp("digital-mts", CompSettingCommon.RelocateType.None, false, false);
            }
            else if (IsIsdbAudioSpec())
            {
                FSLogger.DebugC("Launch menu with value of audio-language-isdb");
                CompSettingCommon.LaunchSettingApp("audio-language-isdb", CompSettingCommon.RelocateType.None, false, false);
            }
            else
            {
                FSLogger.DebugC("Launch menu with value of audio-language-dvb-entry");
                CompSettingCommon.LaunchSettingApp("audio-language-dvb-entry", CompSettingCommon.RelocateType.None, false, false);
            }
        }

        private bool IsIsdbAudioSpec()
        {
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.KEY_REGION_KIND, out int regionKind);
            // The int from config is cast straight to the enum, so a value that matches no case
            // below falls through to return false.
            Tizen.TV.System.Config.SystemInfoRegionE systemInfoRegion = (Tizen.TV.System.Config.SystemInfoRegionE)regionKind;
            FSLogger.DebugC("KEY_REGION_KIND: %d1 /systemInfoRegion: %s1", regionKind, FSLogger.GetEnumName(systemInfoRegion));
            switch (systemInfoRegion)
            {
                case Tizen.TV.System.Config.SystemInfoRegionE.REGION_KR:
                case Tizen.TV.System.Config.SystemInfoRegionE.REGION_JP:
                case Tizen.TV.System.Config.SystemInfoRegionE.REGION_MX:
                case Tizen.TV.System.Config.SystemInfoRegionE.REGION_CL:
                case Tizen.TV.System.Config.SystemInfoRegionE.REGION_CO:
                case Tizen.TV.System.Config.SystemInfoRegionE.REGION_PE:
                case Tizen.TV.System.Config.SystemInfoRegionE.REGION_IL:
                case Tizen.TV.System.Config.SystemInfoRegionE.REGION_BR:
                    return true;
                case Tizen.TV.System.Config.SystemInfoRegionE.REGION_VNM:
                case Tizen.TV.System.Config.SystemInfoRegionE.REGION_MMR:
                case Tizen.TV.System.Config.SystemInfoRegionE.REGION_THA:
                    // Within these three regions the answer depends on the country: COUNTRY_BR or
                    // COUNTRY_VNM_HO_CHI_MINH gives false, any other country true; for example
                    // REGION_THA with COUNTRY_BR fails both tests and reaches the final OnSelected
                    // branch.
                    FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.KEY_COUNTRY_SETTING, out int countryKind);
                    Tizen.TV.System.Config.SystemInfoCountryE systemInfoCountry = (Tizen.TV.System.Config.SystemInfoCountryE)countryKind;
                    FSLogger.DebugC("KEY_COUNTRY_SETTING: %d1 /systemInfoCountry: %s1", countryKind, FSLogger.GetEnumName(systemInfoCountry));
                    if (systemInfoCountry == Tizen.TV.System.Config.SystemInfoCountryE.COUNTRY_BR ||
                        systemInfoCountry == Tizen.TV.System.Config.SystemInfoCountryE.COUNTRY_VNM_HO_CHI_MINH)
                    {
                        return false;
                    }
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Static, so it can be called without an item; it is true only for REGION_US, REGION_CA
        /// and REGION_NA_FPP, and false for any other value, including one outside the enum.
        /// </summary>
        internal static bool IsATSCAudioSpec()
        {
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.KEY_REGION_KIND, out int regionKind);
            Tizen.TV.System.Config.SystemInfoRegionE systemInfoRegion = (Tizen.TV.System.Config.SystemInfoRegionE)regionKind;
            FSLogger.DebugC("KEY_REGION_KIND: %d1 /systemInfoRegion: %s1", regionKind, FSLogger.GetEnumName(systemInfoRegion));
            switch (systemInfoRegion)
            {
                case Tizen.TV.System.Config.SystemInfoRegionE.REGION_US:      //US(NA)
                case Tizen.TV.System.Config.SystemInfoRegionE.REGION_CA:      //CA(NA)
                case Tizen.TV.System.Config.SystemInfoRegionE.REGION_NA_FPP:  //NA(FPP)
                    return true;
            }
            return false;
        }
    }
}
