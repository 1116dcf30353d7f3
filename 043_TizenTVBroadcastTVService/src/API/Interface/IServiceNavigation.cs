using System.Collections.Generic;
using System;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Core;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.TVService.API.Interface
{
    /// <summary>
    /// Interface of Tizen.TV.Broadcast.TVService.API.Bridges.ServiceNavigation (its public methods).
    /// </summary>
    public partial interface IServiceNavigation : IDisposable
    {
        int GetTvMode(TvMode tvMode);
        int SetTvMode(TvMode tvMode, string appID = "NoAppId");
        int SetTvMode(TvMode tvMode, ulong serviceId, string appID);
        int SetTvModeInfo(TvMode tvMode, bool cacheOnly);
        int ResetCurrentServiceInfo();
        int GetCurrentServiceInfo(TvMode tvMode, CriteriaHelper fetchCriteria, ServiceData service);
        int GetCurrentServiceInfo(CriteriaHelper fetchCriteria, ServiceData service);
        int GetServiceList(CriteriaHelper criteria, List<ServiceData> services, TvMode tvMode, ServiceListType serviceListType, bool includeDefaultCurrent);
        int GetServiceList(CriteriaHelper criteria, List<ServiceData> services);
        int GetServiceCount(CriteriaHelper criteria, ref Int32 count, TvMode tvMode, ServiceListType serviceListType);
        int GetServiceCount(CriteriaHelper criteria, ref Int32 count);
        int GetLatestRFService(ref ulong serviceId, TvMode tvMode);
        int GetLatestTvPlusService(ref ulong serviceId, TvMode tvMode);
        int SetService(ulong serviceId, ServiceChangeDirection changeDirection = ServiceChangeDirection.None, bool cacheOnly = false, string appID = "NoAppId");
        int SetServiceWithoutChangingServiceInfo(ulong serviceId, bool retainUnlocked);
        int GetStartService(ref ulong serviceId, ref Source source);

        // The service list and count for a TV mode in the displayable list.
        int GetServiceList(CriteriaHelper criteria, List<ServiceData> services, TvMode tvMode) =>
            GetServiceList(criteria, services, tvMode, ServiceListType.Displayable, false);

        int GetServiceCount(CriteriaHelper criteria, ref Int32 count, TvMode tvMode) =>
            GetServiceCount(criteria, ref count, tvMode, ServiceListType.Displayable);
    }
}
