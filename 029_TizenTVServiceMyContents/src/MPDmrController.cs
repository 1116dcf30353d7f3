/*
 * Connects a media player to the Tizen MediaControlServer so that a remote client can drive
 * playback and see its state. The constructor starts the server. InitializeAsync stores the player
 * instance id, subscribes to action and position commands, and sends a "dmrAttachPlayer" custom
 * command to "dmr_service_app". Incoming commands become EventMediator triggers. State updates are
 * built from the player given to SetPlayer and are pushed back to the server. The stored id links
 * the attach, stop-reason and detach commands, and detachDMR clears it at the end of a session.
 */
using System;
using System.Threading.Tasks;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.MyContents
{
    public class MPDmrController
    {
        /// <summary>
        /// Holds the id sent in every custom command. It is set by InitializeAsync and reset to
        /// empty by detachDMR, and an empty value makes detachDMR a no-op.
        /// </summary>
        private string dmrInstanceId = "";
        /// <summary>
        /// Source of state and position for updatePlayState and updateCurrentTime. It stays null
        /// until SetPlayer is called.
        /// </summary>
        private Tizen.TV.Multimedia.Player playerInst = null;
        private Tizen.Multimedia.Remoting.MediaControlMetadata metadata = null;

        #region constructor
        /// <summary>
        /// Starting the server here lets any later call work on a running server. A start failure
        /// is only logged, so construction never throws from it.
        /// </summary>
        public MPDmrController()
        {
            MCLogger.E("DmrController");
            StartMediaControl();
        }
        #endregion

        public void StartMediaControl()
        {
            try
            {
                Tizen.Multimedia.Remoting.MediaControlServer.Start();
                MCLogger.E($" ....... dmr is running =  [{Tizen.Multimedia.Remoting.MediaControlServer.IsRunning}]");
            }
            catch (Exception exception)
            {
                MCLogger.E("... start media control error : [" + exception.Message + "]");
            }
        }

        #region Initialize
        /// <summary>
        /// Handlers are subscribed before the attach command is awaited, so commands that arrive
        /// soon after the attach are not missed. Calling this twice adds each handler twice, and
        /// each command is then handled twice.
        /// </summary>
        public async Task InitializeAsync(string playerInstanceId)
        {
            MCLogger.E("...... Initialize playerInstanceId = [" + playerInstanceId + "]");

            dmrInstanceId = playerInstanceId;
            try
            {
                Tizen.Multimedia.Remoting.MediaControlServer.PlaybackActionCommandReceived += MediaControlServer_PlaybackActionCommandReceived;
                Tizen.Multimedia.Remoting.MediaControlServer.PlaybackPositionCommandReceived += MediaControlServer_PlaybackPositionCommandReceived;

                Tizen.Applications.Bundle bundle = new Tizen.Applications.Bundle();
                if (bundle != null)
                {
                    bundle.AddItem("dmrPlayerId", playerInstanceId);
                    MCLogger.E(" request async command begin ");
                    // Any exception from the request is caught below and only logged, and the
                    // handlers stay subscribed.
                    await Tizen.Multimedia.Remoting.MediaControlServer.RequestCommandAsync(new Tizen.Multimedia.Remoting.CustomCommand("dmrAttachPlayer", bundle), "dmr_service_app");
                    bundle.Dispose();
                    bundle = null;
                };
            }
            catch (Exception exception)
            {
                MCLogger.E(" send async command  error: " + exception.Message);
            }
        }

        private void MediaControlServer_PlaybackPositionCommandReceived(object sender, Tizen.Multimedia.Remoting.PlaybackPositionCommandReceivedEventArgs e)
        {
            MCLogger.E($" ...... seek position from dmr client = [{e.Command.Position}]");
            // The server's position is narrowed to int because the DmrSeek payload is an int.
            int timePos = (int)e.Command.Position;

            MCLogger.E("[DmrController] dmr_requests : seek timePos: " + timePos.ToString());
            seekEventCB(timePos);
            // After the seek is forwarded, the player's state and position are reported back to
            // the client.
            updatePlayState();
        }

        private void MediaControlServer_PlaybackActionCommandReceived(object sender, Tizen.Multimedia.Remoting.PlaybackActionCommandReceivedEventArgs e)
        {
            MCLogger.E($"action from dmr client = [{e.Command.Action}]");
            Tizen.Multimedia.Remoting.MediaControlPlaybackCommand action = e.Command.Action;
            // Only Play, Pause and Stop are mapped. Any other action is logged and ignored.
            if (action.Equals(Tizen.Multimedia.Remoting.MediaControlPlaybackCommand.Play))
            {
                MCLogger.E(" action : play called");
                resumeEventCB();
            }
            else if (action.Equals(Tizen.Multimedia.Remoting.MediaControlPlaybackCommand.Pause))
            {
                MCLogger.E("action : pause called");
                pauseEventCB();

            }
            else if (action.Equals(Tizen.Multimedia.Remoting.MediaControlPlaybackCommand.Stop))
            {
                MCLogger.E("action : stop called");
                stopEventCB();
            }
        }
        #endregion

        #region player creation/destroy methods
        public void SetPlayer(Tizen.TV.Multimedia.Player player)
        {
            MCLogger.E("set playerInst");
            // A null player is accepted. updatePlayState then returns without publishing anything.
            playerInst = player;
            if (playerInst == null)
            {
                MCLogger.E("null playerInst");
            }
        }

        public void ResetInitialPlayTime(int playingTime)
        {
            MCLogger.E($" notify dmr to update playingTime = [{playingTime}]");
            var timePosition = playingTime;
            MCLogger.E($" resetInitialPlayTime timePosition = [{timePosition}]");
            try
            {
                MCLogger.E($" to Set play start time, current status is running : [{Tizen.Multimedia.Remoting.MediaControlServer.IsRunning}]");
                // This reports Playing with the given position whatever the player's actual state
                // is, for example Playing at 5000 for an input of 5000.
                Tizen.Multimedia.Remoting.MediaControlServer.SetPlaybackState(Tizen.Multimedia.Remoting.MediaControlPlaybackState.Playing, timePosition);
            }
            catch (Exception exception)
            {
                MCLogger.E("... set media control start time is error : [" + exception.Message + "]");
            }
        }
        #endregion

        #region event callback
        /// <summary>
        /// These callbacks turn client commands into EventMediator events. Pause and resume carry
        /// no payload, and seek carries the target position.
        /// </summary>
        private void pauseEventCB()
        {
            MCLogger.E("[DmrController] pauseEventCB");
            EventMediator.Trigger("DmrPause", null);
        }

        private void resumeEventCB()
        {
            MCLogger.E("[DmrController] resumeEventCB");
            EventMediator.Trigger("DmrResume", null);
        }

        private void stopEventCB()
        {
            MCLogger.E("[DmrController] stopEventCB");
            // A client Stop is raised as a file-done event with the external-request reason. It is
            // not raised as a plain stop.
            EventMediator.Trigger("DmrPlayerFiledone", MCCommonDefine.DMR_STOP_REASON_EXTERNAL_REQUEST);
        }

        private void seekEventCB(int param)
        {
            MCLogger.E("[DmrController] seekEventCB param: " + param.ToString());
            EventMediator.Trigger("DmrSeek", param);
        }
        #endregion


        /// <summary>
        /// A new metadata object is built on every call, carrying only Duration. Duration is the
        /// decimal string of totalTime, so 125000 becomes "125000".
        /// </summary>
        public void updateDuration(int totalTime)
        {
            MCLogger.E(" updateDuration, totalTime" + totalTime.ToString());
            try
            {
                MCLogger.E("to set metadata for media control");
                metadata = new Tizen.Multimedia.Remoting.MediaControlMetadata();
                if (metadata == null)
                {
                    MCLogger.E(" metadata is null");
                    return;
                }
                MCLogger.E("metadata is effective");
                metadata.Duration = totalTime.ToString();
                MCLogger.E(" duration = [" + metadata.Duration + "]");
                Tizen.Multimedia.Remoting.MediaControlServer.SetMetadata(metadata);
                MCLogger.E($"set metadata ...... [{metadata}]");
            }
            catch (Exception e)
            {
                MCLogger.E("set metadata error: [" + e.Message + "]");
            }
            // This runs outside the try block, so it also logs after a failed SetMetadata.
            MCLogger.E($"updateDuration, dmrPairId = [{dmrInstanceId}], metadata = [{metadata}] ");
        }

        public void updatePlayState()
        {
            MCLogger.E("update play status");
            // These defaults decide what is published when something fails. If reading State
            // throws, the state stays Idle and the switch publishes nothing. If only
            // GetPlayPosition throws while the player is Playing, then Playing at position 0 is
            // published.
            long timePosition = 0;
            Tizen.Multimedia.PlayerState playingState = Tizen.Multimedia.PlayerState.Idle;
            try
            {
                if (playerInst == null)
                {
                    MCLogger.E(" null player , return");
                    return;
                }

                playingState = playerInst.State;
                MCLogger.E($" playingState = [{playingState}]");
                // An Idle player has no position to read, so nothing is published.
                if (playingState == Tizen.Multimedia.PlayerState.Idle)
                {
                    return;
                }
                // Ready also gets its position read, but the switch below publishes only Playing
                // and Paused.
                if (playingState == Tizen.Multimedia.PlayerState.Ready || (playerInst.State == Tizen.Multimedia.PlayerState.Playing) || (playerInst.State == Tizen.Multimedia.PlayerState.Paused))
                {
                    MCLogger.E("...... to get play position");
                    timePosition = playerInst.GetPlayPosition();
                }
                MCLogger.E($"......  timePosition = [{timePosition}]");
            }
            catch (Exception exception)
            {
                MCLogger.E("update play status eror = [" + exception.Message + "]");
            }

            // The switch is outside the try block, so an exception from SetPlaybackState reaches
            // the caller, including the seek handler.
            switch (playingState)
            {
                case Tizen.Multimedia.PlayerState.Playing:
                    MCLogger.E("......  begin play");
                    Tizen.Multimedia.Remoting.MediaControlServer.SetPlaybackState(Tizen.Multimedia.Remoting.MediaControlPlaybackState.Playing, timePosition);
                    break;
                case Tizen.Multimedia.PlayerState.Paused:
                    Tizen.Multimedia.Remoting.MediaControlServer.SetPlaybackState(Tizen.Multimedia.Remoting.MediaControlPlaybackState.Paused, timePosition);
                    MCLogger.E($"......  pause timePosition = [{timePosition}]");
                    break;
                default: MCLogger.E($"...... default state = [{playingState}]"); break;
            }
            MCLogger.E(" ...... current playingState: " + playingState.ToString());
        }

        /// <summary>
        /// The published position is read from the player when the call is made, and playingTime is
        /// only logged. SetPlayer must have given a non-null player before this is called.
        /// </summary>
        public void updateCurrentTime(int playingTime)
        {
            MCLogger.E($" notify dmr to update playingTime = [{playingTime}]");
            // The long position is passed to the server unchanged. The int copy is used only for
            // the log.
            var timePosition = playerInst.GetPlayPosition();
            var timeIntValue = (int)timePosition;
            MCLogger.E($" updateCurrentTime timePosition = [{timePosition}], timeIntValue = [{timeIntValue}]");
            Tizen.Multimedia.Remoting.MediaControlServer.SetPlaybackState(Tizen.Multimedia.Remoting.MediaControlPlaybackState.Playing, timePosition);
        }

        /// <summary>
        /// Only the server is stopped here. Event handlers and the stored id are left as they are.
        /// </summary>
        public void Stop()
        {
            MCLogger.E("... to stop media control");
            try
            {
                Tizen.Multimedia.Remoting.MediaControlServer.Stop();
            }
            catch (Exception exception)
            {
                MCLogger.E("... to stop media control error : [" + exception.Message + "]");
            }
        }
        #region on/off dmr
        /// <summary>
        /// This tells "dmr_service_app" why playback ended and then unsubscribes both handlers.
        /// Both steps are in one try block, so if the request throws, the handlers stay subscribed.
        /// </summary>
        public async Task sendStopReason(string stopReason)
        {
            MCLogger.E(".......stopReason  = [" + stopReason + "]");
            try
            {
                Tizen.Applications.Bundle bundle = new Tizen.Applications.Bundle();
                if (bundle != null)
                {
                    // It uses the id stored by InitializeAsync. If detachDMR has already run, the
                    // id is empty.
                    bundle.AddItem("dmrPlayerId", dmrInstanceId);
                    bundle.AddItem("stoppedReason", stopReason);
                    await Tizen.Multimedia.Remoting.MediaControlServer.RequestCommandAsync(new Tizen.Multimedia.Remoting.CustomCommand("dmrStoppedReason", bundle), "dmr_service_app");
                    bundle.Dispose();
                    bundle = null;
                }

                Tizen.Multimedia.Remoting.MediaControlServer.PlaybackActionCommandReceived -= MediaControlServer_PlaybackActionCommandReceived;
                Tizen.Multimedia.Remoting.MediaControlServer.PlaybackPositionCommandReceived -= MediaControlServer_PlaybackPositionCommandReceived;
                MCLogger.E(" stop dmr end");
            }
            catch (Exception exception)
            {
                MCLogger.E("  stop dmr error: " + exception.Message);
            }

            MCLogger.E("stop media control end");
        }

        /// <summary>
        /// This sends "dmrDetachPlayer" for the stored id and then clears the id. It does not
        /// unsubscribe the handlers.
        /// </summary>
        public async Task detachDMR()
        {
            MCLogger.E("......detach dmr app");
            // With no stored id there is nothing to detach. This covers the cases where
            // InitializeAsync never ran or a detach has already completed.
            if (string.IsNullOrEmpty(dmrInstanceId))
            {
                MCLogger.E("......null instance id, return");
                return;
            }

            try
            {
                MCLogger.E($" detach dmr is runing = [{Tizen.Multimedia.Remoting.MediaControlServer.IsRunning}] ");
                Tizen.Applications.Bundle bundle = new Tizen.Applications.Bundle();
                if (bundle != null)
                {
                    bundle.AddItem("dmrPlayerId", dmrInstanceId);
                    await Tizen.Multimedia.Remoting.MediaControlServer.RequestCommandAsync(new Tizen.Multimedia.Remoting.CustomCommand("dmrDetachPlayer", bundle), "dmr_service_app");
                    MCLogger.E(" detach dmr end ");
                    bundle.Dispose();
                    bundle = null;
                };
            }
            catch (Exception exception)
            {
                MCLogger.E("  detach dmr error: " + exception.Message);
            }
            // The id is cleared even when the request fails, so a second call returns early
            // instead of resending.
            dmrInstanceId = "";
        }
        #endregion
    }
}
