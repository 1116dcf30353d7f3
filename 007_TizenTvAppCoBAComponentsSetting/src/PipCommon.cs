/*
 * Tells the user the PIP menu is disabled, using a message box with a single OK button that has no
 * handler, and returns whether it did so.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using static Tizen.TV.Service.CoBA.BPI.MessageBox;

using ResPip = Tizen.Tv.App.CoBA.Components.Setting.ResourcePip;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    /* CompSettingPipMenu Common */
    public sealed class PipCommon
    {
        public static bool ShowDisableInfomation()
        {
            bool flag;
            // A failed lookup is logged and treated as not disabled, so the caller carries on with
            // its normal action.
            if (false == Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnable(CompSettingEnableChecker.PIP_MENU_ID, out flag))
            {
                FSLogger.ErrorC("CompSettingEnableChecker.FlagMenuEnable return false");
                return false;
            }

            // An enabled menu shows nothing and returns false.
            if (flag == true)
            {
                return false;
            }

            List<Button> buttonList = new List<Button> {
            new Button(ResPip.Text(ResPip.TextType._OK), null)
            };

            string title = ResPip.Text(ResPip.TextType.DisableInfomation);

            CompSettingCommon.ShowMessageBox(title, buttonList, null);
            return true;
        }
    }
}
