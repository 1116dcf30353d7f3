/*
 * Defines a list option view that matches the sibling variant except for four settings: a 48 by 43
 * unit size, 0 for both size limits, an Overlay2D draw mode and its own background color chip.
 * Construction applies all values in InitializeComponent, runs the empty SetProperties and the
 * overridable InitializeAppLogic hook, and then lays the view out. Explicit disposal unhooks XAML
 * state through ExitXaml and then hands off to the base Dispose.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using global::Tizen.NUI;
using global::Tizen.NUI.Binding;
using global::Tizen.NUI.EXaml;
using global::Tizen.NUI.Xaml;
using l = global::Tizen.TV.Prism.CH_Manager;
using fl = global::Tizen.TV.FLUX;
using flc = global::Tizen.TV.FLUX.Component;
using uic = global::Tizen.TV.UIFW.UIConfig;



namespace Tizen.TV.Prism.CH_Manager
{
    [XamlFilePath("XAML/Component_P_ListOption_02_DD1388CD.xaml")]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public class Component_P_ListOption_02_DD1388CD : global::Tizen.TV.FLUX.Component.ListOption
    {
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Tizen.NUI.Xaml.Build.Tasks.XamlG", "4.0.0.0")]
        public global::Tizen.TV.FLUX.Component.ListOption mComponent_P_ListOption_02_DD1388CD;



        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Tizen.NUI.Xaml.Build.Tasks.XamlG", "4.0.0.0")]
        private object eXamlData;
        

        public Component_P_ListOption_02_DD1388CD() : base("P_ListOption_02")
        {
            // The property values must be in place before the hooks and UpdateLayout run.
            InitializeComponent();
            SetProperties();
            InitializeAppLogic();
            this.UpdateLayout();
        }
        /// <summary>
        /// This method is empty by default, so a subclass can override it to add behavior after
        /// every XAML value is set.
        /// </summary>
        protected virtual void InitializeAppLogic()
        {
        }
        private void SetProperties()
        {
        }

        private Component_P_ListOption_02_DD1388CD.___Type___For___RemoveEvent___ ___Info_Of_RemoveEvent___;
        protected override void Dispose(DisposeTypes type)
        {
            if (Disposed)
            {
                return;
            }

            if (type == DisposeTypes.Explicit)
            {
                // Only an explicit dispose tears down the XAML elements; finalizer-driven disposal
                // skips straight to the base.
                ExitXaml();
            }

            base.Dispose(type);
        }

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Tizen.NUI.Xaml.Build.Tasks.XamlG", "4.0.0.0")]
        private sealed class ___Type___For___RemoveEvent___
        {
        public ___Type___For___RemoveEvent___()
        {}

        public void Call()
        {}
        }

        /// <summary>
        /// Registers the view under its field name and sets an item height of 10 with dividers and
        /// 4-unit padding. It resolves the check icon URL into the info tray list at a width of 3
        /// units. Text tiles get point size 28, a 6-unit main text height and 3-unit side padding.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Tizen.NUI.Xaml.Build.Tasks.XamlG", "4.0.0.0")]
        private void InitializeComponent()
        {
            ___Info_Of_RemoveEvent___ = new Component_P_ListOption_02_DD1388CD.___Type___For___RemoveEvent___();
            var @__Component_P_ListOption_02_DD1388CD = this;
            global::System.String iconUrl;
            global::Tizen.TV.FLUX.Component.LayoutItemParam layoutParam;
            global::Tizen.NUI.Extents padding;
            global::Tizen.TV.UIFW.UIConfig.XamlResourceUtility iconResource;
            global::System.Collections.Generic.List<global::System.String> resourceUrls = new global::System.Collections.Generic.List<global::System.String>();
            global::System.Int32 iconUnitWidth;
            global::System.Collections.Generic.Dictionary<global::System.String, global::System.Object> imagePropertyMap = new global::System.Collections.Generic.Dictionary<global::System.String, global::System.Object>();
            global::Tizen.TV.FLUX.Component.KeyValueOfProperty imageProperty;
            global::System.Collections.Generic.List<global::Tizen.TV.FLUX.Component.KeyValueOfProperty> imageProperties = new global::System.Collections.Generic.List<global::Tizen.TV.FLUX.Component.KeyValueOfProperty>();
            global::System.Collections.Generic.Dictionary<global::System.String, global::System.Object> infoTrayPropertyMap = new global::System.Collections.Generic.Dictionary<global::System.String, global::System.Object>();
            global::Tizen.TV.FLUX.Component.Padding infoAreaPadding;
            global::System.Int32 pointSize;
            global::System.Collections.Generic.Dictionary<global::System.String, global::System.Object> mainTextPropertyMap;
            global::System.Int32 mainTextHeight;
            global::System.Collections.Generic.Dictionary<global::System.String, global::System.Object> textTilePropertyMap;
            _ = @__Component_P_ListOption_02_DD1388CD;
            @__Component_P_ListOption_02_DD1388CD.IsCreateByXaml = true;
            #pragma warning disable 0436, XS0103
            var nameScope = new global::Tizen.NUI.Binding.Internals.NameScope(); global::Tizen.NUI.Binding.Internals.NameScope.SetNameScope(@__Component_P_ListOption_02_DD1388CD, nameScope); ((global::Tizen.NUI.Binding.Internals.INameScope)nameScope).RegisterName("mComponent_P_ListOption_02_DD1388CD", @__Component_P_ListOption_02_DD1388CD); if (@__Component_P_ListOption_02_DD1388CD.StyleId is null) @__Component_P_ListOption_02_DD1388CD.StyleId = "mComponent_P_ListOption_02_DD1388CD";
            #pragma warning restore
            this.mComponent_P_ListOption_02_DD1388CD = @__Component_P_ListOption_02_DD1388CD;
            
            
            @__Component_P_ListOption_02_DD1388CD.Name = "Component_P_ListOption_02_DD1388CD";
            
            @__Component_P_ListOption_02_DD1388CD.UnitSize = (global::Tizen.TV.FLUX.UnitSize)new global::Tizen.TV.FLUX.UnitSizeTypeConverter().ConvertFromInvariantString("48, 43");
            @__Component_P_ListOption_02_DD1388CD.MinimumUnitSize = (global::Tizen.TV.FLUX.UnitSize)new global::Tizen.TV.FLUX.UnitSizeTypeConverter().ConvertFromInvariantString("0, 0");
            @__Component_P_ListOption_02_DD1388CD.MaximumUnitSize = (global::Tizen.TV.FLUX.UnitSize)new global::Tizen.TV.FLUX.UnitSizeTypeConverter().ConvertFromInvariantString("0, 0");
            @__Component_P_ListOption_02_DD1388CD.ThemeBackgroundPlaneColorChip = "CC_BG14100";
            @__Component_P_ListOption_02_DD1388CD.RowGap = 0;
            @__Component_P_ListOption_02_DD1388CD.ItemDividerEnabled = true;
            @__Component_P_ListOption_02_DD1388CD.ItemHeight = 10;
            @__Component_P_ListOption_02_DD1388CD.DrawMode = global::Tizen.NUI.DrawModeType.Overlay2D;
            layoutParam = new global::Tizen.TV.FLUX.Component.LayoutItemParam();
            layoutParam.WidthResizePolicy = global::Tizen.TV.FLUX.Component.ResizePolicyTypes.FillToParent;
            layoutParam.HeightResizePolicy = global::Tizen.TV.FLUX.Component.ResizePolicyTypes.FillToParent;
            layoutParam.Weight = 0;
            layoutParam.ExpandWidthToUIArea = false;
            @__Component_P_ListOption_02_DD1388CD.LayoutParam = layoutParam;
            padding = new global::Tizen.NUI.Extents();
            padding.Top = (ushort)4;
            padding.End = (ushort)4;
            padding.Bottom = (ushort)4;
            padding.Start = (ushort)4;
            @__Component_P_ListOption_02_DD1388CD.Padding = padding;
            iconResource = new global::Tizen.TV.UIFW.UIConfig.XamlResourceUtility();
            iconResource.FileName = "i_icon_info_check.svg";
            iconResource.IsAppResource = false;
            var _o_ProvideValue_serviceProvider = new XamlServiceProvider();
            var _o_ProvideValue_serviceProvider0 = _o_ProvideValue_serviceProvider;
            Type _o_ProvideValue_XamlValueTargetProvider = typeof(IProvideValueTarget);
            global::System.Object[] array = new global::System.Object[3];
            array[0] = resourceUrls;
            array[1] = infoTrayPropertyMap;
            array[2] = @__Component_P_ListOption_02_DD1388CD;
            var _o_ProvideValue_valueTargetProvider = new SimpleValueTargetProvider(array, null);_o_ProvideValue_serviceProvider0.Add(_o_ProvideValue_XamlValueTargetProvider, _o_ProvideValue_valueTargetProvider);_o_ProvideValue_serviceProvider0.Add(typeof(IReferenceProvider), _o_ProvideValue_valueTargetProvider);;
            var _o_ProvideValue_serviceProvider1 = _o_ProvideValue_serviceProvider;
            Type _o_ProvideValue_XamlTypeResolver = typeof(IXamlTypeResolver);
            var _o_ProvideValue_namespaceResolver = new XmlNamespaceResolver();
            _o_ProvideValue_namespaceResolver.Add("", "http://tizen.org/Tizen.NUI/2018/XAML");
            _o_ProvideValue_namespaceResolver.Add("nui", "clr-namespace:Tizen.NUI;assembly=Tizen.NUI");
            _o_ProvideValue_namespaceResolver.Add("b", "clr-namespace:Tizen.NUI.BaseComponents;assembly=Tizen.NUI");
            _o_ProvideValue_namespaceResolver.Add("bd", "clr-namespace:Tizen.NUI.Binding;assembly=Tizen.NUI");
            _o_ProvideValue_namespaceResolver.Add("fl", "clr-namespace:Tizen.TV.FLUX;assembly=Tizen.TV.FLUX");
            _o_ProvideValue_namespaceResolver.Add("flc", "clr-namespace:Tizen.TV.FLUX.Component;assembly=Tizen.TV.FLUX.Component");
            _o_ProvideValue_namespaceResolver.Add("uic", "clr-namespace:Tizen.TV.UIFW.UIConfig;assembly=Tizen.TV.UIFW.UIConfig");
            _o_ProvideValue_namespaceResolver.Add("l", "clr-namespace:Tizen.TV.Prism.CH_Manager");
            _o_ProvideValue_namespaceResolver.Add("scg", "clr-namespace:System.Collections.Generic;assembly=mscorlib");
            _o_ProvideValue_namespaceResolver.Add("x", "http://schemas.microsoft.com/winfx/2009/xaml");
            _o_ProvideValue_namespaceResolver.Add("flce", "clr-namespace:Tizen.TV.FLUX.Component.Extension;assembly=Tizen.TV.FLUX.Component.Extension");
            _o_ProvideValue_serviceProvider1.Add(_o_ProvideValue_XamlTypeResolver, new XamlTypeResolver(_o_ProvideValue_namespaceResolver, typeof(Component_P_ListOption_02_DD1388CD).GetTypeInfo().Assembly));;
            _o_ProvideValue_serviceProvider0.Add(typeof(IXmlLineInfoProvider), new XmlLineInfoProvider(new XmlLineInfo(15, 10)));;
            iconUrl = ((IMarkupExtension<String>)iconResource).ProvideValue(_o_ProvideValue_serviceProvider);
            resourceUrls.Add(iconUrl);
            infoTrayPropertyMap["ResourceUrlList"] = resourceUrls;
            imageProperty = new global::Tizen.TV.FLUX.Component.KeyValueOfProperty();
            imageProperty.Index = 0;
            iconUnitWidth = 3;
            imagePropertyMap["UnitSizeWidth"] = iconUnitWidth;
            imageProperty.PropertyMap = imagePropertyMap;
            imageProperties.Add(imageProperty);
            infoTrayPropertyMap["ImagePropertyMaps"] = imageProperties;
            @__Component_P_ListOption_02_DD1388CD.InfoTrayPropertyMap = infoTrayPropertyMap;
            textTilePropertyMap = new Dictionary<String, Object>();
            infoAreaPadding = new global::Tizen.TV.FLUX.Component.Padding();
            infoAreaPadding.Right = 3;
            infoAreaPadding.Left = 3;
            textTilePropertyMap["InfoAreaPadding"] = infoAreaPadding;
            mainTextPropertyMap = new Dictionary<String, Object>();
            pointSize = 28;
            mainTextPropertyMap["PointSize"] = pointSize;
            textTilePropertyMap["MainTextPropertyMap"] = mainTextPropertyMap;
            mainTextHeight = 6;
            textTilePropertyMap["MainTextUnitSizeHeight"] = mainTextHeight;
            @__Component_P_ListOption_02_DD1388CD.TextTilePropertyMap = textTilePropertyMap;
            return;
        }

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Tizen.NUI.Xaml.Build.Tasks.XamlG", "4.0.0.0")]
         private global::System.String GetEXamlPath()
        {
            return null;
        }

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Tizen.NUI.Xaml.Build.Tasks.XamlG", "4.0.0.0")]
         private void RemoveEventsInXaml()
        {
            // The null check covers a call made before InitializeComponent creates the holder, and
            // Call itself does nothing.
            ___Info_Of_RemoveEvent___?.Call();
        }

         [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Tizen.NUI.Xaml.Build.Tasks.XamlG", "4.0.0.0")]
         internal void ExitXaml()
         {
             RemoveEventsInXaml();
             this.DisposeXamlElements();
             eXamlData = null;

             // Clearing the self reference last leaves nothing pointing at the disposed view
             // through this field.
             mComponent_P_ListOption_02_DD1388CD =  null;
  } 

         private void __InitComponentRuntime()
         {
              eXamlData = this.LoadFromEXamlByRelativePath<global::Tizen.TV.Prism.CH_Manager.Component_P_ListOption_02_DD1388CD>(GetEXamlPath());
              mComponent_P_ListOption_02_DD1388CD = this.FindByName<global::Tizen.TV.FLUX.Component.ListOption>("mComponent_P_ListOption_02_DD1388CD"); 
        
         }
    }
}
