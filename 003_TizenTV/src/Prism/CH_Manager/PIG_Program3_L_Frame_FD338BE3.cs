/*
 * Builds a frame layout that holds a media component and an empty horizontal layout. The media
 * component gets a vertical layout as its additional info, and that layout holds an image box
 * whose resource is a fallback error image. The constructor runs InitializeComponent to create,
 * name and attach the elements, then calls the SetProperties and InitializeAppLogic hooks, then
 * UpdateLayout. Each named element is registered in a name scope and cached in a public field. On
 * explicit disposal, ExitXaml detaches events, disposes the XAML elements and clears those fields.
 * __InitComponentRuntime instead loads the tree from EXaml and refills the fields by name lookup.
 */
using global::System;
using global::System.Collections.Generic;
using global::System.ComponentModel;
using global::System.IO;
using global::System.Linq;
using global::System.Reflection;
using global::System.Text;
using global::Tizen.NUI;
using global::Tizen.NUI.BaseComponents;
using global::Tizen.NUI.Binding;
using global::Tizen.NUI.Binding.Internals;
using global::Tizen.NUI.EXaml;
using global::Tizen.TV.FLUX;
using global::Tizen.TV.FLUX.Component;
using global::Tizen.TV.UIFW.UIConfig;


namespace Tizen.TV.Prism.CH_Manager
{
    [global::Tizen.NUI.Xaml.XamlFilePath("XAML/PIG_Program3_L_Frame_FD338BE3.xaml")]
    [global::Tizen.NUI.Xaml.XamlCompilation(global::Tizen.NUI.Xaml.XamlCompilationOptions.Compile)]
    public class PIG_Program3_L_Frame_FD338BE3 : Tizen.TV.FLUX.Component.Layout
    {
        [global::System.CodeDom.Compiler.GeneratedCode("Tizen.NUI.Xaml.Build.Tasks.XamlG", "4.0.0.0")] public global::Tizen.TV.FLUX.Component.Layout mPIG_Program3_L_Frame_FD338BE3;
        [global::System.CodeDom.Compiler.GeneratedCode("Tizen.NUI.Xaml.Build.Tasks.XamlG", "4.0.0.0")] public global::Tizen.TV.FLUX.Component.MediaComponent _componentC_Media_01_223571B9;
        [global::System.CodeDom.Compiler.GeneratedCode("Tizen.NUI.Xaml.Build.Tasks.XamlG", "4.0.0.0")] public global::Tizen.TV.FLUX.Component.Layout _additionalInfoAreaL_FlexV_CFD61F4F;
        [global::System.CodeDom.Compiler.GeneratedCode("Tizen.NUI.Xaml.Build.Tasks.XamlG", "4.0.0.0")] public global::Tizen.TV.FLUX.Component.ImageBox _itemC_ImageBox_01_D67A288D;
        [global::System.CodeDom.Compiler.GeneratedCode("Tizen.NUI.Xaml.Build.Tasks.XamlG", "4.0.0.0")] public global::Tizen.TV.FLUX.Component.Layout _componentL_FlexH_476006BF;
        [global::System.CodeDom.Compiler.GeneratedCode("Tizen.NUI.Xaml.Build.Tasks.XamlG", "4.0.0.0")] private object eXamlData;
        private ___Type___For___RemoveEvent___ ___Info_Of_RemoveEvent___;

        /// <summary>
        /// The order matters: the child elements and cached fields must exist before the hooks and
        /// UpdateLayout act on them.
        /// </summary>
        public PIG_Program3_L_Frame_FD338BE3(): base(Tizen.TV.FLUX.Component.LayoutTypes.Layout)
        {
            this.InitializeComponent();
            this.SetProperties();
            this.InitializeAppLogic();
            this.UpdateLayout();

        }


        /// <summary>
        /// Override point for behaviour; when it runs, every named field has already been assigned
        /// by InitializeComponent.
        /// </summary>
        protected virtual void InitializeAppLogic()
        {

        }        


