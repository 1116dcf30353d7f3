/*
 * Reports whether the energy saving menu is disabled and, if so, shows the shared disable message
 * and returns true so the caller stops. If the checker cannot give the flag, it logs the failure
 * and returns false, which lets the action go ahead.
 */
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class EnergySavingSolutionCommon
    {
        public static bool ShowDisableInfomation()
        {
            bool flagEnable = false;
            if (!Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnable(CompSettingEnableChecker.ENERGY_SAVING_SOLUTION, out flagEnable))
            {
                FSLogger.ErrorC("CompSettingEnableChecker.FlagMenuEnable return false");
                return false;
            }
            if (flagEnable)
                return false;
            CompSettingCommon.ShowDisableMessage();
            return true;
        }
    }
}
