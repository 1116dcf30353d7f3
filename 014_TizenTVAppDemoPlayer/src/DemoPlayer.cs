/*
 * Application entry point and lifecycle handler for the demo player, built on the FLUX application
 * base. Main creates the instance stored in DemoPlayerInstance and runs it. OnCreate registers the
 * exit event handler and initialises the app manager and config. OnAppControlReceived reads the
 * launch extras to choose a content folder or to stop, and OnResume starts playback. Pausing, a
 * stop request in the extras and other components' exit requests all raise
 * DEMO_EVENT_EXIT_DEMO_PLAYER, and its handler stops playback and exits.
 */
using System;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.System;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

using Color = Tizen.NUI.Color;
using Tizen.Multimedia;
using Tizen.TV.Multimedia;

using DemoTextResources;
using Tizen.TV.UIFW.UIConfig;
using System.Globalization;
namespace Tizen.TV.App.DemoPlayer
{
    class DemoPlayer : FluxApplication
    {
        /// <summary>
        /// Set in Main before Run, so the static exit handler can reach the running instance.
        /// </summary>
        private static DemoPlayer DemoPlayerInstance = null;
        /// <summary>
        /// Static so the static exit handler can stop playback through it.
        /// </summary>
        private static DemoAppManager AppManager = new DemoAppManager();

        public DemoPlayer() : base(NUIApplication.WindowMode.Opaque)
        {
        }

        protected override void OnCreate()
        {
            DemoLog.Info("");
            try
            {
                base.OnCreate();

                ComponentEntry.Initialize();

                DemoEventManager.Initialize();
                // Once this is registered, any later SendEvent with the exit id reaches
                // OnExitDemoPlayer.
                DemoEventManager.AddEvent(DEMO_EVENT_ID.DEMO_EVENT_EXIT_DEMO_PLAYER, OnExitDemoPlayer);

                AppManager.Initialize();

                DemoConfig.RegisterVconfKey();
                Interop.DemoAppContextManager.InitAppContextManager();
            }
            catch (Exception e)
            {
                DemoLog.Error("OnCreate : [" + e.Message + "]");
            }
        }

        protected override void OnAppControlReceived(AppControlReceivedEventArgs e)
        {
            try
            {
                base.OnAppControlReceived(e);
                
                DemoLog.Info("Demo Player is launched by " + e.ReceivedAppControl.CallerApplicationId);
                AppControl.ExtraDataCollection extraDataCollection = e.ReceivedAppControl.ExtraData;
                if(extraDataCollection != null)
                {
                    string extraDataValue;
                    // Defaults to the internal folder. An unrecognised demo_content_folder value
                    // also keeps this default.
                    DemoCommon.ENDEMO_FOLDER_TYPE demoFolderType = DemoCommon.ENDEMO_FOLDER_TYPE.DEMO_CONTENTS_IN_INTERNAL;
                    // terminate_demo_player set to "true", or mode set to "factory_stop", ends the
                    // player before any content is prepared. extraDataValue is reused by each
                    // TryGet.
                    if((extraDataCollection.TryGet("terminate_demo_player", out extraDataValue) && extraDataValue.CompareTo("true") == 0) ||
                        (extraDataCollection.TryGet("mode", out extraDataValue) && extraDataValue.CompareTo("factory_stop") == 0))
                    {
                        DemoEventManager.SendEvent(DEMO_EVENT_ID.DEMO_EVENT_EXIT_DEMO_PLAYER, null);
                        return;
                    }
                    if(extraDataCollection.TryGet("demo_content_folder", out extraDataValue))
                    {
                        DemoLog.Info(extraDataValue);
                        if(extraDataValue.CompareTo("demo_content_in_usb") == 0)
                        {
                            demoFolderType = DemoCommon.ENDEMO_FOLDER_TYPE.DEMO_CONTENTS_IN_USB;
                        }
                        else if(extraDataValue.CompareTo("demo_content_in_internal") == 0)
                        {
                            demoFolderType = DemoCommon.ENDEMO_FOLDER_TYPE.DEMO_CONTENTS_IN_INTERNAL;
                        }
                    }

                    // Only the exact value folder_contents_player writes 0 to the internal menu
                    // type config entry.
                    if(extraDataCollection.TryGet("demo_player_mode", out extraDataValue) && extraDataValue.CompareTo("folder_contents_player") == 0)
                    {
                        DemoConfig.SetConfigInt(DemoCommon.INTERNAL_DEMO_MENU_TYPE, 0);
                    }

                    // Content is prepared only when the launch carries extra data. Playback itself
                    // starts in OnResume.
                    AppManager.PrepareDemoContent(demoFolderType);
                }
            }
            catch (Exception ex)
            {
                DemoLog.Error("OnAppControlReceived : [" + ex.Message + "]");
            }
        }

