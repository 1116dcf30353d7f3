/*
 * Decides whether the sound mode menu can open and, when it cannot, shows a message box saying
 * why. ShowDisableInfomation checks in a fixed order and stops at the first case that applies: the
 * B2B menu OSD check, the optional game sound mode check, the caller's enable flag, the speaker
 * route, then the Avoc sound mode. FlagExternalSpeaker splits output routes into external and TV
 * speakers, and the menu item uses the same split. UpdateAiSoundStatus refreshes the static
 * AIStatus that SoundModeElement reads.
 */
using System.Collections.Generic;
using Tizen.TV.Multimedia;
using Tizen.TV.System;
using Tizen.TV.Service.CoBA.Common;
using static Tizen.TV.Service.CoBA.BPI.MessageBox;
using static Tizen.TV.System.Avoc.Avocd;
using static Tizen.TV.System.Avoc.LibavocEnum;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class SoundModeCommon
    {
        public enum MessageType
        {
            SpearkerUnavailable,
            FunctionUnavailable,
            SoundModeUnavailable,
        }

        /// <summary>
        /// Shared by all callers; only UpdateAiSoundStatus writes it, and SoundModeElement reads it
        /// when it builds its menu item and UI data.
        /// </summary>
        public static bool AIStatus { get; set; }

        /// <summary>
        /// Show disable message when menu(op2/op3) click
        /// </summary>
        /// <returns>is menu disable</returns>
        public static bool ShowDisableInfomation(bool flagEnable, bool flagGameSoundMode = false)
        {
            // Returns true whenever a message box was shown, so the caller must not open the menu.
            // It returns false only when flagEnable is true and the game sound mode check did not
            // fire.
            FSLogger.ErrorC($"ShowDisableInfomation,flagEnable:{flagEnable},flagGameSoundMode:{flagGameSoundMode}");

            if (CompSettingCommon.IsB2BMenuOSDDisabled())
            {
                CompSettingCommon.ShowDisableMessage();
                return true;
            }

            SoundTvOutputRoute speakerSelection = SoundTvOutputRoute.ALL_SPEAKER;
            // ALL_SPEAKER stays as the route if the call leaves the ref argument unchanged.
            Audio.SoundManagerGetSpeakerSelection(ref speakerSelection);
            FSLogger.DebugC($"speakerSelection: {FSLogger.GetEnumName(speakerSelection)}");
            // This runs before the flagEnable test, so a disabled game sound mode menu blocks the
            // item even when the caller reports it as enabled. External routes check the external
            // sound mode item; all other routes check the TV sound mode item.
            if (flagGameSoundMode)
            {
                Tizen.TV.Service.Settings.Settings.GetItemEnable(CompSettingEnableChecker.SOUND_MODE_MENU_ID, out bool tvSoundModeEnable);
                Tizen.TV.Service.Settings.Settings.GetItemEnable(CompSettingEnableChecker.EXTERNAL_SOUND_MODE_MENU_ID, out bool externalSpeakerEnable);
                FSLogger.ErrorC($"ShowDisableInfomation,soundEnable:{tvSoundModeEnable},eSoundEnable:{externalSpeakerEnable}");
                if ((SoundModeCommon.FlagExternalSpeaker(speakerSelection) && !externalSpeakerEnable)
                    || (SoundModeCommon.FlagExternalSpeaker(speakerSelection) == false && !tvSoundModeEnable))
                {
                    return ShowErrorInfomation();
                }
            }

            if (flagEnable)
            {
                return false;
            }

            // Every route except the enum's zero value gets the speaker message, so the sound mode
            // query below runs only for that route.
            if (speakerSelection != default(SoundTvOutputRoute))
            {
                ShowErrorInfomation(SoundModeCommon.MessageType.SpearkerUnavailable);
                return true;
            }

            // A successful query (return 0) with a non custom mode gives the sound mode message. A
            // failed query or a custom mode falls through to the function message.
            using (new CheckDeadlock("AvocGetSoundMode"))
                if (AvocGetSoundMode(out AvocAudioSoundModee currentSoundMode, AvocSaveTypee.AUDIO_SAVE_TYPE_NORMAL) == 0 && currentSoundMode != AvocAudioSoundModee.AVOC_SOUNDMODE_CUSTOM)
                {
                    ShowErrorInfomation(SoundModeCommon.MessageType.SoundModeUnavailable);
                    return true;
                }

            ShowErrorInfomation(SoundModeCommon.MessageType.FunctionUnavailable);
            return true;
        }

        public static void ShowErrorInfomation(SoundModeCommon.MessageType type)
        {
            List<Button> buttons = new List<Button>()
            {
                // OK
                new Button(ResourceSoundMode.Text(ResourceSoundMode.TextType.Button_OK), null)
            };
            CompSettingCommon.ShowMessageBox(ContentsText(type), buttons, null);
        }

        private static bool ShowErrorInfomation()
        {
            // The template's three format arguments are filled in order with the sound title, the
            // picture option text and the One_Connect_Speaker text.
            string message = ResourcePictureMode.Text(ResourcePictureMode.TextType.Message_SSH);
            message = string.Format(message,
                ResourceSoundMode.Text(ResourceSoundMode.TextType.Title),
                ResourcePictureMode.Text(ResourcePictureMode.TextType.Picture_Option),
                ResourcePictureMode.Text(ResourcePictureMode.TextType.One_Connect_Speaker));

            List<Button> buttons = new List<Button>()
            {
                // OK
                new Button(ResourceSoundMode.Text(ResourceSoundMode.TextType.Button_OK), null)
            };
            CompSettingCommon.ShowMessageBox(message, buttons, null);

            // Always true, so ShowDisableInfomation can return this call directly.
            return true;
        }

        private static string ContentsText(SoundModeCommon.MessageType type)
        {
            switch (type)
            {
                case SoundModeCommon.MessageType.SoundModeUnavailable:
                    return ResourceSoundMode.Text(ResourceSoundMode.TextType.Message_SSA);
                case SoundModeCommon.MessageType.SpearkerUnavailable:
                    return ResourceSoundMode.Text(ResourceSoundMode.TextType.Message_SSM);
                case SoundModeCommon.MessageType.FunctionUnavailable:
                    return ResourceSoundMode.Text(ResourceSoundMode.TextType.Message_OCS);
                default:
                    return "";
            }
        }

        public static void UpdateAiSoundStatus()
        {
            // The AVA flag takes priority: a value of 1 sets AIStatus without asking Avoc. A
            // failed read or any other value falls through to the scene based query.
            if (Vconf.GetInt("db/aisound-app/ava_onoff_flag", out int aiSoundFlag) != 0)
            {
                FSLogger.InfoC("Get db/aisound-app/ava_onoff_flag falied");
            }
            else
            {
                if (aiSoundFlag == 1)
                {
                    FSLogger.InfoC("AVA On");
                    AIStatus = true;
                    return;
                }
            }

            using (new CheckDeadlock("AvocGetAiAudioSceneBased"))
            {
                try
                {
                    int ai_audio_scene_based_enable = 0;
                    if (AvocGetAiAudioSceneBased(out ai_audio_scene_based_enable) != 0)
                    {
                        FSLogger.ErrorC("AvocGetAiAudioSceneBased failed");
                    }
                    FSLogger.DebugC("AvocGetAiAudioSceneBased: %d1", ai_audio_scene_based_enable);
                    // A failed call is only logged and the value is still tested here. Only 1
                    // counts as on; any other value, or an exception, ends at AIStatus = false.
                    if (ai_audio_scene_based_enable == 1)
                    {
                        AIStatus = true;
                        return;
                    }
                }
                catch (global::System.Exception e)
                {
                    FSLogger.Exception(e);
                }
            }
            AIStatus = false;
        }


        public static bool FlagExternalSpeaker(SoundTvOutputRoute speakerSelection)
        {
            // Routes 1 to 4 and 8 to 10, inclusive, count as external. For example, 3 and 9 give
            // true, while 0, 5 to 7 and 11 give false.
            int route = (int)speakerSelection;
            if ((route >= 1 && route <= 4) || (route >= 8 && route <= 10))
            {
                return true;
            }
            return false;
        }
    }
}
