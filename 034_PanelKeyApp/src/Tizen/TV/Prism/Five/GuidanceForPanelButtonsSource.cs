// GuidanceForPanelButtonsSource: a Prism view whose .xaml is not in the repo; its named elements (the ones its Ex class uses)
// are built here.
using Tizen.NUI;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Prism.Five
{
    public class GuidanceForPanelButtonsSource : RootLayout
    {
        internal ImageBox _componentsC_ImageBox_01_B889B1D9;
        internal TextBox _componentsTextBoxC_TextBoxSingleLine_01_40AB8CFF;
        internal TextBox _componentsTextBoxC_TextBoxSingleLine_01_E601EB7C;
        internal TextBox _componentsTextBoxC_TextBoxSingleLine_01_899F2CB7;

        public GuidanceForPanelButtonsSource(Layer parent, LayoutTypes type = LayoutTypes.Frame, bool enableDefaultBackground = false) : base(parent, type, enableDefaultBackground)
        {
            Name = "GuidanceForPanelButtonsSource";
            InitializeComponent();
            InitializeAppLogic();
            UpdateLayout();
        }

        protected virtual void InitializeAppLogic()
        {
        }

        private void InitializeComponent()
        {
            _componentsC_ImageBox_01_B889B1D9 = new ImageBox("C_ImageBox_01") { Name = "_componentsC_ImageBox_01_B889B1D9" };
            Add(_componentsC_ImageBox_01_B889B1D9);
            _componentsTextBoxC_TextBoxSingleLine_01_40AB8CFF = new TextBox("C_TextBoxSingleLine_01") { Name = "_componentsTextBoxC_TextBoxSingleLine_01_40AB8CFF" };
            Add(_componentsTextBoxC_TextBoxSingleLine_01_40AB8CFF);
            _componentsTextBoxC_TextBoxSingleLine_01_E601EB7C = new TextBox("C_TextBoxSingleLine_01") { Name = "_componentsTextBoxC_TextBoxSingleLine_01_E601EB7C" };
            Add(_componentsTextBoxC_TextBoxSingleLine_01_E601EB7C);
            _componentsTextBoxC_TextBoxSingleLine_01_899F2CB7 = new TextBox("C_TextBoxSingleLine_01") { Name = "_componentsTextBoxC_TextBoxSingleLine_01_899F2CB7" };
            Add(_componentsTextBoxC_TextBoxSingleLine_01_899F2CB7);
        }
    }
}
