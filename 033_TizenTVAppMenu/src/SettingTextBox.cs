/*
 * Single-line text box whose constructor turns off text enlargement for the given preset.
 */
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.App.Menu
{
    internal class SettingTextBox : TextBox
    {
        public SettingTextBox(string preset = "C_TextBoxSingleLine_01") : base(preset)
        {
            TextEnlargeEnabled = false;
        }
    }
}
