/*
 * Holds the shared state of one wizard run: which setup flow was chosen, which JSON config file
 * drives it, and the position, visibility and navigation flags that pages read and update as the
 * user moves. The constructor builds two lookup tables keyed by setup-type strings, one mapping
 * each string to a SetupTypes value and one mapping it to a config path. The path table prefers a
 * copy under "/opt" when one exists. Assigning WizardTypeStr resolves the string through both
 * tables and sets WizardType and JsonUri together, and WizardDataParser later reads the file named
 * by JsonUri. PauseExitStatus grabs or releases the home key as it changes.
 */
using System.Collections.Generic;
using System.IO;
using Tizen.TV.FLUX;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.Wizard.Core.Utils;

namespace Tizen.TV.Service.Wizard.Core
{
    /// <summary>
    /// Because the constructor is public, any instance built with new gets its own lookup tables
    /// and its own state, separate from the one returned by GetInstance.
    /// </summary>
    internal class WizardContext : Singleton<WizardContext>
    {
        /// <summary>
        /// WizardStatus starts at Running; the other states are only reached by callers assigning
        /// them.
        /// </summary>
        public enum Statuses
        {
            Running,
            Pause,
            Terminated
        }

        /// <summary>
        /// These strings are the keys of SetupTypeList and SetupURIList, so the string value is
        /// what callers must pass, not the constant's name. For example, OOBE is matched as
        /// "PNP_SETUP" and ENTERPRISE_ENROLLMENT_SETUP as "WIZARD_ENTERPRISE_ENROLLMENT".
        /// </summary>
        public const string OOBE = "PNP_SETUP";
        public const string INITIAL_SETUP = "INITIAL_SETUP";
        public const string MOBILE_INITIAL_SETUP = "MOBILE_INITIAL_SETUP";
        public const string SMARTHUB_SETUP = "SMARTHUB_SETUP";
        public const string NETWORK_TERMS_SETUP = "NETWORK_TERMS_SETUP";
        public const string TV_SETUP = "TV_SETUP";
        public const string HOTPLUG_SETUP = "HOTPLUG_SETUP";
        public const string TERMS_SETUP = "TERMS_SETUP";
        public const string SSO_SETUP = "SSO_SETUP";
        public const string SSO_ALONE_SETUP = "SSO_ALONE_SETUP";
        public const string FULL_SSO_SETUP = "FULL_SSO_SETUP";
        public const string UNIVERSAL_REMOTE_SETUP = "UNIVERSAL_REMOTE_SETUP";
        public const string NETWORK_SETUP = "NETWORK_SETUP";
        public const string CHANNEL_SETUP = "CHANNEL_SETUP";
        public const string CHANNEL_SCAN = "CHANNEL_SCAN";
        public const string PROVIDER_SETUP = "PROVIDER_SETUP";
        public const string ARTPROMOTION_SETUP = "ARTPROMOTION_SETUP";
        public const string MENU_LITE_MVPD = "MENU_LITE_MVPD";
        public const string DIRECTACCESS_SETUP = "DIRECTACCESS_SETUP";
        public const string EASY_CONNECT = "EASY_CONNECT";
        public const string AI_SPEAKER_SETUP = "AI_SPEAKER_SETUP";
        public const string AI_SPEAKER_MENU_SETUP = "AI_SPEAKER_MENU_SETUP";
        public const string AI_SPEAKER_ERROR_SETUP = "AI_SPEAKER_ERROR_SETUP";
        public const string ENTERPRISE_ENROLLMENT_SETUP = "WIZARD_ENTERPRISE_ENROLLMENT";
        public const string VIDEO_TROUBLESHOOTING_SETUP = "VIDEO_TROUBLE_SHOOTING_SETUP";
        public const string AUDIO_TROUBLESHOOTING_SETUP = "AUDIO_TROUBLE_SHOOTING_SETUP";
        public const string VOICE_ONBOARDING_SETUP = "ONBOARDING_SETUP";
        public const string VOICE_ONBOARDING_VOICEID_SETUP = "ONBOARDING_VOICEID_SETUP";
        public const string OSU_TERMS_SETUP = "OSU_TERMS_SETUP";
        public const string PRIVACYCHOICE_TERM_SETUP = "PRIVACYCHOICE_TERM_SETUP";
        public const string PROVIDER_RECOMMEND_SETUP = "PROVIDER_RECOMMEND_SETUP";
        public const string ZERO_CONFIGURATION_SETUP = "ZERO_CONFIGURATION_SETUP";
        public const string SAMPLE_SETUP = "SAMPLE_SETUP";
        public const string ETC_SETUP = "ETC_SETUP";
        public const string SAMPLE_HYBRID1 = "SAMPLE_HYBRID1";
        public const string SAMPLE_HYBRID2 = "SAMPLE_HYBRID2";

