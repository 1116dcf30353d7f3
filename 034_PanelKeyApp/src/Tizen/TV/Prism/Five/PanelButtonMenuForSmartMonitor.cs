// PanelButtonMenuForSmartMonitor: a Prism view whose .xaml is not in the repo; its named elements (the ones its Ex class uses)
// are built here.
using Tizen.NUI;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Prism.Five
{
    public class PanelButtonMenuForSmartMonitor : RootLayout
    {
        internal ImageBox _componentsC_ImageBox_01_09018DBB;
        internal Layout _layouts2L_Frame_A020AFF8;
        internal Layout _layouts122L_FlexH_882725D5;
        internal ImageTileBottom _componentC_ImageTileBottom_06_A2E161A2;
        internal ImageTileBottom _componentC_ImageTileBottom_06_3DB51422;
        internal ImageTileBottom _componentC_ImageTileBottom_06_B97D9FB8;
        internal ImageTileBottom _componentC_ImageTileBottom_06_2541449A;
        internal ImageTileBottom _componentC_ImageTileBottom_06_80ADE712;
        internal Layout _layouts1L_Frame_E1319375;
        internal TextBox _componentsTextBoxC_TextBoxSingleLine_01_899F2CB7;

        public PanelButtonMenuForSmartMonitor(Layer parent, LayoutTypes type = LayoutTypes.Frame, bool enableDefaultBackground = false) : base(parent, type, enableDefaultBackground)
        {
            Name = "PanelButtonMenuForSmartMonitor";
            InitializeComponent();
            InitializeAppLogic();
            UpdateLayout();
        }

        protected virtual void InitializeAppLogic()
        {
        }

        private void InitializeComponent()
        {
            _componentsC_ImageBox_01_09018DBB = new ImageBox("C_ImageBox_01") { Name = "_componentsC_ImageBox_01_09018DBB" };
            Add(_componentsC_ImageBox_01_09018DBB);
            _layouts2L_Frame_A020AFF8 = new Layout(LayoutTypes.Frame) { Name = "_layouts2L_Frame_A020AFF8" };
            this.Add(_layouts2L_Frame_A020AFF8);
            _layouts122L_FlexH_882725D5 = new Layout(LayoutTypes.FlexH) { Name = "_layouts122L_FlexH_882725D5" };
            _layouts2L_Frame_A020AFF8.Add(_layouts122L_FlexH_882725D5);
            _componentC_ImageTileBottom_06_A2E161A2 = new ImageTileBottom("C_ImageTileBottom_06") { Name = "_componentC_ImageTileBottom_06_A2E161A2" };
            _layouts122L_FlexH_882725D5.Add(_componentC_ImageTileBottom_06_A2E161A2);
            _componentC_ImageTileBottom_06_3DB51422 = new ImageTileBottom("C_ImageTileBottom_06") { Name = "_componentC_ImageTileBottom_06_3DB51422" };
            _layouts122L_FlexH_882725D5.Add(_componentC_ImageTileBottom_06_3DB51422);
            _componentC_ImageTileBottom_06_B97D9FB8 = new ImageTileBottom("C_ImageTileBottom_06") { Name = "_componentC_ImageTileBottom_06_B97D9FB8" };
            _layouts122L_FlexH_882725D5.Add(_componentC_ImageTileBottom_06_B97D9FB8);
            _componentC_ImageTileBottom_06_2541449A = new ImageTileBottom("C_ImageTileBottom_06") { Name = "_componentC_ImageTileBottom_06_2541449A" };
            _layouts122L_FlexH_882725D5.Add(_componentC_ImageTileBottom_06_2541449A);
            _componentC_ImageTileBottom_06_80ADE712 = new ImageTileBottom("C_ImageTileBottom_06") { Name = "_componentC_ImageTileBottom_06_80ADE712" };
            _layouts122L_FlexH_882725D5.Add(_componentC_ImageTileBottom_06_80ADE712);
            _layouts1L_Frame_E1319375 = new Layout(LayoutTypes.Frame) { Name = "_layouts1L_Frame_E1319375" };
            Add(_layouts1L_Frame_E1319375);
            _componentsTextBoxC_TextBoxSingleLine_01_899F2CB7 = new TextBox("C_TextBoxSingleLine_01") { Name = "_componentsTextBoxC_TextBoxSingleLine_01_899F2CB7" };
            _layouts1L_Frame_E1319375.Add(_componentsTextBoxC_TextBoxSingleLine_01_899F2CB7);
        }
    }
}
