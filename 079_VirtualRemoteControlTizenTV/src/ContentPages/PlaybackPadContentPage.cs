/*
 * Runs the playback control pad: a show request hands the chosen layout to a PlaybackViewModel,
 * and a PlaybackPadView reports key presses and releases back to this page. The page also reports
 * its visibility to the system manager, the KPI logger and the saved virtual remote state. Each
 * key event is dispatched first by the current layout and then by key. Keys a layout does not
 * claim fall back to shared arrow and Info handling, which speaks the item text through TTS, sends
 * the view-model command and toggles pressed indicators. One duration timer is stopped on every
 * press and restarted on every release, so the pad asks to hide after an idle period but not while
 * a key is held. Create must run before the show, hide and key members, because it builds the view
 * they all use.
 */
using VirtualRemoteControl.Core.Infrastructures;
using VirtualRemoteControl.Core.Shared;
using VirtualRemoteControl.Core.ViewModels;
using VirtualRemoteControl.TizenTV.Infrastructures;
using VirtualRemoteControl.TizenTV.Views;

namespace VirtualRemoteControl.TizenTV.ContentPages
{
    /// <summary>
    /// One instance owns its view, view model and duration timer for its whole lifetime.
    /// </summary>
    class PlaybackPadContentPage : IContentPage
    {
        /// <summary>
        /// Pulls each collaborator from the service manager once and builds the view model and the
        /// timer object; the view is not built here, so _view stays null until Create.
        /// </summary>
        public PlaybackPadContentPage(IServiceManager svcMgr)
        {
            _svcMgr = svcMgr;
            _logger = _svcMgr.Logger;
            _tts = _svcMgr.TtsService;
            _kpi = _svcMgr.KPILogger;
            _sysMgr = _svcMgr.SystemInfoManager;
            _vkMgr = _svcMgr.VirtualKeyManager;
            _viewModel = new PlaybackViewModel(_svcMgr);
            _durationTimer = new TizenTVTimer(_logger);
        }

        //
        // IContentPage interface
        //
        public void Create()
        {
            // The view is built in Create, and its two key callbacks are pointed at this page, so
            // each key event the view reports enters through OnControlUIKeyPressed or
            // OnControlUIKeyReleased.
            _view = new PlaybackPadView(_svcMgr);
            _view.ControlUIKeyPressedHandler = OnControlUIKeyPressed;
            _view.ControlUIKeyReleasedHandler = OnControlUIKeyReleased;

            // Sets up the timer with 10 * 1000 = 10000 ms and OnDurationTimeOut as its callback;
            // later starts go through ReStart with a length chosen by StartDurationTimer.
            _durationTimer.Create(DurationInSeconds * 1000, OnDurationTimeOut);
        }

        /// <summary>
        /// Releases the timer and then the view built in Create; it relies on Create having run,
        /// since _view is only assigned there.
        /// </summary>
        public void Destroy()
        {
            _durationTimer.Destroy();
            _view.Dispose();
        }

        /// <summary>
        /// Prepares the page before it appears: the layout set here selects which key handlers run,
        /// and the Info indicator is lit as the resting state.
        /// </summary>
        public void ProcessShowRequest(ShowReason showReason, CallerKind caller, CategoryKind category, LayoutKind layout)
        {
            _viewModel.SetLayout(layout);

            _view.GuideVisible = _viewModel.GuideVisible;
            // A lit Info indicator marks that no arrow is held; the arrow handlers darken it while
            // their own indicator is lit and relight it on release.
            _view.UpdatePressedIndicatorVisible(InfoIndicator, true);

            // Passes category, layout and reason to the KPI logger ahead of the show event sent in
            // OnWindowDidShow.
            _kpi.SetLayoutShowType(category, layout, showReason);
        }

        /// <summary>
        /// Returns the view built in Create, typed as object, so it is null if Create has not run.
        /// </summary>
        public object GetFluxLayout()
        {
            return _view;
        }

        /// <summary>
        /// Only refreshes the guide text; focus, speech, key grabbing and the timer wait for
        /// OnWindowDidShow.
        /// </summary>
        public void Show()
        {
            _view.GuideText = _viewModel.GuideText;
        }

