/*
 * Launches other applications through Tizen AppControl for the menu, and shows or hides a separate
 * number pad application. LaunchApp dims the menu during the launch when the menu is visible. For
 * the store it may redirect to a sign-in or account screen, depending on single sign-on state. It
 * tries the launch up to three times, and on success moves CurrentState.CurrentView to the
 * matching full-screen state. The number pad calls send requests without waiting for a result, and
 * IsNumpadVisible reads a vconf flag that other code sets.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.Applications;
using Tizen.Applications.Exceptions;
using Tizen.TV.Service.Sso;
using Tizen.TV.System;
using Tizen.TV.Application;
using AppOperation = Tizen.TV.Service.CoBA.Core.Util.AppOperation;
using System;
using System.Collections.Generic;

namespace Tizen.TV.App.Menu
{
    public class DeepLinkUtil
    {
        // Number Pad Application
        private const string NumPadApplicationId = "org.tizen.function-osd";
        private const string NumPadLaunchMode= "more_key";
        private const string NumPadType = "NUM_IP";
        /// <summary>
        /// Vconf key read by IsNumpadVisible; the value 1 means the number pad is shown and any
        /// other value means hidden.
        /// </summary>
        public static readonly string VCONF_NUM_PAD_STATE = "memory/function-osd/number_pad_show";

        /// <summary>
        /// Returns true once a launch request is sent without an exception. appName becomes an
        /// operation when AppOperation recognises it, otherwise an application ID. payLoad entries
        /// with an empty key or value are skipped. Setting retry to true limits the call to a
        /// single attempt.
        /// </summary>
        public static bool LaunchApp(string appName, Dictionary<string, string> payLoad, AppControlReplyCallback appControlReplyCallback, bool retry=false)
        {
            FSLogger.InfoC($"LaunchApp appName: {appName}");
            bool bRetValue = false;
            // The dim is set only when launching something other than this package while the menu
            // view is on screen.
            if (appName != CommonData.PackageName
                && CurrentState.CurrentView == AppView.View_Menu
                && CurrentState.GetWindowVisible())
            {
                Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.SetMenuDimEnable, true, true);
            }

            AppControl appControl = new AppControl();
            bool bLaunch = true;
            // For the store application, when not signed in there are three cases. A device with
            // no accounts gets a nudge popup. A temporary logout condition still launches the
            // store. Otherwise the account application opens instead. In both redirected cases
            // bLaunch stays false, so appName and payLoad are not applied.
            if ("com.quavilor.tv.store" == appName)
            {
                if (!GetLoginStatus())
                {
                    bLaunch = false;
                    if(Sso.GetAccountNumber() < 1)
                    {
                        FSLogger.Info($"GetAccountNumber(): {Sso.GetAccountNumber()}");
                        appControl.ApplicationId = CommonData.ALERT_SYS_POPUP_APP_ID;
                        appControl.ExtraData?.Add("type", "nudge");
                        appControl.ExtraData?.Add("user_param", "sso");
                    }
                    else if (Sso.CheckTemporaryLogoutCondition())
                    {
                        FSLogger.Info($"Sso.CheckTemporaryLogoutCondition(): {Sso.CheckTemporaryLogoutCondition()}");
                        bLaunch = true;
                    }
                    else
                    {
                        appControl.ApplicationId = CommonData.CSACCOUNT;
                    }
                }
            }

            if (bLaunch)
            {
                if (AppOperation.IsValidOperation(appName))
                    appControl.Operation = appName;
                else
                    appControl.ApplicationId = appName;
                if (payLoad != null)
                {
                    foreach (var pair in payLoad)
                    {
                        if (!string.IsNullOrEmpty(pair.Key) && !string.IsNullOrEmpty(pair.Value))
                            appControl.ExtraData?.Add(pair.Key, pair.Value);
                    }
                }
            }

            FSLogger.InfoC($"appControl.ApplicationId: {appControl.ApplicationId}");
            // retry true gives one attempt and false gives three; each failure is logged and the
            // loop tries again, and the first success breaks out.
            int retryCount = retry ? 1 : 3;
            for (int i = retryCount; i > 0; --i)
            {
                try
                {
                    AppControl.SendLaunchRequest(appControl, appControlReplyCallback);
                    // Records which view the full-screen app was opened from; views other than
                    // menu, tools and accessibility are left unchanged.
                    if (appName != CommonData.PackageName)
                    {
                        if (CurrentState.CurrentView == AppView.View_Menu)
                        {
                            CurrentState.CurrentView = AppView.View_FullScreenAppFromMenu;
                        }
                        else if (CurrentState.CurrentView == AppView.View_Tools)
                        {
                            CurrentState.CurrentView = AppView.View_FullScreenAppFromTools;
                        }
                        else if (CurrentState.CurrentView == AppView.View_Accessibility)
                        {
                            CurrentState.CurrentView = AppView.View_FullScreenAppFromAccessibility;
                        }
                    }
                    FSLogger.ErrorC($"{appName} launched!");
                    bRetValue = true;
                    break;
                }
                catch (LaunchRejectedException e)
                {
                    FSLogger.ErrorC($"Launch rejected will be launched by AppControl!: {e.Message}");
                }
                catch (PermissionDeniedException e)
                {
                    FSLogger.ErrorC($"AppControl permission denied: {e.Message}");
                }
                catch (AppNotFoundException e)
                {
                    FSLogger.ErrorC($"AppNotFound: {e.Message}");
                }
                catch (TimeoutException e)
                {
                    FSLogger.ErrorC($"TimeoutException: {e.Message}");
                }
                catch (Exception exception)
                {
                    FSLogger.Exception(exception);
                }
            }
            // After a successful launch from the menu, the view has already moved to a full-screen
            // state. So this clears the dim only when the view is still the menu, for example when
            // every attempt failed.
            if (appName != CommonData.PackageName
                && CurrentState.CurrentView == AppView.View_Menu
                && CurrentState.GetWindowVisible())
            {
                Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.SetMenuDimEnable, false, true);
            }
            return bRetValue;
        }

        /// <summary>
        /// True only when Sso.GetLoginStatus returns exactly 1.
        /// </summary>
        internal static bool GetLoginStatus()
        {
            FSLogger.InfoC($"GetLoginStatus start");
            using (new CheckTime("GetLoginStatus"))
            {
                int nRetValue = Sso.GetLoginStatus();
                FSLogger.InfoC($"FlagSsoLogin: {nRetValue}");
                if (nRetValue != 1)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        public static void ShowNumPad()
        {
            // Launches the number pad in more_key mode with the IP type. The async request is not
            // awaited, so its failures are not reported here.
            AppControl control = new AppControl
            {
                ApplicationId = NumPadApplicationId
            };
            control.ExtraData?.Add("launch_mode", NumPadLaunchMode);
            control.ExtraData?.Add("type", NumPadType);
            AppControl.SendLaunchRequestAsync(control, null);
            FSLogger.Info($"Number pad show");
        }
        public static void HideNumPad()
        {
            AppControl control = new AppControl
            {
                ApplicationId = NumPadApplicationId
            };
            // The hide request goes to the same application with a hide command and also carries
            // the no-raise-window flag.
            control.ExtraData?.Add("cmd", "hide");
            control.ExtraData?.Add("type", NumPadType);
            control.ExtraData?.Add("__NO_RAISE_WINDOW", "enable");
            AppControl.SendLaunchRequestAsync(control, null);
            FSLogger.Info($"Number pad Hide");
        }

        internal static bool IsNumpadVisible()
        {
            int numPadState;
            Vconf.GetInt(VCONF_NUM_PAD_STATE, out numPadState);
            FSLogger.Info($"numPadState: {numPadState}");
            if (numPadState == 1)
            {
                return true;
            }
            return false;
        }
    }
}
