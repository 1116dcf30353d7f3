// ButtonLockOn: a Prism view whose .xaml is not in the repo; its named elements (the ones its Ex class uses)
// are built here.
using Tizen.NUI;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Prism.Five
{
    public class ButtonLockOn : RootLayout
    {
        internal ImageBox _componentsC_ImageBox_01_0FECC1AD;
        internal TextBox _componentC_TextBoxSingleLine_01_35EF9570;
        internal TextBox _componentC_TextBoxMultiLine_01_AC8E230B;

        public ButtonLockOn(Layer parent, LayoutTypes type = LayoutTypes.Frame, bool enableDefaultBackground = false) : base(parent, type, enableDefaultBackground)
        {
            Name = "ButtonLockOn";
            InitializeComponent();
            InitializeAppLogic();
            UpdateLayout();
        }

        protected virtual void InitializeAppLogic()
        {
        }

        private void InitializeComponent()
        {
            _componentsC_ImageBox_01_0FECC1AD = new ImageBox("C_ImageBox_01") { Name = "_componentsC_ImageBox_01_0FECC1AD" };
            Add(_componentsC_ImageBox_01_0FECC1AD);
            _componentC_TextBoxSingleLine_01_35EF9570 = new TextBox("C_TextBoxSingleLine_01") { Name = "_componentC_TextBoxSingleLine_01_35EF9570" };
            Add(_componentC_TextBoxSingleLine_01_35EF9570);
            _componentC_TextBoxMultiLine_01_AC8E230B = new TextBox("C_TextBoxMultiLine_01") { MultiLine = true, Name = "_componentC_TextBoxMultiLine_01_AC8E230B" };
            Add(_componentC_TextBoxMultiLine_01_AC8E230B);
        }
    }
}
