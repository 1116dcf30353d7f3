/*
 * Maps the configured system region onto one of the digital broadcast standards in TVStandardType,
 * and for some regions uses the configured country as well. GetDTVStandard reads the region
 * through FSConfigAdapter and checks it against fixed region tables in this order: ATSC, then
 * ISDB, then country-dependent. It reads the country code only for the country-dependent regions.
 */
using System;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.Wizard.Core.Utils
{
    internal class WizardAntennaUtil
    {
        public enum TVStandardType
        {
            Invalid = 0,
            ATSC = 1,
            DVB = 2,
            ISDB = 3
        }

        private const int InvalidRegion = 0;
        private const int InvalidCountry = -1;
        private const int AtscCountry = 87;

        private static readonly int[] AtscRegions = { 1, 2, 36 };
        private static readonly int[] IsdbRegions = { 3, 14, 15, 17, 18, 20, 21, 30 };
        /// <summary>
        /// Regions in this table don't fix a standard by themselves. For them the country code
        /// decides, and any country outside the listed ones falls back to DVB.
        /// </summary>
        private static readonly int[] CountryDependentRegions = { 25, 26, 27, 28, 29 };
        private static readonly int[] IsdbCountries = { 69, 74 };

        /// <summary>
        ///  DVB (Europe), ATSC (US), ISDB (Japan, Brasil), etc.
        /// </summary>
        public static TVStandardType GetDTVStandard()
        {
            TVStandardType eDTVtype = TVStandardType.Invalid;

            int data;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.COMMON_SYS_INFO_REGION, out data);

            // A region of zero returns Invalid at once, before any table lookup and without the
            // final info log.
            if (data == InvalidRegion)
            {
                FSLogger.Error("invalid region kind");
                return TVStandardType.Invalid;
            }

            if (Array.IndexOf(AtscRegions, data) >= 0)
            {
                eDTVtype = TVStandardType.ATSC;
            }
            else if (Array.IndexOf(IsdbRegions, data) >= 0)
            {
                eDTVtype = TVStandardType.ISDB;
            }
            else if (Array.IndexOf(CountryDependentRegions, data) >= 0)
            {
                int nCountryData;
                FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.COMMON_SYS_INFO_COUNTRY, out nCountryData);

                // Country -1 yields Invalid, while every other country outside IsdbCountries and
                // AtscCountry yields DVB.
                if (InvalidCountry == nCountryData)
                {
                    FSLogger.Error("invalid country");
                    eDTVtype = TVStandardType.Invalid;
                }
                else if (Array.IndexOf(IsdbCountries, nCountryData) >= 0)
                {
                    eDTVtype = TVStandardType.ISDB;
                }
                else if (AtscCountry == nCountryData)
                {
                    eDTVtype = TVStandardType.ATSC;
                }
                else
                {
                    eDTVtype = TVStandardType.DVB;
                }
            }
            else
            {
                // Any non-zero region found in none of the three tables is treated as DVB.
                eDTVtype = TVStandardType.DVB;
            }

            FSLogger.Info($"eDTVtype: {eDTVtype}");

            return eDTVtype;
        }
    }
}
