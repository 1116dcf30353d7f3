/*
 * Wraps one Tizen TV media player for music playback and reports what it does to the rest of the
 * app through EventMediator events and the shared MPMusicplayerStatusMachine. Initialize creates
 * the player and subscribes to its events, SetUrl unprepares, sets a URI source and blocks until
 * preparation ends, and Start, Pause, Resume and Stop then drive playback. While playing, a 500 ms
 * NUI timer reads the position into curValue and publishes it as "UpdateCurtime". Player events
 * are moved onto the UI task scheduler before they touch state, and ReleasePlayer or Destroy tear
 * everything down. SetUrl does nothing until Initialize has created a player, so Initialize must
 * come first.
 */
using Tizen.TV.Service.Flux.SAF;
using System.Runtime.CompilerServices;
using System;
using Tizen.Multimedia;
using Tizen.NUI;
using Tizen.TV.Multimedia;
using System.Threading.Tasks;

namespace Tizen.TV.Service.MyContents
{
    /// <summary>
    /// Keeps the player, its callback flag, the position timer and the last URL and position
    /// together, so every caller that goes through GetInstance sees the same playback state.
    /// </summary>
    public class MPMmplayerApi
    {
        public static readonly MPMmplayerApi instance = new MPMmplayerApi();

        /// <summary>
        /// Set by Initialize and cleared by Destroy; most methods check it for null first and log
        /// and return when it is missing.
        /// </summary>
        public Tizen.TV.Multimedia.Player player = null;

        /// <summary>
        /// True once Initialize has created a player; Destroy resets it, while ReleasePlayer leaves
        /// it as it is.
        /// </summary>
        private bool firstInit = false;

        /// <summary>
        /// Last position read by the timer tick; SetUrl resets it to 0 for a new track, and
        /// ReleasePlayer copies it to MCAppControl.LastMusicPlayPos.
        /// </summary>
        private int curValue = 0;
        /// <summary>
        /// Stored by SetUrl before preparation starts, so it holds the requested URL even if
        /// preparing then fails; ReleasePlayer copies it to MCAppControl.LastUrl.
        /// </summary>
        private string curUrl = null;

        /// <summary>
        /// Guards the four event subscriptions so that repeated calls from Initialize and SetUrl
        /// never attach the same handlers twice.
        /// </summary>
        private bool registed = false;

        /// <summary>
        /// Snapshot of player.State that SetUrl takes before and after preparing.
        /// </summary>
        private PlayerState mmplayerStatus;
        /// <summary>
        /// Created lazily by startUpdateTimer; stopping it keeps the object for reuse, and
        /// disposing it sets it to null.
        /// </summary>
        private Timer timerUpdate;

        /// <summary>
        /// Copy of the state machine's status, refreshed by errorCB just before it decides whether
        /// the error needs reporting.
        /// </summary>
        private MusicPlayerStatusMachine_Status currentStatus = MusicPlayerStatusMachine_Status.Initial;

        public static MPMmplayerApi GetInstance()
        {
            return instance;
        }

        public bool FirstInit
        {
            get { return firstInit; }
        }

        public int CurValue
        {
            get { return curValue; }
        }

        public string CurUrl
        {
            get { return curUrl; }
        }

        /// <summary>
        /// Creates the player and subscribes its events only when none exists, so later calls leave
        /// the current instance alone; any exception is logged and leaves player as it was.
        /// </summary>
        public void Initialize()
        {
            MCLogger.E("Musicplayer mmplayer initial player API");
            try
            {
                if (null == player)
                {
                    MCLogger.E(" null player, new one");
                    player = new Tizen.TV.Multimedia.Player();
                    registerCallbacks();
                    firstInit = true;
                }
                MCLogger.E("...current status  = [" + player.State + "]");
            }
            catch (Exception e)
            {
                MCLogger.E("Musicplayer inti mmplayer api error: " + e.Message);
            }
        }

        /// <summary>
        /// Attaches the four player event handlers and sets registed; it returns early if they are
        /// already attached or if there is no player yet.
        /// </summary>
        public void registerCallbacks()
        {
            MCLogger.E("... register callbacks registed = [" + registed + "]");
            if (registed || null == player)
            {
                MCLogger.E("... registed or null player,return");
                return;
            }
            player.PlaybackCompleted += player_PlaybackCompleted;
            player.PlaybackInterrupted += player_PlaybackInterrupted;
            player.ErrorOccurred += player_ErrorOccurred;
            player.BufferingProgressChanged += player_BufferingProgressChanged;
            registed = true;
            MCLogger.E("... current player state = [" + player.State + "]");
        }

