/*
 * Declares three plain value structs that each carry a pair id and a name, along with an item
 * duration, a current time position, or a playing state and stop reason.
 */
using Tizen.Multimedia;
using Tizen.Multimedia.Remoting;
using TextResources;

namespace Tizen.TV.Service.MyContents
{
    public struct DmrNotifyDurParam
    {
        public int itemDuration;
        public string name;
        public string dmrPairId;
    }

    public struct DmrNotifyCurParam
    {
        public string dmrPairId;
        public string name;
        public int timePosition;
    }

    public struct DmrNotifyStopParam
    {
        public string dmrPairId;
        public string name;
        public int playingState;
        public int stoppedReason;
    }
}
