// Forms of the Common API that the settings menu (033) calls: the C-form log with seven arguments, Info with five
// placeholder arguments, the logger called on a string ("text".InfoC()), and the menu cache's ready-flag file.
using System.Runtime.CompilerServices;

namespace Tizen.TV.Service.CoBA.Common
{
    public static partial class FSLogger
    {
        public static void InfoC(string fmt, object a1, object a2, object a3, object a4, object a5, object a6, object a7, ArgEnd _ = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) => Write(LogLevel.INF, PlaceArgs(fmt, a1, a2, a3, a4, a5, a6, a7), memberName, sourceFilePath, sourceLineNumber);

        /// <summary>Info with five %d/%s placeholder arguments.</summary>
        public static void Info(string fmt, object a1, object a2, object a3, object a4, object a5, ArgEnd _ = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) => Write(LogLevel.INF, PlaceArgs(fmt, a1, a2, a3, a4, a5), memberName, sourceFilePath, sourceLineNumber);
    }

    /// <summary>The logger called on the text itself: "text".InfoC(), .Info(), .Debug().</summary>
    public static class FSLoggerStringExtension
    {
        public static void InfoC(this string text, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) => FSLogger.Info(text, memberName, sourceFilePath, sourceLineNumber);

        public static void Info(this string text, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) => FSLogger.Info(text, memberName, sourceFilePath, sourceLineNumber);

        public static void Debug(this string text, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) => FSLogger.Debug(text, memberName, sourceFilePath, sourceLineNumber);
    }

    /// <summary>Files of the settings menu's DB cache that other code checks: the flag written when the cache is complete.</summary>
    public static class ConfigFile
    {
        public static readonly string DB_READY_FLAG = DB.PATH_DATA + "menuDataCacheReady";
    }
}
