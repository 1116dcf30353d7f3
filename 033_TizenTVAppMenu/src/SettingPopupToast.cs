/*
 * Toast popup drawn in Overlay2D mode whose background can toggle automatic transparency. The
 * write-only property acts only on a change of value and reaches the "BackgroundImage" element
 * only if that element is a UIPlate. The constructor applies the initial false, so the element
 * starts in a known state.
 */
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.App.Menu
{
    internal class SettingPopupToast : PopupToast
    {
        private bool backgroundTransparencyEnabled = false;
        public bool BackgroundTransparencyEnabled
        {
            set
            {
                if (value != backgroundTransparencyEnabled)
                {
                    backgroundTransparencyEnabled = value;
                    SetBackgroundTransparencyEnabled(backgroundTransparencyEnabled);
                }
            }
        }

        public SettingPopupToast(string preset = "P_PopupToast_01")
            : base(preset)
        {
            DrawMode = DrawModeType.Overlay2D;
            SetBackgroundTransparencyEnabled(backgroundTransparencyEnabled);
        }

        private void SetBackgroundTransparencyEnabled(bool enable)
        {
            var element = GetElement("BackgroundImage") as FluxView;
            if (element is UIPlate uIPlate)
            {
                uIPlate.AutoTransparencyEnabled = enable;
            }
        }
    }
}
