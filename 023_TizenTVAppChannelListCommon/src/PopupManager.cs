/**
 * @file PopupManager.cs
 * @brief Component from which popups are managed
 */

using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.TV.App.ChannelList;
using ChannelListTextResources = Tizen.TV.App.ChannelList.ChannelListTextResources;

namespace Tizen.TV.App.ChannelList.Common
{
    /// <summary>
    /// Owns at most one popup or toast at a time: every Create call except CreateCustomToast first
    /// runs DisposePopup, so a new popup replaces the old one. Members are expected to be called on
    /// the UI thread; only the timer callback arrives on another thread and is posted back.
    /// </summary>
    public class PopupManager
    {
        /** @brief Button indices for custom popups
         *  At the moment these are the same
         */
        public enum ButtonType
        {
            /// <summary>
            /// OK and Button0 share the value 0, and Cancel and Button1 share 1, so both names
            /// address the same entry in eventSendOnButtonClicked.
            /// </summary>
            OK      = 0,
            Button0 = 0,
            Cancel  = 1,
            Button1 = 1
        };

        /** @brief Type of various popups
         */
        public enum PopupType
        {
            GenericPopup,
            RecordingOnEditChannelClicked,
            RecordingOnAntennaClicked,
            RenameChannelIME,
            // Names the channel manager (003) uses: a plain popup, a confirm popup and a one-button popup are all
            // generic popups whose texts and buttons come from the IGenericPopupData.
            Basic = GenericPopup,
            CONFIRM_POPUP = GenericPopup,
            ONE_BUTTON = GenericPopup,
        };

        /// <summary>
        /// Popups close after 60000 ms (one minute) of no key presses; toasts close after 3000 ms.
        /// Both share the single timer, so the last Create call decides the interval.
        /// </summary>
        private const int millisecondsToClosePopup = 60000;
        private const int millisecondsToCloseToast = 3000;

        //Mapping for button index to the Event that will be sent once clicked in popup
        private Dictionary<ButtonType, Event> eventSendOnButtonClicked = new Dictionary<ButtonType, Event>();
        /// <summary>
        /// When set, the popup and its layout belong to this creator: DisposePopup then leaves
        /// their disposal to customPopupCreator.DisposePopup instead of disposing them here.
        /// </summary>
        private ICustomPopupCreator customPopupCreator = null;

        private Layer popupLayer = null;
        private PopupBase popup = null;
        private Layout popupLayout = null;

        /**
         * @brief Stores who had focus before creation of a popup
         *        It will be used to restore focus correctly
         */
        private View PreviousFocus = null;

        /**
         * @brief Additional information for doing certain things while generating custom popups
         */
        private object additionalInformation = null;

        /**
         * @brief A timer for closing the popup
         */
        private global::System.Timers.Timer timer = new global::System.Timers.Timer(millisecondsToClosePopup);

        /// <summary>
        /// Static, so the context captured by the most recently constructed PopupManager is used by
        /// every instance. The constructor must run on the UI thread, or Post would not reach the
        /// main loop.
        /// </summary>
        private static global::System.Threading.SynchronizationContext synchronizationContext;

        /**
         * @brief Event which sent to main UI core after timer timeout
         */
        private Event timeoutEvent;

        /**
         * @brief Constructor of PopupManager
         *        Subscribe to the timer elapsed event
         */
        public PopupManager()
        {
            Logger.Debug("");
            // Captured here because TimerElapsed runs on a thread-pool thread and must marshal
            // Hide back through this context. If Current is null at this point, a later timeout
            // throws in BeginInvokeOnMainThread.
            synchronizationContext = global::System.Threading.SynchronizationContext.Current;
            timer.Elapsed += new global::System.Timers.ElapsedEventHandler(TimerElapsed);
        }

