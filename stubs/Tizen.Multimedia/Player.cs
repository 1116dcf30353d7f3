// Stand-in for the platform's media player (Tizen.Multimedia.Player and its sources, display and events).
// It keeps the player's states over a source path or URI without decoding anything: PrepareAsync checks that a
// local file exists (the platform's "no such file" error otherwise), the play position is the time spent
// playing, and Start/Pause/Stop move the states as the platform does. The length is read from an MP4/MOV header
// (moov/mvhd), else taken from the setting TV_PLAYER_LENGTH_MS (milliseconds); a played item whose position reaches
// its length raises PlaybackCompleted (on a worker thread, as the platform does); with no length it plays on. The
// display settings hand out the control of the window the video is shown in
// (Tizen.TV.NUI.VideoWindowControl.IVideoWindowControl, part 055). Nothing is drawn.
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Tizen.TV.NUI.VideoWindowControl;

namespace Tizen.Multimedia
{
    public enum PlayerState { Idle = 1, Ready = 2, Playing = 3, Paused = 4, Preparing = 5 }

    public enum PlayerError
    {
        None = 0, OutOfMemory = -12, InvalidParameter = -22, NoSuchFile = -2, InvalidOperation = -38,
        NoSpaceOnDevice = -28, SeekFailed = -1, InvalidState = -3, NotSupportedFile = -4, InvalidUri = -5,
        ConnectionFailed = -6, DrmExpired = -7, DrmNoLicense = -8, DrmFutureUse = -9, DrmNotPermitted = -10,
        ResourceLimit = -11, PermissionDenied = -13, ServiceDisconnected = -14, BufferSpace = -15,
        NotSupportedAudioCodec = -16, NotSupportedVideoCodec = -17, NotSupportedSubtitle = -18,
    }

    public enum PlaybackInterruptionReason { ResourceConflict = 1 }

    public enum Rotation { Rotate0 = 0, Rotate90 = 1, Rotate180 = 2, Rotate270 = 3 }

    public abstract class MediaSource
    {
    }

    public class MediaUriSource : MediaSource
    {
        public MediaUriSource(string uri)
        {
            Uri = uri ?? throw new ArgumentNullException(nameof(uri));
        }
        public string Uri { get; }
    }

    /// <summary>The window a player shows its video in (the UI toolkit's window, kept as given).</summary>
    public class Display
    {
        public Display(object window) { Window = window; }
        public object Window { get; }
    }

    public class PlayerDisplaySettings
    {
        public Rotation Rotation { get; set; } = Rotation.Rotate0;

        private IVideoWindowControl videoWindowControl;

        /// <summary>The control of this player's video window (one per player).</summary>
        public IVideoWindowControl GetVideoWindowControl() => videoWindowControl ??= new VideoWindow();

        private sealed class VideoWindow : IVideoWindowControl
        {
        }
    }

    public class StreamInfo
    {
        internal StreamInfo() { }
        internal int Duration;

        /// <summary>The duration in milliseconds; 0 when no length is known.</summary>
        public int GetDuration() => Duration;
    }

    public class PlayerErrorOccurredEventArgs : EventArgs
    {
        public PlayerError Error { get; }
        public override string ToString() => "Error=" + Error;
    }

    public class PlaybackInterruptedEventArgs : EventArgs
    {
        public PlaybackInterruptionReason Reason { get; }
    }

    public class BufferingProgressChangedEventArgs : EventArgs
    {
        public BufferingProgressChangedEventArgs(int percent) { Percent = percent; }
        public int Percent { get; }
    }

    public class Player : IDisposable
    {
        private readonly Stopwatch playing = new Stopwatch();
        private int startPosition;
        private MediaSource source;
        private Timer ending;

        public event EventHandler<EventArgs> PlaybackCompleted;
        public event EventHandler<PlaybackInterruptedEventArgs> PlaybackInterrupted;
        public event EventHandler<PlayerErrorOccurredEventArgs> ErrorOccurred;
        public event EventHandler<BufferingProgressChangedEventArgs> BufferingProgressChanged;

        public PlayerState State { get; private set; } = PlayerState.Idle;
        public Display Display { get; set; }
        public PlayerDisplaySettings DisplaySettings { get; } = new PlayerDisplaySettings();
        public StreamInfo StreamInfo { get; } = new StreamInfo();
        public bool Muted { get; set; }
        public bool IsSeekAvailable => source != null;
        public IntPtr Handle => IntPtr.Zero;

