/*
 * Runs a transparent-window TV application that hands launch requests to HomeUpgradeService.
 * Depending on the caller, the service either compares the installed and completed home versions
 * or uninstalls packages and prepares an update. Main sets up the logging, event, debug and DB
 * services before the app runs, and OnCreate then builds the service. ShowUpgradeLoadingView shows
 * a loading view, hooks key and focus events and grabs a fixed key list. keyGrab records whether
 * that grab is held, so OnKeyEvent and OnTerminate release it only once. Pressing Home after the
 * view reports its check as finished launches another app and exits.
 */
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.Applications.Exceptions;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.Application.Window;

namespace Tizen.Tv.App.HomeUpdateView
{
    class Program : FluxApplication
    {
        private IntPtr window;
        public bool exitFlag;

        protected override void OnCreate()
        {
            base.OnCreate();
            // Initialize runs before the window handle is taken, so the service exists before any
            // request arrives through OnAppControlReceived, which the Tizen lifecycle delivers
            // after OnCreate.
            Initialize();
            window = TVWindow.GetWindowHandle(Window.Instance);
        }

        private com.quavilor.tv.homeupdateview.HomeUpgradeService upgradeService = null;

        private HomeUpgradeLoadingView upgradeLoadingView = null;
        private HomeUpgradeDetailPopupView upgradeDetailPopupView = null;
        private bool keyGrab = false;
        /// <summary>
        /// Each key is grabbed in exclusive mode for this window while the loading view is up. The
        /// same list is passed to both the grab and the release calls, so any change to it applies
        /// to both.
        /// </summary>
        private readonly List<KeyValuePair<string, GrabModes>> commonKeys = new List<KeyValuePair<string, GrabModes>>
        {
            new KeyValuePair<string, GrabModes>("Up", GrabModes.exclusive),
            new KeyValuePair<string, GrabModes>("Left", GrabModes.exclusive),
            new KeyValuePair<string, GrabModes>("Right", GrabModes.exclusive),
            new KeyValuePair<string, GrabModes>("Down", GrabModes.exclusive),
            new KeyValuePair<string, GrabModes>("Return", GrabModes.exclusive),
            new KeyValuePair<string, GrabModes>("XF86Back", GrabModes.exclusive),
            new KeyValuePair<string, GrabModes>("XF86Display", GrabModes.exclusive),
            new KeyValuePair<string, GrabModes>("XF86AndroidMenu", GrabModes.exclusive),
            new KeyValuePair<string, GrabModes>("XF86KeyQuickSetting", GrabModes.exclusive),
            new KeyValuePair<string, GrabModes>("XF86ListHome", GrabModes.exclusive),
            new KeyValuePair<string, GrabModes>("XF86ListEnd", GrabModes.exclusive),
            new KeyValuePair<string, GrabModes>("KP_Enter", GrabModes.exclusive),
            new KeyValuePair<string, GrabModes>("XF86LaunchApps", GrabModes.exclusive),
            new KeyValuePair<string, GrabModes>("XF86Home", GrabModes.exclusive),
            new KeyValuePair<string, GrabModes>("XF86Exit", GrabModes.exclusive),
            new KeyValuePair<string, GrabModes>("XF86SysMenu", GrabModes.exclusive),
            new KeyValuePair<string, GrabModes>("XF86Home", GrabModes.exclusive),
            new KeyValuePair<string, GrabModes>("XF86ChannelList", GrabModes.exclusive)
        };

        public Program() : base(WindowMode.Transparent)
        {
        }

        void Initialize()
        {
            ComponentEntry.Initialize();

            // The null check keeps a single service instance even if Initialize runs more than
            // once.
            if (upgradeService == null)
            {
                upgradeService = new com.quavilor.tv.homeupdateview.HomeUpgradeService();
            }
        }

        void WindowFocusChanged(object sender, Tizen.NUI.Window.FocusChangedEventArgs focusChangedEventArgs)
        {
            FSLogger.InfoC("%s1", focusChangedEventArgs.FocusGained ? "true" : "false");

            // Regaining focus hands it back to the loading view, if one has been created, while
            // losing focus clears whatever view held it.
            if (focusChangedEventArgs.FocusGained)
            {
                upgradeLoadingView?.SetFocus();
            }
            else
            {
                FocusManager.Instance.ClearFocus();
            }
        }


        protected override void OnTerminate()
        {
            FSLogger.InfoC("");
            // Key handling and the key grab are set up only in ShowUpgradeLoadingView, which also
            // creates the view, so a non-null view marks that there is something to undo. Removing
            // a newly created delegate works because delegates compare equal by target and method.
            if (upgradeLoadingView != null)
            {
                Window.Instance.KeyEvent -= new EventHandler<Window.KeyEventArgs>(OnKeyEvent);
                upgradeLoadingView.HideLoading();

                // keyGrab stops a second release when OnKeyEvent has already released the keys
                // before calling Exit.
                if (keyGrab)
                {
                    KeyGrabUtilVd.Instance.UnSetGrabKeyListAsync(TVWindow.GetWindowHandle(Window.Instance), commonKeys);
                    keyGrab = false;
                }
                upgradeLoadingView = null;
            }
            upgradeService = null;
            base.OnTerminate();
        }

        protected override void OnResume()
        {
            FSLogger.InfoC("");
            base.OnResume();
        }

        protected override void OnPause()
        {
            FSLogger.InfoC("");
            base.OnPause();
        }

