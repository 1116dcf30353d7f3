/*
 * Static helpers for live TV that launch the TV Plus home screen, check whether the TV Plus app is
 * installed or installing, read the MSO configuration and look up a live program by its source id.
 * TuneToLastTVPlus asks the TV Plus API to launch and maps the integer result onto
 * ErrorLaunchTVPlusHomeScreen. On success it may also start the HbbTV app, depending on a config
 * flag that is read once and cached. HasMSO and GetMSOSource each fetch the MSO config afresh
 * through GetMSOConfig, which also dumps its fields to the debug log. The launch, install and
 * lookup helpers catch and log exceptions instead of letting them escape.
 */
using System;
using Tizen.Applications;
using Tizen.TV.Broadcast.Hybridcast.TVPlus;
using Tizen.TV.Broadcast.Hybridcast.Live;
using Tizen.TV.Broadcast.Hybridcast.Types;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.System.Mbr;
using Buffer = System.Buffer;
using Tizen.TV.Broadcast.Hybridcast;
using Tizen.TV.Broadcast.TVService;


namespace Tizen.Tv.App.CoBA.Components.Home
{
    public static class SLiveUtil
    {
        public static bool TuneToLastTVPlus()
        {
            try
            {
                FSLogger.ErrorC("TuneToLastTVPlus");
                ITVPlus? tvPlusAPI = HybridcastAPIFactory.GetTVPlusAPI();
                if (tvPlusAPI == null)
                {
                    FSLogger.ErrorC("Can't get TVPlus API.");
                    return false;
                }

                // Read before the launch and used only in the default branch below, where a count
                // of zero produces the no-channel toast.
                int tvPlusChannelCount = LiveTVUtil.GetTVPlusChannelCount();
                int errorCode = tvPlusAPI.LaunchTVPlusHomeScreenWithError();
                ErrorLaunchTVPlusHomeScreen val = (ErrorLaunchTVPlusHomeScreen)errorCode;

                FSLogger.ErrorC("LaunchTVPlusHomeScreen return: %d1(%s1), tvplus count: %d2", errorCode, FSLogger.GetEnumName(val), tvPlusChannelCount);

                // The raw integer is cast to the enum without a range check, so a code outside the
                // named values lands in the default branch.
                switch (val)
                {
                    // Only this case returns true; HbbTV is launched as well when
                    // IsHbbtvSupportTVPlus is true.
                    case ErrorLaunchTVPlusHomeScreen.NoError:
                        if (IsHbbtvSupportTVPlus)
                        {
                            LaunchHbbTV();
                        }
                        return true;
                    // Not installed and updating share one toast and both return false.
                    case ErrorLaunchTVPlusHomeScreen.IsNotInstalled:
                    case ErrorLaunchTVPlusHomeScreen.IsUpdating:
                        ShowTVPlusIsNotInstalledToast();
                        return false;
                    // Any other code (not available, disabled, EOS, available soon, or an unnamed
                    // value) returns false, and shows a toast only when no TV Plus channels exist.
                    default:
                        if (tvPlusChannelCount == 0)
                        {
                            ToastPopup toastPopup = new ToastPopup(ResourceLiveTV.Text(ResourceLiveTV.TextType.StrNoTvPlusChannel));
                            toastPopup.Show();
                        }
                        break;
                }
                return false;
            }
            catch (Exception exception)
            {
                FSLogger.Exception(exception);
                return false;
            }
        }

        /// <summary>
        /// Result codes of LaunchTVPlusHomeScreenWithError: zero is success and each negative value
        /// names one failure case.
        /// </summary>
        internal enum ErrorLaunchTVPlusHomeScreen
        {
            NoError = 0,
            NotAvailable = -1,
            Disabled = -2,
            EOS = -3,
            AvailableSoon = -4,
            IsNotInstalled = -5,
            IsUpdating = -6
        }

        private static readonly string TVPLUS_APP_ID = "3202405035480";

        public static bool TVPlusIsInstalled()
        {
            try
            {
                // The returned app is never used; only whether the lookup throws decides the
                // result.
                AppDB appDB = new AppDB();
                DownloadableApp downloadableApp = appDB.GetDownloadableApp(TVPLUS_APP_ID);
            }
            catch (DownLoadableAppException)
            {
                FSLogger.ErrorC("%s1 is not exist in WAS DB", TVPLUS_APP_ID);
                return false;
            }
            catch (Exception ex2)
            {
                FSLogger.ErrorC(ex2.Message);
            }

            return true;
        }

        public static bool TVPlusIsInstalling()
        {
            // Returns the app database's answer, or false if creating the database object or
            // running the check throws.
            try
            {
                AppDB appDB = new AppDB();
                return appDB.CheckAppIsInstalling(TVPLUS_APP_ID);
            }
            catch (Exception ex)
            {
                FSLogger.ErrorC(ex.Message);
            }
            return false;
        }

        public static void ShowTVPlusIsNotInstalledToast()
        {
            ToastPopup toastPopup = new ToastPopup(ResourceLiveTV.Text(ResourceLiveTV.TextType.StrTvPlusIsNotInstalled));
            toastPopup.Show();
        }

        /// <summary>
        /// Null until IsHbbtvSupportTVPlus is first read; after that it holds the cached answer.
        /// </summary>
        private static bool? isHbbtvSupportTVPlus;

