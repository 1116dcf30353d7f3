// Stand-in addition for the notification app (031): releasing the voice-assistant client (Tizen.Bixby
// Bixby.Dispose). The client forgets every handler the app registered.
using System;

namespace Tizen.Bixby
{
    public partial class Bixby : IDisposable
    {
        public void Dispose()
        {
            ActionExecutionRequestedEventHandler.Clear();
            ApplicationStateRequestedEventHandler = null;
        }
    }
}
