/*
 * Implements the item operations for the variant in which BPIFactory2 receives components
 * themselves together with the cached list of child IDs from m_control. AddItem, UpdateItem and
 * ReplaceItem delegate to BPIFactory2, while InsertItem, RunToInsertItem and ClearChild do
 * nothing. ReloadChild pushes the current child IDs to BPI and then recursively reloads the
 * children still listed. Virtual components instead reconcile their own listComponent with the
 * cache: components that are no longer listed are exited and removed, missing ones are created and
 * run, existing ones are reloaded, and the list is reordered to match the cache.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA2.BPI;
using System.Linq;

namespace Tizen.TV.Service.CoBA.Core
{
    class ComponentBaseCoBA2 : ComponentBase
    {
        public ComponentBaseCoBA2(Component comp) : base(comp)
        {
        }

        internal override bool AddItem(ref object node, bool force = false)
        {
            if (Singleton<ComponentObserver>.GetInstance().CheckPreCondition(CompEventType.AddItem, m_component))
            {
                return false;
            }

            using (new CheckTime("AddItem ID:" + m_component.ID))
            {
                // childList is null when the component has no control, and it is passed to BPI as
                // null in that case.
                var childList = m_component.m_control?.CacheList();

                // Only in debug mode are duplicate IDs detected and dropped. For example,
                // ["a","b","a"] has 3 entries but 2 distinct, so it logs "… has duplicated child :
                // a, b, a, " and BPI receives ["a","b"]. Outside debug mode duplicates are passed
                // through unchanged.
                if (FSSystemProperty.IsDebugMode && (childList != null))
                {
                    var duplication = childList.Distinct<string>();
                    if (childList.Count != duplication.Count())
                    {
                        string s = "";
                        foreach (string c in childList)
                        {
                            s += c + ", ";
                        }
                        FSLogger.Exception(new global::System.Exception(m_component.ID + " has duplicated child : " + s));
                    }
                    BPIFactory2.GetInstance().AddItem(m_component.Parent, m_component, duplication.ToList(), force);
                }
                else
                {
                    BPIFactory2.GetInstance().AddItem(m_component.Parent, m_component, childList, force);
                }

                FSLogger.DebugC("AddItem : %s1%s2,      Parent %s3", new string(' ', m_component.Depth() * 4), m_component.ID,
                    m_component.Parent?.Node != null ? "exist" : "null");

                Singleton<ComponentObserver>.GetInstance().SetPostCondition(CompEventType.AddItem, this);
                return true;
            }
        }

        /// <summary>
        /// Always reports failure with a null node, because insertion is not supported in this
        /// variant.
        /// </summary>
        internal override bool InsertItem(Component prevComponent, out object node)
        {
            node = null;

            return false;
        }

        internal override void ReplaceItem(Component old, Component replace)
        {
            BPIFactory2.GetInstance().UpdateItem(old, replace);
        }

        /// <summary>
        /// Only refreshes elements; unlike the other variant, no item is created, Valid is not set
        /// and no children are loaded here.
        /// </summary>
        internal override void RunToAddItem(int syncCount = 0)
        {
            using (new CheckTime($"CompRun:{m_component.ID}, Depth:{m_component.Depth()}, syncCount : {syncCount}"))
            {
                m_component.UpdateElements();
            }
        }

        /// <summary>
        /// Registers the component in its parent's child list before creating its item, so the
        /// parent already lists it when AddItem runs.
        /// </summary>
        private void InvokeAddItem()
        {
            AddToParent();
            m_component.AddItem();
        }

        internal override void RunToInsertItem(Component prevComponent)
        {

        }

        internal override void UpdateItem()
        {
            // Virtual components return before BPI and before the postcondition is recorded.
            if (m_component.IsVirtual)
            {
                return;
            }

            using (new CheckDeadlock("UpdateItem : " + m_component.ID + " - " + m_component.Parent?.ID))
            {
                BPIFactory2.GetInstance().UpdateItem(m_component, null);
                Singleton<ComponentObserver>.GetInstance().SetPostCondition(CompEventType.UpdateItem, m_component);
            }
        }

        internal override void ReloadChild()
        {
            if (m_component.m_control == null)
            {
                FSLogger.DebugC("m_control of %s1 is null", m_component.ID);
                return;
            }

            if (m_component.IsVirtual)
            {
                using (new CheckTime("ReloadChildForMobile ID:" + m_component.ID))
                {
                    ReloadVirtualComponent();
                }
                return;
            }

            // The cached ID list is read before SortChild runs and is the same list sent to BPI in
            // both branches.
            var list = m_component.m_control?.CacheList();

            if (m_component.m_control.listComponent.Count == 0)
            {
                BPIFactory2.GetInstance().UpdateChild(m_component, list);
            }
            else
            {
                m_component.m_control.SortChild();
                BPIFactory2.GetInstance().UpdateChild(m_component, list);

                // Iterates over a copy of listComponent, so changes made to it during the child
                // reloads do not disturb this loop.
                var listCopy = new global::System.Collections.Generic.List<Component>(m_component.m_control.listComponent);
                // When the cache is null, BPI is still updated, but no child is reloaded.
                if (list == null) return;

                // A child is reloaded only if its ID appears in the cache; unlisted children are
                // left alone.
                foreach (var comp in listCopy)
                {
                    foreach (var id in list)
                    {
                        if (comp.ID.Equals(id))
                        {
                            comp.ReloadChild();
                            break;
                        }
                    }
                }

            }
        }

        internal override void ClearChild()
        {
        }

        /// <summary>
        /// Order matters: stale components are removed first, then missing ones are added, and only
        /// then is the list sorted. OrganizeAddComponents contains no await, so it finishes before
        /// the sort runs.
        /// </summary>
        void ReloadVirtualComponent()
        {
            global::System.Collections.Generic.List<string> childList;

            childList = m_component.m_control.CacheList();

            OrganizeRemovedComponents(childList);
            OrganizeAddComponents(childList);

            // Sorts by each component's position in the cache. For a cache of ["b","a"] and a list
            // of [a, b], the keys are a=1 and b=0, giving [b, a]. An ID that is not cached gets -1
            // and sorts first; a null cache gives every key null, and the stable OrderBy keeps the
            // existing order.
            m_component.m_control.listComponent = m_component.m_control.listComponent
                .OrderBy(component => childList?.FindIndex(id => component.ID.Equals(id))).ToList();
        }

        /// <summary>
        /// Collects the components whose ID is absent from childList; a null childList marks every
        /// component for removal.
        /// </summary>
        private void OrganizeRemovedComponents(global::System.Collections.Generic.List<string> childList)
        {
            global::System.Collections.Generic.List<Component> removeList = new global::System.Collections.Generic.List<Component>();

            foreach (var component in m_component.m_control.listComponent)
            {
                bool flag = false;

                if (childList != null)
                {
                    foreach (string id in childList)
                    {
                        if (component.ID.Equals(id))
                        {
                            flag = true;
                            break;
                        }
                    }
                }

                if (!flag)
                {
                    removeList.Add(component);
                }
            }

            // Removal runs in a second pass so listComponent is not modified while it is being
            // enumerated above. Each component gets OnExit before it leaves the list, and any
            // failure is logged and then rethrown.
            try
            {
                foreach (var removeItem in removeList)
                {
                    var comp = m_component.m_control.listComponent.Find(item => item.ID.Equals(removeItem.ID));

                    comp.OnExit();
                    m_component.m_control.listComponent.Remove(comp);
                }
                removeList.Clear();
            }
            catch (global::System.Exception e)
            {
                FSLogger.Exception(e);
                throw e;
            }

            foreach (var id in m_component.m_control.listComponent)
            {
                FSLogger.DebugC("QQQQQ1 : %s1", id.ID);
            }
        }

        async void OrganizeAddComponents(global::System.Collections.Generic.List<string> ids)
        {
            // A null cache adds nothing.
            if (ids == null) return;

            foreach (var id in ids)
            {
                var comp = m_component.m_control.listComponent.Find(item => item.ID.Equals(id));
                if (comp == null)
                {
                    // New components are created with this component as their parent and run with
                    // a sync count of 0 before they are added to the list. An ID that cannot be
                    // allocated is logged and skipped.
                    comp = Singleton<ComponentManager>.GetInstance().Instance(id, m_component);
                    if (comp == null)
                    {
                        FSLogger.ErrorC("Can not alloc id : %s1", id);
                        continue;
                    }

                    FSLogger.DebugC("new : %s1", id);
                    comp.Run(0);

                    m_component.m_control.listComponent.Add(comp);
                }
                else
                {
                    // Components that already exist are kept and reloaded recursively instead of
                    // being recreated.
                    comp.ReloadChild();
                }
            }
        }

        /// <summary>
        /// Does nothing for a root component, because there is no parent list to join.
        /// </summary>
        void AddToParent()
        {
            m_component.Parent?.m_control.listComponent.Add(m_component);
        }
    }
}
