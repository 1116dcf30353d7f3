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
            // Always enabled regardless of the enable argument, so the settings page can always be
            // opened from this item.
            Enable = true;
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

            // Unlike picture size, this item does not check the enable state before launching, and
            // it relocates below.
            CompSettingCommon.LaunchSettingApp("pip-shortcuts",
                CompSettingCommon.RelocateType.Below, false, false);
        }
    }
}
