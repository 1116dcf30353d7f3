/*
 * Routes component events to registered listeners by type. It subscribes itself to the entity
 * observer and translates each entity event into a component event. Pre-condition checks and
 * post-condition notices then go to the listeners registered for that type, and notify calls reach
 * the listeners of notify types. Listeners are held through weak references, and the component
 * that last received focus is remembered for later queries.
 */
using System.Collections.Generic;
using System;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    /// <summary>
    /// Each mask value is a single bit whose position is the slot it selects. EventType uses bits 1
    /// to 10 and NotifyType bits 11 to 14, so Focused (2) is slot 1 and Create (16384) is slot 14.
    /// </summary>
    public class Mask
    {
        public class EventType
        {
            public static readonly uint Focused = 2u;
            public static readonly uint Unfocused = 4u;
            public static readonly uint Selected = 8u;
            public static readonly uint Run = 16u;
            public static readonly uint MenuSet = 32u;
            public static readonly uint AddItem = 64u;
            public static readonly uint UpdateItem = 128u;
            public static readonly uint InsertItem = 256u;
            public static readonly uint Show = 512u;
            public static readonly uint Hide = 1024u;
        }

        public class NotifyType
        {
            public static readonly uint Run = 2048u;
            public static readonly uint Exit = 4096u;
            public static readonly uint MenuSelected = 8192u;
            public static readonly uint Create = 16384u;
        }
    }
    public class ComponentObserver : Singleton<ComponentObserver>, IEntityListenter
    {
        /// <summary>
        /// Keyed by slot 1 to 15; each list holds weak references, so the observer never extends a
        /// listener's lifetime.
        /// </summary>
        private Dictionary<int, List<WeakReference<IComponentListener>>> dicType = new Dictionary<int, List<WeakReference<IComponentListener>>>();
        private Component lastFocusedComponent = null;

        private ComponentObserver()
        {
            for (int i = 1; i <= 15; i++)
            {
                dicType[i] = new List<WeakReference<IComponentListener>>();
            }
            
            Singleton<EntityObserver>.GetInstance().SubscribeListener(this);
        }
        ~ComponentObserver()
        {
            Singleton<EntityObserver>.GetInstance().UnsubscribeListener(this);
        }
        /// <summary>
        /// The default mask has every bit set and subscribes to all 15 slots. For example, mask 10
        /// (Focused | Selected) sets bits 1 and 3 and adds the listener to those two lists only.
        /// Subscribing twice to the same slot adds a second entry, so the listener is then called
        /// twice.
        /// </summary>
        public void SubscribeListener(IComponentListener listener, uint mask = unchecked((uint)(-1)))
        {
            lock (dicType)
            {
                for (int type = 1; type <= 15; type++)
                {
                    if ((mask & (1 << type)) != 0)
                    {
                        dicType[type].Add(new WeakReference<IComponentListener>(listener));
                    }
                }
            }
        }

        public void UnsubscribeListener(IComponentListener listener, uint mask = unchecked((uint)(-1)))
        {
            lock (dicType)
            {
                for (int type = 1; type <= 15; type++)
                {
                    if ((mask & (1 << type)) != 0)
                    {
                        // Entries for this listener and entries whose target resolves to null are
                        // both pruned, but only in the slots the mask selects.
                        dicType[type].RemoveAll(item => (IComponentListener)item.Get<IComponentListener>() == listener);
                        dicType[type].RemoveAll(item => item.Get<IComponentListener>() == null);
                    }
                }
            }
        }

        private List<IComponentListener> Listener(CompEventType type)
        {
            // A snapshot of live targets is taken under the lock and returned. Callbacks therefore
            // run after the lock is released, and a listener that subscribes or unsubscribes while
            // being called does not change a list being enumerated.
            List<IComponentListener> ret = new List<IComponentListener>();
            lock (dicType)
            {
                // The enum's integer value is the slot key; a value outside 1 to 15 has no entry,
                // and the indexer throws.
                foreach (WeakReference<IComponentListener> s in dicType[(int)type])
                {
                    s.TryGetTarget(out IComponentListener l);
                    if (l != null)
                    {
                        ret.Add(l);
                    }
                }
            }

            return ret;
        }

        private List<IComponentListener> Listener(CompNotifyType type)
        {
            List<IComponentListener> ret = new List<IComponentListener>();
            lock (dicType)
            {
                foreach (WeakReference<IComponentListener> s in dicType[(int)type])
                {
                    s.TryGetTarget(out IComponentListener l);
                    if (l != null)
                    {
                        ret.Add(l);
                    }
                }
            }

            return ret;
        }

        internal bool CheckPreCondition(CompEventType eventType, object obj)
        {
            switch (eventType)
            {
                case CompEventType.Begin:
                    // A focus event on an element records that element's parent component;
                    // anything else passed with Begin leaves the field null.
                    lastFocusedComponent = (obj as Element)?.Parent as Component;
                    FSLogger.DebugC("Last Focused Component : %s", lastFocusedComponent?.ID);
                    break;

                default:
                    //do nothing
                    break;
            }
            bool ret = false;
            // The non-short-circuit |= calls every listener even after one returns true. The
            // result is true if any listener returns true, and false when none are registered.
            Listener(eventType).ForEach(s => ret |= s.OnCompPreCondition(eventType, obj));
            return ret;
        }

        internal void SetPostCondition(CompEventType eventType, object obj)
        {
            Listener(eventType).ForEach(s => s.OnCompPostCondition(eventType, obj));
        }

        internal void SetNotify(CompNotifyType notiType, object obj)
        {
            Listener(notiType).ForEach(s => s.OnCompNotify(notiType, obj));
        }

        internal Component LastFocusedComponent()
        {
            return this.lastFocusedComponent;
        }
        public void OnEntityPostCondition(EntityEventType eventType, object obj)
        {
            SetPostCondition(GetCompEventType(eventType), obj);
        }

        public bool OnEntityPreCondition(EntityEventType eventType, object obj)
        {
            return CheckPreCondition(GetCompEventType(eventType), obj);
        }

        /// <summary>
        /// Only six entity event types are mapped: Focused becomes Begin, Run becomes MenuSet and
        /// the rest keep their names. Any other value throws out of the entity callbacks.
        /// </summary>
        private CompEventType GetCompEventType(EntityEventType entityEventType)
        {
            switch (entityEventType)
            {
                case EntityEventType.Focused:
                    return CompEventType.Begin;
                case EntityEventType.Unfocused:
                    return CompEventType.Unfocused;
                case EntityEventType.Selected:
                    return CompEventType.Selected;
                case EntityEventType.Run:
                    return CompEventType.MenuSet;
                case EntityEventType.Show:
                    return CompEventType.Show;
                case EntityEventType.Hide:
                    return CompEventType.Hide;
                default:
                    throw new Exception($"Unknown EntityEventType:{entityEventType}");
            }
        }
    }
}
