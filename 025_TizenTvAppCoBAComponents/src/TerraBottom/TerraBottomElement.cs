/*
 * Renders the root bottom bar. Each Update rebuilds UIJson from a fixed map, so repeated calls
 * give the same text.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.UIFW.UIConfig;
using BPI = Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.Components.TerraBottom
{
    public class TerraBottomElement : BPI.Element
    {
        public TerraBottomElement(BPI.Entity entity)
            : base(entity, null)
        {
        }

        public override void Update()
        {
            var uiMap = new Dictionary<string, object>
            {
                {"type", "TerraBottom"}
            };

            var extensionMap = new Dictionary<string, object>
            {
                {"layer_type", "bottomlist"},
                {"layer_style", "bottomlist01"}
            };

            // Once serialized, this gives type TerraBottom plus an extension object holding
            // layer_type bottomlist and layer_style bottomlist01.
            uiMap.Add("extension", extensionMap);

            UIJson = JsonMap.Serialize(uiMap);
        }
    }
}