        /**
         * @brief Remove popup from the layout
         */
        public void DisposePopup()
        {
            Logger.Debug("");

            // Handlers are detached and fields nulled in every case, so calling this again is
            // harmless. Only the Dispose calls depend on who created the views.
            if (popup != null)
            {
                if (customPopupCreator == null)
                {
                    popup.Dispose();
                }
                popup.ButtonEvent -= OnPopupButtonEvent;
                popup = null;
            }

            if (popupLayout != null)
            {
                if (customPopupCreator == null )
                {
                    popupLayout.Dispose();
                }
                popupLayout.KeyEvent -= OnKeyEvent;
                popupLayout = null;
            }

            // The layer is removed and disposed here too, so CreatePopupLayer builds a new one for
            // the next popup even though it is written to reuse an existing one.
            if (popupLayer != null)
            {
                Window.Instance.RemoveLayer(popupLayer);
                popupLayer.Dispose();
                popupLayer = null;
            }

            if (customPopupCreator != null)
            {
                customPopupCreator.DisposePopup();
                customPopupCreator = null;
            }

            timeoutEvent = default(Event);
        }

        /**
         * @brief Release the timer and the popup
         *        Unsubscribe from the timer elapsed event
         */
        public void Dispose()
        {
            Logger.Debug("");

            if (timer != null)
            {
                // Removing a freshly created delegate still detaches the handler, because delegate
                // equality compares target and method. Once timer is null, any later Create, Hide
                // or key press that touches the timer throws.
                timer.Elapsed -= new global::System.Timers.ElapsedEventHandler(TimerElapsed);
                timer = null;
            }

            DisposePopup();

            PreviousFocus = null;
        }

        /**
         * @brief Is any popup visible at the moment
         */
        public bool IsAnyPopupVisible()
        {
            // A toast also sets popupLayout, so an open toast counts as visible.
            return popupLayout != null;
        }

        /**
         * @brief Create the popup layer at the moment different popups will use it
         *        Once done with the popup layer will remain alive and reused multiple times
         */
        void CreatePopupLayer()
        {
            if (popupLayer != null)
            {
                Logger.Debug("Already created");
                return;
            }

            popupLayer = new Layer()
            {
                Name = "popupLayer"
            };
            // Raised before being added so the popup draws above the channel list.
            popupLayer.RaiseToTop();
            Window.Instance.AddLayer(popupLayer);
            // Force ChannelList to consume Touch and hover on the popupLayer
            popupLayer.SetTouchConsumed(true);
            popupLayer.SetHoverConsumed(true);
        }

        /**
         * @brief Create and configure popup
         */
        public void CreatePopup(PopupType popupType, object additionalInformation = null)
        {
            Logger.Debug("");
            // Any previous popup is torn down before PreviousFocus is captured, so the focus saved
            // is the one on the main page.
            DisposePopup();
            SetAdditionalInformation(additionalInformation);

            //also store who had focus
            PreviousFocus = FocusManager.Instance.GetCurrentFocusView();
            Logger.Debug($"PreviousFocus is {PreviousFocus} {PreviousFocus?.Name}");

            // RenderRootView must run first: each MainLayout method adds its popup to the
            // popupLayout created there.
            RenderRootView(popupType, additionalInformation);
            RenderMainLayout(popupType, additionalInformation);
        }

        /**
         * @brief customized toast creator
         */
        public void CreateCustomToast(ICustomToastCreator toastCreator, object additionalInformation = null)
        {
            // Unlike the other Create methods, this does not dispose an existing popup. An
            // existing popupLayout reference is overwritten, and its KeyEvent handler stays
            // attached.
            Logger.Debug("");

            SetAdditionalInformation(additionalInformation);

            //also store who had focus
            PreviousFocus = FocusManager.Instance.GetCurrentFocusView();

            popupLayout = toastCreator.CreateToast(additionalInformation);
            popupLayout.KeyEvent += OnKeyEvent;

            timer.Interval = millisecondsToCloseToast;
            timer.Start();
        }

        /**
         * @brief customized popup creator
         */
        public void CreateCustomPopup(ICustomPopupCreator popupCreator, object additionalInformation = null)
        {
            Logger.Debug("");
            DisposePopup();

            customPopupCreator = popupCreator;

            CreatePopupLayer();

            SetAdditionalInformation(additionalInformation);

            //also store who had focus
            PreviousFocus = FocusManager.Instance.GetCurrentFocusView();
            Logger.Debug($"PreviousFocus is {PreviousFocus} {PreviousFocus?.Name}");

            (popupLayout, popup) = popupCreator.CreatePopup(popupLayer, additionalInformation);
            popupLayout.KeyEvent += OnKeyEvent;
            popup.ButtonEvent += OnPopupButtonEvent;
            popup.FocusedButtonIndex = 0;

            timer.Interval = millisecondsToClosePopup;
            timer.Start();

            // Both entries are overwritten, so events from an earlier popup cannot leak into this
            // one.
            eventSendOnButtonClicked[ButtonType.OK] = popupCreator.Button0Event;
            eventSendOnButtonClicked[ButtonType.Cancel] = popupCreator.Button1Event;
        }

