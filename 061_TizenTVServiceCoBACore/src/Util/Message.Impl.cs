/*
 * Decides whether a blocking notice must appear before an app goes on and, when one is due, shows
 * it. Each Show*Message helper reads device state (config values, network status, disclaimer
 * agreement, sign-in) and returns false when nothing blocks, or true once the notice has been
 * dealt with. The DRM, network and disclaimer helpers first consult the shared notifier: if a
 * registered handler returns true, their popup is skipped but true is still returned, so the
 * caller stays blocked. Button callbacks then launch disclaimer setup or the account app, and
 * LaunchCSAccount retries launches that fail for transient reasons.
 */
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.Applications.Exceptions;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.UIFW.UIConfig;

using Tizen.TV.Service.CoBA.Common;
using static Tizen.TV.Service.CoBA.Common.FSConfigAdapter;

namespace Tizen.TV.Service.CoBA.Core.Util
{
    public sealed partial class Message
    {

        private static bool ShowDrmWarningMessage()
        {
            // The DRM warning is due only while this config value equals 2; any other value
            // returns false and shows nothing.
            FSConfigAdapter.GetInstance().GetConfigInt(IntKey.DRM_INSTALLING_STATUS, out int drmInstaller);
            FSLogger.DebugC("drmInstaller: %d1", drmInstaller);
            if (drmInstaller != 2)
            {
                return false;
            }
            else if (notifier != null && notifier(Type.DrmWarning))
            {
                FSLogger.DebugC("DiscardMsgBoxHandler return true");
                return true;
            }

            // The single OK button has a null handler, so closing the box triggers nothing
            // further.
            List<MessageBox.Button> btnList = new List<MessageBox.Button>()
            {
                new MessageBox.Button(ResourceCommon.Text(ResourceCommon.TextType.Ok), null),
            };

            MessageBox msgBox = new MessageBox("", ResourceCommon.Text(ResourceCommon.TextType.DrmWarning), btnList);
            msgBox.Show();
            return true;
        }

        private static bool ShowNetworkDisableMessage(string appId, bool force)
        {
            FSLogger.DebugC("appId: %s1", appId);

            // Without force the check covers only some callers: the browser and the search app
            // always qualify, the store app id qualifies only when the use mode is not BIZ, and
            // any other appId returns false at once.
            if (!force)
            {
                FSConfigAdapter.GetInstance().GetConfigInt(IntKey.SUPPORT_USE_MODE, out int useMode);
                FSLogger.DebugC("useMode :%d1", useMode);
                if ((useMode == (int)AppMode.BIZ || appId != "com.quavilor.tv.store") &&
                    appId != "org.tizen.browser" &&
                    appId != "com.quavilor.tv.searchall")
                {
                    return false;
                }
            }

            // A connected network never blocks, so the notifier and the popup are only reached
            // while offline.
            if (FSNetworkUtil.FlagNetworkConnected(true))
            {
                return false;
            }
            else if (notifier != null && notifier(Type.NetworkDisable))
            {
                FSLogger.DebugC("DiscardMsgBoxHandler return false");
                return true;
            }

            Singleton<NetworkErrorPopup>.GetInstance().ShowPopup();
            return true;
        }

        private static void OnTroubleShootSelected()
        {
            // Launches the connection test app and passes this package's name both as the caller
            // id and under the relocation key.
            Dictionary<string, string> bundle = new Dictionary<string, string>();
            bundle.Add("caller_id", DB.PACKAGE_NAME);
            bundle.Add("__K_RELOCATE_BELOW", DB.PACKAGE_NAME);
            AppLauncher.LaunchApp("org.tizen.smarthub-connection-test", bundle, false);
        }

