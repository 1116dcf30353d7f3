using System.Threading;

namespace Tizen.TV.Broadcast.TVService.API.Bridges
{
    /// <summary>
    /// Base for bridge objects: registers each instance with TVServiceAPI on creation and
    /// unregisters it on first Dispose.
    /// </summary>
    internal class TVSDisposable : System.IDisposable
    {
        private bool disposedValue = false; // To detect redundant calls
        const long INVALID_TRACE_ID = 0;

        //form TraceId
        private static long _counter = 0;
        private long _traceId;
        internal long traceId
        {
            get
            {
                // The id is assigned lazily on first read and then fixed; for example process id
                // 1000 and counter value 3 give 1003.
                if (_traceId == INVALID_TRACE_ID)
                {
                   _traceId = TVServiceAPI.ProcessId;
                   // Interlocked keeps ids unique across threads sharing the static counter.
                   _traceId += Interlocked.Increment(ref _counter);
                }
                return _traceId;
            }
        }

        public TVSDisposable()
        {
            _traceId = INVALID_TRACE_ID;
            TVServiceAPI.Instance().AddTVSDisposable(this);
            Logger.Debug("Create TVSDisposable object");
        }

        // This code added to correctly implement the disposable pattern.
        protected virtual void Dispose(bool disposing)
        {
            Logger.Verbose("Dispose(%" + disposing + ")");
            if (!disposedValue)
            {
                if (disposing)
                {
                }

                // Guarded by disposedValue so repeated Dispose calls unregister only once.
                TVServiceAPI.Instance().RemoveTVSDisposable(this);
                Logger.Verbose("Destroy TVSDisposable object");

                disposedValue = true;
            }
        }

        // This code added to correctly implement the disposable pattern.
        public virtual void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Logger.Verbose("Dispose");
            Dispose(true);
        }
    }
}