        /// <summary>
        /// Pausing ends the demo: playback stops and the exit event is raised, instead of waiting
        /// for a resume.
        /// </summary>
        protected override void OnPause()
        {
            DemoLog.Info("");
            
            base.OnPause();

            AppManager.StopPlayback();

            DemoEventManager.SendEvent(DEMO_EVENT_ID.DEMO_EVENT_EXIT_DEMO_PLAYER, null);
        }

        protected override void OnResume()
        {
            DemoLog.Info("");
            
            base.OnResume();
            DemoUtil.SetMenuItems(true);

            // Playback is not started while the panel is still rotating.
            if (!DemoAutoRotation.GetInstance().PanelRotating)
            {
                AppManager.PlayDemoContent();
            }
        }

        /// <summary>
        /// Runs the app's own cleanup before base.OnTerminate. If an earlier step throws, the
        /// remaining steps, including the base call, are skipped and the exception is only logged.
        /// </summary>
        protected override void OnTerminate()
        {
            DemoLog.Info("");
            try
            {
                ComponentEntry.CleanUp();
                DemoUtil.SetMenuItems(false);
                DemoConfig.SetConfigInt(DemoCommon.DEMO_RELAUNCH_TIMER, 1);

                DemoWindowManager.GetInstance().HideWindow();
                Interop.DemoAppContextManager.DestroyAppContextManager();

                AppManager.Destroy();

                base.OnTerminate();
            }
            catch (Exception e)
            {
                DemoLog.Error("OnTerminate : [" + e.Message + "]");
            }
        }

        protected override void OnLowMemory(LowMemoryEventArgs e)
        {
            DemoLog.Info("");
            base.OnLowMemory(e);
        }


        protected override void OnLocaleChanged(LocaleChangedEventArgs e)
        {
            DemoLog.Info("");
            base.OnLocaleChanged(e);

            try
            {
                // An invalid locale name makes CultureInfo throw, and the resources then fall back
                // to en-US.
                TextResources.DemoResources.Culture = new CultureInfo(e.Locale);
            }
            catch (Exception ex)
            {
                DemoLog.Error("Failed to change language  error: [" + ex.Message + "]");
                TextResources.DemoResources.Culture = new CultureInfo("en-US");
            }
        }

        /// <summary>
        /// Shared handler for every exit request. It clears the registered events, stops playback
        /// and asks the application to exit. The null check skips Exit if the event fires before
        /// Main assigns the instance.
        /// </summary>
        private static void OnExitDemoPlayer(DEMO_EVENT_ID eventID, object eventData)
        {
            DemoLog.Info("");
            DemoEventManager.ClearEvent();
            AppManager.StopPlayback();
            DemoPlayerInstance?.Exit();
        }


        /// <summary>
        /// Run blocks until the application exits, and Dispose runs after that. Exceptions are only
        /// logged.
        /// </summary>
        static void Main(string[] args)
        {
            DemoLog.Info("");
            try
            {
                DemoPlayerInstance = new DemoPlayer();
                DemoPlayerInstance.Run(args);
                DemoPlayerInstance.Dispose();
            }
            catch (Exception e)
            {
                DemoLog.Error("Main : [" + e.Message + "]");
            }
        }
    }
}
