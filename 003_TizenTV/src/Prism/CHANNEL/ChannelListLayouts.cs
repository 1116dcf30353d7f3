// Generated Prism layouts of the channel list screens whose code was not in the repo (002 builds its screens on them),
// in their plainest code form: each builds the named views the present code looks up (the x:Name fields), the item
// templates of its lists (XamlResources) and, where an *Ex subclass exists, calls InitializeAppLogic.
using Tizen.NUI;
using Tizen.NUI.Binding;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Prism.STANDARD;
using Layout = Tizen.TV.FLUX.Component.Layout;

namespace Tizen.TV.Prism.CHANNEL
{
    /// <summary>The frame of the channel list (landscape): the list of channel tiles.</summary>
    public class ChannelList_L_Frame_11C5F317 : Layout
    {
        public ListV _componentP_ListV_01_11C5F317;

        public ChannelList_L_Frame_11C5F317() : base(LayoutTypes.FlexV)
        {
            Name = "ChannelList_L_Frame_11C5F317";
            _componentP_ListV_01_11C5F317 = new ListV("P_ListV_01") { Name = "_componentP_ListV_01_11C5F317" };
            Add(_componentP_ListV_01_11C5F317);
        }
    }

    /// <summary>The frame of the channel list (portrait).</summary>
    public class ChannelList_L_Frame_AB6B26F1 : Layout
    {
        public ListV _componentP_ListV_01_AB6B26F1;

        public ChannelList_L_Frame_AB6B26F1() : base(LayoutTypes.FlexV)
        {
            Name = "ChannelList_L_Frame_AB6B26F1";
            _componentP_ListV_01_AB6B26F1 = new ListV("P_ListV_01") { Name = "_componentP_ListV_01_AB6B26F1" };
            Add(_componentP_ListV_01_AB6B26F1);
        }
    }

    /// <summary>
    /// The landscape channel list screen: a category column (header and list), a favourites column (header and list),
    /// the channel list, the antenna/sort row and the Edit button.
    /// </summary>
    public class MainCHList : RootLayout
    {
        public RootLayout mMainCHList;
        public Layout _componentL_FlexV_FC7E8C6D;
        public Layout _componentL_Frame_58821ABF;
        public Layout Layout_1;
        public Layout _componentL_Frame_FD042E4F;
        public TextBox _componentC_TextBoxSingleLine_01_8BA2F058;
        public ListV _componentP_ListV_01_80370AB9;
        public Layout _mainList1L_Frame_F5B18F15;
        public Layout _componentL_Frame_16AA238D;
        public TextBox _componentC_TextBoxSingleLine_01_3D9FC37F;
        public ListV _componentP_ListV_01_D133EADC;
        public ChannelList_L_Frame_11C5F317 Layout_3;
        public ButtonBasicText _componentC_ButtonBasicText_01_93A41D75;

