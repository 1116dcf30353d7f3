/*
 * A scoped deadlock guard. Constructing it registers the current thread with the process-wide
 * FSThreadWatchdog under a name and the caller's member, file and line, then logs a BEGIN line.
 * Disposing it logs END and unregisters the handle, so wrapping a block in a using statement marks
 * that block as watched. SetWatchdogEvent passes a handler and count straight to the same watchdog
 * instance.
 */
using System;
using System.Runtime.CompilerServices;

namespace Tizen.TV.Service.CoBA.Common
{
    public partial class CheckDeadlock : IDisposable
    {
        private string member;
        private string source;
        private int line;
        private FSThreadWatchdog.CallObject handle = null;
        private string checkName = "";

        /// <summary>
        /// The caller attributes fill memberName, sourceFilePath and sourceLineNumber at the call
        /// site. The handle returned by Register is kept so Dispose can remove exactly this
        /// registration.
        /// </summary>
        public CheckDeadlock(string name,
        [CallerMemberName] string memberName = "",
            [CallerFilePath] string sourceFilePath = "",
            [CallerLineNumber] int sourceLineNumber = 0)
        {
            FSPrivilegeUtil.PrivilegeChecker();
            checkName = name;
            handle = FSThreadWatchdog.GetInstance().Register(name, global::System.Threading.Thread.CurrentThread,
                memberName, sourceFilePath, sourceLineNumber);
            member = memberName;
            source = sourceFilePath;
            line = sourceLineNumber;
            FSLogger.DebugC("CheckDeadlock BEGIN: %s1", s1: name, memberName: memberName, sourceFilePath: sourceFilePath, sourceLineNumber: sourceLineNumber);
        }
        public static void SetWatchdogEvent(IWatchdogHandler handler, int count)
        {
            FSLogger.DebugC("SetWatchdogEvent %d1", count);
            FSThreadWatchdog.GetInstance().SetWatchdogEvent(handler, count);
        }

        private bool disposedValue = false;
        /// <summary>
        /// disposedValue makes Unregister run at most once. A call with disposing false only sets
        /// the flag and touches no watchdog state.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    FSThreadWatchdog.GetInstance().Unregister(handle);
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            // The END line is written on every call, before the disposed check in Dispose(bool).
            FSLogger.DebugC("CheckDeadlock END  :%s1", s1: checkName, memberName: member, sourceFilePath: source, sourceLineNumber: line);
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
