using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.ContextAware;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    /// <summary>
    /// Process-wide singleton that keeps one channel cache per SourceType, resyncs every existing
    /// cache when the context-aware service reports a list change or a cache load, and tells
    /// listeners registered for a source when that source's cache changed.
    /// </summary>
    public sealed class ContextAwareChManager : Singleton<ContextAwareChManager>, ITvsSignalListener
    {
        /// <summary>
        /// Both hookups happen only when context-aware is supported; if either throws, the
        /// exception is logged and the instance is still created, possibly without one or both
        /// subscriptions.
        /// </summary>
        private ContextAwareChManager()
        {
            try
            {
                if (LiveTVUtil.IsContextAwareSupported == true)
                {
                    // Register event listener for Context aware events
                    Tizen.TV.ContextAware.ContextAwareManager.ChannelChanged += OnContextAwareChanged;

                    TVSSignalSubscriber.GetInstance().Subscribe(Tizen.TV.Broadcast.TVService.Types.SignalType.ContextAware, this);
                }
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("Exception %s1", e.Message);
            }
        }
        /// <summary>
        /// Undoes the constructor's hookups in reverse order, under the same support check, and
        /// logs rather than throws on failure.
        /// </summary>
        ~ContextAwareChManager()
        {
            try
            {
                if (LiveTVUtil.IsContextAwareSupported == true)
                {
                    TVSSignalSubscriber.GetInstance().Unsubscribe(Tizen.TV.Broadcast.TVService.Types.SignalType.ContextAware, this);

                    // UnRegister event listener for Context aware events
                    Tizen.TV.ContextAware.ContextAwareManager.ChannelChanged -= OnContextAwareChanged;
                }
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("Exception %s1", e.Message);
            }
        }

        // Public interface
        public List<ContextAwareChannel> GetContextAwareChannelList(SourceType source)
        {
            // Returns null, not an empty list, when the feature is unsupported, so callers must
            // check for null.
            if (LiveTVUtil.IsContextAwareSupported == false)
            {
                FSLogger.ErrorC("Context Aware is not supported");
                return null;
            }

            List<ContextAwareChannel> list = null;

            lock (AutoLock)
            {
                // A cache is created lazily on the first request for a source and gets
                // OnContextAwareCacheUpdated as its callback; only sources requested here are
                // resynced later by UpdateContextAwareCaches.
                if (Caches.ContainsKey(source) == false)
                    Caches.Add(source, new ContextAwareChCache(source, OnContextAwareCacheUpdated));
                list = Caches[source].GetChannelList();
            }

            return list;
        }

        public void RequestToRemoveChannel(ContextAwareSrcExtType extSrcType, int major, int minor, string serviceID, SourceType sourceType)
        {
            lock (AutoLock)
            {
                try
                {
                    FSLogger.DebugC("RemoveChannelFromListWithServiceID(%d1, %d2, %s1, %s2)", major, minor, serviceID, FSLogger.GetEnumName(extSrcType));
                    // Failures are logged, not rethrown, so the caller gets no error signal, and
                    // it sees the shortened list only through a later change notification.
                    ContextAwareManager.RemoveChannelFromListWithServiceID(major, minor, serviceID, extSrcType);
                    // Context aware channel are updated async. after calling RemoveChannelFromListServiceID API,
                    // So we cant't fetch latest updated channel list immidiately
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
            }
        }

        // Event registration
        public void RegisterEventHandler(IContextAwareEventListener handler, SourceType source)
        {
            lock (AutoLock)
            {
                // A source's listener list is created on its first registration.
                if (listContextAwareEventNotify.ContainsKey(source) == false)
                    listContextAwareEventNotify.Add(source, new List<WeakReference<IContextAwareEventListener>>());

                // A weak reference keeps registration from holding the listener alive; registering
                // the same handler twice adds two entries, so it is notified twice for each event.
                listContextAwareEventNotify[source].Add(new WeakReference<IContextAwareEventListener>(handler));
                FSLogger.DebugC("RegisterEventHandler %s1 Total : %d1", listContextAwareEventNotify.Count, handler?.ToString());
            }
        }

        public void UnregisterEventHandler(IContextAwareEventListener handler, SourceType source)
        {
            lock (AutoLock)
            {
                if (listContextAwareEventNotify.ContainsKey(source) == false)
                    return;

                // Removes every entry for this handler, duplicates included, and also prunes
                // entries whose target has been collected; this is the only place dead references
                // are removed.
                listContextAwareEventNotify[source].RemoveAll((WeakReference<IContextAwareEventListener> item) =>
                {
                    item.TryGetTarget(out IContextAwareEventListener target);
                    if (target == null || target == handler)
                        return true;

                    return false;
                });
                FSLogger.DebugC("UnregisterEventHandler %s1 Total : %d1", listContextAwareEventNotify.Count, handler?.ToString());
            }
        }

        public ContextAwareSrcExtType GetSourceExtType(string sourceExt)
        {
            return ContextAwareChCache.GetSourceExtType(sourceExt);
        }

        // Event Notification
        private void NotifyContextAwareChanged(ContextAwareEventType eventType, List<SourceType> sourcelist)
        {
            // For each source, live listeners are copied under the lock and called after it is
            // released, so listener code runs without the lock and a listener that registers or
            // unregisters during a callback does not disturb the list being iterated.
            foreach (var source in sourcelist)
            {
                List<IContextAwareEventListener> listeners = new List<IContextAwareEventListener>();
                lock (AutoLock)
                {
                    if (listContextAwareEventNotify.ContainsKey(source) == false)
                        continue;

                    foreach (var wr in listContextAwareEventNotify[source])
                    {
                        wr.TryGetTarget(out IContextAwareEventListener target);
                        if (target != null)
                            listeners.Add(target);
                    }
                }

                using (new CheckTime($"Notifying Context Aware Changed Event::{eventType}/{source}"))
                {
                    foreach (var listener in listeners)
                    {
                        listener.OnContextAwareEvent(eventType, source);
                    }
                }
            }
        }

        private void UpdateContextAwareCaches(ContextAwareEventType eventType)
        {
            FSLogger.InfoC("UpdateContextAwareCaches");
            try
            {
                // The resync runs on the thread pool; the surrounding catch only covers starting
                // the task, not exceptions thrown by Sync or by listeners inside it.
                Task.Run(() =>
                {
                    List<SourceType> sourcelist = new List<SourceType>();
                    List<KeyValuePair<SourceType, ContextAwareChCache>> caches;
                    lock (AutoLock)
                    {
                        // The dictionary is copied under the lock so that the Sync calls, which
                        // may be slow, run without holding it, while new sources can still be
                        // added.
                        caches = new List<KeyValuePair<SourceType, ContextAwareChCache>>(Caches);
                    }
                    foreach (var cache in caches)
                    {
                        // Only a source whose Sync returns true is reported; with caches for
                        // sources A and B where only A's Sync returns true, only A's listeners are
                        // called, once, with this event type.
                        bool updated = cache.Value.Sync();
                        if (updated)
                        {
                            sourcelist.Add(cache.Key);
                        }
                    }

                    // Nothing is sent when no cache changed.
                    if (sourcelist.Count != 0)
                    {
                        NotifyContextAwareChanged(eventType, sourcelist);
                    }
                });
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        // Event Handler for Context Aware events
        private void OnContextAwareChanged(object sender, TV.ContextAware.ChannelChangedEventArgs eventArg)
        {
            FSLogger.InfoC("------------------ OnContextAwareChanged --------------------- BEGIN");
            FSLogger.InfoC("[EventType] %s1", FSLogger.GetEnumName(eventArg.EventType));
            FSLogger.InfoC("[EventSize] %d1", eventArg.EventSize);
            FSLogger.InfoC("[EventData] %s1", eventArg.EventData);

            // Only ListChanged and CacheLoaded trigger a resync; other event types are just
            // logged.
            switch (eventArg.EventType)
            {
                case ContextAwareEventType.ListChanged:
                case ContextAwareEventType.CacheLoaded:
                    UpdateContextAwareCaches(eventArg.EventType);
                    break;
            }
            FSLogger.DebugC("------------------ OnContextAwareChanged --------------------- END");
        }

        // Implements ITvsSignalListener interface.
        public void OnTvsSignalReceived(SignalType type)
        {
            FSLogger.DebugC("[TVS Signal Received] %s1", FSLogger.GetEnumName(type));
            // A TVS context-aware signal resyncs as ListChanged, so listeners get the same event
            // type whether the change came from the signal or from the ChannelChanged event.
            if (type == SignalType.ContextAware)
            {
                UpdateContextAwareCaches(ContextAwareEventType.ListChanged);
            }
        }

        // Implements OnContextAwareCacheUpdated Callback
        public void OnContextAwareCacheUpdated(SourceType source, List<ContextAwareChannel> newCache)
        {
            // Notifies only this source's listeners with ListChanged, on whatever thread the cache
            // calls this from; newCache is not passed on, so listeners must call
            // GetContextAwareChannelList to read the new list.
            var sourcelist = new List<SourceType>();
            sourcelist.Add(source);
            NotifyContextAwareChanged(ContextAwareEventType.ListChanged, sourcelist);
        }

        /// <summary>
        /// Guards both dictionaries below; listener callbacks and cache Sync calls run outside it.
        /// </summary>
        static readonly object AutoLock = new object();
        /// <summary>
        /// Maps each source to weak references to its listeners, filled by RegisterEventHandler and
        /// read by NotifyContextAwareChanged.
        /// </summary>
        private Dictionary<SourceType, List<WeakReference<IContextAwareEventListener>>> listContextAwareEventNotify = new Dictionary<SourceType, List<WeakReference<IContextAwareEventListener>>>();
        /// <summary>
        /// Holds one cache per source, added only by GetContextAwareChannelList.
        /// </summary>
        private Dictionary<SourceType, ContextAwareChCache> Caches = new Dictionary<SourceType, ContextAwareChCache>();
    }

    /// <summary>
    /// Property bag for one live channel; string properties default to null and the channel numbers
    /// to zero.
    /// </summary>
    public class SLiveChannelInfo
    {
        public string ChannelName { get; set; } = null;
        public int Major { get; set; } = 0;
        public int Minor { get; set; } = 0;
        public string ServiceID { get; set; } = null;
        public string IconUrl { get; set; } = null;
        public string ProgramSourceID { get; set; } = null;
    }

    public class SLiveChannelCache
    {
        /// <summary>
        /// Starts as SourceType.Unchecked, with Entry an empty map from string keys to channel
        /// info.
        /// </summary>
        public SourceType MSOSource { get; set; } = SourceType.Unchecked;
        public Dictionary<string, SLiveChannelInfo> Entry { get; set; } = new Dictionary<string, SLiveChannelInfo>();
    }
}
