using System.Runtime.CompilerServices;

namespace Com.Quavilor.TV.NotificationServiceApp
{
    /// <summary>
    /// The service's log lines (tag NOTIFICATION_SERVICE, with the caller's file, method and line) and the
    /// bool-to-index conversion of the payload type table.
    /// </summary>
    internal static class ComUtil
    {
        private const string LogTag = "NOTIFICATION_SERVICE";

        public static void LOGD(string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            Tizen.Log.Debug(LogTag, message, file, func, line);
        }

        public static void LOGI(string message = "", [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            Tizen.Log.Info(LogTag, message, file, func, line);
        }

        public static void LOGE(string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            Tizen.Log.Error(LogTag, message, file, func, line);
        }

        /// <summary>1 for true, 0 for false.</summary>
        public static int ToInt(bool value)
        {
            return value ? 1 : 0;
        }
    }
}
