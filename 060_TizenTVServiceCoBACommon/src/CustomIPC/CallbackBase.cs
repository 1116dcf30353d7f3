/*
 * Defines the data both sides of the custom IPC keep for one callback: a delegate id, a once flag
 * and a listener id, which ParcelUtil writes and reads in that order.
 */
namespace Tizen.TV.Service.CoBA.Common.CustomIPC
{
    using Tizen.Applications;


    public abstract class CallbackBase
    {
        /// <summary>
        /// Written to and read from parcels by ParcelUtil; the stub side overwrites it from the
        /// incoming request.
        /// </summary>
        internal int delegateId;
        internal bool once;

        public string ListenerId { get; set; }

        internal CallbackBase(int delegateId, bool once)
        {
            this.delegateId = delegateId;
            this.once = once;
        }

        /// <summary>
        /// Does nothing by default; the proxy listener overrides it to raise its Received event.
        /// </summary>
        internal virtual void OnReceivedEvent(Bundle bundle)
        {
        }
    }
}
