/*
 * Service-side handle for a client's listener. It sends event bundles back over the client's
 * callback port while the owning service object is still alive. A once listener may fire a single
 * time.
 */
namespace Tizen.TV.Service.CoBA.Common.CustomIPC.Stub
{
    using global::System;
    using Tizen.Applications;
    using Tizen.Applications.RPCPort;

    public sealed class IPCListener : CallbackBase
    {
        private Port port;
        /// <summary>
        /// A weak reference, so this listener does not keep a disconnected service alive.
        /// </summary>
        private WeakReference service;
        private bool valid = true;

        internal IPCListener(Port port, WeakReference service) : base(1, false)
        {
            this.port = port;
            this.service = service;
        }

        /// <summary>
        /// Throws when there is no callback port, when the service has been collected, or when a
        /// once listener has already fired. Otherwise it writes the listener header followed by the
        /// bundle.
        /// </summary>
        public void Invoke(Bundle e)
        {
            FSLogger.Error("");
            if (port == null)
            {
                throw new NotConnectedSocketException();
            }

            if (!service.IsAlive)
            {
                throw new InvalidProtocolException();
            }

            if (once && !valid)
            {
                throw new InvalidCallbackException();
            }

            using (Parcel parcel = new Parcel())
            {
                ParcelUtil.MakeParcel((int)MethodId.InvokeCallback, parcel, this);
                parcel.WriteBundle(e);
                parcel.Send(port);
                // Cleared after every send, but it is only checked when once is true.
                valid = false;
            }
        }
    }
}
