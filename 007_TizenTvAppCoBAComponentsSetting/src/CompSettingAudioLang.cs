/*
 * Builds and drives the audio-language entry of a TV quick-settings layer. It lists the audio
 * tracks of the current service as AudioLanguageElement items, marks the playing one as current,
 * and switches tracks when an item is selected. Track data comes either from the TV service
 * (service data plus AV control) or from the core app's service element data, chosen by the
 * COM_SET_TRACK_TYPE config value, and the same value decides where a selection is written back.
 * The list is rebuilt when a watched config key changes or one of two TV service signals arrives,
 * and visibility and enabled state are derived from the shared CompSettingEnableChecker flags for
 * ATSC, DVB and ISDB. While useCache is set, the constructor, Run, OnExit and OnSelected skip
 * their work until UpdateByOnShow clears it.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Globalization;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.ServiceElementData;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Broadcast.TVService.Utils;
using Tizen.TV.Broadcast.TVService.API.Interface;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    /// <summary>
    /// Each of the three listener interfaces leads back into this class: config-key changes and the
    /// two audio signals rebuild the list, while enable changes only recompute the enabled state.
    /// </summary>
    public sealed class CompSettingAudioLang : CompSettingAcceleratorBase, IConfigIntListener, IEnableListener, ITvsSignalListener
    {
        /// <summary>
        /// Class id handed to the base constructor.
        /// </summary>
        public static readonly string CLASS_ID = "s/setting.layer.audiolang";
        /// <summary>
        /// Position of the playing track in Elements. It is reset to 0 at every rebuild and only
        /// ever moved to a position inside the list, so Elements[currentIndex] stays valid.
        /// </summary>
        private int currentIndex = 0;
        /// <summary>
        /// Track elements keyed by display position. Both generators add keys 0, 1, 2 and so on
        /// with no gaps, and GenerateElements relies on that when it copies them into the Elements
        /// array.
        /// </summary>
        private Dictionary<int, Element> audioLangData = new Dictionary<int, Element>();
        /// <summary>
        /// These per-standard visibility flags stay true until SetVisibleAsync overwrites them.
        /// They feed both Visible and the enabled computation in UpdateEnableStatus.
        /// </summary>
        private bool visibleATSC = true;
        private bool visibleDVB = true;
        private bool visibleISDB = true;

        /// <summary>
        /// Tracks whether this instance is subscribed to the two audio signals, so subscribe and
        /// unsubscribe never run twice in a row.
        /// </summary>
        private bool flagRegisterAudioChanged = false;

        public CompSettingAudioLang(Component parent, string instanceId) :
        base(parent, CLASS_ID, instanceId)
        {
            // With the cache in use the list is not built here; UpdateByOnShow builds it when the
            // layer is shown.
            if (useCache == false)
            {
                GenerateElements();
            }
        }

        ~CompSettingAudioLang()
        {
        }

        public override void UpdateByOnShow()
        {
            FSLogger.DebugC("UpdateByOnShow");
            // A cached instance does not register in Run, so listeners are registered here
            // instead. Force is false because UpdateAllElements below calls UpdateEnable itself
            // whenever it rebuilds.
            if (useCache == true)
            {
                RegisterUpdateHandler(false);
            }
            SetVisible();
            UpdateAllElements();
            // Clearing the flag lets later Run, OnExit and OnSelected calls do their full work, so
            // OnExit will unregister whatever was registered above.
            useCache = false;
            base.UpdateByOnShow();
        }

        public override bool DefaultVisible()
        {
            // Visibility is recomputed before answering, so the result reflects the checker's
            // current flags rather than an earlier Visible value.
            SetVisible();
            return this.Visible;
        }

        public override void SetVisible()
        {
            // The per-standard flags are consulted only when CompSettingCommon.IsMultiViewOff
            // returns true; any other result hides the entry outright.
            if (CompSettingCommon.IsMultiViewOff() == false) 
            {
                this.Visible = false;
                FSLogger.DebugC("AudioLang Visible false because of IsMultiViewOff is false");
                return;
            }
            
            this.SetVisibleAsync();
        }

        /// <summary>
        /// The flags are read on a worker thread, and SetVisible waits for it, so Visible is final
        /// when SetVisible returns.
        /// </summary>
        private void SetVisibleAsync()
        {
            // If the checker is not ready, the entry is hidden and the three per-standard fields
            // keep their previous values.
            if (Singleton<CompSettingEnableChecker>.GetInstance().IsReady() == false)
            {
                Visible = false;
                return;
            }
            Task.Run(() =>
            {
                // The three reads are joined with &&. If one returns false, the later reads are
                // skipped and keep their old values, and Visible is left unchanged rather than set
                // to false.
                if (Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuVisible(CompSettingEnableChecker.AUDIO_LANGUAGE_ATSC_MENU_ID, out visibleATSC) && 
                    Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuVisible(CompSettingEnableChecker.AUDIO_LANGUAGE_DVB_MENU_ID, out visibleDVB) &&
                    Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuVisible(CompSettingEnableChecker.AUDIO_LANGUAGE_ISDB_MENU_ID, out visibleISDB))
                {
                    FSLogger.DebugC("visibleATSC: %s1, visibleDVB: %s2, visibleISDB: %s3", visibleATSC ? "T" : "F", visibleDVB ? "T" : "F", visibleISDB ? "T" : "F");
                    // One visible standard is enough. For example, ATSC false, DVB true and ISDB
                    // false gives Visible true.
                    Visible = (visibleATSC || visibleDVB) || visibleISDB;
                }
            }).Wait();
        }

        public override void Run(int syncCount = 0)
        {
            // The base runs first. Registration happens only for a non-cached instance, with force
            // true so the enabled state is refreshed at once.
            base.Run(syncCount);
            if (useCache == false)
            {
                RegisterUpdateHandler();
            }
        }

        public override void OnExit()
        {
            // Unregisters only when not cached, which matches the condition Run uses to register.
            base.OnExit();
            if (useCache == false)
            {
                UnregisterUpdateHandler();
            }
        }

        /// <summary>
        /// Factory that returns a new instance for the given parent and instance id.
        /// </summary>
        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompSettingAudioLang(parent, instanceId);
        }

        public override string VoiceSelectCommandSid()
        {
            return "COM_SID_AUDIO_LANGUAGE";
        }

        public override void OnSelected(Element element)
        {
            base.OnSelected(element);

            // A dimmed item can be refused here: when ShowDisableInfomation returns true for its
            // flagDim, selection ends and no track changes. If the element is not an
            // AudioLanguageElement, the cast yields null and the call throws. The exception is
            // logged and selection carries on.
            try
            {
                bool flagDim = (element as AudioLanguageElement).ElementData().flagDim;
                if (AudioLangCommon.ShowDisableInfomation(flagDim) == true) 
                {
                    return;
                }
            }
            catch (Exception exception)
            {
                FSLogger.DebugC("ElementData have error. %s1", exception.Message);
            }

            // A cached instance never switches tracks on selection.
            if (useCache == true)
            {
                return;
            }

            // The text returned by ParseElementID must parse as an integer position in the list.
            // That position is the key the element was stored under.
            string targetType = CompSettingCommon.ParseElementID(element.ElementID);
            if (Int32.TryParse(targetType, NumberStyles.Number, CultureInfo.InvariantCulture, out int targetIndex))
            {
                // ToggleAudioLang throws for a position outside the list, and nothing here catches
                // it, so the lines below run only after a valid switch.
                this.ToggleAudioLang(targetIndex);
                // Moves CurrentElement to the newly chosen track, then refreshes the item and
                // reports the selection.
                CurrentElement = Elements[currentIndex];
                this.UpdateItem();
                KPIManager.SendSelect(this);
            }
            else
            {
                // A non-numeric id leaves the current track as it was.
                FSLogger.ErrorC("Failed to parse element id: %s1, targetType: %s2", element?.ElementID, targetType);
            }
        }

        public override string AcceleratorInfo()
        {
            // Returns "AL_Primary" when the first track is current and "AL_Other" for any other
            // position.
            if (currentIndex == 0)
            {
                return "AL_Primary";
            }
            else
            {
                return "AL_Other";
            }
        }

        /// <summary>
        /// Run calls this with force true, which also refreshes the enabled state; UpdateByOnShow
        /// passes false.
        /// </summary>
        private void RegisterUpdateHandler(bool force = true)
        {
            // A change to either key triggers a full rebuild through OnChange(IntKey, int).
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.COM_TVSETTING_MOST_TIME_CHANGED, this);
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.COM_TVSETTING_PRIMARY_AUDIO_CHANGED, this);
            // Enable changes for the three standards arrive in OnChange(string, bool).
            Singleton<CompSettingEnableChecker>.GetInstance().RegisterEnableChanged(CompSettingEnableChecker.AUDIO_LANGUAGE_DVB_MENU_ID, this);
            Singleton<CompSettingEnableChecker>.GetInstance().RegisterEnableChanged(CompSettingEnableChecker.AUDIO_LANGUAGE_ISDB_MENU_ID, this);
            Singleton<CompSettingEnableChecker>.GetInstance().RegisterEnableChanged(CompSettingEnableChecker.AUDIO_LANGUAGE_ATSC_MENU_ID, this);
            // Subscribing to signals is guarded by flagRegisterAudioChanged, so a repeat call adds
            // no second subscription.
            RegisterAudioChanged();
            if (force == true)
            {
                this.UpdateEnable();
            }
        }

        /// <summary>
        /// Mirrors RegisterUpdateHandler, removing the config, enable and signal listeners it
        /// added.
        /// </summary>
        private void UnregisterUpdateHandler()
        {
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.COM_TVSETTING_MOST_TIME_CHANGED, this);
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.COM_TVSETTING_PRIMARY_AUDIO_CHANGED, this);
            Singleton<CompSettingEnableChecker>.GetInstance().UnregisterEnableChanged(CompSettingEnableChecker.AUDIO_LANGUAGE_DVB_MENU_ID, this);
            Singleton<CompSettingEnableChecker>.GetInstance().UnregisterEnableChanged(CompSettingEnableChecker.AUDIO_LANGUAGE_ISDB_MENU_ID, this);
            Singleton<CompSettingEnableChecker>.GetInstance().UnregisterEnableChanged(CompSettingEnableChecker.AUDIO_LANGUAGE_ATSC_MENU_ID, this);
            UnRegisterAudioChanged();
        }

        private void RegisterAudioChanged()
        {
            // Subscribes only if not already subscribed, then records the subscription.
            if (flagRegisterAudioChanged == false)
            {
                Singleton<TVSSignalSubscriber>.GetInstance().Subscribe(SignalType.RESOURCE_OWNERSHIP_SIGNAL_AUXILIARY_AUDIOS, this);
                Singleton<TVSSignalSubscriber>.GetInstance().Subscribe(SignalType.HBBTV_SET_AUDIO_TRACK_SIGNAL, this);
                flagRegisterAudioChanged = true;
            }
        }

        private void UnRegisterAudioChanged()
        {
            // Unsubscribes only if currently subscribed, so calls from OnFocused and OnExit can
            // both happen safely in any order.
            if (flagRegisterAudioChanged == true)
            {
                Singleton<TVSSignalSubscriber>.GetInstance().Unsubscribe(SignalType.RESOURCE_OWNERSHIP_SIGNAL_AUXILIARY_AUDIOS, this);
                Singleton<TVSSignalSubscriber>.GetInstance().Unsubscribe(SignalType.HBBTV_SET_AUDIO_TRACK_SIGNAL, this);
                flagRegisterAudioChanged = false;
            }
        }

        /// <summary>
        /// Both audio signals rebuild the whole list, so track names and the current position
        /// reflect the new audio state. Any other signal type is ignored.
        /// </summary>
        public void OnTvsSignalReceived(SignalType signal)
        {
            FSLogger.InfoC("signal: %s1", FSLogger.GetEnumName(signal));
            switch (signal)
            {
                case SignalType.HBBTV_SET_AUDIO_TRACK_SIGNAL:
                case SignalType.RESOURCE_OWNERSHIP_SIGNAL_AUXILIARY_AUDIOS:
                    FSLogger.ErrorC("%s1 Update All", FSLogger.GetEnumName(signal));
                    UpdateAllElements();
                    break;
            }
        }

        /// <summary>
        /// Signal subscriptions are dropped while an item has focus, so those two signals cannot
        /// replace Elements and CurrentElement during focus. Config-key changes still rebuild the
        /// list.
        /// </summary>
        public override void OnFocused(Element element)
        {
            FSLogger.DebugC("OnFocused flagRegisterAudioChanged: %s1", flagRegisterAudioChanged ? "T" : "F");
            base.OnFocused(element);
            UnRegisterAudioChanged();
        }

        /// <summary>
        /// Restores the signal subscriptions once focus leaves the item.
        /// </summary>
        public override void OnUnfocused(Element element)
        {
            FSLogger.DebugC("OnUnfocused flagRegisterAudioChanged: %s1", flagRegisterAudioChanged ? "T" : "F");
            base.OnUnfocused(element);
            RegisterAudioChanged();
        }

        /// <summary>
        /// Every watched key rebuilds the list, whatever its new value.
        /// </summary>
        public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            FSLogger.DebugC("CompSettingAudioLang key: %s1 /changedValue: %d1", FSLogger.GetEnumName(key), changedValue);
            UpdateAllElements();
        }

        private void UpdateAllElements()
        {
            FSLogger.DebugC("CompSettingAudioLang UpdateAllElements");
            // In standby, or while QuickSettingShowState is false, nothing is rebuilt and the
            // existing list and enabled state stay as they are.
            if(this.IsStandByMode())
            {
                FSLogger.DebugC("CompSettingAudioLang Skip update stand by powerstate");
                return;
            }

			if (CompSettingCommon.QuickSettingShowState() == false)
			{
				return;
			}
            // UpdateEnable runs after the rebuild, so the enabled state is applied to the new
            // list.
            this.GenerateElements();
            this.UpdateEnable();
        }

        private void GenerateElements()
        {
            // autoLock serialises the rebuild with the range check in ToggleAudioLang, so that
            // check never sees a half-built dictionary.
            lock (autoLock)
            {
                InitilaizeAudioLanguageData();
                GenerateAudioLanguageData();

                // When no track was found, a single dimmed placeholder with LANGUAGECODE_NOT_USED
                // is added at key 0. This keeps Elements from being empty and makes Elements[0]
                // exist.
                if (audioLangData.Count == 0)
                {
                    AudioLanguageElement.AudioLanguageElementData data = new AudioLanguageElement.AudioLanguageElementData();
                    data.index = 0;
                    data.languageCode = LanguageCode.LANGUAGECODE_NOT_USED;
                    data.flagDim = true;
                    Element element = new AudioLanguageElement(this, data, settingEnable);
                    audioLangData.Add(0, element);
                }

                // Copying is by key from 0 to Count-1; a gap in the keys would throw
                // KeyNotFoundException.
                Elements = new Element[audioLangData.Count];
                for (int index = 0; index < audioLangData.Count; index++)
                {
                    Elements[index] = audioLangData[index];
                }

                FSLogger.DebugC("audioLangData count: %d1, /current Index: %d2", audioLangData.Count, currentIndex);
                // currentIndex was reset to 0 and only moved to an in-range position, so this
                // lookup is valid; with the placeholder it is 0.
                CurrentElement = Elements[currentIndex];
            }
        }

        private void InitilaizeAudioLanguageData()
        {
            // Each rebuild starts from the first track. If the reported current track is not
            // found, the first stays current.
            currentIndex = 0;
            audioLangData.Clear();
        }

        private void GenerateAudioLanguageData()
        {
            int coreAppStatus;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.COM_SET_TRACK_TYPE, out coreAppStatus);
            FSLogger.DebugC("coreAppStatus: %d1", coreAppStatus);
            // A value of 0 reads tracks from the TV service, and any other value reads them from
            // the core app. ToggleAudioLang reads the same key to decide where a selection is
            // written.
            if (coreAppStatus == 0)
            {
                GenerateTvServiceAudioLanguageData();
            }
            else
            {   
                GenerateCoreAppAudioLanguageData();
            }
        }

        private void GenerateTvServiceAudioLanguageData()
        {
            // The sound profile and its service id decide whose tracks are read. Both using blocks
            // dispose the service objects when the method leaves.
            Profile profile = CompSettingCommon.CurrentSoundProfie();
            ulong currentServiceId = CompSettingCommon.CurrentServiceId(profile);
            int currentIndexInt = 0;
            uint audioLanguageSize = 0;
            using (IServiceDataAux serviceDataAux = TVServiceAPI.Instance().CreateServiceDataAux(profile))
            {
                serviceDataAux.SizeOfAudio(currentServiceId, ref audioLanguageSize);
                FSLogger.DebugC("audioLanguageSize: %d1", audioLanguageSize);
                // With no tracks the dictionary stays empty, and GenerateElements then adds the
                // placeholder.
                if(audioLanguageSize == 0)
                {
                    return;
                }
                using (IAVControl avControl = TVServiceAPI.Instance().CreateAVControl(profile))
                {
                    LanguageCode languageCode = LanguageCode.LANGUAGECODE_NOT_USED;
                    // The AV control reports the position of the playing track in currentIndexInt.
                    avControl.GetCurrentAudioInfo(ref languageCode, ref currentIndexInt);
                    FSLogger.DebugC("languageCode: %s1, /languageIndex: %d1", FSLogger.GetEnumName(languageCode), currentIndexInt);

                    // index increases once per loop pass, just as i does, so the keys equal the
                    // service's own track positions.
                    int index = 0;
                    for (uint i = 0; i < audioLanguageSize; i++)
                    {
                        // The int and uint are compared as long, so a negative current index such
                        // as -1 never matches and the first track stays current. The same holds
                        // for a value at or above audioLanguageSize.
                        if (currentIndexInt == i)
                        {
                            currentIndex = currentIndexInt;
                        }
                        AudioInformation audio = new AudioInformation();
                        serviceDataAux.GetAudio(currentServiceId, i, audio);
                        FSLogger.InfoC("languageCode: %s1", FSLogger.GetEnumName(audio.multiSound));
                        FSLogger.InfoC("audioName: %s1", audio.audioName);
                        FSLogger.InfoC("descriptor: %s1", audio.apdPresentationName);
                        FSLogger.InfoC("decodeType: %s1", FSLogger.GetEnumName(audio.decodeType));

                        /* make audio language data */
                        AudioLanguageElement.AudioLanguageElementData data = new AudioLanguageElement.AudioLanguageElementData();
                        data.index = index;
                        data.languageCode = audio.multiSound;
                        // An empty or null audio name leaves languageName unset.
                        if (string.IsNullOrEmpty(audio.audioName) == false)
                        {
                            data.languageName = audio.audioName;
                        }
                        data.descriptor = audio.apdPresentationName;
                        // formatName starts as the encoding text and may get tags appended below.
                        data.formatName = TvServiceEncodeText(audio.decodeType);
                        // ATSC services add only "(VI)" for the visually impaired type. Others
                        // append AD, SpS and DE in that fixed order, each only when its check is
                        // true; for example, AUD_EAC3 with audio description and dialogue
                        // enhancement gives the DD_PLUS text followed by "(AD)(DE)".
                        if (CompSettingCommon.FlagATSC())
                        {
                            if (audio.audioType == AudioType.AUDIO_VISUALLY_IMPAIRED)
                            {
                                data.formatName += "(VI)";
                            }
                        }
                        else
                        {
                            if (audio.IsAudioDescription())   //AD
                            {
                                if (audio.IsSpokenSubtitles())
                                {
                                    if (audio.IsDialogueEnhancement())
                                        data.formatName += "(AD)(SpS)(DE)";
                                    else
                                        data.formatName += "(AD)(SpS)";
                                }
                                else
                                {
                                    if (audio.IsDialogueEnhancement())
                                        data.formatName += "(AD)(DE)";
                                    else
                                        data.formatName += "(AD)";
                                }
                            }
                            else
                            {
                                if (audio.IsSpokenSubtitles())
                                {
                                    if (audio.IsDialogueEnhancement())
                                        data.formatName += "(SpS)(DE)";
                                    else
                                        data.formatName += "(SpS)";
                                }
                                else
                                {
                                    if (audio.IsDialogueEnhancement())
                                        data.formatName += "(DE)";
                                }
                            }
                        }

                        var element = new AudioLanguageElement(this, data, settingEnable);
                        // The post-increment stores under the current index and then advances it
                        // for the next track.
                        audioLangData.Add(index++, element);
                    }
                }
            }
        }

        /// <summary>
        /// Core-app tracks carry only a language code and format text; no name or descriptor is
        /// set.
        /// </summary>
        private void GenerateCoreAppAudioLanguageData()
        {
            int index = 0;
            // A size of zero or less skips the loop and leaves the dictionary empty, so
            // GenerateElements adds the placeholder.
            int sizeOfAudioLanguage = ServiceElementData.GetSizeOfAudioLanguageList();
            FSLogger.DebugC("sizeOfAudioLanguage: %d1", sizeOfAudioLanguage);
            int currentAudioLanguageIndex;
            // The stored track index is taken as the current track. A value outside 0 to size-1
            // never matches, so the first track stays current.
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.COM_SET_AUDIO_TRACK_INDEX, out currentAudioLanguageIndex);
            FSLogger.DebugC("currentAudioLanguageIndex: %d1", currentAudioLanguageIndex);
            for (int i = 0; i < sizeOfAudioLanguage; i++)
            {
                if (currentAudioLanguageIndex == i)
                {
                    currentIndex = i;
                }
                int audioLanguageCode = ServiceElementData.GetAudioLanguageCode(i);

                // The integer code is cast to uint and turned into a LanguageCode by
                // MultipleString.MultipleSound.
                LanguageCode languageCode = MultipleString.MultipleSound((uint)audioLanguageCode);
                FSLogger.DebugC("audioLanguageCode: %d1 /languageCode: %s1", audioLanguageCode, FSLogger.GetEnumName(languageCode));

                /* make audio language data */
                var data = new AudioLanguageElement.AudioLanguageElementData();
                data.index = index;
                data.languageCode = languageCode;
                // The format text comes from the encoding type at the same position.
                data.formatName = CoreAppServiceEncodeText(ServiceElementData.GetAudioEncodingType(i));
                var element = new AudioLanguageElement(this, data, settingEnable);
                audioLangData.Add(index++, element);
            }
        }

        private void ToggleAudioLang(int targetIndex)
        {
            lock (autoLock)
            {
                // Only the range check and assignment run under the lock; the write to the TV
                // service or config happens after the lock is released.
                if (targetIndex >= 0 && targetIndex < audioLangData.Count)
                {
                    currentIndex = targetIndex;
                    FSLogger.DebugC("currentIndex: %d1", currentIndex);
                }
                else
                {
                    // An out-of-range target throws, and OnSelected does not catch it.
                    throw new Exception("Invalid index");
                }
            }
            
            int coreAppStatus;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.COM_SET_TRACK_TYPE, out coreAppStatus);
            FSLogger.DebugC("coreAppStatus: %d1", coreAppStatus);
            // This must agree with the choice in GenerateAudioLanguageData. With 0, the AV control
            // switches the track directly by position. Otherwise the position is stored in
            // COM_SET_AUDIO_TRACK_INDEX, the same key GenerateCoreAppAudioLanguageData reads back
            // as the current track.
            if (coreAppStatus == 0)
            {
                using (IAVControl avControl = TVServiceAPI.Instance().CreateAVControl(CompSettingCommon.CurrentSoundProfie()))
                {
                    avControl.SetCurrentAudioByIndex(currentIndex);
                }
            }
            else
            {   
                FSConfigAdapter.GetInstance().SetConfigInt(FSConfigAdapter.IntKey.COM_SET_AUDIO_TRACK_INDEX, currentIndex);
            }
        }

        /// <summary>
        /// Maps a TV service encoding type to its localized text. Any type not listed is logged and
        /// shown with the UNKNOWN text.
        /// </summary>
        private string TvServiceEncodeText(AudioEncodeType code)
        {
            switch (code)
            {
                case AudioEncodeType.AUD_MPEG:
                    return ResourceAudioLang.Text(ResourceAudioLang.TextType.MPEG);
                case AudioEncodeType.AUD_DVBAC3:
                    return ResourceAudioLang.Text(ResourceAudioLang.TextType.DD);
                case AudioEncodeType.AUD_ATSCAC3:
                    return ResourceAudioLang.Text(ResourceAudioLang.TextType.DD_ATSC);
                case AudioEncodeType.AUD_AAC:
                    return ResourceAudioLang.Text(ResourceAudioLang.TextType.AAC);
                case AudioEncodeType.AUD_AAC_LC:
                    return ResourceAudioLang.Text(ResourceAudioLang.TextType.AAC_LC);
                case AudioEncodeType.AUD_AAC_HE:
                    return ResourceAudioLang.Text(ResourceAudioLang.TextType.AAC_HE);
                case AudioEncodeType.AUD_DTS:
                    return ResourceAudioLang.Text(ResourceAudioLang.TextType.DTS);
                case AudioEncodeType.AUD_EAC3:
                    return ResourceAudioLang.Text(ResourceAudioLang.TextType.DD_PLUS);
                case AudioEncodeType.AUD_DOLBY_AC4:
                    return ResourceAudioLang.Text(ResourceAudioLang.TextType.DOLBY_AC4);
                case AudioEncodeType.AUD_DOLBY_ATMOS:
                    return ResourceAudioLang.Text(ResourceAudioLang.TextType.DOLBY_ATMOS);
                case AudioEncodeType.AUD_MS12:
                    return ResourceAudioLang.Text(ResourceAudioLang.TextType.MS12);
                case AudioEncodeType.AUD_DOLBY_D_PLUS_JOC:
                    return ResourceAudioLang.Text(ResourceAudioLang.TextType.DD_PLUS_JOC);
                case AudioEncodeType.AUD_DTS_HD:
                    return ResourceAudioLang.Text(ResourceAudioLang.TextType.DTS_HD);
                case AudioEncodeType.AUD_WMA:
                    return ResourceAudioLang.Text(ResourceAudioLang.TextType.WMA);
                case AudioEncodeType.AUD_WMAPROHD:
                    return ResourceAudioLang.Text(ResourceAudioLang.TextType.WMAPROHD);
                case AudioEncodeType.AUD_ADPCM:
                    return ResourceAudioLang.Text(ResourceAudioLang.TextType.ADPCM);
                case AudioEncodeType.AUD_AMR:
                    return ResourceAudioLang.Text(ResourceAudioLang.TextType.AMR);
                case AudioEncodeType.AUD_AMBE:
                    return ResourceAudioLang.Text(ResourceAudioLang.TextType.AMBE);
                case AudioEncodeType.AUD_G711:
                    return ResourceAudioLang.Text(ResourceAudioLang.TextType.G711);
                case AudioEncodeType.AUD_G722:
                    return ResourceAudioLang.Text(ResourceAudioLang.TextType.G722);
                case AudioEncodeType.AUD_G723:
                    return ResourceAudioLang.Text(ResourceAudioLang.TextType.G723);
                case AudioEncodeType.AUD_G726:
                    return ResourceAudioLang.Text(ResourceAudioLang.TextType.G726);
                case AudioEncodeType.AUD_G729:
                    return ResourceAudioLang.Text(ResourceAudioLang.TextType.G729);
                case AudioEncodeType.AUD_RA:
                    return ResourceAudioLang.Text(ResourceAudioLang.TextType.RA);
                case AudioEncodeType.AUD_PCM:
                    return ResourceAudioLang.Text(ResourceAudioLang.TextType.PCM);
                case AudioEncodeType.AUD_MPEG_H:
                    return ResourceAudioLang.Text(ResourceAudioLang.TextType.MPEG_H);
                case AudioEncodeType.AUD_OPUS:
                    return ResourceAudioLang.Text(ResourceAudioLang.TextType.OPUS);
                case AudioEncodeType.AUD_NONE:
                    return ResourceAudioLang.Text(ResourceAudioLang.TextType.NONE);
                default:
                    FSLogger.ErrorC("Wrong encode type: %s1", FSLogger.GetEnumName(code));
                    return ResourceAudioLang.Text(ResourceAudioLang.TextType.UNKNOWN);
            }
        }

        /// <summary>
        /// Only four core-app types have their own text. Any other type is logged and shown with
        /// the DD text, the same as AC3.
        /// </summary>
        private string CoreAppServiceEncodeText(Tizen.TV.Service.ServiceElementData.AudioEncodingType type)
        {
            // The type is logged at error level on every call, not only for unmatched types.
            FSLogger.ErrorC("type: %s1", FSLogger.GetEnumName(type));
            switch (type)
            {
                case Tizen.TV.Service.ServiceElementData.AudioEncodingType.AC3:
                    return ResourceAudioLang.Text(ResourceAudioLang.TextType.DD);
                case Tizen.TV.Service.ServiceElementData.AudioEncodingType.DTS:
                    return ResourceAudioLang.Text(ResourceAudioLang.TextType.DTS);
                case Tizen.TV.Service.ServiceElementData.AudioEncodingType.DOLBY_DIGITAL_PLUS:
                    return ResourceAudioLang.Text(ResourceAudioLang.TextType.DD_PLUS);
                case Tizen.TV.Service.ServiceElementData.AudioEncodingType.AAC:
                    return ResourceAudioLang.Text(ResourceAudioLang.TextType.AAC);
                default:
                    FSLogger.ErrorC("Wrong index: %s1", FSLogger.GetEnumName(type));
                    return ResourceAudioLang.Text(ResourceAudioLang.TextType.DD);
            }
        }

        /// <summary>
        /// The checker first refreshes the enable state of the three menus, then this entry's
        /// enabled state is recomputed from the cached flags.
        /// </summary>
        public override void UpdateEnable()
        {
            Singleton<CompSettingEnableChecker>.GetInstance().UpdateMenuEnable(CompSettingEnableChecker.AUDIO_LANGUAGE_DVB_MENU_ID);
            Singleton<CompSettingEnableChecker>.GetInstance().UpdateMenuEnable(CompSettingEnableChecker.AUDIO_LANGUAGE_ISDB_MENU_ID);
            Singleton<CompSettingEnableChecker>.GetInstance().UpdateMenuEnable(CompSettingEnableChecker.AUDIO_LANGUAGE_ATSC_MENU_ID);
            UpdateEnableStatus();
        }

        /// <summary>
        /// Enable-change callback. It does not ask the checker to refresh, and only rereads the
        /// cached flags.
        /// </summary>
        public void OnChange(string key, bool changedValue)
        {
            FSLogger.DebugC("key: %s1, changedValue: %s2", key, changedValue ? "T" : "F");
            UpdateEnableStatus();
        }

        private void UpdateEnableStatus()
        {
            Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnableCache(CompSettingEnableChecker.AUDIO_LANGUAGE_DVB_MENU_ID, out bool dvbMenuEnable);
            Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnableCache(CompSettingEnableChecker.AUDIO_LANGUAGE_ISDB_MENU_ID, out bool isdbMenuEnable);
            Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnableCache(CompSettingEnableChecker.AUDIO_LANGUAGE_ATSC_MENU_ID, out bool atscMenuEnable);
            // The entry is enabled when any standard is both visible and enabled. For example, DVB
            // visible but disabled and ATSC visible and enabled gives true. A standard hidden by
            // SetVisibleAsync cannot enable the entry even if its menu flag is true.
            bool flagEnable = (visibleDVB && dvbMenuEnable) || (visibleISDB && isdbMenuEnable) || (visibleATSC && atscMenuEnable);
            FSLogger.DebugC("visibleDVB: %s1, visibleISDB: %s2, visibleATSC: %s3",
                            visibleDVB ? "T" : "F", visibleISDB ? "T" : "F", visibleATSC ? "T" : "F");
            FSLogger.DebugC("flagEnable: %s1, dvbMenuEnable: %s2, isdbMenuEnable: %s3, atscMenuEnable: %s4",
                            flagEnable ? "T" : "F", dvbMenuEnable ? "T" : "F", isdbMenuEnable ? "T" : "F", atscMenuEnable ? "T" : "F");
            // The combined result is handed to the base class in one call.
            SetEnableStatus(flagEnable);
        }
    }
}