        private void SetAdditionalInformation(object additionalInformation)
        {
            this.additionalInformation = additionalInformation;
        }

        /**
         * @brief Show prepared popup
         */
        public void Show()
        {
            Logger.Debug("");

            // TTS reads the message only for generic popup data. Other additional information is
            // shown without speech.
            IGenericPopupData genericTTSEngine = additionalInformation as IGenericPopupData;
            if (genericTTSEngine != null)
            {
                TTSManager.Instance.Speak(genericTTSEngine.Message);
            }

            // Throws if no Create call has built a layout since the last Hide.
            popupLayout.Show();
        }

        /**
         * @brief Hide popup and enable interaction with the main page
         */
        public void Hide(bool restoreFocus = true)
        {
            Logger.Debug($"PreviousFocus={PreviousFocus}, restoreFocus={restoreFocus}");

            //remove handlers if they are sending previously attached or unsafe data
            eventSendOnButtonClicked.Clear();

            if (PreviousFocus != null)
            {
                //restore focus for the channels
                if (restoreFocus)
                {
                    Logger.Debug($"focus set to {PreviousFocus} - {PreviousFocus?.Name}");
                    FocusManager.Instance.SetCurrentFocusView(PreviousFocus);
                }
                // Cleared even when focus is not restored, so a later Hide cannot restore focus to
                // an old view.
                PreviousFocus = null;
            }

            timer.Stop();
            DisposePopup();
        }

        /**
         * @brief Closes popup
         */
        private void TimerElapsed(object sender, global::System.Timers.ElapsedEventArgs e)
        {
            Logger.Debug("Timeout occured");
            // Stopped at once so the popup does not fire again while the posted Hide is still
            // waiting to run.
            timer.Stop();
            BeginInvokeOnMainThread(() =>
            {
                // timeoutEvent is set only by GenericPopup and is reset in DisposePopup. A value of 0
                // means no event is sent.
                if ((int)timeoutEvent != 0)
                {
                    Logger.Debug("Send timeout event");
                    EventManager.Instance.SendEvent(timeoutEvent);
                }
                Logger.Debug("Hide from main thread");
                Hide(true);
            });
        }

        private void BeginInvokeOnMainThread(Action action)
        {
            synchronizationContext.Post((o) => action(), null);
        }

        /**
         * @brief Key event from popup
         *        Implement key navigation for popups
         */
        protected bool OnKeyEvent(object source, View.KeyEventArgs e)
        {
            // Only key-down events restart the timer or close the popup. Key-up and any other key
            // return false so they propagate.
            if (e.Key.State == Key.StateType.Down)
            {
                Logger.Debug("key name: " + e.Key.KeyPressedName);

                //Reset timer for every KeyDown
                if (timer.Enabled)
                {
                    // Restarting the timer pushes the close back by the full interval, so the
                    // popup stays open while the user is active.
                    Logger.Debug("timer enabled. Reset timer");
                    timer.Stop();
                    timer.Start();
                }

                //Hide on pressing Back
                if (e.Key.KeyPressedName != null && e.Key.KeyPressedName.Equals("XF86Back"))
                {
                    // Back always closes the popup and restores focus, and the key is consumed.
                    Hide();
                    return true;
                }
            }
            return false;
        }

        /**
         * @brief Render the view
         *        Center layout contains the popup
         */
        protected void RenderMainLayout(PopupType popupType, object additionalInformation = null)
        {
            Logger.Debug("");
            switch (popupType)
            {
                case PopupType.GenericPopup:
                    GenericPopup(additionalInformation);
                    break;
                case PopupType.RecordingOnEditChannelClicked:
                    MainLayoutRecordingOnEditChannelClicked(additionalInformation);
                    break;
                case PopupType.RecordingOnAntennaClicked:
                    MainLayoutRecordingOnAntennaClicked(additionalInformation);
                    break;
                default:
                    // RenameChannelIME has no case here, so it only gets the dimmed root layout
                    // with no popup.
                    Logger.Error($"No popup configuration for popupType={popupType}");
                    break;
            }
        }

