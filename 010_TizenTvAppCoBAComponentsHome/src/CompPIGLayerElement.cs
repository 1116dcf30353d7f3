/*
 * Builds the UI JSON for a CompPIGLayer: a fixed "Layer" entry, with a title added only when the
 * layer has a non-empty one.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Home {
    public class CompPIGLayerElement : Element {
        public CompPIGLayerElement(Entity parent) : base(parent)
        {
        }

        public override void Update()
        {
            CompPIGLayer comp = Parent as CompPIGLayer;
            // Any other parent leaves UIJson unchanged.
            if (comp == null) {
                FSLogger.ErrorC("comp is null");
                return;
            }

            PIGType type = comp.Type;

            Dictionary<string, object> root = new Dictionary<string, object>{
                { "Layer", "Layer" },
            };

            string title = comp.GetTitle();
            if (!string.IsNullOrEmpty(title)) {
                root.Add("title", title);

                // Recommended and Default layers that have a title also get an extension with
                // sync_range 4; Recent layers and layers without a title never do.
                if (type == PIGType.Recommended || type == PIGType.Default) {
                    Dictionary<string, object> entryExtended = new Dictionary<string, object>{
                        { "sync_range", 4 }
                    };
                    root.Add("extension", entryExtended);
                }
            }

            this.UIJson = JsonMap.Serialize(root);
        }
    }
}
