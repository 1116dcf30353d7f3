using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.System.Config;
using ResourceColorSpace = Tizen.Tv.App.CoBA.Resources.Setting.ColorSpace;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    /// <summary>
    /// Shows the disabled message for the colour tone, like the other accelerators' Common classes.
    /// </summary>
    public sealed class ColorToneCommon
    {
        /// <summary>
        /// Returns true only when the menu is known to be disabled, after showing the message; a
        /// failed flag query returns false, so callers carry on.
        /// </summary>
        public static bool ShowDisableInfomation()
        {
            bool isEnabled;

            if (!Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnable(CompSettingEnableChecker.COLOR_TONE, out isEnabled))
            {
                FSLogger.ErrorC("CompSettingEnableChecker.FlagMenuEnable return false");
                return false;
            }
            if (isEnabled)
            {
                return false;
            }
            CompSettingCommon.ShowDisableMessage();
            return true;
        }
    }

    /// <summary>
    /// Whether the colour tone is offered as the accessibility colour tone (then its tiles share one split ID).
    /// </summary>
    internal sealed class ColorToneComponent
    {
        public bool AccessibilityColorToneEnable()
        {
            return system_info.GetCustomBoolean("com.quavilor/featureconf/accessibility.color_tone_support", false);
        }
    }

    public sealed partial class CompSettingCommon
    {
        /// <summary>The parent part of the colour-tone tiles' IDs when they stand in the accessibility list.</summary>
        public static readonly string ELEMENT_ID_SPLIT = "s/setting.accessibility.colortone";

        /// <summary>Opens the settings menu at the item, below the caller.</summary>
        public static void LaunchSettingApp(string value)
        {
            LaunchSettingApp(value, RelocateType.Below);
        }
    }

    /// <summary>
    /// Tile element whose UI data is picked by colour-space UI type and drawn dimmed when disabled.
    /// </summary>
    internal sealed class ColorSpaceElement : SettingAcceleratorElementBase
    {
        private ResourceColorSpace.UIType uiType;
        private bool flagDim;

        public ColorSpaceElement(Component parent, ResourceColorSpace.UIType type, bool enable)
            : base(parent)
        {
            FSLogger.DebugC("UIType: %s1, enable: %s2", FSLogger.GetEnumName(type), enable ? "T" : "F");
            uiType = type;
            flagDim = !enable;
            ElementID = parent?.ID + "@" + type.ToString();
        }

        public override void Update()
        {
            UIJson = ResourceColorSpace.Data(uiType, flagDim);
            FSLogger.DebugC("UIJson: %s1", UIJson);
            base.Update();
        }

        public override void UpdateEnable(bool enable)
        {
            flagDim = !enable;
        }
    }
}