        /// <summary>
        /// Reverses registerCallbacks so a released or destroyed player no longer calls into this
        /// object; registerCallbacks can attach the handlers again later.
        /// </summary>
        private void unRegisterCallbacks()
        {
            MCLogger.E("unregister callbacks, registed = [" + registed + "]");
            if (!registed || null == player)
            {
                MCLogger.E("...already unregisted or null player,return");
                return;
            }
            player.PlaybackCompleted -= player_PlaybackCompleted;
            player.PlaybackInterrupted -= player_PlaybackInterrupted;
            player.ErrorOccurred -= player_ErrorOccurred;
            player.BufferingProgressChanged -= player_BufferingProgressChanged;
            registed = false;
            MCLogger.E("... current player state = [" + player.State + "]");
        }

        void player_BufferingProgressChanged(object sender, BufferingProgressChangedEventArgs e)
        {
            MCLogger.E("buffering progress changed completely");
        }

        void Player_PrepareCompleted(object sender, EventArgs e)
        {
            MCLogger.E("prepare completely");
        }

        /// <summary>
        /// Raised by the player; the empty first task exists only so that its continuation runs on
        /// the UI task scheduler from UITaskSchedulerService, where errorCB may update state and
        /// fire UI events.
        /// </summary>
        void player_ErrorOccurred(object sender, PlayerErrorOccurredEventArgs e)
        {
            MCLogger.E("... error code : [" + e.ToString() + "]");
            global::System.Threading.Tasks.Task.Factory
                  .StartNew(() => {
                      MCLogger.E("Error occurs, Send event to main thread.");
                  })
                  .ContinueWith((global::System.Threading.Tasks.Task task) => {
                      MCLogger.E(" play error occured");
                      errorCB(sender, e);
                      MCLogger.E("call error CB end");
                  }, TV.Service.Flux.SAF.UITaskSchedulerService.Instance.GetUITaskScheduler());
        }

        /// <summary>
        /// Handles a player error on the UI scheduler: it unprepares a loaded player, disposes the
        /// position timer and then reports the error only while the state machine is in a prepare
        /// or button-pressed status.
        /// </summary>
        void errorCB(object sender, PlayerErrorOccurredEventArgs e)
        {
            // Converts the PlayerError to the string that is sent with the "errorCB" event, for
            // example NotSupportedAudioCodec becomes "UNSUPPORTED_FORMAT".
            string errorType = getErrorType(e.Error);
            MCLogger.E("...  errorType : [" + errorType + "]");
            // Unprepare is called only from these three loaded states; in any other state the
            // player is left as it is.
            if (player.State == PlayerState.Ready || player.State == PlayerState.Playing || player.State == PlayerState.Paused)
            {
                MCLogger.E("... stop check player state");
                player.Unprepare();
            }
            // The timer is disposed rather than stopped, so a later Start or Resume builds a new
            // one.
            disposeUpdateTimer();

            currentStatus = MPMusicplayerStatusMachine.MusicPlayerGetCurrentStatus();
            MCLogger.E("...  currentStatus : [" + currentStatus + "]");

            // Errors that arrive outside these four statuses, for example during normal playback,
            // stop here after cleanup, with no status change and no event.
            if ((currentStatus != MusicPlayerStatusMachine_Status.MusicPlayer_PlayerPrepareCB)
                    && (currentStatus != MusicPlayerStatusMachine_Status.MusicPlayer_BtnPressed)
                    && (currentStatus != MusicPlayerStatusMachine_Status.Predecode_InitPlayerAsync )
                    && (currentStatus != MusicPlayerStatusMachine_Status.MusicPlayer_InitPlayerAsync ))
            {
                MCLogger.E("current status is not the prepare status, or not continue pressed status, return ");
                return;
            }

            // With a player UI present the error is raised to it; without one, the preparation was
            // a background predecode and only the state machine is moved to its error status.
            if ((MCAppStatus.GetInstance().IsContentMusicPlayerExist) || (MCAppStatus.GetInstance().IsMusicPlayerAppExist)
                     || MCAppStatus.GetInstance().IsSearchMusicPlayerExist)
            {
                MCLogger.E("SealApi sealerrorCB change to musicplayer initial status");
                MPMusicplayerStatusMachine.MusicPlayerChangeStatus(MusicPlayerStatusMachine_Action.InitPlayerAsync_Fail);

                EventMediator.Trigger("errorCB", errorType);
            }
            else
            {
                MCLogger.E("SealApi sealerrorCB no player UI!  ");
                //change status
                MPMusicplayerStatusMachine.MusicPlayerChangeStatus(MusicPlayerStatusMachine_Action.Predecode_InitPlayer_Error);
                MCLogger.E("SealApi sealerrorCB player predecode initial seallayer API error");
            }
        }

