using System;
using System.Runtime.CompilerServices;
using System.Threading;

namespace Tizen.TV.NUI
{
    /// <summary>Log levels of ITNLog.</summary>
    public enum LogLevel
    {
        Debug,
        Information,
        Warning,
        Error,
        Performance,
    }

    /// <summary>A log printer of TV NUI.</summary>
    public interface ITNLog
    {
        void Print(LogLevel level, string logLevelString, string s, string memberName, string filePath, int lineNumber, int threadId, long time);
    }

    /// <summary>The TV NUI log: D/I/W/E lines through the printer (the system log by default).</summary>
    public static class TNLog
    {
        /// <summary>The printer in use.</summary>
        public static ITNLog Logger { get; set; } = new DlogLogger("TV.NUI");

        public static void D(string message, string tag = null, [CallerMemberName] string member = "", [CallerFilePath] string file = "", [CallerLineNumber] int line = 0)
            => Print(LogLevel.Debug, "D", message, member, file, line);

        public static void I(string message, string tag = null, [CallerMemberName] string member = "", [CallerFilePath] string file = "", [CallerLineNumber] int line = 0)
            => Print(LogLevel.Information, "I", message, member, file, line);

        public static void W(string message, string tag = null, [CallerMemberName] string member = "", [CallerFilePath] string file = "", [CallerLineNumber] int line = 0)
            => Print(LogLevel.Warning, "W", message, member, file, line);

        public static void E(string message, string tag = null, [CallerMemberName] string member = "", [CallerFilePath] string file = "", [CallerLineNumber] int line = 0)
            => Print(LogLevel.Error, "E", message, member, file, line);

        private static void Print(LogLevel level, string levelText, string message, string member, string file, int line)
        {
            Logger?.Print(level, levelText, message ?? "", member, file, line, Thread.CurrentThread.ManagedThreadId, DateTime.Now.Ticks);
        }
    }
}
