using System;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Core;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.TVService.API.Interface
{
    /// <summary>
    /// Interface of Tizen.TV.Broadcast.TVService.API.Bridges.ServiceOperatorSpecAppAnalog (its public methods).
    /// </summary>
    public interface IServiceOperatorSpecAppAnalog : IDisposable
    {
        bool Get(ServiceOperatorSpecAnalogTag tag, ref int value);
    }
}
