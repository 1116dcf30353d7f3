// MobileRemoteGuide: a Prism view whose .xaml is not in the repo; its named elements (the ones its Ex class uses)
// are built here.
using Tizen.NUI;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Prism.One
{
    public class MobileRemoteGuide : RootLayout
    {
        internal ImageBox _componentsC_ImageBox_01_CE62CBB8;
        internal ImageBox _componentC_ImageBox_01_4C0BE7B4;
        internal TextBox _componentC_TextBoxMultiLine_01_C49D061F;
        internal TextBox _componentC_TextBoxSingleLine_01_B2BD75A1;

        public MobileRemoteGuide(Layer parent, LayoutTypes type = LayoutTypes.Frame, bool enableDefaultBackground = false) : base(parent, type, enableDefaultBackground)
        {
            Name = "MobileRemoteGuide";
            InitializeComponent();
            InitializeAppLogic();
            UpdateLayout();
        }

        protected virtual void InitializeAppLogic()
        {
        }

        private void InitializeComponent()
        {
            _componentsC_ImageBox_01_CE62CBB8 = new ImageBox("C_ImageBox_01") { Name = "_componentsC_ImageBox_01_CE62CBB8" };
            Add(_componentsC_ImageBox_01_CE62CBB8);
            _componentC_ImageBox_01_4C0BE7B4 = new ImageBox("C_ImageBox_01") { Name = "_componentC_ImageBox_01_4C0BE7B4" };
            Add(_componentC_ImageBox_01_4C0BE7B4);
            _componentC_TextBoxMultiLine_01_C49D061F = new TextBox("C_TextBoxMultiLine_01") { MultiLine = true, Name = "_componentC_TextBoxMultiLine_01_C49D061F" };
            Add(_componentC_TextBoxMultiLine_01_C49D061F);
            _componentC_TextBoxSingleLine_01_B2BD75A1 = new TextBox("C_TextBoxSingleLine_01") { Name = "_componentC_TextBoxSingleLine_01_B2BD75A1" };
            Add(_componentC_TextBoxSingleLine_01_B2BD75A1);
        }
    }
}
