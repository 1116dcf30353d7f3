/*
 * Adds a "Focus" menu entry that takes its title from ResourceProjector. When selected, it reports
 * a menu KPI against its owning element and opens the "focus" projector page.
 */
using Tizen.TV.Service.CoBA;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class FocusMenuItem : CompSettingMenuBase
    {
        /// <summary>
        /// The owning element is passed to KPIManager.SendMenuSelect alongside this item.
        /// </summary>
        Element parent;

        public FocusMenuItem(Element parent, bool enable) : base()
        {
            this.parent = parent;
            ID = "Focus";
            Enable = enable;
            SelectLoadingTime = 20;
        }

        public override void Update()
        {
            // The title is read again from resources on each Update.
            Title = ResourceProjector.Text(ResourceProjector.TextType.MENU_FOCUS);
        }

        public override string VoiceMenuCommandSid()
        {
            return "PJT_SID_CAMAR_FOCUS";
        }

        public override void OnSelected()
        {
            // The order is fixed: base handling runs first, then the KPI, then the launch.
            base.OnSelected();
            KPIManager.SendMenuSelect(this, parent);
            ProjectorCommon.LaunchProjectorSetting("focus");
        }
    }
}
