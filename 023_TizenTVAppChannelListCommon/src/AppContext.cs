namespace Tizen.TV.App.ChannelList.Common
{
    /// <summary>
    /// Which app uses the common library (its app id), and the optional behaviours (features) that app turns on.
    /// Declared here so that the name wins over System.AppContext.
    /// </summary>
    public class AppContext
    {
        public enum Feature
        {
            /// <summary>List every favourite slot as a tab, also the empty ones.</summary>
            GetAllFavCategories,
            /// <summary>Also list channels the user deleted (they can be restored).</summary>
            ShowDeletedChannels,
        }

        public string appName;

        public AppContext(string appName)
        {
            this.appName = appName;
        }

        public static explicit operator AppContext(string appName) => new AppContext(appName);
    }
}
