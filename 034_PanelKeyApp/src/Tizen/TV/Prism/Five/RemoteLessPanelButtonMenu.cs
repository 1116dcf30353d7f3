// RemoteLessPanelButtonMenu: a Prism view whose .xaml is not in the repo; its named elements (the ones its Ex class uses)
// are built here.
using Tizen.NUI;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Prism.Five
{
    public class RemoteLessPanelButtonMenu : RootLayout
    {
        internal ImageBox _componentsC_ImageBox_01_09018DBB;
        internal Layout _panelL_FlexH_BDA045DE;
        internal Layout _layouts1L_Frame_A020AFF8;
        internal Layout _layouts112L_FlexH_882725D5;
        internal ImageTileBottom _componentC_ImageTileBottom_06_A2E161A2;
        internal ImageTileBottom _componentC_ImageTileBottom_06_3DB51422;
        internal ImageTileBottom _componentC_ImageTileBottom_06_B97D9FB8;
        internal ImageTileBottom _componentC_ImageTileBottom_06_2541449A;
        internal ImageTileBottom _componentC_ImageTileBottom_06_BB254808;
        internal ButtonBasicText _componentC_ButtonBasicText_01_0287B9FD;

        public RemoteLessPanelButtonMenu(Layer parent, LayoutTypes type = LayoutTypes.Frame, bool enableDefaultBackground = false) : base(parent, type, enableDefaultBackground)
        {
            Name = "RemoteLessPanelButtonMenu";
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
            _panelL_FlexH_BDA045DE = new Layout(LayoutTypes.FlexH) { Name = "_panelL_FlexH_BDA045DE" };
            this.Add(_panelL_FlexH_BDA045DE);
            _layouts1L_Frame_A020AFF8 = new Layout(LayoutTypes.Frame) { Name = "_layouts1L_Frame_A020AFF8" };
            _panelL_FlexH_BDA045DE.Add(_layouts1L_Frame_A020AFF8);
            _layouts112L_FlexH_882725D5 = new Layout(LayoutTypes.FlexH) { Name = "_layouts112L_FlexH_882725D5" };
            _layouts1L_Frame_A020AFF8.Add(_layouts112L_FlexH_882725D5);
            _componentC_ImageTileBottom_06_A2E161A2 = new ImageTileBottom("C_ImageTileBottom_06") { Name = "_componentC_ImageTileBottom_06_A2E161A2" };
            _layouts112L_FlexH_882725D5.Add(_componentC_ImageTileBottom_06_A2E161A2);
            _componentC_ImageTileBottom_06_3DB51422 = new ImageTileBottom("C_ImageTileBottom_06") { Name = "_componentC_ImageTileBottom_06_3DB51422" };
            _layouts112L_FlexH_882725D5.Add(_componentC_ImageTileBottom_06_3DB51422);
            _componentC_ImageTileBottom_06_B97D9FB8 = new ImageTileBottom("C_ImageTileBottom_06") { Name = "_componentC_ImageTileBottom_06_B97D9FB8" };
            _layouts112L_FlexH_882725D5.Add(_componentC_ImageTileBottom_06_B97D9FB8);
            _componentC_ImageTileBottom_06_2541449A = new ImageTileBottom("C_ImageTileBottom_06") { Name = "_componentC_ImageTileBottom_06_2541449A" };
            _layouts112L_FlexH_882725D5.Add(_componentC_ImageTileBottom_06_2541449A);
            _componentC_ImageTileBottom_06_BB254808 = new ImageTileBottom("C_ImageTileBottom_06") { Name = "_componentC_ImageTileBottom_06_BB254808" };
            _layouts112L_FlexH_882725D5.Add(_componentC_ImageTileBottom_06_BB254808);
            _componentC_ButtonBasicText_01_0287B9FD = new ButtonBasicText("C_ButtonBasicText_01") { Name = "_componentC_ButtonBasicText_01_0287B9FD" };
            _layouts112L_FlexH_882725D5.Add(_componentC_ButtonBasicText_01_0287B9FD);
        }
    }
}
