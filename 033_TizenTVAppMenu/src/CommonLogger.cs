/*
 * Writes entry and exit log lines through FSLogger.InfoC for whichever method calls Start or End.
 * The caller-info attributes make the compiler fill in the calling member, source file and line,
 * so callers pass no arguments; the two methods differ only in the Start or End suffix of the
 * message.
 */
using Tizen.TV.Service.CoBA.Common;
using System;
using System.Runtime.CompilerServices;

namespace Tizen.TV.App.Menu
{
    public static class CommonLogger
    {
        /// <summary>
        /// FSLogger 日志打印 进入函数
        /// </summary>
        /// <param name="memberName"></param>
        /// <param name="lineNumber"></param>
        /// <param name="file"></param>
        public static void Start([CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = 0, [CallerFilePath] String file = "")
        {
            // The member name, file and line go both into the message text and into the trailing
            // arguments; the other arguments are fixed values shared with End.
            FSLogger.InfoC(memberName + " Start ", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, null, null, null, null, null, 9.999999e+06, 9.999999e+06, 9.999999e+06, 9.999999e+06, 9.999999e+06, memberName, file, lineNumber);
        }

        /// <summary>
        /// FSLogger 日志打印 退出函数时打印
        /// </summary>
        /// <param name="memberName"></param>
        /// <param name="lineNumber"></param>
        /// <param name="file"></param>
        public static void End([CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = 0, [CallerFilePath] string file = "")
        {
            FSLogger.InfoC(memberName + " End ", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, null, null, null, null, null, 9.999999e+06, 9.999999e+06, 9.999999e+06, 9.999999e+06, 9.999999e+06, memberName, file, lineNumber);
        }
    }
}