        private void SetProperties()
        {

        }


        protected override void Dispose(DisposeTypes type)
        {
            // A second Dispose call returns here without tearing anything down again.
            if (Disposed)
            {
                return;
            }

            // Only explicit disposal runs ExitXaml; other dispose types go straight to the base
            // class.
            if (type == DisposeTypes.Explicit)
            {
                this.ExitXaml();
            }
            base.Dispose(type);
        } // end of Dispose method

        /// <summary>
        /// Creates every element first, then registers each name in a fresh name scope, setting
        /// StyleId to that name only if it is still null. It then sets sizes, layout parameters and
        /// image URLs, and attaches children last, so the media component gets its completed
        /// additional-info layout before it is added to this frame.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCode("Tizen.NUI.Xaml.Build.Tasks.XamlG", "4.0.0.0")]
        private void InitializeComponent()
        {
            ___Info_Of_RemoveEvent___ = new ___Type___For___RemoveEvent___();
            var __RootLayout1_Align = global::Tizen.TV.FLUX.Component.Aligns.Center;
            var __RootLayout1_Padding = new global::Tizen.TV.FLUX.Component.Padding();
            var __RootLayoutParam1 = new global::Tizen.TV.FLUX.Component.RootLayoutParam(global::Tizen.TV.FLUX.Component.LayoutTypes.Layout);
            var xaml_local_resusrceu_tilitiy_7 = new global::Tizen.TV.UIFW.UIConfig.XamlResourceUtility();
            var __componentC_Media_011 = new global::Tizen.TV.FLUX.Component.MediaComponent("C_Media_01");
            __componentC_Media_011.IsCreateByXaml = true;
            var __LayoutItemParam3 = new global::Tizen.TV.FLUX.Component.LayoutItemParam();
            var __additionalInfoAreaL_FlexV1 = new global::Tizen.TV.FLUX.Component.Layout(global::Tizen.TV.FLUX.Component.LayoutTypes.FlexV);
            __additionalInfoAreaL_FlexV1.IsCreateByXaml = true;
            var __FlexVLayoutParam1_Align = global::Tizen.TV.FLUX.Component.Aligns.Center;
            var __FlexVLayoutParam1_Padding = new global::Tizen.TV.FLUX.Component.Padding();
            var __FlexVLayoutParam1 = new global::Tizen.TV.FLUX.Component.RootLayoutParam(global::Tizen.TV.FLUX.Component.LayoutTypes.FlexV);
            var xaml_local_resusrceu_tilitiy_8 = new global::Tizen.TV.UIFW.UIConfig.XamlResourceUtility();
            var __LayoutItemParam2 = new global::Tizen.TV.FLUX.Component.LayoutItemParam();
            var __slideImg_11 = new global::Tizen.TV.FLUX.Component.ImageBox();
            __slideImg_11.IsCreateByXaml = true;
            var __componentL_FlexH1 = new global::Tizen.TV.FLUX.Component.Layout(global::Tizen.TV.FLUX.Component.LayoutTypes.FlexH);
            __componentL_FlexH1.IsCreateByXaml = true;
            var __FlexLayoutParam1_Align = global::Tizen.TV.FLUX.Component.Aligns.Center;
            var __FlexLayoutParam1_Padding = new global::Tizen.TV.FLUX.Component.Padding();
            var __FlexLayoutParam1 = new global::Tizen.TV.FLUX.Component.RootLayoutParam(global::Tizen.TV.FLUX.Component.LayoutTypes.FlexH);
            this.IsCreateByXaml = true;
            // Register for name scope.
            var namescope = new Tizen.NUI.Binding.Internals.NameScope();
            Tizen.NUI.Binding.Internals.NameScope.SetNameScope(this, namescope);
            (namescope as INameScope).RegisterName ("mPIG_Program3_L_Frame_FD338BE3", this);
            if (StyleId == null) StyleId = "mPIG_Program3_L_Frame_FD338BE3";
            (namescope as INameScope).RegisterName ("_componentC_Media_01_223571B9", __componentC_Media_011);
            if (__componentC_Media_011.StyleId == null) __componentC_Media_011.StyleId = "_componentC_Media_01_223571B9";
            (namescope as INameScope).RegisterName ("_additionalInfoAreaL_FlexV_CFD61F4F", __additionalInfoAreaL_FlexV1);
            if (__additionalInfoAreaL_FlexV1.StyleId == null) __additionalInfoAreaL_FlexV1.StyleId = "_additionalInfoAreaL_FlexV_CFD61F4F";
            (namescope as INameScope).RegisterName ("_itemC_ImageBox_01_D67A288D", __slideImg_11);
            if (__slideImg_11.StyleId == null) __slideImg_11.StyleId = "_itemC_ImageBox_01_D67A288D";
            (namescope as INameScope).RegisterName ("_componentL_FlexH_476006BF", __componentL_FlexH1);
            if (__componentL_FlexH1.StyleId == null) __componentL_FlexH1.StyleId = "_componentL_FlexH_476006BF";
            mPIG_Program3_L_Frame_FD338BE3 = this;
            _componentC_Media_01_223571B9 = __componentC_Media_011;
            _additionalInfoAreaL_FlexV_CFD61F4F = __additionalInfoAreaL_FlexV1;
            _itemC_ImageBox_01_D67A288D = __slideImg_11;
            _componentL_FlexH_476006BF = __componentL_FlexH1;
            this.Name = "PIG_Program3_L_Frame_FD338BE3";
            this.UnitSize = (global::Tizen.TV.FLUX.UnitSize)new global::Tizen.TV.FLUX.UnitSizeTypeConverter().ConvertFromInvariantString("48, 27");
            this.MinimumUnitSize = (global::Tizen.TV.FLUX.UnitSize)new global::Tizen.TV.FLUX.UnitSizeTypeConverter().ConvertFromInvariantString("-99999, -99999");
            this.MaximumUnitSize = (global::Tizen.TV.FLUX.UnitSize)new global::Tizen.TV.FLUX.UnitSizeTypeConverter().ConvertFromInvariantString("-99999, -99999");
            this.ThemeBackgroundColorChip = "CC_Basic2100";
            __RootLayoutParam1.Align = __RootLayout1_Align;
            __RootLayoutParam1.ItemGap = 0;
            __RootLayoutParam1.WidthResizePolicy = global::Tizen.TV.FLUX.Component.ResizePolicyTypes.FixedToParentSize;
            __RootLayoutParam1.HeightResizePolicy = global::Tizen.TV.FLUX.Component.ResizePolicyTypes.FixedToParentSize;
            __RootLayoutParam1.ExpandWidthToUIArea = false;
            __RootLayoutParam1.MarginAreaPolicy = global::Tizen.TV.FLUX.Component.MarginAreaPolicy.Include;
            __RootLayoutParam1.Rearrange = global::Tizen.TV.FLUX.Component.RearrangeRules.Horizontal;
            __RootLayoutParam1.Omission = global::Tizen.TV.FLUX.Component.OmissionRules.None;
            __RootLayout1_Padding.Top = 0;
            __RootLayout1_Padding.Right = 0;
            __RootLayout1_Padding.Bottom = 0;
            __RootLayout1_Padding.Left = 0;
            __RootLayoutParam1.Padding = __RootLayout1_Padding;
            this.LayoutParam = __RootLayoutParam1;
            __componentC_Media_011.Name = "_componentC_Media_01_223571B9";
            __componentC_Media_011.UnitSize = (global::Tizen.TV.FLUX.UnitSize)new global::Tizen.TV.FLUX.UnitSizeTypeConverter().ConvertFromInvariantString("48, 27");
            __componentC_Media_011.MinimumUnitSize = (global::Tizen.TV.FLUX.UnitSize)new global::Tizen.TV.FLUX.UnitSizeTypeConverter().ConvertFromInvariantString("0, 0");
            __componentC_Media_011.MaximumUnitSize = (global::Tizen.TV.FLUX.UnitSize)new global::Tizen.TV.FLUX.UnitSizeTypeConverter().ConvertFromInvariantString("0, 0");
            xaml_local_resusrceu_tilitiy_7.FileName = "i_img_sw_error";
            xaml_local_resusrceu_tilitiy_7.IsAppResource = false;
            var xaml_local_vtp_8 = new global::Tizen.NUI.Xaml.XamlServiceProvider ();
            var xaml_local_vtp_8_service0 = new global::Tizen.NUI.Xaml.SimpleValueTargetProvider (new object[]{__componentC_Media_011, this}, global::Tizen.TV.FLUX.Component.MediaComponent.AlternativeResourceURLProperty);
            xaml_local_vtp_8.Add (typeof(global::Tizen.NUI.Xaml.IProvideValueTarget), xaml_local_vtp_8_service0);
            xaml_local_vtp_8.Add (typeof(global::Tizen.NUI.Xaml.IReferenceProvider), xaml_local_vtp_8_service0);
            var xaml_local_vtp_8_service2 = new global::Tizen.NUI.Xaml.XamlTypeResolver (new global::Tizen.NUI.Xaml.XmlNamespaceResolver{ { "", "http://tizen.org/Tizen.NUI/2018/XAML" }, { "nui", "clr-namespace:Tizen.NUI;assembly=Tizen.NUI" }, { "b", "clr-namespace:Tizen.NUI.BaseComponents;assembly=Tizen.NUI" }, { "bd", "clr-namespace:Tizen.NUI.Binding;assembly=Tizen.NUI" }, { "fl", "clr-namespace:Tizen.TV.FLUX;assembly=Tizen.TV.FLUX" }, { "flc", "clr-namespace:Tizen.TV.FLUX.Component;assembly=Tizen.TV.FLUX.Component" }, { "uic", "clr-namespace:Tizen.TV.UIFW.UIConfig;assembly=Tizen.TV.UIFW.UIConfig" }, { "l", "clr-namespace:Tizen.TV.Prism.CH_Manager" }, { "scg", "clr-namespace:System.Collections.Generic;assembly=mscorlib" }, { "x", "http://schemas.microsoft.com/winfx/2009/xaml" }, { "flce", "clr-namespace:Tizen.TV.FLUX.Component.Extension;assembly=Tizen.TV.FLUX.Component.Extension" }, }, typeof(global::Tizen.TV.Prism.CH_Manager.PIG_Program3_L_Frame_FD338BE3).GetTypeInfo().Assembly);
            xaml_local_vtp_8.Add (typeof(global::Tizen.NUI.Xaml.IXmlLineInfoProvider), new global::Tizen.NUI.Xaml.XmlLineInfoProvider (new global::Tizen.NUI.Xaml.XmlLineInfo (16,163)));
            xaml_local_vtp_8.Add (typeof(global::Tizen.NUI.Xaml.IXamlTypeResolver), xaml_local_vtp_8_service2);
            var xaml_140_41_510 = ((global::Tizen.NUI.Xaml.IMarkupExtension<string>)xaml_local_resusrceu_tilitiy_7).ProvideValue (xaml_local_vtp_8);
            __componentC_Media_011.AlternativeResourceURL = xaml_140_41_510;
            __LayoutItemParam3.WidthResizePolicy = global::Tizen.TV.FLUX.Component.ResizePolicyTypes.FixedToParentSize;
            __LayoutItemParam3.HeightResizePolicy = global::Tizen.TV.FLUX.Component.ResizePolicyTypes.FixedToParentSize;
            __componentC_Media_011.LayoutParam = __LayoutItemParam3;
            __additionalInfoAreaL_FlexV1.Name = "_additionalInfoAreaL_FlexV_CFD61F4F";
            __additionalInfoAreaL_FlexV1.UnitSize = (global::Tizen.TV.FLUX.UnitSize)new global::Tizen.TV.FLUX.UnitSizeTypeConverter().ConvertFromInvariantString("48, 27");
            __additionalInfoAreaL_FlexV1.MinimumUnitSize = (global::Tizen.TV.FLUX.UnitSize)new global::Tizen.TV.FLUX.UnitSizeTypeConverter().ConvertFromInvariantString("-99999, -99999");
            __additionalInfoAreaL_FlexV1.MaximumUnitSize = (global::Tizen.TV.FLUX.UnitSize)new global::Tizen.TV.FLUX.UnitSizeTypeConverter().ConvertFromInvariantString("-99999, -99999");
            __FlexVLayoutParam1.Align = __FlexVLayoutParam1_Align;
            __FlexVLayoutParam1.ItemGap = 0;
            __FlexVLayoutParam1.WidthResizePolicy = global::Tizen.TV.FLUX.Component.ResizePolicyTypes.FixedToParentSize;
            __FlexVLayoutParam1.HeightResizePolicy = global::Tizen.TV.FLUX.Component.ResizePolicyTypes.FixedToParentSize;
            __FlexVLayoutParam1.ExpandWidthToUIArea = false;
            __FlexVLayoutParam1.MarginAreaPolicy = global::Tizen.TV.FLUX.Component.MarginAreaPolicy.Include;
            __FlexVLayoutParam1.Rearrange = global::Tizen.TV.FLUX.Component.RearrangeRules.Horizontal;
            __FlexVLayoutParam1.Omission = global::Tizen.TV.FLUX.Component.OmissionRules.None;
            __FlexVLayoutParam1_Padding.Top = 0;
            __FlexVLayoutParam1_Padding.Right = 0;
            __FlexVLayoutParam1_Padding.Bottom = 0;
            __FlexVLayoutParam1_Padding.Left = 0;
            __FlexVLayoutParam1.Padding = __FlexVLayoutParam1_Padding;
            __additionalInfoAreaL_FlexV1.LayoutParam = __FlexVLayoutParam1;
            __slideImg_11.Name = "_itemC_ImageBox_01_D67A288D";
            __slideImg_11.UnitSize = (global::Tizen.TV.FLUX.UnitSize)new global::Tizen.TV.FLUX.UnitSizeTypeConverter().ConvertFromInvariantString("47, 27");
            __slideImg_11.MinimumUnitSize = (global::Tizen.TV.FLUX.UnitSize)new global::Tizen.TV.FLUX.UnitSizeTypeConverter().ConvertFromInvariantString("0, 0");
            __slideImg_11.MaximumUnitSize = (global::Tizen.TV.FLUX.UnitSize)new global::Tizen.TV.FLUX.UnitSizeTypeConverter().ConvertFromInvariantString("0, 0");
            xaml_local_resusrceu_tilitiy_8.FileName = "i_img_sw_error";
            xaml_local_resusrceu_tilitiy_8.IsAppResource = false;
            var xaml_local_vtp_9 = new global::Tizen.NUI.Xaml.XamlServiceProvider ();
            var xaml_local_vtp_9_service0 = new global::Tizen.NUI.Xaml.SimpleValueTargetProvider (new object[]{__slideImg_11, __additionalInfoAreaL_FlexV1, __componentC_Media_011, this}, global::Tizen.TV.FLUX.Component.ImageBox.ResourceUrlProperty);
            xaml_local_vtp_9.Add (typeof(global::Tizen.NUI.Xaml.IProvideValueTarget), xaml_local_vtp_9_service0);
            xaml_local_vtp_9.Add (typeof(global::Tizen.NUI.Xaml.IReferenceProvider), xaml_local_vtp_9_service0);
            var xaml_local_vtp_9_service2 = new global::Tizen.NUI.Xaml.XamlTypeResolver (new global::Tizen.NUI.Xaml.XmlNamespaceResolver{ { "", "http://tizen.org/Tizen.NUI/2018/XAML" }, { "nui", "clr-namespace:Tizen.NUI;assembly=Tizen.NUI" }, { "b", "clr-namespace:Tizen.NUI.BaseComponents;assembly=Tizen.NUI" }, { "bd", "clr-namespace:Tizen.NUI.Binding;assembly=Tizen.NUI" }, { "fl", "clr-namespace:Tizen.TV.FLUX;assembly=Tizen.TV.FLUX" }, { "flc", "clr-namespace:Tizen.TV.FLUX.Component;assembly=Tizen.TV.FLUX.Component" }, { "uic", "clr-namespace:Tizen.TV.UIFW.UIConfig;assembly=Tizen.TV.UIFW.UIConfig" }, { "l", "clr-namespace:Tizen.TV.Prism.CH_Manager" }, { "scg", "clr-namespace:System.Collections.Generic;assembly=mscorlib" }, { "x", "http://schemas.microsoft.com/winfx/2009/xaml" }, { "flce", "clr-namespace:Tizen.TV.FLUX.Component.Extension;assembly=Tizen.TV.FLUX.Component.Extension" }, }, typeof(global::Tizen.TV.Prism.CH_Manager.PIG_Program3_L_Frame_FD338BE3).GetTypeInfo().Assembly);
            xaml_local_vtp_9.Add (typeof(global::Tizen.NUI.Xaml.IXmlLineInfoProvider), new global::Tizen.NUI.Xaml.XmlLineInfoProvider (new global::Tizen.NUI.Xaml.XmlLineInfo (38,159)));
            xaml_local_vtp_9.Add (typeof(global::Tizen.NUI.Xaml.IXamlTypeResolver), xaml_local_vtp_9_service2);
            var xaml_143_33_1473 = ((global::Tizen.NUI.Xaml.IMarkupExtension<string>)xaml_local_resusrceu_tilitiy_8).ProvideValue (xaml_local_vtp_9);
            __slideImg_11.ResourceUrl = xaml_143_33_1473;
            __slideImg_11.ScaleType = global::Tizen.TV.FLUX.Component.ImageBox.ScaleTypes.FitOutside;
            __slideImg_11.CropToMask = true;
            __LayoutItemParam2.WidthResizePolicy = global::Tizen.TV.FLUX.Component.ResizePolicyTypes.FixedToParentSize;
            __LayoutItemParam2.HeightResizePolicy = global::Tizen.TV.FLUX.Component.ResizePolicyTypes.FixedToParentSize;
            __slideImg_11.LayoutParam = __LayoutItemParam2;
            __additionalInfoAreaL_FlexV1.Add(__slideImg_11);
            __componentC_Media_011.AdditionalInfo = __additionalInfoAreaL_FlexV1;
            this.Add(__componentC_Media_011);
            __componentL_FlexH1.Name = "_componentL_FlexH_476006BF";
            __componentL_FlexH1.UnitSize = (global::Tizen.TV.FLUX.UnitSize)new global::Tizen.TV.FLUX.UnitSizeTypeConverter().ConvertFromInvariantString("48, 27");
            __componentL_FlexH1.MinimumUnitSize = (global::Tizen.TV.FLUX.UnitSize)new global::Tizen.TV.FLUX.UnitSizeTypeConverter().ConvertFromInvariantString("-99999, -99999");
            __componentL_FlexH1.MaximumUnitSize = (global::Tizen.TV.FLUX.UnitSize)new global::Tizen.TV.FLUX.UnitSizeTypeConverter().ConvertFromInvariantString("-99999, -99999");
            __componentL_FlexH1.ThemeBackgroundColorChip = "CC_Basic2100";
            __FlexLayoutParam1.Align = __FlexLayoutParam1_Align;
            __FlexLayoutParam1.ItemGap = 0;
            __FlexLayoutParam1.WidthResizePolicy = global::Tizen.TV.FLUX.Component.ResizePolicyTypes.FixedToParentSize;
            __FlexLayoutParam1.HeightResizePolicy = global::Tizen.TV.FLUX.Component.ResizePolicyTypes.FixedToParentSize;
            __FlexLayoutParam1.ExpandWidthToUIArea = false;
            __FlexLayoutParam1.MarginAreaPolicy = global::Tizen.TV.FLUX.Component.MarginAreaPolicy.Include;
            __FlexLayoutParam1.Rearrange = global::Tizen.TV.FLUX.Component.RearrangeRules.Horizontal;
            __FlexLayoutParam1.Omission = global::Tizen.TV.FLUX.Component.OmissionRules.None;
            __FlexLayoutParam1_Padding.Top = 0;
            __FlexLayoutParam1_Padding.Right = 0;
            __FlexLayoutParam1_Padding.Bottom = 0;
            __FlexLayoutParam1_Padding.Left = 0;
            __FlexLayoutParam1.Padding = __FlexLayoutParam1_Padding;
            __componentL_FlexH1.LayoutParam = __FlexLayoutParam1;
            this.Add(__componentL_FlexH1);
        }
        
