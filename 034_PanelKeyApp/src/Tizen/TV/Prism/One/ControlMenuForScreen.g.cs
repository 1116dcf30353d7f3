// InitializeComponent of ControlMenuForScreen.xaml (what the toolkit's XAML generator makes): the x:Name fields, filled by
// the NUI stand-in's XAML loader from the embedded .xaml.
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Prism.One
{
    public partial class ControlMenuForScreen
    {
        /// <summary>The view on a layer with the default layout type and no default background.</summary>
        public ControlMenuForScreen(global::Tizen.NUI.Layer parent) : this(parent, LayoutTypes.Frame, false)
        {
        }

        internal Layout _panelL_FlexH_A7F04352;
        internal Layout _layouts1L_Frame_E922B809;
        internal ImageBox _componentsC_ImageBox_01_0D8EE62D;
        internal Layout _layouts11L_FlexV_8459A500;
        internal Layout _layouts111L_FlexH_B69EC7DF;
        internal ImageTileBottom _componentC_ImageTileBottom_06_17B9F151;
        internal ImageTileBottom _componentC_ImageTileBottom_06_43809E4B;
        internal ImageTileBottom _componentC_ImageTileBottom_06_7F9A1B45;
        internal ImageTileBottom _componentC_ImageTileBottom_06_98389D49;
        internal ImageTileBottom _componentC_ImageTileBottom_06_75442CF5;
        internal ImageTileBottom _componentC_ImageTileBottom_06_ADC6EC76;
        internal Layout _layouts112L_FlexV_62DAD8FE;
        internal Layout _layouts1121L_FlexH_15059F79;
        internal Divider _componentI_DividerH_Top_67E45EB6;
        internal Layout _layouts1122L_FlexH_63FD1CD2;
        internal ImageBox _componentC_ImageBox_01_23295ACF;
        internal TextBox _componentC_TextBoxSingleLine_01_AB4F410B;
        internal ImageBox _componentC_ImageBox_01_B4568B8E;
        internal TextBox _componentC_TextBoxSingleLine_01_FC1A4E28;

        private void InitializeComponent()
        {
            global::Tizen.NUI.Xaml.Extensions.LoadFromXaml(this, typeof(ControlMenuForScreen));
        }

        private void ExitXaml()
        {
            global::Tizen.NUI.EXaml.EXamlExtensions.DisposeXamlElements(this);
        }
    }
}
