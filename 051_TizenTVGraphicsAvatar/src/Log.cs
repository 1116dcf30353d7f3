/*
 * Provides I, W, D and E logging delegates that forward a message and a tag to the Tizen logger,
 * with E going through InternalLog.Error instead. The tag defaults to CS_AVATAR.
 */
using System.Runtime.CompilerServices;

namespace Tizen.TV.Graphics.Avatar
{
    /// <summary>
    /// Class for avatar logging.
    /// </summary>
    internal class Log
    {
        private const string LOG_TAG = "CS_AVATAR";

        // info log
        public static ContentLog I =
               (str, tag, file, func, line) =>
               {
                   Tizen.Log.Info(tag, (string)str, file, func, line);
               };

        // warn log
        public static ContentLog W =
               (str, tag, file, func, line) =>
               {
                   Tizen.Log.Warn(tag, (string)str, file, func, line);
               };

        // debug log
        public static ContentLog D =
               (str, tag, file, func, line) =>
               {
                   Tizen.Log.Debug(tag, (string)str, file, func, line);
               };

        // error log
        public static ContentLog E =
               (str, tag, file, func, line) =>
               {
                   InternalLog.Error(tag, (string)str, file, func, line);
               };

        /// <summary>
        /// The caller attributes on the delegate let each call site fill in its own file, member
        /// and line. errText is cast to string, so it must be one.
        /// </summary>
        public delegate void ContentLog(object errText, string tag = LOG_TAG, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0);
    }
}
