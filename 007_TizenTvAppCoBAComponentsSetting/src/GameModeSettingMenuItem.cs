/*
 * Menu item that opens the game mode settings when chosen, unless GameModeCommon decides that a
 * disable message must be shown instead.
 */
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
  public sealed class GameModeSettingMenuItem : CompSettingMenuBase
  {
    public GameModeSettingMenuItem(Element parent, bool enable)
    {
      this.parent = parent;
      ID = "GameModeSetting";
      Enable = enable;
      SelectLoadingTime = 20;
    }

    public override void Update()
    {
      Title = ResourceGameMode.Text(ResourceGameMode.TextType.GAME_MODE);
    }

    public override string VoiceMenuCommandSid()
    {
      return "TV_SID_QUICKSETTINGS_GO_TO_GAMEMODE_SETTINGS";
    }

    /// <summary>
    /// Records the selection first; if ShowDisableInfomation shows a message (true), the action
    /// ends there, otherwise the settings app opens on GAME_MODE.
    /// </summary>
    public override void OnSelected()
    {
      base.OnSelected();
      KPIManager.SendMenuSelect(this, parent);

      if (GameModeCommon.ShowDisableInfomation())
      {
      }
      else
      {
        CompSettingCommon.LaunchSettingApp(CompSettingEnableChecker.GAME_MODE, CompSettingCommon.RelocateType.None, false, false);
      }
    }

    private Element parent;
  }
}
