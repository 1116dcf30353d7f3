using System.Collections.Generic;

namespace Tizen.TV.Service.CoBA.BPI
{
    /// <summary>
    /// One visual state of an entity: its UI description (UIJson) and its context menu.
    /// </summary>
    public class Element
    {
        public Element(Entity parent, string json = null)
        {
            Parent = parent;
            UIJson = json;
        }

        public Entity Parent { get; private set; }

        public string UIJson { get; set; }

        public string ElementID { get; set; }

        public bool Focusable { get; set; } = true;

        public List<MenuItem> Menu { get; set; }

        /// <summary>Rebuilds UIJson (and the menu) from the parent's data.</summary>
        public virtual void Update()
        {
        }
    }
}
