/*
 * One selectable entry of the energy saving setting, holding the option it shows (Off or On) and
 * whether it is dimmed, which is the inverse of the enable value. Update builds UIJson from
 * ResourceEnergySavingSolution.Data with those two values. UpdateEnable forwards the flag to
 * UpdateMenu and stores the new dim flag, which only reaches UIJson at the next Update.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    internal sealed class EnergySavingSolutionElement : SettingAcceleratorElementBase
    {
        private ResourceEnergySavingSolution.UIType uiType = ResourceEnergySavingSolution.UIType.OFF;
        private bool flagDim = false;

        public EnergySavingSolutionElement(Component parent, ResourceEnergySavingSolution.UIType type, bool enable)
            : base(parent)
        {
            FSLogger.DebugC("UIType: %s1, enable: %s2", FSLogger.GetEnumName(type), enable ? "T" : "F");
            uiType = type;
            flagDim = !enable;
        }

        public override void Update()
        {
            UIJson = ResourceEnergySavingSolution.Data(uiType, flagDim);
            FSLogger.DebugC("UIJson: %s1", UIJson);
            base.Update();
        }

        public override void UpdateEnable(bool enable)
        {
            UpdateMenu(enable);
            flagDim = !enable;
        }
    }
}
