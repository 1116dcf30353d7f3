/*
 * Adapts the generated PC-source panel-button guidance: it exposes only Hint2Text and Hint3Text,
 * with no Hint1Text setter, and attaches to the default layer with auto transparency on its image
 * box.
 */
using Tizen.NUI.BaseComponents;
using Tizen.TV.Prism.Five;

namespace PanelKeyApp.TizenTV.Views
{
    /// <summary>
    /// Extend GuidanceForPanelButtonsSourcePC to apply app logic
    /// </summary>
    public class GuidanceForPanelButtonsSourcePCEx : GuidanceForPanelButtonsSourcePC
    {
        public string Hint2Text
        {
            set
            {
                _componentsTextBoxC_TextBoxSingleLine_01_28B31BAB.Text = value;
            }
        }

        public string Hint3Text
        {
            set
            {
                _componentsTextBoxC_TextBoxSingleLine_01_3654D26E.Text = value;
            }
        }

        public GuidanceForPanelButtonsSourcePCEx() : base(Tizen.NUI.Window.Instance.GetDefaultLayer())
        {
            _componentsC_ImageBox_01_C05C4B18.AutoTransparencyEnabled = true;
        }

        protected override void InitializeAppLogic()
        {
        }
    }
}
