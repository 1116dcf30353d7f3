/*
 * Bridges the TV service API to the native TVS library and converts between service modes, service
 * profiles, antenna modes and channel types. A single lazily created instance is reached through
 * Instance(). Most methods are pure lookups over tables or switches built on each call.
 * GetChannelTypes is the one path that reaches outside this class: it reads country and analog-map
 * settings through TVServiceAPI service-operator spec objects before it decides which analog
 * channel types to report.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using ChannelType = Tizen.TV.Broadcast.TVService.Types.ChannelType;
using ServiceMode = Tizen.TV.Broadcast.TVService.Types.ServiceMode;
using ServiceProfile = Tizen.TV.Broadcast.TVService.Types.ServiceProfile;
using CountryCode = Tizen.TV.Broadcast.TVService.Types.CountryCode;
using ServiceOperatorSpecTag = Tizen.TV.Broadcast.TVService.Types.ServiceOperatorSpecTag;
using ServiceOperatorSpecAnalogTag = Tizen.TV.Broadcast.TVService.Types.ServiceOperatorSpecAnalogTag;
using TvMode = Tizen.TV.Broadcast.TVService.Types.TvMode;
using AntennaMode = Tizen.TV.Broadcast.TVService.Types.AntennaMode;
using ServiceType = Tizen.TV.Broadcast.TVService.Types.ServiceType;

namespace Tizen.TV.Broadcast.TVService.API.Bridges
{
    /// <summary>
    /// Stateless apart from the shared singleton, so every method depends only on its arguments
    /// and, for GetChannelTypes, on the operator spec values read during that call.
    /// </summary>
    internal class ServiceUtility : API.Interface.IServiceUtility
    {
        /// <summary>
        /// Holder class for the singleton; the instance is built the first time Nested is touched,
        /// which is the first call to Instance().
        /// </summary>
        private class Nested
        {
            /// <summary>
            /// An explicit static constructor stops the runtime from marking Nested as
            /// beforefieldinit, so the instance is not created early but exactly on first access to
            /// Nested.instance.
            /// </summary>
            static Nested() { }
            internal static readonly ServiceUtility instance = new ServiceUtility();
        }

        /// <summary>
        /// Native entry point in libtvs-api.so that writes the termination state into the
        /// referenced bool.
        /// </summary>
        [DllImport("libtvs-api.so", EntryPoint = "TCServiceUtility_IsTvsTerminated")]
        public static extern void TCServiceUtility_IsTvsTerminated(ref bool isTerminated);

        /// <summary>
        /// Returns the same ServiceUtility on every call; the internal constructor still allows
        /// other instances inside the assembly.
        /// </summary>
        public static ServiceUtility Instance()
        {
            return Nested.instance;
        }

        internal ServiceUtility() { }

        /// <summary>
        /// Reports whether the native TVS side has terminated, falling back to false when the
        /// native call cannot be made.
        /// </summary>
        public void IsTvsTerminated(ref bool isTerminated)
        {
            try
            {
                // PrelinkAll binds every DllImport of this class up front, so a missing library or
                // entry point fails here as an exception and not partway through the native call.
                System.Runtime.InteropServices.Marshal.PrelinkAll(typeof(ServiceUtility));
                TCServiceUtility_IsTvsTerminated(ref isTerminated);
            }
            catch
            {
                // The bare catch covers every exception, so a missing library and a failing call
                // both report "not terminated" to the caller.
                isTerminated = false;
            }

            Logger.Debug($"isTerminated={isTerminated}");
        }

        /// <summary>
        /// Maps a ServiceMode to the ServiceProfile of the same operator, for example
        /// ServiceMode.Polsat to ServiceProfile.POLSAT and ServiceMode.Bulgaria_A1 to
        /// ServiceProfile.BulgariaA1.
        /// </summary>
        public ServiceProfile ServiceModeToServiceProfile(ServiceMode serviceMode)
        {
            Logger.Debug($"serviceMode={serviceMode}");

            // The table is rebuilt on every call; mode names and profile names differ in spelling
            // for several entries, so the pairs here are the only source of the mapping.
            Dictionary<ServiceMode, ServiceProfile> dictServiceMode2Profile = new Dictionary<ServiceMode, ServiceProfile>()
            {
                {ServiceMode.ATSC, ServiceProfile.ATSC},
                {ServiceMode.DVB, ServiceProfile.DVB},
                {ServiceMode.ISDB, ServiceProfile.ISDB},
                {ServiceMode.Freesat, ServiceProfile.Freesat},
                {ServiceMode.CanalDigitalSat, ServiceProfile.CanalDigitalSat},
                {ServiceMode.TIVUSAT, ServiceProfile.Tivusat},
                {ServiceMode.CDTVVTelesat, ServiceProfile.CDTVVTelesat},
                {ServiceMode.Astra192e, ServiceProfile.Astra192e},
                {ServiceMode.DigitalPlus, ServiceProfile.DigitalPlus},
                {ServiceMode.DSmart, ServiceProfile.DSmart},
                {ServiceMode.Digiturk, ServiceProfile.Digiturk},
                {ServiceMode.Fransat, ServiceProfile.Fransat},
                {ServiceMode.FreeviewnzSat, ServiceProfile.FreeviewnzSat},
                {ServiceMode.NCPlus, ServiceProfile.NCPlus},
                {ServiceMode.NNK, ServiceProfile.NNK},
                {ServiceMode.Skylink, ServiceProfile.Skylink},
                {ServiceMode.Airtel, ServiceProfile.Airtel},
                {ServiceMode.HdAustria, ServiceProfile.HdAustria},
                {ServiceMode.Diveo, ServiceProfile.Diveo},
                {ServiceMode.CIOP1, ServiceProfile.CIOP1},
                {ServiceMode.CIOP2, ServiceProfile.CIOP2},
                {ServiceMode.NagSamOp1, ServiceProfile.NagSamOp1},
                {ServiceMode.NagSamOp2, ServiceProfile.NagSamOp2},
                {ServiceMode.NagSamOp3, ServiceProfile.NagSamOp3},
                {ServiceMode.NagSamOp4, ServiceProfile.NagSamOp4},
                {ServiceMode.DVBNT, ServiceProfile.DVBNT},
                {ServiceMode.OTAU, ServiceProfile.OTAU},
                {ServiceMode.Polsat, ServiceProfile.POLSAT},
                {ServiceMode.Tricolor, ServiceProfile.Tricolor},
                {ServiceMode.Telekarta, ServiceProfile.Telekarta},
                {ServiceMode.NTVPlus, ServiceProfile.NTVPlus},
                {ServiceMode.Sundirect, ServiceProfile.SunDirect},
                {ServiceMode.DIGI, ServiceProfile.DIGI},
                {ServiceMode.MTSSat, ServiceProfile.MTSSat},
                {ServiceMode.DishTV, ServiceProfile.DishTV},
                {ServiceMode.SimpliTV, ServiceProfile.SimpliTV},
                {ServiceMode.ALMA_SAT, ServiceProfile.ALMA_SAT},
                {ServiceMode.TKGS, ServiceProfile.TKGS},
                {ServiceMode.Bulgaria_A1, ServiceProfile.BulgariaA1},
                {ServiceMode.Japan_BS, ServiceProfile.JapanBS},
                {ServiceMode.Japan_CS, ServiceProfile.JapanCS},
                {ServiceMode.Freesat_M7, ServiceProfile.FreeSatM7},
                {ServiceMode.UPCDirect, ServiceProfile.UPCDirect},
                {ServiceMode.Focussat, ServiceProfile.FocusSat},
                {ServiceMode.Slovak_Telekom, ServiceProfile.SlovakTelekom},
                {ServiceMode.DIGI_Slovakia, ServiceProfile.DIGISlovakia},
                {ServiceMode.T_Mobile_CZ, ServiceProfile.TMobileCZ},
                {ServiceMode.Telly_CZ, ServiceProfile.TellyCZ},
                {ServiceMode.Osterreichliste, ServiceProfile.Osterreichliste},
                {ServiceMode.MAGYARORSZAG, ServiceProfile.MAGYARORSZAG},
                {ServiceMode.KCCL, ServiceProfile.KCCL},
                {ServiceMode.GTPL, ServiceProfile.GTPL},
            };

            // A mode with no entry, including ServiceMode.Unknown, falls through to the error
            // branch and never throws.
            if (dictServiceMode2Profile.ContainsKey(serviceMode))
            {
                return dictServiceMode2Profile[serviceMode];
            }
            else
            {
                // Only this direction logs a missing mapping; the reverse conversion returns
                // Unknown silently.
                Logger.Error($"No ServiceProfile for {serviceMode}");
                return ServiceProfile.Unknown;
            }
        }
        /// <summary>
        /// Reverse of ServiceModeToServiceProfile for the profiles listed in its table.
        /// </summary>
        public ServiceMode ServiceProfileToServiceMode(ServiceProfile serviceProfile)
        {
            // This table has no entries for MAGYARORSZAG, KCCL or GTPL, so those profiles map to
            // ServiceMode.Unknown and a round trip from those modes does not return the starting
            // mode.
            Dictionary<ServiceProfile, ServiceMode> dictProfileToMode = new Dictionary<ServiceProfile, ServiceMode>()
            {
                {ServiceProfile.ATSC, ServiceMode.ATSC},
                {ServiceProfile.DVB, ServiceMode.DVB},
                {ServiceProfile.ISDB, ServiceMode.ISDB},
                {ServiceProfile.Freesat, ServiceMode.Freesat},
                {ServiceProfile.CanalDigitalSat, ServiceMode.CanalDigitalSat},
                {ServiceProfile.Tivusat, ServiceMode.TIVUSAT},
                {ServiceProfile.CDTVVTelesat, ServiceMode.CDTVVTelesat},
                {ServiceProfile.Astra192e, ServiceMode.Astra192e},
                {ServiceProfile.DigitalPlus, ServiceMode.DigitalPlus},
                {ServiceProfile.DSmart, ServiceMode.DSmart},
                {ServiceProfile.Digiturk, ServiceMode.Digiturk},
                {ServiceProfile.Fransat, ServiceMode.Fransat},
                {ServiceProfile.FreeviewnzSat, ServiceMode.FreeviewnzSat},
                {ServiceProfile.NCPlus, ServiceMode.NCPlus},
                {ServiceProfile.NNK, ServiceMode.NNK},
                {ServiceProfile.Skylink, ServiceMode.Skylink},
                {ServiceProfile.HdAustria, ServiceMode.HdAustria},
                {ServiceProfile.Airtel, ServiceMode.Airtel},
                {ServiceProfile.CIOP1, ServiceMode.CIOP1},
                {ServiceProfile.CIOP2, ServiceMode.CIOP2},
                {ServiceProfile.NagSamOp1, ServiceMode.NagSamOp1},
                {ServiceProfile.NagSamOp2, ServiceMode.NagSamOp2},
                {ServiceProfile.NagSamOp3, ServiceMode.NagSamOp3},
                {ServiceProfile.NagSamOp4, ServiceMode.NagSamOp4},
                {ServiceProfile.DVBNT, ServiceMode.DVBNT},
                {ServiceProfile.OTAU, ServiceMode.OTAU},
                {ServiceProfile.POLSAT, ServiceMode.Polsat},
                {ServiceProfile.Tricolor, ServiceMode.Tricolor},
                {ServiceProfile.Telekarta, ServiceMode.Telekarta},
                {ServiceProfile.NTVPlus, ServiceMode.NTVPlus},
                {ServiceProfile.SunDirect, ServiceMode.Sundirect},
                {ServiceProfile.DIGI, ServiceMode.DIGI},
                {ServiceProfile.MTSSat, ServiceMode.MTSSat},
                {ServiceProfile.DishTV, ServiceMode.DishTV},
                {ServiceProfile.Diveo, ServiceMode.Diveo},
                {ServiceProfile.SimpliTV, ServiceMode.SimpliTV},
                {ServiceProfile.ALMA_SAT, ServiceMode.ALMA_SAT},
                {ServiceProfile.TKGS, ServiceMode.TKGS},
                {ServiceProfile.JapanBS, ServiceMode.Japan_BS},
                {ServiceProfile.JapanCS, ServiceMode.Japan_CS},
                {ServiceProfile.FreeSatM7, ServiceMode.Freesat_M7},
                {ServiceProfile.UPCDirect, ServiceMode.UPCDirect},
                {ServiceProfile.FocusSat, ServiceMode.Focussat},
                {ServiceProfile.BulgariaA1, ServiceMode.Bulgaria_A1},
                {ServiceProfile.SlovakTelekom, ServiceMode.Slovak_Telekom},
                {ServiceProfile.DIGISlovakia, ServiceMode.DIGI_Slovakia},
                {ServiceProfile.TMobileCZ, ServiceMode.T_Mobile_CZ},
                {ServiceProfile.TellyCZ, ServiceMode.Telly_CZ},
                {ServiceProfile.Osterreichliste, ServiceMode.Osterreichliste},
            };

            // Any profile without an entry yields ServiceMode.Unknown with no log.
            if (dictProfileToMode.ContainsKey(serviceProfile))
            {
                return dictProfileToMode[serviceProfile];
            }
            return ServiceMode.Unknown;
        }

        /// <summary>
        /// Builds the list of numeric service type codes that belong to a category. ISDB has its
        /// own code set; every other mode shares one set.
        /// </summary>
        private List<int> ServiceCategorytoServicetypesList(ServiceMode serviceMode, ServiceType serviceCategory)
        {
            var lstServiceType = new List<int>();

            // The branch depends only on whether the mode is ISDB; the antenna and the operator do
            // not affect the result.
            if (serviceMode != ServiceMode.ISDB)
            {
                switch (serviceCategory)
                {
                    // Example: DVB with TV gives 1, 17, 22, 25, 249, 129, 211, 28, 31, 32 in that
                    // order.
                    case ServiceType.TV:
                        lstServiceType.Add(1);
                        lstServiceType.Add(17);
                        lstServiceType.Add(22);
                        lstServiceType.Add(25);
                        lstServiceType.Add(249);

                        lstServiceType.Add(129);
                        lstServiceType.Add(211);
                        lstServiceType.Add(28);
                        lstServiceType.Add(31);
                        lstServiceType.Add(32);
                        break;

                    case ServiceType.Radio:
                        lstServiceType.Add(2);
                        lstServiceType.Add(10);
                        lstServiceType.Add(240);

                        lstServiceType.Add(130);
                        lstServiceType.Add(7);
                        break;

                    // The Other list ends with -1 in both branches, so callers filtering by this
                    // list also match entries whose type is -1.
                    case ServiceType.Other:
                        lstServiceType.Add(0);
                        lstServiceType.Add(3);
                        lstServiceType.Add(4);
                        lstServiceType.Add(5);
                        lstServiceType.Add(6);
                        lstServiceType.Add(8);
                        lstServiceType.Add(9);
                        lstServiceType.Add(11);
                        lstServiceType.Add(12);
                        lstServiceType.Add(14);
                        lstServiceType.Add(15);
                        lstServiceType.Add(16);
                        lstServiceType.Add(23);
                        lstServiceType.Add(24);
                        lstServiceType.Add(26);
                        lstServiceType.Add(27);
                        lstServiceType.Add(29);
                        lstServiceType.Add(30);

                        lstServiceType.Add(152);
                        lstServiceType.Add(153);
                        lstServiceType.Add(154);
                        lstServiceType.Add(155);
                        lstServiceType.Add(-1);
                        break;

                    // Categories outside TV, Radio and Other give an empty list and no error.
                    default:
                        break;
                }
            }
            else
            {
                // Example: ISDB with TV gives 1, 161, 165, and ISDB with Radio gives 2, 162, 166;
                // codes 1 and 2 appear in both code sets.
                switch (serviceCategory)
                {
                    case ServiceType.TV:
                        lstServiceType.Add(1);
                        lstServiceType.Add(161);
                        lstServiceType.Add(165);
                        break;

                    case ServiceType.Radio:
                        lstServiceType.Add(2);
                        lstServiceType.Add(162);
                        lstServiceType.Add(166);
                        break;

                    case ServiceType.Other:
                        lstServiceType.Add(163);
                        lstServiceType.Add(164);
                        lstServiceType.Add(167);
                        lstServiceType.Add(168);
                        lstServiceType.Add(169);
                        lstServiceType.Add(170);
                        lstServiceType.Add(171);
                        lstServiceType.Add(172);
                        lstServiceType.Add(192);
                        lstServiceType.Add(-1);
                        break;

                    default:
                        break;
                }
            }

            return lstServiceType;
        }

        /// <summary>
        /// Only tvMode.serviceMode is used; tvMode.antennaMode has no effect on the service type
        /// codes.
        /// </summary>
        public List<int> GetServiceTypes(TvMode tvMode, ServiceType serviceCategory)
        {
            return ServiceCategorytoServicetypesList(tvMode.serviceMode, serviceCategory);
        }

        /// <summary>
        /// RC and RD are neither analog nor digital here, so both checks return false for them.
        /// </summary>
        public bool IsAnalogChannelType(ChannelType chType)
        {
            if (chType == ChannelType.ATV || chType == ChannelType.CATV)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Digital means terrestrial, cable or satellite digital (DTV, CDTV, SDTV), the three
        /// values AntennaModeToDigitalChannelType can return.
        /// </summary>
        public bool IsDigitalChannelType(ChannelType chType)
        {
            if (chType == ChannelType.DTV || chType == ChannelType.CDTV || chType == ChannelType.SDTV)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Always returns exactly one element, the profile of the current service mode as an int;
        /// an unmapped mode yields the int value of ServiceProfile.Unknown.
        /// </summary>
        public List<int> GetServiceProfiles(TvMode tvMode)
        {
            Logger.Debug($"tvmode={tvMode}");

            List<int> profiles = new List<int>()
            {
                (int)ServiceModeToServiceProfile(tvMode.serviceMode)
            };

            return profiles;
        }

        /// <summary>
        /// Reads the country code and the analog one-map flag from the operator spec, returning
        /// (CountryCode.Undefined, false) if either read fails.
        /// </summary>
        private (CountryCode, bool) GetCountrySpec()
        {
            CountryCode country = 0;
            bool analogOneMap = false;

            // The spec objects are disposed by using, so each read releases its spec before the
            // next one is created.
            using (var spec = TVServiceAPI.Instance().CreateServiceOperatorSpecApp(TVService.Types.Profile.Main, 0))
            {
                int data = 0;
                // On failure the method returns at once, so a later successful analog read cannot
                // pair with an unread country.
                if (!spec.Get(ServiceOperatorSpecTag.CountryCode, ref data))
                {
                    Logger.Error("Fail to get CountryCode");
                    return (CountryCode.Undefined, false);
                }

                country = (CountryCode)data;
            }

            // If this second read fails, the country already read is discarded and Undefined is
            // returned.
            using (var spec = TVServiceAPI.Instance().CreateServiceOperatorSpecAppAnalog())
            {
                int data = 0;
                if (!spec.Get(ServiceOperatorSpecAnalogTag.AnalogOneMap, ref data))
                {
                    Logger.Error("Fail to get SOSPEC_TAG_ANALOG_ONE_MAP");
                    return (CountryCode.Undefined, false);
                }

                // Only a stored value of exactly 1 turns the flag on; 0, 2 or any other value
                // leaves it false.
                analogOneMap = (data == 1);
                Logger.Debug($"country={country} analogOneMap={analogOneMap}");
            }

            return (country, analogOneMap);
        }

        /// <summary>
        /// Chooses the digital channel type for an antenna; any mode other than Air, Cable or
        /// Satellite becomes Unknown.
        /// </summary>
        private ChannelType AntennaModeToDigitalChannelType(AntennaMode antennaMode)
        {
            switch (antennaMode)
            {
                case AntennaMode.Air: return ChannelType.DTV;
                case AntennaMode.Cable: return ChannelType.CDTV;
                case AntennaMode.Satellite: return ChannelType.SDTV;
                default: return ChannelType.Unknown;
            }
        }

        /// <summary>
        /// Satellite has no analog channel type, so it falls to Unknown together with any other
        /// unlisted mode.
        /// </summary>
        private ChannelType AntennaModeToAnalogChannelType(AntennaMode antennaMode)
        {
            switch (antennaMode)
            {
                case AntennaMode.Air: return ChannelType.ATV;
                case AntennaMode.Cable: return ChannelType.CATV;
                default: return ChannelType.Unknown;
            }
        }

        /// <summary>
        /// Builds the list of channel types, as ints, that apply to the given TV mode; the order is
        /// RC and RD first, then the digital type, then the analog types.
        /// </summary>
        public List<int> GetChannelTypes(TvMode tvMode)
        {
            Logger.Debug($"tvMode={tvMode}");

            List<int> channelTypes = new List<int>();

            // RC and RD are added for every mode, so the list is never empty.
            channelTypes.Add((int)ChannelType.RC);
            channelTypes.Add((int)ChannelType.RD);

            // The digital type is skipped only for DVBNT or ISDB on a non-Air antenna; for example
            // ISDB on Cable gives no CDTV entry.
            if (tvMode.antennaMode == AntennaMode.Air ||
                (tvMode.serviceMode != ServiceMode.DVBNT && tvMode.serviceMode != ServiceMode.ISDB))
            {
                channelTypes.Add((int)AntennaModeToDigitalChannelType(tvMode.antennaMode));
            }

            // Satellite never gets analog types, so Satellite with ISDB returns only RC and RD,
            // and the operator spec is not read.
            if (tvMode.antennaMode != AntennaMode.Satellite)
            {
                CountryCode country = 0;
                bool analogOneMap = false;

                (country, analogOneMap) = GetCountrySpec();
                // The antenna's own analog type is added even when GetCountrySpec failed; an
                // antenna mode other than Air or Cable adds Unknown here.
                channelTypes.Add((int)AntennaModeToAnalogChannelType(tvMode.antennaMode));

                // For Korea or when the one-map flag is set, the other analog type is added as
                // well: Air adds CATV after ATV, and every other non-Satellite mode adds ATV.
                if (country == CountryCode.Korea || analogOneMap)
                {
                    channelTypes.Add((tvMode.antennaMode == AntennaMode.Air) ?
                        (int)ChannelType.CATV :
                        (int)ChannelType.ATV);
                }
            }

            // Example: Air with DVB in Korea gives RC, RD, DTV, ATV, CATV; Cable with DVBNT,
            // outside Korea and with the flag off, gives RC, RD, CATV.
            return channelTypes;
        }
    }
}
