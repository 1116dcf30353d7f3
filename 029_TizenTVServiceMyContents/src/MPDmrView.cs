/*
 * Plays a music stream cast to the TV in a full-screen view, using a local media player, and
 * reports its state to a DMR controller. RenderView reads the launch parameters, builds the
 * background, the thumbnail and title area and the slider and button rows, then calls SetUrl.
 * SetUrl prepares the player; once it is ready, the code reads the duration and either starts
 * playback or seeks to the start offset. A chain of one-shot timers polls the play position to
 * move the slider and to enable or disable the previous button. Remote keys, touch, mouse and
 * mediator events all lead into Pause, Resume, the seek path or the exit path. onPlayNewSong
 * reuses the built view for a new track, and DestroyView unregisters handlers and disposes the
 * player and every component.
 */
using System;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Tizen.Applications;
using Tizen.TV;
using Tizen.TV.Service.Flux;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.System;
using Tizen.Multimedia;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;


using TextResourcesModel = TextResources.TextResources;

namespace Tizen.TV.Service.MyContents
{
    /// <summary>
    /// Music play view
    /// </summary>
    public class MPDmrView : View, IBaseView
    {
        /// <summary>
        /// Root layout taken from the navigation info in RenderView. It stays null until then, so
        /// createBgView and the layout refresh in onPlayNewSong rely on RenderView having run
        /// first.
        /// </summary>
        private Layout parent = null;
        private Layout bgView; //main layout
        private Layout thumbareaView;//thumbnail arae, include imageLayout and textLayout
        private Layout dmrPlayViewBg;//bg layout, ‘include progress bar area and button area
        private Layout imageLayout;
        private Layout textLayout;
        private Layout bottomLayout;
        private ImageBox thumbImage;
        /// <summary>
        /// Parameter object of the current track: the launch parameter from RenderView, or the
        /// payload of the last DmrPlayNewSong event. Its url, title, artist, thumbnail and instance
        /// id keys are read here, and the Info key reads it again later for the info popup.
        /// </summary>
        private JsonObject param;
        /// <summary>
        /// Raw URL of the current track. It is kept unconverted and passed through HttpChangeToDlna
        /// on every SetUrl call, so restart paths (previous button, previous-chapter key, Restart
        /// mode) can reload the same track without the parameter object.
        /// </summary>
        private string url;
        //text area add
        public TextBox titleText;
        public TextBox artistText;
        //end
        //button area add
        private Layout progressArea;
        private Layout bottomBgLayout;
        private Layout leftArea;
        private Layout rightArea;
        /// <summary>
        /// Progress slider. Its CurrentValue runs from 0 to MaxValue, and MaxValue is rescaled in
        /// getDurationDone. Every conversion between a slider value and milliseconds scales by
        /// totalTime / MaxValue.
        /// </summary>
        public PlaybackSlider slider;
        /// <summary>
        /// Controller that receives the player, the instance id, the duration, the position and the
        /// play state, and is told why playback stopped when the view exits.
        /// </summary>
        private MPDmrController dmrController;
        //left button area
        public ButtonBasicIcon preiconBtn;
        public ButtonBasicIcon pauseiconBtn;
        public ButtonBasicIcon nexticonBtn;
        //right button area
        public ButtonBasicIcon screeniconBtn;
        public ButtonBasicIcon shuffleiconBtn;
        public ButtonBasicIcon repeaticonBtn;
        //End button area add
        //tool tip
        private Tooltip prevTooltip;
        private Tooltip nextTooltip;
        private Tooltip pauseTooltip;
        private Tooltip screenTooltip;
        private Tooltip repeatTooltip;
        private Tooltip shuffleTooltip;
        //End tool tip
        public string btnIconPlay = MCResourceController.GetCommonResourcePath("i_icon_function_play");
        public string btnIconPause = MCResourceController.GetCommonResourcePath("i_icon_function_pause");
        public string sliderPlayIcon = MCResourceController.GetCommonResourcePath("i_icon_info_play");
        public string sliderPauseIcon = MCResourceController.GetCommonResourcePath("i_icon_info_pause");
        /// <summary>
        /// Tracks what the UI shows, not what the player reports. updateDmrButtonPlayIcon sets it
        /// true and updateDmrButtonPauseIcon sets it false, and exePauseBtnCmd reads it to choose
        /// between pausing and resuming.
        /// </summary>
        private bool flagPlay = true;//play button default state
        /// <summary>
        /// Track duration in milliseconds, read from the stream info after prepare. It is zero
        /// before that and after an error, which is why the slider formulas check it before
        /// dividing.
        /// </summary>
        private int totalTime = 0;
        /// <summary>
        /// Last known play position in milliseconds. The position timer, slider drags and taps, and
        /// the seek timer all update it, and the ten-second key seeks and the 3000 ms
        /// previous-button rule read it.
        /// </summary>
        private int curTime = 0;
        /// <summary>
        /// Player instance id from the launch or new-song parameters. A non-empty value triggers
        /// InitializeAsync on the controller.
        /// </summary>
        private String instIdFromServApp = "";    //instanceId to connect by cast device
        /// <summary>
        /// One-shot 3000 ms timer started when playback ends or an external stop arrives, so the
        /// view stays up briefly before navigating back. StopTimer cancels it.
        /// </summary>
        private Timer exitTimer = null;
        /// <summary>
        /// Together with buttondisableflag, this forms a pair of one-shot latches. Each lets
        /// updateCurrentTime write preiconBtn.Disabled at most once per direction until both are
        /// reset to true again on a new track or a restart.
        /// </summary>
        private bool buttonenableflag = true;
        private bool buttondisableflag = true;
        /// <summary>
        /// Name of the view that had focus when the info popup was opened. onSetFocus matches it
        /// against its cases and falls back to the pause button for any other value, including the
        /// empty default.
        /// </summary>
        private string focusedWidget = "";
        private float[] color = new float[4];
        private String CurTimeTxt = "00:00";
        /// <summary>
        /// Start offset in milliseconds, parsed from startingTimePosition. Zero means play from the
        /// beginning; any other value makes dmrPlayerPrepareCB seek there after prepare when the
        /// stream is seekable.
        /// </summary>
        private int dmrStartPos = 0;
        /// <summary>
        /// Makes the first spoken focus announcement begin with the track title. buttonFocusGained
        /// clears it after that announcement.
        /// </summary>
        private bool firstEnter = true;
        /// <summary>
        /// Title used only by that first focus announcement. RenderView fills it, falling back to
        /// the unknown-text resource when the title is empty.
        /// </summary>
        private string title = "";
        //For currentTime update
        private TextBox currentTimeObj;
        private TextBox totalTimeObj;
        private MPConfigModel appConfig = MPConfigModel.GetInstance();
        /// <summary>
        /// Arrow indicator elements of the slider, which AddDmrSlider hides right after creating
        /// it.
        /// </summary>
        Component dmrLeftIndicator = null;
        Component dmrRightIndicator = null;
        /// <summary>
        /// Drag mode of the previous slider change event. A DROPPED event counts as the end of a
        /// drag only when this still holds DRAGGING.
        /// </summary>
        private PanGestureState.DragAndDropMode lastState = PanGestureState.DragAndDropMode.DROPPED;

        //Media player
        public global::Tizen.TV.Multimedia.Player player;
        /// <summary>
        /// Position-poll timer. Each tick replaces it with a fresh one, and StopUpdateTimer
        /// disposes it and sets it to null.
        /// </summary>
        private Timer timerUpdate = null;
        /// <summary>
        /// Player state recorded right after PrepareAsync in SetUrl. It decides whether the prepare
        /// callback runs.
        /// </summary>
        public PlayerState mmplayerStatus;

        /// <summary>
        /// No-break space appended to the current-time text every time it is written to the slider.
        /// </summary>
        private char noBreakSpace = '\u00A0';
        /// <summary>
        /// Player state cached by the drag and tap handlers before they decide whether to pause.
        /// </summary>
        Tizen.Multimedia.PlayerState state = PlayerState.Idle;
        /// <summary>
        /// Set when a slider drag ends and its seek is issued. dmrSeekCompleteCB clears it and
        /// resumes playback, and the tap handler ignores taps while it is set.
        /// </summary>
        private Boolean dragFlag = false;

        ///
        ///<summary>Seek flag for stoping sliding bar</summary>
        ///
        bool seekFlag = true;
        /// <summary>
        /// 100 ms timer that delays the seek after a mouse tap. StartKeyEventTimer disposes any
        /// pending timer first, so a newer tap replaces the older one.
        /// </summary>
        private Timer seekTimer = null;
        /// <summary>
        /// Set when a new track arrives and cleared by the first position update after that. While
        /// it is set, taps and the left indicator do not seek, because position and duration still
        /// belong to the old track.
        /// </summary>
        private bool newMusicIsPlaying = false;
        /// <summary>
        /// Target of the pending seek in milliseconds, shared by onSeek, the ten-second key seeks,
        /// the tap handler and the seek timer tick.
        /// </summary>
        private int seekTime = 0;

        /// <summary>
        /// Construct the music play view.
        /// </summary>
        public MPDmrView()
        {
            MCLogger.E("DMRView start!");

            // The global flag announces that a DMR music player exists. DestroyView, onExitDmr and
            // exitTimerTick set it back to false.
            MCAppStatus.GetInstance().IsDMRMusicPlayerExist = true;

            //Init DMR controller
            dmrController = new MPDmrController();
            // The player is created before any handler is subscribed, so RenderView and the first
            // DmrPlayNewSong event always find one.
            registerPlayer();

            // These subscriptions last for the lifetime of the view. DestroyView removes each one
            // with the same method group.
            EventMediator.On("DmrSetfocus", onSetFocus);
            EventMediator.On("DmrPlayerFiledone", onExitDmr);
            EventMediator.On("DmrPlayerHide", onHideDmr);
            EventMediator.On("DmrPause", onPause);
            EventMediator.On("DmrResume", onResume);
            EventMediator.On("DmrSeek", onSeek);
            EventMediator.On("BixbyUpdatePlaymode", onBixbyUpdatePlayMode);
            EventMediator.On("DmrPlayNewSong", onPlayNewSong);
            EventMediator.On("EventTypeHighcontrastChange", onHighContrast);
        }

        ///
        ///<summary>register player</summary>
        ///
        public void registerPlayer()
        {
            // Each call creates a new player and attaches the completion and error handlers.
            // Destroy detaches both before disposing, and onPlayNewSong calls this again when
            // Destroy has set player to null.
            player = new global::Tizen.TV.Multimedia.Player();
            player.PlaybackCompleted += dmrStreamCompletedCB;
            player.ErrorOccurred += Player_ErrorOccurred;
        }

        /// <summary>
        /// Reuses the built view for a new track. It cancels any pending exit timer, hides popups,
        /// recreates the player if it was destroyed, refreshes the thumbnail, title and artist from
        /// the payload, shows the view and reloads the URL.
        /// </summary>
        private void onPlayNewSong(object o)
        {
            MCLogger.E("...... onPlayNewSong");
            // The previous track's end may have started the 3000 ms exit timer. Without cancelling
            // it here, the view would navigate back while the new track plays.
            StopTimer();
            EventMediator.Trigger("HidePopup", null);

            if (player == null)
            {
                MCLogger.E("null player, register new one");
                registerPlayer();
            }

            param = (JsonObject)o;
            MCLogger.E($"onPlayNewSong param = [{param}]");
            if (param != null)
            {
                newMusicIsPlaying = true;
                instIdFromServApp = (string)param["playerInstanceId"];
                // The controller is initialised only when the payload carries a non-empty instance
                // id; otherwise this step is skipped.
                if (!String.IsNullOrEmpty(instIdFromServApp))
                {
                    MCLogger.E(" InstanceId valid");
                    dmrController.InitializeAsync(instIdFromServApp);
                }

                // Resets the offset before parsing, so a missing or empty startingTimePosition
                // means the track plays from zero. For example, "15000" gives dmrStartPos 15000,
                // and the prepare callback then seeks to 15 s.
                dmrStartPos = 0;
                string startPos = param["startingTimePosition"].ToString();
                if (!String.IsNullOrEmpty(startPos))
                {
                    dmrStartPos = MCUtility.GetInstance().intTryParse(startPos);
                }

                MCLogger.E($" dmrStartPos = [{dmrStartPos}]");

                url = (string)param["url"];

                MCLogger.E(" new song url: [" + url + "]");

                if (!String.IsNullOrEmpty(url))
                {
                    DateTime now = DateTime.Now.ToLocalTime();
                    MCLogger.E("onPlayNewSong to set url");
                    // The controller gets the player before the icons switch to the playing state,
                    // which also calls updatePlayState on the controller.
                    dmrController.SetPlayer(player);
                    updateDmrButtonPlayIcon();
                    MCLogger.E("onUrlChange Result:  ");
                }

                string tu = (string)param["thumbnailurl"];
                string thumbnailPath = "";
                if (!String.IsNullOrEmpty(tu))
                {
                    thumbnailPath = tu;
                }
                else
                {
                    thumbnailPath = MCResourceController.GetMusicPlayerImagePath() + "default_thumb/p_music_profile_default.png";
                }

                // The thumbnail falls back to the default profile image when the payload has no
                // thumbnail URL.
                UpdateMaskView(thumbnailPath);

                string aTitle = param["title"].ToString();
                if (!String.IsNullOrEmpty(aTitle))
                {
                    titleText.Text = aTitle;
                }
                else
                {
                    titleText.Text = TextResourcesModel.Resources.COM_SID_UNKNOWN;
                }

                string aArtist = param["artist"]?.ToString();
                if (!String.IsNullOrEmpty(aArtist))
                {
                    artistText.Text = aArtist;
                }
                else
                {
                    artistText.Text = TextResourcesModel.Resources.COM_SID_UNKNOWN;
                }

                MCLogger.E("onPlayNewSong after update titleText.LineCount = " + titleText.LineCount);
                // The layout must be recomputed after the new title is set, so that LineCount
                // reflects the new text. The weights below are chosen from that count.
                MCCommonFunction.UpdateLayout(textLayout);
                MCLogger.E("onPlayNewSong titleText.LineCount = " + titleText.LineCount);
                // A wrapped title takes the multiline weight and the bottom spacer shrinks to
                // match; a single line restores both defaults. A LineCount of zero leaves the
                // weights unchanged.
                if (titleText.LineCount > 1)
                {
                    titleText.LayoutParam.Weight = MCOSDDefines.TITLE_MULTILINE_WEIGHT;
                    bottomLayout.LayoutParam.Weight = MCOSDDefines.BOTTOMPADDING_MULTILINE_WEIGHT;
                }
                else if (titleText.LineCount == 1)
                {
                    titleText.LayoutParam.Weight = MCOSDDefines.TITLE_WEIGHT;
                    bottomLayout.LayoutParam.Weight = MCOSDDefines.BOTTOM_PADDING_WEIGHT;
                }
                MCCommonFunction.UpdateLayout(thumbareaView);
                MCLogger.E(" onPlayNewSong title height = " + titleText.UnitSizeHeight);

                MCLogger.E("onPlayNewSong musicTitle = " + aTitle);
                // Reads the new title aloud. The raw title is spoken even when the label fell back
                // to the unknown text.
                MCTts.Play(aTitle, false);

            }
            // Re-arms both previous-button latches, so the first position update of the new track
            // can disable the button and a later one can enable it again.
            buttonenableflag = true;
            buttondisableflag = true;

            Show();
            MCCommonFunction.UpdateLayout(textLayout);

            if (parent != null)
            {
                MCLogger.E(" update rootlayout ");
                MCCommonFunction.UpdateLayout(parent);
            }

            // Reloads the player with the current URL. This runs after the UI refresh, even when
            // the payload was null, in which case the URL from the previous load is used.
            SetUrl(MCUtility.GetInstance().HttpChangeToDlna(url));
        }

