/*
 * Builds the login entry's UI JSON as an AccountMessage tile. Its title and focused background
 * icon come from launcher resources. Its extension holds the info display text and the right-arrow
 * icon under the rtl_focused_bg_icon key.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public class CompLoginElement : Element
    {
        public CompLoginElement(Entity parent, string json = null) : base(parent, json)
        {
        }

        public override void Update()
        {
            // Only these two values sit inside the extension object; the other keys are at the top
            // level of the JSON.
            var data = new Dictionary<string, object>()
            {
                { "displayText", ResourceLauncher.Text(ResourceLauncher.TextType.Info) },
                { "rtl_focused_bg_icon", ResourceLauncher.Image(ResourceLauncher.ImageType.FocusIcon_Arrow_Right) }
            };

            Dictionary<string, object> root = new Dictionary<string, object>()
            {
                { "focused_bg_icon" , ResourceLauncher.Image(ResourceLauncher.ImageType.IDLE_LAYER_LOGIN) },
                { "type", "AccountMessage" },
                { "title" , ResourceLauncher.Text(ResourceLauncher.TextType.Login) },
                { "extension", data }
            };

            UIJson = JsonMap.Serialize(root);
        }
    }
}
