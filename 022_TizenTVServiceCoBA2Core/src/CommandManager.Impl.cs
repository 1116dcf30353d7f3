/*
 * Turns add and destroy requests into changes in the component tree. CreateItem gets the request's
 * component from ComponentManager, or builds a CompDummy when there is none. It then attaches the
 * component at once when sync is set, or posts AddItem to FSEventManager, with High priority for
 * PriorityAdd requests. AddItem checks for a cancel again, runs the component, inserts it into its
 * parent's child list at the slot FindChildPosition gives, and sends an add notification.
 * DestroyItem detaches the named child from its parent, calls OnExit and sends a remove
 * notification.
 */
using System;
using bpi = Tizen.TV.Service.CoBA2.BPI;
using common = Tizen.TV.Service.CoBA.Common;
using cocore = Tizen.TV.Service.CoBA.Core;
namespace Tizen.TV.Service.CoBA2.Core
{
    internal partial class CommandManager : common.Singleton<CommandManager>
    {
        private  void CreateItem(Request req, bool sync = false)
        {
            try
            {
                var request = req as AddRequest;
                if (request == null)
                {
                    common.FSLogger.ErrorC("AddRequest request = req as AddRequest is null");
                    return;
                }

                common.FSLogger.DebugC(request.id);
                // A cancel already recorded for this id and parent stops the request before any
                // component is looked up or built.
                if (cancelManager.CheckCancel(request.id, request.parent, sync))
                {
                    return;
                }

                cocore.Component comp = common.Singleton<cocore.ComponentManager>.GetInstance().Instance(request.id, request.parent);
                if (comp == null)
                {
                    // A null lookup does not drop the request: a placeholder CompDummy takes the
                    // slot in the tree instead.
                    common.FSLogger.InfoC("Create Dummy Component for %s1", s1: request.id);
                    String type, id;
                    // The dummy needs the type and id as separate parts, so the combined
                    // request.id is split into them here.
                    cocore.Component.SeperateComponentID(request.id, out type, out id);
                    comp = new cocore.CompDummy(request.parent, type, id);
                }

                if(sync == true)
                {
                    AddItem(comp, true);
                }
                else
                {
                    common.FSEventManager.Priority priority = common.FSEventManager.Priority.Normal;
                    if (req.type == bpi::RequestType.PriorityAdd)
                    {
                        priority = common.FSEventManager.Priority.High;
                    }

                    // The asynchronous path only posts the work, and the closure captures comp.
                    // CheckCancel is called again inside AddItem when the posted delegate runs.
                    common.FSEventManager.Send(delegate (common.FSEventManager.Object oo) { AddItem(comp, false); }, null, priority);
                }
            }
            catch (Exception ex)
            {
                common.FSLogger.Exception(ex);
            }
        }

        private bool AddItem(cocore.Component comp, bool sync)
        {
            common.FSLogger.DebugC(comp?.ID);
            // A cancelled component is dropped before Run is called. Children found on it are
            // reported through the exception logger but are left in place.
            if (cancelManager.CheckCancel(comp.ID, comp.Parent, sync))
            {
                if (comp.m_control?.listComponent.Count > 0)
                {
                    common.FSLogger.Exception(new Exception("Cancel:" + comp.ID + " Has Child"));
                }
                comp = null;
                return false;
            }
            
            // Run is called before the parent link is checked. A component whose parent cannot
            // take it still ends with OnExit below.
            comp.Run(0);

            common.FSLogger.DebugC("parent: %s1, parent - parent:%s2", s1: comp.Parent?.ID, s2: comp.Parent?.Parent?.ID);
            if (comp.Parent != null)
            {
                bool exitState = true;
                if (comp.Parent.m_control != null)
                {
                    int position = comp.Parent.m_control.FindChildPosition(comp.ID);
                    // A negative position means the parent has no slot for this id. exitState then
                    // stays true, and the component is exited and not added.
                    if (position >= 0)
                    {
                        comp.Parent.m_control.listComponent.Insert(position, comp);
                        exitState = false;
                    }
                }

                if (exitState)
                {
                    common.FSLogger.ErrorC("m_control of parent of %s1 is null", s1: comp.ID);
                    comp.OnExit();
                    comp = null;
                    return false;
                }
            }

            comp.AddItem();
            // The component with this exact ID is also registered with AppListManager as the root
            // component.
            if (comp.ID == "s/firstscreen")
            {
                cocore.AppListManager.GetInstance().SetRootComponent(comp);
            }
            
            common.Singleton<cocore.ComponentObserver>.GetInstance().SetNotify(cocore.CompNotifyType.NotifyTypeAdd, comp);
            return true;
        }

        private void DestroyItem(Request req)
        {
            var request = req as DestroyRequest;
            if (request == null)
            {
                common.FSLogger.ErrorC("DestroyRequest request = req as DestroyRequest is null");
                return;
            }

            // With a null parent, comp stays null and the request only logs "Nothing to destroy".
            cocore.Component comp = request.parent?.Child(request.id);

            common.FSLogger.DebugC("DestroyItem - %s1", s1: request.id);
            common.FSLogger.DebugC("parent: %s1, parent - parent:%s2", s1: request.parent?.ID, s2: request.parent?.Parent?.ID);

            if (comp != null)
            {
                // The component is unlinked from its parent before OnExit runs. Any children it
                // still holds are only logged, not destroyed.
                comp.Parent?.m_control.listComponent.Remove(comp);
                    
                if (comp.m_control?.listComponent.Count > 0)
                {
                    common.FSLogger.ErrorC("Destroy:%s1 Has Child", s1: request.id);
                }
                comp.OnExit();
                common.Singleton<cocore.ComponentObserver>.GetInstance().SetNotify(cocore.CompNotifyType.NotifyTypeRemove, comp);
                comp = null;
            }
            else
            {
                common.FSLogger.DebugC("Nothing to destroy: %s1", s1: request.id);
            }
        }
    }
}
