/*
 * Tracks the music player's lifecycle in one static status shared by all callers.
 * MusicPlayerGetCurrentStatus reads it, and MusicPlayerChangeStatus advances it from the pair of
 * current status and action. A song normally goes from Initial, through predecode or an async
 * init, to the prepared status, then to playing and paused. An init failure leads to the error
 * status, and previous or next presses lead to the button-pressed status. Reset returns every
 * status except Initial to Initial, and ExitMusicPlayer does the same from the playing, paused,
 * initialising and button-pressed statuses. Any pair not listed leaves the status unchanged, and
 * no lock guards the shared field.
 */
using System;

namespace Tizen.TV.Service.MyContents
{
    public class MPMusicplayerStatusMachine
    {
        /// <summary>
        /// Starts at the enum's default value; MPMusicPlayerUtility.ShowErrorPopup reads it to
        /// decide whether to show the error popup.
        /// </summary>
        private static MusicPlayerStatusMachine_Status currentStatus;

        /// <summary>
        /// Logs the status and returns it without changing it.
        /// </summary>
        public static MusicPlayerStatusMachine_Status MusicPlayerGetCurrentStatus()
        {
            MCLogger.E($"GetCurrentStatus currentStatus: [{currentStatus}]");
            return currentStatus;
        }

        /// <summary>
        /// Each outer case handles one status and each inner case one action; neither level has a
        /// default, so an unhandled status or action only logs. Example: Initial +
        /// PlayNewMusic_InitPlayerAsync gives MusicPlayer_InitPlayerAsync, then
        /// InitPlayerAsync_Success gives MusicPlayer_PlayerPrepareCB, then Music_click gives
        /// MusicPlayer_Playing, then Pause gives MusicPlayer_Paused.
        /// </summary>
        public static void MusicPlayerChangeStatus(MusicPlayerStatusMachine_Action eventAction)
        {
            MCLogger.E($"ChangeStatus currentStatus: [{currentStatus}]");
            MCLogger.E($"ChangeStatus        Action: [{eventAction}]");

            switch (currentStatus)
            {
                //初始状态
                case MusicPlayerStatusMachine_Status.Initial:
                {
                    // From Initial, InitPlayerAsync_Success jumps straight to the prepared status
                    // without passing through an init status; Reset is not handled here.
                    switch (eventAction)
                    {
                        case MusicPlayerStatusMachine_Action.Predecode_focus_change:
                            currentStatus = MusicPlayerStatusMachine_Status.Predecode_InitPlayerAsync;
                            break;
                        case MusicPlayerStatusMachine_Action.PlayNewMusic_InitPlayerAsync:
                            currentStatus = MusicPlayerStatusMachine_Status.MusicPlayer_InitPlayerAsync;
                            break;
                        case MusicPlayerStatusMachine_Action.InitPlayerAsync_Success:
                            currentStatus = MusicPlayerStatusMachine_Status.MusicPlayer_PlayerPrepareCB;
                            break;
                    }
                }
                break;

                //Predecode异步初始化歌单状态
                case MusicPlayerStatusMachine_Status.Predecode_InitPlayerAsync:
                {
                    // Another focus change keeps the predecode status. Music_click,
                    // ReturnFrom_PredecodeError and PlayNewMusic_InitPlayerAsync are listed but
                    // ignored, so a play request here does not start a new init. The status waits
                    // for success, an error, a failure or Reset.
                    switch (eventAction)
                    {
                        case MusicPlayerStatusMachine_Action.Predecode_focus_change:
                            currentStatus = MusicPlayerStatusMachine_Status.Predecode_InitPlayerAsync;
                            break;
                        case MusicPlayerStatusMachine_Action.InitPlayerAsync_Success:
                            currentStatus = MusicPlayerStatusMachine_Status.MusicPlayer_PlayerPrepareCB;
                            break;
                        // A predecode error and an init failure lead to different statuses. Only
                        // InitPlayerAsync_Fail reaches MusicPlayer_InitPlayerError, the one status
                        // in which ShowErrorPopup shows its popup.
                        case MusicPlayerStatusMachine_Action.Predecode_InitPlayer_Error:
                            currentStatus = MusicPlayerStatusMachine_Status.Predecode_Error;
                            break;
                        case MusicPlayerStatusMachine_Action.InitPlayerAsync_Fail:
                            currentStatus = MusicPlayerStatusMachine_Status.MusicPlayer_InitPlayerError;
                            break;
                        case MusicPlayerStatusMachine_Action.Reset:
                            currentStatus = MusicPlayerStatusMachine_Status.Initial;
                            break;

                        case MusicPlayerStatusMachine_Action.Music_click:
                            break;

                        case MusicPlayerStatusMachine_Action.ReturnFrom_PredecodeError:
                            break;
                        case MusicPlayerStatusMachine_Action.PlayNewMusic_InitPlayerAsync:
                            break;
                    }
                }
                break;
                case MusicPlayerStatusMachine_Status.Predecode_Error:
                {
                    // Leaving a predecode error needs a new focus change, a new song,
                    // ReturnFrom_PredecodeError or Reset; other actions keep the error status.
                    switch (eventAction)
                    {
                        case MusicPlayerStatusMachine_Action.Predecode_focus_change:
                            currentStatus = MusicPlayerStatusMachine_Status.Predecode_InitPlayerAsync;
                            break;
                        case MusicPlayerStatusMachine_Action.ReturnFrom_PredecodeError:
                            currentStatus = MusicPlayerStatusMachine_Status.Initial;
                            break;
                        case MusicPlayerStatusMachine_Action.PlayNewMusic_InitPlayerAsync:
                            currentStatus = MusicPlayerStatusMachine_Status.MusicPlayer_InitPlayerAsync;
                            break;
                        case MusicPlayerStatusMachine_Action.Reset:
                            currentStatus = MusicPlayerStatusMachine_Status.Initial;
                            break;
                    }
                }
                break;

                //InitPlayerAsync成功 状态
                case MusicPlayerStatusMachine_Status.MusicPlayer_PlayerPrepareCB:
                {
                    // Both Music_click and MusicPlayer_Play start playback from the prepared
                    // status, while the separate Play and Pause actions and ExitMusicPlayer are
                    // ignored here.
                    switch (eventAction)
                    {
                        case MusicPlayerStatusMachine_Action.Music_click:
                            currentStatus = MusicPlayerStatusMachine_Status.MusicPlayer_Playing;
                            break;
                        case MusicPlayerStatusMachine_Action.MusicPlayer_Play:
                            currentStatus = MusicPlayerStatusMachine_Status.MusicPlayer_Playing;
                            break;
                        case MusicPlayerStatusMachine_Action.Predecode_focus_change:
                            currentStatus = MusicPlayerStatusMachine_Status.Predecode_InitPlayerAsync;
                            break;
                        case MusicPlayerStatusMachine_Action.InitPlayerAsync_Fail:
                            currentStatus = MusicPlayerStatusMachine_Status.MusicPlayer_InitPlayerError;
                            break;
                        // Previous and next both lead to the same button-pressed status; which
                        // button was pressed is not kept.
                        case MusicPlayerStatusMachine_Action.PressPreviousBtn:
                            currentStatus = MusicPlayerStatusMachine_Status.MusicPlayer_BtnPressed;
                            break;
                        case MusicPlayerStatusMachine_Action.PressNextBtn:
                            currentStatus = MusicPlayerStatusMachine_Status.MusicPlayer_BtnPressed;
                            break;
                        case MusicPlayerStatusMachine_Action.Reset:
                            currentStatus = MusicPlayerStatusMachine_Status.Initial;
                            break;

                        case MusicPlayerStatusMachine_Action.Play:
                            break;
                        case MusicPlayerStatusMachine_Action.Pause:
                            break;

                        case MusicPlayerStatusMachine_Action.ExitMusicPlayer:
                            break;
                    }
                }
                break;

                //播放中
                case MusicPlayerStatusMachine_Status.MusicPlayer_Playing:
                {
                    // While playing, button presses and Play are not handled, so they keep
                    // MusicPlayer_Playing.
                    switch (eventAction)
                    {
                        case MusicPlayerStatusMachine_Action.Pause:
                            currentStatus = MusicPlayerStatusMachine_Status.MusicPlayer_Paused;
                            break;
                        case MusicPlayerStatusMachine_Action.PlayNewMusic_InitPlayerAsync:
                            currentStatus = MusicPlayerStatusMachine_Status.MusicPlayer_InitPlayerAsync;
                            break;
                        case MusicPlayerStatusMachine_Action.ExitMusicPlayer:
                            currentStatus = MusicPlayerStatusMachine_Status.Initial;
                            break;
                        case MusicPlayerStatusMachine_Action.InitPlayerAsync_Fail:
                            currentStatus = MusicPlayerStatusMachine_Status.MusicPlayer_InitPlayerError;
                            break;
                        case MusicPlayerStatusMachine_Action.Reset:
                            currentStatus = MusicPlayerStatusMachine_Status.Initial;
                            break;
                    }
                }
                break;

                case MusicPlayerStatusMachine_Status.MusicPlayer_Paused:
                {
                    // Play resumes from pause; a repeated Pause is not handled and keeps
                    // MusicPlayer_Paused.
                    switch (eventAction)
                    {
                        case MusicPlayerStatusMachine_Action.Play:
                            currentStatus = MusicPlayerStatusMachine_Status.MusicPlayer_Playing;
                            break;
                        case MusicPlayerStatusMachine_Action.PlayNewMusic_InitPlayerAsync:
                            currentStatus = MusicPlayerStatusMachine_Status.MusicPlayer_InitPlayerAsync;
                            break;
                        case MusicPlayerStatusMachine_Action.ExitMusicPlayer:
                            currentStatus = MusicPlayerStatusMachine_Status.Initial;
                            break;
                        case MusicPlayerStatusMachine_Action.InitPlayerAsync_Fail:
                            currentStatus = MusicPlayerStatusMachine_Status.MusicPlayer_InitPlayerError;
                            break;
                        case MusicPlayerStatusMachine_Action.Reset:
                            currentStatus = MusicPlayerStatusMachine_Status.Initial;
                            break;
                    }
                }
                break;

                // 进入一首歌曲
                case MusicPlayerStatusMachine_Status.MusicPlayer_InitPlayerAsync:
                {
                    // While a song initialises, only the init outcome, ExitMusicPlayer or Reset
                    // move the status; a further PlayNewMusic_InitPlayerAsync is not handled.
                    switch (eventAction)
                    {
                        case MusicPlayerStatusMachine_Action.InitPlayerAsync_Success:
                            currentStatus = MusicPlayerStatusMachine_Status.MusicPlayer_PlayerPrepareCB;
                            break;
                        case MusicPlayerStatusMachine_Action.InitPlayerAsync_Fail:
                            currentStatus = MusicPlayerStatusMachine_Status.MusicPlayer_InitPlayerError;
                            break;
                        case MusicPlayerStatusMachine_Action.ExitMusicPlayer:
                            currentStatus = MusicPlayerStatusMachine_Status.Initial;
                            break;
                        case MusicPlayerStatusMachine_Action.Reset:
                            currentStatus = MusicPlayerStatusMachine_Status.Initial;
                            break;
                    }
                }
                break;

                // init 异常，进入报错弹框
                case MusicPlayerStatusMachine_Status.MusicPlayer_InitPlayerError:
                {
                    // Only PressNextBtn leaves the error status through the buttons;
                    // PressPreviousBtn and ExitMusicPlayer are not handled and keep the error
                    // status.
                    switch (eventAction)
                    {
                        case MusicPlayerStatusMachine_Action.PressNextBtn:
                            currentStatus = MusicPlayerStatusMachine_Status.MusicPlayer_BtnPressed;
                            break;
                        case MusicPlayerStatusMachine_Action.PlayNewMusic_InitPlayerAsync:
                            currentStatus = MusicPlayerStatusMachine_Status.MusicPlayer_InitPlayerAsync;
                            break;
                        case MusicPlayerStatusMachine_Action.Reset:
                            currentStatus = MusicPlayerStatusMachine_Status.Initial;
                            break;
                    }
                }
                break;

                // 按了按钮
                case MusicPlayerStatusMachine_Status.MusicPlayer_BtnPressed:
                {
                    // The button-pressed status has no Play case, so reaching MusicPlayer_Playing
                    // takes a new init or a detour through MusicPlayer_Paused.
                    switch (eventAction)
                    {
                        case MusicPlayerStatusMachine_Action.Pause:
                            currentStatus = MusicPlayerStatusMachine_Status.MusicPlayer_Paused;
                            break;
                        case MusicPlayerStatusMachine_Action.PlayNewMusic_InitPlayerAsync:
                            currentStatus = MusicPlayerStatusMachine_Status.MusicPlayer_InitPlayerAsync;
                            break;
                        case MusicPlayerStatusMachine_Action.ExitMusicPlayer:
                            currentStatus = MusicPlayerStatusMachine_Status.Initial;
                            break;
                        case MusicPlayerStatusMachine_Action.InitPlayerAsync_Fail:
                            currentStatus = MusicPlayerStatusMachine_Status.MusicPlayer_InitPlayerError;
                            break;
                        case MusicPlayerStatusMachine_Action.Reset:
                            currentStatus = MusicPlayerStatusMachine_Status.Initial;
                            break;
                    }
                }
                break;
            }

            // Logs the status after the switch; it equals the starting status when the pair was
            // not handled.
            MCLogger.E($"after ChangeStatus , currentStatus: [{currentStatus}]");
        }

    }
}
