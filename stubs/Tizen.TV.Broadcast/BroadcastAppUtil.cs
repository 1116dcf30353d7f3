// Stand-in for the TV's channel-list helpers (Tizen.TV.Broadcast.BroadcastAppUtil): the channel-list categories,
// the sort modes and the navigation mode (category, sub id, sort mode) the channel list is shown in.
namespace Tizen.TV.Broadcast.BroadcastAppUtil
{
    public enum Category
    {
        NOTDEFINED = -1,
        ALL_CHANNELS = 0,
        All = ALL_CHANNELS,
        VIEWMODE = 1,
        SERVICETYPE = 2,
        TvNetwork = SERVICETYPE,
        ANALOG_SYSTEM = 3,
        DTV_PROVIDER = 4,
        SATELLITE_LCN_GROUP_ID = 5,
        SATELLITE_CH = 6,
        Satellite = SATELLITE_CH,
        SATELLITE_TP = 7,
        FAVORITE_LIST = 8,
        Fav = FAVORITE_LIST,
        VIEWMODE_SUB = 9,
        GENRE_SUB = 10,
        CATEGORY_HYBRIDCAST = 11,
        TvPlusMix = CATEGORY_HYBRIDCAST,
        CATEGORY_AIR_ANTENNA = 12,
        Ant = CATEGORY_AIR_ANTENNA,
        Solo = 13,
    }

    public enum SortMode
    {
        SORT_MODE_NONE = -1,
        Unknown = SORT_MODE_NONE,
        BY_NUMBER = 0,
        ByNumber = BY_NUMBER,
        Default = BY_NUMBER,
        BY_NAME = 1,
        ByName = BY_NAME,
        BY_FAVORITE = 2,
        Favorite = BY_FAVORITE,
        OrderByCCN = 3,
    }

    public class CCNavigationModeInfo
    {
        private readonly Category category;
        private readonly ulong subId;
        private readonly SortMode sortMode;

        public CCNavigationModeInfo(Category category, ulong subId, SortMode sortMode)
        {
            this.category = category;
            this.subId = subId;
            this.sortMode = sortMode;
        }

        public Category getCategory() => category;
        public ulong getSubID() => subId;
        public SortMode getSortMode() => sortMode;
    }
}
