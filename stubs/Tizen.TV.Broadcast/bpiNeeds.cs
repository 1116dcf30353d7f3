// Stand-in for the TV Plus on/off switch of the TV's hybridcast service (Tizen.TV.Broadcast.Hybridcast.TVPlus),
// used by CoBA Core (061) and the home components: the switch is kept in memory.
namespace Tizen.TV.Broadcast.Hybridcast.TVPlus
{
    public partial interface ITVPlus
    {
        private static bool tvPlusOn = true;

        /// <summary>Turns the TV Plus channels on or off.</summary>
        bool SetTVPlusOnOff(bool on)
        {
            tvPlusOn = on;
            return true;
        }
    }
}

// Stand-in for the recorder's control API (Tizen.TV.Broadcast.Pvr.ControlAPI) used by CoBA Core's TV service manager
// (061): no recorder exists here, so nothing is recording and a channel change is always available.
namespace Tizen.TV.Broadcast.Pvr
{
    public class ControlAPI
    {
        private static readonly ControlAPI instance = new ControlAPI();

        public static ControlAPI GetInstance() => instance;

        public int IsChChangeAvailableOnRecording(ulong serviceId, ref bool available)
        {
            available = true;
            return 0;
        }

        /// <summary>The services being recorded: none.</summary>
        public int GetRecordingServiceidList(ulong[] serviceIds, ref int count)
        {
            count = 0;
            return 0;
        }
    }
}