        /// <summary>
        /// Handles a resource conflict on the UI scheduler; only when the content or app music
        /// player exists does it pause, stop and raise "resourceconflict" with the interrupt
        /// reason.
        /// </summary>
        void player_PlaybackInterrupted(object sender, PlaybackInterruptedEventArgs e)
        {
            MCLogger.E("... player resource conflict, interrupt reason :  [" + e.Reason + "]");
            global::System.Threading.Tasks.Task.Factory
                  .StartNew(() =>
                  {
                      MCLogger.E("Resource conflict, Send event to main thread.");
                  })
                  .ContinueWith((global::System.Threading.Tasks.Task task) =>
                  {
                      MCLogger.E("play interrupt, resource conflict");

                      if (MCAppStatus.GetInstance().IsContentMusicPlayerExist || MCAppStatus.GetInstance().IsMusicPlayerAppExist)
                      {
                          MCLogger.E("musicplayer exist, to stop");
                          // Pause runs first so that a Playing player also moves the state machine
                          // through its Pause action before Stop.
                          Pause();
                          Stop();
                          EventMediator.Trigger("resourceconflict", e.Reason);
                      }
                      else
                          MCLogger.E("musicplayer not exist");
                  }, TV.Service.Flux.SAF.UITaskSchedulerService.Instance.GetUITaskScheduler());
        }

        /// <summary>
        /// On end of stream it only stops the position timer and raises "streamcompleteCB" on the
        /// UI scheduler, so listeners decide what plays next.
        /// </summary>
        void player_PlaybackCompleted(object sender, EventArgs e)
        {
            MCLogger.E("play completely, current status = [" + player.State + "]");
            global::System.Threading.Tasks.Task.Factory
                     .StartNew(() => {
                         MCLogger.E("Play complete, Send event to main thread.");
                     })
                     .ContinueWith((global::System.Threading.Tasks.Task task) => {
                         MCLogger.E("play finish, to stop update slider timer, and play next");
                         stopUpdateTimer();
                         EventMediator.Trigger("streamcompleteCB");
                     }, TV.Service.Flux.SAF.UITaskSchedulerService.Instance.GetUITaskScheduler());
        }

