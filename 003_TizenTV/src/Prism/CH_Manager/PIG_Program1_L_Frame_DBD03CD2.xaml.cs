/*
 * Builds a FLUX linear-layout frame that holds one media component, whose AdditionalInfo area is a
 * flex layout wrapping a single image box. The constructor builds the tree, then runs the
 * SetProperties and InitializeAppLogic hooks, then calls UpdateLayout. The public fields keep the
 * named elements for later access. An explicit Dispose calls ExitXaml, which runs the
 * event-removal hook, disposes the XAML elements and clears those fields. __InitComponentRuntime
 * is a second way to fill the fields: it loads from EXaml and looks each element up by name.
 */
using System.ComponentModel;
using System.Reflection;
using Tizen.NUI.Binding;

using Tizen.NUI.EXaml;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX.Component.Extension;
using Tizen.TV.Prism.CH_Manager;
using Tizen.TV.Service.Settings;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.Prism.CH_Manager
{
    [Tizen.NUI.Xaml.XamlFilePath("XAML/PIG_Program1_L_Frame_DBD03CD2.xaml")]
    [Tizen.NUI.Xaml.XamlCompilation(Tizen.NUI.Xaml.XamlCompilationOptions.Compile)]
    public class PIG_Program1_L_Frame_DBD03CD2 : Layout
    {
        [global::System.CodeDom.Compiler.GeneratedCode("Tizen.NUI.Xaml.Build.Tasks.XamlG", "4.0.0.0")]
        public Tizen.TV.FLUX.Component.Layout mPIG_Program1_L_Frame_DBD03CD2;
        [global::System.CodeDom.Compiler.GeneratedCode("Tizen.NUI.Xaml.Build.Tasks.XamlG", "4.0.0.0")]
        public Tizen.TV.FLUX.Component.MediaComponent _componentC_Media_01_0D13D276;
        [global::System.CodeDom.Compiler.GeneratedCode("Tizen.NUI.Xaml.Build.Tasks.XamlG", "4.0.0.0")]
        public Tizen.TV.FLUX.Component.Layout _additionalInfoAreaL_FlexV_2C1200C0;
        [global::System.CodeDom.Compiler.GeneratedCode("Tizen.NUI.Xaml.Build.Tasks.XamlG", "4.0.0.0")]
        public Tizen.TV.FLUX.Component.ImageBox _itemC_ImageBox_01_57D51D78;
        [global::System.CodeDom.Compiler.GeneratedCode("Tizen.NUI.Xaml.Build.Tasks.XamlG", "4.0.0.0")]
        private object eXamlData;
        /// <summary>
        /// Created at the start of InitializeComponent and invoked by RemoveEventsInXaml during
        /// teardown.
        /// </summary>
        private ___Type___For___RemoveEvent___ ___Info_Of_RemoveEvent___;

        public PIG_Program1_L_Frame_DBD03CD2() : base(LayoutTypes.FluxLinearLayout)
        {
            // The fields are assigned inside InitializeComponent, so the hooks that follow can
            // already use them. UpdateLayout comes last so layout sees the final property values.
            InitializeComponent();
            SetProperties();
            InitializeAppLogic();
            this.UpdateLayout();
        }

        /// <summary>
        /// Empty extension point that subclasses may override. It runs after the element tree and
        /// its fields exist.
        /// </summary>
        protected virtual void InitializeAppLogic()
        {
        }

        void SetProperties()
        {
        }

        /// <summary>
        /// A repeated call returns at once. Only explicit disposal tears down the XAML elements;
        /// the finalizer path skips managed members.
        /// </summary>
        protected override void Dispose(Tizen.NUI.DisposeTypes type)
        {
            if (Disposed)
            {
                return;
            }
            if (type == Tizen.NUI.DisposeTypes.Explicit)
            {
                //Called by User
                //Release your own managed resources here.
                //You should release all of your own disposable objects here.
                ExitXaml();
            }

            //Release your own unmanaged resources here.
            //You should not access any managed member here except static instance.
            //because the execution order of Finalizes is non-deterministic.

            base.Dispose(type);
        }

        /// <summary>
        /// Creates the three child elements and registers each in a fresh name scope under its
        /// field name, setting StyleId only when it is still unset. It then configures each element
        /// and nests them last: image box into the flex layout, flex layout as the media's
        /// AdditionalInfo, media into this frame. The frame and media are 48x27 units, the image
        /// box 47x27. The media's alternative resource and the image share one resource file name.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCode("Tizen.NUI.Xaml.Build.Tasks.XamlG", "4.0.0.0")]
        void InitializeComponent()
        {
            ___Info_Of_RemoveEvent___ = new ___Type___For___RemoveEvent___();
            var __layout2 = new Tizen.TV.FLUX.Component.Layout(LayoutTypes.FluxFlexLayout) { IsCreateByXaml = true };
            var __componentBase1 = new Tizen.TV.FLUX.Component.MediaComponent("C_Media_01") { IsCreateByXaml = true };
            var __imageBox1 = new Tizen.TV.FLUX.Component.ImageBox() { IsCreateByXaml = true };
            var mPIG_Program1_L_Frame_DBD03CD2 = this;
            mPIG_Program1_L_Frame_DBD03CD2.IsCreateByXaml = true;
            Tizen.NUI.Binding.Internals.NameScope __namescope1 = new Tizen.NUI.Binding.Internals.NameScope();
            Tizen.NUI.Binding.Internals.NameScope.SetNameScope (mPIG_Program1_L_Frame_DBD03CD2, __namescope1);
            (__namescope1 as Tizen.NUI.Binding.Internals.INameScope).RegisterName("mPIG_Program1_L_Frame_DBD03CD2", mPIG_Program1_L_Frame_DBD03CD2);
            if (mPIG_Program1_L_Frame_DBD03CD2.StyleId == default(string)) mPIG_Program1_L_Frame_DBD03CD2.StyleId="mPIG_Program1_L_Frame_DBD03CD2";
            (__namescope1 as Tizen.NUI.Binding.Internals.INameScope).RegisterName("_componentC_Media_01_0D13D276", __componentBase1);
            if (__componentBase1.StyleId == default(string)) __componentBase1.StyleId ="_componentC_Media_01_0D13D276";
            (__namescope1 as Tizen.NUI.Binding.Internals.INameScope).RegisterName("_additionalInfoAreaL_FlexV_2C1200C0", __layout2);
            if (__layout2.StyleId == default(string)) __layout2.StyleId ="_additionalInfoAreaL_FlexV_2C1200C0";
            (__namescope1 as Tizen.NUI.Binding.Internals.INameScope).RegisterName("_itemC_ImageBox_01_57D51D78", __imageBox1);
            if (__imageBox1.StyleId == default(string)) __imageBox1.StyleId ="_itemC_ImageBox_01_57D51D78";
            this.mPIG_Program1_L_Frame_DBD03CD2 = mPIG_Program1_L_Frame_DBD03CD2;
            this._componentC_Media_01_0D13D276 = __componentBase1;
            this._additionalInfoAreaL_FlexV_2C1200C0 = __layout2;
            this._itemC_ImageBox_01_57D51D78 = __imageBox1;
            {
                 mPIG_Program1_L_Frame_DBD03CD2.Name = "PIG_Program1_L_Frame_DBD03CD2";
                 mPIG_Program1_L_Frame_DBD03CD2.UnitSize = (UnitSize) new global::Tizen.TV.FLUX.UnitSizeTypeConverter().ConvertFromInvariantString ("48, 27");
                 mPIG_Program1_L_Frame_DBD03CD2.MinimumUnitSize = (UnitSize) new global::Tizen.TV.FLUX.UnitSizeTypeConverter().ConvertFromInvariantString ("-99999, -99999");
                 mPIG_Program1_L_Frame_DBD03CD2.MaximumUnitSize = (UnitSize) new global::Tizen.TV.FLUX.UnitSizeTypeConverter().ConvertFromInvariantString ("-99999, -99999");
                 FluxLayoutParam __fluxLayoutParam3 = new RootLayoutParam(LayoutTypes.FluxLinearLayout);
                 __fluxLayoutParam3.Align = Aligns.Start;
                 __fluxLayoutParam3.ItemGap = 0;
                 {
                    __fluxLayoutParam3.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                    __fluxLayoutParam3.HeightResizePolicy = ResizePolicyTypes.FillToParent;
                    __fluxLayoutParam3.ExpandWidthToUIArea = false;
                    __fluxLayoutParam3.MarginAreaPolicy = MarginAreaPolicy.NoMargin;
                    __fluxLayoutParam3.Rearrange = RearrangeRules.PadSizeSubOld;
                    __fluxLayoutParam3.Omission = OmissionRules.Ignore;
                    {
                       Padding padding=new Padding();
                       padding.Top = 0;
                       padding.Right = 0;
                       padding.Bottom = 0;
                       padding.Left = 0;
                       __fluxLayoutParam3.Padding = padding;
                    }
                 }
                 mPIG_Program1_L_Frame_DBD03CD2.LayoutParam = __fluxLayoutParam3;
            }
            {
                 __componentBase1.Name = "_componentC_Media_01_0D13D276";
                 __componentBase1.UnitSize = (UnitSize) new global::Tizen.TV.FLUX.UnitSizeTypeConverter().ConvertFromInvariantString ("48, 27");
                 __componentBase1.MinimumUnitSize = (UnitSize) new global::Tizen.TV.FLUX.UnitSizeTypeConverter().ConvertFromInvariantString ("0, 0");
                 __componentBase1.MaximumUnitSize = (UnitSize) new global::Tizen.TV.FLUX.UnitSizeTypeConverter().ConvertFromInvariantString ("0, 0");
                 var __resource2 = new global::Tizen.TV.UIFW.UIConfig.XamlResourceUtility {FileName = "i_img_sw_error" ,
                 IsAppResource = false ,
                 };
                 var __ctx3 = new global::Tizen.NUI.Xaml.XamlServiceProvider ();
                 var __valueTargetProvider3 = new global::Tizen.NUI.Xaml.SimpleValueTargetProvider( new object [] {__componentBase1,mPIG_Program1_L_Frame_DBD03CD2,}, Tizen.TV.FLUX.Component.MediaComponent.AlternativeResourceURLProperty );
                 __ctx3.Add (typeof (global::Tizen.NUI.Xaml.IProvideValueTarget), __valueTargetProvider3);
                 __ctx3.Add(typeof(global::Tizen.NUI.Xaml.IReferenceProvider), __valueTargetProvider3);
                 var __nsResolver3 = new global::Tizen.NUI.Xaml.XmlNamespaceResolver();
                 __nsResolver3.Add("", "http://tizen.org/Tizen.NUI/2018/XAML");
                 __nsResolver3.Add("nui", "clr-namespace:Tizen.NUI;assembly=Tizen.NUI");
                 __nsResolver3.Add("b", "clr-namespace:Tizen.NUI.BaseComponents;assembly=Tizen.NUI");
                 __nsResolver3.Add("bd", "clr-namespace:Tizen.NUI.Binding;assembly=Tizen.NUI");
                 __nsResolver3.Add("fl", "clr-namespace:Tizen.TV.FLUX;assembly=Tizen.TV.FLUX");
                 __nsResolver3.Add("flc", "clr-namespace:Tizen.TV.FLUX.Component;assembly=Tizen.TV.FLUX.Component");
                 __nsResolver3.Add("uic", "clr-namespace:Tizen.TV.UIFW.UIConfig;assembly=Tizen.TV.UIFW.UIConfig");
                 __nsResolver3.Add("l", "clr-namespace:Tizen.TV.Prism.CH_Manager");
                 __nsResolver3.Add("scg", "clr-namespace:System.Collections.Generic;assembly=mscorlib");
                 __nsResolver3.Add("x", "http://schemas.microsoft.com/winfx/2009/xaml");
                 __nsResolver3.Add("flce", "clr-namespace:Tizen.TV.FLUX.Component.Extension;assembly=Tizen.TV.FLUX.Component.Extension");
                 __ctx3.Add (typeof (global::Tizen.NUI.Xaml.IXamlTypeResolver), new global::Tizen.NUI.Xaml.XamlTypeResolver ( __nsResolver3, typeof(global::Tizen.TV.Prism.CH_Manager.PIG_Program1_L_Frame_DBD03CD2).GetTypeInfo().Assembly));
                 __ctx3.Add (typeof (global::Tizen.NUI.Xaml.IXmlLineInfoProvider), new global::Tizen.NUI.Xaml.XmlLineInfoProvider ( new global::Tizen.NUI.Xaml.XmlLineInfo(16,163)));
                 string __val1 = ((global::Tizen.NUI.Xaml.IMarkupExtension<string>)__resource2).ProvideValue (__ctx3);
                 __componentBase1.AlternativeResourceURL = __val1;
                 var __componentBaseLayoutParam1 =  new global::Tizen.TV.FLUX.Component.LayoutItemParam();
                 {
                    __componentBaseLayoutParam1.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                    __componentBaseLayoutParam1.HeightResizePolicy = ResizePolicyTypes.FillToParent;
                 }
                 __componentBase1.LayoutParam = __componentBaseLayoutParam1;
            }
            {
                 __layout2.Name = "_additionalInfoAreaL_FlexV_2C1200C0";
                 __layout2.UnitSize = (UnitSize) new global::Tizen.TV.FLUX.UnitSizeTypeConverter().ConvertFromInvariantString ("48, 27");
                 __layout2.MinimumUnitSize = (UnitSize) new global::Tizen.TV.FLUX.UnitSizeTypeConverter().ConvertFromInvariantString ("-99999, -99999");
                 __layout2.MaximumUnitSize = (UnitSize) new global::Tizen.TV.FLUX.UnitSizeTypeConverter().ConvertFromInvariantString ("-99999, -99999");
                 FluxLayoutParam __fluxLayoutParam2 = new RootLayoutParam(LayoutTypes.FluxFlexLayout);
                 __fluxLayoutParam2.Align = Aligns.Start;
                 __fluxLayoutParam2.ItemGap = 0;
                 {
                    __fluxLayoutParam2.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                    __fluxLayoutParam2.HeightResizePolicy = ResizePolicyTypes.FillToParent;
                    __fluxLayoutParam2.ExpandWidthToUIArea = false;
                    __fluxLayoutParam2.MarginAreaPolicy = MarginAreaPolicy.NoMargin;
                    __fluxLayoutParam2.Rearrange = RearrangeRules.PadSizeSubOld;
                    __fluxLayoutParam2.Omission = OmissionRules.Ignore;
                    {
                       Padding padding=new Padding();
                       padding.Top = 0;
                       padding.Right = 0;
                       padding.Bottom = 0;
                       padding.Left = 0;
                       __fluxLayoutParam2.Padding = padding;
                    }
                 }
                 __layout2.LayoutParam = __fluxLayoutParam2;
            }
            {
                 __imageBox1.Name = "_itemC_ImageBox_01_57D51D78";
                 __imageBox1.UnitSize = (UnitSize) new global::Tizen.TV.FLUX.UnitSizeTypeConverter().ConvertFromInvariantString ("47, 27");
                 __imageBox1.MinimumUnitSize = (UnitSize) new global::Tizen.TV.FLUX.UnitSizeTypeConverter().ConvertFromInvariantString ("0, 0");
                 __imageBox1.MaximumUnitSize = (UnitSize) new global::Tizen.TV.FLUX.UnitSizeTypeConverter().ConvertFromInvariantString ("0, 0");
                 var __resource6 = new global::Tizen.TV.UIFW.UIConfig.XamlResourceUtility {FileName = "i_img_sw_error" ,
                 IsAppResource = false ,
                 };
                 var __ctx7 = new global::Tizen.NUI.Xaml.XamlServiceProvider ();
                 var __valueTargetProvider7 = new global::Tizen.NUI.Xaml.SimpleValueTargetProvider( new object [] {__imageBox1,__layout2,__componentBase1,mPIG_Program1_L_Frame_DBD03CD2,}, Tizen.TV.FLUX.Component.ImageBox.ResourceUrlProperty );
                 __ctx7.Add (typeof (global::Tizen.NUI.Xaml.IProvideValueTarget), __valueTargetProvider7);
                 __ctx7.Add(typeof(global::Tizen.NUI.Xaml.IReferenceProvider), __valueTargetProvider7);
                 var __nsResolver7 = new global::Tizen.NUI.Xaml.XmlNamespaceResolver();
                 __nsResolver7.Add("", "http://tizen.org/Tizen.NUI/2018/XAML");
                 __nsResolver7.Add("nui", "clr-namespace:Tizen.NUI;assembly=Tizen.NUI");
                 __nsResolver7.Add("b", "clr-namespace:Tizen.NUI.BaseComponents;assembly=Tizen.NUI");
                 __nsResolver7.Add("bd", "clr-namespace:Tizen.NUI.Binding;assembly=Tizen.NUI");
                 __nsResolver7.Add("fl", "clr-namespace:Tizen.TV.FLUX;assembly=Tizen.TV.FLUX");
                 __nsResolver7.Add("flc", "clr-namespace:Tizen.TV.FLUX.Component;assembly=Tizen.TV.FLUX.Component");
                 __nsResolver7.Add("uic", "clr-namespace:Tizen.TV.UIFW.UIConfig;assembly=Tizen.TV.UIFW.UIConfig");
                 __nsResolver7.Add("l", "clr-namespace:Tizen.TV.Prism.CH_Manager");
                 __nsResolver7.Add("scg", "clr-namespace:System.Collections.Generic;assembly=mscorlib");
                 __nsResolver7.Add("x", "http://schemas.microsoft.com/winfx/2009/xaml");
                 __nsResolver7.Add("flce", "clr-namespace:Tizen.TV.FLUX.Component.Extension;assembly=Tizen.TV.FLUX.Component.Extension");
                 __ctx7.Add (typeof (global::Tizen.NUI.Xaml.IXamlTypeResolver), new global::Tizen.NUI.Xaml.XamlTypeResolver ( __nsResolver7, typeof(global::Tizen.TV.Prism.CH_Manager.PIG_Program1_L_Frame_DBD03CD2).GetTypeInfo().Assembly));
                 __ctx7.Add (typeof (global::Tizen.NUI.Xaml.IXmlLineInfoProvider), new global::Tizen.NUI.Xaml.XmlLineInfoProvider ( new global::Tizen.NUI.Xaml.XmlLineInfo(38,159)));
                 string __val5 = ((global::Tizen.NUI.Xaml.IMarkupExtension<string>)__resource6).ProvideValue (__ctx7);
                 __imageBox1.ResourceUrl = __val5;
                 __imageBox1.ScaleType = ImageBox.ScaleTypes.Best;
                 __imageBox1.CropToMask = true;
                 var __imageBoxLayoutParam1 =  new global::Tizen.TV.FLUX.Component.LayoutItemParam();
                 {
                    __imageBoxLayoutParam1.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                    __imageBoxLayoutParam1.HeightResizePolicy = ResizePolicyTypes.FillToParent;
                 }
                 __imageBox1.LayoutParam = __imageBoxLayoutParam1;
            }
            __layout2.Add(__imageBox1);
            __componentBase1.AdditionalInfo = __layout2;
            mPIG_Program1_L_Frame_DBD03CD2.Add(__componentBase1);
        }

        [global::System.CodeDom.Compiler.GeneratedCode("Tizen.NUI.Xaml.Build.Tasks.XamlG", "4.0.0.0")]
        private string GetEXamlPath()
        {
            // Supplies the path that __InitComponentRuntime passes to the EXaml loader.
            return null;
        }

        [global::System.CodeDom.Compiler.GeneratedCode("Tizen.NUI.Xaml.Build.Tasks.XamlG", "4.0.0.0")]
        private void RemoveEventsInXaml()
        {
            // The null-conditional covers a teardown where InitializeComponent never assigned the
            // holder.
            ___Info_Of_RemoveEvent___?.Call();
        }

        [global::System.CodeDom.Compiler.GeneratedCode("Tizen.NUI.Xaml.Build.Tasks.XamlG", "4.0.0.0")]
        internal void ExitXaml()
        {
            // Events are removed before the elements are disposed. Clearing the fields afterwards
            // drops the references to disposed views.
            RemoveEventsInXaml();
            this.DisposeXamlElements();
            eXamlData = null;
            mPIG_Program1_L_Frame_DBD03CD2 = null;
            _componentC_Media_01_0D13D276 = null;
            _additionalInfoAreaL_FlexV_2C1200C0 = null;
            _itemC_ImageBox_01_57D51D78 = null;
        }

        void __InitComponentRuntime()
        {
            // Each lookup below uses the same name that InitializeComponent registers for that
            // field.
            eXamlData = EXamlExtensions.LoadFromEXamlByRelativePath<PIG_Program1_L_Frame_DBD03CD2>(this, GetEXamlPath());
            mPIG_Program1_L_Frame_DBD03CD2 = this.FindByName<Tizen.TV.FLUX.Component.Layout>("mPIG_Program1_L_Frame_DBD03CD2");
            _componentC_Media_01_0D13D276 = this.FindByName<Tizen.TV.FLUX.Component.MediaComponent>("_componentC_Media_01_0D13D276");
            _additionalInfoAreaL_FlexV_2C1200C0 = this.FindByName<Tizen.TV.FLUX.Component.Layout>("_additionalInfoAreaL_FlexV_2C1200C0");
            _itemC_ImageBox_01_57D51D78 = this.FindByName<Tizen.TV.FLUX.Component.ImageBox>("_itemC_ImageBox_01_57D51D78");
        }

        /// <summary>
        /// Its Call body is empty, so removing events currently does nothing.
        /// </summary>
        private sealed class ___Type___For___RemoveEvent___
        {
            public ___Type___For___RemoveEvent___()
            {
            }

            public void Call()
            {
            }
        } // End of RemoveEvent inner class

    }
}

namespace Tizen.TV.Prism.CH_Manager
{
    /// <summary>
    /// Adds no members and relies on the base constructor to build the frame.
    /// </summary>
    public class PIG_Program1_L_Frame_DBD03CD2Ex : PIG_Program1_L_Frame_DBD03CD2
    {
        public PIG_Program1_L_Frame_DBD03CD2Ex()
        {
        }
    }
}
