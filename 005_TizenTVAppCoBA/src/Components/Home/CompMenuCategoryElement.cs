/*
 * Defines a sidebar menu element that, on each Update, builds a fixed UI description and
 * serializes it into UIJson. It uses the same layout as the media element: top-level title, icon
 * and type, with the remaining settings nested under "extension".
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public class CompMenuCategoryElement : Element
    {
        public CompMenuCategoryElement(Entity parent, string json = null)
            : base(parent, json)
        {
        }

        public override void Update ()
        {
            var extensionMap = new Dictionary<string, object>() {
                { "bp_id", "com.quavilor.tv.home.sidebar" },
                { "arrow_url", ResourceComponent.Image(ResourceComponent.ImageType.BG_ARROW_ICON) },
                { "color_table", ResourceComponent.Image(ResourceComponent.ImageType.MEDIA_COLOR_TABLE) },
                { "full_mode", FSSystemProperty.IsEdenProfile },
                { "menu_colorchip", "CC_Home_Option" },
                { "preloading", true },
                { "sync_range", 6 },
            };

            var map = new Dictionary<string, object>() {
                { "title", "Menu" },
                { "focused_icon", ResourceComponent.Image(ResourceComponent.ImageType.SIDEBAR_MENU_ICON) },
                { "type", "SysMultiLayer" },
                { "keep_view", true }
            };
            // Nested as a single object under "extension", the same shape as the media category
            // element.
            map.Add("extension", extensionMap);
            UIJson = JsonMap.Serialize(map);
        }
    }
}
