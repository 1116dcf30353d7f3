/*
 * Plays a notification's video through the TV multimedia player, looping and muted, with the audio
 * stream deactivated. Start prepares the source and then plays. Both steps honour a cancellation
 * token, and prepare failures and player errors surface through ErrorOccured. The pending prepare
 * task is kept in a field so Play can wait for it. Stop and player errors post their events to the
 * UI synchronization context. Dispose stops playback and releases the player, after which Handle
 * and Type throw.
 */
using System.Diagnostics;
using Com.Quavilor.TV.NotificationApp.Interfaces;
using Com.Quavilor.TV.NotificationApp.UI;
using Com.Quavilor.TV.NotificationApp.Models;
using Tizen.Applications;
using Tizen.TV.FLUX;
using Tizen.NUI.BaseComponents;
using Tizen.TV.NUI.VideoWindowControl;
using EColorScheme = Tizen.TV.NUI.VideoWindowControl.IVideoWindowControl.EColorScheme;
using Tizen.NUI;
using static Tizen.TV.FLUX.Component.Constant;
using Tizen.Multimedia;
using Tizen.TV.Multimedia;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Com.Quavilor.TV.NotificationApp.Video
{
    public class MMVideoPlayer : IVideoPlayer
    {
        /// <summary>
        /// Null only after Dispose, and most members check for that before touching it.
        /// </summary>
        Tizen.TV.Multimedia.Player mmPlayer = null;
        NotificationInfo.Video videoInfo;

        /// <summary>
        /// Set while a prepare is in flight and cleared in Prepare's finally block, so it is
        /// non-null only between those two points.
        /// </summary>
        private Task prepareTask = null;

        public event Action Started;
        public event Action Stopped;
        public event Action<string> ErrorOccured;
        public event Action Prepared;
        public event Action Playing;

        public MMVideoPlayer(NotificationInfo.Video videoInfo)
        {
            this.videoInfo = videoInfo ?? throw new ArgumentNullException("videoInfo is null");

            // Output goes to the main NUI window. Looping replays the clip until Stop, and the
            // player starts muted.
            mmPlayer = new Tizen.TV.Multimedia.Player()
            {
                Display = new Tizen.Multimedia.Display(Tizen.NUI.Window.Instance),
                IsLooping = true,
                Muted = true,
            };

            // Unsubscribed again in Dispose.
            mmPlayer.ErrorOccurred += OnPlayerErrorOccurred;
        }

        public void Dispose()
        {
            Stop();

            videoInfo = null;

            if (mmPlayer != null)
            {
                mmPlayer.Dispose();
                mmPlayer.ErrorOccurred -= OnPlayerErrorOccurred;
                mmPlayer = null;
            }
        }

        public void UpdatePosition(RotationType rotationType, UnitPosition unitPosition, UnitSize unitSize)
        {
            Tizen.Multimedia.Rotation rotation = Tizen.Multimedia.Rotation.Rotate0;
            // Clockwise90 maps to Rotate270 and Clockwise270 maps to Rotate90, while None and
            // Clockwise180 map to Rotate0 and Rotate180. Any other value keeps the Rotate0
            // default.
            switch (rotationType)
            {
                case RotationType.None:
                    rotation = Tizen.Multimedia.Rotation.Rotate0;
                    break;
                case RotationType.Clockwise90:
                    rotation = Tizen.Multimedia.Rotation.Rotate270;
                    break;
                case RotationType.Clockwise180:
                    rotation = Tizen.Multimedia.Rotation.Rotate180;
                    break;
                case RotationType.Clockwise270:
                    rotation = Tizen.Multimedia.Rotation.Rotate90;
                    break;
            }


            mmPlayer.DisplaySettings.Rotation = rotation;
            NotiLogger.Error($"ioTPlayer.SetDisplayRotation : {rotation}");
        }


        public async Task Start(CancellationToken ct)
        {
            NotiLogger.Info($"########### Start Prepare");

            // Unlike the private steps, which only log, a disposed player here throws to the
            // caller.
            if (mmPlayer == null)
            {
                throw new Exception("mmplayer is null");
            }

            try
            {
                // Prepare and Play both turn cancellation into OperationCanceledException, and it
                // is swallowed below, so a cancelled or failed prepare ends Start without throwing
                // (a failed prepare raises ErrorOccured first). Other exceptions still reach the caller.
                await Prepare(ct);

                await Play(ct);
            }
            catch (OperationCanceledException)
            {
                NotiLogger.Info($"canceled");
            }
        }

        /// Member from IVideoPlayer
        /// a Handle for FLUX view
        public IntPtr Handle
        {
            get
            {
                if (mmPlayer == null)
                {
                    throw new Exception($"mmPlayer is not created");
                }
                return mmPlayer.Handle;
            }
        }

        public Type Type
        {
            get
            {
                if (mmPlayer == null) throw new Exception("mmPlayer is not created");
                return mmPlayer.GetType();
            }
        }

        private async Task Prepare(CancellationToken ct)
        {
            if (mmPlayer == null || videoInfo == null)
            {
                NotiLogger.Error("Failed to prepare MMPlayer");
                return;
            }

            try
            {
                prepareTask = RunPrepareTask();
                await prepareTask;
                // Cancellation is checked only after the prepare finishes. The token is not passed
                // to PrepareAsync, so a cancelled Start still waits for the prepare to complete.
                ct.ThrowIfCancellationRequested();
            }
            finally
            {
                prepareTask = null;
            }
        }

        private async Task RunPrepareTask()
        {
            try
            {
                // The stream settings are applied before SetSource: the alternative video resource
                // is selected and audio is deactivated.
                mmPlayer.StreamControl.Video.UseAlternativeResource();
                mmPlayer.StreamControl.Audio.Deactivate();

                mmPlayer.SetSource(new MediaUriSource(videoInfo.Uri));
                NotiLogger.Debug($"########### await PrepareAsync");

                await mmPlayer.PrepareAsync();

                // Prepared is raised on whatever thread resumes after PrepareAsync. Unlike Stopped
                // and player errors, it is not posted to the UI context.
                Prepared?.Invoke();
            }
            catch (Exception e)
            {
                var message = $"Prepare Failed. ";
                NotiLogger.Error(message + e?.ToString());
                // Every prepare failure is reported through ErrorOccured and then rethrown as a
                // cancellation, so Start logs it as "canceled" and skips playing.
                ErrorOccured?.Invoke(message + e?.Message);
                throw new OperationCanceledException(message, e);
            }
        }

        private async Task Play(CancellationToken ct)
        {
            if (mmPlayer == null)
            {
                NotiLogger.Error($"invalid state");
                return;
            }

            // Prepare clears prepareTask before returning, so when Play is called from Start this
            // finds nothing pending. It waits only while a prepare is still in flight.
            await AWaitPrepare();
            ct.ThrowIfCancellationRequested();

            // Any state other than Ready is reported through ErrorOccured with the state's name,
            // and the method ends without playing.
            if (!(mmPlayer.State == PlayerState.Ready))
            {
                ErrorOccured?.Invoke("Invalid state " + mmPlayer.State.ToString());
                return;
            }

            // Started fires before the player starts and Playing fires after, both on the calling
            // thread.
            Started?.Invoke();

            mmPlayer.Start();

            Playing?.Invoke();
        }

        private async Task AWaitPrepare()
        {
            if (prepareTask != null)
            {
                try
                {
                    await prepareTask;
                }
                catch (OperationCanceledException)
                {
                    prepareTask = null;
                }
            }
        }

        public void Stop()
        {
            if (mmPlayer == null)
            {
                return;
            }

            // Only a playing or paused player is stopped. In any other state Stop does nothing and
            // Stopped is not raised.
            switch (mmPlayer.State)
            {
                case PlayerState.Playing:
                case PlayerState.Paused:
                    mmPlayer.Stop();

                    // Stopped is posted, so it runs later on the UI thread rather than before Stop
                    // returns.
                    AppMain.UISynchronizationContext.Post((d) =>
                    {
                        Stopped?.Invoke();
                    }, null);
                    break;
            }
        }

        public IVideoWindowControl GetVideoWindowControl()
        {
            // Returns null after Dispose.
            return mmPlayer?.DisplaySettings.GetVideoWindowControl();
        }

        private void OnPlayerErrorOccurred(object sender, PlayerErrorOccurredEventArgs e)
        {
            // The error code's name becomes the message passed to ErrorOccured.
            string reason = e.Error.ToString();
            NotiLogger.Error($"########### error " + reason);

            // Use main thread's context
            // within main loop
            AppMain.UISynchronizationContext.Post((d) =>
            {
                ErrorOccured?.Invoke(reason);
            }, null);
        }
    }
}
