/*
 * Handles HID devices, which this strategy can only disconnect: a connect request always throws
 * NotSupportedDeviceException. Connection state handlers are routed through the shared callback
 * adapter with the HID profile of the bonded device.
 */
using System;
using Tizen;
using Tizen.Network.Bluetooth;

namespace PairedDeviceManager
{
    class HidConnectionStrategy : ConnectionStrategy
    {
        internal HidConnectionStrategy(string address)
        {
            Address = address;
        }

        internal override void ConnectImpl(BluetoothDevice device)
        {
            throw new NotSupportedDeviceException("HID does not support Connect for paired device");
        }

        internal override void DisconnectImpl(BluetoothDevice device)
        {
            Log.Info(BtMain.LOG_TAG, $"Disconnect to {device.Name}({device.Address})");
            device.GetProfile<BluetoothHid>().Disconnect();
        }

        internal override void Dispose(bool disposing)
        {
        }

        internal override void AddConnectionStateChangeEvent(EventHandler<ConnectionStateChangedEventArgs> handler)
        {
            // Both add and remove look up the bonded device on each call, so either throws if the
            // address is no longer bonded.
            ConnectionCallbackAdapter.Instance.AddHidConnectionStateChangedEvent(GetBondedDevice().GetProfile<BluetoothHid>(), handler);
        }

        internal override void RemoveConnectionStateChangeEvent(EventHandler<ConnectionStateChangedEventArgs> handler)
        {
            ConnectionCallbackAdapter.Instance.RemoveHidConnectionStateChangedEvent(GetBondedDevice().GetProfile<BluetoothHid>(), handler);
        }
    }
}