        /// <summary>
        /// Undoes OnWindowDidShow step by step: stops the timer so a hidden pad gets no timeout
        /// hide, releases the keys, and reports HIDDING, the hide event and a false state for the
        /// current layout.
        /// </summary>
        public void Hide()
        {
            _durationTimer.Stop();

            _view.UnGrabKeys();
            _sysMgr.NotifyControlUIVisiableStatus(ControlUIVisibleStatus.HIDDING);

            _kpi.SendEV002Hide();
            _svcMgr.VConfSaver.SetVirtualRemoteState(CategoryKind.CONTROL, _viewModel.GetLayout(), false);

            // Cuts off any speech still playing, such as the appear text or a key's item text.
            _tts.Stop();
        }

        /// <summary>
        /// Runs after the window is visible: sets focus, speaks the appear text, grabs the keys,
        /// and reports SHOWN, the show event and a true state before starting the timer.
        /// </summary>
        public void OnWindowDidShow()
        {
            _view.SetFakeFocus();
            _tts.Read(_viewModel.AppearTTSText);

            _view.GrabKeys();
            _sysMgr.NotifyControlUIVisiableStatus(ControlUIVisibleStatus.SHOWN);

            _kpi.SendEV001Show();
            _svcMgr.VConfSaver.SetVirtualRemoteState(CategoryKind.CONTROL, _viewModel.GetLayout(), true);

            // Started last so the pad's idle period begins only once everything else is in place;
            // with TTS on it is 30000 ms instead of 10000 ms.
            StartDurationTimer();
        }

        //
        // Key events
        //
        void OnControlUIKeyPressed(ControlUIKeyId keyId)
        {
            // Stopping here and restarting only on release keeps the pad open for as long as a key
            // is held down.
            _durationTimer.Stop();

            // A layout outside these four cases gets no key handling, though the timer is still
            // stopped here and restarted on release.
            switch (_viewModel.GetLayout())
            {
                case LayoutKind.PLAYBACK_EXTERNAL_DEV_DISPLAY_COMMON:
                    OnControlUIKeyPressedForPlayback_ExternalDevice_Common(keyId);
                    break;

                case LayoutKind.PLAYBACK_EXTERNAL_DEV_DISPLAY_STBUSKR:
                    OnControlUIKeyPressedForPlayback_ExternalDevice_STBUSKR(keyId);
                    break;

                case LayoutKind.PLAYBACK_DATA_SERVICES_DISPLAY_COMMON:
                    OnControlUIKeyPressedForPlayback_DataService_Common(keyId);
                    break;

                case LayoutKind.PLAYBACK_DATA_SERVICES_DISPLAY_VALSALIN:
                    OnControlUIKeyPressedForPlayback_DataService_Valsalin(keyId);
                    break;
            }
        }

        void OnControlUIKeyReleased(ControlUIKeyId keyId)
        {
            // Restarted on every release, including releases that go on to request a hide.
            StartDurationTimer();

            switch (_viewModel.GetLayout())
            {
                case LayoutKind.PLAYBACK_EXTERNAL_DEV_DISPLAY_COMMON:
                    OnControlUIKeyReleasedForPlayback_ExternalDevice_Common(keyId);
                    break;

                case LayoutKind.PLAYBACK_EXTERNAL_DEV_DISPLAY_STBUSKR:
                    OnControlUIKeyReleasedForPlayback_ExternalDevice_STBUSKR(keyId);
                    break;

                case LayoutKind.PLAYBACK_DATA_SERVICES_DISPLAY_COMMON:
                    OnControlUIKeyReleasedForPlayback_DataService_Common(keyId);
                    break;

                case LayoutKind.PLAYBACK_DATA_SERVICES_DISPLAY_VALSALIN:
                    OnControlUIKeyReleasedForPlayback_DataService_Valsalin(keyId);
                    break;
            }
        }

