using System;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Core;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.TVService.API.Interface
{
    /// <summary>
    /// Interface of Tizen.TV.Broadcast.TVService.API.Bridges.ServiceOperatorSpecApp (its public methods).
    /// </summary>
    public interface IServiceOperatorSpecApp : IDisposable
    {
        bool Get(ServiceOperatorSpecTag tag, ref int value);
    }
}
