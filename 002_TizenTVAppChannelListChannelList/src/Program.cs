/*
 * Runs the channel list application. Main starts a background support probe before Run, and the
 * lifecycle overrides wait on that probe before building a ChannelListApp with its view model.
 * Resume, pause, locale changes and termination are then forwarded to the ChannelListApp. Resume
 * happens in two steps: OnResume does the immediate work and sets a flag, and the window's
 * focus-gained handler later runs AfterOnResume once to load channels. App control requests carry
 * extra data, a year and a bixby_open command, that set launch options and prepare bixbyControl;
 * they can also keep the window hidden until a follow-up launch arrives. EventManager events
 * trigger exit, minimize, relaunch and video muting.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Xaml;

using Tizen.TV.FLUX;
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.App.ChannelList.Common;
using Tizen.TV.FLUX.Component;
using System.Globalization;
using Tizen.TV.Application.Utility;
using Tizen.TV.App.ChannelList.ChannelListTextResources;

namespace Tizen.TV.App.ChannelList.ChannelList
{
    internal class Program : FluxApplication
    {
        private ChannelListApp channelListApp;      // Holds code executed at app level on application life cycle changed
        /// <summary>
        /// Created with the object, handed to channelListApp in OnCreate, and disposed on its own
        /// in OnTerminate after channelListApp.
        /// </summary>
        private ChannelViewModel channelViewModel = new ChannelViewModel(CLViewType.ChannelList); // A channel list component view needs a view model

        //bixby start
        private BixbyControlForChannelList bixbyControl = null;
        //bixby stop

        private Task<bool> IsChannelListSupportedTask = null;

        /// <summary>
        /// Set at the end of OnResume and cleared by the next focus-gained event, so AfterOnResume
        /// runs once per resume and only after the window has focus; focus gained without a
        /// preceding resume does nothing.
        /// </summary>
        private bool applyAfterOnResume = false;
        /// <summary>
        /// True only while the window is hidden by the first-launch branch in OnAppControlReceived;
        /// the next app control outside that branch shows the window again, and
        /// BixbyAppRestartCallback also clears it.
        /// </summary>
        private bool hiddenByBixby = false;
        /// <summary>
        /// Cleared by the first AfterOnResume or by the hide branch in OnAppControlReceived, so the
        /// hide-on-launch check can only match before either has happened.
        /// </summary>
        private bool firstLaunch = true;

        /// <summary>
        /// Transparent window mode goes with the fully transparent BackgroundColor set in OnCreate.
        /// </summary>
        public Program() : base(NUIApplication.WindowMode.Transparent)
        {
        }

        private void IsChannelListSupportedLauncher()
        {
            Logger.Performance("IsChannelListSupportedLauncher - [BEGIN]");
            // The probe runs on the thread pool so Main can go on into Run;
            // CheckIfSupportedAndExitIfNot later blocks on this task. Each call replaces the
            // previous task reference.
            IsChannelListSupportedTask = Task.Run(() =>
                {
                    Thread.Yield();
                    return Utils.IsChannelListSupported();
                });
            Logger.Performance("IsChannelListSupportedLauncher - [END]");
        }

        private static void ChangeExtSourceToTVIfNeeded()
        {
            // ChangeExtSourceToTv returning true means the source was switched, and the caller
            // (OnResume) is then blocked for 2500 ms before channelListApp.OnResume runs.
            if (TVSUtil.ChangeExtSourceToTv())
            {
                Logger.Debug("Source changed to TV! Waiting for 2.5s");
                Task.Delay(2500).Wait();
            }
            else
            {
                Logger.Debug("Source not changed.");
            }
        }

        protected override void OnLocaleChanged(LocaleChangedEventArgs e)
        {
            Logger.Debug("e=" + e.Locale);
            base.OnLocaleChanged(e);
            Logger.Performance("base done");

            try
            {
                // A null locale, or any exception from the locale conversion or the CultureInfo
                // constructor, lands in the catch block, which falls back to en-US; channelListApp
                // is told about the change in either case.
                if (e.Locale == null)
                {
                    throw new ArgumentNullException(e.Locale);
                }
                TextResources.Resources.Culture = new CultureInfo(LanguageUtil.ConvertTizenLocaleToDotnetLocale(e.Locale));
            }
            catch
            {
                Logger.Error("Failed to change Culture. restart required.");
                TextResources.Resources.Culture = new CultureInfo("en-US");
            }

            // channelListApp is null until OnCreate passes the support check, hence the
            // null-conditional call.
            channelListApp?.OnLocaleChanged();

            Logger.Debug("end");
        }

        protected override void OnCreate()
        {
            Logger.Performance("[BEGIN]Program.OnCreate()");

            RenderThreadBoostUp();
            Logger.Debug("After RenderThreadBoostUp");

            TVSUtil.SetApplication(this);

            // Enabling precompile shaders
            VisualFactory.Instance.UsePreCompiledShader();

            Logger.Debug("VisualFactory.Instance.UsePreCompiledShader");

            Streamline.AnnotateChannelEnd((uint)Streamline.StreamlineTag.CreateActivity);

            Logger.Fatal("------->");
            // Main always starts the probe before Run, so the task is null here only if it was
            // cleared (OnPause does so); the app then exits without calling base.OnCreate.
            if (IsChannelListSupportedTask == null)
            {
                Logger.Fatal("Channellist could not check support status, exiting");
                Exit();
                return;
            }
            else if (!CheckIfSupportedAndExitIfNot())
            {
                // CheckIfSupportedAndExitIfNot has already called Exit; returning here skips
                // base.OnCreate and all setup, so channelListApp stays null.
                Logger.Debug("ChannelList not supported, exiting");
                return;
            }

            base.OnCreate();
            Logger.Performance("base done");

            FluxApplication.IsAllScalable = true;

            Logger.Performance("[BEGIN] - OnCreate::ComponentEntry.Initialize");
            Streamline.AnnotateChannelColor((uint)Streamline.StreamlineTag.ComponentEntryInitialize, Streamline.AnnotateColor.Tomato, "ComponentEntry.Initialize");
            // Completes the component setup that Main started with
            // ComponentEntry.PreInitializeAsync.
            ComponentEntry.Initialize();
            Streamline.AnnotateChannelEnd((uint)Streamline.StreamlineTag.ComponentEntryInitialize);
            Logger.Performance("[END] - OnCreate::ComponentEntry.Initialize");

            Logger.Performance("[BEGIN] - ChannelListApp");
            channelListApp = new ChannelListApp();
            Logger.Performance("[END] - ChannelListApp");

            Logger.Performance("[BEGIN] - SetChannelViewModel");
            // The view model must be attached before CreateView and LoadData below, which run
            // against it.
            channelListApp.SetChannelViewModel(channelViewModel);
            Logger.Performance("[END] - SetChannelViewModel");

            Logger.Performance("[BEGIN] - Events and Window.Instance");
            // The App reference is set before the callbacks below are registered.
            EventManager.Instance.App = this;
            EventManager.Instance.RegisterEvent(Event.AppExit, AppExitCallback);
            EventManager.Instance.RegisterEvent(Event.AppMinimize, AppMinimalizeCallback);
            //bixby start
            EventManager.Instance.RegisterEvent(Event.BixbyAppRestart, BixbyAppRestartCallback);
            EventManager.Instance.RegisterEvent(Event.BixbySelectedChannellist, AppEventBixbySelectedChannellist);
            //bixby stop
            EventManager.Instance.RegisterEvent(Event.MuteVideoAsync, MuteVideoAsync);

            // Set Title for App
            Window.Instance.Title = "ChannelList";

            // All four orientations are allowed, so the window follows any rotation.
            Window.Instance.AddAvailableOrientation(Window.WindowOrientation.Landscape);
            Window.Instance.AddAvailableOrientation(Window.WindowOrientation.Portrait);
            Window.Instance.AddAvailableOrientation(Window.WindowOrientation.LandscapeInverse);
            Window.Instance.AddAvailableOrientation(Window.WindowOrientation.PortraitInverse);

            //for preventing App's window animation when app start
            Window.Instance.AddAuxiliaryHint("wm.comp.win.effect.enable", "0");
            Logger.Debug("wm.comp.win.effect.enable 0");

            Window.Instance.BackgroundColor = new Color(0f, 0f, 0f, 0f);

            // This handler drives the deferred second half of resume (see applyAfterOnResume).
            Window.Instance.FocusChanged += Instance_FocusChanged;


            Logger.Performance("[END] - Events and Window.Instance");

            Logger.Performance("[BEGIN] - FocusManager registration");
            Logger.Performance("[END] FocusManager registration");

            Logger.Performance("[BEGIN] - CreateView");
            channelListApp.CreateView();
            Logger.Performance("[END] - CreateView");

            Logger.Performance("[BEGIN] - LoadData");
            // LoadData runs after CreateView, so the data is loaded into views that already exist.
            channelListApp.LoadData();
            Logger.Performance("[END] - LoadData");

            Logger.Fatal("-------<");

            Logger.Performance("[END]Program.OnCreate()");
            // This annotation channel is closed at the start of OnResume, measuring the gap
            // between the two callbacks.
            Streamline.AnnotateChannelColor((uint)Streamline.StreamlineTag.OnResume, Streamline.AnnotateColor.Yellow, "from end of OnCreate to OnResume");
        }

        private void AppEventBixbySelectedChannellist(object eventData, object userData)
        {
            Logger.Debug("bixby: AppEventBixbySelectedChannellist");
            // bixby launch command is handled in OnAppControlReceived
        }

        // Switch to PhysicalResolution when window is visibile
        private void VisibilityChange(object sender, Window.VisibilityChangedEventArgs e)
        {
            Logger.Performance($"e.Visibility={e.Visibility}");
            if (e.Visibility)
            {
                EventManager.Instance.SendEvent(Event.PhysicalResolution, null);
            }
        }

        private void OnFocusChanged(object sender, FocusManager.FocusChangedEventArgs e)
        {
            Logger.Debug($"Focus changed e={e}, e.Current={e?.Current}, e.Current.Name={e?.Current?.Name}");
        }

        private void Instance_FocusChanged(object sender, Window.FocusChangedEventArgs e)
        {
            Logger.Debug($"Focus changed e.FocusGained={e.FocusGained}");
            if (e.FocusGained)
            {
                Logger.Debug($"Focus gained, applyAfterOnResume : {applyAfterOnResume}");

                if (applyAfterOnResume)
                {
                    // The flag is cleared before AfterOnResume runs, so a focus event raised
                    // during that call cannot start it a second time.
                    applyAfterOnResume = false;
                    AfterOnResume();
                }
            }
            else
            {
                Logger.Debug("Focus lost. Doing nothing");
            }
        }

        protected override void OnResume()
        {
            Logger.Fatal("------->");

            Logger.Performance("[BEGIN]OnResume");
            Streamline.AnnotateChannelEnd((uint)Streamline.StreamlineTag.OnResume);

            // Focus is cleared before the base resume and the restore below, so no view stays
            // focused from the previous session.
            FocusManager.Instance.ClearFocus();

            base.OnResume();
            Logger.Performance("- base done");

            // May block this callback for 2.5 s when the input source had to be switched.
            ChangeExtSourceToTVIfNeeded();

            Logger.Performance("[BEGIN] - RestoreApp");
            // Assumes OnCreate got past the support check; otherwise channelListApp is null here.
            channelListApp.OnResume();
            Logger.Performance("[END] - RestoreApp");

            // Channel loading is deferred until the window reports focus gained; see
            // Instance_FocusChanged.
            applyAfterOnResume = true;

            Logger.Fatal("-------<");

            Logger.Performance("[END]OnResume");
        }

        public void AfterOnResume()
        {
            Logger.Debug("Start");

            // Order: app-level post-resume work, then LoadChannels, then FocusGained, so focus is
            // applied after the channels are loaded.
            channelListApp.AfterOnResume();

            Logger.Performance("[BEGIN] - LoadChannels");
            channelListApp.LoadChannels(false);
            Logger.Performance("[END] - LoadChannels");

            channelListApp.FocusGained();

            Logger.Debug("End");

            // After the first full resume, OnAppControlReceived no longer treats a launch from the
            // default assistant as a first launch.
            firstLaunch = false;
        }

        protected override void OnPause()
        {
            Logger.Fatal("------->");

            // Dropping the probe makes the next OnAppControlReceived start a fresh probe and check
            // support again before handling the request.
            IsChannelListSupportedTask = null;

            base.OnPause();

            channelListApp.OnPause();

            Logger.Fatal("<-------");
        }

        protected override void OnTerminate()
        {
            Logger.Performance("[BEGIN]Program.OnTerminate()");
            Logger.Fatal("------->");

            /* release channel list view model ; dispose() */
            if (channelListApp != null)
            {
                // The app is disposed before the view model it uses, and both are nulled so later
                // callbacks such as OnAppControlReceived see them as absent.
                channelListApp.Dispose();
                channelListApp = null;
            }
            else
                Logger.Error("Strange channelListApp is null");

            if (channelViewModel != null)
            {
                channelViewModel.Dispose();
                channelViewModel = null;
            }
            else
                Logger.Error("Strange channelViewModel is null");

            // Component cleanup runs after both objects are disposed and before the base
            // terminate.
            ComponentEntry.CleanUp();
            base.OnTerminate();

            Logger.Fatal("-------<");
            Logger.Performance("[END]Program.OnTerminate()");
        }

        private bool CheckIfSupportedAndExitIfNot()
        {
            try
            {
                // Blocks until the probe ends. A faulted probe throws AggregateException from
                // Wait, which is swallowed because the Exception check below handles it. With a
                // null task, both checks below are false (a null bool? is not equal to false), so
                // the method returns true.
                IsChannelListSupportedTask?.Wait();
            }
            catch (AggregateException)
            {
                // A faulted probe is reported below through the task's Exception property.
            }
            // Any exception from Utils.IsChannelListSupported ends here: it is logged, Exit is
            // called and false is returned.
            if (IsChannelListSupportedTask?.Exception != null)
            {
                Logger.Fatal("Exception while checking support status");
                Logger.Debug(IsChannelListSupportedTask.Exception.Message);
                Logger.Debug("");
                Logger.Debug(IsChannelListSupportedTask.Exception.ToString());
                Exit();
                return false;
            }
            else if (IsChannelListSupportedTask?.Result == false)
            {
                Logger.Fatal("Channellist is not supported, exiting");
                Exit();
                return false;
            }
            return true;
        }

        protected override void OnAppControlReceived(AppControlReceivedEventArgs e)
        {
            base.OnAppControlReceived(e);

            Logger.Debug("e.ReceivedAppControl.CallerApplicationId=" + e.ReceivedAppControl.CallerApplicationId);

            // Extras are applied only once OnCreate has built channelListApp; before that, this
            // block is skipped.
            if (channelListApp != null)
            {
                Logger.Debug("channelListApp is present...");
                Logger.Debug("ReceivedAppControl.ExtraData.GetKeys");
                if (e.ReceivedAppControl.ExtraData != null)
                {
                    foreach (string key in e.ReceivedAppControl.ExtraData?.GetKeys())
                    {
                        Logger.Debug("Key=" + key);
                    }

                    // Only the "year" key is used; other keys are just logged.
                    if (e.ReceivedAppControl.ExtraData.TryGet("year", out string year))
                    {
                        Logger.Debug("year=" + year);
                        TVSUtil.SetYear(year);
                    }
                }

                channelListApp.CallerApplicationId = e.ReceivedAppControl.CallerApplicationId;
                // LaunchWatch is restarted on every app control, so its timing starts from the
                // latest request.
                channelListApp.LaunchWatch.Restart();
            }

            Logger.Debug($"channelsTask = {IsChannelListSupportedTask}");
            // A null task here means OnPause cleared it; the new probe is started and waited on at
            // once, blocking this callback until it ends.
            if (IsChannelListSupportedTask == null)
            {
                IsChannelListSupportedLauncher();
                if (!CheckIfSupportedAndExitIfNot())
                {
                    Logger.Debug("ChannelList not supported, exiting");
                    return;
                }
            }

            //bixby start
            if (ProcessBixbyCmd(e))
            {
                Logger.Debug("bixby: is bixby command");
            }
            //bixby stop

            if (firstLaunch && e.ReceivedAppControl.CallerApplicationId == BixbyControl.GetCurrentDefaultAssistantAppID())
            {
                // Example: on the first launch from the default assistant, the window is hidden,
                // hiddenByBixby becomes true and firstLaunch false; the next app control from any
                // caller takes the else branch and shows the window.
                Logger.Debug("bixby: app started by bixby - temporarly hide app and wait for bixby command");
                //Do not show app if bixby launches it - it waits bixby command to display channel list
                Window.Instance.Hide();
                hiddenByBixby = true;
                firstLaunch = false;
            }
            else
            {
                if (hiddenByBixby)
                {
                    Logger.Debug("bixby: Show app hiden by bixby");
                    Window.Instance.Show();
                    hiddenByBixby = false;
                }
            }

            //bixby start
            if (ProcessBixbyInit(e))
            {
                Logger.Debug("bixby: bixbyControl Initialize");
                // InitializeBixby runs only after PreInitializeBixby has accepted the caller id in
                // ProcessBixbyInit.
                bixbyControl.InitializeBixby();
            }
            else
            {
                Logger.Error("bixby: bixbyControl Initialize failed");
            }
            //bixby stop
        }

        private bool ProcessBixbyCmd(AppControlReceivedEventArgs e)
        {
            Logger.Debug("bixby: ProcessBixbyCmd");

            // Returns false when there are no extras or no "bixby_open" key. Any value returns
            // true, including unknown ones, which leave LaunchFavorites unchanged.
            if (e.ReceivedAppControl == null || e.ReceivedAppControl.ExtraData == null
                || !e.ReceivedAppControl.ExtraData.TryGet("bixby_open", out string cmd))
            {
                Logger.Error("bixby: no bixby_open command");
                return false;
            }
            else
            {
                Logger.Debug("bixby: cmd: " + cmd);

                switch (cmd)
                {
                    // "myChList" and "settings" both turn LaunchFavorites off; only
                    // "favoriteChList" turns it on.
                    case "myChList":
                        {
                            ChannelListApp.LaunchFavorites = false;
                            break;
                        }
                    case "favoriteChList":
                        {
                            ChannelListApp.LaunchFavorites = true;
                            break;
                        }
                    case "settings":
                        {
                            ChannelListApp.LaunchFavorites = false;
                            break;
                        }
                }
                return true;
            }
        }
        private bool ProcessBixbyInit(AppControlReceivedEventArgs e)
        {
            // A null event, a missing app control or an empty caller id stops initialization
            // before bixbyControl is touched.
            if (e == null || e.ReceivedAppControl == null)
            {
                Logger.Error("Invalid e or e.ReceivedAppControl");
                return false;
            }

            if (string.IsNullOrEmpty(e.ReceivedAppControl.CallerApplicationId))
            {
                Logger.Error("");
                return false;
            }

            // bixbyControl is created once and reused by every later app control.
            if (bixbyControl == null)
            {
                Logger.Debug("");
                bixbyControl = new BixbyControlForChannelList();
            }

            Logger.Debug("CallerApplicationId: " + e.ReceivedAppControl.CallerApplicationId);

            // True only when PreInitializeBixby accepts this caller id; the caller then runs
            // InitializeBixby.
            if (bixbyControl.PreInitializeBixby(e.ReceivedAppControl.CallerApplicationId))
            {
                Logger.Debug("");
                return true;
            }

            return false;
        }

        private void AppExitCallback(object eventData, object userData)
        {
            Logger.Debug("");
            Exit();
        }

        private void AppMinimalizeCallback(object eventData, object userData)
        {
            Logger.Debug("Hide from main thread begin");

            // channelListApp.OnMinimize is handed to ToUIThreadPost, while the window is lowered
            // directly in this callback; the app is lowered rather than hidden or exited.
            ToUIThreadPost(() => {
                channelListApp.OnMinimize();
            });
            Window.Instance.Lower();

            Logger.Debug("Hide from main thread end");
        }

        //bixby start
        private void BixbyAppRestartCallback(object eventData, object userData)
        {
            Logger.Debug("bixby: restart app");

            // Only string event data is used: it goes out as the "bixby_open" extra, the key
            // ProcessBixbyCmd reads, in a new launch. Any other type is only logged.
            if (eventData is string param)
            {
                Logger.Debug("bixby: Restart channel list with param: " + param);
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("bixby_open", param);
                AppLauncher.LaunchApp("com.quavilor.tv.channel-list", parameters, "");
                hiddenByBixby = false;
            }
            else
            {
                Logger.Error("bixby: unsupported event data");
            }
        }
        //bixby stop

        private void MuteVideoAsync(object eventData, object userData)
        {
            Logger.Debug($"eventData={eventData}");
            // Non-bool event data is ignored; a bool is applied through Utils.MuteVideo from
            // ToUIThreadPost.
            if (eventData is bool mute)
            {
                ToUIThreadPost(()=>{
                    Utils.MuteVideo(mute, true);
                });
            }
        }

        private static void Main(string[] args)
        {
            Logger.Performance("[BEGIN]Main()");

            Streamline.AnnotateSetup();
            // IsUsingXaml is set before the Program instance is created.
            FluxApplication.IsUsingXaml = true;

            Logger.Performance("[BEGIN] - ComponentEntry.PreInitializeAsync");
            // Component preloading starts here with the menu icon resource path, and OnCreate
            // finishes it with ComponentEntry.Initialize.
            ComponentEntry.PreInitializeAsync(CLResourceUtility.GetResourcePath(CLResourceUtility.Resources.Image_Icon_3_1_Menu));
            Logger.Performance("[END] - ComponentEntry.PreInitializeAsync");

            Logger.Performance("[BEGIN] - Creating Program");
            Program app = new Program();
            Logger.Performance("[END] - Creating Program");

            Streamline.AnnotateChannelColor((uint)Streamline.StreamlineTag.RunToOnCreate, Streamline.AnnotateColor.Gold, "app.Run to OnCreate");

            // The probe starts before Run, so it overlaps framework startup until OnCreate waits
            // on it.
            app.IsChannelListSupportedLauncher();

            app.Run(args);
            Logger.Performance("[END]Main()");
        }
    }
}
