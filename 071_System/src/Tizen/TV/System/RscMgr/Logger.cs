namespace Tizen.TV.System.RscMgr
{
    /// <summary>
    /// The resource manager's log: every message goes under its own tag, with the caller file,
    /// member and line filled in by the compiler.
    /// </summary>
    internal class Logger
    {
        private const string LogTag = "RSC_MANAGER_API_CS";

        public static void Info(string log, [global::System.Runtime.CompilerServices.CallerFilePath] string file = null, [global::System.Runtime.CompilerServices.CallerMemberName] string member = null, [global::System.Runtime.CompilerServices.CallerLineNumber] int line = 0)
        {
            InternalLog.Info(LogTag, log, file, member, line);
        }
    }
}
