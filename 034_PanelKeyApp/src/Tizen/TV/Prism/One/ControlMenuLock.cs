// ControlMenuLock: a Prism view whose .xaml is not in the repo; its named elements (the ones its Ex class uses)
// are built here.
using Tizen.NUI;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Prism.One
{
    public class ControlMenuLock : RootLayout
    {
        internal ImageBox _componentsC_ImageBox_01_F8EC0F21;
        internal TextBox _componentC_TextBoxSingleLine_01_DDA9FDE5;
        internal TextBox _componentC_TextBoxMultiLine_01_2D86AF3B;

        public ControlMenuLock(Layer parent, LayoutTypes type = LayoutTypes.Frame, bool enableDefaultBackground = false) : base(parent, type, enableDefaultBackground)
        {
            Name = "ControlMenuLock";
            InitializeComponent();
            InitializeAppLogic();
            UpdateLayout();
        }

        protected virtual void InitializeAppLogic()
        {
        }

        private void InitializeComponent()
        {
            _componentsC_ImageBox_01_F8EC0F21 = new ImageBox("C_ImageBox_01") { Name = "_componentsC_ImageBox_01_F8EC0F21" };
            Add(_componentsC_ImageBox_01_F8EC0F21);
            _componentC_TextBoxSingleLine_01_DDA9FDE5 = new TextBox("C_TextBoxSingleLine_01") { Name = "_componentC_TextBoxSingleLine_01_DDA9FDE5" };
            Add(_componentC_TextBoxSingleLine_01_DDA9FDE5);
            _componentC_TextBoxMultiLine_01_2D86AF3B = new TextBox("C_TextBoxMultiLine_01") { MultiLine = true, Name = "_componentC_TextBoxMultiLine_01_2D86AF3B" };
            Add(_componentC_TextBoxMultiLine_01_2D86AF3B);
        }
    }
}
