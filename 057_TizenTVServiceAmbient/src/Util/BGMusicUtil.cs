using System;
using Tizen.Multimedia;

namespace Tizen.TV.Service.Ambient.Util
{
    /// <summary>
    /// The background music of a content app over the platform player: plays a file once or in a
    /// loop when music is allowed for this launch, pauses and resumes it, and tells the app when the
    /// music starts and ends.
    /// </summary>
    internal class BGMusicUtil
    {
        internal delegate void MusicPlaybackCompleteHandler();

        /// <summary>E_EVENT_BG_MUSIC_START when music starts playing, E_EVENT_BG_MUSIC_END when it stops.</summary>
        internal event EventHandler<ContentAppEventArgs> UtilEventHandler;

        /// <summary>A non-looping track played to its end.</summary>
        internal event MusicPlaybackCompleteHandler MusicPlaybackCompleted;

        /// <summary>Whether music may play in this launch; when false, play requests are ignored.</summary>
        internal bool MusicFeasibility { get; set; }

        private Player player;
        private bool isLooping;

        internal async void RequestAudioPlay(string path, bool isLooping)
        {
            if (!MusicFeasibility)
            {
                SerialLog.E("Music is not feasible, play of " + path + " ignored", "template-app");
                return;
            }
            ReleasePlayer(true);
            this.isLooping = isLooping;
            player = new Player();
            player.PlaybackCompleted += OnPlaybackCompleted;
            try
            {
                player.SetSource(new MediaUriSource(path));
                await player.PrepareAsync();
                player.Start();
                Raise(EContentAppEvent.E_EVENT_BG_MUSIC_START);
            }
            catch (Exception e)
            {
                SerialLog.E("Music play failed: " + e.Message, "template-app");
                ReleasePlayer(false);
            }
        }

        internal void RequestAudioStop()
        {
            ReleasePlayer(true);
        }

        /// <summary>Resumes the paused music.</summary>
        internal void PlayWithVolumeIncrease()
        {
            if (player?.State == PlayerState.Paused && MusicFeasibility)
            {
                player.Start();
                Raise(EContentAppEvent.E_EVENT_BG_MUSIC_START);
            }
        }

        /// <summary>Pauses the playing music, to be resumed by PlayWithVolumeIncrease.</summary>
        internal void StopWithVolumeDecrease()
        {
            if (player?.State == PlayerState.Playing)
            {
                player.Pause();
                Raise(EContentAppEvent.E_EVENT_BG_MUSIC_END);
            }
        }

        private void OnPlaybackCompleted(object sender, EventArgs e)
        {
            if (isLooping)
            {
                player.Stop();
                player.Start();
                return;
            }
            ReleasePlayer(true);
            MusicPlaybackCompleted?.Invoke();
        }

        private void ReleasePlayer(bool tell)
        {
            if (player == null)
            {
                return;
            }
            bool wasPlaying = player.State == PlayerState.Playing;
            player.PlaybackCompleted -= OnPlaybackCompleted;
            if (player.State == PlayerState.Playing || player.State == PlayerState.Paused)
            {
                player.Stop();
            }
            player.Dispose();
            player = null;
            if (tell && wasPlaying)
            {
                Raise(EContentAppEvent.E_EVENT_BG_MUSIC_END);
            }
        }

        private void Raise(EContentAppEvent type)
        {
            UtilEventHandler?.Invoke(this, new ContentAppEventArgs { eventType = type });
        }
    }
}
