// Stand-in for the TV's player and sound-output extensions (Tizen.TV.Multimedia.Player with its stream control,
// Tizen.TV.Multimedia.Audio with the speaker selection). The speaker selection is kept in memory: the value set is
// the value read, and a change raises speakerChanged.
using System;

namespace Tizen.TV.Multimedia
{
    public class Player : Tizen.Multimedia.Player
    {
        public bool IsLooping { get; set; }
        public string ApplicationId { get; private set; }
        public StreamControl StreamControl { get; } = new StreamControl();

        public void SetApplicationId(string appId) => ApplicationId = appId;

        public void SetDisplayRotation(Tizen.Multimedia.Rotation rotation) => DisplaySettings.Rotation = rotation;
    }

    public class StreamControl
    {
        public VideoStreamControl Video { get; } = new VideoStreamControl();
        public AudioStreamControl Audio { get; } = new AudioStreamControl();
    }

    public class VideoStreamControl
    {
        public bool UsesAlternativeResource { get; private set; }
        public void UseAlternativeResource() => UsesAlternativeResource = true;
    }

    public class AudioStreamControl
    {
        public bool IsActive { get; private set; } = true;
        public void Deactivate() => IsActive = false;
    }

    public enum SoundTvOutputRoute
    {
        None = 0,
        SoundTvOutputRouteNone = None,
        InternalSpeaker = 1,
        SoundTvOutputRouteSpeaker = InternalSpeaker,
        ALL_SPEAKER = 2,
        TvSpeakersAndHeadphone = 3,
        SoundTvOutputRouteHphone = 4,
        Receiver = 5,
        SoundTvOutputRouteAmplifier = Receiver,
        ReceiverArc = 6,
        Hdmi = 7,
        SoundTvOutputRouteExternal = 8,
        BluetoothAudio = 9,
        SoundTvOutputRouteBT = BluetoothAudio,
        BluetoothMediaHeadset = 10,
        BluetoothMediaSpk = 11,
        SoundTvOutputRouteUSB = 12,
        SpdifWithHpBypass = 13,
        Telecom = 14,
        BD = 15,
        CenterSpeakerMode = 16,
        CenterSpeakerOffMode = 17,
        SoundTvOutputRouteHome = 18,
        SoundTvOutputRouteMovie = 19,
        SoundTvOutputRouteNews = 20,
        SoundTvOutputRouteStudio = 21,
        // The routes the quick settings (007) name.
        SoundTvOutputExtReceiver = Receiver,
        SoundTvOutputMultiRoom = 22,
        SoundTvOutputBTLowLatency = 23,
    }

    public class SpeakerSelectionChangeEvent : EventArgs
    {
        public SpeakerSelectionChangeEvent(SoundTvOutputRoute route) { Route = route; }
        public SoundTvOutputRoute Route { get; }
    }

    public static class Audio
    {
        private static SoundTvOutputRoute speaker = SoundTvOutputRoute.InternalSpeaker;

        public static event EventHandler<SpeakerSelectionChangeEvent> speakerChanged;

        public static bool MasterMute { get; private set; }

        public static int SoundManagerGetSpeakerSelection(ref SoundTvOutputRoute route)
        {
            route = speaker;
            return 0;
        }

        public static int SoundManagerSetSpeakerSelection(SoundTvOutputRoute route)
        {
            bool changed = speaker != route;
            speaker = route;
            if (changed)
            {
                speakerChanged?.Invoke(null, new SpeakerSelectionChangeEvent(route));
            }
            return 0;
        }

        public static int SoundManagerSetMasterMute(bool mute)
        {
            MasterMute = mute;
            return 0;
        }
    }
}