        /// <summary>
        /// Config paths used as values in SetupURIList. Each one that StoreSetupURI uses goes
        /// through CheckValidAndChange, so at runtime the path may carry an extra "/opt" prefix.
        /// </summary>
        public const string CONFIG_TV_JSON = "/usr/apps/com.quavilor.tv.wizard/shared/config/wizard-config_TV.json";
        public const string CONFIG_TV_JSON_LITE_MVPD = "/usr/apps/com.quavilor.tv.wizard/shared/config/wizard-config_TV_Lite_MVPD.json";
        public const string CONFIG_LFD_JSON = "/usr/apps/com.quavilor.tv.wizard/shared/config/wizard-config_LFD.json";
        public const string CONFIG_HOTEL_JSON = "/usr/apps/com.quavilor.tv.wizard/shared/config/wizard-config_HOTEL.json";
        public const string CONFIG_PENSEE_JSON = "/usr/apps/com.quavilor.tv.wizard/shared/config/wizard-config_PENSEE.json";
        public const string CONFIG_B2B_JSON = "/usr/apps/com.quavilor.tv.wizard/shared/config/wizard-config_B2B.json";
        public const string CONFIG_IWB_JSON = "/usr/apps/com.quavilor.tv.wizard/shared/config/wizard-config_IWB.json";
        public const string CONFIG_BD_JSON = "/usr/apps/org.tizen.bdpwizard/config/bdpwizard-config.json";
        public const string BD_SMARTHUB_SETUP_JSON = "/usr/apps/org.tizen.bdpwizard/config/bdpwizard-smarthub-setting.json";
        public const string BD_DIRECTACCESS_SETUP_JSON = "/usr/apps/org.tizen.bdpwizard/config/bdpwizard-directaccess-setting.json";
        public const string SMARTHUB_SETUP_JSON = "/usr/apps/com.quavilor.tv.wizard/shared/config/wizard-smarthub-setting.json";
        public const string NETWORK_TERMS_SETUP_JSON = "/usr/apps/com.quavilor.tv.wizard/shared/config/wizard-network-terms-setting.json";
        public const string CHANNEL_SCAN_JSON = "/usr/apps/com.quavilor.tv.wizard/shared/config/wizard-channel-scan.json";
        public const string TV_SETUP_JSON = "/usr/apps/com.quavilor.tv.wizard/shared/config/wizard-TV-setting.json";
        public const string HOTPLUG_SETUP_JSON = "/usr/apps/com.quavilor.tv.wizard/shared/config/wizard-hotplug.json";
        public const string TERMS_SETUP_JSON = "/usr/apps/com.quavilor.tv.wizard/shared/config/wizard-terms-setting.json";
        public const string PROVIDER_SETUP_JSON = "/usr/apps/com.quavilor.tv.wizard/shared/config/wizard-provider-setting.json";
        public const string BD_TERMS_SETUP_JSON = "/org.tizen.bdpwizard/config/bdpwizard-terms-setting.json";
        public const string ARTPROMOTION_SETUP_JSON = "/usr/apps/com.quavilor.tv.wizard/shared/config/wizard-artpromotion-setting.json";
        public const string INITIAL_SETUP_JSON = "/usr/apps/com.quavilor.tv.wizard/shared/config/wizard-initial-setting.json";
        public const string FULL_SSO_SETUP_JSON = "/usr/apps/com.quavilor.tv.wizard/shared/config/wizard-full-sso-setting.json";
        public const string OSU_TERMS_SETUP_JSON = "/usr/apps/com.quavilor.tv.wizard/shared/config/wizard-osu-terms-setting.json";
        public const string PRIVACYCHOICE_TERM_SETUP_JSON = "/usr/apps/com.quavilor.tv.wizard/shared/config/wizard-privacychoice-term-setting.json";
        public const string PROVIDER_RECOMMEND_SETUP_JSON = "/usr/apps/com.quavilor.tv.wizard/shared/config/wizard-provider-recommend-setting.json";
        public const string ZERO_CONFIGURATION_SETUP_JSON = "/usr/ug/ug-ep-plugplay/config/wizard-zero-configuration.json";
        public const string VIDEO_TROUBLE_SHOOTING_SETUP_JSON = "/usr/apps/com.quavilor.tv.hdmi-troubleshooting/config/HDMITroubleshooting.json";
        public const string AUDIO_TROUBLE_SHOOTING_SETUP_JSON = "/usr/apps/com.quavilor.tv.hdmi-troubleshooting/config/HDMITroubleshooting_audio.json";
        public const string EASY_CONNECT_JSON = "/usr/apps/org.tizen.easysetup-UI/config/Easysetup_connect.json";
        public const string AI_SPEAKER_SETUP_JSON = "/usr/apps/com.quavilor.tv.aispeaker-oobe-app/config/aispeaker-oobe-app-config_TV.json";
        public const string ENTERPRISE_ENROLLMENT_SETUP_JSON = "/usr/apps/com.quavilor.ep-plateau-agent/config/wizard-enterprise-enrollment.json";