        public MainCHList(Layer parent) : base(parent, LayoutTypes.FlexH, false)
        {
            Name = "MainCHList";
            mMainCHList = this;
            XamlResources = new ResourceDictionary
            {
                ["DataTemplate_componentC_TextTileSingleLine_02_53F7BCF0"] = Tile("C_TextTileSingleLine_02", "_componentC_TextTileSingleLine_02_53F7BCF0"),
                ["DataTemplate_componentC_TextTileDoubleLine_04_30500B04"] = Tile("C_TextTileDoubleLine_04", "_componentC_TextTileDoubleLine_04_30500B04"),
                ["DataTemplate_componentC_TextTileSingleLine_02_B97B2AAC"] = Tile("C_TextTileSingleLine_02", "_componentC_TextTileSingleLine_02_B97B2AAC"),
            };
            _componentL_FlexV_FC7E8C6D = new Layout(LayoutTypes.FlexV) { Name = "_componentL_FlexV_FC7E8C6D" };
            _componentL_Frame_58821ABF = new Layout(LayoutTypes.Frame) { Name = "_componentL_Frame_58821ABF" };
            Layout_1 = new Layout(LayoutTypes.Frame) { Name = "Layout_1" };
            _componentL_Frame_58821ABF.Add(Layout_1);
            _componentL_Frame_FD042E4F = new Layout(LayoutTypes.FlexV) { Name = "_componentL_Frame_FD042E4F" };
            _componentC_TextBoxSingleLine_01_8BA2F058 = new TextBox("C_TextBoxSingleLine_01") { Name = "_componentC_TextBoxSingleLine_01_8BA2F058" };
            _componentP_ListV_01_80370AB9 = new ListV("P_ListV_01") { Name = "_componentP_ListV_01_80370AB9" };
            _componentL_Frame_FD042E4F.Add(_componentC_TextBoxSingleLine_01_8BA2F058);
            _componentL_Frame_FD042E4F.Add(_componentP_ListV_01_80370AB9);
            _componentC_ButtonBasicText_01_93A41D75 = new ButtonBasicText("C_ButtonBasicText_01") { Name = "_componentC_ButtonBasicText_01_93A41D75", Text = "Edit" };
            _componentL_FlexV_FC7E8C6D.Add(_componentL_Frame_58821ABF);
            _componentL_FlexV_FC7E8C6D.Add(_componentL_Frame_FD042E4F);
            _componentL_FlexV_FC7E8C6D.Add(_componentC_ButtonBasicText_01_93A41D75);

            _mainList1L_Frame_F5B18F15 = new Layout(LayoutTypes.FlexH) { Name = "_mainList1L_Frame_F5B18F15" };
            _componentL_Frame_16AA238D = new Layout(LayoutTypes.FlexV) { Name = "_componentL_Frame_16AA238D" };
            _componentC_TextBoxSingleLine_01_3D9FC37F = new TextBox("C_TextBoxSingleLine_01") { Name = "_componentC_TextBoxSingleLine_01_3D9FC37F" };
            _componentP_ListV_01_D133EADC = new ListV("P_ListV_01") { Name = "_componentP_ListV_01_D133EADC" };
            _componentL_Frame_16AA238D.Add(_componentC_TextBoxSingleLine_01_3D9FC37F);
            _componentL_Frame_16AA238D.Add(_componentP_ListV_01_D133EADC);
            Layout_3 = new ChannelList_L_Frame_11C5F317();
            _mainList1L_Frame_F5B18F15.Add(_componentL_Frame_16AA238D);
            _mainList1L_Frame_F5B18F15.Add(Layout_3);

            Add(_componentL_FlexV_FC7E8C6D);
            Add(_mainList1L_Frame_F5B18F15);
        }

        public ResourceDictionary XamlResources { get; set; }

        internal static DataTemplate Tile(string preset, string name) =>
            new DataTemplate(() => name.Contains("DoubleLine") ? new TextTileDoubleLine(preset) { Name = name } : (object)new TextTileSingleLine(preset) { Name = name });
    }

    /// <summary>
    /// The portrait channel list screen: the preview (PIG) row on top, then the category and favourites columns, the
    /// channel list, the antenna/sort row and the Edit button.
    /// </summary>
    public class MainCHListPortrait : RootLayout
    {
        public RootLayout mMainCHListPortrait;
        public Layout _layout11L_FlexH_1B7462C7;
        public Layout _layout121L_FlexV_DCFE22BD;
        public Layout _componentL_FlexV_E73FA9B7;
        public Layout _componentL_Frame_CD78111B;
        public Layout Layout_8;
        public Layout Layout_6;
        public Layout _componentL_Frame_B827080E;
        public TextBox _componentC_TextBoxSingleLine_01_FC7E6EC5;
        public ListV _componentP_ListV_01_72399775;
        public Layout _componentL_Frame_3C291645;
        public TextBox _componentC_TextBoxSingleLine_01_12E51667;
        public ListV _componentP_ListV_01_0FEBCB63;
        public Layout _mainList2L_Frame_D2CB315D;
        public ChannelList_L_Frame_AB6B26F1 Layout_10;
        public ButtonBasicText _componentC_ButtonBasicText_01_E5626FF4;

