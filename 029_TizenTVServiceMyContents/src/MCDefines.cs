namespace Tizen.TV.Service.MyContents
{
    /// <summary>Log constants: MC_LOG_PARAM is what callers pass as the log entry's source.</summary>
    public static class MCDefines
    {
        public const string MC_LOG_PARAM = "MyContents";
    }

    /// <summary>KPI event names (MCKpiLogger maps each to its event id).</summary>
    public static class MCKpiConstants
    {
        public const string SELECT_SORT = "SELECT_SORT";
    }

    /// <summary>
    /// Indexes of the filter and sort option lists: the recordings filter is the fifth entry
    /// (All, Videos, Photos, Music, Recorded) and the channel sort the third (Title, Date, Channel).
    /// </summary>
    public static class ContentViewProtcol
    {
        public enum FocusFilterType
        {
            FILTER_ALL = 0,
            FILTER_VIDEO = 1,
            FILTER_PHOTO = 2,
            FILTER_MUSIC = 3,
            FILTER_FAV_CH_RECORDED_WHILE_WATCH_TV = 4,
        }

        public enum FocusSortType
        {
            SORT_TITLE = 0,
            SORT_DATE = 1,
            SORT_CHANNEL = 2,
        }
    }
}
