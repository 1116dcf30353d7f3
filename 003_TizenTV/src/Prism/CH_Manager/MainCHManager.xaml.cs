/*
 * Builds the channel-editing screen's view tree in code. InitializeComponent sets up a name scope
 * and three lazily loaded data templates, then nests layouts, text boxes, lists and buttons under
 * this root. Every view passes through RegisterView, which adds it to that shared scope before it
 * is placed. The static helpers turn size strings, paddings, colors and list or button settings
 * into the objects each view needs. Children are added to their parent before the parent is added
 * upward, and the root ends with three areas in order: header, program area, list area.
 */
using System.Collections.Generic;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Xaml;
using Tizen.TV.UIFW.UIConfig;
using Tizen.NUI;
using Tizen.NUI.Binding;
using Tizen.NUI.Binding.Internals;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Layout = Tizen.TV.FLUX.Component.Layout;
using Padding = Tizen.TV.FLUX.Component.Padding;

namespace Tizen.TV.Prism.CH_Manager
{
    public partial class MainCHManager : RootLayout
    {
        /// <summary>
        /// The name scope is attached and this page registered before any child, so every later
        /// RegisterView call shares it. Each DataTemplate only receives a LoadTemplate delegate
        /// here; its loader builds the template content when that delegate is invoked, not now.
        /// </summary>
        private void InitializeComponent()
        {
            ___Info_Of_RemoveEvent___ = new MainCHManager.___Type___For___RemoveEvent___();

            INameScope nameScope = new NameScope();
            NameScope.SetNameScope(this, nameScope);
            nameScope.RegisterName("mMainCHManager", this);
            if (StyleId == null)
            {
                StyleId = "mMainCHManager";
            }
            mMainCHManager = this;

            var resources = new ResourceDictionary();
            XamlResources = resources;

            var singleLineTemplate = new DataTemplate();
            var singleLineLoader = new _InitializeComponent_anonXamlCDataTemplate_7
            {
                parentValues = new object[] { singleLineTemplate, resources, this },
                root = this
            };
            ((IDataTemplate)singleLineTemplate).LoadTemplate = singleLineLoader.LoadDataTemplate;
            resources.Add("DataTemplate_componentC_TextTileSingleLine_02_F08F8499", singleLineTemplate);

            var doubleLineTemplate = new DataTemplate();
            var doubleLineLoader = new _InitializeComponent_anonXamlCDataTemplate_8
            {
                parentValues = new object[] { doubleLineTemplate, resources, this },
                root = this
            };
            ((IDataTemplate)doubleLineTemplate).LoadTemplate = doubleLineLoader.LoadDataTemplate;
            resources.Add("DataTemplate_componentC_TextTileDoubleLine_04_EA5969AB", doubleLineTemplate);

            var favoriteTemplate = new DataTemplate();
            var favoriteLoader = new _InitializeComponent_anonXamlCDataTemplate_9
            {
                parentValues = new object[] { favoriteTemplate, resources, this },
                root = this
            };
            ((IDataTemplate)favoriteTemplate).LoadTemplate = favoriteLoader.LoadDataTemplate;
            resources.Add("DataTemplate_componentC_TextTileSingleLine_02_1C60552A", favoriteTemplate);

            Name = "MainCHManager";

            // Header
            var headerLayout = _layout11L_FlexV_6EA4B71D = RegisterView(nameScope, new Layout(LayoutTypes.FlexV), "_layout11L_FlexV_6EA4B71D");
            SetUnitSizes(headerLayout, "240, 16", "0, -99999", "99999, -99999");
            headerLayout.LayoutParam = CreateLayoutParam(LayoutTypes.FlexV, Aligns.TopLeft, 0, ResizePolicyTypes.Weighted, ResizePolicyTypes.Fixed, 1, null, RearrangeRules.Default, CreatePadding(0, 0, 0, 0));

            var header = _componentC_Header_01_BF9AC778 = RegisterView(nameScope, new Header("C_Header_01"), "_componentC_Header_01_BF9AC778");
            SetUnitSizes(header, "0, 16", "0, 0", "0, 0");
            header.Text = "Edit Channels";
            header.LayoutParam = new LayoutItemParam
            {
                WidthResizePolicy = ResizePolicyTypes.FillToParent,
                HeightResizePolicy = ResizePolicyTypes.Fixed,
                Weight = 1
            };
            header.MainTextPropertyMap = new Dictionary<string, object>
            {
                { "PointSize", 56 },
                { "ThemeTextColorPreset", "CP_Info1100" }
            };
            header.AdditionalAreaContent = new List<ComponentBase>();
            header.FunctionAreaContent = new List<ComponentBase>();
            headerLayout.Add(header);
            Add(headerLayout);

            // Program preview and information
            var programArea = _layout12L_FlexH_24E5F2C7 = RegisterView(nameScope, new Layout(LayoutTypes.FlexH), "_layout12L_FlexH_24E5F2C7");
            SetUnitSizes(programArea, "240, 27", "0, 27", "0, 27");
            programArea.LayoutParam = CreateLayoutParam(LayoutTypes.FlexH, Aligns.TopLeft, 0, ResizePolicyTypes.Weighted, ResizePolicyTypes.FitToChildren, 1, true, RearrangeRules.None, CreatePadding(0, 0, 0, 0));

            var previewLayout = _layout121L_FlexV_D61126C2 = RegisterView(nameScope, new Layout(LayoutTypes.FlexV), "_layout121L_FlexV_D61126C2");
            SetUnitSizes(previewLayout, "48, 27", "48, -99999", "48, -99999");
            previewLayout.LayoutParam = CreateLayoutParam(LayoutTypes.FlexV, Aligns.TopLeft, 0, ResizePolicyTypes.Fixed, ResizePolicyTypes.Fixed, 1, false, RearrangeRules.None, CreatePadding(0, 0, 0, 0));

            var preview = Layout_1 = RegisterView(nameScope, new PIG_Program1_L_Frame_DBD03CD2Ex(), "Layout_1");
            previewLayout.Add(preview);
            programArea.Add(previewLayout);

            var infoLayout = _layout122L_FlexV_64DB6531 = RegisterView(nameScope, new Layout(LayoutTypes.FlexV), "_layout122L_FlexV_64DB6531");
            SetUnitSizes(infoLayout, "192, 27", "192, -99999", "275, -99999");
            infoLayout.ThemeBackgroundColorChip = "CC_CHMANAGER160";
            infoLayout.LayoutParam = CreateLayoutParam(LayoutTypes.FlexV, Aligns.CenterLeft, 1, ResizePolicyTypes.FitToChildren, ResizePolicyTypes.Fixed, 1, false, RearrangeRules.None, CreatePadding(0, 5, 0, 5));

            var titleRow = _layout1221L_FlexH_DE81CD2B = RegisterView(nameScope, new Layout(LayoutTypes.FlexH), "_layout1221L_FlexH_DE81CD2B");
            SetUnitSizes(titleRow, "182, 7", "-99999, -99999", "-99999, -99999");
            titleRow.LayoutParam = CreateLayoutParam(LayoutTypes.FlexH, Aligns.TopLeft, 0, ResizePolicyTypes.Fixed, ResizePolicyTypes.Fixed, null, false, RearrangeRules.Default, CreatePadding(0, 0, 0, 0));

            var title = _componentC_TextBoxSingleLine_01_AAA39C3F = RegisterView(nameScope, new TextBox("C_TextBoxSingleLine_01"), "_componentC_TextBoxSingleLine_01_AAA39C3F");
            SetUnitSizes(title, "182, 7", "0, 0", "182, 7");
            ConfigureTextBox(title, "Program Title Text Program Title Text Program Title Text", 36, "QuavilorOneUI_600", VerticalAlignment.Center,
                new LayoutItemParam
                {
                    WidthResizePolicy = ResizePolicyTypes.FillToParent,
                    HeightResizePolicy = ResizePolicyTypes.Fixed,
                    Omission = OmissionRules.None
                },
                CreateThemeColor("TextColor", ThemeColorType.Preset, "CP_Info1100"));
            titleRow.Add(title);
            infoLayout.Add(titleRow);

            var detailRow = _layout1222L_FlexH_AB0BBF00 = RegisterView(nameScope, new Layout(LayoutTypes.FlexH), "_layout1222L_FlexH_AB0BBF00");
            SetUnitSizes(detailRow, "182, 5", "-99999, -99999", "-99999, -99999");
            detailRow.LayoutParam = CreateLayoutParam(LayoutTypes.FlexH, Aligns.TopLeft, 0, ResizePolicyTypes.Fixed, ResizePolicyTypes.Fixed, null, false, RearrangeRules.Default, CreatePadding(0, 0, 0, 0));

            var detailArea = Layout_3 = RegisterView(nameScope, new Info_Area1_L_FlexH_0833D435Ex(), "Layout_3");
            detailRow.Add(detailArea);
            infoLayout.Add(detailRow);

            var descriptionRow = _layout1223L_FlexH_2D09DD61 = RegisterView(nameScope, new Layout(LayoutTypes.FlexH), "_layout1223L_FlexH_2D09DD61");
            SetUnitSizes(descriptionRow, "182, 8", "-99999, -99999", "-99999, -99999");
            descriptionRow.LayoutParam = CreateLayoutParam(LayoutTypes.FlexH, Aligns.TopLeft, 0, ResizePolicyTypes.Fixed, ResizePolicyTypes.Fixed, null, false, RearrangeRules.Default, CreatePadding(0, 0, 0, 0));

            var description = _componentC_TextBoxMultiLine_01_D5AC46AC = RegisterView(nameScope, new TextBox("C_TextBoxMultiLine_01"), "_componentC_TextBoxMultiLine_01_D5AC46AC");
            SetUnitSizes(description, "182, 8", "0, 0", "182, 8");
            ConfigureTextBox(description, "Description description description description description description description description description description description description\ndescription description description description description description description description description", 20, "QuavilorOneUI_400", VerticalAlignment.Top,
                new LayoutItemParam
                {
                    WidthResizePolicy = ResizePolicyTypes.FillToParent,
                    HeightResizePolicy = ResizePolicyTypes.Fixed,
                    Omission = OmissionRules.None
                },
                CreateThemeColor("TextColor", ThemeColorType.Preset, "CP_Info160"));
            descriptionRow.Add(description);
            infoLayout.Add(descriptionRow);
            programArea.Add(infoLayout);
            Add(programArea);

            // Lists and actions
            var listArea = _layout13L_FlexH_CF75C659 = RegisterView(nameScope, new Layout(LayoutTypes.FlexH), "_layout13L_FlexH_CF75C659");
            SetUnitSizes(listArea, "240, 92", "0, -99999", "0, -99999");
            listArea.LayoutParam = CreateLayoutParam(LayoutTypes.FlexH, Aligns.TopLeft, 0, ResizePolicyTypes.Weighted, ResizePolicyTypes.Fixed, null, true, RearrangeRules.Default, CreatePadding(0, 0, 0, 0));

            var groupColumn = _layout131L_FlexV_57B9654E = RegisterView(nameScope, new Layout(LayoutTypes.FlexV), "_layout131L_FlexV_57B9654E");
            SetUnitSizes(groupColumn, "48, 92", "48, 0", "48, 99999");
            groupColumn.ThemeBackgroundColorChip = "CC_CHMANAGER160";
            groupColumn.LayoutParam = CreateLayoutParam(LayoutTypes.FlexV, Aligns.TopLeft, 0, ResizePolicyTypes.FitToChildren, ResizePolicyTypes.FillToParent, 1, false, RearrangeRules.Default, CreatePadding(0, 0, 0, 0));

            var channelsTitleFrame = _componentL_Frame_6B547FF9 = RegisterView(nameScope, new Layout(LayoutTypes.Frame), "_componentL_Frame_6B547FF9");
            SetUnitSizes(channelsTitleFrame, "48, 4", "-99999, -99999", "-99999, -99999");
            channelsTitleFrame.ThemeBackgroundColorChip = "CC_BG110";
            channelsTitleFrame.LayoutParam = CreateLayoutParam(LayoutTypes.Frame, Aligns.TopLeft, 0, ResizePolicyTypes.Fixed, ResizePolicyTypes.Fixed, 0, false, RearrangeRules.Default, CreatePadding(0, 0, 0, 0));

            var channelsTitleRow = _componentL_FlexH_A5087297 = RegisterView(nameScope, new Layout(LayoutTypes.FlexH), "_componentL_FlexH_A5087297");
            SetUnitSizes(channelsTitleRow, "48, 4", "0, -99999", "0, -99999");
            channelsTitleRow.LayoutParam = CreateLayoutParam(LayoutTypes.FlexH, Aligns.CenterLeft, 0, ResizePolicyTypes.Weighted, ResizePolicyTypes.Fixed, 0, false, RearrangeRules.Default, CreatePadding(0, 5, 0, 5));

            var channelsTitle = _componentC_TextBoxSingleLine_01_E3A989EA = RegisterView(nameScope, new TextBox("C_TextBoxSingleLine_01"), "_componentC_TextBoxSingleLine_01_E3A989EA");
            SetUnitSizes(channelsTitle, "38, 4", "0, 0", "0, 0");
            ConfigureTextBox(channelsTitle, "Channels", 20, "QuavilorOneUI_600", VerticalAlignment.Center,
                new LayoutItemParam
                {
                    WidthResizePolicy = ResizePolicyTypes.FitToChildren,
                    HeightResizePolicy = ResizePolicyTypes.FitToChildren,
                    Weight = 0,
                    Omission = OmissionRules.None
                },
                CreateThemeColor("TextColor", ThemeColorType.Chip, "CC_Basic170"));
            channelsTitleRow.Add(channelsTitle);
            channelsTitleFrame.Add(channelsTitleRow);
            groupColumn.Add(channelsTitleFrame);

            var channelGroupFrame = _componentL_Frame_FDB4F4C9 = RegisterView(nameScope, new Layout(LayoutTypes.Frame), "_componentL_Frame_FDB4F4C9");
            SetUnitSizes(channelGroupFrame, "48, 48", "48, 48", "48, 48");
            channelGroupFrame.ThemeBackgroundColorChip = "CC_CHMANAGER160";
            channelGroupFrame.LayoutParam = CreateLayoutParam(LayoutTypes.Frame, Aligns.TopCenter, 0, ResizePolicyTypes.FitToChildren, ResizePolicyTypes.FitToChildren, 0, false, RearrangeRules.Default, CreatePadding(0, 0, 0, 0));

            var channelGroupList = _componentP_ListV_01_3CE6F455 = RegisterView(nameScope, new ListV("P_ListV_01"), "_componentP_ListV_01_3CE6F455");
            SetUnitSizes(channelGroupList, "48, 48", "0, 19", "0, 80");
            ConfigureEditList(channelGroupList, "_componentC_TextTileSingleLine_02_F08F8499",
                new LayoutItemParam
                {
                    WidthResizePolicy = ResizePolicyTypes.Fixed,
                    HeightResizePolicy = ResizePolicyTypes.Fixed,
                    ExpandWidthToUIArea = false
                },
                "CC_BG200");
            channelGroupFrame.Add(channelGroupList);
            groupColumn.Add(channelGroupFrame);

            var favoritesTitleFrame = _componentL_Frame_D8AB1B95 = RegisterView(nameScope, new Layout(LayoutTypes.Frame), "_componentL_Frame_D8AB1B95");
            SetUnitSizes(favoritesTitleFrame, "48, 4", "-99999, -99999", "-99999, -99999");
            favoritesTitleFrame.ThemeBackgroundColorChip = "CC_BG110";
            favoritesTitleFrame.LayoutParam = CreateLayoutParam(LayoutTypes.Frame, Aligns.TopLeft, 0, ResizePolicyTypes.Fixed, ResizePolicyTypes.Fixed, 0, false, RearrangeRules.Default, CreatePadding(0, 0, 0, 0));

            var favoritesTitleRow = _componentL_FlexH_7B0B270D = RegisterView(nameScope, new Layout(LayoutTypes.FlexH), "_componentL_FlexH_7B0B270D");
            SetUnitSizes(favoritesTitleRow, "48, 4", "0, -99999", "0, -99999");
            favoritesTitleRow.LayoutParam = CreateLayoutParam(LayoutTypes.FlexH, Aligns.CenterLeft, 4, ResizePolicyTypes.Weighted, ResizePolicyTypes.Fixed, 0, false, RearrangeRules.Default, CreatePadding(0, 5, 0, 5));

            var favoritesTitle = _componentC_TextBoxSingleLine_01_BEC2417E = RegisterView(nameScope, new TextBox("C_TextBoxSingleLine_01"), "_componentC_TextBoxSingleLine_01_BEC2417E");
            SetUnitSizes(favoritesTitle, "38, 4", "0, 0", "0, 0");
            ConfigureTextBox(favoritesTitle, "Favorites", 20, "QuavilorOneUI_600", VerticalAlignment.Center,
                new LayoutItemParam
                {
                    WidthResizePolicy = ResizePolicyTypes.FillToParent,
                    HeightResizePolicy = ResizePolicyTypes.FitToChildren,
                    Weight = 0,
                    Omission = OmissionRules.None
                },
                CreateThemeColor("TextColor", ThemeColorType.Chip, "CC_Basic170"));
            favoritesTitleRow.Add(favoritesTitle);
            favoritesTitleFrame.Add(favoritesTitleRow);
            groupColumn.Add(favoritesTitleFrame);

            var favoritesFrame = _componentL_Frame_D2DFD8FD = RegisterView(nameScope, new Layout(LayoutTypes.Frame), "_componentL_Frame_D2DFD8FD");
            SetUnitSizes(favoritesFrame, "48, 34", "-99999, 34", "-99999, 34");
            favoritesFrame.LayoutParam = CreateLayoutParam(LayoutTypes.Frame, Aligns.TopCenter, 0, ResizePolicyTypes.Fixed, ResizePolicyTypes.FitToChildren, 0, false, RearrangeRules.Default, CreatePadding(0, 0, 0, 0));

            var favoritesList = _componentP_ListV_01_EE220D77 = RegisterView(nameScope, new ListV("P_ListV_01"), "_componentP_ListV_01_EE220D77");
            SetUnitSizes(favoritesList, "48, 34", "0, 34", "0, 34");
            ConfigureEditList(favoritesList, "_componentC_TextTileSingleLine_02_1C60552A",
                new LayoutItemParam
                {
                    WidthResizePolicy = ResizePolicyTypes.Fixed,
                    HeightResizePolicy = ResizePolicyTypes.Fixed,
                    Weight = 0,
                    ExpandWidthToUIArea = false
                },
                "CC_Basic1100");
            favoritesFrame.Add(favoritesList);
            groupColumn.Add(favoritesFrame);
            listArea.Add(groupColumn);

            var channelArea = _layout132L_FlexH_8D756DD5 = RegisterView(nameScope, new Layout(LayoutTypes.FlexH), "_layout132L_FlexH_8D756DD5");
            SetUnitSizes(channelArea, "192, 92", "192, 92", "274, 92");
            channelArea.LayoutParam = CreateLayoutParam(LayoutTypes.FlexH, Aligns.TopLeft, 0, ResizePolicyTypes.Weighted, ResizePolicyTypes.FitToChildren, 1, false, RearrangeRules.Default, CreatePadding(0, 0, 0, 0));

            var channelColumn = _layout1321L_FlexV_516C75BA = RegisterView(nameScope, new Layout(LayoutTypes.FlexV), "_layout1321L_FlexV_516C75BA");
            SetUnitSizes(channelColumn, "131, 92", "131, 0", "213, 99999");
            channelColumn.ThemeBackgroundColorChip = "CC_BG200";
            channelColumn.LayoutParam = CreateLayoutParam(LayoutTypes.FlexV, Aligns.TopCenter, 0, ResizePolicyTypes.FillToParent, ResizePolicyTypes.FillToParent, 1, false, RearrangeRules.Default, CreatePadding(0, 0, 0, 0));

            var channelListLayout = _listL_FlexV_10ADB8A5 = RegisterView(nameScope, new Layout(LayoutTypes.FlexV), "_listL_FlexV_10ADB8A5");
            SetUnitSizes(channelListLayout, "131, 92", "131, 92", "213, 92");
            channelListLayout.ThemeBackgroundColorChip = "CC_CHMANAGER135";
            channelListLayout.LayoutParam = CreateLayoutParam(LayoutTypes.FlexV, Aligns.TopCenter, 0, ResizePolicyTypes.FitToChildren, ResizePolicyTypes.FitToChildren, null, false, RearrangeRules.Default, CreatePadding(0, 0, 0, 0));

            var channelList = ListV_1 = RegisterView(nameScope, new ChannelList_P_ListV_01_C0222EE4Ex(), "ListV_1");
            channelListLayout.Add(channelList);
            channelColumn.Add(channelListLayout);
            channelArea.Add(channelColumn);

            var actionColumn = _layout1322L_FlexV_67983D29 = RegisterView(nameScope, new Layout(LayoutTypes.FlexV), "_layout1322L_FlexV_67983D29");
            SetUnitSizes(actionColumn, "61, 92", "61, 0", "61, 99999");
            actionColumn.ThemeBackgroundColorChip = "CC_CHMANAGER1100";
            actionColumn.LayoutParam = CreateLayoutParam(LayoutTypes.FlexV, Aligns.TopCenter, 0, ResizePolicyTypes.FitToChildren, ResizePolicyTypes.FillToParent, 1, false, RearrangeRules.Default, CreatePadding(0, 0, 0, 0));

            var selectionLayout = _layout13221L_FlexV_B8B3DB88 = RegisterView(nameScope, new Layout(LayoutTypes.FlexV), "_layout13221L_FlexV_B8B3DB88");
            SetUnitSizes(selectionLayout, "61, 15", "61, 15", "61, 15");
            selectionLayout.LayoutParam = CreateLayoutParam(LayoutTypes.FlexV, Aligns.TopLeft, 0, ResizePolicyTypes.FitToChildren, ResizePolicyTypes.FitToChildren, 1, false, RearrangeRules.Default, CreatePadding(2, 2, 3, 8));

            var selectAllRow = _componentL_FlexH_1820E280 = RegisterView(nameScope, new Layout(LayoutTypes.FlexH), "_componentL_FlexH_1820E280");
            SetUnitSizes(selectAllRow, "40, 7", "-99999, -99999", "-99999, -99999");
            selectAllRow.LayoutParam = CreateLayoutParam(LayoutTypes.FlexH, Aligns.TopLeft, 2, ResizePolicyTypes.Fixed, ResizePolicyTypes.Fixed, null, false, RearrangeRules.Default, CreatePadding(0, 0, 0, 0));

            var selectAllTile = _componentC_TextTileSingleLine_02_289F1C89 = RegisterView(nameScope, new TextTileSingleLine(true, "C_TextTileSingleLine_02", TextTileBase.SelectionTypes.CheckBox, true), "_componentC_TextTileSingleLine_02_289F1C89");
            SetUnitSizes(selectAllTile, "45, 7", "0, 0", "0, 0");
            selectAllTile.InfoAreaAlignment = Aligns.Center;
            selectAllTile.InfoAreaItemGap = 1;
            selectAllTile.SelectionVisibility = true;
            selectAllTile.MainTextWeight = 1;
            selectAllTile.MainText = "Select all";
            selectAllTile.MainTextUnitSizeHeight = 4;
            selectAllTile.ImageBoxVisibility = false;
            selectAllTile.LayoutParam = new LayoutItemParam
            {
                WidthResizePolicy = ResizePolicyTypes.Fixed,
                HeightResizePolicy = ResizePolicyTypes.Fixed,
                Weight = 1
            };
            selectAllTile.InfoAreaPadding = CreatePadding(1, 2, 1, 2);
            selectAllTile.MainTextPropertyMap = new Dictionary<string, object>
            {
                { "PointSize", 20 },
                { "ThemeTextColorPreset", "CP_Info1100" },
                { "MinimumUnitSize", new UnitSize(0, 0) },
                { "MaximumUnitSize", new UnitSize(0, 0) }
            };
            selectAllRow.Add(selectAllTile);
            selectionLayout.Add(selectAllRow);

            var selectedCountRow = _componentL_FlexH_0847C51C = RegisterView(nameScope, new Layout(LayoutTypes.FlexH), "_componentL_FlexH_0847C51C");
            SetUnitSizes(selectedCountRow, "45, 4", "-99999, -99999", "-99999, -99999");
            selectedCountRow.LayoutParam = CreateLayoutParam(LayoutTypes.FlexH, Aligns.TopLeft, 0, ResizePolicyTypes.Fixed, ResizePolicyTypes.Fixed, null, false, RearrangeRules.Default, CreatePadding(0, 0, 0, 8));

            var selectedCount = _componentC_TextBoxSingleLine_01_783B55DF = RegisterView(nameScope, new TextBox("C_TextBoxSingleLine_01"), "_componentC_TextBoxSingleLine_01_783B55DF");
            SetUnitSizes(selectedCount, "35, 4", "0, 0", "32, 4");
            ConfigureTextBox(selectedCount, "Selected : 100/100", 20, "QuavilorOneUI_400", VerticalAlignment.Center,
                new LayoutItemParam
                {
                    WidthResizePolicy = ResizePolicyTypes.FillToParent,
                    HeightResizePolicy = ResizePolicyTypes.Fixed,
                    Omission = OmissionRules.None
                },
                CreateThemeColor("TextColor", ThemeColorType.Chip, "CC_Point3100"));
            selectedCountRow.Add(selectedCount);
            selectionLayout.Add(selectedCountRow);
            actionColumn.Add(selectionLayout);

            var buttonLayout = _layout13222L_FlexV_DC25052B = RegisterView(nameScope, new Layout(LayoutTypes.FlexV), "_layout13222L_FlexV_DC25052B");
            SetUnitSizes(buttonLayout, "61, 60", "61, 60", "61, 60");
            buttonLayout.LayoutParam = CreateLayoutParam(LayoutTypes.FlexV, Aligns.TopCenter, 1, ResizePolicyTypes.FitToChildren, ResizePolicyTypes.FitToChildren, 1, false, RearrangeRules.Default, CreatePadding(0, 0, 0, 0));

            _componentC_ButtonBasicText_01_CD4863F8 = CreateTextButton(nameScope, "_componentC_ButtonBasicText_01_CD4863F8");
            buttonLayout.Add(_componentC_ButtonBasicText_01_CD4863F8);
            _componentC_ButtonBasicText_01_CF5254BA = CreateTextButton(nameScope, "_componentC_ButtonBasicText_01_CF5254BA");
            buttonLayout.Add(_componentC_ButtonBasicText_01_CF5254BA);
            _componentC_ButtonBasicText_01_73278741 = CreateTextButton(nameScope, "_componentC_ButtonBasicText_01_73278741");
            buttonLayout.Add(_componentC_ButtonBasicText_01_73278741);
            _componentC_ButtonBasicText_01_77D40B75 = CreateTextButton(nameScope, "_componentC_ButtonBasicText_01_77D40B75");
            buttonLayout.Add(_componentC_ButtonBasicText_01_77D40B75);
            _componentC_ButtonBasicText_01_510834BD = CreateTextButton(nameScope, "_componentC_ButtonBasicText_01_510834BD");
            buttonLayout.Add(_componentC_ButtonBasicText_01_510834BD);
            _componentC_ButtonBasicText_01_6AA87111 = CreateTextButton(nameScope, "_componentC_ButtonBasicText_01_6AA87111");
            buttonLayout.Add(_componentC_ButtonBasicText_01_6AA87111);
            actionColumn.Add(buttonLayout);

            var bottomButtonLayout = _layout13223L_FlexV_5E7D7A24 = RegisterView(nameScope, new Layout(LayoutTypes.FlexV), "_layout13223L_FlexV_5E7D7A24");
            SetUnitSizes(bottomButtonLayout, "61, 17", "61, 0", "61, 99999");
            bottomButtonLayout.LayoutParam = CreateLayoutParam(LayoutTypes.FlexV, Aligns.Center, 0, ResizePolicyTypes.FitToChildren, ResizePolicyTypes.FillToParent, 1, false, RearrangeRules.Default, CreatePadding(0, 0, 0, 0));

            _componentC_ButtonBasicText_01_6A1083DC = CreateTextButton(nameScope, "_componentC_ButtonBasicText_01_6A1083DC");
            bottomButtonLayout.Add(_componentC_ButtonBasicText_01_6A1083DC);
            actionColumn.Add(bottomButtonLayout);
            channelArea.Add(actionColumn);
            listArea.Add(channelArea);
            Add(listArea);
        }

