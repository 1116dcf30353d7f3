/*
 * Builds and runs the music player's control strip: a playback slider in a progress row, plus
 * previous, play/pause, next, picture-off, shuffle and repeat buttons in a button row. Key, touch,
 * mouse, slider and mediator events become calls on MPPlayViewModel, the MPMmplayerApi player and
 * the content panel controller. The constructor registers the mediator listeners, RenderView
 * builds the rows, slider and pause button, createRightAreaBtn adds the rest, UpdateView hands
 * over the track list and InitPlayView resets state for a starting index; DestroyView stops
 * timers, removes listeners and disposes everything. Shared fields carry state between handlers:
 * curTime and totalTime in milliseconds, seekTime as a pending seek target, flagPlay for play
 * versus pause, and waitcontent for a next-track request that must wait for data. Previous/next
 * clicks and seek inputs pass through short timers, so a burst of presses becomes one action.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using Tizen.Multimedia;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.Flux.SAF;
using static Tizen.TV.Service.MyContents.Interop;

namespace Tizen.TV.Service.MyContents
{
    using TextResources = global::TextResources.TextResources;

    internal class MPPlayControlView : FluxView
    {
        // MC variables
        public MPConfigModel appConfig = MPConfigModel.GetInstance();

        /// <summary>
        /// Parent layout given to the constructor. RenderView adds the progress and button rows to
        /// it, and HighContrast only recolors those rows while this is set.
        /// </summary>
        private Layout playControlLayout;
        /// <summary>
        /// Owns the track list and the playing index; every previous, next and restart path goes
        /// through it. It is only created when the constructor receives a non-null parent.
        /// </summary>
        private MPPlayViewModel playViewModel;
        //Control Area
        private Layout progress_area;
        /// <summary>
        /// Horizontal row holding leftbtnArea and rightbtnArea. HighContrast recolors it together
        /// with the progress row.
        /// </summary>
        private Layout button_area;
        /// <summary>
        /// Holds the transport buttons. In a reversed layout it holds next, pause and previous
        /// directly; otherwise it holds three fixed-size slot layouts that the buttons go into.
        /// </summary>
        private Layout leftbtnArea;
        /// <summary>
        /// Holds the picture-off, shuffle and repeat buttons that createRightAreaBtn adds, in that
        /// order.
        /// </summary>
        private Layout rightbtnArea;
        //Button
        public ButtonBasicIcon preiconBtn = null;
        /// <summary>
        /// Slot for the previous button in the non-reversed layout. RenderView creates it,
        /// createRightAreaBtn fills it and DestroyView disposes it after the buttons are released.
        /// </summary>
        private Layout preBtnBg;
        /// <summary>
        /// Created by RenderView in both layouts and given first focus there. Its icon shows the
        /// action a press will take, so the pause icon means playback is running.
        /// </summary>
        public ButtonBasicIcon pauseiconBtn = null;
        /// <summary>
        /// Slot for the pause button in the non-reversed layout. It is the only slot that
        /// RenderView makes non-focusable.
        /// </summary>
        private Layout pauseBtnBg;
        /// <summary>
        /// In the non-reversed layout this stays null until createRightAreaBtn runs, so
        /// updateButton checks it before touching it.
        /// </summary>
        public ButtonBasicIcon nexticonBtn = null;
        /// <summary>
        /// Slot for the next button in the non-reversed layout, filled by createRightAreaBtn.
        /// </summary>
        private Layout nextBtnBg;
        /// <summary>
        /// Picture-off button; updateButton shows it again whenever it exists.
        /// </summary>
        public ButtonBasicIcon screeniconBtn = null;
        /// <summary>
        /// Its icon mirrors appConfig.ShuffleMode and is switched by every path that changes the
        /// shuffle mode.
        /// </summary>
        public ButtonBasicIcon shuffleiconBtn = null;
        /// <summary>
        /// Its icon mirrors appConfig.RepeatMode with three states: off, one and all.
        /// </summary>
        public ButtonBasicIcon repeaticonBtn = null;

        private string[] playBtnTextString = { TextResources.Resources.COM_SID_PLAY, TextResources.Resources.COM_SID_PAUSE };
        /// <summary>
        /// True while the control treats playback as running. exePauseBtnCmd and
        /// onContentPanelAction branch on it, UpdateButtonPlayIcon sets it, updateButtonPauseIcon
        /// clears it, and wirteMusicStatus reports it.
        /// </summary>
        private bool flagPlay = true;
        /// <summary>
        /// Playback position in milliseconds. UpdateCurtime events feed it, seeks and drags
        /// overwrite it, and it is compared with the previous-song time limit.
        /// </summary>
        private int curTime = 0;
        /// <summary>
        /// Track list from UpdateView, shared by reference with the view model. Entries are cast to
        /// MCContentBaseModel, whose ItemData is cast to MCContentModel.
        /// </summary>
        private List<object> Collection = null;
        /// <summary>
        /// Set by InitPlayView and cleared the first time the position passes the previous-song
        /// time limit. This makes updateButton rerun exactly once per start, so the previous button
        /// can become enabled.
        /// </summary>
        private bool updatebuttonflag = true;
        /// <summary>
        /// Title from RenderView's parameter. It is the status fallback when no list entry can be
        /// read, and it prefixes the first focus announcement.
        /// </summary>
        private string title = "";
        /// <summary>
        /// Date value parsed from RenderView's parameter. writeMusicPlayerStatus reads it as
        /// this.lastsaved when it cannot take the date from a list entry.
        /// </summary>
        private long lastsaved = 0L;
        /// <summary>
        /// True until the first control button gains focus, so the track title is spoken only with
        /// that first announcement.
        /// </summary>
        private bool firstEnter = true;
        /// <summary>
        /// Set when a next-track request cannot be served yet. onPlayNext checks it on
        /// MusicPlayerDataReady, clears it and retries.
        /// </summary>
        private bool waitcontent = false;

        // Progressbar
        public PlaybackSlider slider;
        /// <summary>
        /// Track length in milliseconds from the DurationDone event. It stays zero until then, and
        /// slider values are only derived from time while it is non-zero.
        /// </summary>
        private int totalTime;
        /// <summary>
        /// Last text spoken by the shuffle, repeat, content panel and pause handlers.
        /// buttonFocusGained and handleSeekTime use local variables of the same name instead.
        /// </summary>
        private string voiceText = "";

        // Tooltip
        private Tooltip prevTooltip;
        /// <summary>
        /// Each tooltip is created with its button and is detached and disposed with it in
        /// ReleaseButton.
        /// </summary>
        private Tooltip nextTooltip;
        /// <summary>
        /// Its label is switched between Play and Pause together with the pause button icon.
        /// </summary>
        private Tooltip pauseTooltip;
        private Tooltip screenTooltip;
        private Tooltip repeatTooltip;
        private Tooltip shuffleTooltip;

        // Textbox
        private TextBox currentTimeObj;
        /// <summary>
        /// Time text boxes inside the slider, looked up in createSlider. onGetDurationDone sets the
        /// width of both for every new track.
        /// </summary>
        private TextBox totalTimeObj;

        // Timer
        private int seekTime = 0;
        /// <summary>
        /// Raised by onGetDurationDone and cleared by the next time update that onUpdateCurTime
        /// accepts. While it is set, key seeks, tap seeks and left-indicator seeks are ignored, so
        /// no seek is computed from the previous track's position.
        /// </summary>
        private bool newMusicIsPlaying = false;
        /// <summary>
        /// One-shot timer that commits a pending seek. It is recreated on every seek input.
        /// </summary>
        private Timer seekTimer;
        /// <summary>
        /// Set when showToast raises a FIRST or LAST toast. The next previous or next press then
        /// skips its slider icon update and clears the flag.
        /// </summary>
        private bool toastShow = false;
        /// <summary>
        /// One-shot timer that delays previous/next clicks, by 150 ms by default. It is public, so
        /// it can be stopped from outside the class.
        /// </summary>
        public Timer nextTimer = null;

        /// <summary>
        /// Player state read just before each pause-or-resume decision; it is never read without
        /// being refreshed first.
        /// </summary>
        private PlayerState state = PlayerState.Idle;
        /// <summary>
        /// Name of the button clicked last, read by NextTimerTick when the delay expires.
        /// </summary>
        private string curClickBtn = "";
        /// <summary>
        /// Drag mode from the previous ValueChanged event. A Dropped event commits a seek only when
        /// this was Dragging.
        /// </summary>
        private PanGestureState.DragAndDropMode lastState = PanGestureState.DragAndDropMode.Dropped;
        /// <summary>
        /// Set when a drag is dropped and its seek is started, and cleared in seekCompleteCB after
        /// playback resumes. While it is set, taps on the slider are ignored.
        /// </summary>
        private bool dragFlag = false;

        /// <summary>
        /// Appended to every time text written to the slider, as the inline comments below note.
        /// </summary>
        private char noBreakSpace = '\u00A0';//SPACE

        /// <summary>
        /// Left and right slider indicators, kept after createSlider hides them.
        /// </summary>
        private Component leftIndicator = null;
        private Component rightIndicator = null;

        // MC functions
        public MPPlayControlView(Layout parent = null)
        {
            // A null parent returns at once, leaving playViewModel null and no listeners
            // registered. The methods below that use playViewModel assume a parent was given.
            MCLogger.E("");
            if (null == parent)
            {
                MCLogger.E("null parent, return");
                return;
            }
            playControlLayout = parent;
            playViewModel = new MPPlayViewModel();

            // Listeners are registered once here and removed only in DestroyView, so each instance
            // keeps receiving mediator events until it is destroyed.
            AddListener();
        }

        /// <summary>
        /// Subscribes one handler per mediator event name. Every pair here has a matching Remove
        /// with the same name and delegate in RemoveListener; an event added here and not there
        /// stays subscribed after DestroyView.
        /// </summary>
        private void AddListener()
        {
            EventMediator.On("WriteMusicPlayerstatus", wirteMusicStatus);
            EventMediator.On("UpdateCurtime", onUpdateCurTime);
            EventMediator.On("DurationDone", onGetDurationDone);
            EventMediator.On("ShowToast", showToast);
            EventMediator.On("EventTypePlayNextMusic", SkipPlayNext);
            EventMediator.On("EventTypeHighcontrastChange", onHighContrast);
            EventMediator.On("BixbyUpdatePlaymode", onBixbyUpdatePlayMode);
            EventMediator.On("MusicPlayerDataReady", onPlayNext);
            EventMediator.On("seekcompleteCB", seekCompleteCB);
            EventMediator.On("keyLeftFromMusiclist", onKeyLeftFromList);
            EventMediator.On("contentPanelRepeatCB", onContentPanelRepeat);
            EventMediator.On("contentPanelShuffleCB", onContentPanelShuffle);
            EventMediator.On("contentPanelAction", onContentPanelAction);
            EventMediator.On("avcontrolCommand", onAvControlCmd);
        }

        /// <summary>
        /// Must mirror AddListener exactly, passing the same method group for each name so the
        /// mediator can find and remove the handler.
        /// </summary>
        private void RemoveListener()
        {
            EventMediator.Remove("WriteMusicPlayerstatus", wirteMusicStatus);
            EventMediator.Remove("UpdateCurtime", onUpdateCurTime);
            EventMediator.Remove("DurationDone", onGetDurationDone);
            EventMediator.Remove("ShowToast", showToast);
            EventMediator.Remove("EventTypePlayNextMusic", SkipPlayNext);
            EventMediator.Remove("EventTypeHighcontrastChange", onHighContrast);
            EventMediator.Remove("BixbyUpdatePlaymode", onBixbyUpdatePlayMode);
            EventMediator.Remove("MusicPlayerDataReady", onPlayNext);
            EventMediator.Remove("seekcompleteCB", seekCompleteCB);
            EventMediator.Remove("keyLeftFromMusiclist", onKeyLeftFromList);
            EventMediator.Remove("contentPanelRepeatCB", onContentPanelRepeat);
            EventMediator.Remove("contentPanelShuffleCB", onContentPanelShuffle);
            EventMediator.Remove("contentPanelAction", onContentPanelAction);
            EventMediator.Remove("avcontrolCommand", onAvControlCmd);
        }

        /// <summary>
        /// Called to advance to the next track without a user action. An index of -1 means nothing
        /// is playing yet, so the request is parked in waitcontent and reported as handled for
        /// onPlayNext to retry. Otherwise the result of PlayingNext(false) is returned as is.
        /// </summary>
        public bool AutoPlayNext()
        {
            MCLogger.E("");
            if(-1 == playViewModel.GetPlayingIndex())
            {
                waitcontent = true;
                return true;
            }
            return playViewModel.PlayingNext(false);
        }

        public void SkipPlayNext(object o)
        {
            // o must be a boxed bool, because any other type throws on the cast. The initial true
            // is always overwritten.
            bool manualOpreator = true;
            manualOpreator = (bool)o;

            MCLogger.E($"skip next manualOpreator = [{manualOpreator}]");
            if (pauseiconBtn != null)
            {
                MCLogger.E("set focus to pause button");
                // Focus is moved to the pause button before the track changes.
                SAFFocusMgr.GetInstance().SetFocus(pauseiconBtn);
            }

            MCLogger.E("skip next, to change status from error to button pressed status!");
            // The status machine gets the next-button action before the track changes, so skipping
            // from an error leaves it in the same state as a real press.
            MPMusicplayerStatusMachine.MusicPlayerChangeStatus(MusicPlayerStatusMachine_Action.PressNextBtn);

            // Any toast on screen is closed before moving on.
            MCToastPopupView.Instance.HideView();

            // Here a false result ends playback: status goes to finished and the player exits. In
            // exeNextBtnCmd the same result only waits for content. waitcontent is still set
            // first.
            if (!playViewModel.PlayingNext(manualOpreator))
            {
                waitcontent = true;
                // set status to music play finish
                MCLogger.E("To exit musicplayer from error popup");
                MCStatusMachine.ChangeStatus(StatusMachine_Action.MUSIC_PLAY_FINISH);
                EventMediator.Trigger("ExitMusicplayer");
            }
            else
            {
                if (slider == null)
                {
                    MCLogger.E("this.recordicon == null");
                    return;
                }
                else
                {
                    MCLogger.E("...... update slider icon when skip next");
                    // A successful skip resets the slider's state icon to the play icon.
                    slider.StateIconURL = MCResourceController.GetCommonResourcePath("i_icon_info_play");
                }
            }
        }


        /// <summary>
        /// Handler for MusicPlayerDataReady. It retries a next-track request only when one was
        /// parked in waitcontent.
        /// </summary>
        public void onPlayNext(object o)
        {
            MCLogger.E("");

            // Without a parked request the event is ignored.
            if (!waitcontent)
            {
                MCLogger.E("do not handle");
                return;
            }

            MCLogger.E("waitcontent is true");
            // The flag is cleared before retrying, so a second data-ready event does not start a
            // second retry.
            waitcontent = false;
            // If the retry also fails, playback is treated as finished and the player exits.
            if (!playViewModel.PlayingNext(true))
            {
                //set status to music play finish
                MCStatusMachine.ChangeStatus(StatusMachine_Action.MUSIC_PLAY_FINISH);
                EventMediator.Trigger("ExitMusicplayer");
            }
        }


        /// <summary>
        /// Runs the next command, from NextTimerTick after a click or when the timer ends a burst
        /// of clicks.
        /// </summary>
        private void exeNextBtnCmd(object sender, CommandEventArgs e)
        {
            MCLogger.E("exeNextBtnCmd!");

            // The machine is moved to pressed-next only from the prepare-callback status; in any
            // other status it is left alone.
            if(MPMusicplayerStatusMachine.MusicPlayerGetCurrentStatus() == MusicPlayerStatusMachine_Status.MusicPlayer_PlayerPrepareCB)
            {
                MCLogger.E("change to press status from playerPrepare!");
                MPMusicplayerStatusMachine.MusicPlayerChangeStatus(MusicPlayerStatusMachine_Action.PressNextBtn);
            }
            MCKpiLogger.AddEventLog("MP_NEXT");

            // A false result parks the request in waitcontent for onPlayNext instead of exiting.
            if (!playViewModel.PlayingNext(true))
            {
                waitcontent = true;
                MCLogger.E("wait content data");
            }
            else
            {
                MCLogger.E($" ... next toastShow = [{toastShow}]");
                // When a FIRST or LAST toast was raised, the slider icon is left as it is and
                // toastShow is reset, so the next press updates the icon normally.
                if (slider != null && !toastShow)
                {
                    // The condition reduces to "the icon is empty or differs from the play icon",
                    // so the assignment is skipped when the play icon is already shown.
                    if (string.IsNullOrEmpty(slider.StateIconURL) ||
                        (!string.IsNullOrEmpty(slider.StateIconURL) && !slider.StateIconURL.Equals(MCResourceController.GetCommonResourcePath("i_icon_info_play"))))
                    {
                        MCLogger.E("to update slider icon url");
                        slider.StateIconURL = MCResourceController.GetCommonResourcePath("i_icon_info_play");
                    }
                }
                else
                {
                    // if toast is shown, set recorIcon to play status when close the toast popup
                    toastShow = false;
                }
            }
        }

        //For screen off button!
        private void exeScreenBtnCmd(object sender, CommandEventArgs e)
        {
            // Reached from the picture-off button and from the avcontrol picture_off command. It
            // records a KPI event and asks the native API to turn the picture off.
            MCLogger.E("");

            //set screen off
            MCKpiLogger.AddEventLog("SCREEN_MUTE");
            MCLogger.E("to set picture off");
            MCSealStaticApi.SetPictureOff();
        }

        /// <summary>
        /// Toggles shuffle. The config, button icon, spoken text, content panel mode, KPI log and
        /// button enablement are all updated in one pass.
        /// </summary>
        private void exeShuffleBtnCmd(object sender, CommandEventArgs e)
        {
            MCLogger.E("");

            string logValue="";

            // Only the exact string "true" counts as on. Any other stored value is treated as off
            // and switched to "true".
            if (appConfig.ShuffleMode == "true")
            {
                appConfig.ShuffleMode = "false";
                // The config is saved right after each change, before the icon and the
                // announcement are updated.
                appConfig.Save();
                shuffleiconBtn.IconResourceURL = MCResourceController.GetMyContentsResourcePath("icon/player button/player_icon_w_shuffleoff.svg");

                voiceText = TextResources.Resources.TV_SID_VOICEGUIDE_SUFFLE_TURNED_OFF;
                logValue = "off";

                // The content panel is told the new mode. onContentPanelShuffle, which handles
                // changes that come from the panel, makes no such call back.
                MPContentPanelController.GetInstance().SetShuffleMode(false);
            }
            else
            {
                appConfig.ShuffleMode = "true";
                appConfig.Save();
                shuffleiconBtn.IconResourceURL = MCResourceController.GetMyContentsResourcePath("icon/player button/player_icon_w_shuffleon.svg");

                voiceText = TextResources.Resources.TV_SID_VOICEGUIDE_SUFFLE_TURNED_ON;
                logValue = "On";
                MPContentPanelController.GetInstance().SetShuffleMode(true);
            }


            MCLogger.E("voiceText: [" + voiceText + "]");
            // The announcement is spoken through the app's TTS wrapper.
            MCTts.Play(voiceText);


            // The KPI entry carries "off" or "On" in its detail field.
            JsonObject extraInfo = new JsonObject();
            extraInfo["detail"] = logValue;
            MCKpiLogger.AddEventLog("MP_SHUFFLE", extraInfo);

            // Shuffle affects whether the first and last tracks disable previous and next, so
            // enablement is recomputed.
            updateButton();
        }

        /// <summary>
        /// Advances the repeat mode one step and applies it to the config, the icon, speech, the
        /// content panel and the KPI log.
        /// </summary>
        private void exeRepeatBtnCmd(object sender, CommandEventArgs e)
        {
            MCLogger.E("");

            string logValue = "";
            // The cycle is off, then all, then one, then off again. "one" goes to off, "all" goes
            // to one, and any other value, including "off" or an unknown string, goes to all.
            if(appConfig.RepeatMode == "one")
            {
                //set repeat off
                appConfig.RepeatMode = "off";
                appConfig.Save();
                repeaticonBtn.IconResourceURL = MCResourceController.GetMyContentsResourcePath("icon/player button/player_icon_w_repeatoff.svg");

                voiceText = TextResources.Resources.TV_SID_REPEAT_OFF;
                logValue = "none";

                // Off maps to the panel's Off type, one to OneMedia and all to On.
                MPContentPanelController.GetInstance().SetRepeatMode(MCCommonDefine.ContentPanelRepeatType.Off);
                MCLogger.E(" notify contentpanel to set repeat off");
            }
            else if (appConfig.RepeatMode == "all")
            {
                appConfig.RepeatMode = "one";
                appConfig.Save();
                repeaticonBtn.IconResourceURL = MCResourceController.GetMyContentsResourcePath("icon/player button/player_icon_w_repeat1.svg");

                voiceText = TextResources.Resources.TV_SID_REPEAT_ONE;
                logValue = "One";

                MPContentPanelController.GetInstance().SetRepeatMode(MCCommonDefine.ContentPanelRepeatType.OneMedia);
                MCLogger.E(" notify contentpanel to set repeat one");
            }
            else
            {
                //set repeat all
                appConfig.RepeatMode = "all";
                appConfig.Save();
                repeaticonBtn.IconResourceURL = MCResourceController.GetMyContentsResourcePath("icon/player button/player_icon_w_repeatall.svg");

                voiceText = TextResources.Resources.TV_SID_REPEAT_ALL;
                logValue = "all";

                MPContentPanelController.GetInstance().SetRepeatMode(MCCommonDefine.ContentPanelRepeatType.On);
                MCLogger.E(" notify contentpanel to set repeat on");
            }

            MCLogger.E("voiceText: [" + voiceText + "]");
            MCTts.Play(voiceText);


            JsonObject extraInfo = new JsonObject();
            extraInfo["detail"] = logValue;
            MCKpiLogger.AddEventLog("MP_REPEAT", extraInfo);

            // The repeat mode changes which edge tracks disable previous and next, so enablement
            // is recomputed.
            updateButton();
        }

        /// <summary>
        /// Starts the delay before a previous or next click takes effect.
        /// </summary>
        public void StartNextTimer(uint millisecond = 150u)
        {
            MCLogger.E("start next timer");
            // Stopping first means each click replaces the pending timer. With the 150 ms default,
            // clicks 100 ms apart fire only once, 150 ms after the last click.
            StopNextTimer();
            nextTimer = new Timer(millisecond);
            nextTimer.Tick += NextTimerTick;
            nextTimer.Start();

            MCLogger.End("start next timer! ");
        }

        public void StopNextTimer()
        {
            MCLogger.E(" Stop next Timer! ");

            // Tick is unhooked before Dispose and the field is nulled, so repeated Stop calls do
            // nothing and the next Start builds a new timer.
            if (nextTimer != null)
            {
                nextTimer.Stop();
                nextTimer.Tick -= NextTimerTick;
                nextTimer.Dispose();
                nextTimer = null;
            }
            MCLogger.End("Stop next Timer");
        }

        /// <summary>
        /// Single tick of the next timer. It runs the command for whichever button was clicked
        /// last.
        /// </summary>
        public bool NextTimerTick(object source, EventArgs e)
        {
            MCLogger.E($"curClickBtn = [{curClickBtn}] timer tick");
            // An empty name means no click is pending, so nothing runs.
            if(string.IsNullOrEmpty(curClickBtn))
            {
                MCLogger.E("null curClickBtn, return");
                return false;
            }

            if (curClickBtn.Equals("preButton"))
            {
                // The commands get null sender and args; neither previous nor next handler reads
                // them.
                exePreBtnCmd(null, null);
            }
            else if (curClickBtn.Equals("nextButton"))
            {
                exeNextBtnCmd(null, null);
            }
            // Returning false stops the NUI timer after this one tick.
            return false;
        }

        //Whether can play previous tracks by current play time
        private bool checkCanPlayPreviousByCurTime()
        {
            // True while curTime is below the time limit, which the previous handlers read as "go
            // to the previous track". At or past the limit they restart the current track instead.
            // With a limit T, curTime T-1 gives true and curTime T gives false.
            return (curTime < MCCommonDefine.TIME_LIMIT_PLAY_PREVIOUS_SONG);
        }

        /// <summary>
        /// Recomputes the enabled state of the previous and next buttons from the playing index,
        /// the position, the repeat and shuffle modes, and the list size.
        /// </summary>
        private void updateButton()
        {
            int playindex = playViewModel.GetPlayingIndex();
            //To set visible
            bool isVisible = screeniconBtn != null;
            if (isVisible)
            {
                MCLogger.E("screeniconBtn exist");
                // The picture-off button is shown again on every recompute.
                screeniconBtn.Show();
            }

            // Previous is disabled only when all of these hold: position under the time limit,
            // repeat off or one, first track, shuffle off. If any of them differs it is enabled.
            // Example: index 0 with curTime past the limit gives enabled, because a press restarts
            // the track.
            if (preiconBtn)
            {
                // enable only when playindex is not 0
                if (checkCanPlayPreviousByCurTime() //can not play previous
                    && (appConfig.RepeatMode == "off" ||
                        appConfig.RepeatMode == "one") && playindex == 0 &&
                    appConfig.ShuffleMode == "false")
                {
                    MCLogger.E("disable preiconBtn ");
                    preiconBtn.Disabled = true;
                }
                else
                {
                    MCLogger.E("enable preiconBtn");
                    preiconBtn.Disabled = false;
                }
            }
            else
            {
                MCLogger.E("preiconBtn is null");
            }

            if (nexticonBtn)
            {
                // Without a list the next button keeps its current state.
                if (Collection == null)
                {
                    MCLogger.E("Collection is null:");
                }
                else
                {
                    MCLogger.E("Collection.Count:" + Collection.Count);
                    // Next is disabled only on the last index, Count - 1, with repeat off or one
                    // and shuffle off. With 5 tracks that is index 4.
                    if ((appConfig.RepeatMode == "off" ||
                         appConfig.RepeatMode == "one") &&
                        playindex == Collection.Count - 1 &&
                        appConfig.ShuffleMode == "false")
                    {
                        MCLogger.E("nexticonBtn disable");
                        nexticonBtn.Disabled = true;
                    }
                    else
                    {
                        MCLogger.E("nexticonBtn enable");
                        nexticonBtn.Disabled = false;
                    }
                }
            }
            else
            {
                MCLogger.E("nexticonBtn is null");
            }
        }

        /// <summary>
        /// Handler for the ShowToast event. o must be a string.
        /// </summary>
        private void showToast(object o)
        {
            string type = (string)o;
            MCLogger.E($"type: {type}");

            string msg = "";
            switch (type)
            {
                // FIRST and LAST also raise toastShow, so the next previous or next press skips
                // its slider icon update. SEEK leaves toastShow alone, and an unknown type shows
                // the toast with an empty message.
                case "FIRST":
                    msg = TextResources.Resources.TV_SID_THIS_FIRST_FILE; // This is the first file.
                    toastShow = true;
                    break;
                case "LAST":
                    msg = TextResources.Resources.TV_SID_THIS_LAST_FILE; // This is the last file.
                    toastShow = true;
                    break;
                case "SEEK":
                    msg = TextResources.Resources.COM_SID_NOT_AVAILABLE; // Not available
                    break;
            }

            MCToastPopupView.Instance.ShowView("P_PopupToast_01", msg);
            MCLogger.E("end");
        }

        /// <summary>
        /// Handler for seekcompleteCB. It resumes playback after a seek started by a drag or by the
        /// seek timer.
        /// </summary>
        private void seekCompleteCB(object RetValue)
        {
            MCLogger.E($"seekTime = [{seekTime}]");
            // A finished drag seek resumes directly and returns, skipping the prepare check and
            // the SEEK_COMPLETE step below.
            if (dragFlag)
            {
                MCLogger.E("...... to resume music player after drag");
                MPMmplayerApi.GetInstance().Resume();
                MPMusicPlayerSeekStatusMachine.changeStatus(SeekAction.ACTION_PLAY);
                UpdateButtonPlayIcon();

                dragFlag = false;
                return;
            }

            // A completion that arrives in the prepare-callback status is ignored entirely; the
            // seek machine and the player are left as they are.
            if(MPMusicplayerStatusMachine.MusicPlayerGetCurrentStatus() == MusicPlayerStatusMachine_Status.MusicPlayer_PlayerPrepareCB)
            {
                MCLogger.E("return");
                return; // when play next, seek to 0, but seek complete not process!
            }
            else
            {
                // this time in milliseconds
                MPMusicPlayerSeekStatusMachine.changeStatus(SeekAction.ACTION_SEEK_COMPLETE);
                // Otherwise the seek machine passes through SEEK_COMPLETE and then PLAY around the
                // resume, and the play icons are restored.
                MCLogger.E("to resume music player after seek");
                MPMmplayerApi.GetInstance().Resume();
                MPMusicPlayerSeekStatusMachine.changeStatus(SeekAction.ACTION_PLAY);
                UpdateButtonPlayIcon();
            }
        }

        /// <summary>
        /// Shows the info popup for the playing entry after copying the player's track length into
        /// it.
        /// </summary>
        private void showinfopopup()
        {
            int index = playViewModel.GetPlayingIndex();
            MCLogger.E($"index = [{index}]");
            // A negative index is read as the first entry.
            if (index < 0)
            {
                MCLogger.E("index < 0 !");
                index = 0;
            }
            // The list must be set before the popup can be shown.
            if (Collection == null)
            {
                return;
            }

            MCContentBaseModel itemBase = (MCContentBaseModel)Collection[index];
            if (itemBase != null)
            {
                MCContentModel musicItem = (MCContentModel)itemBase.ItemData;
                MCLogger.E("F86Info totalTime = " + totalTime.ToString());
                string totalTimeText = MPMusicPlayerUtility.Instance.GetTimeString(totalTime);
                MCLogger.E("XF86Info totalTimeText = [" + totalTimeText + "]");
                // The entry's Duration is overwritten with totalTime, so the popup shows the
                // length reported by the player.
                musicItem.Duration = totalTime;

                MCLogger.E($"XF86Info musicItem.Duration = [{musicItem.Duration}]");
                // The popup is shown only while some view holds focus.
                if (FocusManager.Instance.GetCurrentFocusView() != null)
                {
                    MCLogger.E("to show infor  popup");
                    MPMusicPlayerUtility.Instance.ShowInfoPopup(MCCommonDefine.PopupType.InfoPopup, null, itemBase);
                }
            }
        }


        /// <summary>
        /// Handler for the next-chapter key. It works like a next press but without the
        /// status-machine step, the KPI log or the toast check; a false result parks the request in
        /// waitcontent.
        /// </summary>
        private void playnextchapter()
        {
            MCLogger.E(" ... playnextchapter");
            if (!playViewModel.PlayingNext(true))
            {
                waitcontent = true;
                MCLogger.E("wait content data");
                return;
            }
            if (slider != null)
            {
                MCLogger.E("update slider icon url");
                slider.StateIconURL = MCResourceController.GetCommonResourcePath("i_icon_info_play");
            }
        }

        /// <summary>
        /// Handler for the previous-chapter key, using the same time-limit rule as the previous
        /// button.
        /// </summary>
        private void playpreviouschapter()
        {
            MCLogger.E(" playpreviouschapter");
            // Past the time limit the current index is set again, which restarts the track. Under
            // the limit the previous track is played, and a false result ends playback.
            if (!checkCanPlayPreviousByCurTime())
            {
                MCLogger.E("play current song!");
                int index = playViewModel.GetPlayingIndex();
                playViewModel.SetPlayingIndex(index);
                if (slider != null)
                {
                    MCLogger.E("update slider icon url");
                    slider.StateIconURL = MCResourceController.GetCommonResourcePath("i_icon_info_play");
                }
            }
            else
            {
                if (!playViewModel.PlayingPrev(true))
                {
                    // set status to music play finish
                    MCStatusMachine.ChangeStatus(StatusMachine_Action.MUSIC_PLAY_FINISH);
                    EventMediator.Trigger("ExitMusicplayer");
                }
                else
                {
                    // This branch sets the icon without first checking that the slider exists.
                    slider.StateIconURL = MCResourceController.GetCommonResourcePath("i_icon_info_play");
                }
            }
        }

        /// <summary>
        /// Cancels a pending seek commit; DestroyView and StartKeyEventTimer both call it.
        /// </summary>
        public void StopKeyEventTimer()
        {
            MCLogger.E("");
            if (seekTimer != null)
            {
                seekTimer.Stop();
                seekTimer.Tick -= keyEventTimerTick;
                seekTimer.Dispose();
                seekTimer = null;
            }
        }

        /// <summary>
        /// Each call restarts the window, 100 ms by default, so a run of seek inputs commits once,
        /// 100 ms after the last input.
        /// </summary>
        public void StartKeyEventTimer(uint millisecond = 100u)
        {
            StopKeyEventTimer();
            MCLogger.E("");
            seekTimer = new Timer(millisecond);
            seekTimer.Tick += keyEventTimerTick;
            seekTimer.Start();
        }

        /// <summary>
        /// Commits the pending seek when the seek timer expires.
        /// </summary>
        private bool keyEventTimerTick(object source, EventArgs e)
        {
            MCLogger.E("");
            // The commit happens only if the seek machine is still in the paused-with-timer
            // status; in any other status the pending target is dropped.
            if (MPMusicPlayerSeekStatusMachine.getStatus() != SeekMachineStatus.STATUS_PAUSE_SET_TIMER)
            {
                MCLogger.E("Not timer status, return");
                return false;
            }

            // curTime jumps to the target before the async seek, so later steps start from the new
            // position. No seek result is available at this point.
            if (seekTime >= 0)
            {
                MCLogger.E($"SeekTo : [{seekTime}]， curTime : [{curTime}]");
                curTime = seekTime;
                MCLogger.E($"latest curTime : [{curTime}]");

                // The seek machine records the timeout before the player is asked to seek.
                MPMusicPlayerSeekStatusMachine.changeStatus(SeekAction.ACTION_TIMER_OUT);
                MPMmplayerApi.GetInstance().SetSeekToAsync(seekTime);

                MCLogger.E("can not know the seek result");
            }
            // Returning false makes this a one-shot timer.
            return false;
        }

        //write music player status
        public void writeMusicPlayerStatus(bool playing)
        {
            // Writes the now-playing record into the PLAYING_CONTENT_INFORMATION system setting as
            // JSON. The content fields are filled only while playing.
            MCLogger.E($"set  content_playing_info playing: [{playing}]");

            JsonObject statusjson;
            string strValue;
            string deviceType = MCLaunchParamters.GetInstance().DeviceTypeString;
            MCLogger.E("set  deviceType = [" + deviceType + "]");
            // USB_PVR is reported as USB; every other device type string is passed through
            // unchanged.
            if (deviceType == "USB_PVR")
            {
                deviceType = "USB";
            }
            string content_name = "";
            // This local shadows the field; the fallback branch reads the field as this.lastsaved.
            long lastsaved = 0;
            if (playViewModel != null)
            {
                int index = playViewModel.GetPlayingIndex();
                // A valid index into a non-null list supplies the title and date from that entry.
                // With index -1, no list, or an index past the end, the title and date from
                // RenderView are used. If playViewModel is null the name stays empty and the date
                // 0.
                if (index != -1 && Collection != null && index < Collection.Count)
                {
                    MCLogger.E($"Collection.Count = [{Collection.Count}]");
                    MCContentBaseModel itemBase = (MCContentBaseModel)Collection[index];
                    MCContentModel musicItem = null;
                    if (itemBase != null)
                    {
                        musicItem = (MCContentModel)itemBase?.ItemData;
                    }
                    else
                    {
                        MCLogger.E(" null itembase");
                    }

                    // A null entry or item leaves the name empty and the date 0.
                    if (musicItem != null)
                    {
                        content_name = musicItem?.ContentTitle;
                        lastsaved = ((MCContentModel)musicItem).Lastsaved;
                    }
                    else
                    {
                        MCLogger.E(" null music item");
                    }
                }
                else
                {
                    MCLogger.E("collection maybe null");
                    content_name = title;
                    lastsaved = this.lastsaved;
                }
            }

            // Result shape:
            // {"player":{"app_name":...,"source_type":"USB","is_playing":"yes","content_name":title,"media_type":"music","date":formatted
            // lastsaved}}. When not playing, is_playing is "no" and the last three fields are
            // empty strings.
            statusjson = new JsonObject();
            statusjson["player"] = new JsonObject();
            statusjson["player"]["app_name"] = "My Content Music Player";
            statusjson["player"]["source_type"] = deviceType;
            statusjson["player"]["is_playing"] = playing ? "yes" : "no";
            statusjson["player"]["content_name"] = playing ? content_name : "";
            statusjson["player"]["media_type"] = playing ? "music" : "";
            statusjson["player"]["date"] = playing ? MPMusicPlayerUtility.Instance.GetDateString(lastsaved) : "";
            strValue = statusjson.ToString();
            MCLogger.E("set  content_playing_info strValue: [" + strValue + "]");
            // Any exception from the settings write is logged and swallowed, so a status write
            // never interrupts its caller.
            try
            {
                int ret = Tizen.TV.System.Information.SystemSettings.SetValueString(MCCommonDefine.PLAYING_CONTENT_INFORMATION, strValue);
            }
            catch (Exception e)
            {
                MCLogger.E("set content_playing_info error: " + e);
            }
        }

        /// <summary>
        /// Pressing Down on the slider moves focus to the pause button.
        /// </summary>
        private void setButtonFocusRule()
        {
            MCLogger.E("set focus rule for slider");
            SAFFocusMgr.GetInstance().SetNextItemRule(slider, View.FocusDirection.Down, pauseiconBtn, false);
        }

        /// <summary>
        /// Makes the slider focusable only when the current track can be seeked. Slider handlers
        /// read the same Focusable flag to decide whether to seek at all.
        /// </summary>
        public void SetSliderFocusRule()
        {
            MCLogger.E("");
            if (MPMmplayerApi.GetInstance().IsSeekAvailabel())
            {
                MCLogger.E("seek available");
                slider.Focusable = true;
            }
            else
            {
                MCLogger.E("player seek not avaliable, can not focus up to slider");

                // Before the slider becomes unfocusable, focus is moved from it to the pause
                // button. Focus on any other control is left alone.
                if (SAFFocusMgr.GetInstance().GetFocus() != null)
                {
                    MCLogger.E(" current focus name  = [" + SAFFocusMgr.GetInstance().GetFocus().Name + "]");
                    if (!string.IsNullOrEmpty(SAFFocusMgr.GetInstance().GetFocus().Name) && 
                        SAFFocusMgr.GetInstance().GetFocus().Name.Equals(slider.Name))
                    {
                        MCLogger.E(" current music file can not be seeked, set focus to pause button");
                        SAFFocusMgr.GetInstance().SetFocus(pauseiconBtn);
                    }
                    else
                    {
                        MCLogger.E(" focus changed, may be popup exist");
                    }
                }
                slider.Focusable = false;
            }
        }

        //control btn focus
        private void buttonFocusGained(object sender, EventArgs e)
        {
            // Speaks the focused button's name, chosen by its Name string.
            ButtonBasicIcon focusedBtn = sender as ButtonBasicIcon;
            if (focusedBtn == null)
            {
                MCLogger.E("button is null, return");
                return;
            }

            string voiceText = "";

            switch (focusedBtn.Name)
            {
                case "preButton":
                    voiceText = TextResources.Resources.COM_SID_PREVIOUS;
                    break;
                case "pauseButton":
                    voiceText = TextResources.Resources.COM_SID_PAUSE;
                    break;
                case "nextButton":
                    voiceText = TextResources.Resources.COM_SID_NEXT;
                    break;
                case "pictureButton":
                    voiceText = TextResources.Resources.COM_SID_PICTURE_OFF;
                    break;
                case "shuffleButton":
                    voiceText = TextResources.Resources.SID_SHUFFLE;
                    // Focus on the shuffle button also raises the leftBgRaiseToTop event.
                    EventMediator.Trigger("leftBgRaiseToTop");
                    break;
                case "repeatButton":
                    voiceText = TextResources.Resources.COM_SID_REPEAT;
                    break;
            }

            // The button label resource is appended; an unknown name yields only a space and that
            // label.
            voiceText = voiceText + " " + TextResources.Resources.TV_SID_BUTTON;
            // Only the first focus on any control button is prefixed with the track title, as in
            // "title,name label". firstEnter is never set back to true in this class.
            if (firstEnter)
            {
                voiceText = title + "," + voiceText;
                firstEnter = false;
            }
            MCLogger.E("voiceText = [" + voiceText + "]");
            MCTts.Play(voiceText);
        }

        /// <summary>
        /// Handler for keyLeftFromMusiclist: focus returns from the list to the repeat button.
        /// </summary>
        private void onKeyLeftFromList(object o)
        {
            MCLogger.E("set focus on repeat button");
            SAFFocusMgr.GetInstance().SetFocus(repeaticonBtn);
        }

        /// <summary>
        /// Key handler attached to every control button.
        /// </summary>
        private bool btnKeyEvent(object sender, View.KeyEventArgs e)
        {
            MCLogger.E("key pressed name: [" + e.Key.KeyPressedName + "]");
            // While the app is in its paused state, keys on the buttons are ignored.
            if (MCAppControl.currentState == MCAppControl.AppState.Stat_Pause)
            {
                MCLogger.E("pause staus");
                return false;
            }

            if (e.Key.State == Key.StateType.Down)
            {
                MCLogger.E($"blockPlay : {MPMusicPlayerUtility.Instance.blockPlay}");
                MCLogger.E($"check contentready : {MPMusicPlayerUtility.Instance.contentready}");
                // Return acts as a click only when play is not blocked and content is ready;
                // otherwise it does nothing.
                if (MPMusicPlayerUtility.Instance.blockPlay == false && 
                    MPMusicPlayerUtility.Instance.contentready == true && 
                    e.Key.KeyPressedName == "Return")
                {
                    onButtonClick(sender);
                }
                else if (e.Key.KeyPressedName == "XF86Home")
                {
                    MCLogger.E("key home");

                    // Home stops any pending previous/next click, signals the UI to stop and
                    // releases the player.
                    StopNextTimer();
                    EventMediator.Trigger("stopMusicUiOperation");
                    MPMmplayerApi.GetInstance().ReleasePlayer();

                    return false;
                }
            }

            // Every path returns false, so this handler never marks a key as consumed.
            return false;
        }

        /// <summary>
        /// Shared click entry for the Return key, touch up and mouse execute.
        /// </summary>
        public void onButtonClick(object source)
        {
            MCLogger.E("source: " + source);
            if (source == null)
            {
                MCLogger.E("null source, return");
                return;
            }

            ButtonBasicIcon button = source as ButtonBasicIcon;
            if(null == button)
            {
                MCLogger.E("null button, return");
                return;
            }

            // The name is remembered for NextTimerTick. Previous and next only start the delay
            // timer; the other buttons act at once.
            curClickBtn = button.Name;

            MCLogger.E("curClickBtn Name = [" + curClickBtn + "]");

            switch (button.Name)
            {
                case "preButton":
                    StartNextTimer();
                    break;
                case "pauseButton":
                    exePauseBtnCmd(button, null);
                    break;
                case "nextButton":
                    StartNextTimer();
                    break;
                case "repeatButton":
                    exeRepeatBtnCmd(button, null);
                    break;
                case "shuffleButton":
                    exeShuffleBtnCmd(button, null);
                    break;
                case "pictureButton":
                    exeScreenBtnCmd(button, null);
                    break;
            }
        }


        /// <summary>
        /// Stores the track list and passes the same reference to the view model.
        /// </summary>
        public void UpdateView(List<object> dataList)
        {
            MCLogger.E("!");
            Collection = dataList;
            playViewModel.SetCollection(dataList);
        }

        /// <summary>
        /// Resets the control for a starting index: status written as playing, position 0, content
        /// panel told Playing, flags raised, index set, buttons recomputed and pause icon restored.
        /// </summary>
        public void InitPlayView(int index)
        {
            MCLogger.E("");
            writeMusicPlayerStatus(true);
            // A position of 0 puts the previous-song check back under its time limit for the new
            // track.
            curTime = 0;

            MCLogger.E("To notify content panel playing");
            // when contentpanel prev next, current status is playing, not notify to it
            MPContentPanelController.GetInstance().SetPlaybackState(MCCommonDefine.ContentPlayState.Playing, curTime);
            MCLogger.E("notify contentpanel to begin playing status");

            flagPlay = true;
            updatebuttonflag = true;
            // The index is set before updateButton so the edge checks see the new track.
            // pauseiconBtn must already exist from RenderView.
            playViewModel.InitPlayIndex(index);
            updateButton();

            //reset icon
            MCLogger.E(" check if it is pause btn icon or not");
            if (string.IsNullOrEmpty(pauseiconBtn.IconResourceURL) ||
                (!string.IsNullOrEmpty(pauseiconBtn.IconResourceURL) &&
                 !pauseiconBtn.IconResourceURL.Equals(
                     MCResourceController.GetCommonResourcePath("i_icon_function_pause"))))
            {
                pauseiconBtn.IconResourceURL = MCResourceController.GetCommonResourcePath("i_icon_function_pause");
            }
        }

        /// <summary>
        /// Key handler for the control area. Handled down keys return true (consumed), and so does
        /// every non-down event; Right, unhandled keys and most Left presses return false.
        /// </summary>
        public bool OnKeyPressedEvent(object source, View.KeyEventArgs e)
        {
            MCLogger.E("");
            if (e.Key.State == Key.StateType.Down)
            {
                MCLogger.E("e.KeyPressedName = " + e.Key.KeyPressedName);

                // Back and Stop put both status machines into their return state and exit the
                // player.
                if (e.Key.KeyPressedName == "XF86Back" ||
                    e.Key.KeyPressedName == "XF86AudioStop")
                {
                    MCLogger.E("to return back");
                    //release player
                    MCStatusMachine.ChangeStatus(StatusMachine_Action.RETURN_KEY);
                    MPMusicPlayerSeekStatusMachine.changeStatus(SeekAction.ACTION_RETURN);

                    EventMediator.Trigger("ExitMusicplayer");
                }
                else if (e.Key.KeyPressedName == "XF86Info")
                {
                    MCLogger.E("Info key pressed!");
                    // Info is handled only while some view has focus; otherwise it falls through
                    // and the method still returns true.
                    if (FocusManager.Instance.GetCurrentFocusView() != null)
                    {
                        MCLogger.E("to show infor  popup");
                        showinfopopup();
                        return true;
                    }
                }
                else if ("XF86AudioNext" == e.Key.KeyPressedName ||
                         "XF86AudioForward" == e.Key.KeyPressedName)
                {
                    MCLogger.E("  to handle mmplayer C# seek");

                    // Next and Forward seek 10 seconds ahead when the track allows seeking, and
                    // show the SEEK toast otherwise.
                    if (MPMmplayerApi.GetInstance().IsSeekAvailabel())
                    {
                        handleSeekTime(true, 10);
                    }
                    else
                    {
                        MCLogger.E("XF86AudioNext seek not available,show toast");
                        showToast("SEEK");
                    }
                }
                else if ("XF86AudioRewind" == e.Key.KeyPressedName ||
                         "XF86AudioPrev" == e.Key.KeyPressedName)
                {
                    // Rewind and Prev seek 10 seconds back, with the same availability check.
                    if(MPMmplayerApi.GetInstance().IsSeekAvailabel())
                    {
                        handleSeekTime(false, 10);
                    }
                    else
                    {
                        MCLogger.E("seek not available,show toast");
                        showToast("SEEK");
                    }
                    
                }
                else if (e.Key.KeyPressedName == "XF86NextChapter")
                {
                    MCLogger.E(" XF86NextChapter!");
                    playnextchapter();
                }
                else if (e.Key.KeyPressedName == "XF86PreviousChapter")
                {
                    MCLogger.E(" XF86PreviousChapter!");
                    playpreviouschapter();
                }
                else if (e.Key.KeyPressedName == "XF86AudioPlay" ||
                         e.Key.KeyPressedName == "XF863XSpeed")
                {
                    MCLogger.E(" key speed or play to resume player!");
                    // Play, and the speed key grouped with it, always resume, without checking the
                    // current state.
                    MPMmplayerApi.GetInstance().Resume();

                    UpdateButtonPlayIcon();
                }
                else if (e.Key.KeyPressedName == "XF86AudioPause")
                {
                    MCLogger.E(" to pause player!");
                    MPMmplayerApi.GetInstance().Pause();
                    updateButtonPauseIcon();
                }
                //for pause or play status
                else if ("XF86PlayBack" == e.Key.KeyPressedName || 
                    "XF86AudioPlayPause" == e.Key.KeyPressedName)
                {
                    MCLogger.E(" XF86PlayBack / XF86AudioPlayPause!");
                    // The live player state chooses the toggle: Playing pauses, Paused or Idle
                    // resumes, and any other state does nothing.
                    state = MPMmplayerApi.GetInstance().player.State;
                    MCLogger.E($" state = [{state}]!");
                    if (state == PlayerState.Playing)
                    {
                        MPMmplayerApi.GetInstance().Pause();
                        updateButtonPauseIcon();
                    }
                    else if (state == PlayerState.Paused || state == PlayerState.Idle)
                    {
                        MPMmplayerApi.GetInstance().Resume();
                        UpdateButtonPlayIcon();
                    }
                }
                else if (e.Key.KeyPressedName == "Right")
                {
                    //move focus to seekbar by default tizen framework action
                    return false;
                }
                else if (e.Key.KeyPressedName == "Left")
                {
                    MCLogger.E("key left");
                    if (SAFFocusMgr.GetInstance().GetFocus() != null)
                    {
                        MCLogger.E(" current focus name is : [" + SAFFocusMgr.GetInstance().GetFocus().Name + "]");
                        // In a reversed layout, Left on the repeat button returns false so default
                        // navigation moves focus, while Left on the slider is consumed.
                        if (SAFFocusMgr.GetInstance().GetFocus().Name == "repeaticon" && MCGlobal.GetInstance().IsReversed)
                        {
                            MCLogger.E("Move focus to list automatically");
                        }
                        else if (SAFFocusMgr.GetInstance().GetFocus().Name == slider.Name && MCGlobal.GetInstance().IsReversed)
                        {
                            MCLogger.E("Not process if focus comes from slider");
                            return true;
                        }
                    }
                    return false;
                }
                else
                {
                    MCLogger.E(" not handle!");
                    return false;
                }
            }
            MCLogger.E("to return TRUE");
            return true;
        }

        /// <summary>
        /// Steps the pending seek target by sec seconds, updates the slider and speech at once, and
        /// leaves the player seek to the timer. The player is paused until the seek completes.
        /// </summary>
        private void handleSeekTime(bool fastForward, int sec)
        {
            MCLogger.E("sec = " + sec.ToString() + "CurrentTime " + curTime.ToString() + " TotalTime " + totalTime.ToString());
            // A new track whose first time update has not been accepted yet cannot be seeked.
            if (newMusicIsPlaying)
            {
                MCLogger.E("new music is updating total time, and should not process seek");
                return;
            }

            // A seek still in progress blocks any new step.
            if (MPMusicPlayerSeekStatusMachine.getStatus() == SeekMachineStatus.STATUS_DO_SEEK)
            {
                MCLogger.E("last seek is not complete , just return ");
                return;
            }

            // The player is paused before seeking, so incoming time updates do not move the slider
            // while the target is being chosen.
            state = MPMmplayerApi.GetInstance().player.State;
            MCLogger.E($"current state = [{state}]");
            if (state == PlayerState.Playing)
            {
                MCLogger.E("to pause");
                MPMmplayerApi.GetInstance().Pause();
            }
            else
            {
                MCLogger.E("already pause state, no need to pause again");
            }

            // A seekTime of 0 means no target is pending, so the step starts from curTime;
            // otherwise it adds to the pending target. Example: curTime 30000 and two rewind
            // presses give 20000, then 10000, committed once by the timer. After a rewind is
            // clamped to 0, the next press starts from curTime again.
            if (seekTime == 0)
            {
                MCLogger.E("curTime： " + curTime.ToString());
                seekTime = curTime;
            }

            if (!fastForward)
            {
                MPMusicPlayerSeekStatusMachine.changeStatus(SeekAction.ACTION_FAST_REWIND);
                // Clamped at the start: 5000 - 10000 gives 0.
                seekTime -= sec * 1000;
                if (seekTime < 0)
                {
                    seekTime = 0;
                }
            }
            else
            {
                MPMusicPlayerSeekStatusMachine.changeStatus(SeekAction.ACTION_FAST_FORWARD);
                seekTime += sec * 1000;
                // Clamped at the end: 235000 + 10000 on a 240000 ms track gives 240000.
                if (seekTime > totalTime)
                {
                    seekTime = totalTime;
                }
            }

            MCLogger.E("seekTime = " + seekTime.ToString());
            // The slider shows the target at once, although the player has not moved yet.
            updateSliderUI(seekTime);
            string voiceText = MPMusicPlayerUtility.Instance.GetSliderVoiceText(seekTime, 0L);
            MCLogger.E("voiceText = [" + voiceText + "]");
            MCTts.Play(voiceText);

            // Restarting the seek timer is what turns a burst of steps into a single player seek.
            StartKeyEventTimer(100u);
        }

        /// <summary>
        /// Seek for a tap on the slider. It uses the same guards and pause as handleSeekTime, but
        /// takes the target from the slider position instead of a step.
        /// </summary>
        private void handleMouseSeekTime(int slidercurValue)
        {
            MCLogger.E("slidercurValue = " + slidercurValue.ToString() + ", curTime " + curTime.ToString()
                + ". TotalTime " + totalTime.ToString());
            if (newMusicIsPlaying)
            {
                MCLogger.E("new music is updating total time, and should not process seek");
                return;
            }

            if (MPMusicPlayerSeekStatusMachine.getStatus() == SeekMachineStatus.STATUS_DO_SEEK)
            {
                MCLogger.E("last seek is not complete , just return ");
                return;
            }

            state = MPMmplayerApi.GetInstance().player.State;
            MCLogger.E($"current state = [{state}]");
            if (state == PlayerState.Playing)
            {
                MCLogger.E("to pause");
                MPMmplayerApi.GetInstance().Pause();
            }
            else
            {
                MCLogger.E("already pause state, no need to pause again");
            }

            // The seek machine records a tap instead of a forward or rewind step.
            MPMusicPlayerSeekStatusMachine.changeStatus(SeekAction.ACTION_MOUSE_TAPPED);

            // With totalTime 0, curTime keeps its previous value.
            if (totalTime > 0)
            {
                // Integer arithmetic multiplies before dividing so fractions are not lost: value
                // 500 of 2000 on a 240000 ms track gives 500 * 240000 / 2000 = 60000 ms. The
                // product is taken in long arithmetic, so long tracks stay in range.
                curTime = (int)((long)slider.CurrentValue * totalTime / slider.MaxValue);
            }
            MCLogger.E($"......curTime : {curTime}");
            // The target replaces any pending step target and is committed by the seek timer like
            // a key seek.
            seekTime = curTime;

            MCLogger.E("seekTime = " + seekTime.ToString());
            updateSliderUI(seekTime);

            string voiceText = MPMusicPlayerUtility.Instance.GetSliderVoiceText(seekTime, 0L);
            MCLogger.E("voiceText = [" + voiceText + "]");
            MCTts.Play(voiceText);

            StartKeyEventTimer(100u);
        }

        /// <summary>
        /// Key handler on the slider: Left and Right seek 10 seconds back or ahead.
        /// </summary>
        public bool SliderOnKeyPressed(object source, View.KeyEventArgs e)
        {
            MCLogger.E($"key pressed name = [{e.Key.KeyPressedName}], key state = [{e.Key.State}]");

            if (e.Key.State == Key.StateType.Down)
            {
                MCLogger.E("key Down keyName = [" + e.Key.KeyPressedName + "]");

                if (e.Key.KeyPressedName.Equals("Left"))
                {
                    MCLogger.E(" to seek left");
                    // The condition means neither Playing nor Paused. In that case the key is
                    // consumed without any effect.
                    if (MPMusicplayerStatusMachine.MusicPlayerGetCurrentStatus() != MusicPlayerStatusMachine_Status.MusicPlayer_Playing &&
                        ! (MPMusicplayerStatusMachine.MusicPlayerGetCurrentStatus() == MusicPlayerStatusMachine_Status.MusicPlayer_Paused))
                    {
                        MCLogger.E("key down -> left, music is not playing status, no need to response key event, return");
                        return true;
                    }

                    // Left also checks newMusicIsPlaying here; Right relies on the same check
                    // inside handleSeekTime.
                    if(newMusicIsPlaying)
                    {
                        MCLogger.E("new music is ready for playing, not process, return");
                        return true;
                    }

                    handleSeekTime(false, 10);
                }
                else if (e.Key.KeyPressedName.Equals("Right"))
                {
                    if (MPMusicplayerStatusMachine.MusicPlayerGetCurrentStatus() != MusicPlayerStatusMachine_Status.MusicPlayer_Playing &&
                        ! (MPMusicplayerStatusMachine.MusicPlayerGetCurrentStatus() == MusicPlayerStatusMachine_Status.MusicPlayer_Paused))
                    {
                        MCLogger.E("key down -> right, music is not playring status, no need to response key event, return");
                        return true;
                    }
                    handleSeekTime(true, 10);
                }
            }
            // Other keys and key-up events return false, so the slider's default and focus-rule
            // handling still applies.
            return false;
        }

        /// <summary>
        /// Handler for EventTypeHighcontrastChange.
        /// </summary>
        public void onHighContrast(object o)
        {
            HighContrast();
        }

        //high contrast setting
        public void HighContrast()
        {
            //Set Colors for both Contentholders
            float[] colorValues = new float[4];
            // Recolors the progress and button rows for the current high-contrast setting. The
            // rows must exist from RenderView.
            MCLogger.E($"PlayView highContrast = [{MCCommonFunction.IsHighContrast()}]");
            if (playControlLayout != null)
            {
                // High contrast gives opaque dark grey rows (#363636 for progress, #262626 for
                // buttons, alpha 255); otherwise both are black with alpha 0.
                string progressAreaColor = MCCommonFunction.IsHighContrast() ? "#363636" : "#000000";
                string buttonAreaColor = MCCommonFunction.IsHighContrast() ? "#262626" : "#000000";
                int alpha = MCCommonFunction.IsHighContrast() ? 255 : 0;
                colorValues = MPMusicPlayerUtility.Instance.GetHighContrast(progressAreaColor, alpha);
                progress_area.BackgroundColor = new Color(colorValues[0], colorValues[1], colorValues[2], colorValues[3]);

                colorValues = MPMusicPlayerUtility.Instance.GetHighContrast(buttonAreaColor, alpha);
                button_area.BackgroundColor = new Color(colorValues[0], colorValues[1], colorValues[2], colorValues[3]);
            }
        }

        /// <summary>
        /// Handler for UpdateCurtime. o must be a boxed int position in milliseconds.
        /// </summary>
        private void onUpdateCurTime(object o)
        {
            MCLogger.E("");
            StreamLineLog.Start(50u, Interop.Streamline.AnnotateColor.Red, "PlayControlView.onUpdateCurTime");
            // Updates are taken only in the seek machine's playing status, so reports during a key
            // seek, a drag or a timer wait do not move the slider.
            if (MPMusicPlayerSeekStatusMachine.getStatus() != SeekMachineStatus.STATUS_PLAYING)
            {
                MCLogger.E("not playing status, no need to update time, return");
                return;
            }

            curTime = (int)o;
            MCLogger.E($"curTime = [{curTime}]");

            // After a seek the slider already shows the target, so reports within 50 ms of it are
            // skipped and seekTime is kept. Example: target 20000 and report 20030 gives a
            // difference of 30, so the report is skipped. A report of 19000 differs by 1000, so
            // seekTime goes back to 0 and the display follows the player again.
            if (seekTime > 0)
            {
                int diffTime = Math.Abs(seekTime - curTime);
                MCLogger.E("diffTime = " + diffTime.ToString() + ", seekTime = " + seekTime.ToString() + ", curTime = " + curTime.ToString());
                if (diffTime < 50)
                {
                    MCLogger.E(" onUpdateCurTime no need to update time, return");
                    return;
                }
                else
                {
                    //set seek time = 0
                    seekTime = 0;
                }
            }

            try
            {
                string curTimeTxt = MPMusicPlayerUtility.Instance.GetTimeString(curTime);
                MCLogger.E("CurTimeTxt: [" + curTimeTxt + "]");
                slider.CurrentTime = curTimeTxt + noBreakSpace; //added no breaking space to set odd product time text alignment position perfectly

                // Maps the time onto the slider range of 0 to 2000: 60000 ms of 240000 ms gives
                // 0.25 * 2000 = 500. With totalTime 0 the value is left as it is.
                if (totalTime != 0)
                {
                    MCLogger.E($"totalTime: [{totalTime}]");
                    // keep maxValue at '2000' for better accuracy
                    var updatedSliderCurrValue = (int)(((float)curTime / (float)totalTime) * slider.MaxValue);
                    slider.CurrentValue = updatedSliderCurrValue;
                }

                MCLogger.E($" slider.CurrentValue = [{slider.CurrentValue}]");

                // Runs updateButton once, when playback first passes the previous-song limit, so
                // the previous button on the first track becomes enabled.
                if (checkCanPlayPreviousByCurTime() == false && updatebuttonflag == true)
                {
                    updateButton();
                    updatebuttonflag = false;
                }
            }
            catch (Exception e)
            {
                MCLogger.E("update current time Error: " + e.ToString());
            }

            StreamLineLog.End(50u);

            // The first accepted update for a new track lifts the seek block.
            if (newMusicIsPlaying)
            {
                newMusicIsPlaying = false;
            }
        }

        /// <summary>
        /// Shows a seek target on the slider using the same text and value mapping as
        /// onUpdateCurTime, without the seek-machine status or settle checks. Exceptions are logged
        /// and swallowed.
        /// </summary>
        private void updateSliderUI(int updateTime)
        {
            MCLogger.E("update slider UI");
            try
            {
                string updatedTimeText = MPMusicPlayerUtility.Instance.GetTimeString(updateTime);
                MCLogger.E("updateTime = " + updateTime.ToString() + ", CurTimeTxt: " + updatedTimeText);
                slider.CurrentTime = updatedTimeText + noBreakSpace; //added no breaking space to set odd product time text alignment position perfectly

                if (totalTime != 0)
                {
                    MCLogger.E($"updateTimer = [{updateTime}], totalTime = [{totalTime}]");
                    var updatedSliderCurrValue = (int)(((float)updateTime / (float)totalTime) * slider.MaxValue);
                    slider.CurrentValue = updatedSliderCurrValue;
                }

                MCLogger.E($" slider.CurrentValue  = [{slider.CurrentValue}]");

                if (checkCanPlayPreviousByCurTime() == false && updatebuttonflag == true)
                {
                    updateButton();
                    updatebuttonflag = false;
                }
            }
            catch (Exception e)
            {
                MCLogger.E("Error: " + e.ToString());
            }
        }

        /// <summary>
        /// Handler for DurationDone. o must be a boxed int length in milliseconds, and it starts
        /// the new track's display.
        /// </summary>
        private void onGetDurationDone(object o)
        {
            totalTime = (int)o;
            string totalTimeText = MPMusicPlayerUtility.Instance.GetTimeString(totalTime);
            MCLogger.E("totaltime:" + totalTime.ToString() + "totalTimeTxt:" + totalTimeText);

            // The slider is reset to the start before the new length is shown.
            slider.CurrentValue = 0;
            slider.CurrentTime = "00:00";
            slider.TotalTime = totalTimeText;

            //Check and Update slider textbox width if totaltime is long
            if (totalTime > 407070000) //if music's totaltime is long
            {
                // Above the threshold, both time labels get the wider width. The else branch
                // restores the normal width, so every track sets the width again.
                MCLogger.E("long total time case");
                if (currentTimeObj != null)
                {
                    currentTimeObj.UnitSizeWidth = MCOSDDefines.SLIDER_LONGTEXT_WIDTH;
                    MCLogger.E("currentTime.UnitSizeWidth = " + currentTimeObj.UnitSizeWidth.ToString());
                }
                if (totalTimeObj != null)
                {
                    MCLogger.E("totalTime.UnitSizeWidth = " + totalTimeObj.UnitSizeWidth.ToString());
                    totalTimeObj.UnitSizeWidth = MCOSDDefines.SLIDER_LONGTEXT_WIDTH;
                }
            }
            else
            {
                if (currentTimeObj != null)
                {
                    currentTimeObj.UnitSizeWidth = MCOSDDefines.SLIDERTEXT_WIDTH;
                    MCLogger.E("currentTime.UnitSizeWidth = " + currentTimeObj.UnitSizeWidth.ToString());
                }
                if (totalTimeObj != null)
                {
                    MCLogger.E("totalTime.UnitSizeWidth = " + totalTimeObj.UnitSizeWidth.ToString());
                    totalTimeObj.UnitSizeWidth = MCOSDDefines.SLIDERTEXT_WIDTH;
                }
            }
            // The slider is laid out again after its labels change width.
            MCCommonFunction.UpdateLayout(slider);

            //To clear "curTime" to prevent the slider to show advanced time
            newMusicIsPlaying = true;
            // Seeks stay blocked until onUpdateCurTime accepts a position for this track.
            curTime = 0;
            MCLogger.E("new music is playing, current seek machine status = " + MPMusicPlayerSeekStatusMachine.getStatus().ToString());
            // Moving the seek machine to its playing status lets onUpdateCurTime accept reports
            // again.
            MPMusicPlayerSeekStatusMachine.changeStatus(SeekAction.ACTION_PLAY);
        }

        /// <summary>
        /// Previous command. Under the time limit it plays the previous track; past it, it restarts
        /// the current one.
        /// </summary>
        private void exePreBtnCmd(object sender, CommandEventArgs e)
        {
            MCLogger.E("exePreBtnCmd!");
            // Only from the prepare-callback status is the machine moved to pressed-previous.
            if (MPMusicplayerStatusMachine.MusicPlayerGetCurrentStatus() ==
                MusicPlayerStatusMachine_Status.MusicPlayer_PlayerPrepareCB)
            {
                MPMusicplayerStatusMachine.MusicPlayerChangeStatus(MusicPlayerStatusMachine_Action.PressPreviousBtn);
            }

            MCKpiLogger.AddEventLog("MP_PREV");

            // A false result from PlayingPrev ends playback and exits the player.
            if (checkCanPlayPreviousByCurTime())
            {
                if (!playViewModel.PlayingPrev(true))
                {
                    // set status to music play finish
                    MCStatusMachine.ChangeStatus(StatusMachine_Action.MUSIC_PLAY_FINISH);
                    EventMediator.Trigger("ExitMusicplayer");
                }
                else
                {
                    MCLogger.E($"toastShow = [{toastShow}]");
                    // When a FIRST or LAST toast was raised, the icon update is skipped and
                    // toastShow is reset.
                    if (slider != null && !toastShow)
                    {
                        MCLogger.E("update slider icon url");
                        slider.StateIconURL = MCResourceController.GetCommonResourcePath("i_icon_info_play");
                    }
                    else
                    {
                        // if toast is shown, stateIcon is removed
                        toastShow = false;
                    }
                }
            }
            else
            {
                MCLogger.E("play current song!");
                // Setting the current index again restarts the current track.
                int index = playViewModel.GetPlayingIndex();
                playViewModel.SetPlayingIndex(index);
                if (slider != null)
                {
                    MCLogger.E("update slider icon url");
                    slider.StateIconURL = MCResourceController.GetCommonResourcePath("i_icon_info_play");
                }
            }
        }


        /// <summary>
        /// Play/pause toggle for the button.
        /// </summary>
        private void exePauseBtnCmd(object sender, CommandEventArgs e)
        {
            // flagPlay true means playing, so a press pauses; false resumes. Each branch updates
            // the status machine, the player, the icons and the content panel, in that order.
            MCLogger.E($"flagPlay : {flagPlay}");
            MCKpiLogger.AddEventLog("MP_PP");
            if (flagPlay)
            {
                //To change btn icon, text, icon size......
                MCLogger.E("pause!");
                MPMusicplayerStatusMachine.MusicPlayerChangeStatus(MusicPlayerStatusMachine_Action.Pause);
                MCLogger.E("pause C# API!");
                MPMmplayerApi.GetInstance().Pause();
                updateButtonPauseIcon();

                // The announcement names the action the button now offers: after pausing it reads
                // Play, followed by the button label.
                voiceText = TextResources.Resources.COM_SID_PLAY + " " + TextResources.Resources.TV_SID_BUTTON;
                // when contentpanel prev next, current status is playing, not notify to it
                MPContentPanelController.GetInstance().SetPlaybackState(MCCommonDefine.ContentPlayState.Paused, curTime);
            }
            else
            {
                //To change btn icon, text, icon size......
                MCLogger.E("resume!");
                MPMusicplayerStatusMachine.MusicPlayerChangeStatus(MusicPlayerStatusMachine_Action.Play);
                MCLogger.E("to resume C# api!");
                MPMmplayerApi.GetInstance().Resume();
                UpdateButtonPlayIcon();

                voiceText = TextResources.Resources.COM_SID_PAUSE + " " + TextResources.Resources.TV_SID_BUTTON;
                // when contentpanel prev next, current status is pause, not notify to it
                MPContentPanelController.GetInstance().SetPlaybackState(MCCommonDefine.ContentPlayState.Playing, curTime);
            }

            MCLogger.E("voiceText: [" + voiceText + "]");
            MCTts.Play(voiceText);
        }

        /// <summary>
        /// Puts every indicator into the playing state: pause icon and tooltip, play state icon on
        /// the slider, flagPlay, the system status and the equalizer.
        /// </summary>
        public void UpdateButtonPlayIcon()
        {
            MCLogger.E("update button play icon");
            // The icon and tooltip are changed only when the icon URL is set and differs from the
            // pause icon.
            if (pauseiconBtn.IconResourceURL != null && !pauseiconBtn.IconResourceURL.Equals(
                    MCResourceController.GetCommonResourcePath("i_icon_function_pause")))
            {
                pauseiconBtn.IconResourceURL = MCResourceController.GetCommonResourcePath("i_icon_function_pause");
                pauseTooltip.Label = TextResources.Resources.COM_SID_PAUSE;
            }

            // An empty slider state icon is left unchanged; only a different, non-empty icon is
            // replaced.
            if (!string.IsNullOrEmpty(slider.StateIconURL) &&
                !slider.StateIconURL.Equals(
                    MCResourceController.GetCommonResourcePath("i_icon_info_play")))
            {
                //only update playicon at playing!
                MCLogger.E(" slider not play status, update it");
                slider.StateIconURL = MCResourceController.GetCommonResourcePath("i_icon_info_play");
            }
            flagPlay = true;
            // The status setting is rewritten as playing, and the equalizer is told true.
            writeMusicPlayerStatus(true);
            // notify equalizer
            EventMediator.Trigger("UpdateEqualizer", true);
        }


        /// <summary>
        /// Counterpart of UpdateButtonPlayIcon: play icon offered, Play tooltip, pause state icon
        /// on the slider, flagPlay cleared, status written as not playing, equalizer told false.
        /// </summary>
        private void updateButtonPauseIcon()
        {
            MCLogger.E("update pause icon");
            // The play icon is set unless it is already shown.
            if (string.IsNullOrEmpty(pauseiconBtn.IconResourceURL) ||
                (!string.IsNullOrEmpty(pauseiconBtn.IconResourceURL) &&
                !pauseiconBtn.IconResourceURL.Equals(
                    MCResourceController.GetCommonResourcePath("i_icon_function_play"))))
            {
                pauseiconBtn.IconResourceURL = MCResourceController.GetCommonResourcePath("i_icon_function_play");
            }
            else if(string.IsNullOrEmpty(pauseiconBtn.IconResourceURL))
            {
                pauseiconBtn.IconResourceURL = MCResourceController.GetCommonResourcePath("i_icon_function_play");
            }
            pauseTooltip.Label = TextResources.Resources.COM_SID_PLAY;
            // The slider state icon is set without comparing it first.
            slider.StateIconURL = MCResourceController.GetCommonResourcePath("i_icon_info_pause");
            flagPlay = false;
            writeMusicPlayerStatus(false);
            // notify equalizer
            EventMediator.Trigger("UpdateEqualizer", false);
        }

        //playview
        private void wirteMusicStatus(object o)
        {
            // Handler for WriteMusicPlayerstatus: it rewrites the status from flagPlay.
            writeMusicPlayerStatus(flagPlay);
        }

        /// <summary>
        /// Builds the progress row with the slider, the button row with its two areas, and the
        /// transport buttons for the current text direction, then gives focus to pause.
        /// </summary>
        public void RenderView(ViewInfo viewInfo = null)
        {
            StreamLineLog.Start(84u, Interop.Streamline.AnnotateColor.Red, "PlayControlView.RenderView");

            MCLogger.E(" RenderView");

            JsonObject param = null;
            // Without viewInfo, or when its Parameter is not a JsonObject, the method returns
            // before building anything.
            if (viewInfo != null)
            {
                param = viewInfo.currentViewInfo.Parameter as JsonObject;
                MCLogger.E("param = " + param);
                if (null == param)
                {
                    MCLogger.E("param is null, return");
                    return;
                }
            }
            else
            {
                MCLogger.E(" RenderView viewInfo is null, return");
                return;
            }

            // A missing title, or one whose text is empty, falls back to the Unknown string.
            if (param["title"] == null || param["title"] != null && string.IsNullOrEmpty(param["title"].ToString()))
            {
                title = TextResources.Resources.COM_SID_UNKNOWN; // unknown
            }
            else
            {
                title = (string)param["title"];
            }

            // A lastsaved value is parsed with the app's long parser; if it is missing, the field
            // keeps its previous value.
            if (param["lastsaved"] != null)
            {
                lastsaved = MCUtility.GetInstance().longTryParse(param["lastsaved"].ToString());
                MCLogger.E($"... lastsaved = [{lastsaved}]");
            }

            MCLogger.E("to initialize content panel");
            //progress_area
            progress_area = new Layout(LayoutTypes.HorizontalLinearLayout)
            {
                Name = "progressArea"
            };
            // Both rows fill the parent's width and fit their children's height; their weights
            // come from the OSD defines.
            progress_area.LayoutParam.Padding.Left = 7;
            progress_area.LayoutParam.Padding.Right = 5;
            progress_area.LayoutParam.WidthResizePolicy = ResizePolicyTypes.W_MATCH_PARENT;
            progress_area.LayoutParam.HeightResizePolicy = ResizePolicyTypes.H_FIT_TO_CHILDREN;
            progress_area.LayoutParam.Weight = MCOSDDefines.PRGAREA_HEIGHT;
            progress_area.LayoutParam.Align = Aligns.VERTICAL_CENTER;

            // The progress row is added to the parent before the button row.
            playControlLayout.Add(progress_area);

            //button_area
            button_area = new Layout(LayoutTypes.HorizontalLinearLayout)
            {
                Name = "BtnAreaBg"
            };
            button_area.LayoutParam.Padding.Left = 5;
            button_area.LayoutParam.Padding.Right = 5;
            button_area.LayoutParam.WidthResizePolicy = ResizePolicyTypes.W_MATCH_PARENT;
            button_area.LayoutParam.HeightResizePolicy = ResizePolicyTypes.H_FIT_TO_CHILDREN;
            button_area.LayoutParam.Weight = MCOSDDefines.BTNAREA_HEIGHT;
            button_area.LayoutParam.Rearrange = RearrangeRules.RIGHT_TO_LEFT;

            playControlLayout.Add(button_area);

            // createSlider assigns the slider field, so it must run before the slider is added to
            // the row.
            createSlider();
            MCLogger.E("RenderView to create slider");
            progress_area.Add(slider);
            MCLogger.E($"RenderView create slider.UnitSizeHeight = [{slider.UnitSizeHeight}]");

            // Both areas fit their children's width and fill the row's height, with left and right
            // alignment.
            leftbtnArea = new Layout(LayoutTypes.HorizontalLinearLayout)
            {
                Name = "leftButtonArea",
                MinimumUnitSize = new UnitSize(1, 1)
            };
            leftbtnArea.LayoutParam.Align = Aligns.HORIZONTAL_LEFT;
            leftbtnArea.LayoutParam.HeightResizePolicy = ResizePolicyTypes.H_MATCH_PARENT;
            leftbtnArea.LayoutParam.WidthResizePolicy = ResizePolicyTypes.W_FIT_TO_CHILDREN;
            leftbtnArea.LayoutParam.Weight = MCOSDDefines.LEFTBTNAREA_WIDTH;
            leftbtnArea.LayoutParam.Rearrange = RearrangeRules.RIGHT_TO_LEFT;

            button_area.Add(leftbtnArea);

            rightbtnArea = new Layout(LayoutTypes.HorizontalLinearLayout)
            {
                Name = "rightButtonArea",
                MinimumUnitSize = new UnitSize(1, 1)
            };
            rightbtnArea.LayoutParam.HeightResizePolicy = ResizePolicyTypes.H_MATCH_PARENT;
            rightbtnArea.LayoutParam.Align = Aligns.HORIZONTAL_RIGHT;
            button_area.Add(rightbtnArea);

            rightbtnArea.LayoutParam.WidthResizePolicy = ResizePolicyTypes.W_FIT_TO_CHILDREN;
            rightbtnArea.LayoutParam.Weight = MCOSDDefines.LEFTBTNAREA_WIDTH;
            rightbtnArea.LayoutParam.Rearrange = RearrangeRules.RIGHT_TO_LEFT;

            MCLogger.E("to add button");
            // In a reversed layout all three transport buttons are created here, in the order
            // next, pause, previous. Otherwise only the pause button is created, inside
            // pauseBtnBg, and createRightAreaBtn adds previous and next into their slots later.
            if (MCGlobal.GetInstance().IsReversed)
            {
                MCLogger.E("add button in reverse language");
                nexticonBtn = createButton("nextButton",
                    MCResourceController.GetCommonResourcePath("i_icon_function_next"));
                nextTooltip = createBtnTooltip(TextResources.Resources.COM_SID_NEXT);
                nexticonBtn.AttachTooltip(nextTooltip, Tooltip.ArrowImagePosition.BOTTOM_RIGHT);
                leftbtnArea.Add(nexticonBtn);

                pauseiconBtn = createButton("pauseButton", 
                    MCResourceController.GetCommonResourcePath("i_icon_function_pause"));
                pauseTooltip = createBtnTooltip(TextResources.Resources.COM_SID_PAUSE);
                pauseiconBtn.AttachTooltip(pauseTooltip, Tooltip.ArrowImagePosition.BOTTOM_LEFT);
                leftbtnArea.Add(pauseiconBtn);

                preiconBtn = createButton("preButton",
                    MCResourceController.GetCommonResourcePath("i_icon_function_pre"));
                prevTooltip = createBtnTooltip(TextResources.Resources.COM_SID_PREVIOUS);
                preiconBtn.AttachTooltip(prevTooltip, Tooltip.ArrowImagePosition.BOTTOM_LEFT);
                MCLogger.E("reverse state : create preiconBtn and tooltip end");
                leftbtnArea.Add(preiconBtn);
            }
            else
            {
                // Three equal slots of button size, in the order previous, pause, next, keep the
                // transport buttons in fixed places before the buttons exist.
                preBtnBg = new Layout(LayoutTypes.HorizontalLinearLayout)
                {
                    Name = "preBtnBg",
                    UnitSize = new UnitSize(MCOSDDefines.BTN_WIDTH, MCOSDDefines.BTN_HEIGHT),
                    MinimumUnitSize = new UnitSize(1, 1)
                };
                preBtnBg.LayoutParam.ItemGap = 0;
                preBtnBg.LayoutParam.Align = Aligns.HORIZONTAL_LEFT;
                leftbtnArea.Add(preBtnBg);

                pauseBtnBg = new Layout(LayoutTypes.HorizontalLinearLayout)
                {
                    Name = "pauseBtnBg",
                    UnitSize = new UnitSize(MCOSDDefines.BTN_WIDTH, MCOSDDefines.BTN_HEIGHT),
                    MinimumUnitSize = new UnitSize(1, 1)
                };
                pauseBtnBg.LayoutParam.ItemGap = 0;
                pauseBtnBg.Focusable = false;
                pauseBtnBg.LayoutParam.Align = Aligns.HORIZONTAL_LEFT;
                leftbtnArea.Add(pauseBtnBg);

                nextBtnBg = new Layout(LayoutTypes.HorizontalLinearLayout)
                {
                    Name = "nextBtnBg",
                    UnitSize = new UnitSize(MCOSDDefines.BTN_WIDTH, MCOSDDefines.BTN_HEIGHT),
                    MinimumUnitSize = new UnitSize(1, 1)
                };
                nextBtnBg.LayoutParam.Align = Aligns.HORIZONTAL_LEFT;
                nextBtnBg.LayoutParam.ItemGap = 0;

                leftbtnArea.Add(nextBtnBg);

                MCLogger.E("create pause btn beginning");
                pauseiconBtn = createButton("pauseButton", MCResourceController.GetCommonResourcePath("i_icon_function_pause"));
                pauseTooltip = createBtnTooltip(TextResources.Resources.COM_SID_PAUSE);
                pauseiconBtn.AttachTooltip(pauseTooltip, Tooltip.ArrowImagePosition.BOTTOM_LEFT);
                pauseBtnBg.Add(pauseiconBtn);
                MCLogger.E("create pause btn ending");
            }

            // Pause gets first focus in both layouts. HighContrast then colors the rows just
            // created, and the slider's Down rule is pointed at the pause button.
            FocusManager.Instance.SetCurrentFocusView(pauseiconBtn);
            HighContrast();

            setButtonFocusRule();
            MCLogger.E(" end");

            StreamLineLog.End(84u);
        }

        /// <summary>
        /// Adds the rest of the buttons. It needs RenderView first, because it uses leftbtnArea,
        /// rightbtnArea and the button slots.
        /// </summary>
        public void createRightAreaBtn()
        {
            MCLogger.E("");
            // Only the non-reversed layout still lacks previous and next; the null checks keep a
            // repeated call from creating them twice.
            if (!MCGlobal.GetInstance().IsReversed)
            {
                if (null == preiconBtn)
                {
                    preiconBtn = createButton("preButton", MCResourceController.GetCommonResourcePath("i_icon_function_pre"));
                    prevTooltip = createBtnTooltip(TextResources.Resources.COM_SID_PREVIOUS);
                    preiconBtn.AttachTooltip(prevTooltip, Tooltip.ArrowImagePosition.BOTTOM_CENTER);

                    MCLogger.E("create preiconBtn and tooltip end");
                    preBtnBg?.Add(preiconBtn);
                }

                if (null == nexticonBtn)
                {
                    nexticonBtn = createButton("nextButton", MCResourceController.GetCommonResourcePath("i_icon_function_next"));
                    nextTooltip = createBtnTooltip(TextResources.Resources.COM_SID_NEXT);
                    nexticonBtn.AttachTooltip(nextTooltip, Tooltip.ArrowImagePosition.BOTTOM_LEFT);
                    nextBtnBg?.Add(nexticonBtn);

                    MCLogger.E("create nextBtn and tooltip end");
                }

                // The left area is laid out again after buttons are added to its slots.
                leftbtnArea.UpdateLayout();
            }

            screeniconBtn = createButton("pictureButton", MCResourceController.GetMyContentsResourcePath("icon/player button/player_icon_w_power.svg"));
            screenTooltip = createBtnTooltip(TextResources.Resources.COM_SID_PICTURE_OFF);
            screeniconBtn.AttachTooltip(screenTooltip, Tooltip.ArrowImagePosition.BOTTOM_LEFT);
            rightbtnArea.Add(screeniconBtn);


            shuffleiconBtn = createButton("shuffleButton", MCResourceController.GetMyContentsResourcePath("icon/player button/player_icon_w_shuffleoff.svg"));
            shuffleTooltip = createBtnTooltip(TextResources.Resources.SID_SHUFFLE);
            shuffleiconBtn.AttachTooltip(shuffleTooltip, Tooltip.ArrowImagePosition.BOTTOM_LEFT);
            // The starting icon follows the config, with the same exact "true" test as
            // exeShuffleBtnCmd.
            if (appConfig.ShuffleMode == "true")
            {
                shuffleiconBtn.IconResourceURL = MCResourceController.GetMyContentsResourcePath("icon/player button/player_icon_w_shuffleon.svg");
            }
            else
            {
                shuffleiconBtn.IconResourceURL = MCResourceController.GetMyContentsResourcePath("icon/player button/player_icon_w_shuffleoff.svg");
            }
            MCLogger.E("add shuffleiconBtn");
            rightbtnArea.Add(shuffleiconBtn);


            MCLogger.E("create repeaticonBtn");
            // The icon given here is replaced by the repeat-mode icon chosen just below.
            repeaticonBtn = createButton("repeatButton", MCResourceController.GetMyContentsResourcePath("icon/player button/player_icon_w_shuffleoff.svg"));
            repeatTooltip = createBtnTooltip(TextResources.Resources.COM_SID_REPEAT);

            MCLogger.E("end create repeat tooltip");
            // The tooltip arrow sits centered in a reversed layout and at the right otherwise.
            if (MCGlobal.GetInstance().IsReversed)
            {
                repeaticonBtn.AttachTooltip(repeatTooltip, Tooltip.ArrowImagePosition.BOTTOM_CENTER);
            }
            else
            {
                repeaticonBtn.AttachTooltip(repeatTooltip, Tooltip.ArrowImagePosition.BOTTOM_RIGHT);
            }

            // An unknown stored mode shows the off icon here, while exeRepeatBtnCmd would move
            // that same value to all.
            if (appConfig.RepeatMode == "one")
            {
                repeaticonBtn.IconResourceURL = MCResourceController.GetMyContentsResourcePath("icon/player button/player_icon_w_repeat1.svg");
            }
            else if (appConfig.RepeatMode == "all")
            {
                repeaticonBtn.IconResourceURL = MCResourceController.GetMyContentsResourcePath("icon/player button/player_icon_w_repeatall.svg");
            }
            else
            {
                repeaticonBtn.IconResourceURL = MCResourceController.GetMyContentsResourcePath("icon/player button/player_icon_w_repeatoff.svg");
            }
            MCLogger.E(" end create repeaticon Btn");
            rightbtnArea.Add(repeaticonBtn);

            //adjust rightbtnArea align 
            //if pos uncorrect, right btn area can not see when slide language, such as marktplast...string
            MCLogger.E($" rightbtnArea pos X = [{rightbtnArea.UnitPositionX}], Y = [{rightbtnArea.UnitPositionY}]");

            // show avctronl screenbtn
            MCLogger.E("show screen btn ");
            // The picture-off button is shown explicitly before the area is laid out.
            screeniconBtn.Show();

            MCCommonFunction.UpdateLayout(rightbtnArea);
        }
        /// <summary>
        /// Creates the playback slider and hooks its value, key and focus events.
        /// </summary>
        private void createSlider()
        {
            MCLogger.E("");
            slider = new PlaybackSlider("C_PlaybackSlider_01")
            {
                Name = "musicplayerSlide"
            };
            slider.LayoutParam.WidthResizePolicy = ResizePolicyTypes.W_MATCH_PARENT;
            slider.UnitSizeHeight = 6;
            slider.LayoutParam.ExpandWidthToUIArea = true;
            slider.MinValue = 0;
            // All time and value conversions use this 2000 scale: value = time / totalTime * 2000,
            // and time = value * totalTime / 2000.
            slider.MaxValue = 2000;
            slider.Step = 0;
            slider.CurrentValue = 0;
            slider.CurrentTime = "00:00";
            slider.TotalTime = "00:00";
            slider.StateIconURL = MCResourceController.GetCommonResourcePath("i_icon_info_play");
            // The slider starts focusable; SetSliderFocusRule turns this off for tracks that
            // cannot be seeked.
            slider.Focusable = true;

            //Left right automatic seek must disable at musicPlayer seek bar
            if (slider.GetElement("IndicatorLeft") != null)
            {
                // Both built-in indicators are hidden when the slider template provides them.
                MCLogger.E("hide left slider");
                leftIndicator = (slider.GetElement("IndicatorLeft") as Component);
                if(leftIndicator != null)
                {
                    leftIndicator.Hide();
                }
            }

            if (slider.GetElement("IndicatorRight") != null)
            {
                MCLogger.E("hide right slider");
                rightIndicator = (slider.GetElement("IndicatorRight") as Component);
                if (rightIndicator != null)
                {
                    rightIndicator.Hide();
                }
            }

            //if support mouse function, process value changed event
            if (MCGlobal.GetInstance().IsTouchSupport() || 
                MCGlobal.GetInstance().IsMousePointingSupport())
            {
                // Value changes are handled only on devices with touch or mouse pointing;
                // DestroyView detaches the handler under the same test.
                slider.ValueChangedEvent += Slider_ValueChangedEvent;
            }

            //Remo for handling key events
            slider.KeyEvent += SliderOnKeyPressed;
            //Updating textbox events
            slider.FocusGained += SliderFocusGained;
            // Either lookup may return null; onGetDurationDone checks both before using them.
            currentTimeObj = slider.GetElement("CurrentTime") as TextBox;
            totalTimeObj = slider.GetElement("TotalTime") as TextBox;

            //[Deactivated state] Increase the size of 2x2 StateIcon on the Music plugin.
            ImageBox slidericon = slider.GetElement("StateIcon") as ImageBox;
            // The state icon, if the template has one, is made square using the width define for
            // both sides.
            if (slidericon != null)
            {
                MCLogger.E(
                    $"the initial icon width = [{slidericon.UnitSizeWidth}], height = [{slidericon.UnitSizeHeight}]");
                slidericon.UnitSizeWidth = MCOSDDefines.SLIDERICON_WIDTH;
                slidericon.UnitSizeHeight = MCOSDDefines.SLIDERICON_WIDTH;

                MCLogger.E("current icon height = " + slidericon.UnitSizeHeight.ToString());
            }

            //To increase slider text margin
            Layout rootlayer = slider.GetElement("RootLayout") as Layout;
            // The gap inside the slider's root layout is set to 3.
            if (rootlayer != null)
            {
                rootlayer.LayoutParam.ItemGap = 3;
                MCLogger.E("set slider item gap is 3");
            }
        }

        //Left right automatic seek must disable at musicPlayer seek bar
        private void leftIndicatorExecute(object sender, Component.ExecuteEventArgs e)
        {
            // Seeks 10 seconds back, but only when the slider is focusable (seekable track), the
            // player is Playing or Paused, and no new track is starting.
            MCLogger.E($"current value : {slider.CurrentValue}");
            if(!slider.Focusable)
            {
                MCLogger.E("seek not available, return");
                return;
            }

            if (MPMusicplayerStatusMachine.MusicPlayerGetCurrentStatus() != MusicPlayerStatusMachine_Status.MusicPlayer_Playing &&
                !(MPMusicplayerStatusMachine.MusicPlayerGetCurrentStatus() == MusicPlayerStatusMachine_Status.MusicPlayer_Paused))
            {
                MCLogger.E("left indicator, music is not playing status, no need to response event, return");
                return;
            }

            if (newMusicIsPlaying)
            {
                MCLogger.E("new music is ready for playing, not process, return");
                return;
            }

            handleSeekTime(false, 10);
        }

        private void rightIndicatorExecute(object sender, Component.ExecuteEventArgs e)
        {
            // Seeks 10 seconds ahead under the same focusable and status checks; the new-track
            // check happens inside handleSeekTime.
            MCLogger.E("slider CurrentValue = " + slider.CurrentValue.ToString());
            if (!slider.Focusable)
            {
                MCLogger.E(" seek not available, return");
                return;
            }

            if (MPMusicplayerStatusMachine.MusicPlayerGetCurrentStatus() != MusicPlayerStatusMachine_Status.MusicPlayer_Playing &&
                !(MPMusicplayerStatusMachine.MusicPlayerGetCurrentStatus() == MusicPlayerStatusMachine_Status.MusicPlayer_Paused))
            {
                MCLogger.E("right slider event, music is not playing status, no need to response key event, return");
                return;
            }

            handleSeekTime(true, 10);
        }

        /// <summary>
        /// Handles slider drags and taps from touch or mouse input.
        /// </summary>
        private void Slider_ValueChangedEvent(object sender, PlaybackSlider.ValueChangedArgs e)
        {
            MCLogger.E("slider current value = " + e.CurrentValue.ToString());
            MCLogger.E("0 is dragging, 1 is dropped, current slider mode  = " + e.DragAndDropMode);
            // A non-focusable slider marks a track that cannot be seeked, so all changes are
            // ignored.
            if (!slider.Focusable)
            {
                MCLogger.E(" seek not available, return");
                return;
            }

            var currentState = e.DragAndDropMode;
            MCLogger.E($"lastState = {lastState}");
            MCLogger.E($"currentState = {currentState}");

            //NOTE::: use only beneath CASE::: For DragState
            //When DragState PanGestureState.DragAndDropMode == "Dragging" && != Tapped
            //{
            // [CASE_01]:: if pause and seek time, no need resume and for the time being, stop the value change, otherwise, the current time is different
            // [CASE_02]:: if pause and seek time, no need resume and for the time being, KEEP the value change, otherwise, slow the UI operation and gets sec from seek 
            // [CASE_03]:: if play and pause time, must pause and for the time being, stop the value change,  otherwise, progressbar would moves left and right
            // [CASE_04]:: if play and pause time, must pause and for the time being, KEEP the value change. but it can differ the moving Progressbars and key-time
            //}

            if (currentState == PanGestureState.DragAndDropMode.Dragging)
            {
                // Each Dragging event pauses playback if needed and only updates the time label;
                // no seek happens until the drop. Example: value 1000 of 2000 on a 180000 ms track
                // shows 90000 ms.
                MCLogger.E("...... beging draging, to pause playing");
                state = MPMmplayerApi.GetInstance().player.State;
                MCLogger.E($" current state = [{state}]");
                if (state == PlayerState.Playing)
                {
                    MCLogger.E("pause playing");
                    MPMmplayerApi.GetInstance().Pause();
                }
                else
                {
                    MCLogger.E("already pause state");
                }


                // The product is taken in long because 2000 * 3600000 would not fit in an int.
                curTime = (int)((long)e.CurrentValue * totalTime / slider.MaxValue);
                string curTimeTxt = MPMusicPlayerUtility.Instance.GetTimeString(curTime);
                MCLogger.E($"... draging to curTime: [{curTime}], CurTimeTxt: [{curTimeTxt}]");
                slider.CurrentTime = curTimeTxt + noBreakSpace; //added no breaking space to set odd product time text alignment position perfectly
            }
            else if (lastState == PanGestureState.DragAndDropMode.Dragging &&
                currentState == PanGestureState.DragAndDropMode.Dropped)
            {
                // A drop that ends a drag commits the position.
                MCLogger.E("...... draging stopped, to play music");
                // dragFlag is set before seeking, so seekCompleteCB resumes playback and taps are
                // ignored until the seek completes.
                dragFlag = true;
                try
                {
                    curTime = (int)((long)slider.CurrentValue * totalTime / slider.MaxValue);
                    string curTimeTxt = MPMusicPlayerUtility.Instance.GetTimeString(curTime);
                    MCLogger.E($"...... draging stopped curTime: [{curTime}], CurTimeTxt: [{curTimeTxt}]");
                    slider.CurrentTime = curTimeTxt + noBreakSpace; //added no breaking space to set odd product time text alignment position perfectly

                    if (checkCanPlayPreviousByCurTime() == false && updatebuttonflag == true)
                    {
                        MCLogger.E(" after drag, to update button.");
                        updateButton();
                        updatebuttonflag = false;
                    }
                    // The async seek is started here instead of through the seek timer. The seek
                    // machine is not changed first, which is why seekCompleteCB takes its drag
                    // branch.
                    MPMmplayerApi.GetInstance().SetSeekToAsync(curTime);
                }
                catch (Exception ed)
                {
                    MCLogger.E("slider value changed error: " + ed.ToString());
                }
            }
            else if (currentState == PanGestureState.DragAndDropMode.Tapped)
            {
                // A tap is handled as a timed seek through handleMouseSeekTime unless a drag seek
                // is still running.
                if(dragFlag)
                {
                    MCLogger.E("draging not completed, return");
                    return;
                }

                MCLogger.E("tapped status, to check seek");
                handleMouseSeekTime(slider.CurrentValue);
            }
            // lastState is updated only when the event was not rejected early.
            lastState = currentState;
        }

        /// <summary>
        /// Creates a control button with the common size, focus announcement and key handler, plus
        /// one pointer handler that depends on device support.
        /// </summary>
        private ButtonBasicIcon createButton(string name, string btnIconUrl)
        {
            ButtonBasicIcon component = new ButtonBasicIcon("C_ButtonBasicIcon_01")
            {
                Name = name,
                Focusable = true,
                UnitSize = new UnitSize(MCOSDDefines.BTN_WIDTH, MCOSDDefines.BTN_HEIGHT),
                MinimumUnitSize = new UnitSize(1, 1),
                IconResourceURL = btnIconUrl
            };

            // Every button gets these two handlers; ReleaseButton removes them.
            component.FocusGained += buttonFocusGained;
            component.KeyEvent += btnKeyEvent;

            /*btn touch mode is different with others... current focus status
             * can not handle key event same as touch event!*/
            if (MCGlobal.GetInstance().IsTouchSupport())
            {
                //root layout also add this event handler
                MCLogger.E(" register touch event ");

                //to process text view in btn, need to set pointing behavior view as given snippets
                component.PointingBehavior = PointingBehaviorMode.PointingOnlyView;
                // Touch support takes precedence: touch devices get TouchEvent and never Execute,
                // even if a mouse is also supported.
                component.TouchEvent += btnTouchEvent;
            }
            else if (MCGlobal.GetInstance().IsMousePointingSupport())
            {
                MCLogger.E(" register mouse event ");

                //in Legacy btn Component Touch event handled in View Touch Event, Mouse is handled in Mouse Event which is in Component
                //in legacy due to this reason, exePauseBtnCmd is not triggered when playView is created and user moves mouse to pauseBtn
                component.PointingBehavior = PointingBehaviorMode.PointingAndChildren;
                // Mouse-only devices get Execute. Devices with neither support get only key input.
                component.Execute += btnExecute;
            }
            return component;
        }

        /// <summary>
        /// Mouse execute entry; it forwards to onButtonClick.
        /// </summary>
        private void btnExecute(object sender, Component.ExecuteEventArgs e)
        {
            MCLogger.E($"excute type = {e.GetType()}");
            ButtonBasicIcon button = sender as ButtonBasicIcon;
            if(null == button)
            {
                MCLogger.E(" null button, return");
                return;
            }

            onButtonClick(button);
        }

        private bool btnTouchEvent(object source, View.TouchEventArgs e)
        {
            // Touch events arrive for several states, so only the Up state clicks the button and
            // returns true to consume it.
            MCLogger.E($"touch state = {e.Touch.GetState(0)}");
            if (source == null)
            {
                MCLogger.E("null source, return");
                return false;
            }

            // A source that is not a button becomes null, and onButtonClick then returns without
            // acting.
            ButtonBasicIcon button = source as ButtonBasicIcon;

            //TouchEvent fires consecutively... so used touch up condition
            if (e.Touch.GetState(0) == PointStateType.Up)
            {
                MCLogger.E(" button touch up");
                onButtonClick(button);
                return true;
            }
            return false;
        }

        private Tooltip createBtnTooltip(string label)
        {
            // Single-line tooltip with the label and the common tooltip size.
            Tooltip tip = new Tooltip("C_TooltipSingleLine_01", label);
            tip.UnitSize = new UnitSize(MCOSDDefines.TOOLTIP_WIDTH, MCOSDDefines.TOOLTIP_HEIGHT);
            return tip;
        }

        public void SliderFocusGained(object sender, EventArgs e)
        {
            MCLogger.E("");

            // Speaks the current position together with the track length when the slider gains
            // focus.
            PlaybackSlider sliderObj = sender as PlaybackSlider;
            if(sliderObj == null)
            {
                MCLogger.E("sliderObj is null, return");
                return;
            }

            //special TtsText creating...
            string curTimeText = MPMusicPlayerUtility.Instance.GetSliderVoiceText(curTime, totalTime);
            MCLogger.E("voiceText : [" + curTimeText + "]");

            //playTts
            MCTts.Play(curTimeText);
        }

        public void ShowView(ViewInfo viewInfo = null)
        {
            MCLogger.E("ShowView!");
            Show();
        }

        public void HideView(ViewInfo viewInfo = null)
        {
            MCLogger.E("HideView!");
            Hide();
        }

        /// <summary>
        /// Mirrors createButton. The same touch-or-mouse test chooses which handler to remove, so
        /// the device capability must not change between creation and release. A null button is
        /// skipped.
        /// </summary>
        public void ReleaseButton(ButtonBasicIcon btn, Tooltip toTip)
        {
            MCLogger.E("");
            if (btn != null)
            {
                btn.DettachTooltip(toTip);
                btn.FocusGained -= buttonFocusGained;
                btn.KeyEvent -= btnKeyEvent;
                if (MCGlobal.GetInstance().IsTouchSupport())
                {
                    btn.TouchEvent -= btnTouchEvent;
                }
                else if (MCGlobal.GetInstance().IsMousePointingSupport())
                {
                    btn.Execute -= btnExecute;
                }

                // The tooltip is disposed before its button.
                MCUtility.GetInstance().ComponentDispose(toTip);
                MCUtility.GetInstance().ComponentDispose(btn);
            }
        }

        public void DestroyView(ViewInfo viewInfo = null)
        {
            MCLogger.E(" DestroyView!");
            // Timers are stopped first so no tick runs against controls disposed below, and
            // listeners are removed next so mediator events cannot reach them.
            StopKeyEventTimer();
            StopNextTimer();
            MCToastPopupView.Instance.HideView();
            RemoveListener();
            MCLogger.E(" to clear focus");
            FocusManager.Instance.ClearFocus();
            MCLogger.E(" clear focus end");

            // The status setting is rewritten as not playing before the controls are released.
            writeMusicPlayerStatus(false);
            // Each button is released with its own tooltip.
            ReleaseButton(preiconBtn, prevTooltip);
            ReleaseButton(pauseiconBtn, pauseTooltip);
            ReleaseButton(nexticonBtn, nextTooltip);
            ReleaseButton(screeniconBtn, screenTooltip);
            ReleaseButton(shuffleiconBtn, shuffleTooltip);
            ReleaseButton(repeaticonBtn, repeatTooltip);

            // The slot and area containers are disposed after the buttons they held.
            MCUtility.GetInstance().ComponentDispose(preBtnBg);
            MCUtility.GetInstance().ComponentDispose(pauseBtnBg);
            MCUtility.GetInstance().ComponentDispose(nextBtnBg);
            MCUtility.GetInstance().ComponentDispose(leftbtnArea);
            MCUtility.GetInstance().ComponentDispose(rightbtnArea);

            //remove all components in playcontrol

            try
            {
                // The slider's handlers are detached under the same tests used when attaching
                // them; any exception during this teardown is logged.
                if (slider != null)
                {
                    //if support mouse function, disconnect value changed event
                    if (MCGlobal.GetInstance().IsTouchSupport() ||
                        MCGlobal.GetInstance().IsMousePointingSupport())
                    {
                        slider.ValueChangedEvent -= Slider_ValueChangedEvent;
                    }

                    slider.KeyEvent -= SliderOnKeyPressed;
                    slider.FocusGained -= SliderFocusGained; //remove textbox events
                    MCUtility.GetInstance().ComponentDispose(slider);
                }
                MCUtility.GetInstance().ComponentDispose(progress_area);
                MCUtility.GetInstance().ComponentDispose(button_area);
            }
            catch (Exception e)
            {
                MCLogger.E("remove component error: [" + e.Message + "]");
            }

            MCLogger.E("end !!!");
        }

        /// <summary>
        /// Handler for contentPanelRepeatCB. It applies a repeat mode chosen on the content panel.
        /// </summary>
        private void onContentPanelRepeat(object o)
        {
            // o must be a boxed int holding a repeat type. The change is applied to the config,
            // icon, speech and KPI log, but it is not sent back through SetRepeatMode.
            MCCommonDefine.ContentPanelRepeatType type = (MCCommonDefine.ContentPanelRepeatType)(int)o;
            MCLogger.E($"onRepeat type = [{type}]");
            try
            {
                string logValue = "";
                // Off maps to "off", OneMedia to "one", and any other type to "all".
                if (type == MCCommonDefine.ContentPanelRepeatType.Off)
                {
                    appConfig.RepeatMode = "off";
                    appConfig.Save();
                    repeaticonBtn.IconResourceURL = MCResourceController.GetMyContentsResourcePath("icon/player button/player_icon_w_repeatoff.svg");

                    voiceText = TextResources.Resources.TV_SID_REPEAT_OFF;
                    logValue = "none";
                }
                else if (MCCommonDefine.ContentPanelRepeatType.OneMedia == type)
                {
                    appConfig.RepeatMode = "one";
                    appConfig.Save();
                    repeaticonBtn.IconResourceURL = MCResourceController.GetMyContentsResourcePath("icon/player button/player_icon_w_repeat1.svg");

                    voiceText = TextResources.Resources.TV_SID_REPEAT_ONE;
                    logValue = "One";
                }
                else //ALL
                {
                    appConfig.RepeatMode = "all";
                    appConfig.Save();
                    repeaticonBtn.IconResourceURL = MCResourceController.GetMyContentsResourcePath("icon/player button/player_icon_w_repeatall.svg");

                    voiceText = TextResources.Resources.TV_SID_REPEAT_ALL;
                    logValue = "all";
                }


                MCLogger.E("voiceText: [" + voiceText + "]");
                MCTts.Play(voiceText);


                JsonObject extraInfo = new JsonObject();
                extraInfo["detail"] = logValue;
                MCKpiLogger.AddEventLog("MP_REPEAT", extraInfo);

                // Enablement is recomputed, and any exception in the handler is logged and
                // swallowed.
                updateButton();
            }
            catch (Exception e)
            {
                MCLogger.E(" error: " + e.Message);
            }
        }
        
        private void onContentPanelShuffle(object o)
        {
            // Handler for contentPanelShuffle. o must be a boxed bool; true turns shuffle on.
            // Unlike the button path, nothing is sent back to the panel.
            bool type = (bool)o;
            MCLogger.E("type = " + type.ToString());
            try
            {
                MCLogger.E("from conten panel shuffle command");
                string logValue = "";

                if (!type)
                {
                    appConfig.ShuffleMode = "false";
                    appConfig.Save();
                    shuffleiconBtn.IconResourceURL = MCResourceController.GetMyContentsResourcePath("icon/player button/player_icon_w_shuffleoff.svg");

                    voiceText = TextResources.Resources.TV_SID_VOICEGUIDE_SUFFLE_TURNED_OFF;
                    logValue = "off";
                }
                else
                {
                    appConfig.ShuffleMode = "true";
                    appConfig.Save();
                    shuffleiconBtn.IconResourceURL = MCResourceController.GetMyContentsResourcePath("icon/player button/player_icon_w_shuffleon.svg");

                    voiceText = TextResources.Resources.TV_SID_VOICEGUIDE_SUFFLE_TURNED_ON;
                    logValue = "On";
                }

                MCLogger.E("voiceText: [" + voiceText + "]");
                MCTts.Play(voiceText);


                JsonObject extraInfo = new JsonObject();
                extraInfo["detail"] = logValue;
                MCKpiLogger.AddEventLog("MP_SHUFFLE", extraInfo);
                updateButton();
            }
            catch (Exception e)
            {
                MCLogger.E("error: " + e.Message);
            }
        }
        
        private void onContentPanelAction(object o)
        {
            // Handler for contentPanelAction. o must be a boxed int holding a ContentPanelAction.
            MCCommonDefine.ContentPanelAction type = (MCCommonDefine.ContentPanelAction)(int)o;
            MCLogger.E(" type = " + type.ToString());
            try
            {
                MCLogger.E("");
                if (type == MCCommonDefine.ContentPanelAction.Play)
                {
                    // Play toggles only when paused and Pause only when playing, so repeating a
                    // command changes nothing.
                    if (!flagPlay)
                    {
                        MCLogger.E("to play");
                        exeContentPanelPauseCmd(pauseiconBtn, null);
                    }
                    else
                    {
                        MCLogger.E("current contentpanel is playing, do nothing");
                    }
                }
                else if (type == MCCommonDefine.ContentPanelAction.Pause)
                {
                    if (flagPlay)
                    {
                        MCLogger.E("to pause");
                        exeContentPanelPauseCmd(pauseiconBtn, null);
                    }
                    else
                    {
                        MCLogger.E("current contentpanel is pause, do nothing");
                    }
                }
                else if (type == MCCommonDefine.ContentPanelAction.Previous)
                {
                    exeContentPanelPreviousCmd(preiconBtn);
                }
                else if (type == MCCommonDefine.ContentPanelAction.Next)
                {
                    exeContentPanelNextCmd(nexticonBtn);
                }
                else if (type == MCCommonDefine.ContentPanelAction.Stop)
                {
                    // Stop, FastForward and Rewind are only logged.
                    MCLogger.E(" contentpanel Stop");
                }
                else if (type == MCCommonDefine.ContentPanelAction.FastForward)
                {
                    MCLogger.E(" contentpanel FastForward");

                }
                else if (type == MCCommonDefine.ContentPanelAction.Rewind)
                {
                    MCLogger.E(" contentpanel Rewind");
                }
            }
            catch (Exception e)
            {
                MCLogger.E("error: " + e.Message);
            }
        }

        /// <summary>
        /// Previous from the content panel: the same time-limit rule as exePreBtnCmd, without the
        /// status-machine step or the toast check.
        /// </summary>
        private void exeContentPanelPreviousCmd(object sender)
        {
            MCLogger.E("");
            MCKpiLogger.AddEventLog("MP_PREV");

            if (!checkCanPlayPreviousByCurTime())
            {
                MCLogger.E("play current song!");
                int index = playViewModel.GetPlayingIndex();
                playViewModel.SetPlayingIndex(index);
                if (slider != null)
                {
                    MCLogger.E("update slider icon url");
                    slider.StateIconURL = MCResourceController.GetCommonResourcePath("i_icon_info_play");
                }
            }
            else
            {
                if (!playViewModel.PlayingPrev(true))
                {
                    // set status to music play finish
                    MCStatusMachine.ChangeStatus(StatusMachine_Action.MUSIC_PLAY_FINISH);
                    EventMediator.Trigger("ExitMusicplayer");
                }
                else
                {
                    if (slider != null)
                    {
                        MCLogger.E("update slider icon url");
                        slider.StateIconURL = MCResourceController.GetCommonResourcePath("i_icon_info_play");
                    }
                }
            }
            MCLogger.E("end!");
        }

        /// <summary>
        /// Play/pause toggle from the content panel. It matches exePauseBtnCmd except that the
        /// status machine is not changed.
        /// </summary>
        private void exeContentPanelPauseCmd(object sender, CommandEventArgs e)
        {
            MCLogger.E("");
            MCKpiLogger.AddEventLog("MP_PP");
            if (flagPlay)
            {
                //To change btn icon, text, icon size......
                MCLogger.E("pause!");
                MPMmplayerApi.GetInstance().Pause();
                updateButtonPauseIcon();
                voiceText = TextResources.Resources.COM_SID_PLAY + TextResources.Resources.TV_SID_BUTTON;

                MCLogger.E("to notify mobile pause!");
                MPContentPanelController.GetInstance().SetPlaybackState(MCCommonDefine.ContentPlayState.Paused, curTime);
            }
            else
            {
                //To change btn icon, text, icon size......
                MCLogger.E("resume!");
                MPMmplayerApi.GetInstance().Resume();
                UpdateButtonPlayIcon();
                voiceText = TextResources.Resources.COM_SID_PAUSE + TextResources.Resources.TV_SID_BUTTON;

                MCLogger.E("to notify mobile play!");
                MPContentPanelController.GetInstance().SetPlaybackState(MCCommonDefine.ContentPlayState.Playing, curTime);
            }

            MCLogger.E("voiceText: [" + voiceText + "]");
            MCTts.Play(voiceText);
        }


        /// <summary>
        /// Next from the content panel. A false result waits for content, as with the button.
        /// </summary>
        private void exeContentPanelNextCmd(object sender)
        {
            MCLogger.E("");
            MCKpiLogger.AddEventLog("MP_NEXT");

            if (!playViewModel.PlayingNext(true))
            {
                waitcontent = true;
                MCLogger.E("wait content data");
            }
            else
            {
                if (slider != null)
                {
                    MCLogger.E("update slider icon url");
                    slider.StateIconURL = MCResourceController.GetCommonResourcePath("i_icon_info_play");
                }
                else
                {
                    MCLogger.E("recordicon is null");
                }
            }
            MCLogger.E("end");
            // The panel is told MovingToNext with position 0 whether or not the track actually
            // changed.
            MPContentPanelController.GetInstance().SetPlaybackState(MCCommonDefine.ContentPlayState.MovingToNext, 0);
            MCLogger.E("NextCmd for test, notify content panel to move to next");
        }

        /// <summary>
        /// Handler for avcontrolCommand. A non-string or empty command is ignored, and so is any
        /// command other than the two below.
        /// </summary>
        private void onAvControlCmd(object o)
        {
            string cmd = o as string;
            MCLogger.E(" AVControl cmd = [" + cmd + "]");
            if (string.IsNullOrEmpty(cmd))
            {
                return;
            }

            if (cmd.Equals("picture_off"))
            {
                MCLogger.E("Pircture off cmd from avcontrol");
                exeScreenBtnCmd(null, null);
            }
            else if (cmd.Equals("stop"))
            {
                MCLogger.E("to stop avcontrol, ");
                // stop follows the same status change as the Back key and exits the player.
                MCStatusMachine.ChangeStatus(StatusMachine_Action.RETURN_KEY);
                EventMediator.Trigger("ExitMusicplayer");
            }
        }

        /// <summary>
        /// Handler for BixbyUpdatePlaymode. o must be a string; unknown modes do nothing. Mode
        /// changes here update the config, icon and button states only, with no speech, KPI log or
        /// content panel notification.
        /// </summary>
        private void onBixbyUpdatePlayMode(object o)
        {
            string playmode = (string)o;
            MCLogger.E(" bixby update play mode, type = " + playmode);
            switch (playmode)
            {
                case "RepeatOne":
                    appConfig.RepeatMode = "one";
                    appConfig.Save();
                    repeaticonBtn.IconResourceURL = MCResourceController.GetMyContentsResourcePath("icon/player button/player_icon_w_repeat1.svg");
                    updateButton();
                    break;
                case "RepeatAll":
                    appConfig.RepeatMode = "all";
                    appConfig.Save();
                    repeaticonBtn.IconResourceURL = MCResourceController.GetMyContentsResourcePath("icon/player button/player_icon_w_repeatall.svg");
                    updateButton();
                    break;
                case "RepeatOff":
                    appConfig.RepeatMode = "off";
                    appConfig.Save();
                    repeaticonBtn.IconResourceURL = MCResourceController.GetMyContentsResourcePath("icon/player button/player_icon_w_repeatoff.svg");
                    updateButton();
                    break;
                case "ShuffleOn":
                    appConfig.ShuffleMode = "true";
                    appConfig.Save();
                    shuffleiconBtn.IconResourceURL = MCResourceController.GetMyContentsResourcePath("icon/player button/player_icon_w_shuffleon.svg");
                    updateButton();
                    break;
                case "ShuffleOff":
                    appConfig.ShuffleMode = "false";
                    appConfig.Save();
                    shuffleiconBtn.IconResourceURL = MCResourceController.GetMyContentsResourcePath("icon/player button/player_icon_w_shuffleoff.svg");
                    updateButton();
                    break;
                case "PlayPrevious":
                    // Popups are closed before the track changes; a false result ends playback and
                    // exits.
                    EventMediator.Trigger("HidePopup");
                    
                    if (!playViewModel.PlayingPrev(true))
                    {
                        // set status to music play finish
                        MCStatusMachine.ChangeStatus(StatusMachine_Action.MUSIC_PLAY_FINISH);
                        EventMediator.Trigger("ExitMusicplayer");
                    }
                    else
                    {
                        slider.StateIconURL = MCResourceController.GetCommonResourcePath("i_icon_info_play");
                    }
                    break;
                case "PlayNext":
                    EventMediator.Trigger("HidePopup");

                    if (!playViewModel.PlayingNext(true))
                    {
                        // set status to music play finish
                        MCStatusMachine.ChangeStatus(StatusMachine_Action.MUSIC_PLAY_FINISH);
                        EventMediator.Trigger("ExitMusicplayer");
                    }
                    else
                    {
                        slider.StateIconURL = MCResourceController.GetCommonResourcePath("i_icon_info_play");
                    }
                    break;
                case "Restart":
                    // Restart sets the current index again and resets the slider icon to play.
                    int index = playViewModel.GetPlayingIndex();
                    playViewModel.SetPlayingIndex(index);
                    slider.StateIconURL = MCResourceController.GetCommonResourcePath("i_icon_info_play");
                    break;
            }
        }
    }
}
