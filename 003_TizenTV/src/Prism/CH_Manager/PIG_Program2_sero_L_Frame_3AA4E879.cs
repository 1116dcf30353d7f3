/*
 * Builds a fixed frame layout of 135 by 76 units that holds one media component, whose
 * additional-info area is a vertical flex layout containing a single image box. The media
 * component's alternative resource URL and the image box's resource URL are both resolved from the
 * same non-app resource file. The constructor builds and names the whole tree first, then runs the
 * subclass hook, then lays everything out. Explicit disposal tears the elements down through
 * ExitXaml and clears the element fields.
 */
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
using Component = Tizen.TV.FLUX.Component;
using Layout = Tizen.TV.FLUX.Component.Layout;
using Tizen.TV.Prism.CH_Manager;

namespace Tizen.TV.Prism.CH_Manager
{
    [XamlFilePath("XAML/PIG_Program2_sero_L_Frame_3AA4E879.xaml")]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public class PIG_Program2_sero_L_Frame_3AA4E879 : Layout
    {
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Tizen.NUI.Xaml.Build.Tasks.XamlG", "4.0.0.0")]
        public global::Tizen.TV.FLUX.Component.Layout  mPIG_Program2_sero_L_Frame_3AA4E879;
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Tizen.NUI.Xaml.Build.Tasks.XamlG", "4.0.0.0")]
        public global::Tizen.TV.FLUX.Component.MediaComponent  _componentC_Media_01_2384A750;
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Tizen.NUI.Xaml.Build.Tasks.XamlG", "4.0.0.0")]
        public global::Tizen.TV.FLUX.Component.Layout  _additionalInfoAreaL_FlexV_F8099D20;
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Tizen.NUI.Xaml.Build.Tasks.XamlG", "4.0.0.0")]
        public global::Tizen.TV.FLUX.Component.ImageBox  _itemC_ImageBox_01_26F86661;

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Tizen.NUI.Xaml.Build.Tasks.XamlG", "4.0.0.0")]
        private object eXamlData;

        /// <summary>
        /// Created at the start of InitializeComponent, so it is null only before construction
        /// finishes; RemoveEventsInXaml checks for that.
        /// </summary>
        ___Type___For___RemoveEvent___ ___Info_Of_RemoveEvent___;

        /// <summary>
        /// The order matters: fields must be populated before InitializeAppLogic runs, and
        /// UpdateLayout comes last so the first layout includes any changes the hook makes.
        /// </summary>
        public PIG_Program2_sero_L_Frame_3AA4E879() : base(LayoutTypes.LayoutFrame)
        {
            InitializeComponent();

            SetProperties();
            
            this.InitializeAppLogic();
            base.UpdateLayout();
        }
        /// <summary>
        /// Override point for subclasses; every named element already exists and is attached to the
        /// tree when this runs.
        /// </summary>
        protected virtual void InitializeAppLogic()
        {
            
        }
            
        void SetProperties()
        {
        }

        /// <summary>
        /// Repeated calls return early once Disposed is set, and only explicit disposal runs
        /// ExitXaml; other dispose types go straight to the base class.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            if (Disposed)
                return;
            if (type == DisposeTypes.Explicit)
                this.ExitXaml();
            base.Dispose(type);
        }
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Tizen.NUI.Xaml.Build.Tasks.XamlG", "4.0.0.0")]
        void InitializeComponent()
        {
            // Instantiate event-removal type
            ___Info_Of_RemoveEvent___ = new ___Type___For___RemoveEvent___ ();

            // Create elements
            _itemC_ImageBox_01_26F86661 = new ImageBox();
            _itemC_ImageBox_01_26F86661.IsCreateByXaml = true;
            _additionalInfoAreaL_FlexV_F8099D20 = new Layout(Component.LayoutTypes.LayoutFlexVertical);
            _additionalInfoAreaL_FlexV_F8099D20.IsCreateByXaml = true;
            _componentC_Media_01_2384A750 = new MediaComponent("C_Media_01");
            _componentC_Media_01_2384A750.IsCreateByXaml = true;
            this.IsCreateByXaml = true;
            mPIG_Program2_sero_L_Frame_3AA4E879 = this;

            NameScope.SetNameScope(this, (INameScope)new NameScope());
            ((INameScope)NameScope.GetNameScope(this)).RegisterName("mPIG_Program2_sero_L_Frame_3AA4E879", this);
            if (this.StyleId == null)
                this.StyleId = "mPIG_Program2_sero_L_Frame_3AA4E879";
            ((INameScope)NameScope.GetNameScope(this)).RegisterName("_componentC_Media_01_2384A750", _componentC_Media_01_2384A750);
            if (((Element)_componentC_Media_01_2384A750).StyleId is null)
                ((Element)_componentC_Media_01_2384A750).StyleId = "_componentC_Media_01_2384A750";
            ((INameScope)NameScope.GetNameScope(this)).RegisterName("_additionalInfoAreaL_FlexV_F8099D20", _additionalInfoAreaL_FlexV_F8099D20);
            if (((Element)_additionalInfoAreaL_FlexV_F8099D20).StyleId is null)
                ((Element)_additionalInfoAreaL_FlexV_F8099D20).StyleId = "_additionalInfoAreaL_FlexV_F8099D20";
            ((INameScope)NameScope.GetNameScope(this)).RegisterName("_itemC_ImageBox_01_26F86661", _itemC_ImageBox_01_26F86661);
            if (((Element)_itemC_ImageBox_01_26F86661).StyleId is null)
                ((Element)_itemC_ImageBox_01_26F86661).StyleId = "_itemC_ImageBox_01_26F86661";
            
            // Apply properties on PIG_Program2_sero_L_Frame_3AA4E879
            this.Name = "PIG_Program2_sero_L_Frame_3AA4E879";
             this.UnitSize = (UnitSize)new UnitSizeTypeConverter().ConvertFromInvariantString("135, 76");
             this.MinimumUnitSize = (UnitSize)new UnitSizeTypeConverter().ConvertFromInvariantString("-99999, -99999");
             this.MaximumUnitSize = (UnitSize)new UnitSizeTypeConverter().ConvertFromInvariantString("-99999, -99999");


            RootLayoutParam BackgroundLayoutParam = new RootLayoutParam(Component.LayoutTypes.LayoutFrame){
                Align = Component.Aligns.Near,
                ItemGap = 0,
                WidthResizePolicy = Component.ResizePolicyTypes.WrapByParent,
                HeightResizePolicy = Component.ResizePolicyTypes.WrapByParent,
                ExpandWidthToUIArea = false,
                MarginAreaPolicy = Component.MarginAreaPolicy.Total,
                Rearrange = Component.RearrangeRules.Wrap,
                Omission = Component.OmissionRules.Clip,
                Padding = new Component.Padding(){Top = 0,Right = 0,Bottom = 0,Left = 0},
            };
            this.LayoutParam = BackgroundLayoutParam;

            // Component
            _componentC_Media_01_2384A750.Name = "_componentC_Media_01_2384A750";
             _componentC_Media_01_2384A750.UnitSize = (UnitSize)new UnitSizeTypeConverter().ConvertFromInvariantString("135, 76");
             _componentC_Media_01_2384A750.MinimumUnitSize = (UnitSize)new UnitSizeTypeConverter().ConvertFromInvariantString("0, 0");
             _componentC_Media_01_2384A750.MaximumUnitSize = (UnitSize)new UnitSizeTypeConverter().ConvertFromInvariantString("0, 0");

            SimpleValueTargetProvider _componentC_Media_01_2384A750ValueTarget = new SimpleValueTargetProvider(new object[]{_componentC_Media_01_2384A750, this}, MediaComponent.AlternativeResourceURLProperty);
            XmlNamespaceResolver _componentC_Media_01_2384A750Namespaces = new XmlNamespaceResolver();
            _componentC_Media_01_2384A750Namespaces.Add("", "http://tizen.org/Tizen.NUI/2018/XAML");
            _componentC_Media_01_2384A750Namespaces.Add("nui", "clr-namespace:Tizen.NUI;assembly=Tizen.NUI");
            _componentC_Media_01_2384A750Namespaces.Add("b", "clr-namespace:Tizen.NUI.BaseComponents;assembly=Tizen.NUI");
            _componentC_Media_01_2384A750Namespaces.Add("bd", "clr-namespace:Tizen.NUI.Binding;assembly=Tizen.NUI");
            _componentC_Media_01_2384A750Namespaces.Add("fl", "clr-namespace:Tizen.TV.FLUX;assembly=Tizen.TV.FLUX");
            _componentC_Media_01_2384A750Namespaces.Add("flc", "clr-namespace:Tizen.TV.FLUX.Component;assembly=Tizen.TV.FLUX.Component");
            _componentC_Media_01_2384A750Namespaces.Add("uic", "clr-namespace:Tizen.TV.UIFW.UIConfig;assembly=Tizen.TV.UIFW.UIConfig");
            _componentC_Media_01_2384A750Namespaces.Add("l", "clr-namespace:Tizen.TV.Prism.CH_Manager");
            _componentC_Media_01_2384A750Namespaces.Add("scg", "clr-namespace:System.Collections.Generic;assembly=mscorlib");
            _componentC_Media_01_2384A750Namespaces.Add("x", "http://schemas.microsoft.com/winfx/2009/xaml");
            _componentC_Media_01_2384A750Namespaces.Add("flce", "clr-namespace:Tizen.TV.FLUX.Component.Extension;assembly=Tizen.TV.FLUX.Component.Extension");
            XamlServiceProvider _componentC_Media_01_2384A750Services = new XamlServiceProvider();
            _componentC_Media_01_2384A750Services.Add(typeof(IProvideValueTarget), _componentC_Media_01_2384A750ValueTarget);
            _componentC_Media_01_2384A750Services.Add(typeof(IReferenceProvider), _componentC_Media_01_2384A750ValueTarget);
            _componentC_Media_01_2384A750Services.Add(typeof(IXamlTypeResolver), new XamlTypeResolver(_componentC_Media_01_2384A750Namespaces, typeof(PIG_Program2_sero_L_Frame_3AA4E879).GetTypeInfo().Assembly));
            _componentC_Media_01_2384A750Services.Add(typeof(IXmlLineInfoProvider), new XmlLineInfoProvider(new XmlLineInfo(16,164)));
            _componentC_Media_01_2384A750.AlternativeResourceURL =
             ((IMarkupExtension<string>)new XamlResourceUtility()
            {
              FileName = "i_img_sw_error",
              IsAppResource = false,
            }).ProvideValue(_componentC_Media_01_2384A750Services);

            LayoutItemParam _componentC_Media_01_2384A750LayoutParam = new LayoutItemParam(){
            WidthResizePolicy = Component.ResizePolicyTypes.WrapByParent,
            HeightResizePolicy = Component.ResizePolicyTypes.WrapByParent,
            };
            _componentC_Media_01_2384A750.LayoutParam = _componentC_Media_01_2384A750LayoutParam;

            // Layout
            _additionalInfoAreaL_FlexV_F8099D20.Name = "_additionalInfoAreaL_FlexV_F8099D20";
             _additionalInfoAreaL_FlexV_F8099D20.UnitSize = (UnitSize)new UnitSizeTypeConverter().ConvertFromInvariantString("135, 76");
             _additionalInfoAreaL_FlexV_F8099D20.MinimumUnitSize = (UnitSize)new UnitSizeTypeConverter().ConvertFromInvariantString("-99999, -99999");
             _additionalInfoAreaL_FlexV_F8099D20.MaximumUnitSize = (UnitSize)new UnitSizeTypeConverter().ConvertFromInvariantString("-99999, -99999");

            RootLayoutParam _additionalInfoAreaL_FlexV_F8099D20LayoutParam = new RootLayoutParam(Component.LayoutTypes.LayoutFlexVertical){
            Align = Component.Aligns.Near,
            ItemGap = 0,
            WidthResizePolicy = Component.ResizePolicyTypes.WrapByParent,
            HeightResizePolicy = Component.ResizePolicyTypes.WrapByParent,
            ExpandWidthToUIArea = false,
            MarginAreaPolicy = Component.MarginAreaPolicy.Total,
            Rearrange = Component.RearrangeRules.Wrap,
            Omission = Component.OmissionRules.Clip,
            Padding = new Component.Padding(){Top = 0,Right = 0,Bottom = 0,Left = 0},
            };
            _additionalInfoAreaL_FlexV_F8099D20.LayoutParam = _additionalInfoAreaL_FlexV_F8099D20LayoutParam;

                // ViewImage
                _itemC_ImageBox_01_26F86661.Name = "_itemC_ImageBox_01_26F86661";
                 _itemC_ImageBox_01_26F86661.UnitSize = (UnitSize)new UnitSizeTypeConverter().ConvertFromInvariantString("135, 76");
                 _itemC_ImageBox_01_26F86661.MinimumUnitSize = (UnitSize)new UnitSizeTypeConverter().ConvertFromInvariantString("0, 0");
                 _itemC_ImageBox_01_26F86661.MaximumUnitSize = (UnitSize)new UnitSizeTypeConverter().ConvertFromInvariantString("0, 0");

                SimpleValueTargetProvider _itemC_ImageBox_01_26F86661ValueTarget = new SimpleValueTargetProvider(new object[]{_itemC_ImageBox_01_26F86661,_additionalInfoAreaL_FlexV_F8099D20,_componentC_Media_01_2384A750,this}, ImageBox.ResourceUrlProperty);
                XmlNamespaceResolver _itemC_ImageBox_01_26F86661Namespaces = new XmlNamespaceResolver();
                _itemC_ImageBox_01_26F86661Namespaces.Add("", "http://tizen.org/Tizen.NUI/2018/XAML");
                _itemC_ImageBox_01_26F86661Namespaces.Add("nui", "clr-namespace:Tizen.NUI;assembly=Tizen.NUI");
                _itemC_ImageBox_01_26F86661Namespaces.Add("b", "clr-namespace:Tizen.NUI.BaseComponents;assembly=Tizen.NUI");
                _itemC_ImageBox_01_26F86661Namespaces.Add("bd", "clr-namespace:Tizen.NUI.Binding;assembly=Tizen.NUI");
                _itemC_ImageBox_01_26F86661Namespaces.Add("fl", "clr-namespace:Tizen.TV.FLUX;assembly=Tizen.TV.FLUX");
                _itemC_ImageBox_01_26F86661Namespaces.Add("flc", "clr-namespace:Tizen.TV.FLUX.Component;assembly=Tizen.TV.FLUX.Component");
                _itemC_ImageBox_01_26F86661Namespaces.Add("uic", "clr-namespace:Tizen.TV.UIFW.UIConfig;assembly=Tizen.TV.UIFW.UIConfig");
                _itemC_ImageBox_01_26F86661Namespaces.Add("l", "clr-namespace:Tizen.TV.Prism.CH_Manager");
                _itemC_ImageBox_01_26F86661Namespaces.Add("scg", "clr-namespace:System.Collections.Generic;assembly=mscorlib");
                _itemC_ImageBox_01_26F86661Namespaces.Add("x", "http://schemas.microsoft.com/winfx/2009/xaml");
                _itemC_ImageBox_01_26F86661Namespaces.Add("flce", "clr-namespace:Tizen.TV.FLUX.Component.Extension;assembly=Tizen.TV.FLUX.Component.Extension");
                XamlServiceProvider _itemC_ImageBox_01_26F86661Services = new XamlServiceProvider();
                _itemC_ImageBox_01_26F86661Services.Add(typeof(IProvideValueTarget), _itemC_ImageBox_01_26F86661ValueTarget);
                _itemC_ImageBox_01_26F86661Services.Add(typeof(IReferenceProvider), _itemC_ImageBox_01_26F86661ValueTarget);
                _itemC_ImageBox_01_26F86661Services.Add(typeof(IXamlTypeResolver), new XamlTypeResolver(_itemC_ImageBox_01_26F86661Namespaces, typeof(PIG_Program2_sero_L_Frame_3AA4E879).GetTypeInfo().Assembly));
                _itemC_ImageBox_01_26F86661Services.Add(typeof(IXmlLineInfoProvider), new XmlLineInfoProvider(new XmlLineInfo(38,160)));
                 _itemC_ImageBox_01_26F86661.ResourceUrl =
                 ((IMarkupExtension<string>)new XamlResourceUtility()
                {
                  FileName = "i_img_sw_error",
                  IsAppResource = false,
                }).ProvideValue(_itemC_ImageBox_01_26F86661Services);
                 _itemC_ImageBox_01_26F86661.ScaleType = ImageBox.ScaleTypes.FitInside;
                 _itemC_ImageBox_01_26F86661.CropToMask = true;

                LayoutItemParam _itemC_ImageBox_01_26F86661LayoutParam = new LayoutItemParam(){
                WidthResizePolicy = Component.ResizePolicyTypes.WrapByParent,
                HeightResizePolicy = Component.ResizePolicyTypes.WrapByParent,

                };
                _itemC_ImageBox_01_26F86661.LayoutParam = _itemC_ImageBox_01_26F86661LayoutParam;
            _additionalInfoAreaL_FlexV_F8099D20.Add(_itemC_ImageBox_01_26F86661);
            _componentC_Media_01_2384A750.AdditionalInfo = _additionalInfoAreaL_FlexV_F8099D20;
            mPIG_Program2_sero_L_Frame_3AA4E879.Add(_componentC_Media_01_2384A750);
        }

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Tizen.NUI.Xaml.Build.Tasks.XamlG", "4.0.0.0")]
        string GetEXamlPath()
        {
            return null;
        }

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Tizen.NUI.Xaml.Build.Tasks.XamlG", "4.0.0.0")]
        void RemoveEventsInXaml()
        {
            if (___Info_Of_RemoveEvent___ != null) ___Info_Of_RemoveEvent___.Call();
        }

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Tizen.NUI.Xaml.Build.Tasks.XamlG", "4.0.0.0")]
        internal void ExitXaml()
        {
            RemoveEventsInXaml();

            // Remove all children elements of elements instantiated in 'EXaml'.
            EXamlExtensions.DisposeXamlElements(this);

            // Clearing the fields after the elements are disposed leaves this instance holding no
            // references to disposed views.
            eXamlData = null;
            this.mPIG_Program2_sero_L_Frame_3AA4E879 = null;
            this._componentC_Media_01_2384A750 = null;
            this._additionalInfoAreaL_FlexV_F8099D20 = null;
            this._itemC_ImageBox_01_26F86661 = null;
        }
        
