// Stand-in for the TV's channel-list helpers (Tizen.TV.Broadcast.BroadcastAppUtil): the channel-list categories,
// the sort modes and the navigation mode (category, sub id, sort mode) the channel list is shown in; the current
// category and its sort mode per TV mode (kept in memory), the genre categories (none on this device), the genres of
// the TV Plus virtual channels, each as a genre sub-category with its title, the channel number format and text, and
// the names of the favourite lists (kept in memory).
using System.Collections.Generic;
using Tizen.TV.Broadcast.TVService.Types;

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

    public static class CCNavigationModeInfoExtensions
    {
        /// <summary>The sub id (genre, favourite list, provider ...) of the category.</summary>
        public static ulong GetGenreId(this CCNavigationModeInfo info) => info.getSubID();

        /// <summary>The icon of the genre; genres have none here.</summary>
        public static string GetGenreIcon(this CCNavigationModeInfo info) => "";
    }

    public class CCCategoryUtil
    {
        private static readonly Dictionary<string, CCNavigationModeInfo> current = new Dictionary<string, CCNavigationModeInfo>();
        private static readonly Dictionary<string, SortMode> sortModes = new Dictionary<string, SortMode>();

        private static string Key(TvMode tvMode) => tvMode?.ToString() ?? "";

        public bool GetCurrentCategory(TvMode tvMode, out CCNavigationModeInfo info)
        {
            lock (current)
            {
                if (!current.TryGetValue(Key(tvMode), out info))
                {
                    info = new CCNavigationModeInfo(Category.ALL_CHANNELS, 0, SortMode.Default);
                }
            }
            return true;
        }

        public bool SetCurrentCategory(TvMode tvMode, CCNavigationModeInfo info)
        {
            lock (current)
            {
                current[Key(tvMode)] = info;
            }
            return true;
        }

        public SortMode GetCategorySortMode(TvMode tvMode, CCNavigationModeInfo info)
        {
            lock (sortModes)
            {
                return sortModes.TryGetValue(Key(tvMode) + "/" + info.getCategory(), out var mode) ? mode : SortMode.Default;
            }
        }

        public bool SetCategorySortMode(TvMode tvMode, CCNavigationModeInfo info, SortMode sortMode)
        {
            lock (sortModes)
            {
                sortModes[Key(tvMode) + "/" + info.getCategory()] = sortMode;
            }
            return true;
        }

        public bool GetGenreCategories(TvMode tvMode, out List<KeyValuePair<CCNavigationModeInfo, string>> genres)
        {
            genres = new List<KeyValuePair<CCNavigationModeInfo, string>>();
            return true;
        }

        private static readonly KeyValuePair<ulong, string>[] virtualChannelGenres =
        {
            new KeyValuePair<ulong, string>(1, "News"),
            new KeyValuePair<ulong, string>(2, "Sports"),
            new KeyValuePair<ulong, string>(3, "Movies"),
            new KeyValuePair<ulong, string>(4, "Kids"),
        };

        /// <summary>The genres of the TV Plus virtual channels (genre id as the sub id, and the genre's title).</summary>
        public bool GetVirtualChannelsGenre(TvMode tvMode, out List<KeyValuePair<CCNavigationModeInfo, string>> genres)
        {
            genres = new List<KeyValuePair<CCNavigationModeInfo, string>>();
            foreach (var genre in virtualChannelGenres)
            {
                genres.Add(new KeyValuePair<CCNavigationModeInfo, string>(
                    new CCNavigationModeInfo(Category.GENRE_SUB, genre.Key, SortMode.BY_NUMBER), genre.Value));
            }
            return true;
        }
    }

    /// <summary>How channel numbers are written in a TV mode.</summary>
    public class ChannelNumberFormat
    {
        public int MinorSeparatorSupported { get; set; }
        public char MinorSeparator { get; set; } = '-';
        public int MinChannelNumber { get; set; } = 1;
        public int MaxChannelNumber { get; set; } = 9999;
        public int MaxAnalogChannelNumber { get; set; } = 999;
    }

    public class CCChInfoUtil
    {
        /// <summary>Channels have major and minor numbers (major-minor) in ATSC modes only.</summary>
        public ChannelNumberFormat GetChannelNumberFormat(TvMode tvMode) => new ChannelNumberFormat
        {
            MinorSeparatorSupported = tvMode != null && tvMode.serviceMode == ServiceMode.ATSC ? 1 : 0,
        };

        /// <summary>"major", or "major-minor" when the channel has a minor number.</summary>
        public string GetChannelNumberString(TvMode tvMode, int channelType, ushort major, ushort minor)
        {
            var format = GetChannelNumberFormat(tvMode);
            return minor > 0 && format.MinorSeparatorSupported != 0 ? $"{major}{format.MinorSeparator}{minor}" : major.ToString();
        }
    }

    public enum FavoritesIndex
    {
        Favorites1 = 1,
        Favorites2,
        Favorites3,
        Favorites4,
        Favorites5,
    }

    public class CCFavoriteUtil
    {
        private static readonly Dictionary<FavoritesIndex, string> names = new Dictionary<FavoritesIndex, string>();

        /// <summary>The list's name, "Favourites N" until the user renames it.</summary>
        public string LoadFavoriteName(FavoritesIndex index)
        {
            lock (names)
            {
                return names.TryGetValue(index, out var name) ? name : $"Favourites {(int)index}";
            }
        }

        public bool StoreFavoriteName(FavoritesIndex index, string name)
        {
            lock (names)
            {
                names[index] = name;
            }
            return true;
        }
    }
}