        /// <summary>
        /// Loads a new URL: stops the timer, resets the position, ensures callbacks are attached,
        /// returns the player to Idle, sets the source and application id, and waits for
        /// preparation on the calling thread.
        /// </summary>
        public void SetUrl(string url)
        {
            MCLogger.E("... new file is player, stop update timer first");
            // In the paused app state the call returns before stopping the timer or touching the
            // player, so the current track stays loaded.
            if (MCAppControl.currentState == MCAppControl.AppState.Stat_Pause)
            {
                MCLogger.E("... pause status, return");
                return;
            }
            stopUpdateTimer();
            if (null == player)
            {
                MCLogger.E("... null player, return");
                return;
            }
            if (string.IsNullOrEmpty(url))
            {
                MCLogger.E("error :... file : " + url + " not exist, return");
                return;
            }
            // The paused app state is checked again after the timer stop and the argument checks.
            if (MCAppControl.currentState == MCAppControl.AppState.Stat_Pause)
            {
                MCLogger.E("pause status, return");
                return;
            }

            curValue = 0;
            curUrl = url;
            registerCallbacks();
            try
            {
                mmplayerStatus = player.State;
                MCLogger.E("... set url, current status = " + mmplayerStatus.ToString());
                // A playing player is stopped first and then unprepared in the next step, so the
                // source can be replaced from Idle.
                if (mmplayerStatus == PlayerState.Playing)
                {
                    Stop(); 
                    MCLogger.E("... stop play,  status = [" + player.State + "]");
                }
                // Any non-Idle state, including Ready or Paused left by an earlier track, is
                // unprepared before SetSource.
                if (player.State != PlayerState.Idle)
                {
                    player.Unprepare();
                    MCLogger.E("... unprepare play,  current status = [" + player.State + "]");
                }
                MCLogger.E("... prepare async url = [" + url + "]");
                MediaUriSource source = new MediaUriSource(url);
                player.SetSource(source);
                MCLogger.E("... after set source state = [" + player.State + "]");

                player.SetApplicationId("com.quavilor.tv.mycontents");
                MCLogger.E("...... after set application id");

                // Wait blocks until preparation finishes; a failure surfaces as an exception that
                // the catch below logs, and playerPrepareCB is then not called.
                player.PrepareAsync().Wait();

                mmplayerStatus = player.State;
                MCLogger.E("...after prepare async, mmplayerStatus = [" + mmplayerStatus + "]");
                // Ready means preparation succeeded and the prepare notification runs at once on
                // this thread; Idle is only logged, and the state machine is left for the error
                // event to update.
                if (mmplayerStatus == PlayerState.Ready)
                {
                    MCLogger.E("... to trigger player prepare cb ");
                    playerPrepareCB();
                }
                else if (mmplayerStatus == PlayerState.Idle)
                {
                    MCLogger.E("... error: prepare async failed, Idle status");
                }
            }
            catch (Exception e)
            {
                MCLogger.E(" ...... Set url exception error : [" + e.ToString() + "]");
            }
        }

        /// <summary>
        /// Reuses an existing timer by restarting it, which also revives one that stopped because a
        /// tick returned false; only when there is none is a new 500 ms timer created and hooked to
        /// updateCurrentPlayPos.
        /// </summary>
        private void startUpdateTimer()
        {
            MCLogger.E("update timer every 500 milliseconds");
            if (timerUpdate != null)
            {
                MCLogger.E("timer exist, restart timer");
                timerUpdate.Start();
                return;
            }

            MCLogger.E("create a new timer");
            timerUpdate = new Timer(500);
            timerUpdate.Tick += updateCurrentPlayPos;
            timerUpdate.Start();
        }

        /// <summary>
        /// Stops ticks but keeps the timer and its handler, so startUpdateTimer can restart it
        /// cheaply.
        /// </summary>
        private void stopUpdateTimer()
        {
            MCLogger.E("Stop player Timer");
            if (timerUpdate != null)
            {
                timerUpdate.Stop();
            }
            MCLogger.E("Stop player Timer end!");
        }

        /// <summary>
        /// Stops, unhooks and disposes the timer and sets it to null, so the next startUpdateTimer
        /// creates a fresh one; it does nothing when there is no timer.
        /// </summary>
        private void disposeUpdateTimer()
        {
            MCLogger.E("dispose timer");
            if (timerUpdate != null)
            {
                timerUpdate.Stop();
                timerUpdate.Tick -= updateCurrentPlayPos;
                timerUpdate.Dispose();
                timerUpdate = null;
            }
            MCLogger.E("dispose timer end!");
        }

        /// <summary>
        /// Timer tick: reads the play position, stores it in curValue and publishes
        /// "UpdateCurtime"; the return value tells the NUI timer whether to keep ticking.
        /// </summary>
        private bool updateCurrentPlayPos(object source, EventArgs e)
        {
            MCLogger.E("updateCurrentPlayPos : to update current play pos");
            long rValue = 0;
            if (null == player)
            {
                MCLogger.E("null player when  get pos, return");
                return false;
            }
            try
            {
                // In any other state, or when the read throws, rValue stays 0, so the tick still
                // publishes a position of 0 and keeps the timer running.
                if (player.State == PlayerState.Playing || player.State == PlayerState.Paused || player.State == PlayerState.Ready)
                {
                    rValue = player.GetPlayPosition();
                }
                else
                {
                    MCLogger.E("Invalid status, can not get postion");
                }
            }
            catch (Exception er)
            {
                MCLogger.E("get play position error : [" + er.Message + "]");
            }

            curValue = (int)rValue;
            MCLogger.E("... return rValue = [" + rValue + "], curValue = [" + curValue + "]");
            // A negative value, for example -1, publishes nothing and returns false, which stops
            // the timer until startUpdateTimer runs again.
            if (curValue < 0)
            {
                MCLogger.E("...... invalid value, return");
                return false;
            }

            EventMediator.Trigger("UpdateCurtime", curValue);
            MCLogger.E("......updateCurrentPlayPos end");
            return true;
        }