        public static bool IsHbbtvSupportTVPlus
        {
            get
            {
                if (!isHbbtvSupportTVPlus.HasValue)
                {
                    FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.TvpSpsTvpStandaloneTypeSupport, out bool supported);
                    FSLogger.DebugC("TVPlusStandaloneTypeSupport: %s1", supported ? "T" : "F");
                    // The flag is the inverse of standalone support, so a config value of true
                    // gives false here and HbbTV is not launched with TV Plus.
                    isHbbtvSupportTVPlus = !supported;
                }
                return isHbbtvSupportTVPlus.GetValueOrDefault();
            }
        }

        /// <summary>
        /// Sends a launch request to the HbbTV app with the TVPLUS_APP_DIRECT_LAUNCH extra set to
        /// enable. No reply callback is registered, and an exception is only logged.
        /// </summary>
        private static void LaunchHbbTV()
        {
            try
            {
                AppControl appControl = new AppControl();
                appControl.ApplicationId = "org.tizen.hbbtv";
                appControl.ExtraData.Add("TVPLUS_APP_DIRECT_LAUNCH", "enable");
                AppControl.SendLaunchRequestAsync(appControl, (AppControlReplyCallback)null);
            }
            catch (Exception ex)
            {
                FSLogger.ErrorC("Exception: %s1", ex.Message);
            }
        }

        public static bool HasMSO()
        {
            // MSO counts as set only when a config exists and carries additional JSON info; a
            // config whose JSON is null reports false.
            LiveMSOConfigAttribute? mSOConfig = GetMSOConfig();
            if (mSOConfig != null && mSOConfig.AdditionalInfoWithJsonFormat != null)
            {
                FSLogger.DebugC("MSO is SET in this target.");
                return true;
            }
            FSLogger.DebugC("MSO is NOT SET in this target.");
            return false;
        }

        public static Tizen.TV.Service.CoBA.Core.Manager.SourceType GetMSOSource()
        {
            // The live config's source type is cast numerically into the core manager's
            // SourceType. With no config, -1 cast to that enum is returned instead.
            LiveMSOConfigAttribute? mSOConfig = GetMSOConfig();
            if (mSOConfig != null)
            {
                FSLogger.DebugC("MSO IS SET to %s1.", FSLogger.GetEnumName(mSOConfig.SourceType));
                return (Tizen.TV.Service.CoBA.Core.Manager.SourceType)mSOConfig.SourceType;
            }
            FSLogger.DebugC("MSO is NOT SET in this target.");
            return (Tizen.TV.Service.CoBA.Core.Manager.SourceType)(-1);
        }

        public static bool GetLiveProgramByProgramSourceID(string programSourceID, out LiveProgramAttribute program)
        {
            // Starts as null and stays null if the live API is missing or throws before writing
            // it.
            program = null;
            try
            {
                ILive? liveAPI = HybridcastAPIFactory.GetLiveAPI();
                if (liveAPI == null)
                {
                    FSLogger.ErrorC("Can't get ILive API");
                    return false;
                }
                // Looks the program up at the current timestamp, with isStartTime false, among
                // live TV content.
                long currentTimeStamp = LiveTVUtil.GetCurrentTimeStamp(isStartTime: false);
                if (liveAPI.GetLiveProgramByProgramSourceID(LiveContentActivity.LiveTV, programSourceID, (ulong)currentTimeStamp, out program))
                {
                    FSLogger.ErrorC("GetLiveProgramByProgramSourceID %s1", programSourceID);
                    return true;
                }
            }
            catch (Exception ex)
            {
                FSLogger.Error(ex);
            }
            // Reached both when the API returns false and after a caught exception.
            FSLogger.ErrorC("Failed GetLiveProgramByProgramSourceID %s1", programSourceID);
            return false;
        }

        private static LiveMSOConfigAttribute? GetMSOConfig()
        {
            // Stays null when the live API is unavailable or an exception is caught. Otherwise it
            // holds whatever GetLiveContentConfig wrote, dumped to the debug log before it is
            // returned.
            LiveMSOConfigAttribute? result = null;
            try
            {
                ILive? liveAPI = HybridcastAPIFactory.GetLiveAPI();
                if (liveAPI != null)
                {
                    liveAPI.GetLiveContentConfig(LiveContentActivity.LiveTV,out result);
                    DumpMSOInfo(result);
                    return result;
                }
                return result;
            }
            catch (Exception exception)
            {
                FSLogger.Exception(exception);
                return result;            
            }
        }

        private static void DumpMSOInfo(LiveMSOConfigAttribute msoAttr)
        {
            FSLogger.DebugC("------------------ MSO Info --------------------- BEGIN");
            FSLogger.DebugC("[AntennaMode] %s1", FSLogger.GetEnumName(msoAttr.AntennaMode));
            FSLogger.DebugC("[DeviceType] %s1", msoAttr.DeviceType);
            FSLogger.DebugC("[SourceType] %s1", FSLogger.GetEnumName(msoAttr.SourceType));
            FSLogger.DebugC("[ServiceMode] %s1", FSLogger.GetEnumName(msoAttr.ServiceMode));
            FSLogger.DebugC("[Headend] %s1", msoAttr.Headend);
            FSLogger.DebugC("[ZipCode] %s1", msoAttr.ZipCode);
            FSLogger.DebugC("[AdditionalInfoWithJsonFormat] BEGIN");
            if (msoAttr.AdditionalInfoWithJsonFormat != null)
            {
                // Literal backslash-n sequences in the stored JSON become real newlines, so the
                // debug log shows it over several lines.
                var msgStr = msoAttr.AdditionalInfoWithJsonFormat.Replace("\\n", "\n");
                FSLogger.DebugC(msgStr);
            }
            FSLogger.DebugC("[AdditionalInfoWithJsonFormat] END");
            FSLogger.DebugC("------------------ MSO Info --------------------- END");
        }
    }
}
