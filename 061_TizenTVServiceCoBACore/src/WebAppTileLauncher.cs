/*
 * Launches the app behind a web app tile from its WebAppTileLaunchData. Launch first checks
 * whether action_play_url forces the launch. If it does not, the Disclaimer singleton may take
 * over for SmartHub setup, and Launch stops when it does. Otherwise action_type picks one private
 * method. That method either calls a ready-made AppLauncher preview helper or fills an
 * AppLauncher.LaunchData payload and calls LaunchApp. All of them read the launch data set in the
 * constructor.
 */
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Util;
using AppLauncher = Tizen.TV.Service.CoBA.Core.Util.AppLauncher;

namespace Tizen.TV.Service.CoBA.Core
{
    public class WebAppTileLauncher
    {
        private WebAppTileLaunchData launchData = null;
        private Component component = null;

        
        public WebAppTileLauncher(WebAppTileLaunchData data, Component comp = null)
        {
            FSPrivilegeUtil.PrivilegeChecker();

            launchData = data;
            component = comp;

        }

        ~WebAppTileLauncher()
        {
            launchData = null;
        }

        public bool LaunchCommand(string command)
        {
            FSLogger.DebugC("Extra App Id: %s1", launchData?.extra_app_id);


            // Expects launchData to be set: the log above tolerates null through ?., but this call
            // reads its fields directly.
            global::Tizen.TV.Service.CoBA.Core.Util.AppLauncher.LaunchCommand(launchData.extra_app_id, launchData.action_play_url, command);
            return true;
        }

        public bool Launch()
        {
            FSLogger.DebugC("Launch Type: %s1", launchData?.action_type);

            // Disclaimer Check
            if (GetForceLaunch() == false)
            {

                // A true result means the disclaimer was shown instead, and Launch reports success
                // without opening the tile.
                if (Singleton<Disclaimer>.GetInstance().Launch(Disclaimer.LaunchType.SmartHubSetup))
                {
                    FSLogger.DebugC("Launch Disclaimer");
                    return true;
                }
            }

            // With null launchData the switch value is null and no case matches, so the result is
            // false; an unknown action_type also ends in false.
            switch (launchData?.action_type)
            {
            case "NETFLIX_LAUNCH":
                // Netflix receives this fixed caller id, while the Amazon and app-control payloads
                // pass DB.PACKAGE_NAME.
                string netflixCallerId = "com.quavilor.tv.csfs";
                return LaunchNetflix(netflixCallerId);
            case "AMAZON_LAUNCH":
                return LaunchAmazon();
            case "WAS_LAUNCH":
            case "APP_LAUNCH":
                return LaunchApps();
            case "EXTRA_APP_LAUNCH":
                return LaunchExtraApps();
            case "EXTRA_APP_CONTENTID":
                return LaunchContent();
            case "APP_CONTROL":
                return LaunchAppViaAppControl();
            }
            return false;
        }

