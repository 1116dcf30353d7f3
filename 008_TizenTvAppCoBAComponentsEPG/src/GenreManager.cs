/*
 * Collects the genre entries behind the EPG genre tiles. SetGenreData clears and refills one
 * dictionary keyed by genre ID, adding the launcher entry first when the set has a tuner or TV
 * Plus services, then one entry per virtual channel genre of the current TV mode, numbered in
 * order. The layer cache rebuilds it before listing tiles, while tiles and the layer's KPI read
 * the stored entries. Genre filter support is read from system configuration and cached.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Broadcast.Hybridcast;
using Tizen.TV.System.Config;
using Tizen.TV.Broadcast.BroadcastAppUtil;

namespace Tizen.Tv.App.CoBA.Components.EPG
{
    /// <summary>
    /// Wraps one UIData holding a genre's ID, position and title; the UIData property hands out
    /// that same object, not a copy.
    /// </summary>
    internal class GenreData
    {
        private UIData uiData = new UIData();
        public UIData UIData
        {
            get { return uiData; }
        }

        public GenreData() { }

        public GenreData(string _genreId, int _index, string _title = "")
        {
            uiData.genre_id = _genreId;
            uiData.index = _index;
            uiData.title = _title;
        }
    }
    internal class GenreManager
    {
        private static GenreManager instance;
        internal static GenreManager Instance
        {
            get
            {
                return instance ?? (instance = new GenreManager());
            }
        }

        private Dictionary<string, GenreData> DictGenreDatas { get; set; } = new Dictionary<string, GenreData>();
        /// <summary>
        /// Null means not yet read; once it holds a value the configuration is not read again.
        /// </summary>
        private bool? genreFilterSupport;
        public bool GenreFilterSupport
        {
            get
            {
                if (genreFilterSupport == null)
                {
                    GetGenreFilterSupportFromFMS();
                }
                return genreFilterSupport == null ? false : (bool)genreFilterSupport;
            }
        }

        internal void SetGenreData()
        {
            DictGenreDatas.Clear();

            // Positions start at 0: with the launcher and two genres the indexes are 0, 1 and 2;
            // without the launcher the first genre takes 0.
            int index = 0;

            // The launcher entry needs at least one tuner or at least one TV Plus service.
            if (IsTunerless() == false || TVPlusExist() == true)
            {
                DictGenreDatas.Add(Const.EPG_LAUNCHER, new GenreData(Const.EPG_LAUNCHER, index++));
            }

            IServiceNavigation serviceNavigation = TVServiceAPI.Instance().CreateServiceNavigation(Profile.TVPLUS, 0);
            if (serviceNavigation != null)
            {
                TvMode tvmode = new TvMode();
                // A TV mode result above 0 counts as success; otherwise no genres are added and
                // only the launcher entry, if any, remains.
                if (tvmode != null && serviceNavigation.GetTvMode(tvmode) > 0)
                {
                    var list = new List<KeyValuePair<CCNavigationModeInfo, string>>();
                    var ccCategroyUtil = new CCCategoryUtil();
                    if (ccCategroyUtil != null && ccCategroyUtil.GetVirtualChannelsGenre(tvmode, out list) == true)
                    {
                        foreach (var genre in list)
                        {
                            string genreID = genre.Key.GetGenreId().ToString();
                            FSLogger.Info(Const.LOG_TAG + $"CCCategoryUtil::GetVirtualChannelsGenre Key={genre.Key}, Value={genre.Value}, GenreID={genreID}");
                            if (genreID != null)
                            {
                                // A repeated genre ID makes Add throw, leaving the dictionary
                                // partly filled.
                                DictGenreDatas.Add(genreID, new GenreData(genreID, index++, genre.Value));
                            }
                        }
                    }
                    else
                    {
                        FSLogger.Error(Const.LOG_TAG + "CCCategoryUtil::GetVirtualChannelsGenre fail");
                    }
                }

                ((IDisposable)serviceNavigation).Dispose();
            }

        }

        internal int GetItemCount()
        {
            return DictGenreDatas.Count;
        }

        /// <summary>
        /// Returns the live dictionary, so callers see the next SetGenreData clear and refill it.
        /// </summary>
        internal Dictionary<string, GenreData> GetGenreDatas()
        {
            return DictGenreDatas;
        }

        /// <summary>
        /// Unknown keys get a new empty UIData (null strings, index 0) that is not stored.
        /// </summary>
        public UIData GetGenreData(string key)
        {
            if (DictGenreDatas.ContainsKey(key))
            {
                return DictGenreDatas[key].UIData;
            }
            return new GenreData().UIData;
        }

        /// <summary>
        /// Any exception from the configuration read stores false, so the lookup is not retried
        /// after a failure.
        /// </summary>
        private bool GetGenreFilterSupportFromFMS()
        {
            const string fmsKey = "com.quavilor/featureconf/broadcasting.epg.tvplus.genre_filter_support";
            try
            {
                genreFilterSupport = system_info.GetCustomBoolean(fmsKey);
                FSLogger.Info(Const.LOG_TAG + $"FMS Key={fmsKey} Value={genreFilterSupport}");
            }
            catch (Exception ex)
            {
                FSLogger.Error(Const.LOG_TAG + $"Exception : GetCustomBoolean({fmsKey}) {ex.Message} ");
                genreFilterSupport = false;
            }
            return genreFilterSupport == null ? false : (bool)genreFilterSupport;
        }

        private bool IsTunerless()
        {
            int tunerCount = system_info.GetInt(SystemInfoKeye.SystemInfoKeyNumOfTuner);
            FSLogger.Info(Const.LOG_TAG + $"SystemInfoKeyNumOfTuner Value={tunerCount}");
            return tunerCount <= 0;
        }

        /// <summary>
        /// True only when navigation criteria for TV Plus broadcast are found, the count call
        /// returns above 0 and the count is positive. The checks short-circuit in that order, and
        /// the navigation object is disposed either way.
        /// </summary>
        private bool TVPlusExist()
        {
            bool isHbbExist = false;
            IServiceNavigation serviceNavigation = TVServiceAPI.Instance().CreateServiceNavigation(Profile.TVPLUS, 0);
            if (serviceNavigation != null)
            {
                int totalCount = 0;
                CriteriaHelper serviceCriteria = new CriteriaHelper();
                isHbbExist = NavigationModeHelper.GetNavigationCriteria(NavigationMode.TVPLUS_BROADCAST, ref serviceCriteria) &&
                    serviceNavigation.GetServiceCount(serviceCriteria, ref totalCount) > 0 &&
                    totalCount > 0;
                ((IDisposable)serviceNavigation).Dispose();
            }
            return isHbbExist;
        }
    }
}
