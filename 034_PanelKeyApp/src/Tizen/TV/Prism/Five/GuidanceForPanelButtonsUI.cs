// GuidanceForPanelButtonsUI: a Prism view whose .xaml is not in the repo; its named elements (the ones its Ex class uses)
// are built here.
using Tizen.NUI;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Prism.Five
{
    public class GuidanceForPanelButtonsUI : RootLayout
    {
        internal ImageBox _componentsC_ImageBox_01_7CAE4585;
        internal TextBox _componentsTextBoxC_TextBoxSingleLine_01_D1975174;
        internal TextBox _componentsTextBoxC_TextBoxSingleLine_01_929DA32F;

        public GuidanceForPanelButtonsUI(Layer parent, LayoutTypes type = LayoutTypes.Frame, bool enableDefaultBackground = false) : base(parent, type, enableDefaultBackground)
        {
            Name = "GuidanceForPanelButtonsUI";
            InitializeComponent();
            InitializeAppLogic();
            UpdateLayout();
        }

        protected virtual void InitializeAppLogic()
        {
        }

        private void InitializeComponent()
        {
            _componentsC_ImageBox_01_7CAE4585 = new ImageBox("C_ImageBox_01") { Name = "_componentsC_ImageBox_01_7CAE4585" };
            Add(_componentsC_ImageBox_01_7CAE4585);
            _componentsTextBoxC_TextBoxSingleLine_01_D1975174 = new TextBox("C_TextBoxSingleLine_01") { Name = "_componentsTextBoxC_TextBoxSingleLine_01_D1975174" };
            Add(_componentsTextBoxC_TextBoxSingleLine_01_D1975174);
            _componentsTextBoxC_TextBoxSingleLine_01_929DA32F = new TextBox("C_TextBoxSingleLine_01") { Name = "_componentsTextBoxC_TextBoxSingleLine_01_929DA32F" };
            Add(_componentsTextBoxC_TextBoxSingleLine_01_929DA32F);
        }
    }
}
