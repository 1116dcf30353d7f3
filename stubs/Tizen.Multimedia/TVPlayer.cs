// Stand-in for the TV's player and sound-output extensions (Tizen.TV.Multimedia.Player with its stream control,
// Tizen.TV.Multimedia.Audio with the speaker selection). The speaker selection is kept in memory: the value set is
// the value read, and a change raises speakerChanged. A Bluetooth speaker's connection moves it, as the sound system
// does: the A2DP bit of the Bluetooth device-state key (vconf memory/bluetooth/device) switches the selection to
// Bluetooth audio, and its clearing switches a Bluetooth selection back to the TV speaker.
using System;
using System.Runtime.InteropServices;

namespace Tizen.TV.Multimedia
{
    public class Player : Tizen.Multimedia.Player
    {
        public bool IsLooping { get; set; }
        public string ApplicationId { get; private set; }
        public StreamControl StreamControl { get; } = new StreamControl();

        public void SetApplicationId(string appId) => ApplicationId = appId;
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

    /// <summary>
    /// The sound output routes in the numbering the callers cast to and from (the quick settings' SoundOutput: TV
    /// speaker 0, optical 1, receiver 2, network speaker 4, Bluetooth 5, headphone 13, USB 15; the routes 1-4 and
    /// 8-10 are external speakers). Routes no caller numbers have values of their own outside these.
    /// </summary>
    public enum SoundTvOutputRoute
    {
        None = -1,
        SoundTvOutputRouteNone = None,
        InternalSpeaker = 0,
        SoundTvOutputRouteSpeaker = InternalSpeaker,
        ALL_SPEAKER = 22,
        TvSpeakersAndHeadphone = 23,
        SoundTvOutputRouteHphone = 13,
        Receiver = 2,
        SoundTvOutputRouteAmplifier = Receiver,
        ReceiverArc = 24,
        Hdmi = Receiver,
        SoundTvOutputRouteExternal = 1,
        BluetoothAudio = 5,
        SoundTvOutputRouteBT = BluetoothAudio,
        BluetoothMediaHeadset = 6,
        BluetoothMediaSpk = 7,
        SoundTvOutputRouteUSB = 15,
        SpdifWithHpBypass = 25,
        Telecom = 26,
        BD = 27,
        CenterSpeakerMode = 12,
        CenterSpeakerOffMode = 11,
        SoundTvOutputRouteHome = 28,
        SoundTvOutputRouteMovie = 29,
        SoundTvOutputRouteNews = 30,
        SoundTvOutputRouteStudio = 31,
        // The routes the quick settings (007) name.
        SoundTvOutputExtReceiver = Receiver,
        SoundTvOutputMultiRoom = 4,
        SoundTvOutputBTLowLatency = 32,
    }

    public class SpeakerSelectionChangeEvent : EventArgs
    {
        public SpeakerSelectionChangeEvent(SoundTvOutputRoute route) { Route = route; }
        public SoundTvOutputRoute Route { get; }
    }

    public static class Audio
    {
        private static SoundTvOutputRoute speaker = SoundTvOutputRoute.InternalSpeaker;

        private const string BtDeviceKey = "memory/bluetooth/device";
        private const int BtDeviceA2dpConnected = 0x04;
        private delegate void VconfCallback(IntPtr node, IntPtr data);
        private static readonly VconfCallback onBtDevice = OnBtDevice;

        [DllImport("/usr/lib/libvconf.so.0")]
        private static extern int vconf_notify_key_changed(string key, VconfCallback callback, IntPtr data);

        [DllImport("/usr/lib/libvconf.so.0")]
        private static extern int vconf_get_int(string key, out int value);

        static Audio()
        {
            vconf_notify_key_changed(BtDeviceKey, onBtDevice, IntPtr.Zero);
        }

        private static void OnBtDevice(IntPtr node, IntPtr data)
        {
            vconf_get_int(BtDeviceKey, out int state);
            if ((state & BtDeviceA2dpConnected) != 0)
            {
                SoundManagerSetSpeakerSelection(SoundTvOutputRoute.BluetoothAudio);
            }
            else if (speaker == SoundTvOutputRoute.BluetoothAudio)
            {
                SoundManagerSetSpeakerSelection(SoundTvOutputRoute.InternalSpeaker);
            }
        }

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
