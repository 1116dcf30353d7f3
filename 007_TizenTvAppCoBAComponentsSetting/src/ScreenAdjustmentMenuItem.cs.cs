/*
 * Adds a "ScreenAdjustment" menu entry titled from ResourceProjector. When selected, it reports a
 * menu KPI with its owning element and opens the "screen-adjustment" projector page.
 */
using Tizen.TV.Service.CoBA;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class ScreenAdjustmentMenuItem : CompSettingMenuBase
    {
        /// <summary>
        /// The owning element is kept only so it can be passed to KPIManager.SendMenuSelect.
        /// </summary>
        Element parent;

        public ScreenAdjustmentMenuItem(Element parent, bool enable) : base()
        {
            this.parent = parent;
            ID = "ScreenAdjustment";
            Enable = enable;
            SelectLoadingTime = 20;
        }

        public override void Update()
        {
            // The title is refreshed from resources whenever Update runs.
            Title = ResourceProjector.Text(ResourceProjector.TextType.MENU_SCREEN_ADJUSTMENT);
        }

        public override string VoiceMenuCommandSid()
        {
            return "COM_SID_SCREEN_ADJUSTMENT";
        }

        public override void OnSelected()
        {
            // Base handling runs before the KPI is sent and the page is launched.
            base.OnSelected();
            KPIManager.SendMenuSelect(this, parent);
            ProjectorCommon.LaunchProjectorSetting("screen-adjustment");
        }
    }
}
