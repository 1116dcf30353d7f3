/*
 * Plays one video clip through a TV media player drawn in the window taken from a window
 * controller. Callers set the window with SetWindowController, the scaler with SetScaler and the
 * clip with Prepare before calling Play. The player is created on demand in Play from these
 * settings, so a changed window or scaler takes effect only once a new player is built. Completion
 * or interruption is reported through PlayFinished, posted to the context captured at
 * construction.
 */
using System;
using System.Threading;
using Tizen.Multimedia;
using Tizen.NUI;
using Tizen.TV.Multimedia;

namespace Tizen.TV.System.PAM
{
    /// <summary>
    /// VideoClipEngine
    /// </summary>
    class VideoClipEngine
    {
        /// <summary>
        /// Null until the first Play; DestroyPlayer and Destroy set it back to null.
        /// </summary>
        private Tizen.TV.Multimedia.Player player;
        private Window window;
        private PAMResource scalerType;
        /// <summary>
        /// Kept apart from the player so that a newly created player gets the current mute state.
        /// </summary>
        private bool muted = false;
        private string url;
        public EventHandler PlayFinished;

        /// <summary>
        /// Context current when the constructor ran; PlayFinished calls are posted to it.
        /// </summary>
        private SynchronizationContext guiCtx;


        /// <summary>
        /// Muted Context
        /// </summary>
        public bool Muted
        {
            get
            {
                return muted;
            }
            // A live player is muted or unmuted at once; otherwise the value is applied in
            // InitPlayer.
            set
            {
                muted = value;
                if (player != null)
                {
                    player.Muted = value;
                }
            }
        }

        /// <summary>
        /// VideoClipEngine Constructor
        /// </summary>
        public VideoClipEngine()
        {
            guiCtx = SynchronizationContext.Current;
        }

        /// <summary>
        /// DoGUIAction
        /// </summary>
        private void DoGUIAction(Action act)
        {
            // Post queues the action, so the handler runs after the player callback has returned.
            guiCtx.Post(obj =>
            {
                act();
            }, null);
        }

        /// <summary>
        /// InitPlayer
        /// </summary>
        private void InitPlayer()
        {
            if (player == null)
            {
                player = new Tizen.TV.Multimedia.Player();
                player.PlaybackCompleted += OnPlaybackCompleted;
                player.PlaybackInterrupted += OnPlaybackInterrupted;
                player.ErrorOccurred += OnErrorOccurred;
                player.Display = new Display(window);
                // SubScaler1 switches the player to the alternative video resource, done at
                // creation before any source is set.
                if (scalerType == PAMResource.SubScaler1)
                {
                    player.StreamControl.Video.UseAlternativeResource();
                }
                player.Muted = muted;
            }
        }

        /// <summary>
        /// DestroyPlayer
        /// </summary>
        private void DestroyPlayer()
        {
            if (player != null)
            {
                player?.Dispose();
                player.PlaybackCompleted -= OnPlaybackCompleted;
                player.PlaybackInterrupted -= OnPlaybackInterrupted;
                player.ErrorOccurred -= OnErrorOccurred;
                player = null;
            }
        }

        /// <summary>
        /// OnErrorOccurred
        /// </summary>
        private void OnErrorOccurred(object sender, PlayerErrorOccurredEventArgs e)
        {
            Log.Error(Define.LogTag, player.State.ToString());
        }

        /// <summary>
        /// OnPlaybackInterrupted
        /// </summary>
        private void OnPlaybackInterrupted(object sender, PlaybackInterruptedEventArgs e)
        {
            Log.Error(Define.LogTag, player.State.ToString());
            // The interrupted player is discarded, so the next Play builds a fresh one.
            DestroyPlayer();
            DoGUIAction(() => { PlayFinished?.Invoke(this, e); });
        }

        /// <summary>
        /// OnPlaybackCompleted
        /// </summary>
        private void OnPlaybackCompleted(object sender, EventArgs e)
        {
            Log.Info(Define.LogTag, player.State.ToString());
            DoGUIAction(() => { PlayFinished?.Invoke(this, e); });
        }

        /// <summary>
        /// SetScaler
        /// </summary>
        public void SetScaler(PAMResource scalerType)
        {
            // Read only in InitPlayer, so it affects the next player created.
            this.scalerType = scalerType;
        }

        /// <summary>
        /// Destroy
        /// </summary>
        public void Destroy()
        {
            // Stop is called only in the Playing or Paused state; the player is then unprepared
            // and released without raising PlayFinished.
            if (player != null && (player.State == PlayerState.Playing || player.State == PlayerState.Paused))
            {
                player.Stop();
            }
            player?.Unprepare();
            player?.Dispose();
            player = null;
        }

        /// <summary>
        /// Stop
        /// </summary>
        public void Stop()
        {
            if (player == null)
            {
                return;
            }
            // Only a playing player is stopped and unprepared; any other state is left unchanged.
            if (player.State == PlayerState.Playing)
            {
                player.Stop();
                player.Unprepare();
            }
            Log.Info(Define.LogTag, "[" + player.State.ToString() + "]" + "stop done");
        }

        /// <summary>
        /// Pause
        /// </summary>
        public void Pause()
        {
            player?.Pause();
        }

        /// <summary>
        /// Play
        /// </summary>
        public void Play()
        {
            if (player == null)
            {
                InitPlayer();
            }

            // A Ready player still holds its prepared source, so it is unprepared before a new
            // source is set.
            if (player.State == PlayerState.Ready)
            {
                player.Unprepare();
            }

            // If SetSource throws InvalidOperationException, the player is rebuilt and the source
            // set once more; a second failure propagates to the caller.
            try
            {
                player.SetSource(new MediaUriSource(url));
            }
            catch (InvalidOperationException ex)
            {
                Log.Error(Define.LogTag, "[" + player.State.ToString() + "]" + ex.Message);
                DestroyPlayer();
                InitPlayer();

                player.SetSource(new MediaUriSource(url));
            }
            // Wait blocks the calling thread until preparation ends, so Play returns only after
            // Start.
            player.PrepareAsync().Wait();
            Log.Info(Define.LogTag, "prepare done");
            player.Start();
        }

        /// <summary>
        /// SetWindowController
        /// </summary>
        public void SetWindowController(WindowController windowController)
        {
            window = windowController.GetWindow();
        }

        /// <summary>
        /// Prepare
        /// </summary>
        internal void Prepare(string clipUrl)
        {
            // Only stores the URL; it is read by the next Play.
            url = clipUrl;
        }
    }
}