        public const string VOICE_ONBOARDING_SETUP_JSON ="/org.tizen.voice-onboarding/config/org.tizen.voice-onboarding.json";
        public const string UNIVERSAL_REMOTE_SETUP_JSON = "/usr/apps/org.tizen.mbr-app/config/mbr-app-config_TV.json";
        public const string SAMPLE_SETUP_JSON = "/usr/apps/com.quavilor.tv.wizard/shared/config/wizard-sample_page.json";
        public const string SAMPLE_HYBRID1_JSON = "/usr/apps/com.quavilor.tv.wizard/shared/config/wizard-sample_hybrid1.json";
        public const string SAMPLE_HYBRID2_JSON = "/usr/apps/com.quavilor.tv.wizard/shared/config/wizard-sample_hybrid2.json";

        //startup parameter
        public const string PARAM_URI = "uri";
        public const string PARAM_LAUNCHER = "launcher";
        public const string PARAM_USERDATA = "userdata";
        public const string PARAM_STARTPAGE = "start_page";

        // Param for WindowLevel Control
        public const string PARAM_TYPE = "type";
        public const string PARAM_MODE = "mode";
        public const string PARAM_WIN_LEVEL = "win_level";
        public const string TYPE_LEVEL_TOP = "top";


        /// <summary>
        /// Starts at Running; nothing in this class changes it.
        /// </summary>
        public Statuses WizardStatus
        {
            get;
            set;
        } = Statuses.Running;

        public string CurrentPageName
        {
            get;
            set;
        }

        public int TotalStepCount
        {
            get;
            set;
        }

        public string BeforePageName
        {
            get;
            set;
        }

        public int CurrentPageIndex
        {
            get;
            set;
        }

        /// <summary>
        /// Step numbers start at 1, and CurrentStepNum and BeforeStepNum both begin there before
        /// any page moves.
        /// </summary>
        public int CurrentStepNum
        {
            get;
            set;
        } = 1;
        public int BeforeStepNum
        {
            get;
            set;
        } = 1;

        public bool OOBERestarted
        {
            get;
            set;
        } = false;

        public bool StepVisible
        {
            get;
            set;
        }

        public bool ArrowVisible
        {
            get;
            set;
        }
        public string JumpStepMode
        {
            get;
            set;
        }

        /// <summary>
        /// Both movement flags start true, so navigation is allowed until some caller sets them
        /// false.
        /// </summary>
        public bool EnableToMove
        {
            get;
            set;
        } = true;