        private bool GetForceLaunch()
        {
            try
            {
                FSLogger.DebugC("action_play_url : %s1", launchData?.action_play_url);
                string url = launchData?.action_play_url;
                // An empty or missing URL cannot force a launch, so the disclaimer check still
                // runs.
                if (string.IsNullOrEmpty(url) == true)
                {
                    return false;
                }

                using (JsonMap jsonData = new JsonMap())
                {
                    // action_play_url is read as JSON here; {"force_launch":"1"} returns true,
                    // while a parse error is logged and gives false.
                    jsonData.Parse(url);
                    if (jsonData.CheckValueStr(jsonData.GetNode("force_launch"), "1") == true)
                    {
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }

            return false;
        }

        /// <summary>
        /// Builds the Netflix payload from the caller id and action_play_url and launches it
        /// through LaunchApp; returns true whatever LaunchApp does.
        /// </summary>
        private bool LaunchNetflix(string callerId)
        {
            AppLauncher.LaunchData netflixData = new AppLauncher.LaunchData();
            netflixData.Payload = new Dictionary<string, string>();
            netflixData.Payload.Add("--root", "app");
            netflixData.Payload.Add("--app-js", "netflix");
            netflixData.Payload.Add("callerid", callerId);
            netflixData.Payload.Add("action_play_url", launchData.action_play_url);
            netflixData.Payload.Add("__K_SPLASH_SCREEN", "LA_UI_DEFAULT");
            netflixData.Payload.Add("__LEGACY_LAUNCH__", "true");
            netflixData.Payload.Add("__K_EX_FORCE_BOOST", "enable");
            netflixData.Payload.Add("__K_RELOCATE_BELOW", DB.PACKAGE_NAME);
            netflixData.AppName = "org.tizen.netflix-app";
            netflixData.CheckSSO = true;
            netflixData.Entry = "preview";
            AppLauncher.LaunchApp(netflixData);

            return true;
        }

        private bool LaunchAmazon()
        {
            // A locked stored id goes through the Amazon preview helper; otherwise a payload is
            // built and the app id is looked up.
            if (Singleton<WebAppCommon>.GetInstance().LockStatus(launchData.stored_id) == true)
            {
                AppLauncher.LaunchAmazonePreview(launchData.stored_id, launchData.action_play_url);
            }
            else
            {

                AppLauncher.LaunchData amazonData = new AppLauncher.LaunchData();
                amazonData.Payload = new Dictionary<string, string>();
                amazonData.Payload.Add("--root", "app");
                amazonData.Payload.Add("--app-js", "amazon");
                amazonData.Payload.Add("callerid", DB.PACKAGE_NAME);
                amazonData.Payload.Add("action_play_url", launchData.action_play_url);
                amazonData.Payload.Add("__K_EX_FORCE_BOOST", "enable");
                amazonData.Payload.Add("__K_SPLASH_SCREEN", "LA_UI_DEFAULT");
                amazonData.Payload.Add("__K_RELOCATE_BELOW", DB.PACKAGE_NAME);

                string appid = "";

                // GetApplicationId is tried first, and GetAppId only when it leaves appid empty;
                // only an exception from that fallback returns false.
                Singleton<WebAppCommon>.GetInstance().GetApplicationId(launchData.stored_id, ref appid);

                if (string.IsNullOrEmpty(appid))
                {
                    try
                    {
                        Singleton<WebAppCommon>.GetInstance().GetAppId(launchData.stored_id, ref appid);
                    }
                    catch
                    {
                        return false;
                    }
                }

                amazonData.AppName = appid;
                amazonData.CheckSSO = true;
                amazonData.Entry = "preview";
                AppLauncher.LaunchApp(amazonData);
            }

            return true;
        }

        private bool LaunchApps()
        {
            // Routes by stored_id: one fixed id goes to the YouTube helper and every other id to
            // the common preview. Both WAS_LAUNCH and APP_LAUNCH arrive here.
            FSLogger.DebugC("storedId:%s1", launchData?.stored_id);

            // youtube
            if (launchData.stored_id == "111299001912")
            {
                AppLauncher.LaunchYoutubePreview(launchData.stored_id, launchData.action_play_url);
            }
            else
            {
                AppLauncher.LaunchCommonPreview(launchData.stored_id, launchData.action_play_url);
            }

            return true;
        }


        private bool LaunchExtraApps()
        {
            FSLogger.DebugC("Extra App Id: %s1", launchData?.extra_app_id);

            // Unlike LaunchApps, this path and LaunchContent use extra_app_id as the target
            // instead of stored_id.
            AppLauncher.LaunchCommonPreview(launchData.extra_app_id, launchData.action_play_url);
            return true;
        }

        private bool LaunchContent()
        {
            AppLauncher.LaunchContentPreview(launchData.extra_app_id, launchData.action_play_url);
            return true;
        }

        private bool LaunchAppViaAppControl()
        {
            try
            {
                AppDB appDB = new AppDB();
                FSLogger.DebugC("storedId [%s1]", launchData?.stored_id);
                WASDBSyncState status;
                // The sync status is only logged; it does not change whether the launch proceeds.
                appDB.GetDBSyncStatus(out status);
                FSLogger.DebugC("AppDB.WASDBSyncState [%s1]", FSLogger.GetEnumName(status));

                String AppId = "";
                // With null launchData, AppId stays empty and the method returns false before
                // launchData is dereferenced.
                if (launchData != null)
                    Singleton<WebAppCommon>.GetInstance().GetAppId(launchData.stored_id, ref AppId);
                if (string.IsNullOrEmpty(AppId))
                {
                    FSLogger.ErrorC("[%s1 is NULL", launchData?.stored_id);
                    return false;
                }

                AppLauncher.LaunchData appControlData = new AppLauncher.LaunchData();
                // This payload carries __NO_LOADING_LAUNCH instead of the splash and boost keys
                // used for Netflix and Amazon.
                appControlData.Payload = new Dictionary<string, string>()
                {
                    { "callerid", DB.PACKAGE_NAME },
                    { "action_play_url", launchData.action_play_url },
                    { "__NO_LOADING_LAUNCH", "enable" },
                };
                appControlData.AppName = AppId;
                appControlData.CheckSSO = true;
                appControlData.Entry = "preview";
                AppLauncher.LaunchApp(appControlData);
                return true;

            }
            catch(Exception e)
            {
                // Any exception from AppDB, the lookup or LaunchApp ends here and gives false.
                FSLogger.ErrorC("DownloadableApplications got exception: %s1", e.Message);
                return false;
            }
        }
    }
}