        /// <summary>
        /// Starts playback from Ready or Paused and, once the player reports Playing, moves the
        /// state machine out of its prepare-callback status and starts the position timer.
        /// </summary>
        public void Start()
        {
            MCLogger.E("");
            if (null == player)
            {
                MCLogger.E("null player when start, return");
                return;
            }
            try
            {
                MCLogger.E("... current status = [" + player.State + "]");
                if (player.State == PlayerState.Ready || player.State == PlayerState.Paused)
                {
                    player.Start();
                    MCLogger.E("... after playing current status = [" + player.State + "]");
                }
                MCLogger.E("after play current status = [" + player.State + "]");
                // This also runs when the player was already Playing before the call, so the timer
                // is (re)started even if player.Start was skipped.
                if (player.State == PlayerState.Playing)
                {
                    // Only a first start after preparation advances the state machine; starts from
                    // other statuses change nothing there.
                    if (MPMusicplayerStatusMachine.MusicPlayerGetCurrentStatus() == MusicPlayerStatusMachine_Status.MusicPlayer_PlayerPrepareCB)
                    {
                        MCLogger.I("play success, change to play status");
                        MPMusicplayerStatusMachine.MusicPlayerChangeStatus(MusicPlayerStatusMachine_Action.MusicPlayer_Play);
                    }

                    startUpdateTimer();
                }
            }
            catch (Exception e)
            {
                MCLogger.E("start musicplayer exception error : [" + e.Message + "]");
            }
        }

        /// <summary>
        /// The timer is stopped even when the player is not playing; the player is paused and the
        /// state machine told only from Playing.
        /// </summary>
        public void Pause()
        {
            MCLogger.E("... pause playing, to stop update timer first");
            if (null == player)
            {
                MCLogger.E("... null player when pause, return");
                return;
            }

            stopUpdateTimer();

            try
            {
                if (player.State == PlayerState.Playing)
                {
                    MCLogger.E("to pause");
                    player.Pause();
                    MPMusicplayerStatusMachine.MusicPlayerChangeStatus(MusicPlayerStatusMachine_Action.Pause);
                }
                MCLogger.E("... after pause  state = [" + player.State + "]");
            }
            catch (Exception e)
            {
                MCLogger.E("pause musicplayer exception error : [" + e.Message + "]");
            }
        }

        /// <summary>
        /// Saves the last position and URL to MCAppControl, then detaches the timer and callbacks
        /// and unprepares, but keeps the player object so a later SetUrl can reuse it.
        /// </summary>
        public void ReleasePlayer()
        {
            MCLogger.E("");
            if (null == player)
            {
                MCLogger.E("... null player when Release, return");
                return;
            }

            try
            {
                // These values are copied before the timer is disposed, so they hold the last
                // tick's position, or 0 if no tick ran since the last SetUrl.
                MCAppControl.LastMusicPlayPos = CurValue;
                MCAppControl.LastUrl = CurUrl;
                MCLogger.E($"... release, LastMusicPlayPos : {MCAppControl.LastMusicPlayPos}, LastUrl :{MCAppControl.LastUrl}");

                disposeUpdateTimer();
                unRegisterCallbacks();

                // The state machine is reset only when there was a loaded player to unprepare.
                if (player.State == PlayerState.Ready || player.State == PlayerState.Playing || player.State == PlayerState.Paused)
                {
                    MCLogger.E("... to unprepare music player");
                    player.Unprepare();
                    MPMusicplayerStatusMachine.MusicPlayerChangeStatus(MusicPlayerStatusMachine_Action.Reset);
                }
            }
            catch (Exception e)
            {
                MCLogger.E("unprepare music player exception error : [" + e.Message + "]");
            }
        }

