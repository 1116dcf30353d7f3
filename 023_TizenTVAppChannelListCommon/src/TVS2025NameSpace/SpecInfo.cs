/*
 * Works out which broadcast TV standard (ATSC, ISDB or DVB) and PAL flag apply, from the
 * configured region and country, and exposes them through a lazily created singleton. The
 * constructor computes both values once, and nothing shown recomputes them later. A separate
 * static helper asks the TV service for the broadcaster of a given TV mode and returns -1 cast to
 * BroadCaster when that fails.
 */
using System;
using Tizen.TV.App.ChannelList.Common;
using Tizen.TV.System.Information;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Broadcast.TVService.API;
using Tizen.TV.Broadcast.TVService.API.Interface;

namespace Tizen.TV.App.ChannelList.Common.TVS2025NameSpace
{
    public class SpecInfo
    {
        /// <summary>
        /// Lazy&lt;T&gt; built this way is thread-safe by default, so the private constructor and
        /// its country lookup run only once, on the first read of Instance.
        /// </summary>
        private static readonly Lazy<SpecInfo> lazy = new Lazy<SpecInfo>(() => new SpecInfo());

        public static SpecInfo Instance
        {
            get { return lazy.Value; }
        }

        /// <summary>
        /// These stay Invalid and false until InitCountry assigns them during construction.
        /// </summary>
        private BroadcastTVStandard currentSpec = BroadcastTVStandard.Invalid;
        private bool palSpec = false;

        private SpecInfo()
        {
            InitCountry();
        }

        public BroadcastTVStandard BroadcastTVStandard
        {
            get { return currentSpec; }
            private set { currentSpec = value; }
        }

        public bool IsPalSpec
        {
            get { return palSpec; }
            private set { palSpec = value; }
        }

        [Obsolete(@"Obsolete method. Use TVConfig.Instance.GetCountry().")]
        private SystemSettingsCountry GetCountry()
        {
            return TVConfig.Instance.GetCountry();
        }

        public static BroadCaster GetBroadcaster(TvMode tvmode)
        {
            Logger.Debug(@"tvmode=" + tvmode);

            // -1 cast to the enum is the failure sentinel, and the same value is returned at the
            // end when the lookup does not succeed.
            var broadcaster = (BroadCaster)(-1);
            // The control obtained from the wrapper is disposed when this block ends, including on
            // the early return.
            using (var ServiceOperatorSpecControl = TVServiceAPIWrapper.Instance.ServiceOperatorSpecControl)
            {
                // A null control gives -2. Only a positive result counts as success, so both 0 and
                // negative codes fall through to the error path.
                var ret = ServiceOperatorSpecControl?.GetBroadcaster(tvmode, ref broadcaster) ?? -2;
                if (ret > 0)
                {
                    Logger.Debug(@"Found broadcaster=" + broadcaster);
                    return broadcaster;
                }
                else
                {
                    Logger.Error(@"ret=" + ret);
                }
            }
            Logger.Error(@"Fail to get broadcaster");
            return (BroadCaster)(-1);
        }

        private void InitCountry()
        {
            // Both fields are reset first, so branches that do not assign palSpec leave it false.
            currentSpec = BroadcastTVStandard.Invalid;
            palSpec = false;

            var country = TVConfig.Instance.GetCountry();
            var region = TVConfig.Instance.GetRegion();

            // The region is checked before the country and overrides it. For example, region
            // BRA_DVB with country Brazil yields DVB, not the ISDB that Brazil maps to in the
            // switch.
            if (region == FacRegionKind.FAC_REGION_KIND_SA_ATV)
            {
                currentSpec = BroadcastTVStandard.ISDB;
            }
            else if (region == FacRegionKind.FAC_REGION_KIND_BRA_DVB ||
                     region == FacRegionKind.FAC_REGION_KIND_PERU_DVB)
            {
                currentSpec = BroadcastTVStandard.DVB;
            }
            else
            {
                switch (country)
                {
                    case SystemSettingsCountry.NorthAmerica: // US
                    case SystemSettingsCountry.Canada: // CA
                    case SystemSettingsCountry.KoreaRepublicOf: // KR
                    case SystemSettingsCountry.TaiwanProvinceOfChina: // TW
                        currentSpec = BroadcastTVStandard.ATSC;
                        break;
                    case SystemSettingsCountry.ArgentineRepublicOf: // AR
                    case SystemSettingsCountry.Bolivia: // BO
                    case SystemSettingsCountry.Brazil: // BR
                    case SystemSettingsCountry.Paraguay: // PY
                    case SystemSettingsCountry.CostaRica: // CR
                    case SystemSettingsCountry.DominicanRepublic: // DO
                    case SystemSettingsCountry.Guatemala: // GT
                    case SystemSettingsCountry.GuyanaRepublicOfGuyana: // GY
                    case SystemSettingsCountry.Columbia: // CO
                    case SystemSettingsCountry.Panama: // PA
                    case SystemSettingsCountry.Uruguay: // UY
                    case SystemSettingsCountry.Peru:
                    case SystemSettingsCountry.Ecuador:
                        currentSpec = BroadcastTVStandard.ISDB;
                        break;
                    case SystemSettingsCountry.NewZealand: // NZ
                    case SystemSettingsCountry.EmiratesUnionofTheUnitedArabEmirates: // AE
                    case SystemSettingsCountry.Australia: // AU
                    case SystemSettingsCountry.Russian: // RU
                        currentSpec = BroadcastTVStandard.DVB;
                        palSpec = false;
                        break;

                    // Any country not listed falls here. For example, an unlisted country gives
                    // DVB with palSpec true, whereas Australia gives DVB with palSpec false.
                    default:
                        currentSpec = BroadcastTVStandard.DVB;
                        palSpec = true;
                        break;
                }
            }
            Logger.Debug(@"Region : " + region + @", Country : " + country + @", Spec : " + currentSpec);
        }
    }
}
