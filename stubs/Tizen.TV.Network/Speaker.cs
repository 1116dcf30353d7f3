// Stand-in for the TV's network-speaker manager (Tizen.TV.Network.Speaker.AcmApi): the multi-room speakers found on
// the network. None is found here: the service is up, network speakers are enabled, the list is empty.
using System;

namespace Tizen.TV.Network.Speaker
{
    public class NamServiceEvent : EventArgs
    {
        public int EventType { get; set; }
    }

    public static class AcmApi
    {
        public struct NetSpkListInfo
        {
            public int m_nID;
            public int m_nSelected;
            public string m_strListName;
            public string m_strSpeakerType;
        }

        public static event EventHandler<NamServiceEvent> NamServiceNotify;

        public static bool bisAcmServiceLaunched() => true;
        public static bool FlagEnableNetworkSpeaker() => true;
        public static bool CanCancelMultiroomLink() => true;
        public static int GetLastConnectSatIdx() => -1;
        public static int GetSpksConnectionTypeByID(int id) => -1;

        public static NetSpkListInfo[] GetNetSpkListInfo(out int count)
        {
            count = 0;
            return new NetSpkListInfo[0];
        }
    }
}
