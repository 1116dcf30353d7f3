using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Tizen.TV.System.Boost
{
    /// <summary>Which framework asks for the boost.</summary>
    public enum BoostTypeFramework
    {
        BOOST_TYPE_GENERIC = 0,
        BOOST_TYPE_CSFS = 1,
        CSFS = BOOST_TYPE_CSFS,
        SUPPORTING = 2,
        External = 3,
    }

    /// <summary>The framework event a framework boost is for.</summary>
    public enum BoostCsfsEvent
    {
        BOOST_CSFS_APP_LAUNCH = 0,
        LAUNCH = BOOST_CSFS_APP_LAUNCH,
        BOOST_CSFS_KEY_DOWN = 1,
        APP_CONTROL = 2,
        LAUNCH_BY_APPID = 3,
    }

    /// <summary>The event a generic boost is for.</summary>
    public enum BoostGenericEvent
    {
        BOOST_UN_BLOCK_TIMEOUT_OPEN = 0,
        BOOST_UN_BLOCK_OFF_OPEN = 1,
        BOOST_UN_BLOCK_ON_OPEN = 2,
        XorgBoost = 3,
        XorgNotBoost = 4,
    }

    /// <summary>The scheduling group the boosted process is put in (or boost on/off).</summary>
    public enum BoostCgorup
    {
        BOOST_CGORUP_FOREGROUND = 0,
        BOOST_CGORUP_TOP_APP = 1,
        On = 2,
        Off = 3,
    }

    /// <summary>The scheduling level of a generic boost.</summary>
    public enum BoostSchedLevel
    {
        Unused = 0,
        BOOST_SCHED_LEVEL_LO = 1,
        BOOST_SCHED_LEVEL_PRMRY = 2,
    }

    /// <summary>The part common to every boost request.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct BoostParent
    {
        public BoostTypeFramework frameworkType;
    }

    /// <summary>A framework boost request: the event and how long (ms; 0 = the event's default).</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct BoostCsfsInfo
    {
        public BoostParent parent;
        public BoostCsfsEvent csfsEvent;
        public uint boostingTimeMs;
    }

    /// <summary>A generic boost request: the event, group, scheduling level and how long (ms).</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct BoostGenericInfo
    {
        public BoostParent parent;
        public BoostGenericEvent genericEvent;
        public BoostCgorup group;
        public BoostSchedLevel sched;
        public uint boostingTimeMs;
    }

    /// <summary>Named by callers with a static import; holds nothing they use.</summary>
    public static class BoostManager { }

    /// <summary>
    /// Asks the system's resource service for a CPU boost of a process (by id) or of an app being
    /// launched (by app id). The request is the info the caller filled in; the native result is
    /// returned (0 on success).
    /// </summary>
    public class Boost
    {
        public int BoostRequestByPid(int pid, out BoostCsfsInfo info)
        {
            Unsafe.SkipInit(out info); // the caller's request is read, not replaced
            return Interop.Boost.RequestCsfs(null, pid, ref info);
        }

        public int BoostRequestByPid(int pid, out BoostGenericInfo info)
        {
            Unsafe.SkipInit(out info);
            return Interop.Boost.RequestGeneric(pid, ref info);
        }

        public int BoostRequestByAppId(string appId, int pid, out BoostCsfsInfo info)
        {
            Unsafe.SkipInit(out info);
            return Interop.Boost.RequestCsfs(appId, pid, ref info);
        }
    }
}
