/*
 * Adapts FSLogger.IInternalLogger to the platform's InternalLog under one fixed tag. Each LogEvent
 * has its level mapped to a Debug, Info, Warn or Error call, and its function, file and line are
 * passed along.
 */
using System.Diagnostics;

namespace Tizen.TV.Service.CoBA.Common
{
    internal class DlogLogger : FSLogger.IInternalLogger
    {
        public DlogLogger(string tag)
        {
            this.tag = tag;
        }

        public void Print(FSLogger.LogEvent ev)
        {
            string outstr = ev?.s;
            // A null event or a message that is empty or only whitespace is dropped without
            // output.
            if (string.IsNullOrWhiteSpace(outstr) == true)
            {
                return;
            }
            PrintLine(ev.level, tag, outstr, ev.func, ev.file, ev.line);
        }

        private void PrintLine(LogLevel level, string tag, string message, string member,
            string file, int line)
        {
            switch (level)
            {
                case LogLevel.DBG:
                    InternalLog.Debug(tag, message, file, member, line);
                    break;
                case LogLevel.ERR:
                    InternalLog.Error(tag, message, file, member, line);
                    break;
                case LogLevel.WRN:
                    InternalLog.Warn(tag, message, file, member, line);
                    break;
                case LogLevel.INF:
                    InternalLog.Info(tag, message, file, member, line);
                    break;
                // CKT (the check-time level) and EXCEPTION both go to the error channel. Any level
                // not listed falls through to Debug.
                case LogLevel.CKT:
                    InternalLog.Error(tag, message, file, member, line);
                    break;
                case LogLevel.EXCEPTION:
                    InternalLog.Error(tag, message, file, member, line);
                    break;
                default:
                    InternalLog.Debug(tag, message, file, member, line);
                    break;
            }
        }

        private string tag;
    }
}