        public void onHighContrast(object o)
        {
            HighContrast();
        }

        /// <summary>
        /// Recolours the thumbnail area, the progress row and the button row. GetHighContrast
        /// receives 255 as its second argument in high-contrast mode and 0 otherwise. The four
        /// floats it returns become the RGBA of each Color.
        /// </summary>
        public void HighContrast()
        {
            bool ishighcontrast = MCCommonFunction.IsHighContrast();

            MCLogger.E($"ThumbArea AppFrameWork highContrast = [{ishighcontrast}]");

            if (thumbareaView != null)
            {
                color = MPMusicPlayerUtility.Instance.GetHighContrast("#000000", ishighcontrast ? 255 : 0);
                thumbareaView.BackgroundColor = new Color(color[0], color[1], color[2], color[3]);
            }

            color = MPMusicPlayerUtility.Instance.GetHighContrast(ishighcontrast ? "#363636" : "#000000", ishighcontrast ? 255 : 0);
            progressArea.BackgroundColor = new Color(color[0], color[1], color[2], color[3]);

            color = MPMusicPlayerUtility.Instance.GetHighContrast(ishighcontrast ? "#262626" : "#000000", ishighcontrast ? 255 : 0);
            bottomBgLayout.BackgroundColor = new Color(color[0], color[1], color[2], color[3]);
        }

        /// <summary>
        /// Restores focus after the info popup by matching focusedWidget. Any name that is not
        /// listed focuses the pause button.
        /// </summary>
        private void onSetFocus(object o)
        {
            MCLogger.E("DMRView onSetFocus ");

            switch (focusedWidget)
            {
                case "preicon":
                    SAFFocusMgr.GetInstance().SetFocus(preiconBtn);
                    break;
                case "pauseicon":
                    SAFFocusMgr.GetInstance().SetFocus(pauseiconBtn);
                    break;
                case "nexticon":
                    SAFFocusMgr.GetInstance().SetFocus(nexticonBtn);
                    break;
                case "screenicon":
                    SAFFocusMgr.GetInstance().SetFocus(screeniconBtn);
                    break;
                case "shuffleicon":
                    SAFFocusMgr.GetInstance().SetFocus(shuffleiconBtn);
                    break;
                case "repeaticon":
                    SAFFocusMgr.GetInstance().SetFocus(repeaticonBtn);
                    break;
                default:
                    MCLogger.E("DMRView onSetFocus use default!");
                    SAFFocusMgr.GetInstance().SetFocus(pauseiconBtn);
                    break;
            }
        }

        /// <summary>
        /// Receives a position in milliseconds, boxed as an int. It updates the time text and the
        /// slider, flips the previous-button latches, forwards the time to the controller and
        /// clears newMusicIsPlaying. A payload that is not an int throws on the cast, and the catch
        /// logs it.
        /// </summary>
        private void updateCurrentTime(object o)
        {
            MCLogger.E(" updateCurrentTime");

            try
            {
                curTime = (int)o;
                CurTimeTxt = MPMusicPlayerUtility.Instance.GetTimeString(curTime);
                MCLogger.E("updateCurrentTime curTime: " + curTime + ", CurTimeTxt: " + CurTimeTxt);
                if (slider != null)
                {
                    slider.CurrentTime = CurTimeTxt + noBreakSpace;
                    if (totalTime != 0)
                    {
                        MCLogger.E("DMRView onUpdateCurTime curtime:" + curTime + "totalTime:" + totalTime);
                        MCLogger.E("DMRView onUpdateCurTime curtime/totalTime = " + (long)(((float)curTime / (float)totalTime)));
                        MCLogger.E("DMRView onUpdateCurTime curtime/totalTime * max value = " + ((long)((float)curTime / (float)totalTime) * slider.MaxValue));
                        // Scales the position into slider units. For example, curTime 30000,
                        // totalTime 180000 and MaxValue 2000 give 0.1667 × 2000, which truncates
                        // to 333.
                        slider.CurrentValue = (int)(((float)curTime / (float)totalTime) * slider.MaxValue);
                    }
                    else
                    {
                        slider.CurrentValue = 0;
                        MCLogger.E(" ...... error case, need to check");
                    }
                    MCLogger.E($"DMRView onUpdateCurTime slider.CurrentValue = [{slider.CurrentValue}], slider.MaxValue = [{slider.MaxValue}]");
                }

                // Past 3000 ms the previous button becomes usable; below that it is disabled. Each
                // direction fires once per reset: after a new track, an update at 500 disables the
                // button, one at 3200 enables it, and later updates change nothing.
                if (curTime >= 3000 && buttonenableflag)
                {
                    MCLogger.E("DMRView update button enable");
                    preiconBtn.Disabled = false;
                    buttonenableflag = false;
                }
                else if (curTime < 3000 && buttondisableflag)
                {
                    MCLogger.E("DMRView update button disable");
                    preiconBtn.Disabled = true;
                    buttondisableflag = false;
                }

                // Forwards every polled position to the controller, whatever the slider state.
                dmrController.updateCurrentTime(curTime);
                // The first position update after a track change proves that the new stream is
                // playing, so tap seeks are allowed again.
                if (newMusicIsPlaying)
                {
                    newMusicIsPlaying = false;
                }
            }
            catch (Exception e)
            {
                MCLogger.E("DMRView onUpdateCurTime Error: " + e.Message);
            }
        }

        /// <summary>
        /// Stores the duration and resets the slider for it. The current-time text shows the start
        /// offset while the value returns to 0. The slider's resolution depends on the duration.
        /// dmrErrorCB also calls this with 0 to blank the display.
        /// </summary>
        private void getDurationDone(int o)
        {
            totalTime = o;
            CurTimeTxt = MPMusicPlayerUtility.Instance.GetTimeString(dmrStartPos);
            string totalTimeTxt = MPMusicPlayerUtility.Instance.GetTimeString(totalTime);
            MCLogger.E("DMRView onGetDurationDone CurTimeTxt = " + CurTimeTxt + " , totaltime:" + totalTime + "totalTimeTxt:" + totalTimeTxt);

            if (slider != null)
            {
                slider.CurrentTime = CurTimeTxt;
                slider.TotalTime = totalTimeTxt;
                // The value is reset to 0 even when dmrStartPos is not zero; the first position
                // update or seek moves the knob.
                slider.CurrentValue = 0;
                // Durations above this threshold get wider time labels and a MaxValue of 2000000;
                // all others get MaxValue 2000. For example, 240000 ms on 2000 steps gives 120 ms
                // per step.
                if (totalTime > 407070000)
                {
                    MCLogger.E("long total time case");
                    if (currentTimeObj != null)
                    {
                        currentTimeObj.UnitSizeWidth = MCOSDDefines.SLIDER_LONGTEXT_WIDTH;
                        MCLogger.E("... currentTime.UnitSizeWidth = " + currentTimeObj.UnitSizeWidth);
                    }
                    if (totalTimeObj != null)
                    {
                        MCLogger.E("... totalTime.UnitSizeWidth = " + totalTimeObj.UnitSizeWidth);
                        totalTimeObj.UnitSizeWidth = MCOSDDefines.SLIDER_LONGTEXT_WIDTH;
                    }

                    // The product of slider value and totalTime can exceed int at this scale,
                    // which is why the drag and tap formulas widen to long before multiplying.
                    slider.MaxValue = 2000000;
                }
                else
                {
                    MCLogger.E("normal time case with few minutes");
                    if (currentTimeObj != null)
                    {
                        currentTimeObj.UnitSizeWidth = MCOSDDefines.SLIDERTEXT_WIDTH;
                        MCLogger.E("... current Width = " + currentTimeObj.UnitSizeWidth);
                    }

                    if (totalTimeObj != null)
                    {
                        MCLogger.E("... totalTime Width = " + totalTimeObj.UnitSizeWidth);
                        totalTimeObj.UnitSizeWidth = MCOSDDefines.SLIDERTEXT_WIDTH;
                    }
                    //Normal length case
                    slider.MaxValue = 2000;
                }
                MCCommonFunction.UpdateLayout(slider);
            }

            // The controller receives the duration here as well, including the 0 passed on error.
            dmrController.updateDuration(totalTime);
        }

        /// <summary>
        /// Mediator-driven pause: it pauses the player and switches the icons and the controller to
        /// the paused state, as the pause button does.
        /// </summary>
        private void onPause(object o)
        {
            MCLogger.E("DMRView onPause!");
            Pause();
            updateDmrButtonPauseIcon();
        }

        /// <summary>
        /// Mediator-driven resume: it resumes the player and switches the icons and the controller
        /// to the playing state.
        /// </summary>
        private void onResume(object o)
        {
            MCLogger.E("DMRView onResume!");
            Resume();
            updateDmrButtonPlayIcon();
        }

        /// <summary>
        /// Mediator-driven seek. The payload must be a boxed int position in milliseconds; it is
        /// stored as seekTime and passed to the seek method.
        /// </summary>
        private void onSeek(object o)
        {
            seekTime = (int)o;
            MCLogger.E($"onSeek seekTime = [{seekTime}]");
            setSeekToAsync(seekTime);
        }

        /// <summary>
        /// Shared click path for touch-up, mouse execute and the Return key. It identifies the
        /// button by its Name. Only the previous, pause and picture buttons have actions here; any
        /// other source or name does nothing.
        /// </summary>
        public void OnButtonClick(object source)
        {
            MCLogger.E("OnButtonClick source: " + source);
            if (source == null)
            {
                MCLogger.E("null source, return");
                return;
            }

            ButtonBasicIcon button = source as ButtonBasicIcon;

            if (null == button)
            {
                MCLogger.E("null button, return");
                return;
            }

            MCLogger.E("OnButtonClick button.Name = " + button.Name);

            switch (button.Name)
            {
                case "preButton":
                    exePreBtnCmd(button, null);
                    break;
                case "pauseButton":
                    exePauseBtnCmd(button, null);
                    break;
                case "pictureButton":
                    exeScreenBtnCmd(button, null);
                    break;
                default:
                    break;
            }

        }

        /// <summary>
        /// The condition reduces to "the current icon is not the play icon", so the URL is assigned
        /// only when it changes. A null slider is skipped.
        /// </summary>
        public void SetSliderPlayState()
        {
            if (slider != null)
            {
                if (string.IsNullOrEmpty(slider.StateIconURL) || (!String.IsNullOrEmpty(slider.StateIconURL) && !slider.StateIconURL.Equals(sliderPlayIcon)))
                {
                    slider.StateIconURL = sliderPlayIcon;
                }
            }
        }

        public void SetSliderPauseState()
        {
            if (slider != null)
            {
                if (string.IsNullOrEmpty(slider.StateIconURL) || (!String.IsNullOrEmpty(slider.StateIconURL) && !slider.StateIconURL.Equals(sliderPauseIcon)))
                {
                    slider.StateIconURL = sliderPauseIcon;
                }
            }
        }

        /// <summary>
        /// Sets the pause button to the play icon, the look used while paused. The check is the
        /// same as for the slider: assign only on a change.
        /// </summary>
        public void SetPauseBtnPlayState()
        {
            if (string.IsNullOrEmpty(pauseiconBtn.IconResourceURL) || (!String.IsNullOrEmpty(pauseiconBtn.IconResourceURL) && !pauseiconBtn.IconResourceURL.Equals(btnIconPlay)))
            {
                pauseiconBtn.IconResourceURL = btnIconPlay;
            }

        }

        public void SetPauseBtnPauseState()
        {
            if (string.IsNullOrEmpty(pauseiconBtn.IconResourceURL) || (!String.IsNullOrEmpty(pauseiconBtn.IconResourceURL) && !pauseiconBtn.IconResourceURL.Equals(btnIconPause)))
            {
                pauseiconBtn.IconResourceURL = btnIconPause;
            }
        }

        //exectue the command of playerView btn
        private void exePreBtnCmd(object sender, CommandEventArgs e)
        {
            MCLogger.E("exePreBtnCmd!");
            // Pressing previous restarts the current track only when more than 3000 ms have
            // played. Exactly 3000 does nothing, while 3001 reloads.
            if (curTime > 3000)
            {
                MCLogger.E("exePreBtnCmd curTime > 3000!");
                if (slider != null)
                {
                    MCLogger.E("exePreBtnCmd update slider icon url");
                    SetSliderPlayState();
                }

                SetPauseBtnPauseState();
                pauseTooltip.Label = TextResourcesModel.Resources.COM_SID_PAUSE;

                buttonenableflag = true;
                buttondisableflag = true;
                // Clearing the offset makes the prepare callback start from zero instead of
                // seeking back to the launch offset.
                dmrStartPos = 0;
                DateTime now = DateTime.Now.ToLocalTime();
                MCLogger.E(" exePreBtnCmd to set url");
                SetUrl(MCUtility.GetInstance().HttpChangeToDlna(url));
            }
            else
            {
                MCLogger.E(" exePreBtnCmd curTime < 3000!");
            }
        }

