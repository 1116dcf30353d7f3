// Stand-in for the platform's logging (dlog): each line goes to standard error as "L/TAG: message".
using System;
using System.Runtime.CompilerServices;

namespace Tizen
{
    public static class Log
    {
        internal static void Write(char level, string tag, string message, string file, string func, int line)
        {
            Console.Error.WriteLine($"{level}/{tag}: {func}({line}) > {message}");
        }

        public static void Verbose(string tag, string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0) => Write('V', tag, message, file, func, line);
        public static void Debug(string tag, string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0) => Write('D', tag, message, file, func, line);
        public static void Info(string tag, string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0) => Write('I', tag, message, file, func, line);
        public static void Warn(string tag, string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0) => Write('W', tag, message, file, func, line);
        public static void Error(string tag, string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0) => Write('E', tag, message, file, func, line);
        public static void Fatal(string tag, string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0) => Write('F', tag, message, file, func, line);
    }

    /// <summary>The platform's internal log: the same lines as Log.</summary>
    public static class InternalLog
    {
        public static void Verbose(string tag, string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0) => Log.Write('V', tag, message, file, func, line);
        public static void Debug(string tag, string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0) => Log.Write('D', tag, message, file, func, line);
        public static void Info(string tag, string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0) => Log.Write('I', tag, message, file, func, line);
        public static void Warn(string tag, string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0) => Log.Write('W', tag, message, file, func, line);
        public static void Error(string tag, string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0) => Log.Write('E', tag, message, file, func, line);
        public static void Fatal(string tag, string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0) => Log.Write('F', tag, message, file, func, line);
    }

    /// <summary>Stand-in for the platform's trace markers: written to standard error.</summary>
    public static class Tracer
    {
        public static void Begin(string label) => Console.Error.WriteLine($"T/begin: {label}");
        public static void End() => Console.Error.WriteLine("T/end");
        public static void TraceValue(int value, string label) => Console.Error.WriteLine($"T/value: {label}={value}");
    }
}
