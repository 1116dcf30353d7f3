/*
 * Decides whether the auto motion menu should show the disable message instead of acting, and
 * returns true when it has shown it.
 */
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class AutoMotionCommon
    {
        public static bool ShowDisableInfomation()
        {
            bool fistDim;

            // If FlagMenuEnable fails, false is returned with no message; otherwise the message is
            // skipped only when fistDim is true and KEY_SOUND_APM_STATE reads 0.
            if (Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnable(CompSettingEnableChecker.AUTO_MOTION, out fistDim) == false)
            {
                FSLogger.ErrorC("CompSettingEnableChecker.FlagMenuEnable return false");
                return false;
            }
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.KEY_SOUND_APM_STATE, out int isAPMOn);
            if (fistDim && isAPMOn == 0)
            {
                return false;
            }
            else
            {
                CompSettingCommon.ShowDisableMessage();
                return true;
            }
        }
    }
}
