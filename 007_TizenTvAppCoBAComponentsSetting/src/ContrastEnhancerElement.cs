/*
 * Provides a contrast-enhancer accelerator element whose UI JSON comes from
 * ResourceContrastEnhancer, chosen by UI type and a dim flag. The dim flag is the inverse of
 * enable, and UpdateEnable changes it, so the new state appears in the next Update.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    internal sealed class ContrastEnhancerElement : SettingAcceleratorElementBase
    {
        private ResourceContrastEnhancer.UIType uiType;
        private bool flagDim;

        public ContrastEnhancerElement(Component parent, ResourceContrastEnhancer.UIType type, bool enable)
            : base(parent)
        {
            flagDim = false;
            FSLogger.DebugC("UIType: %s1, enable: %s2", FSLogger.GetEnumName(type), enable ? "T" : "F");

            uiType = type;
            flagDim = !enable;
            // The ID is the parent ID, "@" and the enum name. With a null parent, it becomes "@"
            // plus the type name.
            ElementID = parent?.ID + "@" + type.ToString();
        }

        public override void Update()
        {
            UIJson = ResourceContrastEnhancer.Data(uiType, flagDim);

            FSLogger.DebugC("UIJson: %s1", UIJson);

            base.Update();
        }

        public override void UpdateEnable(bool enable)
        {
            flagDim = !enable;
        }
    }
}