        /// <summary>
        /// Shared press handling for the arrow and Info keys, used as the fallback by all four
        /// layout handlers; any other key that reaches it does nothing.
        /// </summary>
        void OnCommonControlUIKeyPressed(ControlUIKeyId keyId)
        {
            switch (keyId)
            {
                // Info has no repeat guard, so each press speaks and sends the Info command again;
                // it only darkens the Info indicator.
                case ControlUIKeyId.InfoKey:
                    _tts.Read(_viewModel.GetItemText(MenuItemId.Info));
                    _viewModel.OnCommand(MenuItemId.Info);
                    _view.UpdatePressedIndicatorVisible(InfoIndicator, false);
                    break;

                // The arrow's pressed indicator acts as a held flag: while Up is still lit,
                // further presses are ignored, so TTS and the Up command fire once until the
                // matching release clears it; Down, Right and Left follow the same pattern.
                case ControlUIKeyId.UpKey:
                    if (!_view.IsPressedIndicatorVisible(UpIndicator))
                    {
                        _tts.Read(_viewModel.GetItemText(MenuItemId.Up));
                        _viewModel.OnCommand(MenuItemId.Up);
                        _view.UpdatePressedIndicatorVisible(InfoIndicator, false);
                        _view.UpdatePressedIndicatorVisible(UpIndicator, true);
                    }

                    break;

                case ControlUIKeyId.DownKey:
                    if (!_view.IsPressedIndicatorVisible(DownIndicator))
                    {
                        _tts.Read(_viewModel.GetItemText(MenuItemId.Down));
                        _viewModel.OnCommand(MenuItemId.Down);
                        _view.UpdatePressedIndicatorVisible(InfoIndicator, false);
                        _view.UpdatePressedIndicatorVisible(DownIndicator, true);
                    }

                    break;

                case ControlUIKeyId.RightKey:
                    if (!_view.IsPressedIndicatorVisible(RightIndicator))
                    {
                        _tts.Read(_viewModel.GetItemText(MenuItemId.Right));
                        _viewModel.OnCommand(MenuItemId.Right);
                        _view.UpdatePressedIndicatorVisible(InfoIndicator, false);
                        _view.UpdatePressedIndicatorVisible(RightIndicator, true);
                    }

                    break;

                case ControlUIKeyId.LeftKey:
                    if (!_view.IsPressedIndicatorVisible(LeftIndicator))
                    {
                        _tts.Read(_viewModel.GetItemText(MenuItemId.Left));
                        _viewModel.OnCommand(MenuItemId.Left);
                        _view.UpdatePressedIndicatorVisible(InfoIndicator, false);
                        _view.UpdatePressedIndicatorVisible(LeftIndicator, true);
                    }

                    break;
            }
        }

        /// <summary>
        /// Mirror of the press handler: a release turns that arrow's indicator off and Info back
        /// on, but only if the arrow's indicator is lit, so a release with no handled press changes
        /// nothing.
        /// </summary>
        void OnCommonControlUIKeyReleased(ControlUIKeyId keyId)
        {
            switch (keyId)
            {
                // Relights Info without a check, pairing with the press that darkened it.
                case ControlUIKeyId.InfoKey:
                    _view.UpdatePressedIndicatorVisible(InfoIndicator, true);
                    break;

                case ControlUIKeyId.UpKey:
                    if (_view.IsPressedIndicatorVisible(UpIndicator))
                    {
                        _view.UpdatePressedIndicatorVisible(UpIndicator, false);
                        _view.UpdatePressedIndicatorVisible(InfoIndicator, true);
                    }

                    break;

                case ControlUIKeyId.DownKey:
                    if (_view.IsPressedIndicatorVisible(DownIndicator))
                    {
                        _view.UpdatePressedIndicatorVisible(DownIndicator, false);
                        _view.UpdatePressedIndicatorVisible(InfoIndicator, true);
                    }

                    break;

                case ControlUIKeyId.RightKey:
                    if (_view.IsPressedIndicatorVisible(RightIndicator))
                    {
                        _view.UpdatePressedIndicatorVisible(RightIndicator, false);
                        _view.UpdatePressedIndicatorVisible(InfoIndicator, true);
                    }

                    break;

                case ControlUIKeyId.LeftKey:
                    if (_view.IsPressedIndicatorVisible(LeftIndicator))
                    {
                        _view.UpdatePressedIndicatorVisible(LeftIndicator, false);
                        _view.UpdatePressedIndicatorVisible(InfoIndicator, true);
                    }

                    break;
            }
        }

