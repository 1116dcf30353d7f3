using System;
using System.Collections.Generic;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.System.Information;
using SystemInfo = Tizen.TV.System.Config.system_info;
using SystemInfoKeye = Tizen.TV.System.Config.SystemInfoKeye;

namespace Tizen.TV.App.ChannelList.Common.TVS2025NameSpace
{
    /// <summary>
    /// The device's country, region and product flags that decide what the channel list offers: read from the
    /// system settings and system information (071) and from the TV service (043). A product flag the device does
    /// not list counts as off.
    /// </summary>
    public class TVConfig
    {
        private const string FeatureTunerless = "com.quavilor/featureconf/product.tunerless";
        private const string FeatureSetTopBox = "com.quavilor/featureconf/product.stb_connected";
        private const string FeatureAtsc3 = "com.quavilor/featureconf/product.atsc3_support";
        private const string FeatureAtsc3Certificate = "com.quavilor/featureconf/product.atsc3_certificate";

        private static readonly Lazy<TVConfig> lazy = new Lazy<TVConfig>(() => new TVConfig());

        public static TVConfig Instance => lazy.Value;

        private SystemSettingsCountry? country;
        private FacRegionKind? region;

        /// <summary>Forgets the country and region read so far (the region changed); the next call reads them again.</summary>
        public void Initialization()
        {
            country = null;
            region = null;
        }

        public SystemSettingsCountry GetCountry()
        {
            if (country == null)
            {
                SystemSettings.GetValueInt(SystemSettingsKey.LocationCountry, out int value);
                country = (SystemSettingsCountry)value;
            }
            return country.Value;
        }

        public FacRegionKind GetRegion()
        {
            if (region == null)
            {
                region = (FacRegionKind)ReadInt(SystemInfoKeye.FACTORY_REGION_KIND);
            }
            return region.Value;
        }

        private static int ReadInt(SystemInfoKeye key)
        {
            try
            {
                return SystemInfo.GetInt(key);
            }
            catch (ArgumentException)
            {
                return 0;
            }
        }

        private static bool Feature(string key)
        {
            try
            {
                return SystemInfo.GetCustomBoolean(key);
            }
            catch (ArgumentException)
            {
                return false;
            }
        }

        public bool IsDvbSpec() => SpecInfo.Instance.BroadcastTVStandard == BroadcastTVStandard.DVB;

        public bool IsAtscSpec() => SpecInfo.Instance.BroadcastTVStandard == BroadcastTVStandard.ATSC;

        public bool IsJapanSpec() => GetRegion() == FacRegionKind.FAC_REGION_KIND_JAPAN;

        public bool IsATSC3Support() => IsAtscSpec() && Feature(FeatureAtsc3);

        public bool IsATSC3CertificateSupported() => IsATSC3Support() && Feature(FeatureAtsc3Certificate);

        public bool IsTunerlessTV() => Feature(FeatureTunerless);

        public bool IsTaiwanTunerlessProduct() => IsTunerlessTV() && GetCountry() == SystemSettingsCountry.TaiwanProvinceOfChina;

        public bool IsHospitality() => ReadInt(SystemInfoKeye.SYSTEM_INFO_KEY_HOTEL_MODE) != 0;

        public bool HasSetTopBoxConnected() => Feature(FeatureSetTopBox);

        /// <summary>A tunerless TV has a channel list only for its TV Plus (internet) channels, outside Taiwan.</summary>
        public bool IsChannelListSupported() => !IsTaiwanTunerlessProduct();

        /// <summary>Sorting by name is offered where numbers are not fixed by the broadcaster (not Japan).</summary>
        public bool IsSortSupported() => !IsJapanSpec();

        public bool IsLockSupport() => !IsHospitality();

        public bool IsAdultGenreSupported() => !IsHospitality();

        /// <summary>The antenna row shows when there is more than one antenna to choose.</summary>
        public bool IsAntennaSupported() => !IsTunerlessTV() && GetAntennaList().Count > 1;

        public bool IsAntennaCategorySupported() => IsAntennaSupported() && IsDvbSpec();

        /// <summary>Only the first favourite list may be renamed, and only outside hotels.</summary>
        public bool IsRenameFirstFavoriteEnabled(Category category) =>
            category != null && category.id == Category.ID.Favorite && !IsHospitality();

        /// <summary>The TV modes (antenna with the spec's service mode) the antenna row offers.</summary>
        public List<TvMode> GetAntennaList()
        {
            var list = new List<TvMode>();
            if (IsTunerlessTV())
            {
                return list;
            }
            var serviceMode = IsAtscSpec() ? ServiceMode.ATSC : IsDvbSpec() ? ServiceMode.DVB : ServiceMode.ISDB;
            list.Add(new TvMode(AntennaMode.Air, serviceMode));
            list.Add(new TvMode(AntennaMode.Cable, serviceMode));
            if (IsDvbSpec())
            {
                list.Add(new TvMode(AntennaMode.Satellite, serviceMode));
            }
            return list;
        }

        public LanguageCode GetPreferredLanguageCode()
        {
            var language = LanguageCode.Undefined;
            var util = TVServiceAPIWrapper.Instance.Util;
            int ret = util?.GetPreferredLanguage(Profile.ST_MAIN, 0, out language) ?? -2;
            Logger.Debug($"language={language}, ret={ret}");
            return language;
        }
    }
}
