// GuidanceToControlMenu: a Prism view whose .xaml is not in the repo; its named elements (the ones its Ex class uses)
// are built here.
using Tizen.NUI;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Prism.One
{
    public class GuidanceToControlMenu : RootLayout
    {
        internal ImageBox _componentsC_ImageBox_01_E8061B0A;
        internal TextBox _componentC_TextBoxSingleLine_01_9EEE7EB4;

        public GuidanceToControlMenu(Layer parent, LayoutTypes type = LayoutTypes.Frame, bool enableDefaultBackground = false) : base(parent, type, enableDefaultBackground)
        {
            Name = "GuidanceToControlMenu";
            InitializeComponent();
            InitializeAppLogic();
            UpdateLayout();
        }

        protected virtual void InitializeAppLogic()
        {
        }

        private void InitializeComponent()
        {
            _componentsC_ImageBox_01_E8061B0A = new ImageBox("C_ImageBox_01") { Name = "_componentsC_ImageBox_01_E8061B0A" };
            Add(_componentsC_ImageBox_01_E8061B0A);
            _componentC_TextBoxSingleLine_01_9EEE7EB4 = new TextBox("C_TextBoxSingleLine_01") { Name = "_componentC_TextBoxSingleLine_01_9EEE7EB4" };
            Add(_componentC_TextBoxSingleLine_01_9EEE7EB4);
        }
    }
}
