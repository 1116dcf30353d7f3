/*
 * Sends log messages to the native dlog_print function in the library named by Library.dloglib,
 * tagged "ITVS", with one public method per priority level.
 */
using System.Runtime.InteropServices;

internal static class Interop
{
    internal static class Logger
    {

        /// <summary>
        /// The number behind each name is what dlog_print receives as the priority.
        /// </summary>
        private enum LogLevel
        {
            Verbose = 2,
            Debug = 3,
            Info = 4,
            Warning = 5,
            Error = 6,
            Fatal = 7
        };

        private const string tag = "ITVS";

        [DllImport(Tizen.TV.Broadcast.TVService.Library.Library.dloglib, EntryPoint = "dlog_print")]
        static extern int dlog_print(int prio, string tag, string fmt, string[] args);

        public static void Debug(string debuglog)
        {
            // The message is passed as the format string, so any percent signs in it are doubled
            // to be printed as written.
            dlog_print((int)LogLevel.Debug, tag, debuglog?.Replace("%", "%%"), null);
        }

        /// <summary>
        /// Uses the same escaping as Debug: "50% done" is sent as "50%% done" and printed as "50%
        /// done". A null message stays null.
        /// </summary>
        public static void Info(string debuglog)
        {
            dlog_print((int)LogLevel.Info, tag, debuglog?.Replace("%", "%%"), null);
        }

        public static void Warning(string debuglog)
        {
            dlog_print((int)LogLevel.Warning, tag, debuglog?.Replace("%", "%%"), null);
        }

        public static void Error(string debuglog)
        {
            dlog_print((int)LogLevel.Error, tag, debuglog?.Replace("%", "%%"), null);
        }

        public static void Fatal(string debuglog)
        {
            dlog_print((int)LogLevel.Fatal, tag, debuglog?.Replace("%", "%%"), null);
        }
    }
}
