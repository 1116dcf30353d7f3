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
}

namespace Com.Quavilor.TV.NotificationApp
{
    /// <summary>
    /// The app states the views set on AppStatus.CurrentStatus, by the names the views use.
    /// </summary>
    public static class Status
    {
        public const int Destroyed = AppStatus.StatusValue.None;
        public const int Destroying = AppStatus.StatusValue.None;
        public const int NotificationCenter = AppStatus.StatusValue.Center;
        public const int Setting = AppStatus.StatusValue.Setting;
    }

    public static partial class AppStatus
    {
        /// <summary>The same states by the names the voice and model code use.</summary>
        public static class Status
        {
            public const int BANNER_VIEW = StatusValue.Banner;
            public const int NotificationCenter = StatusValue.Center;
        }
    }
}
