using System.Collections.Generic;
using Tizen.TV.Broadcast.Hybridcast;
using Tizen.TV.ContextAware;
using Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    /// <summary>The source a live TV tile (s/livetv@&lt;source&gt;) stands for, parsed by LiveTVParameter.ParseSource.</summary>
    public enum ParamSource
    {
        Unknown = -1,
        RF,
        TVPlus,
        TVKey,
        AV,
        COMP,
        HDMI,
        RVU,
    }

    /// <summary>Why a default channel is in the default PIG list; written to and parsed back from the item id.</summary>
    public enum ParamDefChType
    {
        Default,
        Recent,
        MostWatched,
    }

    /// <summary>The kind of a PIG layer, the first part of its instance id ("Recent", "Recommended", "Default").</summary>
    public enum PIGType
    {
        None,
        Recent,
        Recommended,
        Default,
    }

    /// <summary>Whether a PIG tile holds an app or a source (channel or input).</summary>
    public enum PIGDataType
    {
        Source,
        App,
    }

    /// <summary>What selecting a PIG tile does.</summary>
    public enum ActionType
    {
        Unknown,
        Tune,
        TunnerRequest,
        MbrRequest,
        HttpRequest,
        Sourcebox,
    }

    /// <summary>Why the On Now row is rebuilt.</summary>
    public enum OnNowUpdateReason
    {
        None,
        TVPlusPreviewUpdate,
    }

    /// <summary>The feature setting eden.recent_app_default_policy: whether the recent tile may show an app.</summary>
    public enum RecentAppPolicy
    {
        NoRecentApp = 0,
    }

    /// <summary>Called when the manual channel locks may have changed (after the channel manager closed).</summary>
    public delegate void ChannelLockUpdate();

    /// <summary>Called by the On Now KPI for the tile whose id it was registered with.</summary>
    public delegate void OnNowKPIEventReceived(OnNowKPIEventArgs args);

    /// <summary>Called by a context-aware channel cache when its channel list was read again.</summary>
    public delegate void OnContextAwareCacheUpdated(SourceType source, List<ContextAwareChannel> newCache);

    /// <summary>Listener of the free-channel (TV Plus) events that SLiveManager hands on.</summary>
    public interface ISLiveEventListener
    {
        void OnSLiveEvent(SLiveEventArgs eventArgs);
    }

    /// <summary>Listener of the context-aware channel changes of one source.</summary>
    public interface IContextAwareEventListener
    {
        void OnContextAwareEvent(ContextAwareEventType eventType, SourceType source);
    }

    /// <summary>The hotel (lodging) mode setting; 0 is an ordinary TV.</summary>
    public enum HotelMode
    {
        HotelModeGenerlTV = 0,
    }

    /// <summary>Constants of the live TV tiles.</summary>
    public static class Const
    {
        /// <summary>A source tile whose device has no remote-control slot.</summary>
        public const SourceMbrActivityIndex NULL_MBR_INDEX = SourceMbrActivityIndex.Invalid;
    }

    /// <summary>The free-channel (TV Plus) events SLiveManager hands on to its listeners (the Hybridcast event numbers).</summary>
    public enum SLiveEventName
    {
        SLIVE_EVENT_SOURCE_LIST_UPDATED = (int)HybridcastEvent.SLIVE_CACHE_UPDATED,
    }
}
