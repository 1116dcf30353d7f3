
/*
 * Timing and interpolation state for motions. SRatio records begin, current and end times in
 * nanoseconds from SteadyClock, taking durations in milliseconds and multiplying by 1,000,000.
 * SPosition pairs current, source and destination floats with an SRatio. Nothing here advances
 * current, so callers must update it before reading SpentTime.
 */
namespace Tizen.TV.FLUX.Component.Extension
{
    internal static class Globals
    {
        public const float EPSILON = 1e-6f;
        public const float TOLERANCE = .001f;
        public static readonly int PERF_ITEM_HEIGHT = 36;
        public static readonly int NORMAL_ITEM_HEIGHT = 26;
    }
    internal struct SRatio
    {
        public ulong begin;
        public ulong end;
        public ulong current;
        public CurveType curveType;
        public string motionName;
        public bool bWorking;
        public uint duration;

        public void SetDuration(uint duration, CurveType type = CurveType.Normal)
        {
            // Example: a duration of 300 ms gives end = begin + 300,000,000 ns.
            current = begin = SteadyClock.GetNanoseconds();
            end = begin + duration * 1000000ul;
            curveType = type;
            bWorking = true;
            this.duration = duration;
        }

        public void SetDelayedDuration(uint duration, uint delay, CurveType type = CurveType.Normal)
        {
            // begin lies in the future, so SpentTime returns 0 until current passes it.
            current = begin = SteadyClock.GetNanoseconds() + delay * 1000000ul;
            end = begin + duration * 1000000ul;
            curveType = type;
            bWorking = true;
        }

        /// <summary>
        /// Sets only the time span, and leaves bWorking, curveType and duration unchanged.
        /// </summary>
        public void Set(ulong begin, ulong end)
        {
            current = this.begin = begin;
            this.end = end;
        }

        public bool FlagDone()
        {
            return bWorking == false;
        }

        public void SetDone()
        {
            bWorking = false;
        }

        /// <summary>
        /// Clamps elapsed time to [0, end - begin]. Example: begin 100, end 400 gives 150 at
        /// current 250, and 300 at current 500.
        /// </summary>
        public ulong SpentTime()
        {
            if (begin > current)
            {
                return 0;
            }
            else if (current >= end)
            {
                return end - begin;
            }

            return current - begin;
        }

        public override string ToString()
        {
            return $"Ratio  {begin}:{current}:{end}  TYPE:{curveType}";
        }
    };

    internal struct SPosition
    {
        public float curr;
        public float sour;
        public float dest;
        public SRatio ratio;

        /// <summary>
        /// Only the endpoints change here. curr and ratio are left for the caller.
        /// </summary>
        public void Set(int s, int d)
        {
            sour = s;
            dest = d;
        }
    }
}
