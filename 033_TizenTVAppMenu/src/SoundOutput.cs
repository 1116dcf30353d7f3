/*
 * Sound output destinations, each with an explicit number, so a name keeps the same integer when
 * cast or stored even if members are reordered.
 */
namespace Tizen.TV.App.Menu
{
    public enum SoundOutput
    {
        TvSpeaker = 0,
        ExternalSpeaker = 1 ,
        Receiver = 2,
        SoundShare = 3,
        MultiroomLink = 4,
        BluetoothHeadSet = 5,

        /// <summary>
        /// No member takes 6 or 7; numbering resumes at 8 here.
        /// </summary>
        TvDualReceiver = 8,
        TvDualExternal = 9,
        TvDualMultiRoom = 10,
        WallCenterModeExternalSpeaker = 11,
        WallCenterModeReceiver = 12,
        HeadPhone = 13,
        LineOut = 14,
        UsbHeadSet = 15,
        TVDualSoundFrame = 16,
        HDMIBass = 17,
        OpticalBass = 18,

        /// <summary>
        /// MaxType is 10000, well past the highest output value of 18, so it is not a count of the
        /// members.
        /// </summary>
        MaxType = 10000
    }
}
