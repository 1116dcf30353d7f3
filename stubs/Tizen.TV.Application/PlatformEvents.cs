// Part of the Tizen.TV.Application stand-in (no platform type): hands a platform event to the program the way the
// platform does, on the host loop's thread at its next turn while the loop runs, at once when none runs.
using System;
using Tizen.Applications;

namespace Tizen.TV.Application
{
    internal static class PlatformEvents
    {
        internal static void Deliver(Action action)
        {
            if (HostLoop.ThreadId != -1)
            {
                HostLoop.Post(action);
            }
            else
            {
                action();
            }
        }
    }
}
