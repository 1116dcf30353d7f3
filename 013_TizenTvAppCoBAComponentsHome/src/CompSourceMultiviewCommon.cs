/*
 * Decides whether multiview features are available on the device and launches a chosen input
 * source into a multiview screen. Feature flags are read once from system config and cached in
 * nullable booleans, and a failed read returns false without caching, so the next access tries
 * again. The setup-on properties first require the matching feature flag, then require a config
 * string equal to "ON". A launch turns source info into a string map and serializes it to JSON.
 * Inside the multiscreen package that JSON drives an app launch on the focused screen; elsewhere
 * MVLauncher starts multiview, with a toast on failure and a Launch/Cancel message box when it is
 * not supported.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.ScreenOnScreen;
using Tizen.TV.ScreenOnScreen.MVLaunchData;
using Tizen.TV.ScreenOnScreen.Common.MVInfo;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public static partial class CompSourceMultiviewCommon
    {
        /// <summary>
        /// Hands appID to whichever screen currently has focus, and does nothing at all when the
        /// multiview feature flag is off.
        /// </summary>
        public static void RequestToSetFocusedVSID(string appID)
        {
            if (IsSupportMultiView)
            {
                using (new CheckTime($"RequestToSetFocusedVSID : [{appID}]"))
                {
                    var focusedScreen = Singleton<AppAllocator>.GetInstance().GetFocusedScreenPosition();
                    Singleton<AppAllocator>.GetInstance().AllocRequest(focusedScreen, appID);
                    FSLogger.InfoC($"AllocRequest APPID : {appID}, MVScreenPosition : {FSLogger.GetEnumName(focusedScreen)}");
                }
            }
        }

        /// <summary>
        /// Splits instanceID on '+' and tests each segment for an exact, case-sensitive match with
        /// feature. For example, "abc+mv+x" with feature "mv" gives true, while "abc+mvx" gives
        /// false because partial matches do not count. A null or empty argument returns false
        /// without splitting.
        /// </summary>
        public static bool HasSupportFeature(string instanceID, string feature)
        {
            bool result = false;
            if (!string.IsNullOrEmpty(instanceID) && !string.IsNullOrEmpty(feature))
            {
                try
                {
                    string[] _instanceID = instanceID.Split('+');

                    result = _instanceID.Any(item => item.Equals(feature));
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC($"[MVP] Exception: {e.Message}");
                }
            }

            return result;
        }

        private static readonly string FMS_MULTIVIEW_SUPPORT = "com.quavilor/featureconf/multiview.support";
        /// <summary>
        /// Null means the flag has not been read successfully yet; once a read succeeds it holds
        /// the cached answer.
        /// </summary>
        private static bool? isSupportMultiView = default(bool?);
        public static bool IsSupportMultiView 
        { 
            get 
            { 
                // If the read throws, the getter returns false but leaves the cache null, so a
                // later access retries the config read.
                if(!isSupportMultiView.HasValue)
                {
                    try
                    {
                        isSupportMultiView = Tizen.TV.System.Config.system_info.GetCustomBoolean(FMS_MULTIVIEW_SUPPORT);
                        FSLogger.DebugC($"[{FMS_MULTIVIEW_SUPPORT}|{(isSupportMultiView.GetValueOrDefault() ? "T" : "F")}]");
                    }
                    catch (Exception e)
                    {
                        FSLogger.ErrorC($"Exception:[{FMS_MULTIVIEW_SUPPORT}] - {e.Message}");
                        return false;
                    }
                }
               // Reached only after a successful read, so the nullable always has a value here.
               return isSupportMultiView.Value;
            }
        }
        /// <summary>
        /// True only when multiview is supported and the MULTIVIEW_SETUP config string is exactly
        /// "ON". Case matters, so "on" gives false, as does an empty value or any exception from
        /// the adapter.
        /// </summary>
        public static bool IsMultiViewSetupOn
        {
            get
            {
                if (IsSupportMultiView)
                {
                    try
                    {
                        FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.MULTIVIEW_SETUP, out string multiViewSetupStatus);
                        FSLogger.DebugC($"multiViewSetupStatus : {multiViewSetupStatus}");
                        if (!string.IsNullOrEmpty(multiViewSetupStatus) && multiViewSetupStatus.Equals("ON"))
                        {
                            return true;
                        }
                    }
                    catch (Exception e)
                    {
                        FSLogger.ErrorC($"Exception: {e.Message}");
                    }
                }
                return false;
            }
        }

        private static readonly string FMS_4HDMI_MULTIVIEW_SUPPORT = "com.quavilor/featureconf/4hdmi_multiview.support";
        /// <summary>
        /// Cache for the 4-HDMI multiview flag, with the same retry-on-failure behaviour as the
        /// multiview flag above.
        /// </summary>
        private static bool? isSupport4HdmiMultiView = default(bool?);
        public static bool IsSupport4HdmiMultiView
        {
            get
            {
                if(!isSupport4HdmiMultiView.HasValue)
                {
                    try
                    {
                        isSupport4HdmiMultiView = Tizen.TV.System.Config.system_info.GetCustomBoolean(FMS_4HDMI_MULTIVIEW_SUPPORT);
                        FSLogger.DebugC($"[{FMS_4HDMI_MULTIVIEW_SUPPORT}|{(isSupport4HdmiMultiView.GetValueOrDefault() ? "T" : "F")}]");
                    }
                    catch (Exception e)
                    {
                        FSLogger.ErrorC($"Exception:[{FMS_4HDMI_MULTIVIEW_SUPPORT}] - {e.Message}");
                        return false;
                    }
                }
               return isSupport4HdmiMultiView.Value;
			}
		}
		/// <summary>
		/// Mirrors IsMultiViewSetupOn, but it is gated by the 4-HDMI feature flag and reads the
		/// MULTI_HDMI_SETUP key.
		/// </summary>
		public static bool IsMultiHdmiOn
        {
            get
            {
                if (IsSupport4HdmiMultiView)
                {
                    try
                    {
                        FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.MULTI_HDMI_SETUP, out string multiHdmiSetupStatus);
                        FSLogger.DebugC($"mledMultiViewStatus : {multiHdmiSetupStatus}");
                        if (!string.IsNullOrEmpty(multiHdmiSetupStatus) && multiHdmiSetupStatus.Equals("ON"))
                        {
                            return true;
                        }
                    }
                    catch (Exception e)
                    {
                        FSLogger.ErrorC($"Exception: {e.Message}");
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Builds the string map that LaunchMultiScreenForSourceChange expects. change_source and
        /// mbrIndex carry the numeric enum values, and sourceName uses the edited name when one is
        /// set, otherwise the detected name. Returns false only when no source info is found. A
        /// true result means a launch was attempted, not that it succeeded, because the callee
        /// catches and logs its own failures.
        /// </summary>
        public static bool LaunchMultiScreenForSero(string sourceID)
        {
            SourceManager.GetInstance().GetSourceInfo(sourceID, out SourceInfo sourceInfo);
            if (sourceInfo != null)
            {
                var sourceData = new Dictionary<string, string>()
                {
                    {"change_source", $"{(int)sourceInfo.SourceType}"},
                    {"sourceName", sourceInfo.EditName ?? sourceInfo.DetectedName},
                    {"sourceIcon", sourceInfo.IconPath},
                    {"mbrIndex", $"{(int)sourceInfo.MbrActivityIndex}"},
                    {"uniqueKey", sourceInfo.UniqueKey}
                };
                LaunchMultiScreenForSourceChange(sourceData);
                return true;
            }
            else
            {
                FSLogger.ErrorC($"[{sourceID}] source info is null");
                return false;
            }
        }

        readonly static string DefaultTVViewerAppID = "org.tizen.tv-viewer";
        readonly static string UsbCamAppID = "com.quavilor.tv.UsbCameraApp";
        /// <summary>
        /// Requires an integer-text "change_source" entry. When running inside the multiscreen
        /// package with a TV source, it also requires "sourceName". A missing key or bad number
        /// throws inside the try, so the launch ends with only a log line. The caller's dictionary
        /// is modified, because the relocate key is removed from it.
        /// </summary>
        public static void LaunchMultiScreenForSourceChange(Dictionary<string, string> launchData)
        {
            FSLogger.ErrorC("[MVP] Launch Start");
            try
            {
                // Convert.ToInt32 throws on non-numeric text, and the indexer throws when the key
                // is absent; both cases end in the catch at the bottom.
                var changeSourceValue = global::System.Convert.ToInt32(launchData["change_source"]);
                string launchAppId = GetLaunchAppIDbySourceType(changeSourceValue);
                // The USB camera target is checked for installation before any launch work. If it
                // is missing, a retry message is shown and the method returns early.
                if(launchAppId.Equals(UsbCamAppID) && !CommonApp.IsInstalled(UsbCamAppID))
                {
                    FSLogger.ErrorC($"[MVP] UsbCamApp was not installed!");
                    Globals.ShowUpdatingTryAgainMessage();
                    return;
                }


                //remove relocate_below
                launchData.Remove("__K_RELOCATE_BELOW");
                foreach (KeyValuePair<string, string> data in launchData)
                {
                    FSLogger.ErrorC($"[MVP] {data.Key}|{data.Value}");
                }

                // The JSON is built once and reused on every path. It is parsed into
                // MVLaunchSourceInfo for the TV viewer, embedded as LaunchData for other apps,
                // passed to MVLauncher, and saved for the not-supported retry.
                string json = JsonMap.Serialize(launchData);
                MVLaunchSourceInfo obj = JsonMap.Deserialize<MVLaunchSourceInfo>(json);


                // Base launch parameters. The extra mode keys are added only on the
                // multiscreen-package path and only for non-UsbCam sources.
                var multiViewLaunchData = new Dictionary<string, string>()
                {
                    {"LaunchBy", "SourcesPreview"},
                    {"LaunchData", json},
                };
                string launchMultiAppId = Globals.APP_ID_MULTISCREEN;
                // When this code runs inside the multiscreen app itself, the target changes from
                // the multiscreen app to the app for the source type: the TV viewer or the USB
                // camera app.
                if (DB.PACKAGE_NAME == Globals.APP_ID_MULTISCREEN)
                {
                    launchMultiAppId = launchAppId;
                    if (changeSourceValue == (int)SourceType.UsbCam)
                    {
                        FSLogger.ErrorC("[MVP] Launch UsbCam");
                    }
                    else
                    {
                        // Uses the lowercased enum name as the mode; an undefined value yields its
                        // number as text. A TV source becomes "rf" only when sourceName is exactly
                        // "TV", so an edited name such as "My TV" yields "tvplus".
                        var sourceTypeName = ((SourceType)changeSourceValue).ToString().ToLowerInvariant();
                        if (sourceTypeName == "tv")
                            sourceTypeName = launchData["sourceName"] != "TV" ? "tvplus" : "rf";
                        multiViewLaunchData.Add("multiview_mode", sourceTypeName);
                        multiViewLaunchData.Add("called_app", "multiview");
                    }
                    // Fetched here only for logging; the launch branch below queries the focused
                    // screen again.
                    var focusedScreen = Singleton<AppAllocator>.GetInstance().GetFocusedScreenPosition();
                    FSLogger.InfoC($"[MVP] AllocRequest APPID : {launchMultiAppId}, MVScreenPosition : {FSLogger.GetEnumName(focusedScreen)}");
                    foreach (KeyValuePair<string, string> data in multiViewLaunchData)
                    {
                        FSLogger.ErrorC($"[MVP] converted data : {data.Key}|{data.Value}");
                    }
                }


                // Same condition as the preparation block above; this block performs the actual
                // launch with the data prepared there.
                if (DB.PACKAGE_NAME == Globals.APP_ID_MULTISCREEN)
                {
                    var focusedScreen = Singleton<AppAllocator>.GetInstance().GetFocusedScreenPosition();
                    // The TV viewer gets the parsed source info through MVLauncher; any other app
                    // is allocated to the focused screen first and then launched with multiViewLaunchData.
                    if (launchMultiAppId.Equals(DefaultTVViewerAppID))
                    {
                        MVLauncher.LaunchTVViewerAppWithSourceInfo(focusedScreen, obj);
                    }
                    else
                    {
                        Singleton<AppAllocator>.GetInstance().AllocRequest(focusedScreen, launchMultiAppId);
                        AppLauncher.LaunchApp(launchMultiAppId, multiViewLaunchData);
                    }
                }
                else
                {
                    // Outside the multiscreen app, the whole JSON goes to MVLauncher. A result
                    // other than the three handled cases is only logged.
                    var result = MVLauncher.LaunchMultiView(MVLaunchBy.BySourcesList, json);
                    FSLogger.InfoC($"[MVP] LaunchResult : {FSLogger.GetEnumName(result)}");
                    FSLogger.InfoC($"[MVP] LaunchData : {json}");
                    switch (result)
                    {
                        // A failed launch shows a toast whose text is the timeout format filled
                        // with the multiview and retry texts.
                        case MVLaunchResult.Failed:
                            {
                                //msg failed launch apps (tvviewer multiview)
                                string str = string.Format(ResourceSource.GetText(ResourceSource.TextType.TV_TIME_OUT_FORMAT), ResourceSource.GetText(ResourceSource.TextType.MULTIVIEW), ResourceSource.GetText(ResourceSource.TextType.GLOBAL_RETRY));
                                ToastPopup toast = new(str);
                                toast.Show();
                                break;
                            }
                        case MVLaunchResult.NotSupported:
                            {
                                // The JSON is stored before the message is shown, so that OnLaunch
                                // can force the same launch if the user accepts.
                                SourceData.GetInstance().LaunchData = json;
                                ShowMsgMultiViewNotSupported();
                                break;
                            }
                        case MVLaunchResult.Success:
                            {
                                // Only a successful launch marks the multiview layer as selected
                                // and reports the tracking event.
                                SourceData.GetInstance().IsSelectedMSLayer = true;
                                ScenarioTracker.MultiViewLaunchStartCall();
                                break;
                            }
                    }
                }
                // Skipped by the UsbCam early return and by any exception.
                FSLogger.CheckTimeC("[MVP] Launch END");
            }
            catch (Exception e)
            {
                FSLogger.ErrorC($"[MVP] Exception: {e.Message}");
            }
        }

        #region Show Message
        /// <summary>
        /// Offers Launch and Cancel buttons. The body text uses the supported-device format when
        /// CompSourceCommon.IsSupportAoT is true and the not-supported format otherwise, each
        /// filled with the multiview text.
        /// </summary>
        private static void ShowMsgMultiViewNotSupported()
        {
            FSLogger.DebugC("[MVP] ShowMsgMultiViewNotSupported");

            List<MessageBox.Button> buttons = new List<MessageBox.Button>()
            {
                new MessageBox.Button(ResourceSource.GetText(ResourceSource.TextType.LAUNCH), OnLaunch),
                new MessageBox.Button(ResourceSource.GetText(ResourceSource.TextType.GLOBAL_CANCEL), OnCancel)
            };
            string _sourceName = ResourceSource.GetText(ResourceSource.TextType.MULTIVIEW);
            string msg = CompSourceCommon.IsSupportAoT ? string.Format(ResourceSource.GetText(ResourceSource.TextType.MV_SUPPORTED_DEVICE_FORMAT), _sourceName)
                                                        : string.Format(ResourceSource.GetText(ResourceSource.TextType.MV_NOT_SUPPORTED_FORMAT), _sourceName);
            MessageBox messageBox = new("", msg, buttons);
            messageBox.Show();
        }

        /// <summary>
        /// Forces a multiview launch with the JSON saved by the NotSupported branch, and does
        /// nothing if that JSON is null or empty. IsSelectedMSLayer is set even when the forced
        /// launch throws, because the assignment follows the catch. The saved JSON is left in place
        /// afterwards.
        /// </summary>
        private static void OnLaunch()
        {
            if (SourceData.GetInstance().LaunchData != null && SourceData.GetInstance().LaunchData.Length > 0)
            {
                FSLogger.DebugC("[MVP] Launch Multiview");
                try
                {
                    MVLauncher.ForceToLaunchMultiView(MVLaunchBy.BySourcesList, SourceData.GetInstance().LaunchData);
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC($"[MVP] Exception: {e.Message}");
                }
                SourceData.GetInstance().IsSelectedMSLayer = true;
            }
        }

        private static void OnCancel()
        {
            FSLogger.DebugC("[MVP] Cancel Multiview");
        }

        #endregion

        /// <summary>
        /// UsbCam maps to the USB camera app, and every other source type value, including unknown
        /// numbers, maps to the TV viewer.
        /// </summary>
        private static string GetLaunchAppIDbySourceType(int sourceType)
        {
            string launchAppId = DefaultTVViewerAppID;

            if(sourceType == (int)SourceType.UsbCam)
            {
                launchAppId = UsbCamAppID;
            }

            return launchAppId;
        }

        /// <summary>
        /// Uses the same cache-and-retry pattern as the other flags, but it logs the value on every
        /// access rather than only on the first read.
        /// </summary>
        public static bool IsTvHdmiSeparationSupport
        {
            get
            {
                if (!isTvHdmiSeparationSupport.HasValue)
                {
                    try
                    {
                        isTvHdmiSeparationSupport = Tizen.TV.System.Config.system_info.GetCustomBoolean(VDFMS_TV_HDMI_SEPARATION_SUPPORT);
                    }
                    catch (Exception e)
                    {
                        FSLogger.ErrorC($"[MVP] Fail to get '{VDFMS_TV_HDMI_SEPARATION_SUPPORT}'. error {e.Message}");
                        return false;
                    }
                }

                FSLogger.ErrorC($"[MVP] {VDFMS_TV_HDMI_SEPARATION_SUPPORT} is {(isTvHdmiSeparationSupport.GetValueOrDefault() ? "T" : "F")}");
                return isTvHdmiSeparationSupport.Value;
            }
        }
        private static readonly string VDFMS_TV_HDMI_SEPARATION_SUPPORT = "com.quavilor/featureconf/multiview.tv_hdmi_seperation_support";
        private static bool? isTvHdmiSeparationSupport = default(bool?);
    }
}
