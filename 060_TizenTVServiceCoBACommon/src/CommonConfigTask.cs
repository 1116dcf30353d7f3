/*
 * Builds the three tables that tie each FSConfigAdapter enum member to a Vconf store key name,
 * each on its own thread-pool task started by the constructor. Each task fills its map only if the
 * map is still null, then adds a null entry to the matching notifier dictionary for every member,
 * and finally releases the shared semaphore once. The constructor's three waits depend on these
 * three releases. The null notifier entries are what the register methods later check for and
 * replace with listener lists.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Tizen.TV.System;

namespace Tizen.TV.Service.CoBA.Common
{
    //SH-FSDM : FSConfigAdapter specification
    internal sealed partial class CommonConfig
    {
        /// <summary>
        /// Runs the bool table setup asynchronously. The method returns at once, so the caller must
        /// wait on sem before using commonBoolKey or boolKeyNotifier.
        /// </summary>
        private void InitializeBoolKey(global::System.Threading.Semaphore sem)
        {

            // The lambda captures sem and this instance. It writes commonBoolKey and
            // boolKeyNotifier, which no other initializer touches.
            Task.Run(() => {
                // Only a null map is filled. The constructor calls this once on a fresh instance,
                // where the field starts out null.
                if (commonBoolKey == null)
                {
                    // Each Add binds one BoolKey member to the store key used by GetConfigBool,
                    // SetConfigBool and the change subscription, so editing a string here moves
                    // all three to a different store key. Dictionary.Add throws ArgumentException
                    // on a repeated member.
                    commonBoolKey = new Dictionary<FSConfigAdapter.BoolKey, string>();
                    // GetConfigBool reports false both for a stored false and for a failed read of
                    // these keys; only its return value tells the two apart.
                    commonBoolKey.Add(FSConfigAdapter.BoolKey.PartnerRelease, "db/eden/partner_release");
                    commonBoolKey.Add(FSConfigAdapter.BoolKey.Tts, "db/setting/accessibility/tts");
                    commonBoolKey.Add(FSConfigAdapter.BoolKey.BrowserRecentUpdate, "memory/browser_service/is_browser_recent_updated");
                    commonBoolKey.Add(FSConfigAdapter.BoolKey.ChannelSearchActivate, "memory/channel-search/channel-search-activate");
                    commonBoolKey.Add(FSConfigAdapter.BoolKey.BtSmartRcConnected, "memory/bluetooth/bt_smart_rc_connected");
                    commonBoolKey.Add(FSConfigAdapter.BoolKey.AppsPanelSupport, "memory/volt/support_apps_panel");
                    commonBoolKey.Add(FSConfigAdapter.BoolKey.ModifyChannelInfo, "memory/tv-viewer/modify_channel_info");
                    // This store key also appears in the int map under IntKey.ValsalinVodRunning.
                    // OnVconfCallBack's scan of this map is what routes its changes to bool
                    // listeners.
                    commonBoolKey.Add(FSConfigAdapter.BoolKey.ValsalinVodRunning, "memory/org.tizen.ug-mheg/running-valsalin-vod");
                    commonBoolKey.Add(FSConfigAdapter.BoolKey.AITechEnable, "db/aitech/enable");
                    // ChannelLock, RatingLock, ParentalLock and AdultContentLock are read as
                    // bools. The related keys under program_rating_lock and
                    // program-rating-lock-dvb are separate store keys held in the int map.
                    commonBoolKey.Add(FSConfigAdapter.BoolKey.ChannelLock, "db/menu/broadcasting/channel_lock");
                    commonBoolKey.Add(FSConfigAdapter.BoolKey.RatingLock, "db/menu/broadcasting/program-rating-lock");
                    commonBoolKey.Add(FSConfigAdapter.BoolKey.ParentalLock, "db/menu/security/parental-lock");
                    commonBoolKey.Add(FSConfigAdapter.BoolKey.AdultContentLock, "db/menu/system/adult_content_lock");
                    commonBoolKey.Add(FSConfigAdapter.BoolKey.AutoInitializeDone, "memory/eden/hotel/cloning/auto_initialize_done");
                    commonBoolKey.Add(FSConfigAdapter.BoolKey.HotelFactoryMode, "memory/ephotel/hotelmenu/hotelfactorymode");

                    // Seeds one null notifier entry per mapped member. RegisterConfigBoolChanged
                    // rejects any member without an entry, so a BoolKey left out of the map above
                    // cannot be read, written or watched.
                    foreach (KeyValuePair<FSConfigAdapter.BoolKey, string> pair in commonBoolKey)
                    {
                        boolKeyNotifier.Add(pair.Key, null);
                    }
                }
                // Placed outside the if, so the semaphore is released even when the map already
                // existed; the constructor's matching WaitOne depends on this.
                sem.Release();
            });
        }
        /// <summary>
        /// Same pattern for IntKey members, writing only commonIntKey and intKeyNotifier.
        /// </summary>
        private void InitializeIntKey(global::System.Threading.Semaphore sem)
        {

            Task.Run(() => {
                if (commonIntKey == null)
                {
                    // Each enum member may appear only once.
                    // "memory/org.tizen.ug-mheg/running-valsalin-vod" is also in the bool map, so
                    // changes to it reach both bool and int listeners.
                    commonIntKey = new Dictionary<FSConfigAdapter.IntKey, string>();
                    // Each Add fixes the store key that GetConfigInt, SetConfigInt and
                    // RegisterConfigIntChanged use for that member. The order of the lines has no
                    // effect on lookups by member.
                    commonIntKey.Add(FSConfigAdapter.IntKey.FirstScreenState, "memory/volt/firstscreen_state");
                    commonIntKey.Add(FSConfigAdapter.IntKey.OcmState, "memory/sysman/ocm");
                    // Hdmi1 to Hdmi8 map one to one to the sysman hdmi1 to hdmi8 store keys. They
                    // are split between this block and later lines, but each member appears once.
                    commonIntKey.Add(FSConfigAdapter.IntKey.Hdmi4, "memory/sysman/hdmi4");
                    commonIntKey.Add(FSConfigAdapter.IntKey.Hdmi3, "memory/sysman/hdmi3");
                    commonIntKey.Add(FSConfigAdapter.IntKey.Hdmi2, "memory/sysman/hdmi2");
                    commonIntKey.Add(FSConfigAdapter.IntKey.Hdmi1, "memory/sysman/hdmi1");
                    commonIntKey.Add(FSConfigAdapter.IntKey.ScheduleManagerState, "memory/schedule-manager/visible_state");
                    commonIntKey.Add(FSConfigAdapter.IntKey.SleepTimerSaveTime, "memory/menu/system/time/sleeptimer/savetime");
                    commonIntKey.Add(FSConfigAdapter.IntKey.SmsrcStatus, "memory/menu/network/screenmirroring/smsrc_status");
                    commonIntKey.Add(FSConfigAdapter.IntKey.SmStatus, "memory/menu/network/screenmirroring/sm_status");
                    commonIntKey.Add(FSConfigAdapter.IntKey.HotplugStatus, "memory/mbr/hotplug_auto_detection_status");
                    commonIntKey.Add(FSConfigAdapter.IntKey.FsWindowId, "memory/firstscreen/windowid");
                    commonIntKey.Add(FSConfigAdapter.IntKey.ExtSpkHandShaking, "memory/externalspeaker/handshaking");
                    commonIntKey.Add(FSConfigAdapter.IntKey.CoreAppStatus, "memory/coreapp_service/status");
                    commonIntKey.Add(FSConfigAdapter.IntKey.CurrentSbtLanguage, "memory/coreapp_service/current_subtitle_language");
                    commonIntKey.Add(FSConfigAdapter.IntKey.CurrentAudioLanguage, "memory/coreapp_service/current_audio_language");
                    commonIntKey.Add(FSConfigAdapter.IntKey.BrowserState, "memory/browser_service/browser_state");
                    commonIntKey.Add(FSConfigAdapter.IntKey.MultiRoomId, "memory/acm/multiroom-id");
                    commonIntKey.Add(FSConfigAdapter.IntKey.MultiRoomChange, "memory/acm/multiroom-change");
                    // Country and AnalogCountry are separate store keys, and only AnalogCountry is
                    // also in the string map.
                    commonIntKey.Add(FSConfigAdapter.IntKey.Country, "db/system/country");
                    // Shares its store key with StrKey.AnalogCountry. OnVconfCallBack delivers a
                    // change here only when the node type is not the string type.
                    commonIntKey.Add(FSConfigAdapter.IntKey.AnalogCountry, "db/system/analog_country");
                    commonIntKey.Add(FSConfigAdapter.IntKey.SsoActivate, "db/sso/activated");
                    commonIntKey.Add(FSConfigAdapter.IntKey.FirstScreenResetReady, "db/smarthub/reset/firstscreen_reset_ready");
                    commonIntKey.Add(FSConfigAdapter.IntKey.FirstScreenReset, "db/smarthub/reset/firstscreen");
                    commonIntKey.Add(FSConfigAdapter.IntKey.SdkEmulator, "db/sdk/emulator");
                    commonIntKey.Add(FSConfigAdapter.IntKey.NetflixAccShow, "db/netflix/acc_show_status");
                    commonIntKey.Add(FSConfigAdapter.IntKey.NumOfVirtualService, "db/mw/number_of_virtualservices");
                    commonIntKey.Add(FSConfigAdapter.IntKey.HighContrast, "db/menu/system/accessibility/highcontrast");
                    commonIntKey.Add(FSConfigAdapter.IntKey.FocusZoom, "db/menu/system/accessibility/focuszoom");
                    commonIntKey.Add(FSConfigAdapter.IntKey.UseMode, "db/menu/support/use_mode");
                    commonIntKey.Add(FSConfigAdapter.IntKey.SubtitleLanguage, "db/menu/subtitle/subtitlelanguage");
                    commonIntKey.Add(FSConfigAdapter.IntKey.SubtitleMode, "db/menu/subtitle/subtitlemode");
                    commonIntKey.Add(FSConfigAdapter.IntKey.SubtitleStatus, "db/menu/subtitle/subtitle");
                    commonIntKey.Add(FSConfigAdapter.IntKey.SoundMirroring, "db/menu/sound/speakersettings/soundmirroring");
                    commonIntKey.Add(FSConfigAdapter.IntKey.SmartHubAutoStart, "db/menu/smart_hub/ontvsetting/auto_start");
                    commonIntKey.Add(FSConfigAdapter.IntKey.DefaultDisclaimerAgree, "db/menu/smart_hub/homedatacontrol/defaultdisclaimeragree");
                    commonIntKey.Add(FSConfigAdapter.IntKey.PipSource, "db/menu/picture/pip/source");
                    commonIntKey.Add(FSConfigAdapter.IntKey.PipOnOff, "db/menu/picture/pip/onoff");
                    commonIntKey.Add(FSConfigAdapter.IntKey.Caption, "db/menu/caption/caption");
                    commonIntKey.Add(FSConfigAdapter.IntKey.AppBooting, "db/menu/app_booting");
                    commonIntKey.Add(FSConfigAdapter.IntKey.MbrPnpSource, "db/mbr/pnpsource");
                    commonIntKey.Add(FSConfigAdapter.IntKey.RevisedListNum, "db/homedatacontrol/revised_list_number");
                    commonIntKey.Add(FSConfigAdapter.IntKey.DisclaimerRevise, "db/homedatacontrol/disclaimer_revised");
                    commonIntKey.Add(FSConfigAdapter.IntKey.WizardAutoDetectStart, "db/eden/source/auto_detection_wizard_support");
                    commonIntKey.Add(FSConfigAdapter.IntKey.AppDrmInstaller, "db/drm/appdrm_installer");
                    commonIntKey.Add(FSConfigAdapter.IntKey.CisBlock, "db/comss/cisblock");
                    commonIntKey.Add(FSConfigAdapter.IntKey.NeedSetupWizard, "db/boot/need_setup_wizard");
                    commonIntKey.Add(FSConfigAdapter.IntKey.WebAppChanged, "memory/was/app_change");
                    commonIntKey.Add(FSConfigAdapter.IntKey.ValsalinVodRunning, "memory/org.tizen.ug-mheg/running-valsalin-vod");
                    commonIntKey.Add(FSConfigAdapter.IntKey.GuideShow, "memory/epg/guide_show");
                    commonIntKey.Add(FSConfigAdapter.IntKey.NotiCount, "db/notification/noti_count");
                    // SmartHubResetEvent, FirstScreenReset and FirstScreenResetReady are three
                    // separate store keys, and each needs its own registration to be watched.
                    commonIntKey.Add(FSConfigAdapter.IntKey.SmartHubResetEvent, "memory/volt/smarthub_reset_event");
                    commonIntKey.Add(FSConfigAdapter.IntKey.Sso, "memory/sso/view_status");
                    commonIntKey.Add(FSConfigAdapter.IntKey.SsoLoginStatus, "db/sso/login_status");
                    commonIntKey.Add(FSConfigAdapter.IntKey.AngelConsole, "db/angel_console/mode");
                    commonIntKey.Add(FSConfigAdapter.IntKey.PmState, "memory/pm/state");
                    commonIntKey.Add(FSConfigAdapter.IntKey.SubscalerStatus, "memory/rsc_mng/subscaler_status");
                    commonIntKey.Add(FSConfigAdapter.IntKey.LastInputKeyCode, "memory/window_system/pressed_keycode");
                    commonIntKey.Add(FSConfigAdapter.IntKey.GameClassifierEnable, "db/gvc-service/issupport");
                    commonIntKey.Add(FSConfigAdapter.IntKey.MMCurrentPictureSize, "db/video-player-tv/picture_size");
                    commonIntKey.Add(FSConfigAdapter.IntKey.RatingLockDvb, "db/menu/broadcasting/program-rating-lock-dvb");
                    commonIntKey.Add(FSConfigAdapter.IntKey.SupportAtmos, "memory/cec-service/receiver_atmos_support");
                    commonIntKey.Add(FSConfigAdapter.IntKey.IotThingStatus, "memory/iot/thing/thing_status");
                    commonIntKey.Add(FSConfigAdapter.IntKey.RotationState, "db/sysman/rotation_state");
                    commonIntKey.Add(FSConfigAdapter.IntKey.VoiceControlNumber, "memory/voice-app/voice_control_number");
                    commonIntKey.Add(FSConfigAdapter.IntKey.FirstBootAfterOTM, "db/boot/firstboot_after_otm");
                    commonIntKey.Add(FSConfigAdapter.IntKey.Hdmi5, "memory/sysman/hdmi5");
                    commonIntKey.Add(FSConfigAdapter.IntKey.Hdmi6, "memory/sysman/hdmi6");
                    commonIntKey.Add(FSConfigAdapter.IntKey.AppSyncState, "memory/was/appsync");
                    commonIntKey.Add(FSConfigAdapter.IntKey.Graphiczoom, "memory/menu/system/accessibility/graphiczoom");
                    // Each program rating entry names a separate store key under
                    // program_rating_lock, so each rating is read, written and watched on its own.
                    commonIntKey.Add(FSConfigAdapter.IntKey.ProgramRatingLockTVY, "db/menu/broadcasting/program_rating_lock/tv_rating/tv_y");
                    commonIntKey.Add(FSConfigAdapter.IntKey.ProgramRatingLockTVY7, "db/menu/broadcasting/program_rating_lock/tv_rating/tv_y7");
                    commonIntKey.Add(FSConfigAdapter.IntKey.ProgramRatingLockTVG, "db/menu/broadcasting/program_rating_lock/tv_rating/tv_g");
                    commonIntKey.Add(FSConfigAdapter.IntKey.ProgramRatingLockTVPG, "db/menu/broadcasting/program_rating_lock/tv_rating/tv_pg");
                    commonIntKey.Add(FSConfigAdapter.IntKey.ProgramRatingLockTV14, "db/menu/broadcasting/program_rating_lock/tv_rating/tv_14");
                    commonIntKey.Add(FSConfigAdapter.IntKey.ProgramRatingLockTVMA, "db/menu/broadcasting/program_rating_lock/tv_rating/tv_ma");
                    commonIntKey.Add(FSConfigAdapter.IntKey.ProgramRatingLockMovie, "db/menu/broadcasting/program_rating_lock/movie_rating");
                    commonIntKey.Add(FSConfigAdapter.IntKey.ProgramRatingLockMovieNR, "db/menu/broadcasting/program_rating_lock/movie_rating_nr");
                    commonIntKey.Add(FSConfigAdapter.IntKey.LowMemory, "memory/sysman/low_memory");
                    commonIntKey.Add(FSConfigAdapter.IntKey.FsdmMemoryFull, "memory/eden/fsdm_memory_full");
                    // The three reset counters are separate store keys, so watching one does not
                    // subscribe the others.
                    commonIntKey.Add(FSConfigAdapter.IntKey.FactoryResetCount, "db/factory/factory_reset_count");
                    commonIntKey.Add(FSConfigAdapter.IntKey.ServiceResetCount, "db/factory/service_reset_count");
                    commonIntKey.Add(FSConfigAdapter.IntKey.SmartHubResetCount, "db/smarthub/reset_count");
                    commonIntKey.Add(FSConfigAdapter.IntKey.Hdmi7, "memory/sysman/hdmi7");
                    commonIntKey.Add(FSConfigAdapter.IntKey.Hdmi8, "memory/sysman/hdmi8");
                    commonIntKey.Add(FSConfigAdapter.IntKey.DeletePrivateInfo, "memory/eden/hotel/delete_private_info");
                    commonIntKey.Add(FSConfigAdapter.IntKey.CheckInStatus, "db/htv/customer_status");
                    commonIntKey.Add(FSConfigAdapter.IntKey.AlarmMode, "db/epmenu/system/Alarm/Mode");
                    commonIntKey.Add(FSConfigAdapter.IntKey.OntimerManual, "db/menu/system/time/ontimer1/manual");
                    commonIntKey.Add(FSConfigAdapter.IntKey.OntimerId, "db/menu/system/time/ontimer1/timer_id");

                    // Seeds a null intKeyNotifier entry per mapped member.
                    // RegisterConfigIntChanged requires this entry and replaces it with a list on
                    // the first registration.
                    foreach (KeyValuePair<FSConfigAdapter.IntKey, string> pair in commonIntKey)
                    {
                        intKeyNotifier.Add(pair.Key, null);
                    }
                }
                // Released after the seeding loop finishes, so when the constructor's waits
                // return, both commonIntKey and intKeyNotifier are complete.
                sem.Release();
            });
        }

        /// <summary>
        /// Same pattern for StrKey members, writing only commonStrKey and strKeyNotifier.
        /// </summary>
        private void InitializeStrKey(global::System.Threading.Semaphore sem)
        {

            Task.Run(() => {
                if (commonStrKey == null)
                {
                    commonStrKey = new Dictionary<FSConfigAdapter.StrKey, string>();
                    // Values under these store keys are read with GetString and written with
                    // SetString. In the change callback they are forwarded only for nodes whose
                    // type marks a string value.
                    commonStrKey.Add(FSConfigAdapter.StrKey.YoutubeUrl, "rtc/memory/FSWebApp/9Ur5IzDKqV.TizenYouTube_URL");
                    commonStrKey.Add(FSConfigAdapter.StrKey.MostRecentFg, "memory/wrt/most_recent_foreground");
                    commonStrKey.Add(FSConfigAdapter.StrKey.LastServiceAppResume, "memory/volt/last_service_app_resume");
                    commonStrKey.Add(FSConfigAdapter.StrKey.WizardMode, "memory/wizard/wizard_mode");
                    commonStrKey.Add(FSConfigAdapter.StrKey.ReceiverDevice, "memory/volume-setting/receiver-device");
                    commonStrKey.Add(FSConfigAdapter.StrKey.BtDevice, "memory/volume-setting/bt-device");
                    commonStrKey.Add(FSConfigAdapter.StrKey.LastServiceAppBooting, "memory/volt/last_service_app_booting");
                    commonStrKey.Add(FSConfigAdapter.StrKey.LastService, "memory/volt/last_service");
                    commonStrKey.Add(FSConfigAdapter.StrKey.TvviewerStatus, "memory/tv-viewer/viewer_state");
                    commonStrKey.Add(FSConfigAdapter.StrKey.CurrentSource, "memory/eden/source/current_source");
                    commonStrKey.Add(FSConfigAdapter.StrKey.SourceType, "memory/tvs/sourcetype");
                    commonStrKey.Add(FSConfigAdapter.StrKey.AtokenState, "db/volt/rest/atoken_state");
                    commonStrKey.Add(FSConfigAdapter.StrKey.MakeYourSmartHub, "db/volt/make_your_smarthub");
                    // "db/system/analog_country" is also in the int map; the callback dispatches a
                    // change by the stored value's type.
                    commonStrKey.Add(FSConfigAdapter.StrKey.AnalogCountry, "db/system/analog_country");
                    // The HDMI detection states for ports 1 to 8 are string keys under
                    // source-service, separate from the int hdmi keys under sysman. This table
                    // also lists them across several blocks.
                    commonStrKey.Add(FSConfigAdapter.StrKey.Hdmi4DetectState, "db/source-service/detection_state_HDMI4");
                    commonStrKey.Add(FSConfigAdapter.StrKey.Hdmi3DetectState, "db/source-service/detection_state_HDMI3");
                    commonStrKey.Add(FSConfigAdapter.StrKey.Hdmi2DetectState, "db/source-service/detection_state_HDMI2");
                    commonStrKey.Add(FSConfigAdapter.StrKey.Hdmi1DetectState, "db/source-service/detection_state_HDMI1");
                    commonStrKey.Add(FSConfigAdapter.StrKey.OnTvSupport, "db/ontv/support_setting");
                    commonStrKey.Add(FSConfigAdapter.StrKey.MsoConfig, "db/mw/mso_config");
                    commonStrKey.Add(FSConfigAdapter.StrKey.SelectedMvpd, "db/mvpd_list/selected_mvpd");
                    commonStrKey.Add(FSConfigAdapter.StrKey.LineupId, "db/mvpd_list/LineupID");
                    commonStrKey.Add(FSConfigAdapter.StrKey.IpControl, "db/mvpd_list/is_ipcontrol");
                    commonStrKey.Add(FSConfigAdapter.StrKey.SmarthubVersion, "db/volt/smarthub_version");
                    commonStrKey.Add(FSConfigAdapter.StrKey.MenuLanguage, "db/menu_widget/language");
                    commonStrKey.Add(FSConfigAdapter.StrKey.SleepTimerTime, "db/menu/system/time/sleeptimer/time_t");
                    commonStrKey.Add(FSConfigAdapter.StrKey.OnTimerTime, "db/menu/system/time/ontimer1/external");
                    commonStrKey.Add(FSConfigAdapter.StrKey.PnpMsoName, "db/mbr/pnpmsoname");
                    commonStrKey.Add(FSConfigAdapter.StrKey.RevisedList, "db/homedatacontrol/revised_list");
                    commonStrKey.Add(FSConfigAdapter.StrKey.HdmiEditState, "db/eden/source/hdmi_edit_state");
                    commonStrKey.Add(FSConfigAdapter.StrKey.LauncherList, "db/eden/launcher/list");
                    commonStrKey.Add(FSConfigAdapter.StrKey.LastUsedLiveTv, "db/eden/last_used_livetv");
                    commonStrKey.Add(FSConfigAdapter.StrKey.ModelId, "db/comss/modelid");
                    commonStrKey.Add(FSConfigAdapter.StrKey.InfoLinkVersion, "db/comss/infolinkversion");
                    commonStrKey.Add(FSConfigAdapter.StrKey.Duid, "db/comss/duid");
                    commonStrKey.Add(FSConfigAdapter.StrKey.CountryCode, "db/comss/countrycode");
                    commonStrKey.Add(FSConfigAdapter.StrKey.Atoken, "db/comss/atoken");
                    commonStrKey.Add(FSConfigAdapter.StrKey.BrowserRecent, "db/browser_service/browser_recent");
                    commonStrKey.Add(FSConfigAdapter.StrKey.AdMoniker, "db/adagent/ad-moniker");
                    commonStrKey.Add(FSConfigAdapter.StrKey.DevelopeIp, "db/sdk/develop/ip");
                    commonStrKey.Add(FSConfigAdapter.StrKey.SupportAutoDetect, "db/device-detector-service/spd_aksv_2");
                    commonStrKey.Add(FSConfigAdapter.StrKey.DisclaimerAgree, "db/homedatacontrol/disclaimeragrees");
                    commonStrKey.Add(FSConfigAdapter.StrKey.BtMessage, "memory/org.tizen.btapp/btapp_message");
                    commonStrKey.Add(FSConfigAdapter.StrKey.AppInstall, "memory/was/app_install");
                    commonStrKey.Add(FSConfigAdapter.StrKey.AppUnInstall, "memory/was/app_uninstall");
                    commonStrKey.Add(FSConfigAdapter.StrKey.FirstScreenType, "db/first_screen/type");
                    commonStrKey.Add(FSConfigAdapter.StrKey.AppRecentChanged, "memory/eden/apps/apps_recent_changed");
                    commonStrKey.Add(FSConfigAdapter.StrKey.KindOfTVPlus, "db/mw/kind-of-tvplus");
                    commonStrKey.Add(FSConfigAdapter.StrKey.MusicInfo, "db/music_service/info");
                    commonStrKey.Add(FSConfigAdapter.StrKey.SpeakerID, "db/voice_engine/speaker_ID");
                    commonStrKey.Add(FSConfigAdapter.StrKey.TvPlusCaller, "memory/applications/setservice_caller");
                    commonStrKey.Add(FSConfigAdapter.StrKey.FirstScreenStatus, "db/csfs/status");
                    commonStrKey.Add(FSConfigAdapter.StrKey.WallScreenState, "db/wallscreen/state");
                    commonStrKey.Add(FSConfigAdapter.StrKey.WallScreenSwitchMode, "db/wallscreen/switch_mode");
                    commonStrKey.Add(FSConfigAdapter.StrKey.WallScreenDim, "db/wallscreen/dim");
                    commonStrKey.Add(FSConfigAdapter.StrKey.TizenApiPath, "db/dotnet-tv/tizen_api_path");
                    // A StrKey that shares its store key name with an IntKey, as AnalogCountry
                    // does, relies on the node type check in OnVconfCallBack to reach the right
                    // listeners.
                    commonStrKey.Add(FSConfigAdapter.StrKey.MMPictureSizeList, "memory/video-player/supported_picture_size_list");
                    commonStrKey.Add(FSConfigAdapter.StrKey.MMPictureSizeControl, "memory/video-player/picture_size_control");
                    commonStrKey.Add(FSConfigAdapter.StrKey.MMPlayerStatus, "memory/video-player/player_status");
                    commonStrKey.Add(FSConfigAdapter.StrKey.PortlandStatus, "db/portland/status");
                    commonStrKey.Add(FSConfigAdapter.StrKey.IotSigninInfo, "memory/iot/thing/signin_info");
                    commonStrKey.Add(FSConfigAdapter.StrKey.AutoConnectMobileList, "db/btapp/auto_connect_mobile_list");
                    commonStrKey.Add(FSConfigAdapter.StrKey.VoiceControlAction, "memory/voice-app/voice_control_action");
                    commonStrKey.Add(FSConfigAdapter.StrKey.AssistantAppID, "db/multi-assistant/default_assistant_appid");
                    commonStrKey.Add(FSConfigAdapter.StrKey.MultiScreenInfo, "memory/multiscreen/info");
                    commonStrKey.Add(FSConfigAdapter.StrKey.MultiScreenStateInfo, "memory/multiscreen/state");
                    commonStrKey.Add(FSConfigAdapter.StrKey.EdenShowStatus, "memory/eden/show_status");
                    commonStrKey.Add(FSConfigAdapter.StrKey.Hdmi5DetectState, "db/source-service/detection_state_HDMI5");
                    commonStrKey.Add(FSConfigAdapter.StrKey.Hdmi6DetectState, "db/source-service/detection_state_HDMI6");
                    commonStrKey.Add(FSConfigAdapter.StrKey.ServiceProviderInfo, "db/ontv/menu_entry_support");

                    // Entries after the blank line follow the same rule, and each StrKey member
                    // still appears only once across the whole table.
                    commonStrKey.Add(FSConfigAdapter.StrKey.CommlibPolicyDatetime, "db/comss/commlib_policy_datetime");
                    commonStrKey.Add(FSConfigAdapter.StrKey.MledMultiViewStatus, "memory/mledmultiview/status");
                    commonStrKey.Add(FSConfigAdapter.StrKey.MultiViewSetupStatus, "memory/mledmultiview/makemyown_status");
                    commonStrKey.Add(FSConfigAdapter.StrKey.MultiViewEntryPoint, "memory/multiview/entry_point");
                    commonStrKey.Add(FSConfigAdapter.StrKey.EdenSystemLayer, "memory/eden/system_layer");
                    commonStrKey.Add(FSConfigAdapter.StrKey.CurrentPage, "memory/eden/current_page");
                    commonStrKey.Add(FSConfigAdapter.StrKey.GameLauncherList, "db/gamehome/launcher/list");
                    commonStrKey.Add(FSConfigAdapter.StrKey.ProviderSetupStatus, "db/provider_setup/status");
                    commonStrKey.Add(FSConfigAdapter.StrKey.NetworkType, "db/menu/network/network_type");
                    commonStrKey.Add(FSConfigAdapter.StrKey.FullscreenAppId, "memory/appfw/current_fullscreen_appid");
                    commonStrKey.Add(FSConfigAdapter.StrKey.Hdmi7DetectState, "db/source-service/detection_state_HDMI7");
                    commonStrKey.Add(FSConfigAdapter.StrKey.Hdmi8DetectState, "db/source-service/detection_state_HDMI8");
                    commonStrKey.Add(FSConfigAdapter.StrKey.PartialscreenAppId, "memory/appfw/current_partial_appid");
                    commonStrKey.Add(FSConfigAdapter.StrKey.HomeTabList, "db/home/tab/list");
                    commonStrKey.Add(FSConfigAdapter.StrKey.HomeCategoryInfo, "db/home/categoryInfo");
                    commonStrKey.Add(FSConfigAdapter.StrKey.EdenOnSelect, "memory/boot/dyboost/eden_onselect");
                    commonStrKey.Add(FSConfigAdapter.StrKey.EdenOnFocus, "memory/boot/dyboost/eden_onfocus");
                    commonStrKey.Add(FSConfigAdapter.StrKey.CloneResult, "db/eden/hotel/cloning/result");

                    // Seeds a null strKeyNotifier entry per mapped member. A StrKey member missing
                    // from the table makes every getter, setter and register call for it return
                    // false.
                    foreach (KeyValuePair<FSConfigAdapter.StrKey, string> pair in commonStrKey)
                    {
                        strKeyNotifier.Add(pair.Key, null);
                    }
                }
                // Third release, for the constructor's third WaitOne; after it, all three maps are
                // in place.
                sem.Release();
            });
        }

    }
}