        /// <summary>
        /// Like Start but with no state machine change: it resumes from Paused or Ready and
        /// restarts the position timer once playing; an Idle player is left untouched.
        /// </summary>
        public void Resume()
        {
            MCLogger.E("...");
            if (null == player)
            {
                MCLogger.E("... null player when resume, return");
                return;
            }
            if (player.State == PlayerState.Idle)
            {
                MCLogger.E("... idle state, return");
                return;
            }

            try
            {
                MCLogger.E("... resume current state = [" + player.State + "]");
                if (player.State == PlayerState.Paused || player.State == PlayerState.Ready)
                {
                    player.Start();
                }
                MCLogger.E("... after resume current state = [" + player.State + "]");

                if (player.State == PlayerState.Playing)
                {
                    MCLogger.E(" playing status, restart update time");
                    startUpdateTimer();
                }
            }
            catch (Exception e)
            {
                MCLogger.E("Resume musicplayer exception error : [" + e.Message + "]");
            }
        }

        /// <summary>
        /// Stops the timer and, from Paused or Playing only, stops the player; unpreparing is left
        /// to SetUrl, ReleasePlayer or Destroy.
        /// </summary>
        public void Stop()
        {
            MCLogger.E("");
            if (null == player)
            {
                MCLogger.E("... null player when stop, return");
                return;
            }
            try
            {
                stopUpdateTimer();
                if (player.State == PlayerState.Paused || player.State == PlayerState.Playing)
                {
                    MCLogger.E("... valid status, to stop playing");
                    player.Stop();
                }
            }
            catch (Exception e)
            {
                MCLogger.E("Stop musicplayer exception error : [" + e.Message + "]");
            }
        }

        /// <summary>
        /// Full teardown: clears firstInit and the timer even when there is no player, then
        /// unsubscribes, unprepares, disposes and nulls the player so that Initialize will create a
        /// new one.
        /// </summary>
        public void Destroy()
        {
            MCLogger.E("... unprepare and dispose player");
            firstInit = false;
            disposeUpdateTimer();
            if (null == player)
            {
                MCLogger.E("... null player, return");
                return;
            }
            try
            {
                unRegisterCallbacks();
                player.Unprepare();
                player.Dispose();
                player = null;
            }
            catch (Exception e)
            {
                MCLogger.E("Destroy musicplayer exception error : [" + e.Message + "]");
            }
        }

        /// <summary>
        /// Returns the stream duration cast to int, or 0 when the value is negative or the read
        /// throws, which includes the case where player is null.
        /// </summary>
        public int GetDuration()
        {
            int duration = 0;
            MCLogger.E("");
            try
            {
                duration = (int)player.StreamInfo.GetDuration();
                MCLogger.E("... duration : [" + duration + "]");
                if (duration < 0)
                {
                    duration = 0;
                }
            }
            catch (Exception e)
            {
                MCLogger.E("Get duration exception error : [" + e.Message + "]");
            }
            MCLogger.E("... music file duration = [" + duration + "]");
            return duration;
        }

