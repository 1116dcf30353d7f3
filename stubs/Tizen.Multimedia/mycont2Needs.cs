// Stand-in additions for part 029 (My Contents) to the platform's media-control server (Tizen.Multimedia.Remoting):
// the repeat and shuffle modes and capabilities an app publishes, its content type, and the events of the
// repeat/shuffle commands that clients send (no client here sends one).
using System;

namespace Tizen.Multimedia.Remoting
{
    public enum MediaControlRepeatMode { Off = 0, On = 1, OneMedia = 2 }

    public enum MediaControlCapabilitySupport { Supported = 0, NotSupported = 1, NotDecided = 2 }

    public enum MediaControlContentType { Image = 0, Video = 1, Audio = 2, NotDecided = 3 }

    public partial class MediaControlMetadata
    {
        public string Genre { get; set; }
        public string Date { get; set; }
        public string Description { get; set; }
        public string AlbumArtPath { get; set; }
    }

    public class RepeatModeCommand
    {
        public MediaControlRepeatMode Mode { get; }
    }

    public class ShuffleModeCommand
    {
        public bool Enabled { get; }
    }

    public class RepeatModeCommandReceivedEventArgs : EventArgs
    {
        public RepeatModeCommand Command { get; }
    }

    public class ShuffleModeCommandReceivedEventArgs : EventArgs
    {
        public ShuffleModeCommand Command { get; }
    }

    public static partial class MediaControlServer
    {
        public static event EventHandler<RepeatModeCommandReceivedEventArgs> RepeatModeCommandReceived;
        public static event EventHandler<ShuffleModeCommandReceivedEventArgs> ShuffleModeCommandReceived;

        public static MediaControlRepeatMode RepeatMode { get; private set; }
        public static bool ShuffleModeEnabled { get; private set; }
        public static MediaControlContentType PlaybackContentType { get; private set; } = MediaControlContentType.NotDecided;
        public static MediaControlCapabilitySupport RepeatModeCapability { get; private set; } = MediaControlCapabilitySupport.NotDecided;
        public static MediaControlCapabilitySupport ShuffleModeCapability { get; private set; } = MediaControlCapabilitySupport.NotDecided;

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
    }
}