        /// <summary>
        /// Press handling for the common external-device layout: OK acts like Info, Back requests a
        /// hide at once, and the cases left empty ignore the press, since those keys act on
        /// release.
        /// </summary>
        void OnControlUIKeyPressedForPlayback_ExternalDevice_Common(ControlUIKeyId keyId)
        {
            switch (keyId)
            {
                // OK darkens Info here, and the OK release relights it, the same pairing the Info
                // key uses.
                case ControlUIKeyId.OkKey:
                    _tts.Read(_viewModel.GetItemText(MenuItemId.Info));
                    _viewModel.OnCommand(MenuItemId.Info);
                    _view.UpdatePressedIndicatorVisible(InfoIndicator, false);
                    break;

                case ControlUIKeyId.BackKey:
                    RequestHide(HideReason.MANUAL_HIDE);
                    break;

                case ControlUIKeyId.ReturnKey:
                    break;

                case ControlUIKeyId.ExitKey:
                    break;

                case ControlUIKeyId.PlaybackKey:
                    break;

                case ControlUIKeyId.DSRKey:
                    break;

                case ControlUIKeyId.VoiceKey:
                    break;

                default:
                    OnCommonControlUIKeyPressed(keyId);
                    break;
            }
        }

        /// <summary>
        /// Release handling for the same layout; Back already acted on press, so its release is
        /// ignored.
        /// </summary>
        void OnControlUIKeyReleasedForPlayback_ExternalDevice_Common(ControlUIKeyId keyId)
        {
            switch (keyId)
            {
                case ControlUIKeyId.OkKey:
                    _view.UpdatePressedIndicatorVisible(InfoIndicator, true);
                    break;

                // Return, DSR and Voice hide on release with reason UNKNOWN and send no key of
                // their own.
                case ControlUIKeyId.ReturnKey:
                case ControlUIKeyId.DSRKey:
                case ControlUIKeyId.VoiceKey:
                    RequestHide(HideReason.UNKNOWN);
                    break;

                // Exit and PlayBack request a hide only when the full-screen app id equals the
                // viewer id string; with any other app in front, the pad stays up.
                case ControlUIKeyId.ExitKey:
                case ControlUIKeyId.PlaybackKey:
                    // If HomeScreen show when pressedback and  pressedkey highlighted

                    // It's middle layer to send VK
                    if (_sysMgr.GetFullScreenAppId() == "org.tizen.tv-viewer")
                    {
                        RequestHide(HideReason.UNKNOWN);
                    }

                    break;

                case ControlUIKeyId.BackKey:
                    // Do nothing
                    break;

                default:
                    OnCommonControlUIKeyReleased(keyId);
                    break;
            }
        }

        /// <summary>
        /// Same press behaviour as the common external-device layout, key for key; only the layout
        /// that selects it differs.
        /// </summary>
        void OnControlUIKeyPressedForPlayback_ExternalDevice_STBUSKR(ControlUIKeyId keyId)
        {
            switch (keyId)
            {
                case ControlUIKeyId.OkKey:
                    _tts.Read(_viewModel.GetItemText(MenuItemId.Info));
                    _viewModel.OnCommand(MenuItemId.Info);
                    _view.UpdatePressedIndicatorVisible(InfoIndicator, false);
                    break;

                case ControlUIKeyId.BackKey:
                    RequestHide(HideReason.MANUAL_HIDE);
                    break;

                case ControlUIKeyId.ReturnKey:
                    break;

                case ControlUIKeyId.ExitKey:
                    break;

                case ControlUIKeyId.PlaybackKey:
                    break;

                case ControlUIKeyId.DSRKey:
                    break;

                case ControlUIKeyId.VoiceKey:
                    break;

                default:
                    OnCommonControlUIKeyPressed(keyId);
                    break;
            }
        }

