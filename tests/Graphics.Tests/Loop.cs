using System;
using System.IO;
using System.Threading;
using Tizen.Applications;

namespace Graphics.Tests
{
    internal static class Loop
    {
        /// <summary>Runs the host loop's posted work and timers until the condition holds (at most about a second).</summary>
        public static bool Until(Func<bool> done)
        {
            for (int i = 0; i < 300 && !done(); i++)
            {
                HostLoop.RunPending();
                Thread.Sleep(3);
            }
            return done();
        }

        public static string Data(string name) => Path.Combine(AppContext.BaseDirectory, "data", name);
    }
}
