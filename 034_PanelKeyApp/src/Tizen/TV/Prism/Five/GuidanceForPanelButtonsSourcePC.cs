// GuidanceForPanelButtonsSourcePC: a Prism view whose .xaml is not in the repo; its named elements (the ones its Ex class uses)
// are built here.
using Tizen.NUI;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Prism.Five
{
    public class GuidanceForPanelButtonsSourcePC : RootLayout
    {
        internal ImageBox _componentsC_ImageBox_01_C05C4B18;
        internal TextBox _componentsTextBoxC_TextBoxSingleLine_01_28B31BAB;
        internal TextBox _componentsTextBoxC_TextBoxSingleLine_01_3654D26E;

        public GuidanceForPanelButtonsSourcePC(Layer parent, LayoutTypes type = LayoutTypes.Frame, bool enableDefaultBackground = false) : base(parent, type, enableDefaultBackground)
        {
            Name = "GuidanceForPanelButtonsSourcePC";
            InitializeComponent();
            InitializeAppLogic();
            UpdateLayout();
        }

        protected virtual void InitializeAppLogic()
        {
        }

        private void InitializeComponent()
        {
            _componentsC_ImageBox_01_C05C4B18 = new ImageBox("C_ImageBox_01") { Name = "_componentsC_ImageBox_01_C05C4B18" };
            Add(_componentsC_ImageBox_01_C05C4B18);
            _componentsTextBoxC_TextBoxSingleLine_01_28B31BAB = new TextBox("C_TextBoxSingleLine_01") { Name = "_componentsTextBoxC_TextBoxSingleLine_01_28B31BAB" };
            Add(_componentsTextBoxC_TextBoxSingleLine_01_28B31BAB);
            _componentsTextBoxC_TextBoxSingleLine_01_3654D26E = new TextBox("C_TextBoxSingleLine_01") { Name = "_componentsTextBoxC_TextBoxSingleLine_01_3654D26E" };
            Add(_componentsTextBoxC_TextBoxSingleLine_01_3654D26E);
        }
    }
}