        private static T RegisterView<T>(INameScope nameScope, T view, string name) where T : View
        {
            // The name is registered in the scope passed in, so each view can be looked up by the
            // same string as its field name.
            nameScope.RegisterName(name, view);
            // An existing StyleId is kept; only an unset one takes the name.
            if (view.StyleId == null)
            {
                view.StyleId = name;
            }
            // Name, unlike StyleId, is always overwritten.
            view.Name = name;
            // Returning the same view lets call sites assign the field and the local in one
            // expression.
            return view;
        }

        private static void SetUnitSizes(FluxView view, string unitSize, string minimumUnitSize, string maximumUnitSize)
        {
            // Each string holds two numbers separated by a comma, e.g. "240, 16", and is parsed
            // separately for the size, minimum and maximum.
            view.UnitSize = ParseUnitSize(unitSize);
            view.MinimumUnitSize = ParseUnitSize(minimumUnitSize);
            view.MaximumUnitSize = ParseUnitSize(maximumUnitSize);
        }

        private static UnitSize ParseUnitSize(string text)
        {
            // Parsing goes through the type converter with invariant culture, so the comma is
            // always read as the separator.
            return (UnitSize)new UnitSizeTypeConverter().ConvertFromInvariantString(text);
        }

        /// <summary>
        /// Arguments run top, right, bottom, left, so CreatePadding(2, 2, 3, 8) gives Top 2, Right
        /// 2, Bottom 3, Left 8.
        /// </summary>
        private static Padding CreatePadding(int top, int right, int bottom, int left)
        {
            return new Padding
            {
                Top = top,
                Right = right,
                Bottom = bottom,
                Left = left
            };
        }

