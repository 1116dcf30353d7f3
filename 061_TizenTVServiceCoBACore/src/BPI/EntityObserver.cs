using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.BPI
{
    public enum EntityEventType
    {
        Focused,
        Unfocused,
        Selected,
        Run,
        Show,
        Hide,
        RepeatedAction,
    }

    /// <summary>Hears entity events before (may claim them) and after they are handled.</summary>
    public interface IEntityListenter
    {
        bool OnEntityPreCondition(EntityEventType eventType, object obj);

        void OnEntityPostCondition(EntityEventType eventType, object obj);
    }

    /// <summary>
    /// Relays entity events to its listeners (held weakly). The presentation asks CheckPreCondition
    /// before it hands an event to an entity (true: a listener took it, skip the entity) and calls
    /// SetPostCondition after.
    /// </summary>
    public class EntityObserver
    {
        private readonly List<WeakReference<IEntityListenter>> listeners = new List<WeakReference<IEntityListenter>>();

        public void SubscribeListener(IEntityListenter listener)
        {
            lock (listeners)
            {
                listeners.Add(new WeakReference<IEntityListenter>(listener));
            }
        }

        public void UnsubscribeListener(IEntityListenter listener)
        {
            lock (listeners)
            {
                listeners.RemoveAll(w => !w.TryGetTarget(out IEntityListenter l) || l == listener);
            }
        }

        /// <summary>Every listener is asked; true when any of them returned true.</summary>
        public bool CheckPreCondition(EntityEventType eventType, object obj)
        {
            bool ret = false;
            foreach (IEntityListenter l in Snapshot())
            {
                try
                {
                    ret |= l.OnEntityPreCondition(eventType, obj);
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
            }
            return ret;
        }

        public void SetPostCondition(EntityEventType eventType, object obj)
        {
            foreach (IEntityListenter l in Snapshot())
            {
                try
                {
                    l.OnEntityPostCondition(eventType, obj);
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
            }
        }

        private List<IEntityListenter> Snapshot()
        {
            List<IEntityListenter> ret = new List<IEntityListenter>();
            lock (listeners)
            {
                foreach (WeakReference<IEntityListenter> w in listeners)
                {
                    if (w.TryGetTarget(out IEntityListenter l))
                    {
                        ret.Add(l);
                    }
                }
            }
            return ret;
        }
    }
}
