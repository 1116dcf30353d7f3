// The other half of the generated MainCHManager (what the toolkit's XAML generator makes beside InitializeComponent
// in MainCHManager.xaml.cs): the named fields, the constructor, the resources and the data templates of the lists.
using Tizen.NUI;
using Tizen.NUI.Binding;
using Tizen.TV.FLUX.Component;
using Layout = Tizen.TV.FLUX.Component.Layout;

namespace Tizen.TV.Prism.CH_Manager
{
    public partial class MainCHManager
    {
        public MainCHManager mMainCHManager;
        public Layout _layout11L_FlexV_6EA4B71D;
        public Header _componentC_Header_01_BF9AC778;
        public Layout _layout12L_FlexH_24E5F2C7;
        public Layout _layout121L_FlexV_D61126C2;
        public PIG_Program1_L_Frame_DBD03CD2Ex Layout_1;
        public Layout _layout122L_FlexV_64DB6531;
        public Layout _layout1221L_FlexH_DE81CD2B;
        public TextBox _componentC_TextBoxSingleLine_01_AAA39C3F;
        public Layout _layout1222L_FlexH_AB0BBF00;
        public Info_Area1_L_FlexH_0833D435Ex Layout_3;
        public Layout _layout1223L_FlexH_2D09DD61;
        public TextBox _componentC_TextBoxMultiLine_01_D5AC46AC;
        public Layout _layout13L_FlexH_CF75C659;
        public Layout _layout131L_FlexV_57B9654E;
        public Layout _componentL_Frame_6B547FF9;
        public Layout _componentL_FlexH_A5087297;
        public TextBox _componentC_TextBoxSingleLine_01_E3A989EA;
        public Layout _componentL_Frame_FDB4F4C9;
        public ListV _componentP_ListV_01_3CE6F455;
        public Layout _componentL_Frame_D8AB1B95;
        public Layout _componentL_FlexH_7B0B270D;
        public TextBox _componentC_TextBoxSingleLine_01_BEC2417E;
        public Layout _componentL_Frame_D2DFD8FD;
        public ListV _componentP_ListV_01_EE220D77;
        public Layout _layout132L_FlexH_8D756DD5;
        public Layout _layout1321L_FlexV_516C75BA;
        public Layout _listL_FlexV_10ADB8A5;
        public ChannelList_P_ListV_01_C0222EE4Ex ListV_1;
        public Layout _layout1322L_FlexV_67983D29;
        public Layout _layout13221L_FlexV_B8B3DB88;
        public Layout _componentL_FlexH_1820E280;
        public TextTileSingleLine _componentC_TextTileSingleLine_02_289F1C89;
        public Layout _componentL_FlexH_0847C51C;
        public TextBox _componentC_TextBoxSingleLine_01_783B55DF;
        public Layout _layout13222L_FlexV_DC25052B;
        public Layout _layout13223L_FlexV_5E7D7A24;
        public ButtonBasicText _componentC_ButtonBasicText_01_CD4863F8;
        public ButtonBasicText _componentC_ButtonBasicText_01_CF5254BA;
        public ButtonBasicText _componentC_ButtonBasicText_01_73278741;
        public ButtonBasicText _componentC_ButtonBasicText_01_77D40B75;
        public ButtonBasicText _componentC_ButtonBasicText_01_510834BD;
        public ButtonBasicText _componentC_ButtonBasicText_01_6AA87111;
        public ButtonBasicText _componentC_ButtonBasicText_01_6A1083DC;
        private ___Type___For___RemoveEvent___ ___Info_Of_RemoveEvent___;

        public MainCHManager() : base(LayoutTypes.FlexV)
        {
            InitializeComponent();
        }

        public ResourceDictionary XamlResources { get; set; }

        private sealed class ___Type___For___RemoveEvent___
        {
            public void Call()
            {
            }
        }

        private class _InitializeComponent_anonXamlCDataTemplate_7
        {
            public object[] parentValues;
            public MainCHManager root;

            /// <summary>Makes one single-line category tile for an item of a list bound to this template.</summary>
            public object LoadDataTemplate() => new TextTileSingleLine("C_TextTileSingleLine_02") { Name = "CategoryItem" };
        }

        private class _InitializeComponent_anonXamlCDataTemplate_8
        {
            public object[] parentValues;
            public MainCHManager root;

            /// <summary>Makes one double-line channel tile for an item of a list bound to this template.</summary>
            public object LoadDataTemplate() => new TextTileSingleLine("C_TextTileDoubleLine_04") { Name = "ChannelItem" };
        }

        private class _InitializeComponent_anonXamlCDataTemplate_9
        {
            public object[] parentValues;
            public MainCHManager root;

            /// <summary>Makes one single-line favourite tile for an item of a list bound to this template.</summary>
            public object LoadDataTemplate() => new TextTileSingleLine("C_TextTileSingleLine_02") { Name = "FavoriteItem" };
        }
    }
}
