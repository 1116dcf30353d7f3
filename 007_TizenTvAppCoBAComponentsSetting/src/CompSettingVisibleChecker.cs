/*
 * Decides which of the subtitle and caption setting components should be shown, using tuner
 * counts, broadcast region, country and caption data mode. VisibilitySubtitleCaption is the only
 * public decision. It returns All directly when the config asks for it; otherwise it tries the
 * subtitle checks and then falls back to the caption check in CompSettingEnableChecker. The
 * subtitle checks are a chain of private predicates, each returning false as soon as a condition
 * rules subtitles out. The deepest ones open a short-lived data control to read the caption data
 * mode.
 */
using System;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System.Config;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Broadcast.TVService.API.Interface;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class CompSettingVisibleChecker
    {
        /// <summary>
        /// Created when the class is first used; GetInstance returns this same object every time.
        /// </summary>
        private static readonly CompSettingVisibleChecker instance = new CompSettingVisibleChecker();

        public static CompSettingVisibleChecker GetInstance()
        {
            return instance;
        }

        /// <summary>
        /// All is numerically Subtitle plus Caption, but VisibilitySubtitleCaption returns it only
        /// when the config holds 3.
        /// </summary>
        public enum SubtitleCaption
        {
            None = 0,
            Subtitle = 1,
            Caption = 2,
            All = 3
        }

        /// <summary>
        /// Subtitle and Caption exclude each other here: subtitle support wins, and Caption needs
        /// both a successful FlagMenuVisible call and a true result.
        /// </summary>
        public SubtitleCaption VisibilitySubtitleCaption()
        {
            int subtitleCaption = -1;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.IntKeySubtitleCaption, out subtitleCaption);

            // Any configured value other than 3 falls through to the checks below.
            if (SubtitleCaption.All == (SubtitleCaption)subtitleCaption)
            {
                return SubtitleCaption.All;
            }

            if (FlagSupportSubtilte()) 
            {
                return SubtitleCaption.Subtitle;
            } 
            else
            {
                bool flagSupportCaption;
                if (Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuVisible(CompSettingEnableChecker.CAPTION_MENU_ID, out flagSupportCaption)) 
                {
                    if (flagSupportCaption)
                    {
                        return SubtitleCaption.Caption;
                    }
                }
            }

            return SubtitleCaption.None;
        }

        /// <summary>
        /// Checks in order for an ATSC system, then missing DTV, then the region rules; any one of
        /// them returns false.
        /// </summary>
        private bool FlagSupportSubtilte() 
        {
            if (CompSettingCommon.FlagATSC())
            {
                FSLogger.DebugC("ATSC region do not add subtitle component");
                return false;
            }

            if (!FlagSupportDTV())
            {
                FSLogger.DebugC("DTV is not supported do not add subtitle component");
                return false;
            }

            if (!FlagRegionSupportSubtitle())
            {
                FSLogger.DebugC("Region do not support subtilte. do not add subtitle component");
                return false;
            }

            return true;
        }

        /// <summary>
        /// ISDB regions are rejected before the switch; CI and any region not listed give true.
        /// </summary>
        private bool FlagRegionSupportSubtitle() 
        {
            SystemInfoRegionE systemInfoRegion = CompSettingCommon.GetSystemRegion();

            if (CompSettingCommon.FlagIsdbRegion(systemInfoRegion))
            {
                FSLogger.DebugC("ISDB do not support subtilte");
                return false;
            }

            switch (systemInfoRegion)
            {
                case SystemInfoRegionE.SYSTEM_INFO_REGION_HELA:
                case SystemInfoRegionE.SYSTEM_INFO_REGION_ASIA:
                case SystemInfoRegionE.SYSTEM_INFO_REGION_SEA:
                    return FlagSelaCountrySupportSubtitle();
                case SystemInfoRegionE.SYSTEM_INFO_REGION_MENA:
                case SystemInfoRegionE.SYSTEM_INFO_REGION_OCEANIA:
                case SystemInfoRegionE.SYSTEM_INFO_REGION_ME:
                case SystemInfoRegionE.SYSTEM_INFO_REGION_AFRICA:
                    return FlagDigtalCaptionMode();
                case SystemInfoRegionE.SYSTEM_INFO_REGION_CI:
                    break;
            }
            return true;
        }

        /// <summary>
        /// Reads the country from config. SA, TH and VN give false, AU and MY depend on the caption
        /// data mode, and every other country gives true.
        /// </summary>
        private bool FlagSelaCountrySupportSubtitle()
        {
            int value;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.IntKeyCountry, out value);
            SystemInfoCountryE systemInfoCountry = (SystemInfoCountryE) value;
            FSLogger.DebugC("KEY_COUNTRY_SETTING: %d1 /systemInfoCountry: %s1", value, 9999999L, 9999999L, 9999999L, 9999999L, FSLogger.GetEnumName(systemInfoCountry));
            switch (systemInfoCountry)
            {
                case SystemInfoCountryE.SYSTEM_INFO_COUNTRY_SA:
                case SystemInfoCountryE.SYSTEM_INFO_COUNTRY_TH:
                case SystemInfoCountryE.SYSTEM_INFO_COUNTRY_VN: return false;
                case SystemInfoCountryE.SYSTEM_INFO_COUNTRY_AU:
                case SystemInfoCountryE.SYSTEM_INFO_COUNTRY_MY: return FlagDigtalCaptionMode();
            }

            return true;
        }

        /// <summary>
        /// Returns true only when GetCaptionDataMode reports success with a result above zero and
        /// the mode is not SERVICE_BASED; a failed call or an exception gives false.
        /// </summary>
        private bool FlagDigtalCaptionMode()
        {
            try
            {
                // The using block disposes the data control on every return path, including the
                // returns inside it.
                using (IDataControl dcInstance = TVServiceAPI.Instance().CreateDataControl(Profile.Internal, 0))
                {
                    CaptionDataMode captionDataMode = unchecked((CaptionDataMode)(-1));
                    if (dcInstance.GetCaptionDataMode(ref captionDataMode) > 0)
                    {
                        FSLogger.DebugC("captionDataMode: %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, FSLogger.GetEnumName(captionDataMode));
                        if (captionDataMode == CaptionDataMode.SERVICE_BASED)
                        {
                            return false;
                        }
                        return true;
                    }
                    FSLogger.ErrorC("GetCaptionDataMode failed");
                    return false; 
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
                return false;
            }
        }

        /// <summary>
        /// Only an exact 0 in either count disables DTV; for example, 1 tuner with 0 DTV gives
        /// false, while negative values count as supported.
        /// </summary>
        private bool FlagSupportDTV() 
        {
            int numofDtv = -1;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.IntKeyNumOfDtv, out numofDtv );
            int numofTuner = -1;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.IntKeyNumOfTuner, out numofTuner);
            FSLogger.DebugC("KEY_NUM_OF_DTV: %d1 /KEY_NUM_OF_TUNER: %d2", numofDtv, numofTuner);
            if (numofTuner == 0 || numofDtv == 0)
            {
                return false;
            }
            return true;
        }
    }
}
