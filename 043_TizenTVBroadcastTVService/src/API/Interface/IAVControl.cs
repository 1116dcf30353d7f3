using System;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.TVService.API.Interface
{
    /// <summary>
    /// Interface for Tizen.TV.Broadcast.TvService.API.AVControl
    /// </summary>
    /// \isstable{Some methods in this class were not implemented.}
    public interface IAVControl : IDisposable
    {
        // Tizen 2.4
        /// <returns>returns error code. Refer to ITvServiceError</returns>
        /// <param name="langCode">language code of current audio language</param>
        /// <param name="index">index of current audio language</param>
        int GetCurrentAudioInfo(ref LanguageCode langCode, ref Int32 index);

        // Tizen 2.4
        /// <returns>returns error code. Refer to ITvServiceError</returns>
        /// <param name="index">index of written audio list</param>
        /// <param name="audio">AudioInformation instance. Refer to IDataTypes.AudioInformation</param>
        int GetPreferredAudio(ref UInt32 index, AudioInformation audio);

        /// <returns>returns error code. Refer to ITvServiceError</returns>
        /// <param name="resolution">display resolution</param>
        /// <param name="resolutionInformation">resolution Information instance. Refer to IDataTypes.ResolutionInformation</param>
        int GetResolution(ref Resolution resolution, ResolutionInformation resolutionInformation);

        // Tizen 2.4
        /// <param name="onoff">video mute on/off</param>
        /// <returns>returns error code. Refer to ITvServiceError</returns>
        int MuteVideo(Int32 onoff);

        // Tizen 2.4
        /// <param name="onoff">audio mute on/off</param>
        /// <returns>returns error code. Refer to ITvServiceError</returns>
        int MuteAudio(Int32 onoff);

        /// <returns>returns error code. Refer to ITvServiceError</returns>
        int MuteVideo(Int32 onoff, MuteMode muteMode);

        /// <returns>returns error code. Refer to ITvServiceError</returns>
        int MuteAudio(Int32 onoff, MuteMode muteMode);

        // Tizen 2.4
        /// <param name="index">index of audio language to be selected</param>
        /// <returns>returns error code. Refer to ITvServiceError</returns>
        int SetCurrentAudioByIndex(Int32 index);

        /// <returns>returns error code. Refer to ITvServiceError</returns>
        int GetRatingLockState(ref Boolean lockState);

        /// <summary>
        /// Returns an error code; isLocked is set only on success.
        /// </summary>
        int GetATSC3ServiceCertWatchStatus(ref Boolean isLocked);

        int GetATSC3CertificateIgnoreFlag(ref Boolean isIgnored);

        /// <param name="avStatus">AV status. Refer to IDataTypes.AVStatus</param>
        /// <returns>returns error code. Refer to ITvServiceError</returns>
        int GetAVStatus(ref AVStatus avStatus);

        /// <returns>returns error code. Refer to ITvServiceError</returns>
        int ReapplyResolution();

        /// <summary>
        /// Calls must be paired with EndExclusiveAVSession.
        /// </summary>
        int StartExclusiveAVSession();

        int EndExclusiveAVSession();

        /// <param name="encodeType">audio encoding type: AudioEncodeType</param>
        int GetAudioFormat(ref AudioEncodeType encodeType);
    }
}
