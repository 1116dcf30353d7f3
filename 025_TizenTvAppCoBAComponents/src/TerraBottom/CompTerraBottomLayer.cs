/*
 * Middle level of the bottom bar tree, created for the ID that TerraBottomCache lists. Its
 * TerraBottomLayerCache supplies the item children, and its element renders the layer type.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.Components.TerraBottom
{
    public class CompTerraBottomLayer : Component
    {
        public const string CLASS_ID = "s/terra.bottom.layer";

        public CompTerraBottomLayer(Component parent, string instanceId)
            : base(parent, CLASS_ID, instanceId)
        {
            Elements = new Element[] { new TerraBottomLayerElement(this) };
            CurrentElement = Elements[0];
            m_control = new ComponentControl(this, new TerraBottomLayerCache());
        }

        /// <summary>
        /// Factory function registered for CLASS_ID.
        /// </summary>
        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompTerraBottomLayer(parent, instanceId);
        }
    }
}