        private void RenderRootView(PopupType popupType, object additionalInformation = null)
        {
            Logger.Debug("");

            // Create popupLayer
            CreatePopupLayer();

            // Create popupLayout
            popupLayout = new RootLayout(popupLayer, LayoutTypes.Free)
            {
                Name = "channelList_popupLayout"
            };

            // Set property
            // 'Dim50' color is applied by the Custom JSON CL cannot apply the color.
            popupLayout.ThemeBackgroundColorChip = "CC_Dim50";
            // The layout fills the UI area so that key events arrive even when focus is outside
            // the popup box.
            popupLayout.LayoutParam.Align = Aligns.Center;
            // ExpandWidthToUIArea for background key event handling
            popupLayout.LayoutParam.ExpandWidthToUIArea = true;
            popupLayout.KeyEvent += OnKeyEvent;
        }

        private void OnPopupButtonEvent(object sender, PopupBase.ButtonEventArgs e)
        {
            Logger.Debug("");

            if (sender is PopupBase)
            {
                if (e.EventType == PopupBase.EventTypes.OnButtonClicked)
                {
                    Logger.Debug($"(ButtonType)e.ButtonIndex={(ButtonType)e.ButtonIndex}");
                    // The indexer throws KeyNotFoundException if the pressed index has no mapped
                    // event. For example, the antenna popup maps only OK, and any press after Hide
                    // finds the map empty.
                    EventManager.Instance.SendEvent(eventSendOnButtonClicked[(ButtonType)e.ButtonIndex]);
                }
            }
        }

        /**
         * @brief Render popup
         *        In this popup user will be able to terminate recording. Alternatively not terminate and cancel the operation
         */
        private void MainLayoutRecordingOnEditChannelClicked(object additionalInformation = null)
        {
            Logger.Debug("");

            // Create popup
            popup = new PopupBottom("P_PopupSmallBottom_01")
            {
                Name = "channelList_popupBottom",
                ButtonCount = 2
            };

            // Set data
            if (additionalInformation == null)
            {
                // Returns after the popup has been created but before it is added, wired or timed,
                // so a null argument leaves an empty dimmed layout with no timeout.
                Logger.Error($"additionalInformation is null {additionalInformation}");
                return;
            }

            // The cast throws if the argument is not a RecordingPopupState. Any state outside the
            // four handled cases keeps the default message and title.
            RecordingPopupState recordingPopupState = (RecordingPopupState)additionalInformation;
            Logger.Debug($"recordingPopupState={recordingPopupState}");
            switch (recordingPopupState)
            {
                case RecordingPopupState.RecordingOnChannels:
                case RecordingPopupState.RecordingOnFavorites:
                    if (recordingPopupState == RecordingPopupState.RecordingOnFavorites)
                    {
                        popup.MessageText = ChannelListTextResources.TextResources.Resources.TV_SID_CHANNEL_LIST_RECORDING_STOP_EDIT_FAVORITE_CONTINUE;
                    }
                    else
                    {
                        popup.MessageText = ChannelListTextResources.TextResources.Resources.TV_SID_CHANNEL_LIST_RECORDING_STOP_EDIT_CH_CONTINUE;
                    }
                    popup.TitleText = ChannelListTextResources.TextResources.Resources.COM_SID_STOP_RECORDING_KR_STOP;
                    popup.SetButtonText(0, ChannelListTextResources.TextResources.Resources.COM_SID_STOP_RECORDING_KR_STOP);
                    break;
                case RecordingPopupState.TimeshiftingOnChannels:
                case RecordingPopupState.TimeshiftingOnFavorites:
                    if (recordingPopupState == RecordingPopupState.TimeshiftingOnFavorites)
                    {
                        popup.MessageText = ChannelListTextResources.TextResources.Resources.TV_SID_CHANNEL_LIST_TIMESHIFT_STOP_EDIT_FAVORITES_CONTINUE;
                    }
                    else
                    {
                        popup.MessageText = ChannelListTextResources.TextResources.Resources.TV_SID_CHANNEL_LIST_TIMESHIFT_STOP_EDIT_CH_CONTINUE;
                    }
                    popup.TitleText = ChannelListTextResources.TextResources.Resources.SID_STOP_TIMESHIFT_KR_17;
                    popup.SetButtonText(0, ChannelListTextResources.TextResources.Resources.SID_STOP_TIMESHIFT_KR_17);
                    break;
            }

            popup.SetButtonText(1, ChannelListTextResources.TextResources.Resources.UID_CANCEL);
            popup.ButtonEvent += OnPopupButtonEvent;

            // Add popup to layout
            popupLayout.Add(popup);
            popupLayout.UpdateLayout();

            // Configure focus
            popup.FocusedButtonIndex = 0;
            eventSendOnButtonClicked[ButtonType.OK] = Event.PopupStopRecordingStopClicked;
            eventSendOnButtonClicked[ButtonType.Cancel] = Event.PopupStopRecordingCancelClicked;
            timer.Interval = millisecondsToClosePopup;
            timer.Start();
        }

