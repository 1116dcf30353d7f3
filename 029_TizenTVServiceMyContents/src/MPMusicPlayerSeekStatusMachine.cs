/*
 * A shared seek state machine: one static status, read by getStatus and advanced by changeStatus
 * from the pair of current status and SeekAction. From playing, a fast-forward, rewind or mouse
 * tap moves to a timed pause. Timer expiry moves to the seek, and completion moves to
 * seek-complete. PLAY or RETURN from any of the three seek states goes back to playing. Pairs that
 * are not handled leave the status as it was, and no lock guards the shared field.
 */
namespace Tizen.TV.Service.MyContents
{
    internal class MPMusicPlayerSeekStatusMachine
    {
        /// <summary>
        /// Static, so every caller sees and changes the same value; it starts at the enum's default
        /// value and only changeStatus assigns it.
        /// </summary>
        private static SeekMachineStatus status;

        /// <summary>
        /// Logs the shared status and returns it without changing anything.
        /// </summary>
        public static SeekMachineStatus getStatus()
        {
            MCLogger.E($"getStatus status: [{status}]");

            return status;
        }

        /// <summary>
        /// Moves status by looking up the pair (current status, action); any pair not handled below
        /// leaves status unchanged. Example: PLAYING + FAST_FORWARD gives PAUSE_SET_TIMER, then
        /// TIMER_OUT gives DO_SEEK, then SEEK_COMPLETE gives SEEK_COMPLETE, then PLAY gives
        /// PLAYING.
        /// </summary>
        public static void changeStatus(SeekAction action)
        {
            MCLogger.E($" current status: [{status}]");
            MCLogger.E($" action: [{action}]");

            switch (status)
            {
                // While playing, a seek key or tap starts the timed pause; TIMER_OUT, PLAY and
                // RETURN change nothing, and SEEK_COMPLETE keeps PLAYING.
                case SeekMachineStatus.STATUS_PLAYING:
                    switch (action)
                    {
                        case SeekAction.ACTION_FAST_FORWARD:
                        case SeekAction.ACTION_FAST_REWIND:
                        case SeekAction.ACTION_MOUSE_TAPPED:
                            status = SeekMachineStatus.STATUS_PAUSE_SET_TIMER;
                            break;
                        case SeekAction.ACTION_TIMER_OUT:
                            break;
                        case SeekAction.ACTION_SEEK_COMPLETE:
                            status = SeekMachineStatus.STATUS_PLAYING;
                            break;
                        case SeekAction.ACTION_PLAY:
                        case SeekAction.ACTION_RETURN:
                            break;
                    }
                    break;
                case SeekMachineStatus.STATUS_PAUSE_SET_TIMER:
                    switch (action)
                    {
                        // Further seek keys keep this state; only TIMER_OUT moves on to the seek
                        // itself, and PLAY or RETURN drop back to PLAYING.
                        case SeekAction.ACTION_FAST_FORWARD:
                        case SeekAction.ACTION_FAST_REWIND:
                            status = SeekMachineStatus.STATUS_PAUSE_SET_TIMER;
                            break;
                        case SeekAction.ACTION_TIMER_OUT:
                            status = SeekMachineStatus.STATUS_DO_SEEK;
                            break;
                        case SeekAction.ACTION_SEEK_COMPLETE:
                            break;
                        case SeekAction.ACTION_PLAY:
                            status = SeekMachineStatus.STATUS_PLAYING;
                            break;
                        case SeekAction.ACTION_RETURN:
                            status = SeekMachineStatus.STATUS_PLAYING;
                            break;
                    }
                    break;
                case SeekMachineStatus.STATUS_DO_SEEK:
                    switch (action)
                    {
                        // Seek keys and timer events are ignored while the seek runs; only its
                        // completion or PLAY/RETURN move on.
                        case SeekAction.ACTION_FAST_FORWARD:
                        case SeekAction.ACTION_FAST_REWIND:
                            break;
                        case SeekAction.ACTION_TIMER_OUT:
                            break;
                        case SeekAction.ACTION_SEEK_COMPLETE:
                            status = SeekMachineStatus.STATUS_SEEK_COMPLETE;
                            break;
                        case SeekAction.ACTION_PLAY:
                            status = SeekMachineStatus.STATUS_PLAYING;
                            break;
                        case SeekAction.ACTION_RETURN:
                            status = SeekMachineStatus.STATUS_PLAYING;
                            break;
                    }
                    break;
                // A finished seek stays here until PLAY or RETURN; a new seek key does not restart
                // the cycle from this state.
                case SeekMachineStatus.STATUS_SEEK_COMPLETE:
                    switch (action)
                    {
                        case SeekAction.ACTION_FAST_FORWARD:
                        case SeekAction.ACTION_FAST_REWIND:
                            break;
                        case SeekAction.ACTION_TIMER_OUT:
                            break;
                        case SeekAction.ACTION_SEEK_COMPLETE:
                            break;
                        case SeekAction.ACTION_PLAY:
                            status = SeekMachineStatus.STATUS_PLAYING;
                            break;
                        case SeekAction.ACTION_RETURN:
                            status = SeekMachineStatus.STATUS_PLAYING;
                            break;
                    }
                    break;
                // Reached when status is none of the four handled members; status is then left
                // unchanged.
                default:
                    MCLogger.E("no action");
                    break;
            }
            MCLogger.E($"... changeStatus to status: [{status}]");
        }

    }
}
