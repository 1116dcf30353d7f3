/*
 * Builds a fixed view tree in code. The root is a frame layout of 135 by 76 units holding two
 * children: a media component whose additional-info area is a vertical flex layout with a
 * center-cropped image, and a horizontal flex layout with a theme background color chip. The
 * constructor runs InitializeComponent, then the SetProperties and InitializeAppLogic hooks, then
 * UpdateLayout. Explicit disposal goes through ExitXaml, which disposes the XAML elements and
 * clears the child fields before the base dispose runs.
 */
using System;
using System.Reflection;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.NUI.Binding.Internals;
using Tizen.NUI.EXaml;
using Tizen.NUI.Xaml;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.UIFW.UIConfig;
namespace Tizen.TV.Prism.CH_Manager
{
    [XamlFilePath("XAML/PIG_Program3_sero_L_Frame_610DDDA1.xaml")]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public class PIG_Program3_sero_L_Frame_610DDDA1 : Tizen.TV.FLUX.Component.Layout
    {
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Tizen.NUI.Xaml.Build.Tasks.XamlG", "4.0.0.0")]
        public global::Tizen.TV.FLUX.Component.Layout mPIG_Program3_sero_L_Frame_610DDDA1;
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Tizen.NUI.Xaml.Build.Tasks.XamlG", "4.0.0.0")]
        public global::Tizen.TV.FLUX.Component.MediaComponent _componentC_Media_01_5386E682;
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Tizen.NUI.Xaml.Build.Tasks.XamlG", "4.0.0.0")]
        public global::Tizen.TV.FLUX.Component.Layout _additionalInfoAreaL_FlexV_E9FF06B4;
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Tizen.NUI.Xaml.Build.Tasks.XamlG", "4.0.0.0")]
        public global::Tizen.TV.FLUX.Component.ImageBox _itemC_ImageBox_01_2479B485;
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Tizen.NUI.Xaml.Build.Tasks.XamlG", "4.0.0.0")]
        public global::Tizen.TV.FLUX.Component.Layout _componentL_FlexH_CD36CB53;
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Tizen.NUI.Xaml.Build.Tasks.XamlG", "4.0.0.0")]
        private object eXamlData;
        private ___Type___For___RemoveEvent___ ___Info_Of_RemoveEvent___;

        public PIG_Program3_sero_L_Frame_610DDDA1() : base(LayoutTypes.Frame)
        {
            // The named fields are set here, so an InitializeAppLogic override can use them, and
            // UpdateLayout sees the finished tree.
            InitializeComponent();
            SetProperties();
            InitializeAppLogic();
            UpdateLayout();
        }

        protected virtual void InitializeAppLogic()
        {
        }

        private void SetProperties()
        {
        }

        protected override void Dispose(DisposeTypes type)
        {
            // A second Dispose returns at once, so ExitXaml and the base dispose run only once.
            if (Disposed)
                return;

            // Only explicit disposal tears down the XAML elements; other dispose types go straight
            // to the base.
            if (type == DisposeTypes.Explicit)
            {
                ExitXaml();
            }
            base.Dispose(type);
        }

        /// <summary>
        /// Every element is created first, registered in a new name scope (StyleId is set only if
        /// still null), and copied to its field before any property is set. The same error image
        /// name is resolved twice, each time through its own service provider: once as the media
        /// component's alternative URL and once as the image box's URL. The image box sits inside
        /// the vertical layout, which becomes the media's AdditionalInfo instead of a direct child.
        /// The frame's children are added in order: media, then the horizontal layout.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Tizen.NUI.Xaml.Build.Tasks.XamlG", "4.0.0.0")]
        private void InitializeComponent()
        {
            ___Info_Of_RemoveEvent___ = new ___Type___For___RemoveEvent___();
            PIG_Program3_sero_L_Frame_610DDDA1 _ = this;
            LayoutTypes _80 = LayoutTypes.VerticalFlex, _81 = LayoutTypes.HorizontalFlex, _82 = LayoutTypes.VerticalFlex, _83 = LayoutTypes.HorizontalFlex, _91 = LayoutTypes.Frame;
            Padding _84 = new Padding(), _85 = new Padding(), _86 = new Padding();
            RootLayoutParam _88 = new RootLayoutParam(_91), _89 = new RootLayoutParam(_82), _90 = new RootLayoutParam(_83);
            XamlResourceUtility __i_img_sw_error_1 = new XamlResourceUtility(), __i_img_sw_error_2 = new XamlResourceUtility();
            string _0 = "C_Media_01";
            LayoutItemParam _1 = new LayoutItemParam(), _2 = new LayoutItemParam();
            ImageBox _itemC_ImageBox_01_2479B485;
            _itemC_ImageBox_01_2479B485 = new Tizen.TV.FLUX.Component.ImageBox();
            _itemC_ImageBox_01_2479B485.IsCreateByXaml = (bool)true;
            Tizen.TV.FLUX.Component.Layout _additionalInfoAreaL_FlexV_E9FF06B4;
            _additionalInfoAreaL_FlexV_E9FF06B4 = new Tizen.TV.FLUX.Component.Layout(_80);
            _additionalInfoAreaL_FlexV_E9FF06B4.IsCreateByXaml = (bool)true;
            MediaComponent _componentC_Media_01_5386E682;
            _componentC_Media_01_5386E682 = new Tizen.TV.FLUX.Component.MediaComponent(_0);
            _componentC_Media_01_5386E682.IsCreateByXaml = (bool)true;
            Tizen.TV.FLUX.Component.Layout _componentL_FlexH_CD36CB53;
            _componentL_FlexH_CD36CB53 = new Tizen.TV.FLUX.Component.Layout(_81);
            _componentL_FlexH_CD36CB53.IsCreateByXaml = (bool)true;
            _.IsCreateByXaml = true;
            INameScope nameScope = new NameScope();
            NameScope.SetNameScope(_, nameScope);
            nameScope.RegisterName("mPIG_Program3_sero_L_Frame_610DDDA1", _);
            if (_.StyleId == null)
                _.StyleId = "mPIG_Program3_sero_L_Frame_610DDDA1";
            nameScope.RegisterName("_componentC_Media_01_5386E682", _componentC_Media_01_5386E682);
            if (_componentC_Media_01_5386E682.StyleId == null)
                _componentC_Media_01_5386E682.StyleId = "_componentC_Media_01_5386E682";
            nameScope.RegisterName("_additionalInfoAreaL_FlexV_E9FF06B4", _additionalInfoAreaL_FlexV_E9FF06B4);
            if (_additionalInfoAreaL_FlexV_E9FF06B4.StyleId == null)
                _additionalInfoAreaL_FlexV_E9FF06B4.StyleId = "_additionalInfoAreaL_FlexV_E9FF06B4";
            nameScope.RegisterName("_itemC_ImageBox_01_2479B485", _itemC_ImageBox_01_2479B485);
            if (_itemC_ImageBox_01_2479B485.StyleId == null)
                _itemC_ImageBox_01_2479B485.StyleId = "_itemC_ImageBox_01_2479B485";
            nameScope.RegisterName("_componentL_FlexH_CD36CB53", _componentL_FlexH_CD36CB53);
            if (_componentL_FlexH_CD36CB53.StyleId == null)
                _componentL_FlexH_CD36CB53.StyleId = "_componentL_FlexH_CD36CB53";
            mPIG_Program3_sero_L_Frame_610DDDA1 = _;
            this._componentC_Media_01_5386E682 = _componentC_Media_01_5386E682;
            this._additionalInfoAreaL_FlexV_E9FF06B4 = _additionalInfoAreaL_FlexV_E9FF06B4;
            this._itemC_ImageBox_01_2479B485 = _itemC_ImageBox_01_2479B485;
            this._componentL_FlexH_CD36CB53 = _componentL_FlexH_CD36CB53;
            _.Name = "PIG_Program3_sero_L_Frame_610DDDA1";
            _.UnitSize = (UnitSize)(object)new UnitSizeTypeConverter().ConvertFromInvariantString("135, 76");
            _.MinimumUnitSize = (UnitSize)(object)new UnitSizeTypeConverter().ConvertFromInvariantString("-99999, -99999");
            _.MaximumUnitSize = (UnitSize)(object)new UnitSizeTypeConverter().ConvertFromInvariantString("-99999, -99999");
            _88.Align = Aligns.VerticalCenter;
            _88.ItemGap = 0;
            _88.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            _88.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            _88.ExpandWidthToUIArea = false;
            _88.MarginAreaPolicy = MarginAreaPolicy.NoLimited;
            _88.Rearrange = RearrangeRules.None;
            _88.Omission = OmissionRules.None;
            _84.Top = 0;
            _84.Right = 0;
            _84.Bottom = 0;
            _84.Left = 0;
            _88.Padding = _84;
            _.LayoutParam = _88;
            _componentC_Media_01_5386E682.Name = "_componentC_Media_01_5386E682";
            _componentC_Media_01_5386E682.UnitSize = (UnitSize)(object)new UnitSizeTypeConverter().ConvertFromInvariantString("135, 76");
            _componentC_Media_01_5386E682.MinimumUnitSize = (UnitSize)(object)new UnitSizeTypeConverter().ConvertFromInvariantString("0, 0");
            _componentC_Media_01_5386E682.MaximumUnitSize = (UnitSize)(object)new UnitSizeTypeConverter().ConvertFromInvariantString("0, 0");
            __i_img_sw_error_1.FileName = "i_img_sw_error";
            __i_img_sw_error_1.IsAppResource = (bool)false;
            XamlServiceProvider _3 = new XamlServiceProvider(), _4 = _3;
            Type _5 = typeof(IProvideValueTarget);
            SimpleValueTargetProvider _6 = new SimpleValueTargetProvider(new object[] {_componentC_Media_01_5386E682,_, }, MediaComponent.AlternativeResourceURLProperty);
            object _7 = _6;
            _4.Add(_5, _6);
            _3.Add(typeof(IReferenceProvider), _7);
            XamlServiceProvider _8 = _3;
            Type _9 = typeof(IXamlTypeResolver);
            XmlNamespaceResolver _10 = new XmlNamespaceResolver();
            _10.Add("", "http://tizen.org/Tizen.NUI/2018/XAML");
            _10.Add("nui", "clr-namespace:Tizen.NUI;assembly=Tizen.NUI");
            _10.Add("b", "clr-namespace:Tizen.NUI.BaseComponents;assembly=Tizen.NUI");
            _10.Add("bd", "clr-namespace:Tizen.NUI.Binding;assembly=Tizen.NUI");
            _10.Add("fl", "clr-namespace:Tizen.TV.FLUX;assembly=Tizen.TV.FLUX");
            _10.Add("flc", "clr-namespace:Tizen.TV.FLUX.Component;assembly=Tizen.TV.FLUX.Component");
            _10.Add("uic", "clr-namespace:Tizen.TV.UIFW.UIConfig;assembly=Tizen.TV.UIFW.UIConfig");
            _10.Add("l", "clr-namespace:Tizen.TV.Prism.CH_Manager");
            _10.Add("scg", "clr-namespace:System.Collections.Generic;assembly=mscorlib");
            _10.Add("x", "http://schemas.microsoft.com/winfx/2009/xaml");
            _10.Add("flce", "clr-namespace:Tizen.TV.FLUX.Component.Extension;assembly=Tizen.TV.FLUX.Component.Extension");
            _8.Add(_9, new XamlTypeResolver(_10, typeof(PIG_Program3_sero_L_Frame_610DDDA1).GetTypeInfo().Assembly));
            _3.Add(typeof(IXmlLineInfoProvider), new XmlLineInfoProvider(new Tizen.NUI.Xaml.XmlLineInfo(16, 164)));
            string _11 = ((IMarkupExtension<string>)__i_img_sw_error_1).ProvideValue(_3);
            _componentC_Media_01_5386E682.AlternativeResourceURL = _11;
            _1.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            _1.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            _componentC_Media_01_5386E682.LayoutParam = _1;
            _additionalInfoAreaL_FlexV_E9FF06B4.Name = "_additionalInfoAreaL_FlexV_E9FF06B4";
            _additionalInfoAreaL_FlexV_E9FF06B4.UnitSize = (UnitSize)(object)new UnitSizeTypeConverter().ConvertFromInvariantString("135, 76");
            _additionalInfoAreaL_FlexV_E9FF06B4.MinimumUnitSize = (UnitSize)(object)new UnitSizeTypeConverter().ConvertFromInvariantString("-99999, -99999");
            _additionalInfoAreaL_FlexV_E9FF06B4.MaximumUnitSize = (UnitSize)(object)new UnitSizeTypeConverter().ConvertFromInvariantString("-99999, -99999");
            _89.Align = Aligns.HorizontalCenter;
            _89.ItemGap = 0;
            _89.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            _89.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            _89.ExpandWidthToUIArea = false;
            _89.MarginAreaPolicy = MarginAreaPolicy.NoLimited;
            _89.Rearrange = RearrangeRules.None;
            _89.Omission = OmissionRules.None;
            _85.Top = 0;
            _85.Right = 0;
            _85.Bottom = 0;
            _85.Left = 0;
            _89.Padding = _85;
            _additionalInfoAreaL_FlexV_E9FF06B4.LayoutParam = _89;
            _itemC_ImageBox_01_2479B485.Name = "_itemC_ImageBox_01_2479B485";
            _itemC_ImageBox_01_2479B485.UnitSize = (UnitSize)(object)new UnitSizeTypeConverter().ConvertFromInvariantString("135, 76");
            _itemC_ImageBox_01_2479B485.MinimumUnitSize = (UnitSize)(object)new UnitSizeTypeConverter().ConvertFromInvariantString("0, 0");
            _itemC_ImageBox_01_2479B485.MaximumUnitSize = (UnitSize)(object)new UnitSizeTypeConverter().ConvertFromInvariantString("0, 0");
            __i_img_sw_error_2.FileName = "i_img_sw_error";
            __i_img_sw_error_2.IsAppResource = (bool)false;
            XamlServiceProvider _12 = new XamlServiceProvider(), _13 = _12;
            Type _14 = typeof(IProvideValueTarget);
            SimpleValueTargetProvider _15 = new SimpleValueTargetProvider(new object[] {_itemC_ImageBox_01_2479B485,_additionalInfoAreaL_FlexV_E9FF06B4,_componentC_Media_01_5386E682,_, }, ImageBox.ResourceUrlProperty);
            object _16 = _15;
            _13.Add(_14, _15);
            _12.Add(typeof(IReferenceProvider), _16);
            XamlServiceProvider _17 = _12;
            Type _18 = typeof(IXamlTypeResolver);
            XmlNamespaceResolver _19 = new XmlNamespaceResolver();
            _19.Add("", "http://tizen.org/Tizen.NUI/2018/XAML");
            _19.Add("nui", "clr-namespace:Tizen.NUI;assembly=Tizen.NUI");
            _19.Add("b", "clr-namespace:Tizen.NUI.BaseComponents;assembly=Tizen.NUI");
            _19.Add("bd", "clr-namespace:Tizen.NUI.Binding;assembly=Tizen.NUI");
            _19.Add("fl", "clr-namespace:Tizen.TV.FLUX;assembly=Tizen.TV.FLUX");
            _19.Add("flc", "clr-namespace:Tizen.TV.FLUX.Component;assembly=Tizen.TV.FLUX.Component");
            _19.Add("uic", "clr-namespace:Tizen.TV.UIFW.UIConfig;assembly=Tizen.TV.UIFW.UIConfig");
            _19.Add("l", "clr-namespace:Tizen.TV.Prism.CH_Manager");
            _19.Add("scg", "clr-namespace:System.Collections.Generic;assembly=mscorlib");
            _19.Add("x", "http://schemas.microsoft.com/winfx/2009/xaml");
            _19.Add("flce", "clr-namespace:Tizen.TV.FLUX.Component.Extension;assembly=Tizen.TV.FLUX.Component.Extension");
            _17.Add(_18, new XamlTypeResolver(_19, typeof(PIG_Program3_sero_L_Frame_610DDDA1).GetTypeInfo().Assembly));
            _12.Add(typeof(IXmlLineInfoProvider), new XmlLineInfoProvider(new Tizen.NUI.Xaml.XmlLineInfo(38, 160)));
            string _20 = ((IMarkupExtension<string>)__i_img_sw_error_2).ProvideValue(_12);
            _itemC_ImageBox_01_2479B485.ResourceUrl = _20;
            _itemC_ImageBox_01_2479B485.ScaleType = ImageBox.ScaleTypes.CenterCrop;
            _itemC_ImageBox_01_2479B485.CropToMask = (bool)true;
            _2.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            _2.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            _itemC_ImageBox_01_2479B485.LayoutParam = _2;
            _additionalInfoAreaL_FlexV_E9FF06B4.Add(_itemC_ImageBox_01_2479B485);
            _componentC_Media_01_5386E682.AdditionalInfo = _additionalInfoAreaL_FlexV_E9FF06B4;
            _.Add(_componentC_Media_01_5386E682);
            _componentL_FlexH_CD36CB53.Name = "_componentL_FlexH_CD36CB53";
            _componentL_FlexH_CD36CB53.UnitSize = (UnitSize)(object)new UnitSizeTypeConverter().ConvertFromInvariantString("135, 76");
            _componentL_FlexH_CD36CB53.MinimumUnitSize = (UnitSize)(object)new UnitSizeTypeConverter().ConvertFromInvariantString("-99999, -99999");
            _componentL_FlexH_CD36CB53.MaximumUnitSize = (UnitSize)(object)new UnitSizeTypeConverter().ConvertFromInvariantString("-99999, -99999");
            _componentL_FlexH_CD36CB53.ThemeBackgroundColorChip = "CC_Basic2100";
            _90.Align = Aligns.HorizontalCenter;
            _90.ItemGap = 0;
            _90.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            _90.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            _90.ExpandWidthToUIArea = false;
            _90.MarginAreaPolicy = MarginAreaPolicy.NoLimited;
            _90.Rearrange = RearrangeRules.None;
            _90.Omission = OmissionRules.None;
            _86.Top = 0;
            _86.Right = 0;
            _86.Bottom = 0;
            _86.Left = 0;
            _90.Padding = _86;
            _componentL_FlexH_CD36CB53.LayoutParam = _90;
            _.Add(_componentL_FlexH_CD36CB53);
        }

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Tizen.NUI.Xaml.Build.Tasks.XamlG", "4.0.0.0")]
        private string GetEXamlPath()
        {
            // This null is the path that __InitComponentRuntime passes to
            // LoadFromEXamlByRelativePath.
            return null;
        }

        /// <summary>
        /// Call has an empty body, so RemoveEventsInXaml removes nothing.
        /// </summary>
        private sealed class ___Type___For___RemoveEvent___
        {
            public void Call()
            {
            }
        }

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Tizen.NUI.Xaml.Build.Tasks.XamlG", "4.0.0.0")]
            private void RemoveEventsInXaml()
            {
                ___Info_Of_RemoveEvent___?.Call();
            }

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Tizen.NUI.Xaml.Build.Tasks.XamlG", "4.0.0.0")]
            internal void ExitXaml()
            {
                // Events are removed before the elements are disposed. The fields are cleared
                // afterwards so that they hold null rather than disposed objects.
                RemoveEventsInXaml();
                this.DisposeXamlElements();
                eXamlData = null;
                mPIG_Program3_sero_L_Frame_610DDDA1 = null;
                _componentC_Media_01_5386E682 = null;
                _additionalInfoAreaL_FlexV_E9FF06B4 = null;
                _itemC_ImageBox_01_2479B485 = null;
                _componentL_FlexH_CD36CB53 = null;
            }

        private void __InitComponentRuntime()
        {
            // The same fields are filled by FindByName, using the names that InitializeComponent
            // registers.
            eXamlData = this.LoadFromEXamlByRelativePath<PIG_Program3_sero_L_Frame_610DDDA1>(GetEXamlPath());
            mPIG_Program3_sero_L_Frame_610DDDA1 = this.FindByName<Tizen.TV.FLUX.Component.Layout>("mPIG_Program3_sero_L_Frame_610DDDA1");
            _componentC_Media_01_5386E682 = this.FindByName<Tizen.TV.FLUX.Component.MediaComponent>("_componentC_Media_01_5386E682");
            _additionalInfoAreaL_FlexV_E9FF06B4 = this.FindByName<Tizen.TV.FLUX.Component.Layout>("_additionalInfoAreaL_FlexV_E9FF06B4");
            _itemC_ImageBox_01_2479B485 = this.FindByName<Tizen.TV.FLUX.Component.ImageBox>("_itemC_ImageBox_01_2479B485");
            _componentL_FlexH_CD36CB53 = this.FindByName<Tizen.TV.FLUX.Component.Layout>("_componentL_FlexH_CD36CB53");
        }
    }
}