        private void exePauseBtnCmd(object sender, CommandEventArgs e)
        {
            MCLogger.E("exePauseBtnCmd!");

            string voiceText = "";
            // flagPlay holds the state shown in the UI. Playing leads to Pause and paused leads to
            // Resume. The spoken text names the action the button offers next: after pausing it
            // says play, after resuming it says pause.
            if (flagPlay)
            {
                MCLogger.E("pause!");
                Pause();
                updateDmrButtonPauseIcon();
                voiceText = TextResourcesModel.Resources.COM_SID_PLAY + TextResourcesModel.Resources.TV_SID_BUTTON;
            }
            else
            {
                MCLogger.E("resume!");
                Resume();
                updateDmrButtonPlayIcon();
                voiceText = TextResourcesModel.Resources.COM_SID_PAUSE + TextResourcesModel.Resources.TV_SID_BUTTON;
            }
            MCLogger.E("exePauseBtnCmd voiceText: " + voiceText);
            MCTts.Play(voiceText, false);
        }

        private void exeScreenBtnCmd(object sender, CommandEventArgs e)
        {
            MCLogger.E("exeScreenBtnCmd!");
            // Blanks the screen through the platform picture API. setPictureOn restores the
            // picture when the view exits, unless the TV is powering off.
            MCSealStaticApi.SetPictureOff();
        }

        /// <summary>
        /// Shows the view and disables the music player menu. HideView re-enables menus and also
        /// cancels a pending exit timer.
        /// </summary>
        public void ShowView(ViewInfo viewInfo = null)
        {
            MCLogger.E("ShowView!");
            MCAppControl.DisableMusicPlayerMenu();
            Show();
        }
        public void HideView(ViewInfo viewInfo = null)
        {
            MCLogger.E("HideView!");
            StopTimer();
            MCAppControl.EnableMenu();
            Hide();
        }


        /// <summary>
        /// Tears the view down. The order is: unregister mediator handlers so late events cannot
        /// reach disposed parts; stop and dispose the player; clear the pause type, the toast and
        /// the share-info key; then, inside a try, write the not-playing status, detach button and
        /// slider handlers and tooltips, remove children from their containers and dispose them.
        /// </summary>
        public void DestroyView(ViewInfo viewInfo = null)
        {
            MCLogger.E("DestroyView!");
            // Clearing the flag first tells other code that the DMR player is going away while the
            // teardown continues.
            MCAppStatus.GetInstance().IsDMRMusicPlayerExist = false;
            //Remove Event Handler
            EventMediator.Remove("DmrSetfocus", onSetFocus);
            EventMediator.Remove("DmrPause", onPause);
            EventMediator.Remove("DmrResume", onResume);
            EventMediator.Remove("DmrSeek", onSeek);
            EventMediator.Remove("DmrPlayerFiledone", onExitDmr);
            EventMediator.Remove("DmrPlayerHide", onHideDmr);
            EventMediator.Remove("BixbyUpdatePlaymode", onBixbyUpdatePlayMode);
            EventMediator.Remove("DmrPlayNewSong", onPlayNewSong);
            EventMediator.Remove("EventTypeHighcontrastChange", onHighContrast);

            // Stop must precede Destroy, because Stop acts only while the player still exists and
            // is Paused or Playing.
            Stop();
            Destroy();
            MCGlobal.GetInstance().PauseType = MCCommonDefine.PauseType.None;//notify home to disable music play menu
            StopTimer();
            MCToastPopupView.Instance.HideView();
            // Empties the shared player-info key so no stale value remains after the view closes.
            Vconf.SetString(MCCommonDefine.DB_PLAYER_SHAREINFO, "");

            try
            {
                MCLogger.E("DestroyView to clear focus!");
                FocusManager.Instance.ClearFocus();
                // The not-playing status is written before titleText is disposed, since it reads
                // the label text.
                writeDmrMusicPlayerStatus(false);

                //Remove dmr music player component
                MCLogger.E("DestroyView to remove component!");
                // Each button is removed from its area, its handlers are detached and its tooltip
                // is detached and disposed before the button itself is disposed; then the field is
                // nulled.
                if (leftArea != null)
                {
                    if (preiconBtn != null)
                    {
                        leftArea.Remove(preiconBtn);
                        preiconBtn.FocusGained -= buttonFocusGained;
                        preiconBtn.KeyEvent -= onBtnKeyEvent;
                        if (MCGlobal.GetInstance().IsMousePointingSupport())
                        {
                            preiconBtn.Execute -= btnExecute;
                        }
                        else if (MCGlobal.GetInstance().IsTouchSupport())
                        {
                            preiconBtn.TouchEvent -= btnTouchEvent;
                        }

                        preiconBtn.DettachTooltip(prevTooltip);
                        MCUtility.GetInstance().ComponentDispose(prevTooltip);
                        preiconBtn.Dispose();
                        preiconBtn = null;
                    }
                    if (pauseiconBtn != null)
                    {
                        leftArea.Remove(pauseiconBtn);
                        pauseiconBtn.FocusGained -= buttonFocusGained;
                        pauseiconBtn.KeyEvent -= onBtnKeyEvent;
                        if (MCGlobal.GetInstance().IsTouchSupport())
                        {
                            pauseiconBtn.TouchEvent -= btnTouchEvent;
                        }
                        else if (MCGlobal.GetInstance().IsMousePointingSupport())
                        {
                            pauseiconBtn.Execute -= btnExecute;
                        }

                        pauseiconBtn.DettachTooltip(pauseTooltip);
                        MCUtility.GetInstance().ComponentDispose(pauseTooltip);
                        pauseiconBtn.Dispose();
                        pauseiconBtn = null;
                    }
                    // The next button only ever had a focus handler and a tooltip, so it needs
                    // less cleanup than previous and pause.
                    if (nexticonBtn != null)
                    {
                        nexticonBtn.FocusGained -= buttonFocusGained;
                        nexticonBtn.DettachTooltip(nextTooltip);
                        MCUtility.GetInstance().ComponentDispose(nextTooltip);
                        leftArea.Remove(nexticonBtn);
                        nexticonBtn.Dispose();
                        nexticonBtn = null;
                    }
                }
                if (rightArea != null)
                {
                    if (screeniconBtn != null)
                    {
                        rightArea.Remove(screeniconBtn);
                        screeniconBtn.FocusGained -= buttonFocusGained;
                        screeniconBtn.KeyEvent -= onBtnKeyEvent;
                        if (MCGlobal.GetInstance().IsTouchSupport())
                        {
                            screeniconBtn.TouchEvent -= btnTouchEvent;
                        }
                        else if (MCGlobal.GetInstance().IsMousePointingSupport())
                        {
                            screeniconBtn.Execute -= btnExecute;
                        }

                        screeniconBtn.DettachTooltip(screenTooltip);
                        MCUtility.GetInstance().ComponentDispose(screenTooltip);
                        screeniconBtn.Dispose();
                        screeniconBtn = null;
                    }
                    if (shuffleiconBtn != null)
                    {
                        rightArea.Remove(shuffleiconBtn);
                        shuffleiconBtn.FocusGained -= buttonFocusGained;
                        shuffleiconBtn.DettachTooltip(shuffleTooltip);
                        MCUtility.GetInstance().ComponentDispose(shuffleTooltip);
                        shuffleiconBtn.Dispose();
                        shuffleiconBtn = null;
                    }
                    if (repeaticonBtn != null)
                    {
                        rightArea.Remove(repeaticonBtn);
                        repeaticonBtn.FocusGained -= buttonFocusGained;
                        repeaticonBtn.DettachTooltip(repeatTooltip);
                        MCUtility.GetInstance().ComponentDispose(repeatTooltip);
                        repeaticonBtn.Dispose();
                        repeaticonBtn = null;
                    }
                }

                // Containers are removed after their buttons and slider, then disposed and nulled
                // in the same way.
                if (bottomBgLayout != null)
                {
                    if (leftArea != null)
                    {
                        bottomBgLayout.Remove(leftArea);
                        leftArea.Dispose();
                        leftArea = null;
                    }
                    if (rightArea != null)
                    {
                        bottomBgLayout.Remove(rightArea);
                        rightArea.Dispose();
                        rightArea = null;
                    }
                }
                // The slider's ValueChanged handler was attached only with touch or mouse support,
                // so it is detached under the same condition.
                if (progressArea != null)
                {
                    if (slider != null)
                    {
                        progressArea.Remove(slider);
                        slider.KeyEvent -= SliderOnKeyPressed;
                        slider.FocusGained -= sliderFocusGained;
                        if (MCGlobal.GetInstance().IsTouchSupport() || MCGlobal.GetInstance().IsMousePointingSupport())
                        {
                            slider.ValueChangedEvent -= dmrValueChangedEvent;
                        }
                        slider.Dispose();
                        slider = null;
                    }

                }
                if (dmrPlayViewBg != null)
                {
                    if (progressArea != null)
                    {
                        dmrPlayViewBg.Remove(progressArea);
                        progressArea.Dispose();
                        progressArea = null;
                    }
                    if (bottomBgLayout != null)
                    {
                        dmrPlayViewBg.Remove(bottomBgLayout);
                        bottomBgLayout.Dispose();
                        bottomBgLayout = null;
                    }
                }
                MCLogger.E("DMRView DestroyView use common function!");
                //Remove Components
                MCUtility.GetInstance().ComponentDispose(dmrPlayViewBg);
                MCUtility.GetInstance().ComponentDispose(thumbImage);
                MCUtility.GetInstance().ComponentDispose(imageLayout);
                MCUtility.GetInstance().ComponentDispose(titleText);
                MCUtility.GetInstance().ComponentDispose(artistText);
                MCUtility.GetInstance().ComponentDispose(textLayout);
                MCUtility.GetInstance().ComponentDispose(thumbareaView);
                MCUtility.GetInstance().ComponentDispose(dmrPlayViewBg);
                MCUtility.GetInstance().ComponentDispose(bgView);

                // When the content browser is still open, its main view is shown again.
                if (MCAppStatus.GetInstance().IsContentBrowserExist == true)
                {
                    EventMediator.Trigger("ShowMain", null);
                }
                MCLogger.E("DestroyView use common dispose method end!");
                // The controller is stopped last, after the UI teardown, still inside the try.
                dmrController.Stop();
            }
            catch (Exception er)
            {
                MCLogger.E("DestroyView dispose propertyMapForDmr error: " + er.Message);
            }

        }
        /// <summary>
        /// Creates the root layout that fills the parent and adds it. onKeyPressedEvent is attached
        /// here, at the root, and handles the remote keys. Requires parent from RenderView.
        /// </summary>
        public void createBgView()
        {
            MCLogger.E("createBgView ");
            //Bg layout configuration
            bgView = new Layout(Tizen.TV.FLUX.Component.LayoutTypes.Linear);
            bgView.Name = "DmrBgLayout";
            bgView.LayoutParam.WidthResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.Fill;
            bgView.LayoutParam.HeightResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.Fill;
            bgView.LayoutParam.ExpandWidthToUIArea = true;
            bgView.Focusable = false;
            bgView.LayoutParam.ItemGap = 0;
            bgView.LayoutParam.Align = Tizen.TV.FLUX.Component.Aligns.VerticalCenter;
            bgView.LayoutParam.Rearrange = Tizen.TV.FLUX.Component.RearrangeRules.Horizontal;
            // The button and slider key handlers return false, so keys they do not consume can
            // still reach this root handler.
            bgView.KeyEvent += onKeyPressedEvent;
            parent.Add(bgView);
            MCCommonFunction.UpdateLayout(parent);
            MCLogger.E("DMRView createBgView end");
        }