        protected override void OnAppControlReceived(AppControlReceivedEventArgs e)
        {
            FSLogger.ErrorC($"OnAppControlReceive: {e}");
            FSLogger.ErrorC("OnAppControlReceive: %s1", e.ReceivedAppControl.CallerApplicationId);

            // Only two callers are handled, and requests from any other caller do nothing.
            // Exceptions from the service are logged here and not rethrown.
            try
            {
                if (e.ReceivedAppControl.CallerApplicationId == "org.tizen.contextmgr")
                {
                    // Uninstall Home packages as soon as possible if receives if from Context Manager
                    upgradeService.UninstallPackages();
                    // Runs after the uninstall calls, so if one of them throws, the catch below
                    // skips it. DoPrepareUpdate ends by exiting the app.
                    upgradeService.DoPrepareUpdate();
                }
                else if (e.ReceivedAppControl.CallerApplicationId == "com.quavilor.tv.csfs")
                {
                    // Exits the app when the versions match and otherwise prepares the update.
                    upgradeService.CompareHomeVersion();
                }
            }
            catch (Exception exception)
            {
                FSLogger.Exception(exception);
            }

        }

        private void ShowDetailPopUp()
        {
            if (upgradeDetailPopupView == null)
            {
                upgradeDetailPopupView = new HomeUpgradeDetailPopupView();
            }

            upgradeDetailPopupView.Show(this);
        }

        public void ShowUpgradeLoadingView()
        {
            // The status value is written before anything is shown, each time this method runs.
            Vconf.SetString("memory/was/priority_biu_status", "allow_install");

            if (upgradeLoadingView == null)
            {
                upgradeLoadingView = new HomeUpgradeLoadingView();
            }

            Window.Instance.KeyEvent += new EventHandler<Window.KeyEventArgs>(OnKeyEvent);
            // The grab is requested only if it is not already held. keyGrab is set right after
            // starting the async request, not after the request completes.
            if (!keyGrab)
            {
                KeyGrabUtilVd.Instance.SetGrabKeyListAsync(TVWindow.GetWindowHandle(Window.Instance), commonKeys);
                keyGrab = true;
            }
            Window.Instance.FocusChanged += new EventHandler<Tizen.NUI.Window.FocusChangedEventArgs>(WindowFocusChanged);
            upgradeLoadingView.ShowLoading();
        }

        public void OnKeyEvent(object sender, Window.KeyEventArgs e)
        {
            // Only the Home key acts, and every other key is just logged.
            switch (e.Key.KeyPressedName)
            {
                case "XF86Home":
                    if (upgradeLoadingView != null)
                    {
                        FSLogger.InfoC("CheckUpdateFinished %s1", (upgradeLoadingView.checkUpdateFinish) ? "TRUE" : "FALSE");
                        // Home is ignored until the loading view reports its check as finished.
                        // The view's timeout flag is then forwarded to the launched app, the grab
                        // is released and the app exits, in that order, so the launch request goes
                        // out before Exit.
                        if (upgradeLoadingView.checkUpdateFinish == true)
                        {
                            Boolean timeout = upgradeLoadingView.GetTimeOut();
                            AppControlSendLaunchRequest("com.quavilor.tv.csfs", timeout);
                            if (keyGrab)
                            {
                                KeyGrabUtilVd.Instance.UnSetGrabKeyListAsync(TVWindow.GetWindowHandle(Window.Instance), commonKeys);
                                keyGrab = false;
                            }
                            Exit();
                        }
                    }
                    break;
                default:
                    FSLogger.InfoC("Key %s1", e.Key.KeyPressedName);
                    break;
            }

        }

        private void AppControlSendLaunchRequest(string appID, bool isTimeout)
        {
            FSLogger.ErrorC("appID: %s1", appID);
            if (string.IsNullOrEmpty(appID))
            {
                return;
            }

            // Allows up to five attempts. A successful send sets retry to 0 to leave the loop. A
            // rejection or timeout leaves retry as it is, so the loop tries again, while any other
            // exception stops at once. For example, five rejections in a row give five attempts,
            // after which the method returns without an error.
            int retry = 5;
            while (retry > 0)
            {
                retry--;

                try
                {
                    FSLogger.DebugC("%d1", retry);
                    AppControl appControl = new AppControl
                    {
                        ApplicationId = appID
                    };

                    // The extra key is added only on timeout, so otherwise the receiving app finds
                    // it absent rather than set to false.
                    if (isTimeout) {
                        appControl.ExtraData.Add("updateview_timeout", "true");
                    }

                    AppControl.SendLaunchRequest(appControl);
                    retry = 0;
                }
                catch (LaunchRejectedException)
                {
                    FSLogger.ErrorC("%s1 is rejected", appID);
                }
                catch (TimeoutException e)
                {
                    FSLogger.InfoC("AppControl TimeoutException: %s1", e.Message);
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                    retry = 0;
                }
            }
        }

        static void Main(string[] args)
        {
            // These services are set up before the Program constructor runs, and Run blocks until
            // the app exits.
            FSEventManager.Initialize();
            FSLogger.Initialize("com.quavilor.tv.homeupdateview", "HOME_UPDATE_VIEW", "", "");
            FSDebug.Initialize();
            DB.Initialize("com.quavilor.tv.homeupdateview", null);

            Program app = new Program();
            app.Run(args);
        }
    }
}
