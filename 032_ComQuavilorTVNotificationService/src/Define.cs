using Tizen.TV.System.Information;

namespace Com.Quavilor.TV.NotificationServiceApp
{
    /// <summary>
    /// The system settings keys of the notification reset: NotiResetKey is 0 when a reset of the
    /// notifications was asked for (the service sets it to 1 once done); NotiResetAction is cleared by it.
    /// </summary>
    internal static class Define
    {
        internal static class System
        {
            internal static class SettingKey
            {
                public const SystemSettingsKey NotiResetKey = (SystemSettingsKey)200;
                public const SystemSettingsKey NotiResetAction = (SystemSettingsKey)201;
            }
        }
    }
}
