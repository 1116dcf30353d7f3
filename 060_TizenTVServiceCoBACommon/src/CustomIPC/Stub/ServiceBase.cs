/*
 * Base class for a per-client service hosted by Stub. Subclasses fill functionList with
 * function-id handlers and implement the connection and listener hooks. Stub looks up handlers
 * through GetFunction under the same lock that Dispose uses to clear the table. After Dispose,
 * every lookup yields null.
 */
namespace Tizen.TV.Service.CoBA.Common.CustomIPC.Stub
{
    using global::System;
    using global::System.Collections.Generic;
    using Tizen.Applications;

    public abstract class ServiceBase
    {
        /// <summary>
        /// Maps a function id from the call parcel to its handler. It is populated by subclasses.
        /// </summary>
        protected Dictionary<string, FunctionDelegate> functionList = new Dictionary<string, FunctionDelegate>();
        private object autolock = new object();

        private bool disposed = false;

        protected ServiceBase()
        {
        }

        ~ServiceBase()
        {
            FSLogger.Debug("");
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the explicit Dispose path touches the dictionary. The finalizer path just marks the
        /// object disposed.
        /// </summary>
        private void Dispose(bool disposing)
        {
            FSLogger.Debug("dispoe: {0}", Instance);
            if (disposed) return;

            if (disposing)
            {
                lock (autolock)
                {
                    functionList.Clear();
                    // Setting this to null is what GetFunction checks to report a disposed
                    // service.
                    functionList = null;
                }
            }

            disposed = true;
        }

        public string Sender { get; internal set; }
        public string Instance { get; internal set; }

        /// <summary>
        /// Returns null for an unknown id or after disposal. Stub then skips the call through its
        /// null-conditional invoke.
        /// </summary>
        internal void GetFunction(string functionID, out FunctionDelegate function)
        {
            lock (autolock)
            {
                if (functionList == null)
                {
                    FSLogger.Error("{0}, functionlist is null", functionID);
                    function = null;
                    return;
                }

                functionList.TryGetValue(functionID, out function);
            }
        }

        protected abstract void RegisterFunction();

        public abstract void OnConnected();
        public abstract void OnTerminate();

        public abstract void RegisterListener(IPCListener listener);
        public abstract void UnregisterListener(IPCListener listener);
    }
}
