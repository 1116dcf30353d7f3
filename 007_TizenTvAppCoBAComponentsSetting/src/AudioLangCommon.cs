/*
 * Decides whether a dimmed audio language setting should show a "disabled" popup. It reads the
 * visibility and enable state of the DVB, ISDB and ATSC audio language menus from
 * CompSettingEnableChecker. It returns true only after it has shown the message.
 */
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    /// <summary>
    /// Audio Lang 공동 사용
    /// </summary>
    public sealed class AudioLangCommon
    {
        /// <summary>
        /// 비활성 상태일 경우 팝업 호출
        /// </summary>
        /// <param name="flagDim">비활성 상태 여부</param>
        /// <returns>팝업 호출 여부</returns>
        public static bool ShowDisableInfomation(bool flagDim)
        {
            // In each pair, a failed visibility query skips the enable query. Any failed query
            // returns false, so no popup appears even when flagDim is true.
            if (CompSettingEnableChecker.GetInstance().FlagMenuVisible(CompSettingEnableChecker.AUDIO_LANGUAGE_DVB_MENU_ID, out bool visibleDVB) == false
                || CompSettingEnableChecker.GetInstance().FlagMenuEnable(CompSettingEnableChecker.AUDIO_LANGUAGE_DVB_MENU_ID, out bool dvbMenuEnable) == false)
            {
                FSLogger.ErrorC("CompSettingEnableChecker.FlagMenuEnable return false");
                return false;
            }
            if (CompSettingEnableChecker.GetInstance().FlagMenuVisible(CompSettingEnableChecker.AUDIO_LANGUAGE_ISDB_MENU_ID, out bool visibleISDB) == false
                || CompSettingEnableChecker.GetInstance().FlagMenuEnable(CompSettingEnableChecker.AUDIO_LANGUAGE_ISDB_MENU_ID, out bool isdbMenuEnable) == false)
            {
                FSLogger.ErrorC("CompSettingEnableChecker.FlagMenuEnable return false");
                return false;
            }
            if (CompSettingEnableChecker.GetInstance().FlagMenuVisible(CompSettingEnableChecker.AUDIO_LANGUAGE_ATSC_MENU_ID, out bool visibleATSC) == false
                || CompSettingEnableChecker.GetInstance().FlagMenuEnable(CompSettingEnableChecker.AUDIO_LANGUAGE_ATSC_MENU_ID, out bool atscMenuEnable) == false)
            {
                FSLogger.ErrorC("CompSettingEnableChecker.FlagMenuEnable return false");
                return false;
            }

            FSLogger.DebugC("visibleDVB: %s1, visibleISDB: %s2, visibleATSC: %s3", visibleDVB ? "T" : "F", visibleISDB ? "T" : "F", visibleATSC ? "T" : "F");
            FSLogger.DebugC("dvbMenuEnable: %s1, isdbMenuEnable: %s2, atscMenuEnable: %s3", dvbMenuEnable ? "T" : "F", isdbMenuEnable ? "T" : "F", atscMenuEnable ? "T" : "F");

            // Example: DVB is visible but disabled, ATSC is visible and enabled, and flagDim is
            // false, so this returns false. If flagDim is true, the popup is shown whatever the
            // menu states are.
            if (((visibleDVB && dvbMenuEnable) || (visibleISDB && isdbMenuEnable) || (visibleATSC && atscMenuEnable)) && flagDim == false)
            {
                return false;
            }

            // Reached when no menu is both visible and enabled, or when the element is dimmed.
            CompSettingCommon.ShowDisableMessage();

            return true;
        }
    }
}
