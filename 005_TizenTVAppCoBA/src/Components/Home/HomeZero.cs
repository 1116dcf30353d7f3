/*
 * Reports whether the TV is in Home Zero mode by reading one integer config value through the
 * FSConfigAdapter singleton.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

using static Tizen.TV.Service.CoBA.Common.FSConfigAdapter;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public static class HomeZero
    {
        public static readonly string VCONF_HOME_ZERO = "db/home/firstscreen_mode";
        public static bool IsHomeZeroMode()
        {
            // A failed read gives false, the same as any nonzero value, so only a successfully
            // read 0 means Home Zero mode.
            if (FSConfigAdapter.GetInstance().GetConfigInt(VCONF_HOME_ZERO, out int result))
            {
                return result == 0;
            }
            return false;
        }
    }

}
