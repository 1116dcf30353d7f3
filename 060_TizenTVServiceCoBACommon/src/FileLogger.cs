/*
 * Writes formatted log events to a file opened once in the constructor; if no file could be
 * opened, every Print call does nothing. When a marker file exists, logs go to the temporary
 * directory under a name not yet in use, so each run gets its own file.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>
    /// Class FileLogger
    /// </summary>
    internal class FileLogger : FSLogger.IInternalLogger
    {
        private StreamWriter logwriter = null;
        private int flushcount = 0;
        public FileLogger(string file)
        {
            var log_file = file;
            if (File.Exists("/home/owner/share/historylog"))
            {
                var name = file;
                // Keeps only the last path segment, so "logs/app" gives "app". The loop then tries
                // "app.0.txt", "app.1.txt" and so on until it finds a free name.
                var paths = name.Split('/');
                if (paths.Count() > 0)
                {
                    name = paths[paths.Count() - 1];
                }
                // At the real device, can't remove file lock in /opt/usr/media. Save logs to /var/tmp.
                for (var cnt = 0; ; cnt++)
                {
                    log_file = "/var/tmp/" + name + "." + cnt + ".txt";
                    if (!File.Exists(log_file))
                    {
                        break;
                    }
                }
            }
            // If more than 10 processes were launched at the same time, 
            // Some of them (after 10) can't make log files due to Used by other proceses errors.
            for (int retry = 0; retry < 10; retry++)
            {
                // Ten attempts in all. The first uses the chosen path, and each failure switches
                // to the original argument with the attempt index appended, so the later tries are
                // file+"0" through file+"8".
                try
                {
                    // FileMode.Create truncates an existing file, and FileShare.Read lets other
                    // processes read the file while this one writes.
                    logwriter = new StreamWriter(File.Open(log_file, FileMode.Create, FileAccess.ReadWrite, FileShare.Read));
                    logwriter.AutoFlush = false;
                    break;
                }
                catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
                {
                    logwriter = null;
                    // Retry on other path.
                    log_file = file + retry;
                }
            }
        }
        public void Print(FSLogger.LogEvent ev)
        {
            if (logwriter == null)
            {
                return;
            }
            try
            {
                var locktimeout = TimeSpan.FromMilliseconds(500);
                // If the writer cannot be locked within 500 ms, the event is dropped without
                // notice.
                if (Monitor.TryEnter(logwriter, locktimeout) == true)
                {
                    try
                    {
                        {
                            // Only the file-name part of the source path is kept, and the message
                            // text is cut at its first NUL character.
                            string fname = ev.file.Split('\\', '/').Last();
                            var str = new StringBuilder(FSLogger.MAX_STR_BUFFER);
                            str.AppendFormat("NS{0, 10}, T{1, 3} {2,-30}: {3,-20} ({4,5}) {5} {6}",
                                    ev.time.ToString(),
                                    ev.threadId.ToString(),
                                    fname,
                                    ev.func,
                                    ev.line.ToString(),
                                    ev.level.ToString(), ev.s.Split('\0')[0]);
                            // Flushing logwriter is very expensive. Maybe more than 1ms. Force flush is executed per 10 logs.
                            flushcount++;
                            logwriter.WriteLine(str.ToString());
                            // The counter goes up before each write and triggers a flush only once
                            // it passes 10. A flush therefore comes on every eleventh line, and up
                            // to ten lines can wait in the buffer.
                            if (flushcount > 10)
                            {
                                logwriter.Flush();
                                flushcount = 0;
                            }
                        }
                    }
                    finally
                    {
                        Monitor.Exit(logwriter);
                    }
                }
            }
            catch (Exception e)
            {
                // Write failures are reported through the internal log and never reach the caller.
                InternalLog.Error(FSLogger.TAG, "Can't write: " + e.Message);
            }
        }
    }
}
