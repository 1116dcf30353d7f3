/*
 * A transparent component that draws only a border, whose color follows the theme chip
 * "CC_Setting_Outer_Stroke" and whose width depends on panel resolution and high-contrast mode.
 * The width is set at construction and recomputed whenever high contrast changes. The color
 * mapping is removed on explicit disposal.
 */
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.UIFW.UIConfig;


namespace Tizen.TV.App.Menu
{
    /// <summary>
    /// UI Component to display Inner Line of Blur Box.
    /// </summary>
    internal class BlurInnerLine : Component
    {
        public BlurInnerLine()
        {
            Initialize();
        }

        private void Initialize()
        {
            BackgroundColor = Tizen.NUI.Color.Transparent;
            BorderlineOffset = 1;
            BorderlineWidth = GetInnerLineWidth();

            ThemeHelper.Instance.MapColorChip(this, "BorderlineColor", "CC_Setting_Outer_Stroke");
            
        }

        protected override void OnHighContrastChanged(object sender, global::System.EventArgs e)
        {
            base.OnHighContrastChanged(sender, e);
            // Recomputed after the base handler so the border width follows the new high-contrast
            // setting.
            BorderlineWidth = GetInnerLineWidth();
        }

        protected override void Dispose(Tizen.NUI.DisposeTypes type)
        {
            if (Disposed)
            {
                return;
            }

            // The theme mapping is released only on explicit disposal.
            if (type == Tizen.NUI.DisposeTypes.Explicit)
            {
                ThemeHelper.Instance.UnMapColorChip(this, "BorderlineColor");
            }

            base.Dispose(type);
        }

        private int GetInnerLineWidth()
        {
            // For example, 4K gives 8 with high contrast and 4 without, while panels other than
            // 720P and 4K get 4 or 2.
            switch (CommonUtil.PanelResolution)
            {
                case PanelResolution._720P:
                    return SystemProperty.Instance.HighContrast ? 3 : 1;
                case PanelResolution._4K:
                    return SystemProperty.Instance.HighContrast ? 8 : 4;
                default:
                    return SystemProperty.Instance.HighContrast ? 4 : 2;
            }
        }
    }
}
