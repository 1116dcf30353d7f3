/*
 * Plays one background music file through the native media player by calling into
 * Interop.MMPlayerAPI in a fixed order: create the player, set the file, set volume, turn on
 * looping, prepare, then start. Create is the only public entry point, and it stops at the first
 * step that reports failure. Each step wraps its native call in try/catch and turns an exception
 * into a logged false. All steps share one native handle, m_player. A running flag makes later
 * Create calls return true without doing anything. Stop, unprepare and destroy helpers are also
 * defined, each acting on the same handle.
 */
using System;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.Wizard.Core
{
    /// <summary>
    /// Create an instance for the wizard BackgroundMusic.
    /// </summary>
    /// <remarks>
    /// This class is used for playing a BGM
    /// Write to new WizardBackgroundMusic().Create(filepath) to play.
    /// </remarks>
    internal sealed partial class WizardBackgroundMusic : Singleton<WizardBackgroundMusic>
    {
        /// <summary>
        /// Native player handle. It stays IntPtr.Zero until CreatePlayer fills it through the out
        /// parameter. SetMusicFilename, PreparePlayer, UnpreparePlayer and DestroyPlayer refuse to
        /// run while it is still zero.
        /// </summary>
        IntPtr m_player = IntPtr.Zero;
        bool Loop = false;
        /// <summary>
        /// Set to true only after every step in Create succeeds. While it is true, Create returns
        /// at once.
        /// </summary>
        bool IsRunning = false;
        /// <summary>
        /// Create a player, set a bgm file path and play the bgm.
        /// </summary>
        /// <param name="bgmPath">A wizard.bgm absolute file path founded in wizard page</param>
        public bool Create(string bgmPath)
        {
            FSLogger.Info($"bgmPath:{bgmPath} IsRunning:{IsRunning}");
            // When music is already playing, a repeated Create returns true. The new bgmPath is
            // logged but not used, and the current track keeps playing.
            if (IsRunning) return true;
            // The steps before PreparePlayer configure a player that is not yet prepared.
            // Preparing comes after the URI is set, and StartPlayer runs only on a prepared
            // player. If any step fails, Create returns false and IsRunning stays false, so a
            // later call runs the whole sequence again.
            if (!CreatePlayer()) return false;
            if (!SetMusicFilename(bgmPath)) return false;
            if (!SetMusicVolume()) return false;
            if (!SetLooping()) return false;
            if (!PreparePlayer()) return false;
            if (!StartPlayer()) return false;
            IsRunning = true;
            return true;
        }
        /// <summary>
        /// Create a media player with player create method from MMPlayerAPI
        /// </summary>
        private bool CreatePlayer()
        {
            int ret = 0;
            try
            {
                // The native call writes the new handle into m_player. This method reports success
                // whenever the call does not throw.
                ret = Interop.MMPlayerAPI.player_create(out m_player);
            }
            catch (Exception e)
            {
                FSLogger.Error($"exception: {e}");
                return false;
            }
            return true;
        }
        /// <summary>
        /// Set a background music file to player.
        /// </summary>
        private bool SetMusicFilename(string bgmPath)
        {

            // Guards against a failed or skipped CreatePlayer. Without a handle, there is no
            // player to give the file path to.
            if (IntPtr.Zero == m_player)
            {
                FSLogger.Error("m_player is NULL");
                return false;
            }
            int ret = 0;
            try
            {
                ret = Interop.MMPlayerAPI.player_set_uri(m_player, bgmPath);
            }
            catch (Exception e)
            {
                FSLogger.Error($"exception: {e}");
                return false;
            }
            // The native API returns 0 on success. Any other code is logged and stops Create
            // before volume and looping are set.
            if (ret != 0)
            {
                FSLogger.Error($"player_set_uri failed: {ret}");
                return false;
            }
            FSLogger.Info($"player_set_uri OK");
            return true;
        }
        /// <summary>
        /// Prepare player
        /// </summary>
        private bool PreparePlayer()
        {
            int ret = 0;
            if (IntPtr.Zero == m_player)
            {
                FSLogger.Error("m_player is NULL");
                return false;
            }
            try
            {
                // Prepare loads the media set by player_set_uri. Its result code is checked, so a
                // bad path usually shows up here or in player_set_uri.
                ret = Interop.MMPlayerAPI.player_prepare(m_player);
            }
            catch (Exception e)
            {
                FSLogger.Error($"exception: {e}");
                return false;
            }
            if (ret != 0)
            {
                FSLogger.Error($"player_prepare failed: {ret}");
                return false;
            }
            FSLogger.Info($"player_prepare OK");
            return true;
        }
        /// <summary>
        /// Unprepare a media player.
        /// </summary>
        private bool UnpreparePlayer()
        {
            int ret = 0;
            if (IntPtr.Zero == m_player)
            {
                FSLogger.Error("m_player is NULL");
                return false;
            }
            try
            {
                // Reverses player_prepare on the shared handle. The method returns true whenever
                // the call does not throw.
                ret = Interop.MMPlayerAPI.player_unprepare(m_player);
            }
            catch (Exception e)
            {
                FSLogger.Error($"exception: {e}");
                return false;
            }
            FSLogger.Info($"player_unprepare OK");
            return true;
        }
        /// <summary>
        /// Destroy a media player.
        /// </summary>
        private bool DestroyPlayer()
        {
            int ret = 0;
            if (IntPtr.Zero == m_player)
            {
                FSLogger.Error("m_player is NULL");
                return false;
            }
            try
            {
                // Releases the native player behind m_player. The field itself is not reset to
                // IntPtr.Zero here.
                ret = Interop.MMPlayerAPI.player_destroy(m_player);
            }
            catch (Exception e)
            {
                FSLogger.Error($"exception: {e}");
                return false;
            }
            FSLogger.Info($"player_destroy OK");
            return true;
        }

        /// <summary>
        /// Play start.
        /// </summary>
        private bool StartPlayer()
        {
            int ret = 0;
            try
            {
                // Last step of Create. A nonzero code is treated as failure, so IsRunning stays
                // false.
                ret = Interop.MMPlayerAPI.player_start(m_player);
            }
            catch (Exception e)
            {
                FSLogger.Error($"exception: {e}");
                return false;
            }
            if (ret != 0)
            {
                FSLogger.Error($"player_start failed: {ret}");
                return false;
            }
            FSLogger.Info($"player_start OK");
            return true;
        }
        /// <summary>
        /// Stop a media player.
        /// </summary>
        private bool StopPlayer()
        {
            int ret = 0;
            try
            {
                // Stops playback on the shared handle. There is no zero-handle check in this
                // method, unlike the prepare and unprepare helpers.
                ret = Interop.MMPlayerAPI.player_stop(m_player);
            }
            catch (Exception e)
            {
                FSLogger.Error($"exception: {e}");
                return false;
            }
            FSLogger.Info($"player_stop OK");
            return true;
        }
        /// <summary>
        /// Set a volume of the background music.
        /// </summary>
        private bool SetMusicVolume()
        {
            int ret = 0;
            try
            {
                // Left and right channels both get the same fixed level, 0.7, so the music is not
                // played at full volume.
                ret = Interop.MMPlayerAPI.player_set_volume(m_player, 0.7f, 0.7f);
            }
            catch (Exception e)
            {
                FSLogger.Error($"exception: {e}");
                return false;
            }
            FSLogger.Info($"player_set_volume OK");
            // Logs the player state right after configuration, which helps to follow the state
            // sequence in the log.
            PrintPlayerState();
            return true;
        }
        /// <summary>
        /// Set a looping mode of the background music.
        /// </summary>
        private bool SetLooping()
        {
            int ret = 0;
            try
            {
                // Looping is requested with a literal true, so the track repeats rather than
                // ending after one play.
                ret = Interop.MMPlayerAPI.player_set_looping(m_player, true);
            }
            catch (Exception e)
            {
                FSLogger.Error($"exception: {e}");
                return false;
            }
            FSLogger.Info($"player_set_looping OK");
            PrintPlayerState();
            return true;
        }

        /// <summary>
        /// Print a player state.
        /// </summary>
        private void PrintPlayerState()
        {
            // Starts at PLAYER_STATE_NONE. If player_get_state throws, that is the value that gets
            // logged.
            Interop.MMPlayerAPI.PlayerState state = Interop.MMPlayerAPI.PlayerState.PLAYER_STATE_NONE;
            int ret = 0;
            try
            {
                ret = Interop.MMPlayerAPI.player_get_state(m_player, out state);
            }
            catch (Exception e)
            {
                FSLogger.Error($"exception: {e}");
            }
            // The same message text is written after both the volume and looping steps. Only the
            // state value tells the two lines apart.
            FSLogger.Info($"[BGM] Player create successfully! Player State = {state}");
        }
        
    }
}
