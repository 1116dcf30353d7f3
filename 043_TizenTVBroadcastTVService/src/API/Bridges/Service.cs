using System;
using System.Collections.Generic;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Core;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.TVService.API.Bridges
{
    // This class provides a bridge to Service Interface.
    // It enables Service in TVService Layer to use Service in
    // TVService Application.
    internal class Service : TVSDisposable, IService
    {
        // internal variable.
        private TVServiceAPIConnection tvsConnection = null;
        // A string for interface to communicate with.
        private string interfaceName = "com.quavilor.IService";

        // This constructor.
        // Psram: handle to tvservice connection instance.
        internal Service(TVServiceAPIConnection pTVSConnection)
        {
            // Instantiating tvsConnection.
            tvsConnection = pTVSConnection;
            // Calling waitCreateInterface() to wait until dbusclient is created.
            tvsConnection.WaitForCreateInterface(interfaceName);
            // Runs only after WaitForCreateInterface returns, so every method below can assume the
            // interface exists.
            Logger.Debug("Service -> interface ready");
        }

        // Method to find service and fill in service class.
        // Param criteria: service criteria to find.
        // Param service: service class to be filled.
        // Param onlyStored: false, means finding services even if it is not stored in S/W database
        //                                           true, vice versa.
        // Return status of service API execution.
        unsafe public int FindService(CriteriaHelper criteria, ServiceData service, bool onlyStored)
        {
            // Initializing rtn.
            int rtn = -1;

            // Instantiating MarshalHelperProxy.
            MarshalHelperProxy tMarshalHelperProxy = new MarshalHelperProxy();
            // Pushing rtn as output value be passed.
            tMarshalHelperProxy.PushOut(new ValueWrapper((void*)&rtn, rtn.GetType()));
            // Pushing criteria as <c>ref</c> input value.
            tMarshalHelperProxy.PushIn(criteria);

            // Pushing service as <c>ref</c> output value.
            tMarshalHelperProxy.PushOut(service);
            // Pushing onlyStored as input value.
            tMarshalHelperProxy.PushIn(onlyStored);

            // Validating Run() execution of tMarshalHelperProxy.
            if (!tMarshalHelperProxy.Run(tvsConnection, interfaceName, "FindService", (int)FunctionCode.FindService, false))
            {
                // rtn is logged before the reset so the value left by the service is still
                // visible.
                Logger.Error("Fail: Run(onlyStored=" + onlyStored + ") rtn=" + rtn);
                // Run may have failed before or after the service wrote rtn, so it is forced back
                // to -1 to give callers one failure value.
                rtn = -1;
            }
            else
            {
                // On success rtn is the service's own status and is passed back unchanged; it may
                // still be nonzero.
                Logger.Info("Run(onlyStored=" + onlyStored + ") returned: rtn="
                    + rtn);
            }

            // Terminating pMarshalHelper.
            tMarshalHelperProxy.Destroy();
            // Returning rtn.
            return rtn;
        }

        // Method to find services and fill in services class.
        // Param criteria: services criteria to find.
        // Param services: services class to be filled.
        // Return status of service API execution.
        unsafe public int FindServiceList(CriteriaHelper criteria, ref List<ServiceData> services)
        {
            // Initializing rtn.
            int rtn = -1; 
            // A fresh list receives the results so the caller's list is replaced only on success;
            // on failure the caller keeps whatever it passed in.
            List<ServiceData> tiServices = new List<ServiceData>();

            // Instantiating MarshalHelperProxy.
            MarshalHelperProxy tMarshalHelperProxy = new MarshalHelperProxy();
            // Pushing rtn as output value be passed.
            tMarshalHelperProxy.PushOut(new ValueWrapper((void*)&rtn, rtn.GetType()));
            // Pushing criteria as input value.
            tMarshalHelperProxy.PushIn(criteria);
            // Pushing tiServices as output value.
            tMarshalHelperProxy.PushOut(tiServices);
            // Validating Run() execution of tMarshalHelperProxy.
            if (!tMarshalHelperProxy.Run(tvsConnection,interfaceName, "FindServiceList", (int)FunctionCode.FindServiceList,false))
            {
                Logger.Error("Fail: Run() rtn=" + rtn);
                // Reset to -1 so a partly written rtn is never returned as a result.
                rtn = -1;
            }
            else
            {
                // The caller's reference is swapped for the filled list instead of being appended
                // to, so any earlier contents are dropped.
                services = tiServices;
                // services is the filled list here, so Count reflects what the service returned.
                Logger.Info("Run() returned: rtn=" + rtn + " services.Count=" + services.Count);
            }

            // Terminating pMarshalHelper.
            tMarshalHelperProxy.Destroy();
            // Returning rtn.
            return rtn;
        }

        // Method to return the number of serviecs that matches searching criteria
        // param criteria: search criteria
        // param Count: the number of services matching criteria
        // return If this function succeeds, return value is TVSErrorNone(0)
        //        If this function fails, return value is -1.
        unsafe public int GetServiceCount(CriteriaHelper criteria, ref int Count)
        {
            // Initializing rtn.
            int rtn = -1;
            // Instantiating MarshalHelperProxy.
            MarshalHelperProxy tMarshalHelperProxy = new MarshalHelperProxy();
            // Pushing rtn as output value be passed.
            tMarshalHelperProxy.PushOut(new ValueWrapper((void*)&rtn, rtn.GetType()));
            // Pushing criteria as input value.
            tMarshalHelperProxy.PushIn(criteria);
            // Pushing Count as output value.
            int tCount = 0;
            // The pointer refers to a stack local that Run writes into, so it is only valid until
            // this method returns; the type passed is int, which matches tCount.
            tMarshalHelperProxy.PushOut(new ValueWrapper((void*)&tCount, rtn.GetType()));
            // Validating Run() execution of tMarshalHelperProxy.
            if (!tMarshalHelperProxy.Run(tvsConnection, interfaceName, "GetServiceCount", (int)FunctionCode.GetServiceCount, false))
            {
                Logger.Error("Fail: Run() rtn=" + rtn);
                // Any value the service may have left in rtn is discarded so failure always reads
                // as -1.
                rtn = -1;
            }
            else
            {
                // Count is left untouched when Run fails, so callers must check the return value
                // before using it.
                Count = tCount;
                Logger.Info("Run() returned: Count=" + Count + ", rtn=" + rtn);
            }
            // Terminating pMarshalHelper.
            tMarshalHelperProxy.Destroy();
            // Returning rtn.
            return rtn;
        }

        // Method to insert service list into TV memory database.
        // Param services: service list to be added.
        // Return status of service API execution.
        unsafe public int InsertServiceList(List<ServiceData> services)
        {
            // Dereferences services before any call, so a null list throws here instead of
            // returning -1.
            Logger.Debug("services.Count=" + services.Count);

            // -1 stays the result unless the service overwrites it through the pointer pushed
            // next.
            int rtn = -1;

            // Instantiating MarshalHelperProxy.
            MarshalHelperProxy tMarshalHelperProxy = new MarshalHelperProxy();
            // Pushing rtn as output value be passed.
            tMarshalHelperProxy.PushOut(new ValueWrapper((void*)&rtn, rtn.GetType()));
            // Pushing services as input value.
            tMarshalHelperProxy.PushIn(services);

            // Validating Run() execution of tMarshalHelperProxy.
            if (!tMarshalHelperProxy.Run(tvsConnection,interfaceName, "InsertServiceList", (int)FunctionCode.InsertServiceList,false))
            {
                Logger.Error("Fail: Run() rtn=" + rtn);
                // Forced to -1 so failure never looks like a service status.
                rtn = -1;
            }
            else
            {
                Logger.Info("Run() returned: rtn=" + rtn);
            }

            // Terminating pMarshalHelper.
            tMarshalHelperProxy.Destroy();
            // Returning rtn.
            return rtn;
        }

        // Method to delete service list from TV memory database.
        // Param criteria: service criteria to be deleted.
        // Param forceDelete: true to be deleted even if it has MHEG channels.
        //                                false, vice versa.
        // Return status of service API execution.
        #region public int DeleteServiceList(services)
        unsafe public int DeleteServiceList(CriteriaHelper criteria, Boolean forceDelete)
        {
            // Initializing rtn.
            int rtn = -1;

            // Instantiating MarshalHelperProxy.
            MarshalHelperProxy tMarshalHelperProxy = new MarshalHelperProxy();
            // Pushing rtn as output value be passed.
            tMarshalHelperProxy.PushOut(new ValueWrapper((void*)&rtn, rtn.GetType()));
            // Pushing criteria as input value.
            tMarshalHelperProxy.PushIn(criteria);
            // Pushing forceDelete as input value.
            tMarshalHelperProxy.PushIn(forceDelete);

            // Validating Run() execution of tMarshalHelperProxy.
            if (!tMarshalHelperProxy.Run(tvsConnection,interfaceName, "DeleteServiceList", (int)FunctionCode.DeleteServiceList,false))
            {
                Logger.Error("Fail: Run(forceDelete=" + forceDelete + ") rtn=" + rtn);
                // Failure always comes back as -1 whatever rtn held.
                rtn = -1;
            }
            else
            {
                Logger.Info("Run(forceDelete=" + forceDelete + ") returned: rtn=" + rtn);
            }

            // Terminating pMarshalHelper.
            tMarshalHelperProxy.Destroy();
            // Returning rtn.
            return rtn;
        }
        #endregion

        // Method to update service list that are in TV memory database.
        // Param services: service list to be updated.
        // Return status of service API execution.
        unsafe public int UpdateServiceList(List<ServiceData> services)
        {
            // A null list throws here before anything is sent.
            Logger.Debug("services.Count=" + services.Count);

            // Initializing rtn.
            int rtn = -1;

            // Instantiating MarshalHelperProxy.
            MarshalHelperProxy tMarshalHelperProxy = new MarshalHelperProxy();
            // Pushing rtn as output value be passed.
            tMarshalHelperProxy.PushOut(new ValueWrapper((void*)&rtn, rtn.GetType()));
            // Pushing services as input value.
            tMarshalHelperProxy.PushIn(services);
            // These two debug lines bracket the blocking remote call so its duration can be seen
            // in the log.
            Logger.Debug("before run");
            // Validating Run() execution of tMarshalHelperProxy.
            if (!tMarshalHelperProxy.Run(tvsConnection, interfaceName, "UpdateServiceList", (int)FunctionCode.UpdateServiceList,false))
            {
                Logger.Error("Fail: Run() rtn=" + rtn);
                // Failure always comes back as -1 whatever rtn held.
                rtn = -1;
            }
            else
            {
                Logger.Info("Run() returned: rtn=" + rtn);
            }
            // Logged on both paths, after success or failure.
            Logger.Debug("after run"); 
            // Terminating pMarshalHelper.
            tMarshalHelperProxy.Destroy();
            // Returning rtn.
            return rtn;
        }

        // Method to get favorites flag for bookmarking services.
        // Param serviceId: identification for services.
        // Param favorites: favorites flag for bookmarking service
        // Return status of service API execution.
        unsafe public int GetFavorites(ulong serviceId, ref Dictionary<byte, bool> favorites)
        {
            // Only the id is logged; the result comes back through the dictionary pushed below.
            Logger.Debug("serviceId=" + serviceId);

            // Initializing rtn.
            int rtn = -1;

            // Instantiating MarshalHelperProxy.
            MarshalHelperProxy tMarshalHelperProxy = new MarshalHelperProxy();
            // Pushing rtn as output value be passed.
            tMarshalHelperProxy.PushOut(new ValueWrapper((void*)&rtn, rtn.GetType()));
            // Pushing serviceId as input value.
            tMarshalHelperProxy.PushIn(serviceId);
            // Pushing favorites as output value.
            Dictionary<byte, bool> tFavorites = new Dictionary<byte, bool>();
            // Keys are favourite list numbers as bytes, each mapped to whether the service is in
            // that list.
            tMarshalHelperProxy.PushOut(tFavorites);

            // Validating Run() execution of tMarshalHelperProxy.
            if (!tMarshalHelperProxy.Run(tvsConnection,interfaceName, "GetFavorites", (int)FunctionCode.GetFavorites,false))
            {
                Logger.Error("Fail: Run() rtn=" + rtn);
                // Failure always comes back as -1 whatever rtn held.
                rtn = -1;
            }
            else
            {
                // Favorites is replaced only on success; on failure the caller's dictionary is
                // left as it was.
                favorites = tFavorites;
                Logger.Info("Run() returned: rtn=" + rtn + " favorites.Count=" + favorites.Count);
            }

            // Terminating pMarshalHelper.
            tMarshalHelperProxy.Destroy();
            // Returning rtn.
            return rtn;
        }

        // Method to get the list of service providers.
        // Param criteria : search criteria
        // Param providers :  List of providers
        // Return status of service API execution.
        #region public int GetProviderList(CriteriaHelper criteria, ref List<ServiceProvider> providers)
        unsafe public int GetProviderList(CriteriaHelper criteria, ref List<ServiceProvider> providers)
        {
            // Takes no arguments to log; the empty message only marks entry.
            Logger.Debug("");

            // Initializing rtn.
            int rtn = -1;

            // Instantiating MarshalHelperProxy.
            MarshalHelperProxy tMarshalHelperProxy = new MarshalHelperProxy();
            // Pushing rtn as output value be passed.
            tMarshalHelperProxy.PushOut(new ValueWrapper((void*)&rtn, rtn.GetType()));
            // Pushing criteria as input value.
            tMarshalHelperProxy.PushIn(criteria);

            // Pushing providers as output value.
            List<ServiceProvider> tProviders = new List<ServiceProvider>();
            // Pushed after criteria; the push order has to match the order the service reads
            // arguments.
            tMarshalHelperProxy.PushOut(tProviders);

            // Validating Run() execution of tMarshalHelperProxy.
            if (!tMarshalHelperProxy.Run(tvsConnection, interfaceName, "GetProviderList", (int)FunctionCode.GetProviderList, false))
            {
                Logger.Error("Fail: Run() rtn=" + rtn);
                // Failure always comes back as -1 whatever rtn held.
                rtn = -1;
            }
            else
            {
                // Providers is replaced only on success, so a failed call leaves the caller's list
                // unchanged.
                providers = tProviders;
                Logger.Info("Run() returned: rtn=" + rtn + " providers.Count=" + providers.Count);
            }

            // Terminating pMarshalHelper.
            tMarshalHelperProxy.Destroy();
            // Returning rtn.
            return rtn;
        }
        #endregion

        // Method to copy the service list in the TV memory database.
        // Param services: services id and destination for copying
        // Return status of service API execution.
        unsafe public int CopyServiceList(Dictionary<ulong, ushort> services)
        {
            // A null dictionary throws here before anything is sent.
            Logger.Debug("services.Count=" + services.Count);

            // -1 stays the result unless the service overwrites it through the pointer pushed
            // next.
            int rtn = -1;

            //Instantiating MarshalHelperProxy.
            MarshalHelperProxy tMarshalHelperProxy = new MarshalHelperProxy();
            // Pushing rtn as output value be passed.
            tMarshalHelperProxy.PushOut(new ValueWrapper((void*)&rtn, rtn.GetType()));
            // Pushing services as input value.
            tMarshalHelperProxy.PushIn(services);

            // Validating Run() execution of tMarshalHelperProxy.
            if (!tMarshalHelperProxy.Run(tvsConnection,interfaceName, "CopyServiceList", (int)FunctionCode.CopyServiceList,false))
            {
                Logger.Error("Fail: Run() rtn=" + rtn);
                // Failure always comes back as -1 whatever rtn held.
                rtn = -1;
            }
            else
            {
                Logger.Info("Run() returned: rtn=" + rtn);
            }

            // Terminating pMarshalHelper.
            tMarshalHelperProxy.Destroy();
            // Returning rtn.
            return rtn;
        }

        // Method to reorder multiple digital services.
        // Param tvMode: TV or Radio
        // Param startMajor: start LCN.
        // Return status of service API execution.
        unsafe public int ReorderDigitalServices(TvMode tvMode, ushort startMajor)
        {
            // startMajor is the first LCN the reorder begins from.
            Logger.Debug("tvMode=" + tvMode + ", startMajor=" + startMajor);

            // -1 stays the result unless the service overwrites it through the pointer pushed
            // next.
            int rtn = -1;

            //Instantiating MarshalHelperProxy.
            MarshalHelperProxy tMarshalHelperProxy = new MarshalHelperProxy();
            // Pushing rtn as output value be passed.
            tMarshalHelperProxy.PushOut(new ValueWrapper((void*)&rtn, rtn.GetType()));
            // Pushing tvMode as input value.
            tMarshalHelperProxy.PushIn(tvMode);
            // Pushing startMajor as input value.
            tMarshalHelperProxy.PushIn(startMajor);

            // Validating Run() execution of tMarshalHelperProxy.
            if (!tMarshalHelperProxy.Run(tvsConnection, interfaceName, "ReorderDigitalServices", (int)FunctionCode.ReorderDigitalServices, false))
            {
                Logger.Error("Fail: Run(tvMode=" + tvMode + ", startMajor=" + startMajor + ") rtn=" + rtn);
                // Failure always comes back as -1 whatever rtn held.
                rtn = -1;
            }
            else
            {
                Logger.Info("Run(tvMode=" + tvMode + ", startMajor=" + startMajor + ") returned: rtn=" + rtn);
            }

            // Terminating pMarshalHelper.
            tMarshalHelperProxy.Destroy();
            // Returning rtn.
            return rtn;
        }


        // Method to update bookmark information in favorites channel list.
        // Param services: favorites infomaition of services
        // Param fav: favorites flag to be updated.
        // Return status of service API execution.
        unsafe public int UpdateFavorites(List<Tuple<ulong, Boolean>> services, byte fav)
        {
            // A null list throws here before anything is sent.
            Logger.Debug("services.Count=" + services.Count + " fav=" + fav);

            // Initializing rtn.
            int rtn = -1;

            // Instantiating MarshalHelperProxy.
            MarshalHelperProxy tMarshalHelperProxy = new MarshalHelperProxy();
            // Pushing rtn as output value be passed.
            tMarshalHelperProxy.PushOut(new ValueWrapper((void*)&rtn, rtn.GetType()));
            // Pushing services as input value.
            tMarshalHelperProxy.PushIn(services);
            // Pushing fav as input value.
            tMarshalHelperProxy.PushIn(fav);

            // Validating Run() execution of tMarshalHelperProxy.
            if (!tMarshalHelperProxy.Run(tvsConnection,interfaceName, "UpdateFavorites", (int)FunctionCode.UpdateFavorites,false))
            {
                Logger.Error("Fail: Run() rtn=" + rtn);
                // Failure always comes back as -1 whatever rtn held.
                rtn = -1;
            }
            else
            {
                Logger.Info("Run() returned: rtn="+rtn);
            }

            // Terminating pMarshalHelper.
            tMarshalHelperProxy.Destroy();
            // Returning rtn.
            return rtn;
        }

        // Method to move services in the specified favorites channel list.
        // This function is deprecated and should not be used anymore.
        // Param services: service id to be moved
        // Param targetPos: the position to be moved to.
        // Param fav: favorites flag to be updated.
        // Param tvMode: TV or radio mode.
        // Return status of service API execution.
        public int MoveFavorites(List<UInt64> services, int targetPos, byte fav, TvMode tvMode)
        {
            // Kept for int callers; it only narrows the position and forwards to the UInt16
            // overload.
            Logger.Debug("DEPRECATED");
            // The cast keeps only the low 16 bits: -1 becomes 65535 and 70000 becomes 4464, so
            // out-of-range positions move to a different place without error.
            return MoveFavorites(services, (UInt16)targetPos, fav, tvMode);
        }

        // Method to move services in the specified favorites channel list.
        // Param services: service id to be moved
        // Param targetPos: the position to be moved to.
        // Param fav: favorites flag to be updated.
        // Param tvMode: TV or radio mode.
        // Return status of service API execution.
        unsafe public int MoveFavorites(List<UInt64> services, UInt16 targetPos, byte fav, TvMode tvMode)
        {
            // This overload sends targetPos as a 16-bit value, so the wire format always carries
            // UInt16 whichever overload the caller used.
            Logger.Debug("services.Count=" + services.Count + ", targetPos=" + targetPos + ", fav=" + fav + ", tvMode=" + tvMode); 
            // Initializing rtn.
            int rtn = -1;

            // Instantiating MarshalHelperProxy.
            MarshalHelperProxy tMarshalHelperProxy = new MarshalHelperProxy();
            // Pushing rtn as output value be passed.
            tMarshalHelperProxy.PushOut(new ValueWrapper((void*)&rtn, rtn.GetType()));
            // Pushing services as input value.
            tMarshalHelperProxy.PushIn(new Vector<ulong>(services));
            // Pushing targetPos as input value.
            tMarshalHelperProxy.PushIn(targetPos);
            // Pushing fav as input value.
            tMarshalHelperProxy.PushIn(fav);
            // Pushing tvMode as input value.
            tMarshalHelperProxy.PushIn(tvMode);

            // Validating Run() execution of tMarshalHelperProxy.
            if (!tMarshalHelperProxy.Run(tvsConnection,interfaceName, "MoveFavorites", (int)FunctionCode.MoveFavorites,false))
            {
                Logger.Error("Fail: Run() rtn=" + rtn);
                // Failure always comes back as -1 whatever rtn held.
                rtn = -1;
            }
            else
            {
                Logger.Info("Run() returned: rtn="+rtn);
            }

            // Terminating pMarshalHelper.
            tMarshalHelperProxy.Destroy();
            // Returning rtn.
            return rtn;
        }

        //Method to notify tvservice that the service list has been changed.
        // Return status of service API execution.
        unsafe public int NotifyServiceListUpdateByApp()
        {
            // Takes no arguments; only rtn travels over the bus.
            Logger.Debug("");

            // Initializing rtn.
            int rtn = -1;

            // Instantiating MarshalHelperProxy.
            MarshalHelperProxy tMarshalHelperProxy = new MarshalHelperProxy();
            // Pushing rtn as output value be passed.
            tMarshalHelperProxy.PushOut(new ValueWrapper((void*)&rtn, rtn.GetType()));

            // Validating Run() execution of tMarshalHelperProxy.
            if (!tMarshalHelperProxy.Run(tvsConnection, interfaceName, nameof(NotifyServiceListUpdateByApp), (int)FunctionCode.NotifyServiceListUpdateByApp, false))
            {
                Logger.Error("Fail: Run() rtn=" + rtn);
                // Failure always comes back as -1 whatever rtn held.
                rtn = -1;
            }
            else
            {
                Logger.Info("Run() returned: rtn=" + rtn);
            }

            // Terminating pMarshalHelper.
            tMarshalHelperProxy.Destroy();
            // Returning rtn.
            return rtn;
        }

        // Enumeration of service API function code.
        // It determines that service API funtion should be
        // called by its code
        internal enum FunctionCode
        {
            /// <summary>
            /// Each member's numeric value is the code sent to the service, so the order must stay
            /// as it is; inserting or removing a member shifts every later code and misroutes
            /// calls.
            /// </summary>
            FindServiceList,
            FindService,
            /// <summary>
            /// Values are counted from zero, so FindServiceList is 0, FindService is 1 and
            /// GetServiceCount is 2.
            /// </summary>
            GetServiceCount,
            UpdateService,
            UpdateServiceList,
            InsertServiceList,
            GetFavorites,
            UpdateFavorites,
            MoveFavorites,
            CopyServiceList,
            ReorderServiceList,
            DeleteServiceList,
            GetProviderList,
            GetBouquets,
            GetBouquetCount,
            GetBouquetName,
            GetServiceBouquets,
            ReorderDigitalServices,
            SaveMemoryDB,
            SetBank,
            RemoveBank,
            GetBankS,
            SetCountries,
            GetCountries,
            SetHotelGenre,
            RemoveHotelGenre,
            GetHotelGenres,
            RestoreService,
            RestoreServiceList,
            FetchFavorites,
            SetHotelLanguages,
            GetHotelLanguages,
            ReorderTVPlusServices,
            GetBouquetsSorted,
            SetHotelLanguagesForServices,
            SetHotelGenresForServices,
            VerifyGenre,
            /// <summary>
            /// Sent through the code here, while the method name is taken with nameof, so renaming
            /// the method also changes the string sent.
            /// </summary>
            NotifyServiceListUpdateByApp,
            AddBouquet,
            DeleteBouquet,
            AddBouquet_2,
            GetBouquets_2,
            GetBouquetCount_2,
        }
    }
}
