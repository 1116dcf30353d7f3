using System;
using System.Collections.Generic;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.TVService.API.Interface
{
    /// <summary>
    /// Interface for Tizen.TV.Broadcast.TvService.API.SatelliteSettings
    /// </summary>
    /// \isstable{Some methods in this class were not implemented.}
    public interface ISatelliteSettings : IDisposable
    {
        /// <summary>
        /// selected reports whether the satellite is in the current selection for the given mode.
        /// </summary>
        int CheckSatelliteSelected(TVSHandle handle, TvMode tvMode, SatelliteId satelliteId, ref Boolean selected);

        int SelectSatellites(List<SatelliteId> satellites);
    }
}