        private static RootLayoutParam CreateLayoutParam(LayoutTypes layoutType, Aligns align, int itemGap, ResizePolicyTypes widthResizePolicy, ResizePolicyTypes heightResizePolicy, int? weight, bool? expandWidthToUIArea, RearrangeRules rearrange, Padding padding)
        {
            var layoutParam = new RootLayoutParam(layoutType);
            layoutParam.Align = align;
            layoutParam.ItemGap = itemGap;
            layoutParam.WidthResizePolicy = widthResizePolicy;
            layoutParam.HeightResizePolicy = heightResizePolicy;
            // A null weight or expand flag leaves the RootLayoutParam default untouched, as for
            // the title and detail rows that pass null weight.
            if (weight.HasValue)
            {
                layoutParam.Weight = weight.Value;
            }
            if (expandWidthToUIArea.HasValue)
            {
                layoutParam.ExpandWidthToUIArea = expandWidthToUIArea.Value;
            }
            // Margin policy, omission and the given rearrange rule are applied to every layout
            // built here, whatever its type.
            layoutParam.MarginAreaPolicy = MarginAreaPolicy.Default;
            layoutParam.Rearrange = rearrange;
            layoutParam.Omission = OmissionRules.None;
            layoutParam.Padding = padding;
            return layoutParam;
        }

