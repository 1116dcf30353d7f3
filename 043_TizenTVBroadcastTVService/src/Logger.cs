using System.Runtime.InteropServices;

internal static class Interop
{
    internal static class Logger
    {

        /// <summary>
        /// The numbers are the priority values passed to dlog_print, so they must keep their
        /// values.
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
            // The message is passed as the format string, so any percent signs in it are read as
            // format directives.
            dlog_print((int)LogLevel.Debug, tag, debuglog, null);
        }

        public static void Info(string debuglog)
        {
            dlog_print((int)LogLevel.Info, tag, debuglog, null);
        }

        public static void Warning(string debuglog)
        {
            dlog_print((int)LogLevel.Warning, tag, debuglog, null);
        }

        public static void Error(string debuglog)
        {
            dlog_print((int)LogLevel.Error, tag, debuglog, null);
        }

        public static void Fatal(string debuglog)
        {
            dlog_print((int)LogLevel.Fatal, tag, debuglog, null);
        }
    }
}
