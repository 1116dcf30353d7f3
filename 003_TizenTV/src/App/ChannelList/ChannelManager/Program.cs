/*
 * Entry point and lifecycle host for the channel manager UI, built on the Tizen NUI and FLUX
 * application model. OnCreate sets up the shared context, window and locale, then builds a
 * ChannelManagerApp that owns the view and data, passing it the view model and button manager.
 * Startup work is split across callbacks: OnResume only marks that resume work is pending, and
 * that work runs on the next window focus gain. App-control launches can hide the window until a
 * voice-assistant response arrives. Exit requests arrive as APP_EXIT events, and pausing always
 * ends the process.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using Tizen.Applications;
using static Tizen.Log;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.App.ChannelList.Common;
using Tizen.TV.Broadcast;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using static Tizen.TV.App.ChannelList.Common.CLResourceUtility;
using static Tizen.TV.App.ChannelList.Common.EventManager;
using static Tizen.TV.App.ChannelList.Common.TVSUtil;
using static Tizen.TV.App.ChannelList.Common.Utils;
using static Tizen.TV.FLUX.Component.ComponentEntry;
using static Tizen.TV.FLUX.FluxApplication;

namespace Tizen.TV.App.ChannelList.ChannelManager
{
    internal class Program : FluxApplication
    {
        private ChannelListViewModel channelListViewModel;
        private ButtonManager buttonManager;
        private ChannelManagerApp channelManagerApp;
        private BixbyControlForManager bixbyControl = null;
        /// <summary>
        /// Set by OnResume and cleared by the next focus gain, so AfterOnResume runs once per
        /// resume, and only after the window actually has focus.
        /// </summary>
        private bool applyAfterOnResume = false;
        /// <summary>
        /// True while the window is hidden because an assistant launched the app; a later app
        /// control or assistant response shows it again and clears this flag.
        /// </summary>
        private bool hiddenByBixby = false;
        /// <summary>
        /// Stays true until the first AfterOnResume or the first assistant-caller launch, so the
        /// hide-on-launch path in OnAppControlReceived can only apply to the first launch.
        /// </summary>
        private bool firstLaunch = true;


        public Program() : base(NUIApplication.WindowMode.Opaque) { }

        private void InitLocale()
        {
            Logger.Performance("[BEGIN] - InitLocale");

            // The menu-language setting drives the initial culture; a null or empty value leaves
            // both resource cultures unchanged.
            string menuLanguage = Tizen.TV.System.Vconf.GetString("db/menu_widget/language");
            Logger.Debug("menuLanguage=" + menuLanguage);
            SetLocale(menuLanguage);

            Logger.Debug("end");

            Logger.Performance("[END] - InitLocale");
        }

        private void SetLocale(in string locale)
        {
            Logger.Debug("start");

            // A null or empty locale is ignored entirely, so the text resources keep whatever
            // culture they already had.
            if (!string.IsNullOrEmpty(locale))
            {
                try
                {
                    // Both resource sets get the same converted culture, so the manager's own
                    // strings and the shared channel-list strings never show mixed languages.
                    string dotnetLocale = Tizen.TV.Application.Utility.LanguageUtil.ConvertTizenLocaleToDotnetLocale(locale);
                    ChannelManagerTextResources.TextResources.Resources.Culture = new global::System.Globalization.CultureInfo(dotnetLocale);
                    ChannelListTextResources.TextResources.Resources.Culture = new global::System.Globalization.CultureInfo(dotnetLocale);
                }
                catch
                {
                    Logger.Error("Failed to change Culture. restart required.");
                    ChannelManagerTextResources.TextResources.Resources.Culture = new global::System.Globalization.CultureInfo("en-US");
                    ChannelListTextResources.TextResources.Resources.Culture = new global::System.Globalization.CultureInfo("en-US");
                }
            }

            Logger.Debug("end");
        }

        protected override void OnLocaleChanged(LocaleChangedEventArgs e)
        {
            Logger.Performance("[BEGIN] - OnLocaleChanged");

            Logger.Debug("e=" + e.Locale);

            // The OnLocaleChanged method is called when app receives the change locale event
            // App can switch resources (images, strings, etc...) for new locale
            // Or change layout according to new locale
            base.OnLocaleChanged(e);
            // Resource cultures must be updated before channelManagerApp.OnLocaleChanged, so any
            // text it reloads comes from the new culture.
            SetLocale(e.Locale);

            // This is not null-checked, so it relies on OnCreate having already built
            // channelManagerApp.
            channelManagerApp.OnLocaleChanged();

            Logger.Debug("end");

            Logger.Performance("[END] - OnLocaleChanged");
        }

        protected override void OnCreate()
        {
            Logger.Performance("[BEGIN]Program.OnCreate()");
            // The shared context and application must be registered before anything below uses
            // TVSUtil helpers.
            TVSUtil.SetContext((Tizen.TV.App.ChannelList.Common.AppContext)"com.quavilor.tv.channel-manager");
            TVSUtil.SetApplication(this);
            VisualFactory.Instance.UsePreCompiledShader();
            Logger.Debug("VisualFactory.Instance.UsePreCompiledShader");

            // The view model and button manager are created before base.OnCreate. The button
            // manager is bound to this same view model instance, which is later handed to
            // channelManagerApp.
            channelListViewModel = new ChannelListViewModel(CLViewType.ManagableSatellite);

            buttonManager = new ButtonManager(channelListViewModel);

            Logger.Fatal("------->");

            Logger.Fatal("before base.OnCreate");
            base.OnCreate();
            Logger.Fatal("after base.OnCreate");

            Logger.Performance("[BEGIN] - OnCreate::ComponentEntry.Initialize");
            // Component initialization runs after base.OnCreate, so the FLUX application is set up
            // before components are used.
            ComponentEntry.Initialize();
            Logger.Fatal("after ComponentEntry.Initialize");
            Logger.Performance("[END] - OnCreate::ComponentEntry.Initialize");

            // EventManager needs the app reference before RegisterEvents, so callbacks reach this
            // instance.
            EventManager.Instance.App = this;

            Logger.Performance("[BEGIN] - Events and Window.Instance");
            RegisterEvents();

            Window.Instance.Title = "ChannelManager";

            Window.Instance.AddAvailableOrientation(Window.WindowOrientation.Landscape);
            Window.Instance.AddAvailableOrientation(Window.WindowOrientation.Portrait);
            Window.Instance.AddAvailableOrientation(Window.WindowOrientation.LandscapeInverse);
            Window.Instance.AddAvailableOrientation(Window.WindowOrientation.PortraitInverse);

            // Auxiliary hints are window-manager key/value requests; the second one turns
            // compositor window effects off.
            Window.Instance.AddAuxiliaryHint("wm.tvs.win.use.tvs", "1");
            Window.Instance.AddAuxiliaryHint("wm.comp.win.effect.enable", "0");
            Logger.Debug("wm.comp.win.effect.enable 0");

            // Focus changes drive the resume work: see Instance_FocusChanged.
            Window.Instance.FocusChanged += Instance_FocusChanged;
            Logger.Performance("[END] - Events and Window.Instance");

            // Locale is set before ChannelManagerApp is constructed, so any text it resolves while
            // building the view uses the menu language.
            InitLocale();

            Logger.Debug("");

            Logger.Performance("[BEGIN] - ChannelManagerApp");
            channelManagerApp = new ChannelManagerApp();
            Logger.Performance("[END] - ChannelManagerApp");

            // The launch stopwatch restarts just before the view model is attached and the view is
            // built, so its timing covers those steps and LoadData.
            channelManagerApp.LaunchWatch.Restart();

            Logger.Performance("[BEGIN] - SetChannelListViewModel");
            channelManagerApp.SetChannelListViewModel(channelListViewModel);
            channelManagerApp.SetButtonManager(buttonManager);
            Logger.Performance("[END] - SetChannelListViewModel");

            Logger.Performance("[BEGIN] - CreateView");
            // CreateView must precede LoadData, since the loaded data needs a view to display in.
            channelManagerApp.CreateView();
            Logger.Performance("[END] - CreateView");

            TTSManager.Instance.IsTTSTurnedOn();

            Logger.Performance("[BEGIN] - LoadData");
            channelManagerApp.LoadData();
            Logger.Performance("[END] - LoadData");

            Logger.Debug("");
            Logger.Fatal("-------<");
            Logger.Performance("[END]Program.OnCreate()");
        }

        private void RegisterEvents()
        {
            EventManager.Instance.RegisterEvent(Event.APP_EXIT, AppExitCallback);
            EventManager.Instance.RegisterEvent(Event.BIXBY_APP_RESTART, BixbyAppRestartCallback);
            EventManager.Instance.RegisterEvent(Event.BIXBY_AFTER_RESPONSE_SENT, BixbyAfterResponseSentCallback);
        }

        /// <summary>
        /// Acts only when the caller of this app is the current default assistant. If the response
        /// is non-null and the avoid-close flag is set, the window is re-shown; otherwise an
        /// APP_EXIT event with the BixbyFinished variant is sent, which reaches AppExitCallback.
        /// </summary>
        private void BixbyAfterResponseSentCallback(object eventData, object userData)
        {
            Logger.Debug("bixby:");
            if (BixbyControl.GetCurrentDefaultAssistantAppID().Equals(channelManagerApp.CallerApplicationId))
            {
                BixbyResponse bixbyResponse = eventData as BixbyResponse;

                if (bixbyResponse != null && BixbyControl.AvoidCloseAppOnBixby == true)
                {
                    if (!Window.Instance.IsVisible())
                    {
                        Window.Instance.Show();
                        hiddenByBixby = false;
                    }
                    Logger.Debug("bixby: avoid close app on bixby response");
                }
                else
                {
                    Logger.Debug("bixby: app exit");
                    EventManager.Instance.SendEvent(Event.APP_EXIT, ExitEventVariant.BixbyFinished);
                }
            }
        }

        /// <summary>
        /// Unregisters the three handlers from RegisterEvents, in reverse order.
        /// </summary>
        private void UnregisterEvents()
        {
            EventManager.Instance.UnregisterEvent(Event.BIXBY_AFTER_RESPONSE_SENT, BixbyAfterResponseSentCallback);
            EventManager.Instance.UnregisterEvent(Event.BIXBY_APP_RESTART, BixbyAppRestartCallback);
            EventManager.Instance.UnregisterEvent(Event.APP_EXIT, AppExitCallback);
        }

        /// <summary>
        /// On gaining focus this reclaims the AV session, runs any pending resume work and unmutes
        /// video. On losing focus it sends KEY_HANDLING_TIMEOUT.
        /// </summary>
        private void Instance_FocusChanged(object sender, Window.FocusChangedEventArgs e)
        {
            Logger.Debug($"Focus changed e.FocusGained={e.FocusGained}");
            if (e.FocusGained)
            {
                Logger.Debug($"Focus gained, applyAfterOnResume={applyAfterOnResume}");

                // The AV session is taken before AfterOnResume, so the channel loading that
                // follows runs with the session active.
                ControlTvsAVSession(true);

                if (applyAfterOnResume)
                {
                    applyAfterOnResume = false;
                    AfterOnResume();
                }

                Logger.Performance("WindowFocusGained");
                Logger.Performance("UnmuteVideo start");
                MuteVideo(false, true);
                Logger.Performance("UnmuteVideo end");
            }
            else
            {
                Logger.Debug("Focus lost. Doing nothing");
                EventManager.Instance.SendEvent(Event.KEY_HANDLING_TIMEOUT, null);
            }
        }

        protected override void OnResume()
        {
            Logger.Fatal("------->");

            Logger.Performance("[BEGIN]OnResume");
            
            base.OnResume();

            Logger.Performance("[BEGIN] - RestoreApp");
            // Null-conditional because OnResume can arrive without a created channelManagerApp.
            // The pending flag is set regardless.
            channelManagerApp?.OnResume();
            Logger.Performance("[END] - RestoreApp");
            applyAfterOnResume = true;
            Logger.Fatal("-------<");

            Logger.Performance("[END]OnResume");
        }

        /// <summary>
        /// Runs once per resume from the focus handler. It reloads channels, applies first-focus
        /// handling, then logs a KPI event with the current category's display text and the view
        /// model's item count, for example "5" for five items.
        /// </summary>
        public void AfterOnResume()
        {
            Logger.Debug("Start");

            channelManagerApp.AfterOnResume();
            Logger.Performance("[BEGIN] - LoadChannels");
            channelManagerApp.LoadChannels(false);
            Logger.Performance("[END] - LoadChannels");

            channelManagerApp.FirstFocusGained();

            LogKPI.Instance.LogKPIEvent(LogKPI.Event.CHANNEL_MANAGER_SHOWN_TO_USER, Utils.GetTextFromSIDOrEnterSID(CategoryCache.CurrentCategory.categoryName), channelListViewModel.ItemCount().ToString(), "");

            Logger.Debug("End");

            // Cleared here so a later app control from the assistant no longer triggers the
            // hide-on-launch path.
            firstLaunch = false;
        }

        /// <summary>
        /// Pausing always ends the app. The AV session is released before Exit, and cleanup
        /// continues in OnTerminate.
        /// </summary>
        protected override void OnPause()
        {
            Logger.Fatal("------->");

            base.OnPause();

            channelManagerApp.OnPause();

            ControlTvsAVSession(false);

            this.Exit();

            Logger.Fatal("<-------");
        }

        protected override void OnTerminate()
        {
            Logger.Performance("[BEGIN]Program.OnTerminate()");

            Logger.Fatal("------->");

            // Both objects are created in OnCreate but may be null if termination comes first.
            // Nulling them after Dispose prevents a second dispose.
            if (channelManagerApp != null)
            {
                channelManagerApp.Dispose();
                channelManagerApp = null;
            }
            else
                Logger.Error("Strange channelManagerApp is null");

            if (channelListViewModel != null)
            {
                channelListViewModel.Dispose();
                channelListViewModel = null;
            }
            else
            {
                Logger.Error("Strange channelListViewModel is null");
            }
            
            // The AV session is released again here, so termination without a prior pause still
            // gives it up.
            ControlTvsAVSession(false);
            // Component cleanup comes before base.OnTerminate, the reverse of the initialize order
            // in OnCreate.
            ComponentEntry.CleanUp();
            base.OnTerminate();

            Logger.Fatal("-------<");
            Logger.Performance("[END]Program.OnTerminate()");
        }


        [SuppressMessage("Using is required and during runtime it will be disposed ", "CA2000:Dispose objects before losing scope")]
        protected override void OnAppControlReceived(AppControlReceivedEventArgs e)
        {
            base.OnAppControlReceived(e);
            //Applying app control information to access it from wherever needed
            Logger.Debug("e.ReceivedAppControl.CallerApplicationId=" + e.ReceivedAppControl.CallerApplicationId);

            if (channelManagerApp != null)
            {
                Logger.Debug("channelManagerApp is present");
                // Only the first caller is kept; later app controls from other callers do not
                // overwrite it, and assistant checks elsewhere compare against this stored id.
                if (channelManagerApp.CallerApplicationId == null)
                {
                    channelManagerApp.CallerApplicationId = e.ReceivedAppControl.CallerApplicationId;
                }

                Logger.Debug("ReceivedAppControl.ExtraData.GetKeys");
                if (e.ReceivedAppControl.ExtraData != null)
                {
                    foreach (string key in e.ReceivedAppControl.ExtraData?.GetKeys())
                    {
                        Logger.Debug("Key=" + key);
                    }

                    // An optional "year" extra is passed on to SetYear when present; a missing key
                    // leaves the year untouched.
                    if (e.ReceivedAppControl.ExtraData.TryGet("year", out string yearStr))
                    {
                        Logger.Debug("year=" + yearStr);
                        SetYear(yearStr);
                    }
                }

                // On a first launch by the default assistant, the window is hidden until an
                // assistant response arrives. On any other app control, a window hidden this way
                // is shown again.
                if (firstLaunch && channelManagerApp.CallerApplicationId == BixbyControl.GetCurrentDefaultAssistantAppID())
                {
                    Logger.Debug("bixby: Executed from bixby - hide app and wait for bixby command");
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

                // Assistant control is created lazily and initialized only if pre-initialization
                // with the caller id succeeds. Each app control with a non-empty caller repeats
                // this.
                if (ProcessBixbyInit(e))
                {
                    Logger.Debug("bixby: bixbyControl Initialize");
                    bixbyControl.InitializeBixby();
                }
                else
                {
                    Logger.Error("bixby: bixbyControl Initialize failed");
                }
            }
            else
            {
                Logger.Error("channel manager app is not created");
            }
        }

        /// <summary>
        /// Returns false for null arguments or an empty caller id, and true only when
        /// PreInitializeBixby accepts the caller. The control object is created once and reused
        /// across calls.
        /// </summary>
        private bool ProcessBixbyInit(AppControlReceivedEventArgs e)
        {
            if (e == null || e.ReceivedAppControl == null)
            {
                Logger.Error("bixby: Invalid AppControlReceivedEventArgs or AppControlReceivedEventArgs.ReceivedAppControl");
                return false;
            }

            if (string.IsNullOrEmpty(e.ReceivedAppControl.CallerApplicationId))
            {
                Logger.Error("bixby:");
                return false;
            }


            if (bixbyControl == null)
            {
                Logger.Debug("bixby:");
                bixbyControl = new BixbyControlForManager();
            }

            Logger.Debug("bixby: CallerApplicationId: " + e.ReceivedAppControl.CallerApplicationId);
            if (bixbyControl.PreInitializeBixby(e.ReceivedAppControl.CallerApplicationId) == true)
            {
                Logger.Debug("bixby:");
                return true;
            }

            return false;
        }

        /// <summary>
        /// Video is muted first. ProcessExitVariant then decides from the event data whether exit
        /// must wait; when it need not, the video-hiding and AV-session release run on a pool
        /// thread and Exit is called at once without awaiting them.
        /// </summary>
        private void AppExitCallback(object eventData, object userData)
        {
            Logger.Debug("");
            Utils.MuteVideo(true, false);
            bool waitForExit = channelManagerApp.ProcessExitVariant(eventData);
            Logger.Debug($"waitForExit={waitForExit}");

            if (!waitForExit)
            {
                Task task = Task.Run(() =>  // To avoid blocking UI thread on Exit
                {
                    Utils.SetTvsVideoInvisible();
                    Utils.ControlTvsAVSession(false);
                    return Task.CompletedTask;
                });

                Exit();
            }
        }

        /// <summary>
        /// Only checks and logs the restart option; no restart is performed here.
        /// </summary>
        private void BixbyAppRestartCallback(object eventData, object userData)
        {
            Logger.Debug("bixby: restart app");

            if (eventData is BixbyHelper.RestartOption)
            {
                var restartOption = (BixbyHelper.RestartOption)eventData;
                Logger.Debug($"bixby: Restart channel list with param: {restartOption}");
            }
            else
            {
                Logger.Error("bixby: unsupported event data");
            }
        }

        static void LogUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // Strips the build-root prefix from the exception text, so logged stack paths are
            // shorter.
            Logger.Fatal(e.ExceptionObject?.ToString()?.Replace("/home/abuild/rpmbuild/BUILD", "..."));
        }

        private static void Main(string[] args)
        {
            Logger.Performance("[BEGIN]Main()");

            // These static settings and the handler are set before any application object exists,
            // so they cover everything that follows, including construction.
            IsUsingXaml = true;
            Utils.GroupProcesses("org.tizen.tv-viewer", "com.quavilor.tv.channel-manager");
            AppDomain.CurrentDomain.UnhandledException += LogUnhandledException;

            Logger.Performance("[BEGIN] - ComponentEntry.PreInitializeAsync");
            // Style resources from the resource path are pre-initialized before the Program is
            // constructed and Run starts the lifecycle.
            ComponentEntry.PreInitializeAsync(GetResourcePath(Resources.StyleResourceDirectory));
            Logger.Performance("[END] - ComponentEntry.PreInitializeAsync");

            Logger.Performance("[BEGIN] - Creating Program");
            var app = new Program();
            Logger.Performance("[END] - Creating Program");

            // Run blocks until the app exits; the final performance mark is logged afterward.
            app.Run(args);
            Logger.Performance("[END]Main()");
        }
    }
}