        /// <summary>
        /// Builds the thumbnail, title and artist area inside bgView. When param is null, it adds
        /// an empty area and returns before creating thumbImage, titleText, artistText or
        /// bottomLayout.
        /// </summary>
        private void createThumbAreaView()
        {
            MCLogger.E("DMRView createThumbAreaView!");
            thumbareaView = new Layout(Tizen.TV.FLUX.Component.LayoutTypes.Linear);
            thumbareaView.Name = "dmrThumbAreaLayout";
            thumbareaView.LayoutParam.WidthResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.Fill;
            thumbareaView.LayoutParam.HeightResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.Sizing;
            thumbareaView.LayoutParam.Weight = MCOSDDefines.THUMB_BG_HEIGHT;
            thumbareaView.LayoutParam.Padding.Left = 5;
            thumbareaView.LayoutParam.Padding.Right = 5;
            thumbareaView.LayoutParam.Rearrange = Tizen.TV.FLUX.Component.RearrangeRules.Horizontal;
            bgView.Add(thumbareaView);

            string path = "";
            if (param == null)
            {
                MCLogger.E("DMRView createThumbAreaView param is null, return");
                return;
            }
            else
            {
                string thumbPath = (string)param["thumbnailurl"];
                if (string.IsNullOrEmpty(thumbPath))
                {
                    MCLogger.E("DMRView createThumbAreaView thumbnail_path == null");
                    // An empty thumbnail URL falls back to the default profile image, the same
                    // rule used by onPlayNewSong and UpdateMaskView.
                    path = MCResourceController.GetMusicPlayerImagePath() + "default_thumb/p_music_profile_default.png";
                }
                else
                {
                    MCLogger.E("DMRView createThumbAreaView thumbnail_path != null");
                    path = thumbPath;
                }

                //imageLayout
                imageLayout = new Layout(Tizen.TV.FLUX.Component.LayoutTypes.Flex)
                {
                    Name = "dmrThumbBg",
                    UnitSize = new UnitSize(MCOSDDefines.DMR_THUMB_BG_WIDTH, MCOSDDefines.THUMB_HEIGHT),
                    Focusable = false,
                };
                imageLayout.LayoutParam.Padding.Top = MCOSDDefines.IMAGELAYOUT_TOP;
                imageLayout.LayoutParam.Padding.Bottom = 0;
                imageLayout.LayoutParam.WidthResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.Fill;
                imageLayout.LayoutParam.HeightResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.Sizing;
                imageLayout.LayoutParam.Weight = MCOSDDefines.IMAGELAYOUT_HEIGHT;
                imageLayout.LayoutParam.Rearrange = Tizen.TV.FLUX.Component.RearrangeRules.Horizontal;
                imageLayout.LayoutParam.Align = Tizen.TV.FLUX.Component.Aligns.VerticalCenter;
                thumbareaView.Add(imageLayout);

                //textLayout
                textLayout = new Layout(Tizen.TV.FLUX.Component.LayoutTypes.Linear)
                {
                    Name = "dmrTextBg",
                    Focusable = false,
                };
                textLayout.LayoutParam.ItemGap = MCOSDDefines.TEXTLAYOUT_ITEMGAP;
                textLayout.LayoutParam.Align = Tizen.TV.FLUX.Component.Aligns.VerticalCenter;
                textLayout.LayoutParam.Padding.Top = MCOSDDefines.TEXTLAYOUT_TOP;
                textLayout.LayoutParam.WidthResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.Fill;
                textLayout.LayoutParam.HeightResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.Sizing;
                textLayout.LayoutParam.Weight = MCOSDDefines.TEXTLAYOUT_HEIGHT;
                textLayout.LayoutParam.Rearrange = Tizen.TV.FLUX.Component.RearrangeRules.Horizontal;
                thumbareaView.Add(textLayout);

                // The area is laid out before the thumbnail is created, so the image layout
                // already has its size when the image is added.
                MCCommonFunction.UpdateLayout(thumbareaView);
                thumbImage = new ImageBox
                {
                    Name = "dmrMusicplayerThumb",
                    UnitSize = new UnitSize(MCOSDDefines.THUMB_WIDTH, MCOSDDefines.THUMB_HEIGHT),
                    ResourceUrl = path,
                    Focusable = false,
                };

                MCLogger.E("DMRView createThumbAreaView clear background ");
                // The background is cleared and an alpha mask image applied, so the thumbnail
                // takes the mask's shape rather than a plain rectangle.
                thumbImage.ClearBackground();

                string path_mask = MCResourceController.GetMyContentsResourcePath("player_music_mask.png");

                thumbImage.AlphaMaskUrl = path_mask;

                //Add Thumbnail image
                imageLayout.Add(thumbImage);
                MCCommonFunction.UpdateLayout(imageLayout);

                MCLogger.E("createThumbAreaView check thumb");

                titleText = new TextBox("C_TextBoxMultiLine_01")
                {
                    Name = "dmrMusicplayerTitleText",
                    PointSize = 48,
                    TextColor = Color.White,
                    HorizontalAlign = HorizontalAlignment.Center,
                    VerticalAlign = VerticalAlignment.Center,
                    Focusable = false,
                    MinimumUnitSize = new UnitSize(1, 1),
                };
                titleText.MaximumUnitSize.Height = MCOSDDefines.TITLE_MAX_HEIGHT;
                titleText.LayoutParam.WidthResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.Fill;
                titleText.LayoutParam.HeightResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.Sizing;
                // Starts with single-line weights. The LineCount check after layout switches to
                // multiline weights when the title wraps.
                titleText.LayoutParam.Weight = MCOSDDefines.TITLE_WEIGHT;

                if (!String.IsNullOrEmpty(param["title"].ToString()))
                {
                    MCLogger.E("[DMRView] createThumbAreaView title = " + titleText.Text);
                    titleText.Text = param["title"].ToString();
                }
                else
                {
                    titleText.Text = TextResourcesModel.Resources.COM_SID_UNKNOWN;
                }

                titleText.OverflowOption = 3;

                MCCommonFunction.UpdateLayout(titleText);
                textLayout.Add(titleText);

                artistText = new TextBox("C_TextBoxSingleLine_01")
                {
                    Name = "dmrMusicplayerArtistText",
                    HorizontalAlign = HorizontalAlignment.Center,
                    VerticalAlign = VerticalAlignment.Center,
                    PointSize = 28,
                    TextColor = Color.White,
                    Focusable = false,
                };
                artistText.LayoutParam.WidthResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.Fill;
                artistText.LayoutParam.HeightResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.Sizing;
                artistText.LayoutParam.Weight = MCOSDDefines.ARTIST_WEIGHT;

                // A missing artist key makes ToString throw on null. The catch logs it and leaves
                // the artist label empty instead of aborting the build.
                try
                {
                    if (!String.IsNullOrEmpty(param["artist"].ToString()))
                    {
                        artistText.Text = param["artist"].ToString();
                    }
                    else
                    {
                        artistText.Text = TextResourcesModel.Resources.COM_SID_UNKNOWN;
                    }
                }
                catch (Exception er)
                {
                    MCLogger.E("ThumbareaView exception error:" + er.Message);
                }
                MCCommonFunction.UpdateLayout(artistText);
                textLayout.Add(artistText);

                //Add a View for bottom padding
                bottomLayout = new Layout(Tizen.TV.FLUX.Component.LayoutTypes.Flex)
                {
                    Name = "bottomLayout",
                };
                // Flexible spacer under the artist line. Its weight is swapped together with the
                // title's weight, so the text block keeps its height when the title wraps.
                bottomLayout.LayoutParam.WidthResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.Fill;
                bottomLayout.LayoutParam.HeightResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.Sizing;
                bottomLayout.LayoutParam.Weight = MCOSDDefines.BOTTOM_PADDING_WEIGHT;
                MCCommonFunction.UpdateLayout(bottomLayout);
                textLayout.Add(bottomLayout);

                //update Layout
                MCCommonFunction.UpdateLayout(textLayout);
                // Layouts are refreshed from the inner to the outer level before LineCount is
                // read, so the title wrap has been computed.
                MCCommonFunction.UpdateLayout(thumbareaView);
                MCCommonFunction.UpdateLayout(bgView);

                //update weight
                MCLogger.E("DMRView title text： " + titleText.Text);
                MCLogger.E("DMRView title lineCount： " + titleText.LineCount);
                // Same weight rule as in onPlayNewSong: wrapped titles take the multiline weights
                // and a single line keeps the defaults.
                if (titleText.LineCount > 1)
                {
                    MCLogger.E("DMRView title lineCount > 1 ? = " + titleText.LineCount);
                    titleText.LayoutParam.Weight = MCOSDDefines.TITLE_MULTILINE_WEIGHT;
                    bottomLayout.LayoutParam.Weight = MCOSDDefines.BOTTOMPADDING_MULTILINE_WEIGHT;
                }
                else if (titleText.LineCount == 1)
                {
                    MCLogger.E("DMRView title lineCount == 1 ? =  " + titleText.LineCount);
                    titleText.LayoutParam.Weight = MCOSDDefines.TITLE_WEIGHT;
                    bottomLayout.LayoutParam.Weight = MCOSDDefines.BOTTOM_PADDING_WEIGHT;
                }
                MCCommonFunction.UpdateLayout(textLayout);
                MCCommonFunction.UpdateLayout(thumbareaView);
                MCLogger.E("DMRView createThumbAreaView title height = " + titleText.UnitSizeHeight);
                MCLogger.E("DMRView createThumbAreaView end!");
            }
        }

        public void UpdateMaskView(string imageurl)
        {
            MCLogger.E("DmrView UpdateMaskView imageurl: " + imageurl);
            if (string.IsNullOrEmpty(imageurl))
            {
                MCLogger.E("DmrView UpdateMaskView imageurl = null");
                imageurl = MCResourceController.GetMusicPlayerImagePath() + "default_thumb/p_music_profile_default.png";
            }

            // Requires thumbImage, which exists only when createThumbAreaView ran with a non-null
            // param.
            thumbImage.ResourceUrl = imageurl;
        }

        /// <summary>
        /// Speaks a label for the focused button, built from its Name and the button word. An
        /// unknown name yields only the button word. The very first announcement is prefixed with
        /// the title, giving for example "Song, Pause Button".
        /// </summary>
        private void buttonFocusGained(object sender, EventArgs e)
        {
            MCLogger.E("DmrView buttonFocusGained");

            ButtonBasicIcon button = sender as ButtonBasicIcon;

            if (null == button)
            {
                MCLogger.E("DmrView buttonFocusGained null button, return");
                return;
            }

            string voiceText = "";

            switch (button.Name)
            {
                case "preButton":
                    voiceText = TextResourcesModel.Resources.COM_SID_PREVIOUS;
                    break;
                case "pauseButton":
                    voiceText = TextResourcesModel.Resources.COM_SID_PAUSE;
                    break;
                case "nextButton":
                    voiceText = TextResourcesModel.Resources.COM_SID_NEXT;
                    break;
                case "pictureButton":
                    voiceText = TextResourcesModel.Resources.COM_SID_PICTURE_OFF;
                    break;
                case "shuffleButton":
                    voiceText = TextResourcesModel.Resources.SID_SHUFFLE;
                    break;
                case "repeatButton":
                    voiceText = TextResourcesModel.Resources.COM_SID_REPEAT;
                    break;
                default:
                    break;
            }
            // The button word is appended for every name, including unknown ones.
            voiceText = voiceText + " " + TextResourcesModel.Resources.TV_SID_BUTTON;

            if (firstEnter == true)
            {
                voiceText = title + "," + voiceText;
                firstEnter = false;
            }

            MCLogger.E("DmrView button_FocusGained voiceText = " + voiceText);
            MCTts.Play(voiceText, false);
        }

        /// <summary>
        /// Builds the lower half. The containers must exist before they are filled:
        /// AddDmrPlayViewChild creates progressArea and bottomBgLayout, AddLeftRightBtnArea fills
        /// the button row, and AddDmrSlider fills the progress row. Then come the buttons, initial
        /// focus on pause, and the slider's down-focus rule.
        /// </summary>
        private void createPlayView()
        {
            MCLogger.E("DMRView createPlayView!");
            //Create layout background
            dmrPlayViewBg = new Layout(Tizen.TV.FLUX.Component.LayoutTypes.Linear)
            {
                Name = "dmrPlayViewBg",
            };
            dmrPlayViewBg.LayoutParam.WidthResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.Fill;
            dmrPlayViewBg.LayoutParam.HeightResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.Sizing;
            dmrPlayViewBg.LayoutParam.Weight = MCOSDDefines.PLAYBG_HEIGHT;
            dmrPlayViewBg.LayoutParam.Align = Tizen.TV.FLUX.Component.Aligns.VerticalCenter;
            dmrPlayViewBg.Focusable = false;
            dmrPlayViewBg.LayoutParam.ItemGap = 0;

            bgView.Add(dmrPlayViewBg);

            MCLogger.E("DMRView createPlayView progresssbar area!");
            //create progress bar area
            AddDmrPlayViewChild();
            // The container is laid out before the left and right areas are added, so their sizing
            // is based on its final size.
            MCCommonFunction.UpdateLayout(dmrPlayViewBg);
            //create left area
            MCLogger.E("DMRView createPlayView leftright area!");
            AddLeftRightBtnArea();
            MCCommonFunction.UpdateLayout(bottomBgLayout);

            //create slider
            AddDmrSlider();
            // The slider exists from this point on, so the focus rule at the end can refer to it.
            MCLogger.E("DMRView createPlayView to create slider");
            MCCommonFunction.UpdateLayout(progressArea);

            //create button
            MCLogger.E("DMRView createPlayView create dmr Button");
            // In reversed layouts the left group is added as next, pause, previous, mirroring the
            // order, and the edge tooltips point the other way. Previous and next start disabled
            // and pause starts enabled in both branches.
            if (MCGlobal.GetInstance().IsReversed)
            {
                nexticonBtn = AddButton("nextButton", MCResourceController.GetCommonResourcePath("i_icon_function_next"), true);
                nextTooltip = AddTooltip(TextResourcesModel.Resources.COM_SID_NEXT);
                nexticonBtn.AttachTooltip(nextTooltip, Tooltip.ArrowImagePosition.Right);
                leftArea.Add(nexticonBtn);

                pauseiconBtn = AddButton("pauseButton", MCResourceController.GetCommonResourcePath("i_icon_function_pause"), false);
                pauseTooltip = AddTooltip(TextResourcesModel.Resources.COM_SID_PAUSE);
                pauseiconBtn.AttachTooltip(pauseTooltip, Tooltip.ArrowImagePosition.Up);
                leftArea.Add(pauseiconBtn);

                preiconBtn = AddButton("preButton", MCResourceController.GetCommonResourcePath("i_icon_function_pre"), true);
                prevTooltip = AddTooltip(TextResourcesModel.Resources.COM_SID_PREVIOUS);
                preiconBtn.AttachTooltip(prevTooltip, Tooltip.ArrowImagePosition.Up);
                leftArea.Add(preiconBtn);
            }
            else
            {
                preiconBtn = AddButton("preButton", MCResourceController.GetCommonResourcePath("i_icon_function_pre"), true);
                prevTooltip = AddTooltip(TextResourcesModel.Resources.COM_SID_PREVIOUS);
                preiconBtn.AttachTooltip(prevTooltip, Tooltip.ArrowImagePosition.Left);
                leftArea.Add(preiconBtn);

                pauseiconBtn = AddButton("pauseButton", MCResourceController.GetCommonResourcePath("i_icon_function_pause"), false);
                pauseTooltip = AddTooltip(TextResourcesModel.Resources.COM_SID_PAUSE);
                pauseiconBtn.AttachTooltip(pauseTooltip, Tooltip.ArrowImagePosition.Up);
                leftArea.Add(pauseiconBtn);

                nexticonBtn = AddButton("nextButton", MCResourceController.GetCommonResourcePath("i_icon_function_next"), true);
                nextTooltip = AddTooltip(TextResourcesModel.Resources.COM_SID_NEXT);
                nexticonBtn.AttachTooltip(nextTooltip, Tooltip.ArrowImagePosition.Up);
                leftArea.Add(nexticonBtn);
            }

            MCCommonFunction.UpdateLayout(leftArea);

            // Picture-off is the only right-side button created enabled. Shuffle and repeat are
            // created disabled and have no click action.
            screeniconBtn = AddButton("pictureButton", MCResourceController.GetMyContentsResourcePath("icon/player button/player_icon_w_power.svg"), false);
            screenTooltip = AddTooltip(TextResourcesModel.Resources.COM_SID_PICTURE_OFF);
            screeniconBtn.AttachTooltip(screenTooltip, Tooltip.ArrowImagePosition.Up);
            rightArea.Add(screeniconBtn);

            // shuffle ,repeat
            shuffleiconBtn = AddButton("shuffleButton", MCResourceController.GetMyContentsResourcePath("icon/player button/player_icon_w_shuffleoff.svg"), true);
            shuffleTooltip = AddTooltip(TextResourcesModel.Resources.SID_SHUFFLE);
            shuffleiconBtn.AttachTooltip(shuffleTooltip, Tooltip.ArrowImagePosition.Up);
            rightArea.Add(shuffleiconBtn);

            repeaticonBtn = AddButton("repeatButton", MCResourceController.GetMyContentsResourcePath("icon/player button/player_icon_w_repeatoff.svg"), true);
            repeatTooltip = AddTooltip(TextResourcesModel.Resources.COM_SID_REPEAT);
            if (MCGlobal.GetInstance().IsReversed)
            {
                repeaticonBtn.AttachTooltip(repeatTooltip, Tooltip.ArrowImagePosition.Left);
            }
            else
            {
                repeaticonBtn.AttachTooltip(repeatTooltip, Tooltip.ArrowImagePosition.Right);
            }
            rightArea.Add(repeaticonBtn);

            MCCommonFunction.UpdateLayout(rightArea);
            MCCommonFunction.UpdateLayout(dmrPlayViewBg);
            MCLogger.E("DMRView set focus om pause button");
            // Focus starts on pause, the button ResumeView also returns to.
            FocusManager.Instance.SetCurrentFocusView(pauseiconBtn);
            MCLogger.E("DMRView set focus manager");
            screeniconBtn.Show();

            //set focus rule
            SAFFocusMgr.GetInstance().SetNextItemRule(slider, View.FocusDirection.Down, pauseiconBtn, false);
        }