        private static KeyValueOfThemeColor CreateThemeColor(string propertyName, ThemeColorType colorType, string colorValue)
        {
            return new KeyValueOfThemeColor
            {
                PropertyName = propertyName,
                ColorType = colorType,
                ColorValue = colorValue
            };
        }

        private static void ConfigureTextBox(TextBox textBox, string text, int pointSize, string textWeight, VerticalAlignment verticalAlign, LayoutItemParam layoutParam, KeyValueOfThemeColor textColor)
        {
            textBox.Text = text;
            textBox.PointSize = pointSize;
            textBox.TextWeight = textWeight;
            textBox.HorizontalAlign = HorizontalAlignment.Begin;
            textBox.VerticalAlign = verticalAlign;
            textBox.OverflowOption = 1;
            textBox.LayoutParam = layoutParam;
            ((ThemeColor)textBox.GetValue(Component.ThemeColorProperty)).Add(textColor);
            textBox.UnitPadding = new Extents(0, 0, 0, 0);
        }

        private void ConfigureEditList(ListV list, string itemsSourcePath, LayoutItemParam layoutParam, string upArrowColor)
        {
            list.ScrollShadowEnabled = true;
            list.ItemDividerEnabled = true;
            list.EditModeFocusedItemGap = 10;
            list.ScrollbarGap = 0;
            list.GroupGap = 0;
            list.RowGap = 0;
            list.BounceBackWithFocusMovementEnabled = true;
            // With the page as binding context, the path string is resolved against this page when
            // the items source binding is evaluated.
            list.BindingContext = this;
            list.SetBinding(ListBase.ItemsSourceProperty, new Binding(itemsSourcePath));
            list.LayoutParam = layoutParam;
            // Only the up arrow color varies per list; the down arrow is always CC_Basic1100.
            list.UpEditArrowPropertyMap = CreateEditArrowMap(upArrowColor);
            list.DownEditArrowPropertyMap = CreateEditArrowMap("CC_Basic1100");
            list.GroupDividerPropertyMap = new Dictionary<string, object>
            {
                { "UnitPadding", new Extents(0, 0, 0, 0) }
            };
            list.Padding = new Extents(3, 0, 1, 0);
            list.ExpandingClippingArea = new ListBase.ClippingArea
            {
                ExpandingType = "Fixed",
                ClippingUnitArea = new Extents(8, 8, 0, 0)
            };
        }

