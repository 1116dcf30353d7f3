
/*
 * Holds two command name strings as static fields that any code in the assembly can read or
 * reassign.
 */
namespace Tizen.TV.App.Menu
{
  internal class CommonCommand
  {
    public CommonCommand()
    {
    }

    public static string ResetProgressPopupUpdate = "Reset_Progress_Popup_Update";

    public static string HotKeyMessageBoxContentUpdate = "HotKey_MessageBox_Content_Update";
  }
}
