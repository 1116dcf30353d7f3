using System;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.TVService.API.Interface
{
    /// <summary>
    /// Interface for Tizen.TV.Broadcast.TvService.API.DataControl
    /// </summary>
    /// \isstable{Some methods in this class were not implemented.}
    public interface IDataControl : IDisposable
    {
        /// <param name="mode">caption display mode: CaptionDataMode (CC-on/off during mainpicture hold)</param>
        /// <returns> returns error code. Refer to ITvServiceError</returns>
        int GetCaptionDataMode(ref CaptionDataMode mode);

        // Tizen 2.4
        /// <param name="index">index of current Hybrid SBT in list (0xFF indicates no Hybrid SBT)</param>
        /// <returns>returns error code. Refer to ITvServiceError</returns>
        int SetCurrentHybridSBT(UInt32 index);

        // Tizen 2.4
        /// <param name="language">language code of current Hybrid SBT</param>
        /// <param name="index">index of current Hybrid SBT in list (0xFF indicates no Hybrid SBT)</param>
        /// <returns>returns error code. Refer to ITvServiceError</returns>
        int GetCurrentHybridSBT(ref LanguageCode language, ref UInt32 index);

        /// <returns>returns error code. Refer to ITvServiceError</returns>
        int CheckCaptionExist(ref Boolean exist);
    }
}
