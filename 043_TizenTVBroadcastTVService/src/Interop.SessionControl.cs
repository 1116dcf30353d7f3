/*
 * Thin wrapper over the native session control calls: Open and Close, plus OpenDebugTrace and
 * CloseDebugTrace keyed by a trace id. Each method forwards to its native function and logs the
 * integer result at verbose level. It returns that result unchanged, so the caller decides what
 * counts as success.
 */
using System.Runtime.InteropServices;

namespace Tizen.TV.Broadcast.TVService
{
    internal class SessionControlBridge
    {
        internal enum ESessionControl_ProgLang
        {
            SESSION_CONTROL_PROG_LANG_INVALID = 0,
            SESSION_CONTROL_PROG_LANG_C = 1,
            SESSION_CONTROL_PROG_LANG_CS = 2,
        }

        /// <summary>
        /// Sequential layout, so the fields are marshaled to native code in declaration order.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct SessionControlDebugInfo
        {
            internal int mySize;
            internal string stackTraceStr;
            internal ESessionControl_ProgLang progLang;
        }

        [DllImport("libtvs-api-lite.so", EntryPoint = "SessionControl__Open")]
        private static extern int SessionControl__Open();

        [DllImport("libtvs-api-lite.so", EntryPoint = "SessionControl__Close")]
        private static extern int SessionControl__Close();

        [DllImport("libtvs-api-lite.so", EntryPoint = "SessionControl__OpenDebugTrace")]
        private static extern int SessionControl__OpenDebugTrace(long traceId, ref SessionControlDebugInfo info);

        [DllImport("libtvs-api-lite.so", EntryPoint = "SessionControl__CloseDebugTrace")]
        private static extern int SessionControl__CloseDebugTrace(long traceId);

        internal SessionControlBridge()
        {
        }

        internal int Open()
        {
            int rtn = SessionControl__Open();
            Logger.Verbose("SessionControl__Open() returned: rtn="+rtn);
            return rtn;
        }

        internal int Close()
        {
            int rtn = SessionControl__Close();
            Logger.Verbose("SessionControl__Close() returned: rtn="+rtn);
            return rtn;
        }

        internal int OpenDebugTrace(long traceId, string processName, string processId, string stackTrace)
        {
            SessionControlDebugInfo info;
            // The struct carries its own marshaled size in mySize, so the native side can check
            // which layout it received. It is passed by ref together with the stack trace text and
            // a tag marking the caller as C#.
            info.mySize = Marshal.SizeOf(typeof(SessionControlDebugInfo));
            info.stackTraceStr = stackTrace;
            info.progLang = ESessionControl_ProgLang.SESSION_CONTROL_PROG_LANG_CS;

            int rtn = SessionControl__OpenDebugTrace(traceId, ref info);
            Logger.Verbose("SessionControl__OpenDebugTrace() returned: rtn="+rtn);
            return rtn;
        }

        internal int CloseDebugTrace(long traceId)
        {
            int rtn = SessionControl__CloseDebugTrace(traceId);
            Logger.Verbose("SessionControl__CloseDebugTrace() returned: rtn="+rtn);
            return rtn;
        }
    }
}