        public bool EnableToMoveForDifferStylePage
        {
            get;
            set;
        } = true;

        public string FirstPageName
        {
            get;
            set;
        }

        public string LastPageName
        {
            get;
            set;
        }

        public string StartPageName
        {
            get;
            set;
        }

        public string BGMPath
        {
            get;
            set;
        }

        public bool LaunchedBySetup
        {
            get;
            set;
        }

        public string StartPageParam
        {
            get;
            set;
        }

        public string Launcher
        {
            get;
            set;
        }

        public string ActualLauncher
        {
            get;
            set;
        }

        public string JsonUri
        {
            get;
            set;
        }

        public string WinPriority
        {
            get;
            set;
        }

        public FluxView BaseLayout
        {
            get;
            set;
        }

        public string BGName
        {
            get;
            set;
        }

        /// <summary>
        /// Filled once by the constructor and never changed by the setter of WizardTypeStr. It
        /// decides which strings count as known setup types.
        /// </summary>
        public Dictionary<string, SetupTypes> SetupTypeList
        {
            get;
            private set;
        } = new Dictionary<string, SetupTypes>();

        /// <summary>
        /// Holds config paths after the "/opt" check. Some keys appear in only one of the two
        /// tables. SSO_SETUP, SSO_ALONE_SETUP, NETWORK_SETUP and CHANNEL_SETUP have a type but no
        /// path, so selecting them leaves JsonUri null.
        /// </summary>
        public Dictionary<string, string> SetupURIList
        {
            get;
            private set;
        } = new Dictionary<string, string>();

        /// <summary>
        /// Only the WizardTypeStr setter assigns this, so it always matches the last string
        /// assigned there. Before any assignment it is the enum's default value.
        /// </summary>
        public SetupTypes WizardType
        {
            get;
            private set;
        }

        public List<string> FirstPageNameInStep
        {
            get;
            set;
        } = new List<string>();

        public List<string> LastPageNameInStep
        {
            get;
            set;
        } = new List<string>();

        /// <summary>
        /// Starts as "dotnet", while LibData and PageData in WizardDataParser default their style
        /// to "native". A page with no style in its JSON therefore differs from this initial value.
        /// </summary>
        public string CurrentPageStyle
        {
            get;
            set;
        } = "dotnet";

        public string BeforePageStyle
        {
            get;
            set;
        } = "dotnet";

        public List<string> AllPageListFromJson
        {
            get;
            protected set;
        } = new List<string>();

        /// <summary>
        /// For example, assigning "PNP_SETUP" sets WizardType to SetupTypes.OOBE and JsonUri to the
        /// OOBE path. Assigning an unknown string such as "FOO" stores ETC_SETUP and
        /// SetupTypes.None, and because ETC_SETUP has no URI entry, JsonUri becomes null. Assigning
        /// null throws from ContainsKey before anything changes. Set this before
        /// WizardDataParser.Initialize, which reads JsonUri.
        /// </summary>
        public string WizardTypeStr
        {
            get
            {
                return wizardTypeStr;
            }

            set
            {
                FSLogger.Info("wizrd type set START");
                if(SetupTypeList.ContainsKey(value))
                {
                    WizardType = SetupTypeList[value];
                    FSLogger.Info($"wizrd type : {WizardType}");
                }
                else
                {
                    // The incoming value is replaced here, so the getter and the vconf call both
                    // see ETC_SETUP instead of the unknown string.
                    value = ETC_SETUP;
                    WizardType = SetupTypes.None;
                }
                // WizardType and the stored string are assigned before the URI lookup.
                this.wizardTypeStr = value;
                // JsonUri becomes null when the resolved string has no entry in SetupURIList.
                string uri;
                SetupURIList.TryGetValue(this.wizardTypeStr, out uri);
                JsonUri = uri;
                FSLogger.Info("JsonUri:" + JsonUri);
                // Receives the resolved string, not the raw one the caller passed.
                WizardConfigUtil.SetWizardTypeVconf(value, "");
            }
        }