        public MainCHListPortrait(Layer parent) : base(parent, LayoutTypes.FlexV, false)
        {
            Name = "MainCHListPortrait";
            mMainCHListPortrait = this;
            XamlResources = new ResourceDictionary
            {
                ["DataTemplate_componentC_TextTileSingleLine_02_A7CEACA6"] = MainCHList.Tile("C_TextTileSingleLine_02", "_componentC_TextTileSingleLine_02_A7CEACA6"),
                ["DataTemplate_componentC_TextTileDoubleLine_04_71721FFF"] = MainCHList.Tile("C_TextTileDoubleLine_04", "_componentC_TextTileDoubleLine_04_71721FFF"),
                ["DataTemplate_componentC_TextTileSingleLine_02_035C0836"] = MainCHList.Tile("C_TextTileSingleLine_02", "_componentC_TextTileSingleLine_02_035C0836"),
            };
            _layout11L_FlexH_1B7462C7 = new Layout(LayoutTypes.FlexH) { Name = "_layout11L_FlexH_1B7462C7" };
            _layout121L_FlexV_DCFE22BD = new Layout(LayoutTypes.FlexV) { Name = "_layout121L_FlexV_DCFE22BD" };
            _componentL_FlexV_E73FA9B7 = new Layout(LayoutTypes.FlexV) { Name = "_componentL_FlexV_E73FA9B7" };
            _componentL_Frame_CD78111B = new Layout(LayoutTypes.Frame) { Name = "_componentL_Frame_CD78111B" };
            Layout_8 = new Layout(LayoutTypes.Frame) { Name = "Layout_8" };
            _componentL_Frame_CD78111B.Add(Layout_8);
            Layout_6 = new Layout(LayoutTypes.Frame) { Name = "Layout_6" };
            _componentL_Frame_B827080E = new Layout(LayoutTypes.FlexV) { Name = "_componentL_Frame_B827080E" };
            _componentC_TextBoxSingleLine_01_FC7E6EC5 = new TextBox("C_TextBoxSingleLine_01") { Name = "_componentC_TextBoxSingleLine_01_FC7E6EC5" };
            _componentP_ListV_01_72399775 = new ListV("P_ListV_01") { Name = "_componentP_ListV_01_72399775" };
            _componentL_Frame_B827080E.Add(_componentC_TextBoxSingleLine_01_FC7E6EC5);
            _componentL_Frame_B827080E.Add(_componentP_ListV_01_72399775);
            _componentC_ButtonBasicText_01_E5626FF4 = new ButtonBasicText("C_ButtonBasicText_01") { Name = "_componentC_ButtonBasicText_01_E5626FF4", Text = "Edit" };
            _componentL_FlexV_E73FA9B7.Add(_componentL_Frame_CD78111B);
            _componentL_FlexV_E73FA9B7.Add(_componentL_Frame_B827080E);
            _componentL_FlexV_E73FA9B7.Add(Layout_6);
            _componentL_FlexV_E73FA9B7.Add(_componentC_ButtonBasicText_01_E5626FF4);
            _layout121L_FlexV_DCFE22BD.Add(_componentL_FlexV_E73FA9B7);

            _componentL_Frame_3C291645 = new Layout(LayoutTypes.FlexV) { Name = "_componentL_Frame_3C291645" };
            _componentC_TextBoxSingleLine_01_12E51667 = new TextBox("C_TextBoxSingleLine_01") { Name = "_componentC_TextBoxSingleLine_01_12E51667" };
            _componentP_ListV_01_0FEBCB63 = new ListV("P_ListV_01") { Name = "_componentP_ListV_01_0FEBCB63" };
            _componentL_Frame_3C291645.Add(_componentC_TextBoxSingleLine_01_12E51667);
            _componentL_Frame_3C291645.Add(_componentP_ListV_01_0FEBCB63);
            _mainList2L_Frame_D2CB315D = new Layout(LayoutTypes.FlexH) { Name = "_mainList2L_Frame_D2CB315D" };
            Layout_10 = new ChannelList_L_Frame_AB6B26F1();
            _mainList2L_Frame_D2CB315D.Add(_componentL_Frame_3C291645);
            _mainList2L_Frame_D2CB315D.Add(Layout_10);

            var lists = new Layout(LayoutTypes.FlexH) { Name = "_layout12L_FlexH" };
            lists.Add(_layout121L_FlexV_DCFE22BD);
            lists.Add(_mainList2L_Frame_D2CB315D);
            Add(_layout11L_FlexH_1B7462C7);
            Add(lists);
        }

        public ResourceDictionary XamlResources { get; set; }
    }

