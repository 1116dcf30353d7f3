using System;
using System.Collections.Generic;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    /// <summary>
    /// What was watched last, for the recent PIG tile: the app in full screen (when it is not the TV viewer) or
    /// the TV source with its current channel. The value is read once and kept until ClearLastPIG; a caller that
    /// asks with updateChannel reads the current channel again. Listeners hear when it changed.
    /// </summary>
    public class LastWatchedPIG : Singleton<LastWatchedPIG>
    {
        public enum RecentPIGChangedEvent
        {
            ByAppLaunched,
            ByChannelChanged,
            ByInfoChanged,
        }

        public delegate void LastWatchedPIGEvent(RecentPIGChangedEvent type);

        private const string TVViewerAppID = "org.tizen.tv-viewer";
        private readonly object syncLock = new object();
        private readonly List<LastWatchedPIGEvent> callbacks = new List<LastWatchedPIGEvent>();
        private PIGSource lastPIG = null;
        private string currentAppID = null;

        public void RegisterChangedCallback(LastWatchedPIGEvent callback)
        {
            lock (syncLock)
            {
                if (callback != null && !callbacks.Contains(callback))
                {
                    callbacks.Add(callback);
                }
            }
        }

        public void UnregisterChangedCallback(LastWatchedPIGEvent callback)
        {
            lock (syncLock)
            {
                callbacks.Remove(callback);
            }
        }

        public void ClearLastPIG()
        {
            lock (syncLock)
            {
                lastPIG = null;
            }
        }

        /// <summary>Reads the app now in full screen; a new app other than the TV viewer is told as ByAppLaunched.</summary>
        public void UpdateCurrentAppData()
        {
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.FullscreenAppId, out string appID);
            bool changed;
            lock (syncLock)
            {
                changed = appID != currentAppID;
                currentAppID = appID;
                if (changed)
                {
                    lastPIG = null;
                }
            }

            if (changed && !string.IsNullOrEmpty(appID) && appID != TVViewerAppID)
            {
                Notify(RecentPIGChangedEvent.ByAppLaunched);
            }
        }

        /// <summary>A copy of the last watched item (the caller may keep it); updateChannel reads the current channel again.</summary>
        public PIGSource GetRecentInfo(bool updateChannel)
        {
            lock (syncLock)
            {
                if (lastPIG == null || updateChannel)
                {
                    lastPIG = ReadCurrent();
                }

                return new PIGSource(lastPIG);
            }
        }

        private PIGSource ReadCurrent()
        {
            PIGSource info = new PIGSource();
            if (!string.IsNullOrEmpty(currentAppID) && currentAppID != TVViewerAppID)
            {
                info.AppID = currentAppID;
                info.AppTitle = currentAppID;
                return info;
            }

            info.SourceType = SourceType.TV;
            info.MbrIndex = SourceMbrActivityIndex.LIVE_TV;
            ServiceData service = Singleton<TVServiceManager>.GetInstance().GetCurrentServiceData();
            if (service != null && service.GetServiceId() != 0)
            {
                PIGChannel channel = new PIGChannel();
                channel.ActionData = service.GetServiceId().ToString();
                channel.ChannelName = service.GetServiceName() ?? "";
                channel.ChMajor = service.GetMajor().ToString();
                channel.ChMinor = service.GetMinor().ToString();
                channel.ChannelNumber = LiveTVUtil.GetChannelNumberByServiceData(service);
                info.SetChannelInfo(channel);
            }

            return info;
        }

        private void Notify(RecentPIGChangedEvent type)
        {
            List<LastWatchedPIGEvent> targets;
            lock (syncLock)
            {
                targets = new List<LastWatchedPIGEvent>(callbacks);
            }

            foreach (LastWatchedPIGEvent callback in targets)
            {
                callback(type);
            }
        }
    }
}
