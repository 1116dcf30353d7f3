/*
 * Element holding one PIP menu item; CompSettingPip creates two of them with different UI types
 * and shows one at a time.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;

using ResPip = Tizen.Tv.App.CoBA.Components.Setting.ResourcePip;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    internal sealed class PipElement : SettingAcceleratorElementBase
    {
        private ResPip.UIType uiType;
        private bool flagDim = false;

        public PipElement(Component parent, ResPip.UIType type, bool enable) :base(parent)
        {
            Menu = new List<MenuItem>();
            Menu.Add(new PipMenuItem(this, enable));

            uiType = type;

            flagDim = !enable;
        }

        public override void Update()
        {
            // The JSON is rebuilt from the UI type and the current dim flag each time, so a change
            // from UpdateEnable appears after the next Update.
            UIJson = ResPip.Data(uiType, flagDim);
            base.Update();
        }

        public override void UpdateEnable(bool enable)
        {
            UpdateMenu(enable);
            flagDim = !enable;
        }
    }
}
