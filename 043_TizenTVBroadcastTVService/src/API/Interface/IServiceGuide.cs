using System;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.TVService.API.Interface
{
    /// <summary>
    /// Interface for Tizen.TV.Broadcast.TvService.API.ServiceGuide
    /// </summary>
    /// \isstable{Some methods in this class were not implemented.}
    public interface IServiceGuide : IDisposable
    {
        /// <summary>
        /// Fills the given program object; returns an error code.
        /// </summary>
        int GetPresentProgram(ulong serviceId, ProgramData program);
    }
}
