/*
 * Declares per-service queries keyed by a UInt64 service id. Each returns an int status and
 * reports either through ref parameters or by filling an object passed in.
 */
using System;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.TVService.API.Interface
{
    /// <summary>
    /// Interface for Tizen.TV.Broadcast.TvService.API.ServiceDataAux
    /// </summary>
    /// \isstable{Some methods in this class were not implemented.}
    public interface IServiceDataAux : IDisposable
    {
        int SizeOfAudio(UInt64 serviceId, ref UInt32 size);

        int GetAudio(UInt64 serviceId, UInt32 index, AudioInformation audio);

        int SizeOfHybridSBT(UInt64 serviceId, ref UInt32 size);

        /// <summary>
        /// The language comes back by ref, while hybridSbt is filled in place.
        /// </summary>
        int GetHybridSBT(UInt64 serviceId, UInt32 index, ref LanguageCode language, HybridSBT hybridSbt);

        // tizen 2.4
        int GetTTX(UInt64 serviceId, UInt32 index, ref TTX ttx);

        int CheckHardOfHearingSBT(UInt64 serviceId, ref bool exist);

        int CheckAudioDescription(UInt64 serviceId, ref bool exist);
    }
}
