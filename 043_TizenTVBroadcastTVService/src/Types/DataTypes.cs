using System.Runtime.InteropServices;
using Tizen.TV.Broadcast.TVService.Core;

namespace Tizen.TV.Broadcast.TVService.Types
{
    /// <summary>A rectangle on the screen, sent as a branch of its four tagged fields.</summary>
    public class RectangleInformation
    {
        [Tag(0)]
        public int X;
        [Tag(1)]
        public int Y;
        [Tag(2)]
        public int Width;
        [Tag(3)]
        public int Height;
    }

    /// <summary>A rectangle sent as one leaf of four ints.</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct RectangleInformationRawData
    {
        internal int X;
        internal int Y;
        internal int Width;
        internal int Height;

        internal RectangleInformationRawData(RectangleInformation rect)
        {
            X = rect.X;
            Y = rect.Y;
            Width = rect.Width;
            Height = rect.Height;
        }
    }

    /// <summary>An audio track of the current service.</summary>
    public class AudioInformation
    {
        [Tag(0)]
        public LanguageCode multiSound;
        [Tag(1)]
        public AudioEncodeType decodeType;
        [Tag(2)]
        public AudioType audioType;
        [Tag(3)]
        public string audioName;
        [Tag(4)]
        public string apdPresentationName;
        [Tag(5)]
        public bool isAudioDescription;
        [Tag(6)]
        public bool isDialogueEnhancement;
        [Tag(7)]
        public bool isSpokenSubtitles;

        public bool IsAudioDescription() => isAudioDescription;
        public bool IsDialogueEnhancement() => isDialogueEnhancement;
        public bool IsSpokenSubtitles() => isSpokenSubtitles;
    }

    /// <summary>A hybrid subtitle track.</summary>
    public class HybridSBT
    {
        [Tag(0)]
        public uint index;
        [Tag(1)]
        public LanguageCode language;
        [Tag(2)]
        public SBTType sbtMode;
    }

    /// <summary>Details of the current video resolution.</summary>
    public class ResolutionInformation
    {
    }

    /// <summary>A teletext entry of a service.</summary>
    public class TTX
    {
    }

    /// <summary>The programme on air on a service.</summary>
    public class ProgramData
    {
    }

    /// <summary>A service provider (operator) of the service list.</summary>
    public class ServiceProvider
    {
    }

    /// <summary>A satellite of the satellite list.</summary>
    public class SatelliteData
    {
    }

    /// <summary>A transponder of a satellite.</summary>
    public class TransponderData
    {
    }

    /// <summary>
    /// What a signal carries beside its type, profile and screen: the service's value for the
    /// signal (e.g. the new service id of ChannelChanged).
    /// </summary>
    public class SignalData
    {
        internal long value;

        public SignalData(long value)
        {
            this.value = value;
        }
    }
}