        private void MainLayoutRecordingOnAntennaClicked(object additionalInformation)
        {
            // Create popup
            popup = new PopupBottom("P_PopupSmallBottom_01")
            {
                Name = "channelList_popupBottom",
                ButtonCount = 1
            };

            // A null or non-RecordingPopupState argument throws here, because this method, unlike
            // the edit-channel one, has no null check.
            RecordingPopupState recordingPopupState = (RecordingPopupState)additionalInformation;
            Logger.Debug($"recordingPopupState={recordingPopupState}");
            popup.TitleText = ChannelListTextResources.TextResources.Resources.COM_SID_NOT_AVAILABLE_KR_CHANNEL;
            popup.SetButtonText(0, ChannelListTextResources.TextResources.Resources.SID_OK);
            switch (recordingPopupState)
            {
                case RecordingPopupState.RecordingOnChannels:
                case RecordingPopupState.RecordingOnFavorites:
                    popup.MessageText = ChannelListTextResources.TextResources.Resources.COM_SID_OPTION_NOT_AVAILABLE_WHILE_RECORDING;
                    break;
                case RecordingPopupState.TimeshiftingOnChannels:
                case RecordingPopupState.TimeshiftingOnFavorites:
                    popup.MessageText = ChannelListTextResources.TextResources.Resources.SID_NOT_AVAILABLE_WHILE_TIMESHIFT;
                    break;
            }
            popup.ButtonEvent += OnPopupButtonEvent;

            // Add popup to layout
            popupLayout.Add(popup);
            popupLayout.UpdateLayout();

            // Configure focus
            popup.FocusedButtonIndex = 0;
            // Only OK is mapped because this popup has a single button.
            eventSendOnButtonClicked[ButtonType.OK] = Event.PopupStopRecordingOKClicked;
            timer.Interval = millisecondsToClosePopup;
            timer.Start();
        }

        private void GenericPopup(object additionalInformation)
        {
            IGenericPopupData gpd = additionalInformation as IGenericPopupData;
            if (gpd != null)
            {
                // Create popup
                popup = new PopupBottom("P_PopupSmallBottom_01")
                {
                    Name = gpd.Name,
                    ButtonCount = gpd.NumOfButtons,
                };

                // Configure popup
                popup.TitleText = gpd.Title;
                popup.SetButtonText(0, gpd.Button0Text);
                // Button 1 text is set even when NumOfButtons is 1. The focused index comes from
                // the data and should fall within ButtonCount.
                popup.SetButtonText(1, gpd.Button1Text);
                popup.MessageText = gpd.Message;
                popup.ButtonEvent += OnPopupButtonEvent;

                // Add popup to layout
                popupLayout.Add(popup);
                popupLayout.UpdateLayout();

                // Configure focus
                popup.FocusedButtonIndex = gpd.PopupButtonIndex;

                eventSendOnButtonClicked[ButtonType.OK] = gpd.Button0Event;
                eventSendOnButtonClicked[ButtonType.Cancel] = gpd.Button1Event;
                timeoutEvent = gpd.TimeoutEvent;

                timer.Interval = millisecondsToClosePopup;
                timer.Start();
            }
            else
            {
                Logger.Error("additionalInformation is wrong type");
            }
        }
    }
}
