/*
 * A system-layer component base whose smart hub reload does nothing unless a subclass overrides
 * it.
 */
using System.Text.Json;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    public class ComponentSystemLayerBase : Component
    {
        public static readonly string CLASS_ID = "s/system.layer";

        public ComponentSystemLayerBase(Component parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
        }

        public virtual void ReloadSmartHub(bool force = false)
        {
        }

        internal static Component Alloc(Component parent, string instanceId)
        {
            // Alloc builds the base class itself under CLASS_ID, while subclasses can pass their
            // own class id to the constructor.
            return new ComponentSystemLayerBase(parent, CLASS_ID, instanceId);
        }
    }
}
