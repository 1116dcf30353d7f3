/*
 * Connects and disconnects a bonded device's A2DP audio profile, refusing a connect when the audio
 * connection cap is reached, and routes connection state changes through the shared callback
 * adapter.
 */
using System;
using Tizen.TV.System;
using Tizen.Network.Bluetooth;

namespace PairedDeviceManager
{
    class AudioConnectionStrategy : ConnectionStrategy
    {
        internal AudioConnectionStrategy(string address)
        {
            Address = address;
        }

        internal override void ConnectImpl(BluetoothDevice device)
        {
            // Throws before any profile call, so a refused connect leaves the device untouched.
            new AudioConnectionAvailableChecker().CheckConnectionAvaialble();
            device.GetProfile<BluetoothAudio>().Connect(BluetoothAudioProfileType.AdvancedAudioDistribution);
        }

        internal override void DisconnectImpl(BluetoothDevice device)
        {
            device.GetProfile<BluetoothAudio>().Disconnect(BluetoothAudioProfileType.AdvancedAudioDistribution);
        }
        internal override void Dispose(bool disposing)
        {
            disposed = false;
        }

        internal override void AddConnectionStateChangeEvent(EventHandler<ConnectionStateChangedEventArgs> handler)
        {
            // The profile is kept in BTprofile because RemoveConnectionStateChangeEvent reuses it
            // instead of resolving the bonded device again, so Add must run before Remove.
            BTprofile = GetBondedDevice().GetProfile<BluetoothAudio>();
            ConnectionCallbackAdapter.Instance.AddAudioConnectionStateChangedEvent(BTprofile as BluetoothAudio, handler);
        }


        internal override void RemoveConnectionStateChangeEvent(EventHandler<ConnectionStateChangedEventArgs> handler)
        {
            ConnectionCallbackAdapter.Instance.RemoveAudioConnectionStateChangedEvent(BTprofile as BluetoothAudio, handler);
        }
    }
}
