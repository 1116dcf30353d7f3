using System;
using global::System.Threading.Tasks;
using System.ComponentModel;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;
using Component = Tizen.TV.Service.CoBA.Core.Component;

namespace Tizen.TV.Service.CoBA2.Core
{
    [Obsolete("VirtualComponent of VirtualComponent is deprecated.")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class VirtualComponent
    {
        [Obsolete("Create of VirtualComponent is deprecated.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static async Task<Component> Create(string id)
        {
            FSPrivilegeUtil.PrivilegeChecker();

            // Components must be created and torn down on the main thread; other threads throw.
            if (CheckMainThread() == false)
            {
                throw new global::System.Exception("Create not called by main thread");
            }

            Component comp;
            using (var track = new CheckTime("Create " + id))
            {
                comp = ComponentManager.GetInstance().Instance(id);
                if (comp != null)
                {
                    comp.IsVirtual = true;
                    // Runs the root before its children are made, so they are built under a
                    // running parent.
                    comp.Run();

                    startTime = FSLogger.CurrentTime();
                    await CreateChild(comp);
                }
            }
            return comp;
        }

        [Obsolete("Destroy of VirtualComponent is deprecated.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Destroy(Component comp)
        {
            FSPrivilegeUtil.PrivilegeChecker();

            if (CheckMainThread() == false)
            {
                throw new global::System.Exception("Destroy not called by main thread");
            }

            FSLogger.DebugC(comp?.ID);
            startTime = startTime = FSLogger.CurrentTime();
            DestroyChild(comp);
        }

        /// <summary>
        /// Exits children before the parent, pausing on the same window as creation. Destroy does
        /// not await it, so Destroy returns before any paused part ends, and errors raised after a
        /// pause do not reach the caller.
        /// </summary>
        static async Task DestroyChild(Component comp)
        {
            if (comp.m_control != null)
            {
                foreach (Component child in comp.m_control.listComponent.ToArray())
                {
                    long currentTime = FSLogger.CurrentTime();
                    if (currentTime - startTime >= allocPeriod)
                    {
                        await Task.Delay(500);
                        startTime = FSLogger.CurrentTime();
                    }

                    // Awaited, so the parent's OnExit runs only after that child's subtree has exited.
                    await DestroyChild(child);
                }
            }

            comp.OnExit();
            comp = null;
        }

        private static bool CheckMainThread()
        {
            int nMainThreadID = BPIFactory.GetInstance().MainThreadID();
            int nCurThreadID = global::System.Threading.Thread.CurrentThread.ManagedThreadId;
            if (nMainThreadID != nCurThreadID)
            {
                FSLogger.ErrorC("ThreadID[%d1]  (Main:[%d2])", nCurThreadID, nMainThreadID);
                return (false);
            }
            return (true);
        }

        /// <summary>
        /// Creates the cached children of comp depth first, reusing any already in listComponent
        /// and running new ones as virtual. Nested calls are awaited, so a parent's await
        /// covers its whole subtree.
        /// </summary>
        static async Task CreateChild(Component comp)
        {
            FSLogger.DebugC(comp?.ID);
            var childList = comp.CacheList();
            if (childList != null)
            {
                foreach (string childId in childList)
                {
                    long currentTime = FSLogger.CurrentTime();
                    // Shared pacing: once 10000 time units pass since startTime, yield for 500 ms
                    // so the main thread is not held, then restart the window.
                    if (currentTime - startTime >= allocPeriod)
                    {
                        await Task.Delay(500);
                        startTime = FSLogger.CurrentTime();
                    }

                    Component child = comp.m_control.listComponent.Find(item => item.ID == childId);

                    if (child != null)
                    {
                        /* 
                         * This component is alreay runing for Run API 
                         * So telling this object is virtal object
                        */
                        child.IsVirtual = true;
                    }
                    else
                    {
                        child = ComponentManager.GetInstance().Instance(childId, comp);
                        if (child != null)
                        {
                            child.IsVirtual = true;
                            child.Run();
                            comp.m_control.listComponent.Add(child);
                            // Awaited; the child's subtree is built before this loop moves on
                            // to the next sibling.
                            await CreateChild(child);
                        }
                    }
                }
            }
            else
            {
                FSLogger.DebugC("%s1 has no child", s1: comp.ID);
            }
        }
        /// <summary>
        /// One window for all calls; a Create or Destroy that overlaps another restarts the pacing
        /// the other relies on.
        /// </summary>
        private static long startTime;
        private const long allocPeriod = 10000;
    }
}
