using System;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Security.CA.Interop;

namespace Tizen.TV.Security.CA
{
    /// <summary>
    /// Receives the CA library's signals for one callback. Instances are obtained by using
    /// <see cref="API.GetSignalSubscriber"/> and released by <see cref="API.ReleaseSignalSubscriber"/>.
    /// </summary>
    public class SignalSubscriber : IDisposable
    {
        /// <summary>Signals of the CA library.</summary>
        public enum SignalType
        {
            /// <summary>The operator profiles changed.</summary>
            TVKeyOperatorCallback = 0,
            /// <summary>The TV key service finished building its channel data.</summary>
            TVKeyTICBuildCompleteCallback = 1,
        }

        /// <summary>Called for each subscribed signal with the user data given to Subscribe.</summary>
        public delegate int SignalCallback(SignalType type, Profile profile, ushort screenId, SignalData data, IntPtr userData);

        private readonly SignalCallback callback;
        private readonly Internal.ca_signal_cb nativeCallback;
        private bool disposed;

        internal SignalSubscriber(SignalCallback callback)
        {
            this.callback = callback;
            // Kept in a field so the delegate lives as long as the library may call it.
            nativeCallback = (type, profile, screen, value, userData) =>
                this.callback((SignalType)type, (Profile)profile, screen, new SignalData(value), userData);
        }

        /// <summary>Subscribes to a signal for a profile and screen. Returns false on failure.</summary>
        public bool Subscribe(SignalType type, IntPtr userData, Profile profile, ushort screenId)
        {
            if (disposed)
            {
                return false;
            }
            return Internal.ca_signal_subscribe((int)type, (int)profile, screenId, nativeCallback, userData);
        }

        /// <summary>Ends every subscription of this subscriber.</summary>
        public void Dispose()
        {
            if (!disposed)
            {
                Internal.ca_signal_unsubscribe_all(nativeCallback);
                disposed = true;
            }
        }
    }
}
