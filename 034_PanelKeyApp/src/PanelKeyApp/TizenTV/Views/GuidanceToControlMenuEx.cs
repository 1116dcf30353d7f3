/*
 * Adapts the generated guidance-to-control-menu screen with one write-only hint text and attaches
 * it to the default layer with auto transparency on its image box.
 */
using Tizen.NUI.BaseComponents;
using Tizen.TV.Prism.One;

namespace PanelKeyApp.TizenTV.Views
{
    /// <summary>
    /// Extend GuidanceToControlMenu to apply app logic
    /// </summary>
    public class GuidanceToControlMenuEx : GuidanceToControlMenu
    {
        public string HintText
        {
            set
            {
                _componentC_TextBoxSingleLine_01_9EEE7EB4.Text = value;
            }
        }

        public GuidanceToControlMenuEx() : base(Tizen.NUI.Window.Instance.GetDefaultLayer())
        {
            _componentsC_ImageBox_01_E8061B0A.AutoTransparencyEnabled = true;
        }

        protected override void InitializeAppLogic()
        {
        }
    }
}