        private static bool ShowDisclaimerWarningMessage(string appId, bool force)
        {
            // Without force the search app and the ambient app always qualify, the store app id
            // only outside BIZ mode, and every other appId returns false.
            if (!force)
            {
                FSConfigAdapter.GetInstance().GetConfigInt(IntKey.SUPPORT_USE_MODE, out int useMode);
                FSLogger.DebugC("useMode :%d1", useMode);
                if ((useMode == (int)AppMode.BIZ || appId != "com.quavilor.tv.store") &&
                    appId != "com.quavilor.tv.searchall" &&
                    appId != "org.tizen.ambientapp")
                {
                    return false;
                }
            }

            // The order matters: a shown CIS block wins and returns true before agreement is
            // looked at, an already agreed disclaimer returns false, and only after that may a
            // notifier suppress the popup.
            if (Singleton<Disclaimer>.GetInstance().ShowCISBlock())
            {
                return true;
            }
            else if (Singleton<Disclaimer>.GetInstance().IsDisclaimerAgreeDefault())
            {
                return false;
            }
            else if (notifier != null && notifier(Type.DisclaimerWarning))
            {
                FSLogger.DebugC("DiscardMsgBoxHandler return false");
                return true;
            }

            // Signage, B2B and business TV models get a plain two-button box: setup opens
            // disclaimer setup, cancel just closes.
            if (FSSystemProperty.IsSignage || FSSystemProperty.IsB2BSupport || FSSystemProperty.IsBizTV)
            {
                List<MessageBox.Button> btnList = new List<MessageBox.Button>();

                btnList.Add(new MessageBox.Button(ResourceHelper.Text("COM_STR_SETUP"), OnDisclaimerOkSelected));
                btnList.Add(new MessageBox.Button(ResourceCommon.Text(ResourceCommon.TextType.Cancel), null));
                string msg1 = ResourceCommon.Text(ResourceCommon.TextType.TermAndPolish);
                string msg2 = ResourceCommon.Text(ResourceCommon.TextType.AgreeTerms);
                MessageBox warningMsgBox = new MessageBox(msg1, msg2, btnList);
                warningMsgBox.Show();
            }
            else
            {
                // Other models get an icon-and-title box with an image and two extra lines of
                // text, whose one button starts setup.
                List<MessageBox.Button> btnList = new List<MessageBox.Button>()
                {
                    new MessageBox.Button(ResourceCommon.Text(ResourceCommon.TextType.StartSetup), OnDisclaimerOkSelected),
                };

                // Each text falls back to an empty string, so the box never receives null when a
                // resource lookup returns none.
                string txt1 = ResourceCommon.Text(ResourceCommon.TextType.CanUseSmartFeatures) ?? "";
                string txt2 = ResourceCommon.Text(ResourceCommon.TextType.ContentSmartHub) ?? "";

                string extraContent1 = ResourceCommon.Text(ResourceCommon.TextType.AppAvailMsg) ?? "";
                string extraContent2 = ResourceCommon.Text(ResourceCommon.TextType.ByAgreeingCanDoThings) ?? "";
                // When sign-in is enforced, the second extra line is replaced with the text about
                // services gained by signing in.
                if (SsoUtil.CheckEnforceLogin()) {
                    extraContent2 = ResourceCommon.Text(ResourceCommon.TextType.GetServicesFeatures) ?? "";
                }

                if (FSSystemProperty.IsChinaTV)
                {
                    txt2 = ResourceCommon.Text(ResourceCommon.TextType.ContentSmartHub_CN) ?? "";
                }

                MessageBox warningMsgBox = new MessageBox(txt1, txt2, btnList);
                warningMsgBox.SetType(MessageBox.MsgType.IconAndTitle);
                string img_path = ResourceUtility.GetResourcePath("com.quavilor.tv.csfs", "account_img_nudge_popup.9.webp");
                FSLogger.InfoC("GetResourcePath: img_path [%s1]", img_path);
                warningMsgBox.SetImage(img_path);
                List<string> extraContents = new List<string>{extraContent1, extraContent2};
                warningMsgBox.SetExtraContents(extraContents);
                warningMsgBox.Show();
            }
            return true;
        }

