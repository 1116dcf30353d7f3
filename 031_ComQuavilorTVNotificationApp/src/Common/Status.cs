namespace Com.Quavilor.TV.NotificationApp.Common
{
    /// <summary>
    /// Life state of a NotificationView: Created between Create and Destroy, Destroyed otherwise.
    /// </summary>
    public enum InstanceState
    {
        Destroyed = 0,
        Created = 1,
    }

    /// <summary>
    /// The app states the views set on AppStatus.CurrentStatus, by the names the views use.
    /// </summary>
    public static class Status
    {
        public const int Destroyed = AppStatus.StatusValue.None;
        public const int Destroying = AppStatus.StatusValue.None;
        public const int Banner = AppStatus.StatusValue.Banner;
        public const int NotificationCenter = AppStatus.StatusValue.Center;
        public const int Setting = AppStatus.StatusValue.Setting;
    }
}
