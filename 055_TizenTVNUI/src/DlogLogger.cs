/*
 * Sends log messages to the Tizen platform log under the tag given at construction. Print puts the
 * level label in front of the message, splits the result on newlines and hands each piece to
 * PrintLine. PrintLine picks the Tizen.Log call that matches the level and passes along the
 * caller's file, member and line.
 */
using System;

namespace Tizen.TV.NUI
{
    // DlogLogger class is implmenetation of a custom logger using the dlog system
    internal class DlogLogger : ITNLog
    {
             private string tag;

            public DlogLogger(string tag)
            {
                this.tag = tag;
            }

            public void Print(LogLevel level, string logLevelString, string s, string memberName, string filePath, int lineNumber, int threadId, long time)
            {
                string firstLine = string.Format("{0}: {1}", logLevelString, s);
                // Only the first piece keeps the label. For example, "Error" with "a\nb" gives two
                // entries, "Error: a" and "b", and both report the same file, member and line.
                string[] lines = firstLine.Split('\n');
                foreach (string line in lines)
                {
                    this.PrintLine(level, line, memberName, filePath, lineNumber);
                }
            }

            private void PrintLine(LogLevel level, string message, string member, string file, int line)
            {
                switch (level)
                {
                    case LogLevel.Debug:
                        Tizen.Log.Debug(tag, message, file, member, line);
                        break;
                    case LogLevel.Error:
                        Tizen.Log.Error(tag, message, file, member, line);
                        break;
                    case LogLevel.Warning:
                        Tizen.Log.Warn(tag, message, file, member, line);
                        break;
                    case LogLevel.Information:
                        Tizen.Log.Info(tag, message, file, member, line);
                        break;
                    // Performance messages go out at error priority.
                    case LogLevel.Performance:
                        Tizen.Log.Error(tag, message, file, member, line);
                        break;
                    // Any other level value falls back to debug output.
                    default:
                        Tizen.Log.Debug(tag, message, file, member, line);
                        break;
                }
            }
    }
}
