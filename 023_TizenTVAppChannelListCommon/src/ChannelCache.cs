/*
 * Process-wide caches of channel display data and main-icon strings, keyed by service id.
 * GetChannelItemData serves ids from the item cache and fetches any misses in one batch through
 * ChannelUtils.GetServicesData. It stores what comes back and marks the entry for the current
 * service as selected. Icons are stored and read separately through SetMainIcon and GetMainIcon,
 * and both Invalidate overloads empty the two caches together. The dictionaries are static, so
 * every caller shares the same entries and the same IsSelected flags.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;

using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.App.ChannelList.Common
{
    public class ChannelCache
    {
        /// <summary>
        /// Concurrency level 2 and initial capacity 500. Callers get back the cached
        /// ChannelItemData instances themselves, shared with every other caller.
        /// </summary>
        private static ConcurrentDictionary<ulong, ChannelItemData> channelItemCache = new ConcurrentDictionary<ulong, ChannelItemData>(2, 500);
        private static ConcurrentDictionary<ulong, string> channelMainIcon = new ConcurrentDictionary<ulong, string>(2, 500);
        public class NoChannelFound : Exception
        {
            public NoChannelFound()
            {
            }

            public NoChannelFound(string message) : base(message)
            {
            }
        }

        /// <summary>
        /// Single-id wrapper over the list overload. It throws NoChannelFound, rather than
        /// returning null, when the service layer returns nothing for the id.
        /// </summary>
        public static ChannelItemData GetChannelItemData (ulong serviceId)
        {
            Logger.Debug($"serviceId={serviceId}");

            var serviceIds = new List<ulong>();
            serviceIds.Add(serviceId);

            var res = GetChannelItemData(serviceIds);
            Logger.Debug ($"count = {res.Count}");
            if (res.Count > 0) {
            return res [0];
            } else {
                Logger.Error ("No channels found");
                throw new NoChannelFound ($"No channel found for serviceId={serviceId}");
            }
        }

        public static List<ChannelItemData> GetChannelItemData(List<ulong> services)
        {
            Logger.Performance("[BEGIN] GetChannelItemData");
            Logger.Debug($"services={services}");

		    List<ulong> toupdate = new List<ulong>();
            var result = new List<ChannelItemData>();
		    ChannelItemData ci = null;

            foreach (var s in services)
            {
				if (channelItemCache.TryGetValue(s, out ci))
				{
				    // Clears a selection left on the shared instance by an earlier call; the
				    // current channel is marked again below.
				    ci.IsSelected = false;
					result.Add(ci);
				}
				else
				{
					toupdate.Add(s);
				}
			}
			if (toupdate.Count != 0)
			{
				Logger.Debug($"Not all items are in cache. Missing {toupdate.Count} items");

				// One batched query covers all misses. Ids the service layer does not return stay
				// uncached and are simply absent from the result.
				var servicesData = ChannelUtils.GetServicesData(toupdate);
                Logger.Debug($"new ServiceData start for {servicesData.Count}");
				foreach (var ss in servicesData) {
				    var cid = new ChannelItemData (ss);
					channelItemCache[cid.ServiceId] = cid;   
				}
                Logger.Debug("new ServiceData end");

				// The result is rebuilt from the cache in the caller's order. For input [7, 3]
				// with only 7 cached, the result is [7, 3] if 3 is found and [7] if it is not.
				result.Clear();
				foreach (var s in services)
				{
					if (channelItemCache.TryGetValue(s, out ci))
					{
						result.Add(ci);
					}
				}
			}
            var currentChFilter = new ChannelItemDataSearch(TVSUtil.GetCurrentServiceId());
            // Only entries in this result are marked. An item selected by an earlier call that is
            // not in this list keeps its flag.
            var current = result.Find(currentChFilter.ByServiceId);

            Logger.Debug($"current={current}");

            if (current == null) {
                Logger.Debug("No current channel in here.");
            } else {
                Logger.Debug($"Selecting " + current.ChannelNumber);
                current.IsSelected = true;
            }

		    Logger.Debug($"service.Count={services.Count}, result.Count={result.Count}");
            Logger.Performance("[END] GetChannelItemData");
            return result;
        }

	    /// <summary>
	    /// Returns null when no icon has been stored for the id.
	    /// </summary>
	    public static string GetMainIcon(ulong serviceId)
	    {
            string mainIcon = null;
            if (channelMainIcon.TryGetValue(serviceId, out mainIcon)) 
		    {
                Logger.Debug("Found MainIcon in cache");
                Logger.Debug($"serviceId={serviceId} {mainIcon}");
		    }
            else
            {
                Logger.Debug($"No mainIcon for serviceId={serviceId}");
            }
		    return mainIcon;
	    }

	    public static void SetMainIcon (ulong serviceId, string mainIcon)
	    {
		    Logger.Debug($"serviceId={serviceId} {mainIcon}");
		    channelMainIcon [serviceId] = mainIcon;
	    }

        public static void Invalidate()
        {
            channelItemCache.Clear ();
            channelMainIcon.Clear ();
        }

        /// <summary>
        /// Removes each id from both caches and ignores ids that are not present. The next
        /// GetChannelItemData call refetches them.
        /// </summary>
        public static void Invalidate (List<ulong> services)
	    {
            Logger.Performance("[BEGIN]");
		    Logger.Debug($"services to clear ={services}");

		    ChannelItemData cid;
            foreach( var id in services ) {
                if (channelItemCache.TryRemove(id, out cid))
                {
                    Logger.Debug($"removed id: {id}");
                }

                string b;
                if (channelMainIcon.TryRemove(id, out b))
			    {
			    }
		    }
            Logger.Performance("[END]");

	    }


	}
}
