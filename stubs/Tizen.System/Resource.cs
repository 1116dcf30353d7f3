// Stand-in for the platform's resource (CPU boosting) control (Tizen.System.Resource, ResourcePidInfo,
// CpuBoostingLevel, CpuBoostingFlag): the boosting level of each process is kept in memory.
using System;
using System.Collections.Generic;

namespace Tizen.System
{
    public enum CpuBoostingLevel
    {
        None = 0,
        Low1,
        Medium,
        Max,
    }

    [Flags]
    public enum CpuBoostingFlag
    {
        None = 0,
    }

    public class ResourcePidInfo
    {
        public int Pid { get; set; }
    }

    public static class Resource
    {
        private static readonly Dictionary<int, CpuBoostingLevel> boosting = new Dictionary<int, CpuBoostingLevel>();
        private static readonly Dictionary<string, int> inheritance = new Dictionary<string, int>();

        public static void ResourceSetCpuBoosting(ResourcePidInfo pid, CpuBoostingLevel level)
        {
            ResourceSetCpuBoosting(pid, level, CpuBoostingFlag.None, -1);
        }

        /// <summary>Boosts the process at that level (timeout -1: until cleared).</summary>
        public static void ResourceSetCpuBoosting(ResourcePidInfo pid, CpuBoostingLevel level, CpuBoostingFlag flags, int timeoutMsec)
        {
            if (pid == null)
            {
                throw new ArgumentNullException(nameof(pid));
            }
            lock (boosting)
            {
                boosting[pid.Pid] = level;
            }
        }

        public static void ResourceClearCpuBoosting(ResourcePidInfo pid)
        {
            if (pid == null)
            {
                throw new ArgumentNullException(nameof(pid));
            }
            lock (boosting)
            {
                boosting.Remove(pid.Pid);
            }
        }

        /// <summary>Lends this process's boosting to the named process for timeoutMsec.</summary>
        public static void ResourceSetCpuInheritance(int sourceTid, string destProcess, int timeoutMsec)
        {
            if (destProcess == null)
            {
                throw new ArgumentNullException(nameof(destProcess));
            }
            lock (boosting)
            {
                inheritance[destProcess] = sourceTid;
            }
        }
    }
}
