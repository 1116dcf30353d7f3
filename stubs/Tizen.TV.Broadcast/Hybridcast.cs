// Stand-in for the TV's hybrid-cast services (Tizen.TV.Broadcast.Hybridcast and .TVPlus, .Live, .Thumbnail, .Types):
// the event subscriber, the TV Plus (internet channels) API, the live-channel API, the service finder and the
// thumbnail downloader. No internet channel service exists here: channel lists are empty, TV Plus is not launched
// (recovering deleted TV Plus channels restores those of the TV service, part 043), and an event raised with Raise() reaches the handler set with SetEventHandler when it was subscribed.
// The TV Plus on/off switch is kept in memory; the live-channel attributes (with the provider (MSO) channel fields)
// are plain values, filled by whoever makes them.
using System;
using System.Collections.Generic;
using Tizen.TV.Broadcast.Hybridcast.Live;
using Tizen.TV.Broadcast.Hybridcast.Thumbnail;
using Tizen.TV.Broadcast.Hybridcast.TVPlus;
using Tizen.TV.Broadcast.Hybridcast.Types;

namespace Tizen.TV.Broadcast.Hybridcast
{
    public enum HybridcastEvent
    {
        ServiceListChanged = 0,
        NationCountryCodeChanged,
        SDX_OC_ON_VISIBLE_EPG_GUIDE,
        EVENT_APP_DATA_INFO,
        SLIVE_CACHE_UPDATED,
        DELIVERY_PROPERTY_UPDATE,
        FOCUSED_SERVICE_CHANGED,
        GET_CHANNEL_LIST,
        UPDATE_TVPLUS_CHANNEL_ALL,
        ON_EVENT_DETAILS_START,
    }

    public delegate void EventHandleFunc(HybridcastEvent eventName, int param1, int param2, int param3);

    public interface IEventSubscriber
    {
        void SetEventHandler(EventHandleFunc handler);
        void SubscribeEvent(HybridcastEvent eventName);
        void UnsubscribeEvent(HybridcastEvent eventName);
    }

    public static class HybridcastAPIFactory
    {
        private static readonly EventSubscriber eventSubscriber = new EventSubscriber();
        private static readonly TVPlusAPI tvPlus = new TVPlusAPI();
        private static readonly LiveAPI live = new LiveAPI();
        private static readonly ServiceFinderAPI serviceFinder = new ServiceFinderAPI();
        private static readonly ThumbnailAPI thumbnail = new ThumbnailAPI();

        public static IEventSubscriber GetEventSubscriber() => eventSubscriber;
        public static ITVPlus GetTVPlusAPI() => tvPlus;
        public static ILive GetLiveAPI() => live;
        public static IServiceFinder GetServiceFinderAPI() => serviceFinder;
        public static IThumbnail GetThumbnailAPI() => thumbnail;

        /// <summary>Delivers an event to the subscriber's handler when that event is subscribed.</summary>
        public static void Raise(HybridcastEvent eventName, int param1 = 0, int param2 = 0, int param3 = 0) =>
            eventSubscriber.Raise(eventName, param1, param2, param3);
    }

    internal class EventSubscriber : IEventSubscriber
    {
        private readonly HashSet<HybridcastEvent> subscribed = new HashSet<HybridcastEvent>();
        private EventHandleFunc handler;

        public void SetEventHandler(EventHandleFunc handler) => this.handler = handler;
        public void SubscribeEvent(HybridcastEvent eventName) { lock (subscribed) { subscribed.Add(eventName); } }
        public void UnsubscribeEvent(HybridcastEvent eventName) { lock (subscribed) { subscribed.Remove(eventName); } }

        internal void Raise(HybridcastEvent eventName, int param1, int param2, int param3)
        {
            bool on;
            lock (subscribed) { on = subscribed.Contains(eventName); }
            if (on)
            {
                handler?.Invoke(eventName, param1, param2, param3);
            }
        }
    }

