// InitializeComponent of ControlMenuForSignage.xaml (what the toolkit's XAML generator makes): the x:Name fields, filled by
// the NUI stand-in's XAML loader from the embedded .xaml.
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Prism.One
{
    public partial class ControlMenuForSignage
    {
        /// <summary>The view on a layer with the default layout type and no default background.</summary>
        public ControlMenuForSignage(global::Tizen.NUI.Layer parent) : this(parent, LayoutTypes.Frame, false)
        {
        }

        internal Layout _panelL_FlexH_78BF955D;
        internal Layout _layouts1L_Frame_165CEE76;
        internal ImageBox _componentsC_ImageBox_01_A99FBCB2;
        internal Layout _layouts11L_FlexV_4136CEB6;
        internal Layout _layouts111L_FlexH_47A846D6;
        internal ImageTileBottom _componentC_ImageTileBottom_06_C9EAE359;
        internal ImageTileBottom _componentC_ImageTileBottom_06_0515B16B;
        internal Layout _layouts112L_FlexV_C13199A5;
        internal Layout _layouts1121L_FlexH_81D22012;
        internal Divider _componentI_DividerH_Top_F136863D;
        internal Layout _layouts1122L_FlexH_8AC6535A;
        internal ImageBox _componentC_ImageBox_01_8BFA49B1;
        internal TextBox _componentC_TextBoxSingleLine_01_300F3899;
        internal ImageBox _componentC_ImageBox_01_93BE2AFF;
        internal TextBox _componentC_TextBoxSingleLine_01_174ECD3A;

        private void InitializeComponent()
        {
            global::Tizen.NUI.Xaml.Extensions.LoadFromXaml(this, typeof(ControlMenuForSignage));
        }

        private void ExitXaml()
        {
            global::Tizen.NUI.EXaml.EXamlExtensions.DisposeXamlElements(this);
        }
    }
}
