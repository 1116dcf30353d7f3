/*
 * Builds the UI data for one game mode accelerator entry that holds a single
 * GameModeSettingMenuItem. Update regenerates UIJson before handing off to the base class. UIData
 * assembles that JSON from a title chosen by GenerateTitle, the dim flag and, for the SETTING_MENU
 * type only, the game boost state. GenerateTitle in turn relies on IsVRRInput and
 * IsAMDGraphicCard, each of which queries Avocd.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System.Avoc;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    internal sealed class GameModeElement : SettingAcceleratorElementBase
    {
        ResourceGameMode.UIType uiType;

        /// <summary>
        /// True when the element is disabled; the constructor and UpdateEnable keep it as the
        /// inverse of the enable flag.
        /// </summary>
        bool flagDim = false;

        public GameModeElement(Component parent, ResourceGameMode.UIType type, bool enable) : base(parent)
        {
            Menu = new List<MenuItem>
            {
                new GameModeSettingMenuItem(this, enable)
            };
            uiType = type;
            flagDim = !enable;

            // Example: a parent with ID Game and type SETTING_MENU gives Game@SETTING_MENU, while
            // a null parent gives @SETTING_MENU.
            ElementID = parent?.ID + "@" + type.ToString();
        }

        public override void Update()
        {
            UIJson = UIData();
            base.Update();
        }

        /// <summary>
        /// Only changes the menu and the dim flag; the new state reaches UIJson at the next Update.
        /// </summary>
        public override void UpdateEnable(bool enable)
        {
            UpdateMenu(enable);
            flagDim = !enable;
        }

        string UIData()
        {
          ResourceGameMode.InputData input = new ResourceGameMode.InputData();
          input.title = GenerateTitle();
          input.uiType = uiType;
          // Every other UI type passes false for the boost argument.
          switch (uiType)
          {
            case ResourceGameMode.UIType.SETTING_MENU:
            {
              return ResourceGameMode.Data(input, flagDim, FlagGameModeBoost());
            }
          }

          return ResourceGameMode.Data(input, flagDim, false);
        }

        /// <summary>
        /// Uses a FreeSync label only when the free_sync_support config is nonzero, the input
        /// carries VRR and the graphics card check passes; for example config 2 in that case gives
        /// COM_MTR_SID_CAJUN_FREESYNC_P. A VRR input on another card gets the adaptive sync label
        /// only if that feature flag is set, and every remaining case falls back to the game mode
        /// title.
        /// </summary>
        string GenerateTitle()
        {
            int freeSyncSupport = Tizen.TV.System.Config.system_info.GetCustomInt("com.quavilor/featureconf/setting.menuitem.game.free_sync_support");
            if (freeSyncSupport != 0 && IsVRRInput())
            {
                if(IsAMDGraphicCard())
                {
                    switch(freeSyncSupport)
                    {
                        case 1:
                            return ResourceSettingHelper.Text("COM_MTR_SID_FREESYNC");
                        case 2:
                            return ResourceSettingHelper.Text("COM_MTR_SID_CAJUN_FREESYNC_P");
                        case 3:
                            return ResourceSettingHelper.Text("COM_MTR_SID_CAJUN_FREESYNC_P_PRO");
                        default:
                            return ResourceSettingHelper.Text("COM_SID_GAME_MODE_KR_MONITOR_ABBR_10");
                    }
                }
                else if(Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/setting.menuitem.game.adaptive_sync_support"))
                {
                    return ResourceSettingHelper.Text("COM_MTR_SID_ADAPTIVE_SYNC");
                }
            }

            return ResourceSettingHelper.Text("COM_SID_GAME_MODE_KR_MONITOR_ABBR_10");
        }

        /// <summary>
        /// Requires a successful game mode query with a nonzero mode before it reads the detection
        /// vconf value; a failed read or -1 means no signal.
        /// </summary>
        bool IsVRRInput()
        {
            int ret = 0;
            using (CheckDeadlock checkDeadlock = new CheckDeadlock("AvocGetGameMode"))
            {
                try
                {
                    LibavocEnum.AvocGameModee gameMode = 0;
                    ret = Avocd.AvocGetGameMode(LibavocEnum.AvocSaveTypee.SAVE_INSTANT, out gameMode);
                    if (ret != 0)
                    {
                       FSLogger.ErrorC("AvocGetGameMode failed.");
                       return false;
                    }

                    FSLogger.DebugC("AvocGetGameMode: " + gameMode);
                    if (gameMode == 0)
                    {
                        return false;
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                    return false;
                }
            }

            if (Tizen.TV.System.Vconf.GetInt("memory/detection/game", out int autoLowLatencyFlag) != 0)
            {
                return false;
            }

            // Bits 0x4 and 0x8 are tested separately, so a value of 0x0C or 0x04 returns true
            // while 0x01 returns false.
            if (autoLowLatencyFlag == -1)
            {
                // no detection signal
                return false;
            }
            else if (((autoLowLatencyFlag & 0x00000004) == 0x00000004) || 
                     ((autoLowLatencyFlag & 0x00000008) == 0x00000008))
            {
                FSLogger.DebugC("VRR signal detected");
                return true;
            }
            return false;
        }

        /// <summary>
        /// True only when the card type query succeeds and reports type 1; failures are logged and
        /// give false.
        /// </summary>
        bool IsAMDGraphicCard()
        {
          using (var checkDeadlock = new CheckDeadlock("AvocGetGraphicCardType"))
          {
            try
            {
              if (Avocd.AvocGetGraphicCardType(out var graphicCardType) is var returnValue && returnValue == LibavocEnum.AvocErrore.AVOC_ERROR_NONE)
              {
                FSLogger.DebugC("AvocGetGraphicCardType: " + graphicCardType);
                return graphicCardType == 1;
              }
              FSLogger.ErrorC("AvocGetGraphicCardType failed.");
            }
            catch (Exception e)
            {
              FSLogger.Exception(e);
            }
          }
          return false;
        }

        /// <summary>
        /// Reports whether the game boost setting is ON; a failed query or an exception is logged
        /// and treated as off.
        /// </summary>
        bool FlagGameModeBoost()
        {
            using (CheckDeadlock checkDeadlock = new CheckDeadlock("FlagGameModeBoost"))
            {
                try
                {
                    LibavocEnum.AvocSettingOnOffe gameModeBoost = 0;
                    if (Avocd.AvocGetGameBoost(out gameModeBoost) == LibavocEnum.AvocErrore.AVOC_ERROR_NONE)
                    {
                       FSLogger.DebugC("AvocGetGameBoost: " + FSLogger.GetEnumName(gameModeBoost));
                       if (gameModeBoost == LibavocEnum.AvocSettingOnOffe.ON)
                       {
                           return true;
                       }
                    }
                    else
                    {
                       FSLogger.ErrorC("AvocGetGameBoost is failed");
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }

                return false;
            }
        }
    }
}
