/*
 * Pools components for reuse, keeping one first-in first-out queue per type string. Push and Pop
 * add and take components with no limit. LocalPush and LocalPop also keep one counter shared
 * across all types and refuse a push once it reaches LocalRecyclerCacheSize. ClearAll disposes
 * everything still queued, while LocalBridgeClear unparents each component and hands it to a
 * bridge destroy callback. Instance is the single Global pool; the internal constructor creates
 * pools of the other kinds, and a pool's kind picks the bridge callback.
 */
using System;
using System.Collections.Generic;

namespace Tizen.TV.FLUX.Component.Extension
{
    /// <summary>
    /// 재사용 List를 제공.
    /// </summary>
    /// <since_tizen> 6 </since_tizen>
    public class Recycler
    {
        /// <summary>
        /// Recycler의 종류를 구분
        /// </summary>
        internal enum RecyclerType
        {
            Global = 0, ItemView = 1, GroupTitle = 2
        }

        internal Recycler(RecyclerType type)
        {
            queueList = new Dictionary<string, Queue<ComponentBase>>();
            recyclerType = type;
        }

        public static Recycler Instance { get; } = new Recycler(RecyclerType.Global);

        readonly RecyclerType recyclerType;

        /// <summary>
        /// 전역에 저장되어 있는 리스트를 지운다. 
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public void ClearAll()
        {
            // Each queued component is disposed, then the dictionary and counter are reset so
            // later pushes start from empty.
            foreach (KeyValuePair<string, Queue<ComponentBase>> kv in queueList)
            {
                Queue<ComponentBase> queue = kv.Value;

                if (queue != null)
                {
                    while (queue.Count != 0)
                    {
                        ComponentBase comp = queue.Dequeue();
                        FluxExLogger.DebugP("Destroy Component by Global [%s1]", s1: comp.Name);
                        comp.Dispose();
                    }
                    queue.Clear();
                }
            }

            queueList.Clear();
            cacheSize = 0;
        }

        /// <summary>
        /// Cap on components held through LocalPush, counted over all type keys together; default
        /// 5.
        /// </summary>
        internal int LocalRecyclerCacheSize
        {
            get;
            set;
        } = 5;

        internal void LocalBridgeClear(NListBridge bridge)
        {
            // A null bridge leaves every queue untouched.
            if (bridge == null)
            {
                return;
            }

            Action<ComponentBase> OnDestroyComponent;

            // GroupTitle pools use the group title callback; ItemView and Global pools use the
            // item callback.
            if (recyclerType == RecyclerType.GroupTitle)
            {
                OnDestroyComponent = bridge.OnDestroyGroupTitleComponent;
            }
            else
            {
                OnDestroyComponent = bridge.OnDestroyItemComponent;
            }

            FluxExLogger.DebugP("Type:%s1, count:%d1 ", queueList.Count, s1: FluxExLogger.EnumToString(recyclerType));

            foreach (KeyValuePair<string, Queue<ComponentBase>> kv in queueList)
            {
                Queue<ComponentBase> queue = kv.Value;
                if (queue == null)
                {
                    continue;
                }

                while (queue.Count != 0)
                {
                    ComponentBase comp = queue.Dequeue();

                    // Null entries are dropped without a callback.
                    if (comp == null)
                    {
                        continue;
                    }

                    FluxExLogger.DebugP("LocalBridgeClear: %d1", comp.ID);

                    // UX 디자인 문서를 확인하니 앱이 전환되면 리스트가 올라가거나
                    // 컴포넌트가 분리되어 무조건 idle 상태로 되어 부모가 있을 수 없다.
                    comp.Unparent();

                    // If the component still has a body after this callback returns, it is logged
                    // and disposed below.
                    OnDestroyComponent(comp);

                    if (comp.HasBody())
                    {
                        FluxExLogger.ErrorP("%d was not destroyed in the overridden method of Bridge", comp.ID);
                        comp.Dispose();
                    }
                }

                queue.Clear();
            }

            queueList.Clear();
            cacheSize = 0;
        }

        private readonly Dictionary<string, Queue<ComponentBase>> queueList = null;

        /// <summary>
        /// Only LocalPush, LocalPop and the two clear methods change this count.
        /// </summary>
        int cacheSize = 0;

        internal bool LocalPush(string type, ComponentBase comp)
        {
            Queue<ComponentBase> queue;

            // The queue for a new type is registered before the cap check, so a refused push still
            // leaves an empty queue.
            if (!queueList.TryGetValue(type, out queue))
            {
                queue = new Queue<ComponentBase>();
                queueList[type] = queue;
            }

            if (cacheSize < LocalRecyclerCacheSize)
            {
                cacheSize++;
                Push(type, comp);
                return true;
            }
            else
            {
                // The component is not stored and stays with the caller.
                FluxExLogger.ErrorP("cache is full ( %d1 / %d2)", cacheSize, LocalRecyclerCacheSize);
                return false;
            }

        }

        /// <summary>
        /// The shared counter drops only when a component was actually taken.
        /// </summary>
        internal bool LocalPop(string type, ref ComponentBase comp)
        {
            if (Pop(type, ref comp))
            {
                cacheSize--;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Neither checks nor changes the shared counter.
        /// </summary>
        internal void Push(string type, ComponentBase comp)
        {
            Queue<ComponentBase> queue;

            if (!queueList.TryGetValue(type, out queue))
            {
                queue = new Queue<ComponentBase>();
                queueList[type] = queue;
            }

            queue.Enqueue(comp);
        }


        internal bool Pop(string type, ref ComponentBase comp)
        {
            // Cleared first, so a false result always leaves comp null.
            comp = null;

            Queue<ComponentBase> queue;
            if (!queueList.TryGetValue(type, out queue))
            {
                return false;
            }

            if (queue.Count > 0)
            {
                comp = queue.Dequeue();
                return true;
            }
            return false;
        }

        /// <summary>
        /// A type that has never been pushed gives 0.
        /// </summary>
        internal int Count(string type)
        {
            Queue<ComponentBase> queue;
            if (!queueList.TryGetValue(type, out queue))
            {
                return 0;
            }

            return queue.Count;
        }

    }
}
