/*
 * Carries one Hybridcast event and three integer arguments to subscribers. The internal
 * constructor assigns all four public fields, so the -1 initializers are overwritten by whatever
 * the caller passes.
 */
using System;

using FSHybridcast = Tizen.TV.Broadcast.Hybridcast;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
    public class HybridcastEventArgs : EventArgs
    {
        internal HybridcastEventArgs(FSHybridcast.HybridcastEvent EventName, int param1, int param2, int param3)
        {
            this.EventName = EventName;
            this.param1 = param1;
            this.param2 = param2;
            this.param3 = param3;
        }

        public FSHybridcast.HybridcastEvent EventName;
        public int param1 = -1;
        public int param2 = -1;
        public int param3 = -1;
    }
}