    /// <summary>The no-channel box (landscape): an image, the "try a channel scan" text, Scan Now and Cancel.</summary>
    public class Component_L_FlexV_7714C5F6 : Layout
    {
        public ImageBox ImageBox_1;
        public TextBox _componentC_TextBoxMultiLine_01_939FFD1C;
        public ButtonBasicText _componentC_ButtonBasicText_01_C51E46B4;
        public ButtonBasicText _componentC_ButtonBasicText_01_5574D3C7;

        public Component_L_FlexV_7714C5F6() : base(LayoutTypes.FlexV)
        {
            Name = "Component_L_FlexV_7714C5F6";
            var image = new Layout(LayoutTypes.Frame) { Name = "ImageFrame" };
            ImageBox_1 = new ImageBox("C_ImageBox_01") { Name = "ImageBox_1" };
            image.Add(ImageBox_1);
            _componentC_TextBoxMultiLine_01_939FFD1C = new TextBox("C_TextBoxMultiLine_01") { Name = "_componentC_TextBoxMultiLine_01_939FFD1C" };
            var buttons = new Layout(LayoutTypes.FlexH) { Name = "Buttons" };
            _componentC_ButtonBasicText_01_C51E46B4 = new ButtonBasicText("C_ButtonBasicText_01") { Name = "_componentC_ButtonBasicText_01_C51E46B4" };
            _componentC_ButtonBasicText_01_5574D3C7 = new ButtonBasicText("C_ButtonBasicText_01") { Name = "_componentC_ButtonBasicText_01_5574D3C7" };
            buttons.Add(_componentC_ButtonBasicText_01_C51E46B4);
            buttons.Add(_componentC_ButtonBasicText_01_5574D3C7);
            Add(image);
            Add(_componentC_TextBoxMultiLine_01_939FFD1C);
            Add(buttons);
        }
    }

    /// <summary>The no-channel box (portrait).</summary>
    public class Component_L_Frame_681B901D : Layout
    {
        public ImageBox ImageBox_3;
        public TextBox _componentC_TextBoxMultiLine_01_8486CCC4;
        public ButtonBasicText _componentC_ButtonBasicText_01_C92E41BC;
        public ButtonBasicText _componentC_ButtonBasicText_01_AAE0D5F0;

        public Component_L_Frame_681B901D() : base(LayoutTypes.FlexV)
        {
            Name = "Component_L_Frame_681B901D";
            var image = new Layout(LayoutTypes.Frame) { Name = "ImageFrame" };
            ImageBox_3 = new ImageBox("C_ImageBox_01") { Name = "ImageBox_3" };
            image.Add(ImageBox_3);
            _componentC_TextBoxMultiLine_01_8486CCC4 = new TextBox("C_TextBoxMultiLine_01") { Name = "_componentC_TextBoxMultiLine_01_8486CCC4" };
            var buttons = new Layout(LayoutTypes.FlexH) { Name = "Buttons" };
            _componentC_ButtonBasicText_01_C92E41BC = new ButtonBasicText("C_ButtonBasicText_01") { Name = "_componentC_ButtonBasicText_01_C92E41BC" };
            _componentC_ButtonBasicText_01_AAE0D5F0 = new ButtonBasicText("C_ButtonBasicText_01") { Name = "_componentC_ButtonBasicText_01_AAE0D5F0" };
            buttons.Add(_componentC_ButtonBasicText_01_C92E41BC);
            buttons.Add(_componentC_ButtonBasicText_01_AAE0D5F0);
            Add(image);
            Add(_componentC_TextBoxMultiLine_01_8486CCC4);
            Add(buttons);
        }
    }

    /// <summary>The tunerless product's image in the no-channel box.</summary>
    public class Component_C_ImageBox_01_EABD8BCDEx : Component_C_ImageBox_01_EABD8BCD
    {
    }

    /// <summary>The antenna drop-down with the sort icon button.</summary>
    public class Component_L_Frame_3E6472E8Ex : Layout
    {
        public ButtonDropDown _componentC_ButtonDropdown_01_05B26D1A;
        public ButtonBasicIcon _componentC_ButtonBasicIcon_01_BF5C0245;

