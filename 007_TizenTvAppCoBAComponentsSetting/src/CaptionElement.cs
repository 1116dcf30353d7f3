/*
 * Represents the caption accelerator entry with one accessibility menu item. Update renders UI
 * JSON from the stored UI type and from a dim flag that holds the inverse of the enable state.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;

using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    internal sealed class CaptionElement : SettingAcceleratorElementBase
    {
        private ResourceCaption.UIType uiType;
        private bool flagDim = false;

        public CaptionElement(Component parent, ResourceCaption.UIType type, bool enable) : base(parent)
        {
            Menu = new List<MenuItem>();
            Menu.Add(new AccessibilityMenuItem(this, enable, "CaptionSetting"));
            uiType = type;

            flagDim = !enable;
        }

        public override void Update()
        {
            UIJson = Tizen.Tv.App.CoBA.Components.Setting.ResourceCaption.Data(uiType, flagDim);
            base.Update();
        }

        public override void UpdateEnable(bool enable)
        {
            FSLogger.DebugC($"enable: {(enable ? "T" : "F")}, flagDim: {(flagDim ? "T" : "F")}");
            // Only the dim flag changes here, so the new state shows once Update rebuilds the UI
            // JSON.
            flagDim = !enable;
        }
    }
}
