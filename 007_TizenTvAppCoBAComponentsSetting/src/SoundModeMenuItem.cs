/*
 * Sound mode menu item that tracks whether it is enabled. When selected, it either explains why it
 * is unavailable or opens the equalizer settings app for the current output route. UpdateEnable
 * sets Enable from the enable checker for the route's equalizer menu, and may then clear it.
 * OnSelected passes Enable to SoundModeCommon.ShowDisableInfomation.
 */
using Tizen.TV.Multimedia;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;
using static Tizen.TV.System.Avoc.Avocd;
using static Tizen.TV.System.Avoc.LibavocEnum;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class SoundModeMenuItem : CompSettingMenuBase
    {
        private bool aiStatus;
        private Element parent;

        public SoundModeMenuItem(Element parent, bool aiStatus)
        {
            FSLogger.DebugC(string.Format("aiStatus: {0}", aiStatus ? "T" : "F"));

            ID = "SoundModeSetting";
            this.parent = parent;
            this.aiStatus = aiStatus;
            Enable = true;
            SelectLoadingTime = 20;
        }

        /// <summary>
        /// Returns true only when Enable changed. For example, an item that was enabled on a TV
        /// route, whose checker reports enabled but whose sound mode is not custom, ends disabled
        /// and returns true.
        /// </summary>
        public bool UpdateEnable()
        {
            bool previousEnable = Enable;
            SoundTvOutputRoute speakerSelection = SoundTvOutputRoute.ALL_SPEAKER;
            Audio.SoundManagerGetSpeakerSelection(ref speakerSelection);
            if (SoundModeCommon.FlagExternalSpeaker(speakerSelection))
            {
                bool enable;
                // If the checker returns false, Enable keeps its previous value.
                if (Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnable(CompSettingEnableChecker.EXTENAL_EQUALIZER, out enable))
                {
                    Enable = enable;
                }
            }
            else
            {
                bool enable;
                if (Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnable(CompSettingEnableChecker.TV_EQUALIZER, out enable))
                {
                    Enable = enable;
                }
            }
            // Runs after the checker step, so it can only turn the item off, never on.
            UpdateEnableBySoundMode(speakerSelection);
            FSLogger.DebugC(string.Format("previousEnable: {0}, currentEnable: {1}", previousEnable ? "T" : "F", Enable ? "T" : "F"));
            if (Enable == previousEnable)
            {
                return false;
            }

            return true;
        }

        private void UpdateEnableBySoundMode(SoundTvOutputRoute speakerSelection)
        {
            // External routes and items that are already disabled are left unchanged.
            if(!Enable)
            {
                return;
            }

            if (!SoundModeCommon.FlagExternalSpeaker(speakerSelection))
            {
                using (new CheckDeadlock("AvocGetSoundMode"))
                    if (AvocGetSoundMode(out AvocAudioSoundModee currentSoundMode, AvocSaveTypee.AUDIO_SAVE_TYPE_NORMAL) == 0 && currentSoundMode != AvocAudioSoundModee.AVOC_SOUNDMODE_CUSTOM)
                    {
                        Enable = false;
                    }
            }
        }

        public override void Update()
        {
            Title = ResourceSoundMode.Text(ResourceSoundMode.TextType.Mode);
        }

        public override string VoiceMenuCommandSid()
        {
            return "TV_SID_EQUALIZER_SETUP";
        }

        public override void OnSelected()
        {
            base.OnSelected();
            KPIManager.SendMenuSelect(this, parent);
            if (SoundModeCommon.ShowDisableInfomation(Enable))
            {
                return;
            }

            // The route is read again at selection time, so the launched app matches the current
            // route rather than the route seen by UpdateEnable.
            SoundTvOutputRoute speakerSelection = SoundTvOutputRoute.ALL_SPEAKER;
            Audio.SoundManagerGetSpeakerSelection(ref speakerSelection);
            if (SoundModeCommon.FlagExternalSpeaker(speakerSelection))
            {
                CompSettingCommon.LaunchSettingApp("wooferequalizer", CompSettingCommon.RelocateType.Below, false, false);
            }
            else
            {
                CompSettingCommon.LaunchSettingApp("equalizer", CompSettingCommon.RelocateType.Below, false, false);
            }
        }
    }
}
