/*
 * Keeps a live channel cache in step with Hybridcast broadcast events and passes updates on to
 * registered listeners. The singleton subscribes to two events. Delivery property updates make the
 * cache resync, and the cache is given OnSLiveCacheUpdated as its callback for reporting back.
 * Focused service changes go straight to listeners along with their first parameter. Each
 * notification takes a snapshot of the live weakly referenced listeners under a lock, then hands
 * each one to FSEventManager.Send. Logos are fetched in two steps: RequestMsoChannelLogo starts a
 * thumbnail download and returns an ID, and GetMsoChannelLogo later resolves that ID to a path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Broadcast.Hybridcast;
using Tizen.TV.Broadcast.Hybridcast.Thumbnail;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    /// <summary>
    /// Payload handed to listeners; param1 stays -1 unless the source event supplies a value, as
    /// FOCUSED_SERVICE_CHANGED does.
    /// </summary>
    public class SLiveEventArgs : EventArgs
    {
        public Tizen.TV.Broadcast.Hybridcast.HybridcastEvent EventName;
        public int param1 = -1;

    }

    public sealed class SLiveManager : Singleton<SLiveManager>, IHybridcastEventListener
    {
        /// <summary>
        /// Weak references mean registering does not keep a listener alive. Collected entries are
        /// skipped when notifying and are purged on any unregister call.
        /// </summary>
        private List<WeakReference<ISLiveEventListener>> listSLiveEventNotify = new List<WeakReference<ISLiveEventListener>>();

        private SLiveCacheLive LiveChannelCache = null;

        private SLiveManager()
        {
            // The cache must exist before subscribing, because the DELIVERY_PROPERTY_UPDATE
            // handler dereferences it.
            this.LiveChannelCache = new SLiveCacheLive(OnSLiveCacheUpdated);

            HybridcastEventSubscriber.GetInstance().Subscribe(HybridcastEvent.DELIVERY_PROPERTY_UPDATE, this);
            HybridcastEventSubscriber.GetInstance().Subscribe(HybridcastEvent.FOCUSED_SERVICE_CHANGED, this);

            FSLogger.DebugC("SLiveManager CREATED");
        }

        /// <summary>
        /// Removes both subscriptions made in the constructor.
        /// </summary>
        ~SLiveManager()
        {
            HybridcastEventSubscriber.GetInstance().Unsubscribe(HybridcastEvent.DELIVERY_PROPERTY_UPDATE, this);
            HybridcastEventSubscriber.GetInstance().Unsubscribe(HybridcastEvent.FOCUSED_SERVICE_CHANGED, this);

            FSLogger.DebugC("SLiveManager DESTORYED");
        }

        public void OnHybridcastEvent(HybridcastEventArgs args)
        {
            // Flattens the event arguments; param2 and param3 are only logged, never forwarded.
            OnHybridcastEvent(args.EventName, args.param1, args.param2, args.param3);
        }

        private void OnHybridcastEvent(HybridcastEvent eventName, int param1, int param2, int param3)
        {
            FSLogger.ErrorC("Event Received [EVENT] %s1, param1: %d1, param2: %d2, param3: %d3", param1, param2, param3,
                        s1: FSLogger.GetEnumName((Enum)eventName));

            // GET_CHANNEL_LIST is accepted but does nothing. Any event not listed is ignored.
            switch (eventName)
            {
                case HybridcastEvent.GET_CHANNEL_LIST:
                    {
                        break;
                    }
                case HybridcastEvent.DELIVERY_PROPERTY_UPDATE:
                    {
                        this.LiveChannelCache.SyncCache();
                        break;
                    }

                case HybridcastEvent.FOCUSED_SERVICE_CHANGED:
                    {
                        // Only param1 reaches listeners; for example, an event with params (5, 7,
                        // 9) yields SLiveEventArgs with param1 = 5.
                        NotifySLiveUpdate(eventName, param1);
                        break;
                    }
            }
        }

        private void OnSLiveCacheUpdated(HybridcastEvent ev)
        {
            // Cache-originated events carry the default param1 of -1.
            this.NotifySLiveUpdate(ev);
        }

        public void RegisterEventHandler(ISLiveEventListener handler)
        {
            lock (listSLiveEventNotify)
            {
                // Duplicates are not filtered, so registering the same handler twice gives two
                // entries and two deliveries per event.
                listSLiveEventNotify.Add(new WeakReference<ISLiveEventListener>(handler));

                FSLogger.DebugC("RegisterEventHandler %s1 Total : %d1", listSLiveEventNotify.Count,
                    s1: handler?.ToString());
            }
        }

        public void UnregisterEventHandler(ISLiveEventListener handler)
        {
            lock (listSLiveEventNotify) 
            {
                // Removes every entry pointing to this handler by reference, plus every entry
                // whose target was collected. For example, [A, dead, A, B] with A unregistered
                // leaves [B].
                listSLiveEventNotify.RemoveAll(item =>
                {
                    item.TryGetTarget(out ISLiveEventListener cb);
                    if (cb == null || object.ReferenceEquals(cb, handler))
                    {
                        return true;
                    }
                    return false;
                });

                FSLogger.DebugC("UnregisterEventHandler %s1 Total : %d1", listSLiveEventNotify.Count,
                    s1: handler?.ToString());
            }
        }

        private void NotifySLiveUpdate(HybridcastEvent eventName, int param1 = -1)
        {
            FSLogger.DebugC("Notifying SLive Event: %s1",
                s1: FSLogger.GetEnumName((Enum)eventName));

            SLiveEventArgs args = new SLiveEventArgs();
            args.EventName = eventName;
            args.param1 = param1;

            // The snapshot lets dispatching run without holding the list lock. All listeners
            // receive the same args instance.
            List<ISLiveEventListener> tmpCatch = new List<ISLiveEventListener>();

            lock (listSLiveEventNotify)
            {
                foreach (WeakReference<ISLiveEventListener> handler in listSLiveEventNotify)
                {
                    var cb = handler.TryGetTarget(out ISLiveEventListener listener);
                    if (listener != null)
                    {
                        tmpCatch.Add(listener);
                    }
                }
            }

            using (new CheckTime("Notifying SLive Event"))
            {
                foreach (ISLiveEventListener listener in tmpCatch)
                {
                    // Each listener gets its own Send call, which wraps the call to OnSLiveEvent.
                    FSEventManager.Send(delegate (FSEventManager.Object o)
                    {
                        listener.OnSLiveEvent(args);
                    });
                }
            }
        }

        /// <summary>
        /// getter : mso-channel list.
        /// </summary>
        public List<string> GetMsoChannelList(SourceType source)
        {
            return this.LiveChannelCache.GetChannelList(source);
        }

        /// <summary>
        /// getter : mso-channel info.
        /// </summary>
        public SLiveChannelInfo GetMsoChannelInfo(SourceType source, string chKey)
        {
            return this.LiveChannelCache.Get(source, chKey);
        }

        /// <summary>
        ///  request to download mso-channel logo.
        /// </summary>
        public void RequestMsoChannelLogo(SourceType source, string chKey, out string logoPath, out int logoDownloadID)
        {
            // These defaults are what the caller gets if the channel is unknown, the thumbnail API
            // is null, the icon URL is null, or an exception is thrown.
            logoPath = null;
            logoDownloadID = -1;

            // The channel info comes from the cache; without an entry, no download is attempted.
            SLiveChannelInfo liveInfo = GetMsoChannelInfo(source, chKey);
            if (liveInfo != null)
            {
                try
                {
                    IThumbnail thumbnail;
                    using (new CheckDeadlock("HybridcastAPIFactory.GetThumbnailAPI"))
                    {
                        thumbnail = HybridcastAPIFactory.GetThumbnailAPI();
                    }
                    if (thumbnail != null && liveInfo.IconUrl != null)
                    {
                        DownloadStatus dnRet;
                        using (new CheckDeadlock("RequestDownloadItem [" + liveInfo.IconUrl + "]"))
                        {
                            // The download goes to volatile memory. The returned status is only
                            // logged; callers see only the ID and the path.
                            dnRet = thumbnail.RequestDownloadItem(liveInfo.IconUrl, DownloadLocation.VOLATILE_MEMORY,
                                        out logoDownloadID, out logoPath);

                            FSLogger.InfoC("RequestDownloadItem [%s1] %s2, %d1, %s3", logoDownloadID,
                                s1: chKey, s2: FSLogger.GetEnumName((Enum)dnRet), s3: logoPath);
                        }

                        // An empty path becomes null, so callers test one case. They can keep the
                        // ID and resolve the path later through GetMsoChannelLogo.
                        if (String.IsNullOrEmpty(logoPath))
                        {
                            logoPath = null;
                        }
                    }
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC("Can't retrieve logo path %s1: %s2", s1: chKey, s2: e.Message);
                }
            }
        }

        /// <summary>
        ///  getter : mso-channel logo info.
        /// </summary>
        public void GetMsoChannelLogo(int downloadID, out string logoPath)
        {
            // logoPath is null when the API is unavailable or the path comes back empty.
            logoPath = null;
            try
            {
                IThumbnail thumbnailApi;
                using (new CheckDeadlock("HybridcastAPIFactory.GetThumbnailAPI"))
                {
                    thumbnailApi = HybridcastAPIFactory.GetThumbnailAPI();
                    if (thumbnailApi == null)
                    {
                        FSLogger.ErrorC("Failed to get Thumbnail API.");
                        logoPath = null;
                        return;
                    }
                }
                DownloadStatus dnRet;
                using (new CheckDeadlock($"GetDownloadedItem[{downloadID}]"))
                {
                    // downloadID is expected to be the ID handed out by RequestMsoChannelLogo.
                    dnRet = thumbnailApi.GetDownloadedItem(downloadID, out logoPath);
                    FSLogger.InfoC("GetDownloadedItem [%d1] %s1, %s2", downloadID,
                        s1: FSLogger.GetEnumName((Enum)dnRet), s2: logoPath);
                }

                // Normalised the same way as in RequestMsoChannelLogo, so an empty string never
                // reaches the caller.
                if (String.IsNullOrEmpty(logoPath))
                {
                    logoPath = null;
                }
            }
            catch (Exception e)
            {
                // Exceptions are logged and swallowed; the method never throws to its caller.
                FSLogger.ErrorC("Can't retrieve logo path %d1: %s1", downloadID, s1: e.Message);
            }
        }
    }
}
