/*
 * Adapts the generated panel-button UI guidance screen: two write-only properties set its
 * single-line hint texts, and the constructor attaches it to the default layer with auto
 * transparency on its image box.
 */
using Tizen.NUI.BaseComponents;
using Tizen.TV.Prism.Five;

namespace PanelKeyApp.TizenTV.Views
{
    /// <summary>
    /// Extend GuidanceForPanelButtonsUI to apply app logic
    /// </summary>
    public class GuidanceForPanelButtonsUIEx : GuidanceForPanelButtonsUI
    {
        public string Hint1Text
        {
            set
            {
                _componentsTextBoxC_TextBoxSingleLine_01_D1975174.Text = value;
            }
        }

        public string Hint2Text
        {
            set
            {
                _componentsTextBoxC_TextBoxSingleLine_01_929DA32F.Text = value;
            }
        }

        public GuidanceForPanelButtonsUIEx() : base(Tizen.NUI.Window.Instance.GetDefaultLayer())
        {
            _componentsC_ImageBox_01_7CAE4585.AutoTransparencyEnabled = true;
        }

        /// <summary>
        /// No app logic is added.
        /// </summary>
        protected override void InitializeAppLogic()
        {
        }
    }
}
