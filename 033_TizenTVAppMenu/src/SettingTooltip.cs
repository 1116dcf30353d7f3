/*
 * Tooltip that turns off text enlargement on its Label element when that element is a TextBox.
 */
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.App.Menu
{
    internal class SettingTooltip: Tooltip
    {
        public SettingTooltip(string preset, string text = "") : base(preset, text)
        {
            if (GetElement("Label") is TextBox label)
            {
                label.TextEnlargeEnabled = false;
            }
        }
    }
}