        /// <summary>
        /// The home key is grabbed exactly while the status is NotTerminated. Leaving that state
        /// releases it, and entering it grabs it again.
        /// </summary>
        public PauseTerminationTypes PauseExitStatus
        {
            get
            {
                return pauseExitStatus;
            }
            set
            {
                FSLogger.Info($"pause exit type :{value}");
                // Releases the grab held under the old value before the new value takes effect.
                // Re-assigning NotTerminated therefore releases the key and grabs it again.
                if(pauseExitStatus == PauseTerminationTypes.NotTerminated)
                {
                    WizardKeyUtil.UngrabHomeKey();
                }
                pauseExitStatus = value;
                if(pauseExitStatus == PauseTerminationTypes.NotTerminated)
                {
                    WizardKeyUtil.GrabHomeKey();
                }
            }
        }

        public PageMovingDirections LastDirection
        {
            get;
            set;
        } = PageMovingDirections.Next;
        
        private string wizardTypeStr = "";


        /// <summary>
        /// Starts at Default, so the first switch to NotTerminated only grabs the key and has no
        /// earlier grab to release.
        /// </summary>
        private PauseTerminationTypes pauseExitStatus = PauseTerminationTypes.Default;
        private Dictionary<string, string> memoryRegistered = new Dictionary<string, string>();

        /// <summary>
        /// Assigning merges into the existing dictionary instead of replacing it. Keys already
        /// present get the new value, and keys absent from the assigned dictionary are kept.
        /// Assigning null throws when value.Keys is read.
        /// </summary>
        public Dictionary<string, string> MemoryRegistered
        {
            get
            {
                return memoryRegistered;
            }
            set
            {
                foreach(string key in value.Keys)
                {
                    FSLogger.Info("key :" + key + ", value:" + value[key]);
                    memoryRegistered[key] = value[key];
                }
            }
        }

        public bool NativeSupported { get; set; } = false;

        /// <summary>
        /// Fills both tables at construction, so the file-existence checks and the multi-OOBE check
        /// run only once. Files that appear or vanish later are not picked up by this instance.
        /// </summary>
        public WizardContext()
        {
            FSLogger.Info("init WizardContext");
            StoreSetupType();
            StoreSetupURI();
        }

