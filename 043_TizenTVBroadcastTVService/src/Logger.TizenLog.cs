/*
 * Sends messages to the Tizen platform log under one fixed tag, with one method per severity. Each
 * method calls the matching Tizen Log method, and the compiler fills in the caller's member name,
 * file path and line number, so entries show where they came from.
 */
using System.Runtime.CompilerServices;
using Tizen;

namespace Tizen.TV.Broadcast.TVService
{
    internal class Logger
    {
        private enum LogLevel
        {
            /// <summary>
            /// Each later member counts up by one from 2, so Debug is 3, Info 4, Warning 5, Error 6
            /// and Fatal 7.
            /// </summary>
            Verbose = 2,
            Debug,
            Info,
            Warning,
            Error,
            Fatal
        }

        /// <summary>
        /// Every entry from this class carries this tag.
        /// </summary>
        private const string tag = "TVService";

        /// <summary>
        /// Callers should pass only the message; giving the other arguments explicitly would
        /// replace the compiler-supplied caller details.
        /// </summary>
        public static void Verbose(string message,
            [CallerMemberName]string memberName = "",
            [CallerFilePath]string sourceFilePath = "",
            [CallerLineNumber]int sourceLineNumber = 0)
        {
            Log.Verbose(tag, message, sourceFilePath, memberName, sourceLineNumber);
        }

        public static void Debug(string message,
            [CallerMemberName]string memberName = "",
            [CallerFilePath]string sourceFilePath = "",
            [CallerLineNumber]int sourceLineNumber = 0)
        {
            Log.Debug(tag, message, sourceFilePath, memberName, sourceLineNumber);
        }

        public static void Info(string message,
            [CallerMemberName]string memberName = "",
            [CallerFilePath]string sourceFilePath = "",
            [CallerLineNumber]int sourceLineNumber = 0)
        {
            Log.Info(tag, message, sourceFilePath, memberName, sourceLineNumber);
        }

        public static void Warning(string message,
            [CallerMemberName]string memberName = "",
            [CallerFilePath]string sourceFilePath = "",
            [CallerLineNumber]int sourceLineNumber = 0)
        {
            // The Tizen method for this level is named Warn, not Warning.
            Log.Warn(tag, message, sourceFilePath, memberName, sourceLineNumber);
        }

        public static void Error(string message,
            [CallerMemberName]string memberName = "",
            [CallerFilePath]string sourceFilePath = "",
            [CallerLineNumber]int sourceLineNumber = 0)
        {
            Log.Error(tag, message, sourceFilePath, memberName, sourceLineNumber);
        }

        public static void Fatal(string message,
            [CallerMemberName]string memberName = "",
            [CallerFilePath]string sourceFilePath = "",
            [CallerLineNumber]int sourceLineNumber = 0)
        {
            Log.Fatal(tag, message, sourceFilePath, memberName, sourceLineNumber);
        }
    }
}
