// Stand-in for the platform's application events (Tizen.Applications.EventManager): a receiver of a named
// system event. No system publishes events here, so Received is never raised.
using System;

namespace Tizen.Applications.EventManager
{
    public class EventReceiver : IDisposable
    {
        public EventReceiver(string eventName)
        {
            if (eventName == null)
            {
                throw new ArgumentNullException(nameof(eventName));
            }
        }

        public event EventHandler<EventManagerEventArgs> Received;

        public void Dispose()
        {
            Received = null;
            GC.SuppressFinalize(this);
        }
    }

    public class EventManagerEventArgs : EventArgs
    {
        internal EventManagerEventArgs()
        {
        }
    }
}
