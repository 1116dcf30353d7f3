/*
 * Maps the caption on/off setting to its UI type, and reports whether the caption menu is
 * disabled, showing the disabled message in that case.
 */
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class CaptionCommon
    {
        public enum CaptionOnOff
        {
            Off = 0,
            On = 1
        }

        public static ResourceCaption.UIType GetUIType(CaptionOnOff captionOnOff)
        {
            return captionOnOff == CaptionOnOff.Off ? ResourceCaption.UIType.Off : ResourceCaption.UIType.On;
        }

        /// <summary>
        /// Returns true only after it has shown the disabled message. A failed enable lookup and an
        /// enabled menu both return false, so callers carry on as normal.
        /// </summary>
        public static bool ShowDisableInfomation()
        {
            bool flagEnable;
            if (Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnable(CompSettingEnableChecker.CAPTION_MENU_ID, out flagEnable) == false)
            {
                FSLogger.ErrorC("CompSettingEnableChecker.FlagMenuEnable return false");
                return false;
            }

            if (flagEnable)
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
