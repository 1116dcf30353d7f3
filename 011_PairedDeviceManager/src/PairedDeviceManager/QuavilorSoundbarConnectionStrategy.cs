/*
 * Connects a specific soundbar in two stages. Connect first checks the audio cap, marks the device
 * as in use in the settings library and starts an eight-second one-shot timer. If no connection
 * state change for this address arrives before the timer fires, it connects A2DP directly.
 * Disconnect marks the device don't-use first and then disconnects A2DP. State changes pass
 * through this class's own handler, which stops the timer and then forwards the event to the one
 * handler stored by AddConnectionStateChangeEvent.
 */
using System;
using System.Timers;
using Tizen;
using Tizen.TV.System;
using Tizen.Network.Bluetooth;

namespace PairedDeviceManager
{
    class QuavilorSoundbarConnectionStrategy : ConnectionStrategy
    {
        System.Timers.Timer connectionTimer;
        private const int timeout = 8000; //msec

        internal QuavilorSoundbarConnectionStrategy(string address)
        {
            Address = address;
        }

        internal override void ConnectImpl(BluetoothDevice device)
        {
            new AudioConnectionAvailableChecker().CheckConnectionAvaialble();

            // Passing false clears the don't-use mark, since the wrapper inverts the flag for the
            // native call.
            BtSettingsApiWrapper.SetDontUseDevice(device.Name, device.Address, false);
            SetConnectionTimer();

            Log.Info(BtMain.LOG_TAG, $"Set as Use Device {device.Name}({device.Address})");
        }

        internal override void DisconnectImpl(BluetoothDevice device)
        {
            Log.Info(BtMain.LOG_TAG, $"Set as Don't Use Device {device.Name}({device.Address})");
            BtSettingsApiWrapper.SetDontUseDevice(device.Name, device.Address, true);

            Log.Info(BtMain.LOG_TAG, $"Disconnect to {device.Name}({device.Address})");
            device.GetProfile<BluetoothAudio>().Disconnect(BluetoothAudioProfileType.AdvancedAudioDistribution);
        }

        internal override void Dispose(bool disposing)
        {
            disposed = false;
        }

        internal override void AddConnectionStateChangeEvent(EventHandler<ConnectionStateChangedEventArgs> handler)
        {
            // Assignment replaces any earlier handler rather than adding to it.
            connectionStateChangedHandler = handler;
            ConnectionCallbackAdapter.Instance.AddAudioConnectionStateChangedEvent(GetBondedDevice().GetProfile<BluetoothAudio>(), OnConnectionStateChanged);
        }


        internal override void RemoveConnectionStateChangeEvent(EventHandler<ConnectionStateChangedEventArgs> handler)
        {
            ConnectionCallbackAdapter.Instance.RemoveAudioConnectionStateChangedEvent(GetBondedDevice().GetProfile<BluetoothAudio>(), OnConnectionStateChanged);
            connectionStateChangedHandler = null;
        }

        private void SetConnectionTimer()
        {
            Log.Info(BtMain.LOG_TAG, "Set Timer");
            connectionTimer = new System.Timers.Timer(timeout);
            connectionTimer.Elapsed += new ElapsedEventHandler(OnConnectionTimeout);
            // AutoReset false makes the timer fire at most once.
            connectionTimer.AutoReset = false;
            connectionTimer.Enabled = true;
        }

        private void OnConnectionTimeout(object source, ElapsedEventArgs e)
        {
            Log.Info(BtMain.LOG_TAG, "Connection Timeout, No connection request");
            Log.Info(BtMain.LOG_TAG, "Connect to " + Address);

            connectionTimer.Stop();
            connectionTimer.Dispose();
            // Runs on a timer thread, not the caller's, and resolves the bonded device again at
            // that point.
            GetBondedDevice().GetProfile<BluetoothAudio>().Connect(BluetoothAudioProfileType.AdvancedAudioDistribution);
        }

        private event System.EventHandler<ConnectionStateChangedEventArgs> connectionStateChangedHandler;

        private void OnConnectionStateChanged(object sender, ConnectionStateChangedEventArgs args)
        {
            // Any event for this address stops the timer, whether it reports a connect or a
            // failure.
            if (args.Address == Address && this.connectionTimer != null)
            {
                this.connectionTimer.Stop();
                this.connectionTimer.Dispose();
            }

            this.connectionStateChangedHandler?.Invoke(sender, args);
        }
    }
}
