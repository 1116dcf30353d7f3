/*
 * Row header element for live TV. Update builds a map with the localized LIVETV title, priority 10
 * and a nested extension map naming a "list" layer in style "onnow01", then serializes it into
 * UIJson. Each call rebuilds the same structure from scratch.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public class LiveTVRowElement : Element
    {
        public LiveTVRowElement(Entity parent)
            : base(parent)
        {
        }

        public override void Update()
        {
            Dictionary<string, object> info = new Dictionary<string, object>()
            {
                { "title", ResourcePIGLayer.Text(ResourcePIGLayer.TextType.LIVETV) },
                { "priority", 10 },
            };

            Dictionary<string, object> ext = new Dictionary<string, object>()
            {
                { "layer_type", "list" },
                { "layer_style", "onnow01" },
            };

            info.Add("extension", (Object)ext);

            this.UIJson = JsonMap.Serialize(info);
        }
    }
}
