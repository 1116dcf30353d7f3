/*
 * Builds and sends Tizen AppControl launch requests for downloadable applications and their
 * preview or deep-link entry points. Each store id is first resolved to an application id through
 * the WebAppCommon singleton. Most entry points run the privilege check and then a chain of
 * disclaimer and warning dialogs, where a Message.Show returning true ends the launch, before
 * filling the request's ExtraData and sending it. A store id that cannot be resolved leads either
 * to a preview app-control launch or to the store application's detail page for that id. On the
 * profile flagged by FSSystemProperty.IsEdenProfile, a launch is preceded by a boost request using
 * the process id cached in the shared static pid field. DelegateAppControlReplyCallback saves a
 * reply's caller and extra data into the Vdb singleton.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.DownloadableApplications;
using Tizen.Applications;
using Tizen.TV.Application;
using Tizen.TV.Service.CoBA.Common;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Tizen.TV.System.Boost;
using System.Threading.Tasks;
using System.Linq;
using Tizen.TV.System.Hdmicec;

namespace Tizen.TV.Service.CoBA.Core.Util
{
    public sealed partial class AppLauncher
    {
        /// <summary>
        /// Launch the Downloadable app by store id.
        /// </summary>
        /// @since_tizen 4.0
        /// <param name="storedId">The reference ID from which we can get the details for the application
        /// which is to be launched.</param>
        public static void LaunchDownloadApps(string storedId)
        {
            // Presets Entry to "launcher" for callers that give no extras; callers needing other
            // keys use the two-argument overload.
            var appControlMetaData = new Dictionary<string, string>();
            appControlMetaData.Add("Entry", "launcher");
            LaunchDownloadApps(storedId, appControlMetaData);
        }

        /// <summary>
        /// Launch the Downloadable app by store id.
        /// </summary>
        /// @since_tizen 5.0
        /// <param name="storedId">The reference ID from which we can get the details for the application
        /// which is to be launched.</param>
        /// <param name="extraData">Extra data added to the launch request of the application.</param>
        public static void LaunchDownloadApps(string storedId, Dictionary<string, string> extraData)
        {
            // Starts caching the process id in the background, so a later BoostRequestByAppId
            // usually finds pid already set.
            CheckPid();

            FSPrivilegeUtil.PrivilegeChecker();
            int mode = 0;
            // A mode of 0 takes the full chain of setup, DRM and SSO checks; any other value is
            // treated as retail mode, where only the SSO warning may apply, and only to apps
            // without the opt-in metadata.
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.RETAIL_MODE, out mode);
            FSLogger.DebugC($"useMode :{mode}");
            // Runs before the mode-dependent checks, so this block stops the launch in both modes.
            if (Singleton<Disclaimer>.GetInstance().ShowCISBlock())
            {
                return;
            }
            if (mode == 0)
            {
                // Order matters: the setup disclaimer comes first, then DRM, then SSO, and the
                // first one that returns true ends the launch.
                if (Singleton<Disclaimer>.GetInstance().Launch(Disclaimer.LaunchType.SmartHubSetup))
                {
                    return;
                }

                if (Message.Show(Message.Type.DrmWarning))
                {
                    return;
                }

                if (Message.Show(Message.Type.SSOWarning, null, true))
                {
                    return;
                }
            }
            else
            {
                string appId = "";

                try
                {
                    // A failure here is caught by the general catch below and becomes an SSO
                    // warning, not the store fallback used further down.
                    Singleton<WebAppCommon>.GetInstance().GetAppId(storedId, ref appId);

                    using (var appInfo = ApplicationManager.GetInstalledApplication(appId))
                    {
                        if (appInfo == null)
                        {
                            FSLogger.ErrorC($"appInfo is null pkgID: [{storedId}]");
                            return;
                        }

                        string ret = "";
                        // Any value other than "false" (case-insensitive) lets the app run in
                        // retail mode without the warning; for example "TRUE" passes, while
                        // "False" or a missing key shows the SSO warning.
                        appInfo.Metadata.TryGetValue(ENFORCE_RUN_RETAIL, out ret);

                        FSLogger.ErrorC($"{ret?.ToLowerInvariant()}, {appId}, {storedId}");

                        if (ret == null || ret.ToLowerInvariant() == "false")
                        {
                            FSLogger.ErrorC($"{storedId}, {appId}");

                            if (Message.Show(Message.Type.SSOWarning, null, true))
                            {
                                return;
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    // Any failure resolving the id or reading the app info is handled like an app
                    // without the opt-in.
                    if (Message.Show(Message.Type.SSOWarning, null, true))
                    {
                        return;
                    }
                } 
            }
            string appControlApplicationId = "";
            try
            {
                // Resolved a second time for the launch itself; a DownLoadableAppException here
                // opens the store detail page for storedId instead of launching.
                Singleton<WebAppCommon>.GetInstance().GetAppId(storedId, ref appControlApplicationId);
            }
            catch (DownLoadableAppException e)
            {
                FSLogger.Error(e);
                LaunchInstallApp(storedId);
                return;
            }
            try
            {
                // The deadlock check covers the whole build-and-send sequence and ends when the
                // using block exits.
                using (new CheckDeadlock("LaunchDownloadApps", "LaunchDownloadApps"))
                {
                    FSLogger.DebugC($"storedId: {storedId} /appId: {appControlApplicationId}");
                    var appLaunch = new AppLaunch();
                    var appControl = new AppControl();
                    appControl.ExtraData.Add("CallerId", DB.PACKAGE_NAME);
                    // These fixed keys go in before the caller's extraData, which is copied in
                    // afterwards.
                    appControl.ExtraData.Add("__K_EX_FORCE_BOOST", "enable");

                    if (FSSystemProperty.IsEdenProfile)
                    {
                        appControl.ExtraData.Add("LaunchFromHome", "1");
                        appControl.ExtraData.Add("__K_RESET_RESTART_CRASH_COUNT", "true");
                    }

                    foreach (KeyValuePair<string, string> data in extraData)
                    {
                        appControl.ExtraData.Add(data.Key, data.Value);
                    }
                    appControl.ApplicationId = appControlApplicationId;

                    // The boost target is chosen by type: HbbTV content boosts the fixed
                    // "org.tizen.hbbtv" id, other apps boost their native id when GetNativeId
                    // yields a non-empty one, and otherwise the resolved app id is used.
                    if (FSSystemProperty.IsEdenProfile)
                    {
                        string appId = appControlApplicationId;
                        string nativeId = "";

                        if (Singleton<WebAppCommon>.GetInstance().IsHbbTV(storedId))
                        {
                            appId = "org.tizen.hbbtv";
                        }
                        else
                        {
                            Singleton<WebAppCommon>.GetInstance().GetNativeId(storedId, ref nativeId);
                            if (!string.IsNullOrEmpty(nativeId))
                            {
                                appId = nativeId;
                            }
                        }
                        BoostRequestByAppId(appId);
                    }

                    // Sent through AppLaunch rather than LaunchByAppControl, so the boost above is
                    // not issued twice.
                    appLaunch.SendLaunchRequest(appControl);
                }
            }
            catch (DownLoadableAppException e)
            {
                FSLogger.Error(e);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// Wraps actionUrl into a {"values":"..."} payload, escaping each double quote with a
        /// backslash, so that a"b becomes {"values":"a\"b"}. It then goes through the app-control
        /// preview path along with the command, skipping the dialog checks in LaunchPreview.
        /// </summary>
        internal static void LaunchCommand(string storedId, string actionUrl, string command)
        {
            FSPrivilegeUtil.PrivilegeChecker();
            FSLogger.DebugC($"storedId: {storedId}");
            FSLogger.DebugC($"actionUrl: {actionUrl}");

            string correctActionUrl = actionUrl.Replace("\"", "\\\"");
            string data = "{\"values\":\""+ correctActionUrl + "\"}";
            LaunchPreviewViaAppControl(storedId, data, command);
        }

        /// <summary>
        /// Allows the user to launch a preview player application by Stored Id and payload actionUrl.
        /// </summary>
        /// @since_tizen 4.0
        /// <param name="storedId">The reference ID from which we can get the details for the application
        /// which is to be launched.</param>
        /// <param name="actionUrl">Typically the payload Action Uri Json string como {"values":"www.youtube.com/watch?v=KAXn3z_xvEw"}.</param>
        /// @since_tizen 4.0
        public static void LaunchCommonPreview(string storedId, string actionUrl)
        {
            FSPrivilegeUtil.PrivilegeChecker();
            FSLogger.DebugC($"storedId: {storedId}");
            FSLogger.DebugC($"actionUrl: {actionUrl}");

            string correctActionUrl = "";
            // An empty or null actionUrl is only logged; the launch still proceeds with the
            // payload {"values":""}.
            if (string.IsNullOrEmpty(actionUrl))
            {
                FSLogger.ErrorC($"actionUrl is empty for {storedId}");
            }
            else
            {
                correctActionUrl = actionUrl.Replace("\"", "\\\"");
            }
            string data = "{\"values\":\"" + correctActionUrl + "\"}";
            LaunchPreview(storedId, data);
        }

        /// <summary>
        /// Builds a URI from the configured PREVIEW_OWNING_URL prefix, the LAUNCH_SOCIAL metadata
        /// of the installed app "9Ur5IzDKqV", and the part of actionUrl after "v=". It skips the
        /// privilege check that the sibling preview methods run.
        /// </summary>
        internal static void LaunchYoutubePreview(string storedId, string actionUrl)
        {
            FSLogger.DebugC($"storedId: {storedId}");
            FSLogger.DebugC($"actionUrl: {actionUrl}");
            string prefix;
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.PREVIEW_OWNING_URL, out prefix);
            string suffix = actionUrl;
            ApplicationInfo apinfo = ApplicationManager.GetInstalledApplication("9Ur5IzDKqV");
            // When the app is not installed, constant is null, and string concatenation then
            // treats it as empty.
            string constant = apinfo?.Metadata[LAUNCH_SOCIAL];
            string dataURI;
            string[] stringSeparators = new string[] { "v=" };
            // For "watch?v=abc" the split gives ["watch?", "abc"] and "abc" is appended. For
            // "v=abc" RemoveEmptyEntries drops the empty first piece, leaving one element, so the
            // whole actionUrl is appended. With two "v=" markers only the second piece is used.
            var result = suffix.Split(stringSeparators, StringSplitOptions.RemoveEmptyEntries);
            if (result.Length >= 2)
            {
                dataURI = prefix + constant + result[1];
            }
            else
            {
                dataURI = prefix + constant + actionUrl;
            }

            FSLogger.DebugC($"prefix: {prefix}");
            FSLogger.DebugC($"suffix: {suffix}");
            FSLogger.DebugC($"constant: {constant}");

            LaunchPreview(storedId, dataURI);
            apinfo?.Dispose();
        }

        internal static void LaunchAmazonePreview(string storedId, string actionUrl)
        {
            FSPrivilegeUtil.PrivilegeChecker();
            FSLogger.DebugC($"storedId: {storedId}");
            FSLogger.DebugC($"actionUrl: {actionUrl}");
            // actionUrl is passed through unchanged as the payload.
            LaunchPreview(storedId, actionUrl);
        }

        internal static void LaunchNetflixPreview(string storedId, string actionUrl, string callerId)
        {
            FSPrivilegeUtil.PrivilegeChecker();
            FSLogger.DebugC($"storedId: {storedId}");FSLogger.DebugC($"actionUrl: {actionUrl}");
            // The payload is actionUrl prefixed with "action_play_url&", and callerId feeds both
            // the SSO check and the CallerId extra in LaunchPreview.
            String dataURI = "action_play_url&" + actionUrl;
            LaunchPreview(storedId, dataURI, callerId);
        }

        /// <summary>
        /// Exceptions from GetAppId here are not caught and reach the caller.
        /// </summary>
        internal static void LaunchContentPreview(string storedId, string contentId)
        {
            FSPrivilegeUtil.PrivilegeChecker();
            FSLogger.DebugC($"contentId: {contentId}");
            // The doubled braces produce literal braces, and contentId is inserted unquoted:
            // contentId 42 gives { "values":42}.
            string data = $"{{ \"values\":{contentId}}}";
            string appId = "";
            Singleton<WebAppCommon>.GetInstance().GetAppId(storedId, ref appId);
            FSLogger.DebugC($"storedId: {storedId} /appId: {appId}");
            var apinfo = ApplicationManager.GetInstalledApplication(appId);
            string medatData = null;
            apinfo?.Metadata.TryGetValue(LAUNCH_SOCIAL, out medatData);
            FSLogger.DebugC($"medatData: {medatData}");
            // With template "id=%% CONTENT_ID %%" and contentId "42" this yields "id=42". The
            // template replaces the default payload only if the result contains contentId, so a
            // template without the placeholder is still used if it already holds that text.
            medatData= medatData?.Replace("%% CONTENT_ID %%", contentId);
            FSLogger.DebugC($"compareStr: {medatData}");
            if (medatData != null && medatData.Contains(contentId))
            {
                data = medatData;
            }
            LaunchPreview(storedId, data);
            apinfo?.Dispose();
        }


        /// <summary>
        /// Launch Preview.
        /// </summary>
        /// <remarks>
        /// Function launches the application resolved from the stored id with the given payload.
        /// </remarks>
        private static void LaunchPreview(string storedId, string payLoad, string callerId = null)
        {
            // The SSO check uses callerId as the requesting app and runs before the DRM check;
            // either dialog ends the launch.
            if (Message.Show(Message.Type.SSOWarning, callerId, true))
            {
                return;
            }
            if (Message.Show(Message.Type.DrmWarning))
            {
                return;
            }
            FSLogger.ErrorC($" {storedId}, {payLoad}");
            string appId = "";
            try
            {
                
                Singleton<WebAppCommon>.GetInstance().GetAppId(storedId, ref appId);
            }
            catch (DownLoadableAppException e)
            {
                FSLogger.Error(e);
                // An unresolvable store id falls back to the app-control path with the same
                // payload and no command.
                LaunchPreviewViaAppControl(storedId, payLoad);
                return;
            }
            try
            {
                // CallerId defaults to this package unless a non-empty callerId was given.
                string source = DB.PACKAGE_NAME;
                if (!String.IsNullOrEmpty(callerId))
                {
                    source = callerId;
                }
                FSLogger.DebugC($"storedId: {storedId} /appId: {appId} /callerId:{source}");
                var appLaunch = new AppLaunch();
                var appControl = new AppControl();
                appControl.ApplicationId = appId;
                appControl.ExtraData.Add("CallerId", source);
                appControl.ExtraData.Add("PayLoad", payLoad);
                appControl.ExtraData.Add("Operation", "DeepLink");
                appControl.ExtraData.Add("__K_EX_FORCE_BOOST", "enable");
                // Passing "preview" sets Entry directly, so AddExtraData never consults the
                // focused component here.
                AddExtraData(ref appControl, "preview");
                FSLogger.CheckTimeC($"LaunchPreview {storedId}");
                appLaunch.SendLaunchRequest(appControl);
            }
            catch (DownLoadableAppException e)
            {
                FSLogger.Error(e);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// Unlike LaunchPreview, this path shows no dialogs. When id resolution fails for any
        /// reason, storedId itself is used as the app id. It also adds the remote type along with
        /// the no-loading and no-raise-window flags, and sends through LaunchByAppControl.
        /// </summary>
        private static void LaunchPreviewViaAppControl(string storedId, string payLoad, string command=null)
        {
            FSLogger.InfoC($"LaunchPreviewViaAppControl {storedId}, {payLoad}, {command}");
            string appId = null;
            try
            {
                Singleton<WebAppCommon>.GetInstance().GetAppId(storedId, ref appId);
                FSLogger.DebugC($"storedId: {storedId} /appId: {appId}");
            }
            catch (Exception)
            {
                // Catches every exception, not only DownLoadableAppException, so the launch is
                // still attempted with storedId as the id.
                appId = storedId;
            }

            FSLogger.InfoC($"appId : {appId}");
            try
            {
                var appControl = new AppControl();
                appControl.ApplicationId = appId;
                appControl.ExtraData.Add("CallerId", DB.PACKAGE_NAME);
                appControl.ExtraData.Add("PayLoad", payLoad);
                appControl.ExtraData.Add("Operation", "DeepLink");
                appControl.ExtraData.Add("KeyDeviceType", BPIFactory.GetInstance().RemoteType().ToString());
                appControl.ExtraData.Add("__K_EX_FORCE_BOOST", "enable");
                appControl.ExtraData.Add("__NO_LOADING_LAUNCH", "enable");
                appControl.ExtraData.Add("__NO_RAISE_WINDOW", "enable");
                if (!string.IsNullOrEmpty(command))
                {
                    appControl.ExtraData.Add("Command", command);
                }
                AddExtraData(ref appControl, "preview");
                // The boolean result is ignored; rejections and timeouts caught inside
                // LaunchByAppControl do not reach the store fallback below, only exceptions that
                // escape it.
                LaunchByAppControl(appControl);
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
                LaunchInstallApp(storedId);
            }
        }

        private static void LaunchInstallApp(string storedId)
        {
            FSLogger.DebugC($"storedId: {storedId}");
            // Without the store application installed, only the service-not-ready message is
            // shown.
            if (!AppManagerExtension.IsApplicationInstalled("com.quavilor.tv.store"))
            {
                Util.Message.ShowMsgSourceServiceNotReady();
                return;
            }

            try
            {
                var appControl = new AppControl();
                appControl.ApplicationId = "com.quavilor.tv.store";
                // Key_List names the extra keys that follow, space-separated, so the store reads
                // Sub_Menu and widget_id to open the detail page for storedId.
                appControl.ExtraData.Add("Key_List", "Sub_Menu widget_id");
                appControl.ExtraData.Add("Sub_Menu", "detail");
                appControl.ExtraData.Add("widget_id", storedId);
                appControl.ExtraData.Add("__K_EX_FORCE_BOOST", "enable");
                appControl.ExtraData.Add("__K_RELOCATE_BELOW", DB.PACKAGE_NAME);
                LaunchByAppControl(appControl);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// Records the launched app id as CallerAppId before copying the reply, so that value is
        /// stored even if serializing the reply fails. Every reply extra key is then copied into a
        /// dictionary and saved as JSON under AppControlReplyData.
        /// </summary>
        private static void DelegateAppControlReplyCallback(AppControl launchRequest, AppControl replyRequest, AppControlReplyResult result)
        {
            FSLogger.DebugC($"Reqest:[{launchRequest.ApplicationId}] reply result: [{FSLogger.GetEnumName(result)}]");
            Singleton<Vdb>.GetInstance().Set(Vdb.StringKey.CallerAppId, launchRequest.ApplicationId);
            try
            {
                var dict = new Dictionary<string, string>();
                foreach (string key in replyRequest.ExtraData.GetKeys())
                {
                    string value;
                    replyRequest.ExtraData.TryGet(key, out value);
                    dict.Add(key, value);
                }
                string json = JsonMap.Serialize(dict);
                Singleton<Vdb>.GetInstance().Set(Vdb.StringKey.AppControlReplyData, json);
                FSLogger.DebugC($"ExtraData: [{json}]");
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
        }

        /// <summary>
        /// Errors are logged and swallowed, so the launch continues with whatever keys were added
        /// before the failure.
        /// </summary>
        private static void AddExtraData(ref AppControl appControl, string entry = null)
        {
            try
            {
                FSLogger.DebugC($"AddExtraData");
                if (FSSystemProperty.IsEdenProfile)
                {
                    // The requestor mark is skipped when the target is this package itself or the
                    // multiscreen application.
                    if (appControl.ApplicationId != DB.PACKAGE_NAME && appControl.ApplicationId != "com.quavilor.tv.multiscreen")
                    {
                        appControl.ExtraData.Add("__K_EX_LAUNCH_REQUESTOR", "user");
                    }
                }
                // An explicit entry always wins. Otherwise Entry is the id of the grandparent of
                // the last focused component, when that exists and is non-empty, and no Entry key
                // is added at all when it is not.
                if (!string.IsNullOrEmpty(entry))
                {
                    FSLogger.DebugC($"Entry:{entry}");
                    appControl.ExtraData.Add("Entry", entry);
                }
                else
                {
                    var component = Singleton<ComponentObserver>.GetInstance().LastFocusedComponent();
                    if (component != null && component.Parent != null && component.Parent.Parent != null) 
                    {
                        string id = component.Parent.Parent.ID;
                        if (!string.IsNullOrEmpty(id))
                        {
                            FSLogger.DebugC($"Entry:{id}");
                            appControl.ExtraData.Add("Entry", id);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
        }

        /// <summary>
        /// Returns false only for a rejected launch or a timeout. Permission-denied and
        /// app-not-found are logged and still return true, as does a successful send. Any other
        /// exception propagates, and LaunchAppHandler in the other part of this class catches it
        /// there.
        /// </summary>
        private static bool LaunchByAppControl(AppControl appControl, AppControlReplyCallback appControlReplyCallback = null)
        {
            try
            {
                FSLogger.CheckTimeC($"SendLaunchRequest: {appControl.ApplicationId}");

                if (FSSystemProperty.IsEdenProfile)
                {
                    // The boost is requested before the send so that it covers the start of the
                    // launched process.
                    BoostRequestByAppId(appControl.ApplicationId);
                }
                AppControl.SendLaunchRequest(appControl, appControlReplyCallback);
            }
            catch (Tizen.Applications.Exceptions.LaunchRejectedException e)
            {
                FSLogger.InfoC($"Launch rejected will be launched by AppControl!: {e.Message}");
                return false;
            }
            catch (Tizen.Applications.Exceptions.PermissionDeniedException e)
            {
                FSLogger.InfoC($"AppControl permission denied: {e.Message}");
            }
            catch (Tizen.Applications.Exceptions.AppNotFoundException e)
            {
                FSLogger.InfoC($"AppControl AppNotFoundException: {e.Message}");
            }
            catch (TimeoutException e)
            {
                FSLogger.InfoC($"AppControl TimeoutException: {e.Message}");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns immediately while the id is fetched on a thread-pool task, so pid may still be
        /// null right after; BoostRequestByAppId fetches it itself in that case.
        /// </summary>
        private static void CheckPid()
        {
            if (pid == null)
            {
                Task.Run(() =>
                {
                    using (var proc = Process.GetCurrentProcess())
                    {
                        pid = proc.Id;
                        FSLogger.DebugC($"PID: {pid.Value}");
                    }
                });
            }
        }

        /// <summary>
        /// The Boost instance is created on first use and reused for every later request.
        /// Exceptions are logged and swallowed, so a boost failure never blocks the launch that
        /// follows.
        /// </summary>
        private static void BoostRequestByAppId(string appId)
        {
            try
            {
                FSLogger.InfoC($"BoostRequestByAppId: {appId}");
                if (boost == null)
                {
                    boost = new Boost();
                }
                // Fetched synchronously here because pid.Value below needs a value, and the
                // background fill from CheckPid may not have finished yet.
                if (pid == null)
                {
                    using (var proc = Process.GetCurrentProcess())
                    {
                        pid = proc.Id;
                        FSLogger.DebugC($"PID: {pid.Value}");
                    }
                }
                // The request describes a CSFS framework launch-by-app-id event with a boosting
                // time of 0.
                BoostCsfsInfo csfsinfo = new BoostCsfsInfo();
                csfsinfo.parent.frameworkType = BoostTypeFramework.CSFS;
                csfsinfo.csfsEvent = BoostCsfsEvent.LAUNCH_BY_APPID;
                csfsinfo.boostingTimeMs = 0; //Uint32
                boost.BoostRequestByAppId(appId, pid.Value, out csfsinfo);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }
    }
}
