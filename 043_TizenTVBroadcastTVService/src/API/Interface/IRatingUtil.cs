using System;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.TVService.API.Interface
{
    /// <summary>
    /// Interface for Tizen.TV.Broadcast.TvService.API.RatingUtil
    /// </summary>
    /// \isstable{Some methods in this class were not implemented.}
    public interface IRatingUtil : IDisposable
    {
        /// <param name="childLocked">[out] status of program rating</param>
        /// <returns>returns error code. Refer to ITvServiceError</returns>
        int FlagTempUnblockedValsalinChildLock(ref Boolean childLocked);
    }
}
