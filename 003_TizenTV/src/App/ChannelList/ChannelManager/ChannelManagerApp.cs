/*
 * Runs the channel-manager screen on a TV: it builds the layout and view models, reacts to
 * remote-control keys and app-wide events, and decides which app to launch on exit. The
 * constructor captures the main synchronization context and hooks the two timers. CreateView
 * builds the layout, creates the category view model, starts a background preload and binds the
 * views; LoadData and ApplyDataToViews then fill them, and AfterOnResume shows the picture window.
 * OnResume and OnPause are mirror images: they grab or release keys, register or drop event
 * handlers, and create or destroy button handlers. Focus changes restart a program-info timer and
 * a tune timer, whose callbacks post back to the main thread to refresh the picture window and
 * program info. SetChannelListViewModel and SetButtonManager must be called before CreateView,
 * because CreateViews and SetViews use both objects without checking for null.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.App.ChannelList.Common;
using Tizen.TV.App.Utility;
using Tizen.TV.Application.Window;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Settings;
using Key = Tizen.NUI.Key;
using Tizen.TV.System;

namespace Tizen.TV.App.ChannelList.ChannelManager
{
    /// <summary>
    /// Instance fields hold the view models and timers for one app run. The static members (layout,
    /// popups, number input, app state, preview category, sync context) are read directly by other
    /// classes, so their lifetime follows Dispose rather than the instance.
    /// </summary>
    public class ChannelManagerApp
    {
        // For TTSLogic frequent editing purpose, please do not merge
        public static Category PreviewCategory = null;

        /// <summary>
        /// Created lazily on the first key-down in KeyEvent. It is disposed and set to null on
        /// rotation, on a high-contrast change and in Dispose, so the next key press builds a fresh
        /// one on the current default layer.
        /// </summary>
        private static NumberInput numberInput = null;
        /// <summary>
        /// Created lazily by the PopupManager getter. Dispose sets it back to null, so any later
        /// access creates a new manager.
        /// </summary>
        private static PopupManager popupManager = null;
        /// <summary>
        /// Replaced on every SetViews call, after the previous instance has been unlinked by
        /// passing null to it.
        /// </summary>
        private PIGInfoViewModel pigInfoViewModel = null;
        /// <summary>
        /// Replaced in SetViews like pigInfoViewModel. It is used with ?. in some handlers and
        /// without it in others, so those handlers assume SetViews has already run.
        /// </summary>
        private ProgramInfoViewModel programInfoViewModel = null;
        private CategoryViewModel categoryViewModel = null;
        private ChannelListViewModel channelListViewModel = null;
        /// <summary>
        /// Exists only between OnResume, which creates it, and OnPause, which deactivates, disposes
        /// and clears it.
        /// </summary>
        private IButtonHandlerController buttonHandlers = null;
        private HighContrast highContrast = new HighContrast();
        /// <summary>
        /// Set by the OPTION_LIST_VISIBLE and OPTION_LIST_HIDDEN handlers. While it is true,
        /// KeyEvent does not pass keys to numberInput.
        /// </summary>
        private bool optionListVisible = false;
        /// <summary>
        /// Shared, mutable app state read by button visibility logic. UpdateAppArguments and
        /// UpdateAppArgumentsForFocusedItems overwrite single fields, and only a changed value
        /// triggers a button refresh. The positional constructor values are the state before any
        /// selection.
        /// </summary>
        static private AppStateArguments appStateArguments = new AppStateArguments(
            0,
            false,
            true,
            false,
            false,
            false,
            false,
            false,
            SignalUtils.ChannelType.UNKNOWN,
            false);
        private ButtonManager buttonManager = null;
        public string CallerApplicationId = null;
        /// <summary>
        /// 3000 is the delay handed to TuneTimer. When it elapses after a focus change,
        /// TuneTimerElapsed makes the focused channel the current service.
        /// </summary>
        private TuneTimer tuneTimer = new TuneTimer(3000);
        /// <summary>
        /// This delay is smaller than the tune timer's, so the focused channel's program info
        /// refreshes before the channel is tuned.
        /// </summary>
        private ProgramInfoTimer programInfoTimer = new ProgramInfoTimer(650);
        /// <summary>
        /// Static so that static BeginInvokeOnMainThread can post work to the thread that ran the
        /// constructor.
        /// </summary>
        static private SynchronizationContext AppSyncContext;
        /// <summary>
        /// True only while WindowResized swaps layouts. ChannelListLostFocusEvent checks it so that
        /// focus lost during the rebuild does not touch the timers.
        /// </summary>
        private bool rotationChange = false;
        /// <summary>
        /// While true, focus changes and timer callbacks do nothing, and an entered number moves
        /// the channel instead of tuning.
        /// </summary>
        private bool editModeOn = false;
        /// <summary>
        /// OnPause logs its elapsed time as whole seconds: for example, 12.9 s is truncated to
        /// "12".
        /// </summary>
        public Stopwatch LaunchWatch = new Stopwatch();
        /// <summary>
        /// AfterOnResume skips SetViews and LoadData on its first call, because the launch path has
        /// already built and loaded the views. Later resumes rebuild them.
        /// </summary>
        private bool firstLaunch = true;
        private TVSMonitor tvsMonitor = new TVSMonitor();

        // For TTSLogic frequent editing purpose, please do not merge
        public static LayoutManager LayoutManager = null;

        /// <summary>
        /// Returns the single shared instance, not a copy, so callers see every later update.
        /// </summary>
        public static AppStateArguments AppStateArguments
        {
            get { return appStateArguments; }
        }

        public static PopupManager PopupManager
        {
            get
            {
                // Lazy creation means the first access, from any caller, makes the instance. After
                // Dispose nulls the field, the next access creates a new one.
                if (popupManager == null)
                {
                    popupManager = new PopupManager();
                }
                return popupManager;
            }
        }

        public static bool IsActiveNumberInput
        {
            get
            {
                // Comparing the nullable result with true yields false both when numberInput is
                // null and when it is inactive.
                return numberInput?.IsActive() == true;
            }
        }

        public ChannelManagerApp()
        {
            // Set the syncontext as captured during the ctor (should be main context)
            AppSyncContext = SynchronizationContext.Current;
            tuneTimer.TimerElapsed += TuneTimerElapsed;
            programInfoTimer.TimerElapsed += ProgramInfoTimerElapsed;
            ChannelUtils.DisablePIP();

            CustomColorPreset.RegisterCustomColorPresets();
        }

        /// <summary>
        /// Handlers are removed first so no event reaches an object that is disposed further down.
        /// Static fields are set to null so a later instance or getter can recreate them.
        /// </summary>
        public void Dispose()
        {
            Logger.Debug("------------- start");

            UnregisterEvents();

            if (popupManager != null)
            {
                popupManager.Dispose();
                popupManager = null;
            }

            if (LayoutManager != null)
            {
                LayoutManager.Dispose();
                LayoutManager = null;
            }

            if (channelListViewModel != null)
            {
                channelListViewModel.Dispose();
                channelListViewModel = null;
            }

            if (categoryViewModel != null)
            {
                categoryViewModel.Dispose();
                categoryViewModel = null;
            }

            if (numberInput != null)
            {
                numberInput.Dispose();
                numberInput = null;
            }
            ChannelUtils.Dispose();

            Logger.Debug("------------- end");
        }

        /// <summary>
        /// Needs LayoutManager and both view models to exist. The key handler attaches to the
        /// current root layout, and the event-manager handlers bind to the current view-model
        /// instances. Called from OnResume.
        /// </summary>
        private void RegisterEvents()
        {
            Logger.Debug("------------- start");
            Window.Instance.Resized += WindowResized;
            LayoutManager.MainLayout.RootLayout.KeyEvent += KeyEvent;
            highContrast.RegisterEvent();
            EventManager.Instance.RegisterEvent(Event.HIGH_CONTRAST, HighContrastChanged);
            RegisterEventManagerEvents();
            Logger.Debug("------------- end");
        }

        /// <summary>
        /// Kept separate from the window, key and contrast hooks so OnAddChannelsPopupShow and
        /// OnAddChannelsPopupHide can drop and restore exactly this set. Both
        /// UPDATE_CURRENT_CHANNEL_VIEW and UPDATE_PROGRAM_INFO go to UpdateCurrentChannelView.
        /// </summary>
        private void RegisterEventManagerEvents()
        {
            Logger.Debug("start");
            EventManager.Instance.RegisterEvent(Event.NUMBER_ENTERED, NumberEntered);
            EventManager.Instance.RegisterEvent(Event.ORIENTATION_CHANGED, AppOrientationChanged);
            EventManager.Instance.RegisterEvent(Event.CHANNEL_LIST_SELECTION_CHANGED, OnChannelListSelectionChanged);
            EventManager.Instance.RegisterEvent(Event.FOCUSED_CHANNEL_CHANGED, FocusedChannelChangedEvent);
            EventManager.Instance.RegisterEvent(Event.CHANNEL_ACTIVATED, ChannelActivatedEvent);
            EventManager.Instance.RegisterEvent(Event.CHANNEL_LIST_LOST_FOCUS, ChannelListLostFocusEvent);
            EventManager.Instance.RegisterEvent(Event.CATEGORY_CHANGED, CategoryChangedEvent);
            EventManager.Instance.RegisterEvent(Event.PREVIEW_CATEGORY_CHANGED, PreviewCategoryChangedEvent);
            EventManager.Instance.RegisterEvent(Event.FOCUS_TO_FIRST_BUTTON, FocusToFirstButtonEvent);
            EventManager.Instance.RegisterEvent(Event.UPDATE_CURRENT_CHANNEL_VIEW, UpdateCurrentChannelView);
            EventManager.Instance.RegisterEvent(Event.OPTION_LIST_VISIBLE, OptionListVisibleEvent);
            EventManager.Instance.RegisterEvent(Event.OPTION_LIST_HIDDEN, OptionListHiddenEvent);
            EventManager.Instance.RegisterEvent(Event.ALL_CHANNELS_DELETED, AllChannelsDeleted);
            EventManager.Instance.RegisterEvent(Event.SHOW_NO_CHANNELS, ShowNoChannels);
            EventManager.Instance.RegisterEvent(Event.HIDE_NO_CHANNELS, HideNoChannels);
            // These handlers are bound to the view-model instances present at registration.
            // Unregistering matches them by instance, so channelListViewModel and
            // categoryViewModel must still be the same objects when UnregisterEventManagerEvents
            // runs.
            EventManager.Instance.RegisterEvent(Event.ADD_CHANNELS_POPUP_SHOW, channelListViewModel.ChannelItemIsVisible);
            EventManager.Instance.RegisterEvent(Event.ADD_CHANNELS_POPUP_HIDE, channelListViewModel.ChannelItemIsNotVisible);
            EventManager.Instance.RegisterEvent(Event.FOCUS_CATEGORY, categoryViewModel.FocusCategory);
            EventManager.Instance.RegisterEvent(Event.FOCUS_FROM_BUTTON_TO_CHANNELLIST, SetFocusFromButton);
            EventManager.Instance.RegisterEvent(Event.UPDATE_PROGRAM_INFO, UpdateCurrentChannelView);
            EventManager.Instance.RegisterEvent(Event.BUTTON_HANDLER_REQUEST_BUTTON_FOCUS, SetFocusOnButtons);
            EventManager.Instance.RegisterEvent(Event.SET_EDIT_MODE_ON, SetEditModeOn);
            EventManager.Instance.RegisterEvent(Event.SET_EDIT_MODE_OFF, SetEditModeOff);
            EventManager.Instance.RegisterEvent(Event.ATSC3_INSECURE_FLAG_CHANGED, ATSC3InsecureFlagChanged);
            Logger.Debug("end");
        }


        /// <summary>
        /// Reverses RegisterEvents. LayoutManager is checked because Dispose can call this before
        /// CreateView has ever created a layout.
        /// </summary>
        private void UnregisterEvents()
        {
            Logger.Debug("------------- start");
            UnregisterEventManagerEvents();

            if (LayoutManager != null)
            {
                LayoutManager.MainLayout.RootLayout.KeyEvent -= KeyEvent;
            }
            Window.Instance.Resized -= WindowResized;
            highContrast.UnregisterEvent();
            EventManager.Instance.UnregisterEvent(Event.HIGH_CONTRAST, HighContrastChanged);
            Logger.Debug("------------- end");
        }

        /// <summary>
        /// Removes the same event and handler pairs that RegisterEventManagerEvents adds.
        /// </summary>
        private void UnregisterEventManagerEvents()
        {
            Logger.Debug("start");
            EventManager.Instance.UnregisterEvent(Event.HIDE_NO_CHANNELS, HideNoChannels);
            EventManager.Instance.UnregisterEvent(Event.SHOW_NO_CHANNELS, ShowNoChannels);
            EventManager.Instance.UnregisterEvent(Event.ALL_CHANNELS_DELETED, AllChannelsDeleted);
            EventManager.Instance.UnregisterEvent(Event.OPTION_LIST_HIDDEN, OptionListHiddenEvent);
            EventManager.Instance.UnregisterEvent(Event.OPTION_LIST_VISIBLE, OptionListVisibleEvent);
            EventManager.Instance.UnregisterEvent(Event.UPDATE_CURRENT_CHANNEL_VIEW, UpdateCurrentChannelView);
            EventManager.Instance.UnregisterEvent(Event.FOCUS_TO_FIRST_BUTTON, FocusToFirstButtonEvent);
            EventManager.Instance.UnregisterEvent(Event.PREVIEW_CATEGORY_CHANGED, PreviewCategoryChangedEvent);
            EventManager.Instance.UnregisterEvent(Event.CATEGORY_CHANGED, CategoryChangedEvent);
            EventManager.Instance.UnregisterEvent(Event.CHANNEL_LIST_LOST_FOCUS, ChannelListLostFocusEvent);
            EventManager.Instance.UnregisterEvent(Event.FOCUSED_CHANNEL_CHANGED, FocusedChannelChangedEvent);
            EventManager.Instance.UnregisterEvent(Event.CHANNEL_LIST_SELECTION_CHANGED, OnChannelListSelectionChanged);
            EventManager.Instance.UnregisterEvent(Event.ORIENTATION_CHANGED, AppOrientationChanged);
            EventManager.Instance.UnregisterEvent(Event.NUMBER_ENTERED, NumberEntered);
            EventManager.Instance.UnregisterEvent(Event.ADD_CHANNELS_POPUP_SHOW, channelListViewModel.ChannelItemIsVisible);
            EventManager.Instance.UnregisterEvent(Event.ADD_CHANNELS_POPUP_HIDE, channelListViewModel.ChannelItemIsNotVisible);
            EventManager.Instance.UnregisterEvent(Event.FOCUS_CATEGORY, categoryViewModel.FocusCategory);
            EventManager.Instance.UnregisterEvent(Event.FOCUS_FROM_BUTTON_TO_CHANNELLIST, SetFocusFromButton);
            EventManager.Instance.UnregisterEvent(Event.UPDATE_PROGRAM_INFO, UpdateCurrentChannelView);
            EventManager.Instance.UnregisterEvent(Event.BUTTON_HANDLER_REQUEST_BUTTON_FOCUS, SetFocusOnButtons);
            EventManager.Instance.UnregisterEvent(Event.SET_EDIT_MODE_ON, SetEditModeOn);
            EventManager.Instance.UnregisterEvent(Event.SET_EDIT_MODE_OFF, SetEditModeOff);
            EventManager.Instance.UnregisterEvent(Event.ATSC3_INSECURE_FLAG_CHANGED, ATSC3InsecureFlagChanged);
            Logger.Debug("end");
        }

        /// <summary>
        /// Must be called before CreateView, which binds this model to the layout and hands it to
        /// the preload thread.
        /// </summary>
        public void SetChannelListViewModel(ChannelListViewModel cvModel)
        {
            channelListViewModel = cvModel;
        }

        /// <summary>
        /// Must be called before CreateView, whose CreateViews step gives the layout's button list
        /// to this manager.
        /// </summary>
        public void SetButtonManager(ButtonManager cvModel)
        {
            buttonManager = cvModel;
        }

        /// <summary>
        /// Releases input first: button handlers, number input, grabbed keys and event handlers. It
        /// then invalidates the TV-state and category caches so OnResume reads fresh data. Finally
        /// it restores the settings-menu items, writes the vconf flag as 0, and stops the timers
        /// and the data monitor so no callback runs while paused.
        /// </summary>
        public void OnPause()
        {
            Logger.Debug("[START]");

            // The elapsed launch time is truncated toward zero before logging, so 59.99 s is
            // logged as "59".
            LogKPI.Instance.LogKPIEvent(LogKPI.Event.ON_PAUSE, Math.Truncate(LaunchWatch.Elapsed.TotalSeconds).ToString(), "","");

            DestroyButtonHandlers();

            Utils.NotifyChannelListUpdateByApp();

            LayoutManager.PIGInfoLayout?.DisconnectMediaComponent();

            numberInput?.Stop();

            UnGrabKeys();
            UnregisterEvents();

            TVSUtil.InvalidateTVState();
            TVSCache.Invalidate();
            CategoryCache.Invalidate();
            CategoryCache.InvalidateCurrentCategory();
            
            DisableMenuItem(false);
            SetChannelManagerOnVconfKey(0);

            Logger.Debug("[END]");

            programInfoTimer.Stop();
            tuneTimer.Stop();
            ChannelDataMonitor.Instance.Stop();
            ChannelDataMonitor.Instance.RemoveAll();
        }

        /// <summary>
        /// Mirrors OnPause: it grabs keys, registers events, creates button handlers, disables the
        /// settings items and writes the vconf flag as 1. It then shows the current service in the
        /// picture window and starts the data monitor.
        /// </summary>
        public void OnResume()
        {
            Logger.Debug("");

            GrabKeys();
            RegisterEvents();

            CreateButtonHandlers();

            DisableMenuItem(true);
            SetChannelManagerOnVconfKey(1);

            // Update PIP window with current service

            try
            {
                // A missing service raises NoChannelFound, which is logged and does not stop the
                // resume. A null result skips the update. pigInfoViewModel is used unchecked, so
                // SetViews must already have run.
                var currentChannel = ChannelCache.GetChannelItemData(TVSUtil.GetCurrentServiceId());

                if (currentChannel != null)
                {
                    pigInfoViewModel.UpdatePIGWindow(currentChannel);
                    if (programInfoViewModel != null)
                    {
                        programInfoViewModel.UpdateProgramInfo(currentChannel);
                    }
                }
            }
            catch (ChannelCache.NoChannelFound e)
            {
                Logger.Fatal(e.Message);
            }

            TTSManager.Instance.Init(TTSLogic.Instance);

            ChannelDataMonitor.Instance.Start();
        }

        private void FocusToFirstButtonEvent(object eventData, object userData)
        {
            FocusToFirstButton();
        }

        private void FocusToFirstButton()
        {
            buttonManager?.SetFocusOnButtons();
        }

        /// <summary>
        /// Static because it runs on the worker thread started in CreateView. The type patterns
        /// skip any argument that is null or of another type, so either load can be left out.
        /// </summary>
        static void PreloadTVSData(object _categoryViewModel, object _channelListViewModel)
        {
            Logger.Debug("start");
            if (_categoryViewModel is CategoryViewModel cvModel)
            {
               cvModel.StartLoadingCategories();
            }
            if (_channelListViewModel is ChannelListViewModel clModel)
            {
                clModel.StartLoadingChannels();
            }
            Logger.Debug("end");
        }

        /// <summary>
        /// Deactivate comes before Dispose. Setting the field to null makes a second call do
        /// nothing and lets CreateButtonHandlers start fresh.
        /// </summary>
        private void DestroyButtonHandlers()
        {
            Logger.Debug("Destroying old button handlers...");

            if (buttonHandlers != null)
            {
                Logger.Debug("Deactivating...");
                buttonHandlers.Deactivate();
                Logger.Debug("Disposing...");
                buttonHandlers.Dispose();
                buttonHandlers = null;
                Logger.Debug("Done...");
            }
        }

        private void CreateButtonHandlers()
        {
            // Create new one

            buttonHandlers = new ButtonHandlers(channelListViewModel, categoryViewModel);
            // OnHandlerAction mutes or unmutes app events around the add-channels popup; see
            // OnAddChannelsPopupShow.
            buttonHandlers.OnHandlerActionEvent += OnHandlerAction;

            Logger.Debug("Button handlers created.");
        }

        /// <summary>
        /// Rebinds the existing controller to the current view models without recreating it. It
        /// does nothing when no handlers exist.
        /// </summary>
        private void ResetButtonHandlers()
        {
            Logger.Debug("Resetting controller...");

            if (buttonHandlers != null)
            {
                buttonHandlers.ResetController(channelListViewModel, categoryViewModel);
            }

            Logger.Debug("Resetting controller ends");
        }

        /// <summary>
        /// The order matters. LayoutManager must exist before CreateViews reads its button list.
        /// categoryViewModel must exist before the preload thread reads it. SetViews must bind
        /// layouts before the callbacks point the models at LayoutManager methods. The preload
        /// thread runs alongside SetViews and the callback setup.
        /// </summary>
        public void CreateView()
        {
            Logger.Debug("------------- start");

            LayoutManager = new LayoutManager();
            CreateViews();

            // Create CategoryViewModel, preloading is executed in extra thread to not to block the main initialization process

            Logger.Performance("[BEGIN] - CategoryViewModel");

            categoryViewModel = new CategoryViewModel(CLViewType.Widget);
            // The lambda reads both fields when the thread runs, not when the lambda is created,
            // so both must already be assigned by this line.
            Thread PreloadThread = new Thread(() => PreloadTVSData(categoryViewModel , channelListViewModel));
            PreloadThread.Start();

            Logger.Performance("[END] - CategoryViewModel");

            Logger.Performance("[BEGIN] - SetViews");
            SetViews();
            Logger.Performance("[END] - SetViews");

            // Register events

            channelListViewModel.SetCallbacks(
                LayoutManager.SetFloatingChannelNumber,
                LayoutManager.SetSelectedIconOnOff,
                LayoutManager.SetMainIconShadow);
            categoryViewModel.SetCallbacks(LayoutManager.SetSelectedIconOnOff);

            Logger.Debug("------------- end");
        }

        /// <summary>
        /// Only the two add-channels popup actions are handled; every other action is ignored.
        /// </summary>
        private void OnHandlerAction(HandlerAction action, object data)
        {
            switch(action)
            {
                case HandlerAction.AddChannelsPopupHide:

                    OnAddChannelsPopupHide();

                    break;

                case HandlerAction.AddChannelsPopupShow:

                    OnAddChannelsPopupShow();

                    break;
            }
        }

        /// <summary>
        /// Returns nothing itself. The channel count from the view model is used only in the
        /// performance log.
        /// </summary>
        public void LoadChannels(bool notifyCollectionChanged)
        {
            Logger.Performance("[BEGIN] LoadChannels");

            var channelCount = channelListViewModel.LoadChannels(notifyCollectionChanged);

            Logger.Performance($"[END] LoadChannels - loaded {channelCount} channels");
        }


        /// <summary>
        /// After the categories load, PreviewCategory starts as the current category. With channels
        /// present, focus goes to the current channel; if TTS is in MainView mode and an item was
        /// focused, that item is spoken and the sub-option moves to NextEntry. With no channels,
        /// focus goes to the first button.
        /// </summary>
        public void LoadData()
        {
            Logger.Debug("------------- start");
            Logger.Performance("[BEGIN] LoadData");

            // This the start of the view

            categoryViewModel.LoadCategories();

            PreviewCategory = CategoryCache.CurrentCategory;

            if (channelListViewModel.ChannelItems.Count > 0)
            {
                int indexOfFocusedItem = channelListViewModel.SetFocusToCurrentChannel();
                if (TTSLogic.readContentOption == TTSLogic.ReadContentOption.MainView)
                {
                    Logger.Debug($"indexOfFocusedItem {indexOfFocusedItem}");
                    // SetFocusToCurrentChannel returns -1 when no item received focus, so there is
                    // nothing to speak.
                    if (indexOfFocusedItem != -1)
                    {
                        TTSManager.Instance.Speak(TTSLogic.ChannelItemText(channelListViewModel.ChannelItems[indexOfFocusedItem]));
                        TTSLogic.readContentSubOption = TTSLogic.ReadContentSubOption.NextEntry;
                    }
                }

            }
            else
            {
                Logger.Debug("No channels found. Focus to buttons instead.");
                FocusToFirstButton();
            }

            Logger.Debug("------------- test");
            Logger.Debug($"CheckSupportMinor={TVSUtil.CheckSupportMinor()}");
            Logger.Debug($"GetMinorSeparator={TVSUtil.GetMinorSeparator()}");
            Logger.Debug("------------- end");

            Logger.Performance("[END] LoadData");
        }

        /// <summary>
        /// Applies only categories. Channel items reach the views through the bindings set up in
        /// SetViews.
        /// </summary>
        public void ApplyDataToViews()
        {
            Logger.Debug("------------- start");

            Logger.Performance("[BEGIN] ApplyCategoriesToViews");

            // This the start of the view
            categoryViewModel.ApplyCategoriesToViews();

            Logger.Performance("[END] ApplyCategoriesToViews");

            Logger.Debug("------------- end");
        }

        /// <summary>
        /// Rebinds both view models to the current MainLayout and creates new picture and
        /// program-info view models. Each old one is first given null so it stops showing the
        /// previous channel. Button state is then recomputed from the current selection, even when
        /// MainLayout is missing.
        /// </summary>
        private void SetViews()
        {
            Logger.Debug("");


            if (LayoutManager.MainLayout != null)
            {
                // Add all to bindings
                channelListViewModel.BindLayout(LayoutManager);

                categoryViewModel.SetListView(LayoutManager.MainLayout.CategoryList, LayoutManager.MainLayout.FavoriteList);
                categoryViewModel.listOptionHandler = LayoutManager.MainLayout.GetListOption;

                if (pigInfoViewModel != null)
                {
                    Logger.Debug("Unlinking old pigInfoViewModel");
                    pigInfoViewModel.UpdatePIGWindow(null);
                }
                pigInfoViewModel = new PIGInfoViewModel(LayoutManager);

                if (programInfoViewModel != null)
                {
                    Logger.Debug("Unlinking old programInfoViewModel");
                    programInfoViewModel.UpdateProgramInfo(null);
                }
                programInfoViewModel = new ProgramInfoViewModel(LayoutManager);
            }
            else
            {
                Logger.Error("ChannelManagerLayout is null.");
            }
            // Update button manager - update states
            UpdateAppArguments(channelListViewModel.CheckedItems, channelListViewModel.ChannelItems);
        }

        /// <summary>
        /// Mutes the button manager, channel list and category view models, then drops the
        /// event-manager handlers. This keeps the screen behind the popup from reacting while the
        /// popup is open.
        /// </summary>
        private void OnAddChannelsPopupShow()
        {
            Logger.Debug("");

            buttonManager.MuteEvents();
            channelListViewModel.MuteEvents();
            categoryViewModel.MuteEvents();

            UnregisterEventManagerEvents();
        }

        /// <summary>
        /// Undoes OnAddChannelsPopupShow in reverse order: handlers are re-registered before the
        /// view models are unmuted.
        /// </summary>
        private void OnAddChannelsPopupHide()
        {
            Logger.Debug("");

            RegisterEventManagerEvents();

            categoryViewModel.UnmuteEvents();
            channelListViewModel.UnmuteEvents();
            buttonManager.UnmuteEvents();
        }

        internal static void BeginInvokeOnMainThread(Action action)
        {
            // Post is asynchronous, so the method returns at once and the action runs later on the
            // thread of the context captured in the constructor.
            AppSyncContext.Post(o => action(), null);
        }

        /// <summary>
        /// On every resume except the first, views are rebound and data reloaded, because OnPause
        /// invalidated the caches. It then shows the picture window, unmutes audio, re-initializes
        /// TTS and forces a layout update of the root view.
        /// </summary>
        public void AfterOnResume()
        {
            Logger.Debug("start");
            if (!firstLaunch)
            {
                SetViews();
                LoadData();
            }
            firstLaunch = false;

            pigInfoViewModel.ShowPIG();
            Utils.MuteAudio(false);

            TTSManager.Instance.Init(TTSLogic.Instance);

            LayoutManager.MainLayout.RootLayout.UpdateLayout();

            Logger.Debug("end");
        }

        /// <summary>
        /// Builds a new list of 25 key names on each call: ten digits, four arrows and 11 other
        /// keys, all exclusive. GrabKeys and UnGrabKeys use the same contents, so every grabbed key
        /// is released again.
        /// </summary>
        private List<KeyValuePair<string, TVKeyGrabModes>> GetKeyList()
        {
            return new List<KeyValuePair<string, TVKeyGrabModes>>()
            {
                new KeyValuePair<string, TVKeyGrabModes>("0", TVKeyGrabModes.Exclusive),
                new KeyValuePair<string, TVKeyGrabModes>("1", TVKeyGrabModes.Exclusive),
                new KeyValuePair<string, TVKeyGrabModes>("2", TVKeyGrabModes.Exclusive),
                new KeyValuePair<string, TVKeyGrabModes>("3", TVKeyGrabModes.Exclusive),
                new KeyValuePair<string, TVKeyGrabModes>("4", TVKeyGrabModes.Exclusive),
                new KeyValuePair<string, TVKeyGrabModes>("5", TVKeyGrabModes.Exclusive),
                new KeyValuePair<string, TVKeyGrabModes>("6", TVKeyGrabModes.Exclusive),
                new KeyValuePair<string, TVKeyGrabModes>("7", TVKeyGrabModes.Exclusive),
                new KeyValuePair<string, TVKeyGrabModes>("8", TVKeyGrabModes.Exclusive),
                new KeyValuePair<string, TVKeyGrabModes>("9", TVKeyGrabModes.Exclusive),
                new KeyValuePair<string, TVKeyGrabModes>("Up", TVKeyGrabModes.Exclusive),
                new KeyValuePair<string, TVKeyGrabModes>("Down", TVKeyGrabModes.Exclusive),
                new KeyValuePair<string, TVKeyGrabModes>("Left", TVKeyGrabModes.Exclusive),
                new KeyValuePair<string, TVKeyGrabModes>("Right", TVKeyGrabModes.Exclusive),
                new KeyValuePair<string, TVKeyGrabModes>("XF86RaiseChannel", TVKeyGrabModes.Exclusive),
                new KeyValuePair<string, TVKeyGrabModes>("XF86LowerChannel", TVKeyGrabModes.Exclusive),
                new KeyValuePair<string, TVKeyGrabModes>("Return", TVKeyGrabModes.Exclusive),
                new KeyValuePair<string, TVKeyGrabModes>("XF86Back", TVKeyGrabModes.Exclusive),
                new KeyValuePair<string, TVKeyGrabModes>("XF86AudioRecord", TVKeyGrabModes.Exclusive),
                new KeyValuePair<string, TVKeyGrabModes>("XF86UpPage", TVKeyGrabModes.Exclusive),
                new KeyValuePair<string, TVKeyGrabModes>("XF86DownPage", TVKeyGrabModes.Exclusive),
                new KeyValuePair<string, TVKeyGrabModes>("XF86ListEnd", TVKeyGrabModes.Exclusive),
                new KeyValuePair<string, TVKeyGrabModes>("XF86ListHome", TVKeyGrabModes.Exclusive),
                new KeyValuePair<string, TVKeyGrabModes>("BackSpace", TVKeyGrabModes.Exclusive),
                new KeyValuePair<string, TVKeyGrabModes>("minus", TVKeyGrabModes.Exclusive)
            };
        }

        private void GrabKeys()
        {
            Logger.Debug("");

            TVWindow.GrabKeyList(Window.Instance, GetKeyList());
        }

        private void UnGrabKeys()
        {
            Logger.Debug("");

            TVWindow.UnGrabKeyList(Window.Instance, GetKeyList());
        }

        /// <summary>
        /// When the current list is empty and the chosen category also has no services, the
        /// category is not switched. Favorites asks the button handlers to activate AddFavorite;
        /// any other category moves focus to the first button. Otherwise the category becomes
        /// current, the list is reloaded for it, and the picture window shows the current service.
        /// If the current list is not empty, the switch happens even when the new category is
        /// empty.
        /// </summary>
        private void CategoryChangedEvent(object eventData, object userData)
        {
            Logger.Debug(eventData.GetType().FullName);

            // A direct cast, so eventData must be a CategoryEventArgs or an InvalidCastException
            // is thrown.
            var evt = (CategoryEventArgs) eventData;

            var cl = channelListViewModel.ItemCount();

            Logger.Debug($"e.category={evt.category}, model itemCount={cl}");

            if (cl == 0)
            {
                var cs = CategoryCache.GetServices(evt.category).Count;

                Logger.Debug($"event {evt.category}, GetServices().Count={cs}");

                if (evt.category.id == Category.ID.FAVORITES)
                {
                    if (cs == 0)
                    {
                        EventManager.Instance.SendEvent(Event.BUTTON_HANDLER_REQUEST_ACTIVATION, ButtonType.AddFavorite);
                        return;
                    }
                }
                else
                {
                    if (cs == 0)
                    {
                        EventManager.Instance.SendEvent(Event.FOCUS_TO_FIRST_BUTTON, null);
                        return;
                    }
                }
            }

            TTSLogic.readContentOption = TTSLogic.ReadContentOption.SwitchView;

            Logger.Debug($"SetCurrentCategory: {evt.category}");

            CategoryCache.CurrentCategory = evt.category;

            Logger.Debug($"event {evt.category}");
            channelListViewModel.SetCategory(evt.category);

            // Update PIP window with current service

            try
            {
                var currentService = ChannelCache.GetChannelItemData(TVSUtil.GetCurrentServiceId());

                if (currentService != null)
                {
                    pigInfoViewModel.UpdatePIGWindow(currentService);
                }
            }
            catch (ChannelCache.NoChannelFound e)
            {
                Logger.Fatal(e.Message);
            }
        }

        /// <summary>
        /// Only updates the shared PreviewCategory and the list preview with false.
        /// AppOrientationChanged makes the same call with true.
        /// </summary>
        private void PreviewCategoryChangedEvent(object eventData, object userData)
        {
            var evt = (CategoryEventArgs)eventData;

            PreviewCategory = evt.category;

            channelListViewModel.SetPreviewCategory(PreviewCategory, false);
        }

        private void OnChannelListSelectionChanged(object eventData, object userData)
        {
            Logger.Debug("");

            // Matches only a value tuple of a SortedSet of indices and the channel collection.
            // Anything else is logged and no state changes.
            if (eventData is (SortedSet<int> checkedItems, ChannelObservableCollection<ChannelItemData> channelItems))
            {
                UpdateAppArguments(checkedItems, channelItems);
            }
            else
            {
                Logger.Fatal("Incorrect eventData argument");
            }
        }

        /// <summary>
        /// Computes each selection flag, compares it with the stored value, stores the changed
        /// ones, and calls UpdateButtonVisibility once at the end if any flag changed. Example:
        /// with 5 of 5 items checked, allItemsAreSelected is true; with 0 of 0 it is false, because
        /// the count must be above zero.
        /// </summary>
        private void UpdateAppArguments(SortedSet<int> checkedItems, ChannelObservableCollection<ChannelItemData> channelItems)
        {
            Logger.Debug($"checked: {checkedItems?.Count} all: {channelItems?.Count}");
            bool needToUpdateButtons = false;

            // Calculate all fields
            bool areSelectedChannelsRemembered = AppStateUtil.CheckAllSelectedChannelsAreRemembered(checkedItems, channelItems);
            bool isChannelSelected = AppStateUtil.CheckOneOrMoreSelectedChannelsAreUnlocked(checkedItems, channelItems);
            bool canBeCopied = AppStateUtil.CheckIfAllChannelsCanBeCopied(checkedItems, channelItems);
            bool allValidAstraChannels = AppStateUtil.CheckIfAllValidAstraChannels(checkedItems, channelItems);
            bool allItemsAreSelected = (channelItems != null && checkedItems != null && (checkedItems.Count == channelItems.Count && checkedItems.Count > 0));

            // Note: eventually we'll probably have to support more list then just one
            var (channelType, allSameChannelType) = AppStateUtil.GetChannelTypeOfFirstSelectedChannel(checkedItems, channelItems);
            
            // Check for changes
            if (areSelectedChannelsRemembered != appStateArguments.AllSelectedChannelsAreRemembered)
            {
                appStateArguments.AllSelectedChannelsAreRemembered = areSelectedChannelsRemembered;
                needToUpdateButtons = true;
            }

            if (allItemsAreSelected != appStateArguments.AllItemsAreSelected)
            {
                appStateArguments.AllItemsAreSelected = allItemsAreSelected;
                needToUpdateButtons = true;
            }

            if (isChannelSelected != appStateArguments.OneOrMoreSelectedChannelsAreUnlocked)
            {
                appStateArguments.OneOrMoreSelectedChannelsAreUnlocked = isChannelSelected;
                needToUpdateButtons = true;
            }

            if (canBeCopied != appStateArguments.CheckIfAllChannelsCanBeCopied)
            {
                appStateArguments.CheckIfAllChannelsCanBeCopied = canBeCopied;
                needToUpdateButtons = true;
            }

            // The count is always stored, but on its own it triggers a refresh only when the new
            // count is 2 or less. Going from 1 to 2 refreshes the buttons; going from 2 to 3 does
            // not, unless another flag changed too.
            if ((checkedItems?.Count ?? null) != appStateArguments.SelectedChannelsCount)
            {
                appStateArguments.SelectedChannelsCount = (uint)checkedItems.Count;

                if (appStateArguments.SelectedChannelsCount <= 2)
                {
                    needToUpdateButtons = true;
                }
            }

            if (channelType != appStateArguments.ChannelTypeOfFirstSelectedChannel)
            {
                appStateArguments.ChannelTypeOfFirstSelectedChannel = channelType;
                needToUpdateButtons = true;
            }

            if (allValidAstraChannels != appStateArguments.CheckIfAllValidAstraChannels)
            {
                appStateArguments.CheckIfAllValidAstraChannels = allValidAstraChannels;
                needToUpdateButtons = true;
            }

            if (allSameChannelType != appStateArguments.AllSameChannelType)
            {
                appStateArguments.AllSameChannelType = allSameChannelType;
                needToUpdateButtons = true;
            }

            if (needToUpdateButtons)
            {
                buttonManager.UpdateButtonVisibility();
            }
        }

        /// <summary>
        /// eventData is the activated service id as a ulong. The channel is passed on with
        /// channelActivated true, so the tune timer starts even when the last input came from a
        /// mouse or touch.
        /// </summary>
        private void ChannelActivatedEvent(object eventData, object userData)
        {
            var evt = (ulong)eventData;

            Logger.Debug($"event {evt}");

            try
            {
                var cid = ChannelCache.GetChannelItemData(evt);

                if (cid != null)
                {
                    FocusedChannelChanged(cid, userData, true);
                }
            }
            catch (ChannelCache.NoChannelFound e)
            {
                Logger.Fatal(e.Message);
            }
        }

        private void FocusedChannelChangedEvent(object eventData, object userData)
        {
            Logger.Debug("");
            FocusedChannelChanged(eventData, userData);
        }

        /// <summary>
        /// Does nothing in edit mode. Otherwise it stores the focused item's lock and remember
        /// flags, restarts the data monitor timers, refreshes program info at once and starts the
        /// program-info timer. The tune timer starts unless the focus came from a mouse or touch
        /// and not from activation, so hovering never tunes.
        /// </summary>
        private void FocusedChannelChanged(object eventData, object userData, bool channelActivated = false)
        {
            Logger.Debug($"eventData={eventData} channelActivated={channelActivated}");
            
            var channelItem = eventData as ChannelItemData;
            

            if (editModeOn)
            {
                Logger.Debug("Edit mode enabled.");
                return;
            }

            if (channelItem != null)
            {
                Logger.Debug($"Focus to {channelItem}");
                // Update other fields that should be updated immediately
                UpdateAppArgumentsForFocusedItems(channelItem);

                ChannelDataMonitor.Instance.RestartTimers();

                programInfoViewModel?.UpdateProgramInfo(channelItem);
                programInfoTimer.Start(channelItem);

                if (channelActivated == false && (CursorMgrUtilExtension.Instance.CursorManagerGetLastInputDevice() == CursorMgrUtilExtension.DevClass.MOUSE || CursorMgrUtilExtension.Instance.CursorManagerGetLastInputDevice() == CursorMgrUtilExtension.DevClass.TOUCH))
                {
                    Logger.Debug("Mouse or touch. Don't start tuneTimer");
                }
                else
                {
                    Logger.Debug("Start tuneTimer");
                    tuneTimer.Start(channelItem);
                }
            }
            else // if nothing is focused - Do not update pig window. It may be set fullscreen to option panel.
            {
                Logger.Fatal("Incorrect eventData argument");
            }
        }

        /// <summary>
        /// These two flags change without triggering a button refresh, unlike the selection flags
        /// in UpdateAppArguments.
        /// </summary>
        private void UpdateAppArgumentsForFocusedItems(ChannelItemData itemData)
        {
            if (appStateArguments.IsFocusedChannelLocked != itemData.IsLocked)
            {
                appStateArguments.IsFocusedChannelLocked = itemData.IsLocked;
            }

            if (appStateArguments.IsFocusedChannelRemembered != itemData.IsRemembered)
            {
                appStateArguments.IsFocusedChannelRemembered = itemData.IsRemembered;
            }
        }

        /// <summary>
        /// Called again after rotation and locale changes, because MainLayout and its ButtonList
        /// may be new objects by then.
        /// </summary>
        private void CreateViews()
        {
            // Create buttons
            buttonManager.SetButtons(LayoutManager.MainLayout.ButtonList);

            buttonManager.UpdateButtonVisibility();
        }

        /// <summary>
        /// Returns true only when the key is consumed. Only key-down is handled. Back sends EXIT
        /// unless a number is being entered. Every other key, including Back during entry, goes to
        /// numberInput only when no popup is visible, the option list is hidden and a channel item
        /// has focus.
        /// </summary>
        private bool KeyEvent(object source, View.KeyEventArgs e)
        {
            if (e == null || e.Key == null || e.Key.KeyPressedName == null)
            {
                Logger.Error("event provide null except of key");
                return false;
            }
            if (e.Key.State == Key.StateType.Down)
            {
                Logger.Debug("e.Key.KeyPressedName=" + e.Key.KeyPressedName);

                if(numberInput == null)
                {
                    numberInput = new NumberInput(new NumberInputLayout(Window.Instance.GetDefaultLayer()));
                }

                if (e.Key.KeyPressedName == "XF86Back" && !(numberInput?.IsActive()==true))
                {
                    Logger.Debug("Back");
                    EventManager.Instance.SendEvent(Event.EXIT, ExitEventVariant.Default);

                    return true;
                }
                else if (!PopupManager.IsAnyPopupVisible() && !optionListVisible && IsFocusedListOfChannels)
                {
                    Logger.Debug("No popup visible");
                    return numberInput.ProcessKey(e.Key.KeyPressedName);
                }
                else
                {
                    Logger.Debug("doing nothing");
                }
            }

            return false;
        }

        /// <summary>
        /// Checks if the focused list is channel.
        /// </summary>
        /// <returns> True for channels, else false </returns>
        private bool IsFocusedListOfChannels
        {
            get
            {
                // A value of -1 in either index means no item in the channel list has focus.
                LayoutManager.MainLayout.ChannelList.GetFocusedItemIndex(out int groupIndex, out int itemIndex);
                Logger.Debug($"g={groupIndex}, i={itemIndex}");
                return (groupIndex != -1 && itemIndex != -1);
            }
        }

        /// <summary>
        /// Splits the input at the minor separator. NumberStyles.None accepts digits only, so
        /// signs, spaces or values above 65535 fail and abort. For example, "12" gives major 12 and
        /// minor ushort.MaxValue, which marks it as having no minor. In edit mode only major is
        /// used, to move the channel. Otherwise ulong.MaxValue from the lookup means no match and
        /// nothing is tuned, but the KPI event is logged either way.
        /// </summary>
        private void NumberEntered(object eventData, object userData)
        {
            var needle = (string)eventData;

            Logger.Debug("Entered " + needle);

            NumberStyles styles = NumberStyles.None;
            var culture = CultureInfo.InvariantCulture;
            // Parse channelNumber
            var subStrings = needle.Split(TVSUtil.GetMinorSeparator());
            if (!ushort.TryParse(subStrings[0], styles, culture, out ushort major))
            {
                Logger.Error("Fail to parse " + subStrings[0] + " to major");
                return;
            }

            ushort minor = ushort.MaxValue;
            if (subStrings.Length > 1)
            {
                if (!ushort.TryParse(subStrings[1], styles, culture, out minor))
                {
                    Logger.Error("Fail to parse " + subStrings[1] + " to minor");
                    return;
                }
            }

            Logger.Debug($"minor={minor}, major={major}");


            if (editModeOn)
            {

                Logger.Error($"Edit Mode enabled. Move channel to major={major}");
                channelListViewModel.MoveChannelNumber(major);
            }
            else
            {
                var serviceId = TVSUtil.GetChannelByMajorMinor(major, minor);
                Logger.Debug($"serviceId={serviceId}");

                if (serviceId != ulong.MaxValue)
                {
                    TuneChannel(serviceId);
                }
                LogKPI.Instance.LogKPIEvent(LogKPI.Event.NUMBER_INPUT_ENTER, "", "", "");
            }
        }

        /// <summary>
        /// On success, sends EXIT carrying AppExitWithTune and the service id; ProcessExitVariant
        /// reads these to relaunch the viewer on that channel. On failure it only logs, and the app
        /// stays open.
        /// </summary>
        public static void TuneChannel(ulong serviceId)
        {
            Logger.Debug($"serviceId={serviceId}");
            if (TVSUtil.TuneChannel(serviceId))
            {
                Logger.Debug("Tune successful. Exiting...");
                EventManager.Instance.SendEvent(Event.EXIT, new Tuple<ExitEventVariant, ulong>(ExitEventVariant.AppExitWithTune, serviceId));
            }
            else
            {
                Logger.Error("Fail to tune");
            }
        }

        /// <summary>
        /// Focuses the current channel, then refreshes the selected marker in the list.
        /// </summary>
        public void FirstFocusGained()
        {
            Logger.Debug(" --------- start");

            // Set focus to current channel
            Logger.Debug("Normal case");
            channelListViewModel.SetFocusToCurrentChannel();
            channelListViewModel.UpdateSelected();

            Logger.Debug("--------- end");
        }

        /// <summary>
        /// Stops both timers first so no tune fires during the rebuild, and removes popups
        /// synchronously. Focus is recorded before the views are replaced, because the old focused
        /// view is gone afterwards. After rebuilding, focus is restored in this priority:
        /// select-all row, buttons, category, then channel list. The no-channels view is shown only
        /// when the list is empty and the preview category is Favorites.
        /// </summary>
        private void AppOrientationChanged(object eventData, object userData)
        {
            Logger.Debug("[BEGIN]");

            Logger.Debug("Stopping tune timer...");
            tuneTimer.Stop();
            programInfoTimer.Stop();

            Logger.Debug("Hiding popup if any...");
            PopupManager.Hide(true); // Force synchronous popup removal from the root

            Logger.Debug("Deactivate button handlers...");
            buttonHandlers?.Deactivate();

            Logger.Debug("Storing focus...");
            bool isLastFocusedSelectAll = channelListViewModel.IsLastFocusedSelectAll();
            View currentFocusView = FocusManager.Instance.GetCurrentFocusView();
            Logger.Debug($"currentFocusView ={currentFocusView}");
            bool isFocusOnButton = (currentFocusView is ButtonBasicText);
            // The as cast with ?. gives false when the focused view is not a TextTileBase or has a
            // binding context of another type.
            bool isFocusOnCategory = (currentFocusView as TextTileBase)?.BindingContext is CategoryItem;
            Logger.Debug($"Focus before: isSelectAll: {isLastFocusedSelectAll}, isFocusOnButton: {isFocusOnButton}, isFocusOnCategory: {isFocusOnCategory}");

            Logger.Debug("Creating views...");
            CreateViews();

            Logger.Debug("Activate button handlers...");
            buttonHandlers?.ResetController(channelListViewModel, categoryViewModel);
            buttonHandlers?.Activate();

            Logger.Debug("Setting views...");
            SetViews();

            Logger.Debug("Applying data to views...");
            ApplyDataToViews();

            Logger.Debug("Restoring focus...");

            // Set focus to current channel
            if (isLastFocusedSelectAll)
            {
                channelListViewModel.SetFocusOnSelectAll();
            }
            else
            if (isFocusOnButton)
            {
                buttonManager.SetFocusOnButtons();
            }
            else
            if (isFocusOnCategory)
            {
                Logger.Debug("Trigger category selection...");
                channelListViewModel.SetPreviewCategory(PreviewCategory, true);
                categoryViewModel.SetFocusOnCategory();
            }
            else
            {
                channelListViewModel.SetFocusOnChannelList();
            }

            Logger.Debug("Updating current program info...");
            // Update pigWindow and cell with current service
            UpdateCurrentChannelView(null, null);

            if (channelListViewModel.ChannelItems.Count == 0)
            {
                Logger.Debug("No channels view");
                if (PreviewCategory.id == Category.ID.FAVORITES)
                {
                    EventManager.Instance.SendEvent(Event.SHOW_NO_CHANNELS, null);
                }
            }

            Logger.Debug("Showing PIG...");
            pigInfoViewModel.ShowPIG();
            Logger.Debug("[END]");
        }

        private void WindowResized(object sender, Window.ResizedEventArgs e)
        {
            // Only a change between portrait and landscape counts; a resize that keeps the same
            // class only logs "already changed".
            Window.WindowOrientation orientation = Config.GetWindowOrientation();
            Logger.Fatal($"Orientation changed = {orientation}");
            // Check if rotation really changed.
            if (!Config.IsPortrait(orientation).Equals(Config.IsPortrait(LayoutManager.CurrentWindowOrientation)))
            {
                // rotationChange stays true while both orientation events are sent, so a list
                // focus loss raised during the rebuild leaves the timers alone.
                rotationChange = true;
                EventManager.Instance.SendEvent(Event.SCREEN_ORIENTATION, e);
                Logger.Debug("Changed");
                // The number input was built on the old layer, so it is dropped; KeyEvent builds a
                // new one on the next key press.
                if (numberInput != null)
                {
                    numberInput.Dispose();
                    numberInput = null;
                }
                var rootLayoutClone = LayoutManager.MainLayout.RootLayout;
                // The key handler moves from the old root to the new one only when SetMainLayout
                // reports that the layout was replaced. Otherwise it stays on the existing root.
                if (LayoutManager.SetMainLayout(orientation))
                {
                    rootLayoutClone.KeyEvent -= KeyEvent;
                    LayoutManager.MainLayout.RootLayout.KeyEvent += KeyEvent;
                }
                EventManager.Instance.SendEvent(Event.ORIENTATION_CHANGED, e);
                rotationChange = false;
            }
            else
            {
                Logger.Debug("already changed");
            }
            Logger.Debug($"e.WindowOrientation={orientation} end");
        }

        /// <summary>
        /// Returns the spoken label for the two list-option variants. Any other value logs an error
        /// and returns an empty string.
        /// </summary>
        public static string GetFirstEntryTTS(ListOptionVariant listOption)
        {
            switch (listOption)
            {
                case ListOptionVariant.Genre:
                    return "Genre selection";
                case ListOptionVariant.ChannelType:
                    return "Channel type selection";
            }
            Logger.Error($"Invalid listOptionVariant={listOption}");
            return "";
        }
        /// <summary>
        /// process Exit Variant. 
        /// Relaunch channel-list or epg when exitEventVariant is applicable
        /// Tune and Back to tv-viewer or channel-list when exitEventVariant=AppExitWithTune
        /// Launch channel-search when exitEventVariant=LaunchChannelSearch
        /// </summary>
        /// <param name="eventData">the exit event variant, or the variant with the service id to tune</param>
        /// <returns>True if it needs to wait exit event </returns>
        public bool ProcessExitVariant(object eventData)
        {
            // eventData of null or an unknown type leaves the Default variant and service id 0.
            // The method returns true in only two cases: the channel-list app is launched, or EPG
            // is launched while the All category has channels. In every other case the caller does
            // not wait.
            Logger.Debug("");
            var exitEventVariant = ExitEventVariant.Default;
            ulong serviceId = 0;
            // parse eventData
            if (eventData != null)
            {
                Logger.Debug("eventData is not null.");
                // in as3-app,it will have ExitEventVariant
                if (eventData is ExitEventVariant ev)
                {
                    exitEventVariant = ev;
                }
                // in other project like gridview,ex-editor,it will have Tuple<ExitEventVariant, ulong>
                else if (eventData is Tuple<ExitEventVariant, ulong> tp)
                {
                    exitEventVariant = tp.Item1;
                    serviceId = tp.Item2;
                    Logger.Debug($"serviceId={serviceId}");
                }
                else
                {
                    Logger.Error($"invalid eventData");
                }
            }
            Logger.Debug($"exitEventVariant={exitEventVariant}m CallerApplicationId={CallerApplicationId}");
            switch (exitEventVariant)
            {
                case ExitEventVariant.Default:
                    // The channel-list app is launched when the caller is unknown or is the
                    // channel-list app itself. On a device without channel-list support, the
                    // method returns false at once instead.
                    if (string.IsNullOrEmpty(CallerApplicationId) || CallerApplicationId == "com.quavilor.tv.channel-list")
                    {
                        if (!Utils.IsChannelListSupported())
                        {
                            // For tunerlessTV we exit at once (without waiting for channel-list).
                            Logger.Debug($"For tunerlessTV we exit at once (without waiting for channel-list).");
                            return false;
                        }
                        // Launch Channel list app.
                        AppLauncher.LaunchApp("com.quavilor.tv.channel-list", new Dictionary<string, string> 
                        { 
                            { "uri", "main" },
                            { "__K_RELOCATE_BELOW", "org.tizen.tv-viewer"}
                        });
                        // True tells the caller to wait for the pause that follows the
                        // channel-list launch.
                        return true;
                    }
                    else if (CallerApplicationId == "org.tizen.menu")
                    {
                        // It doesn't launch app when it is called from settings-menu.
                        // CM will enter pause when it launch setting menu so we don't need any special handling here
                        return false;
                    }
                    else
                    {
                        // Any other caller is relaunched by its own id. Only EPG can make the
                        // caller wait, and only when the All category count is above zero.
                        AppLauncher.LaunchApp(CallerApplicationId);
                        if (CallerApplicationId == "org.tizen.epg")
                        {
                            //When there is no channel in All category,SI will not launch EPG app.So if we wait for event,we will block it(and will pause after 20 sec).
                            //This is special handling of this issue.
                            int count = TVSUtil.GetAllCategoryServiceCount();
                            Logger.Debug($"cl=={count}");
                            if (count > 0)
                            {
                                Logger.Debug($"launching EPG. Wait for pause callback");
                                return true;
                            }
                            else // All category is empty
                            {
                                Logger.Debug($"No channels in All category. We won't wait for EPG.");
                            }

                        }
                    }
                    return false;
                // Channel search is launched and the caller does not wait for it.
                case ExitEventVariant.LaunchChannelSearch:
                    Logger.Debug($"ExitEventVariant::LaunchChannelSearch");
                    AppLauncher.LaunchApp("org.tizen.channel-search");
                    return false; // Don't wait for next app pause callback.
                case ExitEventVariant.AppExitWithTune:
                    Logger.Debug($"launching TVViewer for channel: {serviceId} ...");
                    // The viewer receives the service id as a decimal string under tune_channel.
                    // With no tuple, the id is 0.
                    var appControl = new Dictionary<string, string>
                        {
                            { "tune_channel", serviceId.ToString() }
                        };
                    AppLauncher.LaunchApp("org.tizen.tv-viewer", appControl);
                    break;
            }
            return false;
        }

        private void DisableMenuItem(bool on)
        {
            // Called with false on pause, which removes every settings item disabled under this
            // app's id. Called with true on resume, which disables the three listed items.
            if(!on)
            {
                Logger.Debug("RemoveDisabledItemsByAppname");
                Settings.RemoveDisabledItemsByAppname("com.quavilor.tv.channel-manager");
            }
            else
            {
                var disabledMenuItems = new[]{ "picture", "parental-lock", "adult-content-lock" };
                Logger.Debug($"DisableItemsByList: picture, parental-lock, adult-content-lock");
                Settings.DisableItemsByList(disabledMenuItems, disabledMenuItems.Length, "com.quavilor.tv.channel-manager");
            }
        }

        private void SetChannelManagerOnVconfKey(int value)
        {
            Logger.Debug($"set channel_manager_on={value}");
            // Written as 1 on resume and 0 on pause.
            Vconf.SetInt("memory/org.tizen.channel-manager/channel_manager_on", value);
        }

        /// <summary>
        /// Does nothing in edit mode. Otherwise the data must be a ChannelItemData, and
        /// SetCurrentService is posted to the main thread instead of running in the timer callback.
        /// </summary>
        private void TuneTimerElapsed(global::System.Timers.ElapsedEventArgs args, object data)
        {
            Logger.Debug("");

            if (editModeOn)
            {
                Logger.Debug("Edit mode. Doing nothing");
                return;
            }

            var channelItemData = data as ChannelItemData;

            if (channelItemData != null)
            {
                BeginInvokeOnMainThread(() => {
                    Logger.Debug("UpdatePIPWindow from main thread");
                    SetCurrentService(channelItemData);
                });
            }
            else
            {
                Logger.Fatal("Invalid data passed");
            }
        }



        /// <summary>
        /// Like TuneTimerElapsed, but it only refreshes the item's program data and the
        /// program-info view on the main thread; it does not change the current service.
        /// </summary>
        private void ProgramInfoTimerElapsed(global::System.Timers.ElapsedEventArgs args, object data)
        {
            Logger.Debug("");

            if (editModeOn)
            {
                Logger.Debug("Edit mode. Doing nothing");
                return;
            }

            var channelItemData = data as ChannelItemData;

            if (channelItemData != null)
            {
                BeginInvokeOnMainThread(() => {
                    Logger.Debug($"UpdateProgramInfo from main thread for {channelItemData}");
                    channelItemData.UpdateProgramInfo();
                    programInfoViewModel?.UpdateProgramInfo(channelItemData);
                });
            }
            else
            {
                Logger.Fatal("Invalid data passed");
            }
        }

        /// <summary>
        /// Marks the item selected in the list and makes it the current service, passing its
        /// virtual-channel flag. It then refreshes the item's program data, the picture window and
        /// program info. A null item is logged and ignored.
        /// </summary>
        internal void SetCurrentService(ChannelItemData channelItemData)
        {
            Logger.Debug("");

            if (channelItemData == null)
            {
                Logger.Error("data is null");
                return;
            }
            channelListViewModel.SetSelected(channelItemData);
            
            TVSUtil.SetCurrentServiceId(channelItemData.ServiceId, channelItemData.IsVirtualChannel);

            channelItemData.UpdateProgramInfo();
            pigInfoViewModel.UpdatePIGWindow(channelItemData);
            programInfoViewModel.UpdateProgramInfo(channelItemData);
        }



        /// <summary>
        /// Stops both timers so a pending elapse cannot retune. If the event carries a channel,
        /// that channel becomes current at once.
        /// </summary>
        private void SetEditModeOn(object eventData, object userData)
        {
            Logger.Debug("");
            editModeOn = true;

            tuneTimer.Stop();
            programInfoTimer.Stop();

            var vd = eventData as ChannelItemData;
            if(!(vd is null))
            {
                SetCurrentService(vd);
            }
        }

        private void SetEditModeOff(object eventData, object userData)
        {
            Logger.Debug("");
            // The timers are not restarted here; the next focus change starts them again.
            editModeOn = false;
        }

        /// <summary>
        /// The event data is ignored. The current service id is looked up again, and a missing
        /// channel is logged instead of thrown.
        /// </summary>
        private void UpdateCurrentChannelView(object eventData, object userData)
        {
            Logger.Debug("");

            try
            {
                var currentChannel = ChannelCache.GetChannelItemData(TVSUtil.GetCurrentServiceId());

                if (currentChannel != null)
                {
                    Logger.Debug($"update with {currentChannel}");
                    pigInfoViewModel.UpdatePIGWindow(currentChannel);
                    programInfoViewModel.UpdateProgramInfo(currentChannel);
                }
            }
            catch (ChannelCache.NoChannelFound e)
            {
                Logger.Fatal(e.Message);
            }
        }

        internal void OnLocaleChanged()
        {
            Logger.Debug("");

            // Rebuilds for the new locale in the same order as startup: buttons, bindings, data,
            // then the picture window. Unlike rotation, it does not restore focus.
            LayoutManager.OnLocaleChanged();
            CreateViews();
            SetViews();
            LoadData();
            pigInfoViewModel.ShowPIG();

            Logger.Debug("");
        }

        private void OptionListHiddenEvent(object eventData, object userData)
        {
            Logger.Debug("");

            if(numberInput != null)
            {
                // Number entry resumes only if the input exists. If it was dropped meanwhile,
                // KeyEvent rebuilds it on the next key.
                numberInput.IsEnabled = true;
            }
            optionListVisible = false;
        }

        private void OptionListVisibleEvent(object eventData, object userData)
        {
            Logger.Debug("");

            optionListVisible = true;
            if (numberInput != null)
            {
                // Stops any entry in progress before disabling input, so no partial number stays
                // active behind the option list.
                numberInput.Stop();
                numberInput.IsEnabled = false;
            }
        }

        private void AllChannelsDeleted(object eventData, object userData)
        {
            Logger.Debug("No channels. Update model");
            // Passing null clears the picture window and program info, because no channel is left
            // to show.
            pigInfoViewModel.UpdatePIGWindow(null);
            programInfoViewModel.UpdateProgramInfo(null);
        }

        private void HideNoChannels(object eventData, object userData)
        {
            Logger.Debug("");

            // Shares LayoutManager.NoChannelsVisibility with ShowNoChannels; only the flag
            // differs.
            LayoutManager.NoChannelsVisibility(false);
        }

        private void ShowNoChannels(object eventData, object userData)
        {
            Logger.Debug("");

            LayoutManager.NoChannelsVisibility(true);
        }

        private void ChannelListLostFocusEvent(object eventData, object userData)
        {
            Logger.Debug($"rotationChange={rotationChange}");
            // Skipped while rotationChange is set. Otherwise the program-info timer is stopped,
            // and the tune timer is forced to elapse before it is stopped.
            if (!rotationChange)
            {
                programInfoTimer.Stop();
                tuneTimer.ForceElapsed();
                tuneTimer.Stop();
             }
        }

        private void HighContrastChanged(object eventData, object userData)
        {
            Logger.Debug($"eventData={eventData}");
            // The layout is updated only when the event carries a bool. The number input is
            // dropped either way and rebuilt on the next key press.
            if (eventData is bool highContrastState)
            {
                LayoutManager.HighContrastChanged(highContrastState);
            }

            if (numberInput != null)
            {
                numberInput.Dispose();
                numberInput = null;
            }
        }

        /// <summary>
        /// With an empty list, focus is redirected through FOCUS_CATEGORY, which reaches
        /// categoryViewModel.FocusCategory. Otherwise the channel list takes focus.
        /// </summary>
        private void SetFocusFromButton(object eventData, object userData)
        {
            if (channelListViewModel.ItemCount() == 0)
            {
                EventManager.Instance.SendEvent(Event.FOCUS_CATEGORY, null);
            }
            else
            {
                channelListViewModel.SetFocusOnChannelList();
            }
        }

        private void SetFocusOnButtons(object eventData, object userData)
        {
            // Situation :
            // - User is in Select All mode (able to move the channels)
            //    - He want to access the channel category list

            // Requirement :
            // - User is still able to access Select All and back from there go back
            //   to the category

            // Focus on buttons but allow return to "select all" row

            // Note : This case can be applied to any buttons (it is not restricted for buttons in channel list)

            if (channelListViewModel.IsLastFocusedSelectAll())
            {
                channelListViewModel.SetFocusOnSelectAll();
            }
            else
            {
                // When the select-all row was not the last focus, the request falls back to the
                // normal button focus.
                buttonManager.SetFocusOnButtons();
            }
        }
        /// <summary>
        /// Refreshes only the picture window, not program info. The ?. lets this event arrive
        /// before SetViews has created the picture view model.
        /// </summary>
        private void ATSC3InsecureFlagChanged(object eventData, object userData)
        {
            Logger.Debug("");
            try
            {
                var currentChannel = ChannelCache.GetChannelItemData(TVSUtil.GetCurrentServiceId());

                if (currentChannel != null)
                {
                    pigInfoViewModel?.UpdatePIGWindow(currentChannel);
                }
            }
            catch (ChannelCache.NoChannelFound e)
            {
                Logger.Fatal(e.Message);
            }
        }
    }
}
