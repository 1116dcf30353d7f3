using System;
using System.Collections.Generic;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Core;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.TVService.API.Interface
{
    /// <summary>
    /// Interface of Tizen.TV.Broadcast.TVService.API.Bridges.TunerControl (its public methods).
    /// </summary>
    public interface ITunerControl : IDisposable
    {
        int GetAntennaConnectionStatus(ref HashSet<AntennaConnectionStatus> connectionStatus);
        int GetSignalQuality(ref byte quality);
    }
}
