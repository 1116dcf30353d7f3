using static Tizen.Log;

namespace Tizen.TV.Broadcast.TVService.Types
{
    /// <summary>
    /// ZoomSharingAvailableType
    /// </summary>
    public enum ZoomSharingAvailableType
    {
        /// <summary>
        /// Zoom sharing is not available. (It can be displayed now. But, maybe it will not be displayed in the future) 
        /// </summary>
        ZoomSharingNotAvailable = 0,

        /// <summary>
        /// Zoom available (sharing unavailable).
        /// </summary>
        ZoomAvailable = 1,

        /// <summary>
        /// Sharing available (but zoom unavailable)
        /// </summary>
        SharingAvailable = 2,

        /// <summary>
        /// Zoom sharing available.
        /// </summary>
        ZoomSharingAvailable = 3
    }
}
