/*
 * Child list and tile element for the media category. CompMediaCategoryCache.GetItems gives no
 * children on Android TV models. Otherwise it returns the top banner plus one tab component chosen
 * by the disclaimer state, so the children change when CompMediaCategory reloads them after a
 * disclaimer change. CompMediaCategoryElement serializes the tab's title, icons, color chips and
 * resources into UIJson.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public class CompMediaCategoryCache : ComponentCache
    {

        public CompMediaCategoryCache()
        {

        }

        /// <summary>
        /// Returns true in both branches, with items null on Android TV. Example: with the
        /// disclaimer not agreed by default the result is d/topbanner then d/tabs.nativeTV;
        /// otherwise it is d/topbanner then CompTabs.CLASS_ID.
        /// </summary>
        public override bool GetItems(out string[] items)
        {
            if (FSSystemProperty.IsAndroidTV)
            {
                FSLogger.InfoC("No child for AoT model");
                items = null;
                return true;
            }

            var list = new List<string>();
            list.Add("d/topbanner");
            if (!Singleton<Disclaimer>.GetInstance().IsDisclaimerAgreeDefault())
            {
                list.Add("d/tabs.nativeTV");
            }
            else
            {
                list.Add(CompTabs.CLASS_ID);
            }

            foreach (string item in list)
            {
                FSLogger.DebugC(item);
            }

            items = list.ToArray();

            return true;
        }
    }

    /// <summary>
    /// Tab element for the media category, whose UIJson is rebuilt from resources on every Update.
    /// </summary>
    public class CompMediaCategoryElement : Element
    {
        public CompMediaCategoryElement(Entity parent, string json = null)
        : base(parent, json)
        {
        }

        /// <summary>
        /// Builds the layout fresh on each Update; the type is TabMediaLayer, and the extension
        /// holds the bp_id, icons, color chips and loading resources.
        /// </summary>
        public override void Update()
        {
            Dictionary<string, object> uiLayout = new Dictionary<string, object>
            {
                { "title", ResourceTab.Text(ResourceTab.TextType.Media) },
                { "focused_icon", ResourceTab.Image(ResourceTab.ImageType.Media) },
                { "type", "TabMediaLayer" }
            };

            var extension = new Dictionary<string, object>
            {
                { "bp_id", "com.quavilor.tv.home.media" },
                { "selected_icon", ResourceTab.Image(ResourceTab.ImageType.SelectedMedia) },
                { "color_table", ResourceTab.Image(ResourceTab.ImageType.ColorTable) },
                { "sidebar_colorchip", "CC_HomeBG_Side_Home" },
                { "sidebar_spread_colorchip", "CC_Home_BG_Side_Black" },
                { "sidebar_fold_bg", ResourceTab.Image(ResourceTab.ImageType.SideBarFoldedBg) },
                { "lighting_url_portrait", ResourceTab.Image(ResourceTab.ImageType.LightingPortrait) },
                { "lighting_url", ResourceTab.Image(ResourceTab.ImageType.Lighting) },
                { "bg_colorchip", "CC_HomeBG_Main_Home" },
                { "bg_dim_colorchip", "CC_HomeBG_Dim_Home" },
                { "menu_colorchip", "CC_Home_Option" },
                { "sidebar_system_colorpreset", "CP_Home_Icon_Home" }, // sidebar 상단 system icon
                { "sidebar_system_color_normal", "CC_Home_Menu1100" },
                { "sidebar_system_color_selected", "CC_Home_Menu1100" },
                { "sidebar_system_color_disabled", "CC_Home_Menu130" },
                { "loading_icon", ResourceTab.Image(ResourceTab.ImageType.LoadingIcon) },
                { "preloading", true },
                { "show_knox_logo", true }
            };

            // bg_bottom_resource is added only while the disclaimer is not agreed by default, the
            // same state in which the cache picks the native TV tab.
            if (!Singleton<Disclaimer>.GetInstance().IsDisclaimerAgreeDefault())
            {
                extension.Add("bg_bottom_resource", ResourceTab.Image(ResourceTab.ImageType.BgBottomResource));
            }

            uiLayout.Add("extension", extension);
            UIJson = JsonMap.Serialize(uiLayout);
        }
    }
}