        /// <summary>
        /// Runs after a successful prepare: it advances the state machine from Initial or predecode
        /// to InitPlayerAsync_Success and then decides whether a UI should hear about it.
        /// </summary>
        private void playerPrepareCB()
        {
            Tracer.TraceValue(0, "MYCONTENTS:playerPrepareCB");
            MCLogger.E(" player is ready");
            MusicPlayerStatusMachine_Status machineStatus = MPMusicplayerStatusMachine.MusicPlayerGetCurrentStatus();
            MCLogger.E(" machineStatus = [" + machineStatus + "]");
            if (machineStatus == MusicPlayerStatusMachine_Status.Predecode_InitPlayerAsync || machineStatus == MusicPlayerStatusMachine_Status.Initial)
            {
                MPMusicplayerStatusMachine.MusicPlayerChangeStatus(MusicPlayerStatusMachine_Action.InitPlayerAsync_Success);
            }

            string callAppName = MPMusicPlayerUtility.Instance.GetCalledAppName();
            MCLogger.E("callAppName :[" + callAppName + "]");

            // A present content music player or one of four listed caller app ids counts as a
            // player UI; any other caller leaves the prepared player waiting silently as a
            // predecode.
            if ((MCAppStatus.GetInstance().IsContentMusicPlayerExist) ||(callAppName == "org.tizen.browser") || (callAppName == "org.tizen.usb-launcher-tv") ||
                (callAppName == "org.tizen.avcontrol-app") ||
                (callAppName == "com.quavilor.tv.searchall"))
            {
                MCLogger.E("music exist, check the status");
                // "prepareCB" is suppressed when the state machine is already in its init-error
                // status, for example after a failure was reported first.
                if (MPMusicplayerStatusMachine.MusicPlayerGetCurrentStatus() != MusicPlayerStatusMachine_Status.MusicPlayer_InitPlayerError)
                {
                    EventMediator.Trigger("prepareCB");
                }
                return;
            }
            else
                MCLogger.E("no player UI, in predecode status! ");
        }
        /// <summary>
        /// Returns false only for a missing player; the default of true is returned as is if
        /// reading IsSeekAvailable throws.
        /// </summary>
        public bool IsSeekAvailabel()
        {
            MCLogger.E("");
            bool rValue = true;
            if (null == player)
            {
                MCLogger.E("null player , return");
                return false;
            }
            try
            {
                rValue = player.IsSeekAvailable;
            }
            catch (Exception e)
            {
                MCLogger.E("check seek available exception error : [" + e.Message + "]");
            }
            MCLogger.E("check seek status ... ret = [" + rValue + "]");
            return rValue;
        }

        /// <summary>
        /// Awaits an accurate seek to pos; failures, including a missing player, are only logged,
        /// and seekCompleteCB runs either way, so listeners always receive "seekcompleteCB".
        /// </summary>
        public async Task SetSeekToAsync(int pos)
        {
            MCLogger.E("...... Seek to ... pos = [" + pos + "]");

            try
            {
                await player.SetPlayPositionAsync(pos, true); 
            }
            catch (Exception e)
            {
                MCLogger.E("...... Seek to some pos error = [" + e.Message + "]");
            }
            MCLogger.E(" set seek completely ... pos = [" + pos + "]");
            seekCompleteCB();
        }

        private void seekCompleteCB()
        {
            MCLogger.E(" To notify musicplayer");
            EventMediator.Trigger("seekcompleteCB");
        }

        /// <summary>
        /// Maps player error codes to the strings sent with "errorCB", grouping related codes, for
        /// example ConnectionFailed and ServiceDisconnected both become "NETWORK_DISCONNECTED" and
        /// InvalidOperation becomes "InternalError"; unlisted codes keep "Default invalid state".
        /// </summary>
        private string getErrorType(PlayerError eCode)
        {
            string ErrorString = "Default invalid state";
            MCLogger.E($"eCode = [{eCode}]");

            switch (eCode)
            {
                case PlayerError.SeekFailed:
                    {
                        ErrorString = "SeekFailed";
                    }
                    break;
                case PlayerError.InvalidState:
                    {
                        ErrorString = "InvalidState";
                    }
                    break;
                case PlayerError.NotSupportedFile:
                case PlayerError.NotSupportedAudioCodec:
                case PlayerError.NotSupportedVideoCodec:
                case PlayerError.NotSupportedSubtitle:
                    {
                        ErrorString = "UNSUPPORTED_FORMAT";
                    }
                    break;
                case PlayerError.InvalidUri:
                    {
                        ErrorString = "InvalidUri";
                    }
                    break;
                case PlayerError.ConnectionFailed:
                case PlayerError.ServiceDisconnected:
                    {
                        ErrorString = "NETWORK_DISCONNECTED";
                    }
                    break;
                case PlayerError.DrmNotPermitted:
                    {
                        ErrorString = "DrmNotPermitted";
                    }
                    break;
                case PlayerError.BufferSpace:
                    {
                        ErrorString = "BufferSpace";
                    }
                    break;
                case PlayerError.InvalidOperation:
                    {
                        ErrorString = "InternalError";
                    }
                    break;
                case PlayerError.NoSpaceOnDevice:
                    {
                        ErrorString = "NoSpaceOnDevice";
                    }
                    break;
                case PlayerError.NoSuchFile:
                    {
                        ErrorString = "NoSuchFile";
                    }
                    break;
                default:
                    {
                        break;
                    }
            }
            return ErrorString;
        }

    }
}
