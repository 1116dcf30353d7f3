/*
 * Holds two shared, read-only channel-list categories, hybridcast and air antenna, each built from
 * a navigation mode with a zero argument, no sort mode and two empty strings.
 */
using Tizen.TV.Broadcast.BroadcastAppUtil;

namespace Tizen.TV.App.ChannelList.Common.TVS2025NameSpace
{
    internal class Consts
    {
        public static readonly Category CategoryTVPlus = new Category(new CCNavigationModeInfo(Tizen.TV.Broadcast.BroadcastAppUtil.Category.CATEGORY_HYBRIDCAST, 0, Tizen.TV.Broadcast.BroadcastAppUtil.SortMode.SORT_MODE_NONE), "", "");
        public static readonly Category CategoryAntenna = new Category(new CCNavigationModeInfo(Tizen.TV.Broadcast.BroadcastAppUtil.Category.CATEGORY_AIR_ANTENNA, 0, Tizen.TV.Broadcast.BroadcastAppUtil.SortMode.SORT_MODE_NONE), "", "");
        public Consts() {}
    }
}
