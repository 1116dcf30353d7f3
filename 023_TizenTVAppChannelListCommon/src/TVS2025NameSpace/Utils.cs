/*
 * Static helpers that bridge the channel list's Category and SortMode types to the broadcast
 * utility library's navigation and favourite classes, plus direct TV service calls.
 * GetCategoryInfo turns a Category into a CCNavigationModeInfo using the current sort mode from
 * TVState. GetCategoryName and GetCategoryIcon turn such navigation info back into a name and an
 * icon. The two ConvertSortMode overloads translate sort modes in each direction. The other
 * methods call the TV service, the favourite utility or vconf once per call; Utils keeps no state
 * between calls.
 */
using Tizen.TV.Application.Utility;
using Tizen.TV.Broadcast.BroadcastAppUtil;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.App.ChannelList.Common.TVS2025NameSpace
{
    public class Utils
    {
        /// <summary>
        /// Casts category.eCategory numerically to the library's Category, so the two enums must
        /// share values. Every category except a favourite list carries the current TV sort mode;
        /// FAVORITE_LIST always uses BY_FAVORITE. ALL_CHANNELS, VIEWMODE and NOTDEFINED get genre
        /// 0, most others pass subID through, and anything unmatched falls back to ALL_CHANNELS
        /// with genre 0.
        /// </summary>
        public static CCNavigationModeInfo GetCategoryInfo(Category category)
        {
            Logger.Debug($"category [{category.id},{category.subID}], eCategory={category.eCategory}");
            Tizen.TV.Broadcast.BroadcastAppUtil.SortMode sortMode = Utils.ConvertSortMode(TVState.Instance.GetSortMode());
            switch ((Tizen.TV.Broadcast.BroadcastAppUtil.Category)category.eCategory)
            {
                case Tizen.TV.Broadcast.BroadcastAppUtil.Category.ALL_CHANNELS:
                    return new CCNavigationModeInfo(Tizen.TV.Broadcast.BroadcastAppUtil.Category.ALL_CHANNELS, 0, sortMode);
                case Tizen.TV.Broadcast.BroadcastAppUtil.Category.VIEWMODE:
                    return new CCNavigationModeInfo(Tizen.TV.Broadcast.BroadcastAppUtil.Category.VIEWMODE, 0, sortMode);
                case Tizen.TV.Broadcast.BroadcastAppUtil.Category.NOTDEFINED:
                    return new CCNavigationModeInfo(Tizen.TV.Broadcast.BroadcastAppUtil.Category.NOTDEFINED, 0, sortMode);
                case Tizen.TV.Broadcast.BroadcastAppUtil.Category.SERVICETYPE:
                    // subID is read as a ServiceType: TV maps to genre 1, Radio to 2 and Data to
                    // 3. Any other subID breaks out of the switch and gets the fallback below, so
                    // a SERVICETYPE category with an unlisted subID returns ALL_CHANNELS with
                    // genre 0.
                    switch ((ServiceType)category.subID)
                    {
                        case ServiceType.TV:
                            return new CCNavigationModeInfo(Tizen.TV.Broadcast.BroadcastAppUtil.Category.SERVICETYPE, 1, sortMode);
                        case ServiceType.Radio:
                            return new CCNavigationModeInfo(Tizen.TV.Broadcast.BroadcastAppUtil.Category.SERVICETYPE, 2, sortMode);
                        case ServiceType.Data:
                            return new CCNavigationModeInfo(Tizen.TV.Broadcast.BroadcastAppUtil.Category.SERVICETYPE, 3, sortMode);
                    }
                    break;
                case Tizen.TV.Broadcast.BroadcastAppUtil.Category.ANALOG_SYSTEM:
                    return new CCNavigationModeInfo(Tizen.TV.Broadcast.BroadcastAppUtil.Category.ANALOG_SYSTEM, category.subID, sortMode);
                case Tizen.TV.Broadcast.BroadcastAppUtil.Category.DTV_PROVIDER:
                    return new CCNavigationModeInfo(Tizen.TV.Broadcast.BroadcastAppUtil.Category.DTV_PROVIDER, category.subID, sortMode);
                case Tizen.TV.Broadcast.BroadcastAppUtil.Category.SATELLITE_LCN_GROUP_ID:
                    return new CCNavigationModeInfo(Tizen.TV.Broadcast.BroadcastAppUtil.Category.SATELLITE_LCN_GROUP_ID, category.subID, sortMode);
                case Tizen.TV.Broadcast.BroadcastAppUtil.Category.SATELLITE_CH:
                    return new CCNavigationModeInfo(Tizen.TV.Broadcast.BroadcastAppUtil.Category.SATELLITE_CH, category.subID, sortMode);
                case Tizen.TV.Broadcast.BroadcastAppUtil.Category.SATELLITE_TP:
                    return new CCNavigationModeInfo(Tizen.TV.Broadcast.BroadcastAppUtil.Category.SATELLITE_TP, category.subID, sortMode);
                case Tizen.TV.Broadcast.BroadcastAppUtil.Category.FAVORITE_LIST:
                    return new CCNavigationModeInfo(Tizen.TV.Broadcast.BroadcastAppUtil.Category.FAVORITE_LIST, category.subID, Tizen.TV.Broadcast.BroadcastAppUtil.SortMode.BY_FAVORITE);
                case Tizen.TV.Broadcast.BroadcastAppUtil.Category.VIEWMODE_SUB:
                    return new CCNavigationModeInfo(Tizen.TV.Broadcast.BroadcastAppUtil.Category.VIEWMODE_SUB, category.subID, sortMode);
                case Tizen.TV.Broadcast.BroadcastAppUtil.Category.GENRE_SUB:
                    return new CCNavigationModeInfo(Tizen.TV.Broadcast.BroadcastAppUtil.Category.GENRE_SUB, category.subID, sortMode);
            }
            return new CCNavigationModeInfo(Tizen.TV.Broadcast.BroadcastAppUtil.Category.ALL_CHANNELS, 0, sortMode);
        }

        /// <summary>
        /// Restricts only when the current TV mode exists and is in Internet service mode; then
        /// TVConfig's adult-genre support decides. A null mode or any other service mode returns
        /// true.
        /// </summary>
        public static bool IsAdultChannelEnable()
        {
            TvMode tvMode = TVState.Instance.GetTVMode();
            if (tvMode == null || tvMode.serviceMode != ServiceMode.Internet)
            {
                return true;
            }
            return TVConfig.Instance.IsAdultGenreSupported();
        }

        /// <summary>
        /// Returns true only when a source change was attempted and SetSource reported a positive
        /// result. It returns false when the source query fails, when the source is already TV or
        /// Searching, or when SetSource fails.
        /// </summary>
        public static bool ChangeExtSourceToTv()
        {
            Logger.Debug("");

            int ret = -1;
            using (ISourceControl tvsSourceControl = TVServiceAPIWrapper.Instance.SourceControl)
            {
                Tizen.TV.Broadcast.TVService.Types.Source currentSource = (Tizen.TV.Broadcast.TVService.Types.Source)(-1);
                // A null SourceControl yields -2 without a call, and the ret <= 0 check below
                // turns that into a false result. currentSource starts at -1 and is meaningful
                // only after a positive ret.
                ret = tvsSourceControl != null ? tvsSourceControl.GetCurrentSourceInfo(ref currentSource) : -2;
                Logger.Debug($"GetCurrentSourceInfo returned {currentSource} (ret={ret})");

                if (ret <= 0)
                {
                    Logger.Error($"GetCurrentSourceInfo failed ret={ret}");
                    return false;
                }

                // A Searching source is left as it is, just like TV, and falls through to the
                // false return.
                if (currentSource != Tizen.TV.Broadcast.TVService.Types.Source.Tv &&
                    currentSource != Tizen.TV.Broadcast.TVService.Types.Source.Searching)
                {
                    Logger.Debug($"Changing source from {currentSource} to TV");
                    ret = tvsSourceControl.SetSource(Tizen.TV.Broadcast.TVService.Types.Source.Tv, "");
                    Logger.Debug($"SetSource(TV) ret={ret} ({((ret > 0) ? "succeeded" : "failed")})");
                    return ret > 0;
                }
            }

            Logger.Debug("No need to change source");
            return false;
        }

        /// <summary>
        /// Returns the service's own result unchanged. -2 means no Service object was available,
        /// and anything below 1 is logged as a failure but still returned, so callers must check
        /// the value themselves.
        /// </summary>
        public static int NotifyServiceListUpdateByApp()
        {
            Logger.Debug("called");
            int ret = 0;
            using (IService tvsService = TVServiceAPIWrapper.Instance.Service)
            {
                ret = tvsService != null ? tvsService.NotifyServiceListUpdateByApp() : -2;
                if (ret < 1)
                {
                    Logger.Error($"fail to NotifyServiceListUpdateByApp ret={ret}");
                }
            }

            Logger.Debug($"ret={ret}");
            return ret;
        }

        /// <summary>
        /// Matches on getCategory(). It returns a fixed key string for all channels, the TV, radio
        /// and data service types, DTV provider (non-zero genre versus zero), analog genre 0 and
        /// NOTDEFINED. Satellite groups return the satellite name and favourite lists the stored
        /// list name. Anything else returns an empty string, including an unknown service type,
        /// analog with a non-zero genre and a satellite with no name.
        /// </summary>
        public static string GetCategoryName(CCNavigationModeInfo navigationModeInfo)
        {
            Logger.Debug($"navigationModeInfo = [{navigationModeInfo.getCategory()}, {navigationModeInfo.GetGenreId()}]");
            if (navigationModeInfo.getCategory() == Tizen.TV.Broadcast.BroadcastAppUtil.Category.ALL_CHANNELS)
            {
                return "COM_SID_ALL_CHANNELS_ABBRVIATION";
            }

            if (navigationModeInfo.getCategory() == Tizen.TV.Broadcast.BroadcastAppUtil.Category.SERVICETYPE)
            {
                switch ((ServiceType)navigationModeInfo.GetGenreId())
                {
                    case ServiceType.TV:
                        return "SID_TV";
                    case ServiceType.Radio:
                        return "SID_RADIO";
                    case ServiceType.Data:
                        return "SID_DATA_OTHER";
                    default:
                        Logger.Error($"unknown service type");
                        break;
                }
            }
            else if (navigationModeInfo.getCategory() == Tizen.TV.Broadcast.BroadcastAppUtil.Category.DTV_PROVIDER)
            {
                if (navigationModeInfo.GetGenreId() != 0)
                {
                    return "SID_SCRAMBLED";
                }
                else
                {
                    return "COM_SID_FREE_KR_TRICOLOR";
                }
            }
            else if (navigationModeInfo.getCategory() == Tizen.TV.Broadcast.BroadcastAppUtil.Category.ANALOG_SYSTEM)
            {
                if (navigationModeInfo.GetGenreId() == 0)
                {
                    return "SID_ANALOG";
                }
            }
            else if (navigationModeInfo.getCategory() == Tizen.TV.Broadcast.BroadcastAppUtil.Category.SATELLITE_LCN_GROUP_ID)
            {
                // A null or empty satellite name falls through to the empty-string result rather
                // than being returned.
                string name = ChannelUtil.GetSatelliteNameBySatelliteID(navigationModeInfo.GetGenreId());
                if(!string.IsNullOrEmpty(name))
                {
                    return name;
                }
            }
            else if (navigationModeInfo.getCategory() == Tizen.TV.Broadcast.BroadcastAppUtil.Category.FAVORITE_LIST)
            {
                var ccFavoriteUtil = new CCFavoriteUtil();
                // Unlike the satellite branch, whatever LoadFavoriteName returns is passed through
                // without a check for empty.
                return ccFavoriteUtil.LoadFavoriteName((FavoritesIndex)navigationModeInfo.GetGenreId());
            }
            else if (navigationModeInfo.getCategory() == Tizen.TV.Broadcast.BroadcastAppUtil.Category.NOTDEFINED)
            {
                return "TV_SID_QUAVILOR_TV_PLUS";
            }

            return "";
        }

        /// <summary>
        /// Prefers the icon the given navigation info already carries. Only when that is null or
        /// empty does it build a second navigation info for a default category and return that
        /// one's icon, which may itself be empty.
        /// </summary>
        public static string GetCategoryIcon(CCNavigationModeInfo navigationMode)
        {
            Logger.Debug($"navigationMode=[{navigationMode.getCategory()}, {navigationMode.GetGenreId()}] : icon={navigationMode.GetGenreIcon()}");

            // Simply use the navigationMode' icon if returns the icon
            string currentIcon = navigationMode.GetGenreIcon();
            if (!string.IsNullOrEmpty(currentIcon))
            {
                Logger.Debug($"Return currentIcon={currentIcon} from navigationMode");
                return currentIcon;
            }

            Logger.Debug($"No currentIcon in navigationMode. Need to get default");

            // The icon is not set correctly. Need to find out one.
            Tizen.TV.Broadcast.BroadcastAppUtil.Category defaultECategory = (Tizen.TV.Broadcast.BroadcastAppUtil.Category)(-1);
            // defaultGenreId stays -1 for the first two groups; cast to ulong below, it becomes
            // ulong.MaxValue under C#'s default unchecked conversion. The SERVICETYPE default uses
            // genre 1, and the sort mode passed is -1 cast to the library's SortMode.
            int defaultGenreId = -1;
            switch (navigationMode.getCategory())
            {
                case Tizen.TV.Broadcast.BroadcastAppUtil.Category.ALL_CHANNELS:
                case Tizen.TV.Broadcast.BroadcastAppUtil.Category.FAVORITE_LIST:
                case Tizen.TV.Broadcast.BroadcastAppUtil.Category.NOTDEFINED:
                case Tizen.TV.Broadcast.BroadcastAppUtil.Category.VIEWMODE:
                    defaultECategory = navigationMode.getCategory();
                    break;
                // Satellite channel, transponder and VIEWMODE_SUB all borrow SATELLITE_CH's icon.
                // Every other category, e.g. DTV_PROVIDER or ANALOG_SYSTEM, borrows the icon of
                // SERVICETYPE genre 1.
                case Tizen.TV.Broadcast.BroadcastAppUtil.Category.SATELLITE_CH:
                case Tizen.TV.Broadcast.BroadcastAppUtil.Category.SATELLITE_TP:
                case Tizen.TV.Broadcast.BroadcastAppUtil.Category.VIEWMODE_SUB:
                    defaultECategory = Tizen.TV.Broadcast.BroadcastAppUtil.Category.SATELLITE_CH;
                    break;
                default:
                    defaultECategory = Tizen.TV.Broadcast.BroadcastAppUtil.Category.SERVICETYPE;
                    defaultGenreId = 1;
                    break;
            }

            Logger.Debug($"trying to get icon for defaultECategory={defaultECategory}");
            CCNavigationModeInfo defaultNavigationModeInfo = new CCNavigationModeInfo(defaultECategory, (ulong)defaultGenreId, (Tizen.TV.Broadcast.BroadcastAppUtil.SortMode)(-1));
            string ret = defaultNavigationModeInfo.GetGenreIcon();
            Logger.Debug($"ret={ret}");
            return ret;
        }

        /// <summary>
        /// Only BY_NUMBER and BY_NAME have counterparts; BY_FAVORITE and any other value become
        /// SortMode.Unknown. A round trip through both overloads therefore turns BY_FAVORITE into
        /// Unknown and then into -1.
        /// </summary>
        public static SortMode ConvertSortMode(Tizen.TV.Broadcast.BroadcastAppUtil.SortMode sortMode)
        {
            switch (sortMode)
            {
                case Tizen.TV.Broadcast.BroadcastAppUtil.SortMode.BY_NUMBER:
                    return SortMode.ByNumber;
                case Tizen.TV.Broadcast.BroadcastAppUtil.SortMode.BY_NAME:
                    return SortMode.ByName;
                default:
                    return SortMode.Unknown;
            }
        }

        /// <summary>
        /// This is the reverse mapping. Unknown and any other value return -1 cast to the library's
        /// SortMode, the same value GetCategoryIcon passes as its sort mode.
        /// </summary>
        public static Tizen.TV.Broadcast.BroadcastAppUtil.SortMode ConvertSortMode(SortMode sortMode)
        {
            switch (sortMode)
            {
                case SortMode.ByNumber:
                    return Tizen.TV.Broadcast.BroadcastAppUtil.SortMode.BY_NUMBER;
                case SortMode.ByName:
                    return Tizen.TV.Broadcast.BroadcastAppUtil.SortMode.BY_NAME;
                default:
                    break;
            }
            return (Tizen.TV.Broadcast.BroadcastAppUtil.SortMode)(-1);
        }

        /// <summary>
        /// The number is cast directly to FavoritesIndex, and CCFavoriteUtil's result is returned
        /// unchanged; a new CCFavoriteUtil is created on each call.
        /// </summary>
        public static string GetFavoriteName(ushort favoriteNumber)
        {
            Logger.Debug($"Favorite: {favoriteNumber}");
            var ccFavoriteUtil = new CCFavoriteUtil();
            var favoriteName = ccFavoriteUtil.LoadFavoriteName((FavoritesIndex)favoriteNumber);
            Logger.Debug($"favoriteNumber={favoriteNumber} favoriteName='{favoriteName}'");
            return favoriteName;
        }

        /// <summary>
        /// category.subID serves as the favourite index, so the category should be a favourite
        /// list. The result mirrors StoreFavoriteName: true on success, false otherwise.
        /// </summary>
        public static bool UpdateFavoriteName(Category category, string favoriteName)
        {
            Logger.Debug($"new favorite name for [{category.subID}] [{favoriteName}]");
            var ccFavoriteUtil = new CCFavoriteUtil();
            var ret = ccFavoriteUtil.StoreFavoriteName((FavoritesIndex)category.subID, favoriteName);

            if (!ret)
            {
                Logger.Error($"change favorite name failed");
                return false;
            }

            Logger.Debug($"favorite is changed to {favoriteName}");
            return true;
        }

        /// <summary>
        /// Reads the virtual service count from the vconf key; a non-zero return code yields 0, so
        /// a 0 result cannot tell a failure from an empty count.
        /// </summary>
        public static int VirtualServiceNumber()
        {
            int virtualNumber = 0;
            int ret = Tizen.TV.System.Vconf.GetInt("db/mw/number_of_virtualservices", out virtualNumber);
            if (ret != 0)
            {
                Logger.Error("Fail to get vconf db/mw/number_of_virtualservices");
                return 0;
            }
            Logger.Debug($" = {virtualNumber}");

            return virtualNumber;
        }
    }
}