        //add button
        public ButtonBasicIcon AddButton(string btnName, string url, bool disableFlag)
        {
            // Creates a fixed-size icon button. Previous and next get a 6×6 icon and all others
            // 5×5. It is shown disabled according to disableFlag, and the focus announcer is
            // attached to every button.
            MCLogger.E("DMRView AddButton btnName = " + btnName);

            ButtonBasicIcon button = null;
            var tmpPlayBtn = new ButtonBasicIcon("C_ButtonBasicIcon_01")
            {
                Name = btnName,
                UnitSize = new UnitSize(MCOSDDefines.DMR_BTN_WIDTH, MCOSDDefines.DMR_BTN_HEIGHT),
                Focusable = true,
            };
            button = tmpPlayBtn;

            if (btnName == "nextButton" || btnName == "preButton")
            {
                button.IconSize = new UnitSize(6, 6);
            }
            else
            {
                button.IconSize = new UnitSize(5, 5);
            }

            button.Disabled = disableFlag;
            button.IconResourceURL = url;
            button.FocusGained += buttonFocusGained;

            if (!String.IsNullOrEmpty(btnName))
            {
                // Only previous, pause and picture get key and pointer handlers. Touch support
                // takes precedence: a device with both gets directed touch handling and no mouse
                // execute handler.
                if (btnName.Equals("preButton") || btnName.Equals("pauseButton") || btnName.Equals("pictureButton"))
                {
                    MCLogger.E("DMRView AddButton add button key event for " + btnName);
                    button.KeyEvent += onBtnKeyEvent;

                    if (MCGlobal.GetInstance().IsTouchSupport())
                    {
                        MCLogger.E("register dmr touch event ");
                        button.PointingBehavior = PointingBehaviorMode.Directed;
                        button.TouchEvent += btnTouchEvent;
                    }
                    else if (MCGlobal.GetInstance().IsMousePointingSupport())
                    {
                        MCLogger.E("register dmr mouse event ");
                        button.PointingBehavior = PointingBehaviorMode.Indirected;
                        button.Execute += btnExecute;
                    }
                }
            }

            MCCommonFunction.UpdateLayout(button);
            button.Show();
            return button;
        }