        [global::System.CodeDom.Compiler.GeneratedCode("Tizen.NUI.Xaml.Build.Tasks.XamlG", "4.0.0.0")]
        private string GetEXamlPath()
        {
            // Returning null means __InitComponentRuntime hands a null path to the EXaml loader.
            return null;
        }
        
        [global::System.CodeDom.Compiler.GeneratedCode("Tizen.NUI.Xaml.Build.Tasks.XamlG", "4.0.0.0")] 
        private sealed class ___Type___For___RemoveEvent___
        {
            public void Call()
            {
            }
        }
        
        [global::System.CodeDom.Compiler.GeneratedCode("Tizen.NUI.Xaml.Build.Tasks.XamlG", "4.0.0.0")]
        private void RemoveEventsInXaml()
        {
            // The Call body is empty, so no events are detached here.
            ___Info_Of_RemoveEvent___?.Call();
        }
        
        [global::System.CodeDom.Compiler.GeneratedCode("Tizen.NUI.Xaml.Build.Tasks.XamlG", "4.0.0.0")]
        internal void ExitXaml()
        {
            RemoveEventsInXaml();
            // Elements are disposed before the cached references are cleared, while the fields
            // still point at them.
            this.DisposeXamlElements();
            eXamlData = null;
            mPIG_Program3_L_Frame_FD338BE3 = null;
            _componentC_Media_01_223571B9 = null;
            _additionalInfoAreaL_FlexV_CFD61F4F = null;
            _itemC_ImageBox_01_D67A288D = null;
            _componentL_FlexH_476006BF = null;
        }
        