        private static Dictionary<string, object> CreateEditArrowMap(string overlayColor)
        {
            // A new ThemeColor is made for each map, so the up and down arrows never share one
            // color object.
            var themeColor = new ThemeColor();
            themeColor.Add(CreateThemeColor("OverlayColor", ThemeColorType.Chip, overlayColor));
            return new Dictionary<string, object>
            {
                { "UnitSizeWidth", 6 },
                { "UnitSizeHeight", 6 },
                { "ThemeColor", themeColor }
            };
        }

        private static ButtonBasicText CreateTextButton(INameScope nameScope, string name)
        {
            // The same name is given to the button constructor and to the scope registration.
            var button = RegisterView(nameScope, new ButtonBasicText("C_ButtonBasicText_01", name), name);
            SetUnitSizes(button, "46, 9", "26, 0", "46, 0");
            button.InfoAreaAlignment = Aligns.Center;
            button.InfoAreaItemGap = 2;
            button.Text = "Text28";
            button.LayoutParam = new LayoutItemParam
            {
                WidthResizePolicy = ResizePolicyTypes.FillToParent,
                HeightResizePolicy = ResizePolicyTypes.Fixed
            };
            button.BackgroundPropertyMap = new Dictionary<string, object>
            {
                { "UnitRadius", 2 },
                { "BackgroundStrokeColorVisible", false }
            };
            // Each button gets its own label ThemeColor instance, so every button built here
            // shares none of its label color state.
            var labelColor = new ThemeColor();
            labelColor.Add(CreateThemeColor("TextColor", ThemeColorType.Preset, "CP_Info1100"));
            button.LabelPropertyMap = new Dictionary<string, object>
            {
                { "PointSize", 28 },
                { "ThemeColor", labelColor }
            };
            return button;
        }
    }
}
