using System;
using System.Collections.Generic;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.TVService.API.Interface
{
    /// <summary>
    /// Interface for Tizen.TV.Broadcast.TvService.API.Satellite
    /// </summary>
    /// \isstable{Some methods in this class were not implemented.}
    public interface ISatellite : IDisposable
    {
        /// <summary>
        /// The results are added to the caller's list, which must not be null.
        /// </summary>
        int FindSatelliteList(CriteriaHelper criteria, List<SatelliteData> satellites);

        int FindTransponderList(CriteriaHelper criteria, ref List<TransponderData> transponders);
    }
}
