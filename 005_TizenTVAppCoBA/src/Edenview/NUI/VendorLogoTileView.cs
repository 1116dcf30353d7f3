/*
 * Hosts a view plugin inside a square, non-focusable sidebar tile sized by the folded sidebar
 * width. BindData creates the plugin once, after the ViewPluginManager singleton verifies the
 * element type. It then updates the plugin on every bind and hands it to the model through
 * ViewPlugObj, and DisposeItem destroys it.
 */
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.ViewPlugin;
using Tizen.TV.Service.ViewPlugin.Page;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.FLUX;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    class VendorLogoTileView : TileView
    {
        private Layout rootLayout = null;
        protected ViewPluginBase rootViewPlugin = null;
        protected ViewPluginManager vpManager = null;

        public VendorLogoTileView(string presetName = "VendorLogoTileViewPreset") :
            base(presetName)
        {
            UnitSize = new TV.FLUX.UnitSize(GUIDef.SIDEBAR_FOLDED_WIDTH, GUIDef.SIDEBAR_FOLDED_WIDTH);

            // The tile's view height is the folded width, and BindData passes Attribute.ViewHeight
            // to Create.
            Attribute = new TileViewAttribute(1, 1, GUIDef.SIDEBAR_FOLDED_WIDTH);

            vpManager = Singleton<ViewPluginManager>.GetInstance();
            Focusable = false;
            rootLayout = GetElement("RootLayout") as Layout;
        }

        public override void DisposeItem()
        {
            // The plugin is destroyed before the base teardown runs.
            DestoryRootViewPlugin();
            base.DisposeItem();
        }

        public override void BindData(TileViewModel data)
        {
            FSLogger.DebugC("%s1 %s2", data.Tile.ClassID, data.CurrentElement?.Type);
            base.BindData(data);
            if (rootViewPlugin == null)
            {
                // Creation happens only while no plugin exists and only for a verified element
                // type, so later binds reuse the existing plugin.
                if (Singleton<ViewPluginManager>.GetInstance().Verification(data.CurrentElement?.Type))
                {
                    FSLogger.DebugC("success ");
                    rootViewPlugin = vpManager.Create(null, data.Tile.ViewPluginEntity, rootLayout, Attribute.ViewHeight, CurrentState.PortraitMode);
                }
            }
            // If verification failed or Create returned null, an exception is logged and the
            // method returns without Update, leaving the model's ViewPlugObj as it was.
            if (rootViewPlugin == null)
            {
                FSLogger.Exception(new global::System.Exception("rootViewPlugin==null"));
                return;
            }
            // Runs on every bind with the current entity and orientation, passing the same plugin
            // as both of its first two arguments.
            vpManager.Update(rootViewPlugin, rootViewPlugin, data.Tile.ViewPluginEntity, CurrentState.PortraitMode);
            data.ViewPlugObj = rootViewPlugin;
        }

        private void DestoryRootViewPlugin()
        {
            // Resetting the field makes repeated calls do nothing and lets a later BindData create
            // a fresh plugin.
            if (rootViewPlugin != null)
            {
                vpManager.Destroy(rootViewPlugin);
                rootViewPlugin = null;
            }
        }
    }

    class VendorLogoTileViewPreset : PresetBase
    {
        public VendorLogoTileViewPreset()
        {
            //Definition of Elements
            ElementName["RootLayout"] = "1";

            //Creation of Elements
            var baseLayout = CreateLayout("1", LayoutTypes.Anchor);
            baseLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            baseLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            baseLayout.UnitSize = new TV.FLUX.UnitSize(GUIDef.SIDEBAR_FOLDED_WIDTH, GUIDef.SIDEBAR_FOLDED_WIDTH);
        }

        private Layout CreateLayout(string name, LayoutTypes type)
        {
            var item = new Layout(type) { Name = name };
            elements[name] = item;
            return item;
        }
    }
}
