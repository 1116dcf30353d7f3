/*
 * Menu item that sends a KPI event and then either opens the PIP shortcut settings or, when
 * disabled, shows the PIP disabled message.
 */
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;

using ResPip = Tizen.Tv.App.CoBA.Components.Setting.ResourcePip;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    /* CompSettingPipMenu BPI-MenuItem */
    public sealed class PipMenuItem : CompSettingMenuBase
    {
        private Element parent;

        public PipMenuItem(Element parent, bool enable)
        {
            this.parent = parent;
            ID = "PipSetting";
            // Enabled according to the enable argument.
            Enable = enable;
        }

        public override void Update()
        {
            Title = ResPip.Text(ResPip.TextType.Main);
        }

        public override string VoiceMenuCommandSid()
        {
            return "TV_SID_PIP_SETUP";
        }

        public override void OnSelected()
        {
            base.OnSelected();

            #region START OF KPI
            KPIManager.SendMenuSelect(this, parent);
            #endregion END OF KPI

            // A disabled item explains why instead of opening settings, and it relocates below.
            if (!Enable)
            {
                PipCommon.ShowDisableInfomation();
                return;
            }
            // pip-shortcuts is also the menu type that CompSettingPip.WantToMaintainLastFocus
            // checks against.
            CompSettingCommon.LaunchSettingApp("pip-shortcuts",
                CompSettingCommon.RelocateType.Below, false, false);
        }
    }
}
