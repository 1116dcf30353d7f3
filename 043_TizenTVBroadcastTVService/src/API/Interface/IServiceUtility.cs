using AntennaMode = Tizen.TV.Broadcast.TVService.Types.AntennaMode;
using ChannelType = Tizen.TV.Broadcast.TVService.Types.ChannelType;
using CountryCode = Tizen.TV.Broadcast.TVService.Types.CountryCode;
using ServiceMode = Tizen.TV.Broadcast.TVService.Types.ServiceMode;
using ServiceOperatorSpecAnalogTag = Tizen.TV.Broadcast.TVService.Types.ServiceOperatorSpecAnalogTag;
using ServiceOperatorSpecTag = Tizen.TV.Broadcast.TVService.Types.ServiceOperatorSpecTag;
using ServiceProfile = Tizen.TV.Broadcast.TVService.Types.ServiceProfile;
using ServiceType = Tizen.TV.Broadcast.TVService.Types.ServiceType;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using TvMode = Tizen.TV.Broadcast.TVService.Types.TvMode;

namespace Tizen.TV.Broadcast.TVService.API.Interface
{
    /// <summary>
    /// Interface of Tizen.TV.Broadcast.TVService.API.Bridges.ServiceUtility (its public methods).
    /// </summary>
    public interface IServiceUtility
    {
        void IsTvsTerminated(ref bool isTerminated);
        ServiceProfile ServiceModeToServiceProfile(ServiceMode serviceMode);
        ServiceMode ServiceProfileToServiceMode(ServiceProfile serviceProfile);
        List<int> GetServiceTypes(TvMode tvMode, ServiceType serviceCategory);
        bool IsAnalogChannelType(ChannelType chType);
        bool IsDigitalChannelType(ChannelType chType);
        List<int> GetServiceProfiles(TvMode tvMode);
        List<int> GetChannelTypes(TvMode tvMode);
    }
}
