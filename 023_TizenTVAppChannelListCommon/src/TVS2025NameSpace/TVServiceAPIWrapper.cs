/*
 * Gives the channel list one shared entry point to the TV service API. A single process-wide
 * instance exposes service objects, each created through TVServiceAPI.Instance() on its first
 * read, kept in a private field and returned as is on later reads. Every creator that takes
 * arguments gets the DVB space, and all of them but the picture-in-picture navigation use the main
 * profile. Properties can be read in any order; a cached object is replaced only through the
 * private setters.
 */
using System;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.App.ChannelList.Common.TVS2025NameSpace
{
    /// <summary>
    /// Each property below follows the same pattern: read the field, create it if null, return it.
    /// </summary>
    public class TVServiceAPIWrapper 
    {
        /// <summary>
        /// TVServiceAPIWrapper manager instance
        /// </summary>
        public static TVServiceAPIWrapper Instance
        {
            get
            {
                // Lazy<T> runs the factory at most once, on the first read of Instance, and its
                // default mode lets only one thread run it even when several read at once.
                return lazy.Value;
            }
        }

        private static readonly Lazy<TVServiceAPIWrapper> lazy =
            new Lazy<TVServiceAPIWrapper>(() => new TVServiceAPIWrapper());

        /// <summary>
        /// Null until ServiceNavigation is first read.
        /// </summary>
        private IServiceNavigation serviceNavigation;

        /// <summary>
        /// The TVServiceAPI.Instance().CreateServiceNavigation for the default broacasting.
        /// This instance is cached.
        /// </summary>
        public IServiceNavigation ServiceNavigation
        {
            get
            {
                // If creation returns null, the field stays null and the next read calls
                // CreateServiceNavigation again.
                if (serviceNavigation == null)
                    serviceNavigation = TVServiceAPI.Instance().CreateServiceNavigation(Profile.ST_MAIN, (ushort)Space.SPACE_DVB);
                return serviceNavigation;
            }
            private set
            {
                // Assigning null here makes the next read build a fresh navigation object.
                serviceNavigation = value;
            }
        }

        /// <summary>
        /// Kept apart from the main navigation so both profiles can be held at once.
        /// </summary>
        private IServiceNavigation serviceNavigationPIP;

        /// <summary>
        /// The TVServiceAPI.Instance().CreateServiceNavigation for the picture in picture.
        /// This instance is cached.
        /// </summary>
        public IServiceNavigation ServiceNavigationPIP
        {
            get
            {
                // Same DVB space as the main navigation, but with the ST_PIP profile, so it drives
                // the second picture rather than the main one.
                if (serviceNavigationPIP == null)
                    serviceNavigationPIP = TVServiceAPI.Instance().CreateServiceNavigation(Profile.ST_PIP, (ushort)Space.SPACE_DVB);
                return serviceNavigationPIP;
            }
            private set
            {
                serviceNavigationPIP = value;
            }
        }

       /// <summary>
       /// Null until Service is first read.
       /// </summary>
       private  IService service;

        public IService Service
        {
            get
            {
                if (service == null)
                {
                    // CreateService takes no profile or space, so one object serves regardless of
                    // the main or PIP view.
                    service = TVServiceAPI.Instance().CreateService();
                }
                return service;
            }
            private set
            {
                service = value;
            }
        }


        /// <summary>
        /// Null until ServiceOperatorSpecControl is first read.
        /// </summary>
        private IServiceOperatorSpecControl serviceOperatorSpecControl;

        /// <summary>
        /// The TVServiceAPI.Instance().CreateServiceOperatorSpecControl.
        /// This instance is cached.
        /// </summary>
        internal IServiceOperatorSpecControl ServiceOperatorSpecControl
        {
            get
            {
                // Created without profile or space, unlike ServiceOperatorSpecApp below.
                if (serviceOperatorSpecControl == null)
                    serviceOperatorSpecControl = TVServiceAPI.Instance().CreateServiceOperatorSpecControl();
                return serviceOperatorSpecControl;
            }
            private set
            {
                serviceOperatorSpecControl = value;
            }
        }

        private IServiceOperatorSpecApp serviceOperatorSpecApp;

        /// <summary>
        /// The TVServiceAPI.Instance().CreateServiceOperatorSpecApp.
        /// This instance is cached.
        /// </summary>
        internal IServiceOperatorSpecApp ServiceOperatorSpecApp
        {
            get
            {
                // Bound to the main profile and DVB space, so it does not follow the PIP
                // navigation.
                if (serviceOperatorSpecApp == null)
                    serviceOperatorSpecApp = TVServiceAPI.Instance().CreateServiceOperatorSpecApp(Profile.ST_MAIN, (ushort)Space.SPACE_DVB);
                return serviceOperatorSpecApp;
            }
            private set
            {
                serviceOperatorSpecApp = value;
            }
        }

        private ISourceControl sourceControl;

        /// <summary>
        /// The TVServiceAPI.Instance().CreateSourceControl.
        /// This instance is cached.
        /// </summary>
        internal ISourceControl SourceControl
        {
            get
            {
                // Main profile and DVB space, matching ServiceNavigation rather than
                // ServiceNavigationPIP.
                if (sourceControl == null)
                    sourceControl = TVServiceAPI.Instance().CreateSourceControl(Profile.ST_MAIN, (ushort)Space.SPACE_DVB);
                return sourceControl;
            }
            private set
            {
                sourceControl = value;
            }
        }

        private ISatellite satellite;

        /// <summary>
        /// The TVServiceAPI.Instance().CreateSatellite.
        /// This instance is cached.
        /// </summary>
        internal ISatellite Satellite
        {
            get
            {
                // Created without arguments, so it is not tied to a profile or space.
                if (satellite == null)
                    satellite = TVServiceAPI.Instance().CreateSatellite();
                return satellite;
            }
            private set
            {
                satellite = value;
            }
        }

        private IUtil util;

        /// <summary>
        /// The TVServiceAPI.Instance().CreateUtil.
        /// This instance is cached.
        /// </summary>
        internal IUtil Util
        {
            get
            {
                // No-argument creator; the single cached object is shared by every caller of Util.
                if (util == null)
                    util = TVServiceAPI.Instance().CreateUtil();
                return util;
            }
            private set
            {
                util = value;
            }
        }

        private IServiceUtility serviceUtility;

        /// <summary>
        /// The TVServiceAPI.Instance().CreateServiceUtility.
        /// This instance is cached.
        /// </summary>
        internal IServiceUtility ServiceUtility
        {
            get
            {
                // No-argument creator, cached like the others.
                if (serviceUtility == null)
                    serviceUtility = TVServiceAPI.Instance().CreateServiceUtility();
                return serviceUtility;
            }
            private set
            {
                serviceUtility = value;
            }
        }

        private IAVControl avControl;

        /// <summary>
        /// The TVServiceAPI.Instance().CreateAVControl.
        /// This instance is cached.
        /// </summary>
        internal IAVControl AVControl
        {
            get
            {
                // Main profile and DVB space; no PIP counterpart is held here.
                if (avControl == null)
                    avControl = TVServiceAPI.Instance().CreateAVControl(Profile.ST_MAIN, (ushort)Space.SPACE_DVB);
                return avControl;
            }
            private set
            {
                avControl = value;
            }
        }

        private IServiceDataAux serviceDataAux;

        /// <summary>
        /// The TVServiceAPI.Instance().CreateServiceDataAux.
        /// This instance is cached.
        /// </summary>
        internal IServiceDataAux ServiceDataAux
        {
            get
            {
                // Main profile and DVB space, the same pair used by AVControl and SourceControl.
                if (serviceDataAux == null)
                    serviceDataAux = TVServiceAPI.Instance().CreateServiceDataAux(Profile.ST_MAIN, (ushort)Space.SPACE_DVB);
                return serviceDataAux;
            }
            private set
            {
                serviceDataAux = value;
            }
        }

        private IDataControl dataControl;
        /// <summary>
        /// The TVServiceAPI.Instance().CreateDataControl for the main profile and DVB space, cached
        /// after the first read.
        /// </summary>
        internal IDataControl DataControl
        {
            get
            {
                // A null result leaves the field empty, so creation is tried again on the next
                // read.
                if (dataControl == null)
                    dataControl = TVServiceAPI.Instance().CreateDataControl(Profile.ST_MAIN, (ushort)Space.SPACE_DVB);
                return dataControl;
            }
            private set
            {
                dataControl = value;
            }
        }
        
    }
}