        /// <summary>
        /// Clear comes first so that a repeated call does not hit duplicate keys, because
        /// Dictionary.Add throws on a key already present. Each constant used here must therefore
        /// be distinct.
        /// </summary>
        private void StoreSetupType()
        {
            SetupTypeList.Clear();
            SetupTypeList.Add(OOBE, SetupTypes.OOBE);
            SetupTypeList.Add(INITIAL_SETUP, SetupTypes.Initial);
            SetupTypeList.Add(MOBILE_INITIAL_SETUP, SetupTypes.MobileInitial);
            SetupTypeList.Add(SMARTHUB_SETUP, SetupTypes.SmartHub);
            SetupTypeList.Add(NETWORK_TERMS_SETUP, SetupTypes.NetworkTerms);
            SetupTypeList.Add(TV_SETUP, SetupTypes.TV);
            SetupTypeList.Add(HOTPLUG_SETUP, SetupTypes.Hotplug);
            SetupTypeList.Add(AUDIO_TROUBLESHOOTING_SETUP, SetupTypes.AudioTroubleShooting);
            SetupTypeList.Add(VIDEO_TROUBLESHOOTING_SETUP, SetupTypes.VideoTroubleShooting);
            SetupTypeList.Add(TERMS_SETUP, SetupTypes.Terms);
            SetupTypeList.Add(SSO_SETUP, SetupTypes.Sso);
            SetupTypeList.Add(SSO_ALONE_SETUP, SetupTypes.SsoAlone);
            SetupTypeList.Add(FULL_SSO_SETUP, SetupTypes.FullSso);
            SetupTypeList.Add(UNIVERSAL_REMOTE_SETUP, SetupTypes.UniversalRemote);
            SetupTypeList.Add(NETWORK_SETUP, SetupTypes.Network);
            SetupTypeList.Add(CHANNEL_SETUP, SetupTypes.Channel);
            SetupTypeList.Add(CHANNEL_SCAN, SetupTypes.ChannelScan);
            SetupTypeList.Add(PROVIDER_SETUP, SetupTypes.Provider);
            SetupTypeList.Add(MENU_LITE_MVPD, SetupTypes.LiteMvpd);
            SetupTypeList.Add(DIRECTACCESS_SETUP, SetupTypes.DirectAccess);
            SetupTypeList.Add(EASY_CONNECT, SetupTypes.EasyConnect);
            SetupTypeList.Add(AI_SPEAKER_SETUP, SetupTypes.AiSpeaker);
            SetupTypeList.Add(AI_SPEAKER_MENU_SETUP, SetupTypes.AiSpeakerMenu);
            SetupTypeList.Add(AI_SPEAKER_ERROR_SETUP, SetupTypes.AiSpeakerError);
            SetupTypeList.Add(ENTERPRISE_ENROLLMENT_SETUP, SetupTypes.EnterpriseEnrollment);
            SetupTypeList.Add(VOICE_ONBOARDING_SETUP, SetupTypes.VoiceOnboarding);
            SetupTypeList.Add(VOICE_ONBOARDING_VOICEID_SETUP, SetupTypes.VoiceOnboardingVoiceId);
            SetupTypeList.Add(OSU_TERMS_SETUP, SetupTypes.OsuTerms);
            SetupTypeList.Add(PRIVACYCHOICE_TERM_SETUP, SetupTypes.PrivacychoiceTerms);
            SetupTypeList.Add(PROVIDER_RECOMMEND_SETUP, SetupTypes.ProviderRecommend);
            SetupTypeList.Add(ZERO_CONFIGURATION_SETUP, SetupTypes.ZeroConfiguration);
            SetupTypeList.Add(SAMPLE_SETUP, SetupTypes.Sample);
            SetupTypeList.Add(SAMPLE_HYBRID1, SetupTypes.Sample_Hybrid1);
            SetupTypeList.Add(SAMPLE_HYBRID2, SetupTypes.Sample_Hybrid2);
        }
        /// <summary>
        /// Prefers an override under "/opt" when that file exists. For example, SMARTHUB_SETUP_JSON
        /// becomes
        /// "/opt/usr/apps/com.quavilor.tv.wizard/shared/config/wizard-smarthub-setting.json" if
        /// that file is present; otherwise the path is returned unchanged.
        /// </summary>
        private string CheckValidAndChange(string uri)
        {
            if (File.Exists("/opt" + uri))
            {
                return "/opt" + uri;
            }

            return uri;

        }