        /// <summary>
        /// Treats a touch as a click only when the first point goes Up, and consumes it. Other
        /// touch states, a null source or a non-button source return false.
        /// </summary>
        private bool btnTouchEvent(object source, View.TouchEventArgs e)
        {
            MCLogger.E("");
            MCLogger.E($"touch state = {e.Touch.GetState(0)}");

            if (source == null)
            {
                MCLogger.E("null source, return");
                return false;
            }

            ButtonBasicIcon button = source as ButtonBasicIcon;

            if (null == button)
            {
                MCLogger.E("null button, return");
                return false;
            }

            MCLogger.E("touch button name :" + button.Name);

            if (e.Touch.GetState(0) == PointStateType.Up)
            {
                MCLogger.E(" button touch up");
                OnButtonClick(button);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Mouse execute maps straight to the shared click path.
        /// </summary>
        private void btnExecute(object sender, Component.ExecuteEventArgs e)
        {
            MCLogger.E(" btn excute");
            OnButtonClick(sender);
        }

        //end button event handling
        public Tooltip AddTooltip(string label)
        {
            // Fixed-size single-line tooltip. The caller attaches it and chooses the arrow side.
            Tooltip tmpTooltip = new Tooltip("C_TooltipSingleLine_01", label)
            {
                UnitSize = new UnitSize(MCOSDDefines.TOOLTIP_WIDTH, MCOSDDefines.TOOLTIP_HEIGHT)
            };
            return tmpTooltip;
        }

        /// <summary>
        /// Splits dmrPlayViewBg into two rows, progress above and buttons below. Their sizes come
        /// from the two weights, and each row gets its own padding.
        /// </summary>
        public void AddDmrPlayViewChild()
        {
            MCLogger.E("DMRView AddDmrPlayViewChild");
            // Create progress bar area
            progressArea = new Layout(Tizen.TV.FLUX.Component.LayoutTypes.Flex)
            {
                Name = "dmrProgressArea",
            };
            progressArea.LayoutParam.WidthResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.Fill;
            progressArea.LayoutParam.HeightResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.Sizing;
            progressArea.LayoutParam.Weight = MCOSDDefines.PRGAREA_HEIGHT;
            progressArea.LayoutParam.Padding.Left = 7;
            progressArea.LayoutParam.Padding.Right = 5;
            progressArea.LayoutParam.Align = Tizen.TV.FLUX.Component.Aligns.VerticalCenter;
            progressArea.Focusable = false;

            dmrPlayViewBg.Add(progressArea);

            MCLogger.E("DMRView AddDmrPlayViewChild bottom area!");
            // Create Button area
            bottomBgLayout = new Layout(Tizen.TV.FLUX.Component.LayoutTypes.Flex)
            {
                Name = "bottomArea",
            };

            // The button row arranges its children horizontally, so the left and right areas sit
            // side by side.
            bottomBgLayout.LayoutParam.WidthResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.Fill;
            bottomBgLayout.LayoutParam.Padding.Left = 5;
            bottomBgLayout.LayoutParam.Padding.Right = 5;
            bottomBgLayout.LayoutParam.HeightResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.Sizing;
            bottomBgLayout.LayoutParam.Weight = MCOSDDefines.BTNAREA_HEIGHT;
            bottomBgLayout.Focusable = false;
            bottomBgLayout.LayoutParam.Rearrange = Tizen.TV.FLUX.Component.RearrangeRules.Horizontal;

            dmrPlayViewBg.Add(bottomBgLayout);
        }

        //Add Left and Right button area
        public void AddLeftRightBtnArea()
        {
            // Creates the two button groups with equal weight 1, so each takes half the row.
            MCLogger.E("DMRView AddLeftRightBtnArea");
            //left button area
            leftArea = new Layout(Tizen.TV.FLUX.Component.LayoutTypes.Flex)
            {
                Name = "leftButtonArea",
            };
            leftArea.LayoutParam.HeightResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.Fill;
            leftArea.LayoutParam.WidthResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.Sizing;
            leftArea.LayoutParam.Weight = 1;
            leftArea.LayoutParam.ItemGap = 1;
            // The left group aligns right and the right group aligns left, so the two groups meet
            // at the centre of the row.
            leftArea.LayoutParam.Align = Tizen.TV.FLUX.Component.Aligns.Right;
            bottomBgLayout.Add(leftArea);

            MCLogger.E("DMRView AddLeftRightBtnArea right area!");

            //right button area
            rightArea = new Layout(Tizen.TV.FLUX.Component.LayoutTypes.Flex)
            {
                Name = "rightButtonArea",
            };
            rightArea.LayoutParam.HeightResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.Fill;
            rightArea.LayoutParam.WidthResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.Sizing;
            rightArea.LayoutParam.Weight = 1;
            rightArea.LayoutParam.ItemGap = 1;
            rightArea.LayoutParam.Align = Tizen.TV.FLUX.Component.Aligns.Left;
            bottomBgLayout.Add(rightArea);
        }

        //Add progress dmr slider
        public void AddDmrSlider()
        {
            // Creates the progress slider in its initial state: value 0 with a minimum of 0, time
            // text from the start offset, total shown as zero, play icon and focusable. It then
            // adjusts inner elements by name, hides the indicators, wires key, focus and (with
            // pointer support) value-change handlers, and adds the slider to the progress row.
            MCLogger.E("DMRView AddDmrSlider");
            //add slider
            slider = new PlaybackSlider("C_PlaybackSlider_01")
            {
                Name = "musicplayerSlide",
            };

            if (slider == null)
            {
                return;
            }

            slider.LayoutParam.WidthResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.Fill;
            slider.UnitSizeHeight = 6;
            slider.MinValue = 0;
            slider.CurrentValue = 0;
            // Step is 0 here. The ten-second seeks are driven by the key handler, not by slider
            // steps.
            slider.Step = 0;

            CurTimeTxt = MPMusicPlayerUtility.Instance.GetTimeString(dmrStartPos);
            MCLogger.E(" initial CurTimeTxt = [" + CurTimeTxt + "]");
            slider.CurrentTime = CurTimeTxt + noBreakSpace;
            slider.TotalTime = "00:00";
            slider.StateIconURL = sliderPlayIcon;
            slider.Focusable = true;

            // GetElement looks up named parts of the slider template. Each result is null-checked,
            // because an element that is absent or of another type yields null from the as-cast.
            ImageBox stateIconObj = slider.GetElement("StateIcon") as ImageBox;
            if (stateIconObj != null)
            {
                stateIconObj.BackgroundColor = Color.Transparent;
            }

            currentTimeObj = slider.GetElement("CurrentTime") as TextBox;
            totalTimeObj = slider.GetElement("TotalTime") as TextBox;

            Component sliderObj = slider.GetElement("Slider") as Component;
            ImageBox sliderState = slider.GetElement("StateIcon") as ImageBox;
            if (sliderState != null)
            {
                sliderState.UnitSizeWidth = MCOSDDefines.SLIDERICON_WIDTH;
                sliderState.UnitSizeHeight = MCOSDDefines.SLIDERICON_WIDTH;
            }

            slider.KeyEvent += SliderOnKeyPressed;
            slider.FocusGained += sliderFocusGained;

            // Both arrow indicators are hidden once found; the stored references are not used for
            // anything else.
            if (slider.GetElement("IndicatorLeft") != null)
            {
                MCLogger.E("hide dmr left slider");
                dmrLeftIndicator = slider.GetElement("IndicatorLeft") as Component;
                if (dmrLeftIndicator != null)
                {
                    dmrLeftIndicator.Hide();
                }
            }
            if (slider.GetElement("IndicatorRight") != null)
            {
                MCLogger.E("hide dmr right slider");
                dmrRightIndicator = slider.GetElement("IndicatorRight") as Component;
                if (dmrRightIndicator != null)
                {
                    dmrRightIndicator.Hide();
                }
            }
            // Drag and tap changes are handled only on touch or mouse devices; remote users seek
            // with the keys.
            if (MCGlobal.GetInstance().IsTouchSupport() || MCGlobal.GetInstance().IsMousePointingSupport())
            {
                slider.ValueChangedEvent += dmrValueChangedEvent;
            }

            // A gap of 4 is set between the slider's inner parts when its root layout element
            // exists.
            Layout progressBarLayout = slider.GetElement("RootLayout") as Layout;
            if (progressBarLayout != null)
            {
                progressBarLayout.LayoutParam.ItemGap = 4;
                MCLogger.E(" ... set DMR slider item gap is 4");
            }
            MCCommonFunction.UpdateLayout(slider);
            progressArea.Add(slider);
        }
        #region Indiactor Event
        /// <summary>
        /// Seeks back ten seconds. It does nothing when the slider is not focusable (the
        /// seek-unavailable signal set by SetSliderFocusRule) or while a new track awaits its first
        /// position update.
        /// </summary>
        private void leftIndicatorExecute(object sender, Component.ExecuteEventArgs e)
        {
            MCLogger.E($"current value : {slider.CurrentValue}");
            if (slider.Focusable == false)
            {
                MCLogger.E("seek not available, return");
                return;
            }
            if (newMusicIsPlaying == true)
            {
                MCLogger.E("new music is ready for playing, not process, return");
                return;
            }
            progressKeyEvent("Left", 10);
        }

        /// <summary>
        /// Seeks forward ten seconds when seeking is available. Unlike the left handler, it does
        /// not check newMusicIsPlaying.
        /// </summary>
        private void rightIndicatorExecute(object sender, Component.ExecuteEventArgs e)
        {
            MCLogger.E("slider CurrentValue = " + slider.CurrentValue);
            if (slider.Focusable == false)
            {
                MCLogger.E(" seek not available, return");
                return;
            }
            progressKeyEvent("Right", 10);
        }

        /// <summary>
        /// Handles pointer changes on the slider in three cases. While dragging, it pauses and
        /// shows the time under the knob. On a drop after a drag, it seeks there and resumes. On a
        /// tap, it uses the debounced tap seek. Every case ignores input when seeking is
        /// unavailable.
        /// </summary>
        private void dmrValueChangedEvent(object sender, PlaybackSlider.ValueChangedArgs e)
        {
            MCLogger.E("slider current value: " + e.CurrentValue);
            if (slider.Focusable == false)
            {
                MCLogger.E("seek not available, return");
                return;
            }
            MCLogger.E($"lastState = {lastState}");
            PanGestureState.DragAndDropMode curState = e.DragAndDropMode;
            MCLogger.E($"current slider state: {curState}, 0 is dragging, 1 is dropped");
            // During a drag, the player is paused once and then left paused. Only the time text
            // follows the knob; nothing seeks until the drop.
            if (curState == PanGestureState.DragAndDropMode.DRAGGING)
            {
                MCLogger.E("... beging draging");
                state = player.State;
                MCLogger.E($"current player: [{state}]");

                if (state == PlayerState.Playing)
                {
                    MCLogger.E("pause player");
                    Pause();
                }
                else
                {
                    MCLogger.E("already pause state");
                }

                // Widening to long avoids int overflow. For example, value 500, totalTime 200000
                // and MaxValue 2000 give 100000000 / 2000 = 50000 ms. With MaxValue 2000000 and
                // very long durations, the product exceeds int.
                curTime = (int)((long)e.CurrentValue * totalTime / slider.MaxValue);
                string CurTimeTxt = MPMusicPlayerUtility.Instance.GetTimeString(curTime);
                MCLogger.E($"... draging to curTime: [{curTime}], CurTimeTxt: [{CurTimeTxt}]");
                slider.CurrentTime = CurTimeTxt + noBreakSpace;
            }
            else if (lastState == PanGestureState.DragAndDropMode.DRAGGING && curState == PanGestureState.DragAndDropMode.DROPPED)
            {
                // dragFlag tells dmrSeekCompleteCB to resume after this seek, because the drag
                // paused the player.
                MCLogger.E("dmr draging stopped, to play music");
                dragFlag = true;
                try
                {
                    // Uses the slider's own value rather than the event's, giving the final knob
                    // position at drop.
                    curTime = (int)((long)slider.CurrentValue * totalTime / slider.MaxValue);
                    string CurTimeTxt = MPMusicPlayerUtility.Instance.GetTimeString(curTime);
                    MCLogger.E($"... draging stopped curTime: [{curTime}], CurTimeTxt: [{CurTimeTxt}]");
                    slider.CurrentTime = CurTimeTxt + noBreakSpace;
                    //Seek use asyn method
                    setSeekToAsync(curTime);
                }
                catch (Exception er)
                {
                    MCLogger.E("slider value changed error: " + er);
                }
            }
            else if (curState == PanGestureState.DragAndDropMode.TAPPED)
            {
                // Taps are ignored until the seek from the last drop completes and clears
                // dragFlag.
                if (dragFlag)
                {
                    MCLogger.E("draging not completed, return");
                    return;
                }

                MCLogger.E("tapped status, to check seek");
                handleMouseSeekTime(slider.CurrentValue);
            }
            // Recorded at the end, so the next event can tell whether a drag just ended.
            lastState = curState;
        }

        /// <summary>
        /// Handles a mouse tap by pausing, moving the UI to the tapped time and announcing it, then
        /// starting a 100 ms timer whose tick performs the seek. Taps are ignored while a new track
        /// is loading or while the state machine still reports an unfinished seek.
        /// </summary>
        private void handleMouseSeekTime(int slidercurValue)
        {
            MCLogger.E("slidercurValue = " + slidercurValue + ", curTime " + curTime + ". TotalTime " + totalTime);
            if (newMusicIsPlaying == true)
            {
                MCLogger.E("new music is updating total time, and should not process seek");
                return;
            }
            if (MPMusicPlayerSeekStatusMachine.getStatus() == SeekMachineStatus.STATUS_DO_SEEK)
            {
                MCLogger.E("last seek is not complete, just return");
                return;
            }

            state = player.State;
            MCLogger.E($"... current state = [{state}]");
            if (state == PlayerState.Playing)
            {
                MCLogger.E("pause dmr player");
                Pause();
            }
            else
            {
                MCLogger.E("already pause state, no need to pause again");
            }

            // The tap event moves the seek state machine. The timer tick seeks only if the machine
            // then reports the pause-set-timer status.
            MPMusicPlayerSeekStatusMachine.changeStatus(SeekAction.ACTION_MOUSE_TAPPED);

            if (totalTime > 0)
            {
                // With a zero duration, curTime keeps its previous value, so the seek target does
                // not change.
                curTime = (int)((long)slider.CurrentValue * totalTime / slider.MaxValue);
            }

            MCLogger.E($"......curTime : {curTime}");

            seekTime = curTime;
            updateSliderUI(seekTime);
            string voiceText = MPMusicPlayerUtility.Instance.GetSliderVoiceText(curTime, 0);
            MCLogger.E("voiceText = [" + voiceText + "]");
            MCTts.Play(voiceText, false);
            // Each tap restarts the 100 ms timer, so a quick series of taps seeks once, to the
            // last tapped position.
            StartKeyEventTimer(100);
        }

        /// <summary>
        /// Shows a time on the slider without seeking. The value is scaled by totalTime / MaxValue
        /// like the poll update and is left unchanged when the duration is zero.
        /// </summary>
        private void updateSliderUI(int updateTime)
        {
            MCLogger.E("update slider UI");
            try
            {
                string CurTimeTxt = MPMusicPlayerUtility.Instance.GetTimeString(updateTime);
                MCLogger.E("updateTime = " + updateTime + ", CurTimeTxt: " + CurTimeTxt);
                slider.CurrentTime = CurTimeTxt + noBreakSpace;
                if (totalTime != 0)
                {
                    MCLogger.E($"updateTimer = [{updateTime}], totalTime = [{totalTime}]");
                    // Example: updateTime 90000 with totalTime 180000 and MaxValue 2000 gives a
                    // value of 1000.
                    slider.CurrentValue = (int)((float)updateTime / (float)totalTime * slider.MaxValue);
                }
                MCLogger.E($" slider.CurrentValue  = [{slider.CurrentValue}]");
            }
            catch (Exception e)
            {
                MCLogger.E("Error: " + e);
            }
        }

        /// <summary>
        /// Stops the seek timer, detaches its tick and disposes it. Calling it with no timer does
        /// nothing.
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

        public void StartKeyEventTimer(uint millisecond = 100)
        {
            // Any earlier seek timer is disposed before a new one starts, so at most one is
            // pending.
            StopKeyEventTimer();
            MCLogger.E("");
            seekTimer = new Timer(millisecond);
            seekTimer.Tick += keyEventTimerTick;
            seekTimer.Start();
        }

        /// <summary>
        /// Performs the delayed tap seek, but only when the state machine is still in the
        /// pause-set-timer status. It returns false, so the timer does not repeat.
        /// </summary>
        private bool keyEventTimerTick(object source, EventArgs e)
        {
            MCLogger.E($"seekTime : {seekTime}");
            if (MPMusicPlayerSeekStatusMachine.getStatus() != SeekMachineStatus.STATUS_PAUSE_SET_TIMER)
            {
                MCLogger.E("Not timer status, return");
                return false;
            }

            // Negative targets are skipped. Otherwise curTime jumps to the target before the seek
            // runs, so the UI and the ten-second keys start from it.
            if (seekTime >= 0)
            {
                MCLogger.E($"SeekTo : [{seekTime}]， curTime : [{curTime}]");
                curTime = seekTime;
                MCLogger.E($"latest curTime : [{curTime}]");
                MPMusicPlayerSeekStatusMachine.changeStatus(SeekAction.ACTION_TIMER_OUT);

                setSeekToAsync(seekTime);
                MCLogger.E("can not know the seek result");
            }
            return false;
        }

        /// <summary>
        /// Return on key down acts as a click. The handler returns false for every key, so nothing
        /// is reported as consumed.
        /// </summary>
        private bool onBtnKeyEvent(object sender, View.KeyEventArgs e)
        {
            MCLogger.E("onBtnKeyEvent key pressed name: " + e.Key.KeyPressedName);
            if (e.Key.State == Key.StateType.Down)
            {
                if (e.Key.KeyPressedName == "Return")
                {
                    OnButtonClick(sender);
                }
            }
            return false;
        }

        /// <summary>
        /// Announces the current and total time when the slider receives focus.
        /// </summary>
        private void sliderFocusGained(object sender, EventArgs e)
        {
            PlaybackSlider s = sender as PlaybackSlider;
            if (s == null)
            {
                MCLogger.E("DmrView sliderFocusGained slider is null, return");
                return;
            }

            string voiceText = MPMusicPlayerUtility.Instance.GetSliderVoiceText(curTime, totalTime);
            MCLogger.E("DmrView sliderFocusGained voiceText :" + voiceText);
            MCTts.Play(voiceText, false);
        }

        /// <summary>
        /// Reports the player's own seekability; the player must exist.
        /// </summary>
        public bool IsSeekAvailabel()
        {
            MCLogger.E("");
            bool ret = true;

            ret = player.IsSeekAvailable;

            MCLogger.E($"check seek status ... ret = [{ret}]");
            return ret;
        }

        /// <summary>
        /// Makes the slider focusable exactly when the stream can seek. The pointer handlers read
        /// Focusable as their "seek available" flag.
        /// </summary>
        public void SetSliderFocusRule()
        {
            MCLogger.E("");
            if (slider == null)
            {
                return;
            }
            if (player.IsSeekAvailable)
            {
                MCLogger.E("DmrView slider seek avaliable");
                slider.Focusable = true;
            }
            else
            {
                MCLogger.E("DmrView slider seek not avaliable");
                slider.Focusable = false;
            }
        }
        #endregion
        /// <summary>
        /// Entry point of the view. It takes parent and param from viewInfo, initialises the
        /// controller, parses the start offset and URL, builds the three areas in order, passes the
        /// offset to the controller, loads the URL and finally applies the contrast colours. A null
        /// viewInfo or param builds nothing.
        /// </summary>
        public void RenderView(ViewInfo viewInfo = null)
        {
            MCLogger.E("...... DMRView RenderView");
            parent = null;
            if (viewInfo != null)
            {
                parent = viewInfo.navigateViewInfo.ParentView;
                param = (JsonObject)viewInfo.currentViewInfo.Parameter;

                if (param == null)
                {
                    MCLogger.E("DMRView RenderView param is null, return");
                    return;
                }

                MCLogger.E("DMRView RenderView param = " + param);
                // Here the controller gets the player before InitializeAsync, which is the reverse
                // of onPlayNewSong.
                if ((string)param["playerInstanceId"] != "")
                {
                    MCLogger.E("DMRView playerInstanceId != null");
                    instIdFromServApp = (string)param["playerInstanceId"];
                    dmrController.SetPlayer(player);
                    dmrController.InitializeAsync(instIdFromServApp);
                }

                // Zero unless startingTimePosition parses to something else. The offset is used by
                // the slider text during building and by the prepare callback.
                dmrStartPos = 0;
                if (!String.IsNullOrEmpty(param["startingTimePosition"].ToString()))
                {
                    dmrStartPos = MCUtility.GetInstance().intTryParse(param["startingTimePosition"].ToString());
                }

                MCLogger.E(" the received dmrStartPos = " + dmrStartPos);
                url = (string)param["url"];

                // The order matters. The thumbnail and play areas add into bgView, the play area's
                // rows must exist before the buttons, and SetUrl runs after the slider exists, so
                // the prepare callback can rescale it.
                createBgView();
                createThumbAreaView();
                createPlayView();

                MCLogger.E(" to set start pos");
                // The controller learns the start offset before playback begins.
                dmrController.ResetInitialPlayTime(dmrStartPos);

                if (!String.IsNullOrEmpty(url))
                {
                    MCLogger.E("DMRView url: " + url);
                    DateTime now = DateTime.Now.ToLocalTime();
                    MCLogger.E("to set url");
                    SetUrl(MCUtility.GetInstance().HttpChangeToDlna(url));
                    MCLogger.E("set url end");
                }
                else
                {
                    MCLogger.E("DMRView url is null!");
                }

                // This title feeds only the first focus announcement. The label itself was already
                // set in createThumbAreaView.
                if (String.IsNullOrEmpty((string)param["title"]))
                {
                    title = TextResourcesModel.Resources.COM_SID_UNKNOWN;
                }
                else
                {
                    title = (string)param["title"];
                }

                parent.LayoutParam.Align = Tizen.TV.FLUX.Component.Aligns.VerticalCenter;
                MCCommonFunction.UpdateLayout(bgView);
                MCCommonFunction.UpdateLayout(parent);
                // Contrast colouring runs last, because it writes the backgrounds of the thumbnail
                // area and both rows, which all exist only from here on.
                HighContrast();
            }


            else
            {
                MCLogger.E("viewInfo is null");
            }
        }

        /// <summary>
        ///  To init player
        /// </summary>
        public void SetUrl(string url)
        {
            // Loads a URL into the player. It stops polling, stops a playing stream, unprepares
            // anything not idle, sets the new source and blocks on PrepareAsync. Only a Ready
            // result runs the prepare callback. Any exception shows the error popup.
            MCLogger.E("... new file is player, stop update timer first");
            StopUpdateTimer();
            if (player == null)
            {
                return;
            }

            MCLogger.E("... set url, current status = " + player.State);
            try
            {
                // Unprepare follows Stop, so the player returns to Idle before SetSource; the
                // source is changed only from Idle.
                if (player.State == PlayerState.Playing)
                {
                    Stop();
                    MCLogger.E($"... stop play,  status = [{player.State}]");
                }

                if (!(player.State == PlayerState.Idle))
                {
                    player.Unprepare();
                    MCLogger.E($"... unprepare play,  current status = [{player.State}]");
                }

                MCLogger.E("... prepare async url = [" + url + "]");
                Tizen.Multimedia.MediaUriSource newUrl = new Tizen.Multimedia.MediaUriSource(url);
                player.SetSource(newUrl);
                MCLogger.E($"... after set source state = [{player.State}]");
                // Wait() blocks the calling thread until preparation finishes. A failure in the
                // task surfaces here as an exception and reaches the catch below.
                player.PrepareAsync().Wait();
                MCLogger.E($"... after prepare async, status = [{player.State}]");
                mmplayerStatus = player.State;
                MCLogger.E($"...mmplayerStatus = [{mmplayerStatus}]");

                // Ready leads on to the duration read and playback. Idle after prepare is only
                // logged, and no popup is shown.
                if (mmplayerStatus == PlayerState.Ready)
                {
                    MCLogger.E("... to trigger player prepare cb ");
                    dmrPlayerPrepareCB();

                }
                else if (mmplayerStatus == PlayerState.Idle)
                {
                    MCLogger.E("....... prepare async failed, Idle status");
                }
            }
            catch (Exception em)
            {
                MCLogger.E(" set url exception error : [" + em.Message + "]");
                // An exception while loading is treated like a player error: the duration is
                // blanked and the format-not-supported popup is shown.
                dmrErrorCB(null);
            }
        }

        ///<summary>
        /// To start music if with Prepared
        ///</summary>
        public void Start()
        {
            // Starts the player unless it is already playing, then always restarts position
            // polling.
            MCLogger.E($"... start playing current status = [{player.State}]");
            if (!(player.State == PlayerState.Playing))
            {
                player.Start();
                MCLogger.E($"... after playing current status = [{player.State}]");
            }

            MCLogger.E($"current status = [{player.State}]");
            StartUpdateTimer();
        }

        public void Pause()
        {
            MCLogger.E("... pause playing, to stop update timer first");
            // Polling stops before the state check, so the slider freezes even when the player was
            // not playing.
            StopUpdateTimer();
            if (player == null)
            {
                MCLogger.E("... null player, return");
                return;
            }
            if (player.State == PlayerState.Playing)
            {
                player.Pause();
                MCLogger.E("finish pause");
            }
            MCLogger.E($"... after pause  state = [{player.State}]");
        }

        ///<summary>
        ///To resume music if with Pause
        ///update status
        /// </summary>
        public void Resume()
        {
            // Only Ready or Paused can be started. Polling restarts only if the player reports
            // Playing afterwards, and exceptions are logged, not raised.
            MCLogger.E("... resume");
            try
            {
                if (player.State == PlayerState.Ready || player.State == PlayerState.Paused)
                {
                    player.Start();
                    MCLogger.E($"... after resume current dmr playing status = [{player.State}]");
                }

                if (player.State == PlayerState.Playing)
                {
                    MCLogger.E(" playing status, restart update time");
                    StartUpdateTimer();
                }
            }
            catch (Exception ed)
            {
                MCLogger.E("... resume message infor :  [" + ed.Message + "]");
            }
        }

        ///<summary>
        /// Stop to play music
        ///update status
        /// </summary>
        public void Stop()
        {
            MCLogger.E("... stop playing");
            if (player == null)
            {
                MCLogger.E("... null player, return");
                return;
            }

            // Stop is issued only from Paused or Playing; other states are left alone.
            if (player.State == PlayerState.Paused || player.State == PlayerState.Playing)
            {
                MCLogger.E("... valid status, to stop playing");
                player.Stop();
            }
        }

        ///<summary>
        /// Destory the player
        /// release resources
        /// update status
        ///</summary>
        public void Destroy()
        {
            // Releases the player. It cancels the exit and poll timers, detaches both handlers,
            // unprepares and disposes the player and nulls the field, so registerPlayer can create
            // a new one for the next song.
            MCLogger.E("... unprepare and dispose player");
            StopTimer();
            StopUpdateTimer();
            if (player != null)
            {
                MCLogger.E("... dispose player");
                player.PlaybackCompleted -= dmrStreamCompletedCB;
                player.ErrorOccurred -= Player_ErrorOccurred;
                player.Unprepare();
                player.Dispose();
                player = null;
            }
        }

        /// <summary>
        /// Returning to the view puts focus back on the pause button.
        /// </summary>
        public void ResumeView(ViewInfo viewInfo = null)
        {
            MCLogger.E("DMRView ResumeView!");
            FocusManager.Instance.SetCurrentFocusView(pauseiconBtn);
        }

        public void PauseView(ViewInfo viewInfo = null)
        {
            MCLogger.E("DMRView PauseView!");
        }

        /// <summary>
        /// Seeks ten seconds (sec × 1000 ms) from curTime and speaks the target. Left or rewind
        /// going below zero jumps to 1000: curTime 4000 gives −6000, so the target becomes 1000.
        /// Right or next past the end lands 1000 before it: total 180000 and curTime 175000 give
        /// 179000.
        /// </summary>
        private void progressKeyEvent(string keyname, int sec)
        {
            MCLogger.E("DMRView progressKeyEvent keyname = " + keyname + ", sec = " + sec);
            MCLogger.E("DMRView CurrentTime " + curTime + " TotalTime " + totalTime);

            //block repeat seek
            if (!seekFlag)
            {
                MCLogger.E("DmrView seek block! ");
                return;
            }

            if (keyname.Equals("Left") || keyname.Equals("XF86AudioRewind"))
            {
                seekTime = curTime - sec * 1000;
                if (seekTime < 0)
                {
                    seekTime = 1000;
                }
            }
            else if (keyname.Equals("Right") || keyname.Equals("XF86AudioNext"))
            {
                seekTime = curTime + sec * 1000;
                if (seekTime > totalTime)
                {
                    seekTime = totalTime - 1000;
                }
            }

            MCLogger.E("DMRView seekTime: " + seekTime);
            MCLogger.E("...... set seek to async");
            // The seek is started without waiting for it; the spoken target below runs at once.
            setSeekToAsync(seekTime);

            string voiceText = MPMusicPlayerUtility.Instance.GetSliderVoiceText(seekTime, 0);
            MCLogger.E("DMRView progressKeyEvent voiceText = " + voiceText);
            MCTts.Play(voiceText, false);
        }

        /// <summary>
        /// Left and Right on key down seek ten seconds. It returns false in every case.
        /// </summary>
        public bool SliderOnKeyPressed(object source, View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                MCLogger.E("DMRView SliderOnKeyPressed keyName = " + e.Key.KeyPressedName);
                if (e.Key.KeyPressedName.Equals("Left") || e.Key.KeyPressedName.Equals("Right"))
                {
                    MCLogger.E("DMRView OnKeyPressed keyName = " + e.Key.KeyPressedName);
                    progressKeyEvent(e.Key.KeyPressedName, 10);
                }
            }

            return false;
        }

        /// <summary>
        /// Shows the not-available toast, used when a seek key arrives on a stream that cannot
        /// seek.
        /// </summary>
        private void showToast()
        {
            MCLogger.E("[DMRView] showToast start");
            string toastmsg = TextResourcesModel.Resources.COM_SID_NOT_AVAILABLE;
            MCToastPopupView.Instance.ShowView("P_PopupToast_01", toastmsg);
        }

        /// <summary>
        /// Root key handler, on key down only. It handles exit, info, seek, previous-chapter and
        /// play or pause keys. Unhandled keys return false; every handled key and every key-up
        /// returns true.
        /// </summary>
        private bool onKeyPressedEvent(object source, View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                MCLogger.E("DMRView onKeyPressedEvent e.KeyPressedName = " + e.Key.KeyPressedName);
                // Back and Stop move the app state machine and exit with the user-interrupt
                // reason.
                if (e.Key.KeyPressedName == "XF86Back" || e.Key.KeyPressedName == "XF86AudioStop")
                {
                    MCStatusMachine.ChangeStatus(StatusMachine_Action.RETURN_KEY);
                    onExitDmr(MCCommonDefine.DMR_STOP_REASON_USER_INTERRUPT);
                }
                else if (e.Key.KeyPressedName == "XF86Info")
                {
                    MCLogger.E("[DMRView] OnKeyPressed Info key pressed!");

                    // The info popup shows fields from param, with dashes where no value is
                    // available. The focused view's name is saved, so onSetFocus can restore focus
                    // when the popup closes.
                    JsonObject playerInfo = new JsonObject();
                    playerInfo["Title"] = (string)param["title"];
                    playerInfo["Artist"] = (string)param["artist"];
                    playerInfo["Album"] = (string)param["album"];
                    playerInfo["Genre"] = "-";
                    playerInfo["Duration"] = "-";
                    playerInfo["LastSaved"] = (string)param["creationDate"];
                    playerInfo["Format"] = "-";
                    playerInfo["Size"] = MCUtility.GetInstance().longTryParse(param["fileSize"].ToString());

                    MCLogger.E("DMRView OnKeyPressed Info key, currnet focused view name = " + FocusManager.Instance.GetCurrentFocusView());
                    if (FocusManager.Instance.GetCurrentFocusView() != null)
                    {
                        focusedWidget = FocusManager.Instance.GetCurrentFocusView().Name;
                    }

                    MCLogger.E("DMRView OnKeyPressed Info key, focusedWidget = " + focusedWidget);

                    MPMusicPlayerUtility.Instance.ShowInfoPopup(MCCommonDefine.PopupType.DmrInforPopup, playerInfo);
                }
                else if (e.Key.KeyPressedName == "XF86AudioNext" || e.Key.KeyPressedName == "XF86AudioRewind")
                {
                    // Seek keys respect seekability: they seek ten seconds when the stream can
                    // seek and show a toast otherwise.
                    if (player.IsSeekAvailable)
                    {
                        progressKeyEvent(e.Key.KeyPressedName, 10);
                    }
                    else
                    {
                        MCLogger.E("DMRView XF86AudioNext seek not available,show toast");
                        showToast();
                    }
                }
                else if (e.Key.KeyPressedName == "XF86PreviousChapter")
                {
                    MCLogger.E("DMRView XF86PreviousChapter!");
                    // Same restart rule as the previous button, above 3000 ms only, but this path
                    // also disables the previous button at once.
                    if (curTime > 3000)
                    {
                        MCLogger.E("DMRView exePreBtnCmd curTime > 3000!");
                        if (slider != null)
                        {
                            MCLogger.E("exePreBtnCmd update slider icon url");
                            SetSliderPlayState();
                        }

                        SetPauseBtnPauseState();
                        pauseTooltip.Label = TextResourcesModel.Resources.COM_SID_PAUSE;
                        preiconBtn.Disabled = true;

                        buttonenableflag = true;
                        buttondisableflag = true;
                        dmrStartPos = 0;
                        DateTime now = DateTime.Now.ToLocalTime();
                        MCLogger.E("DMRView exePreBtnCmd to set url");
                        SetUrl(MCUtility.GetInstance().HttpChangeToDlna(url));
                    }
                    else
                    {
                        MCLogger.E("DMRView exePreBtnCmd curTime < 3000!");
                    }
                }
                else if (e.Key.KeyPressedName == "XF863XSpeed" || e.Key.KeyPressedName == "XF86AudioPlay")
                {
                    Resume();
                    updateDmrButtonPlayIcon();
                }
                else if (e.Key.KeyPressedName == "XF86AudioPause")
                {
                    Pause();
                    updateDmrButtonPauseIcon();
                }
                else if (e.Key.KeyPressedName == "XF86PlayBack")
                {
                    MCLogger.E("DMRView XF86PlayBack!");
                    // PlayBack toggles on the real player state: Playing pauses; Paused or Ready
                    // resumes; other states do nothing.
                    PlayerState currnetState = player.State;
                    if (currnetState == PlayerState.Playing)
                    {
                        Pause();
                        updateDmrButtonPauseIcon();
                    }
                    else if (currnetState == PlayerState.Paused || currnetState == PlayerState.Ready)
                    {
                        Resume();
                        updateDmrButtonPlayIcon();
                    }

                }
                else
                {
                    MCLogger.E("DMRView not handle!");
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Runs after a successful prepare. It reads the duration so the slider is scaled first,
        /// publishes the playing status, sets slider focusability from seekability, then either
        /// starts or seeks to the start offset.
        /// </summary>
        private void dmrPlayerPrepareCB()
        {
            MCLogger.E("DMRView dmrPlayerPrepareCB dmrStartPos : " + dmrStartPos);
            dmrGetDuration();

            MCLogger.E(" to write play status");
            writeDmrMusicPlayerStatus(true);

            SetSliderFocusRule();

            // Reduces to "offset is zero or the stream cannot seek", and then plays from the
            // beginning. Otherwise it seeks to dmrStartPos, and dmrSeekCompleteCB later starts
            // playback from Ready.
            if (dmrStartPos == 0 || (dmrStartPos != 0 && !player.IsSeekAvailable))
            {
                MCLogger.E("play directly, start pos = 0, or not seekavailable");
                Start();
            }
            else
            {
                MCLogger.E("Play from some point");
                if (player.IsSeekAvailable)
                {
                    MCLogger.E("to seek from that point");
                    // Example: offset 15000 on a seekable stream seeks to 15000. Seek completion
                    // finds the state Ready, calls Resume and switches to the play icons.
                    setSeekToAsync(dmrStartPos);
                }
            }
        }

        /// <summary>
        /// Player errors are handled in a continuation scheduled on the UI task scheduler, so
        /// dmrErrorCB runs there and not on the thread that raised the event.
        /// </summary>
        private void Player_ErrorOccurred(object sender, PlayerErrorOccurredEventArgs e)
        {
            MCLogger.E($"... error code : [{e.Error}]");
            Task.Factory.StartNew(() =>
            {
                MCLogger.E("Error occurs, Send event to main thread.");
            })
            .ContinueWith((task) =>
            {
                MCLogger.E(" dmr play error occured");
                dmrErrorCB(null);
                MCLogger.E("call error CB end");
            }
            , UITaskSchedulerService.Instance.GetUITaskScheduler());
        }

        /// <summary>
        /// End of stream takes the same route onto the UI scheduler, then stops polling and exits
        /// with the end-of-play reason, which starts the 3000 ms exit timer.
        /// </summary>
        private void dmrStreamCompletedCB(object sender, EventArgs e)
        {
            MCLogger.E($"Dmr play completely, current status = [{player.State}]");

            Task.Factory.StartNew(() =>
            {
                MCLogger.E("Play complete, Send event to main thread.");
            })
            .ContinueWith((task) =>
            {
                MCLogger.E("play finish, to stop update slider timer, and play next");
                StopUpdateTimer();
                onExitDmr(MCCommonDefine.DMR_STOP_REASON_END_OF_PLAY);
            }
            , UITaskSchedulerService.Instance.GetUITaskScheduler());
        }

        ///<summary>
        /// To start timer to update player status
        ///</summary>
        public void StartUpdateTimer()
        {
            // Replaces any running poll timer with a new 600 ms timer.
            if (timerUpdate != null)
            {
                StopUpdateTimer();
            }
            MCLogger.E("begin update timer every 500 milliseconds");
            timerUpdate = new Timer(600);
            timerUpdate.Tick += updateCurrentPlayPos;
            timerUpdate.Start();
        }

        ///<summary>
        ///To stop timer to update player status
        ///</summary>
        public void StopUpdateTimer()
        {
            // Stops and disposes the poll timer and detaches its tick. Calling it with no timer
            // does nothing.
            MCLogger.E("Stop update player Timer");
            if (timerUpdate != null)
            {
                timerUpdate.Stop();
                timerUpdate.Tick -= updateCurrentPlayPos;
                timerUpdate.Dispose();
                timerUpdate = null;
            }
            MCLogger.E("Stop update player Timer end!");
        }

        ///<summary>
        /// To update current play pos
        /// Call from update timer
        ///Send event to update UI
        ///</summary>
        public bool updateCurrentPlayPos(object source, EventArgs e)
        {
            // Poll tick. It reads the position in milliseconds and passes it through the JSON
            // callback as a string. Then it starts a new timer and returns false, so polling is a
            // chain of one-shot timers that Pause or Stop break by disposing the current one.
            MCLogger.E("to update current play pos");
            long currentPos = 0;


            currentPos = player.GetPlayPosition();
            MCLogger.E($"... current play posiotion = [{currentPos}]");
            JsonObject returnparam = new JsonObject();
            // The position is truncated to int before it becomes the rsp string that
            // dmrCurrentPlayTimeCB parses back.
            returnparam["rsp"] = ((int)currentPos).ToString();
            dmrCurrentPlayTimeCB(returnparam);
            StartUpdateTimer();
            return false;
        }

        /// <summary>
        /// Seeks the player to pos milliseconds. A negative pos returns immediately without the
        /// completion callback. Otherwise the seek is attempted only from Ready, Playing or Paused,
        /// errors are logged, and dmrSeekCompleteCB runs afterwards in every case, including
        /// skipped or failed seeks.
        /// </summary>
        public async Task setSeekToAsync(int pos)
        {
            MCLogger.E($"dmr Seek to pos = [{pos}]");
            if (pos < 0)
            {
                MCLogger.E("pos is negative, return");
                return;
            }
            try
            {
                MCLogger.E($"current state ...  = [{player.State}]");
                if (player.State == PlayerState.Ready || player.State == PlayerState.Playing || player.State == PlayerState.Paused)
                {
                    // The state machine is moved before the await, so a tap that arrives during
                    // the seek sees the updated status.
                    MPMusicPlayerSeekStatusMachine.changeStatus(SeekAction.ACTION_TIMER_OUT);
                    await player.SetPlayPositionAsync(pos, true);
                }
            }
            catch (Exception e)
            {
                MCLogger.E("set seek play position error = [" + e.Message + "]");
            }
            MCLogger.E($"To set Seek completely ... pos = [{pos}]");
            dmrSeekCompleteCB();

        }

        /// <summary>
        /// Overload taking a JSON result; it exits with the end-of-play reason, like the event
        /// handler.
        /// </summary>
        private void dmrStreamCompletedCB(JsonObject RetValue)
        {
            MCLogger.E("DMRView dmrStreamCompletedCB");
            onExitDmr(MCCommonDefine.DMR_STOP_REASON_END_OF_PLAY);
        }

        /// <summary>
        /// Parses the rsp string into milliseconds; a null result yields 0. Parse problems and
        /// update errors are logged.
        /// </summary>
        private void dmrCurrentPlayTimeCB(JsonObject RetValue)
        {
            MCLogger.E(" dmrCurrentPlayTimeCB RetValue = " + RetValue);
            try
            {
                int CurTime = 0;
                if (RetValue != null)
                {
                    CurTime = MCUtility.GetInstance().intTryParse((string)RetValue["rsp"]);
                }

                MCLogger.E("DMRView CurrentPlayTimeCB curTime:" + CurTime);
                updateCurrentTime(CurTime);
            }
            catch (Exception e)
            {
                MCLogger.E("DMRView dmrCurrentPlayTimeCB Error: " + e.Message);
            }
        }

        private void dmrGetDuration()
        {
            // The duration comes from the stream info and is stored before getDurationDone
            // rescales the slider.
            totalTime = player.StreamInfo.GetDuration();
            MCLogger.E($"DMRView dmrGetDuration totalTime = [{totalTime}]");
            getDurationDone(totalTime);
        }

        /// <summary>
        /// Finishes a seek. After a drag it always resumes and clears dragFlag. Otherwise it marks
        /// the seek complete and resumes only from Paused or Ready, so a seek while playing keeps
        /// playing and a seek while paused starts playback.
        /// </summary>
        private void dmrSeekCompleteCB()
        {
            if (dragFlag) //for seek event not finish and new drag event trigger again
            {
                MCLogger.E("... to resume music player after drag");
                Resume();
                MPMusicPlayerSeekStatusMachine.changeStatus(SeekAction.ACTION_PLAY);
                updateDmrButtonPlayIcon();
                dragFlag = false;
            }
            else  //for continue playing after seek---no drag event
            {
                // Re-enables the key seeks by setting seekFlag back to true.
                MPMusicPlayerSeekStatusMachine.changeStatus(SeekAction.ACTION_SEEK_COMPLETE);
                seekFlag = true;
                PlayerState currnetState = player.State;
                MCLogger.E($"dmrSeekCompleteCB state [{currnetState}]");
                if (currnetState == PlayerState.Paused || currnetState == PlayerState.Ready) //play status in dlna cast device
                {
                    MCLogger.E("dmrSeekCompleteCB Resume");
                    Resume();
                    MPMusicPlayerSeekStatusMachine.changeStatus(SeekAction.ACTION_PLAY);
                    updateDmrButtonPlayIcon();
                }
            }
        }

        /// <summary>
        /// Blanks the slider by calling getDurationDone(0), which shows zero time and resets
        /// MaxValue to 2000, then shows the format-not-supported popup without a skip option.
        /// </summary>
        private void dmrErrorCB(JsonObject RetValue)
        {
            MCLogger.E(" dmrErrorCB RetValue: " + RetValue);
            string msg = TextResourcesModel.Resources.COM_SID_THIS_FILE_FORMAT_NOT_SUPPORTED;
            getDurationDone(0);

            JsonObject info = new JsonObject();
            info["msgContent"] = msg;
            // The popup-shown flag is set before the popup opens.
            info["showskip"] = false;
            MPMusicPlayerUtility.Instance.SetPopupShow(true);
            PopupController.ShowPopup(MCCommonDefine.PopupType.MusicplayerErrorPopup, null, info, null);
        }

        /// <summary>
        /// Returns the player state, or Idle if reading it throws.
        /// </summary>
        private PlayerState getState()
        {
            PlayerState state = PlayerState.Idle;
            try
            {
                state = player.State;
                MCLogger.E("current state: " + state);
                return state;
            }
            catch (Exception e)
            {
                MCLogger.E("getState Error: " + e);
                return state;
            }
        }

        /// <summary>
        /// Restores the normal picture after picture-off, except while the TV is powering off.
        /// </summary>
        private void setPictureOn()
        {
            MCLogger.E("DMRView setPictureOn poweroff:" + MCGlobal.GetInstance().PowerOff);
            if (MCGlobal.GetInstance().PowerOff == false)
            {
                MCLogger.E("DMRView setPictureOn  it is not power off");
                MCSealStaticApi.SetPictureNormal();//clear force black screen state
            }
        }

        // dmr event cb function
        private void onExitDmr(object o)
        {
            // Exits the player for a given reason. An empty reason is ignored. The controller
            // receives the reason and is detached. End-of-play and external stops free the player
            // and wait 3000 ms before navigating; any other reason navigates at once.
            string exitReason = (string)o;
            MCLogger.E("onExitDmr exitReason: " + exitReason);


            // A missing or empty reason is rejected before the controller is told anything.
            if (string.IsNullOrEmpty(exitReason))
            {
                MCLogger.E("null exitReason, invalid status, return");
                return;
            }

            if (dmrController != null)
            {
                dmrController.sendStopReason(exitReason);
                dmrController.detachDMR();
            }
            else
            {
                MCLogger.E("onExitDmr dmrController == null");
                return;
            }

            // These two reasons stop and dispose the player right away but keep the view on
            // screen, and the exit timer navigates later.
            if (exitReason.Equals(MCCommonDefine.DMR_STOP_REASON_END_OF_PLAY) || exitReason.Equals(MCCommonDefine.DMR_STOP_REASON_EXTERNAL_REQUEST))
            {
                EventMediator.Trigger("HidePopup", null);
                MCLogger.E("Stop reason is end of playing or external request, add 3s timer to destory DMR view");
                Stop();
                Destroy();
                StopTimer();
                // StopTimer just ran, so this is the only exit timer.
                exitTimer = new Timer(3000);
                exitTimer.Tick += exitTimerTick;
                exitTimer.Start();
            }
            else
            {
                // For other reasons, such as user interrupt, the picture is restored and the code
                // either ends the process or navigates back and updates the current source.
                MCLogger.E("EXIT_DMR_MUSICPLAYER");
                EventMediator.Trigger("HidePopup", null);
                setPictureOn();

                if (MCGlobal.GetInstance().GetTerminateStatus())
                {
                    MCLogger.E("EXIT_MYCONTENTS_PROCESS");
                    EventMediator.Trigger("ExitMycontentsProcess", null);
                }
                else
                {
                    MCRouter.GetInstance().Back();
                    MCLogger.E("exitTimerTick browser is exist, update current source");
                    EventMediator.Trigger("SetEdenSource", null);
                }

                // The existence flag is cleared here for the immediate path; the delayed path
                // clears it in exitTimerTick.
                MCAppStatus.GetInstance().IsDMRMusicPlayerExist = false;
            }
        }

        //dmr event cb function
        private void onHideDmr(object o)
        {
            // Hides the player by telling the controller the user interrupted, detaching it and
            // navigating back. The player itself is not stopped here.
            MCLogger.E("onHideDmr");
            if (dmrController != null)
            {
                dmrController.sendStopReason(MCCommonDefine.DMR_STOP_REASON_USER_INTERRUPT);
                dmrController.detachDMR();
            }
            MCRouter.GetInstance().Back();
        }

        /// <summary>
        /// Delayed exit. It moves the state machine, cancels itself, navigates back, restores the
        /// picture, then either ends the process or updates the current source. It returns false,
        /// so it does not repeat.
        /// </summary>
        private bool exitTimerTick(object source, Timer.TickEventArgs e)
        {
            MCLogger.E("exitTimerTick");
            MCStatusMachine.ChangeStatus(StatusMachine_Action.DMR_REQUEST_STOP);
            StopTimer();

            MCLogger.E("to destroy dmr musicplayer");
            MCRouter.GetInstance().Back();
            setPictureOn();

            if (MCGlobal.GetInstance().GetTerminateStatus())
            {
                MCLogger.E("to exit mycontents process");
                EventMediator.Trigger("ExitMycontentsProcess", null);
            }
            else
            {
                MCLogger.E("exitTimerTick browser is exist, update current source");
                EventMediator.Trigger("SetEdenSource", null);
            }
            MCAppStatus.GetInstance().IsDMRMusicPlayerExist = false;
            return false;
        }

        /// <summary>
        /// Affects only the exit timer; the poll and seek timers have their own stop methods.
        /// </summary>
        public void StopTimer()
        {
            MCLogger.E("StopTimer");
            if (exitTimer != null)
            {
                exitTimer.Stop();
                exitTimer.Tick -= exitTimerTick;
                exitTimer.Dispose();
                exitTimer = null;
            }
        }

        /// <summary>
        /// Only the Restart mode is handled: it reloads the current URL and shows the play icon.
        /// The prepare callback then uses whatever dmrStartPos holds at that time.
        /// </summary>
        private void onBixbyUpdatePlayMode(object o)
        {
            string mode = (string)o;

            MCLogger.E("onBixbyUpdateMode type = " + mode);

            switch (mode)
            {
                case "Restart":
                    DateTime currentTime = DateTime.Now.ToLocalTime();
                    MCLogger.E("DMRView onBixbyUpdateMode currentTime :  " + currentTime);

                    SetUrl(MCUtility.GetInstance().HttpChangeToDlna(url));
                    if (slider != null)
                    {
                        MCLogger.E("[PlayView] exePreBtnCmd update slider icon url");
                        SetSliderPlayState();
                    }
                    break;
            }
        }

        /// <summary>
        /// Puts the UI in the playing state: the pause icon and tooltip on the button, the play
        /// icon on the slider and flagPlay true. It then notifies the controller and publishes the
        /// playing status. Requires pauseiconBtn and pauseTooltip.
        /// </summary>
        private void updateDmrButtonPlayIcon()
        {
            MCLogger.E("update dmr button play btn icon");
            SetPauseBtnPauseState();
            pauseTooltip.Label = TextResourcesModel.Resources.COM_SID_PAUSE;
            SetSliderPlayState();
            flagPlay = true;
            //updatePlayState
            dmrController.updatePlayState();
            // The status key gets the playing flag and the current title.
            writeDmrMusicPlayerStatus(true);
        }

        /// <summary>
        /// Puts the UI in the paused state by mirroring the play variant: play icon and tooltip,
        /// pause slider icon, flagPlay false, and a not-playing status.
        /// </summary>
        private void updateDmrButtonPauseIcon()
        {
            MCLogger.E("update dmr button pause btn icon");
            SetPauseBtnPlayState();
            pauseTooltip.Label = TextResourcesModel.Resources.COM_SID_PLAY;
            SetSliderPauseState();
            flagPlay = false;
            //updatePauseState
            dmrController.updatePlayState();
            writeDmrMusicPlayerStatus(false);
        }

        /// <summary>
        /// Publishes playback status as JSON under a platform vconf key. Example:
        /// {"player":{"app_name":"My Content DMR Music
        /// Player","is_playing":"yes","content_name":"Song","media_type":"music"}}. When not
        /// playing, content name and media type are empty strings.
        /// </summary>
        public void writeDmrMusicPlayerStatus(bool playing)
        {
            MCLogger.E("writeDmrMusicPlayerStatus set content_playing_info playing: " + playing);
            string contentsInfoStr;

            string deviceType = MCLaunchParamters.GetInstance().DeviceTypeString;
            MCLogger.E("writeDmrMusicPlayerStatus deviceType = " + deviceType);
            // The device type is normalised from USB_PVR to USB.
            if (deviceType == "USB_PVR")
            {
                deviceType = "USB";//USB_PVR currently is same as USB
            }
            string title = "";
            if (titleText != null)
            {
                title = titleText.Text;
            }

            // The title comes from the label, so it is empty if the label was never created or has
            // been disposed.
            JsonObject obj = new JsonObject();
            obj["player"] = new JsonObject();
            obj["player"]["app_name"] = "My Content DMR Music Player";
            obj["player"]["is_playing"] = (playing == true ? "yes" : "no");
            obj["player"]["content_name"] = (playing == true ? title : "");
            obj["player"]["media_type"] = (playing == true ? "music" : "");

            contentsInfoStr = obj.ToString();//content

            MCLogger.E("writeDmrMusicPlayerStatus strValue:" + contentsInfoStr);
            try
            {
                // Failures from the vconf write are logged and not raised.
                int result = Vconf.SetString("memory/iot/thing/content_playing_info", contentsInfoStr);
            }
            catch (Exception e)
            {
                MCLogger.E("writeDmrMusicPlayerStatus set content_playing_info error: " + e);
            }

        }
    }
}
