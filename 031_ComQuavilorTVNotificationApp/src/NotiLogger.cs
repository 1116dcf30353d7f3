/*
 * Thin wrapper over Tizen InternalLog that writes every message under one fixed tag. The caller's
 * file, member and line are filled in automatically at each call site.
 */
using System.Runtime.CompilerServices;
using Tizen;

namespace Com.Quavilor.TV.NotificationApp
{
    class NotiLogger
    {
        public const string LOGTAG = "NOTIFICATION_UI_APP";

        /// <summary>
        /// Callers pass only the message. Leaving the other parameters at their defaults lets the
        /// caller attributes supply the location.
        /// </summary>
        public static void Debug(string log, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            InternalLog.Debug(LOGTAG, log, file, func, line);
        }

        public static void Info(string log, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            InternalLog.Info(LOGTAG, log, file, func, line);
        }

        public static void Warn(string log, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            InternalLog.Warn(LOGTAG, log, file, func, line);
        }

        public static void Error(string log, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            InternalLog.Error(LOGTAG, log, file, func, line);
        }
    }
}
