/*
 * A color tone element inside a settings accelerator. The constructor fixes its UI type, its dim
 * state and its element ID. Update shows the parent only when the device supports color tone and
 * multiview is off, then regenerates the JSON for that type using the dim flag.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.System.Config;
using Tizen.TV.Service.GameBar;

#pragma warning disable 1591
namespace Tizen.Tv.App.CoBA.Components.Setting
{
    internal sealed class ColorToneElement : SettingAcceleratorElementBase
    {
        public ColorToneElement(Component parent, ResourceColorTone.UIType type, bool enable)
                : base(parent)
        {
            FSLogger.DebugC("UIType: %s1, enable: %s2", FSLogger.GetEnumName(type), enable ? "T" : "F");
            _uiType = type;
            flagDim = !enable;

            // The ID is a prefix, then "@", then the type name. The prefix is the split ID when
            // accessibility color tone is on, otherwise the parent's ID. For example, parent "P"
            // with type T gives "P@T".
            ElementID = ((Singleton<ColorToneComponent>.GetInstance().AccessibilityColorToneEnable()) ? CompSettingCommon.ELEMENT_ID_SPLIT : parent?.ID) + "@" + type.ToString();
        }

        public override void Update()
        {
            Parent.Visible = (system_info.GetCustomBoolean("com.quavilor/featureconf/product.color_tone_support") && CompSettingCommon.IsMultiViewOff());
            UIJson = ResourceColorTone.Data(_uiType, flagDim);
            FSLogger.DebugC("UIJson: %s1", UIJson);

            base.Update();
        }

        public override void UpdateEnable(bool enable)
        {
            // This only stores the flag; the next Update rebuilds UIJson with it.
            flagDim = !enable;
        }

        private ResourceColorTone.UIType _uiType;
        private bool flagDim = false;
    }
}
