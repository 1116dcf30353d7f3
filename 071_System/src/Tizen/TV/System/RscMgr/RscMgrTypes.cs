using System;

namespace Tizen.TV.System.RscMgr
{
    /// <summary>Resource categories whose state changes can be subscribed to.</summary>
    public enum RmRscCategory
    {
        RmVideoResource = 0,
        RmVideoVpuResource = 1,
        RmVideoMain = 2,
        RmVideoSub = 3,
        RmGraphicVideoScale = 4,
    }

    /// <summary>The state of one hardware resource.</summary>
    public enum RmResourceState
    {
        RmResourceStateReleased = 0,
        RmResourceStateAcquiredByHighPriority = 1,
        RmResourceStateNotAvailable = 2,
    }

    /// <summary>Hardware resources by device id.</summary>
    public enum RmDevice
    {
        RmDeviceSubScaler1 = 18,
    }

    /// <summary>The largest resolution a resource handles, in increasing order.</summary>
    public enum RmResolution
    {
        Unknown = -1,
        NHD = 6,
    }

    /// <summary>The largest sampling format a resource handles.</summary>
    public enum RmSamplingFormat
    {
        Unknown = -1,
    }

    /// <summary>A resource conflict: the conflict handle and the data given at subscription.</summary>
    public class RscManConflictEventArgs : EventArgs
    {
        public IntPtr rm_conflict_resource_h { get; internal set; }

        public IntPtr UserData { get; internal set; }
    }
}
