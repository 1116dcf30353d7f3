/*
 * Reads product feature settings from the TV's system configuration and turns them into simple
 * flags. The manufacturer check keeps its result after the first call, while the other flags query
 * the configuration each time.
 */
using Sconfig = Tizen.TV.System.Config;
using FSLogger = Tizen.TV.Service.CoBA.Common.FSLogger;

namespace Tizen.TV.App.Menu
{
    internal class ProductUtil
    {
        /// <summary>
        /// Null until FlagQuavilorTV first runs, then holds the comparison result so the
        /// manufacturer lookup is not repeated.
        /// </summary>
        private static bool? flagQuavilorTV;
        public static string GetManuFacturer()
        {
            string sManuFacturer = Sconfig.system_info.GetCustomString("com.quavilor/featureconf/product.manufacturer");
            FSLogger.InfoC("sManuFacturer: %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, sManuFacturer);
            return sManuFacturer;
        }
        public static bool FlagQuavilorTV()
        {
            if (!flagQuavilorTV.HasValue)
            {
                // Exact, case-sensitive comparison: a null manufacturer or one with different
                // casing gives false.
                if (ProductUtil.GetManuFacturer() == "Quavilor")
                {
                    flagQuavilorTV = true;
                }
                else
                {
                    flagQuavilorTV = false;
                }
            }

            FSLogger.Info("FlagQuavilorTV: " + flagQuavilorTV.Value.ToString());
            return (bool)flagQuavilorTV;
        }

        public static bool FlagProjector()
        {
            // Any engine type above zero counts as a projector. Zero or negative values give
            // false.
            if (Sconfig.system_info.GetCustomInt("com.quavilor/featureconf/projector.engine_type") > 0)
            {
                return true;
            }

            return false;
        }
        public static bool FlagAmbientScreenSupport()
        {
            return Sconfig.system_info.GetCustomBoolean("com.quavilor/featureconf/ambient_screen_support");
        }
        public static bool FlagBNRSupport()
        {
            bool bnrSupport = Sconfig.system_info.GetCustomBoolean("com.quavilor/featureconf/bnr.autosetup_support");
            return bnrSupport;
        }
    }
}
