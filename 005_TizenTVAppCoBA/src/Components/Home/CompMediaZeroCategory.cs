/*
 * Defines a home-screen component that holds one element, which describes the component to the UI
 * as JSON. The constructor attaches a ComponentControl backed by a CompMediaZeroCategoryCache and
 * makes that single element current. Alloc is a static factory over the same constructor.
 * WantToFocus always accepts focus at priority 10. The element's Update builds a flat map plus a
 * nested extension map and serializes both into UIJson.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public class CompMediaZeroCategory : Component
    {
        public static readonly string CLASS_ID = "d/media.zero.category";
        public CompMediaZeroCategory(Component parent, string instanceId)
            : base(parent, CLASS_ID, instanceId)
        {
            LaunchAppOnSelect = false;
            m_control = new ComponentControl(this, new CompMediaZeroCategoryCache());

            // The array holds exactly one element, and CurrentElement is set to it right away, so
            // the component never starts without a current element.
            Elements = new Element[1] { new CompMediaCategoryElement(this) };
            CurrentElement = Elements[0];

        }

        ~CompMediaZeroCategory()
        {
        }

        /// <summary>
        /// Static factory taking the same (parent, instanceId) pair as the constructor.
        /// </summary>
        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompMediaZeroCategory(parent, instanceId);
        }

        public override void OnSelected(Element element)
        {
            // The base handling runs before the debug log line, which records this component's ID.
            base.OnSelected(element);
            FSLogger.DebugC("%s1 Selected", s1: ID);
        }

        public override bool WantToFocus(ref int priority)
        {
            // Writes 10 through the ref parameter, overwriting whatever value the caller passed
            // in.
            priority = 10;
            return true;
        }
    }

    public class CompMediaCategoryElement : Element
    {
        public CompMediaCategoryElement(Entity parent, string json = null)
            : base(parent, json)
        {
        }

        /// <summary>
        /// Each call rebuilds both maps from scratch, so the resource image lookups run again on
        /// every update.
        /// </summary>
        public override void Update ()
        {
            var extensionMap = new Dictionary<string, object>() {
                { "bp_id", "com.quavilor.tv.home.media" },
                { "selected_icon", ResourceComponent.Image(ResourceComponent.ImageType.SIDEBAR_MEDIA_SELECTED_ICON) },
                { "color_table", ResourceComponent.Image(ResourceComponent.ImageType.MEDIA_COLOR_TABLE) },
                { "sidebar_colorchip", "CC_HomeBG_Side_Home" },
                { "sidebar_spread_colorchip", "CC_Home_BG_Side_Black" },
                { "sidebar_fold_bg", ResourceComponent.Image(ResourceComponent.ImageType.BG_SIDEBAR_CLOSED) },
                { "lighting_url_portrait", ResourceComponent.Image(ResourceComponent.ImageType.MEDIA_LIGHTING_PORTRAIT) },
                { "lighting_url", ResourceComponent.Image(ResourceComponent.ImageType.MEDIA_LIGHTING) },
                { "bg_colorchip", "CC_HomeBG_Main_Home" },
                { "bg_dim_colorchip", "CC_HomeBG_Dim_Home" },
                { "menu_colorchip", "CC_Home_Option" },

                { "sidebar_system_colorpreset", "CP_Home_Icon_Home" },
                { "sidebar_system_color_normal", "CC_Home_Menu1100" },
                { "sidebar_system_color_selected", "CC_Home_Menu1100" },
                { "sidebar_system_color_disabled", "CC_Home_Menu130" },
                { "loading_icon", ResourceComponent.Image(ResourceComponent.ImageType.LOADING_ICON) },
                { "preloading", true },
                { "show_knox_logo", true }
        };

            var map = new Dictionary<string, object>() {
                { "title", "Home" },
                { "focused_icon", ResourceComponent.Image(ResourceComponent.ImageType.SIDEBAR_MEDIA_ICON) },
                { "type", "HomeZero" }
            };
            // The extension map is stored as one value under "extension", so it serializes as a
            // nested object.
            map.Add("extension", extensionMap);
            // Replaces any earlier UIJson with the new serialized map.
            UIJson = JsonMap.Serialize(map);
        }
    }
}
