// Additions for the setup wizard (070), written against the names its calls use: a log line with no text (the
// wizard logs just where it is) and a trace of any object.
using System.Runtime.CompilerServices;

namespace Tizen.TV.Service.CoBA.Common
{
    public static partial class FSLogger
    {
        public static void Info() => Write(LogLevel.INF, "", "", "", 0);

        public static void Error() => Write(LogLevel.ERR, "", "", "", 0);

        public static void Trace(object o, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) => Write(LogLevel.DBG, o?.ToString(), memberName, sourceFilePath, sourceLineNumber);
    }
}
