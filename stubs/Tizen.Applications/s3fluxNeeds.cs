// Stand-in for the platform's main loop (see HostLoop.cs): running it for a bounded time, as the loop runs
// between input lines, for work whose timers and posts keep it busy (RunPending would not return).
namespace Tizen.Applications
{
    public static partial class HostLoop
    {
        /// <summary>Runs posted work and timers as they fall due for the given milliseconds, then returns.</summary>
        public static void RunFor(int milliseconds)
        {
            long until = clock.ElapsedMilliseconds + milliseconds;
            long left;
            while ((left = until - clock.ElapsedMilliseconds) > 0)
            {
                RunOne((int)left);
            }
        }
    }
}
