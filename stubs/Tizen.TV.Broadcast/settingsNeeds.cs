// Stand-in for the TV Plus virtual-channel genres of the TV's channel-list helpers (Tizen.TV.Broadcast.BroadcastAppUtil),
// used by the EPG genre row (008): the genres of the TV Plus channels, each as a genre sub-category with its title.
using System.Collections.Generic;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.BroadcastAppUtil
{
    public partial class CCCategoryUtil
    {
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
}
