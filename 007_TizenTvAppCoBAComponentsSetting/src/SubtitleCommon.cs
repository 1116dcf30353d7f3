/*
 * Helpers shared by the subtitle shortcut and tiles: one shows the disable message when the
 * subtitle menu is off, and one decides which subtitle entry is marked as selected.
 */
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting {
    public sealed class SubtitleCommon {
        public const string OFF_INSTANCE_NAME = "Off";

        /// <summary>
        /// Returns true only when the flag lookup succeeds and reports the menu as disabled, in
        /// which case the message is shown. A failed lookup or an enabled menu returns false,
        /// letting the caller continue.
        /// </summary>
        public static bool ShowDisableInformation() {
            if (!Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnable(CompSettingEnableChecker.SUBTITLE_MENU_ID, out var isEnableSubtitle)) {
                FSLogger.ErrorC("CompSettingEnableChecker.FlagMenuEnable return false");
                return false;
            }

            if (isEnableSubtitle) {
                return false;
            }

            CompSettingCommon.ShowDisableMessage();
            return true;
        }

        /// <summary>
        /// For example, with SubtitleOn 0 only the "Off" entry is selected. With SubtitleOn 1, the
        /// "Off" entry is false and a language entry is selected when its index equals the current
        /// entry's index.
        /// </summary>
        public static bool IsSubtitleSelected(SubtitleData data) {
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.SubtitleOn, out var subtitleStatus);
            FSLogger.InfoC($"isSubtitleSelected {subtitleStatus} - {data.instanceId} is currently being processed");

            if (subtitleStatus == 0) {
                FSLogger.InfoC($"isSubtitleSelected - {data.instanceId} returns {data.instanceId == OFF_INSTANCE_NAME}");
                return data.instanceId == OFF_INSTANCE_NAME;
            }

            if (data.instanceId != OFF_INSTANCE_NAME) {
                FSLogger.InfoC($"isSubtitleSelected - {data.instanceId} returns {SubtitleUpdater.GetCurrentSubtitleData().index == data.index}");
                return SubtitleUpdater.GetCurrentSubtitleData().index == data.index;
            }

            FSLogger.InfoC("isSubtitleSelected Off - false");
            return false;
        }
    }
}
