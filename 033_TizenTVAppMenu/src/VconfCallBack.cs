/*
 * Listens for changes to a fixed set of vconf keys and turns each change into menu updates:
 * CommonFlag values, queued page refreshes through LazyDataCommandTask, view events or manager
 * calls. Register subscribes OnVconfChange to every path in VconfMap and seeds two cached values.
 * UnRegister removes the subscriptions, and a static flag stops either call from running twice in
 * a row. Each notification is mapped back from its path to a VconfKey. While the app is resumed,
 * VconfChangedForOnlyResumeStatus may claim it first; otherwise VconfChangedForAllStatus handles
 * it. Item refreshes go through UpdatePageForRelatedItems, which refreshes the current page only
 * when an item is on it or one level below it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.Multimedia;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;
using Vconf = Tizen.TV.System.Vconf;

namespace Tizen.TV.App.Menu
{
    /// <summary>
    /// Reached through Singleton&lt;VconfCallBack&gt;. The registration flag and both cached values
    /// are static, so they are shared by any instance. OnVconfChange is the single callback for all
    /// subscribed keys.
    /// </summary>
    internal class VconfCallBack : Singleton<VconfCallBack>
    {
        /// <summary>
        /// Values read from the refresh key by the MenuRefresh case. Each non-default value names
        /// the pages to refresh. MENU_NEXT_ACTION_DEFAULT means there is nothing to do, and it is
        /// also the value the demo branch writes back.
        /// </summary>
        private const int MENU_NEXT_ACTION_DEFAULT = 0;
        private const int MENU_NEXT_ACTION_UPDATE_NETWORK_PAGE_DATA = 100002;
        private const int MENU_NEXT_ACTION_UPDATE_DEMO_UPDATE_ITEM = 100003;
        private const int MENU_NEXT_ACTION_UPDATE_SOUND_PAGE_DATA = 100004;
        private const int MENU_NEXT_ACTION_UPDATE_ACCESSIBILITY_PAGE_DATA = 100005;
        private const int MENU_NEXT_ACTION_UPDATE_ADAPTIVE_SOUND_PAGE_DATA = 100006;
        private const int MENU_NEXT_ACTION_UPDATE_GAME_PICTURE_PAGE_DATA = 100007;
        private const int MENU_NEXT_ACTION_UPDATE_CAPTION_PAGE_DATA = 100008;
        /// <summary>
        /// Returned by GetAssistantAppid when the stored assistant ID is empty or equals the one
        /// other ID it filters out.
        /// </summary>
        private const string DEFAULT_ASSISTANT_APPID = "org.tizen.voice-client";

        /// <summary>
        /// Last seen state of the optical icon key. It is true only when the stored string is
        /// exactly "1". The OpticalIcon case compares against it so that it acts only on changes,
        /// and Register seeds it so the first notification has a baseline.
        /// </summary>
        private static bool bOpticalMusicFrame = false;
        /// <summary>
        /// Maps each VconfKey to the vconf path it watches. Register and UnRegister walk every
        /// entry. OnVconfChange finds the key by path with First, so each path must be unique; a
        /// path that is not listed makes First throw, and that notification is only logged. A new
        /// watched key needs an entry here and a case in one of the two handlers; without a case it
        /// lands in a default branch that only logs.
        /// </summary>
        private readonly Dictionary<VconfKey, string> VconfMap =
            new Dictionary<VconfKey, string>
            {
                { VconfKey.MenuLanguage ,"db/menu_widget/language"},
                { VconfKey.PowerState, "memory/sysman/power_state"},
                { VconfKey.ChangeMenuItem,"db/menu/changestatus/menuidlist"},
                { VconfKey.HDMISoundbar ,"memory/volume-setting/receiver-device"},
                { VconfKey.WIFISoundbar,"memory/acm/multiroom-change"},
                { VconfKey.ShowSymphoney, "db/ssc/show_symphony"},
                { VconfKey.OpticalName, "memory/org.tizen.bt-settings-external-controller/ext_bt_spk_name"},
                { VconfKey.OpticalIcon , "memory/ssc/connected_external_model_info"},
                { VconfKey.EarJack,"memory/sysman/earjack"},
                { VconfKey.HighContrast,"db/menu/system/accessibility/highcontrast"},
                { VconfKey.SleepTimer,"db/menu/system/time/sleeptimer/time_t"},
                { VconfKey.AirplayStatus ,"memory/menu/network/airplay_status"},
                { VconfKey.MenuRefresh,"db/menu/refresh_menu"},
                { VconfKey.FocusZoom,"db/menu/system/accessibility/focuszoom"},
                { VconfKey.VideoPlayerStatus ,"memory/video-player/player_status"},
                { VconfKey.PhotoPlayerStatus,"memory/photo-player-tv/player_status"},
                { VconfKey.TTSOn,"db/setting/accessibility/tts"},
                { VconfKey.EditSLZ,"memory/tv-viewer/sign_language_zoom_edit_mode_support"},
                { VconfKey.AutoClockType, "db/menu/system/time/clock/auto_clock_type"},
                { VconfKey.SoundsensorFlag,"db/aisound-app/soundsensorflag_prev"},
                { VconfKey.VoicePassthru ,"db/menu/voice/passthru"},
                { VconfKey.VoicePassthruStatus, "db/menu/voice/passthru/state"},
                { VconfKey.PassthruMicStatus, "db/passthru/mic_state"},
                { VconfKey.PassthruConnect, "memory/passthru/connected"},
                { VconfKey.HdmiAudioFormat, "db/hdmicec_service/audio_format_by_user"},
                { VconfKey.AcmAudioFormat, "db/acm_service/audio_format_by_user"},
                { VconfKey.ReceiverEarc, "memory/cec-service/receiver_eARC_support"},
                { VconfKey.VoiceAppStatus, "db/voice-app/voice_app_status"},
                { VconfKey.SSODisplayName, "db/sso/display_name" },
                { VconfKey.SSOLoginStatus, "db/sso/login_status" },
                { VconfKey.SSOProfileSyncCount, "memory/sso/profile_sync_count" },
                { VconfKey.MenuGuide, "db/menu/settings_menu_guide" },
                { VconfKey.ActiveAvatar, "db/setting/accessibility/signlanguage/menu_active" },
                { VconfKey.RecentDataList, "db/menu/recent/recentdatalist" },
                { VconfKey.UGTimeOutNotification, "db/menu/ug_timeout_notification" }
            };
        /// <summary>
        /// Last seen string of the path mapped to VconfKey.AirplayStatus. It is compared as raw
        /// text, so any different string counts as a change.
        /// </summary>
        private static string strAirplayStatus = "";
        /// <summary>
        /// Static, so a second Register without an UnRegister in between is skipped rather than
        /// subscribing the callback twice per key.
        /// </summary>
        private static bool registered = false;

        public void Register()
        {
            if (registered)
            {
                FSLogger.Info("already registered");
                return;
            }

            // Subscribes the same OnVconfChange delegate to every path, passing no user data. The
            // callback tells keys apart by the node's name, not by userData.
            foreach (var item in VconfMap)
            {
                Vconf.NotifyKeyChanged(item.Value, OnVconfChange, IntPtr.Zero);
            }

            // The cached values are seeded before registered is set. Later OpticalIcon and
            // AirplayStatus notifications then compare against the state at registration rather
            // than the field defaults false and "".
            string optical = Vconf.GetString(VconfMap[VconfKey.OpticalIcon]);
            FSLogger.InfoC("value %s1", optical);
            // For example, "1" gives true, while "0", "" or any other text gives false.
            bOpticalMusicFrame = ((optical == "1") ? true : false);

            strAirplayStatus = Vconf.GetString(VconfMap[VconfKey.AirplayStatus]);
            FSLogger.InfoC("strAirplayStatus %s1", strAirplayStatus);

            // Set only after all subscriptions and reads succeed. If a call above throws, the flag
            // stays false and a later Register runs the whole loop again.
            registered = true;
        }

        public void UnRegister()
        {
            if (!registered)
            {
                FSLogger.Info("not registered");
                return;
            }

            foreach (var item in VconfMap)
            {
                // Removes OnVconfChange from each path. The cached optical and status values are
                // left as they are and are reseeded on the next Register.
                Vconf.IgnoreKeyChanged(item.Value, OnVconfChange);
            }
            registered = false;
        }

        /// <summary>
        /// Handles keys that matter in every app state, plus any key the resume-only handler did
        /// not claim with true. Keys that have a case only in the other handler reach the default
        /// branch here and are just logged. Their changes are therefore dropped while the app is
        /// not resumed.
        /// </summary>
        private void VconfChangedForAllStatus(VconfKey notifyName, VconfKeyNode keyNode)
        {
            FSLogger.Info(notifyName.ToString());
            switch (notifyName)
            {
                case VconfKey.MenuLanguage:
                    {
                        // Language readiness is reset before the culture changes. If CultureInfo
                        // rejects the parsed name, the exception reaches the catch in
                        // OnVconfChange and the rest of this case does not run.
                        LanguageManager.InitLanguageReadyFlag();
                        // Only the text before the first dot is used as the culture name. For
                        // example, "xx-YY.suffix" gives "xx-YY", and a value with no dot is used
                        // whole.
                        string[] lineStrings = Vconf.KeynodeGetStr(ref keyNode).Split(".");
                        if (lineStrings != null)
                        {
                            if (lineStrings.Length > 0)
                            {
                                CurrentState.CurrentCultureInfo = new CultureInfo(lineStrings[0]);
                            }
                        }

                        // The language update for the current page is queued, not run here. The
                        // loading view is shown only in resume mode, with 10000 and true passed to
                        // ShowLoading.
                        LazyDataCommandTask.InsertDataUpdateCommand(
                            new DataCommandArgs(DataCommand.UpdateLanguage, CurrentState.CurrentPageMenuID));

                        if (CurrentState.CurrentMode == AppStatus.ContextManager_Resume)
                        {
                            Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ShowLoading, new object[] { 10000, true });
                        }
                        // Search, recent data, suggestions, search history and help info are each
                        // told about the new language in turn. The UI direction is then re-read
                        // from SystemProperty after the change.
                        Singleton<SearchController>.GetInstance().OnLanguageChanged();
                        Singleton<RecentDataManager>.GetInstance().UpdateRecentName();
                        Singleton.Resolve<SuggestionManager>().OnLanguageChanged();
                        Singleton<SearchRecentManager>.GetInstance().ResetRecentData();
                        Singleton<DataManager>.GetInstance().UpdateErpHelpInfo();
                        CurrentState.CurrentUIDirection = SystemProperty.Instance.UIDirection;
                        // Destroy is called only when bToolsMenuCreate reports that the tools menu
                        // exists. The same guard is used in the HighContrast case.
                        if (ToolsMenuView.Instance.bToolsMenuCreate)
                        {
                            ToolsMenuView.Instance.Destroy();
                        }

                        Singleton<ShortcutController>.GetInstance().OnLanguageChanged();
                        Singleton<DataProvider>.GetInstance().SetUpdateSlider(true);
                        break;
                    }
                case VconfKey.MenuGuide:
                    {
                        // Reads the guide setting directly from the same path as the MenuGuide map
                        // entry. Turning the guide on sets the flag and invokes MenuGuideOn.
                        // Turning it off only clears CommonFlag.MenuGuideOn.
                        Vconf.GetBool("db/menu/settings_menu_guide", out bool guideStatus);
                        FSLogger.InfoC("settings_menu_guide: " + guideStatus.ToString());

                        CommonFlag.MenuGuideOn = guideStatus;

                        if (guideStatus)
                        {
                            Singleton<MenuServiceUtil>.GetInstance().InvokeService(MenuServiceCommand.MenuGuideOn);
                        }
                        break;
                    }
                case VconfKey.HighContrast:
                    {
                        // The tools menu is destroyed before the flag is updated. The flag is true
                        // only for exactly 1, so 0 or any other stored value means off. Every
                        // search item is then refreshed with the new flag.
                        if (ToolsMenuView.Instance.bToolsMenuCreate)
                        {
                            ToolsMenuView.Instance.Destroy();
                        }

                        Vconf.GetInt("db/menu/system/accessibility/highcontrast", out int highContrastFlag);
                        CommonFlag.HighContrastFlag = (highContrastFlag == 1);

                        Singleton<SearchController>.GetInstance().UpdateAllItem();
                        break;
                    }
                case VconfKey.TTSOn:
                    {
                        // Only copies the stored bool into CommonFlag.TTSOn; no view is refreshed
                        // here.
                        Vconf.GetBool("db/setting/accessibility/tts", out bool bFlag);
                        CommonFlag.TTSOn = bFlag;
                        FSLogger.Info("TTSOn => " + bFlag.ToString());
                        break;
                    }
                case VconfKey.OpticalIcon:
                    {
                        // Re-reads the key by path rather than from keyNode. A speaker-list
                        // refresh with column argument "1" is queued only when the app is resumed
                        // and the "1" state flipped, for example "0" to "1"; writing "1" again
                        // does nothing. The cache is updated in every mode, so a flip that happens
                        // while paused is absorbed and not replayed on resume.
                        string optical = Vconf.GetString(VconfMap[VconfKey.OpticalIcon]);
                        FSLogger.InfoC("value %s1", optical);
                        bool bOpticalMusicFrameChange = ((optical == "1") ? true : false);
                        if (CurrentState.CurrentMode == AppStatus.ContextManager_Resume && bOpticalMusicFrame != bOpticalMusicFrameChange)
                        {
                            const int speakerColumnDefine = 1;
                            LazyDataCommandTask.InsertDataUpdateCommand(new DataCommandArgs(DataCommand.UpdateSpeakerList, speakerColumnDefine.ToString()));
                        }
                        bOpticalMusicFrame = bOpticalMusicFrameChange;
                        break;
                    }
                case VconfKey.AirplayStatus:
                    {
                        // Follows the OpticalIcon pattern but compares raw strings. While resumed,
                        // any different value refreshes the current page if "airplay-settings" is
                        // on it or one level below it. The cache is updated in every case.
                        string airplay = Vconf.GetString(VconfMap[VconfKey.AirplayStatus]);
                        FSLogger.InfoC("sAirplayStatus %s1", airplay);
                        if (CurrentState.CurrentMode == AppStatus.ContextManager_Resume && airplay != strAirplayStatus)
                        {
                            string currentPageId = CurrentState.CurrentPageMenuID;
                            FSLogger.InfoC("%s1", currentPageId);
                            UpdatePageForRelatedItems(new List<string> { "airplay-settings" }, CurrentState.CurrentPageMenuID);
                        }
                        strAirplayStatus = airplay;
                        break;
                    }
                case VconfKey.VideoPlayerStatus:
                case VconfKey.PhotoPlayerStatus:
                    {
                        FSLogger.InfoC("VideoPlayerStatus/PhotoPlayerStatus change");
                        // Only sets CommonFlag.NeedUpdateVideoPlayerStatus and refreshes nothing
                        // here. Both player keys share this one flag.
                        CommonFlag.NeedUpdateVideoPlayerStatus = true;
                        break;
                    }

                case VconfKey.SSODisplayName:
                case VconfKey.SSOLoginStatus:
                case VconfKey.SSOProfileSyncCount:
                    {
                        // While paused or terminating, the change is only recorded in
                        // StateMachine.UIStatus. In any other mode, including resume,
                        // SSOWrapper.Update runs immediately. The resume handler has no case for
                        // these three keys, so they reach this point in every mode.
                        if (CurrentState.CurrentMode == AppStatus.ContextManager_Pause
                            || CurrentState.CurrentMode == AppStatus.ContextManager_Terminate)
                        {
                            StateMachine.UIStatus.SSOAccountChanged = true;
                        }
                        else
                        {
                            SSOWrapper.Update();
                        }
                        break;
                    }

                case VconfKey.RecentDataList:
                    {
                        // Acts only when the stored list becomes empty or whitespace, and then
                        // clears the in-memory recent list. A non-empty new value is ignored here.
                        if (string.IsNullOrWhiteSpace(Vconf.GetString(VconfMap[VconfKey.RecentDataList])))
                        {
                            FSLogger.Error("recent data cleared");
                            Singleton<RecentDataManager>.GetInstance().ClearRecentDataInMemory();
                        }
                        break;
                    }
                default:
                    {
                        FSLogger.Info("Ignore " + notifyName.ToString());
                        break;
                    }
            }
        }

        // return true if already processed and will not continue VconfChangedForAllStatus
        private bool VconfChangedForOnlyResumeStatus(VconfKey notifyName, VconfKeyNode keyNode)
        {
            // Runs only while the app is resumed. Cases ending in break (AutoClockType, the
            // sound-sensor and passthru keys, the audio format keys, VoiceAppStatus and
            // ActiveAvatar) return false after acting. OnVconfChange then also passes them to
            // VconfChangedForAllStatus, which has no case for them and only logs them. Keys with
            // no case here, such as MenuLanguage, also return false and are handled there.
            FSLogger.Info(notifyName.ToString());
            switch (notifyName)
            {
                case VconfKey.PowerState:
                    {
                        // The inline comments treat 1 as on and 2 as off. The announcement plays
                        // only when TTS support is on and focus is on one of the two picture-off
                        // items. The 150 is passed unchanged to Play.
                        int i32State = Vconf.KeynodeGetInt(ref keyNode);
                        FSLogger.InfoC("value: " + i32State.ToString());
                        if (CommonFlag.TTSSupportFlag)
                        {
                            if (CurrentState.CurrentFocusedMenuID == "picture-off" ||
                                CurrentState.CurrentFocusedMenuID == "acc_picture-off")
                            {
                                if (i32State == 1) // ON
                                {
                                    string strTTS = Singleton<DataProvider>.GetInstance().GetTranslationStr("TV_SID_ACCESS_CBMAR_SCREEN_TURNED_ON");
                                    TTSWrapper.Instance.Play(strTTS, (uint)150);
                                }
                                else if (i32State == 2) // OFF
                                {
                                    string strTTS = Singleton<DataProvider>.GetInstance().GetTranslationStr("TV_SID_ACCESS_CBMAR_SCREEN_TURNED_OFF");
                                    TTSWrapper.Instance.Play(strTTS, (uint)150);
                                }
                            }
                        }
                        // Only state 1 triggers a refresh. On the accessibility page, page data is
                        // queued; on either shortcuts popup page, the accessibility shortcuts are
                        // updated. Every state returns true, so this key never reaches the
                        // all-status handler.
                        if (i32State == 1)
                        {
                            string currentPageId = CurrentState.CurrentPageMenuID;
                            FSLogger.InfoC("%s1", currentPageId);
                            if (currentPageId == "accessibility")
                            {
                                LazyDataCommandTask.InsertDataUpdateCommand(
                                    new DataCommandArgs(DataCommand.UpdatePageData, currentPageId));
                            }
                            else if (currentPageId == "accessibility-shortcuts-menu" || currentPageId == "accessibility-shortcuts-menu-disabletv")
                            {
                                Singleton<ShortcutController>.GetInstance().UpdateAll(ShortcutUpdateType.Accessibility);
                            }
                        }
                        return true;
                    }
                case VconfKey.ChangeMenuItem:
                    {
                        // The value is a list of menu IDs separated by "+". Empty values are
                        // skipped, which also covers the empty string this case writes back below.
                        string idstr = Vconf.KeynodeGetStr(ref keyNode);
                        FSLogger.InfoC("value %s1", idstr);
                        if (!string.IsNullOrEmpty(idstr))
                        {
                            try
                            {
                                // The disabled-item list is refreshed before the page update is
                                // queued.
                                Singleton<DataProvider>.GetInstance().UpdateDisabledItemList();

                                // For example, "a+b++c+" becomes ["a", "b", "c"], because empty
                                // pieces are dropped. A value made only of "+" signs gives an
                                // empty list and no refresh.
                                List<string> itemIDList = idstr.Split("+").Where(item => !string.IsNullOrEmpty(item)).ToList();
                                if (itemIDList.Count > 0)
                                {
                                    UpdatePageForRelatedItems(itemIDList, CurrentState.CurrentPageMenuID);
                                }
                            }
                            catch (Exception e)
                            {
                                FSLogger.Error(e.ToString());
                            }
                            // The key is cleared after every non-empty value, including when the
                            // update threw, so the same list is not processed again.
                            Vconf.SetString("db/menu/changestatus/menuidlist", "");
                        }
                        return true;
                    }
                case VconfKey.HDMISoundbar:
                    {
                        // The ref variable is preset to TvSpeakersAndHeadphone and read back after
                        // the call. UpdateSpeaker(8) runs only for the Receiver route. The
                        // speaker-list refresh with column "2" is queued whatever the route.
                        SoundTvOutputRoute speakerSelection = SoundTvOutputRoute.TvSpeakersAndHeadphone;
                        Audio.SoundManagerGetSpeakerSelection(ref speakerSelection);
                        FSLogger.InfoC("speakerSelection: %s1", FSLogger.GetEnumName(speakerSelection));
                        if (speakerSelection == SoundTvOutputRoute.Receiver)
                        {
                            Singleton<DataProvider>.GetInstance().UpdateSpeaker(8);
                        }
                        const int speakerColumnDefine = 2;
                        LazyDataCommandTask.InsertDataUpdateCommand(new DataCommandArgs(DataCommand.UpdateSpeakerList, speakerColumnDefine.ToString()));
                        return true;
                    }
                case VconfKey.WIFISoundbar:
                    {
                        // Only the values 4 and 1 act. Any other value is ignored but still
                        // claimed with true, so the all-status handler never sees it.
                        int setUp = Vconf.KeynodeGetInt(ref keyNode);
                        FSLogger.InfoC("value %d1", setUp);

                        if (setUp == 4 || setUp == 1)
                        {
                            SoundTvOutputRoute speakerSelection1 = SoundTvOutputRoute.TvSpeakersAndHeadphone;
                            Audio.SoundManagerGetSpeakerSelection(ref speakerSelection1);
                            FSLogger.InfoC("speakerSelection: %s1", FSLogger.GetEnumName(speakerSelection1));
                            // Follows the HDMI case but matches the BD or ReceiverArc route, and
                            // queues column "4".
                            if (speakerSelection1 == SoundTvOutputRoute.BD || speakerSelection1 == SoundTvOutputRoute.ReceiverArc)
                            {
                                Singleton<DataProvider>.GetInstance().UpdateSpeaker(8);
                            }
                            const int speakerColumnDefine = 4;
                            LazyDataCommandTask.InsertDataUpdateCommand(new DataCommandArgs(DataCommand.UpdateSpeakerList, speakerColumnDefine.ToString()));
                        }
                        return true;
                    }
                case VconfKey.OpticalName:
                    {
                        // Same pattern, matching the SpdifWithHpBypass route. The refresh with
                        // column "1" is queued whatever the route.
                        SoundTvOutputRoute speakerSelection1 = SoundTvOutputRoute.TvSpeakersAndHeadphone;
                        Audio.SoundManagerGetSpeakerSelection(ref speakerSelection1);
                        FSLogger.InfoC("speakerSelection: %s1", FSLogger.GetEnumName(speakerSelection1));
                        if (speakerSelection1 == SoundTvOutputRoute.SpdifWithHpBypass)
                        {
                            Singleton<DataProvider>.GetInstance().UpdateSpeaker(8);
                        }
                        const int speakerColumnDefine = 1;
                        LazyDataCommandTask.InsertDataUpdateCommand(new DataCommandArgs(DataCommand.UpdateSpeakerList, speakerColumnDefine.ToString()));
                        return true;
                    }
                case VconfKey.ShowSymphoney:
                    {
                        // This case and the EarJack case only queue a speaker-list refresh, with
                        // column arguments "8" and "13". The stored value is not read.
                        const int speakerColumnDefine = 8;
                        LazyDataCommandTask.InsertDataUpdateCommand(new DataCommandArgs(DataCommand.UpdateSpeakerList, speakerColumnDefine.ToString()));
                        return true;
                    }
                case VconfKey.EarJack:
                    {
                        const int speakerColumnDefine = 13;
                        LazyDataCommandTask.InsertDataUpdateCommand(new DataCommandArgs(DataCommand.UpdateSpeakerList, speakerColumnDefine.ToString()));
                        return true;
                    }
                case VconfKey.SleepTimer:
                    {
                        FSLogger.InfoC("%s1", CurrentState.CurrentPageMenuID);
                        // Refreshes the current page only if "sleeptimer" is on it, one level
                        // below it, or among the accessibility shortcuts.
                        // UpdatePageForRelatedItems ignores an empty page ID.
                        UpdatePageForRelatedItems(new List<string> { "sleeptimer" }, CurrentState.CurrentPageMenuID);
                        return true;
                    }
                case VconfKey.EditSLZ:
                    {
                        // Acts only on the sign-language zoom settings page or the two shortcut
                        // popup pages. On any other page nothing happens, but the key is still
                        // claimed.
                        string currentPageId = CurrentState.CurrentPageMenuID;
                        FSLogger.InfoC("%s1", currentPageId);
                        if (currentPageId == "sign-language-zoom-settings")
                        {
                            LazyDataCommandTask.InsertDataUpdateCommand(
                                new DataCommandArgs(DataCommand.UpdatePageData, currentPageId));
                        }
                        else if (currentPageId == "accessibility-shortcuts-menu" || currentPageId == "accessibility-shortcuts-menu-disabletv")
                        {
                            Singleton<ShortcutController>.GetInstance().UpdateAll(ShortcutUpdateType.Accessibility);
                        }
                        return true;
                    }
                case VconfKey.FocusZoom:
                    {
                        // Only sends SetFocusZoom; the key's value is not read here.
                        Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.SetFocusZoom);
                        return true;
                    }
                case VconfKey.AutoClockType:
                    {
                        // Refreshes only the time setup page. Because the case ends in break
                        // rather than return true, the key is then also passed to the all-status
                        // handler, which just logs it.
                        string currentPageId = CurrentState.CurrentPageMenuID;
                        FSLogger.InfoC("%s1", currentPageId);
                        if (currentPageId == "setuptime")
                        {
                            LazyDataCommandTask.InsertDataUpdateCommand(
                                new DataCommandArgs(DataCommand.UpdatePageData, currentPageId));
                        }
                        break;
                    }
                case VconfKey.SoundsensorFlag:
                case VconfKey.VoicePassthru:
                case VconfKey.VoicePassthruStatus:
                case VconfKey.PassthruMicStatus:
                case VconfKey.PassthruConnect:
                    {
                        // Any of these five keys refreshes the current page when it is one of the
                        // three voice-related pages listed.
                        string currentPageId = CurrentState.CurrentPageMenuID;
                        FSLogger.InfoC("%s1", currentPageId);
                        if (currentPageId == "smartfeature" ||
                            currentPageId == "general-voice" ||
                            currentPageId == "general-voice-onboarding")
                        {
                            LazyDataCommandTask.InsertDataUpdateCommand(
                                new DataCommandArgs(DataCommand.UpdatePageData, currentPageId));
                        }
                        break;
                    }
                case VconfKey.HdmiAudioFormat:
                case VconfKey.AcmAudioFormat:
                case VconfKey.ReceiverEarc:
                    {
                        // The three audio format keys refresh only the expert sound settings page,
                        // and only when it is the current page.
                        string currentPageId = CurrentState.CurrentPageMenuID;
                        FSLogger.InfoC("%s1", currentPageId);
                        if (currentPageId == "sound-expert-settings")
                        {
                            LazyDataCommandTask.InsertDataUpdateCommand(
                                new DataCommandArgs(DataCommand.UpdatePageData, currentPageId));
                        }
                        break;
                    }
                case VconfKey.VoiceAppStatus:
                    {
                        // Resets the auto-hide time from the timeout for the current page. The
                        // key's value is not read.
                        CurrentState.SetAutoHideTime(TimerUtil.GetItemTimeOut(CurrentState.CurrentPageMenuID));
                        break;
                    }
                case VconfKey.MenuRefresh:
                    {
                        // The value selects one of the MENU_NEXT_ACTION branches. For example,
                        // 100004 refreshes only if one of the four sound pages is current. Only
                        // the demo branch writes MENU_NEXT_ACTION_DEFAULT back; other actions
                        // leave the value as it is. If that reset raises a notification, it
                        // returns at the first check.
                        int nextAction = Vconf.KeynodeGetInt(ref keyNode);
                        FSLogger.InfoC("value %d1", nextAction);
                        if (nextAction == MENU_NEXT_ACTION_DEFAULT)
                        {
                            return true;
                        }
                        else if (nextAction == MENU_NEXT_ACTION_UPDATE_NETWORK_PAGE_DATA)
                        {
                            string currentPageId = CurrentState.CurrentPageMenuID;
                            FSLogger.InfoC("%s1", currentPageId);
                            if (currentPageId == "network")
                            {
                                LazyDataCommandTask.InsertDataUpdateCommand(
                                    new DataCommandArgs(DataCommand.UpdatePageData, currentPageId));
                            }
                        }
                        else if (nextAction == MENU_NEXT_ACTION_UPDATE_DEMO_UPDATE_ITEM)
                        {
                            FSLogger.InfoC("update demo case");
                            // If the tools menu is showing, it is rebuilt at once with the demo
                            // update item, focus is cleared, and the view becomes full screen from
                            // tools. Otherwise the menu is destroyed and that item is stored as
                            // its pre-focused item.
                            if (ToolsMenuView.Instance.bToolsMenuShowing)
                            {
                                ToolsMenuView.Instance.Destroy();
                                Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ShowToolsMenu, "tools-demo-update");
                                FocusManager.Instance.ClearFocus();
                                CurrentState.CurrentView = AppView.View_FullScreenAppFromTools;
                            }
                            else
                            {
                                ToolsMenuView.Instance.Destroy();
                                ToolsMenuView.Instance.SetToolsMenuViewPreFocusedItem("tools-demo-update");
                            }

                            // Resets the key, so each demo request is acted on once.
                            Vconf.SetInt("db/menu/refresh_menu", MENU_NEXT_ACTION_DEFAULT);
                        }
                        else if (nextAction == MENU_NEXT_ACTION_UPDATE_SOUND_PAGE_DATA)
                        {
                            string currentPageId = CurrentState.CurrentPageMenuID;
                            FSLogger.InfoC("%s1", currentPageId);
                            if (currentPageId == "sound" || currentPageId == "external-sound-mode" || currentPageId == "sound-mode"
                                || currentPageId == "sound-expert-settings")
                            {
                                LazyDataCommandTask.InsertDataUpdateCommand(
                                    new DataCommandArgs(DataCommand.UpdatePageData, currentPageId));
                            }
                        }
                        else if (nextAction == MENU_NEXT_ACTION_UPDATE_ACCESSIBILITY_PAGE_DATA)
                        {
                            // Same page rules as PowerState state 1: refresh the accessibility
                            // page, or update the shortcuts on either popup page.
                            string currentPageId = CurrentState.CurrentPageMenuID;
                            FSLogger.InfoC("%s1", currentPageId);
                            if (currentPageId == "accessibility")
                            {
                                LazyDataCommandTask.InsertDataUpdateCommand(
                                    new DataCommandArgs(DataCommand.UpdatePageData, currentPageId));
                            }
                            else if (currentPageId == "accessibility-shortcuts-menu" || currentPageId == "accessibility-shortcuts-menu-disabletv")
                            {
                                Singleton<ShortcutController>.GetInstance().UpdateAll(ShortcutUpdateType.Accessibility);
                            }
                        }
                        else if (nextAction == MENU_NEXT_ACTION_UPDATE_ADAPTIVE_SOUND_PAGE_DATA)
                        {
                            string currentPageId = CurrentState.CurrentPageMenuID;
                            FSLogger.InfoC("%s1", currentPageId);
                            if (currentPageId == "adaptive-sound-settings")
                            {
                                LazyDataCommandTask.InsertDataUpdateCommand(
                                    new DataCommandArgs(DataCommand.UpdatePageData, currentPageId));
                            }
                        }
                        else if (nextAction == MENU_NEXT_ACTION_UPDATE_GAME_PICTURE_PAGE_DATA)
                        {
                            string currentPageId = CurrentState.CurrentPageMenuID;
                            FSLogger.InfoC("%s1", currentPageId);
                            // Refreshes only when one of the two game picture pages is current.
                            if (currentPageId == "game-mode-setting" ||
                                currentPageId == "game-picture-expert")
                            {
                                LazyDataCommandTask.InsertDataUpdateCommand(
                                    new DataCommandArgs(DataCommand.UpdatePageData, currentPageId));
                            }
                        }
                        else if (nextAction == MENU_NEXT_ACTION_UPDATE_CAPTION_PAGE_DATA)
                        {
                            string currentPageId = CurrentState.CurrentPageMenuID;
                            FSLogger.InfoC("%s1", currentPageId);
                            // The caption action covers the accessibility and caption pages, and
                            // the shortcut popup pages through ShortcutController.
                            if (currentPageId == "accessibility" ||
                                currentPageId == "caption")
                            {
                                LazyDataCommandTask.InsertDataUpdateCommand(
                                    new DataCommandArgs(DataCommand.UpdatePageData, currentPageId));
                            }
                            else if (currentPageId == "accessibility-shortcuts-menu" || currentPageId == "accessibility-shortcuts-menu-disabletv")
                            {
                                Singleton<ShortcutController>.GetInstance().UpdateAll(ShortcutUpdateType.Accessibility);
                            }
                        }
                        else
                        {
                            // An unlisted value is only logged and still claimed with true.
                            FSLogger.InfoC("value not register");
                        }
                        return true;
                    }
                case VconfKey.ActiveAvatar:
                    {
                        // Acts only when the ProductUtil flag is set and the avatar is not forced
                        // to show. The check-active state is then cleared and the avatar event is
                        // sent for "mainmenu". The case ends in break, so the all-status handler
                        // also receives the key and logs it.
                        if (ProductUtil.FlagQuavilorTV() && !AvatarUtil.GetForceShowAvatar())
                        {
                            AvatarUtil.SetCheckActive(false);

                            Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ActiveAvatar, "mainmenu");
                        }
                        break;
                    }
                case VconfKey.UGTimeOutNotification:
                    {
                        // Any value other than "Default" hides the window and writes "Default"
                        // back. A notification from that write reads "Default" and does nothing,
                        // so each request hides the menu once.
                        var slz = Vconf.GetString(VconfMap[VconfKey.UGTimeOutNotification]);
                        FSLogger.Info("ug " + slz);
                        if (slz != "Default")
                        {
                            FSLogger.Info("exit menu");
                            CurrentState.SetWindowVisible(false, true);
                            Vconf.SetString(VconfMap[VconfKey.UGTimeOutNotification], "Default");
                        }
                        return true;
                    }
                default:
                    {
                        FSLogger.Info("Ignore " + notifyName.ToString());
                        break;
                    }
            }
            return false;
        }

        /// <summary>
        /// Callback for every subscribed key. The node pointer is copied into a VconfKeyNode, and
        /// the node's name is matched against the VconfMap values to recover its VconfKey.
        /// Exceptions from either handler, or from First when no path matches, are caught here and
        /// only their message is logged.
        /// </summary>
        private void OnVconfChange(IntPtr node, IntPtr userData)
        {
            try
            {
                VconfKeyNode keyNode = Marshal.PtrToStructure<VconfKeyNode>(node);

                string node_name = Vconf.KeynodeGetName(ref keyNode);
                FSLogger.InfoC("OnVconfChange name" + node_name);
                VconfKey notifyName = VconfMap.First(x => x.Value == node_name).Key;
                FSLogger.InfoC("OnVconfChange notifyName" + notifyName.ToString());

                // The resume-only handler runs only in resume mode. A true result ends the
                // notification; otherwise the all-status handler runs as well.
                if (CurrentState.CurrentMode == AppStatus.ContextManager_Resume)
                {
                    if (VconfChangedForOnlyResumeStatus(notifyName, keyNode))
                    {
                        return;
                    }
                }

                VconfChangedForAllStatus(notifyName, keyNode);
            }
            catch (Exception e)
            {
                FSLogger.ErrorC(e.Message);
            }
        }


        /// <summary>
        /// Returns true only when the tile for strMenuID has a ParentMenuID equal to currentMenuId,
        /// so only a direct parent matches. An empty page ID returns false, and so does a missing
        /// tile, whose ?. access yields a null parent.
        /// </summary>
        private bool CheckItemAtCurPage(String strMenuID, string currentMenuId)
        {
            FSLogger.InfoC("currentMenuId %s1", currentMenuId);

            if (string.IsNullOrEmpty(currentMenuId))
            {
                FSLogger.ErrorC("Error page ID.");
                return false;
            }

            string strParentID = Singleton<DataManager>.GetInstance().GetTile(strMenuID)?.ParentMenuID;
            FSLogger.InfoC("strParentID %s1", strParentID);
            if (currentMenuId == strParentID)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Refreshes the page on screen when any ID in items belongs to it. The shortcut popup
        /// pages get a shortcut update; any other page gets a queued UpdatePageData for
        /// currentMenuId. An empty page ID returns before any check.
        /// </summary>
        private void UpdatePageForRelatedItems(List<string> items, string currentMenuId)
        {
            if (string.IsNullOrEmpty(currentMenuId))
            {
                return;
            }
            FSLogger.Info("start currentMenuId " + currentMenuId);
            if (IfChildExistInArray(items, currentMenuId))
            {
                FSLogger.InfoC("update " + currentMenuId);
                if (currentMenuId == "accessibility-shortcuts-menu" || currentMenuId == "accessibility-shortcuts-menu-disabletv")
                {
                    Singleton<ShortcutController>.GetInstance().UpdateAll(ShortcutUpdateType.Accessibility);
                }
                else
                {
                    LazyDataCommandTask.InsertDataUpdateCommand(
                        new DataCommandArgs(DataCommand.UpdatePageData, currentMenuId));
                }
            }

            FSLogger.Info("end currentMenuId " + currentMenuId);
        }

        private bool IfChildExistInArray(List<string> items, string currentMenuId)
        {
            FSLogger.Info("currentMenuId " + currentMenuId);
            // Returns false in the three tools views, so nothing refreshes there whatever the
            // items are. Otherwise the two shortcut popup pages use the accessibility list and
            // every other page uses the menu tree.
            if (CurrentState.CurrentView == AppView.View_Tools
                    || CurrentState.CurrentView == AppView.View_ToolsPopup
                    || CurrentState.CurrentView == AppView.View_FullScreenAppFromTools)
            {
                FSLogger.Info("no need to update for tools");
                return false;
            }
            if (currentMenuId == "accessibility-shortcuts-menu" || currentMenuId == "accessibility-shortcuts-menu-disabletv")
            {
                return IfChildExistInArrayForAccessibilityPopup(items, currentMenuId);
            }
            else
            {
                return IfChildExistInArrayForMenu(items, currentMenuId);
            }
        }

        private bool IfChildExistInArrayForAccessibilityPopup(List<string> items, string currentMenuId)
        {
            FSLogger.Info("currentMenuId " + currentMenuId);
            // A null or empty accessibility list means nothing can match, so the method returns
            // false.
            var accMenuIDList = Singleton<ShortcutController>.GetInstance().GetAccessibilityIDList();
            if (accMenuIDList == null || accMenuIDList.Count <= 0)
            {
                FSLogger.ErrorC("empty children list for " + currentMenuId);
                return false;
            }

            // Each item gets the "acc_" prefix before lookup, for example "sleeptimer" becomes
            // "acc_sleeptimer". Find returns the first prefixed ID in the list, or null when none
            // is present.
            var accItems = items.Select(x => "acc_" + x.ToString()).ToList().Find(x => accMenuIDList.Contains(x));
            if (!string.IsNullOrEmpty(accItems))
            {
                FSLogger.Info("Find " + accItems.ToString());
                return true;
            }

            return false;
        }

        private bool IfChildExistInArrayForMenu(List<string> items, string currentMenuId)
        {
            // The keys of the children-order map are the IDs of the page's direct children. A null
            // or empty map returns false.
            Dictionary<string, int> childrenOrder = Singleton<DataManager>.GetInstance().GetChildrenOrder(currentMenuId);
            if (childrenOrder == null || childrenOrder.Count <= 0)
            {
                FSLogger.ErrorC("empty children list for " + currentMenuId);
                return false;
            }

            // Direct children are checked first. For example, with items ["sleeptimer"], a page
            // whose children include "sleeptimer" matches here.
            var itemFind = items.Find(id => childrenOrder.ContainsKey(id));
            if (!string.IsNullOrEmpty(itemFind))
            {
                FSLogger.Info("Find " + itemFind.ToString());
                return true;
            }

            FSLogger.Info("start to check parentid");
            // Then one level deeper: an item counts if its parent ID is a child of the current
            // page. For example, item X with parent P matches when P is listed under the page.
            // Items two or more levels down do not match.
            foreach (var item in items)
            {
                var parentID = Singleton<DataManager>.GetInstance().GetParentIDViaMenuID(item);
                if (!string.IsNullOrEmpty(parentID) && childrenOrder.ContainsKey(parentID))
                {
                    FSLogger.Info("Find parentID " + parentID + " for " + item);
                    return true;
                }
            }


            return false;
        }

        public string GetAssistantAppid()
        {
            string str = DEFAULT_ASSISTANT_APPID;

            // The stored default assistant ID is returned as it is, unless it is empty or
            // "org.tizen.voice-app". In those two cases DEFAULT_ASSISTANT_APPID is returned
            // instead.
            str = Vconf.GetString("db/multi-assistant/default_assistant_appid");
            FSLogger.InfoC("%s1", str);

            if (str == "org.tizen.voice-app" || str == string.Empty)
            {
                str = DEFAULT_ASSISTANT_APPID;
                return str;
            }
            return str;
        }
    }
}
