/*
 * Samples the aggregate CPU line of /proc/stat and returns two cumulative tick counts: the total
 * over seven counters and the busy part, which leaves out idle and iowait. If reading or parsing
 * fails, the exception is logged and the method returns false with both outputs at zero.
 */
using System;
using System.IO;

namespace Tizen.TV.Service.CoBA.Common
{
    public sealed class CPUUsageInfo
    {
        public static bool GetCpuUsage(out long total, out long use)
        {
            FSPrivilegeUtil.PrivilegeChecker();
            bool ret = false;
            total = 0;
            use = 0;
            try
            {
                FileInfo fileInfo = new FileInfo("/proc/stat");
                if (fileInfo.Exists)
                {
                    using (FileStream fs = fileInfo.Open(FileMode.Open, FileAccess.Read))
                    {
                        using (StreamReader sr = new StreamReader(fs))
                        {
                            string line = sr.ReadLine();
                            // The first line begins with "cpu" and two spaces, so splitting on
                            // single spaces leaves an empty token at index 1 and puts user time at
                            // index 2.
                            string[] tokens = line.Split(new char[] { ' ' });
                            long utime = Convert.ToInt64(tokens[2]);
                            long nice = Convert.ToInt64(tokens[3]);
                            long stime = Convert.ToInt64(tokens[4]);
                            long idle = Convert.ToInt64(tokens[5]);
                            long iowait = Convert.ToInt64(tokens[6]);
                            long irq = Convert.ToInt64(tokens[7]);
                            long softirq = Convert.ToInt64(tokens[8]);
                            // The counters are cumulative since boot. For example, if use grows by
                            // 30 and total by 120 between two calls, the CPU was busy 25% of that
                            // interval.
                            total = utime + nice + stime + idle + iowait + irq + softirq;
                            use = utime + nice + stime + irq + softirq;
                            ret = true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
            return ret;
        }
    }
}
