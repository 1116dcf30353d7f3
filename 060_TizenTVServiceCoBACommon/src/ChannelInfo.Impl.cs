/*
 * Builds the ChannelInfo singleton by reading the region and country settings from configuration
 * and choosing the channel-number formatter this instance keeps for the rest of its life. The
 * choice is made only once, here, so later changes to those settings are not seen by this
 * instance. ChannelNumberString relies on the formatter field being set, and each switch branch
 * below assigns it.
 */
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.System.Config;

namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>
    /// The Class ChannelInfo
    /// </summary>

    public sealed partial class ChannelInfo : Singleton<ChannelInfo>
    {
        private ChannelInfo()
        {
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.RegionKind, out int regionKind);
            // The raw integer is cast straight to the enum, so a value with no named member
            // matches no case and goes to the default branch.
            SystemInfoRegionE systemInfoRegion = (SystemInfoRegionE)regionKind;
            FSLogger.DebugC("reginKind: %d1, systemInfoRegion: %s1", regionKind, 9999999L, 9999999L, 9999999L, 9999999L, FSLogger.GetEnumName(systemInfoRegion));

            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.CountrySetting, out int country);
            SystemInfoCountryE systemInfoCountry = (SystemInfoCountryE)country;
            FSLogger.DebugC("country: %d1, systemInfoCountry: %s1", country, 9999999L, 9999999L, 9999999L, 9999999L, FSLogger.GetEnumName(systemInfoCountry));

            switch (systemInfoRegion)
            {
                case SystemInfoRegionE.REGION_AM:
                case SystemInfoRegionE.REGION_LA:
                case SystemInfoRegionE.REGION_MEX:
                case SystemInfoRegionE.REGION_NS_LA:
                case SystemInfoRegionE.REGION_SS_LA:
                case SystemInfoRegionE.REGION_NINT_LA:
                case SystemInfoRegionE.REGION_SINT_LA:
                case SystemInfoRegionE.REGION_MSA:
                case SystemInfoRegionE.REGION_INDIA:
                    channelInfoFactory = new ChannelInfoFactoryBR();
                    break;
                case SystemInfoRegionE.REGION_UK:
                case SystemInfoRegionE.REGION_EUH1:
                case SystemInfoRegionE.REGION_EUH2:
                    // Within these European regions, only the four listed countries get the dot
                    // separator and the two-digit major. Every other country there gets the DVB
                    // formatter, which never shows a minor number.
                    if (systemInfoCountry == SystemInfoCountryE.France || systemInfoCountry == SystemInfoCountryE.Belgium || systemInfoCountry == SystemInfoCountryE.Romania || systemInfoCountry == SystemInfoCountryE.Denmark)
                    {
                        channelInfoFactory = new ChannelInfoFactoryBR();
                    }
                    else
                    {
                        channelInfoFactory = new ChannelInfoFactoryDVB();
                    }
                    break;
                case SystemInfoRegionE.REGION_KOR:
                case SystemInfoRegionE.REGION_NA:
                case SystemInfoRegionE.REGION_NSA:
                    channelInfoFactory = new ChannelInfoFactoryATSC();
                    break;
                case SystemInfoRegionE.REGION_CHINA:
                case SystemInfoRegionE.REGION_CIS:
                case SystemInfoRegionE.REGION_RUSSIA:
                    // The base formatter joins the numbers with a hyphen and accepts minors from 1
                    // to 999.
                    channelInfoFactory = new ChannelInfoFactoryBase();
                    break;
                default:
                    // Any unlisted region, including an unnamed value from the cast above, uses
                    // ATSC numbering for Canada and DVB numbering for every other country.
                    if (systemInfoCountry == SystemInfoCountryE.Canada)
                    {
                        channelInfoFactory = new ChannelInfoFactoryATSC();
                    }
                    else
                    {
                        channelInfoFactory = new ChannelInfoFactoryDVB();
                    }
                    break;
            }
        }
    }
}
