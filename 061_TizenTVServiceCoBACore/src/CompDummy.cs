/*
 * Defines a placeholder component of class "d/dummy" that stays hidden, offers no child items and
 * reports a UI description of type Dummy.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    internal class CompDummy : Component
    {
        public CompDummy(Component parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            FSLogger.DebugC("CompDummy ClassID: %s, InstanceID:%s", classId, instanceId);
            Visible = false;
            // The cache returns an empty item list, so this component contributes no children.
            m_control = new ComponentControl(this, new CompDummyCache());
            Elements = new Element[] { new CompDummyElement(this) };
            CurrentElement = Elements[0];
        }

        internal static Component Alloc(Component parent, string instanceId)
        {
            // Alloc fixes the class id, so callers choose only the parent and the instance id.
            return new CompDummy(parent, "d/dummy", instanceId);
        }
    }

    internal class CompDummyElement : Element
    {
        public CompDummyElement(Entity parent, string json = null) : base(parent, json)
        {
        }

        public override void Update()
        {
            // Visibility is forced off again on every update, so a dummy stays hidden even if
            // something else has set it visible.
            Parent.Visible = false;
            //Change the entity information required.
            using (JsonMapPair js = new JsonMapPair())
            {
                js.Add("type", "Dummy");
                UIJson = js.ToJsonString();
            }
        }
    }

    internal class CompDummyCache : ComponentCache
    {
        public override bool GetItems(out string[] items)
        {
            items = new string[] { };
            return true;
        }
    }
}