    internal class TVPlusAPI : ITVPlus
    {
        private static readonly Dictionary<ulong, string> genres = new Dictionary<ulong, string>
        {
            { 1, "News" }, { 2, "Sports" }, { 3, "Movies" }, { 4, "Kids" }, { 5, "Music" }, { 6, "Entertainment" },
        };

        public bool GetGenreId(ulong genreId, out string genreName) => genres.TryGetValue(genreId, out genreName);
        public bool IsTVPlusLaunched() => false;
        public bool CheckTVPlusRatingLock() => false;
        /// <summary>1: TV Plus is not installed here.</summary>
        public int LaunchTVPlusHomeScreenWithError() => 1;

        /// <summary>Brings back the TV Plus channels deleted from the TV service's channel list.</summary>
        public bool RecoverDeletedTvplusServices()
        {
            using (var service = TVService.TVServiceAPI.Instance().CreateService())
            {
                var criteria = new TVService.Types.CriteriaHelper();
                criteria.Where((int)TVService.Types.ServiceDataTag.Deleted, 1);
                criteria.Where((int)TVService.Types.ServiceDataTag.CHANNEL_TYPE, (int)TVService.Types.ChannelType.NETWORK_TVPLUS);
                var services = new List<TVService.Types.ServiceData>();
                service.FindServiceList(criteria, ref services);
                services.ForEach(s => s.Set(TVService.Types.ServiceDataTag.Deleted, 0));
                return services.Count == 0 || service.UpdateServiceList(services) > 0;
            }
        }
    }

    internal class LiveAPI : ILive
    {
        public bool GetFeaturedChannels(LiveContentActivity activity, out List<LiveChannelAttribute> channels)
        {
            channels = new List<LiveChannelAttribute>();
            return true;
        }

        public bool GetTunableChannelList(LiveContentActivity activity, out List<LiveChannelAttribute> channels)
        {
            channels = new List<LiveChannelAttribute>();
            return true;
        }

        public bool GetLiveProgramByProgramSourceID(LiveContentActivity activity, string programSourceID, ulong time, out LiveProgramAttribute program)
        {
            program = null;
            return false;
        }

        public bool GetLiveContentConfig(LiveContentActivity activity, out LiveMSOConfigAttribute config)
        {
            config = null;
            return false;
        }
    }

    internal class ServiceFinderAPI : IServiceFinder
    {
        public bool GetServiceIDByLiveChannel(LiveContentActivity activity, LiveChannelAttribute channel, out ulong serviceId)
        {
            serviceId = 0;
            return false;
        }
    }

    internal class ThumbnailAPI : IThumbnail
    {
        private readonly Dictionary<int, string> downloads = new Dictionary<int, string>();

        /// <summary>A local file is "downloaded" at once as itself; anything else is not found.</summary>
        public DownloadStatus RequestDownloadItem(string url, DownloadLocation location, out int downloadId, out string path)
        {
            lock (downloads)
            {
                downloadId = downloads.Count + 1;
                path = url != null && System.IO.File.Exists(url) ? url : "";
                downloads[downloadId] = path;
            }
            return path.Length > 0 ? DownloadStatus.Success : DownloadStatus.Fail;
        }

        public DownloadStatus GetDownloadedItem(int downloadId, out string path)
        {
            lock (downloads)
            {
                downloads.TryGetValue(downloadId, out path);
            }
            return string.IsNullOrEmpty(path) ? DownloadStatus.Fail : DownloadStatus.Success;
        }
    }
}

namespace Tizen.TV.Broadcast.Hybridcast.TVPlus
{
    public enum ChannelLogoSize { S = 0, M = 1, L = 2 }

    public interface ITVPlus
    {
        bool GetGenreId(ulong genreId, out string genreName);
        bool IsTVPlusLaunched();
        bool CheckTVPlusRatingLock();
        int LaunchTVPlusHomeScreenWithError();
        bool RecoverDeletedTvplusServices();

        private static bool tvPlusOn = true;

