using System.Runtime.CompilerServices;

namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>The logger called on the text itself: "text".InfoC(), .Info(), .Debug().</summary>
    public static class FSLoggerStringExtension
    {
        public static void InfoC(this string text, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) => FSLogger.Info(text, memberName, sourceFilePath, sourceLineNumber);

        public static void Info(this string text, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) => FSLogger.Info(text, memberName, sourceFilePath, sourceLineNumber);

        public static void Debug(this string text, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) => FSLogger.Debug(text, memberName, sourceFilePath, sourceLineNumber);
    }
}
