/*
 * Answers two audio-format menu questions. The first is whether the passthrough output-format item
 * is supported, which is read once from a custom system-info boolean and then cached. The second
 * is whether the audio format menu is enabled, as reported by the shared enable checker.
 * ShowDisableInfomation uses the second answer to decide whether to show the common disable
 * message.
 */
using Tizen.TV.System.Config;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    /// <summary>
    /// This is class for the featureconf.
    /// </summary>
    public sealed class AudioFormatCommon
    {
        /// <summary>
        /// Null means the system-info value has not been read yet or its read threw. Once a value
        /// is stored, later gets reuse it.
        /// </summary>
        private static bool? isSupportMenuAudioPassThrough = null;
        public static bool IsSupportMenuAudioPassThrough
        {
            get
            {
                // If the lookup throws, the error is logged, the cache stays null and false is
                // returned, so the next get tries the lookup again.
                try
                {
                    if (isSupportMenuAudioPassThrough == null)
                    {
                        isSupportMenuAudioPassThrough = system_info.GetCustomBoolean("com.quavilor/featureconf/sound.menuitem.outputformat_passthrough_support");
                    }
                    FSLogger.ErrorC("isSupportMenuAudioPassThrough: %s1", isSupportMenuAudioPassThrough == true?"T":"F");
                    return (bool) isSupportMenuAudioPassThrough;
                }
                catch (global::System.Exception e)
                {
                    FSLogger.Error(e);
                }
                return false;
            }
        }

        /// <summary>
        /// Obtain the FlagAudioFormatEnable
        /// </summary>
        /// <returns>true:Enable</returns>
        /// <remarks>
        /// CompSettingAudioFormat - FlagAudioFormatEnable/ CompSettingTileAudioFormatEnable : CompSettingEnableChecker : old ResourceSetting
        /// </remarks>
        public static bool FlagAudioFormatEnable()
        {
            // Returns true only when the checker reports a result for AUDIO_FORMAT and that result
            // is enabled. A failed lookup counts as disabled.
            if(Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnable(CompSettingEnableChecker.AUDIO_FORMAT, out bool enable))
            {
                if (enable == true)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns true after showing the disable message when the menu is disabled. Returns false,
        /// with nothing shown, when it is enabled.
        /// </summary>
        public static bool ShowDisableInfomation()
        {
            if(FlagAudioFormatEnable())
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
