/*
 * Fans Bluetooth audio and HID connection events out to app handlers through one shared instance.
 * Each profile kind has a private event. The native profile event is subscribed when the first
 * handler is added and unsubscribed when the last one is removed. Incoming native events are
 * turned into ConnectionStateChangedEventArgs carrying the result, the connection flag and the
 * address.
 */
using System;
using Tizen;
using Tizen.Network.Bluetooth;

namespace PairedDeviceManager
{
    /// <summary>
    /// Common event payload for audio and HID state changes, filled from the native event args.
    /// </summary>
    public class ConnectionStateChangedEventArgs : EventArgs
    {
        public int Result { get; set; }
        public bool IsConnected { get; set; }
        public string Address { get; set; }

        public override string ToString()
        {
            return string.Format("Result : {0}, Address : {1}, IsConnected : {2}", Result, Address, IsConnected);
        }
    }

    sealed class ConnectionCallbackAdapter
    {
        /// <summary>
        /// Lazy creates the single instance on first access to Instance, in a thread-safe way by
        /// default.
        /// </summary>
        private static readonly Lazy<ConnectionCallbackAdapter> lazy = new Lazy<ConnectionCallbackAdapter>(() => new ConnectionCallbackAdapter());

        internal static ConnectionCallbackAdapter Instance
        {
            get { return lazy.Value; }
        }

        private ConnectionCallbackAdapter()
        {
        }

        public void AddAudioConnectionStateChangedEvent(BluetoothAudio profile, EventHandler<ConnectionStateChangedEventArgs> handler)
        {
            // Only the profile passed with the first handler is subscribed; profiles passed with
            // later handlers are ignored until the event empties again.
            if (audioConnectionStateChangedEvent == null)
            {
                profile.AudioConnectionStateChanged += OnAudioConnectionStateChagned;
            }
            audioConnectionStateChangedEvent += handler;
        }

        public void RemoveAudioConnectionStateChangedEvent(BluetoothAudio profile, EventHandler<ConnectionStateChangedEventArgs> handler)
        {
            audioConnectionStateChangedEvent -= handler;
            // The native handler is detached from the profile given here, once no handlers remain.
            if (audioConnectionStateChangedEvent == null)
            {
                profile.AudioConnectionStateChanged -= OnAudioConnectionStateChagned;
            }
        }

        public void AddHidConnectionStateChangedEvent(BluetoothHid profile, EventHandler<ConnectionStateChangedEventArgs> handler)
        {
            if (hidConnectionStateChangedEvent == null)
            {
                profile.HidConnectionStateChanged += OnHidConnectionStateChagned;
            }
            hidConnectionStateChangedEvent += handler;
        }

        public void RemoveHidConnectionStateChangedEvent(BluetoothHid profile, EventHandler<ConnectionStateChangedEventArgs> handler)
        {
            hidConnectionStateChangedEvent -= handler;
            if (hidConnectionStateChangedEvent == null)
            {
                profile.HidConnectionStateChanged -= OnHidConnectionStateChagned;
            }
        }

        /// <summary>
        /// Null while no handlers are attached; the add and remove methods test this to decide on
        /// native subscription.
        /// </summary>
        private event EventHandler<ConnectionStateChangedEventArgs> audioConnectionStateChangedEvent;
        private event EventHandler<ConnectionStateChangedEventArgs> hidConnectionStateChangedEvent;

        private void OnAudioConnectionStateChagned(object sender, AudioConnectionStateChangedEventArgs args)
        {
            if (audioConnectionStateChangedEvent == null) return;
            // Only A2DP changes are forwarded; other audio profile types are dropped.
            if (args.ProfileType != BluetoothAudioProfileType.AdvancedAudioDistribution) return;

            audioConnectionStateChangedEvent(this, new ConnectionStateChangedEventArgs()
            {
                Result = args.Result,
                IsConnected = args.IsConnected,
                Address = args.Address,
            });
        }

        private void OnHidConnectionStateChagned(object sender, HidConnectionStateChangedEventArgs args)
        {
            // Logged before the null check, so HID events appear in the log even with no handlers
            // attached.
            Log.Info(BtMain.LOG_TAG, $"result : {args.Result}, connected : {args.IsConnected}, address : {args.Address}");
            if (hidConnectionStateChangedEvent == null) return;

            hidConnectionStateChangedEvent(this, new ConnectionStateChangedEventArgs()
            {
                Result = args.Result,
                IsConnected = args.IsConnected,
                Address = args.Address,
            });
            Log.Info(BtMain.LOG_TAG, "Callback Invoked");
        }
    }
}
