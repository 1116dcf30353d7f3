/*
 * Routes the app's log messages to the TV InternalLog under one tag. Each level method forwards
 * its text together with the file, member and line of the call, which the compiler fills in at
 * each call site. Two properties instead walk the stack at run time to name a caller's file and
 * method. A nested helper formats a call site as file and line.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Tizen.TV.Logger;
using Tizen.TV.Multimedia.ContentService;

namespace Tizen.TV.Service.MyContents
{
    public static class MCLogger
    {
        /// <summary>
        /// Shared by every method, so all entries from this app appear under one tag.
        /// </summary>
        private static string mycontentLogTag = "MYCONTENTS";

        /// <summary>Source file of the caller's caller (what callers pass as the entry's file).</summary>
        public static string AssemblyFilePath => new StackFrame(1, true).GetFileName() ?? "";

        /// <summary>Method name of the caller (what callers pass as the entry's member).</summary>
        public static string MethodName => new StackFrame(1).GetMethod()?.Name ?? "";

        /// <summary>
        /// Start and End add a fixed prefix and log at error level without file, member or line.
        /// </summary>
        public static void Start(string text)
        {
            InternalLog.Error(mycontentLogTag, "Start: " + text);
        }

        public static void End(string text)
        {
            InternalLog.Error(mycontentLogTag, "End: " + text);
        }

        /// <summary>
        /// The caller-info parameters are filled in at compile time from the call site, so callers
        /// pass only text. Passing them explicitly overrides that.
        /// </summary>
        public static void Log(string text = "",
           [CallerFilePath] string file = "",
           [CallerMemberName] string member = "",
           [CallerLineNumber] int line = 0)
        {
            InternalLog.Error(mycontentLogTag, text, file, member, line);
        }

        public static void D(string text = "",
            [CallerFilePath] string file = "",
            [CallerMemberName] string member = "",
            [CallerLineNumber] int line = 0)
        {
            InternalLog.Debug(mycontentLogTag, text, file, member, line);
        }

        public static void I(string text = "",
            [CallerFilePath] string file = "",
            [CallerMemberName] string member = "",
            [CallerLineNumber] int line = 0)
        {
            InternalLog.Info(mycontentLogTag, text, file, member, line);
        }

        public static void E(string text = "",
            [CallerFilePath] string file = "",
            [CallerMemberName] string member = "",
            [CallerLineNumber] int line = 0)
        {
            InternalLog.Error(mycontentLogTag, text, file, member, line);
        }

        public static void F(string text = "",
            [CallerFilePath] string file = "",
            [CallerMemberName] string member = "",
            [CallerLineNumber] int line = 0)
        {
            InternalLog.Fatal(mycontentLogTag, text, file, member, line);
        }

        public static void V(string text = "",
            [CallerFilePath] string file = "",
            [CallerMemberName] string member = "",
            [CallerLineNumber] int line = 0)
        {
            InternalLog.Verbose(mycontentLogTag, text, file, member, line);
        }

        public static void W(string text = "",
            [CallerFilePath] string file = "",
            [CallerMemberName] string member = "",
            [CallerLineNumber] int line = 0)
        {
            InternalLog.Warn(mycontentLogTag, text, file, member, line);
        }
    
        /// <summary>
        /// The logger form of another revision, Tizen.Log.Debug.SourceInfo(): the caller's file and line,
        /// passed to E/I as the entry's file.
        /// </summary>
        public static class Revision
        {
            public static class Log
            {
                public static class Debug
                {
                    public static string SourceInfo([CallerFilePath] string file = "", [CallerLineNumber] int line = 0) => file + ":" + line;
                }
            }
        }
    }
}
