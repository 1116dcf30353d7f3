/*
 * A menu item that opens the accessibility shortcuts page of the settings app. Update refreshes
 * its localized title. Selecting it runs the base selection, reports the selection together with
 * the parent element to KPI, and then launches the settings app placed below.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.System.Config;
using Tizen.TV.Service.GameBar;

#pragma warning disable 1591
namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class AccessibilityMenuItem : CompSettingMenuBase
    {
        private Element parent;
        public AccessibilityMenuItem(Element parent, bool enable, string id)
        {
            this.parent = parent;
            ID = id;
            Enable = true;
            SelectLoadingTime = 20;
        }

        public override void Update()
        {
            Title = ResourceCaption.Text(ResourceCaption.TextType.ACCESSIBILITY);
        }

        public override string VoiceMenuCommandSid()
        {
            // The owning accelerator component compares recognized voice commands against this ID
            // to select this item.
            return "UID_ACCESSIBILITY_SHORTCUTS";
        }

        public override void OnSelected()
        {
            base.OnSelected();

            KPIManager.SendMenuSelect(this, parent);
            CompSettingCommon.LaunchSettingApp("accessibility-shortcuts", CompSettingCommon.RelocateType.Below);

        }
    }
}