        /// <summary>
        /// Release handling identical to the common external-device layout.
        /// </summary>
        void OnControlUIKeyReleasedForPlayback_ExternalDevice_STBUSKR(ControlUIKeyId keyId)
        {
            switch (keyId)
            {
                case ControlUIKeyId.OkKey:
                    _view.UpdatePressedIndicatorVisible(InfoIndicator, true);
                    break;

                case ControlUIKeyId.ReturnKey:
                case ControlUIKeyId.DSRKey:
                case ControlUIKeyId.VoiceKey:
                    RequestHide(HideReason.UNKNOWN);
                    break;

                case ControlUIKeyId.ExitKey:
                case ControlUIKeyId.PlaybackKey:
                    // If HomeScreen show when pressedback and  pressedkey highlighted

                    // It's middle layer to send VK
                    if (_sysMgr.GetFullScreenAppId() == "org.tizen.tv-viewer")
                    {
                        RequestHide(HideReason.UNKNOWN);
                    }

                    break;

                case ControlUIKeyId.BackKey:
                    // Do nothing
                    break;

                default:
                    OnCommonControlUIKeyReleased(keyId);
                    break;
            }
        }

        /// <summary>
        /// Press handling for data-service layouts: unlike the external-device layouts, an OK press
        /// neither speaks, sends a command nor touches the Info indicator.
        /// </summary>
        void OnControlUIKeyPressedForPlayback_DataService_Common(ControlUIKeyId keyId)
        {
            switch (keyId)
            {
                case ControlUIKeyId.BackKey:
                    RequestHide(HideReason.MANUAL_HIDE);
                    break;

                case ControlUIKeyId.OkKey:
                    break;

                case ControlUIKeyId.ReturnKey:
                    break;

                case ControlUIKeyId.ExitKey:
                    break;

                case ControlUIKeyId.PlaybackKey:
                    break;

                case ControlUIKeyId.DSRKey:
                    break;

                case ControlUIKeyId.VoiceKey:
                    break;

                default:
                    OnCommonControlUIKeyPressed(keyId);
                    break;
            }
        }

        /// <summary>
        /// Release handling for the common data-service layout.
        /// </summary>
        void OnControlUIKeyReleasedForPlayback_DataService_Common(ControlUIKeyId keyId)
        {
            switch (keyId)
            {
                // OK hides on release with reason PRESS_OK rather than running the Info command.
                case ControlUIKeyId.OkKey:
                    RequestHide(HideReason.PRESS_OK);
                    break;

                case ControlUIKeyId.ReturnKey:
                case ControlUIKeyId.DSRKey:
                case ControlUIKeyId.VoiceKey:
                    RequestHide(HideReason.UNKNOWN);
                    break;

                case ControlUIKeyId.ExitKey:
                case ControlUIKeyId.PlaybackKey:
                    // If HomeScreen show when pressedback and  pressedkey highlighted

                    // It's middle layer to send VK
                    if (_sysMgr.GetFullScreenAppId() == "org.tizen.tv-viewer")
                    {
                        RequestHide(HideReason.UNKNOWN);
                    }

                    break;

                case ControlUIKeyId.BackKey:
                    // Do nothing
                    break;

                default:
                    OnCommonControlUIKeyReleased(keyId);
                    break;
            }
        }

        /// <summary>
        /// Same press behaviour as the common data-service layout.
        /// </summary>
        void OnControlUIKeyPressedForPlayback_DataService_Valsalin(ControlUIKeyId keyId)
        {
            switch (keyId)
            {
                case ControlUIKeyId.BackKey:
                    RequestHide(HideReason.MANUAL_HIDE);
                    break;

                case ControlUIKeyId.OkKey:
                    break;

                case ControlUIKeyId.ReturnKey:
                    break;

                case ControlUIKeyId.ExitKey:
                    break;

                case ControlUIKeyId.PlaybackKey:
                    break;

                case ControlUIKeyId.DSRKey:
                    break;

                case ControlUIKeyId.VoiceKey:
                    break;

                default:
                    OnCommonControlUIKeyPressed(keyId);
                    break;
            }
        }

