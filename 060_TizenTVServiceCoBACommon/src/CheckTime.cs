/*
 * A scoped timer. A Stopwatch starts at construction and a BEGIN line is logged with the caller's
 * member, file and line. Check logs the elapsed microseconds and the time since the previous
 * Check. Dispose logs the total, at error level when it is large, and unregisters from
 * FSThreadWatchdog if the constructor registered. The three constructors differ only in extras:
 * hwclock 1 adds a CheckTimeC line, and checkdeadlock true adds watchdog registration.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace Tizen.TV.Service.CoBA.Common
{
    public partial class CheckTime : IDisposable
    {
        public CheckTime(string name = "",
            [CallerMemberName] string memberName = "",
            [CallerFilePath] string sourceFilePath = "",
            [CallerLineNumber] int sourceLineNumber = 0)
        {
            FSPrivilegeUtil.PrivilegeChecker();
            watch = Stopwatch.StartNew();
            FSLogger.DebugC("CheckTime BEGIN: %s1", s1: name, memberName: memberName, sourceFilePath: sourceFilePath, sourceLineNumber: sourceLineNumber);
            this.memberName = memberName;
            this.sourceFilePath = sourceFilePath;
            this.sourceLineNumber = sourceLineNumber;
            this.checkName = name;
        }

        /// <summary>
        /// Only hwclock equal to 1 emits the extra CheckTimeC record; any other value behaves like
        /// the first constructor.
        /// </summary>
        public CheckTime(int hwclock, string name,
            [CallerMemberName] string memberName = "",
            [CallerFilePath] string sourceFilePath = "",
            [CallerLineNumber] int sourceLineNumber = 0)
        {
            FSPrivilegeUtil.PrivilegeChecker();
            watch = Stopwatch.StartNew();
            if (hwclock == 1)
                FSLogger.CheckTimeC("%s1", s1: name);
            FSLogger.DebugC("CheckTime BEGIN: %s1", s1: name, memberName: memberName, sourceFilePath: sourceFilePath, sourceLineNumber: sourceLineNumber);
            this.memberName = memberName;
            this.sourceFilePath = sourceFilePath;
            this.sourceLineNumber = sourceLineNumber;
            this.checkName = name;
        }

        /// <summary>
        /// This is the only constructor that can set handle. With checkdeadlock false, Dispose
        /// skips Unregister.
        /// </summary>
        public CheckTime(string name, bool checkdeadlock,
            [CallerMemberName] string memberName = "",
            [CallerFilePath] string sourceFilePath = "",
            [CallerLineNumber] int sourceLineNumber = 0)
        {
            FSPrivilegeUtil.PrivilegeChecker();
            watch = Stopwatch.StartNew();
            FSLogger.DebugC("CheckTime BEGIN: %s1", s1: name, memberName: memberName, sourceFilePath: sourceFilePath, sourceLineNumber: sourceLineNumber);
            this.memberName = memberName;
            this.sourceFilePath = sourceFilePath;
            this.sourceLineNumber = sourceLineNumber;
            this.checkName = name;
            if (checkdeadlock)
            {
                handle = FSThreadWatchdog.GetInstance().Register(name, global::System.Threading.Thread.CurrentThread,
                    memberName, sourceFilePath, sourceLineNumber);
            }
        }

        /// <summary>
        /// Passes a null message, so the logged line has no "-- MSG" suffix.
        /// </summary>
        public void Check([CallerLineNumber] int sourceLineNumber = 0)
        {
            Check(null, sourceLineNumber);
        }
        public void Check(string message, [CallerLineNumber] int sourceLineNumber = 0)
        {
            // Integer nanoseconds per tick times elapsed ticks, divided by 1000, gives
            // microseconds. For example, Frequency 10,000,000 gives 100 ns per tick, so 50,000
            // ticks gives 50,000 * 100 / 1000 = 5000 µs.
            long current = 1000000000 / Stopwatch.Frequency * watch.ElapsedTicks / 1000;
            string outputmeg = "";
            if (string.IsNullOrEmpty(message) == false)
            {
                outputmeg = "-- MSG: " + message;
            }
            // %d2 is the gap since the last Check. prevtime starts at 0, so the first Check
            // reports the same value twice.
            FSLogger.DebugC("CheckTime CHECK: %s1 TIME:%d1 / %d2 %s2", current, current - prevtime,
                s1: checkName, s2: outputmeg, memberName: memberName, sourceFilePath: sourceFilePath, sourceLineNumber: sourceLineNumber);
            prevtime = current;
        }

        public void Dispose()
        {
            long current = 1000000000 / Stopwatch.Frequency * watch.ElapsedTicks / 1000;
            if (handle != null)
            {
                FSThreadWatchdog.GetInstance().Unregister(handle);
            }
            // 10,000,000 µs is 10 seconds. Longer scopes are logged as errors and shorter ones as
            // debug.
            if (current > 10000000)
            {
                FSLogger.ErrorC("CheckTime END  : %s1 TIME:%d1 /", current, s1: checkName,
                    memberName: memberName, sourceFilePath: sourceFilePath, sourceLineNumber: sourceLineNumber);
            }
            else
            {
                FSLogger.DebugC("CheckTime END  : %s1 TIME:%d1 /", current, s1: checkName,
                    memberName: memberName, sourceFilePath: sourceFilePath, sourceLineNumber: sourceLineNumber);
            }
            GC.SuppressFinalize(this);
        }
        private Stopwatch watch;
        private string memberName;
        private string sourceFilePath;
        private int sourceLineNumber;
        private string checkName = "";
        private FSThreadWatchdog.CallObject handle = null;
        private long prevtime = 0;
    }
}
