/*
 * Declares service-list operations that mostly take a CriteriaHelper filter and return an int
 * status. Results come back either through ref parameters, which let an implementation replace the
 * caller's list or dictionary, or by filling an object the caller passes in.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.TVService.API.Interface
{
    /// <summary>
    /// Interface for Tizen.TV.Broadcast.TvService.API.Service
    /// </summary>
    /// \isstable{Some methods in this class were not implemented.}
    public interface IService : IDisposable
    {
        int FindServiceList(CriteriaHelper criteria, ref List<ServiceData> services);

        int FindService(CriteriaHelper criteria, ServiceData service, bool onlyStored = true);

        int GetServiceCount(CriteriaHelper criteria, ref Int32 count);

        int InsertServiceList(List<ServiceData> services);

        int DeleteServiceList(CriteriaHelper criteria, bool forceDelete = false);

        int UpdateServiceList(List<ServiceData> services);

        /// <remarks>not applicable to Radio and Data services</remarks>
        int GetFavorites(ulong serviceId, ref Dictionary<byte, bool> favorites);

        int GetProviderList(CriteriaHelper criteria, ref List<ServiceProvider> providers);

        int CopyServiceList(Dictionary<UInt64, UInt16> services);

        int ReorderDigitalServices(TvMode tvMode, UInt16 startMajor);

        int UpdateFavorites(List<Tuple<ulong, bool>> services, byte fav);

        /// <summary>
        /// If targetPos is an int, such as a literal, overload resolution picks the Int32 overload
        /// below; a UInt16 variable picks this one.
        /// </summary>
        int MoveFavorites(List<UInt64> services, UInt16 targetPos, byte fav, TvMode tvMode);

        int MoveFavorites(List<UInt64> services, Int32 targetPos, Byte fav, TvMode tvMode);

        int NotifyServiceListUpdateByApp();
    }
}
