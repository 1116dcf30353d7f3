/*
 * Decides whether the game mode setting may open and whether auto game mode applies to the current
 * input. ShowDisableInfomation checks service readiness and the enable checker first, then the
 * live source and picture mode. Otherwise it picks a reason message from the source list and the
 * cloud game check and shows it with an OK button, returning true whenever it showed a message.
 * FlagSupportAutoMode combines a config integer with the current HDMI source and the lazily cached
 * port settings from IsSupportHdbtSource and HdbtPortNumber. All state is static, so the cached
 * values are shared by every caller.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.System.Avoc;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Service.CoBA.BPI;
using static Tizen.TV.Service.CoBA.BPI.MessageBox;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.Settings;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class GameModeCommon
    {
        /// <summary>
        /// Sources counted as external devices; when the current source is not in this list, the
        /// disable dialog names the source as unsupported instead of giving the generic reason.
        /// </summary>
        static readonly List<Source> ExternalDeviceSupportSourceList = new List<Source>
        {
            Source.PC,
            Source.HDMI1,
            Source.HDMI2,
            Source.HDMI3,
            Source.HDMI4,
            Source.HDMI5,
            Source.HDMI6,
            Source.HDMI7,
            Source.HDMI8,
            Source.DISPLAY_PORT_1
        };

        /// <summary>
        /// Returns true only when the instant game mode query succeeds and reports
        /// GAME_MODE_STREAMING; a failed query, any other mode or an exception all give false, so
        /// errors fall back to the other messages.
        /// </summary>
        static bool IsCloudGame()
        {
            using (CheckDeadlock checkDeadlock = new CheckDeadlock("CurrentGameMode"))
            {
                try
                {
                    LibavocEnum.AvocGameModee gameMode = LibavocEnum.AvocGameModee.GAME_MODE_OFF;
                    if (Avocd.AvocGetGameMode(LibavocEnum.AvocSaveTypee.SAVE_INSTANT, out gameMode) is var returnValue && returnValue == (int)LibavocEnum.AvocErrore.AVOC_ERROR_NONE)
                    {
                        if (gameMode == LibavocEnum.AvocGameModee.GAME_MODE_STREAMING)
                        {
                            return true;
                        }
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e, nameof(IsCloudGame));
                }
                return false;
            }
        }

        /// <summary>
        /// Looks up CompSettingCommon.CurrentSource() in the external device list; for example
        /// DISPLAY_PORT_1 gives true, while any source not listed gives false.
        /// </summary>
        static bool IsCurrentSourceExternalDevice()
        {
            if (ExternalDeviceSupportSourceList.Contains(CompSettingCommon.CurrentSource()))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true when a message was shown and the caller must stop, and false only when the
        /// service is ready and the enable checker reports game mode enabled.
        /// </summary>
        public static bool ShowDisableInfomation()
        {
            if (Settings.FlagServiceReady())
            {
                // If FlagMenuEnable fails or reports disabled, control falls through to the
                // picture mode and source checks below rather than returning.
                if (Singleton< CompSettingEnableChecker >.GetInstance().FlagMenuEnable(CompSettingEnableChecker.GAME_MODE, out bool gameMode) && gameMode)
                {
                    return false;
                }
            }
            else
            {
                CompSettingCommon.ShowDisableMessage();
                return true;
            }

            // Any exception in this block is logged and control continues to the source-based
            // message, so a failed query still ends in a dialog.
            try
            {
                using (CheckDeadlock checkDeadlock = new CheckDeadlock("Check See Color"))
                {
                    Source currentSource = Source.INVALID;

                    IServiceUtility serviceUtility = TVServiceAPI.Instance().CreateServiceUtility();
                    bool terminated = false;
                    // The source control is only created when the TV service is not terminated;
                    // otherwise currentSource keeps its INVALID starting value.
                    serviceUtility.IsTvsTerminated(ref terminated);
                    if (!terminated)
                    {
                        using (ISourceControl sourceControl = TVServiceAPI.Instance().CreateSourceControl(Profile.TV, 0))
                        {
                            sourceControl.GetCurrentSourceInfo(ref currentSource);
                        }
                    }
                    FSLogger.DebugC("currentSource: " + FSLogger.GetEnumName(currentSource));
                    // A source value of 0 skips the picture mode check entirely.
                    if ((int)currentSource != 0)
                    {
                        LibavocEnum.AvocPictureModee avocPictureMode = 0;
                        PictureModeCommon.GetCurrentPictureMode(out avocPictureMode);
                        FSLogger.DebugC("avocPictureMode: " + FSLogger.GetEnumName(avocPictureMode));
                        // MODE_IN_THE_BOX shows the shared disable message and returns before the
                        // source-specific dialog is built.
                        if (avocPictureMode == LibavocEnum.AvocPictureModee.MODE_IN_THE_BOX)
                        {
                            CompSettingCommon.ShowDisableMessage();
                            return true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }

            // The generic reason is replaced in priority order: an unsupported source wins over
            // cloud gaming, which is only checked for sources in the external list.
            string messageResource = ResourceGameMode.Text(ResourceGameMode.TextType.GAME_MODE_SETTING_DISABLE_STRING);
            if (!IsCurrentSourceExternalDevice())
            {
                messageResource = ResourceGameMode.Text(ResourceGameMode.TextType.SOURCE_NOT_SUPPORTED);
            }
            else if (IsCloudGame())
            {
                messageResource = ResourceGameMode.Text(ResourceGameMode.TextType.CLOUD_GAME_SOURCE_NOT_SUPPORTED);
            }

            List<MessageBox.Button> buttons = new List<MessageBox.Button>
            {
                new MessageBox.Button(ResourceGameMode.Text(ResourceGameMode.TextType.OK_BUTTON), null)
            };
            // The dialog is shown with one OK button whose action is null, and the method then
            // reports true.
            CompSettingCommon.ShowMessageBox(messageResource, buttons, null);
            return true;
        }

        /// <summary>
        /// Returns true only when the GameMode config integer reads successfully, is nonzero, and
        /// the current source is HDMI1 to HDMI8 but not the port given by the Hdbt settings; for
        /// example with source HDMI3, Hdbt support on and port 3 it returns false, while HDMI2 in
        /// the same setup returns true.
        /// </summary>
        public static bool FlagSupportAutoMode()
        {
            if (!FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.GameMode, out var gameModeString))
            {
                FSLogger.DebugC("Get IntKey.GameMode is failed");
                return false;
            }

            FSLogger.DebugC("gameMode, 0 do not support Auto, 1,2,3 support Auto: " + gameModeString);
            if (gameModeString == 0)
            {
                return false;
            }

            try
            {
                var source = CompSettingCommon.CurrentSource();
                // PC, DISPLAY_PORT_1 and all other non-HDMI sources hit the default case and
                // return false.
                switch (source)
                {
                    case Source.HDMI1:
                        if (IsSupportHdbtSource && HdbtPortNumber == 1)
                        {
                            FSLogger.InfoC("IsSupportHdbtSource && HdbtPortNumber == 1");
                            return false;
                        }
                        return true;

                    case Source.HDMI2:
                        if (IsSupportHdbtSource && HdbtPortNumber == 2)
                        {
                            FSLogger.InfoC("IsSupportHdbtSource && HdbtPortNumber == 2");
                            return false;
                        }
                        return true;

                    case Source.HDMI3:
                        if (IsSupportHdbtSource && HdbtPortNumber == 3)
                        {
                            FSLogger.InfoC("IsSupportHdbtSource && HdbtPortNumber == 3");
                            return false;
                        }
                        return true;

                    case Source.HDMI4:
                        if (IsSupportHdbtSource && HdbtPortNumber == 4)
                        {
                            FSLogger.InfoC("IsSupportHdbtSource && HdbtPortNumber == 4");
                            return false;
                        }
                        return true;

                    case Source.HDMI5:
                        if (IsSupportHdbtSource && HdbtPortNumber == 5)
                        {
                            FSLogger.InfoC("IsSupportHdbtSource && HdbtPortNumber == 5");
                            return false;
                        }
                        return true;

                    case Source.HDMI6:
                        if (IsSupportHdbtSource && HdbtPortNumber == 6)
                        {
                            FSLogger.InfoC("IsSupportHdbtSource && HdbtPortNumber == 6");
                            return false;
                        }
                        return true;

                    case Source.HDMI7:
                        if (IsSupportHdbtSource && HdbtPortNumber == 7)
                        {
                            FSLogger.InfoC("IsSupportHdbtSource && HdbtPortNumber == 7");
                            return false;
                        }
                        return true;

                    case Source.HDMI8:
                        if (IsSupportHdbtSource && HdbtPortNumber == 8)
                        {
                            FSLogger.InfoC("IsSupportHdbtSource && HdbtPortNumber == 8");
                            return false;
                        }
                        return true;

                    default:
                        return false;
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
            return false;
        }

        /// <summary>
        /// Reads the hdbt_source_support boolean once and caches it in isSupportHdbtSource; if the
        /// read throws, the cache stays null, false is returned and the next call tries again.
        /// </summary>
        public static bool IsSupportHdbtSource
        {
            get
            {
                try
                {
                    isSupportHdbtSource ??= Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/hdbt_source_support");

                    FSLogger.ErrorC("isSupportHdbtSource: " + (isSupportHdbtSource == true ? "T" : "F"));
                    return (bool)isSupportHdbtSource;
                }
                catch (Exception e)
                {
                    FSLogger.Error(e);
                }
                return false;
            }
        }

        static bool? isSupportHdbtSource = null;

        /// <summary>
        /// Reads the hdmi_port_for_hdbt integer once and caches it; on an exception it returns -1
        /// and retries on the next call, and -1 matches no HDMI case in FlagSupportAutoMode, so
        /// that case then returns true.
        /// </summary>
        public static int HdbtPortNumber
        {
            get
            {
                try
                {
                    hdbtPortNumber ??= Tizen.TV.System.Config.system_info.GetCustomInt("com.quavilor/featureconf/hdmi_port_for_hdbt");

                    FSLogger.ErrorC("hdbtPortNumber: " + ((int)(hdbtPortNumber ?? -1)));
                    return (int)hdbtPortNumber;
                }
                catch (Exception e)
                {
                    FSLogger.Error(e);
                }

                return -1;
            }
        }

        static int? hdbtPortNumber = null;
    }
}
