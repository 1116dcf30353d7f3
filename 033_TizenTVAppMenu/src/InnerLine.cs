/*
 * A transparent component that draws a border of width 2, whose color comes from a theme color
 * chip. Assigning ThemeLineColorChip remaps the border color at once, and explicit disposal clears
 * the chip and removes the mapping.
 */
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.App.Menu
{
    internal class InnerLine : Component
    {
        public string ThemeLineColorChip
        {
            get => themeLineColorChip;
            // Each assignment calls MapColorChip, so changing the chip updates the border color;
            // writing only the field would not.
            set
            {
                themeLineColorChip = value;
                ThemeHelper.Instance.MapColorChip(this, "BorderlineColor", themeLineColorChip);
            }
        }
        private string themeLineColorChip = "CC_Basic115";

        public InnerLine()
        {
            Initialize();
        }

        private void Initialize()
        {
            BackgroundColor = Tizen.NUI.Color.Transparent;
            BorderlineOffset = (float)-1;
            BorderlineWidth = 2;

            // Assigned through the property rather than the field so the default chip actually
            // gets mapped.
            ThemeLineColorChip = "CC_Basic115";

        }

        protected override void Dispose(Tizen.NUI.DisposeTypes type)
        {
            if(Disposed)
            {
                return;
            }

            // The chip is cleared and unmapped only on explicit disposal.
            if (type == Tizen.NUI.DisposeTypes.Explicit)
            {
                themeLineColorChip = null;
                ThemeHelper.Instance.UnMapColorChip(this, "BorderlineColor");
            }

            base.Dispose(type);
        }
    }
}