        private static bool ShowSSOWarningMessage(string appId, bool force)
        {
            if (!force)
            {
                // Without force only the search app gets the sign-in check; any other appId
                // returns false.
                if (appId != "com.quavilor.tv.searchall")
                {
                    return false;
                }
            }

            // Nothing blocks when sign-in is not enforced or a user is already signed in.
            if (!SsoUtil.CheckEnforceLogin())
            {
                return false;
            }
            else if (SsoUtil.IsLogin())
            {
                return false;
            }

            // With at least one account on the device the popup is skipped and the account app is
            // opened straight away.
            if (SsoUtil.GetAccountCount() > 0)
            {
                LaunchCSAccount();
                return true;
            }

            List<MessageBox.Button> btnList = new List<MessageBox.Button>()
            {
                new MessageBox.Button(ResourceCommon.Text(ResourceCommon.TextType.SignIn), OnSignInOkSelected),
            };

            string txt1 = ResourceCommon.Text(ResourceCommon.TextType.GetServicesFeatures) ?? "";
            string txt2 = ResourceCommon.Text(ResourceCommon.TextType.ContentSmartHub) ?? "";

            string extraContent1 = ResourceCommon.Text(ResourceCommon.TextType.AppAvailMsg) ?? "";
            // The second extra line is left empty so the box still receives two entries, as in the
            // disclaimer variant.
            string extraContent2 = "";

            MessageBox warningMsgBox = new MessageBox(txt1, txt2, btnList);
            warningMsgBox.SetType(MessageBox.MsgType.IconAndTitle);
            string img_path = ResourceUtility.GetResourcePath("com.quavilor.tv.csfs", "account_img_nudge_popup.9.webp");
            FSLogger.InfoC("GetResourcePath: img_path [%s1]", img_path);
            warningMsgBox.SetImage(img_path);
            List<string> extraContents = new List<string>{extraContent1, extraContent2};
            warningMsgBox.SetExtraContents(extraContents);
            warningMsgBox.Show();

            return true;
        }

        private static void OnDisclaimerOkSelected()
        {
            FSLogger.Info("");
            // Opens the disclaimer in its SmartHub setup mode when the setup button is chosen.
            Singleton<Disclaimer>.GetInstance().Launch(Disclaimer.LaunchType.SmartHubSetup);
        }

        private static void OnSignInOkSelected()
        {
            FSLogger.DebugC("");
            LaunchCSAccount();
        }

        /// <summary>
        /// Makes up to three launch attempts, passing the optional callback on for the reply.
        /// Timeouts and rejected launches use up an attempt and loop again; a missing app shows the
        /// "updating, try again" notice and stops; any other exception is logged and stops; a
        /// successful send breaks. Example: three timeouts take retryCount to 2, 1, 0, and the loop
        /// then ends without any notice.
        /// </summary>
        private static void LaunchCSAccount(AppControlReplyCallback appControlReplyCallback = null)
        {
            FSLogger.DebugC("");
            AppLaunch Launcher = new AppLaunch();
            string appId = "com.quavilor.tv.CSAccount";

            // One request object is reused for every attempt; its application id is set again on
            // each pass.
            AppControl request = new AppControl();
            int retryCount = 3;
            while(retryCount > 0)
            {
                try
                {
                    retryCount--;
                    FSLogger.InfoC("Launch CSAccount App !!");
                    request.ApplicationId = appId;
                    AppControl.SendLaunchRequest(request, appControlReplyCallback);
                }
                catch (TimeoutException e)
                {
                    FSLogger.ErrorC(e.Message + " retry:%d1", retryCount);
                    continue;
                }
                catch (LaunchRejectedException e)
                {
                    FSLogger.ErrorC(e.Message + " retry:%d1", retryCount);
                    continue;
                }
                catch (AppNotFoundException)
                {
                    ShowMsgSourceServiceNotReady();
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
                break;
            }
        }
    }
}
