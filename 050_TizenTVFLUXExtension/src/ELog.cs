/*
 * Supplies four static logging delegates (info, warning, debug and error) that forward to
 * Tizen.InternalLog under a shared default tag. The delegate type marks file, member and line as
 * caller-info parameters, so a call such as ELog.E("x") gets the caller's location filled in
 * automatically.
 */
using System.Runtime.CompilerServices;

namespace Tizen.TV.FLUX.Extension
{
    /// <summary>
    /// 사용법 : ELog.E("EXCEPTION!!!");
    /// Debug  ELog.D("DEBUG~~~~");
    /// Warning ELog.W("Warning~~~~");
    /// Info ELog.I("Info~~~~");
    /// </summary>
    internal class ELog
    {
        private const string LOG_TAG = "TV.FLUX.EX";
        public delegate void ContentLog(object errText, 
            string tag = LOG_TAG,
            [CallerFilePath] string file = "",
            [CallerMemberName] string func = "",
            [CallerLineNumber] int line = 0);

        public ELog()
        {
        }


        /// <summary>
        /// The message is cast to string, so callers must pass a string or null; any other type
        /// throws InvalidCastException.
        /// </summary>
        public static ContentLog I = (object str, string tag, string file, string func, int line) => Tizen.InternalLog.Info(tag, (string)str, file, func, line);
        public static ContentLog W = (object str, string tag, string file, string func, int line) => Tizen.InternalLog.Warn(tag, (string)str, file, func, line);
        public static ContentLog D = (object str, string tag, string file, string func, int line) => Tizen.InternalLog.Debug(tag, (string)str, file, func, line);
        public static ContentLog E = (object str, string tag, string file, string func, int line) => Tizen.InternalLog.Error(tag, (string)str, file, func, line);

    }
}
