/*
 * Presents the digital audio output format setting as a list of selectable elements and applies
 * the chosen format through LibavocAuto. The constructor fills a mode-to-UI-type table, then
 * GenerateElements keeps the modes that AvocCheckAudioFormat accepts and numbers them from zero in
 * audioFormatData, so each key is also an index into Elements. SetCurrentElement highlights the
 * element matching CurrentAudioFormat, and OnSelected maps a chosen element back to its mode, sets
 * it and refreshes the highlight. Signal, speaker and enable-state listeners are added in Run or
 * UpdateByOnShow and removed in OnExit, and the signal and speaker listeners rebuild the list
 * through UpdateCurrentElement. While useCache is set, construction, Run, OnExit and OnSelected
 * skip their work until UpdateByOnShow clears it.
 */
using System;
using Tizen.TV.Multimedia;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.System.Config;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.System.Avoc;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed partial class CompSettingAudioFormat : CompSettingAcceleratorBase, IEnableListener, ITvsSignalListener
    {
        public static readonly string CLASS_ID = "s/setting.layer.audioformat";
        /// <summary>
        /// Values are passed as they are to the avoc check and set calls; element order follows the
        /// enumeration of audioFormatUiTypeData, not these numbers.
        /// </summary>
        private enum AudioFormatMode
        {
            Pcm = 3,
            Auto = 8,
            PassThrough = 7
        }
        /// <summary>
        /// Every mode the menu may offer, mapped to its UI type. It is filled once in the
        /// constructor and never cleared, so PassThrough is offered only if supported at
        /// construction time.
        /// </summary>
        private Dictionary<AudioFormatMode, ResourceAudioFormat.UIType> audioFormatUiTypeData = new Dictionary<AudioFormatMode, ResourceAudioFormat.UIType>();
        /// <summary>
        /// Zero-based contiguous index to mode, holding only modes that passed the avoc check; key
        /// i corresponds to Elements[i]. It is rebuilt on each GenerateElements call.
        /// </summary>
        private Dictionary<int, AudioFormatMode> audioFormatData = new Dictionary<int, AudioFormatMode>();
        private int currentIndex = 0;
        private const int INVALID_INDEX = -1;
        /// <summary>
        /// Cached result of the country check in IsSupportSetAuido; null until first read, then
        /// fixed for the life of the instance.
        /// </summary>
        private bool? isSupportSetAudio = null;

        public CompSettingAudioFormat(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            // GenerateElements iterates this table and looks up UI types in it, so calling it on
            // an empty table would leave only the Pcm fallback and the UI type lookup for it would
            // throw.
            InitializeAudioFormatUiData(); // always call this first!
            // With a cache in use, building the list is left to UpdateByOnShow.
            if (!useCache)
            {
                GenerateElements();
                SetCurrentElement();
            }
        }

        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
            if (!useCache)
            {
                // Cached instances register instead in UpdateByOnShow, without the forced enable
                // update.
                RegisterUpdateHandler();
            }
        }

        private void InitializeAudioFormatUiData()
        {
            audioFormatUiTypeData.Add(AudioFormatMode.Pcm, ResourceAudioFormat.UIType.PCM);
            audioFormatUiTypeData.Add(AudioFormatMode.Auto, ResourceAudioFormat.UIType.AUTO);
            // currently PassThrough menu does not need to be exposed if audio format does not support it
            // but this menu item will be needed in near future when atmos needs to be exposed
            if (AudioFormatCommon.IsSupportMenuAudioPassThrough)
            {
                audioFormatUiTypeData.Add(AudioFormatMode.PassThrough, ResourceAudioFormat.UIType.PASS_THROUGH);
            }
        }

        private void SetCurrentElement()
        {
            try
            {
                // If the current format is not in the list, currentIndex stays -1, the throw below
                // is caught and logged, and CurrentElement keeps its previous value.
                currentIndex = GetCurrentAudioFormatIndex();
                FSLogger.DebugC("currentIndex: %d1, Elements.Length: %d2", currentIndex, Elements.Length);

                if (currentIndex == INVALID_INDEX)
                {
                    throw new Exception("currentIndex is invalid");
                }
                CurrentElement = Elements[currentIndex];
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
                return;
            }
        }


        private int GetCurrentAudioFormatIndex()
        {
            var currentAudioFormatMode = CurrentAudioFormat();
            // The cast to a nullable pair makes FirstOrDefault return null when nothing matches,
            // instead of a default pair whose key 0 would look like a valid index.
            var findData = audioFormatData.Where(p => p.Value == currentAudioFormatMode).Select(p => (KeyValuePair<int, AudioFormatMode>?)p).FirstOrDefault();
            if (findData == null)
            {
                FSLogger.DebugC("findData == null");
                return INVALID_INDEX;
            }
            FSLogger.DebugC("index: %d1", findData.Value.Key);

            return findData.Value.Key;
        }

        public override void UpdateByOnShow()
        {
            FSLogger.DebugC("UpdateByOnShow");

            if (useCache)
            {
                // Passing false skips the immediate UpdateEnable; UpdateCurrentElement below calls
                // it when the quick setting is shown.
                RegisterUpdateHandler(false); /* ApplicationPaused() 중에는 tvs connect listener를 unregister. 
                                           UpdateByOnShow()가 불리면 다시 register
                                           */
            }

            UpdateCurrentElement();

            // Cleared after the refresh so later OnSelected and OnExit calls act normally.
            useCache = false;
            base.UpdateByOnShow();
        }

        private void GenerateElements()
        {
            currentIndex = 0;
            audioFormatData.Clear();

            int i = 0;
            using (var check = new CheckDeadlock("AvocCheckAudioFormat"))
            {
                foreach (var supportedAudioFormatMode in audioFormatUiTypeData)
                {
                    if (LibavocAuto.AvocCheckAudioFormat(supportedAudioFormatMode.Key) != LibavocEnum.AvocErrore.OK)
                    {
                        FSLogger.DebugC("audioFormatMode disalbe: %s1", supportedAudioFormatMode.Key);
                        continue;
                    }

                    // i grows only for accepted modes, so keys stay contiguous. For example, if
                    // Pcm and PassThrough pass but Auto fails, the result is 0 to Pcm and 1 to
                    // PassThrough.
                    audioFormatData.Add(i++, supportedAudioFormatMode.Key);
                }
            }
            // Pcm is added when no mode passes, so Elements is never empty; Pcm is always in
            // audioFormatUiTypeData, so the lookup below still succeeds.
            if (audioFormatData.Count < 1) //check valid element
            {
                FSLogger.DebugC("Add default element");
                audioFormatData.Add(0, AudioFormatMode.Pcm);
            }

            Elements = new Element[audioFormatData.Count];

            for (int index = 0; index < audioFormatData.Count; index++)
            {
                FSLogger.DebugC("Index: %d1, Mode: %s1, UIType: %s2", index, audioFormatData[index], audioFormatUiTypeData[audioFormatData[index]]);
                // Each element receives the settingEnable value current at build time.
                Elements[index] = new AudioFormatElement(this, audioFormatUiTypeData[audioFormatData[index]], settingEnable);
            }
        }

        ~CompSettingAudioFormat() { }

        public override void OnExit()
        {
            FSLogger.DebugC("CompSettingAudioFormat OnExit");
            base.OnExit();
            if (!useCache)
            {
                UnregisterUpdateHandler();
            }
        }

        /// <summary>
        /// Factory with the same arguments as the constructor.
        /// </summary>
        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompSettingAudioFormat(parent, instanceId);
        }

        public override string VoiceSelectCommandSid()
        {
            return "TV_SID_SOUND_DIGITAL_OUTPUT_AUDIO_FORMAT";
        }

        public override void OnSelected(Element element)
        {
            base.OnSelected(element);

            // When ShowDisableInfomation returns true, the selection is not applied.
            if (AudioFormatCommon.ShowDisableInfomation())
            {
                return;
            }
            if (useCache)
            {
                return;
            }
            string elementId = CompSettingCommon.ParseElementID(element.ElementID);
            // The parsed id is matched to a UI type case-insensitively; ids that match no UIType
            // are only logged.
            if (Enum.TryParse(elementId, true, out ResourceAudioFormat.UIType targetType))
            {
                var targetIndex = GetAudioFormatIndex(targetType);
                if (targetIndex == INVALID_INDEX)
                {
                    FSLogger.ErrorC("targetIndex is invalid");
                    return;
                }
                // The format is set first; SetCurrentElement then recomputes the highlight from
                // CurrentAudioFormat rather than from targetIndex.
                ToggleAudioFormatMode(targetIndex);

                // UI update
                SetCurrentElement();
                UpdateItem();
                KPIManager.SendSelect(this);
            }
            else
            {
                FSLogger.ErrorC("Failed to parse element id: %s1, targetType: %s2", element?.ElementID, elementId);
                // In case of error, do nothing.
                return;
            }
        }

        private int GetAudioFormatIndex(ResourceAudioFormat.UIType uiType)
        {
            // Two lookups: UI type to mode, then mode to index. Nullable casts tell not-found
            // apart from key 0. The result is -1 if the UI type is not in the table or its mode
            // failed the avoc check.
            var targetMode = audioFormatUiTypeData.Where(p => p.Value == uiType).Select(p => (AudioFormatMode?)p.Key).FirstOrDefault();
            if (targetMode == null)
            {
                FSLogger.DebugC("Fail to find data");
                return INVALID_INDEX;
            }
            var index = audioFormatData.Where(p => (p.Value == targetMode)).Select(p => (int?)p.Key).FirstOrDefault();
            if (index == null)
            {
                FSLogger.DebugC("Fail to find data");
                return INVALID_INDEX;
            }
            FSLogger.DebugC("index: %d1", index.Value);

            return index.Value;
        }

        public override string AcceleratorInfo()
        {
            // The mode's enum name is appended to the fixed prefix.
            return "AF_" + CurrentAudioFormat().ToString();
        }

        public override void UpdateEnable()
        {
            // The enable flag is recomputed first, then read back from the checker's cache.
            Singleton<CompSettingEnableChecker>.GetInstance().UpdateMenuEnable(CompSettingEnableChecker.AUDIO_FORMAT);
            Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnableCache(CompSettingEnableChecker.AUDIO_FORMAT, out bool enable);
            SetEnableStatus(enable);
        }

        /// <summary>
        /// Called by CompSettingEnableChecker after RegisterEnableChanged; the new flag is applied
        /// directly without a recomputation.
        /// </summary>
        public void OnChange(string key, bool changedValue)
        {
            FSLogger.DebugC("key: %s1, changedValue: %s2", key, changedValue ? "T" : "F");
            SetEnableStatus(changedValue);
        }

        private void RegisterUpdateHandler(bool force = true)
        {
            Singleton<TVSSignalSubscriber>.GetInstance().Subscribe(SignalType.AllSettingChanged, this);
            Audio.speakerChanged += OnSpeakerChanged;

            // With this registration, enable-state changes reach OnChange.
            Singleton<CompSettingEnableChecker>.GetInstance().RegisterEnableChanged(CompSettingEnableChecker.AUDIO_FORMAT, this); // EnableChanged check is need
            // Only the forced path computes the enable state at once.
            if (force)
            {
                UpdateEnable();
            }
        }

        /// <summary>
        /// Removes the three registrations made in RegisterUpdateHandler.
        /// </summary>
        private void UnregisterUpdateHandler()
        {
            Singleton<TVSSignalSubscriber>.GetInstance().Unsubscribe(SignalType.AllSettingChanged, this);
            Audio.speakerChanged -= OnSpeakerChanged;
            Singleton<CompSettingEnableChecker>.GetInstance().UnregisterEnableChanged(CompSettingEnableChecker.AUDIO_FORMAT, this); // EnableChanged check is need
        }

        private void OnSpeakerChanged(object sender, SpeakerSelectionChangeEvent e)
        {
            FSLogger.DebugC("OnSpeakerChanged changedSpeaker: %s1", e?.Route);
            UpdateCurrentElement();
        }

        public void OnTvsSignalReceived(SignalType signal)
        {
            FSLogger.DebugC("OnTvsSignalReceived signal: %s1", signal);

            // Only AllSettingChanged triggers a rebuild; every other signal is ignored.
            if (signal != SignalType.AllSettingChanged)
            {
                return;
            }
            UpdateCurrentElement();
        }

        private void UpdateCurrentElement()
        {
            // While the quick setting is not shown, the list and highlight are left as they are
            // until the next trigger.
            if (!CompSettingCommon.QuickSettingShowState())
            {
                return;
            }

            GenerateElements();
            SetCurrentElement();
            UpdateEnable();
        }

        private void ToggleAudioFormatMode(int targetIndex)
        {
            FSLogger.DebugC("Previous Index: %d1, audioFormatData.Count(): %d2", currentIndex, audioFormatData.Count());

            // currentIndex is set before the library call, so it holds the target even if setting
            // fails; the following SetCurrentElement overwrites it with the actual index.
            currentIndex = targetIndex;
            FSLogger.DebugC("Set Index: %d1, Set Mode: %s1", currentIndex, audioFormatData[currentIndex]);

            var egRet = LibavocEnum.AvocErrore._;
            using (var check = new CheckDeadlock("ToggleAudioFormatMode AvocSetAudioFormat"))
            {
                try
                {
                    egRet = LibavocAuto.AvocSetAudioFormat(audioFormatData[currentIndex]);
                    if (egRet != LibavocEnum.AvocErrore.OK)
                    {
                        FSLogger.ErrorC("AvocSetColorToneMode is failed");
                    }
                    // Runs regardless of the return code from AvocSetAudioFormat, unless that call
                    // throws.
                    SetCurrentAudio();
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
            }
        }

        /// <summary>
        /// Country-dependent gate for SetCurrentAudio, computed on first read and then cached in
        /// isSupportSetAudio.
        /// </summary>
        private bool IsSupportSetAuido
        {
            get
            {
                if (isSupportSetAudio == null)
                {
                    // The integer country setting is cast straight to SystemInfoCountryE; values
                    // outside the listed cases fall to default.
                    FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.KEY_COUNTRY_SETTING, out int currCountrySetting);
                    SystemInfoCountryE systemInfoCountry = (SystemInfoCountryE)currCountrySetting;
                    FSLogger.DebugC("KEY_COUNTRY_SETTING: %d1 /systemInfoCountry: %s1", currCountrySetting, systemInfoCountry);
                    switch (systemInfoCountry)
                    {
                        case SystemInfoCountryE.NEW_ZEALAND:
                        case SystemInfoCountryE.AUSTRALIA_0:
                        case SystemInfoCountryE.AUSTRALIA_1:
                        case SystemInfoCountryE.AUSTRALIA_2:
                        case SystemInfoCountryE.CHINA:
                            /* Set PCM is support only NewZealand, Australia, China for now.
                             * If need to other countries, need to add SystemInfoCountryE below.
                             */
                            isSupportSetAudio = true;
                            break;
                        default:
                            isSupportSetAudio = false;
                            break;
                    }
                }
                // Both switch branches assign a value, so the cast never sees null.
                return (bool)isSupportSetAudio;
            }
        }

        /// <summary>
        /// Reapplies the preferred audio track for the current sound profile: reads the preferred
        /// index from the AV control, loads that audio entry for the current service, then selects
        /// the same index again. Exceptions are logged and swallowed.
        /// </summary>
        private void SetCurrentAudio()
        {
            if (!IsSupportSetAuido)
            {
                FSLogger.DebugC("IsSupportSetAuido is false do nothing");
                return;
            }

            try
            {
                var profile = CompSettingCommon.CurrentSoundProfie();
                using (var serviceDataAux = TVServiceAPI.Instance().CreateServiceDataAux(profile)) //service element data API
                {
                    using (var avControl = TVServiceAPI.Instance().CreateAVControl(profile))
                    {
                        // GetPreferredAudio writes the preferred index and its details into these
                        // two variables.
                        uint preferredIndex = 0;
                        var audioInformation = new AudioInformation();

                        avControl.GetPreferredAudio(ref preferredIndex, audioInformation);
                        FSLogger.DebugC("GetPreferredAudio preferredIndex: %d1", preferredIndex);

                        var currentServiceId = CompSettingCommon.CurrentServiceId(profile);
                        serviceDataAux.GetAudio(currentServiceId, preferredIndex, audioInformation);
                        FSLogger.DebugC("GetAudio currentServiceId: %d1, preferredIndex: %d2", currentServiceId, preferredIndex);
                        // The unsigned preferred index is cast to int for the selection call.
                        avControl.SetCurrentAudioByIndex((int)preferredIndex);
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }
    }
}