        /// <summary>
        /// Several setup types share one file: the three AI speaker types use AI_SPEAKER_SETUP_JSON
        /// and both voice onboarding types use VOICE_ONBOARDING_SETUP_JSON. These pairs and triples
        /// differ only in the WizardType they resolve to.
        /// </summary>
        private void StoreSetupURI()
        {
            SetupURIList.Clear();
            // The three OOBE-style flows take their path from GetOOBEURI, which depends on the
            // device, rather than from a fixed constant.
            SetupURIList.Add(OOBE, CheckValidAndChange(GetOOBEURI(OOBE)));
            SetupURIList.Add(INITIAL_SETUP, CheckValidAndChange(GetOOBEURI(INITIAL_SETUP)));
            SetupURIList.Add(MOBILE_INITIAL_SETUP, CheckValidAndChange(GetOOBEURI(MOBILE_INITIAL_SETUP)));
            SetupURIList.Add(SMARTHUB_SETUP, CheckValidAndChange(SMARTHUB_SETUP_JSON));
            SetupURIList.Add(NETWORK_TERMS_SETUP, CheckValidAndChange(NETWORK_TERMS_SETUP_JSON));
            SetupURIList.Add(CHANNEL_SCAN, CheckValidAndChange(CHANNEL_SCAN_JSON));
            SetupURIList.Add(TV_SETUP, CheckValidAndChange(TV_SETUP_JSON));
            SetupURIList.Add(HOTPLUG_SETUP, CheckValidAndChange(HOTPLUG_SETUP_JSON));
            SetupURIList.Add(UNIVERSAL_REMOTE_SETUP, CheckValidAndChange(UNIVERSAL_REMOTE_SETUP_JSON));
            SetupURIList.Add(AUDIO_TROUBLESHOOTING_SETUP, CheckValidAndChange(AUDIO_TROUBLE_SHOOTING_SETUP_JSON));
            SetupURIList.Add(VIDEO_TROUBLESHOOTING_SETUP, CheckValidAndChange(VIDEO_TROUBLE_SHOOTING_SETUP_JSON));
            SetupURIList.Add(TERMS_SETUP, CheckValidAndChange(TERMS_SETUP_JSON));
            SetupURIList.Add(PROVIDER_SETUP, CheckValidAndChange(PROVIDER_SETUP_JSON));
            SetupURIList.Add(ARTPROMOTION_SETUP, CheckValidAndChange(ARTPROMOTION_SETUP_JSON));
            SetupURIList.Add(MENU_LITE_MVPD, CheckValidAndChange(CONFIG_TV_JSON_LITE_MVPD));
            SetupURIList.Add(DIRECTACCESS_SETUP, CheckValidAndChange(BD_DIRECTACCESS_SETUP_JSON));
            SetupURIList.Add(AI_SPEAKER_SETUP, CheckValidAndChange(AI_SPEAKER_SETUP_JSON));
            SetupURIList.Add(AI_SPEAKER_MENU_SETUP, CheckValidAndChange(AI_SPEAKER_SETUP_JSON));
            SetupURIList.Add(AI_SPEAKER_ERROR_SETUP, CheckValidAndChange(AI_SPEAKER_SETUP_JSON));
            SetupURIList.Add(ENTERPRISE_ENROLLMENT_SETUP, CheckValidAndChange(ENTERPRISE_ENROLLMENT_SETUP_JSON));
            SetupURIList.Add(FULL_SSO_SETUP, CheckValidAndChange(FULL_SSO_SETUP_JSON));
            SetupURIList.Add(VOICE_ONBOARDING_SETUP, CheckValidAndChange(VOICE_ONBOARDING_SETUP_JSON));
            SetupURIList.Add(VOICE_ONBOARDING_VOICEID_SETUP, CheckValidAndChange(VOICE_ONBOARDING_SETUP_JSON));
            SetupURIList.Add(OSU_TERMS_SETUP, CheckValidAndChange(OSU_TERMS_SETUP_JSON));
            SetupURIList.Add(PRIVACYCHOICE_TERM_SETUP, CheckValidAndChange(PRIVACYCHOICE_TERM_SETUP_JSON));
            SetupURIList.Add(PROVIDER_RECOMMEND_SETUP, CheckValidAndChange(PROVIDER_RECOMMEND_SETUP_JSON));
            SetupURIList.Add(ZERO_CONFIGURATION_SETUP, CheckValidAndChange(ZERO_CONFIGURATION_SETUP_JSON));
            SetupURIList.Add(SAMPLE_SETUP, CheckValidAndChange(SAMPLE_SETUP_JSON));
            SetupURIList.Add(SAMPLE_HYBRID1, CheckValidAndChange(SAMPLE_HYBRID1_JSON));
            SetupURIList.Add(SAMPLE_HYBRID2, CheckValidAndChange(SAMPLE_HYBRID2_JSON));
        }

        /// <summary>
        /// When several OOBE paths exist, the initial and mobile initial flows get
        /// INITIAL_SETUP_JSON. OOBE itself, and every flow on devices without several paths, uses
        /// whatever WizardAppUtil.GetOOBEPath returns.
        /// </summary>
        private string GetOOBEURI(string type)
        {
            FSLogger.Info("type :" + type);
            if (WizardAppUtil.HasMultiOOBEPath())
            {
                if (type == INITIAL_SETUP || type == MOBILE_INITIAL_SETUP)
                {
                    return INITIAL_SETUP_JSON;
                }
            }

            return WizardAppUtil.GetOOBEPath();
        }
    }
}
