/*
 * Shows the disable message when the contrast enhancer menu is disabled and reports whether it
 * did.
 */
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class ContrastEnhancerCommon
    {
        public static bool ShowDisableInfomation()
        {
            bool enabled;

            // If the checker cannot supply the flag, the menu counts as enabled and no message
            // appears.
            if (Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnable(CompSettingEnableChecker.CONTRAST_ENHANCER, out enabled) == false)
            {
                FSLogger.ErrorC("CompSettingEnableChecker.FlagMenuEnable return false");
                return false;
            }

            if (enabled == true)
            {
                return false;
            }

            CompSettingCommon.ShowDisableMessage();
            return true;
        }
    }
}
