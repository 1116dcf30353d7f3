/*
 * Builds this element's UI description as a nested map and serializes it into UIJson. Text and
 * images come from ResourceTab, and full_mode follows the Eden profile flag.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public class CompMenuCategoryElement : Element
    {
        public CompMenuCategoryElement(Entity parent, string json = null) : base(parent, json)
        {

        }

        public override void Update()
        {
            // The top-level keys give the title, the focused icon, the view type and whether the
            // view is kept.
            Dictionary<string, object> ui = new Dictionary<string, object>() {
                {"title", ResourceTab.Text(ResourceTab.TextType.MENU)},
                {"focused_icon", ResourceTab.Image(ResourceTab.ImageType.MENU_ICON)},
                {"type", "SysMultiLayer"},
                {"keep_view", true}
            };

            // full_mode is read from FSSystemProperty each time Update runs, so a profile change
            // only shows after the next Update.
            Dictionary<string, object> extension = new Dictionary<string, object>() {
                {"bp_id", "com.quavilor.tv.home.sidebar"},
                {"arrow_url", ResourceTab.Image(ResourceTab.ImageType.MENU_ARROW)},
                {"color_table", ResourceTab.Image(ResourceTab.ImageType.SIDEBAR_COLOR_TABLE)},
                {"full_mode", FSSystemProperty.IsEdenProfile},
                {"menu_colorchip", "CC_Home_Option"},
                {"preloading", true},
                {"sync_range", 6},
            };

            // The extension map is nested under "extension" and must be added before serialization
            // to appear in the JSON.
            ui.Add("extension", extension);

            // Each call rebuilds both maps and replaces UIJson completely.
            UIJson = JsonMap.Serialize(ui);
        }
    }
}
