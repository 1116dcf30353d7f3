/*
 * Base class for launcher list managers tied to one category id. It declares the list operations
 * (query, add, insert by neighbour or by index, remove, rename, move, clear and replace) as
 * virtual methods that do nothing and return neutral results, for subclasses to override.
 * Subclasses report changes through Notify, which wraps them in LauncherChangedEventArgs for the
 * AppListManager singleton. SetLauncherLayer stores the component that subclasses work on.
 */
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    internal abstract class LauncherManagerBase
    {
        /// <summary>
        /// Groups the arguments of one Add call (id, move flag and caller data) so they can be kept
        /// together as one unit.
        /// </summary>
        protected class AddInfo
        {
            public string id = "";
            public bool move = false;
            public object userdata = null;

            public AddInfo(string id, bool move, object userdata)
            {
                this.id = id;
                this.move = move;
                this.userdata = userdata;
            }
        }

        /// <summary>
        /// Set only by SetLauncherLayer and null until then, so subclasses cannot assume a layer is
        /// present.
        /// </summary>
        protected Component launcherLayer = null;
        private Component category = null;

        protected string categoryID = null;
        protected string cachePath = null;

        /// <summary>
        /// Runs the privilege check before storing the category id.
        /// </summary>
        protected LauncherManagerBase(string categoryID, string cachePath = null)
        {
            FSPrivilegeUtil.PrivilegeChecker();

            this.categoryID = categoryID;
        }

        ~LauncherManagerBase()
        {
        }

        public virtual bool IsExist(string id)
        {
            return false;
        }

        public virtual List<string> GetCurrentList()
        {
            return new List<string>();
        }

        public virtual void Add(string id, bool move = true, object userdata = null)
        {
            // override in implementation class
        }

        public virtual void Insert(string previous, string id, bool move, object userdata)
        {
            // override in implementation class
        }

        public virtual void Insert(int index, string id, bool move, object userdata)
        {
            // override in implementation class
        }

        public virtual void Remove(string id)
        {
            // override in implementation class
        }
        public virtual void Rename(string oldname, string newname)
        {
            // override in implementation class
        }
        public virtual string Move(int from, int to)
        {
            // override in implementation class

            return null;
        }

        public virtual void ClearLauncherList()
        {
            // override by child class
        }

        public virtual void SetLauncherList(string[] apps)
        {
            // override by child class
        }

        /// <summary>
        /// Short form for changes that carry no new id; it passes newID as null to the full
        /// overload.
        /// </summary>
        protected internal void Notify(ChangeType type, string id = null, bool move = false)
        {
            Notify(type, id, move, null);
        }
        /// <summary>
        /// The event carries the change type, id, move flag and newID; a null id or newID
        /// is sent as an empty string.
        /// </summary>
        protected internal void Notify(ChangeType type, string id, bool move, string newID)
        {
            FSLogger.DebugC("%s1", FSLogger.GetEnumName(type));

            AppListManager.GetInstance().NotifyComponent(new LauncherChangedEventArgs(type, id ?? "", move, newID ?? ""));
        }

        /// <summary>
        /// A null appLayer is accepted and clears the stored layer.
        /// </summary>
        public void SetLauncherLayer(Component appLayer)
        {
            FSLogger.ErrorC("Create Instance: %s1", appLayer?.ID);
            this.launcherLayer = appLayer;
        }

    }
}
