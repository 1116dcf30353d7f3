/*
 * Declares seek statuses and actions numbered consecutively from 0, covering playing, pausing with
 * a timer, seeking and seek completion.
 */
using Tizen.NUI;

namespace Tizen.TV.Service.MyContents
{
    public enum SeekMachineStatus : int
    {
        STATUS_PLAYING = 0,
        STATUS_PAUSE_SET_TIMER,
        STATUS_DO_SEEK,
        STATUS_SEEK_COMPLETE,
    }

    public enum SeekAction : int
    {
        ACTION_FAST_FORWARD = 0,
        ACTION_FAST_REWIND,
        ACTION_TIMER_OUT,
        ACTION_SEEK_COMPLETE,
        ACTION_PLAY,
        ACTION_MOUSE_TAPPED,
        ACTION_RETURN,
    }
}
