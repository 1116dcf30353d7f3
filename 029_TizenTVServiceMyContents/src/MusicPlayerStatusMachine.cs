/*
 * Declares the statuses and actions of a music player state machine, split into a predecode phase
 * and a playing phase. Both enums start at 0 with Initial or None and number the rest
 * consecutively, so reordering members changes their int values.
 */
namespace Tizen.TV.Service.MyContents
{
    public enum MusicPlayerStatusMachine_Status : int
    {
        Initial = 0,

        // predecode
        Predecode_InitPlayerAsync,
        Predecode_PlayerPreparedComplete,
        Predecode_Error,

        // music player
        MusicPlayer_InitPlayerAsync,
        MusicPlayer_PlayerPrepareCB,
        MusicPlayer_InitPlayerError,
        MusicPlayer_Playing,
        MusicPlayer_Paused,
        MusicPlayer_BtnPressed,
    }

    public enum MusicPlayerStatusMachine_Action : int
    {
        None = 0,

        Predecode_focus_change,
        Music_click,
        InitPlayerAsync_Success,
        Predecode_InitPlayer_Error,
        ReturnFrom_PredecodeError,
        PlayNewMusic_InitPlayerAsync,
        InitPlayerAsync_Fail,
        MusicPlayer_Play,
        Play,
        Pause,
        PressPreviousBtn,
        PressNextBtn,
        ExitMusicPlayer,
        Reset,
    }
}
