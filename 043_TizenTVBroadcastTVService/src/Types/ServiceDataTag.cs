namespace Tizen.TV.Broadcast.TVService.Types
{
    /// <summary>
    /// Field numbers of a service (channel) record, as ServiceData and CriteriaHelper send them.
    /// The numbers are shared with CriteriaField and with the service's database.
    /// </summary>
    public enum ServiceDataTag
    {
        ServiceType = 1,
        ServiceNumber = 2,
        Minor = 3,
        ServiceId = 4,
        CHANNEL_TYPE = 5,
        SD_TAGID_CHANNEL_TYPE = CHANNEL_TYPE,
        ServiceMode = 6,
        SourceId = 7,
        SatelliteID = 8,
        ServiceName = 9,
        SERVICE_NAME = ServiceName,
        OriginalServiceName = 10,
        FavoriteFlags = 11,
        IS_FAVORITE = 12,
        VirtualMajorNumber = 13,
        SlotOrder = 14,
        PresetIndex = 15,
        PtcNumber = 16,
        PmtPid = 17,
        AudioPidSelected = 18,
        Rating = 19,
        ParentalRatingRegionCode = 20,
        ServiceStreamType = 21,
        IsExternLocked = 22,
        IsPincodeLocked = 23,
        ChannelBlind = 24,
        ChannelHidden = 25,
        IS_REMEMBERED = 26,
        Deleted = 28,
        LockedMode = 29,
        LOCKED_TIME_START = 30,
        LOCKED_TIME_END = 31,
        SERVICE_MODIFIED = 32,
        IS_SCRAMBLED = 33,
        DYNAMIC_STATUS = 34,
        DOES_STREAM_CARRY_EMBEDDED_A3 = 35,
        A3_PRIVATE_VIDEO_IS_UNSAFE_NUMBER = 36,
        SVC_DATA_KIDS_RESTORE = 37,
        IsHybrid = 38,
        IsAdult = 52,
    }

    /// <summary>
    /// Fields a CriteriaHelper fetches, filters and sorts on (same numbers as ServiceDataTag).
    /// </summary>
    public enum CriteriaField
    {
        SERVICE_TYPE = ServiceDataTag.ServiceType,
        ServiceNumber = ServiceDataTag.ServiceNumber,
        ServiceId = ServiceDataTag.ServiceId,
        ServiceMode = ServiceDataTag.ServiceMode,
        SourceId = ServiceDataTag.SourceId,
        ServiceName = ServiceDataTag.ServiceName,
        OriginalServiceName = ServiceDataTag.OriginalServiceName,
        VirtualMajorNumber = ServiceDataTag.VirtualMajorNumber,
        SlotOrder = ServiceDataTag.SlotOrder,
        PresetIndex = ServiceDataTag.PresetIndex,
        PtcNumber = ServiceDataTag.PtcNumber,
        PmtPid = ServiceDataTag.PmtPid,
        AudioPidSelected = ServiceDataTag.AudioPidSelected,
        Rating = ServiceDataTag.Rating,
        ParentalRatingRegionCode = ServiceDataTag.ParentalRatingRegionCode,
        ServiceStreamType = ServiceDataTag.ServiceStreamType,
        IsExternLocked = ServiceDataTag.IsExternLocked,
        IsPincodeLocked = ServiceDataTag.IsPincodeLocked,
        ChannelBlind = ServiceDataTag.ChannelBlind,
        ChannelHidden = ServiceDataTag.ChannelHidden,
        REMEMBERED = ServiceDataTag.IS_REMEMBERED,
    }

    /// <summary>Order of a CriteriaHelper sort key.</summary>
    public enum SortOrder
    {
        Ascending = 0,
        Descending = 1,
    }

    namespace Criteria
    {
        /// <summary>Criteria tags by name (same numbers as ServiceDataTag).</summary>
        public enum CriteriaTag
        {
            ServiceType = ServiceDataTag.ServiceType,
        }
    }
}
