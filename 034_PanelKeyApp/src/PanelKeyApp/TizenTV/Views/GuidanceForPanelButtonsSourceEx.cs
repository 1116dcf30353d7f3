/*
 * Adapts the generated panel-button source guidance screen: three write-only properties fill its
 * three single-line hint boxes, and the constructor attaches it to the default layer with auto
 * transparency on its image box.
 */
using Tizen.NUI.BaseComponents;
using Tizen.TV.Prism.Five;

namespace PanelKeyApp.TizenTV.Views
{
    /// <summary>
    /// Extend GuidanceForPanelButtonsSource to apply app logic
    /// </summary>
    public class GuidanceForPanelButtonsSourceEx : GuidanceForPanelButtonsSource
    {
        public string Hint1Text
        {
            set
            {
                _componentsTextBoxC_TextBoxSingleLine_01_40AB8CFF.Text = value;
            }
        }

        public string Hint2Text
        {
            set
            {
                _componentsTextBoxC_TextBoxSingleLine_01_E601EB7C.Text = value;
            }
        }

        public string Hint3Text
        {
            set
            {
                _componentsTextBoxC_TextBoxSingleLine_01_899F2CB7.Text = value;
            }
        }

        public GuidanceForPanelButtonsSourceEx() : base(Tizen.NUI.Window.Instance.GetDefaultLayer())
        {
            _componentsC_ImageBox_01_B889B1D9.AutoTransparencyEnabled = true;
        }

        /// <summary>
        /// Left empty: the screen adds no behavior beyond its texts.
        /// </summary>
        protected override void InitializeAppLogic()
        {
        }
    }
}
