/*
 * Horizontal bar whose constructor builds its bar from a plain View and applies the slider
 * background color preset.
 */
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.App.Menu
{
    public class SettingBarHBackground: BarHBase
    {
        public SettingBarHBackground() : base()
        {
            CreateBarH(typeof(View));
            ThemeColorPreset = "CP_Setting_CustomColorPreset_SliderBG";
        }
    }

}
