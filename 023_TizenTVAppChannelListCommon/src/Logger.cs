using System.Runtime.CompilerServices;

namespace Tizen.TV.App.ChannelList
{
    /// <summary>
    /// Log of the channel-list apps (002, 003) and their common library. Declared in this namespace so that the
    /// bare name Logger binds here and not to the namespace Tizen.TV.Logger. Each line is tagged with the calling
    /// file, member and line and goes to the platform log.
    /// </summary>
    public static class Logger
    {
        public const string Tag = "CHANNEL_LIST";

        public static void Debug(string message = "", [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
            => Tizen.Log.Debug(Tag, message, file, func, line);

        public static void Info(string message = "", [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
            => Tizen.Log.Info(Tag, message, file, func, line);

        public static void Warning(string message = "", [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
            => Tizen.Log.Warn(Tag, message, file, func, line);

        public static void Error(string message = "", [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
            => Tizen.Log.Error(Tag, message, file, func, line);

        public static void Fatal(string message = "", [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
            => Tizen.Log.Fatal(Tag, message, file, func, line);

        /// <summary>Time marks of start-up and list loading, tagged apart so they can be filtered.</summary>
        public static void Performance(string message = "", [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
            => Tizen.Log.Info(Tag + "_PERF", message, file, func, line);
    }
}
