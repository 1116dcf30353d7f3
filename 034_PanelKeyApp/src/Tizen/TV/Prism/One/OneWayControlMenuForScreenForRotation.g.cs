// InitializeComponent of OneWayControlMenuForScreenForRotation.xaml (what the toolkit's XAML generator makes): the x:Name fields, filled by
// the NUI stand-in's XAML loader from the embedded .xaml.
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Prism.One
{
    public partial class RemoteLessControlMenuForScreenForRotation
    {
        /// <summary>The view on a layer with the default layout type and no default background.</summary>
        public RemoteLessControlMenuForScreenForRotation(global::Tizen.NUI.Layer parent) : this(parent, LayoutTypes.Frame, false)
        {
        }

        internal Layout _panelL_FlexH_6FEC88FB;
        internal Layout _layouts1L_Frame_71503178;
        internal ImageBox _componentsC_ImageBox_01_CF6DA924;
        internal Layout _layouts11L_FlexV_496CE6A2;
        internal Layout _layouts111L_FlexH_324F6F4D;
        internal ImageTileBottom _componentC_ImageTileBottom_06_ACD32CF8;
        internal ImageTileBottom _componentC_ImageTileBottom_06_0E0B2C19;
        internal ImageTileBottom _componentC_ImageTileBottom_06_A51B34B1;
        internal ImageTileBottom _componentC_ImageTileBottom_06_CCA53A0B;
        internal ImageTileBottom _componentC_ImageTileBottom_06_602A36F9;
        internal ImageTileBottom _componentC_ImageTileBottom_06_BC0E7F9A;
        internal ImageTileBottom _componentC_ImageTileBottom_06_EE6B918C;
        internal ImageTileBottom _componentC_ImageTileBottom_06_E5C7D590;
        internal ImageTileBottom _componentC_ImageTileBottom_06_01F813AC;
        internal Layout _layouts112L_FlexV_4D1972E3;
        internal Layout _layouts1121L_FlexH_A18F28B2;
        internal Divider _componentI_DividerH_Top_DF72782E;
        internal Layout _layouts1122L_FlexH_39094C8C;
        internal ImageBox _componentC_ImageBox_01_7AC4CEA1;
        internal TextBox _componentC_TextBoxSingleLine_01_C1C8E01A;
        internal ImageBox _componentC_ImageBox_01_AF1AB492;
        internal TextBox _componentC_TextBoxSingleLine_01_A8BA1057;

        private void InitializeComponent()
        {
            global::Tizen.NUI.Xaml.Extensions.LoadFromXaml(this, typeof(RemoteLessControlMenuForScreenForRotation));
        }

        private void ExitXaml()
        {
            global::Tizen.NUI.EXaml.EXamlExtensions.DisposeXamlElements(this);
        }
    }
}
