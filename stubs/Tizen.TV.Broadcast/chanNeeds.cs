// Stand-in for more of the TV's channel-list helpers (Tizen.TV.Broadcast.BroadcastAppUtil) used by the channel-list
// apps (023): the current category and its sort mode per TV mode (kept in memory), the genre categories (none on
// this device), the channel number format and text, and the names of the favourite lists (kept in memory).
using System.Collections.Generic;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.BroadcastAppUtil
{
    public static class CCNavigationModeInfoExtensions
    {
        /// <summary>The sub id (genre, favourite list, provider ...) of the category.</summary>
        public static ulong GetGenreId(this CCNavigationModeInfo info) => info.getSubID();

        /// <summary>The icon of the genre; genres have none here.</summary>
        public static string GetGenreIcon(this CCNavigationModeInfo info) => "";
    }

    public partial class CCCategoryUtil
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

namespace Tizen.TV.Broadcast.Hybridcast.TVPlus
{
    public enum ChannelLogoSize { S = 0, M = 1, L = 2 }

    public partial interface ITVPlus
    {
        /// <summary>The logo file of a TV Plus channel; no TV Plus service here, so none.</summary>
        bool GetChannelLogo(ulong serviceId, ChannelLogoSize size, out string path)
        {
            path = null;
            return false;
        }
    }
}

namespace Tizen.TV.Broadcast.Hybridcast.Types
{
    public partial class LiveChannelAttribute
    {
        /// <summary>Logo URL template ("%02d" stands for UrlIndex) and its index.</summary>
        public string IconUrl { get; set; }
        public string UrlIndex { get; set; }
    }
}

namespace Tizen.TV.Broadcast.Hybridcast.Live
{
    public partial interface IServiceFinder
    {
        /// <summary>The live (internet) channel of a broadcast service; none is known here.</summary>
        bool GetLiveChannelByServiceID(Tizen.TV.Broadcast.Hybridcast.Types.LiveContentActivity activity, ulong serviceId, out Tizen.TV.Broadcast.Hybridcast.Types.LiveChannelAttribute channel)
        {
            channel = null;
            return false;
        }
    }
}