        void __InitComponentRuntime() 
        {
            // Each lookup uses the exact name registered in InitializeComponent, so renaming an
            // element requires changing both places.
            eXamlData = EXamlExtensions.LoadFromEXamlByRelativePath<PIG_Program2_sero_L_Frame_3AA4E879>(this, GetEXamlPath());
            this.mPIG_Program2_sero_L_Frame_3AA4E879 = NameScopeExtensions.FindByName<Tizen.TV.FLUX.Component.Layout>(this, "mPIG_Program2_sero_L_Frame_3AA4E879");
            this._componentC_Media_01_2384A750 = NameScopeExtensions.FindByName<Tizen.TV.FLUX.Component.MediaComponent>(this, "_componentC_Media_01_2384A750");
            this._additionalInfoAreaL_FlexV_F8099D20 = NameScopeExtensions.FindByName<Tizen.TV.FLUX.Component.Layout>(this, "_additionalInfoAreaL_FlexV_F8099D20");
            this._itemC_ImageBox_01_26F86661 = NameScopeExtensions.FindByName<Tizen.TV.FLUX.Component.ImageBox>(this, "_itemC_ImageBox_01_26F86661");
        }

        sealed class ___Type___For___RemoveEvent___ {
            
            public ___Type___For___RemoveEvent___ () {
                
            }

            public void Call()
            {
            }
        }
    }
    
    /// <summary>
    /// Adds no members, so its constructor gets the same tree and the empty InitializeAppLogic
    /// through the base constructor.
    /// </summary>
    public class PIG_Program2_sero_L_Frame_3AA4E879Ex : PIG_Program2_sero_L_Frame_3AA4E879
    {
        public PIG_Program2_sero_L_Frame_3AA4E879Ex()
        {
        }
    }
}
