/*
 * Defines a list-option component built from the "P_ListOption_02" base template and configured
 * entirely in code. The constructor runs InitializeComponent, then SetProperties, then the
 * overridable InitializeAppLogic hook, and finally refreshes the layout. InitializeComponent fixes
 * the unit sizes and padding, sets up an info tray holding one icon, and sets the text tile
 * styling. An explicit Dispose calls ExitXaml, which removes events, disposes the XAML elements
 * and clears the stored references.
 */
using System;
using System.Text.Json;
using System.Collections.Generic;
using System.ComponentModel;
using Tizen.NUI;
using Tizen.NUI.Xaml;
using Tizen.NUI.EXaml;
using Tizen.NUI.Binding;
using Tizen.NUI.Binding.Internals;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.Prism.CH_Manager
{
    [global::Tizen.NUI.Xaml.XamlFilePath("XAML/Component_P_ListOption_02_EB9D2F8A.xaml")]
    [global::Tizen.NUI.Xaml.XamlCompilation(global::Tizen.NUI.Xaml.XamlCompilationOptions.Compile)]
    public class Component_P_ListOption_02_EB9D2F8A : global::Tizen.TV.FLUX.Component.ListOption
    {
        [global::System.CodeDom.Compiler.GeneratedCode("Tizen.NUI.Xaml.Build.Tasks.XamlG", "4.0.0.0")]
        public global::Tizen.TV.FLUX.Component.ListOption mComponent_P_ListOption_02_EB9D2F8A;

        [global::System.CodeDom.Compiler.GeneratedCode("Tizen.NUI.Xaml.Build.Tasks.XamlG", "4.0.0.0")]
        private object eXamlData;

        private ___Type___For___RemoveEvent___ ___Info_Of_RemoveEvent___;

        /// <summary>
        /// The order matters: InitializeAppLogic runs after every property is set, so overrides see
        /// the configured component, and UpdateLayout comes last so it applies all of those values.
        /// </summary>
        public Component_P_ListOption_02_EB9D2F8A() : base("P_ListOption_02")
        {
            InitializeComponent();
            SetProperties();
            InitializeAppLogic();
            this.UpdateLayout();
        }

        /// <summary>
        /// This is an empty hook for subclasses, called once from the constructor before the layout
        /// update.
        /// </summary>
        protected virtual void InitializeAppLogic()
        {
        }

        private void SetProperties()
        {
        }

        protected override void Dispose(global::Tizen.NUI.DisposeTypes type)
        {
            // Returning early on a repeated dispose keeps ExitXaml from running twice.
            if (Disposed)
            {
                return;
            }

            if (type == global::Tizen.NUI.DisposeTypes.Explicit)
            {
                //Called by User
                //Release your own managed resources here.
                //You should release all of your own disposable objects here.
                ExitXaml();
            }

            base.Dispose(type);
        }

        /// <summary>
        /// The info tray map holds one resource URL, produced by the XamlResourceUtility markup
        /// extension, under "ResourceUrlList". Its "ImagePropertyMaps" entry gives the image at
        /// index 0 a width of 3 units.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCode("Tizen.NUI.Xaml.Build.Tasks.XamlG", "4.0.0.0")]
        private void InitializeComponent()
        {
            ___Info_Of_RemoveEvent___ = new ___Type___For___RemoveEvent___();
            var Component_P_ListOption_02_EB9D2F8A = this;
            Component_P_ListOption_02_EB9D2F8A.IsCreateByXaml = true;
            var nameScope = new NameScope();
            NameScope.SetNameScope(Component_P_ListOption_02_EB9D2F8A, nameScope);
            ((INameScope)nameScope).RegisterName("mComponent_P_ListOption_02_EB9D2F8A", Component_P_ListOption_02_EB9D2F8A);
            if (Component_P_ListOption_02_EB9D2F8A.StyleId == null) Component_P_ListOption_02_EB9D2F8A.StyleId = "mComponent_P_ListOption_02_EB9D2F8A";
            mComponent_P_ListOption_02_EB9D2F8A = Component_P_ListOption_02_EB9D2F8A;
            Component_P_ListOption_02_EB9D2F8A.Name = "Component_P_ListOption_02_EB9D2F8A";
            Component_P_ListOption_02_EB9D2F8A.UnitSize = (global::Tizen.TV.FLUX.UnitSize)new global::Tizen.TV.FLUX.UnitSizeTypeConverter().ConvertFromInvariantString("39, 57");
            Component_P_ListOption_02_EB9D2F8A.MinimumUnitSize = (global::Tizen.TV.FLUX.UnitSize)new global::Tizen.TV.FLUX.UnitSizeTypeConverter().ConvertFromInvariantString("0, 18");
            Component_P_ListOption_02_EB9D2F8A.MaximumUnitSize = (global::Tizen.TV.FLUX.UnitSize)new global::Tizen.TV.FLUX.UnitSizeTypeConverter().ConvertFromInvariantString("0, 57");
            Component_P_ListOption_02_EB9D2F8A.ThemeBackgroundPlaneColorChip = "CC_BG4100";
            Component_P_ListOption_02_EB9D2F8A.RowGap = 0;
            Component_P_ListOption_02_EB9D2F8A.ItemDividerEnabled = true;
            Component_P_ListOption_02_EB9D2F8A.ItemHeight = 10;
            Component_P_ListOption_02_EB9D2F8A.LayoutParam = new global::Tizen.TV.FLUX.Component.LayoutItemParam
            {
                WidthResizePolicy = global::Tizen.TV.FLUX.Component.ResizePolicyTypes.FitToContent,
                HeightResizePolicy = global::Tizen.TV.FLUX.Component.ResizePolicyTypes.FitToContent,
                Weight = 0,
                ExpandWidthToUIArea = false
            };
            Component_P_ListOption_02_EB9D2F8A.Padding = new global::Tizen.NUI.Extents
            {
                Top = 4,
                End = 4,
                Bottom = 4,
                Start = 4
            };

            var resourceUrlList = new List<string>();
            var infoTrayPropertyMap = new Dictionary<string, object>();
            var resourceUtility = new global::Tizen.TV.UIFW.UIConfig.XamlResourceUtility
            {
                FileName = "i_icon_info_check.svg",
                IsAppResource = false
            };

            var serviceProvider = new global::Tizen.NUI.Xaml.XamlServiceProvider();
            var valueTargetProvider = new global::Tizen.NUI.Xaml.SimpleValueTargetProvider(new object[] { resourceUrlList, infoTrayPropertyMap, Component_P_ListOption_02_EB9D2F8A }, null);
            serviceProvider.Add(typeof(global::Tizen.NUI.Xaml.IProvideValueTarget), valueTargetProvider);
            serviceProvider.Add(typeof(global::Tizen.NUI.Xaml.IReferenceProvider), valueTargetProvider);

            var namespaceResolver = new global::Tizen.NUI.Xaml.XmlNamespaceResolver();
            namespaceResolver.Add("", "http://tizen.org/Tizen.NUI/2018/XAML");
            namespaceResolver.Add("nui", "clr-namespace:Tizen.NUI;assembly=Tizen.NUI");
            namespaceResolver.Add("b", "clr-namespace:Tizen.NUI.BaseComponents;assembly=Tizen.NUI");
            namespaceResolver.Add("bd", "clr-namespace:Tizen.NUI.Binding;assembly=Tizen.NUI");
            namespaceResolver.Add("fl", "clr-namespace:Tizen.TV.FLUX;assembly=Tizen.TV.FLUX");
            namespaceResolver.Add("flc", "clr-namespace:Tizen.TV.FLUX.Component;assembly=Tizen.TV.FLUX.Component");
            namespaceResolver.Add("uic", "clr-namespace:Tizen.TV.UIFW.UIConfig;assembly=Tizen.TV.UIFW.UIConfig");
            namespaceResolver.Add("l", "clr-namespace:Tizen.TV.Prism.CH_Manager");
            namespaceResolver.Add("scg", "clr-namespace:System.Collections.Generic;assembly=mscorlib");
            namespaceResolver.Add("x", "http://schemas.microsoft.com/winfx/2009/xaml");
            namespaceResolver.Add("flce", "clr-namespace:Tizen.TV.FLUX.Component.Extension;assembly=Tizen.TV.FLUX.Component.Extension");
            serviceProvider.Add(typeof(global::Tizen.NUI.Xaml.IXamlTypeResolver), new global::Tizen.NUI.Xaml.XamlTypeResolver(namespaceResolver, global::System.Reflection.IntrospectionExtensions.GetTypeInfo(typeof(global::Tizen.TV.Prism.CH_Manager.Component_P_ListOption_02_EB9D2F8A)).Assembly));
            serviceProvider.Add(typeof(global::Tizen.NUI.Xaml.IXmlLineInfoProvider), new global::Tizen.NUI.Xaml.XmlLineInfoProvider(new global::Tizen.NUI.Xaml.XmlLineInfo(15, 10)));

            string resourceUrl = ((global::Tizen.NUI.Xaml.IMarkupExtension<string>)resourceUtility).ProvideValue(serviceProvider);
            resourceUrlList.Add(resourceUrl);
            infoTrayPropertyMap.Add("ResourceUrlList", resourceUrlList);
            infoTrayPropertyMap.Add("ImagePropertyMaps", new List<global::Tizen.TV.FLUX.Component.KeyValueOfProperty>
            {
                new global::Tizen.TV.FLUX.Component.KeyValueOfProperty
                {
                    Index = 0,
                    PropertyMap = new Dictionary<string, object> { ["UnitSizeWidth"] = 3 }
                }
            });
            Component_P_ListOption_02_EB9D2F8A.InfoTrayPropertyMap = infoTrayPropertyMap;

            Component_P_ListOption_02_EB9D2F8A.TextTilePropertyMap = new Dictionary<string, object>
            {
                ["InfoAreaPadding"] = new global::Tizen.TV.FLUX.Component.Padding
                {
                    Right = 3,
                    Left = 3
                },
                ["MainTextPropertyMap"] = new Dictionary<string, object>
                {
                    ["PointSize"] = 28
                },
                ["MainTextUnitSizeHeight"] = 6
            };
        }

        [global::System.CodeDom.Compiler.GeneratedCode("Tizen.NUI.Xaml.Build.Tasks.XamlG", "4.0.0.0")]
        private string GetEXamlPath()
        {
            return null;
        }

        [global::System.CodeDom.Compiler.GeneratedCode("Tizen.NUI.Xaml.Build.Tasks.XamlG", "4.0.0.0")]
        private void RemoveEventsInXaml()
        {
            ___Info_Of_RemoveEvent___?.Call();
        }

        [global::System.CodeDom.Compiler.GeneratedCode("Tizen.NUI.Xaml.Build.Tasks.XamlG", "4.0.0.0")]
        internal void ExitXaml()
        {
            // Events are removed before the elements are disposed, and only then are the
            // references cleared.
            RemoveEventsInXaml();
            this.DisposeXamlElements();
            eXamlData = null;
            mComponent_P_ListOption_02_EB9D2F8A = null;
        }

        private void __InitComponentRuntime()
        {
            eXamlData = this.LoadFromEXamlByRelativePath<Component_P_ListOption_02_EB9D2F8A>(GetEXamlPath());
            mComponent_P_ListOption_02_EB9D2F8A = this.FindByName<global::Tizen.TV.FLUX.Component.ListOption>("mComponent_P_ListOption_02_EB9D2F8A");
        }
        /// <summary>
        /// Call has an empty body, so RemoveEventsInXaml does nothing here.
        /// </summary>
        private sealed class ___Type___For___RemoveEvent___
        {
            public void Call()
            {
            }
        }
    }
}
