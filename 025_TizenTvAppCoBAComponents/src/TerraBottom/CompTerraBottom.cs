/*
 * Root of the bottom bar component tree. It holds one TerraBottomElement and a ComponentControl
 * whose TerraBottomCache names CompTerraBottomLayer as its single child.
 */
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.Components.TerraBottom
{
    public class CompTerraBottom : Component
    {
        public static readonly string CLASS_ID = "s/terra.bottom";

        /// <summary>
        /// Component: terra.bottom
        /// </summary>
        public CompTerraBottom(Component parent, string instanceId)
            : base(parent, CLASS_ID, instanceId)
        {
            Elements = new Element[] { new TerraBottomElement(this) };
            CurrentElement = Elements[0];
            m_control = new ComponentControl(this, new TerraBottomCache());
        }

        /// <summary>
        /// Matches the factory signature that Factory registers for CLASS_ID.
        /// </summary>
        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompTerraBottom(parent, instanceId);
        }
    }
}