        private void __InitComponentRuntime()
        {
            // The FindByName lookups that follow only succeed if the loaded tree registers these
            // same names; any name it lacks leaves that field with whatever FindByName returns for
            // a miss.
            eXamlData = this.LoadFromEXamlByRelativePath<global::Tizen.TV.Prism.CH_Manager.PIG_Program3_L_Frame_FD338BE3>(GetEXamlPath());
            mPIG_Program3_L_Frame_FD338BE3 = (this).FindByName<global::Tizen.TV.FLUX.Component.Layout>("mPIG_Program3_L_Frame_FD338BE3");
            _componentC_Media_01_223571B9 = (this).FindByName<global::Tizen.TV.FLUX.Component.MediaComponent>("_componentC_Media_01_223571B9");
            _additionalInfoAreaL_FlexV_CFD61F4F = (this).FindByName<global::Tizen.TV.FLUX.Component.Layout>("_additionalInfoAreaL_FlexV_CFD61F4F");
            _itemC_ImageBox_01_D67A288D = (this).FindByName<global::Tizen.TV.FLUX.Component.ImageBox>("_itemC_ImageBox_01_D67A288D");
            _componentL_FlexH_476006BF = (this).FindByName<global::Tizen.TV.FLUX.Component.Layout>("_componentL_FlexH_476006BF");
        }
        
    }
}
