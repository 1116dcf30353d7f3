using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;

namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>
    /// The CoBA log facade. Every call becomes one LogEvent handed to the registered back ends
    /// (DlogLogger always, FileLogger when Initialize names a file, HWLogger) and to the loggers
    /// registered with RegisterLogger.
    /// The C forms take a format with the placeholders %d1..%d5 (long), %s1..%s5 (string) and
    /// %f1..%f5 (double); an argument left at its default (9999999 or null) is not used.
    /// The short positional forms (fmt, a1, a2 ...) put each argument, by its type, into the next
    /// free d, f or s slot (a "{0}" format is filled by string.Format), so "%s1 / %d1" with (name, count) reads as written.
    /// </summary>
    public static partial class FSLogger
    {
        public const int MAX_STR_BUFFER = 1024;
        /// <summary>Value of an unused numeric placeholder argument.</summary>
        public const long UNUSED = 9999999;
        public const double UNUSED_F = 9999999.0;
        /// <summary>"All longs unused": the setting components pass it where a call gives no long arguments
        /// (FSLogger.DebugC("... %s1", AL, text)); it is the unused value, so no %d placeholder takes it.</summary>
        public const long AL = UNUSED;
        /// <summary>Folder of the system's temporary dump files that the exception report lists.</summary>
        public static string SSM_PATH = "/var/tmp";
        public static string TAG = "CoBA";
        /// <summary>Kernel uptime in microseconds when logging started (set by InitTime).</summary>
        public static long dloginittime = 0;

        /// <summary>A log back end: gets every event.</summary>
        public interface IInternalLogger
        {
            void Print(LogEvent ev);
        }

        /// <summary>A module that adds its state to the report written when an exception is logged.</summary>
        public interface IExceptionLog
        {
            string DebugInfo(ref StreamWriter writer);
        }

        /// <summary>An observer of every log line (e.g. the develop-mode callstack popup).</summary>
        public interface ILogger
        {
            void Print(LogLevel level, string tag, string message, string member, string file, int line, int threadId, long time);
        }

        public class LogEvent
        {
            public string s;
            public string tag;
            public LogLevel level;
            public string func;
            public string file;
            public int line;
            public long time;
            public int threadId;
        }

        /// <summary>Ends the positional argument list so that a string argument never lands in the caller-info parameters.</summary>
        public struct ArgEnd { }

        private static readonly object sync = new object();
        private static List<IInternalLogger> backEnds = new List<IInternalLogger> { new DlogLogger(TAG) };
        private static readonly List<ILogger> loggers = new List<ILogger>();
        private static readonly List<IExceptionLog> exceptionLogs = new List<IExceptionLog>();
        private static readonly ConcurrentDictionary<int, long> lastTime = new ConcurrentDictionary<int, long>();
        private static readonly Queue<string> latest = new Queue<string>();
        private const int LATEST_MAX = 2000;
        private static readonly Stopwatch clock = Stopwatch.StartNew();
        private static string packageName = "";
        private static string ownerEmail = "";

        /// <summary>Sets package, tag, log file and owner; the back ends are made anew.</summary>
        public static void Initialize(string pkg, string tag, string path = "", string email = "")
        {
            new InitTime();
            packageName = pkg ?? "";
            ownerEmail = email ?? "";
            if (string.IsNullOrEmpty(tag) == false)
            {
                TAG = tag;
            }
            var list = new List<IInternalLogger> { new DlogLogger(TAG), new HWLogger() };
            if (string.IsNullOrEmpty(path) == false)
            {
                list.Add(new FileLogger(path));
            }
            lock (sync)
            {
                backEnds = list;
            }
        }

        public static void SetLogTag(string tag)
        {
            lock (sync)
            {
                TAG = tag;
                var list = new List<IInternalLogger>(backEnds);
                list.RemoveAll(b => b is DlogLogger);
                list.Insert(0, new DlogLogger(tag));
                backEnds = list;
            }
        }

        public static string PackageName() => packageName;
        public static string OwnerEmail() => ownerEmail;

        /// <summary>Microseconds since boot (as far as known) — the unit all time checks use.</summary>
        public static long CurrentTime() => dloginittime + clock.Elapsed.Ticks / (TimeSpan.TicksPerMillisecond / 1000);

        /// <summary>Seconds since 1970 (UTC).</summary>
        public static long CurrentUTCLong() => DateTimeOffset.UtcNow.ToUnixTimeSeconds();

        /// <summary>CurrentTime of the last line the thread logged (0 if none).</summary>
        public static long LastTime(int managedThreadId) => lastTime.TryGetValue(managedThreadId, out long t) ? t : 0;

        public static string StackTrace => Environment.StackTrace;

        public static string GetEnumName(object value) => value?.ToString() ?? "null";
        public static string GetEnumName(this Enum value) => value?.ToString() ?? "null";

        public static void RegisterLogger(ILogger logger) { lock (loggers) { if (!loggers.Contains(logger)) loggers.Add(logger); } }
        public static void UnregisterLogger(ILogger logger) { lock (loggers) { loggers.Remove(logger); } }
        public static void RegisterException(IExceptionLog log) { lock (exceptionLogs) { if (!exceptionLogs.Contains(log)) exceptionLogs.Add(log); } }
        public static void UnregisterException(IExceptionLog log) { lock (exceptionLogs) { exceptionLogs.Remove(log); } }

        /// <summary>Writes the last <paramref name="lines"/> log lines to <paramref name="path"/>.</summary>
        public static void SaveLatestLog(string path, int lines)
        {
            string[] copy;
            lock (latest)
            {
                copy = latest.ToArray();
            }
            int from = Math.Max(0, copy.Length - lines);
            try
            {
                File.WriteAllLines(path, copy[from..]);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                InternalLog.Error(TAG, "SaveLatestLog failed: " + e.Message);
            }
        }

        /// <summary>Ends file logging: back ends other than dlog are dropped.</summary>
        public static void Finish()
        {
            lock (sync)
            {
                backEnds = new List<IInternalLogger> { new DlogLogger(TAG) };
            }
        }

        // ---------------------------------------------------------------- C forms (placeholders)
        public static void DebugC(string fmt = "", long d1 = UNUSED, long d2 = UNUSED, long d3 = UNUSED, long d4 = UNUSED, long d5 = UNUSED,
            string s1 = null, string s2 = null, string s3 = null, string s4 = null, string s5 = null,
            double f1 = UNUSED_F, double f2 = UNUSED_F, double f3 = UNUSED_F, double f4 = UNUSED_F, double f5 = UNUSED_F,
            [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
            => Write(LogLevel.DBG, Place(fmt, new[] { d1, d2, d3, d4, d5 }, new[] { s1, s2, s3, s4, s5 }, new[] { f1, f2, f3, f4, f5 }), memberName, sourceFilePath, sourceLineNumber);

        public static void InfoC(string fmt = "", long d1 = UNUSED, long d2 = UNUSED, long d3 = UNUSED, long d4 = UNUSED, long d5 = UNUSED,
            string s1 = null, string s2 = null, string s3 = null, string s4 = null, string s5 = null,
            double f1 = UNUSED_F, double f2 = UNUSED_F, double f3 = UNUSED_F, double f4 = UNUSED_F, double f5 = UNUSED_F,
            [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
            => Write(LogLevel.INF, Place(fmt, new[] { d1, d2, d3, d4, d5 }, new[] { s1, s2, s3, s4, s5 }, new[] { f1, f2, f3, f4, f5 }), memberName, sourceFilePath, sourceLineNumber);

        public static bool ErrorC(string fmt = "", long d1 = UNUSED, long d2 = UNUSED, long d3 = UNUSED, long d4 = UNUSED, long d5 = UNUSED,
            string s1 = null, string s2 = null, string s3 = null, string s4 = null, string s5 = null,
            double f1 = UNUSED_F, double f2 = UNUSED_F, double f3 = UNUSED_F, double f4 = UNUSED_F, double f5 = UNUSED_F,
            [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
            => Logged(LogLevel.ERR, Place(fmt, new[] { d1, d2, d3, d4, d5 }, new[] { s1, s2, s3, s4, s5 }, new[] { f1, f2, f3, f4, f5 }), memberName, sourceFilePath, sourceLineNumber);

        public static void WarningC(string fmt = "", long d1 = UNUSED, long d2 = UNUSED, long d3 = UNUSED, long d4 = UNUSED, long d5 = UNUSED,
            string s1 = null, string s2 = null, string s3 = null, string s4 = null, string s5 = null,
            double f1 = UNUSED_F, double f2 = UNUSED_F, double f3 = UNUSED_F, double f4 = UNUSED_F, double f5 = UNUSED_F,
            [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
            => Write(LogLevel.WRN, Place(fmt, new[] { d1, d2, d3, d4, d5 }, new[] { s1, s2, s3, s4, s5 }, new[] { f1, f2, f3, f4, f5 }), memberName, sourceFilePath, sourceLineNumber);

        public static void CheckTimeC(string fmt = "", long d1 = UNUSED, long d2 = UNUSED, long d3 = UNUSED, long d4 = UNUSED, long d5 = UNUSED,
            string s1 = null, string s2 = null, string s3 = null, string s4 = null, string s5 = null,
            double f1 = UNUSED_F, double f2 = UNUSED_F, double f3 = UNUSED_F, double f4 = UNUSED_F, double f5 = UNUSED_F,
            [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
            => Write(LogLevel.CKT, Place(fmt, new[] { d1, d2, d3, d4, d5 }, new[] { s1, s2, s3, s4, s5 }, new[] { f1, f2, f3, f4, f5 }), memberName, sourceFilePath, sourceLineNumber);

        // ---------------------------------------------------------------- plain forms
        public static void Debug(string s, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) => Write(LogLevel.DBG, s, memberName, sourceFilePath, sourceLineNumber);
        public static void Info(string s, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) => Write(LogLevel.INF, s, memberName, sourceFilePath, sourceLineNumber);
        public static bool Error(string s, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) => Logged(LogLevel.ERR, s, memberName, sourceFilePath, sourceLineNumber);
        public static void CheckTime(string s, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) => Write(LogLevel.CKT, s, memberName, sourceFilePath, sourceLineNumber);
        public static void Trace(string s, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) => Write(LogLevel.DBG, s, memberName, sourceFilePath, sourceLineNumber);

        public static bool Error(Exception e, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) => Logged(LogLevel.ERR, e?.ToString(), memberName, sourceFilePath, sourceLineNumber);

        /// <summary>Logs the exception, then the state of every module registered with RegisterException.</summary>
        public static void Exception(Exception e, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0, object detail = null)
        {
            Write(LogLevel.EXCEPTION, (e?.ToString() ?? "null exception") + (detail != null ? " " + detail : ""), memberName, sourceFilePath, sourceLineNumber);
            IExceptionLog[] logs;
            lock (exceptionLogs)
            {
                logs = exceptionLogs.ToArray();
            }
            foreach (var log in logs)
            {
                try
                {
                    using (var ms = new MemoryStream())
                    {
                        var writer = new StreamWriter(ms);
                        string info = log.DebugInfo(ref writer);
                        writer.Flush();
                        string text = Encoding.UTF8.GetString(ms.ToArray()) + info;
                        if (string.IsNullOrWhiteSpace(text) == false)
                        {
                            Write(LogLevel.EXCEPTION, text, memberName, sourceFilePath, sourceLineNumber);
                        }
                    }
                }
                catch (Exception ex)
                {
                    InternalLog.Error(TAG, "DebugInfo failed: " + ex.Message);
                }
            }
        }

        public static void Assert(bool condition, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
        {
            if (condition == false)
            {
                Write(LogLevel.ERR, "Assertion failed\n" + StackTrace, memberName, sourceFilePath, sourceLineNumber);
            }
        }

        // ---------------------------------------------------------------- positional forms
        public static void DebugC(string fmt, object a1, ArgEnd _ = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) => Write(LogLevel.DBG, PlaceArgs(fmt, a1), memberName, sourceFilePath, sourceLineNumber);
        public static void DebugC(string fmt, object a1, object a2, ArgEnd _ = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) => Write(LogLevel.DBG, PlaceArgs(fmt, a1, a2), memberName, sourceFilePath, sourceLineNumber);
        public static void DebugC(string fmt, object a1, object a2, object a3, ArgEnd _ = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) => Write(LogLevel.DBG, PlaceArgs(fmt, a1, a2, a3), memberName, sourceFilePath, sourceLineNumber);
        public static void DebugC(string fmt, object a1, object a2, object a3, object a4, ArgEnd _ = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) => Write(LogLevel.DBG, PlaceArgs(fmt, a1, a2, a3, a4), memberName, sourceFilePath, sourceLineNumber);
        public static void DebugC(string fmt, object a1, object a2, object a3, object a4, object a5, ArgEnd _ = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) => Write(LogLevel.DBG, PlaceArgs(fmt, a1, a2, a3, a4, a5), memberName, sourceFilePath, sourceLineNumber);
        public static void DebugC(string fmt, object a1, object a2, object a3, object a4, object a5, object a6, ArgEnd _ = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) => Write(LogLevel.DBG, PlaceArgs(fmt, a1, a2, a3, a4, a5, a6), memberName, sourceFilePath, sourceLineNumber);
        public static void InfoC(string fmt, object a1, ArgEnd _ = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) => Write(LogLevel.INF, PlaceArgs(fmt, a1), memberName, sourceFilePath, sourceLineNumber);
        public static void InfoC(string fmt, object a1, object a2, ArgEnd _ = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) => Write(LogLevel.INF, PlaceArgs(fmt, a1, a2), memberName, sourceFilePath, sourceLineNumber);
        public static void InfoC(string fmt, object a1, object a2, object a3, ArgEnd _ = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) => Write(LogLevel.INF, PlaceArgs(fmt, a1, a2, a3), memberName, sourceFilePath, sourceLineNumber);
        public static void InfoC(string fmt, object a1, object a2, object a3, object a4, ArgEnd _ = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) => Write(LogLevel.INF, PlaceArgs(fmt, a1, a2, a3, a4), memberName, sourceFilePath, sourceLineNumber);
        public static void InfoC(string fmt, object a1, object a2, object a3, object a4, object a5, ArgEnd _ = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) => Write(LogLevel.INF, PlaceArgs(fmt, a1, a2, a3, a4, a5), memberName, sourceFilePath, sourceLineNumber);
        public static void InfoC(string fmt, object a1, object a2, object a3, object a4, object a5, object a6, ArgEnd _ = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) => Write(LogLevel.INF, PlaceArgs(fmt, a1, a2, a3, a4, a5, a6), memberName, sourceFilePath, sourceLineNumber);
        public static bool ErrorC(string fmt, object a1, ArgEnd _ = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) => Logged(LogLevel.ERR, PlaceArgs(fmt, a1), memberName, sourceFilePath, sourceLineNumber);
        public static bool ErrorC(string fmt, object a1, object a2, ArgEnd _ = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) => Logged(LogLevel.ERR, PlaceArgs(fmt, a1, a2), memberName, sourceFilePath, sourceLineNumber);
        public static bool ErrorC(string fmt, object a1, object a2, object a3, ArgEnd _ = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) => Logged(LogLevel.ERR, PlaceArgs(fmt, a1, a2, a3), memberName, sourceFilePath, sourceLineNumber);
        public static void ErrorC(string fmt, object a1, object a2, object a3, object a4, ArgEnd _ = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) => Write(LogLevel.ERR, PlaceArgs(fmt, a1, a2, a3, a4), memberName, sourceFilePath, sourceLineNumber);
        public static void ErrorC(string fmt, object a1, object a2, object a3, object a4, object a5, ArgEnd _ = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) => Write(LogLevel.ERR, PlaceArgs(fmt, a1, a2, a3, a4, a5), memberName, sourceFilePath, sourceLineNumber);
        public static void ErrorC(string fmt, object a1, object a2, object a3, object a4, object a5, object a6, ArgEnd _ = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) => Write(LogLevel.ERR, PlaceArgs(fmt, a1, a2, a3, a4, a5, a6), memberName, sourceFilePath, sourceLineNumber);
        public static void WarningC(string fmt, object a1, ArgEnd _ = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) => Write(LogLevel.WRN, PlaceArgs(fmt, a1), memberName, sourceFilePath, sourceLineNumber);
        public static void CheckTimeC(string fmt, object a1, ArgEnd _ = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) => Write(LogLevel.CKT, PlaceArgs(fmt, a1), memberName, sourceFilePath, sourceLineNumber);

        public static void Debug(string fmt, object a1, ArgEnd _ = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) => Write(LogLevel.DBG, FormatArgs(fmt, a1), memberName, sourceFilePath, sourceLineNumber);
        public static void Debug(string fmt, object a1, object a2, ArgEnd _ = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) => Write(LogLevel.DBG, FormatArgs(fmt, a1, a2), memberName, sourceFilePath, sourceLineNumber);
        public static void Debug(string fmt, object a1, object a2, object a3, ArgEnd _ = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) => Write(LogLevel.DBG, FormatArgs(fmt, a1, a2, a3), memberName, sourceFilePath, sourceLineNumber);
        public static void Debug(string fmt, object a1, object a2, object a3, object a4, ArgEnd _ = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) => Write(LogLevel.DBG, FormatArgs(fmt, a1, a2, a3, a4), memberName, sourceFilePath, sourceLineNumber);
        public static void Info(string fmt, object a1, ArgEnd _ = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) => Write(LogLevel.INF, FormatArgs(fmt, a1), memberName, sourceFilePath, sourceLineNumber);
        public static void Info(string fmt, object a1, object a2, ArgEnd _ = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) => Write(LogLevel.INF, FormatArgs(fmt, a1, a2), memberName, sourceFilePath, sourceLineNumber);
        public static void Info(string fmt, object a1, object a2, object a3, ArgEnd _ = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) => Write(LogLevel.INF, FormatArgs(fmt, a1, a2, a3), memberName, sourceFilePath, sourceLineNumber);
        public static void Info(string fmt, object a1, object a2, object a3, object a4, ArgEnd _ = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) => Write(LogLevel.INF, FormatArgs(fmt, a1, a2, a3, a4), memberName, sourceFilePath, sourceLineNumber);
        public static void Error(string fmt, object a1, ArgEnd _ = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) => Write(LogLevel.ERR, FormatArgs(fmt, a1), memberName, sourceFilePath, sourceLineNumber);
        public static void Error(string fmt, object a1, object a2, ArgEnd _ = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) => Write(LogLevel.ERR, FormatArgs(fmt, a1, a2), memberName, sourceFilePath, sourceLineNumber);
        public static void Error(string fmt, object a1, object a2, object a3, ArgEnd _ = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) => Write(LogLevel.ERR, FormatArgs(fmt, a1, a2, a3), memberName, sourceFilePath, sourceLineNumber);
        public static void Error(string fmt, object a1, object a2, object a3, object a4, ArgEnd _ = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) => Write(LogLevel.ERR, FormatArgs(fmt, a1, a2, a3, a4), memberName, sourceFilePath, sourceLineNumber);

        // ---------------------------------------------------------------- formatting
        /// <summary>Replaces %d1..%d5, %s1..%s5, %f1..%f5 (highest number first, so %d1 never eats %d10-like text).</summary>
        internal static string Place(string fmt, long[] d, string[] s, double[] f)
        {
            if (string.IsNullOrEmpty(fmt) || fmt.IndexOf('%') < 0)
            {
                return fmt ?? "";
            }
            var sb = new StringBuilder(fmt);
            for (int i = 4; i >= 0; i--)
            {
                string n = (i + 1).ToString();
                if (d[i] != UNUSED) sb.Replace("%d" + n, d[i].ToString());
                if (s[i] != null) sb.Replace("%s" + n, s[i]);
                if (f[i] != UNUSED_F) sb.Replace("%f" + n, f[i].ToString("0.######", global::System.Globalization.CultureInfo.InvariantCulture));
            }
            return sb.ToString();
        }

        /// <summary>Places positional arguments by type: integers and enums-as-numbers into d, floating values into f, the rest (as text) into s.</summary>
        internal static string PlaceArgs(string fmt, params object[] args)
        {
            if (fmt != null && fmt.Contains("{0"))
            {
                return FormatArgs(fmt, args);
            }
            var d = new long[] { UNUSED, UNUSED, UNUSED, UNUSED, UNUSED };
            var s = new string[5];
            var f = new double[] { UNUSED_F, UNUSED_F, UNUSED_F, UNUSED_F, UNUSED_F };
            int di = 0, si = 0, fi = 0;
            foreach (var a in args)
            {
                switch (a)
                {
                    case sbyte or byte or short or ushort or int or uint or long or ulong when di < 5:
                        d[di++] = Convert.ToInt64(a);
                        break;
                    case float or double or decimal when fi < 5:
                        f[fi++] = Convert.ToDouble(a);
                        break;
                    default:
                        if (si < 5) s[si++] = a?.ToString() ?? "null";
                        break;
                }
            }
            return Place(fmt, d, s, f);
        }

        /// <summary>"{0}" formats use string.Format; otherwise %-placeholders are filled in order of the arguments.</summary>
        internal static string FormatArgs(string fmt, params object[] args)
        {
            if (fmt == null)
            {
                return string.Join(" ", args);
            }
            if (fmt.Contains("{0"))
            {
                try
                {
                    return string.Format(fmt, args);
                }
                catch (FormatException)
                {
                    return fmt + " " + string.Join(" ", args);
                }
            }
            var sb = new StringBuilder();
            int next = 0;
            for (int i = 0; i < fmt.Length; i++)
            {
                if (fmt[i] == '%' && next < args.Length && i + 1 < fmt.Length && (char.IsDigit(fmt[i + 1]) || "sdf".IndexOf(fmt[i + 1]) >= 0))
                {
                    int j = i + 1;
                    if ("sdf".IndexOf(fmt[j]) >= 0) j++;
                    while (j < fmt.Length && char.IsDigit(fmt[j])) j++;
                    sb.Append(args[next++]?.ToString() ?? "null");
                    i = j - 1;
                }
                else
                {
                    sb.Append(fmt[i]);
                }
            }
            return sb.ToString();
        }

        private static void Write(LogLevel level, string s, string func, string file, int line)
        {
            var ev = new LogEvent
            {
                s = s ?? "",
                tag = TAG,
                level = level,
                func = func ?? "",
                file = file ?? "",
                line = line,
                time = CurrentTime(),
                threadId = Thread.CurrentThread.ManagedThreadId,
            };
            lastTime[ev.threadId] = ev.time;
            lock (latest)
            {
                latest.Enqueue($"{ev.time} T{ev.threadId} {ev.level} {ev.func}({ev.line}) {ev.s}");
                if (latest.Count > LATEST_MAX) latest.Dequeue();
            }
            List<IInternalLogger> ends = backEnds;
            foreach (var b in ends)
            {
                b.Print(ev);
            }
            ILogger[] obs;
            lock (loggers)
            {
                if (loggers.Count == 0) return;
                obs = loggers.ToArray();
            }
            foreach (var o in obs)
            {
                o.Print(level, ev.tag, ev.s, ev.func, ev.file, ev.line, ev.threadId, ev.time);
            }
        }

        public static void InfoC(string fmt, object a1, object a2, object a3, object a4, object a5, object a6, object a7, ArgEnd _ = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) => Write(LogLevel.INF, PlaceArgs(fmt, a1, a2, a3, a4, a5, a6, a7), memberName, sourceFilePath, sourceLineNumber);

        /// <summary>Info with five %d/%s placeholder arguments.</summary>
        public static void Info(string fmt, object a1, object a2, object a3, object a4, object a5, ArgEnd _ = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) => Write(LogLevel.INF, PlaceArgs(fmt, a1, a2, a3, a4, a5), memberName, sourceFilePath, sourceLineNumber);

        public static void Info() => Write(LogLevel.INF, "", "", "", 0);

        public static void Error() => Write(LogLevel.ERR, "", "", "", 0);

        public static void Trace(object o, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) => Write(LogLevel.DBG, o?.ToString(), memberName, sourceFilePath, sourceLineNumber);

        /// <summary>Writes the line and tells the caller it was handed to the log back ends (009 reads `_ = FSLogger.ErrorC(...)`).</summary>
        private static bool Logged(LogLevel level, string s, string func, string file, int line)
        {
            Write(level, s, func, file, line);
            return true;
        }

        /// <summary>Logs the calling member's name at debug level.</summary>
        public static void Debug(ArgEnd _ = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) => Write(LogLevel.DBG, "", memberName, sourceFilePath, sourceLineNumber);
    }
}
