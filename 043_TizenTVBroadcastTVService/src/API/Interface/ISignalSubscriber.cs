using System.Collections.Generic;
using System;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.TVService.API.Interface
{
    /// <summary>
    /// Interface of Tizen.TV.Broadcast.TVService.API.Bridges.SignalSubscriber (its public methods).
    /// </summary>
    public interface ISignalSubscriber : IDisposable
    {
        int Subscribe(SignalType type, object pUserData, Profile profileid, ushort screenid);
        int Subscribe(SignalType type);
        int Unsubscribe(SignalType type, Profile profileid, ushort screenid);
        int Unsubscribe(SignalType type);
    }
}
