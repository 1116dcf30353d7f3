namespace Com.Quavilor.TV.CSFS.HomeSidebar
{
    /// <summary>
    /// The home side bar's ready marker: the side bar app writes this file once its database is ready.
    /// </summary>
    public static class HomeSidebarReady
    {
        public static readonly string dbReady = "/home/owner/apps_rw/com.quavilor.tv.home.sidebar/shared/trusted/db_ready";
    }
}