        public Component_L_Frame_3E6472E8Ex() : base(LayoutTypes.FlexH)
        {
            Name = "Component_L_Frame_3E6472E8";
            _componentC_ButtonDropdown_01_05B26D1A = new ButtonDropDown("C_ButtonDropDown_01") { Name = "_componentC_ButtonDropdown_01_05B26D1A" };
            _componentC_ButtonBasicIcon_01_BF5C0245 = new ButtonBasicIcon("C_ButtonBasicIcon_01") { Name = "_componentC_ButtonBasicIcon_01_BF5C0245" };
            Add(_componentC_ButtonDropdown_01_05B26D1A);
            Add(_componentC_ButtonBasicIcon_01_BF5C0245);
        }
    }

    /// <summary>The antenna drop-down alone.</summary>
    public class Component_L_Frame_A9260F27Ex : Layout
    {
        public ButtonDropDown _componentC_ButtonDropdown_01_108D1107;

        public Component_L_Frame_A9260F27Ex() : base(LayoutTypes.FlexH)
        {
            Name = "Component_L_Frame_A9260F27";
            _componentC_ButtonDropdown_01_108D1107 = new ButtonDropDown("C_ButtonDropDown_01") { Name = "_componentC_ButtonDropdown_01_108D1107" };
            Add(_componentC_ButtonDropdown_01_108D1107);
        }
    }

    /// <summary>The option list beside a single-line row.</summary>
    public class Component_P_ListOption_02_BA9DACF8 : ListOption
    {
        public Component_P_ListOption_02_BA9DACF8() : base("P_ListOption_02") { Name = "Component_P_ListOption_02_BA9DACF8"; }
    }

    /// <summary>The option list beside a double-line row (and the add/delete options in portrait).</summary>
    public class Component_P_ListOption_02_D89ADECE : ListOption
    {
        public Component_P_ListOption_02_D89ADECE() : base("P_ListOption_02") { Name = "Component_P_ListOption_02_D89ADECE"; }
    }

    /// <summary>The more/edit option list of a channel row (portrait).</summary>
    public class Component_P_ListOption_02_2CB4FB58 : ListOption
    {
        public Component_P_ListOption_02_2CB4FB58() : base("P_ListOption_02") { Name = "Component_P_ListOption_02_2CB4FB58"; }
    }

    /// <summary>The floating channel-number box.</summary>
    public class Component_L_FlexV_F7CD76B1 : Layout
    {
        public Component_L_FlexV_F7CD76B1() : base(LayoutTypes.FlexV) { Name = "Component_L_FlexV_F7CD76B1"; }
    }

    /// <summary>The floating check box (right side of a drop-down).</summary>
    public class Component_L_Frame_1530DD42 : Layout
    {
        public Component_L_Frame_1530DD42() : base(LayoutTypes.Frame) { Name = "Component_L_Frame_1530DD42"; }
    }

    /// <summary>The floating check box (centre of a drop-down).</summary>
    public class Component_L_Frame_172C4C8C : Layout
    {
        public Component_L_Frame_172C4C8C() : base(LayoutTypes.Frame) { Name = "Component_L_Frame_172C4C8C"; }
    }

    /// <summary>The floating check box of a favourite row.</summary>
    public class Component_L_Frame_8A55F4C3 : Layout
    {
        public Component_L_Frame_8A55F4C3() : base(LayoutTypes.Frame) { Name = "Component_L_Frame_8A55F4C3"; }
    }

    /// <summary>The floating check box of a number-edit row.</summary>
    public class Component_L_Frame_9089F112 : Layout
    {
        public Component_L_Frame_9089F112() : base(LayoutTypes.Frame) { Name = "Component_L_Frame_9089F112"; }
    }

    /// <summary>The floating square shadow.</summary>
    public class Component_L_FlexV_5DB8B83AEx : Layout
    {
        public Component_L_FlexV_5DB8B83AEx() : base(LayoutTypes.FlexV) { Name = "Component_L_FlexV_5DB8B83A"; }
    }

    /// <summary>The floating circle shadow.</summary>
    public class Component_L_FlexV_7A50C45EEx : Layout
    {
        public Component_L_FlexV_7A50C45EEx() : base(LayoutTypes.FlexV) { Name = "Component_L_FlexV_7A50C45E"; }
    }
}