        public void SetSource(MediaSource mediaSource)
        {
            RequireState(PlayerState.Idle);
            source = mediaSource ?? throw new ArgumentNullException(nameof(mediaSource));
        }

        public Task PrepareAsync()
        {
            RequireState(PlayerState.Idle);
            if (source == null)
            {
                throw new InvalidOperationException("No source is set.");
            }
            string path = LocalPath((source as MediaUriSource)?.Uri);
            if (path != null && !File.Exists(path))
            {
                throw new FileNotFoundException("No such file.", path);
            }
            BufferingProgressChanged?.Invoke(this, new BufferingProgressChangedEventArgs(100));
            State = PlayerState.Ready;
            startPosition = 0;
            StreamInfo.Duration = ReadLength(path);
            return Task.CompletedTask;
        }

        public void Unprepare()
        {
            playing.Reset();
            State = PlayerState.Idle;
            ScheduleEnd();
        }

        public void Start()
        {
            RequireState(PlayerState.Ready, PlayerState.Paused, PlayerState.Playing);
            playing.Start();
            State = PlayerState.Playing;
            ScheduleEnd();
        }

        public void Pause()
        {
            RequireState(PlayerState.Playing, PlayerState.Paused);
            playing.Stop();
            State = PlayerState.Paused;
            ScheduleEnd();
        }

        public void Stop()
        {
            RequireState(PlayerState.Playing, PlayerState.Paused);
            playing.Reset();
            startPosition = 0;
            State = PlayerState.Ready;
            ScheduleEnd();
        }

        /// <summary>The play position in milliseconds: where playback started plus the time spent playing.</summary>
        public int GetPlayPosition() => startPosition + (int)playing.ElapsedMilliseconds;

        public Task SetPlayPositionAsync(int position, bool accurate)
        {
            RequireState(PlayerState.Ready, PlayerState.Playing, PlayerState.Paused);
            startPosition = position;
            bool wasRunning = playing.IsRunning;
            playing.Reset();
            if (wasRunning)
            {
                playing.Start();
            }
            ScheduleEnd();
            return Task.CompletedTask;
        }

        public void Dispose()
        {
            playing.Reset();
            State = PlayerState.Idle;
            ScheduleEnd();
        }

        /// <summary>While playing, PlaybackCompleted is due when the position reaches the length.</summary>
        private void ScheduleEnd()
        {
            ending?.Dispose();
            ending = null;
            if (State == PlayerState.Playing && StreamInfo.Duration > 0)
            {
                Timer timer = null;
                timer = ending = new Timer(_ => { if (ending == timer) PlaybackCompleted?.Invoke(this, EventArgs.Empty); });
                timer.Change(Math.Max(0, StreamInfo.Duration - GetPlayPosition()), Timeout.Infinite);
            }
        }

        /// <summary>The length in milliseconds from an MP4/MOV file's moov/mvhd box, else the setting.</summary>
        private static int ReadLength(string path)
        {
            try
            {
                using var file = new BinaryReader(File.OpenRead(path));
                for (long end = file.BaseStream.Length; file.BaseStream.Position + 8 <= end;)
                {
                    long at = file.BaseStream.Position, size = Number(file, 4);
                    string type = global::System.Text.Encoding.ASCII.GetString(file.ReadBytes(4));
                    if (type == "mvhd")
                    {
                        int version = file.ReadByte();
                        file.ReadBytes(version == 1 ? 19 : 11);
                        long scale = Number(file, 4);
                        return (int)(Number(file, version == 1 ? 8 : 4) * 1000 / scale);
                    }
                    if (type == "moov")
                    {
                        end = at + size;
                        continue;
                    }
                    if (size < 8)
                    {
                        break;
                    }
                    file.BaseStream.Position = at + size;
                }
            }
            catch (Exception)
            {
            }
            int.TryParse(Environment.GetEnvironmentVariable("TV_PLAYER_LENGTH_MS"), out int length);
            return length;
        }

        private static long Number(BinaryReader file, int bytes)
        {
            long number = 0;
            foreach (byte b in file.ReadBytes(bytes))
            {
                number = number << 8 | b;
            }
            return number;
        }

        private void RequireState(params PlayerState[] states)
        {
            if (Array.IndexOf(states, State) < 0)
            {
                throw new InvalidOperationException("The player is in an invalid state: " + State);
            }
        }

        private static string LocalPath(string uri)
        {
            if (string.IsNullOrEmpty(uri))
            {
                return null;
            }
            if (uri.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                return uri.Substring(7);
            }
            return uri.Contains("://") ? null : uri;
        }
    }
}
