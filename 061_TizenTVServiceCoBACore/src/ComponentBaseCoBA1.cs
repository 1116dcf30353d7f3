/*
 * Implements the item operations for one variant, in which each component owns a GUI node created,
 * inserted and updated through BPIFactory. The add, insert and update paths first ask
 * ComponentObserver for a precondition, abort when it holds, and record a postcondition
 * afterwards. Virtual components skip the BPI calls but still report success, so callers carry on.
 * The run methods must be called on the BPI main thread: they refresh elements, create the item,
 * mark the component valid, load its children through m_control, then send a Run notification.
 */
using System;
using System.Threading;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    class ComponentBaseCoBA1 : ComponentBase
    {
        public ComponentBaseCoBA1(Component comp) : base(comp)
        {
        }

        internal override bool AddItem(ref object node, bool force = false)
        {
            // A true precondition means the add is blocked, so it returns false and leaves node
            // untouched.
            if (Singleton<ComponentObserver>.GetInstance().CheckPreCondition(CompEventType.AddItem, m_component))
            {
                return false;
            }

            // Virtual components have no GUI node; returning true with node unchanged lets the
            // caller continue as if the add succeeded.
            if (m_component.IsVirtual)
            {
                FSLogger.DebugC("AddItem:%s1 is virtual component", m_component.ID);
                return true;
            }
            using (new CheckTime(m_component.ID ?? ""))
            {
                // A root component gets a node with no parent node; otherwise the node is attached
                // under the parent's node.
                if (m_component.Parent == null)
                {
                    node = BPIFactory.GetInstance().AddItem(null, m_component);
                }
                else
                {
                    node = BPIFactory.GetInstance().AddItem(m_component.Parent.Node, m_component);
                }
                // Indents the log by four spaces per ancestor, so a component at depth 2 is logged
                // with eight spaces.
                FSLogger.DebugC("%s1%,      Parent %s2", new string(' ', m_component.Depth() * 4), m_component.Parent?.Node != null ? "exist" : "null");
                Singleton<ComponentObserver>.GetInstance().SetPostCondition(CompEventType.AddItem, m_component);
                return true;
            }
        }

        internal override bool InsertItem(Component prevComponent, out object node)
        {
            node = null;

            if (Singleton<ComponentObserver>.GetInstance().CheckPreCondition(CompEventType.InsertItem, m_component))
            {
                return false;
            }

            if (m_component.IsVirtual)
            {
                FSLogger.DebugC("InsertItem:%s1 is virtual component", m_component.ID);
                return true;
            }

            // Without a parent there is no sibling to insert after, so a root is created exactly
            // as in AddItem.
            if (m_component.Parent == null)
            {
                node = BPIFactory.GetInstance().AddItem(null, m_component);
            }
            else
            {
                node = BPIFactory.GetInstance().InsertItem(m_component.Parent.Node, prevComponent?.Node, m_component);
            }
            FSLogger.DebugC("InsItem : %s1%s2", new string(' ', Depth() * 4), m_component.ID);
            Singleton<ComponentObserver>.GetInstance().SetPostCondition(CompEventType.InsertItem, m_component);
            return true;
        }

        internal override void ReplaceItem(Component old, Component replace)
        {
            FSLogger.DebugC("This is only for CoBA_2");
        }

        internal override void RunToAddItem(int syncCount = 0)
        {
            // Virtual components may run on any thread; any other component called off the main
            // thread is reported and nothing is created.
            if ((!m_component.IsVirtual) && (!CheckMainThread(true)))
            {
                return;
            }

            using (new CheckTime(""))
            {
                // Elements are refreshed before the item is created, and Valid is set only after
                // creation, because UpdateItem and ClearChild return early while Valid is false.
                m_component.UpdateElements();
                m_component.AddItem();
                m_component.Valid = true;

                if (m_component.m_control == null)
                {
                    FSLogger.DebugC("m_control null : %s1", m_component.ToString());
                }
                else
                {
                    // Children are loaded only after this component's item exists, and syncCount
                    // is passed through to the loader.
                    m_component.m_control.Load(syncCount);
                }
            }

            // The Run notification is sent even when m_control is null, so leaf components are
            // announced too.
            Singleton<ComponentObserver>.GetInstance().SetNotify(CompNotifyType.Run, m_component);
        }

        internal override void RunToInsertItem(Component prevComponent)
        {
            if (!CheckMainThread(true))
            {
                return;
            }

            using (CheckTime ch = new CheckTime($"CompRun:{m_component.ID}, Depth:{m_component.Depth()}, LoadDepth:{m_component.LoadDepth}"))
            {
                m_component.UpdateElements();
                m_component.InsertItem(prevComponent);
                m_component.Valid = true;

                if (m_component.m_control == null)
                {
                    FSLogger.DebugC("m_control is null. leaf comp: %s1", m_component.ToString());
                }
                else
                {
                    ch.Check(129);
                    m_component.m_control.Load(0);
                }
            }

            Singleton<ComponentObserver>.GetInstance().SetNotify(CompNotifyType.Run, m_component);
        }

        /// <summary>
        /// Checks happen in order: validity first, then the observer precondition, then virtual
        /// status; only a real, valid, unblocked component reaches BPIFactory.
        /// </summary>
        internal override void UpdateItem()
        {
            using (new CheckDeadlock(m_component.ID ?? ""))
            {
                if (!m_component.Valid)
                {
                    FSLogger.DebugC("%s1 : already removed or not created yet", m_component.ID);
                    return;
                }
                if (Singleton<ComponentObserver>.GetInstance().CheckPreCondition(CompEventType.UpdateItem, m_component))
                {
                    return;
                }
                if (m_component.IsVirtual)
                {
                    FSLogger.DebugC("UpdateItem:%s1 is virtual component", m_component.ID);
                    return;
                }
                BPIFactory.GetInstance().UpdateItem(m_component.Node, m_component);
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

            // Children are reloaded only once this component has a GUI node, or when it is virtual
            // and never gets one.
            if (m_component.Node != null || m_component.IsVirtual)
            {
                m_component.m_control.Load(0);
            }
            else
            {
                FSLogger.DebugC("GUI Node isn't created yet. Skip this request.");
                return;
            }
        }

        internal override void ClearChild()
        {
            using (new CheckDeadlock("ClearChild : " + m_component.ID))
            {
                if (!m_component.Valid)
                {
                    FSLogger.DebugC("%s1 : already removed or not created yet", m_component.ID);
                    return;
                }
                if (m_component.IsVirtual)
                {
                    FSLogger.DebugC("UpdateItem:%s1 is virtual component", m_component.ID);
                    return;
                }
                // When no extension instance is available, the null-conditional call makes this a
                // no-op.
                BPIFactory.GetExtInstance()?.ClearChild(m_component.Node);
            }
        }

        /// <summary>
        /// Compares the current managed thread ID with the main thread ID reported by BPI. On a
        /// mismatch it returns false, and reports through FSLogger.Exception first when exception
        /// is true.
        /// </summary>
        bool CheckMainThread(bool exception = true)
        {
            int mainId = BPIFactory.GetInstance().MainThreadID();
            int curId = Thread.CurrentThread.ManagedThreadId;
            if (mainId != curId)
            {
                if (exception)
                {
                    FSLogger.Exception(new Exception($"Run() has been called by ThreadID[{curId}]  (Main:[{mainId}])"));
                }
                return false;
            }
            return true;
        }
    }
}
