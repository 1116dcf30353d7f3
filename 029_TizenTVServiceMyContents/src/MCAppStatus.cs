namespace Tizen.TV.Service.MyContents
{
    /// <summary>
    /// Singleton class to store about application's status
    /// </summary>
    public class MCAppStatus
    {
        /// <summary>
        /// The flags are plain auto-properties with no synchronization. Readers see whatever value
        /// was last written, from any caller.
        /// </summary>
        private static MCAppStatus instance = new MCAppStatus();

        /// <summary>
        /// Gets bound content music player app
        /// </summary>
        public bool IsContentMusicPlayerExist {
            get;
            set;
        } = false;

        /// <summary>
        /// Gets bound DMR music player app
        /// </summary>
        public bool IsDMRMusicPlayerExist {
            get;
            set;
        } = false;

        /// <summary>
        /// Gets bound music player(contents, DMR)
        /// </summary>
        public bool IsMusicPlayerAppExist {
            get;
            set;
        } = false;

        /// <summary>
        /// Gets bound SearchMusicPlayerExist
        /// </summary>
        public bool IsSearchMusicPlayerExist {
            get;
            set;
        } = false;

        /// <summary>
        /// Gets bound AV App
        /// </summary>
        public bool IsAVControlAppExist {
            get;
            set;
        } = false;

        /// <summary>
        /// Gets bound ContentBrowser App
        /// </summary>
        public bool IsContentBrowserExist {
            get;
            set;
        } = false;

        /// <summary>
        /// Private constructor for a singleton
        /// </summary>
        private MCAppStatus()
        {
        }

        /// <summary>
        /// Gets instance of MCAppStatus class
        /// </summary>
        /// <returns> Instance of MCAppStatus class </returns>
        public static MCAppStatus GetInstance()
        {
            return instance;
        }
    }
}
