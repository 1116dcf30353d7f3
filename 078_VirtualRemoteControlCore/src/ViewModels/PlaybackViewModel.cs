/*
 * Tracks a local guess of the player state so the Play/Pause button can both send the right key
 * and show the right label. SetLayout resets that state to Play and turns the exit guide on only
 * for PlaybackPad_ExternalDevice_STBUSKR; GetItemText and OnCommand then read and update the
 * state. No feedback from the player is read, so the state reflects only commands sent from this
 * pad.
 */
using VirtualRemoteControl.Core.Shared;
using VirtualRemoteControl.Core.Models;
using VirtualRemoteControl.Core.Infrastructures;

using VirtualRemoteControl.TextResources;

namespace VirtualRemoteControl.Core.ViewModels
{
    public class PlaybackViewModel
    {
        private IServiceManager _svcMgr;
        private ILogger _logger;
        private IVirtualKeyManager _vkMgr;

        private LayoutKind _layout;
        private bool _guideVisible;

        /// <summary>
        /// Pause, FastForward and Rewind are all treated alike as not playing; only Play is checked
        /// by name.
        /// </summary>
        private enum PlayerState
        {
            Play,
            Pause,
            FastForward,
            Rewind,
        }

        /// <summary>
        /// The state is also Play before any SetLayout call, since Play is the enum's first member
        /// and so the field's default value.
        /// </summary>
        private PlayerState _state;

        public bool GuideVisible { get { return _guideVisible; } }
        /// <summary>
        /// Inserts the fixed character literal into the press-and-hold exit template; the result
        /// does not depend on layout or state.
        /// </summary>
        public string GuideText { get { return string.Format(Resources.TV_SID_TEHSERO_MIX_PRESS_HOLD_EXIT_CURRENT_SCREEN, "\ue08d"); } }

        public string AppearTTSText
        {
            get
            {
                // Chooses between two prompts by guide visibility, so it reflects the last
                // SetLayout call.
                if (GuideVisible)
                    return Resources.TV_SID_ONSCREENREMOTE_PLAY_BACK_SELECT_MSG_17_NEW_2;
                return Resources.TV_SID_ONSCREENREMOTE_PLAY_BACK_SELECT_MSG_17_NEW;
            }
        }

        public PlaybackViewModel(IServiceManager svcMgr)
        {
            _svcMgr = svcMgr;
            _logger = _svcMgr.Logger;
            _vkMgr = _svcMgr.VirtualKeyManager;
        }

        public void SetLayout(LayoutKind layout)
        {
            _layout = layout;
            if (_layout == LayoutKind.PlaybackPad_ExternalDevice_STBUSKR)
                _guideVisible = true;
            else
                _guideVisible = false;
            _state = PlayerState.Play;
        }

        public LayoutKind GetLayout()
        {
            return _layout;
        }

        /// <summary>
        /// For Play/Pause the label names the action a press will take: in state Play it shows
        /// SID_PAUSE, and in any other state SID_PLAY. Unknown ids log an error and return an empty
        /// string.
        /// </summary>
        public string GetItemText(MenuItemId id)
        {
            _logger.Info($"{id}");

            string itemText;

            switch (id)
            {
                case MenuItemId.Playback_PlayPause:
                    if (_state == PlayerState.Play)
                        itemText = Resources.SID_PAUSE;
                    else
                        itemText = Resources.SID_PLAY;
                    break;
                case MenuItemId.Playback_SkipForward:
                    itemText = Resources.TV_SID_ONSCREEN_REMOTE_SKIP_FORWARD;
                    break;
                case MenuItemId.Playback_SkipBack:
                    itemText = Resources.TV_SID_ONSCREENREMOTE_SKIP_BACK;
                    break;
                case MenuItemId.Playback_Rewind:
                    itemText = Resources.TV_VOICE_REWIND;
                    break;
                case MenuItemId.Playback_FastForward:
                    itemText = Resources.TV_VOICE_FAST_FORWARD;
                    break;
                default:
                    _logger.Error($"{id}");
                    itemText = string.Empty;
                    break;
            }

            return itemText;
        }

        public void OnCommand(MenuItemId id)
        {
            _logger.Info($"{id} clicked");

            switch (id)
            {
                case MenuItemId.Playback_PlayPause:
                    _logger.Info($"before:{_state}");

                    // Toggle rule: from Play it sends KeyPause and moves to Pause; from any other
                    // state it sends KeyPlay, so after Rewind a press sends KeyPlay and the state
                    // becomes Play.
                    if (_state == PlayerState.Play)
                    {
                        _vkMgr.SendVKForControlUIKey(ControlUIKeyId.KeyPause);
                        _state = PlayerState.Pause;
                    }
                    else
                    {
                        _vkMgr.SendVKForControlUIKey(ControlUIKeyId.KeyPlay);
                        _state = PlayerState.Play;
                    }

                    _logger.Info($"after:{_state}");
                    break;
                // Skip keys are sent without touching the state, so the Play/Pause label stays as
                // it was.
                case MenuItemId.Playback_SkipForward:
                    _vkMgr.SendVKForControlUIKey(ControlUIKeyId.KeySkipForward);
                    break;
                case MenuItemId.Playback_SkipBack:
                    _vkMgr.SendVKForControlUIKey(ControlUIKeyId.KeySkipBack);
                    break;
                case MenuItemId.Playback_Rewind:
                    _vkMgr.SendVKForControlUIKey(ControlUIKeyId.KeyRewind);
                    _state = PlayerState.Rewind;
                    break;
                case MenuItemId.Playback_FastForward:
                    _vkMgr.SendVKForControlUIKey(ControlUIKeyId.KeyFastForward);
                    _state = PlayerState.FastForward;
                    break;
                default:
                    _logger.Error($"{id}");
                    break;
            }
        }
    }
}
