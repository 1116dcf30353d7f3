/*
 * Static helpers report device capabilities for the home component: two feature flags read from
 * system configuration, and a TV Plus availability check. Each flag is read once and cached in a
 * nullable field. A failed read returns a default without caching, so the next access tries again.
 * The TV Plus check is never cached and re-queries on every call.
 */
using System;
using System.IO;

using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.Hybridcast;
using Tizen.TV.Broadcast.Hybridcast.TVPlus;
using Tizen.TV.System.Config;

using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public static class HomeCommon
    {
        /// <summary>
        /// The alias members share values, so TVPlusSupportState equals Supported (1) and Failure
        /// equals NotSupported (0); comparisons cannot tell them apart.
        /// </summary>
        public enum TVPlusSupport
        {
            Unknown = -1,
            NotSupported = 0,
            Supported,
            // The names the home (009) and live TV (010) components use.
            TVPlusSupportState = Supported,
            TVPlusNotSupportState = NotSupported,
            Success = Supported,
            Failure = NotSupported,
        }

        /// <summary>
        /// Null means not read yet; after one successful read the cached value is returned without
        /// querying configuration again.
        /// </summary>
        static bool? isEPGTVPlusGenreSupport = null;
        public static bool IsEPGTVPlusGenreSupport
        {
            get
            {
                if (!isEPGTVPlusGenreSupport.HasValue)
                {
                    try
                    {
                        var featureValue = system_info.GetCustomBoolean("com.quavilor/featureconf/broadcasting.epg.tvplus.genre_filter_support");
                        FSLogger.Debug("[broadcasting.epg.tvplus.genre_filter_support|{0}]", featureValue ? "T" : "F");
                        isEPGTVPlusGenreSupport = featureValue;
                    }
                    catch (Exception e)
                    {
                        FSLogger.Error("Exception:[broadcasting.epg.tvplus.genre_filter_support] - {0}", e.Message);
                        // The false default is not stored, so the next access repeats the
                        // configuration read.
                        return false;
                    }
                }

                return isEPGTVPlusGenreSupport.Value;
            }
        }

        public static TVPlusSupport IsTVPlusSupportedCountry()
        {
            TVPlusSupport result = TVPlusSupport.Unknown;
            try
            {
                // Without the marker file the result is Unknown, which is distinct from
                // NotSupported, so a caller can tell "not ready yet" from "not available".
                if (!File.Exists("/run/user/5001/slive_ready"))
                {
                    FSLogger.Error("/run/user/5001/slive_ready is not ready");
                    return TVPlusSupport.Unknown;
                }
                var tvplusAPI = HybridcastAPIFactory.GetTVPlusAPI();
                if (tvplusAPI != null)
                {
                    // A launched TV Plus maps to Supported and is logged as tier 2; otherwise the
                    // result is NotSupported and is logged as tier 3.
                    result = tvplusAPI.IsTVPlusLaunched() ? TVPlusSupport.Supported : TVPlusSupport.NotSupported;
                    FSLogger.Info("TV Plus Supported? [{0}]", result == TVPlusSupport.Supported ? "T - Tier2" : "F - Tier3");
                }
                else
                {
                    FSLogger.Error($"Can't get TVPlus API.");
                }
            }
            catch (global::System.Exception e)
            {
                FSLogger.Error(e);
            }

            // The result stays Unknown when the API is null or any step throws.
            return result;
        }

        static bool? isTunerSupport = null;
        public static bool IsTunerSupport
        {
            get
            {
                if (!isTunerSupport.HasValue)
                {
                    try
                    {
                        var featureValue = system_info.GetCustomBoolean("com.quavilor/featureconf/product.connectivity.rf_tuner_support");
                        FSLogger.Debug("[rf_tuner_support|{0}]", featureValue ? "T" : "F");
                        isTunerSupport = featureValue;
                    }
                    catch (Exception e)
                    {
                        FSLogger.Error("Exception:[IsTunerSupport] - {0}", e.Message);
                        // On failure this flag defaults to true, unlike the genre flag's false; it
                        // is not cached either.
                        return true;
                    }
                }

                return isTunerSupport.Value;
            }
        }
    }
}