        /// <summary>
        /// Matches the common data-service release except for Return, DSR and Voice.
        /// </summary>
        void OnControlUIKeyReleasedForPlayback_DataService_Valsalin(ControlUIKeyId keyId)
        {
            switch (keyId)
            {
                case ControlUIKeyId.OkKey:
                    RequestHide(HideReason.PRESS_OK);
                    break;

                // Unlike the other three layouts, these keys send VirtualBackKey through the
                // virtual key manager before the hide request.
                case ControlUIKeyId.ReturnKey:
                case ControlUIKeyId.DSRKey:
                case ControlUIKeyId.VoiceKey:
                    // PressBACK should show ContentPlayer regardless of its state, so send VK
                    _vkMgr.SendVKForControlUIKey(ControlUIKeyId.VirtualBackKey, false);
                    RequestHide(HideReason.UNKNOWN);
                    break;

                case ControlUIKeyId.ExitKey:
                case ControlUIKeyId.PlaybackKey:
                    // If HomeScreen show when pressedback and  pressedkey highlighted

                    // It's middle layer to send VK
                    if (_sysMgr.GetFullScreenAppId() == "org.tizen.tv-viewer")
                    {
                        RequestHide(HideReason.UNKNOWN);
                    }

                    break;

                case ControlUIKeyId.BackKey:
                    // Do nothing
                    break;

                default:
                    OnCommonControlUIKeyReleased(keyId);
                    break;
            }
        }

        //
        // Event processing
        //
        public void OnOrientationChanged(ContentPageOrientation orientation)
        {
        }

        /// <summary>
        /// This page takes no action on UI direction or orientation changes.
        /// </summary>
        public void OnUIDirectionChanged()
        {
        }

        /// <summary>
        /// Single route for key-driven hides: it records the reason with the KPI logger before
        /// asking the system manager to hide, and leaves the view as is until Hide is called.
        /// </summary>
        void RequestHide(HideReason hideReason)
        {
            _kpi.SetHideReason(hideReason, false);
            _sysMgr.RequestHide();
        }

        //
        // Timers
        //
        void OnDurationTimeOut()
        {
            // Timeout hide takes the same route as RequestHide, but with TIME_OUT and
            // DurationInSeconds passed to the KPI logger.
            _kpi.SetHideReason(HideReason.TIME_OUT, false, DurationInSeconds);
            _sysMgr.RequestHide();
        }

        /// <summary>
        /// Restarts the timer with a length chosen by TTS state: 10 * 1000 = 10000 ms when off, or
        /// 10 * 1000 * 3 = 30000 ms when on, so spoken text can finish before the pad hides.
        /// </summary>
        void StartDurationTimer()
        {
            if (_tts.IsTtsOn())
            {
                _durationTimer.ReStart(DurationInSeconds * 1000 * 3); // To avoid tts cut
            }
            else
            {
                _durationTimer.ReStart(DurationInSeconds * 1000);
            }
        }

        /// <summary>
        /// Base idle period in seconds; multiplied by 1000 for the timer's milliseconds.
        /// </summary>
        const int DurationInSeconds = 10;

        /// <summary>
        /// Indicator indices passed to the view's pressed-indicator methods, giving each arrow key
        /// and Info its own slot.
        /// </summary>
        const int UpIndicator = 0;
        const int RightIndicator = 1;
        const int LeftIndicator = 2;
        const int DownIndicator = 3;
        const int InfoIndicator = 4;

        IServiceManager _svcMgr;
        ILogger _logger;
        ITtsService _tts;
        IKPILogger _kpi;
        ISystemInfoManager _sysMgr;
        IVirtualKeyManager _vkMgr;
        /// <summary>
        /// Holds the current layout; GetLayout drives every key dispatch and the state saved in
        /// OnWindowDidShow and Hide.
        /// </summary>
        PlaybackViewModel _viewModel;
        PlaybackPadView _view;
        /// <summary>
        /// One timer reused for the page's lifetime: made in the constructor, set up in Create,
        /// stopped and restarted by the key and visibility paths, and destroyed in Destroy.
        /// </summary>
        ITimer _durationTimer;
    }
}
