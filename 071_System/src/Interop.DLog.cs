/*
 * Binds the dlog print call and its priority levels, so managed code can write log lines from
 * byte-string pointers.
 */
using System.Runtime.InteropServices;

internal partial class Interop
{
    internal static partial class Dlog
    {
        /// <summary>
        /// Values are numbered by position, from 0 for DLOG_UNKNOWN through 9 for DLOG_PRIO_MAX.
        /// </summary>
        internal enum LogPriority : int
        {
            DLOG_UNKNOWN,
            DLOG_DEFAULT,
            DLOG_VERBOSE,
            DLOG_DEBUG,
            DLOG_INFO,
            DLOG_WARN,
            DLOG_ERROR,
            DLOG_FATAL,
            DLOG_SILENT,
            DLOG_PRIO_MAX
        }

        [DllImport(Libraries.Dlog, EntryPoint = "__dlog_print_force", CallingConvention = CallingConvention.Cdecl)]
        internal static extern unsafe int Print(LogPriority prio, byte* tag, byte* fmt, byte* msg);

        /// <summary>
        /// Uses the same entry point as the shorter overload, adding source file, function and line
        /// arguments before the message.
        /// </summary>
        [DllImport(Libraries.Dlog, EntryPoint = "__dlog_print_force", CallingConvention = CallingConvention.Cdecl)]
        internal static extern unsafe int Print(LogPriority prio, byte* tag, byte* fmt, byte* file, byte* func, int line, byte* msg);
    }
}
