// InitializeComponent of OneWayControlMenuForScreen.xaml (what the toolkit's XAML generator makes): the x:Name fields, filled by
// the NUI stand-in's XAML loader from the embedded .xaml.
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Prism.One
{
    public partial class RemoteLessControlMenuForScreen
    {
        /// <summary>The view on a layer with the default layout type and no default background.</summary>
        public RemoteLessControlMenuForScreen(global::Tizen.NUI.Layer parent) : this(parent, LayoutTypes.Frame, false)
        {
        }

        internal Layout _panelL_FlexH_E194E382;
        internal Layout _layouts1L_Frame_F56132BE;
        internal ImageBox _componentsC_ImageBox_01_0B481CD8;
        internal Layout _layouts11L_FlexV_C0B09E44;
        internal Layout _layouts111L_FlexH_AF7189DB;
        internal ImageTileBottom _componentC_ImageTileBottom_06_F0D3E74E;
        internal ImageTileBottom _componentC_ImageTileBottom_06_8944F427;
        internal ImageTileBottom _componentC_ImageTileBottom_06_C7E91CA3;
        internal ImageTileBottom _componentC_ImageTileBottom_06_CD9B4814;
        internal ImageTileBottom _componentC_ImageTileBottom_06_AFC7BFD9;
        internal ImageTileBottom _componentC_ImageTileBottom_06_1C29F7A0;
        internal ImageTileBottom _componentC_ImageTileBottom_06_C0BA7D0C;
        internal ImageTileBottom _componentC_ImageTileBottom_06_3A0D1E08;
        internal Layout _layouts112L_FlexV_CC0F3667;
        internal Layout _layouts1121L_FlexH_38577E8F;
        internal Divider _componentI_DividerH_Top_486DECEE;
        internal Layout _layouts1122L_FlexH_E3847684;
        internal ImageBox _componentC_ImageBox_01_2C834E17;
        internal TextBox _componentC_TextBoxSingleLine_01_3BF6676F;
        internal ImageBox _componentC_ImageBox_01_80895F98;
        internal TextBox _componentC_TextBoxSingleLine_01_E7ED61C4;

        private void InitializeComponent()
        {
            global::Tizen.NUI.Xaml.Extensions.LoadFromXaml(this, typeof(RemoteLessControlMenuForScreen));
        }

        private void ExitXaml()
        {
            global::Tizen.NUI.EXaml.EXamlExtensions.DisposeXamlElements(this);
        }
    }
}
