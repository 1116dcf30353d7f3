/*
 * Holds the identifiers of the channel list, channel manager, channel search, EPG, menu and two
 * viewer apps. As const values they are compiled into each caller, so changing one means
 * rebuilding the callers.
 */
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.App.ChannelList.Common
{
    public static class ApplicationName
    {
        public const string ChannelList = "com.quavilor.tv.channel-list";
        public const string ChannelManager = "com.quavilor.tv.channel-manager";
        public const string ChannelSearch = "org.tizen.channel-search";
        public const string EPG = "org.tizen.epg";
        public const string Menu = "org.tizen.menu";
        public const string TVViewer = "org.tizen.tv-viewer";
        public const string TVViewerSub = "org.tizen.tv-viewer-sub";

    }
}
