/*
 * Client-side listener whose Received event is raised when the service pushes event data for it.
 * Its delegate id is fixed at 1.
 */
namespace Tizen.TV.Service.CoBA.Common.CustomIPC.Proxy
{
    using global::System;
    using Tizen.Applications;

    public sealed class IPCListener : CallbackBase
    {
        /// <summary>
        /// Runs the privilege check on every construction, before the listener can be registered.
        /// </summary>
        public IPCListener(bool once = false) : base(1, once)
        {
            FSPrivilegeUtil.PrivilegeChecker();
        }

        public delegate void Callback(Bundle e);
        public event Callback Received;

        /// <summary>
        /// Exceptions thrown by subscribers are logged and not passed on to the IPC dispatch code.
        /// </summary>
        internal override void OnReceivedEvent(Bundle bundle)
        {
            try
            {
                Received?.Invoke(bundle);
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
        }
    }
}
