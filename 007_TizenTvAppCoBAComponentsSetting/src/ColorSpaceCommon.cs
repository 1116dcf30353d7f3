/*
 * Reports whether the color space menu is disabled, and shows the shared disable message when it
 * is.
 */
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class ColorSpaceCommon
    {
        public static bool ShowDisableInfomation()
        {
            bool isEnabled;

            // A failed query counts as not disabled, so no message is shown and false lets the
            // caller continue.
            if (!Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnable(CompSettingEnableChecker.COLOR_SPACE, out isEnabled))
            {
                FSLogger.ErrorC("CompSettingEnableChecker.FlagMenuEnable return false");
                return false;
            }
            if (isEnabled)
            {
                return false;
            }
            CompSettingCommon.ShowDisableMessage();
            return true;
        }
    }
}
