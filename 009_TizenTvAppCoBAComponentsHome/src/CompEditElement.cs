/*
 * Builds the UI description for a fixed-position edit entry. Update puts the focused icon, view
 * type and a tooltip text under an extension map, then serializes the whole map into UIJson.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public class CompEditElement : Element
    {
        public CompEditElement(Entity parent, string json = null) : base(parent, json)
        {
        }

        public override void Update()
        {
        
            // json create
            var properties = new Dictionary<string, object>();
            // Both resource lookups run on every Update, so the icon and tooltip always follow
            // whatever ResourceLauncher returns at that moment.
            properties.Add("focused_icon", ResourceLauncher.Image(ResourceLauncher.ImageType.FocusedEdit));
            properties.Add("type", "HomeEditView");
            properties.Add("fixed_position", true);
            var extension = new Dictionary<string, object>();
            extension.Add("tooltip_msg", ResourceLauncher.Text(ResourceLauncher.TextType.EditTooltip));

            properties.Add("extension", extension);
            UIJson = JsonMap.Serialize(properties);
            FSLogger.DebugC("TESTT! s1: ", UIJson);

        }
    }
}
