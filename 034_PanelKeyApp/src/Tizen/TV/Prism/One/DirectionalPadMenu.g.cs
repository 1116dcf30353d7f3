// InitializeComponent of DirectionalPadMenu.xaml (what the toolkit's XAML generator makes): the x:Name fields, filled by
// the NUI stand-in's XAML loader from the embedded .xaml.
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Prism.One
{
    public partial class DirectionalPadMenu
    {
        /// <summary>The view on a layer with the default layout type and no default background.</summary>
        public DirectionalPadMenu(global::Tizen.NUI.Layer parent) : this(parent, LayoutTypes.Frame, false)
        {
        }

        internal Layout _panelL_FlexH_E853D53F;
        internal Layout _layouts1L_Frame_3B87F71C;
        internal ImageBox _componentsC_ImageBox_01_41003D26;
        internal Layout _layouts11L_FlexV_1C67654E;
        internal Layout _layouts111L_FlexH_87F6B1A5;
        internal ImageTileBottom _componentC_ImageTileBottom_06_F5252DA2;
        internal ImageTileBottom _componentC_ImageTileBottom_06_CC93D643;
        internal ImageTileBottom _componentC_ImageTileBottom_06_83E4BC37;
        internal ImageTileBottom _componentC_ImageTileBottom_06_1A8C5169;
        internal ImageTileBottom _componentC_ImageTileBottom_06_71C46484;
        internal ImageTileBottom _componentC_ImageTileBottom_06_120D9A0A;
        internal ImageTileBottom _componentC_ImageTileBottom_06_69896F9A;
        internal Layout _layouts112L_FlexV_6BFD4D7C;
        internal Layout _layouts1121L_FlexH_6FAAE2D9;
        internal Divider _componentI_DividerH_Top_6DE6E15D;
        internal Layout _layouts1122L_FlexH_2611349B;
        internal ImageBox _componentC_ImageBox_01_ECBB8A17;
        internal TextBox _componentC_TextBoxSingleLine_01_2956C889;
        internal ImageBox _componentC_ImageBox_01_71DC4791;
        internal TextBox _componentC_TextBoxSingleLine_01_C72597A8;

        private void InitializeComponent()
        {
            global::Tizen.NUI.Xaml.Extensions.LoadFromXaml(this, typeof(DirectionalPadMenu));
        }

        private void ExitXaml()
        {
            global::Tizen.NUI.EXaml.EXamlExtensions.DisposeXamlElements(this);
        }
    }
}
