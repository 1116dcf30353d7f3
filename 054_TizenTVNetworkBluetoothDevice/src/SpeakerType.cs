/*
 * Speaker kinds with explicit numbers; zero stands for disconnected.
 */
namespace Tizen.TV.Network.BluetoothDevice
{
    public enum SpeakerType
    {
        Disconnected = 0,
        BluetoothSpeaker = 1,
        QuavilorSoundBarWithSoundMode = 2,
        QuavilorSoundBarWithoutSoundMode = 3,
    };
}
