// Stand-in for the platform's main-loop synchronization context (Tizen.Applications.TizenSynchronizationContext):
// awaits on the calling thread continue on the host loop's thread.
using System.Threading;

namespace Tizen.Applications
{
    public static class TizenSynchronizationContext
    {
        public static void Initialize()
        {
            SynchronizationContext.SetSynchronizationContext(HostLoop.CreateSynchronizationContext());
        }
    }
}
