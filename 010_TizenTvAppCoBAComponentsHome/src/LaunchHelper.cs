/*
 * Switches the TV's input source and brings the live TV viewer app to the front, passing the
 * target source through a string dictionary of launch parameters. Each change-source path fills
 * the dictionary with the source type, display name, icon and MBR index, adds boost/relocation
 * keys and the remote input type, sets the MBR activity index under a 5-second timeout, then
 * launches the viewer. The ParamSource overload looks up the latest service ID for broadcast
 * sources and delegates to ChangeSourceAndServiceID, which also calls the TV service to set the
 * source before launching. The remaining helpers chain a source change with a follow-up: an STB
 * channel key, an HTTP GET, or a caller action run once polling sees the target source active.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Globalization;
using System.Net.Http;

using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.System.Mbr;
using Tizen.TV.Broadcast.TVService;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public static class LaunchHelper
    {
        /// <summary>
        /// Application ID that every launch in this class targets, whether it carries change-source
        /// parameters or null to just bring the viewer forward.
        /// </summary>
        private const string LIVE_TVAPP = "org.tizen.tv-viewer";

        /// <summary>
        ///  Used when changing the source. Source Type must be specified. (Live TV service does not use it)
        /// </summary>
        /// <param name="sourceType">Source Type</param>
        /// <param name="mbrIndex">Mbr Index</param>
        /// <param name="isTVPlus">whether TV_PLUS or not</param>
        /// <param name="serviceID">ServiceID</param>
        /// <param name="retry">if ploicy reject occurs, try to change source again.</param>
        public static void ChangeSource(SourceType sourceType, int mbrIndex, bool isTVPlus = false, string serviceID = "", bool retry = false)
        {
            FSLogger.ErrorC("Changing Source >>>>> %s1/%d1 (isTVPlus:%s2, serviceID: %s3)", mbrIndex, FSLogger.GetEnumName(sourceType), isTVPlus ? "T" : "F", serviceID);

            // Returns before any parameter building, MBR update or launch, so an undefined type
            // leaves the current source untouched.
            if (sourceType == SourceType.UNDEFINED)
            {
                FSLogger.ErrorC("SourceType is Undefined !!!");
                return;
            }

            Dictionary<string, string> param = new Dictionary<string, string>();

            Tuple<string, string> source = LiveTVUtil.GetSourceTextAndIcon(sourceType, mbrIndex, isTVPlus);  // sync

            param.Add("change_source", ((int)sourceType).ToString());
            // Name and icon are added only as a pair; if either is null or empty, neither key is
            // sent and the viewer gets no source label or icon.
            if (!string.IsNullOrEmpty(source.Item1) &&
                !string.IsNullOrEmpty(source.Item2))
            {
                param.Add("sourceName", source.Item1);
                param.Add("sourceIcon", source.Item2);
            }
            param.Add("mbrIndex", mbrIndex.ToString());
            if (!string.IsNullOrEmpty(serviceID))
            {
                param.Add("change_source_with_svcid", serviceID);
            }
            // Dictionary.Add throws on a repeated key, so each key must be added exactly once on
            // every path through this method.
            param.Add("__K_EX_FORCE_BOOST", "enable");
            param.Add("__K_RELOCATE_BELOW", DB.PACKAGE_NAME);

            string inputType = "unknown";
            // Any remote type other than the three listed falls through with "unknown" as the
            // input_type value.
            switch (BPIFactory.GetInstance().RemoteType())
            {
                case RemoteType.IR_BLASTER:
                    inputType = RemoteType.IR_BLASTER.ToString();
                    break;
                case RemoteType.NONE:
                    inputType = RemoteType.NONE.ToString();
                    break;
                case RemoteType.SMART_REMOTE:
                    inputType = RemoteType.SMART_REMOTE.ToString();
                    break;
                default:
                    break;
            }
            param.Add("input_type", inputType);

            // Set the current source mbr index
            bool mbrTimeout = FSTimeoutCall.Run<object>(new FSTimeoutCall.FunctionCall<object>((object obj)=>
            {
                Mbr.SetActivityIndex((MbrActivityIndex) mbrIndex);
            }), null, 5000);

            if (mbrTimeout == false) {
                FSLogger.ErrorC("Timeout - Mbr.SetActivityIndex");
            }


            // Change source and launch app
            if (retry == true) {
                // At most two attempts, with foo counting 2 then 1. The loop ends early on a
                // successful launch, or when LiveTVUtil.IsCurrentFullScreen reports false, in
                // which case no further launch is tried.
                for(int foo=2; foo>0; foo--) {
                  bool launchAppResult = AppLauncher.LaunchAppWithResult(LIVE_TVAPP, param);
                  if (launchAppResult == true) {
                    break;
                  }

                  if (!LiveTVUtil.IsCurrentFullScreen()) {
                    FSLogger.ErrorC("Current full screen is not home!");
                    break;
                  }

                  FSLogger.ErrorC("[%d1] Launch Reject!!! %s1/%d2 (isTVPlus:%s2, serviceID: %s3",
                    foo, mbrIndex, FSLogger.GetEnumName(sourceType), isTVPlus ? "T" : "F", serviceID);
                }

            }else {
                // Without retry, the launch result is not checked.
                AppLauncher.LaunchApp(LIVE_TVAPP, param);
            }


        }

        /// <summary>
        /// Builds the launch parameters for a ParamSource, sets the source through the TV service
        /// API, updates the MBR index and launches the viewer. The broadcast sources (RF, TVKey,
        /// TVPlus) take their name and icon from resources or the TV key profile. AV, component and
        /// HDMI take them from SourceManager's SourceInfo instead. The action parameter is not read
        /// here.
        /// </summary>
        public static void ChangeSourceAndServiceID(ParamSource source, int hdmiPort, int mbrIndex, string serviceID, string tvkeyID = null, bool noChannelBannerOption = false, string action = null)
        {
            FSLogger.ErrorC("Changing Source / Channel >>>>> %s1.%d1 (serviceID %s2) (tvkeyID %s3)", FSLogger.GetEnumName(source), hdmiPort, serviceID, tvkeyID);
            
            Dictionary<string, string> param = new Dictionary<string, string>();

            Tuple<string, string> sourceTuple = null;

            // Set only for AV, COMP and HDMI. Those cases leave sourceName, sourceIcon and
            // mbrIndex unset in the switch, and the SourceManager block below adds them, so no key
            // is added twice.
            bool skipWifidisconnect = false;


            switch (source)
            {
                case ParamSource.RF:
                    {
                        sourceTuple = ResourceLiveTV.GetLiveTVSourceResource();

                        param.Add("change_source", ((int)SourceType.TV).ToString());
                        param.Add("sourceName", sourceTuple.Item1);
                        param.Add("sourceIcon", sourceTuple.Item2);
                        // The mbrIndex argument is ignored here; the launch parameter is always
                        // the LIVE_TV activity index, formatted with the invariant culture.
                        param.Add("mbrIndex", Convert.ToInt32((SourceMbrActivityIndex)SourceMbrActivityIndex.LIVE_TV).ToString(CultureInfo.InvariantCulture));
                        if (noChannelBannerOption)
                        {
                            param.Add("noChannelBanner", "1");
                        }
                        break;
                    }

                case ParamSource.TVKey:
                    {
                        // Runs before the profile lookup, so the TV mode may already be changed
                        // when a failed lookup returns below.
                        LiveTVUtil.CheckAndChangeTvModeForLiveTV(source, tvkeyID); // because switching dtv output without external source (such as av) is not robust/

                        if (TVKeyManager.GetInstance().GetTVKeyProfileData(tvkeyID, out TVKeyManager.TVKeyProfileInfo tvkeyProfileInfo) == false)
                        {
                            FSLogger.Error($"Failed to get tvkey profile data (tvkeyID: {tvkeyID})");
                            // Returning here skips SetSource, the MBR update and the app launch
                            // entirely.
                            return;
                        }

                        string logoPath = tvkeyProfileInfo.sourceLogoPath;
                        FileInfo logoFileInfo = new FileInfo(logoPath);
                        // A profile logo path that does not exist on disk is replaced with the
                        // generic live TV icon, while the profile name is still used as the source
                        // name.
                        if (!logoFileInfo.Exists)
                        {
                            // in case of only older model. make use of it.
                            sourceTuple = ResourceLiveTV.GetLiveTVSourceResource();
                            logoPath = sourceTuple.Item2;
                        }

                        param.Add("change_source", ((int)SourceType.TV).ToString());
                        param.Add("sourceName", tvkeyProfileInfo.name);
                        param.Add("sourceIcon", logoPath);
                        param.Add("mbrIndex", Convert.ToInt32((SourceMbrActivityIndex)SourceMbrActivityIndex.LIVE_TV).ToString(CultureInfo.InvariantCulture));
                        if (noChannelBannerOption)
                        {
                            param.Add("noChannelBanner", "1");
                        }
                        break;
                    }

                case ParamSource.TVPlus:
                    {
                        sourceTuple = ResourceLiveTV.GetTVPlusSourceResource();

                        param.Add("change_source", ((int)SourceType.TV).ToString());
                        param.Add("sourceName", sourceTuple.Item1);
                        param.Add("sourceIcon", sourceTuple.Item2);
                        param.Add("mbrIndex", Convert.ToInt32((SourceMbrActivityIndex)SourceMbrActivityIndex.LIVE_TV).ToString(CultureInfo.InvariantCulture));
                        if (noChannelBannerOption)
                        {
                            param.Add("noChannelBanner", "1");
                        }
                        break;
                    }

                case ParamSource.AV:
                    {
                        skipWifidisconnect = true;
                        param.Add("change_source", ((int)SourceType.AV).ToString());
                        break;
                    }

                case ParamSource.COMP:
                    {
                        skipWifidisconnect = true;
                        param.Add("change_source", ((int)SourceType.COMPONENT).ToString());
                        break;
                    }

                case ParamSource.HDMI:
                    {
                        skipWifidisconnect = true;
                        // The HDMI port number is mapped to its HDMI SourceType for the
                        // change_source value.
                        SourceType hdmiType = SourceTypeConverter.GetHdmiSourceType(hdmiPort);
                        param.Add("change_source", ((int)hdmiType).ToString());
                        break;
                    }

                case ParamSource.RVU:
                    {
                        FSLogger.ErrorC("Changing RVU source isn't currently supported. (Not Implemented yet)");
                        break;
                    }

                default:
                    break;
            }

            if (skipWifidisconnect)
            {
                // if source to change is either AV, COMP or HDMI
                // then check SourceType and Power Status
                SourceManager sourceManager = SourceManager.GetInstance();
                // The `?? ""` keeps a null source ID from reaching GetSourceInfo; when no matching
                // source is found, targetSource is expected to be null and the else branch logs
                // it.
                sourceManager.GetSourceInfo(LiveTVUtil.GetSourceIDForSourceManager(source, hdmiPort, mbrIndex) ?? "", out SourceInfo targetSource);
                if (targetSource != null)
                {
                    bool isPowerONState = false;
                    // The name falls back from the user-edited name to the detected device name,
                    // then to the source list's OSD text when both are null or empty.
                    string editName = targetSource.EditName ?? targetSource.DetectedName ?? "";
                    if (string.IsNullOrEmpty(editName))
                    {
                        Tizen.TV.Service.SourceList.SourceList.GetSourceOSDText((int)LiveTVUtil.GetSourceType(source, hdmiPort), out string sourceMainOSDText);
                        editName = sourceMainOSDText;
                    }

                    param.Add("sourceName", editName);

                    // The source-switch banner is disabled for external-input, HDMI and slim CEC
                    // categories.
                    if (targetSource.SourceCategory == SourceCategory.SRCCAT_EXTERNAL_INPUT 
                        ||  targetSource.SourceCategory == SourceCategory.SRCCAT_HDMI
                        ||  targetSource.SourceCategory == SourceCategory.SRCCAT_SLIM_CEC)
                    {
                        param.Add("sourceswitch_banner", "disable");
                    }

                    if (targetSource.IconPath != null)
                    {
                        param.Add("sourceIcon", targetSource.IconPath);
                    }
                    // Power sync runs only for HDMI targets that have a non-negative MBR activity
                    // index and report POWER_ON; other cases log PowerSync as F.
                    if (source == ParamSource.HDMI && targetSource.MbrActivityIndex >= (SourceMbrActivityIndex)0)
                    {
                        isPowerONState = targetSource.PowerState == SourcePowerState.POWER_ON;
                        // do power sync if target source is on for APP
                        if (isPowerONState)
                        {
                            MbrManager.Powersync((int)targetSource.SourceType);

                        }
                    }

                    FSLogger.InfoC("Set mbrIndex:%s1 SourceType:%s2 PowerSync:%s3",
                        FSLogger.GetEnumName(targetSource.MbrActivityIndex),
                        FSLogger.GetEnumName(targetSource.SourceType),
                        isPowerONState ? "T" : "F");

                    // For external sources the launch parameter takes the MBR index from
                    // SourceInfo, while Mbr.SetActivityIndex below still uses the mbrIndex
                    // argument.
                    param.Add("mbrIndex", Convert.ToInt32(targetSource.MbrActivityIndex).ToString(CultureInfo.InvariantCulture));


                }
                else
                {
                    FSLogger.ErrorC("Can't find out SourceInfo for '%s1'", LiveTVUtil.GetSourceIDForSourceManager(source, hdmiPort, mbrIndex));
                }
            }

            // An empty or null service ID omits the key, so the viewer changes source without
            // tuning to a specific service.
            if (!string.IsNullOrEmpty(serviceID))
            {
                param.Add("change_source_with_svcid", serviceID);
            }

            param.Add("__K_EX_FORCE_BOOST", "enable");
            param.Add("__K_RELOCATE_BELOW", DB.PACKAGE_NAME);

            TVServiceAPI api = TVServiceAPI.Instance();
            Tizen.TV.Broadcast.TVService.Types.Source type = LiveTVParameter.GetTVServiceSourceType(source, hdmiPort);
            // CheckTime wraps the SetSource call, labelled with the source type; the source
            // control object is disposed right after the call.
            using (var ct = new CheckTime($"SetSource {type}"))
            {
                int ret = -1;
                using (var sourceControl = api.CreateSourceControl(Tizen.TV.Broadcast.TVService.Types.Profile.Payload))
                {
                    FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.SOURCE_SVCAPP_NAME, out String serviceAppName);
                    // The return code is only logged, and the viewer is launched whatever
                    // SetSource returns.
                    ret = sourceControl.SetSource(type, serviceAppName);

                    FSLogger.InfoC("SetSource[%s1], ret[%d1]", FSLogger.GetEnumName(type), ret);
                }
            }

            string inputType = "unknown";
            // Same mapping as in the SourceType overload: unlisted remote types are sent as
            // "unknown".
            switch (BPIFactory.GetInstance().RemoteType())
            {
                case RemoteType.IR_BLASTER:
                    inputType = RemoteType.IR_BLASTER.ToString();
                    break;
                case RemoteType.NONE:
                    inputType = RemoteType.NONE.ToString();
                    break;
                case RemoteType.SMART_REMOTE:
                    inputType = RemoteType.SMART_REMOTE.ToString();
                    break;
                default:
                    break;
            }
            param.Add("input_type", inputType);

            // Set the current source mbr index
            bool mbrTimeout = FSTimeoutCall.Run<object>(new FSTimeoutCall.FunctionCall<object>((object obj)=>
            {
                Mbr.SetActivityIndex((MbrActivityIndex) mbrIndex);
            }), null, 5000);

            if (mbrTimeout == false) {
                FSLogger.ErrorC("Timeout - Mbr.SetActivityIndex");
            }

            // Change source and launch app
            AppLauncher.LaunchApp(LIVE_TVAPP, param);
        }

        /// <summary>
        /// Entry point for ParamSource changes. RF, TVPlus and TVKey first resolve the most recent
        /// service ID so the viewer can return to the last channel. AV, COMP and HDMI pass a null
        /// service ID. Other sources are logged and ignored. Every exception from the lookup or the
        /// launch path is caught and logged, so callers never see a failure.
        /// </summary>
        public static void ChangeSource(ParamSource source, int hdmiPort, int mbrIndex, string tvkeyID = null, bool noChannelBannerOption = false, string action = null)
        {
            try
            {
                string serviceID = null;

                if (source == ParamSource.RF || source == ParamSource.TVPlus || source == ParamSource.TVKey)
                {
                    serviceID = LiveTVUtil.GetLatestServiceID(source, tvkeyID);
                }


                switch (source)
                {
                    case ParamSource.RF:
                    case ParamSource.TVPlus:
                    case ParamSource.TVKey:
                    case ParamSource.AV:
                    case ParamSource.COMP:
                    case ParamSource.HDMI:
                        {
                            ChangeSourceAndServiceID(source, hdmiPort, mbrIndex, serviceID, tvkeyID, noChannelBannerOption, action);
                            break;
                        }

                    default:
                        FSLogger.ErrorC("Invalid source %s1, %d1", FSLogger.GetEnumName(source), hdmiPort);
                        break;
                }
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("Can't change source %s1.%d1", FSLogger.GetEnumName(source), hdmiPort);
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// Callback run after LaunchAppAfterSourceChange sees the target source become current; it
        /// receives the object supplied as actionParam.
        /// </summary>
        public delegate void LaunchAction(object obj);

        /// <summary>
        /// Polls LiveTVUtil.IsCurrentSource on a thread-pool task until the target source is
        /// current, or until 5000000 FSLogger.CurrentTime units have passed since entry, in which
        /// case it returns false without running the action. On success it waits another 500 ms,
        /// invokes the action on that worker thread and returns true.
        /// </summary>
        public static async Task<bool> LaunchAppAfterSourceChange(ParamSource targetSource, int hdmiPort, int mbrIndex, LaunchAction action, object actionParam)
        {
            FSLogger.InfoC("Start to wait for Changing Source.");

            long enter = FSLogger.CurrentTime();

            bool ret = await Task.Run(() =>
            {
              while (true)
              {
                long beginLoop = FSLogger.CurrentTime();

                if (LiveTVUtil.IsCurrentSource(targetSource, hdmiPort, mbrIndex))
                {
                  break;
                }

                long startTime = FSLogger.CurrentTime();
                // The timeout is measured from method entry, not from the start of each loop, so
                // the total wait is bounded regardless of how many checks run.
                if ((startTime - enter) >= 5000000)
                {
                  FSLogger.ErrorC("[Timeout] Failed to change source");
                  return false;
                }
                long diff = startTime - beginLoop;
                // The sleep pads each iteration to 1000000 units, with the remainder divided by
                // 1000 to give Thread.Sleep milliseconds. For example, if the source check took
                // 200000 units, diff is 200000 and the sleep is (1000000 - 200000) / 1000 = 800
                // ms. If the check took 1000000 or more, it sleeps only 50 ms.
                Thread.Sleep(diff < 1000000 ? (int) ((1000000 - diff) / 1000) : 50);
              }
              Thread.Sleep(500);
              FSLogger.InfoC("Changing Source is completed.");
              action?.Invoke(actionParam);

              return true;
            });

            return ret;
        }

        /// <summary>
        /// Handles an MBR channel request. On unsupported remote setups it shows a message box and
        /// stops. Otherwise it changes source if the target is not already current, or else just
        /// brings the viewer forward. It then sends the STB channel key decoded from action,
        /// whichever branch ran.
        /// </summary>
        public static void LaunchMbrRequest(ParamSource source, int hdmiPort, int mbrIndex, string action)
        {
            if (CheckMbrSupportedCase() == false)
            {
                 FSLogger.DebugC("%s1/%d1 => Show Messagebox (MBR function is only working on smart remote.)",
                     mbrIndex, FSLogger.GetEnumName(source));

                    ExceptionCase.ShowMsgUseMbrRemote();
                return;
            }


            string sourceId = LiveTVUtil.GetSourceIDForSourceManager(source, hdmiPort, mbrIndex);
            if (!LiveTVUtil.IsCurrentSource(sourceId, source))
            {
                ChangeSource(source, hdmiPort, mbrIndex, action: action);
            }
            else
            {
                // Null parameters bring the viewer forward without asking it to change source.
                AppLauncher.LaunchApp(LIVE_TVAPP, null);
            }

            SourceType type = LiveTVUtil.GetSourceType(source, hdmiPort);
            LiveTVUtil.DecodeChToMajorMinor(action, out int major, out int minor);
            // A negative minor from decoding is clamped to 0, so a value of -1 is sent as 0, while
            // the major number is sent unchanged.
            minor = minor < 0 ? 0 : minor;
            MbrManager.GetInstance().SendSTBChannelKey(type, major, minor);
        }

        /// <summary>
        /// Returns false only for IR_BLASTER remotes when both the IR blasting and IR one-remote
        /// config flags are false; every other remote type is treated as supported.
        /// </summary>
        private static bool CheckMbrSupportedCase()
        {
            // According to policy: the devie which is not often has the smartremote or the slim cec one remote, can allow mbr function.
            // that's considered the IR_BLASTER device only
            RemoteType remoteType = BPIFactory.GetInstance().RemoteType();
            if (remoteType == RemoteType.IR_BLASTER)
            {
                FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.MI_C2C_SEND_SUPPORT, out bool IBSupport);
                FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.IR_ONE_REMOTE_SUPPORT, out bool IRSupport);

                FSLogger.DebugC("IR Blasting Support: %s1, IR One Remote Support: %s2", IBSupport ? "T" : "F", IRSupport ? "T" : "F");
                if (!IBSupport && !IRSupport)
                {
                    return false;
                }
            }

            return true;

        }

        /// <summary>
        /// Launch http request.
        /// </summary>
        /// <param name="action">http url</param>
        public static void LaunchHttpRequest(int hdmiPort, int mbrIndex, string action)
        {
            // Compares the current source against the HDMI SourceType for hdmiPort; a match skips
            // the source change and only brings the viewer forward.
            if (MbrManager.GetInstance().CheckCurrentSource(LiveTVUtil.GetSourceType(ParamSource.HDMI, hdmiPort)) == false)
            {
                ChangeSource(ParamSource.HDMI, hdmiPort, mbrIndex);
            }
            else
            {
                // if source is already HDMI, just launch app
                AppLauncher.LaunchApp(LIVE_TVAPP, null);
            }

            // DoHttpRequestAsync is async void, so the request is not awaited. It can still be in
            // flight while the source change or launch above is completing, and this method
            // returns before any response arrives.
            DoHttpRequestAsync(action);

        }

        /// <summary>
        /// Sends a single GET to url with a 10000 ms timeout and logs the response status. A
        /// timeout, an invalid URL or a network error is caught and logged by message only. A
        /// non-success status code does not throw and is logged like any other response.
        /// </summary>
        public static async void DoHttpRequestAsync(string url)
        {
            FSLogger.ErrorC("[HTTP RequestAsync] %s1", url);

            try
            {
                using (HttpClient httpClient = new HttpClient()
                {
                    Timeout = TimeSpan.FromMilliseconds(10000)
                })
                using (var request = new HttpRequestMessage(HttpMethod.Get, url))
                {
                    HttpResponseMessage response = await httpClient.SendAsync(request);

                    FSLogger.ErrorC("[HTTP RESPONSE] StatusCode: %s1", FSLogger.GetEnumName(response.StatusCode));
                }
            }
            catch(Exception e)
            {
                FSLogger.ErrorC(e.Message);
            }
        }
    }
}
