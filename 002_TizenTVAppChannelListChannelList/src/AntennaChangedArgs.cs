/*
 * Carries the new TV mode as event data when an antenna change is reported to subscribers.
 */
using Tizen.TV.Broadcast.TVService.Types;
using System;

namespace Tizen.TV.App.ChannelList.ChannelList
{
    public class AntennaChangedArgs : EventArgs
    {
        public AntennaChangedArgs(TvMode _tvmode)
        {
            tvMode = _tvmode;
        }
        public TvMode tvMode { get; set; }
    }
}
