using System.IO;
using System.Runtime.InteropServices;

namespace Tizen.TV.Security.Privilege
{
    /// <summary>
    /// The calling process as the privilege checks name it: its id, its user id and its security
    /// label (the text of /proc/&lt;pid&gt;/attr/current; for this process /proc/self/attr/current).
    /// </summary>
    public static class Process
    {
        public static int GetProcessId() => getpid();

        public static uint GetUid() => getuid();

        public static string GetSmackLabelFromPid(int pid)
        {
            string path = pid == getpid() ? "/proc/self/attr/current" : $"/proc/{pid}/attr/current";
            return File.ReadAllText(path).TrimEnd('\0', '\n');
        }

        [DllImport("libc", EntryPoint = "getpid")]
        private static extern int getpid();

        [DllImport("libc", EntryPoint = "getuid")]
        private static extern uint getuid();
    }
}