        /// <summary>Turns the TV Plus channels on or off.</summary>
        bool SetTVPlusOnOff(bool on)
        {
            tvPlusOn = on;
            return true;
        }

        /// <summary>The logo file of a TV Plus channel; no TV Plus service here, so none.</summary>
        bool GetChannelLogo(ulong serviceId, ChannelLogoSize size, out string path)
        {
            path = null;
            return false;
        }
    }
}

namespace Tizen.TV.Broadcast.Hybridcast.Live
{
    public interface ILive
    {
        bool GetFeaturedChannels(LiveContentActivity activity, out List<LiveChannelAttribute> channels);
        bool GetTunableChannelList(LiveContentActivity activity, out List<LiveChannelAttribute> channels);
        bool GetLiveProgramByProgramSourceID(LiveContentActivity activity, string programSourceID, ulong time, out LiveProgramAttribute program);
        bool GetLiveContentConfig(LiveContentActivity activity, out LiveMSOConfigAttribute config);
    }

    public interface IServiceFinder
    {
        bool GetServiceIDByLiveChannel(LiveContentActivity activity, LiveChannelAttribute channel, out ulong serviceId);

        /// <summary>The live (internet) channel of a broadcast service; none is known here.</summary>
        bool GetLiveChannelByServiceID(Tizen.TV.Broadcast.Hybridcast.Types.LiveContentActivity activity, ulong serviceId, out Tizen.TV.Broadcast.Hybridcast.Types.LiveChannelAttribute channel)
        {
            channel = null;
            return false;
        }
    }
}

namespace Tizen.TV.Broadcast.Hybridcast.Thumbnail
{
    public enum DownloadStatus { Success = 0, Fail = 1, Downloading = 2 }

    public enum DownloadLocation { VOLATILE_MEMORY = 0, Temporary = 1 }

    public interface IThumbnail
    {
        DownloadStatus RequestDownloadItem(string url, DownloadLocation location, out int downloadId, out string path);
        DownloadStatus GetDownloadedItem(int downloadId, out string path);
    }
}

namespace Tizen.TV.Broadcast.Hybridcast.Types
{
    public enum LiveContentActivity { NONE = 0, LiveTV = 1, Current = 2 }

    public enum AntennaMode { Invalid = -1, Air = 0, CableMode = 1, Satellite = 2, Max = 3 }

    public enum ServiceMode { Invalid = -1, All = 0, AccessTv = 1 }

    public enum LiveSourceType { AIR = 0, CABLE = 1, SATELLITE = 2 }

    public class LiveChannelAttribute
    {
        public int Major { get; set; }
        public int Minor { get; set; }
        public string ChannelName { get; set; }
        public string ProgramSourceID { get; set; }
        public string CurrentState { get; set; }
        public List<string> ImageList { get; set; } = new List<string>();
        /// <summary>Logo URL template ("%02d" stands for UrlIndex) and its index.</summary>
        public string IconUrl { get; set; }
        public string UrlIndex { get; set; }
        public string ChannelNumber { get; set; }
        public string Alias { get; set; }
        public string DigitalFlag { get; set; }
        public string DtvSystem { get; set; }
        public int Embed { get; set; }
        public string Frequency { get; set; }
        public string GenreId { get; set; }
        public string GenreName { get; set; }
        public string Onid { get; set; }
        public string Ptc { get; set; }
        public string QamFlag { get; set; }
        public string Sid { get; set; }
        public string Tsid { get; set; }
    }

    public class LiveProgramAttribute
    {
        public string Title { get; set; }
        public ulong UtcStartTime { get; set; }
        public ulong Duration { get; set; }
        public ulong EndTime { get; set; }
    }

    public class LiveMSOConfigAttribute
    {
        public AntennaMode AntennaMode { get; set; }
        public string DeviceType { get; set; }
        public LiveSourceType SourceType { get; set; }
        public ServiceMode ServiceMode { get; set; }
        public string Headend { get; set; }
        public string ZipCode { get; set; }
        public string AdditionalInfoWithJsonFormat { get; set; }
    }
}
