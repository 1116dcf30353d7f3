/*
 * Defines the app-layer component type under the class id "s/app.layer", with virtual operations
 * for reloading, editing and counting the layer's components. Each operation here does nothing and
 * returns false, zero or null where it returns a value, so subclasses supply the real behaviour.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    public class ComponentAppLayerBase : Component
    {
        public static readonly string CLASS_ID = "s/app.layer";

        /// <summary>
        /// Factory that always builds the component with CLASS_ID, whereas the public constructor
        /// accepts any class id.
        /// </summary>
        internal static Component Alloc(Component parent, string instanceId)
        {
            return new ComponentAppLayerBase(parent, CLASS_ID, instanceId);
        }

        public ComponentAppLayerBase(Component parent, string classId, string instanceId)
            : base(parent, classId, instanceId)
        {
        }

        public virtual void ReloadSmartHub(bool force = false)
        {
            return;
        }

        /// <summary>
        /// Returns false, meaning nothing was added, unless a subclass overrides it.
        /// </summary>
        public virtual bool AddComponent(string id, bool move, object userdata)
        {
            return false;
        }

        public virtual void RemoveComponent(string id)
        {
        }

        public virtual void RenameComponent(string oldname, string newname)
        {
        }

        public virtual void MoveComponent(int from, int to)
        {
        }

        public virtual int LauncherTileCount()
        {
            return 0;
        }

        /// <summary>
        /// Returns null when not overridden, so callers must handle a missing inserted component.
        /// </summary>
        public virtual Component InsertComponent(string previous, string id, bool move, object userdata)
        {
            return null;
        }

        public virtual void ReloadAppLayer(List<string> list)
        {
            return;
        }
    }
}
