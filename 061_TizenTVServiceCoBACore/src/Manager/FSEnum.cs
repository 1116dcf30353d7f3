using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
    /// <summary>The TV service numbers that Core's service queries use: fields (CriteriaHelper
    /// Fetch/Where) and channel types (WhereIn of CHANNEL_TYPE).</summary>
    public static class FSEnum
    {
        /// <summary>The TV service's failure result.</summary>
        public const int ERROR = -1;

        public static class ServiceData
        {
            public const int CHANNEL_TYPE = (int)ServiceDataTag.CHANNEL_TYPE;
            public const int DELETED_SERVICE = (int)ServiceDataTag.Deleted;
            public const int FAV_NUMBER = (int)ServiceDataTag.FavoriteFlags;
            /// <summary>The network a TV Plus service came from (the antenna mode's number); the service keeps it after its own tags.</summary>
            public const int LAST_NETWORK_ID = 39;
        }

        public static class ChannelType
        {
            public const int TERRESTRIAL_ANALOG = (int)Tizen.TV.Broadcast.TVService.Types.ChannelType.ATV;
            public const int TERRESTRIAL_DIGITAL = (int)Tizen.TV.Broadcast.TVService.Types.ChannelType.DTV;
            public const int CABLE = (int)Tizen.TV.Broadcast.TVService.Types.ChannelType.CATV;
            public const int SATELLITE_ANALOG = (int)Tizen.TV.Broadcast.TVService.Types.ChannelType.Satellite;
            public const int SATELLITE_DIGITAL = (int)Tizen.TV.Broadcast.TVService.Types.ChannelType.SDTV;
            public const int TVPLUS = (int)Tizen.TV.Broadcast.TVService.Types.ChannelType.NETWORK_TVPLUS;
        }
    }
}
