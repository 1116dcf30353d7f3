/*
 * Starts other TV apps for the setup wizard, each with a fixed app id and a small string-to-string
 * payload passed to AppLauncher. Most helpers build the payload and launch at once. LaunchSysPopup
 * and LaunchPillarBox choose the payload keys from their arguments. LaunchLFDHomeApp writes a
 * vconf key instead of launching, and LaunchHomeApp reads the app id to start from vconf.
 * LaunchApp moves the launch onto a thread-pool task.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.System;

namespace Tizen.TV.Service.Wizard.Core.Utils
{
    ///
    /// WiardLauncher Utility class
    ///
    internal class WizardLauncherUtil
    {
        /// <summary>
        /// Base folder for the pillar box background images chosen in LaunchPillarBox.
        /// </summary>
        private const string THEME_IMAGEDIR = "/usr/apps/com.quavilor.tv.theme-resource/shared/res/wizard-api";

        /// <summary>
        /// Launch org.tizen.tv-viewer
        /// </summary>
        /// <param name="param">payload for launch</param>
        public static void LaunchTvViewerApp(string param)
        {
            FSLogger.Info("launch tvviewer " + param);
            Dictionary<string, string> options = new Dictionary<string, string>();
            // The caller's string is sent unchanged as the single "init" entry.
            options.Add("init", param);
            AppLauncher.LaunchApp("org.tizen.tv-viewer", options);
        }

        /// <summary>
        /// Launch LaunchMenu
        /// </summary>
        public static void LaunchMenuApp()
        {
            FSLogger.Info();
            string appId = "org.tizen.menu";
            Dictionary<string, string> payload = new Dictionary<string, string>();
            // Asks the menu app to open its setup item.
            payload.Add("menuitem", "setup");
            AppLauncher.LaunchApp(appId, payload);
        }

        /// <summary>
        /// Launch LaunchLFDHomeApp
        /// </summary>
        public static void LaunchLFDHomeApp()
        {
            // Sets the vconf key to 1 rather than calling AppLauncher.
            FSLogger.Info();
            // ***Intention to use Vconf instead of AppLauncher***
            Vconf.SetInt("db/menu/system/pnp/launch_home", 1);
        }

        ///
        /// Launch LaunchRVUApp
        ///
        public static void LaunchRVUApp()
        {
            FSLogger.Info();
            Dictionary<string, string> payload = new Dictionary<string, string>();
            payload.Add("setup", "RVU");
            AppLauncher.LaunchApp("org.tizen.RVUCApp", payload);
        }

        ///
        /// Launch LaunchSSOMenuApp
        ///
        public static void LaunchSSOMenuApp()
        {
            FSLogger.Info();
            Dictionary<string, string> payload = new Dictionary<string, string>();
            payload.Add("menuitem", "quaviloraccount");
            AppLauncher.LaunchApp("org.tizen.menu", payload);
        }

        ///
        /// Launch LaunchBDTestApp
        ///
        public static void LaunchBDTestApp()
        {
            FSLogger.Info();
            Dictionary<string, string> payload = new Dictionary<string, string>();
            payload.Add("type", "09");
            AppLauncher.LaunchApp("org.tizen.testmode", payload);
        }

        ///
        /// Launch IWBS5App
        ///
        public static void LaunchIWBS5App()
        {
            FSLogger.Info("LaunchPenSeeApp");
            // A null payload starts the app with no options.
            AppLauncher.LaunchApp("org.tizen.iwb-s3-app", null);
        }

        ///
        /// Launch LaunchPenSeeApp
        ///
        public static void LaunchPenSeeApp()
        {
            FSLogger.Info("LaunchPenSeeApp");
            AppLauncher.LaunchApp("org.tizen.iwb-pensee-app", null);
        }

        ///
        /// Launch LaunchHotelFactoryApp
        ///
        public static void LaunchHotelFactoryApp()
        {
            FSLogger.Info("LaunchHotelFactory");
            Dictionary<string, string> payload = new Dictionary<string, string>();
            payload.Add("entryType", "factoryHotelStandalone");
            AppLauncher.LaunchApp("org.tizen.ep-hotel-factory", payload);
        }

        ///
        /// Launch LaunchTVViewerApp
        ///
        public static void LaunchTVViewerApp()
        {
            FSLogger.Info("LaunchTVViewerApp");
            AppLauncher.LaunchApp("org.tizen.tv-viewer", null);
        }

        ///
        /// Launch LaunchSysPopup
        ///
        public static void LaunchSysPopup(string type,
                                            string title,
                                            string text,
                                            string bt1Text,
                                            string bt2Text,
                                            string timeout)
        { 
            FSLogger.Info();
            Dictionary<string, string> payload = new Dictionary<string, string>();
            // Each empty-string argument is left out, so the popup receives only the keys that
            // were given; a null argument is not equal to "" and is added with a null value. For
            // example, type "", title "T" and the rest empty give a payload holding only title=T.
            if (type != "")
            {
                payload.Add("type", type);
            }
            if (title != "")
            {
                payload.Add("title", title);
            }
            if (text != "")
            {
                payload.Add("text", text);
            }
            if (bt1Text != "")
            {
                payload.Add("btn1_txt", bt1Text);
            }
            if (bt2Text != "")
            {
                payload.Add("btn2_txt", bt2Text);
            }
            if (timeout != "")
            {
                // The timeout is passed on as text, without parsing.
                payload.Add("timeout", timeout);
            }
            AppLauncher.LaunchApp("org.tizen.alert-syspopup", payload);
        }

        public static void LaunchEcoSensorNoti()
        {
        }

        ///
        /// Launch LaunchPillarBox
        ///
        public static void LaunchPillarBox(bool show, bool isPnp)
        {
            FSLogger.Info("LaunchPillarBox");
            // With the default resolution the method returns before launching anything, so neither
            // a show nor a hide request is sent.
            if (WizardConfigUtil.GetResolution() == WizardConfigUtil.ResolutionTypes.Default)
            {
                FSLogger.Error("set has default resolution.");
                return;
            }

            // Every payload that is sent carries this key naming the pillar box app.
            var payload = new Dictionary<string, string>{
                { "__NO_RAISE_WINDOW", "com.quavilor.tv.pillarbox" }
            };

            // Show with isPnp adds a BGImage for 21:9 or 32:9. Show without isPnp adds BGType
            // default. A hide adds BGType nodisplay. Show with isPnp on any other non-default
            // resolution adds nothing beyond the first key.
            if (show)
            {
                if (isPnp)
                {
                    // For example, show=true, isPnp=true and RES_32_9 fail this test and match the
                    // next one, giving BGImage = THEME_IMAGEDIR + "/bg_pillarbox_329_oobe.webp".
                    if (WizardConfigUtil.GetResolution() == WizardConfigUtil.ResolutionTypes.RES_21_9)
                    {
                        payload.Add("BGImage", THEME_IMAGEDIR + "/bg_pillarbox_219_oobe.webp");
                    }
                    else if (WizardConfigUtil.GetResolution() == WizardConfigUtil.ResolutionTypes.RES_32_9)
                    {
                        payload.Add("BGImage", THEME_IMAGEDIR + "/bg_pillarbox_329_oobe.webp");
                    }
                }
                else
                {
                    payload.Add("BGType", "default");
                }
            }
            else
            {
                FSLogger.Info("t_HidePillarBox");
                payload.Add("BGType", "nodisplay");
            }
            AppLauncher.LaunchApp("com.quavilor.tv.pillarbox", payload);
        }
        public static void LaunchHomeApp()
        {
            string hometype;
            // The app to start is whatever id is stored under this vconf key, launched with no
            // payload; the id is logged only after the launch call.
            hometype = Vconf.GetString("db/first_screen/type");
            AppLauncher.LaunchApp(hometype);
            FSLogger.Error("home name:" + hometype);

        }

        /// <summary>
        /// Being async void, the method returns to the caller at the await, before the launch has
        /// finished, and the caller cannot await it or catch its exceptions.
        /// </summary>
        public static async void LaunchApp(string appID, Dictionary<string, string> payload = null)
        {
            
            await Task.Run(async() => {
                // A null payload selects the AppLauncher overload that takes no payload.
                if(payload==null)
                {
                   AppLauncher.LaunchApp(appID);
                }
                else
                {
                    AppLauncher.LaunchApp(appID, payload);
                }
            });
        }

    }
}
