// Stand-in for the platform's media-control server (Tizen.Multimedia.Remoting): the playback state, metadata,
// repeat and shuffle modes and capabilities and content type an app publishes, commands sent to a named
// client app (printed as one line and answered as done), and the events of the playback and repeat/shuffle commands
// that clients send (no client here sends one).
using System;
using System.Threading.Tasks;

namespace Tizen.Multimedia.Remoting
{
    public enum MediaControlPlaybackState { None = 0, Playing = 1, Paused = 2, Stopped = 3, MovingToNext = 4, MovingToPrevious = 5 }

    public enum MediaControlPlaybackCommand { Play = 0, Pause = 1, Stop = 2, Next = 3, Prev = 4, FastForward = 5, Rewind = 6 }

    public enum MediaControlRepeatMode { Off = 0, On = 1, OneMedia = 2 }

    public enum MediaControlCapabilitySupport { Supported = 0, NotSupported = 1, NotDecided = 2 }

    public enum MediaControlContentType { Image = 0, Video = 1, Audio = 2, NotDecided = 3 }

    public class MediaControlMetadata
    {
        public string Title { get; set; }
        public string Artist { get; set; }
        public string Album { get; set; }
        public string Duration { get; set; }
        public string Genre { get; set; }
        public string Date { get; set; }
        public string Description { get; set; }
        public string AlbumArtPath { get; set; }
    }

    public class CustomCommand
    {
        /// <summary>A custom command with its data (the platform's bundle, kept as given).</summary>
        public CustomCommand(string action, object bundle) { Action = action; Bundle = bundle; }
        public string Action { get; }
        public object Bundle { get; }
    }

    public class PlaybackCommand
    {
        public MediaControlPlaybackCommand Action { get; }
    }

    public class PlaybackPositionCommand
    {
        public ulong Position { get; }
    }

    public class RepeatModeCommand
    {
        public MediaControlRepeatMode Mode { get; }
    }

    public class ShuffleModeCommand
    {
        public bool Enabled { get; }
    }

    public class PlaybackActionCommandReceivedEventArgs : EventArgs
    {
        public PlaybackCommand Command { get; }
    }

    public class PlaybackPositionCommandReceivedEventArgs : EventArgs
    {
        public PlaybackPositionCommand Command { get; }
    }

    public class RepeatModeCommandReceivedEventArgs : EventArgs
    {
        public RepeatModeCommand Command { get; }
    }

    public class ShuffleModeCommandReceivedEventArgs : EventArgs
    {
        public ShuffleModeCommand Command { get; }
    }

    public static class MediaControlServer
    {
        public static event EventHandler<PlaybackActionCommandReceivedEventArgs> PlaybackActionCommandReceived;
        public static event EventHandler<PlaybackPositionCommandReceivedEventArgs> PlaybackPositionCommandReceived;
        public static event EventHandler<RepeatModeCommandReceivedEventArgs> RepeatModeCommandReceived;
        public static event EventHandler<ShuffleModeCommandReceivedEventArgs> ShuffleModeCommandReceived;

        public static bool IsRunning { get; private set; }
        public static MediaControlPlaybackState PlaybackState { get; private set; }
        public static ulong PlaybackPosition { get; private set; }
        public static MediaControlMetadata Metadata { get; private set; }
        public static MediaControlRepeatMode RepeatMode { get; private set; }
        public static bool ShuffleModeEnabled { get; private set; }
        public static MediaControlContentType PlaybackContentType { get; private set; } = MediaControlContentType.NotDecided;
        public static MediaControlCapabilitySupport RepeatModeCapability { get; private set; } = MediaControlCapabilitySupport.NotDecided;
        public static MediaControlCapabilitySupport ShuffleModeCapability { get; private set; } = MediaControlCapabilitySupport.NotDecided;

        public static void Start() => IsRunning = true;

        public static void Stop() => IsRunning = false;

        public static void SetPlaybackState(MediaControlPlaybackState state, long position)
        {
            RequireRunning();
            PlaybackState = state;
            PlaybackPosition = (ulong)Math.Max(0, position);
        }

        public static void SetMetadata(MediaControlMetadata metadata)
        {
            RequireRunning();
            Metadata = metadata ?? throw new ArgumentNullException(nameof(metadata));
        }

        public static void SetRepeatMode(MediaControlRepeatMode mode)
        {
            RequireRunning();
            RepeatMode = mode;
        }

        public static void SetShuffleModeEnabled(bool enabled)
        {
            RequireRunning();
            ShuffleModeEnabled = enabled;
        }

        public static void SetPlaybackContentType(MediaControlContentType type)
        {
            RequireRunning();
            PlaybackContentType = type;
        }

        public static void SetRepeatModeCapability(MediaControlCapabilitySupport support)
        {
            RequireRunning();
            RepeatModeCapability = support;
        }

        public static void SetShuffleModeCapability(MediaControlCapabilitySupport support)
        {
            RequireRunning();
            ShuffleModeCapability = support;
        }

        public static Task<object> RequestCommandAsync(CustomCommand command, string clientId)
        {
            RequireRunning();
            Console.WriteLine("media-control: " + clientId + " " + command.Action);
            return Task.FromResult<object>(null);
        }

        private static void RequireRunning()
        {
            if (!IsRunning)
            {
                throw new InvalidOperationException("The media-control server is not running.");
            }
        }
    }
}
