using System;
using System.IO;

namespace AppInfoViewer
{
    /// <summary>
    /// Exports the logs of the package manager, the web-app service and the store client: copies
    /// the files of each log folder into the app's data folder (logs/NAME) and says what it did.
    /// </summary>
    internal static class LogUtils
    {
        private static string ExportFolder => Path.Combine(Tizen.Applications.Application.Current.DirectoryInfo.Data, "logs");

        public static void SavePackageManagerLogs(out string message) => SaveLogs("/var/log/appfw", "pkgmgr", out message);

        public static void SaveWASLogs(out string message) => SaveLogs("/opt/usr/apps/webappservice/log", "was", out message);

        public static void SaveCOMSSLogs(out string message) => SaveLogs("/var/log/comss", "comss", out message);

        private static void SaveLogs(string source, string name, out string message)
        {
            try
            {
                if (!Directory.Exists(source))
                {
                    message = "no " + name + " logs (" + source + ")";
                    return;
                }
                string target = Path.Combine(ExportFolder, name);
                Directory.CreateDirectory(target);
                int count = 0;
                foreach (string file in Directory.GetFiles(source))
                {
                    File.Copy(file, Path.Combine(target, Path.GetFileName(file)), true);
                    count++;
                }
                message = count + " " + name + " log files saved to " + target;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                message = "failed to save " + name + " logs: " + e.Message;
            }
        }
    }
}
